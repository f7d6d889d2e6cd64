/*
 * Rewrites a font as a subset when the source is a FontDataSource. It reads the first source
 * stream into memory and copies it to Output up to the "/ClearText" marker. From the descriptor's
 * font file bytes it keeps only the "/BlueScale" blocks whose text names a used glyph. It stores
 * that subset as the descriptor's data, encrypts it and writes it with a 128/2 header and a
 * four-byte length. It then copies the rest of the original buffer from "/StemSnapV" on. If
 * "/ClearText" never occurs, the buffer is copied unchanged.
 */
using System;
using System.IO;
using System.Text;

internal class Type1FontWriter : FontWriterBase
{
    public override void Write()
    {
        if (!(this.Source is FontDataSource))
            return;
        FontDataSource fontDescriptor = (FontDataSource)this.Source;
        // The Type1 token is added only once, so repeated writes do not add duplicates.
        if (!fontDescriptor.GetTokens().Contains(FontTokens.Type1))
        {
            fontDescriptor.GetTokens().Add(FontTokens.Type1);
        }
        Stream st = this.Source.GetStreams().GetItems()[0].GetObject().GetStream();
        byte[] buffer;
        // Disposing the reader also closes the source stream, so the stream cannot be read again
        // after this.
        using (BinaryReader reader = new BinaryReader(st))
        {
            buffer = reader.ReadBytes((int)st.Length);
        }

        MemoryStream cff = new MemoryStream();
        // Disposing this writer closes Output when Write finishes.
        using (BinaryWriter writer = new BinaryWriter(this.Output))
        {
            byte[] bValueClearText = System.Text.Encoding.ASCII.GetBytes("/ClearText");
            byte[] bValueCCRun = System.Text.Encoding.ASCII.GetBytes("/CCRun");
            byte[] bValueBlueValues = System.Text.Encoding.ASCII.GetBytes("/BlueValues");
            byte[] bValueOtherBlues = System.Text.Encoding.ASCII.GetBytes("/OtherBlues");
            byte[] bValueFamilyBlues = System.Text.Encoding.ASCII.GetBytes("/FamilyBlues");
            byte[] bValueFamilyOtherBlues = System.Text.Encoding.ASCII.GetBytes("/FamilyOtherBlues");
            byte[] bValueBlueScale = System.Text.Encoding.ASCII.GetBytes("/BlueScale");
            byte[] bValueBlueShift = System.Text.Encoding.ASCII.GetBytes("/BlueShift");
            byte[] bValueBlueFuzz = System.Text.Encoding.ASCII.GetBytes("/BlueFuzz");
            byte[] bValueStdHW = System.Text.Encoding.ASCII.GetBytes("/StdHW");
            byte[] bValueStdVW = System.Text.Encoding.ASCII.GetBytes("/StdVW");
            byte[] bValueStemSnapH = System.Text.Encoding.ASCII.GetBytes("/StemSnapH");
            byte[] bValueSubrs = System.Text.Encoding.ASCII.GetBytes("/Subrs");
            byte[] bValueStemSnapV = System.Text.Encoding.ASCII.GetBytes("/StemSnapV");
            // These two bytes are looked for just before the "/StemSnapV" tail at the end of the
            // method.
            byte[] bValueMND = new byte[] { 128, 1 };
            int position = 0;

            byte[] bytes = ((FontBinary)fontDescriptor.GetFontFile()).GetData().GetBytes();
            // Each byte written to pending comes from a distinct index of bytes, so a block never
            // overflows this array. Reusing the array with pendingLength reset avoids allocating a
            // buffer per block.
            byte[] pending = new byte[bytes.Length];
            for (position = 0; position < buffer.Length; position++)
            {
                writer.Write(buffer[position]);
                // The byte has already been echoed, so a match here continues with the marker's
                // remaining bytes. The last byte is never treated as a match start.
                if (position == buffer.Length - 1 || !ByteSequenceMatcher.Matches(buffer, position, bValueClearText))
                    continue;

                writer.Write(buffer, position + 1, bValueClearText.Length - 1);
                // Position lands just past the marker: it pointed at the marker's first byte, and
                // the rest of the marker was written above.
                position += bValueClearText.Length;
                for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                {
                    if (position < buffer.Length && (ByteSequenceMatcher.Matches(buffer, position, bValueBlueValues) || ByteSequenceMatcher.Matches(buffer, position, bValueOtherBlues)))
                    {
                        writer.Write(buffer[position]);
                        position++;
                    }
                }

                // Disposing bwText closes cff, but MemoryStream.ToArray still returns its contents
                // after close, which the SetBytes call below relies on.
                using (BinaryWriter bwText = new BinaryWriter(cff))
                {
                    for (int index = 0; index < bytes.Length; index++)
                    {
                        // Bytes before the first "/CCRun" pass through unchanged. The first match
                        // consumes everything to the end, so later matches are never examined.
                        if (!ByteSequenceMatcher.Matches(bytes, index, bValueCCRun))
                        {
                            bwText.Write(bytes[index]);
                            continue;
                        }

                        while (index < bytes.Length && !ByteSequenceMatcher.Matches(bytes, index, bValueBlueValues) && !ByteSequenceMatcher.Matches(bytes, index, bValueOtherBlues))
                        {
                            bwText.Write(bytes[index]);
                            index++;
                        }
                        for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                        {
                            if (index < bytes.Length && (ByteSequenceMatcher.Matches(bytes, index, bValueBlueValues) || ByteSequenceMatcher.Matches(bytes, index, bValueOtherBlues)))
                            {
                                bwText.Write(bytes[index]);
                                index++;
                            }
                        }

                        // Between blocks, bytes that do not start "/BlueScale" are dropped. A
                        // "/FamilyBlues" or "/FamilyOtherBlues" match copies the whole remainder
                        // and ends the scan.
                        while (index < bytes.Length)
                        {
                            StringBuilder glyphName = new StringBuilder();
                            if (ByteSequenceMatcher.Matches(bytes, index, bValueFamilyBlues) || ByteSequenceMatcher.Matches(bytes, index, bValueFamilyOtherBlues))
                            {
                                bwText.Write(bytes, index, bytes.Length - index);
                                index += bytes.Length - index;
                                break;
                            }
                            if (!ByteSequenceMatcher.Matches(bytes, index, bValueBlueScale))
                            {
                                index++;
                                continue;
                            }

                            int pendingLength = 0;
                            // The block text from "/BlueScale" up to "/BlueShift" or "/BlueFuzz"
                            // is both buffered and turned into a string for the name test.
                            while (index < bytes.Length && !ByteSequenceMatcher.Matches(bytes, index, bValueBlueShift) && !ByteSequenceMatcher.Matches(bytes, index, bValueBlueFuzz))
                            {
                                pending[pendingLength++] = bytes[index];
                                glyphName.Append((char)bytes[index]);
                                index++;
                            }
                            bool keepGlyph = ContainsAny(glyphName.ToString(), fontDescriptor.GetUsedGlyphNames());
                            // The block runs on to "/StdHW", "/StdVW", "/StemSnapH" or "/Subrs".
                            // Its bytes are kept only when a used name was found.
                            while (index < bytes.Length
                                && !ByteSequenceMatcher.Matches(bytes, index, bValueStdHW)
                                && !ByteSequenceMatcher.Matches(bytes, index, bValueStdVW)
                                && !ByteSequenceMatcher.Matches(bytes, index, bValueStemSnapH)
                                && !ByteSequenceMatcher.Matches(bytes, index, bValueSubrs))
                            {
                                if (keepGlyph)
                                    pending[pendingLength++] = bytes[index];
                                index++;
                            }
                            if (keepGlyph)
                            {
                                // Only the first three bytes of the terminating marker are kept.
                                // For "/StdHW" that is "/St"; after index += 3, the scan resumes
                                // at "dHW", which is then dropped as between-block bytes.
                                for (int k = 0; k < 3 && index + k < bytes.Length; k++)
                                    pending[pendingLength++] = bytes[index + k];
                            }
                            index += 3;
                            for (int lineBreaks = 0; lineBreaks < 2; lineBreaks++)
                            {
                                if (index < bytes.Length && (ByteSequenceMatcher.Matches(bytes, index, bValueBlueValues) || ByteSequenceMatcher.Matches(bytes, index, bValueOtherBlues)))
                                {
                                    if (keepGlyph)
                                        pending[pendingLength++] = bytes[index];
                                    index++;
                                }
                            }
                            // A rejected block leaves nothing in the output.
                            if (keepGlyph)
                                bwText.Write(pending, 0, pendingLength);
                        }
                    }
                }

                fontDescriptor.GetData().SetBytes(cff.ToArray());
                Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
                // Bytes are encrypted one at a time, in order, from the stored subset.
                byte[] encrypted = new byte[fontDescriptor.GetData().GetBytes().Length];
                for (int k = 0; k < fontDescriptor.GetData().GetBytes().Length; k++)
                {
                    encrypted[k] = cipher.Encrypt(fontDescriptor.GetData().GetBytes()[k]);
                }

                // The header is the byte 128, the byte 2, then the length as four little-endian
                // bytes. For example, 300 is written as 44, 1, 0, 0.
                writer.Write((byte)128);
                writer.Write((byte)2);
                writer.Write((byte)encrypted.Length);
                writer.Write((byte)(encrypted.Length >> 8));
                writer.Write((byte)(encrypted.Length >> 16));
                writer.Write((byte)(encrypted.Length >> 24));
                writer.Write(encrypted);

                // Clamping keeps the later slice start within the buffer.
                if (position > buffer.Length)
                {
                    position = buffer.Length;
                }
                // If "/StemSnapV" is absent, the scan stops at the last byte, so only that byte is
                // copied.
                while (position < buffer.Length - 1 && !ByteSequenceMatcher.Matches(buffer, position, bValueStemSnapV))
                {
                    position++;
                }
                // Six bytes is the span of a two-byte marker plus a four-byte length, as in the
                // header written above. When that marker sits there, the tail starts at the marker
                // instead.
                if (ByteSequenceMatcher.Matches(buffer, position - 6, bValueMND))
                {
                    position -= 6;
                }
                writer.Write(buffer, position, buffer.Length - position);
                return;
            }
        }
    }

    /// <summary>
    /// Matching is by substring, not whole names. Used name "A" accepts any block text containing
    /// "A", such as "/AE". An empty list returns false, so every block is dropped.
    /// </summary>
    private bool ContainsAny(String text, StringList names)
    {
        bool inMatchedArray = false;
        foreach (String value in names)
        {
            if (text.IndexOf(value) != -1)
            {
                inMatchedArray = true;
                break;
            }
        }
        return inMatchedArray;
    }
}
