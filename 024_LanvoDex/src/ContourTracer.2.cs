internal partial class ContourTracer : BitmapGeneratorBase
{
    /// <summary>
    /// composeOnPage is kept in ajss and decides, at the end of decoding, whether the result is
    /// stored on its own or drawn onto the page bitmap.
    /// </summary>
    internal ContourTracer(DecodeContext context, bool composeOnPage)
        : base(context)
    {
        this.ajsq = new FlagStore();
        this.ajsr = new CodeBuilder();
        this.ajss = composeOnPage;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // Flags must be loaded before the header values and before any GetFlagValue call below.
        this.ReadFlags();
        // Grid width, height, X and Y come from four-element buffers read by pdg, then the two
        // steps from two-element buffers read by pdh, in this fixed order.
        short[] buffer = new short[4];
        NativeMethods.alep(buffer);
        int gridWidth = this.ajsr.pdg(buffer);
        buffer = new short[4];
        NativeMethods.alep(buffer);
        int gridHeight = this.ajsr.pdg(buffer);
        buffer = new short[4];
        NativeMethods.alep(buffer);
        int gridX = this.ajsr.pdg(buffer);
        buffer = new short[4];
        NativeMethods.alep(buffer);
        int gridY = this.ajsr.pdg(buffer);
        buffer = new short[2];
        NativeMethods.alep(buffer);
        int stepX = this.ajsr.pdh(buffer);
        buffer = new short[2];
        NativeMethods.alep(buffer);
        int stepY = this.ajsr.pdh(buffer);
        int[] references = Limits.mox();
        DecoderBase decoder = NativeMethods.alet(references[0]);
        BlockCollection blocks = (BlockCollection)decoder;
        // bitCount becomes the smallest count with 2^bitCount >= blocks.ablu(); for 5 the limit
        // grows 1, 2, 4, 8 and bitCount ends at 3, and for 1 it stays 0 so no plane is read.
        int bitCount = 0;
        int limit = 1;
        while (limit < blocks.ablu())
        {
            bitCount++;
            limit <<= 1;
        }
        // The first pattern only supplies the cell width and height used in the skip test.
        PageBlock result = blocks.ablv()[0];
        int patternWidth = result.ajsn();
        int patternHeight = result.ajso();
        bool useCoding = this.ajsq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0078\u006f\u007c\u005e\u007c\u0070\u005d\u007d\u005c\u0074\u007a\u0060\u005c\u007c", 1)) != 0;
        int template = this.ajsq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0078\u006f\u007c\u005e\u007c\u0070\u005d\u007d\u005c\u0074\u007a\u0060\u005c\u007c", 1));
        if (!useCoding)
        {
            this.kfl.zkh(template, (ActionTarget)null);
            this.kfl.zki();
        }
        int defaultPixel = this.ajsq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0078\u006f\u007c\u005e\u007c\u0070\u005d\u007d\u005c\u0074\u007a\u0060\u005c\u007c", 1));
        // The region bitmap is sized pcv by pcw and filled with the flag-derived default pixel
        // before any pattern is drawn.
        result = new PageBlock(this.pcv, this.pcw, this.kfl, this.kfk, this.kfm);
        result.ajso(defaultPixel);
        bool useSkip = this.ajsq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0078\u006f\u007c\u005e\u007c\u0070\u005d\u007d\u005c\u0074\u007a\u0060\u005c\u007c", 1)) != 0;
        PageBlock skip = null;
        if (useSkip)
        {
            skip = new PageBlock(gridWidth, gridHeight, this.kfl, this.kfk, this.kfm);
            skip.ajso(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Coordinates carry 8 fractional bits, so >>8 gives whole pixels; a cell is
                    // skipped when its pattern would end left of or above the region, or start
                    // past its right or bottom edge.
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    if ((x + patternWidth >> 8) <= 0 || (x >> 8) >= this.pcv
                        || (y + patternHeight >> 8) <= 0 || (y >> 8) >= this.pcw)
                    {
                        skip.ajso(row, column, 1);
                    }
                }
            }
        }
        // checked makes an overflowing grid size throw instead of allocating an array of the wrong
        // length.
        int[] grayValues = new int[checked(gridWidth * gridHeight)];
        short[] offsetsX = new short[4];
        short[] offsetsY = new short[4];
        // Fixed template pixel offsets for plane decoding; only the first x offset depends on the
        // template, 3 for template 0 or 1, else 2.
        offsetsX[0] = (short)(template <= 1 ? 3 : 2);
        offsetsY[0] = -1;
        offsetsX[1] = -3;
        offsetsY[1] = -1;
        offsetsX[2] = 2;
        offsetsY[2] = -2;
        offsetsX[3] = -2;
        offsetsY[3] = -2;
        // Planes run from most to least significant, and each one shifts the bits gathered so far
        // one place left.
        for (int plane = bitCount - 1; plane >= 0; plane--)
        {
            PageBlock planeBlock = new PageBlock(gridWidth, gridHeight, this.kfl, this.kfk, this.kfm);
            planeBlock.ajso(useCoding, template, false, useSkip, skip, offsetsX, offsetsY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // & binds tighter than ^, so the plane bit is XORed with the cell's previous
                    // bit, turning Gray code into binary: planes 1 then 1 give 1, then 1^1=0, so
                    // the value is 2.
                    int bit = planeBlock.ajsp(column, row) ^ grayValues[index] & 1;
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }
        int combination = this.ajsq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0079\u006e\u007c\u005c\u007a\u006f\u005c\u005b", 1));
        int cellIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!useSkip || skip.ajsp(row, column) != 1)
                {
                    // Values past the last pattern are clamped to it, so the index stays inside
                    // ablv().
                    int patternIndex = System.Math.Min(grayValues[cellIndex], blocks.ablu() - 1);
                    PageBlock pattern = blocks.ablv()[patternIndex];
                    result.ajso(pattern, x >> 8, y >> 8, (long)combination);
                }
                // Each column adds stepX to x and subtracts stepY from y, matching the positions
                // used in the skip test.
                x += stepX;
                y -= stepY;
                cellIndex++;
            }
        }
        // Without composition, result.ajsm is set from Limits.mos and the result goes to
        // NativeMethods.alep; otherwise it is combined into the page bitmap at pcx, pcy.
        if (!this.ajss)
        {
            result.ajsm = Limits.mos();
            NativeMethods.alep(result);
        }
        else
        {
            PageSource source = NativeMethods.aleo(Limits.moy());
            PageBlock target = source.sdt();
            int combinationOperator = this.pcz.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0078\u006f\u007c\u005e\u007c\u0070\u005d\u007d\u005c\u0074\u007a\u0060\u005c\u007c", 1));
            target.ajso(result, this.pcx, this.pcy, (long)combinationOperator);
        }
    }
    /// <summary>
    /// Reads one 16-bit value and stores it in ajsq for the later flag lookups.
    /// </summary>
    private void ReadFlags()
    {
        short value = NativeMethods.alex();
        this.ajsq.setFlags(value);
    }
}
