/*
 * Rewrites a Type 1 font program in segmented binary form, copying its clear header from the first
 * embedded font file and rebuilding the private section from the base font's FontInfo2 bytes.
 * Entries between the glyph table marker and a table end marker are kept only when their name text
 * contains one of the dictionary's glyph names. The rebuilt section is stored back into the
 * dictionary's FontInfo2, eexec-encrypted, and written as a segment with a type 2 header. The
 * original font's trailer is then copied unchanged.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Writes a Type 1 font program that keeps only the glyphs used in the document.
/// </summary>
internal class PdfType1FontEmbedder : PdfFontBase2
{
    #region Methods
    /// <summary>
    /// Copies the font program to the output, removing unused glyph entries
    /// from the encrypted private section.
    /// </summary>
    public override void Embed()
    {
        // Only a PdfFontDictionary carries the glyph lists this method needs, so any other font
        // produces no output at all.
        if (!(m_font is PdfFontDictionary))
        {
            return;
        }
        PdfFontDictionary dictionary = (PdfFontDictionary)m_font;
        // The NotDef reference is added at most once, so repeated calls do not duplicate it in the
        // used-glyph set.
        if (!dictionary.UsedGlyphs().Contains(GlyphRef.NotDef))
        {
            dictionary.UsedGlyphs().Add(GlyphRef.NotDef);
        }

        Stream fontStream = m_font.Owner().FontFiles()[0].GetFile().OpenStream();
        byte[] fontData;
        using (BinaryReader reader = new BinaryReader(fontStream))
        {
            // The whole font file is read into memory, because the scans below look ahead at
            // arbitrary offsets with ByteSequenceMatcher.
            fontData = reader.ReadBytes((int)fontStream.Length);
        }

        MemoryStream privateStream = new MemoryStream();
        // Disposing this BinaryWriter also closes m_output, so the caller's stream cannot be
        // written after Embed returns.
        using (BinaryWriter writer = new BinaryWriter(m_output))
        {
            int stringKey = 10;
            byte[] sectionMarker = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] glyphTableMarker = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] newLine1 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] newLine2 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] tableEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] tableEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] entryStart = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] nameEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] nameEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] entryEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] entryEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] entryEnd3 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] entryEnd4 = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.DecodeString("", stringKey));
            byte[] segmentHeader = new byte[] { 128, 1 };
            byte[] privateData = ((SimpleFont)dictionary.GetBaseFont()).FontInfo2().GetBytes();

            // Copy the clear part of the font up to the start of the private section.
            int pos = 0;
            bool found = false;
            // Each byte is written before it is tested, so the first byte of sectionMarker is
            // already in the output when the loop breaks.
            for (; pos < fontData.Length; pos++)
            {
                writer.Write(fontData[pos]);
                if (pos != fontData.Length - 1 && ByteSequenceMatcher.Matches(fontData, pos, sectionMarker))
                {
                    found = true;
                    break;
                }
            }
            // If sectionMarker never occurs, only the copied clear bytes have been written and no
            // private segment or trailer follows.
            if (!found)
            {
                return;
            }

            // Writes the rest of the marker. For a 5-byte marker at pos 100, byte 100 came from
            // the loop, bytes 101 to 104 are written here, and pos becomes 105.
            writer.Write(fontData, pos + 1, sectionMarker.Length - 1);
            pos += sectionMarker.Length;
            // Copies at most two line-end bytes that match newLine1 or newLine2, so a two-byte
            // line end such as CR LF passes through whole.
            for (int count = 0; count < 2; count++)
            {
                if (ByteSequenceMatcher.Matches(fontData, pos, newLine1) || ByteSequenceMatcher.Matches(fontData, pos, newLine2))
                {
                    writer.Write(fontData[pos]);
                    pos++;
                }
            }

            // Rebuild the private section with the used glyphs only.
            using (BinaryWriter privateWriter = new BinaryWriter(privateStream))
            {
                int index = 0;
                // Everything before glyphTableMarker is copied unchanged; without that marker, the
                // whole private data is copied and no entry is filtered.
                while (index < privateData.Length && !ByteSequenceMatcher.Matches(privateData, index, glyphTableMarker))
                {
                    privateWriter.Write(privateData[index]);
                    index++;
                }

                if (index < privateData.Length)
                {
                    // The rest of the marker's line and its line end are kept, so filtering starts
                    // at the first table entry.
                    while (index < privateData.Length
                        && !ByteSequenceMatcher.Matches(privateData, index, newLine1)
                        && !ByteSequenceMatcher.Matches(privateData, index, newLine2))
                    {
                        privateWriter.Write(privateData[index]);
                        index++;
                    }
                    for (int count = 0; count < 2; count++)
                    {
                        if (ByteSequenceMatcher.Matches(privateData, index, newLine1) || ByteSequenceMatcher.Matches(privateData, index, newLine2))
                        {
                            privateWriter.Write(privateData[index]);
                            index++;
                        }
                    }

                    while (index < privateData.Length)
                    {
                        StringBuilder glyphName = new StringBuilder();
                        // Once a table end marker is reached, all remaining bytes are copied
                        // verbatim and the scan stops.
                        if (ByteSequenceMatcher.Matches(privateData, index, tableEnd1) || ByteSequenceMatcher.Matches(privateData, index, tableEnd2))
                        {
                            privateWriter.Write(privateData, index, privateData.Length - index);
                            break;
                        }
                        // Bytes outside an entry are skipped one at a time and never written, so
                        // text between entries is dropped from the output.
                        if (!ByteSequenceMatcher.Matches(privateData, index, entryStart))
                        {
                            index++;
                            continue;
                        }

                        // Each entry is buffered separately so it can be discarded as a whole when
                        // none of its name matches.
                        MemoryStream entry = new MemoryStream();
                        while (index < privateData.Length
                            && !ByteSequenceMatcher.Matches(privateData, index, nameEnd1)
                            && !ByteSequenceMatcher.Matches(privateData, index, nameEnd2))
                        {
                            entry.WriteByte(privateData[index]);
                            glyphName.Append((char)privateData[index]);
                            index++;
                        }

                        // The name text includes the entry start bytes, because it collects
                        // everything from entryStart up to nameEnd1 or nameEnd2.
                        bool keep = ContainsAnyName(glyphName.ToString(), dictionary.GlyphNames());
                        // A dropped entry's body is still scanned so that index lands on its end
                        // sequence.
                        while (index < privateData.Length
                            && !ByteSequenceMatcher.Matches(privateData, index, entryEnd1)
                            && !ByteSequenceMatcher.Matches(privateData, index, entryEnd2)
                            && !ByteSequenceMatcher.Matches(privateData, index, entryEnd3)
                            && !ByteSequenceMatcher.Matches(privateData, index, entryEnd4))
                        {
                            if (keep)
                            {
                                entry.WriteByte(privateData[index]);
                            }
                            index++;
                        }

                        // The end sequence is copied as exactly three bytes; with fewer than three
                        // left, the scan stops and the partial entry is lost.
                        if (index + 3 > privateData.Length)
                        {
                            break;
                        }

                        if (keep)
                        {
                            entry.WriteByte(privateData[index]);
                            entry.WriteByte(privateData[index + 1]);
                            entry.WriteByte(privateData[index + 2]);
                        }
                        index += 3;

                        // Up to two line-end bytes after the entry belong to it, so a removed
                        // entry leaves no blank lines behind.
                        for (int count = 0; count < 2; count++)
                        {
                            if (ByteSequenceMatcher.Matches(privateData, index, newLine1) || ByteSequenceMatcher.Matches(privateData, index, newLine2))
                            {
                                if (keep)
                                {
                                    entry.WriteByte(privateData[index]);
                                }
                                index++;
                            }
                        }

                        if (keep)
                        {
                            privateWriter.Write(entry.ToArray());
                        }
                    }
                }
            }

            // Encrypt the new private section and write it as a binary segment.
            dictionary.FontInfo2().SetBytes(privateStream.ToArray());
            // A new encryptor starts from its initial state, and each byte's cipher depends on the
            // bytes before it, so the bytes must be encrypted in order.
            Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
            byte[] encrypted = new byte[dictionary.FontInfo2().GetBytes().Length];
            for (int i = 0; i < dictionary.FontInfo2().GetBytes().Length; i++)
            {
                encrypted[i] = encryptor.Encrypt(dictionary.FontInfo2().GetBytes()[i]);
            }

            // Segment header: 128, then type 2, then a four-byte little-endian length. A length of
            // 300 is written as 44, 1, 0, 0.
            writer.Write((byte)128);
            writer.Write((byte)2);
            writer.Write((byte)encrypted.Length);
            writer.Write((byte)(encrypted.Length >> 8));
            writer.Write((byte)(encrypted.Length >> 16));
            writer.Write((byte)(encrypted.Length >> 24));
            writer.Write(encrypted);

            // Copy the trailer of the original font.
            while (pos < fontData.Length - 1 && !ByteSequenceMatcher.Matches(fontData, pos, trailerMarker))
            {
                pos++;
            }
            // A segment header is two bytes plus a four-byte length, so stepping back six bytes
            // includes the header that sits just before trailerMarker.
            if (pos >= 6 && ByteSequenceMatcher.Matches(fontData, pos - 6, segmentHeader))
            {
                pos -= 6;
            }
            // If trailerMarker is missing, pos stops at the last byte, so only that final byte is
            // copied.
            writer.Write(fontData, pos, fontData.Length - pos);
        }
    }

    /// <summary>
    /// Checks whether the text contains any of the given names.
    /// </summary>
    /// <param name="text">Text to search in.</param>
    /// <param name="names">Names to look for.</param>
    /// <returns>True if one of the names occurs in the text.</returns>
    private bool ContainsAnyName(string text, IKeywordCollection names)
    {
        // Matching is by substring and stops at the first hit, so text "abc" with names {"x", "b"}
        // returns true on "b".
        foreach (string name in names)
        {
            if (text.IndexOf(name) != -1)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
