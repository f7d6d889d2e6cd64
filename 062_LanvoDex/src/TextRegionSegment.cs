/*
 * Decodes one segment into a bitmap. ᜀ first reads this segment's flags and instance count, then
 * walks the referred segments, keeping those of type 0 (their exported bitmaps are merged into one
 * symbol array) and type 53. Next it either reads Huffman code lengths from the stream to build
 * symbol and run tables, or sets up a fixed-width symbol code length. All of this goes to a new
 * sprᯓ's ᜀ. The result is then either combined into the page bitmap or stored through base.dxy,
 * depending on isImmediate.
 */
using LanvoDex.Actions;
using System.Collections;

internal class TextRegionSegment : sprᲿ
{
    /// <summary>
    /// Built from four shorts read in ᜀ and passed unchanged to the region decode.
    /// </summary>
    private int symbolInstanceCount;

    /// <summary>
    /// Chooses between combining the result into the page bitmap and storing it through base.dxy.
    /// </summary>
    private bool isImmediate;

    private ig regionFlags = new ig();

    /// <summary>
    /// Set only when the huffman flag is read in ReadTextRegionFlags; otherwise it keeps its
    /// initial values.
    /// </summary>
    private ih huffmanFlags = new ih();

    /// <summary>
    /// This array and refinementAtY stay all zero unless refinement is on with template 0; either
    /// way they are passed to the region decode as they are.
    /// </summary>
    private short[] refinementAtX = new short[2];

    private short[] refinementAtY = new short[2];

    private sprỨ huffmanTables = new sprỨ();

    private sprᠭ byteConverter = new sprᠭ();

    private sprᥑ arrayFactory = new sprᥑ();

    public TextRegionSegment(sprᶯ decoder, bool isImmediate)
        : base(decoder)
    {
        this.isImmediate = isImmediate;
    }

    public override void ᜀ()
    {
        // The base step runs first, before this segment's own fields are read from base.dxy.
        base.ᜀ();
        this.ReadTextRegionFlags();
        short[] buffer = new short[4];
        base.dxy.ᜀ(buffer);
        this.symbolInstanceCount = this.byteConverter.ᜁ(buffer);
        int referredSegmentCount = base.dxu.ᜈ();
        int[] referredSegments = base.dxu.ᜁ();
        IList codeTables = new ArrayList();
        IList symbolDictionaries = new ArrayList();
        int symbolCount = 0;
        // Only referred segments of type 0 or 53 are kept; any other type is skipped. symbolCount
        // is the sum of ᜃ() over the type 0 segments.
        for (int segmentIndex = 0; segmentIndex < referredSegmentCount; segmentIndex++)
        {
            sprṎ segment = base.dxy.ᜃ(referredSegments[segmentIndex]);
            int segmentType = segment.dxu.ᜆ();
            if (segmentType == 0)
            {
                symbolDictionaries.Add(segment);
                symbolCount += ((fi)segment).ᜃ();
            }
            else if (segmentType == 53)
            {
                codeTables.Add(segment);
            }
        }

        // Finds the smallest length whose code range covers symbolCount: for 5 symbols codeRange
        // goes 1, 2, 4, 8, giving a length of 3. For 0 or 1 symbols the length stays 0.
        int symbolCodeLength = 0;
        int codeRange = 1;
        while (codeRange < symbolCount)
        {
            symbolCodeLength++;
            codeRange <<= 1;
        }

        int symbolIndex = 0;
        // Sized from the ᜃ() totals, so filling it relies on each ᜂ() array holding exactly that
        // many entries, in the same order as symbolDictionaries.
        sprᯓ[] symbols = new sprᯓ[symbolCount];
        foreach (sprṎ dictionary in symbolDictionaries)
        {
            if (dictionary.dxu.ᜆ() == 0)
            {
                sprᯓ[] exportedSymbols = ((fi)dictionary).ᜂ();
                for (int exportedIndex = 0; exportedIndex < exportedSymbols.Length; exportedIndex++)
                {
                    symbols[symbolIndex] = exportedSymbols[exportedIndex];
                    symbolIndex++;
                }
            }
        }

        int[][] fsTable = null;
        int[][] dsTable = null;
        int[][] dtTable = null;
        int[][] rdwTable = null;
        int[][] rdhTable = null;
        int[][] rdxTable = null;
        int[][] rdyTable = null;
        int[][] rSizeTable = null;
        // Each switch below picks one table from huffmanTables by a flag value. A value with no
        // matching case leaves that table null.
        bool huffman = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7)) != 0;
        if (huffman)
        {
            switch (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)))
            {
                case 0:
                    fsTable = this.huffmanTables.ᜉ;
                    break;
                case 1:
                    fsTable = this.huffmanTables.ᜊ;
                    break;
            }
            switch (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)))
            {
                case 0:
                    dsTable = this.huffmanTables.ᜋ;
                    break;
                case 1:
                    dsTable = this.huffmanTables.ᜌ;
                    break;
                case 2:
                    dsTable = this.huffmanTables.ᜍ;
                    break;
            }
            switch (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)))
            {
                case 0:
                    dtTable = this.huffmanTables.ᜎ;
                    break;
                case 1:
                    dtTable = this.huffmanTables.ᜏ;
                    break;
                case 2:
                    dtTable = this.huffmanTables.ᜐ;
                    break;
            }
            switch (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)))
            {
                case 0:
                    rdwTable = this.huffmanTables.ᜑ;
                    break;
                case 1:
                    rdwTable = this.huffmanTables.kxi;
                    break;
            }
            switch (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)))
            {
                case 0:
                    rdhTable = this.huffmanTables.ᜑ;
                    break;
                case 1:
                    rdhTable = this.huffmanTables.kxi;
                    break;
            }
            switch (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)))
            {
                case 0:
                    rdxTable = this.huffmanTables.ᜑ;
                    break;
                case 1:
                    rdxTable = this.huffmanTables.kxi;
                    break;
            }
            switch (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)))
            {
                case 0:
                    rdyTable = this.huffmanTables.ᜑ;
                    break;
                case 1:
                    rdyTable = this.huffmanTables.kxi;
                    break;
            }
            if (this.huffmanFlags.GetFlagValue(PdfNamedAction.b("", 7)) == 0)
            {
                rSizeTable = this.huffmanTables.ᜄ;
            }
        }

        // The run table has 36 rows; symbolCodeTable gets one spare row so it can be closed with a
        // terminator entry.
        int[][] runLengthTable = this.arrayFactory.ᜂ(36, 4);
        int[][] symbolCodeTable = this.arrayFactory.ᜂ(symbolCount + 1, 4);
        if (huffman)
        {
            base.dxy.ᜌ();
            for (int runIndex = 0; runIndex < 32; runIndex++)
            {
                // Rows 0 to 31 map a value equal to the row index to a 4-bit code length read from
                // the stream.
                runLengthTable[runIndex] = new int[] { runIndex, base.dxy.ᜁ(4), 0, 0 };
            }
            // These three rows carry 259, 515 and 523 with 2, 3 and 7 extra bits. The decode loop
            // below uses value ranges to tell repeats from zero runs.
            runLengthTable[32] = new int[] { 259, base.dxy.ᜁ(4), 2, 0 };
            runLengthTable[33] = new int[] { 515, base.dxy.ᜁ(4), 3, 0 };
            runLengthTable[34] = new int[] { 523, base.dxy.ᜁ(4), 7, 0 };
            runLengthTable[35] = new int[] { 0, 0, this.huffmanTables.ᜃ };
            // Only the first 35 rows are passed in, and the table it returns replaces
            // runLengthTable for the decodes below.
            runLengthTable = this.huffmanTables.ᜀ(runLengthTable, 35);
            for (int codeIndex = 0; codeIndex < symbolCount; codeIndex++)
            {
                symbolCodeTable[codeIndex] = new int[] { codeIndex, 0, 0, 0 };
            }
            int index = 0;
            while (index < symbolCount)
            {
                // A value up to 256 is the code length of the next symbol. A value from 257 to 512
                // repeats the previous length (value − 256) times, and a larger one writes (value
                // − 512) zero lengths. For example, 260 copies the previous length into the next 4
                // entries. The index < symbolCount checks stop runs at the end of the table.
                int code = base.dxv.ᜀ(runLengthTable).ᜀ();
                if (code <= 256)
                {
                    symbolCodeTable[index++][1] = code;
                }
                else if (code <= 512)
                {
                    code -= 256;
                    while (code != 0 && index < symbolCount)
                    {
                        symbolCodeTable[index][1] = symbolCodeTable[index - 1][1];
                        index++;
                        code--;
                    }
                }
                else
                {
                    code -= 512;
                    while (code != 0 && index < symbolCount)
                    {
                        symbolCodeTable[index++][1] = 0;
                        code--;
                    }
                }
            }
            // The spare last row gets length 0 and the terminator value, and ᜀ then builds the
            // table from the symbolCount filled rows.
            symbolCodeTable[symbolCount][1] = 0;
            symbolCodeTable[symbolCount][2] = this.huffmanTables.ᜃ;
            symbolCodeTable = this.huffmanTables.ᜀ(symbolCodeTable, symbolCount);
            base.dxy.ᜌ();
        }
        else
        {
            // Without Huffman coding there is no symbol table, and the fixed code length computed
            // above is handed to base.dxw.
            symbolCodeTable = null;
            base.dxw.ᜀ(symbolCodeLength);
            base.dxw.ᜅ();
        }

        // These flag reads must stay after ReadTextRegionFlags, which set regionFlags.
        bool refine = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7)) != 0;
        int logStripSize = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7));
        int referenceCorner = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7));
        int transposed = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7));
        bool defaultPixel = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7)) != 0;
        int combinationOperator = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7));
        int dsOffset = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7));
        int refinementTemplate = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 7));
        if (refine)
        {
            // The refinement set-up in base.dxw runs only when refinement is on, and uses the
            // template read just above.
            base.dxw.ᜁ(refinementTemplate, (lm)null);
        }

        sprᯓ regionBitmap = new sprᯓ(base.fsz, base.ᜁ, base.dxw, base.dxv, base.dxx);
        // The argument order must match the parameter list of sprᯓ.ᜀ; several neighbouring
        // arguments are int[][] tables, so a swap would still compile.
        regionBitmap.ᜀ(huffman, refine, this.symbolInstanceCount, logStripSize, symbolCount, symbolCodeTable, symbolCodeLength, symbols, referenceCorner, transposed, defaultPixel, combinationOperator, dsOffset, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, rSizeTable, refinementTemplate, this.refinementAtX, this.refinementAtY, base.dxy);
        if (this.isImmediate)
        {
            // The page segment is looked up by the header's ᜀ() value, and the region is merged
            // into that page's bitmap at base.ᜂ, base.ᜃ with the operator read from base.ᜄ.
            sprᷛ pageSegment = base.dxy.ᜅ(base.dxu.ᜀ());
            sprᯓ pageBitmap = pageSegment.ᜂ();
            int externalCombinationOperator = base.ᜄ.GetFlagValue(PdfNamedAction.b("", 7));
            pageBitmap.ᜀ(regionBitmap, base.ᜂ, base.ᜃ, externalCombinationOperator);
        }
        else
        {
            // A stored region gets its ᜈ field from the header's ᜃ() before it is handed to
            // base.dxy.
            regionBitmap.ᜈ = base.dxu.ᜃ();
            base.dxy.ᜀ(regionBitmap);
        }
        base.dxy.ᜌ();
    }

    /// <summary>
    /// Reads two shorts into regionFlags and, only when the huffman flag is set, two more into
    /// huffmanFlags. This order matches the stream, so it has to run before any other read in ᜀ.
    /// </summary>
    private void ReadTextRegionFlags()
    {
        short[] array = new short[2];
        base.dxy.ᜀ(array);
        int flags = this.byteConverter.ᜀ(array);
        this.regionFlags.setFlags(flags);
        bool huffman = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        if (huffman)
        {
            array = new short[2];
            base.dxy.ᜀ(array);
            flags = this.byteConverter.ᜀ(array);
            this.huffmanFlags.setFlags(flags);
        }
        bool refine = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        int refinementTemplate = this.regionFlags.GetFlagValue(PdfNamedAction.b("", 5));
        // The four base.ᜅ() reads come from the stream in the order x0, y0, x1, y1, so their order
        // here cannot change.
        if (refine && refinementTemplate == 0)
        {
            this.refinementAtX[0] = base.ᜅ();
            this.refinementAtY[0] = base.ᜅ();
            this.refinementAtX[1] = base.ᜅ();
            this.refinementAtY[1] = base.ᜅ();
        }
    }
}
