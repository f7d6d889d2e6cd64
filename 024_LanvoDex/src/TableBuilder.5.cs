internal partial class TableBuilder : CodingBase
{
    /// <summary>
    /// Each builder gets fresh flag holders, tables and helpers; useHandle decides at the end of
    /// decoding whether the canvas is stored by itself or passed to one fetched through a Handle.
    /// </summary>
    public TableBuilder(DecodeContext context, bool useHandle) : base(context)
    {
        tko = new FlagStore();
        tkp = new FlagBank();
        tks = new short[2];
        tkt = new short[2];
        tku = new SegmentTable();
        tkv = new ChecksumProvider();
        tkw = new GridAllocator();
        tkr = useHandle;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // Every flag lookup in this method derives its name from key 5, while ReadRegionFlags uses
        // key 3.
        int key = 5;
        base.__n5feceb66ffc86f38d952786c();
        // This must run before any tko or tkp lookup, because it loads their flag words.
        ReadRegionFlags();
        short[] header = new short[4];
        kcg.akvu(header);
        tkq = tkv.ozl(header);
        int handleCount = kcc.mlp();
        int[] handles = kcc.mlq();
        System.Collections.IList otherReaders = new System.Collections.ArrayList();
        System.Collections.IList tileReaders = new System.Collections.ArrayList();
        int tileCount = 0;
        // Referenced readers are sorted by kind: kind 0 supplies tiles and adds its BlockCount to
        // tileCount, kind 53 is collected separately, and every other kind is skipped.
        for (int index = 0; index < handleCount; index++)
        {
            ByteCodeReader reader = kcg.akvy(handles[index]);
            int kind = reader.kcc.mln();
            if (kind == 0)
            {
                tileReaders.Add(reader);
                tileCount += ((TileDecoder)(object)reader).BlockCount();
            }
            else if (kind == 53)
            {
                otherReaders.Add(reader);
            }
        }

        int codeLength = 0;
        int limit = 1;
        // Finds the smallest codeLength with 2^codeLength at least tileCount: for 5 tiles, limit
        // goes 1, 2, 4, 8 and codeLength ends at 3; for 0 or 1 tiles it stays 0.
        while (limit < tileCount)
        {
            codeLength++;
            limit <<= 1;
        }

        int position = 0;
        Canvas2[] tiles = new Canvas2[tileCount];
        System.Collections.IEnumerator enumerator = tileReaders.GetEnumerator();
        // Tiles are concatenated in reader order into one array, which needs each decoder's
        // GetTiles to return exactly BlockCount entries, or position runs past tileCount.
        while (enumerator.MoveNext())
        {
            ByteCodeReader current = (ByteCodeReader)enumerator.Current;
            if (current.kcc.mln() != 0)
            {
                continue;
            }
            Canvas2[] source = ((TileDecoder)(object)current).GetTiles();
            for (int t = 0; t < source.Length; t++)
            {
                tiles[position] = source[t];
                position++;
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
        // When useHuffman is set, each tkp selection picks one of tku's tables per field, and a
        // selection not listed leaves that table null. The rdw, rdh, rdx and rdy tables all choose
        // from the same pair, aejd or aeje, and sizeTable has only option 0.
        bool useHuffman = !(tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        int i = 0;
        if (useHuffman)
        {
            int selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                fsTable = tku.aeiv;
            }
            else if (selection == 1)
            {
                fsTable = tku.aeiw;
            }

            selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                dsTable = tku.aeix;
            }
            else if (selection == 1)
            {
                dsTable = tku.aeiy;
            }
            else if (selection == 2)
            {
                dsTable = tku.aeiz;
            }

            selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                dtTable = tku.aeja;
            }
            else if (selection == 1)
            {
                dtTable = tku.aejb;
            }
            else if (selection == 2)
            {
                dtTable = tku.aejc;
            }

            selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                rdwTable = tku.aejd;
            }
            else if (selection == 1)
            {
                rdwTable = tku.aeje;
            }

            selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                rdhTable = tku.aejd;
            }
            else if (selection == 1)
            {
                rdhTable = tku.aeje;
            }

            selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                rdxTable = tku.aejd;
            }
            else if (selection == 1)
            {
                rdxTable = tku.aeje;
            }

            selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                rdyTable = tku.aejd;
            }
            else if (selection == 1)
            {
                rdyTable = tku.aeje;
            }

            selection = tkp.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0)
            {
                sizeTable = tku.aeiq;
            }
        }

        // Both tables have four columns; symbolCodes has one extra row for the terminator set
        // after decoding.
        int[][] codeTable = tkw.oxo(36, 4);
        int[][] symbolCodes = tkw.oxo(tileCount + 1, 4);
        if (useHuffman)
        {
            kcg.akvw();
            // Rows 0 to 31 stand for values 0 to 31, each with a 4-bit length read from the
            // stream; rows 32 to 34 add values 259, 515 and 523, and row 35 carries tku.aeip
            // before aejf receives the table with the count 35.
            for (i = 0; i < 32; i++)
            {
                codeTable[i] = new int[] { i, kcg.akvx(4), 0, 0 };
            }
            codeTable[32] = new int[] { 259, kcg.akvx(4), 2, 0 };
            codeTable[33] = new int[] { 515, kcg.akvx(4), 3, 0 };
            codeTable[34] = new int[] { 523, kcg.akvx(4), 7, 0 };
            codeTable[35] = new int[] { 0, 0, tku.aeip };
            codeTable = tku.aejf(codeTable, 35);

            for (i = 0; i < tileCount; i++)
            {
                symbolCodes[i] = new int[] { i, 0, 0, 0 };
            }

            i = 0;
            while (i < tileCount)
            {
                // Each decoded value sets one length or a run: up to 256 it is the length of
                // symbol i; 257 to 512 repeats the previous length run minus 256 times, so 260
                // copies it 4 times; above 512 it writes run minus 512 zero lengths, so 520 writes
                // 8. Runs stop at tileCount, and a repeat before any length indexes row -1 and
                // throws.
                int run = kcd.aejf(codeTable).zao();
                if (run <= 256)
                {
                    symbolCodes[i++][1] = run;
                }
                else if (run <= 512)
                {
                    run -= 256;
                    while (run != 0 && i < tileCount)
                    {
                        symbolCodes[i][1] = symbolCodes[i - 1][1];
                        i++;
                        run--;
                    }
                }
                else
                {
                    run -= 512;
                    while (run != 0 && i < tileCount)
                    {
                        symbolCodes[i++][1] = 0;
                        run--;
                    }
                }
            }

            // The extra row gets length 0 and tku.aeip as a terminator before aejf builds the
            // symbol table over tileCount rows.
            symbolCodes[tileCount][1] = 0;
            symbolCodes[tileCount][2] = tku.aeip;
            symbolCodes = tku.aejf(symbolCodes, tileCount);
            kcg.akvw();
        }
        else
        {
            // Without Huffman coding there is no symbol table, and codeLength goes to kce instead.
            symbolCodes = null;
            kce.zaf(codeLength);
            kce.zag();
        }

        // Eight more region parameters come from tko here and pass unchanged into canvas.ajjy.
        bool refine = !(tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        int stripShift = tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int corner = tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int transposed = tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        bool defaultPixel = !(tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        int combineOperator = tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int offset = tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int refineTemplate = tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (refine)
        {
            // kce.yzs receives refineTemplate only when the refine flag is set.
            kce.yzs(refineTemplate, (OutputTarget)null);
        }

        Canvas2 canvas = new Canvas2(oza, ozb, kce, kcd, kcf);
        canvas.ajjy(useHuffman, refine, tkq, stripShift, tileCount, symbolCodes, codeLength, tiles, corner, transposed, defaultPixel, combineOperator, offset, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, sizeTable, refineTemplate, tks, tkt, kcg);
        // Without a handle, the canvas is stored under the id from kcc.mll(); with one, it is
        // passed to target.ajjy along with ozc, ozd and the value read from oze.
        if (!tkr)
        {
            canvas.ajjw = kcc.mll();
            kcg.akvu(canvas);
        }
        else
        {
            Handle handle = kcg.akvt(kcc.mlr());
            Canvas2 target = handle.rvf();
            int combination = oze.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            target.ajjy(canvas, ozc, ozd, (long)combination);
        }
        kcg.akvw();
    }

    private void ReadRegionFlags()
    {
        int key = 3;
        short[] flags = new short[2];
        // These two shorts become tko's flag word, and a second pair for tkp is read only when the
        // Huffman flag is set.
        kcg.akvu(flags);
        int value = tkv.ozm(flags);
        tko.setFlags(value);
        bool useHuffman = !(tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        if (useHuffman)
        {
            short[] huffmanFlags = new short[2];
            kcg.akvu(huffmanFlags);
            value = tkv.ozm(huffmanFlags);
            tkp.setFlags(value);
        }
        bool refine = !(tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0);
        int refineTemplate = tko.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // Four values are read, alternating between tks and tkt, only for refinement with template
        // 0; otherwise both arrays keep the zeros set in the constructor.
        if (refine && refineTemplate == 0)
        {
            tks[0] = kcj();
            tkt[0] = kcj();
            tks[1] = kcj();
            tkt[1] = kcj();
        }
    }
}
