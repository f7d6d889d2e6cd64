/*
 * Decodes a halftone region segment: after the base segment read it reads a flag byte and the grid
 * size, origin and step vectors, then builds the region bitmap from a referred pattern dictionary.
 * Each grid cell gets a gray value decoded from bit planes, and that value picks the pattern
 * stamped at the cell's position. Cell positions are fixed-point values whose low 8 bits are
 * dropped by >> 8. An optional skip mask keeps cells whose pattern falls outside the region from
 * being drawn. The finished region is either appended to the decoder as its own bitmap or combined
 * into the page bitmap, depending on preserveOrder.
 */
using System.IO;

internal class ScanlineRenderer : RenderBase
{
    private FlagTable flags;
    private CodeLookup lookup;
    private bool preserveOrder;

    internal ScanlineRenderer(DecodeContext context, bool preserveOrder)
        : base(context)
    {
        flags = new FlagTable();
        lookup = new CodeLookup();
        this.preserveOrder = preserveOrder;
    }

    public override void ReadSegment()
    {
        base.ReadSegment();
        ReadFlags();

        // Each 32-bit value is read into a four-entry buffer and assembled by the lookup; the two
        // step values use two-entry buffers and ToInt16.
        short[] buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridWidth = lookup.ToInt32(buffer);
        buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridHeight = lookup.ToInt32(buffer);
        buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridX = lookup.ToInt32(buffer);
        buffer = new short[4];
        decoder.ReadBytes(buffer);
        int gridY = lookup.ToInt32(buffer);
        buffer = new short[2];
        decoder.ReadBytes(buffer);
        int stepX = lookup.ToInt16(buffer);
        buffer = new short[2];
        decoder.ReadBytes(buffer);
        int stepY = lookup.ToInt16(buffer);

        // Rejects negative sizes and sizes whose product exceeds int.MaxValue, which would
        // overflow the gray value array size and bitmap sizes below.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new InvalidDataException("Halftone grid size is out of range.");
        }

        int[] referredSegments = segmentHeader.GetReferredToSegments();
        FrameLayer patterns = (FrameLayer)decoder.FindSegment(referredSegments[0]);

        // bitsPerValue is the smallest b with 2^b at least the pattern count: for 5 patterns count
        // goes 1, 2, 4, 8, giving 3. A single pattern gives 0, so no planes are decoded and every
        // cell uses pattern 0.
        int bitsPerValue = 0;
        int count = 1;
        while (count < patterns.GetSize())
        {
            bitsPerValue++;
            count <<= 1;
        }

        int patternCount = patterns.GetSize();
        if (patternCount <= 0)
        {
            throw new InvalidDataException("Halftone region refers to an empty pattern dictionary.");
        }

        // Every cell is assumed to have the first pattern's width and height.
        PageRecord bitmap = patterns.GetBitmaps()[0];
        int patternWidth = bitmap.GetWidth();
        int patternHeight = bitmap.GetHeight();

        bool useMmr = flags.GetFlagValue("") != 0;
        int template = flags.GetFlagValue("");
        // Arithmetic coder statistics are reset only for arithmetic decoding; MMR decoding leaves
        // them untouched.
        if (!useMmr)
        {
            arithmeticDecoder.ResetGenericStats(template, null);
            arithmeticDecoder.ResetArithmeticCoder();
        }

        int defaultPixel = flags.GetFlagValue("");
        bitmap = new PageRecord(regionBitmapWidth, regionBitmapHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
        // The region starts filled with the default pixel, so skipped cells and gaps between
        // patterns show that value.
        bitmap.Clear(defaultPixel);

        bool enableSkip = flags.GetFlagValue("") != 0;
        PageRecord skipBitmap = null;
        if (enableSkip)
        {
            skipBitmap = new PageRecord(gridWidth, gridHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
            skipBitmap.Clear(0);
            for (int m = 0; m < gridHeight; m++)
            {
                for (int n = 0; n < gridWidth; n++)
                {
                    // Same position formula as the drawing loop below.
                    int x = gridX + m * stepY + n * stepX;
                    int y = gridY + m * stepX - n * stepY;
                    // Because + binds tighter than >>, each test shifts the sum right by 8 before
                    // comparing with the region bounds; a cell meeting any test is marked as
                    // skipped.
                    if (x + patternWidth >> 8 <= 0 || x >> 8 >= regionBitmapWidth || y + patternHeight >> 8 <= 0 || y >> 8 >= regionBitmapHeight)
                    {
                        skipBitmap.SetPixel(m, n, 1);
                    }
                }
            }
        }

        // One gray value per cell, stored row by row at index row * gridWidth + col.
        int[] grayScaleValues = new int[gridWidth * gridHeight];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        // Adaptive template pixel offsets for plane decoding; only the first x offset depends on
        // the template, 3 for templates 0 and 1 and 2 otherwise.
        adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;

        // Planes are decoded most significant first, and each one shifts the earlier bits left.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            PageRecord planeBitmap = new PageRecord(gridWidth, gridHeight, arithmeticDecoder, huffmanDecoder, mmrDecoder);
            planeBitmap.ReadBitmap(useMmr, template, false, enableSkip, skipBitmap, adaptiveX, adaptiveY, -1);
            int valueIndex = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    // Since & binds tighter than ^, the new bit is the plane pixel XOR the
                    // previous plane's bit, which turns Gray-coded planes into binary: planes 1
                    // then 1 give 1, then 1 XOR 1 = 0, so the value is 2.
                    int bit = planeBitmap.GetPixel(col, row) ^ grayScaleValues[valueIndex] & 1;
                    grayScaleValues[valueIndex] = grayScaleValues[valueIndex] << 1 | bit;
                    valueIndex++;
                }
            }
        }

        int combinationOperator = flags.GetFlagValue("");
        int cellIndex = 0;
        for (int m = 0; m < gridHeight; m++)
        {
            int x = gridX + m * stepY;
            int y = gridY + m * stepX;
            for (int n = 0; n < gridWidth; n++)
            {
                if (!(enableSkip && skipBitmap.GetPixel(m, n) == 1))
                {
                    // Out-of-range gray values are clamped to a valid pattern: with 4 patterns a
                    // value of 6 uses pattern 3.
                    int patternIndex = grayScaleValues[cellIndex];
                    if (patternIndex < 0)
                    {
                        patternIndex = 0;
                    }
                    else if (patternIndex >= patternCount)
                    {
                        patternIndex = patternCount - 1;
                    }
                    PageRecord pattern = patterns.GetBitmaps()[patternIndex];
                    bitmap.Combine(pattern, x >> 8, y >> 8, combinationOperator);
                }
                // Moving one cell along a row adds stepX to x and subtracts stepY from y, matching
                // the skip mask formula.
                x += stepX;
                y -= stepY;
                cellIndex++;
            }
        }

        // Without preserveOrder the region is kept as its own bitmap tagged with this segment's
        // number; otherwise it is combined at once into its page's bitmap at the region location.
        if (!preserveOrder)
        {
            bitmap.SegmentNumber = segmentHeader.GetSegmentNumber();
            decoder.AppendBitmap(bitmap);
        }
        else
        {
            ObjectHandle pageSegment = decoder.FindPageSegment(segmentHeader.GetPageAssociation());
            PageRecord pageBitmap = pageSegment.GetPageBitmap();
            int regionCombination = regionFlags.GetFlagValue("");
            pageBitmap.Combine(bitmap, regionBitmapXLocation, regionBitmapYLocation, regionCombination);
        }
    }

    /// <summary>
    /// Reads the single flag byte that the flag lookups in ReadSegment depend on, so it must run
    /// before the grid values are read.
    /// </summary>
    private void ReadFlags()
    {
        short value = decoder.ReadByte();
        flags.setFlags(value);
    }
}
