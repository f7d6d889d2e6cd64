/*
 * Rebuilds an embedded font stream so that only the glyphs named in the font's used-name list stay
 * in its private section. The clear-text part of the original font is copied up to and including
 * eexecToken. The stored private data is then scanned entry by entry, unused glyph entries are
 * dropped, and the result is stored back on the font, encrypted with Type1Encryptor and written as
 * a segment of type 2. Copying resumes at the original trailer. All output goes to the base class
 * stream abgj.
 */
using System.IO;
using System.Text;

/// <summary>
/// Derives from FontWriterBase; the constructor is empty and all the work happens in the single
/// override.
/// </summary>
internal class FontEmbedder : FontWriterBase
{
    /// <summary>
    /// Does nothing unless abgi is a PdfFont2; FontKeys.sbm is added only when absent, so repeated
    /// calls leave one copy.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        PdfFont2 font = abgi as PdfFont2;
        if (font == null)
        {
            return;
        }
        if (!font.__n6b51d431df5d7f141cbececc().adfe(FontKeys.sbm))
        {
            font.__n6b51d431df5d7f141cbececc().Add(FontKeys.sbm);
        }

        // Reads the whole source stream into memory; the int cast limits it to streams under 2 GB.
        Stream fontStream = abgi.__n5f9c4ab08cac7457e9111a30().tui()[0].abgb().__nd4735e3a265e16eee03f5971();
        byte[] fontData;
        using (BinaryReader reader = new BinaryReader(fontStream))
        {
            fontData = reader.ReadBytes((int)fontStream.Length);
        }

        // Collects the rebuilt private section; MemoryStream.ToArray still works after
        // subsetWriter disposes it below.
        MemoryStream subsetStream = new MemoryStream();
        // The same key is passed to every token lookup below; each token's role follows from where
        // it is matched.
        int stringKey = 15;
        // Disposing this writer at the end also closes abgj, because BinaryWriter closes its
        // stream by default.
        using (BinaryWriter writer = new BinaryWriter(abgj))
        {
            byte[] eexecToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] charStringsToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] lineEndA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] lineEndB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] endTokenA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] endTokenB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] glyphStartToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] nameEndA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] nameEndB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] entryEndA = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] entryEndB = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] entryEndC = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] entryEndD = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] trailerToken = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            byte[] segmentHeader = new byte[] { 128, 1 };
            MemoryStream entryBuffer = new MemoryStream();
            // The private data is scanned as plain bytes here and only encrypted after subsetting.
            byte[] privateData = ((FontFile)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().adci();

            int pos = 0;
            bool eexecFound = false;
            while (pos < fontData.Length)
            {
                writer.Write(fontData[pos]);
                // The byte at pos is written before the match test, so when the token starts at
                // pos its first byte is already out; for a five-byte token at 100, byte 100 is
                // written here, 101 to 104 by the next step, and pos becomes 105.
                if (pos != fontData.Length - 1 && ByteSequenceMatcher.aikg(fontData, pos, eexecToken))
                {
                    eexecFound = true;
                    break;
                }
                pos++;
            }
            // Without the token, every byte was already copied unchanged, so leaving here writes
            // the font as it was.
            if (!eexecFound)
            {
                return;
            }

            writer.Write(fontData, pos + 1, eexecToken.Length - 1);
            pos += eexecToken.Length;
            // Copies up to two line-end bytes after the token, one byte per match.
            for (int count = 0; count < 2; count++)
            {
                if (pos < fontData.Length && (ByteSequenceMatcher.aikg(fontData, pos, lineEndA) || ByteSequenceMatcher.aikg(fontData, pos, lineEndB)))
                {
                    writer.Write(fontData[pos]);
                    pos++;
                }
            }

            using (BinaryWriter subsetWriter = new BinaryWriter(subsetStream))
            {
                int index = 0;
                while (index < privateData.Length)
                {
                    // Bytes before the token are copied as they are by the else branch.
                    if (ByteSequenceMatcher.aikg(privateData, index, charStringsToken))
                    {
                        while (index < privateData.Length && !ByteSequenceMatcher.aikg(privateData, index, lineEndA) && !ByteSequenceMatcher.aikg(privateData, index, lineEndB))
                        {
                            subsetWriter.Write(privateData[index]);
                            index++;
                        }
                        for (int count = 0; count < 2; count++)
                        {
                            if (index < privateData.Length && (ByteSequenceMatcher.aikg(privateData, index, lineEndA) || ByteSequenceMatcher.aikg(privateData, index, lineEndB)))
                            {
                                subsetWriter.Write(privateData[index]);
                                index++;
                            }
                        }

                        while (index < privateData.Length)
                        {
                            StringBuilder glyphName = new StringBuilder();
                            // At an end token, everything left is copied verbatim and the glyph
                            // loop stops.
                            if (ByteSequenceMatcher.aikg(privateData, index, endTokenA) || ByteSequenceMatcher.aikg(privateData, index, endTokenB))
                            {
                                subsetWriter.Write(privateData, index, privateData.Length - index);
                                index += privateData.Length - index;
                                break;
                            }
                            // Bytes between entries that do not start a glyph are skipped and not
                            // written.
                            if (!ByteSequenceMatcher.aikg(privateData, index, glyphStartToken))
                            {
                                index++;
                                continue;
                            }

                            // The buffer is reused for each entry, so it is cleared before the
                            // name bytes go in.
                            entryBuffer.SetLength(0);
                            while (index < privateData.Length && !ByteSequenceMatcher.aikg(privateData, index, nameEndA) && !ByteSequenceMatcher.aikg(privateData, index, nameEndB))
                            {
                                entryBuffer.WriteByte(privateData[index]);
                                glyphName.Append((char)privateData[index]);
                                index++;
                            }

                            // IndexOf finds substrings, so if the list holds "x", names "x" and
                            // "xy" both count as used.
                            bool used = ContainsAny(glyphName.ToString(), font.alau());
                            while (index < privateData.Length
                                && !ByteSequenceMatcher.aikg(privateData, index, entryEndA)
                                && !ByteSequenceMatcher.aikg(privateData, index, entryEndB)
                                && !ByteSequenceMatcher.aikg(privateData, index, entryEndC)
                                && !ByteSequenceMatcher.aikg(privateData, index, entryEndD))
                            {
                                if (used)
                                {
                                    entryBuffer.WriteByte(privateData[index]);
                                }
                                index++;
                            }

                            if (used)
                            {
                                // The three bytes at the stop position are kept with a used entry
                                // and are skipped in either case.
                                for (int k = 0; k < 3 && index + k < privateData.Length; k++)
                                {
                                    entryBuffer.WriteByte(privateData[index + k]);
                                }
                            }
                            index += 3;

                            for (int count = 0; count < 2; count++)
                            {
                                if (index < privateData.Length && (ByteSequenceMatcher.aikg(privateData, index, lineEndA) || ByteSequenceMatcher.aikg(privateData, index, lineEndB)))
                                {
                                    if (used)
                                    {
                                        entryBuffer.WriteByte(privateData[index]);
                                    }
                                    index++;
                                }
                            }

                            if (used)
                            {
                                // GetBuffer avoids a copy; only the first Length bytes are valid,
                                // so the count must be passed.
                                subsetWriter.Write(entryBuffer.GetBuffer(), 0, (int)entryBuffer.Length);
                            }
                        }
                    }
                    else
                    {
                        subsetWriter.Write(privateData[index]);
                    }
                    index++;
                }
            }

            // The subset replaces the stored private data, which is then read back for encryption.
            font.__n98a3ab7c340e8a033e7b37b6().adcj(subsetStream.ToArray());
            Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
            byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().adci().Length];
            // Bytes are fed to the encryptor strictly in order, one at a time, into an array of
            // the same length.
            for (int cryptPos = 0; cryptPos < font.__n98a3ab7c340e8a033e7b37b6().adci().Length; cryptPos++)
            {
                encrypted[cryptPos] = encryptor.aifs(font.__n98a3ab7c340e8a033e7b37b6().adci()[cryptPos]);
            }

            // The header is marker 128, type 2, then the length as four little-endian bytes; a
            // length of 300 gives 44, 1, 0, 0.
            writer.Write((byte)128);
            writer.Write((byte)2);
            writer.Write((byte)encrypted.Length);
            writer.Write((byte)(encrypted.Length >> 8));
            writer.Write((byte)(encrypted.Length >> 16));
            writer.Write((byte)(encrypted.Length >> 24));
            writer.Write(encrypted);

            // Moves pos past the original encrypted section to the first occurrence of
            // trailerToken.
            while (pos < fontData.Length - 1 && !ByteSequenceMatcher.aikg(fontData, pos, trailerToken))
            {
                pos++;
            }
            // If a segmentHeader and its four length bytes sit just before the trailer, pos backs
            // up six bytes so that header is copied with the trailer, length bytes unchanged.
            if (pos >= 6 && ByteSequenceMatcher.aikg(fontData, pos - 6, segmentHeader))
            {
                pos -= 6;
            }
            writer.Write(fontData, pos, fontData.Length - pos);
        }
    }

    public FontEmbedder()
    {
    }

    /// <summary>
    /// Returns true at the first name found in text; an empty list gives false, so no glyph entry
    /// is kept.
    /// </summary>
    private bool ContainsAny(string text, StringList names)
    {
        foreach (string name in names)
        {
            if (text.IndexOf(name) != -1)
            {
                return true;
            }
        }
        return false;
    }
}
