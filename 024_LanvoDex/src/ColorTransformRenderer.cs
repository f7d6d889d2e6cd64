/*
 * Decodes a grid of index values bit plane by bit plane, then stamps the indexed pattern bitmaps
 * from a referenced PixelSet onto a new RasterBuffer at fixed-point grid positions. Flags are read
 * first, then six grid parameters from fym in a fixed order. The finished buffer is either handed
 * back through fym or combined into the current page's buffer, as chosen by the constructor's
 * flag.
 */
using LanvoDex.ColorSpace;
using System;

internal partial class ColorTransformRenderer : ColorRenderBase
{
    internal ColorTransformRenderer(ColorSpaceInfo A_0, bool A_1) : base(A_0)
    {
        sfv = new FlagStore();
        sfw = new PointMapper();
        sfx = A_1;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int key = 4;
        base.__n5feceb66ffc86f38d952786c();
        // Flags must be loaded here, before any GetFlagValue call below reads them.
        ReadFlags();
        // Width, height and origin X and Y come from four-element reads through wty; the two steps
        // come from two-element reads through wtz.
        short[] buffer = new short[4];
        fym.fxa(buffer);
        int gridWidth = sfw.wty(buffer);
        buffer = new short[4];
        fym.fxa(buffer);
        int gridHeight = sfw.wty(buffer);
        buffer = new short[4];
        fym.fxa(buffer);
        int gridX = sfw.wty(buffer);
        buffer = new short[4];
        fym.fxa(buffer);
        int gridY = sfw.wty(buffer);
        buffer = new short[2];
        fym.fxa(buffer);
        int stepX = sfw.wtz(buffer);
        buffer = new short[2];
        fym.fxa(buffer);
        int stepY = sfw.wtz(buffer);
        int[] references = fyi.hpd();
        ColorLookup lookup = fym.fxe(references[0]);
        PixelSet patterns = (PixelSet)(object)lookup;

        // Finds the smallest n with 2^n >= pattern count. For 5 patterns, limit goes 1, 2, 4, 8
        // and n ends at 3; one pattern gives 0 planes, leaving every value 0.
        int bitsPerValue = 0;
        int limit = 1;
        while (limit < patterns.rbj())
        {
            bitsPerValue++;
            limit <<= 1;
        }

        RasterBuffer firstPattern = patterns.rbk()[0];
        int patternWidth = firstPattern.ecp();
        int patternHeight = firstPattern.ecq();
        bool useMmr = sfv.GetFlagValue(PdfICCColor.b("", key)) != 0;
        int template = sfv.GetFlagValue(PdfICCColor.b("", key));
        if (!useMmr)
        {
            fyk.pqf(template, (ColorProfile2)null);
            fyk.pqg();
        }

        int defaultPixel = sfv.GetFlagValue(PdfICCColor.b("", key));
        RasterBuffer target = new RasterBuffer(kpy, kpz, fyk, fyj, fyl);
        target.ecq(defaultPixel);
        bool enableSkip = sfv.GetFlagValue(PdfICCColor.b("", key)) != 0;
        RasterBuffer skip = null;
        if (enableSkip)
        {
            skip = new RasterBuffer(gridWidth, gridHeight, fyk, fyj, fyl);
            skip.ecq(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Positions are fixed point with 8 fractional bits: gridX 512 and stepX 256
                    // put column 0 at pixel 2 and column 1 at pixel 3. Cells whose pattern lies
                    // wholly outside the target are marked 1, so they are skipped.
                    int x = gridX + row * stepY + column * stepX;
                    int y = gridY + row * stepX - column * stepY;
                    if (((x + patternWidth) >> 8) <= 0 || (x >> 8) >= kpy
                        || ((y + patternHeight) >> 8) <= 0 || (y >> 8) >= kpz)
                    {
                        skip.ecq(row, column, 1);
                    }
                }
            }
        }

        // Checked before allocating the value array, so a negative or overflowing cell count
        // throws instead of wrapping.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new ArgumentException(PdfICCColor.b("", key));
        }
        int[] values = new int[gridWidth * gridHeight];
        short[] templateX = new short[4];
        short[] templateY = new short[4];
        // Offsets of the template pixels used by each bit-plane decode; only the first X offset
        // depends on the template.
        templateX[0] = (short)(template <= 1 ? 3 : 2);
        templateY[0] = -1;
        templateX[1] = -3;
        templateY[1] = -1;
        templateX[2] = 2;
        templateY[2] = -2;
        templateX[3] = -2;
        templateY[3] = -2;
        int index;
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            RasterBuffer bitPlane = new RasterBuffer(gridWidth, gridHeight, fyk, fyj, fyl);
            bitPlane.ecq(useMmr, template, false, enableSkip, skip, templateX, templateY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // & binds tighter than ^, so the raw bit is XORed with the previous plane's
                    // bit, which undoes a Gray code: raw 1 after previous 1 gives 0.
                    int bit = bitPlane.ecr(column, row) ^ values[index] & 1;
                    values[index] = values[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combination = sfv.GetFlagValue(PdfICCColor.b("", key));
        index = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            // A row starts at the origin plus row*stepY in X and row*stepX in Y, and each column
            // adds stepX to X and subtracts stepY from Y, matching the skip test.
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int column = 0; column < gridWidth; column++)
            {
                if (!enableSkip || skip.ecr(row, column) != 1)
                {
                    int patternIndex = values[index];
                    if (patternIndex < 0 || patternIndex >= patterns.rbj() || patternIndex >= patterns.rbk().Length)
                    {
                        throw new ArgumentException(PdfICCColor.b("", key));
                    }
                    RasterBuffer pattern = patterns.rbk()[patternIndex];
                    target.ecq(pattern, x >> 8, y >> 8, (long)combination);
                }
                x += stepX;
                y -= stepY;
                index++;
            }
        }

        // When sfx is false, eco is set from fyi.hoy() and the target goes to fym; otherwise it is
        // combined into the page buffer at kqa, kqb with an operation read from kqc.
        if (!sfx)
        {
            target.eco = fyi.hoy();
            fym.fxa(target);
            return;
        }
        PageInfo page = fym.fwz(fyi.hpe());
        RasterBuffer pageBuffer = page.obo();
        int operation = kqc.GetFlagValue(PdfICCColor.b("", key));
        pageBuffer.ecq(target, kqa, kqb, (long)operation);
    }

    private void ReadFlags()
    {
        short a = fym.fxi();
        sfv.setFlags(a);
    }
}
