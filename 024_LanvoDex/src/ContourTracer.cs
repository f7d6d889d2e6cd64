/*
 * Decodes a grid of pattern indices and stamps the matching patterns from a referenced pattern
 * collection into a region frame. Flag bits are read first, then the grid size, origin and step
 * vector, then one bitplane per index bit, Gray-decoded into per-cell indices. A mask can skip
 * cells whose pattern would lie outside the region. The immediate flag given to the constructor
 * decides the result: the frame is either combined straight into the page frame at pqo/pqp or
 * handed to Executor for later use.
 */
using LanvoDex.Actions;
using System;

internal class ContourTracer : ContextBase
{
    private FlagStore2 flags;
    private BitReader reader;
    /// <summary>
    /// True combines the result into the page at once; false stores it through Executor.
    /// </summary>
    private bool immediate;

    internal ContourTracer(Context context, bool immediate) : base(context)
    {
        this.flags = new FlagStore2();
        this.reader = new BitReader();
        this.immediate = immediate;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // ReadFlags must run before any GetFlagValue call, because every option below is read from
        // the stored flags.
        base.__n5feceb66ffc86f38d952786c();
        this.ReadFlags();
        short[] buffer = new short[4];
        Executor.aoap(buffer);
        // Width, height and origin are each read from four shorts via pqx; the step vector
        // components below come from two shorts via pqy.
        int gridWidth = this.reader.pqx(buffer);
        buffer = new short[4];
        Executor.aoap(buffer);
        int gridHeight = this.reader.pqx(buffer);
        buffer = new short[4];
        Executor.aoap(buffer);
        int gridX = this.reader.pqx(buffer);
        buffer = new short[4];
        Executor.aoap(buffer);
        int gridY = this.reader.pqx(buffer);
        buffer = new short[2];
        Executor.aoap(buffer);
        int vectorX = this.reader.pqy(buffer);
        buffer = new short[2];
        Executor.aoap(buffer);
        int vectorY = this.reader.pqy(buffer);
        // Rejects negative sizes and grids whose cell count would overflow int, because that count
        // sizes the indices array.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * (long)gridHeight > int.MaxValue)
        {
            throw new InvalidOperationException();
        }
        int[] references = Limits.mxe();
        DecoderBase decoder = Executor.aoat(references[0]);
        CellGrid patterns = (CellGrid)(object)decoder;
        // bitCount is the fewest bits able to index every pattern: with 5 patterns index goes 1,
        // 2, 4, 8 and bitCount ends at 3; a single pattern gives 0, so no planes are decoded and
        // every index stays 0.
        int bitCount = 0;
        int index = 1;
        while (index < patterns.adau())
        {
            bitCount++;
            index <<= 1;
        }
        // Pattern 0's size stands for every pattern in the skip test below.
        Frame target = patterns.adav()[0];
        int patternWidth = target.amld();
        int patternHeight = target.amle();
        bool mmr = this.flags.GetFlagValue(PdfNamedAction.b("", 10)) != 0;
        int template = this.flags.GetFlagValue(PdfNamedAction.b("", 10));
        // Only the non-MMR path prepares kkn with the template before decoding.
        if (!mmr)
        {
            this.kkn.aayd(template, (ContextTable)null);
            this.kkn.aaye();
        }
        int defaultPixel = this.flags.GetFlagValue(PdfNamedAction.b("", 10));
        // The output frame spans pqm by pqn and starts filled with the default pixel value.
        target = new Frame(this.pqm, this.pqn, this.kkn, this.kkm, this.kko);
        target.amle(defaultPixel);
        bool enableSkip = this.flags.GetFlagValue(PdfNamedAction.b("", 10)) != 0;
        Frame skip = null;
        if (enableSkip)
        {
            skip = new Frame(gridWidth, gridHeight, this.kkn, this.kkm, this.kko);
            skip.amle(0);
            for (int x = 0; x < gridHeight; x++)
            {
                for (int y = 0; y < gridWidth; y++)
                {
                    // Positions carry 8 fractional bits, hence the >> 8; each row steps by
                    // (vectorY, vectorX) and each column by (vectorX, -vectorY).
                    int sourceX = gridX + x * vectorY + y * vectorX;
                    int sourceY = gridY + x * vectorX - y * vectorY;
                    // A cell is marked 1 when its shifted extent ends at or before the left or top
                    // edge, or starts at or past the right or bottom edge.
                    if (((sourceX + patternWidth) >> 8) <= 0
                        || (sourceX >> 8) >= this.pqm
                        || ((sourceY + patternHeight) >> 8) <= 0
                        || (sourceY >> 8) >= this.pqn)
                    {
                        skip.amle(x, y, 1);
                    }
                }
            }
        }
        int[] indices = new int[gridWidth * gridHeight];
        short[] atX = new short[4];
        short[] atY = new short[4];
        // These offset pairs go to every plane decode; only the first x offset depends on the
        // template: 3 for templates 0 and 1, else 2.
        if (template <= 1)
        {
            atX[0] = 3;
        }
        else
        {
            atX[0] = 2;
        }
        atY[0] = -1;
        atX[1] = -3;
        atY[1] = -1;
        atX[2] = 2;
        atY[2] = -2;
        atX[3] = -2;
        atY[3] = -2;
        // Planes come most significant first, and each cell's index gains one bit per plane.
        for (int plane = bitCount - 1; plane >= 0; plane--)
        {
            Frame planeFrame = new Frame(gridWidth, gridHeight, this.kkn, this.kkm, this.kko);
            planeFrame.amle(mmr, template, false, enableSkip, skip, atX, atY, -1);
            index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // & binds tighter than ^, so the plane bit is XORed with the previous bit of
                    // this cell, which Gray-decodes the index.
                    int bit = planeFrame.amlf(column, row) ^ indices[index] & 1;
                    indices[index] = indices[index] << 1 | bit;
                    index++;
                }
            }
        }
        int combination = this.flags.GetFlagValue(PdfNamedAction.b("", 10));
        index = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int positionX = gridX + row * vectorY;
            int positionY = gridY + row * vectorX;
            for (int column = 0; column < gridWidth; column++)
            {
                int patternIndex = indices[index];
                // Masked cells and out-of-range indices draw nothing, but the position still
                // advances.
                if ((!enableSkip || skip.amlf(row, column) != 1)
                    && patternIndex >= 0 && patternIndex < patterns.adau())
                {
                    Frame pattern = patterns.adav()[patternIndex];
                    target.amle(pattern, positionX >> 8, positionY >> 8, (long)combination);
                }
                positionX += vectorX;
                positionY -= vectorY;
                index++;
                }
        }
        // Immediate mode combines into the page frame with the page's own combination flag;
        // otherwise the frame is tagged with Limits.mwz() and passed to Executor.aoap.
        if (this.immediate)
        {
            ArithmeticDecoder composer = Executor.aoao(Limits.mxf());
            Frame pageFrame = composer.suf();
            int operation = pqq.GetFlagValue(PdfNamedAction.b("", 10));
            pageFrame.amle(target, this.pqo, this.pqp, (long)operation);
        }
        else
        {
            target.amlc = Limits.mwz();
            Executor.aoap(target);
        }
    }

    private void ReadFlags()
    {
        short value = Executor.aoax();
        this.flags.setFlags(value);
    }
}
