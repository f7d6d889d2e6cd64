/*
 * Paints a grid of small patterns onto a new canvas. The code reads the grid size, origin and step
 * vectors, decodes one pattern index per cell from bit planes, and draws the indexed pattern at
 * each cell. The patterns come from the first referred segment. Flags loaded by anob into anny
 * steer decoding, so anob must run before any GetFlagValue call. The immediate flag from the
 * constructor chooses between combining the result into a page bitmap and storing it through ksw.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class PageRenderer : ProcessBase
{
    internal PageRenderer(DecodeContext context, bool immediate)
        : base(context)
    {
        anny = new FlagStore2();
        annz = new BitCodec();
        anoa = immediate;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // Every flag name below is looked up with this same key.
        int key = 18;

        base.__n5feceb66ffc86f38d952786c();
        anob();

        // Identical calls return different values, so this order decides which variable gets which
        // value: qcx turns four-element buffers into the size and origin, and qcy turns
        // two-element buffers into the step vectors.
        short[] buffer = new short[4];
        ksw.aphb(buffer);
        int gridWidth = annz.qcx(buffer);
        buffer = new short[4];
        ksw.aphb(buffer);
        int gridHeight = annz.qcx(buffer);
        // The product is checked before it becomes an array length; 70000 by 70000 exceeds
        // int.MaxValue and throws instead of overflowing.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
            throw new InvalidOperationException("Invalid halftone grid size.");

        buffer = new short[4];
        ksw.aphb(buffer);
        int gridX = annz.qcx(buffer);
        buffer = new short[4];
        ksw.aphb(buffer);
        int gridY = annz.qcx(buffer);

        buffer = new short[2];
        ksw.aphb(buffer);
        int vectorX = annz.qcy(buffer);
        buffer = new short[2];
        ksw.aphb(buffer);
        int vectorY = annz.qcy(buffer);

        int[] referredSegments = kss.nhn();
        ImageSection section = ksw.aphf(referredSegments[0]);
        ResourceSet patterns = section as ResourceSet;
        int bitsPerValue = 0;
        int index = 1;
        // bitsPerValue is the number of bits needed to index every pattern. Five patterns give 3;
        // a single pattern gives 0, so no plane is decoded and every cell uses pattern 0.
        while (index < patterns.adxu())
        {
            bitsPerValue++;
            index <<= 1;
        }

        // Pattern size comes from the first pattern only; region is then reused for the output
        // canvas.
        RenderCanvas region = patterns.adxv()[0];
        int patternWidth = region.annv();
        int patternHeight = region.annw();

        bool useMmr = (anny.GetFlagValue(PdfNamedAction.b("", key)) != 0) ? true : false;
        int template = anny.GetFlagValue(PdfNamedAction.b("", key));
        if (!useMmr)
        {
            ksu.abul(template, (Callback)null);
            ksu.abum();
        }

        int defaultPixel = anny.GetFlagValue(PdfNamedAction.b("", key));
        region = new RenderCanvas(qcm, qcn, ksu, kst, ksv);
        region.annw(defaultPixel);

        // When enabled, skip marks with 1 each cell whose pattern lies wholly outside the output
        // canvas; every plane decode receives it, and the placement loop ignores marked cells.
        bool enableSkip = (anny.GetFlagValue(PdfNamedAction.b("", key)) != 0) ? true : false;
        RenderCanvas skip = null;
        if (enableSkip)
        {
            skip = new RenderCanvas(gridWidth, gridHeight, ksu, kst, ksv);
            skip.annw(0);
            int row;
            for (row = 0; row < gridHeight; row++)
            {
                int column;
                for (column = 0; column < gridWidth; column++)
                {
                    int x = gridX + row * vectorY + column * vectorX;
                    int y = gridY + row * vectorX - column * vectorY;

                    // Addition binds tighter than shift, so this is (x + patternWidth) >> 8,
                    // compared with qcm and qcn, the dimensions the output canvas was built with.
                    if (x + patternWidth >> 8 <= 0 || x >> 8 >= qcm || y + patternHeight >> 8 <= 0 || y >> 8 >= qcn)
                        skip.annw(row, column, 1);
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];

        // Offset pairs for every plane decode; only the first x varies, being 3 when template is 1
        // or less and 2 otherwise.
        int firstAtX = (template <= 1) ? 3 : 2;
        atX[0] = (short)firstAtX;
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;

        RenderCanvas bitplane;
        int plane;
        for (plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            bitplane = new RenderCanvas(gridWidth, gridHeight, ksu, kst, ksv);
            bitplane.annw(useMmr, template, false, enableSkip, skip, atX, atY, -1);

            index = 0;
            int row;
            for (row = 0; row < gridHeight; row++)
            {
                int column = 0;
                while (column < gridWidth)
                {
                    // & binds tighter than ^, so each new bit is XORed with the low bit already
                    // held, reading the planes as Gray code. Bits 1 then 1 give 1, then 1 ^ 1 = 0,
                    // so the value is binary 10, which is 2.
                    int bit = bitplane.annx(column, row) ^ grayValues[index] & 1;
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                    column++;
                }
            }
        }

        int combinationOperator = anny.GetFlagValue(PdfNamedAction.b("", key));
        index = 0;
        int gridRow = 0;
        while (gridRow < gridHeight)
        {
            // Matches the skip test: a row starts at gridX + row * vectorY and gridY + row *
            // vectorX, and each column adds vectorX to x and subtracts vectorY from y.
            int patternX = gridX + gridRow * vectorY;
            int patternY = gridY + gridRow * vectorX;
            int gridColumn = 0;
            while (gridColumn < gridWidth)
            {
                if (!enableSkip || skip.annx(gridRow, gridColumn) != 1)
                {
                    int grayValue = grayValues[index];
                    // With 5 patterns and 3 bits, values 5 to 7 can arise and are rejected here.
                    if (grayValue < 0 || grayValue >= patterns.adxu())
                        throw new InvalidOperationException("Invalid halftone pattern index.");
                    RenderCanvas pattern = patterns.adxv()[grayValue];
                    region.annw(pattern, patternX >> 8, patternY >> 8, combinationOperator);
                }
                patternX += vectorX;
                patternY -= vectorY;
                index++;
                gridColumn++;
            }
            gridRow++;
        }

        // Immediate mode combines the region into the page bitmap at qco, qcp, using an operator
        // read from qcq; otherwise the region is tagged with kss.nhi() and handed to ksw.
        if (anoa)
        {
            ResourceContext pageInfo = ksw.apha(kss.nho());
            RenderCanvas pageBitmap = pageInfo.thv();

            int pageOperator = qcq.GetFlagValue(PdfNamedAction.b("", key));
            pageBitmap.annw(region, qco, qcp, pageOperator);
        }
        else
        {
            region.annu = kss.nhi();
            ksw.aphb(region);
        }
    }

    /// <summary>
    /// Loads the flag word that every later GetFlagValue call in this class reads.
    /// </summary>
    private void anob()
    {
        short flags = ksw.aphj();
        anny.setFlags(flags);
    }
}
