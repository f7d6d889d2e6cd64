/*
 * Decodes one region from the stream and either stores it as a new block or merges it into an
 * existing one. The constructor sets up flag buffers, packers and table sets. The main override
 * first reads the region flags, then gathers symbol blocks from the referenced segments. It then
 * builds a code-length table for the symbols, either by reading run codes on the Huffman path or
 * by using a fixed bit length. Last, it configures a CodeBlock with all of this and routes the
 * result by the vertical flag set at construction.
 */
using System.Collections;
using System.IO;

internal partial class TableBuilder : BaseTableBuilder {
    /// <summary>
    /// Each helper is created once per builder, and the decode method reads from all of them;
    /// vertical chooses between the merge path and the store path at the end of decoding.
    /// </summary>
    public TableBuilder(BitmapStreamBuilder parent, bool vertical)
        : base(parent) {
        tlq = new BitFlagBuffer();
        tlr = new FlagRegister();
        tlu = new short[2];
        tlv = new short[2];
        tlw = new TableSet();
        tlx = new BitPacker();
        tly = new GridBuilder();
        tlt = vertical;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        int rows = 10;
        base.__n5feceb66ffc86f38d952786c();
        // The base header must be read first, and the region flags must be loaded before any tlq
        // or tlr lookup below, since those lookups read the packed bits set here.
        ReadRegionFlags();

        short[] buf = new short[4];
        kcq.akxc(buf);
        tls = tlx.pak(buf);

        // Only referenced segments whose kcm.mly() is 0 are used, and their band counts add up to
        // the total symbol count.
        int segmentCount = kcm.mma();
        int[] segmentNumbers = kcm.mmb();
        IList dictionaries = new ArrayList();
        int symbolCount = 0;
        for (int index = 0; index < segmentCount; index++) {
            ContentObject segment = kcq.akxg(segmentNumbers[index]);
            if (segment.kcm.mly() == 0) {
                dictionaries.Add(segment);
                symbolCount += ((BandDecoder)(object)segment).GetBandCount();
            }
        }

        // This is the smallest bit count able to index every symbol: for 5 symbols, limit runs
        // through 1, 2 and 4, giving 3; for 0 or 1 symbols it stays 0.
        int symbolCodeLength = 0;
        for (int limit = 1; limit < symbolCount; limit <<= 1)
            symbolCodeLength++;

        CodeBlock[] symbols = new CodeBlock[symbolCount];
        int symbolIndex = 0;
        foreach (ContentObject dictionary in dictionaries) {
            if (dictionary.kcm.mly() != 0) continue;
            CodeBlock[] exported = ((BandDecoder)(object)dictionary).GetSubbands();
            // The bound on symbols.Length keeps the copy within the array sized from the summed
            // counts.
            for (int i = 0; i < exported.Length && symbolIndex < symbols.Length; i++)
                symbols[symbolIndex++] = exported[i];
        }

        int[][] firstSymbolTable = null;
        int[][] deltaSTable = null;
        int[][] deltaTTable = null;
        int[][] refinementDWTable = null;
        int[][] refinementDHTable = null;
        int[][] refinementDXTable = null;
        int[][] refinementDYTable = null;
        int[][] refinementSizeTable = null;
        // Each selection below picks one of tlw's predefined tables, and any other value leaves
        // that table null; only selection 0 sets the refinement size table.
        bool useHuffman = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows)) != 0;

        if (useHuffman) {
            int selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                firstSymbolTable = tlw.aeka;
            else if (selection == 1)
                firstSymbolTable = tlw.aekb;

            selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                deltaSTable = tlw.aekc;
            else if (selection == 1)
                deltaSTable = tlw.aekd;
            else if (selection == 2)
                deltaSTable = tlw.aeke;

            selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                deltaTTable = tlw.aekf;
            else if (selection == 1)
                deltaTTable = tlw.aekg;
            else if (selection == 2)
                deltaTTable = tlw.aekh;

            selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                refinementDWTable = tlw.aeki;
            else if (selection == 1)
                refinementDWTable = tlw.aekj;

            selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                refinementDHTable = tlw.aeki;
            else if (selection == 1)
                refinementDHTable = tlw.aekj;

            selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                refinementDXTable = tlw.aeki;
            else if (selection == 1)
                refinementDXTable = tlw.aekj;

            selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                refinementDYTable = tlw.aeki;
            else if (selection == 1)
                refinementDYTable = tlw.aekj;

            selection = tlr.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            if (selection == 0)
                refinementSizeTable = tlw.aejv;
        }

        // Both tables have one row more than their entries; the last row carries tlw.aeju as a
        // terminator, as set at rows 35 and symbolCount.
        int[][] runCodeTable = tly.oyo(36, 4);
        int[][] symbolCodeTable = tly.oyo(symbolCount + 1, 4);

        if (useHuffman) {
            kcq.akxe();
            // Each of the 35 run-code entries takes its second slot from kcq.akxf(4); entries 32
            // to 34 have base values 259, 515 and 523.
            for (int i = 0; i < 32; i++)
                runCodeTable[i] = new int[] { i, kcq.akxf(4), 0, 0 };
            runCodeTable[32] = new int[] { 259, kcq.akxf(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, kcq.akxf(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, kcq.akxf(4), 7, 0 };
            runCodeTable[35] = new int[] { 0, 0, tlw.aeju };
            runCodeTable = tlw.aekk(runCodeTable, 35);

            for (int i = 0; i < symbolCount; i++)
                symbolCodeTable[i] = new int[] { i, 0, 0, 0 };

            int symbol = 0;
            while (symbol < symbolCount) {
                int runCode = kcn.aekk(runCodeTable).zcb();
                // Values over 512 give a run of zero lengths; for example, 515 zeroes the next 3
                // symbols. Values over 256 repeat the previous length, and smaller values are
                // literal lengths. Runs stop at symbolCount, and any count left over is dropped.
                if (runCode > 512) {
                    runCode -= 512;
                    while (runCode != 0 && symbol < symbolCount) {
                        symbolCodeTable[symbol++][1] = 0;
                        runCode--;
                    }
                } else if (runCode > 256) {
                    // A repeat needs an earlier length to copy, so a repeat at symbol 0 is
                    // rejected.
                    if (symbol == 0)
                        throw new InvalidDataException("Symbol code length repeat without a previous symbol.");
                    runCode -= 256;
                    while (runCode != 0 && symbol < symbolCount) {
                        symbolCodeTable[symbol][1] = symbolCodeTable[symbol - 1][1];
                        symbol++;
                        runCode--;
                    }
                } else {
                    symbolCodeTable[symbol++][1] = runCode;
                }
            }

            symbolCodeTable[symbolCount][1] = 0;
            symbolCodeTable[symbolCount][2] = tlw.aeju;
            symbolCodeTable = tlw.aekk(symbolCodeTable, symbolCount);
            kcq.akxe();
        } else {
            symbolCodeTable = null;
            // Without Huffman coding, no table is built, and symbols are coded with the fixed
            // length worked out above.
            kco.zbs(symbolCodeLength);
            kco.zbt();
        }

        // These flags are read in this order from the same tlq bits loaded by ReadRegionFlags.
        bool refine = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows)) != 0;
        int logStrips = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
        int referenceCorner = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
        int transposed = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
        bool defaultPixel = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows)) != 0;
        int combinationOperator = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
        int dsOffset = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
        int refinementTemplate = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));

        // The refinement template is applied to kco only when refinement is on.
        if (refine)
            kco.zbf(refinementTemplate, (ByteSource2)null);

        CodeBlock block = new CodeBlock(ozz, paa, kco, kcn, kcp);
        block.ajlf(useHuffman, refine, tls, logStrips, symbolCount, symbolCodeTable, symbolCodeLength, symbols,
            referenceCorner, transposed, defaultPixel, combinationOperator, dsOffset,
            firstSymbolTable, deltaSTable, deltaTTable, refinementDWTable, refinementDHTable,
            refinementDXTable, refinementDYTable, refinementSizeTable, refinementTemplate, tlu, tlv, kcq);

        // On the vertical path, the new block is merged into the block held by the resource that
        // kcm.mmc() names, using pab, pac and a flag from pad. Otherwise the block gets the id
        // from kcm.mlw() and is stored through kcq.
        if (tlt) {
            ResourceHandle handle = kcq.akxb(kcm.mmc());
            CodeBlock target = handle.rwh();
            int pageFlag = pad.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
            target.ajlf(block, pab, pac, (long)pageFlag);
        } else {
            block.ajld = kcm.mlw();
            kcq.akxc(block);
        }

        kcq.akxe();
    }

    /// <summary>
    /// Two shorts are packed into tlq's flags. A second pair is read into tlr only when the first
    /// flag is nonzero, so tlr lookups depend on that flag.
    /// </summary>
    private void ReadRegionFlags() {
        int rows = 10;
        short[] buf = new short[2];
        kcq.akxc(buf);
        int bits = tlx.pal(buf);
        tlq.setFlags(bits);
        if (tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows)) != 0) {
            short[] alt = new short[2];
            kcq.akxc(alt);
            bits = tlx.pal(alt);
            tlr.setFlags(bits);
        }
        bool refine = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows)) != 0;
        int template = tlq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", rows));
        if (!refine || template != 0)
            return;
        // The four kct() reads fill tlu and tlv alternately, and they happen only when refinement
        // is on with template 0.
        tlu[0] = kct();
        tlv[0] = kct();
        tlu[1] = kct();
        tlv[1] = kct();
    }
}
