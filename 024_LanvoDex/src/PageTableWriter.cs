/*
 * Decodes a region in one pass of __n5feceb66ffc86f38d952786c. After the base step,
 * ReadFilterOptions loads flag words into vxr and vxs, and referenced segments of kind 0 supply
 * the symbol blocks. A flag in vxr then chooses the path: either pick fixed tables from vxx and
 * build a symbol code table from 4-bit run-code lengths, or set up lgx with a fixed code length.
 * Everything is handed to Canvas5.aoay, and the result is either stored through lgz or drawn onto
 * a page's Canvas5, depending on the embedded flag given to the constructor.
 */
using System.Collections;

partial class PageTableWriter : ContextNode
{
    // constructor
    public PageTableWriter(DecodeContext context, bool embedded) : base(context)
    {
        // Only vxu depends on the arguments; it later decides whether the region is stored on its
        // own or drawn onto an existing page.
        vxr = new FlagStore3();
        vxs = new FlagSetter();
        vxv = new short[2];
        vxw = new short[2];
        vxx = new OffsetTable();
        vxy = new FlagPacker();
        vxz = new SubtableBuilder();
        vxu = embedded;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // ReadFilterOptions must run before any GetFlagValue call below, since it is what fills
        // vxr and vxs.
        base.__n5feceb66ffc86f38d952786c();
        ReadFilterOptions();

        short[] header = new short[4];
        lgz.apuc(header);
        vxt = vxy.qrk(header);

        // Only segments of kind 0 contribute symbols; symbolCount is the sum of their row counts.
        int referenceCount = lgv.nvn();
        int[] referenceIds = lgv.nvr();

        System.Collections.IList extensions = new ArrayList();
        System.Collections.IList dictionaries = new ArrayList();
        int symbolCount = 0;

        for (int index = 0; index < referenceCount; index++)
        {
            ColorMap segment = lgz.apuf(referenceIds[index]);
            int kind = segment.lgv.nvl();
            if (kind == 0)
            {
                dictionaries.Add(segment);
                symbolCount += ((CodeBlockDecoder)segment).get_RowCount();
            }
            else if (kind == 53)
            {
                extensions.Add(segment);
            }
        }

        // symbolCodeLength is the smallest n with 2^n >= symbolCount: for 5 symbols, range goes 1,
        // 2, 4, 8, giving 3; for 0 or 1 symbol it stays 0.
        int symbolCodeLength = 0;
        int range = 1;
        while (range < symbolCount)
        {
            symbolCodeLength++;
            range <<= 1;
        }

        // Blocks are copied in the order their segments were referenced, so a symbol's index is
        // its position across all of them.
        int position = 0;
        Canvas5[] symbols = new Canvas5[symbolCount];
        System.Collections.IEnumerator enumerator = dictionaries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ColorMap dictionary = (ColorMap)enumerator.Current;
            if (dictionary.lgv.nvl() == 0)
            {
                Canvas5[] blocks = ((CodeBlockDecoder)dictionary).GetBlocks();
                for (int block = 0; block < blocks.Length; block++)
                {
                    symbols[position] = blocks[block];
                    position++;
                }
            }
        }

        // Each table stays null unless the Huffman flag is set and its selector matches one of the
        // listed values.
        int[][] firstSTable = null;
        int[][] deltaSTable = null;
        int[][] deltaTTable = null;
        int[][] refinementWidthTable = null;
        int[][] refinementHeightTable = null;
        int[][] refinementXTable = null;
        int[][] refinementYTable = null;
        int[][] refinementSizeTable = null;

        bool huffman = !(vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) == 0);
        if (huffman)
        {
            // Selectors come from vxs, which ReadFilterOptions fills only when the second flag
            // word is present.
            int selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                firstSTable = vxx.aiin;
            }
            else if (selector == 1)
            {
                firstSTable = vxx.aiio;
            }

            selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                deltaSTable = vxx.aiip;
            }
            else if (selector == 1)
            {
                deltaSTable = vxx.aiiq;
            }
            else if (selector == 2)
            {
                deltaSTable = vxx.aiir;
            }

            selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                deltaTTable = vxx.aiis;
            }
            else if (selector == 1)
            {
                deltaTTable = vxx.aiit;
            }
            else if (selector == 2)
            {
                deltaTTable = vxx.aiiu;
            }

            selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                refinementWidthTable = vxx.aiiv;
            }
            else if (selector == 1)
            {
                refinementWidthTable = vxx.aiiw;
            }

            selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                refinementHeightTable = vxx.aiiv;
            }
            else if (selector == 1)
            {
                refinementHeightTable = vxx.aiiw;
            }

            selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                refinementXTable = vxx.aiiv;
            }
            else if (selector == 1)
            {
                refinementXTable = vxx.aiiw;
            }

            selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                refinementYTable = vxx.aiiv;
            }
            else if (selector == 1)
            {
                refinementYTable = vxx.aiiw;
            }

            selector = vxs.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            if (selector == 0)
            {
                refinementSizeTable = vxx.aiii;
            }
        }

        // symbolCodes has one slot more than symbolCount; the extra slot holds the end entry.
        int[][] runCodes = vxz.qpt(36, 4);
        int[][] symbolCodes = vxz.qpt(symbolCount + 1, 4);

        if (huffman)
        {
            lgz.apue();
            // Entries 0 to 31 pair the values 0 to 31 with a 4-bit length read from the stream;
            // entries 32 to 34 add 259, 515 and 523 with 2, 3 and 7 in slot 2; entry 35 carries
            // vxx.aiih before vxx.aiix builds the table.
            for (int code = 0; code < 32; code++)
            {
                int[] runCode = new int[4];
                runCode[0] = code;
                runCode[1] = lgz.apuh(4);
                runCodes[code] = runCode;
            }

            int[] repeatCode = new int[4];
            repeatCode[0] = 259;
            repeatCode[1] = lgz.apuh(4);
            repeatCode[2] = 2;
            runCodes[32] = repeatCode;

            int[] shortZeroCode = new int[4];
            shortZeroCode[0] = 515;
            shortZeroCode[1] = lgz.apuh(4);
            shortZeroCode[2] = 3;
            runCodes[33] = shortZeroCode;

            int[] longZeroCode = new int[4];
            longZeroCode[0] = 523;
            longZeroCode[1] = lgz.apuh(4);
            longZeroCode[2] = 7;
            runCodes[34] = longZeroCode;

            int[] endCode = new int[3];
            endCode[2] = vxx.aiih;
            runCodes[35] = endCode;
            runCodes = vxx.aiix(runCodes, 35);

            for (int symbol = 0; symbol < symbolCount; symbol++)
            {
                int[] symbolCode = new int[4];
                symbolCode[0] = symbol;
                symbolCodes[symbol] = symbolCode;
            }

            int row = 0;
            while (row < symbolCount)
            {
                // A value up to 256 is the current row's length. From 257 to 512, the previous
                // row's length is copied value-256 times, so 259 copies it 3 times. Above 512,
                // value-512 zero lengths are written, so 515 writes 3. The row < symbolCount
                // checks end a run at the last symbol.
                int value = lgw.aiix(runCodes).acht();
                if (value <= 256)
                {
                    symbolCodes[row++][1] = value;
                }
                else if (value <= 512)
                {
                    value -= 256;
                    while (value != 0 && row < symbolCount)
                    {
                        symbolCodes[row][1] = symbolCodes[row - 1][1];
                        row++;
                        value--;
                    }
                }
                else
                {
                    value -= 512;
                    while (value != 0 && row < symbolCount)
                    {
                        symbolCodes[row++][1] = 0;
                        value--;
                    }
                }
            }

            // The extra slot mirrors entry 35 of runCodes: length 0 and vxx.aiih.
            symbolCodes[symbolCount][1] = 0;
            symbolCodes[symbolCount][2] = vxx.aiih;
            symbolCodes = vxx.aiix(symbolCodes, symbolCount);
            lgz.apue();
        }
        else
        {
            // Without Huffman coding no table is built; lgx gets the fixed code length computed
            // above instead.
            symbolCodes = null;
            lgx.achk(symbolCodeLength);
            lgx.achl();
        }

        bool refinement = !(vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) == 0);
        int setting1 = vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
        int setting2 = vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
        int setting3 = vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
        bool setting4 = !(vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17)) == 0);
        int setting5 = vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
        int setting6 = vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
        int refinementTemplate = vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));

        if (refinement)
        {
            // The refinement template is passed to lgx only when refinement is on.
            lgx.achk(refinementTemplate, (PageState)null);
        }

        Canvas5 region = new Canvas5(qqz, qra, lgx, lgw, lgy);
        // vxv and vxw hold the values ReadFilterOptions read, or zeros if that branch was skipped.
        region.aoay(huffman, refinement, vxt, setting1, symbolCount, symbolCodes, symbolCodeLength, symbols, setting2, setting3, setting4, setting5, setting6, firstSTable, deltaSTable, deltaTTable, refinementWidthTable, refinementHeightTable, refinementXTable, refinementYTable, refinementSizeTable, refinementTemplate, vxv, vxw, lgz);

        // Not embedded: the region gets lgv.nvj() in aoaw and goes to lgz.apuc. Embedded: it is
        // drawn onto the Canvas5 of the page found by lgv.nvp(), using qrb, qrc and an operation
        // taken from qrd.
        if (!vxu)
        {
            region.aoaw = lgv.nvj();
            lgz.apuc(region);
        }
        else
        {
            PageSegment page = lgz.apud(lgv.nvp());
            Canvas5 target = page.twr();
            int operation = qrd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 17));
            target.aoay(region, qrb, qrc, (long)operation);
        }
        lgz.apue();
    }

    private void ReadFilterOptions()
    {
        // The first two shorts become flags through vxy.qrl and are stored in vxr; every later vxr
        // lookup in this class reads them.
        short[] firstWord = new short[2];
        lgz.apuc(firstWord);
        int flags = vxy.qrl(firstWord);
        vxr.setFlags(flags);

        bool hasSecondWord = !(vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) == 0);
        if (hasSecondWord)
        {
            short[] secondWord = new short[2];
            lgz.apuc(secondWord);
            flags = vxy.qrl(secondWord);
            vxs.setFlags(flags);
        }

        bool refinement = !(vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 18)) == 0);
        int template = vxr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 18));
        if (refinement && template == 0)
        {
            // The four values are stored alternately into vxv and vxw, index 0 before index 1, and
            // only when refinement is set with template 0.
            vxv[0] = lhc();
            vxw[0] = lhc();
            vxv[1] = lhc();
            vxw[1] = lhc();
        }
    }
}
