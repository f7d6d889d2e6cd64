internal partial class BlockRenderer : ParserBase
{
    /// <summary>
    /// The flag register and the number decoder are created here, so they exist before the decode
    /// method first uses them; use_filters decides at the end whether the result is composited onto
    /// a page or stored.
    /// </summary>
    internal BlockRenderer(ExecutionContext context, bool use_filters) : base(context)
    {
        ajob = new FlagRegister();
        ajoc = new HuffmanBuilder();
        ajod = use_filters;
    }

    /// <summary>
    /// The steps run in a fixed order: base header, flags, six grid numbers, skip mask, gray-coded
    /// bitplanes, then placing the patterns.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        short[] data;
        int gridWidth, gridHeight, gridX, gridY, vectorX, vectorY;
        int bitsPerValue, index;

        base.__n5feceb66ffc86f38d952786c();
        // The flags must be set on ajob before any GetFlagValue call below, or those calls would
        // read the old state.
        processAndSetDecodingFlags();

        // Each number is decoded into a new array in stream order: four shorts for each of width,
        // height, X and Y through pcn, and two shorts for each vector component through pco.
        data = new short[4];
        CipherUtil.akzw(data);
        gridWidth = ajoc.pcn(data);

        data = new short[4];
        CipherUtil.akzw(data);
        gridHeight = ajoc.pcn(data);

        data = new short[4];
        CipherUtil.akzw(data);
        gridX = ajoc.pcn(data);

        data = new short[4];
        CipherUtil.akzw(data);
        gridY = ajoc.pcn(data);

        data = new short[2];
        CipherUtil.akzw(data);
        vectorX = ajoc.pco(data);

        data = new short[2];
        CipherUtil.akzw(data);
        vectorY = ajoc.pco(data);

        // Negative sizes are rejected, and so is any grid whose cell count overflows int, because
        // grayValues below is sized width times height.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
            throw new System.FormatException();

        int[] blockIds = ConfigSource.mof();
        BlockGrid patterns = (BlockGrid)CipherUtil.alaa(blockIds[0]);

        // The loop yields the fewest bits that can index every pattern. For 5 patterns, index
        // takes the values 1, 2 and 4 before reaching 8, so bitsPerValue is 3. For 0 or 1 patterns
        // it is 0, no planes are decoded and every gray value stays 0.
        bitsPerValue = 0;
        for (index = 1; index < patterns.abfk(); index <<= 1)
            bitsPerValue++;

        // Only the first pattern's size is used, in the skip test for every cell.
        PixelBlock region = patterns.abfl()[0];
        int patternWidth = region.ajny();
        int patternHeight = region.ajnz();
        bool mmr = ajob.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11)) != 0;
        int template = ajob.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        // kes.zdz and kes.zea run only when the mmr flag is zero.
        if (!mmr)
        {
            kes.zdz(template, (Marker3)null);
            kes.zea();
        }

        int defaultPixel = ajob.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        region = new PixelBlock(pcc, pcd, kes, ker, ket);
        region.ajnz(defaultPixel);
        bool enableSkip = ajob.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11)) != 0;
        PixelBlock skipMask = null;

        // A cell is marked 1 in the skip mask when its pattern would lie wholly outside the
        // region, so its bit is skipped while decoding.
        if (enableSkip)
        {
            skipMask = new PixelBlock(gridWidth, gridHeight, kes, ker, ket);
            skipMask.ajnz(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    // Cell positions use eight fractional bits, so a shift right by 8 gives whole
                    // pixels. For example, cellX 1280 is pixel 5.
                    int cellX = gridX + row * vectorY + col * vectorX;
                    int cellY = gridY + row * vectorX - col * vectorY;
                    if ((cellX + patternWidth >> 8) <= 0 || (cellX >> 8) >= pcc
                        || (cellY + patternHeight >> 8) <= 0 || (cellY >> 8) >= pcd)
                    {
                        skipMask.ajnz(row, col, 1);
                    }
                }
            }
        }

        // There is one accumulator per cell, in row-major order, and each bitplane appends one bit
        // to it.
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // Four offset pairs are passed to the plane decoder. Only the first X offset depends on
        // the template: it is 3 for template 0 or 1 and 2 otherwise.
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;

        // Planes are decoded from the most significant bit down.
        for (int bitPlane = bitsPerValue - 1; bitPlane >= 0; bitPlane--)
        {
            PixelBlock plane = new PixelBlock(gridWidth, gridHeight, kes, ker, ket);
            plane.ajnz(mmr, template, false, enableSkip, skipMask, atX, atY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    // XOR with the previous bit turns Gray code into binary. Plane bits 1 then 1
                    // give 1, and then 1^1=0, so the value is binary 10, which is 2.
                    int bit = plane.ajoa(col, row) ^ (grayValues[index] & 1);
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combinationOperator = ajob.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        index = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            // The row start uses the same formula as the skip test. Each column then adds vectorX
            // to X and subtracts vectorY from Y, which matches the col terms there.
            int cellX = gridX + row * vectorY;
            int cellY = gridY + row * vectorX;
            for (int col = 0; col < gridWidth; col++)
            {
                if (!enableSkip || skipMask.ajoa(row, col) != 1)
                {
                    int grayValue = grayValues[index];
                    // Values past the last pattern are clamped to it. With 5 patterns, a 3-bit
                    // value of 7 selects pattern 4.
                    if (grayValue >= patterns.abfk())
                        grayValue = patterns.abfk() - 1;
                    PixelBlock pattern = patterns.abfl()[grayValue];
                    region.ajnz(pattern, cellX >> 8, cellY >> 8, (long)combinationOperator);
                }
                cellX += vectorX;
                cellY -= vectorY;
                index++;
            }
        }

        // When filters are used, the region is combined onto the painter's page at pce,pcf with
        // the page operator, and nothing is stored.
        if (ajod)
        {
            Painter painter = CipherUtil.akzv(ConfigSource.mog());
            PixelBlock page = painter.ryk();
            int pageOperator = pcg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
            page.ajnz(region, pce, pcf, (long)pageOperator);
            return;
        }

        region.ajnx = ConfigSource.moa();
        CipherUtil.akzw(region);
    }

    /// <summary>
    /// Reads a short through CipherUtil.alae and loads it into the flag register.
    /// </summary>
    private void processAndSetDecodingFlags()
    {
        short flags = CipherUtil.alae();
        ajob.setFlags(flags);
    }
}
