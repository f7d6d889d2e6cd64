/*
 * Writes a subset of a Type 1 font to Output. It copies the font file's bytes until a section
 * marker, then rebuilds the program taken from the record's source, keeping only the glyph entries
 * whose names contain a used glyph name. It stores that subset back on the record, encrypts it
 * with an eexec Type1Cipher, and writes it as a segment with a 128/2 header. It then copies the
 * file again from the trailer marker onward. If the section marker is never found, the file is
 * copied unchanged.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontEmbedder : FontWriterBase
{
    /// <summary>
    /// This key is passed with each of the fourteen marker lookups below.
    /// </summary>
    private const int StringKey = 13;

    public override void Write()
    {
        // Anything other than an EmbeddedFontRecord produces no output at all.
        EmbeddedFontRecord record = Font as EmbeddedFontRecord;
        if (record == null)
            return;

        // The Contains check keeps the Embedded marker from being added twice when Write runs
        // again.
        if (!record.GetMarkers().Contains(FontMarkers.Embedded))
            record.GetMarkers().Add(FontMarkers.Embedded);

        // Only the descriptor's first font file is read, and it is read whole, so its length must
        // fit in an int.
        Stream source = Font.GetDescriptor().GetFontFiles()[0].GetFile().GetStream();
        byte[] data;
        using (BinaryReader reader = new BinaryReader(source))
        {
            data = reader.ReadBytes((int)source.Length);
        }

        // The subset program collects here; it is created outside the loop so ToArray can read it
        // after programWriter closes it.
        MemoryStream program = new MemoryStream();
        // Disposing this writer also closes Output.
        using (BinaryWriter writer = new BinaryWriter(Output))
        {
            byte[] sectionMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] charStringsMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] newLineA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] newLineB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] tailMarkerA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] tailMarkerB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] nameEndA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] nameEndB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndC = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphEndD = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] segmentHeader = new byte[] { 128, 1 };
            // Glyph data comes from the source's program, not from the font file read above.
            byte[] privateData = ((FontSource)record.GetSource()).GetProgram().GetData();
            // This buffer is reused for every glyph and holds one entry at a time; length restarts
            // at zero for each glyph.
            byte[] glyphBuffer = new byte[privateData.Length];

            int pos = 0;
            while (pos < data.Length)
            {
                writer.Write(data[pos]);
                // On the last byte, or where the marker does not start, the byte is only copied.
                if (pos == data.Length - 1 || !PatternMatcher.Matches(data, pos, sectionMarker))
                {
                    pos++;
                    continue;
                }

                // The marker's first byte was already written above, so only the rest is written
                // here.
                writer.Write(data, pos + 1, sectionMarker.Length - 1);
                pos += sectionMarker.Length;
                // At most two newline bytes after the marker are copied, one byte per match.
                for (int k = 0; k < 2; k++)
                {
                    if (PatternMatcher.Matches(data, pos, newLineA) || PatternMatcher.Matches(data, pos, newLineB))
                    {
                        writer.Write(data[pos]);
                        pos++;
                    }
                }

                using (BinaryWriter programWriter = new BinaryWriter(program))
                {
                    int index = 0;
                    while (index < privateData.Length)
                    {
                        // Bytes before the charStrings marker reach the else branch and are copied
                        // verbatim.
                        if (PatternMatcher.Matches(privateData, index, charStringsMarker))
                        {
                            // The marker's own line is copied up to its newline, followed by up to
                            // two newline bytes.
                            while (index < privateData.Length && !PatternMatcher.Matches(privateData, index, newLineA) && !PatternMatcher.Matches(privateData, index, newLineB))
                            {
                                programWriter.Write(privateData[index]);
                                index++;
                            }

                            for (int k = 0; k < 2; k++)
                            {
                                if (PatternMatcher.Matches(privateData, index, newLineA) || PatternMatcher.Matches(privateData, index, newLineB))
                                {
                                    programWriter.Write(privateData[index]);
                                    index++;
                                }
                            }

                            while (index < privateData.Length)
                            {
                                StringBuilder name = new StringBuilder();
                                // Once a tail marker appears, the rest of the data is copied
                                // verbatim and glyph filtering stops.
                                if (PatternMatcher.Matches(privateData, index, tailMarkerA) || PatternMatcher.Matches(privateData, index, tailMarkerB))
                                {
                                    programWriter.Write(privateData, index, privateData.Length - index);
                                    index += privateData.Length - index;
                                    break;
                                }

                                // Bytes between glyph entries that do not start a glyph marker are
                                // dropped.
                                if (!PatternMatcher.Matches(privateData, index, glyphMarker))
                                {
                                    index++;
                                    continue;
                                }

                                int length = 0;
                                // The name bytes are always buffered, because the used check needs
                                // the full name first.
                                while (index < privateData.Length && !PatternMatcher.Matches(privateData, index, nameEndA) && !PatternMatcher.Matches(privateData, index, nameEndB))
                                {
                                    glyphBuffer[length++] = privateData[index];
                                    name.Append((char)privateData[index]);
                                    index++;
                                }

                                bool used = IsGlyphUsed(name.ToString(), record.GetUsedGlyphs());
                                // The body up to any of the four end markers is buffered only for
                                // used glyphs; for unused ones it is skipped.
                                while (index < privateData.Length
                                    && !PatternMatcher.Matches(privateData, index, glyphEndA)
                                    && !PatternMatcher.Matches(privateData, index, glyphEndB)
                                    && !PatternMatcher.Matches(privateData, index, glyphEndC)
                                    && !PatternMatcher.Matches(privateData, index, glyphEndD))
                                {
                                    if (used)
                                        glyphBuffer[length++] = privateData[index];
                                    index++;
                                }

                                if (used)
                                {
                                    // Three bytes at the end marker close the entry; index moves
                                    // past them whether or not the glyph is kept.
                                    for (int k = 0; k < 3 && index + k < privateData.Length; k++)
                                        glyphBuffer[length++] = privateData[index + k];
                                }
                                index += 3;

                                for (int k = 0; k < 2; k++)
                                {
                                    if (PatternMatcher.Matches(privateData, index, newLineA) || PatternMatcher.Matches(privateData, index, newLineB))
                                    {
                                        if (used)
                                            glyphBuffer[length++] = privateData[index];
                                        index++;
                                    }
                                }

                                // An unused glyph is never written, so its whole entry disappears
                                // from the subset.
                                if (used)
                                    programWriter.Write(glyphBuffer, 0, length);
                            }
                        }
                        else
                        {
                            programWriter.Write(privateData[index]);
                        }
                        index++;
                    }
                }

                // This overwrites the record's program, so later readers of GetProgram see the
                // subset and not the source data.
                record.GetProgram().SetData(program.ToArray());
                // Eexec encryption carries state from byte to byte, so one cipher encrypts the
                // bytes strictly in order.
                Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                byte[] encrypted = new byte[record.GetProgram().GetData().Length];
                for (int k = 0; k < record.GetProgram().GetData().Length; k++)
                {
                    encrypted[k] = cipher.Encrypt(record.GetProgram().GetData()[k]);
                }

                // The header is byte 128, then type 2, then the length as four little-endian
                // bytes; for example, 1000 is written as E8 03 00 00.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // The search resumes after the copied newlines; without a trailer marker it stops
                // on the last byte.
                while (pos != data.Length - 1 && !PatternMatcher.Matches(data, pos, trailerMarker))
                {
                    pos++;
                }

                // Six bytes are the 2-byte 128/1 header plus a 4-byte length; stepping back keeps
                // that segment header with the trailer.
                if (PatternMatcher.Matches(data, pos - 6, segmentHeader))
                    pos -= 6;

                writer.Write(data, pos, data.Length - pos);
                // Only the first section marker is handled, and the method returns after copying
                // the remainder.
                return;
            }
        }
    }

    /// <summary>
    /// A glyph counts as used if any listed name occurs inside glyphName; for example, "A" matches
    /// every name containing "A". An empty list matches nothing.
    /// </summary>
    private bool IsGlyphUsed(string glyphName, KeyList usedGlyphs)
    {
        foreach (string used in usedGlyphs)
        {
            if (glyphName.IndexOf(used) != -1)
                return true;
        }
        return false;
    }
}
