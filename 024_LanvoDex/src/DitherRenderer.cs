internal partial class DitherRenderer : FontProgramBase
{
    /// <summary>
    /// Stores the stencil argument in isDithered, which decides at the end of Execute whether the
    /// decoded region is drawn onto the current page block or handed back to Stepper.
    /// </summary>
    internal DitherRenderer(ExecutionContext ctx, bool stencil) : base(ctx)
    {
        flags = new FlagStore();
        bitReader = new BitReader();
        isDithered = stencil;
    }

    /// <summary>
    /// Reads one short from Stepper into the flag store; it must run before any GetFlagValue call,
    /// because every later flag lookup reads from that store.
    /// </summary>
    private void setFlags()
    {
        short temp = Stepper.ReadShort();

        flags.setFlags(temp);
    }

    /// <summary>
    /// Header fields are read from Stepper in a fixed order: flags, then four 4-short fields (grid
    /// width, height, x, y), then two 2-short step values. Each Load consumes input, so changing
    /// this order would misread every later field.
    /// </summary>
    public override void Execute()
    {
        base.Execute();
        setFlags();

        // Each field gets a fresh buffer sized to its encoded width: four shorts for the unsigned
        // 32-bit values and two for the signed 16-bit steps.
        short[] buffer = new short[4];
        Stepper.Load(buffer);
        int gridWidth = bitReader.ToUInt32(buffer);
        buffer = new short[4];
        Stepper.Load(buffer);
        int gridHeight = bitReader.ToUInt32(buffer);
        buffer = new short[4];
        Stepper.Load(buffer);
        int gridX = bitReader.ToUInt32(buffer);
        buffer = new short[4];
        Stepper.Load(buffer);
        int gridY = bitReader.ToUInt32(buffer);
        buffer = new short[2];
        Stepper.Load(buffer);
        int stepX = bitReader.ToInt16(buffer);
        buffer = new short[2];
        Stepper.Load(buffer);
        int stepY = bitReader.ToInt16(buffer);

        int[] sizes = RuntimeHelper.GetSizes();
        // The cast goes through object, so it throws InvalidCastException at run time if the
        // fetched operation is not a RenderPage.
        LoopOperationBase operation = Stepper.Fetch(sizes[0]);
        RenderPage patterns = (RenderPage)(object)operation;

        // number of bits needed to index every pattern
        int bitsPerValue = 0;
        // count doubles until it reaches the pattern count; with 5 patterns it goes 1, 2, 4, 8,
        // giving 3 bits. With one pattern no planes are decoded and every gray value stays 0.
        int count = 1;
        while (count < patterns.GetCount())
        {
            bitsPerValue++;
            count <<= 1;
        }

        // Only the first pattern's size is used, both for the skip test and for every grid cell.
        Block region = patterns.GetBlocks()[0];
        int patternWidth = region.GetWidth();
        int patternHeight = region.GetHeight();
        bool useMmr = flags.GetFlagValue("") != 0;
        int template = flags.GetFlagValue("");
        // Contexts are reset with the template and started only on the non-MMR path.
        if (!useMmr)
        {
            context.ResetContexts(template, null);
            context.Start();
        }

        int defaultPixel = flags.GetFlagValue("");
        // The output region uses the regionWidth and regionHeight fields, not the grid size, and
        // is filled with the default pixel before any pattern is combined into it.
        region = new Block(regionWidth, regionHeight, context, stream, state);
        region.Fill(defaultPixel);
        bool enableSkip = flags.GetFlagValue("") != 0;
        Block skip = null;
        // The skip mask marks grid cells whose pattern would fall wholly outside the region.
        // Positions are in 1/256 pixel units, hence the >> 8.
        if (enableSkip)
        {
            skip = new Block(gridWidth, gridHeight, context, stream, state);
            skip.Fill(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    // The step vector is rotated between rows and columns: x gains stepX per
                    // column and stepY per row, while y gains stepX per row and loses stepY per
                    // column.
                    int x = gridX + row * stepY + col * stepX;
                    int y = gridY + row * stepX - col * stepY;
                    // Example: x = -2560 with patternWidth 8 gives (-2552) >> 8 = -10, which is
                    // not above 0, so the cell is skipped.
                    if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= regionWidth
                        || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= regionHeight)
                    {
                        skip.SetPixel(row, col, 1);
                    }
                }
            }
        }

        // The checked multiplication throws OverflowException when the grid cell count does not
        // fit in an int.
        int[] grayValues = new int[checked(gridWidth * gridHeight)];
        // Four pixel offsets are passed to DecodeGeneric; only the first x offset depends on the
        // template (3 for templates 0 and 1, otherwise 2).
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

        // decode the gray-coded bit planes, most significant first
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            // Each decoded bit is XORed with the previous low bit while the value shifts left,
            // which turns gray code into binary. Example: planes 1 then 1 give 1, then (1 ^ 1)
            // appended, so the value is binary 10, which is 2.
            Block bitplane = new Block(gridWidth, gridHeight, context, stream, state);
            bitplane.DecodeGeneric(useMmr, template, false, enableSkip, skip, atX, atY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int bit = bitplane.GetPixel(col, row) ^ (grayValues[index] & 1);
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }

        // Cells are visited row-major in the same order used to fill grayValues, so patternIndex
        // stays aligned with each cell's value.
        int combinationOperator = flags.GetFlagValue("");
        int patternIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            // Each row starts at its own origin, and the column loop then applies the same rotated
            // step as the skip test.
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int col = 0; col < gridWidth; col++)
            {
                if (!enableSkip || skip.GetPixel(row, col) != 1)
                {
                    int grayValue = grayValues[patternIndex];
                    int patternCount = patterns.GetCount();
                    // Values past the last pattern are clamped; with 3 patterns and 2 bits, value
                    // 3 selects pattern 2.
                    if (grayValue >= patternCount)
                        grayValue = patternCount - 1;
                    Block pattern = patterns.GetBlocks()[grayValue];
                    // Placement uses whole pixels; the fractional 1/256 part of x and y is dropped
                    // by the shift.
                    region.Combine(pattern, x >> 8, y >> 8, combinationOperator);
                }
                x += stepX;
                y -= stepY;
                patternIndex++;
            }
        }

        // In stencil mode the region is combined into the current handle's page block at regionX
        // and regionY, using the operator from regionFlags.
        if (isDithered)
        {
            FontHandle handle = Stepper.Resolve(RuntimeHelper.GetCurrent());
            Block page = handle.GetBlock();
            int pageOperator = regionFlags.GetFlagValue("");
            page.Combine(region, regionX, regionY, pageOperator);
        }
        else
        {
            // Otherwise the region is tagged with the default source and pushed back to Stepper
            // for a later operation.
            region.Source = RuntimeHelper.GetDefault();
            Stepper.Load(region);
        }
    }
}
