/*
 * Parses a font table directory from a stream and fills a wh record from up to three tables it
 * finds by tag, returning null as soon as any declared offset, size or record runs past the given
 * length. ReadHeader reads the directory at the stream's current position, then seeks to each
 * matching table and copies selected fields into the record. Scanning stops early once all three
 * tables have been read. Name strings are kept as wd arrays during the scan and converted by
 * WriteWords only at the end, so a name that was never found ends up as an empty array with size
 * zero.
 */
using System.Text;
using System.IO;

internal class FontDataReader2 {

    /// <summary>
    /// Writes the first byteCount / 2 entries with a BinaryWriter; integer division drops an odd
    /// byte, so 11 gives five entries. A null array with a count of zero writes nothing and returns
    /// an empty array.
    /// </summary>
    private static byte[] WriteWords(wd[] words, ushort byteCount)
    {
        using (var memoryStream = new MemoryStream())
        {
            var hex = memoryStream;
            var binaryWriter = new BinaryWriter((Stream)hex);
            var num1 = (uint)((int)byteCount / 2);
            for (var index = 0; (long)index < (long)num1; ++index)
                binaryWriter.Write(wd.ᜀ(words[index]));
            return hex.ToArray();
        }
    }

    internal static wh ReadHeader(Stream stream, uint length)
    {
        uint available = length;
        var header = new wh();
        header.ᜁ = available;
        header.ᜂ = 131073U;
        header.ᜃ = 0U;
        if (available < 12U)
            return null;
        var tableDirectory = new sprᡉ();
        tableDirectory.ᜀ(stream);
        // The directory is a 12-byte header plus 16 bytes per entry, so 10 entries need at least
        // 172 bytes.
        if ((long)available < 12 + wd.ᜀ(tableDirectory.ᜁ) * 16)
            return null;
        var osTableRead = false;
        var headTableRead = false;
        var nameTableRead = false;
        wd[] familyName = null;
        ushort familyNameSize = 0;
        wd[] styleName = null;
        ushort styleNameSize = 0;
        wd[] fullName = null;
        ushort fullNameSize = 0;
        wd[] versionName = null;
        ushort versionNameSize = 0;
        for (var index1 = 0; index1 < wd.ᜀ(tableDirectory.ᜁ); ++index1)
        {
            uint offset = sprℍ.ᜁ(tableDirectory.ᜅ[index1].ᜂ);
            uint size = sprℍ.ᜁ(tableDirectory.ᜅ[index1].ᜃ);
            if (available < offset)
                return null;
            if (available < size)
                return null;
            if (available < offset + size)
                return null;
            string tag = Encoding.ASCII.GetString(sprℍ.ᜀ(tableDirectory.ᜅ[index1].kgt));
            if (tag != null)
            {
                // Each branch compares the ASCII tag with a string from PdfNamedAction.b and
                // checks that its fixed-size structure (96, 54 or 6 bytes from the table offset)
                // fits before parsing it.
                if (tag == LanvoDex.Actions.PdfNamedAction.b("", 4))
                {
                    if (available < offset + 96U)
                        return null;
                    osTableRead = true;
                    var osTable = new sprᩧ();
                    // Seeks use SeekOrigin.Begin, so table offsets count from the start of the
                    // stream, not from where the directory was read.
                    stream.Seek((long)offset, SeekOrigin.Begin);
                    osTable.ᜀ(stream);
                    for (var index2 = 0; index2 < 10; ++index2)
                        header.ᜄ[index2] = osTable.ᜐ[index2];
                    // Only the lowest bit is kept.
                    header.ᜆ = (byte)(wd.ᜀ(osTable.kgx) & 1);
                    header.ᜇ = wd.ᜀ(osTable.ᜂ);
                    header.ᜈ = wd.ᜀ(osTable.ᜄ);
                    for (var index3 = 0; index3 < 4; ++index3)
                        header.ᜊ[index3] = sprℍ.ᜁ(osTable.ᜑ[index3]);
                    for (var index4 = 0; index4 < 2; ++index4)
                        header.ᜋ[index4] = sprℍ.ᜁ(osTable.khf[index4]);
                }
                else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 4))
                {
                    if (available < offset + 54U)
                        return null;
                    headTableRead = true;
                    var headTable = new wj();
                    stream.Seek((long)offset, SeekOrigin.Begin);
                    headTable.ᜀ(stream);
                    header.ᜌ = sprℍ.ᜁ(headTable.ᜂ);
                }
                else if (tag == LanvoDex.Actions.PdfNamedAction.b("", 4))
                {
                    if (available < offset + 6U)
                        return null;
                    nameTableRead = true;
                    var nameTable = new sprᦪ();
                    stream.Seek((long)offset, SeekOrigin.Begin);
                    nameTable.ᜀ(stream);
                    for (var index5 = 0; index5 < wd.ᜀ(nameTable.ᜁ); ++index5)
                    {
                        // Records are 12 bytes each after the 6-byte table header, so reading
                        // record 2 needs offset + 6 + 36 bytes.
                        if ((long)available < (long)(offset + 6U) + (index5 + 1) * 12)
                            return null;
                        // Only records whose three fields equal 3, 1 and 1033 are used; all others
                        // are skipped.
                        if (wd.ᜀ(nameTable.ᜃ[index5].khk) != 3)
                            continue;
                        if (wd.ᜀ(nameTable.ᜃ[index5].ᜁ) != 1)
                            continue;
                        if (wd.ᜀ(nameTable.ᜃ[index5].ᜂ) != 1033)
                            continue;
                        // The string starts at the table offset plus the table's storage offset
                        // plus the record's own offset, and must end within length.
                        if (available < offset + wd.ᜀ(nameTable.ᜂ) + wd.ᜀ(nameTable.ᜃ[index5].ᜅ) + wd.ᜀ(nameTable.ᜃ[index5].ᜄ))
                            return null;
                        ushort stringLength = wd.ᜀ(nameTable.ᜃ[index5].ᜄ);
                        stream.Seek((long)(offset + wd.ᜀ(nameTable.ᜂ) + wd.ᜀ(nameTable.ᜃ[index5].ᜅ)), SeekOrigin.Begin);
                        var binaryReader = new BinaryReader(stream);
                        var words = new wd[(int)stringLength];
                        for (var index6 = 0; index6 < stringLength; ++index6)
                        {
                            // Clamping keeps two bytes before the end so ReadUInt16 has data: in a
                            // 100-byte stream at position 99 it moves back to 98 and rereads bytes
                            // 98 and 99 instead of throwing.
                            if (stream.Position >= stream.Length - 2L)
                                stream.Position = stream.Length - 2L;
                            words[index6] = wd.ᜀ(binaryReader.ReadUInt16());
                        }
                        // IDs 1, 2, 4 and 5 fill the four name slots and other IDs are dropped; a
                        // later matching record with the same ID replaces an earlier one.
                        switch (wd.ᜀ(nameTable.ᜃ[index5].ᜃ))
                        {
                            case 1:
                                familyNameSize = stringLength;
                                familyName = words;
                                break;
                            case 2:
                                styleNameSize = stringLength;
                                styleName = words;
                                break;
                            case 4:
                                fullNameSize = stringLength;
                                fullName = words;
                                break;
                            case 5:
                                versionNameSize = stringLength;
                                versionName = words;
                                break;
                        }
                    }
                }
            }
            if (osTableRead && headTableRead && nameTableRead)
                break;
        }
        header.ᜅ = 1;
        header.ᜉ = 20556;
        header.ᜍ[0] = 0U;
        header.ᜍ[1] = 0U;
        header.ᜍ[2] = 0U;
        header.ᜍ[3] = 0U;
        header.ᜎ = 0;
        header.ᜏ = familyNameSize;
        header.ᜐ = WriteWords(familyName, familyNameSize);
        header.kgg = styleNameSize;
        header.kgh = WriteWords(styleName, styleNameSize);
        header.kgj = versionNameSize;
        header.kgk = WriteWords(versionName, versionNameSize);
        header.kgm = fullNameSize;
        header.kgn = WriteWords(fullName, fullNameSize);
        // Sums 100, the four name sizes and length: sizes 10, 8, 12 and 20 with length 5000 give
        // 5150.
        header.kgf = 100U + familyNameSize + styleNameSize + versionNameSize + fullNameSize + length;
        return header;
    }
}
