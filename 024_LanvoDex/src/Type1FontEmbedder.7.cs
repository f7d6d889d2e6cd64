/*
 * Rebuilds a Type 1 font program so that it keeps only the glyphs whose names match the font's
 * characters, and writes the result to acas. The original bytes are copied up to and including
 * eexecToken and its line ending. The bytes of fontData are then filtered into a separate
 * MemoryStream and handed back through aeai. They are eexec-encrypted one byte at a time and
 * written as a binary segment, and the original is then copied again from its trailer onward.
 * AppendGlyphByte and ContainsAny serve only the filtering loop.
 */
using System;
using System.Text;
using System.IO;

internal class Type1FontEmbedder : FontWriterBase
{

    public override void __n5feceb66ffc86f38d952786c()
    {
        // Only PdfFont2 instances are processed; any other font returns before the writer exists,
        // so nothing is written to acas.
        if (!((object)acar is PdfFont2))
        {
            return;
        }
        PdfFont2 font = ((PdfFont2)(object)acar);
        // Adds CharStringKeys.spk only when aedd returns false, so repeated calls do not add it
        // twice.
        if (!font.__n6b51d431df5d7f141cbececc().aedd(CharStringKeys.spk))
        {
            font.__n6b51d431df5d7f141cbececc().Add(CharStringKeys.spk);
        }
        // The first element returned by uir() supplies the stream holding the original font file.
        Stream source = acar.__n5f9c4ab08cac7457e9111a30().uir()[0].acak().__nd4735e3a265e16eee03f5971();
        byte[] original;
        // The whole stream is read in one call with its length cast to int, so it must fit in an
        // int; disposing the reader also closes source.
        using (BinaryReader reader = new BinaryReader(source))
        {
            original = reader.ReadBytes((int)source.Length);
        }
        // Collects the filtered bytes; ToArray still works after subsetWriter closes this stream
        // at the end of its using block.
        MemoryStream subset = new MemoryStream();
        // Leaving this block, the early return included, disposes the writer and with it acas.
        using (BinaryWriter writer = new BinaryWriter(acas))
        {
            byte[] eexecToken = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] glyphsStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] lineEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] lineEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] tailMarkerA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] tailMarkerB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] glyphStart = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] nameEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] nameEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] glyphEndA = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] glyphEndB = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] glyphEndC = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] glyphEndD = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] trailerMarker = System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 19));
            byte[] segmentHeader = {
                0x80,
                0x01
            };
            // Holds one glyph at a time; AppendGlyphByte doubles it when it is full, for example
            // from 65535 to 131070 bytes.
            byte[] glyphBuffer = new byte[65535];
            int glyphLength = 0;
            int position = 0;
            byte[] fontData = ((FontFile)(object)font.__n3fdba35f04dc8c462986c992()).__n98a3ab7c340e8a033e7b37b6().aeah();
            // Write all Copy of original before eexec
            bool eexecFound = false;
            // Copies byte by byte until eexecToken matches, then writes the token's remaining
            // bytes at once: a 5-byte token at 100 writes bytes 100 to 104 and leaves position at
            // 105, and break skips the loop increment.
            for (position = 0; position < original.Length; position++)
            {
                writer.Write(original[position]);
                if (position != original.Length - 1 && ByteSequence.ajkg(original, position, eexecToken))
                {
                    writer.Write(original, position + 1, eexecToken.Length - 1);
                    position += eexecToken.Length;
                    eexecFound = true;
                    break;
                }
            }
            // If the token never matched, the loop has already copied every original byte, so the
            // output is an unchanged copy.
            if (!eexecFound)
            {
                return;
            }
            // Keeps up to two bytes matching lineEndA or lineEndB, so a two-byte line ending stays
            // with the copied part.
            for (int lineBreakCount = 0; lineBreakCount < 2; lineBreakCount++)
            {
                if (position < original.Length && (ByteSequence.ajkg(original, position, lineEndA) || ByteSequence.ajkg(original, position, lineEndB)))
                {
                    writer.Write(original[position]);
                    position++;
                }
            }
            using (BinaryWriter subsetWriter = new BinaryWriter(subset))
            {
                int index = 0;
                // Bytes before glyphsStart pass through unchanged; once it matches, the rest of
                // its line and the line ending are copied and the glyph loop takes over.
                while (index < fontData.Length)
                {
                    if (!ByteSequence.ajkg(fontData, index, glyphsStart))
                    {
                        subsetWriter.Write(fontData[index]);
                        index++;
                        continue;
                    }
                    while (index < fontData.Length && !ByteSequence.ajkg(fontData, index, lineEndA) && !ByteSequence.ajkg(fontData, index, lineEndB))
                    {
                        subsetWriter.Write(fontData[index]);
                        index++;
                    }
                    for (int lineBreakCount = 0; lineBreakCount < 2; lineBreakCount++)
                    {
                        if (index < fontData.Length && (ByteSequence.ajkg(fontData, index, lineEndA) || ByteSequence.ajkg(fontData, index, lineEndB)))
                        {
                            subsetWriter.Write(fontData[index]);
                            index++;
                        }
                    }
                    // Each pass copies everything from a tail marker to the end, skips one byte
                    // that does not start a glyph, or handles one glyph; skipped bytes do not
                    // reach the subset.
                    while (index < fontData.Length)
                    {
                        StringBuilder glyphName = new StringBuilder();
                        if (ByteSequence.ajkg(fontData, index, tailMarkerA) || ByteSequence.ajkg(fontData, index, tailMarkerB))
                        {
                            subsetWriter.Write(fontData, index, fontData.Length - index);
                            index += fontData.Length - index;
                            break;
                        }
                        if (!ByteSequence.ajkg(fontData, index, glyphStart))
                        {
                            index++;
                            continue;
                        }
                        // Resetting the length reuses the buffer; name bytes are always buffered,
                        // but the buffer is written only for kept glyphs.
                        glyphLength = 0;
                        while (index < fontData.Length && !ByteSequence.ajkg(fontData, index, nameEndA) && !ByteSequence.ajkg(fontData, index, nameEndB))
                        {
                            AppendGlyphByte(ref glyphBuffer, ref glyphLength, fontData[index]);
                            glyphName.Append((char)fontData[index]);
                            index++;
                        }
                        // A glyph is kept when its name, read from the glyphStart match up to
                        // nameEndA or nameEndB, contains any string from font.amep() as a
                        // substring.
                        bool keepGlyph = ContainsAny(glyphName.ToString(), font.amep());
                        while (index < fontData.Length && !ByteSequence.ajkg(fontData, index, glyphEndA) && !ByteSequence.ajkg(fontData, index, glyphEndB)
                            && !ByteSequence.ajkg(fontData, index, glyphEndC) && !ByteSequence.ajkg(fontData, index, glyphEndD))
                        {
                            if (keepGlyph)
                            {
                                AppendGlyphByte(ref glyphBuffer, ref glyphLength, fontData[index]);
                            }
                            index++;
                        }
                        // Stops when fewer than three bytes remain from the end marker, because
                        // the next step reads index + 1 and index + 2: with 10 bytes and index 8,
                        // 10 >= 10 breaks.
                        if (index + 2 >= fontData.Length)
                        {
                            break;
                        }
                        if (keepGlyph)
                        {
                            AppendGlyphByte(ref glyphBuffer, ref glyphLength, fontData[index]);
                            AppendGlyphByte(ref glyphBuffer, ref glyphLength, fontData[index + 1]);
                            AppendGlyphByte(ref glyphBuffer, ref glyphLength, fontData[index + 2]);
                        }
                        // The three bytes starting at the matched end marker belong to the glyph,
                        // followed by up to two line-end bytes.
                        index += 3;
                        for (int lineBreakCount = 0; lineBreakCount < 2; lineBreakCount++)
                        {
                            if (index < fontData.Length && (ByteSequence.ajkg(fontData, index, lineEndA) || ByteSequence.ajkg(fontData, index, lineEndB)))
                            {
                                if (keepGlyph)
                                {
                                    AppendGlyphByte(ref glyphBuffer, ref glyphLength, fontData[index]);
                                }
                                index++;
                            }
                        }
                        if (keepGlyph)
                        {
                            subsetWriter.Write(glyphBuffer, 0, glyphLength);
                        }
                    }
                    // Steps past the byte where the glyph loop stopped before the outer scan
                    // continues.
                    index++;
                }
            }
            // The subset replaces the data behind aeai, and the encryption below reads it back
            // through aeah.
            font.__n98a3ab7c340e8a033e7b37b6().aeai(subset.ToArray());
            // One cipher instance serves the whole array, so the bytes are fed in order; each ajfs
            // call yields one output byte.
            var cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
            byte[] encrypted = new byte[font.__n98a3ab7c340e8a033e7b37b6().aeah().Length];
            for (int i = 0; i < font.__n98a3ab7c340e8a033e7b37b6().aeah().Length; i++)
            {
                encrypted[i] = cipher.ajfs(font.__n98a3ab7c340e8a033e7b37b6().aeah()[i]);
            }
            // Eexec encryption of the regenerated font
            writer.Write((byte)0x80);
            // With the 0x80 above, type 0x02 marks a binary segment in the PFB layout, followed by
            // a four-byte length.
            writer.Write((byte)0x02);
            // The length is written least significant byte first: 70000 (0x00011170) becomes 0x70,
            // 0x11, 0x01, 0x00.
            writer.Write((byte)(encrypted.Length & 0xFF));
            writer.Write((byte)((encrypted.Length >> 8) & 0xFF));
            writer.Write((byte)((encrypted.Length >> 16) & 0xFF));
            writer.Write((byte)((encrypted.Length >> 24) & 0xFF));
            writer.Write(encrypted);
            // Copy rest of the original file
            while (position < original.Length - 1 && !ByteSequence.ajkg(original, position, trailerMarker))
            {
                // Skips the original encrypted section until trailerMarker matches, stopping at
                // the last byte if it never does.
                position++;
            }
            // Keeps position within the array so that the final Write count cannot be negative.
            if (position > original.Length)
            {
                position = original.Length;
            }
            // When a six-byte segment header (0x80 0x01 plus a four-byte length) sits just before
            // the trailer, position moves back so that the header is copied too.
            if (position >= 6 && ByteSequence.ajkg(original, position - 6, segmentHeader))
            {
                position -= 6;
            }
            // If trailerMarker never matched, this copies only the last original byte.
            writer.Write(original, position, original.Length - position);
        }
    }
    /// <summary>
    /// Grows the array by doubling only when length has reached its size; ref lets the resized
    /// array replace the caller's buffer.
    /// </summary>
    private static void AppendGlyphByte(ref byte[] buffer, ref int length, byte value)
    {
        if (length == buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }
    /// <summary>
    /// Returns true at the first entry found in glyphName by IndexOf; an empty set returns false,
    /// so every glyph would be dropped.
    /// </summary>
    private bool ContainsAny(string glyphName, CharacterSet characters)
    {
        string name;
        bool found = false;
        foreach (string n in characters)
        {
            name = n;
            if (glyphName.IndexOf(name) != -1)
            {
                found = true;
                break;
            }
        }
        return found;
    }
}
