/*
 * Copies the first font file of an embedded font to the output, replacing the section after a
 * marker with a subset of the font's own program bytes. The subset keeps the leading part of the
 * program and then only those entries whose collected name contains a used name. The subset is
 * stored back on the font, encrypted byte by byte with an eexec cipher, and written as a type-2
 * binary segment. The source then resumes from its trailer marker. If the header marker never
 * occurs, the source bytes are copied unchanged.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Works on the inherited Font and writes through the inherited Output stream.
/// </summary>
internal class EexecFontEmbedder : FontWriterBase
{
    /// <summary>
    /// Returns without writing anything when Font is not an EmbeddedFont. Disposing the writer at
    /// the end also closes Output.
    /// </summary>
    public override void WriteFont()
    {
        EmbeddedFont font = Font as EmbeddedFont;
        if (font == null)
        {
            return;
        }
        // Marks the font with the Eexec state once, so repeated calls do not add duplicates.
        if (!font.GetStates().Contains(FontSettings.Eexec))
        {
            font.GetStates().Add(FontSettings.Eexec);
        }

        // Only the first font file of the descriptor is read. Disposing the reader also closes
        // this stream.
        Stream stream = Font.GetDescriptor().GetFontFiles()[0].GetContent().GetStream();
        byte[] source;
        using (BinaryReader reader = new BinaryReader(stream))
        {
            source = reader.ReadBytes((int)stream.Length);
        }

        // Collects the subset program and becomes the font's new data at the end.
        MemoryStream subset = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(Output))
        {
            // The markers come from encoded strings and are matched byte for byte with
            // ByteMatcher.Matches. Entries use two or four alternatives.
            byte[] headerEnd = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] sectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] lineBreak1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] lineBreak2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] tailStart1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] tailStart2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] entryStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] nameEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] nameEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] entryEnd1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] entryEnd2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] entryEnd3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] entryEnd4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            byte[] trailerStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 9));
            // The PFB type-1 segment prefix, used below to back up over the header that precedes
            // the trailer.
            byte[] segmentHeader = new byte[] { 128, 1 };
            // A reusable per-entry buffer that AppendByte doubles when an entry outgrows it. Its
            // fill count is reset for each entry.
            byte[] entry = new byte[65535];
            int index = 0;
            // The program is read from the font's source object, not from the embedded file
            // stream.
            byte[] program = ((FontObject)font.GetSource()).GetFontData().GetBytes();

            // Each byte is echoed until a full headerEnd match starts at the current index. A
            // match on the last byte is ignored.
            for (index = 0; index < source.Length; index++)
            {
                writer.Write(source[index]);
                if (index == source.Length - 1 || !ByteMatcher.Matches(source, index, headerEnd))
                {
                    continue;
                }

                // Writes the rest of the marker and moves index just past it. For example, a
                // 5-byte marker found at 10 writes bytes 10 to 14 and leaves index at 15.
                writer.Write(source, index + 1, headerEnd.Length - 1);
                index += headerEnd.Length;
                // Copies at most two line-break bytes, such as a CR followed by an LF.
                for (int headerBreaks = 0; headerBreaks < 2; headerBreaks++)
                {
                    if (index < source.Length && (ByteMatcher.Matches(source, index, lineBreak1) || ByteMatcher.Matches(source, index, lineBreak2)))
                    {
                        writer.Write(source[index]);
                        index++;
                    }
                }

                // Disposing this writer closes subset, but ToArray still works on a closed
                // MemoryStream.
                using (BinaryWriter subsetWriter = new BinaryWriter(subset))
                {
                    for (int position = 0; position < program.Length; position++)
                    {
                        if (!ByteMatcher.Matches(program, position, sectionStart))
                        {
                            subsetWriter.Write(program[position]);
                            continue;
                        }

                        // Once sectionStart is found, the rest of that line and up to two break
                        // bytes are copied unchanged. After that the entry loop consumes the rest
                        // of the program.
                        while (position < program.Length && !ByteMatcher.Matches(program, position, lineBreak1) && !ByteMatcher.Matches(program, position, lineBreak2))
                        {
                            subsetWriter.Write(program[position]);
                            position++;
                        }
                        for (int sectionBreaks = 0; sectionBreaks < 2; sectionBreaks++)
                        {
                            if (position < program.Length && (ByteMatcher.Matches(program, position, lineBreak1) || ByteMatcher.Matches(program, position, lineBreak2)))
                            {
                                subsetWriter.Write(program[position]);
                                position++;
                            }
                        }

                        // Each pass handles one entry. Bytes before an entryStart match are
                        // skipped, so they are dropped from the subset.
                        while (position < program.Length)
                        {
                            StringBuilder name = new StringBuilder();
                            // From a tail marker onward, everything is copied as-is and the scan
                            // ends.
                            if (ByteMatcher.Matches(program, position, tailStart1) || ByteMatcher.Matches(program, position, tailStart2))
                            {
                                subsetWriter.Write(program, position, program.Length - position);
                                position += program.Length - position;
                                break;
                            }
                            if (!ByteMatcher.Matches(program, position, entryStart))
                            {
                                position++;
                                continue;
                            }

                            // The name runs from entryStart up to nameEnd1 or nameEnd2 and is
                            // buffered even if the entry is later dropped.
                            int length = 0;
                            while (position < program.Length && !ByteMatcher.Matches(program, position, nameEnd1) && !ByteMatcher.Matches(program, position, nameEnd2))
                            {
                                AppendByte(ref entry, ref length, program[position]);
                                name.Append((char)program[position]);
                                position++;
                            }

                            // Matching is by substring, so a used name "A" keeps every entry whose
                            // name contains "A".
                            bool used = IsNameUsed(name.ToString(), font.GetUsedNames());
                            // The body is buffered only for kept entries but is scanned either
                            // way. This keeps position in step.
                            while (position < program.Length
                                && !ByteMatcher.Matches(program, position, entryEnd1)
                                && !ByteMatcher.Matches(program, position, entryEnd2)
                                && !ByteMatcher.Matches(program, position, entryEnd3)
                                && !ByteMatcher.Matches(program, position, entryEnd4))
                            {
                                if (used)
                                {
                                    AppendByte(ref entry, ref length, program[position]);
                                }
                                position++;
                            }

                            // An entry whose end marker lacks three following bytes stops the
                            // entry scan. That entry is not written.
                            if (position + 3 > program.Length)
                            {
                                break;
                            }
                            // Takes the three bytes at the end marker itself.
                            if (used)
                            {
                                AppendByte(ref entry, ref length, program[position]);
                                AppendByte(ref entry, ref length, program[position + 1]);
                                AppendByte(ref entry, ref length, program[position + 2]);
                            }
                            position += 3;

                            for (int entryBreaks = 0; entryBreaks < 2; entryBreaks++)
                            {
                                if (position < program.Length && (ByteMatcher.Matches(program, position, lineBreak1) || ByteMatcher.Matches(program, position, lineBreak2)))
                                {
                                    if (used)
                                    {
                                        AppendByte(ref entry, ref length, program[position]);
                                    }
                                    position++;
                                }
                            }

                            // Dropped entries leave no bytes in the subset.
                            if (used)
                            {
                                subsetWriter.Write(entry, 0, length);
                            }
                        }
                    }
                }

                // The font's data is replaced by the subset before encryption reads it back.
                font.GetFontData().SetBytes(subset.ToArray());
                // One cipher instance is used for the whole run, so each output byte depends on
                // the bytes before it.
                Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                byte[] encrypted = new byte[font.GetFontData().GetBytes().Length];
                for (int i = 0; i < font.GetFontData().GetBytes().Length; i++)
                {
                    encrypted[i] = cipher.Encrypt(font.GetFontData().GetBytes()[i]);
                }

                // Writes the segment marker 128 and type 2, then the length as four little-endian
                // bytes. For example, a length of 300 (0x12C) is written as 0x2C, 0x01, 0, 0.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Searches the source for the trailer marker. If it is not found, the search stops
                // at the last byte so that byte is still copied.
                while (index < source.Length - 1 && !ByteMatcher.Matches(source, index, trailerStart))
                {
                    index++;
                }
                // Keeps the final write from starting beyond the end of the source.
                if (index > source.Length)
                {
                    index = source.Length;
                }
                // When a 128,1 header sits six bytes before the trailer (two marker bytes plus a
                // four-byte length), it is included in the copy.
                if (index >= 6 && ByteMatcher.Matches(source, index - 6, segmentHeader))
                {
                    index -= 6;
                }
                // Copies the source from index to its end and finishes. Only the first header
                // match is processed.
                writer.Write(source, index, source.Length - index);
                return;
            }
        }
    }

    /// <summary>
    /// Doubles the buffer when full, so appends never overflow. The caller's array reference is
    /// updated through ref.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value)
    {
        if (length >= buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }

    /// <summary>
    /// Returns true on the first used name contained anywhere in name. An empty collection keeps
    /// nothing.
    /// </summary>
    private bool IsNameUsed(string name, TokenCollection usedNames)
    {
        foreach (string usedName in usedNames)
        {
            if (name.IndexOf(usedName) != -1)
            {
                return true;
            }
        }
        return false;
    }
}
