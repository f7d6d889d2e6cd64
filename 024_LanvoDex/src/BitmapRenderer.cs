/*
 * Decodes a pattern-based region: it reads grid size, origin and step vector, takes pattern
 * bitmaps from the dictionary of the first referred segment, builds one gray value per grid cell
 * from decoded bit planes, and stamps the chosen pattern at each cell. Grid positions carry eight
 * fractional bits, which are dropped by >> 8 when they are used as pixel coordinates. The finished
 * region is either composed into the page bitmap or passed to lgz.apuc.
 */
using System.IO;
using LanvoDex.Actions;

internal partial class BitmapRenderer : ContextNode
{
    internal BitmapRenderer(DecodeContext context, bool forceOutline) : base(context)
    {
        flagStore = new FlagStore();
        metrics = new FlagPacker();
        this.forceOutline = forceOutline;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int keyIndex = 3;

        base.__n5feceb66ffc86f38d952786c();
        // Every later GetFlagValue call reads from flagStore, so the flags must be loaded here
        // before any of them.
        ReadFlags();

        // Each grid field is read into a fresh short buffer. Four shorts are combined by qrk for
        // width, height and origin, and two shorts are combined by qrl for each step-vector
        // component.
        short[] buffer = new short[4];
        lgz.apuc(buffer);
        int gridWidth = metrics.qrk(buffer);
        buffer = new short[4];
        lgz.apuc(buffer);
        int gridHeight = metrics.qrk(buffer);
        buffer = new short[4];
        lgz.apuc(buffer);
        int gridX = metrics.qrk(buffer);
        buffer = new short[4];
        lgz.apuc(buffer);
        int gridY = metrics.qrk(buffer);
        buffer = new short[2];
        lgz.apuc(buffer);
        int vectorX = metrics.qrl(buffer);
        buffer = new short[2];
        lgz.apuc(buffer);
        int vectorY = metrics.qrl(buffer);

        // The product is checked in long so that a grid like 70000 x 70000 cannot overflow the
        // size of the grayValues array.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
            throw new InvalidDataException();

        int[] referredSegments = lgv.nvr();
        ColorMap dictionary = lgz.apuf(referredSegments[0]);
        ObjectLayer patterns = (ObjectLayer)(object)dictionary;

        // bitsPerValue is the smallest n with 2^n >= pattern count. For 5 patterns, limit runs 1,
        // 2, 4, 8 and n ends at 3. A single pattern gives 0 planes, which leaves every gray value
        // at 0.
        int bitsPerValue = 0;
        int limit = 1;
        while (limit < patterns.aeko())
        {
            bitsPerValue++;
            limit <<= 1;
        }

        Canvas5 firstPattern = patterns.aekp()[0];
        int patternWidth = firstPattern.aoax();
        int patternHeight = firstPattern.aoay();
        bool useMmr = flagStore.GetFlagValue(PdfNamedAction.b("", keyIndex)) != 0;
        int template = flagStore.GetFlagValue(PdfNamedAction.b("", keyIndex));
        if (!useMmr)
        {
            lgx.acgz(template, (PageState)null);
            lgx.achl();
        }

        int defaultPixel = flagStore.GetFlagValue(PdfNamedAction.b("", keyIndex));
        Canvas5 region = new Canvas5(qqz, qra, lgx, lgw, lgy);
        region.aoay(defaultPixel);
        bool enableSkip = flagStore.GetFlagValue(PdfNamedAction.b("", keyIndex)) != 0;
        Canvas5 skip = null;
        // A cell is marked 1 when its pattern would lie wholly outside the region. That happens
        // when its right or bottom edge is at or before 0, or its left or top edge is at or past
        // qqz or qra, the sizes the region was built with.
        if (enableSkip)
        {
            skip = new Canvas5(gridWidth, gridHeight, lgx, lgw, lgy);
            skip.aoay(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int x = gridX + row * vectorY + col * vectorX;
                    int y = gridY + row * vectorX - col * vectorY;
                    if ((x + patternWidth) >> 8 <= 0 || x >> 8 >= qqz || (y + patternHeight) >> 8 <= 0 || y >> 8 >= qra)
                        skip.aoay(row, col, 1);
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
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

        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            Canvas5 bitPlane = new Canvas5(gridWidth, gridHeight, lgx, lgw, lgy);
            bitPlane.aoay(useMmr, template, false, enableSkip, skip, atX, atY, -1);
            int valueIndex = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    // Each plane bit is XORed with the lowest bit of the value built so far before
                    // being appended. For example, a value of 1 followed by plane bit 1 gives 1^1
                    // = 0, so the value becomes binary 10, which is 2.
                    int bit = bitPlane.aoax(col, row) ^ (grayValues[valueIndex] & 1);
                    grayValues[valueIndex] = grayValues[valueIndex] << 1 | bit;
                    valueIndex++;
                }
            }
        }

        int combinationOperator = flagStore.GetFlagValue(PdfNamedAction.b("", keyIndex));
        int cellIndex = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * vectorY;
            int y = gridY + row * vectorX;
            for (int col = 0; col < gridWidth; col++)
            {
                if (!enableSkip || skip.aoax(row, col) != 1)
                {
                    int patternIndex = grayValues[cellIndex];
                    // Gray values outside the dictionary are clamped to the last or first pattern.
                    if (patternIndex >= patterns.aeko())
                        patternIndex = patterns.aeko() - 1;
                    if (patternIndex < 0)
                        patternIndex = 0;
                    Canvas5 pattern = patterns.aekp()[patternIndex];
                    region.aoay(pattern, x >> 8, y >> 8, (long)combinationOperator);
                }

                x += vectorX;
                y -= vectorY;
                cellIndex++;
            }
        }

        // In this mode the region is drawn into the page bitmap at qrb, qrc with the operator read
        // from qrd, and it is not passed on.
        if (forceOutline)
        {
            PageSegment page = lgz.apud(lgv.nvp());
            Canvas5 pageBitmap = page.twr();
            int operation = qrd.GetFlagValue(PdfNamedAction.b("", keyIndex));
            pageBitmap.aoay(region, qrb, qrc, (long)operation);
            return;
        }

        region.aoaw = lgv.nvj();
        lgz.apuc(region);
    }

    private void ReadFlags()
    {
        short flags = lgz.apuk();
        flagStore.setFlags(flags);
    }
}
