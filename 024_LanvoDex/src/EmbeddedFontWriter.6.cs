/*
 * Rewrites an embedded font program into the output stream, dropping glyph entries whose names are
 * not in use. The registry's font file is read whole and copied byte by byte until the encryption
 * start token is found. The private data from the font program is then filtered into a memory
 * buffer, stored back on the registry's encrypted section, encrypted and written as one
 * length-prefixed segment. Finally the original encrypted bytes are skipped and the rest of the
 * file is copied unchanged.
 */
using System.IO;
using System.Text;

internal class EmbeddedFontWriter : FontWriterBase
{
    //Write the font program out, keeping only the glyphs that are in use
    public override void Write()
    {
        // Nothing at all is written when the font object is not a ResourceRegistry.
        if (!(this.FontObject is ResourceRegistry))
        {
            return;
        }
        ResourceRegistry registry = (ResourceRegistry)this.FontObject;
        // The check keeps the stream key from being added twice when Write runs more than once.
        if (!registry.GetWrittenKeys().Contains(FontStreamKey.Instance))
        {
            registry.GetWrittenKeys().Add(FontStreamKey.Instance);
        }

        // Read all the data in
        Stream fontStream = this.FontObject.GetFontDescriptor().GetFontFiles()[0].GetReference().GetStream();
        byte[] rawData;
        using (BinaryReader msr = new BinaryReader(fontStream))
        {
            // The length is cast to int, so the whole stream must fit in one array; disposing the
            // reader also closes the font stream.
            rawData = msr.ReadBytes((int)fontStream.Length);
        }

        // Collects the filtered private section. ToArray still works after the BinaryWriter below
        // disposes and closes it.
        MemoryStream ms = new MemoryStream();
        using (BinaryWriter msw = new BinaryWriter(this.OutputStream))
        {
            byte[] encryptionStartToken = Encoding.ASCII.GetBytes("");
            byte[] sectionStartToken = Encoding.ASCII.GetBytes("");
            byte[] lineBreakA = Encoding.ASCII.GetBytes("");
            byte[] lineBreakB = Encoding.ASCII.GetBytes("");
            byte[] tailTokenA = Encoding.ASCII.GetBytes("");
            byte[] tailTokenB = Encoding.ASCII.GetBytes("");
            byte[] entryStartToken = Encoding.ASCII.GetBytes("");
            byte[] nameEndTokenA = Encoding.ASCII.GetBytes("");
            byte[] nameEndTokenB = Encoding.ASCII.GetBytes("");
            byte[] entryEndTokenA = Encoding.ASCII.GetBytes("");
            byte[] entryEndTokenB = Encoding.ASCII.GetBytes("");
            byte[] entryEndTokenC = Encoding.ASCII.GetBytes("");
            byte[] entryEndTokenD = Encoding.ASCII.GetBytes("");
            byte[] trailerToken = Encoding.ASCII.GetBytes("");
            byte[] segmentHeader = new byte[] { 128, 1 };
            byte[] privateData = ((FontProgram)registry.GetFontProgram()).GetEncryptedSection().GetData();
            byte[] bytes = new byte[privateData.Length];

            int pos = 0;
            while (pos < rawData.Length)
            {
                // Each byte is written before the token test, so on a match the first token byte
                // is already out and only the remaining Length - 1 bytes are written next.
                msw.Write(rawData[pos]);
                if (pos == rawData.Length - 1 || !ByteSequenceMatcher.StartsWith(rawData, pos, encryptionStartToken))
                {
                    pos++;
                    continue;
                }

                //Write the rest of the start token and up to two line breaks after it
                msw.Write(rawData, pos + 1, encryptionStartToken.Length - 1);
                pos += encryptionStartToken.Length;
                // Each matching line break advances only one byte, so at most two bytes are copied
                // here.
                for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                {
                    if (ByteSequenceMatcher.StartsWith(rawData, pos, lineBreakA) || ByteSequenceMatcher.StartsWith(rawData, pos, lineBreakB))
                    {
                        msw.Write(rawData[pos]);
                        pos++;
                    }
                }

                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    int index = 0;
                    while (index < privateData.Length)
                    {
                        // Bytes before the glyph section's start token are copied verbatim.
                        if (!ByteSequenceMatcher.StartsWith(privateData, index, sectionStartToken))
                        {
                            bw.Write(privateData[index]);
                            index++;
                            continue;
                        }

                        //Copy the line that opens the glyph section
                        while (index < privateData.Length && !ByteSequenceMatcher.StartsWith(privateData, index, lineBreakA) && !ByteSequenceMatcher.StartsWith(privateData, index, lineBreakB))
                        {
                            bw.Write(privateData[index]);
                            index++;
                        }
                        for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                        {
                            if (index < privateData.Length && (ByteSequenceMatcher.StartsWith(privateData, index, lineBreakA) || ByteSequenceMatcher.StartsWith(privateData, index, lineBreakB)))
                            {
                                bw.Write(privateData[index]);
                                index++;
                            }
                        }

                        //Copy only the glyph entries whose names are in use
                        while (index < privateData.Length)
                        {
                            StringBuilder stringBuilder = new StringBuilder();
                            // Once a tail token is reached, everything left is copied as is and
                            // the glyph loop ends.
                            if (ByteSequenceMatcher.StartsWith(privateData, index, tailTokenA) || ByteSequenceMatcher.StartsWith(privateData, index, tailTokenB))
                            {
                                bw.Write(privateData, index, privateData.Length - index);
                                index += privateData.Length - index;
                                break;
                            }
                            // Bytes outside an entry are skipped and not written.
                            if (!ByteSequenceMatcher.StartsWith(privateData, index, entryStartToken))
                            {
                                index++;
                                continue;
                            }

                            // The entry's name bytes go both into the scratch buffer and, one char
                            // per byte, into the string used for the name test.
                            int dataChunkLength = 0;
                            while (index < privateData.Length && !ByteSequenceMatcher.StartsWith(privateData, index, nameEndTokenA) && !ByteSequenceMatcher.StartsWith(privateData, index, nameEndTokenB))
                            {
                                bytes[dataChunkLength++] = privateData[index];
                                stringBuilder.Append((char)privateData[index]);
                                index++;
                            }

                            // Matching is by substring, so used name "A" keeps an entry whose text
                            // is "/Aacute", because IndexOf returns 1. An empty name list keeps no
                            // entries.
                            bool keep = this.ContainsAnyName(stringBuilder.ToString(), registry.GetUsedGlyphNames());
                            // The body is scanned up to the first of the four end tokens, and its
                            // bytes are buffered only for a kept entry.
                            while (index < privateData.Length
                                && !ByteSequenceMatcher.StartsWith(privateData, index, entryEndTokenA)
                                && !ByteSequenceMatcher.StartsWith(privateData, index, entryEndTokenB)
                                && !ByteSequenceMatcher.StartsWith(privateData, index, entryEndTokenC)
                                && !ByteSequenceMatcher.StartsWith(privateData, index, entryEndTokenD))
                            {
                                if (keep)
                                {
                                    bytes[dataChunkLength++] = privateData[index];
                                }
                                index++;
                            }
                            if (keep)
                            {
                                // Three bytes from the end token are kept, while index moves past
                                // three bytes whether or not the entry is kept.
                                for (int k = 0; k < 3 && index + k < privateData.Length; k++)
                                {
                                    bytes[dataChunkLength++] = privateData[index + k];
                                }
                            }
                            index += 3;

                            for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                            {
                                if (index < privateData.Length && (ByteSequenceMatcher.StartsWith(privateData, index, lineBreakA) || ByteSequenceMatcher.StartsWith(privateData, index, lineBreakB)))
                                {
                                    if (keep)
                                    {
                                        bytes[dataChunkLength++] = privateData[index];
                                    }
                                    index++;
                                }
                            }
                            if (keep)
                            {
                                // A kept entry is written in one piece: name, body, end bytes and
                                // line breaks.
                                bw.Write(bytes, 0, dataChunkLength);
                            }
                        }
                        // The glyph loop only stops at the end of the data, so this step makes the
                        // outer loop end as well.
                        index++;
                    }
                }

                //Encrypt the new private section and write it as a binary segment
                registry.GetEncryptedSection().SetData(ms.ToArray());
                // A single cipher instance encrypts every byte in order, and each output byte
                // lands at the same index.
                Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                byte[] encrypted = new byte[registry.GetEncryptedSection().GetData().Length];
                for (int i = 0; i < registry.GetEncryptedSection().GetData().Length; i++)
                {
                    encrypted[i] = cipher.Encrypt(registry.GetEncryptedSection().GetData()[i]);
                }
                // The segment header is the byte 128, then 2, then the length in four bytes, low
                // byte first. For example, 70000 bytes gives 112, 17, 1, 0.
                msw.Write((byte)128);
                msw.Write((byte)2);
                msw.Write((byte)encrypted.Length);
                msw.Write((byte)(encrypted.Length >> 8));
                msw.Write((byte)(encrypted.Length >> 16));
                msw.Write((byte)(encrypted.Length >> 24));
                msw.Write(encrypted);

                //Skip the original encrypted data and copy the trailer
                while (pos < rawData.Length - 1 && !ByteSequenceMatcher.StartsWith(rawData, pos, trailerToken))
                {
                    pos++;
                }
                // Six bytes is the size of a header laid out like the one written above (two
                // marker bytes plus four length bytes). When segmentHeader starts there, that
                // header is copied along with the trailer.
                if (pos >= 6 && ByteSequenceMatcher.StartsWith(rawData, pos - 6, segmentHeader))
                {
                    pos -= 6;
                }
                msw.Write(rawData, pos, rawData.Length - pos);
                // Only the first encryption start token is processed, and the rest of the file
                // goes out through the copy above.
                return;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any name occurs anywhere in the text, and false for an empty list.
    /// </summary>
    private bool ContainsAnyName(string text, TokenList names)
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
