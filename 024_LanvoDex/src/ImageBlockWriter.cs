/// <summary>
/// Decodes a halftone region: reads the grid, decodes the gray-coded
/// pattern indices and places the patterns on the region bitmap.
/// </summary>
internal partial class ImageBlockWriter : ImageWriterBase
{
    #region Constructors
    /// <summary>
    /// akno decides at the end of decoding whether the region is composed onto a bitmap from
    /// laq.alzn or handed to laq.alzm.
    /// </summary>
    internal ImageBlockWriter(DecodeContext origStream, bool k)
        : base(origStream)
    {
        aknm = new FlagStore();
        aknn = new ValueReader();
        akno = k;
    }
    #endregion

    #region Read
    /// <summary>
    /// readTags must run before any flag is read from aknm; the six grid values are then read in
    /// fixed order, each into a fresh array: four 4-element ones through pyv, then two 2-element
    /// ones through pyw.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        readTags();
        short[] testimony = new short[4];
        laq.alzm(testimony);
        int gridWidth = aknn.pyv(testimony);
        testimony = new short[4];
        laq.alzm(testimony);
        int gridHeight = aknn.pyv(testimony);
        testimony = new short[4];
        laq.alzm(testimony);
        int gridX = aknn.pyv(testimony);
        testimony = new short[4];
        laq.alzm(testimony);
        int gridY = aknn.pyv(testimony);
        testimony = new short[2];
        laq.alzm(testimony);
        int stepX = aknn.pyw(testimony);
        testimony = new short[2];
        laq.alzm(testimony);
        int stepY = aknn.pyw(testimony);
        int[] referred = lam.nki();
        DecoderBase decoder = laq.alzp(referred[0]);
        // The first referred segment must be a pattern list, or the cast throws.
        ImageObjectList patterns = (ImageObjectList)decoder;

        // Checked before grayValues allocates width times height cells: 65536 by 65536 gives 2^32,
        // above int.MaxValue, and is rejected.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new System.InvalidOperationException("Invalid halftone grid size.");
        }

        // Bits per value is the smallest n with 2^n not below the pattern count: for 5 patterns
        // count goes 1, 2, 4, 8, giving 3; one pattern gives 0 planes.
        int bitsPerValue = 0;
        long count = 1;
        while (count < patterns.acgt())
        {
            bitsPerValue++;
            count <<= 1;
        }

        // Only the first pattern's size is used, for the skip test.
        DecodeBlock firstPattern = patterns.acgu()[0];
        int patternWidth = firstPattern.aknj();
        int patternHeight = firstPattern.aknk();
        bool useMmr = !(aknm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) == 0);
        int template = aknm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        // With MMR off, lao is prepared with the template before any bit plane is decoded.
        if (!useMmr)
        {
            lao.aaex(template, (ActionTarget2)null);
            lao.aafj();
        }

        int defaultPixel = aknm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        DecodeBlock region = new DecodeBlock(pyk, pyl, lao, lan, lap);
        region.aknk(defaultPixel);
        // Cells whose pattern lies wholly outside the pyk by pyl region are marked 1 and passed
        // over; positions carry 8 fractional bits. Example: x of -2560 with pattern width 8 gives
        // -2552 >> 8 = -10, so the cell is skipped.
        bool enableSkip = !(aknm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) == 0);
        DecodeBlock skipBitmap = null;
        if (enableSkip)
        {
            skipBitmap = new DecodeBlock(gridWidth, gridHeight, lao, lan, lap);
            skipBitmap.aknk(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Origin plus row times (stepY, stepX) plus column times (stepX, -stepY), the
                    // same walk the placement loop makes.
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= pyk
                        || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= pyl)
                    {
                        skipBitmap.aknk(row, column, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // Only the first x offset depends on template: 3 when it is at most 1, otherwise 2.
        atX[0] = (short)(template <= 1 ? 3 : 2);
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        // Planes go from most to least significant; XOR with the low bit already accumulated turns
        // Gray-coded planes into binary. Example: raw bits 1 then 1 give 1, then 1 XOR 1 = 0
        // appended, so value 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            DecodeBlock bitPlane = new DecodeBlock(gridWidth, gridHeight, lao, lan, lap);
            bitPlane.aknk(useMmr, template, false, enableSkip, skipBitmap, atX, atY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    int bit = bitPlane.aknj(column, row) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }

        int combinationOperator = aknm.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int cell = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skipBitmap.aknj(row, column) != 1)
                {
                    int patternIndex = grayValues[cell];
                    // Out-of-range indices are clamped: with 5 patterns a value of 7 uses pattern
                    // 4.
                    if (patternIndex >= patterns.acgt())
                    {
                        patternIndex = patterns.acgt() - 1;
                    }
                    DecodeBlock pattern = patterns.acgu()[patternIndex];
                    // Shifting by 8 drops the fractional bits to give pixel coordinates.
                    region.aknk(pattern, x >> 8, y >> 8, (long)combinationOperator);
                }
                x += stepX;
                y -= stepY;
                cell++;
            }
        }

        // Composes the region at pym, pyn with the operator from pyo and returns without handing
        // it to laq.alzm.
        if (akno)
        {
            FontHandle handle = laq.alzn(lam.nkg());
            DecodeBlock target = handle.szi();
            int operatorValue = pyo.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            target.aknk(region, pym, pyn, (long)operatorValue);
            return;
        }
        region.akni = lam.nka();
        laq.alzm(region);
    }

    /// <summary>
    /// Loads one short from laq into aknm; every later GetFlagValue reads from it.
    /// </summary>
    private void readTags()
    {
        short tag = laq.alzu();
        aknm.setFlags(tag);
    }
    #endregion
}
