/*
 * Decodes one region segment. It reads header flags, collects the code-block decoders and tables
 * referenced by the current node, and sets up either table-driven symbol codes or fixed-width
 * symbol codes. Everything is then handed to a new ArithmeticContext. The constructor only
 * allocates helpers. The entry method calls ReadHeaderFlags first because every later flag lookup
 * on thr and ths, and the thv/thw pairs, depend on it. The finished context is either registered
 * with the shared DecodeContext or merged into a block from a BlockLoader, chosen by useLoader.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal partial class FlagTable : DecodeProcedureBase
{
    /// <summary>
    /// useLoader is kept in thu and decides at the end whether the context is registered directly
    /// or merged into a loaded block; thv and thw hold two values each that ReadHeaderFlags may
    /// fill.
    /// </summary>
    public FlagTable(DecodeContext context, bool useLoader) : base(context)
    {
        this.thr = new spr4381();
        this.ths = new spr1992();
        this.thv = new short[2];
        this.thw = new short[2];
        this.thx = new ByteBuffer();
        this.thy = new CodeTableBuilder();
        this.thz = new GridBuilder();
        this.thu = useLoader;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        // Must run before any GetFlagValue call on thr or ths, since it loads their flag words
        // from the stream.
        this.ReadHeaderFlags();
        short[] a1 = new short[4];
        this.Context.aktl(a1);
        // Four shorts read from the context are turned by oxd into tht, which is later passed to
        // ajhh.
        this.tht = this.thy.oxd(a1);
        int count = this.CurrentNode.mkm();
        int[] refs = this.CurrentNode.mkn();
        IList tables = new ArrayList();
        IList decoders = new ArrayList();
        int blockCount = 0;
        int index = 0;
        // Kind 0 readers are code-block decoders whose BlockCount values add up to blockCount,
        // kind 53 readers are collected as tables, and any other kind is skipped.
        while (index < count)
        {
            ReaderBase reader = this.Context.aktp(refs[index]);
            int kind = reader.CurrentNode.mkk();
            if (kind == 0)
            {
                decoders.Add(reader);
                blockCount += ((CodeBlockDecoder)(object)reader).BlockCount;
            }
            else if (kind == 53)
            {
                tables.Add(reader);
            }

            index++;
        }

        int codeLength = 0;
        int size = 1;
        // codeLength is the smallest n with 2^n >= blockCount, e.g. 5 blocks gives size 1→2→4→8
        // and n = 3, while 0 or 1 block gives 0.
        while (size < blockCount)
        {
            codeLength++;
            size <<= 1;
        }

        int position = 0;
        ArithmeticContext[] blocks = new ArithmeticContext[blockCount];
        IEnumerator enumerator = decoders.GetEnumerator();
        // Blocks are copied in decoder order, so the array fills exactly only when each decoder's
        // GetBlocks length equals its BlockCount.
        while (enumerator.MoveNext())
        {
            ReaderBase decoder = (ReaderBase)enumerator.Current;
            if (decoder.CurrentNode.mkk() == 0)
            {
                ArithmeticContext[] decoderBlocks = ((CodeBlockDecoder)(object)decoder).GetBlocks();
                for (int t = 0; t < decoderBlocks.Length; t++)
                {
                    blocks[position] = decoderBlocks[t];
                    position++;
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
        int[][] sizeTable = null;
        bool huffman = this.thr.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int i = 0;
        // Each table comes from the next flag read from ths; a value with no matching branch
        // leaves that table null, and the size table is set only for 0.
        if (huffman)
        {
            int fsFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (fsFlag == 0)
            {
                fsTable = this.thx.aehq;
            }
            else if (fsFlag == 1)
            {
                fsTable = this.thx.aehr;
            }

            int dsFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (dsFlag == 0)
            {
                dsTable = this.thx.aehs;
            }
            else if (dsFlag == 1)
            {
                dsTable = this.thx.aeht;
            }
            else if (dsFlag == 2)
            {
                dsTable = this.thx.aehu;
            }

            int dtFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (dtFlag == 0)
            {
                dtTable = this.thx.aehv;
            }
            else if (dtFlag == 1)
            {
                dtTable = this.thx.aehw;
            }
            else if (dtFlag == 2)
            {
                dtTable = this.thx.aehx;
            }

            int rdwFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (rdwFlag == 0)
            {
                rdwTable = this.thx.aehy;
            }
            else if (rdwFlag == 1)
            {
                rdwTable = this.thx.aehz;
            }

            int rdhFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (rdhFlag == 0)
            {
                rdhTable = this.thx.aehy;
            }
            else if (rdhFlag == 1)
            {
                rdhTable = this.thx.aehz;
            }

            int rdxFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (rdxFlag == 0)
            {
                rdxTable = this.thx.aehy;
            }
            else if (rdxFlag == 1)
            {
                rdxTable = this.thx.aehz;
            }

            int rdyFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (rdyFlag == 0)
            {
                rdyTable = this.thx.aehy;
            }
            else if (rdyFlag == 1)
            {
                rdyTable = this.thx.aehz;
            }

            int sizeFlag = this.ths.GetFlagValue(PdfNamedAction.b("", 13));
            if (sizeFlag == 0)
            {
                sizeTable = this.thx.aehl;
            }
        }

        int[][] runCodes = this.thz.ovl(36, 4);
        int[][] symbolCodes = this.thz.ovl(blockCount + 1, 4);
        // Builds 36 run-code entries: values 0 to 31 plus 259, 515 and 523, each with a 4-bit
        // length from the stream, then a closing entry holding thx.aehk, which aeia turns into a
        // lookup table.
        if (huffman)
        {
            this.Context.aktn();
            for (i = 0; i < 32; i++)
            {
                runCodes[i] = new int[] { i, this.Context.akto(4), 0, 0 };
            }

            runCodes[32] = new int[] { 259, this.Context.akto(4), 2, 0 };
            runCodes[33] = new int[] { 515, this.Context.akto(4), 3, 0 };
            runCodes[34] = new int[] { 523, this.Context.akto(4), 7, 0 };
            runCodes[35] = new int[] { 0, 0, this.thx.aehk };
            runCodes = this.thx.aeia(runCodes, 35);
            for (i = 0; i < blockCount; i++)
            {
                symbolCodes[i] = new int[] { i, 0, 0, 0 };
            }

            i = 0;
            // A decoded value above 512 writes value-512 zero lengths (515 gives 3), above 256
            // repeats the previous length value-256 times (259 gives 3), otherwise it is the
            // length itself; runs stop at blockCount.
            while (i < blockCount)
            {
                int code = this.Buffer.aeia(runCodes).yxp();
                if (code > 512)
                {
                    code -= 512;
                    while (code != 0 && i < blockCount)
                    {
                        symbolCodes[i++][1] = 0;
                        code--;
                    }
                }
                else if (code > 256)
                {
                    code -= 256;
                    while (code != 0 && i < blockCount)
                    {
                        symbolCodes[i][1] = symbolCodes[i - 1][1];
                        i++;
                        code--;
                    }
                }
                else
                {
                    symbolCodes[i++][1] = code;
                }
            }

            // The extra slot at blockCount gets length 0 and thx.aehk, like the closing run-code
            // entry, before aeia builds the symbol table.
            symbolCodes[blockCount][1] = 0;
            symbolCodes[blockCount][2] = this.thx.aehk;
            symbolCodes = this.thx.aeia(symbolCodes, blockCount);
            this.Context.aktn();
        }
        else
        {
            // Without the table path, symbols use fixed codes of codeLength bits, so no symbol
            // table is passed on.
            symbolCodes = null;
            this.Tokens.yxg(codeLength);
            this.Tokens.yxh();
        }

        // These flags are read in a fixed sequence after the table setup and all feed ajhh; when
        // refine is set, Tokens.ywt receives templateFlag before the context is built.
        bool refine = this.thr.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int stripFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 13));
        int cornerFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 13));
        int operatorFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 13));
        bool transposed = this.thr.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int pixelFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 13));
        int offsetFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 13));
        int templateFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 13));
        if (refine)
        {
            this.Tokens.ywt(templateFlag, (ArithmeticState)null);
        }

        ArithmeticContext regionContext = new ArithmeticContext(this.ows, this.owt, this.Tokens, this.Buffer, this.Fonts);
        regionContext.ajhh(huffman, refine, this.tht, stripFlag, blockCount, symbolCodes, codeLength, blocks, cornerFlag, operatorFlag, transposed, pixelFlag, offsetFlag,
            fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, sizeTable, templateFlag, this.thv, this.thw, this.Context);
        // With thu false, the context takes the node value from mki and is registered; otherwise
        // it is merged into the block of the loader named by mko, using owu, owv and a flag read
        // from oww.
        if (!this.thu)
        {
            regionContext.ajhf = this.CurrentNode.mki();
            this.Context.aktl(regionContext);
        }
        else
        {
            BlockLoader loader = this.Context.aktk(this.CurrentNode.mko());
            ArithmeticContext target = loader.Block();
            int combination = this.oww.GetFlagValue(PdfNamedAction.b("", 13));
            target.ajhh(regionContext, this.owu, this.owv, combination);
        }

        this.Context.aktn();
    }

    /// <summary>
    /// Reads a two-short flag word into thr and, if its flag is set, a second one into ths; with
    /// refineFlag on and templateFlag 0, four compressed shorts fill thv[0], thw[0], thv[1], thw[1]
    /// in that order.
    /// </summary>
    private void ReadHeaderFlags()
    {
        short[] a = new short[2];
        this.Context.aktl(a);
        int v = this.thy.oxe(a);
        this.thr.setFlags(v);
        bool hasExtendedFlags = this.thr.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        if (hasExtendedFlags)
        {
            short[] a1 = new short[2];
            this.Context.aktl(a1);
            v = this.thy.oxe(a1);
            this.ths.setFlags(v);
        }

        bool refineFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        int templateFlag = this.thr.GetFlagValue(PdfNamedAction.b("", 5));
        if (refineFlag && templateFlag == 0)
        {
            this.thv[0] = this.ReadCompressedShort();
            this.thw[0] = this.ReadCompressedShort();
            this.thv[1] = this.ReadCompressedShort();
            this.thw[1] = this.ReadCompressedShort();
        }
    }
}
