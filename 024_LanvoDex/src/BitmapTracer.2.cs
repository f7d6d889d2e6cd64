/*
 * Builds a region bitmap from a grid of pattern cells. Six grid values (size, origin and step) are
 * read first, and the pattern set comes from the first reference in Metrics.jfy(). The per-cell
 * pattern indices are decoded as a stack of bitplanes, most significant first. Each index selects
 * a pattern, which is drawn onto the region at a grid position that can be rotated; positions use
 * fixed point with 8 fractional bits.
 */
using LanvoDex.Actions;

internal class BitmapTracer : IndexBase
{
    /// <summary>
    /// Holds the flag word loaded by ReadFlags; every GetFlagValue lookup in the decode method
    /// reads from it.
    /// </summary>
    private FlagStore flagStore;
    private BitPacker lookupTable;
    /// <summary>
    /// When true, the finished region is combined into the page grid at loa, lob; otherwise it is
    /// tagged with Metrics.jft() and passed to LayoutHelper.adjl.
    /// </summary>
    private bool includeEdges;

    internal BitmapTracer(ExecutionContext context, bool includeEdges)
        : base(context)
    {
        this.flagStore = new FlagStore();
        this.lookupTable = new BitPacker();
        this.includeEdges = includeEdges;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();

        // Flags must be loaded before any of the GetFlagValue calls below.
        this.ReadFlags();
        // Width, height and origin each come from a four-short operand converted by lok; the two
        // steps come from two-short operands converted by lol.
        short[] operand = new short[4];
        LayoutHelper.adjl(operand);
        int gridWidth = this.lookupTable.lok(operand);
        operand = new short[4];
        LayoutHelper.adjl(operand);
        int gridHeight = this.lookupTable.lok(operand);
        operand = new short[4];
        LayoutHelper.adjl(operand);
        int gridX = this.lookupTable.lok(operand);
        operand = new short[4];
        LayoutHelper.adjl(operand);
        int gridY = this.lookupTable.lok(operand);
        operand = new short[2];
        LayoutHelper.adjl(operand);
        int stepX = this.lookupTable.lol(operand);
        operand = new short[2];
        LayoutHelper.adjl(operand);
        int stepY = this.lookupTable.lol(operand);

        int[] references = Metrics.jfy();
        LayoutBase referenced = LayoutHelper.adjp(references[0]);
        OutlineSet patterns = (OutlineSet)(object)referenced;
        // bitsPerValue becomes the smallest n with 2^n at least the pattern count: for 5 patterns,
        // limit goes 1, 2, 4, 8 and n ends at 3. A single pattern gives 0, so no bitplanes are
        // decoded and every cell uses pattern 0.
        int bitsPerValue = 0;
        int limit = 1;
        while (limit < patterns.uuv())
        {
            bitsPerValue++;
            limit <<= 1;
        }

        // The first pattern's width and height stand for every cell in the skip test below.
        PixelGrid pattern = patterns.uuw()[0];
        int patternWidth = pattern.aceo();
        int patternHeight = pattern.acep();
        bool mmr = this.flagStore.GetFlagValue(PdfNamedAction.b("", 0)) != 0;
        int templateId = this.flagStore.GetFlagValue(PdfNamedAction.b("", 0));
        // The template set-up through hdy runs only when the mmr flag is clear.
        if (!mmr)
        {
            hdy.sxx(templateId, (Marker2)null);
            hdy.sxy();
        }

        int defaultPixel = this.flagStore.GetFlagValue(PdfNamedAction.b("", 0));
        PixelGrid region = new PixelGrid(lny, lnz, hdy, hdx, hdz);
        region.acep(defaultPixel);
        bool skipEnabled = this.flagStore.GetFlagValue(PdfNamedAction.b("", 0)) != 0;
        PixelGrid skipGrid = null;
        if (skipEnabled)
        {
            skipGrid = new PixelGrid(gridWidth, gridHeight, hdy, hdx, hdz);
            skipGrid.acep(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    // Shifting right by 8 gives pixels. A cell is marked skipped when it lies
                    // wholly at or before 0, or starts at or beyond lny or lnz, the region size
                    // given to its constructor.
                    if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= lny
                        || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= lnz)
                    {
                        skipGrid.acep(row, column, 1);
                    }
                }
            }
        }

        // checked makes an oversized grid throw OverflowException instead of allocating a wrapped
        // length.
        int[] grayValues = new int[checked(gridWidth * gridHeight)];
        // Four adaptive pixel offsets used when decoding bitplanes; only the first X offset
        // depends on the template: 3 for templates 0 and 1, otherwise 2.
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        adaptiveX[0] = (short)(templateId <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;
        // Each decoded bit is XORed with the value's current low bit before it is shifted in,
        // which turns Gray-coded planes into binary. Example: planes 1 then 1 give 1, then 1 XOR 1
        // = 0 shifted in, so the value is 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            PixelGrid bitplane = new PixelGrid(gridWidth, gridHeight, hdy, hdx, hdz);
            bitplane.acep(mmr, templateId, false, skipEnabled, skipGrid, adaptiveX, adaptiveY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = bitplane.aceq(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }

        int combinationOperator = this.flagStore.GetFlagValue(PdfNamedAction.b("", 0));
        int cellIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!skipEnabled || skipGrid.aceq(row, column) != 1)
                {
                    int patternIndex = grayValues[cellIndex];
                    // Indices past the last pattern are clamped: with 5 patterns and 3 bits, a
                    // value of 6 selects pattern 4.
                    if (patternIndex >= patterns.uuv())
                    {
                        patternIndex = patterns.uuv() - 1;
                    }
                    PixelGrid cell = patterns.uuw()[patternIndex];
                    region.acep(cell, x >> 8, y >> 8, combinationOperator);
                }
                // Each column moves by (stepX, -stepY), matching the skip-grid formula, so both
                // loops agree on every cell's position.
                x += stepX;
                y -= stepY;
                cellIndex++;
                }
        }

        if (this.includeEdges)
        {
            Encoder2 pageReader = LayoutHelper.adjk(Metrics.jfz());
            PixelGrid pageGrid = pageReader.ncc();
            int pageOperator = lod.GetFlagValue(PdfNamedAction.b("", 0));
            pageGrid.acep(region, loa, lob, pageOperator);
        }
        else
        {
            region.acen = Metrics.jft();
            LayoutHelper.adjl(region);
        }
    }

    /// <summary>
    /// Loads the flag word into flagStore; it runs first in the decode method so later lookups see
    /// it.
    /// </summary>
    private void ReadFlags()
    {
        short flags = LayoutHelper.adjt();
        this.flagStore.setFlags(flags);
    }
}
