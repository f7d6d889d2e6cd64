/*
 * Builds a reduced Type 1 font from the document's font bytes and writes it to the output stream
 * aevj. The first stream's bytes are copied up to and including the clearTextEndMarker and up to
 * two following line-break bytes. The glyph data from the embedded resource is then filtered so
 * that only glyph entries whose names contain a name from document.aqdg() survive. The filtered
 * bytes are stored with ahbp, read back, encrypted and written as one length-prefixed segment. The
 * output ends with the source tail from the trailerMarker, or from the segment header six bytes
 * before it.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontWriter : FontWriterBase
{
    private const int StringKey = 19;

    public override void __n5feceb66ffc86f38d952786c()
    {
        FontDocument document = aevi as FontDocument;
        if (document == null)
        {
            return;
        }

        // ahei is checked first so that FontTags.ujs is added only once, however often this runs.
        if (!document.__n6b51d431df5d7f141cbececc().ahei((FontTagKey)FontTags.ujs))
        {
            document.__n6b51d431df5d7f141cbececc().Add(FontTags.ujs);
        }

        // The whole first stream is read in one call, and its Length is cast to int.
        Stream fontStream = aevi.__n5f9c4ab08cac7457e9111a30().wmq()[0].aevb().__n4e07408562bedb8b60ce05c1();
        byte[] source;
        using (BinaryReader reader = new BinaryReader(fontStream))
        {
            source = reader.ReadBytes((int)fontStream.Length);
        }

        MemoryStream glyphStream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(aevj))
        {
            // All of these marker sequences are decoded with the same StringKey, and each is used
            // only for byte-by-byte matching.
            byte[] clearTextEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphsMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] lineBreakA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] lineBreakB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphsEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphsEndMarkerAlt = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] glyphNameMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] nameEndMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] nameEndMarkerAlt = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] dataEndMarker1 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] dataEndMarker2 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] dataEndMarker3 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] dataEndMarker4 = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", StringKey));
            byte[] segmentHeader = new byte[] { 128, 1 };
            // This starting size is only an initial capacity, because AppendByte doubles the
            // buffer when a glyph entry needs more room.
            byte[] glyphBuffer = new byte[65535];
            byte[] glyphData = ((EmbeddedResource)document.__n3fdba35f04dc8c462986c992()).__n349c41201b62db851192665c().ahbo();

            int position = 0;
            bool found = false;
            // Each byte is written before the marker test, so by the time of the break the first
            // marker byte is already in the output.
            for (; position < source.Length; position++)
            {
                writer.Write(source[position]);
                if (position != source.Length - 1 && ByteSequence.amyk(source, position, clearTextEndMarker))
                {
                    found = true;
                    break;
                }
            }
            // If no marker is found, every source byte has already been copied, so the output is
            // just the unchanged source.
            if (!found)
            {
                return;
            }

            // This writes the rest of the marker, since its first byte went out in the loop above.
            writer.Write(source, position + 1, clearTextEndMarker.Length - 1);
            position += clearTextEndMarker.Length;
            // At most two bytes are copied here, each one matching lineBreakA or lineBreakB, so
            // the clear text keeps its line endings.
            for (int lineBreak = 0; lineBreak < 2; lineBreak++)
            {
                if (position < source.Length && (ByteSequence.amyk(source, position, lineBreakA) || ByteSequence.amyk(source, position, lineBreakB)))
                {
                    writer.Write(source[position]);
                    position++;
                }
            }

            using (BinaryWriter glyphWriter = new BinaryWriter(glyphStream))
            {
                for (int index = 0; index < glyphData.Length; index++)
                {
                    // Bytes before glyphsMarker are copied unchanged.
                    if (!ByteSequence.amyk(glyphData, index, glyphsMarker))
                    {
                        glyphWriter.Write(glyphData[index]);
                        continue;
                    }

                    // The line that holds the marker is copied through to its line break, and then
                    // up to two line-break bytes follow it.
                    while (index < glyphData.Length && !ByteSequence.amyk(glyphData, index, lineBreakA) && !ByteSequence.amyk(glyphData, index, lineBreakB))
                    {
                        glyphWriter.Write(glyphData[index]);
                        index++;
                    }

                    for (int headerBreak = 0; headerBreak < 2; headerBreak++)
                    {
                        if (index < glyphData.Length && (ByteSequence.amyk(glyphData, index, lineBreakA) || ByteSequence.amyk(glyphData, index, lineBreakB)))
                        {
                            glyphWriter.Write(glyphData[index]);
                            index++;
                        }
                    }

                    while (index < glyphData.Length)
                    {
                        StringBuilder name = new StringBuilder();
                        // Once either end marker appears, everything left is copied verbatim and
                        // filtering stops.
                        if (ByteSequence.amyk(glyphData, index, glyphsEndMarker) || ByteSequence.amyk(glyphData, index, glyphsEndMarkerAlt))
                        {
                            glyphWriter.Write(glyphData, index, glyphData.Length - index);
                            index += glyphData.Length - index;
                            break;
                        }

                        // Bytes between glyph entries that do not start a glyph name are dropped.
                        if (!ByteSequence.amyk(glyphData, index, glyphNameMarker))
                        {
                            index++;
                            continue;
                        }

                        // The buffer is reused for every glyph; only length resets, so each entry
                        // overwrites the one before it.
                        int length = 0;
                        while (index < glyphData.Length && !ByteSequence.amyk(glyphData, index, nameEndMarker) && !ByteSequence.amyk(glyphData, index, nameEndMarkerAlt))
                        {
                            AppendByte(ref glyphBuffer, ref length, glyphData[index]);
                            name.Append((char)glyphData[index]);
                            index++;
                        }

                        // A substring test is used, so with the name "A" in the set a glyph named
                        // "/Aring" is also kept.
                        bool used = ContainsAnyName(name.ToString(), document.aqdg());
                        while (index < glyphData.Length
                            && !ByteSequence.amyk(glyphData, index, dataEndMarker1)
                            && !ByteSequence.amyk(glyphData, index, dataEndMarker2)
                            && !ByteSequence.amyk(glyphData, index, dataEndMarker3)
                            && !ByteSequence.amyk(glyphData, index, dataEndMarker4))
                        {
                            if (used)
                            {
                                AppendByte(ref glyphBuffer, ref length, glyphData[index]);
                            }
                            index++;
                        }

                        // The three bytes at the data end marker are kept with a used glyph, and
                        // index skips them either way.
                        if (used)
                        {
                            for (int tail = 0; tail < 3 && index + tail < glyphData.Length; tail++)
                            {
                                AppendByte(ref glyphBuffer, ref length, glyphData[index + tail]);
                            }
                        }
                        index += 3;

                        for (int glyphBreak = 0; glyphBreak < 2; glyphBreak++)
                        {
                            if (index < glyphData.Length && (ByteSequence.amyk(glyphData, index, lineBreakA) || ByteSequence.amyk(glyphData, index, lineBreakB)))
                            {
                                if (used)
                                {
                                    AppendByte(ref glyphBuffer, ref length, glyphData[index]);
                                }
                                index++;
                            }
                        }

                        // An unused glyph leaves nothing in glyphStream, which removes it from the
                        // font.
                        if (used)
                        {
                            glyphWriter.Write(glyphBuffer, 0, length);
                        }
                    }
                }
            }

            document.__n349c41201b62db851192665c().ahbp(glyphStream.ToArray());
            Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
            byte[] encrypted = new byte[document.__n349c41201b62db851192665c().ahbo().Length];
            // Each byte goes through the same Eexec cipher instance, in ascending order.
            for (int index = 0; index < document.__n349c41201b62db851192665c().ahbo().Length; index++)
            {
                encrypted[index] = cipher.amtw(document.__n349c41201b62db851192665c().ahbo()[index]);
            }

            // The segment header is byte 128, then byte 2, then the length as four little-endian
            // bytes; a length of 300 gives 44, 1, 0, 0.
            writer.Write((byte)128);
            writer.Write((byte)2);
            writer.Write((byte)encrypted.Length);
            writer.Write((byte)(encrypted.Length >> 8));
            writer.Write((byte)(encrypted.Length >> 16));
            writer.Write((byte)(encrypted.Length >> 24));
            writer.Write(encrypted);

            // The scan starts where the clear text ended and stops at trailerMarker or at the last
            // source byte.
            while (position != source.Length - 1 && !ByteSequence.amyk(source, position, trailerMarker))
            {
                position++;
            }

            // Stepping back six bytes keeps a segmentHeader found there, which is two header bytes
            // plus four length bytes, like the header written above.
            if (position >= 6 && ByteSequence.amyk(source, position - 6, segmentHeader))
            {
                position -= 6;
            }
            writer.Write(source, position, source.Length - position);
        }
    }

    /// <summary>
    /// The buffer doubles when full, for example from 65535 to 131070, so appends never go out of
    /// range; ref lets the resized array reach the caller.
    /// </summary>
    private static void AppendByte(ref byte[] buffer, ref int length, byte value)
    {
        if (length == buffer.Length)
        {
            Array.Resize(ref buffer, buffer.Length * 2);
        }
        buffer[length++] = value;
    }

    /// <summary>
    /// The search stops at the first name found in text; an empty set gives false, so the glyph is
    /// dropped.
    /// </summary>
    private bool ContainsAnyName(string text, StringSet names)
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

    public Type1FontWriter()
    {
    }
}
