internal partial class CodeMatrixEncoder : CodeEncoderBase
{
    /// <summary>
    /// Creates the flag register and bit-pattern reader that the decode routine uses, and records
    /// whether the result is composited onto the page holder instead of being stored.
    /// </summary>
    internal CodeMatrixEncoder(CodeOptions options, bool mirrored)
        : base(options)
    {
        flagRegister = new FlagRegister();
        bitPatternReader = new BitPatternReader();
        isMirrored = mirrored;
    }

    /// <summary>
    /// Reads a region header (flags, grid size and origin, step vector) and decodes a pattern index
    /// for every grid cell, one bit plane at a time. It then draws the indexed pattern cells into a
    /// new target cell, which is either composited onto the page or stored.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // Flags must be loaded before any GetFlagValue call below reads them.
        ReadFlags();
        short[] bits = new short[4];
        kcu.alcg(bits);
        // Each header value is read into its own new array; the four grid values take four entries
        // through pam, and the two step values take two entries through pan.
        int gridWidth = bitPatternReader.pam(bits);
        bits = new short[4];
        kcu.alcg(bits);
        int gridHeight = bitPatternReader.pam(bits);
        bits = new short[4];
        kcu.alcg(bits);
        int gridX = bitPatternReader.pam(bits);
        bits = new short[4];
        kcu.alcg(bits);
        int gridY = bitPatternReader.pam(bits);
        bits = new short[2];
        kcu.alcg(bits);
        int stepX = bitPatternReader.pan(bits);
        bits = new short[2];
        kcu.alcg(bits);
        int stepY = bitPatternReader.pan(bits);
        int[] counts = kcq.mmf();
        CodeMatrix matrix = (CodeMatrix)kcu.alck(counts[0]);

        // bitCount is the smallest n with 2^n >= pattern count. For 5 patterns, limit goes 1, 2,
        // 4, 8, giving 3 planes; with one pattern no planes are read and every index stays 0.
        int bitCount = 0;
        int limit = 1;
        while (limit < matrix.abiw())
        {
            bitCount++;
            limit <<= 1;
        }

        // Cell size comes from the first pattern, so the collection must hold at least one entry.
        MatrixCell target = matrix.abix()[0];
        int cellWidth = target.ajqe();
        int cellHeight = target.ajqf();
        bool hasTemplate = flagRegister.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) != 0;
        int template = flagRegister.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (!hasTemplate)
        {
            kcs.zhj(template, (BlendParams)null);
            kcs.zhk();
        }

        int defaultPixel = flagRegister.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        target = new MatrixCell(pab, pac, kcs, kcr, kct);
        target.ajqf(defaultPixel);
        bool hasSkip = flagRegister.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) != 0;
        MatrixCell skip = null;
        if (hasSkip)
        {
            skip = new MatrixCell(gridWidth, gridHeight, kcs, kcr, kct);
            skip.ajqf(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Positions are fixed-point with 8 fractional bits. A cell is marked skipped
                    // when its shifted extent lies wholly left of, right of, above or below the
                    // pab by pac target area.
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    if (x + cellWidth >> 8 <= 0 || x >> 8 >= pab || y + cellHeight >> 8 <= 0 || y >> 8 >= pac)
                    {
                        skip.ajqf(row, column, 1);
                    }
                }
            }
        }

        // checked makes an overflowing grid size throw instead of allocating a wrong-sized array.
        int[] indices = new int[checked(gridWidth * gridHeight)];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        // The first adaptive x offset is 3 for template 0 or 1 and 2 otherwise; the other three
        // offsets are fixed.
        adaptiveX[0] = (short)(template <= 1 ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;

        int index;
        // Planes arrive most significant first and are Gray-decoded: each read bit is XORed with
        // the low bit already accumulated (& binds tighter than ^). Reading 1 then 1 gives 1, then
        // 1^1=0 appended, so the index is 2.
        for (int plane = bitCount - 1; plane >= 0; plane--)
        {
            MatrixCell planeCell = new MatrixCell(gridWidth, gridHeight, kcs, kcr, kct);
            planeCell.ajqf(hasTemplate, template, false, hasSkip, skip, adaptiveX, adaptiveY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = planeCell.ajqg(column, row) ^ indices[index] & 1;
                    indices[index] = indices[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combinationOperator = flagRegister.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        index = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!hasSkip || skip.ajqg(row, column) != 1)
                {
                    int patternIndex = indices[index];
                    // Out-of-range indices are clamped into 0 through count-1 rather than
                    // rejected.
                    if (patternIndex < 0)
                    {
                        patternIndex = 0;
                    }
                    else if (patternIndex >= matrix.abiw())
                    {
                        patternIndex = matrix.abiw() - 1;
                    }
                    MatrixCell pattern = matrix.abix()[patternIndex];
                    target.ajqf(pattern, x >> 8, y >> 8, (long)combinationOperator);
                }
                // Stepping x by stepX and y by -stepY per column reproduces the same positions the
                // skip mask used.
                x += stepX;
                y -= stepY;
                index++;
            }
        }

        // When isMirrored is set, the target is combined onto the held page cell at pad, pae with
        // the operator read from paf, and is not stored.
        if (isMirrored)
        {
            MatrixHolder holder = kcu.alcf(kcq.mmg());
            MatrixCell pageCell = holder.saz();
            int pageOperator = paf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            pageCell.ajqf(target, pad, pae, (long)pageOperator);
            return;
        }

        // Otherwise the target is tagged with kcq.mma() and handed to kcu.
        target.ajqd = kcq.mma();
        kcu.alcg(target);
    }

    /// <summary>
    /// Reads one short of flags from kcu into flagRegister.
    /// </summary>
    private void ReadFlags()
    {
        short flags = kcu.alco();
        flagRegister.setFlags(flags);
    }
}
