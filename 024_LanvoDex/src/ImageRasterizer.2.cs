internal partial class ImageRasterizer : ContextBase
{
    /// <summary>
    /// Creates the flag set and bit decoder used by the decode step; useCache picks whether the
    /// finished region is composited into a writer's bitmap or stored on its own.
    /// </summary>
    internal ImageRasterizer(DecodeContext context, bool useCache) : base(context)
    {
        this.flags = new FlagSet2();
        this.valueReader = new BitDecoder();
        this.useCache = useCache;
    }

    /// <summary>
    /// Loads the short from LoopSteps.anjv into the flag set; every GetFlagValue call in the decode
    /// step depends on this having run first.
    /// </summary>
    private void ReadFlags()
    {
        short value = LoopSteps.anjv();
        this.flags.setFlags(value);
    }

    /// <summary>
    /// Runs the base step, then reads flags and grid parameters, decodes the gray-scale bit planes,
    /// and stamps one pattern per grid cell into a new region bitmap.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        this.ReadFlags();
        // Grid fields are fetched in a fixed order: width, height, x origin and y origin through
        // four-short reads decoded by pmq, then the two steps through two-short reads decoded by
        // pmr.
        short[] array = new short[4];
        LoopSteps.anjn(array);
        int gridWidth = this.valueReader.pmq(array);
        array = new short[4];
        LoopSteps.anjn(array);
        int gridHeight = this.valueReader.pmq(array);
        // Negative sizes are rejected, and the product is checked in long so the gray-value array
        // allocated below cannot get an overflowing length.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * (long)gridHeight > int.MaxValue)
        {
            throw new System.IO.InvalidDataException("Halftone grid size is out of range.");
        }
        array = new short[4];
        LoopSteps.anjn(array);
        int gridX = this.valueReader.pmq(array);
        array = new short[4];
        LoopSteps.anjn(array);
        int gridY = this.valueReader.pmq(array);
        array = new short[2];
        LoopSteps.anjn(array);
        int stepX = this.valueReader.pmr(array);
        array = new short[2];
        LoopSteps.anjn(array);
        int stepY = this.valueReader.pmr(array);
        int[] indices = ConfigProvider.mvn();
        ImageLayer layer = (ImageLayer)LoopSteps.anjr(indices[0]);
        // Counts the bits needed to index every pattern: with acrm() returning 5, patternCount
        // goes 1, 2, 4, 8 and bitCount ends at 3; with one pattern or fewer no bit plane is
        // decoded and every gray value stays 0.
        int bitCount = 0;
        int patternCount = 1;
        while (patternCount < layer.acrm())
        {
            bitCount++;
            patternCount <<= 1;
        }
        // Cell size comes from the first pattern alone and is used for every cell in the skip
        // test.
        BitmapPlane pattern = layer.acrn()[0];
        int patternWidth = pattern.alub();
        int patternHeight = pattern.aluc();
        bool useMmr = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
        int template = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        // Outside MMR mode, klh is prepared with the template before any bit plane is decoded with
        // it.
        if (!useMmr)
        {
            this.klh.aaoy(template, (Cell)null);
            this.klh.aaoz();
        }
        int defaultPixel = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        BitmapPlane region = new BitmapPlane(this.pmf, this.pmg, this.klh, this.klg, this.kli);
        region.aluc(defaultPixel);
        bool enableSkip = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19)) != 0;
        BitmapPlane skipPlane = null;
        // Marks with 1 each cell whose position, held in 1/256 pixel and shifted right by 8, falls
        // outside the region's pmf by pmg bounds; marked cells are skipped when drawing. x
        // advances by stepX per column and stepY per row, y by stepX per row and minus stepY per
        // column, so the grid can be rotated.
        if (enableSkip)
        {
            skipPlane = new BitmapPlane(gridWidth, gridHeight, this.klh, this.klg, this.kli);
            skipPlane.aluc(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int x = gridX + row * stepY + col * stepX;
                    int y = gridY + row * stepX - col * stepY;
                    if ((x + patternWidth >> 8) <= 0 || (x >> 8) >= this.pmf || (y + patternHeight >> 8) <= 0 || (y >> 8) >= this.pmg)
                    {
                        skipPlane.aluc(row, col, 1);
                    }
                }
            }
        }
        int[] grayValues = new int[gridWidth * gridHeight];
        // Adaptive pixel offsets passed to every bit-plane decode; only the first x offset depends
        // on the template, 3 for templates 0 and 1, otherwise 2.
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;
        // Planes are decoded from the most significant bit down and Gray-decoded on the fly: since
        // & binds tighter than ^, each new bit is XORed with the low bit already held. Bits 1 then
        // 1 give 1, then (1 << 1) | (1 ^ 1) = 2.
        for (int bit = bitCount - 1; bit >= 0; bit--)
        {
            BitmapPlane bitPlane = new BitmapPlane(gridWidth, gridHeight, this.klh, this.klg, this.kli);
            bitPlane.aluc(useMmr, template, false, enableSkip, skipPlane, adaptiveX, adaptiveY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int value = bitPlane.alud(col, row) ^ grayValues[index] & 1;
                    grayValues[index] = grayValues[index] << 1 | value;
                    index++;
                }
            }
        }
        // Drawing walks the grid again with the same rotated stepping as the skip test, keeping
        // cell in step with the order of the gray values.
        int combinationOperator = this.flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
        int cell = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int col = 0; col < gridWidth; col++)
            {
                if (!enableSkip || skipPlane.alud(row, col) != 1)
                {
                    int patternIndex = grayValues[cell];
                    // Gray values past the last pattern are clamped to it, so values reachable
                    // through the rounded-up bit count still index a valid pattern.
                    if (patternIndex >= layer.acrm())
                    {
                        patternIndex = layer.acrm() - 1;
                    }
                    BitmapPlane cellPattern = layer.acrn()[patternIndex];
                    // Coordinates are shifted right by 8 to whole pixels before compositing with
                    // the operator read from the flags.
                    region.aluc(cellPattern, x >> 8, y >> 8, (long)combinationOperator);
                }
                x += stepX;
                y -= stepY;
                cell++;
                
            }
        }
        // With caching, the region is composited onto the writer's bitmap at pmh, pmi using the
        // operator from pmj; otherwise it is tagged through alua and handed to LoopSteps.anjn.
        if (this.useCache)
        {
            ResultWriter writer = LoopSteps.anjm(ConfigProvider.mvo());
            BitmapPlane target = writer.sow();
            int operatorValue = this.pmj.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 19));
            target.aluc(region, this.pmh, this.pmi, (long)operatorValue);
        }
        else
        {
            region.alua = ConfigProvider.mvi();
            LoopSteps.anjn(region);
        }
    }
}
