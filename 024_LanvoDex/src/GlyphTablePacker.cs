/*
 * Rebuilds a glyph table from three byte arrays, read in step: script holds the glyph records,
 * stream holds push values and style holds instruction bytes. Pack loops until the script stream
 * is exhausted. Before each glyph it records the output offset. It then decodes the glyph as
 * simple or composite, writes it unless the record reports ᜂ(), and calls sprḪ.ᜁ with 4. A final
 * offset after the loop gives n glyphs n+1 offsets, and the table and offsets go to the sinks.
 */
using System.IO;

internal class GlyphTablePacker
{
    public static void Pack(ResourceSink documentElement, byte[] script, byte[] stream, byte[] style, ResultSink pdfDocumentStructure)
    {
        using (var inputMemStream = new MemoryStream(script))
        using (var staticMemStream = new MemoryStream(stream))
        using (var outputMemStream = new MemoryStream(style))
        {
            var binaryReader = new spr៏(inputMemStream);
            var binaryReader3 = new spr៏(staticMemStream);
            var binaryReader4 = new spr៏(outputMemStream);
            using (var outputStream = new MemoryStream())
            {
                var binaryWriter = new DataWriter(outputStream);
                var pdfMarkup = new TableBuilder();
                while (inputMemStream.Position < inputMemStream.Length)
                {
                    pdfMarkup.ᜂ().ᜂ((int)outputStream.Position);
                    RecordBase globals = ReadGlyph(binaryReader4, binaryReader3, binaryReader);
                    if (!globals.ᜂ())
                    {
                        globals.ᜀ(binaryWriter);
                    }
                    sprḪ.ᜁ(outputStream, 4);
                }
                // This closing offset marks the end of the last glyph, so each glyph spans two
                // consecutive recorded positions.
                pdfMarkup.ᜂ().ᜂ((int)outputStream.Position);
                pdfMarkup.ᜀ();
                pdfDocumentStructure.ᜀ(pdfMarkup.ᜁ());
                documentElement.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 0), outputStream.ToArray());
                documentElement.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 0), pdfMarkup.ᜃ());
            }
        }
    }

    private static RecordBase ReadGlyph(spr៏ codeReader, spr៏ pushReader, spr៏ glyphReader)
    {
        var contourCount = glyphReader.ᜆ();
        // Peeks at the contour count: rewinding the two bytes just read lets the chosen decoder
        // read that value again.
        glyphReader.ᜃ().Position -= 2L;
        if (contourCount >= 0)
        {
            return ReadSimpleGlyph(glyphReader, pushReader, codeReader);
        }
        return ReadCompositeGlyph(glyphReader, pushReader, codeReader);
    }

    private static RecordBase ReadCompositeGlyph(spr៏ glyphReader, spr៏ pushReader, spr៏ codeReader)
    {
        var num = glyphReader.ᜆ();
        var num2 = new sprᵱ();
        num2.hcl = num;
        num2.hcm = glyphReader.ᜆ();
        num2.ᜄ = glyphReader.ᜆ();
        ((RecordBase)num2).ᜁ = glyphReader.ᜆ();
        num2.ᜃ = glyphReader.ᜆ();
        num2.ᜁ(glyphReader);
        // Instructions follow only when ᜈ is set after num2.ᜁ has read the component data.
        if (num2.ᜈ)
        {
            num2.ᜆ = ReadInstructions(glyphReader, pushReader, codeReader);
        }

        return num2;
    }

    private static RecordBase ReadSimpleGlyph(spr៏ glyphReader, spr៏ pushReader, spr៏ codeReader)
    {
        var num = glyphReader.ᜆ();
        var num2 = new BlockContainer();
        // A leading 32767 means the contour count and four further values are stored explicitly.
        // Otherwise the leading value is itself the contour count, and num2.ᜁ() runs later
        // instead.
        var flag = num == 32767;
        if (!flag)
        {
            num2.hcl = num;
        }
        else
        {
            num2.hcl = glyphReader.ᜆ();
            num2.hcm = glyphReader.ᜆ();
            num2.ᜄ = glyphReader.ᜆ();
            ((RecordBase)num2).ᜁ = glyphReader.ᜆ();
            ((RecordBase)num2).ᜃ = glyphReader.ᜆ();
        }
        if (num2.hcl > 0)
        {
            var contourEnds = new SlidingWindow(num2.hcl);
            int lastPoint = 0;
            for (int contour = 0; contour < num2.hcl; contour++)
            {
                // Each contour's end index is sent as an increment, e.g. increments 3 and 4 give
                // ends 3 and 7, so length is 8 points.
                lastPoint += ReadUShort255(glyphReader);
                contourEnds.ᜂ(lastPoint);
            }
            var length = lastPoint + 1;
            // One flag byte per point is read up front; each is passed to sprẈ.ᜀ with the glyph
            // stream to read that point's deltas.
            byte[] array = glyphReader.ᜁ(length);
            var glyphMetrics = new sprᴜ[length];
            num2.ᜇ = glyphMetrics;
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            while (num5 < length)
            {
                sprẈ qprẈ = sprẈ.ᜀ(glyphReader, array[num5]);
                // Deltas accumulate into absolute coordinates, so each point's position depends on
                // every earlier point in the glyph.
                num3 += qprẈ.ᜁ;
                num4 += qprẈ.ᜂ;
                sprᴜ qprᴜ = new sprᴜ(qprẈ.ᜁ, qprẈ.ᜂ, num3, num4, qprẈ.qic, contourEnds.ᜄ(num5));
                glyphMetrics[num5] = qprᴜ;
                num5++;
            }
            if (!flag)
            {
                num2.ᜁ();
            }
            num2.ᜆ = ReadInstructions(glyphReader, pushReader, codeReader);
        }
        return num2;
    }

    private static byte[] ReadInstructions(spr៏ glyphReader, spr៏ pushReader, spr៏ codeReader)
    {
        // Two 255-coded counts: how many push values to take from the push stream and how many
        // code bytes to append after their encoding.
        var collSize = ReadUShort255(glyphReader);
        var restoreSize = ReadUShort255(glyphReader);
        using (var memStream = new MemoryStream())
        {
            var cbw = new DataWriter(memStream);
            var restoreBlocks = ReadPushData(pushReader, collSize);
            HuffmanCoder.ᜀ(cbw, restoreBlocks);
            var array = codeReader.ᜁ(restoreSize);
            cbw.ᜀ(array, 0, array.Length);
            return memStream.ToArray();
        }
    }

    private static short[] ReadPushData(spr៏ reader, ushort count)
    {
        short[] array = new short[count];
        int num = 0;
        while (num < count)
        {
            var num2 = reader.ᜄ();
            // 251 repeats the value two slots back around one new value (A, x, A), and 252 does
            // the same around two new values (A, x, A, y, A). E.g. with [7, 9] filled, 251 then 4
            // gives [7, 9, 7, 4, 7]. Both need two earlier values and enough room, or
            // InvalidDataException is thrown.
            if (num2 == 251)
            {
                if (num < 2 || count - num < 3)
                {
                    throw new InvalidDataException();
                }
                var repeated = array[num - 2];
                array[num++] = repeated;
                array[num++] = ReadShort255(reader);
                array[num++] = repeated;
            }
            else if (num2 == 252)
            {
                if (num < 2 || count - num < 5)
                {
                    throw new InvalidDataException();
                }
                var repeated = array[num - 2];
                array[num++] = repeated;
                array[num++] = ReadShort255(reader);
                array[num++] = repeated;
                array[num++] = ReadShort255(reader);
                array[num++] = repeated;
            }
            else
            {
                // Any other byte starts a plain value, so it is pushed back for ReadShort255 to
                // read again.
                reader.ᜃ().Position -= 1L;
                array[num++] = ReadShort255(reader);
            }
        }
        return array;
    }

    private static ushort ReadUShort255(spr៏ reader)
    {
        var num = reader.ᜄ();
        var num2 = num;
        // Bytes up to 252 are the value itself. 253 is followed by a value read through ᜉ. 255
        // adds 253 to the next byte and 254 adds 506, e.g. 254 then 10 gives 516.
        switch (num2)
        {
            default:
                return (ushort)num;
            case 253:
                return reader.ᜉ();
            case 255:
                return (ushort)(reader.ᜄ() + 253);
            case 254:
                return (ushort)(reader.ᜄ() + 506);
        }
    }

    private static short ReadShort255(spr៏ reader)
    {
        var num = reader.ᜄ();
        if (num == 253)
        {
            return reader.ᜆ();
        }
        // A leading 250 negates the value that follows it. 255 adds 250 to the next byte and 254
        // adds 500, e.g. 250, 255, 5 gives -255. A leading 253 returns a value read through ᜆ,
        // with no sign applied.
        short sign = 1;
        if (num == 250)
        {
            sign = -1;
            num = reader.ᜄ();
        }
        short value;
        if (num == 255 || num == 254)
        {
            var next = reader.ᜄ();
            value = (short)(next + 250 * (num == 255 ? 1 : 2));
        }
        else
        {
            value = num;
        }
        value *= sign;
        return value;
    }
}
