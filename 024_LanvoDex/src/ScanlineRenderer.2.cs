internal partial class ScanlineRenderer : PageWriterBase
{
    /// <summary>
    /// preserve decides whether the decoded region is drawn straight onto the page bitmap or passed
    /// on as a separate result.
    /// </summary>
    internal ScanlineRenderer(DocumentContext context, bool preserve)
        : base(context)
    {
        flags = new FlagStore2();
        bitReader = new BitReader();
        preserveEdges = preserve;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // The flag word must be loaded before any GetFlagValue call below.
        ReadFlags();

        // Six header values follow: four read through pyl from four shorts each, then two through
        // pym from two shorts each.
        short[] bytes = new short[4];
        kol.apaj(bytes);
        int gridWidth = bitReader.pyl(bytes);

        bytes = new short[4];
        kol.apaj(bytes);
        int gridHeight = bitReader.pyl(bytes);

        bytes = new short[4];
        kol.apaj(bytes);
        int gridX = bitReader.pyl(bytes);

        bytes = new short[4];
        kol.apaj(bytes);
        int gridY = bitReader.pyl(bytes);

        bytes = new short[2];
        kol.apaj(bytes);
        int stepX = bitReader.pym(bytes);

        bytes = new short[2];
        kol.apaj(bytes);
        int stepY = bitReader.pym(bytes);

        // Negative sizes are rejected, and the product is checked as a long so that the grayValues
        // allocation cannot overflow.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new System.IO.InvalidDataException();
        }

        int[] referredSegments = koh.ncz();
        ImageHandle seg = kol.apan(referredSegments[0]);
        BlockGroup patterns = (BlockGroup)seg;

        // bitsPerValue becomes the smallest n with 2^n at least the pattern count: 5 patterns give
        // 3. A single pattern gives 0, so no planes are decoded and every value stays 0.
        int bitsPerValue = 0;
        int patternCount = 1;
        while (patternCount < patterns.adrb())
        {
            bitsPerValue++;
            patternCount <<= 1;
        }

        // The size of the first pattern is used for the whole skip test, so all patterns are taken
        // to share it.
        BitPlane firstPattern = patterns.adrc()[0];
        int patternWidth = firstPattern.GetWidth();
        int patternHeight = firstPattern.GetHeight();
        bool useMmr = !(flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) == 0);
        int templateId = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));

        // Only the non-MMR path primes koj with the template before the planes are decoded.
        if (!useMmr)
        {
            koj.abnt(templateId, (ByteSink)null);
            koj.abnu();
        }

        int defaultPixel = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        BitPlane region = new BitPlane(pya, pyb, koj, koi, kok);
        region.SetFlag(defaultPixel);
        bool enableSkip = !(flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) == 0);
        BitPlane skip = null;

        if (enableSkip)
        {
            skip = new BitPlane(gridWidth, gridHeight, koj, koi, kok);
            skip.SetFlag(0);

            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Grid coordinates carry 8 fractional bits, so >> 8 gives pixels. A cell is
                    // marked skipped when its pattern would lie entirely left of or above the
                    // region, or start at or beyond pya or pyb.
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;

                    if (((x + patternWidth) >> 8) <= 0 ||
                        (x >> 8) >= pya ||
                        ((y + patternHeight) >> 8) <= 0 ||
                        (y >> 8) >= pyb)
                    {
                        skip.WriteBit(row, column, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];

        // The first adaptive X offset depends on the template; the other three positions are
        // fixed.
        if (templateId <= 1)
        {
            adaptiveX[0] = 3;
        }
        else
        {
            adaptiveX[0] = 2;
        }
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;

        // Planes are decoded from most significant to least. Each bit is XORed with the low bit
        // built so far, which turns Gray-coded planes into binary: bits 1 then 1 give 1, then
        // 1^1=0, so the value is 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            BitPlane planeBits = new BitPlane(gridWidth, gridHeight, koj, koi, kok);
            planeBits.DecodeBlock(useMmr, templateId, false, enableSkip, skip, adaptiveX, adaptiveY, -1);

            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = planeBits.GetPixel(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }

        int combination = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int valueIndex = 0;

        for (int row = 0; row < gridHeight; row++)
        {
            // Each row starts at the grid origin plus stepY in x and stepX in y; each column adds
            // stepX to x and subtracts stepY from y, the same mapping as the skip test.
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;

            for (int column = 0; column < gridWidth; column++)
            {
                if (!(enableSkip && skip.GetPixel(row, column) == 1))
                {
                    int grayValue = grayValues[valueIndex];
                    // Values past the last pattern are clamped, so with 5 patterns a value of 7
                    // uses pattern 4.
                    if (grayValue >= patterns.adrb())
                    {
                        grayValue = (int)(patterns.adrb() - 1);
                    }
                    BitPlane pattern = patterns.adrc()[grayValue];
                    region.CopyPixels(pattern, x >> 8, y >> 8, combination);
                }

                x += stepX;
                y -= stepY;
                valueIndex++;
            }
        }

        if (preserveEdges)
        {
            // The region is drawn onto the page bitmap at pyc, pyd with the page's own combination
            // operator.
            BlockDecoder outStream = kol.apai(koh.nda());
            BitPlane page = outStream.tdi();
            int pageCombination = pye.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
            page.CopyPixels(region, pyc, pyd, pageCombination);
        }
        else
        {
            // Otherwise the region gets its counter and is handed to kol.apaj instead of being
            // drawn.
            region.Counter = koh.ncu();
            kol.apaj(region);
        }
    }

    private void ReadFlags()
    {
        // Reads one short of flag bits from kol and stores it in flags, where the later
        // GetFlagValue calls read it.
        short flagBits = this.kol.apar();
        this.flags.setFlags(flagBits);
    }
}
