/*
 * Decodes a halftone region into a bitmap. It reads the grid size, origin and step vector, then
 * takes the pattern dictionary from the first referred-to segment. Next it decodes one gray value
 * per grid cell, one bit plane at a time, and stamps the pattern each value selects into the
 * region bitmap. The result is either combined straight into the page bitmap or tagged with the
 * segment number and appended to the decoder. ReadFlags must run first, because every later flag
 * lookup reads the byte it stores.
 */
using System;
using System.Text;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Utilities.Collections;
using LanvoDex.Utilities;

internal class BitmapRasterizer : BitmapProcessorBase
{
    /// <summary>
    /// Holds this region's own flag byte; its values stay at their defaults until ReadFlags loads
    /// them.
    /// </summary>
    private FlagStore flags;
    /// <summary>
    /// Turns the short buffers filled by Decoder.ReadBytes into 32-bit and 16-bit integers.
    /// </summary>
    private CodeTable codes;
    private bool isSingleChannel;

    internal BitmapRasterizer(BitmapContext context, bool isSingleChannel)
        : base(context)
    {
        this.flags = new FlagStore();
        this.codes = new CodeTable();
        this.isSingleChannel = isSingleChannel;
    }

    public override void EncodeTwoDimLine()
    {
        base.EncodeTwoDimLine();
        ReadFlags();

        short[] buffer = new short[4];
        Decoder.ReadBytes(buffer);
        int gridWidth = codes.ToInt32(buffer);
        buffer = new short[4];
        Decoder.ReadBytes(buffer);
        int gridHeight = codes.ToInt32(buffer);
        buffer = new short[4];
        Decoder.ReadBytes(buffer);
        int gridX = codes.ToInt32(buffer);
        buffer = new short[4];
        Decoder.ReadBytes(buffer);
        int gridY = codes.ToInt32(buffer);
        buffer = new short[2];
        Decoder.ReadBytes(buffer);
        int stepX = codes.ToInt16(buffer);
        buffer = new short[2];
        Decoder.ReadBytes(buffer);
        int stepY = codes.ToInt16(buffer);

        // The cell count must fit in an int, because grayValues is later allocated with gridWidth
        // * gridHeight entries.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new InvalidOperationException("Halftone grid size is out of range.");
        }

        int[] referredSegments = Header.GetReferredToSegments();
        DecoderBase segment = Decoder.FindSegment(referredSegments[0]);
        PixelGridList patterns = (PixelGridList)segment;

        if (patterns.Size <= 0)
        {
            throw new InvalidOperationException("Halftone pattern dictionary is empty.");
        }

        // Computes the smallest bit count that can index every pattern. For Size = 5, count goes
        // 1, 2, 4, 8, giving 3 bits. For Size = 1 it gives 0 planes, so every gray value stays 0.
        int bitsPerValue = 0;
        int count = 1;
        while (count < patterns.Size)
        {
            bitsPerValue++;
            count <<= 1;
        }

        DataBlock pattern = patterns.GetBitmaps()[0];
        int patternWidth = pattern.Width;
        int patternHeight = pattern.Height;
        bool useMmr = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));

        // The arithmetic decoder's stats are reset and started only on the non-MMR path, before
        // any plane is decoded.
        if (!useMmr)
        {
            ArithmeticDecoder.ResetGenericStats(template, (BufferRef)null);
            ArithmeticDecoder.Start();
        }

        int defaultPixel = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        DataBlock regionBitmap = new DataBlock(RegionWidth, RegionHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
        regionBitmap.SetAll(defaultPixel);
        bool enableSkip = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        DataBlock skipBitmap = null;

        // Marks cells to skip when their pattern would lie wholly outside the region. Grid
        // coordinates carry 8 fractional bits, so >> 8 gives whole pixels: x = 768 becomes pixel
        // 3.
        if (enableSkip)
        {
            skipBitmap = new DataBlock(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
            skipBitmap.SetAll(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= RegionWidth ||
                        ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= RegionHeight)
                    {
                        skipBitmap.SetPixel(row, column, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        // Adaptive template pixel offsets for the generic region decoder; only the first X offset
        // depends on the template.
        short[] atX = new short[4];
        short[] atY = new short[4];
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;

        int index;
        // Planes are read from the most significant one down. Each decoded bit is XORed with the
        // low bit built so far (Gray-code decoding), then shifted into the cell's value. With
        // plane bits 1 then 1, the value goes 0 → 1 → (1 << 1) | (1 ^ 1) = 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            DataBlock planeBitmap = new DataBlock(gridWidth, gridHeight, ArithmeticDecoder, HuffmanDecoder, MmrDecoder);
            planeBitmap.ReadGenericRegion(useMmr, template, false, enableSkip, skipBitmap, atX, atY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = planeBitmap.GetPixel(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }

        int combinationOperator = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        index = 0;
        // Each row starts at the origin moved by the row; each column then adds stepX to x and
        // subtracts stepY from y, the same geometry the skip test uses.
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!(enableSkip && skipBitmap.GetPixel(row, column) == 1))
                {
                    int patternIndex = grayValues[index];
                    // A decoded value can exceed the dictionary when Size is not a power of two,
                    // for example 7 with 5 patterns, so it is checked before indexing.
                    if (patternIndex < 0 || patternIndex >= patterns.Size)
                    {
                        throw new InvalidOperationException("Halftone gray-scale value is out of range.");
                    }
                    DataBlock patternBitmap = patterns.GetBitmaps()[patternIndex];
                    regionBitmap.Combine(patternBitmap, x >> 8, y >> 8, combinationOperator);
                }
                x += stepX;
                y -= stepY;
                index++;
            }
        }

        // A single-channel region is combined into the page bitmap at RegionX/RegionY, using the
        // operator from the region flags rather than the halftone flags.
        if (isSingleChannel)
        {
            DeviceBitmap pageSegment = Decoder.FindPageSegment(Header.GetPageAssociation());
            DataBlock pageBitmap = pageSegment.GetPageBitmap();
            int externalOperator = RegionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
            pageBitmap.Combine(regionBitmap, RegionX, RegionY, externalOperator);
            return;
        }

        // Otherwise the bitmap is kept under this segment's number so later segments can find it.
        regionBitmap.BitmapNumber = Header.GetSegmentNumber();
        Decoder.AppendBitmap(regionBitmap);
    }

    /// <summary>
    /// Reads exactly one byte from the decoder, so the stream position advances by one.
    /// </summary>
    private void ReadFlags()
    {
        short value = Decoder.ReadByte();
        flags.setFlags(value);
    }
}
