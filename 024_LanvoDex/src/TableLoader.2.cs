/*
 * Builds a region Frame from packed settings. uqj reads flag words into uqa and, when a flag is
 * set, into uqb. The main method gathers the segments of each referenced kind-0 decoder into one
 * symbol array, picks coding tables and reads the region settings, then passes them all to
 * Frame.amle. The constructor's flag decides whether the result is combined into a frame from an
 * arithmetic decoder or given to Executor.
 */
using System.Collections;

internal partial class TableLoader : ContextBase
{
    public TableLoader(Context ctx, bool useArithmeticDecoder) : base(ctx)
    {
        uqa = new FlagStore();
        uqb = new FlagBook();
        uqe = new short[2];
        uqf = new short[2];
        uqg = new TableSet();
        uqh = new BitReader();
        uqi = new ArrayBuilder();

        // Stored in uqd, this flag picks the final branch of __n5feceb66ffc86f38d952786c: combine
        // the region into another frame, or hand it to Executor.
        uqd = useArithmeticDecoder;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // uqj must run first, because the GetFlagValue calls below read the flags it stores in uqa
        // and uqb.
        uqj();

        var flags = new short[4];
        Executor.aoap(flags);
        uqc = uqh.pqx(flags);

        // Collect the referenced symbol decoders
        int referenceCount = Limits.mxd();
        int[] references = Limits.mxe();
        IList symbolDecoders = new ArrayList();
        int totalSymbols = 0;
        for (int i = 0; i < referenceCount; i++)
        {
            DecoderBase decoder = Executor.aoat(references[i]);
            // Only decoders whose mxb() is 0 are kept, and each adds its page count to
            // totalSymbols, which sizes the symbols array.
            int kind = decoder.Limits.mxb();
            if (kind == 0)
            {
                symbolDecoders.Add(decoder);
                totalSymbols += ((PageDecoder)decoder).get_PageCount();
            }
        }

        // codeLength becomes the smallest n with 2^n at least totalSymbols. For 5 symbols,
        // capacity goes 1, 2, 4, 8 and codeLength ends at 3, while 0 or 1 symbols give 0.
        int codeLength = 0;
        int capacity = 1;
        while (capacity < totalSymbols)
        {
            codeLength++;
            capacity <<= 1;
        }

        // Segments are copied in the order the decoders were collected, so a symbol's index here
        // is the value stored in its row of symbolCodeTable below.
        int idx = 0;
        Frame[] symbols = new Frame[totalSymbols];
        foreach (DecoderBase decoder in symbolDecoders)
        {
            if (decoder.Limits.mxb() == 0)
            {
                Frame[] segments = ((PageDecoder)decoder).GetSegments();
                for (int j = 0; j < segments.Length; j++)
                {
                    symbols[idx] = segments[j];
                    idx++;
                }
            }
        }

        // Select the coding tables
        int[][] firstTable = null;
        int[][] deltaTable = null;
        int[][] stripTable = null;
        int[][] refWidthTable = null;
        int[][] refHeightTable = null;
        int[][] refXTable = null;
        int[][] refYTable = null;
        int[][] refSizeTable = null;
        bool useHuffman = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3)) != 0;
        if (useHuffman)
        {
            // Each selection picks one of the uqg tables, and a value with no matching branch
            // leaves that table null. The four reference tables share the agwt/agwu pair, and
            // refSizeTable is set only by 0.
            int selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                firstTable = uqg.agwl;
            }
            else if (selection == 1)
            {
                firstTable = uqg.agwm;
            }

            selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                deltaTable = uqg.agwn;
            }
            else if (selection == 1)
            {
                deltaTable = uqg.agwo;
            }
            else if (selection == 2)
            {
                deltaTable = uqg.agwp;
            }

            selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                stripTable = uqg.agwq;
            }
            else if (selection == 1)
            {
                stripTable = uqg.agwr;
            }
            else if (selection == 2)
            {
                stripTable = uqg.agws;
            }

            selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                refWidthTable = uqg.agwt;
            }
            else if (selection == 1)
            {
                refWidthTable = uqg.agwu;
            }

            selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                refHeightTable = uqg.agwt;
            }
            else if (selection == 1)
            {
                refHeightTable = uqg.agwu;
            }

            selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                refXTable = uqg.agwt;
            }
            else if (selection == 1)
            {
                refXTable = uqg.agwu;
            }

            selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                refYTable = uqg.agwt;
            }
            else if (selection == 1)
            {
                refYTable = uqg.agwu;
            }

            selection = uqb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            if (selection == 0)
            {
                refSizeTable = uqg.agwg;
            }
        }

        // runCodeTable has 36 rows: 32 for the values 0 to 31, three for 259, 515 and 523, and a
        // last row whose third field is uqg.agwf; agwv is given index 35.
        int[][] runCodeTable = uqi.poy(36, 4);
        int[][] symbolCodeTable = uqi.poy(totalSymbols + 1, 4);
        if (useHuffman)
        {
            Executor.aoar();
            for (int i = 0; i < 32; i++)
            {
                // Each row holds a value and a length read by Executor.aoas(4); the third field is
                // 0 here and 2, 3 or 7 for rows 32 to 34.
                runCodeTable[i] = new int[] { i, Executor.aoas(4), 0, 0 };
            }

            runCodeTable[32] = new int[] { 259, Executor.aoas(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, Executor.aoas(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, Executor.aoas(4), 7, 0 };
            runCodeTable[35] = new int[] { 0, 0, uqg.agwf };
            runCodeTable = uqg.agwv(runCodeTable, 35);

            for (int i = 0; i < totalSymbols; i++)
            {
                symbolCodeTable[i] = new int[] { i, 0, 0, 0 };
            }

            int position = 0;
            while (position < totalSymbols)
            {
                // Codes up to 256 set one symbol's length. Codes 257 to 512 repeat the previous
                // length (code minus 256) times, and higher codes write (code minus 512) zeros.
                // With 5 symbols, codes 4, 258, 514 give 4, 4, 4, 0, 0.
                int code = kkm.agwv(runCodeTable).aaym();
                if (code <= 512)
                {
                    if (code <= 256)
                    {
                        symbolCodeTable[position++][1] = code;
                    }
                    else
                    {
                        code -= 256;
                        // Runs stop at totalSymbols, so a run longer than the remaining symbols is
                        // cut short.
                        while (code != 0 && position < totalSymbols)
                        {
                            symbolCodeTable[position][1] = symbolCodeTable[position - 1][1];
                            position++;
                            code--;
                        }
                    }
                }
                else
                {
                    code -= 512;
                    while (code != 0 && position < totalSymbols)
                    {
                        symbolCodeTable[position++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra row at index totalSymbols gets length 0 and third field agwf, like row 35
            // of runCodeTable, before agwv is called with that index.
            symbolCodeTable[totalSymbols][1] = 0;
            symbolCodeTable[totalSymbols][2] = uqg.agwf;
            symbolCodeTable = uqg.agwv(symbolCodeTable, totalSymbols);
            Executor.aoar();
        }
        else
        {
            // No symbol code table is built on this path, and codeLength from above goes to kkn
            // instead.
            symbolCodeTable = null;
            kkn.aayd(codeLength);
            kkn.aaye();
        }

        // Region settings
        bool refine = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3)) != 0;
        int logStrips = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
        int cornerValue = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
        int transposeValue = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
        bool defaultPixel = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3)) != 0;
        int combineOperator = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
        int offsetValue = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
        int refineTemplate = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
        if (refine)
        {
            kkn.aaxq(refineTemplate, (ContextTable)null);
        }

        Frame region = new Frame(pqm, pqn, kkn, kkm, kko);
        region.amle(useHuffman, refine, uqc, logStrips, totalSymbols, symbolCodeTable, codeLength, symbols, cornerValue, transposeValue, defaultPixel, combineOperator, offsetValue, firstTable, deltaTable, stripTable, refWidthTable, refHeightTable, refXTable, refYTable, refSizeTable, refineTemplate, uqe, uqf, Executor);

        // With uqd set, the region is combined into a frame from the decoder found by
        // Limits.mxf(), using pqo, pqp and an operator value read from pqq.
        if (uqd)
        {
            ArithmeticDecoder arithmeticDecoder = Executor.aoao(Limits.mxf());
            Frame target = arithmeticDecoder.suf();
            int operatorValue = pqq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
            target.amle(region, pqo, pqp, (long)operatorValue);
        }
        else
        {
            // Otherwise the region takes the value of Limits.mwz() in amlc and is given to
            // Executor.
            region.amlc = Limits.mwz();
            Executor.aoap(region);
        }

        Executor.aoar();
    }

    private void uqj()
    {
        // The first flag word always goes into uqa, and a second word is read into uqb only when
        // the flag tested next is set.
        var ff = new short[2];
        Executor.aoap(ff);
        int val = uqh.pqy(ff);
        uqa.setFlags(val);

        bool useHuffman = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        if (useHuffman)
        {
            var huffmanFlags = new short[2];
            Executor.aoap(huffmanFlags);
            val = uqh.pqy(huffmanFlags);
            uqb.setFlags(val);
        }

        bool refine = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        int refineTemplate = uqa.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        // Four values are read by kks only when refine is set and the template is 0. They
        // alternate between uqe and uqf, so the order uqe[0], uqf[0], uqe[1], uqf[1] must be kept.
        if (refine && refineTemplate == 0)
        {
            uqe[0] = kks();
            uqf[0] = kks();
            uqe[1] = kks();
            uqf[1] = kks();
        }
    }
}
