/*
 * Decodes a halftone region: it reads the grid size, origin and step values, decodes Gray-coded
 * bit planes into one pattern index per grid cell, and draws the matching pattern from a referred
 * pattern dictionary at each cell's position. An optional skip bitmap marks cells whose pattern
 * would land fully outside the region; the drawing loop leaves these out, and the bitmap is also
 * passed to each plane decode. The finished region is then either composited onto the page bitmap
 * or tagged and handed back to the context, depending on the inlineImage value given to the
 * constructor.
 */
using System;
using LanvoDex.Actions;

#region semantic

internal partial class BitmapRasterizer : DecodeProcedureBase
{
    /// <summary>
    /// Each instance gets its own flag store and code table builder, and inlineImage decides at the
    /// end whether the region is drawn into the page bitmap or stored.
    /// </summary>
    internal BitmapRasterizer(DecodeContext context, bool inlineImage)
        : base(context)
    {
        this.ajhj = new FlagStore();
        this.ajhk = new CodeTableBuilder();
        this.ajhl = inlineImage;
    }

    /// <summary>
    /// The base step runs first and ReadFlags second, so the flag store is filled before any
    /// GetFlagValue call below.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        this.ReadFlags();
        // Grid width, height and origin each come from oxd applied to a fresh four-element array
        // passed to Context.aktl, and the two step values use oxe on two-element arrays. Positions
        // built from them are shifted right by 8 before use, which divides them by 256 and rounds
        // toward negative infinity.
        short[] checkp = new short[4];
        this.Context.aktl(checkp);
        int gridWidth = this.ajhk.oxd(checkp);
        checkp = new short[4];
        this.Context.aktl(checkp);
        int gridHeight = this.ajhk.oxd(checkp);
        checkp = new short[4];
        this.Context.aktl(checkp);
        int gridX = this.ajhk.oxd(checkp);
        checkp = new short[4];
        this.Context.aktl(checkp);
        int gridY = this.ajhk.oxd(checkp);
        checkp = new short[2];
        this.Context.aktl(checkp);
        int stepX = this.ajhk.oxe(checkp);
        checkp = new short[2];
        this.Context.aktl(checkp);
        int stepY = this.ajhk.oxe(checkp);
        // This rejects negative sizes and any width times height above int.MaxValue, because that
        // product sizes grayValues. For a width of 70000, int.MaxValue / 70000 is 30678, so a
        // height of 40000 throws.
        if (gridWidth < 0 || gridHeight < 0
            || (gridWidth != 0 && gridHeight > int.MaxValue / gridWidth))
        {
            throw new InvalidOperationException("Invalid halftone grid size.");
        }
        // Only the first referred segment is read, and it must be a PageData or the cast throws
        // InvalidCastException.
        int[] referredSegments = this.CurrentNode.mkn();
        ReaderBase segment = this.Context.aktp(referredSegments[0]);
        PageData patternDictionary = (PageData)segment;

        // bitsPerValue becomes the smallest bit count whose range holds every pattern index. With
        // 5 patterns, patternCount goes 1, 2, 4, 8, giving 3 bits. With a single pattern there are
        // 0 bits, no planes are decoded, and every cell uses pattern 0.
        int bitsPerValue = 0;
        int patternCount = 1;
        while (patternCount < patternDictionary.aayn())
        {
            bitsPerValue++;
            patternCount <<= 1;
        }

        // The first pattern's width and height stand for all patterns and are used only in the
        // skip test.
        ArithmeticContext firstPattern = patternDictionary.aayo()[0];
        int patternWidth = firstPattern.ajhg();
        int patternHeight = firstPattern.ajhh();
        bool useMmr = this.ajhj.GetFlagValue(PdfNamedAction.b("", 4)) != 0;
        int template = this.ajhj.GetFlagValue(PdfNamedAction.b("", 4));
        // Tokens.yxg and yxh run only on the non-MMR path, before any plane is decoded.
        if (!useMmr)
        {
            this.Tokens.yxg(template, null);
            this.Tokens.yxh();
        }

        int defaultPixel = this.ajhj.GetFlagValue(PdfNamedAction.b("", 4));
        ArithmeticContext region = new ArithmeticContext(this.ows, this.owt, this.Tokens, this.Buffer, this.Fonts);
        region.ajhh(defaultPixel);
        bool enableSkip = this.ajhj.GetFlagValue(PdfNamedAction.b("", 4)) != 0;
        ArithmeticContext skip = null;
        // A cell is marked 1 when (x + patternWidth) >> 8 is at most 0 or x >> 8 reaches ows, or
        // when the same holds vertically with patternHeight and owt.
        if (enableSkip)
        {
            skip = new ArithmeticContext(gridWidth, gridHeight, this.Tokens, this.Buffer, this.Fonts);
            skip.ajhh(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    // The cell position moves by (stepX, -stepY) per column and by (stepY, stepX)
                    // per row, matching the incremental walk in the drawing loop.
                    int x = gridX + row * stepY + col * stepX;
                    int y = gridY + row * stepX - col * stepY;
                    if (((x + patternWidth) >> 8) <= 0
                        || (x >> 8) >= this.ows
                        || ((y + patternHeight) >> 8) <= 0
                        || (y >> 8) >= this.owt)
                    {
                        skip.ajhh(row, col, 1);
                    }
                }
            }
        }

        int[] grayValues = new int[gridWidth * gridHeight];
        // These are adaptive template pixel offsets for the plane decodes. Only the first x offset
        // depends on the template: it is 3 for templates 0 and 1 and 2 otherwise.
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

        // Planes are read most significant first. Each decoded bit is XORed with that cell's
        // previous bit (& binds before ^) and shifted in, which undoes the Gray coding. For a cell
        // whose plane bits read 1 then 1, the value becomes 1 and then 1 shifted left with bit 1 ^
        // 1, giving binary 10, which is 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            ArithmeticContext planeBitmap = new ArithmeticContext(gridWidth, gridHeight, this.Tokens, this.Buffer, this.Fonts);
            planeBitmap.ajhh(useMmr, template, false, enableSkip, skip, atX, atY, -1);
            int index = 0;
            for (int row = 0; row < gridHeight; row++)
            {
                for (int col = 0; col < gridWidth; col++)
                {
                    int bit = planeBitmap.ajhi(col, row) ^ grayValues[index] & 1;
                    grayValues[index] = grayValues[index] << 1 | bit;
                    index++;
                }
            }
        }

        // Cells are visited in the same row-major order as the planes, so cell indexes grayValues
        // directly. cell, x and y advance even for skipped cells so they stay aligned.
        int combinationOperator = this.ajhj.GetFlagValue(PdfNamedAction.b("", 4));
        int cell = 0;
        for (int row = 0; row < gridHeight; row++)
        {
            int x = gridX + row * stepY;
            int y = gridY + row * stepX;
            for (int col = 0; col < gridWidth; col++)
            {
                if (!enableSkip || skip.ajhi(row, col) != 1)
                {
                    // Each decoded index is checked against the dictionary size before lookup, so
                    // a bad value throws instead of indexing out of range.
                    if (grayValues[cell] < 0 || grayValues[cell] >= patternDictionary.aayn())
                    {
                        throw new InvalidOperationException("Invalid halftone pattern index.");
                    }
                    ArithmeticContext pattern = patternDictionary.aayo()[grayValues[cell]];
                    region.ajhh(pattern, x >> 8, y >> 8, combinationOperator);
                }
                x += stepX;
                y -= stepY;
                cell++;
            }
        }

        // When ajhl is set, the region is drawn onto the page bitmap found through mko at offset
        // (owu, owv), using an operator taken from the oww flags. Otherwise the region gets the id
        // from mki and is passed back through aktl.
        if (this.ajhl)
        {
            BlockLoader pageInfo = this.Context.aktk(this.CurrentNode.mko());
            ArithmeticContext pageBitmap = pageInfo.Block();
            int pageOperator = this.oww.GetFlagValue(PdfNamedAction.b("", 4));
            pageBitmap.ajhh(region, this.owu, this.owv, pageOperator);
        }
        else
        {
            region.ajhf = this.CurrentNode.mki();
            this.Context.aktl(region);
        }
    }

    /// <summary>
    /// Reads one 16-bit flag word through aktt and loads it into the store that the
    /// ajhj.GetFlagValue calls read.
    /// </summary>
    private void ReadFlags()
    {
        short flags = this.Context.aktt();
        this.ajhj.setFlags(flags);
    }
}

#endregion
