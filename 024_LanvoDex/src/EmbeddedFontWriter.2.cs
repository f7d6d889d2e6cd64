/*
 * Rewrites an embedded font program to OutputStream while keeping only the private-section entries
 * whose names contain one of the font's tokens. The source bytes are copied until a start marker
 * is found. The section after it is then rebuilt from the source segment's program data into
 * privateStream. That rebuilt data replaces the font's program data, is encrypted byte by byte,
 * and is written with a segment header and four-byte length. The bytes from the trailer marker
 * onward are then copied unchanged.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class EmbeddedFontWriter : FontStreamWriter
{
    public override void Write()
    {
        // Any other source type makes the method return without writing anything.
        FontProgram font = FontSource as FontProgram;
        if (font == null)
        {
            return;
        }

        // The check keeps the Embedded marker from being added twice on repeated writes.
        if (!font.GetMarkers().Contains(FontMarker.Embedded))
        {
            font.GetMarkers().Add(FontMarker.Embedded);
        }

        // Only the first entry of the font data is read, and all of it is loaded into memory.
        Stream fontStream = FontSource.GetFontData().GetEntries()[0].GetContent().OpenStream();
        byte[] fontBytes;
        using (BinaryReader reader = new BinaryReader(fontStream))
        {
            fontBytes = reader.ReadBytes((int)fontStream.Length);
        }

        // The private writer disposes this stream at the end of its block, but
        // MemoryStream.ToArray still works after disposal.
        MemoryStream privateStream = new MemoryStream();
        // Disposing this writer also closes OutputStream, so nothing can be written to it after
        // Write returns.
        using (BinaryWriter writer = new BinaryWriter(OutputStream))
        {
            byte[] startMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] headerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] returnMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] newlineMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] endMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] altEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] nameEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] altNameEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEndMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEndMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEndMarker3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] entryEndMarker4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 11));
            // This is the two-byte header (128, 1) that is looked for just before the trailer.
            byte[] segmentHeader = new byte[] { 128, 1 };
            byte[] source = ((FontSegment)font.GetSourceSegment()).GetProgramData().GetBytes();
            // This is a scratch buffer for one entry; entryLength is reset to 0 for each new
            // entry.
            byte[] entry = new byte[source.Length];

            int position = 0;
            while (position < fontBytes.Length)
            {
                // Each byte is written before the marker test, so on a match the first marker byte
                // is already out.
                writer.Write(fontBytes[position]);
                if (position == fontBytes.Length - 1 || !ByteMatcher.Matches(fontBytes, position, startMarker))
                {
                    position++;
                    continue;
                }

                // For a 5-byte marker at position p, byte p was written above, bytes p+1 to p+4
                // are written here, and position becomes p+5.
                writer.Write(fontBytes, position + 1, startMarker.Length - 1);
                position += startMarker.Length;
                // Up to two line-break bytes after the marker are copied through.
                for (int lineCount = 0; lineCount < 2; lineCount++)
                {
                    if (ByteMatcher.Matches(fontBytes, position, returnMarker) || ByteMatcher.Matches(fontBytes, position, newlineMarker))
                    {
                        writer.Write(fontBytes[position]);
                        position++;
                    }
                }

                using (BinaryWriter privateWriter = new BinaryWriter(privateStream))
                {
                    int index = 0;
                    // Bytes before the header marker are copied verbatim.
                    while (index < source.Length)
                    {
                        if (!ByteMatcher.Matches(source, index, headerMarker))
                        {
                            privateWriter.Write(source[index]);
                            index++;
                            continue;
                        }

                        // This copies the rest of the header line, up to but not including its
                        // line break.
                        while (index < source.Length && !ByteMatcher.Matches(source, index, returnMarker) && !ByteMatcher.Matches(source, index, newlineMarker))
                        {
                            privateWriter.Write(source[index]);
                            index++;
                        }

                        for (int lineCount = 0; lineCount < 2; lineCount++)
                        {
                            if (index < source.Length && (ByteMatcher.Matches(source, index, returnMarker) || ByteMatcher.Matches(source, index, newlineMarker)))
                            {
                                privateWriter.Write(source[index]);
                                index++;
                            }
                        }

                        int entryLength = 0;
                        while (index < source.Length)
                        {
                            StringBuilder name = new StringBuilder();
                            // At an end marker, everything left in the source is copied unchanged
                            // and the entry scan stops.
                            if (ByteMatcher.Matches(source, index, endMarker) || ByteMatcher.Matches(source, index, altEndMarker))
                            {
                                privateWriter.Write(source, index, source.Length - index);
                                index += source.Length - index;
                                break;
                            }

                            // Bytes that do not start an entry are dropped from the output.
                            if (!ByteMatcher.Matches(source, index, entryMarker))
                            {
                                index++;
                                continue;
                            }

                            entryLength = 0;
                            // The name runs from the entry marker itself up to a name-end marker.
                            // It is buffered in case the entry is kept.
                            while (index < source.Length && !ByteMatcher.Matches(source, index, nameEndMarker) && !ByteMatcher.Matches(source, index, altNameEndMarker))
                            {
                                entry[entryLength++] = source[index];
                                name.Append((char)source[index]);
                                index++;
                            }

                            // The match is a substring search, so a token contained anywhere in
                            // the name keeps the entry.
                            bool used = ContainsAnyToken(name.ToString(), font.GetTokens());

                            // The entry body is buffered only for kept entries; for dropped ones
                            // it is just skipped.
                            while (index < source.Length
                                && !ByteMatcher.Matches(source, index, entryEndMarker1)
                                && !ByteMatcher.Matches(source, index, entryEndMarker2)
                                && !ByteMatcher.Matches(source, index, entryEndMarker3)
                                && !ByteMatcher.Matches(source, index, entryEndMarker4))
                            {
                                if (used)
                                {
                                    entry[entryLength++] = source[index];
                                }
                                index++;
                            }

                            if (used)
                            {
                                // The three bytes at the entry-end match are kept, clamped to the
                                // source end. The index then always advances by three, whether or
                                // not the entry is kept.
                                for (int k = 0; k < 3 && index + k < source.Length; k++)
                                {
                                    entry[entryLength++] = source[index + k];
                                }
                            }
                            index += 3;

                            // Up to two trailing line-break bytes are kept with the entry.
                            for (int lineCount = 0; lineCount < 2; lineCount++)
                            {
                                if (index < source.Length && (ByteMatcher.Matches(source, index, returnMarker) || ByteMatcher.Matches(source, index, newlineMarker)))
                                {
                                    if (used)
                                    {
                                        entry[entryLength++] = source[index];
                                    }
                                    index++;
                                }
                            }

                            if (used)
                            {
                                privateWriter.Write(entry, 0, entryLength);
                            }
                        }

                        // The entry loop has reached the end of the source, so this step makes the
                        // outer loop exit.
                        index++;
                    }
                }

                // The font's program data is replaced by the filtered bytes, and encryption then
                // reads from it.
                font.GetProgramData().SetBytes(privateStream.ToArray());
                // One encryptor is fed the bytes in order, so each output byte comes from that
                // single instance in sequence.
                Type1Encryptor encryptor = new Type1Encryptor(Type1Encryptor.Mode.Eexec);
                byte[] encrypted = new byte[font.GetProgramData().GetBytes().Length];
                for (int i = 0; i < font.GetProgramData().GetBytes().Length; i++)
                {
                    encrypted[i] = encryptor.Encrypt(font.GetProgramData().GetBytes()[i]);
                }

                // This writes the segment type (128, 2) followed by a little-endian length. For
                // example, 0x012345 is written as 0x45, 0x23, 0x01, 0x00.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // This scans for the trailer marker. If none is found, it stops at the last byte.
                while (position < fontBytes.Length - 1 && !ByteMatcher.Matches(fontBytes, position, trailerMarker))
                {
                    position++;
                }

                if (position > fontBytes.Length)
                {
                    position = fontBytes.Length;
                }

                // If the header sits six bytes back, position moves to it, so the header and the
                // four bytes after it are copied with the trailer.
                if (position >= 6 && ByteMatcher.Matches(fontBytes, position - 6, segmentHeader))
                {
                    position -= 6;
                }

                writer.Write(fontBytes, position, fontBytes.Length - position);
                // Only the first start marker is handled; the trailer copy above ends the output.
                return;
            }
        }
    }

    /// <summary>
    /// Returns true at the first token found in the text and false for an empty token set. An empty
    /// token matches any text, because IndexOf("") returns 0.
    /// </summary>
    private bool ContainsAnyToken(string text, ITokenSet tokens)
    {
        foreach (string token in tokens)
        {
            if (text.IndexOf(token) != -1)
            {
                return true;
            }
        }

        return false;
    }

    public EmbeddedFontWriter()
    {
    }
}
