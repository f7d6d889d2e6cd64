/*
 * Rewrites a Type 1 font into Output, keeping only the glyph definitions whose names contain one
 * of the content stream's keywords. Bytes from the content's first source entry are copied
 * unchanged up to a section-start marker and the line breaks after it. The glyph data of the
 * stream's font file is then filtered into a memory buffer, stored in the stream buffer,
 * eexec-encrypted and written as one binary segment with a little-endian length header. Copying
 * resumes at the trailer marker. Only the first section-start marker is processed; without one the
 * font is copied as is.
 */
using System;
using System.IO;
using System.Text;

internal class Type1FontWriter : FilterBase
{
    /// <summary>
    /// Does nothing unless Content is a ContentStream; otherwise the FontSubset key is added once,
    /// so repeated runs add no duplicate key.
    /// </summary>
    public override void Apply()
    {
        ContentStream stream = Content as ContentStream;
        if (stream == null)
        {
            return;
        }
        if (!stream.GetKeys().Contains(ContentKeys.FontSubset))
        {
            stream.GetKeys().Add(ContentKeys.FontSubset);
        }

        Stream source = Content.GetSource().GetEntries()[0].GetData().GetStream();
        byte[] fontData;
        // Reads every byte of the first entry's data; disposing the reader also closes the source
        // stream.
        using (BinaryReader reader = new BinaryReader(source))
        {
            fontData = reader.ReadBytes((int)source.Length);
        }

        // Filled through subsetWriter, whose using block disposes it; MemoryStream.ToArray still
        // returns the contents of a closed stream, which the step that stores the subset relies
        // on.
        MemoryStream subset = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(Output))
        {
            byte[] sectionStart = Encoding.ASCII.GetBytes("");
            byte[] glyphsStart = Encoding.ASCII.GetBytes("");
            byte[] lineBreakA = Encoding.ASCII.GetBytes("");
            byte[] lineBreakB = Encoding.ASCII.GetBytes("");
            byte[] glyphsEndA = Encoding.ASCII.GetBytes("");
            byte[] glyphsEndB = Encoding.ASCII.GetBytes("");
            byte[] glyphStart = Encoding.ASCII.GetBytes("");
            byte[] nameEndA = Encoding.ASCII.GetBytes("");
            byte[] nameEndB = Encoding.ASCII.GetBytes("");
            byte[] definitionEndA = Encoding.ASCII.GetBytes("");
            byte[] definitionEndB = Encoding.ASCII.GetBytes("");
            byte[] definitionEndC = Encoding.ASCII.GetBytes("");
            byte[] definitionEndD = Encoding.ASCII.GetBytes("");
            byte[] trailerStart = Encoding.ASCII.GetBytes("");
            // Header of an ASCII segment, marker byte 128 followed by type 1, used below to spot a
            // header lying directly in front of the trailer.
            byte[] segmentHeader = new byte[] { 128, 1 };
            // Scratch buffer for one glyph's name and definition; Append doubles it when full, and
            // the grown array is reused for later glyphs.
            byte[] definition = new byte[65535];

            byte[] glyphData = ((FontFileData)stream.GetFontFile()).GetBuffer().GetBytes();
            int position = 0;
            while (position < fontData.Length)
            {
                // Each byte is written before the marker test, so everything before the section
                // start passes through untouched.
                writer.Write(fontData[position]);
                if (position == fontData.Length - 1 || !ByteMatcher.Matches(fontData, position, sectionStart))
                {
                    position++;
                    continue;
                }

                // The marker's first byte was already written above, so only its remaining bytes
                // are copied here.
                writer.Write(fontData, position + 1, sectionStart.Length - 1);
                position += sectionStart.Length;
                // Copies at most two line-break bytes after the marker, for example a CR followed
                // by an LF.
                for (int count = 0; count < 2; count++)
                {
                    if (ByteMatcher.Matches(fontData, position, lineBreakA) || ByteMatcher.Matches(fontData, position, lineBreakB))
                    {
                        writer.Write(fontData[position]);
                        position++;
                    }
                }

                using (BinaryWriter subsetWriter = new BinaryWriter(subset))
                {
                    int glyphPosition = 0;
                    while (glyphPosition < glyphData.Length)
                    {
                        // Bytes before the glyph-start marker are copied verbatim; from the marker
                        // on, its line and its line breaks are copied, then the definitions are
                        // filtered.
                        if (ByteMatcher.Matches(glyphData, glyphPosition, glyphsStart))
                        {
                            while (glyphPosition < glyphData.Length && !ByteMatcher.Matches(glyphData, glyphPosition, lineBreakA) && !ByteMatcher.Matches(glyphData, glyphPosition, lineBreakB))
                            {
                                subsetWriter.Write(glyphData[glyphPosition]);
                                glyphPosition++;
                            }
                            for (int count = 0; count < 2; count++)
                            {
                                if (ByteMatcher.Matches(glyphData, glyphPosition, lineBreakA) || ByteMatcher.Matches(glyphData, glyphPosition, lineBreakB))
                                {
                                    subsetWriter.Write(glyphData[glyphPosition]);
                                    glyphPosition++;
                                }
                            }

                            while (glyphPosition < glyphData.Length)
                            {
                                StringBuilder nameBuilder = new StringBuilder();
                                // On either glyphs-end marker all remaining bytes are copied and
                                // the definition scan stops.
                                if (ByteMatcher.Matches(glyphData, glyphPosition, glyphsEndA) || ByteMatcher.Matches(glyphData, glyphPosition, glyphsEndB))
                                {
                                    subsetWriter.Write(glyphData, glyphPosition, glyphData.Length - glyphPosition);
                                    glyphPosition += glyphData.Length - glyphPosition;
                                    break;
                                }
                                // Bytes between definitions that do not begin a glyph are dropped
                                // rather than copied.
                                if (!ByteMatcher.Matches(glyphData, glyphPosition, glyphStart))
                                {
                                    glyphPosition++;
                                    continue;
                                }

                                // length restarts at zero for each glyph, so the shared buffer
                                // holds only the current glyph; the name bytes, starting with the
                                // glyph-start marker itself, go into it whether or not the glyph
                                // is later kept.
                                int length = 0;
                                while (glyphPosition < glyphData.Length && !ByteMatcher.Matches(glyphData, glyphPosition, nameEndA) && !ByteMatcher.Matches(glyphData, glyphPosition, nameEndB))
                                {
                                    Append(ref definition, ref length, glyphData[glyphPosition]);
                                    nameBuilder.Append((char)glyphData[glyphPosition]);
                                    glyphPosition++;
                                }

                                // The glyph is kept when its collected name contains any keyword
                                // as a substring; an empty keyword list keeps no glyph.
                                bool keep = ContainsKeyword(nameBuilder.ToString(), stream.GetKeywords());
                                while (glyphPosition < glyphData.Length
                                    && !ByteMatcher.Matches(glyphData, glyphPosition, definitionEndA)
                                    && !ByteMatcher.Matches(glyphData, glyphPosition, definitionEndB)
                                    && !ByteMatcher.Matches(glyphData, glyphPosition, definitionEndC)
                                    && !ByteMatcher.Matches(glyphData, glyphPosition, definitionEndD))
                                {
                                    if (keep)
                                    {
                                        Append(ref definition, ref length, glyphData[glyphPosition]);
                                    }
                                    glyphPosition++;
                                }

                                if (keep)
                                {
                                    // For a kept glyph the three bytes at the definition-end
                                    // marker are appended, bounded by the data length; the
                                    // position moves past them either way.
                                    for (int offset = 0; offset < 3 && glyphPosition + offset < glyphData.Length; offset++)
                                    {
                                        Append(ref definition, ref length, glyphData[glyphPosition + offset]);
                                    }
                                }
                                glyphPosition += 3;

                                // Up to two line-break bytes after the definition belong to the
                                // glyph and are appended only when it is kept.
                                for (int count = 0; count < 2; count++)
                                {
                                    if (glyphPosition < glyphData.Length && (ByteMatcher.Matches(glyphData, glyphPosition, lineBreakA) || ByteMatcher.Matches(glyphData, glyphPosition, lineBreakB)))
                                    {
                                        if (keep)
                                        {
                                            Append(ref definition, ref length, glyphData[glyphPosition]);
                                        }
                                        glyphPosition++;
                                    }
                                }

                                // Dropped glyphs write nothing, so the subset holds the kept
                                // definitions plus the copied text around them.
                                if (keep)
                                {
                                    subsetWriter.Write(definition, 0, length);
                                }
                            }
                        }
                        else
                        {
                            subsetWriter.Write(glyphData[glyphPosition]);
                        }
                        glyphPosition++;
                    }
                }

                // The subset replaces the stream buffer and is then read back from it for
                // encryption.
                stream.GetBuffer().SetBytes(subset.ToArray());
                // A single encryptor handles every byte in order, because eexec chains each byte's
                // key from the previous cipher byte.
                Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                byte[] encrypted = new byte[stream.GetBuffer().GetBytes().Length];
                for (int index = 0; index < stream.GetBuffer().GetBytes().Length; index++)
                {
                    encrypted[index] = encryptor.Encrypt(stream.GetBuffer().GetBytes()[index]);
                }

                // Binary segment header: 0x80, type 2, then the length as four little-endian
                // bytes; 70000 bytes (0x11170) are written as 0x70, 0x11, 0x01, 0x00.
                writer.Write((byte)0x80);
                writer.Write((byte)0x02);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Skips the source font's own encrypted section, stopping at the trailer marker or
                // at the last byte.
                while (position < fontData.Length - 1 && !ByteMatcher.Matches(fontData, position, trailerStart))
                {
                    position++;
                }
                if (position > fontData.Length)
                {
                    position = fontData.Length;
                }
                // When a 6-byte ASCII segment header (two marker bytes plus four length bytes)
                // sits right before the trailer, copying starts at that header so the trailer
                // keeps its segment framing.
                if (position >= 6 && ByteMatcher.Matches(fontData, position - 6, segmentHeader))
                {
                    position -= 6;
                }
                // Copies from there to the end of the source and returns, so any later
                // section-start marker is never handled.
                writer.Write(fontData, position, fontData.Length - position);
                return;
            }
        }
    }

    /// <summary>
    /// Stores value at length and advances it, first doubling the buffer when full; a full
    /// 65535-byte buffer becomes 131070 bytes, and both ref parameters hand the grown array and new
    /// length back to the caller.
    /// </summary>
    private static void Append(ref byte[] buffer, ref int length, byte value)
    {
        if (length == buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }

    private bool ContainsKeyword(string text, KeywordList keywords)
    {
        // Stops at the first keyword found anywhere in the text; keyword "a" matches every name
        // containing "a".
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
