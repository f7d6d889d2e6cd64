/*
 * Builds a region bitmap by decoding a grid of gray-coded values and drawing one pattern per grid
 * cell. Process loads the header flags, reads the grid geometry and decodes bit planes into
 * grayValues. It then copies the chosen pattern for each cell at fixed-point grid positions. The
 * finished region is either composed onto an existing segment or stored as a new block.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class BitmapScanner : BaseTableWriter
{
    private FlagStore2 flagStore;
    private BitPacker valueReader;
    private bool compactMode;

    internal BitmapScanner(ExecutionContext context, bool compact) : base(context)
    {
        flagStore = new FlagStore2();
        valueReader = new BitPacker();
        compactMode = compact;
    }

    public override void Process()
    {
        base.Process();
        ReadFlags();

        // Six grid values are read in a fixed order: width, height, origin x, origin y, then the
        // two step components, which use two-element buffers and oyz.
        short[] buffer = new short[4];
        ActionRunner.akvv(buffer);
        int gridWidth = valueReader.oyy(buffer);
        buffer = new short[4];
        ActionRunner.akvv(buffer);
        int gridHeight = valueReader.oyy(buffer);
        buffer = new short[4];
        ActionRunner.akvv(buffer);
        int gridX = valueReader.oyy(buffer);
        buffer = new short[4];
        ActionRunner.akvv(buffer);
        int gridY = valueReader.oyy(buffer);
        buffer = new short[2];
        ActionRunner.akvv(buffer);
        int stepX = valueReader.oyz(buffer);
        buffer = new short[2];
        ActionRunner.akvv(buffer);
        int stepY = valueReader.oyz(buffer);

        // The long multiply keeps this check itself from overflowing, so grayValues is never sized
        // from a wrapped product; a zero width or height gives an empty grid.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new InvalidDataException();
        }

        int[] referred = CountSource.mle();
        Block block = ActionRunner.akvz(referred[0]);
        ImageFrameSet patterns = (ImageFrameSet)block;

        // Finds the smallest bit count whose power of two covers the pattern count. For 5 patterns
        // index goes 2, 4, 8, giving 3 bits; a single pattern gives 0 bits and every gray value
        // stays 0.
        int bitsPerValue = 0;
        int index = 1;
        while (index < patterns.abbb())
        {
            bitsPerValue++;
            index <<= 1;
        }

        Segment region = patterns.abbc()[0];
        int patternWidth = region.ajjy();
        int patternHeight = region.ajjz();
        bool useMmr = flagStore.GetFlagValue(PdfNamedAction.b("", 11)) != 0;
        int templateId = flagStore.GetFlagValue(PdfNamedAction.b("", 11));
        if (!useMmr)
        {
            PageIndex.yzr(templateId, (Output)null);
            PageIndex.yzs();
        }

        int defaultPixel = flagStore.GetFlagValue(PdfNamedAction.b("", 11));
        region = new Segment(oyn, oyo, PageIndex, PageSizeCalc, PageLimit);
        region.ajjz(defaultPixel);
        bool enableSkip = flagStore.GetFlagValue(PdfNamedAction.b("", 11)) != 0;
        Segment skip = null;
        // Grid positions carry 8 fractional bits, so >> 8 gives whole pixels: gridX 512 plus two
        // steps of 256 is 1024, pixel 4. Cells failing the bounds test against oyn and oyo are
        // marked 1 and not drawn.
        if (enableSkip)
        {
            skip = new Segment(gridWidth, gridHeight, PageIndex, PageSizeCalc, PageLimit);
            skip.ajjz(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int x = gridX + row * stepY + col * stepX;
                    int y = gridY + row * stepX - col * stepY;
                    if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= oyn || (y + patternHeight) >> 8 <= 0 || y >> 8 >= oyo)
                    {
                        skip.ajjz(row, col, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        atX[0] = (short)(templateId <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;

        // Planes run from most to least significant, and each new bit is XORed with the previous
        // low bit, which turns Gray code into binary. For example, bits 1 then 1 give 1, then (1
        // << 1) | (1 ^ 1) = 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            Segment bitplane = new Segment(gridWidth, gridHeight, PageIndex, PageSizeCalc, PageLimit);
            bitplane.ajjz(useMmr, templateId, false, enableSkip, skip, atX, atY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int bit = bitplane.ajka(col, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }

        int combineOperator = flagStore.GetFlagValue(PdfNamedAction.b("", 11));
        index = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            // Each row starts one stepY further in x and one stepX further in y, and each column
            // adds stepX to x and subtracts stepY from y, matching the positions tested for
            // skipping.
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int col = 0; col < gridWidth; col++)
            {
                if (!enableSkip || skip.ajka(row, col) != 1)
                {
                    // Out-of-range gray values select the last pattern: with 5 patterns, 3 bits
                    // can yield 7, which clamps to pattern 4.
                    int patternIndex = Math.Min(grayValues[index], patterns.abbb() - 1);
                    Segment pattern = patterns.abbc()[patternIndex];
                    region.ajjz(pattern, x >> 8, y >> 8, combineOperator);
                }
                x += stepX;
                y -= stepY;
                index++;
            }
        }

        // Compact mode draws the region onto the segment found through CountSource.mlf at oyp,
        // oyq, using the operator read from oyr.
        if (compactMode)
        {
            ObjectHandle handle = ActionRunner.akvu(CountSource.mlf());
            Segment target = handle.rus();
            int targetOperator = oyr.GetFlagValue(PdfNamedAction.b("", 11));
            target.ajjz(region, oyp, oyq, targetOperator);
        }
        else
        {
            region.ajjx = CountSource.mkz();
            ActionRunner.akvv(region);
        }
    }

    /// <summary>
    /// Must run before any GetFlagValue call, since it fills flagStore from the short read by akwd.
    /// </summary>
    private void ReadFlags()
    {
        short flags = ActionRunner.akwd();
        flagStore.setFlags(flags);
    }
}
