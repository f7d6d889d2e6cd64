/*
 * Rewrites a Type1 font file so that its private program keeps only the entries whose names match
 * the font's search terms. It copies the original file bytes up to the encrypted-start marker,
 * then filters the font program held in the font object, stores it back, and encrypts it. The
 * result is written as a segment headed by 0x80, 0x02 and a four-byte length. The original file is
 * then copied from its trailer onward. All marker bytes come from PdfNamedAction.b and are matched
 * with ByteSequenceMatcher.algm.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Writes into adix, the output stream inherited from FontWriterBase, when adiw holds a Type1Font.
/// </summary>
internal class Type1FontWriter : FontWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        // If adiw is not a Type1Font, the method returns before anything is written.
        Type1Font font = adiw as Type1Font;
        if (font == null)
        {
            return;
        }

        // Adds TokenKind.teu only when it is missing, so repeated calls do not add it twice.
        if (!font.__n6b51d431df5d7f141cbececc().afrh(TokenKind.teu))
        {
            font.__n6b51d431df5d7f141cbececc().Add(TokenKind.teu);
        }

        // The source bytes come from the first element of vcp(). The using block closes this
        // stream once it has been read into fileBytes.
        Stream s = adiw.__n5f9c4ab08cac7457e9111a30().vcp()[0].adip().__nd4735e3a265e16eee03f5971();
        byte[] fileBytes = null;
        using (BinaryReader b = new BinaryReader(s))
        {
            fileBytes = b.ReadBytes((int)s.Length);
        }

        MemoryStream ms = new MemoryStream();
        // Disposing this writer also closes adix, so nothing can be written to adix after this
        // method returns.
        using (BinaryWriter writer = new BinaryWriter(adix))
        {
            byte[] encryptedStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] sectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] lineEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] lineEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] sectionEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] sectionEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] nameEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] nameEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEnd3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEnd4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] trailer = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] segmentHeader = { 0x80, 0x1 };
            byte[] newBytes = new byte[65535];
            int newBytesLen = 0;
            byte[] data = ((FontProgram)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().afol();

            int ss = 0;
            bool found = false;
            // Each byte is written before the match test, so the first byte of the marker is
            // already out when the loop breaks. If the marker never matches, the whole file has
            // been copied unchanged and the method returns.
            while (ss < fileBytes.Length)
            {
                writer.Write(fileBytes[ss]);
                if (ss != fileBytes.Length - 1 && ByteSequenceMatcher.algm(fileBytes, ss, encryptedStart))
                {
                    found = true;
                    break;
                }

                ss++;
            }

            if (!found)
            {
                return;
            }

            // Example: with a six-byte marker found at index 100, byte 100 is already written,
            // this call writes bytes 101 to 105, and ss becomes 106.
            writer.Write(fileBytes, ss + 1, encryptedStart.Length - 1);
            ss += encryptedStart.Length;
            // Copies at most two bytes that start a line-end marker, such as a two-byte line
            // break.
            for (int lineEnds = 0; lineEnds < 2; lineEnds++)
            {
                if (ByteSequenceMatcher.algm(fileBytes, ss, lineEnd) || ByteSequenceMatcher.algm(fileBytes, ss, lineEnd2))
                {
                    writer.Write(fileBytes[ss]);
                    ss++;
                }
            }

            using (BinaryWriter bi = new BinaryWriter(ms))
            {
                int x = 0;
                while (x < data.Length)
                {
                    // Bytes before the section-start marker pass through unchanged. After it, the
                    // rest of its line and up to two line-end bytes are copied.
                    if (!ByteSequenceMatcher.algm(data, x, sectionStart))
                    {
                        bi.Write(data[x]);
                        x++;
                        continue;
                    }

                    while (!ByteSequenceMatcher.algm(data, x, lineEnd) && !ByteSequenceMatcher.algm(data, x, lineEnd2))
                    {
                        bi.Write(data[x]);
                        x++;
                    }

                    for (int lineEnds = 0; lineEnds < 2; lineEnds++)
                    {
                        if (ByteSequenceMatcher.algm(data, x, lineEnd) || ByteSequenceMatcher.algm(data, x, lineEnd2))
                        {
                            bi.Write(data[x]);
                            x++;
                        }
                    }

                    while (x < data.Length)
                    {
                        // On a section-end marker, the remaining data is copied as is, which ends
                        // both loops.
                        if (ByteSequenceMatcher.algm(data, x, sectionEnd) || ByteSequenceMatcher.algm(data, x, sectionEnd2))
                        {
                            bi.Write(data, x, data.Length - x);
                            x += data.Length - x;
                            break;
                        }

                        // Bytes between entries that do not begin an entry marker are dropped, not
                        // copied.
                        if (!ByteSequenceMatcher.algm(data, x, entryStart))
                        {
                            x++;
                            continue;
                        }

                        StringBuilder nameSb = new StringBuilder();
                        newBytesLen = 0;
                        // The name runs from the entry marker up to a name-end marker. It is
                        // always buffered, so a kept entry includes its marker and name.
                        while (!ByteSequenceMatcher.algm(data, x, nameEnd) && !ByteSequenceMatcher.algm(data, x, nameEnd2))
                        {
                            newBytes[newBytesLen++] = data[x];
                            nameSb.Append((char)data[x]);
                            x++;
                        }

                        bool keep = verify(nameSb.ToString(), font.aogx());
                        while (!ByteSequenceMatcher.algm(data, x, entryEnd) && !ByteSequenceMatcher.algm(data, x, entryEnd2)
                            && !ByteSequenceMatcher.algm(data, x, entryEnd3) && !ByteSequenceMatcher.algm(data, x, entryEnd4))
                        {
                            if (keep)
                            {
                                newBytes[newBytesLen++] = data[x];
                            }

                            x++;
                        }

                        // The three bytes at the entry-end position are taken as the end of the
                        // entry.
                        if (keep)
                        {
                            newBytes[newBytesLen++] = data[x];
                            newBytes[newBytesLen++] = data[x + 1];
                            newBytes[newBytesLen++] = data[x + 2];
                        }

                        x += 3;
                        for (int lineEnds = 0; lineEnds < 2; lineEnds++)
                        {
                            if (ByteSequenceMatcher.algm(data, x, lineEnd) || ByteSequenceMatcher.algm(data, x, lineEnd2))
                            {
                                if (keep)
                                {
                                    newBytes[newBytesLen++] = data[x];
                                }

                                x++;
                            }
                        }

                        // Only kept entries reach ms, so an entry whose name matches no search
                        // term is removed whole.
                        if (keep)
                        {
                            bi.Write(newBytes, 0, newBytesLen);
                        }
                    }

                    break;
                }
            }

            // Stores the filtered program back on the font, then reads it again so that encryption
            // runs on the filtered bytes.
            font.__n98a3ab7c340e8a033e7b37b6().afom(ms.ToArray());
            Type1Encryptor encryptData = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
            byte[] result2 = new byte[font.__n98a3ab7c340e8a033e7b37b6().afol().Length];
            int x2 = 0;
            while (x2 < font.__n98a3ab7c340e8a033e7b37b6().afol().Length)
            {
                // Bytes go through the same Eexec encryptor one at a time, in order.
                result2[x2] = encryptData.alby(font.__n98a3ab7c340e8a033e7b37b6().afol()[x2]);
                x2++;
            }

            writer.Write((byte)0x80);
            writer.Write((byte)0x2);
            // Writes the length little-endian. Example: 70000 is 0x00011170, which gives the bytes
            // 0x70, 0x11, 0x01, 0x00.
            writer.Write((byte)result2.Length);
            writer.Write((byte)(result2.Length >> 8));
            writer.Write((byte)(result2.Length >> 16));
            writer.Write((byte)(result2.Length >> 24));
            writer.Write(result2);

            // Skips the original encrypted section by scanning from after its start line to the
            // trailer marker, or to the last byte.
            while (ss != fileBytes.Length - 1 && !ByteSequenceMatcher.algm(fileBytes, ss, trailer))
            {
                ss++;
            }

            // Six bytes are the two header bytes plus four length bytes, so a segment header
            // before the trailer is kept with it.
            if (ByteSequenceMatcher.algm(fileBytes, ss - 6, segmentHeader))
            {
                ss -= 6;
            }

            writer.Write(fileBytes, ss, fileBytes.Length - ss);
        }
    }

    /// <summary>
    /// Returns true when any term occurs anywhere in name as a substring. An empty list returns
    /// false, and an empty term matches every name.
    /// </summary>
    private bool verify(string name, SearchTermList names)
    {
        foreach (string str in names)
        {
            if (name.IndexOf(str) != -1)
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
