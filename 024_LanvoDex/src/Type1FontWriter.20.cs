/*
 * Rewrites a Type 1 font program so that its glyph table keeps only the entries whose names
 * contain one of the font's keywords. The original font stream is read whole and copied to the
 * output up to a section marker. Then a newly built binary segment is written: the font data's
 * bytes are filtered into a memory stream, stored back on the font data, and passed through the
 * cipher byte by byte. Finally the original bytes from the trailer marker onward are copied
 * unchanged. AppendByte and ContainsAnyKeyword do the per-entry buffering and the keep-or-drop
 * test.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontWriter : FontWriterBase
{
    /// <summary>
    /// Key passed with every marker string to PdfNamedAction.b; all the byte markers below are
    /// built from it.
    /// </summary>
    private const int StringKey = 17;

    public override void __n5feceb66ffc86f38d952786c()
    {
        // Only a FontProgram is handled, and any other value of uvv writes nothing to the output.
        if (!(uvv is FontProgram))
        {
            return;
        }
        FontProgram font = (FontProgram)uvv;
        if (!font.__n4a44dc15364204a80fe80e90().wkp((IFontLockGate)FontLockKeys.nfb))
        {
            font.__n4a44dc15364204a80fe80e90().wkl(FontLockKeys.nfb);
        }

        // The whole first stream is read into memory, and disposing the reader also closes that
        // stream.
        Stream stream = uvv.__n8527a891e224136950ff32ca().opf()[0].uvo().__n5feceb66ffc86f38d952786c();
        BinaryReader readStream = new BinaryReader(stream);
        byte[] buffer;
        using (readStream)
        {
            buffer = readStream.ReadBytes((int)stream.Length);
        }

        MemoryStream ms = new MemoryStream();
        // Disposing this writer at the end of the block also closes uvw, so the output is complete
        // only after the method returns.
        BinaryWriter writer = new BinaryWriter(uvw);
        using (writer)
        {
            byte[] sectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphTableStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] lineEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] altLineEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] tableEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] altTableEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] nameEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] altNameEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] entryEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] entryEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] entryEnd3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] entryEnd4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] trailerStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            // Segment header that may sit in front of the trailer, used in the step that backs up
            // 6 bytes before the trailer marker.
            byte[] header = new byte[] { 128, 1 };
            // Reusable scratch buffer for one glyph entry; AppendByte doubles it whenever an entry
            // outgrows it.
            byte[] entry = new byte[65535];
            byte[] fontContent = ((FontDataSource)font.__n6b51d431df5d7f141cbececc()).__n19581e27de7ced00ff1ce50b().whs();
            int position = 0;

            while (position < buffer.Length)
            {
                writer.Write(buffer[position]);
                // The byte at position is already written, so a section-start match copies only
                // the marker's remaining bytes next; a match on the last byte is ignored.
                if (position == buffer.Length - 1 || !BytePatternMatcher.abae(buffer, position, sectionStart))
                {
                    position++;
                    continue;
                }

                writer.Write(buffer, position + 1, sectionStart.Length - 1);
                position += sectionStart.Length;
                // Up to two single line-end bytes after the marker are copied, so the new segment
                // starts after the original line break.
                for (int skipped = 0; skipped < 2; skipped++)
                {
                    if (BytePatternMatcher.abae(buffer, position, lineEnd) || BytePatternMatcher.abae(buffer, position, altLineEnd))
                    {
                        writer.Write(buffer[position]);
                        position++;
                    }
                }

                BinaryWriter bWrite = new BinaryWriter(ms);
                using (bWrite)
                {
                    int index = 0;
                    while (index < fontContent.Length)
                    {
                        // Bytes outside the glyph table are copied to ms unchanged, but inside it
                        // only the entries that are kept are written.
                        if (BytePatternMatcher.abae(fontContent, index, glyphTableStart))
                        {
                            while (index < fontContent.Length && !BytePatternMatcher.abae(fontContent, index, lineEnd) && !BytePatternMatcher.abae(fontContent, index, altLineEnd))
                            {
                                bWrite.Write(fontContent[index]);
                                index++;
                            }
                            for (int skipped = 0; skipped < 2; skipped++)
                            {
                                if (index < fontContent.Length && (BytePatternMatcher.abae(fontContent, index, lineEnd) || BytePatternMatcher.abae(fontContent, index, altLineEnd)))
                                {
                                    bWrite.Write(fontContent[index]);
                                    index++;
                                }
                            }

                            // Bytes between entries that do not start a glyph are dropped, and on
                            // a table-end match the rest of the font data is copied verbatim and
                            // the scan stops.
                            while (index < fontContent.Length)
                            {
                                StringBuilder glyphName = new StringBuilder();
                                if (BytePatternMatcher.abae(fontContent, index, tableEnd) || BytePatternMatcher.abae(fontContent, index, altTableEnd))
                                {
                                    bWrite.Write(fontContent, index, fontContent.Length - index);
                                    index += fontContent.Length - index;
                                    break;
                                }
                                if (!BytePatternMatcher.abae(fontContent, index, glyphStart))
                                {
                                    index++;
                                    continue;
                                }

                                // Resetting the length reuses entry for each glyph; the name bytes
                                // are always buffered because keep is only known once the name is
                                // read.
                                int entryLength = 0;
                                while (index < fontContent.Length && !BytePatternMatcher.abae(fontContent, index, nameEnd) && !BytePatternMatcher.abae(fontContent, index, altNameEnd))
                                {
                                    AppendByte(ref entry, ref entryLength, fontContent[index]);
                                    glyphName.Append((char)fontContent[index]);
                                    index++;
                                }
                                // For example, name text "abc" with keywords {"x", "bc"} is kept
                                // at the second keyword, and an empty keyword list drops every
                                // entry.
                                bool keep = ContainsAnyKeyword(glyphName.ToString(), font.addo());

                                while (index < fontContent.Length
                                    && !BytePatternMatcher.abae(fontContent, index, entryEnd)
                                    && !BytePatternMatcher.abae(fontContent, index, entryEnd2)
                                    && !BytePatternMatcher.abae(fontContent, index, entryEnd3)
                                    && !BytePatternMatcher.abae(fontContent, index, entryEnd4))
                                {
                                    if (keep)
                                    {
                                        AppendByte(ref entry, ref entryLength, fontContent[index]);
                                    }
                                    index++;
                                }
                                if (keep)
                                {
                                    // A kept entry also takes the first three bytes at the end
                                    // marker, and index always skips those three whether or not
                                    // the entry is kept.
                                    for (int k = 0; k < 3 && index + k < fontContent.Length; k++)
                                    {
                                        AppendByte(ref entry, ref entryLength, fontContent[index + k]);
                                    }
                                }
                                index += 3;

                                for (int skipped = 0; skipped < 2; skipped++)
                                {
                                    if (index < fontContent.Length && (BytePatternMatcher.abae(fontContent, index, lineEnd) || BytePatternMatcher.abae(fontContent, index, altLineEnd)))
                                    {
                                        if (keep)
                                        {
                                            AppendByte(ref entry, ref entryLength, fontContent[index]);
                                        }
                                        index++;
                                    }
                                }
                                // The whole entry (name, body, end bytes and up to two line-end
                                // bytes) is written in one call, or else it is dropped entirely.
                                if (keep)
                                {
                                    bWrite.Write(entry, 0, entryLength);
                                }
                            }
                        }
                        else
                        {
                            bWrite.Write(fontContent[index]);
                        }
                        index++;
                    }
                }

                // The filtered bytes replace the font data and are then read back, so data has
                // exactly the filtered length and each byte is passed through aavq in order.
                font.__n19581e27de7ced00ff1ce50b().wht(ms.ToArray());
                Type1EexecCipher cipher = new Type1EexecCipher(Type1EexecCipher.Mode.Eexec);
                byte[] data = new byte[font.__n19581e27de7ced00ff1ce50b().whs().Length];
                for (int i = 0; i < font.__n19581e27de7ced00ff1ce50b().whs().Length; i++)
                {
                    data[i] = cipher.aavq(font.__n19581e27de7ced00ff1ce50b().whs()[i]);
                }

                // Segment header is marker 128, type 2, then the length as four little-endian
                // bytes; a length of 300 gives 44, 1, 0, 0.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)data.Length);
                writer.Write((byte)(data.Length >> 8));
                writer.Write((byte)(data.Length >> 16));
                writer.Write((byte)(data.Length >> 24));
                writer.Write(data);

                // The original bytes between the section start and the trailer marker are skipped,
                // because the new segment replaces them.
                while (position < buffer.Length - 1 && !BytePatternMatcher.abae(buffer, position, trailerStart))
                {
                    position++;
                }
                // The 6 bytes are the 2 header bytes plus 4 length bytes; with the trailer at 1000
                // and 128, 1 at 994, copying starts at 994.
                if (position >= 6 && BytePatternMatcher.abae(buffer, position - 6, header))
                {
                    position -= 6;
                }
                writer.Write(buffer, position, buffer.Length - position);
                return;
            }
        }
    }

    private static void AppendByte(ref byte[] buffer, ref int length, byte value)
    {
        // The buffer doubles when full, so 65535 bytes grows to 131070 and the resize cost stays
        // small for long entries.
        if (length >= buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }

    private bool ContainsAnyKeyword(string text, IKeywordSequence keywords)
    {
        // Uses the culture-sensitive IndexOf(string) and returns on the first match; an empty
        // keyword matches at index 0, so any text passes.
        foreach (string keyword in keywords)
        {
            if (text.IndexOf(keyword) != -1)
            {
                return true;
            }
        }
        return false;
    }

    public Type1FontWriter()
    {
    }
}
