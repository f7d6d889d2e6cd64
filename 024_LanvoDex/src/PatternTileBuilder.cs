/*
 * Builds a bitmap region from a grid of pattern bitmaps. After the base step and ReadFlags, it
 * reads grid width, height, origin and step vector by filling short buffers through kkq.aniu and
 * packing them with altm. The patterns come from the first referenced item, cast to CellGrid. Each
 * cell's pattern index is decoded as Gray-coded bit planes, most significant first, and the chosen
 * pattern is combined into the region at a position that advances by the vector. Positions carry 8
 * fractional bits, removed by shifting right by 8. The finished region is either passed back
 * through kkq.aniu or combined onto a page bitmap, depending on directOutput.
 */
using LanvoDex.Actions;

internal partial class PatternTileBuilder : GlyphTableBase
{
    /// <summary>
    /// directOutput is kept in altn and decides at the end whether the region is combined onto the
    /// page bitmap or handed to kkq.aniu.
    /// </summary>
    internal PatternTileBuilder(DecodeContext context, bool directOutput) : base(context)
    {
        altl = new FlagStore();
        altm = new RecordPacker();
        altn = directOutput;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int keyIndex = 11;

        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();

        short[] buffer = new short[4];
        kkq.aniu(buffer);
        int gridWidth = altm.plx(buffer);
        buffer = new short[4];
        kkq.aniu(buffer);
        int gridHeight = altm.plx(buffer);
        buffer = new short[4];
        kkq.aniu(buffer);
        int gridX = altm.plx(buffer);
        buffer = new short[4];
        kkq.aniu(buffer);
        int gridY = altm.plx(buffer);
        buffer = new short[2];
        kkq.aniu(buffer);
        int vectorX = altm.ply(buffer);
        buffer = new short[2];
        kkq.aniu(buffer);
        int vectorY = altm.ply(buffer);

        int[] references = kkm.muu();
        GlyphItem item = kkq.aniy(references[0]);
        CellGrid grid = (CellGrid)(object)item;

        // Computes the bit count needed to index every pattern, rounding log2 up. Example: 5
        // patterns give 3 bits. A single pattern gives 0 bits, so no planes are read and every
        // index stays 0.
        int bitsPerValue = 0;
        int index = 1;
        while (index < grid.acqp())
        {
            bitsPerValue++;
            index <<= 1;
        }

        BitmapCell firstPattern = grid.acqq()[0];
        int patternWidth = firstPattern.alti();
        int patternHeight = firstPattern.altj();
        bool useMmr = altl.GetFlagValue(PdfNamedAction.b("", keyIndex)) != 0;
        int template = altl.GetFlagValue(PdfNamedAction.b("", keyIndex));
        if (!useMmr)
        {
            kko.aaob(template, (ContentSink)null);
            kko.aaoc();
        }

        int defaultPixel = altl.GetFlagValue(PdfNamedAction.b("", keyIndex));
        BitmapCell region = new BitmapCell(plm, pln, kko, kkn, kkp);
        region.altj(defaultPixel);
        bool skipEnabled = altl.GetFlagValue(PdfNamedAction.b("", keyIndex)) != 0;
        BitmapCell skipMap = null;

        if (skipEnabled)
        {
            // Marks a cell with 1 when its shifted position lies at or past an edge of the plm by
            // pln region, so the cell is never drawn.
            skipMap = new BitmapCell(gridWidth, gridHeight, kko, kkn, kkp);
            skipMap.altj(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // The row steps along (vectorY, vectorX) and the column along (vectorX,
                    // -vectorY). Example: gridX 0, vectorX 256 and vectorY 0 put column 2 at 512,
                    // which is pixel 2.
                    int positionX = gridX + row * vectorY + column * vectorX;
                    int positionY = gridY + row * vectorX - column * vectorY;
                    if (positionX + patternWidth >> 8 <= 0
                        || positionX >> 8 >= plm
                        || positionY + patternHeight >> 8 <= 0
                        || positionY >> 8 >= pln)
                    {
                        skipMap.altj(row, column, 1);
                    }
                }
            }
        }

        // checked makes an oversized grid throw OverflowException instead of wrapping.
        int[] values = new int[checked(gridWidth * gridHeight)];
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

        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            BitmapCell bitPlane = new BitmapCell(gridWidth, gridHeight, kko, kkn, kkp);
            bitPlane.altj(useMmr, template, false, skipEnabled, skipMap, adaptiveX, adaptiveY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Gray decoding: each new bit is the plane bit XOR the previous low bit.
                    // Example: plane bits 1 then 1 give 1, then 0, so the value is 2.
                    int bit = bitPlane.altk(column, row) ^ values[index] & 1;
                    values[index] = values[index] << 1 | bit;
                    index++;
                }
            }
        }

        int combinationOperator = altl.GetFlagValue(PdfNamedAction.b("", keyIndex));
        index = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int positionX = gridX + row * vectorY;
            int positionY = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++)
            {
                // Skipped cells still advance the position and the value index.
                if (!skipEnabled || skipMap.altk(row, column) != 1)
                {
                    int patternCount = grid.acqp();
                    // Indexes past the pattern count are clamped to the last pattern. Example: 4
                    // patterns and a value of 6 select index 3.
                    int patternIndex = values[index] < patternCount ? values[index] : patternCount - 1;
                    BitmapCell pattern = grid.acqq()[patternIndex];
                    region.altj(pattern, positionX >> 8, positionY >> 8, combinationOperator);
                }
                positionX += vectorX;
                positionY -= vectorY;
                index++;
                }
        }

        if (!altn)
        {
            region.alth = kkm.mup();
            kkq.aniu(region);
            return;
        }

        // In direct mode the region is combined onto the display's page bitmap at plo, plp, using
        // an operator read from plq.
        DisplayContext display = kkq.anit(kkm.muv());
        BitmapCell pageBitmap = display.soc();
        int pageOperator = plq.GetFlagValue(PdfNamedAction.b("", keyIndex));
        pageBitmap.altj(region, plo, plp, pageOperator);
    }

    /// <summary>
    /// Loads the header short into altl; every later GetFlagValue call reads from it.
    /// </summary>
    private void ReadFlags()
    {
        short flags = kkq.anjc();
        altl.setFlags(flags);
    }
}
