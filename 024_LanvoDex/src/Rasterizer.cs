internal partial class Rasterizer : LayoutBase
{
    /// <summary>
    /// keepResult decides whether the decoded region is combined into an existing output image or
    /// stored as a region of its own.
    /// </summary>
    internal Rasterizer(DecodeContext context, bool keepResult)
        : base(context)
    {
        flags = new FlagStore2();
        metrics = new CodeReader();
        keepOutput = keepResult;
    }

    /// <summary>
    /// Decodes a region that tiles patterns from a referred pattern dictionary over a skewed grid.
    /// It reads four grid parameters and two vector components, then decodes one gray value per
    /// cell as bitplanes. Each cell's pattern is then drawn into a region of size ozq by ozr.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        short[] buffer = new short[4];
        Bits.akxc(buffer);
        int gridWidth = metrics.pab(buffer);
        buffer = new short[4];
        Bits.akxc(buffer);
        int gridHeight = metrics.pab(buffer);
        buffer = new short[4];
        Bits.akxc(buffer);
        int gridX = metrics.pab(buffer);
        buffer = new short[4];
        Bits.akxc(buffer);
        int gridY = metrics.pab(buffer);
        // The product check keeps the grayValues array allocated below within int range.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new System.IO.InvalidDataException("Invalid halftone grid size.");
        }
        buffer = new short[2];
        Bits.akxc(buffer);
        int vectorX = metrics.pac(buffer);
        buffer = new short[2];
        Bits.akxc(buffer);
        int vectorY = metrics.pac(buffer);
        int[] referred = Host.mlx();
        DecoderBase decoder = Bits.akxg(referred[0]);
        Page3 dictionary = (Page3)(object)decoder;
        int bitsPerValue = 0;
        int count = 1;
        // bitsPerValue becomes the ceiling of log2 of the pattern count; for example, 5 patterns
        // gives count 1, 2, 4, 8 and 3 bits.
        while (count < dictionary.abcu())
        {
            bitsPerValue++;
            count <<= 1;
        }
        Canvas2 firstPattern = dictionary.abcv()[0];
        int patternWidth = firstPattern.ajlc();
        int patternHeight = firstPattern.ajld();
        bool mmr = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        // Only the non-MMR path prepares Allocator with the template before the bitplanes are
        // decoded.
        if (!mmr)
        {
            Allocator.zbj(template, (Node)null);
            Allocator.zbk();
        }
        int defaultPixel = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        Canvas2 region = new Canvas2(ozq, ozr, Allocator, Reader, Options);
        region.ajld(defaultPixel);
        bool enableSkip = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        Canvas2 skip = null;
        // Cells whose pattern would lie fully outside the region are marked 1 and skipped, both
        // when decoding and when drawing. Grid positions carry 8 fractional bits, so a shift right
        // by 8 gives pixels.
        if (enableSkip)
        {
            skip = new Canvas2(gridWidth, gridHeight, Allocator, Reader, Options);
            skip.ajld(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int x = gridX + row * vectorY + column * vectorX;
                    int y = gridY + row * vectorX - column * vectorY;
                    if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= ozq || (y + patternHeight) >> 8 <= 0 || y >> 8 >= ozr)
                    {
                        skip.ajld(row, column, 1);
                    }
                }
            }
        }
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // Fixed context pixel offsets for the bitplane decoder; only the first X offset depends on
        // the template.
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        int index;
        // Planes are read from the most significant bit down. XOR with the previous low bit turns
        // the Gray-coded planes into binary; for example, Gray bits 1 then 1 give binary 1 then 0,
        // which is 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            Canvas2 bitplane = new Canvas2(gridWidth, gridHeight, Allocator, Reader, Options);
            bitplane.ajld(mmr, template, false, enableSkip, skip, atX, atY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = bitplane.ajle(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                    }
            }
        }
        int combination = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        index = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * vectorY;
            int y = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skip.ajle(row, column) != 1)
                {
                    int grayValue = grayValues[index];
                    int patternCount = dictionary.abcu();
                    // Gray values past the dictionary end are clamped to its last pattern; for
                    // example, 6 with 5 patterns selects index 4.
                    if (grayValue >= patternCount)
                    {
                        grayValue = patternCount - 1;
                    }
                    Canvas2 pattern = dictionary.abcv()[grayValue];
                    region.ajld(pattern, x >> 8, y >> 8, (long)combination);
                }
                // The per-cell step matches the skip test: x advances by vectorX and y falls by
                // vectorY per column.
                x += vectorX;
                y -= vectorY;
                index++;
            }
        }
        // The region is combined into the target's image at ozs, ozt, using the operation from the
        // ozu flags, and is not stored separately.
        if (keepOutput)
        {
            RenderTarget target = Bits.akxb(Host.mly());
            Canvas2 output = target.rvy();
            int operation = ozu.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
            output.ajld(region, ozs, ozt, (long)operation);
            return;
        }
        region.ajlb = Host.mls();
        Bits.akxc(region);
    }

    /// <summary>
    /// Loads the segment's flag word; it must run before any GetFlagValue call on flags.
    /// </summary>
    private void ReadFlags()
    {
        short value = Bits.akxk();
        flags.setFlags(value);
    }
}
