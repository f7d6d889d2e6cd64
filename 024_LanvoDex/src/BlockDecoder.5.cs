/// <summary>
/// Decodes one region from symbols collected out of referred dictionary elements, then either
/// combines it into a target record or stores it through kir.alib. The main method loads header
/// flags and refinement offsets through ReadHeaderFlags. It then reads the instance count and
/// concatenates the symbols. Next it either chooses Huffman tables or configures kip for
/// fixed-length symbol codes, and passes everything to a new BlockRecord's ajwa. regionFlags,
/// huffmanFlags and the refinement offset arrays are shared between the two methods, so
/// ReadHeaderFlags must run before any flag is read.
/// </summary>
internal class BlockDecoder : DecoderBase
{
    /// <summary>
    /// composeImmediately is fixed for the instance. At the end of decoding it decides whether the
    /// region is combined at once into a target record or handed to kir.alib. Each refinement array
    /// holds two offsets.
    /// </summary>
    public BlockDecoder(ExecutionContext context, bool composeImmediately) : base(context)
    {
        this.regionFlags = new FlagReader();
        this.huffmanFlags = new FlagWriter();
        this.refinementAtX = new short[2];
        this.refinementAtY = new short[2];
        this.tables = new ReferenceTable();
        this.codec = new FlagCodec();
        this.partitioner = new ArrayPartitioner();
        this.composeImmediately = composeImmediately;
    }

    /// <summary>
    /// Order matters here: values are consumed from kir, kio and kip in stream order, so moving any
    /// read shifts what every later read receives.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        int flagKey = 12;
        base.__n5feceb66ffc86f38d952786c();
        this.ReadHeaderFlags();
        short[] instanceBytes = new short[4];
        this.kir.alib(instanceBytes);
        // Four values from kir are combined by codec.pgj into the instance count later handed to
        // ajwa.
        this.instanceCount = this.codec.pgj(instanceBytes);
        int referredCount = this.kin.msa();
        int[] referredNumbers = this.kin.msb();
        System.Collections.IList dictionaries = new System.Collections.ArrayList();
        int symbolCount = 0;
        for (int index = 0; index < referredCount; index++)
        {
            ElementBase referred = this.kir.alif(referredNumbers[index]);
            // Only referred elements whose kin.mry() returns 0 contribute symbols. Each of these
            // is cast to PageCache, so any other type here throws InvalidCastException.
            if (referred.kin.mry() == 0)
            {
                dictionaries.Add((object)referred);
                symbolCount += ((PageCache)(object)referred).EntryCount();
            }
        }

        // codeLength is the smallest n with 2^n >= symbolCount. For 5 symbols, limit runs 1, 2, 4
        // and stops at 8, giving 3; zero or one symbol gives 0.
        int codeLength = 0;
        for (int limit = 1; limit < symbolCount; limit <<= 1)
            codeLength++;

        // Symbols are laid out dictionary by dictionary in referral order, so a symbol's number is
        // its position in this combined array.
        BlockRecord[] symbols = new BlockRecord[symbolCount];
        int position = 0;
        foreach (ElementBase dictionary in dictionaries)
        {
            BlockRecord[] entries = ((PageCache)(object)dictionary).GetEntries();
            for (int entry = 0; entry < entries.Length; entry++)
                symbols[position++] = entries[entry];
        }

        int[][] firstSTable = null;
        int[][] deltaSTable = null;
        int[][] deltaTTable = null;
        int[][] refinementWidthTable = null;
        int[][] refinementHeightTable = null;
        int[][] refinementXTable = null;
        int[][] refinementYTable = null;
        int[][] refinementSizeTable = null;
        // Each selection below consumes one huffmanFlags value in a fixed order. A selection
        // matching no branch leaves that table null.
        bool useHuffman = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        if (useHuffman)
        {
            int selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                firstSTable = this.tables.aexs;
            else if (selection == 1)
                firstSTable = this.tables.aext;

            selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                deltaSTable = this.tables.aexu;
            else if (selection == 1)
                deltaSTable = this.tables.aexv;
            else if (selection == 2)
                deltaSTable = this.tables.aexw;

            selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                deltaTTable = this.tables.aexx;
            else if (selection == 1)
                deltaTTable = this.tables.aexy;
            else if (selection == 2)
                deltaTTable = this.tables.aexz;

            selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                refinementWidthTable = this.tables.aeya;
            else if (selection == 1)
                refinementWidthTable = this.tables.aeyb;

            selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                refinementHeightTable = this.tables.aeya;
            else if (selection == 1)
                refinementHeightTable = this.tables.aeyb;

            selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                refinementXTable = this.tables.aeya;
            else if (selection == 1)
                refinementXTable = this.tables.aeyb;

            selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                refinementYTable = this.tables.aeya;
            else if (selection == 1)
                refinementYTable = this.tables.aeyb;

            // Only selection 0 sets this table; any other value passes null to ajwa.
            selection = this.huffmanFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            if (selection == 0)
                refinementSizeTable = this.tables.aexn;
        }

        // Both tables have four ints per row. The symbol table gets one extra row past the last
        // symbol, used as its terminating entry.
        int[][] runCodeTable = this.partitioner.peq(36, 4);
        int[][] symbolCodeTable = this.partitioner.peq(symbolCount + 1, 4);
        if (useHuffman)
        {
            this.kir.alid();
            // Rows 0 to 31 hold literal values with a 4-bit length each. Rows 32 to 34 hold the
            // values 259, 515 and 523 with extra fields 2, 3 and 7. Row 35 is a terminator, and
            // aeyc's result replaces the table.
            for (int index = 0; index < 32; index++)
                runCodeTable[index] = new int[] { index, this.kir.alie(4), 0, 0 };
            runCodeTable[32] = new int[] { 259, this.kir.alie(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, this.kir.alie(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, this.kir.alie(4), 7, 0 };
            runCodeTable[35] = new int[] { 0, 0, this.tables.aexm };
            runCodeTable = this.tables.aeyc(runCodeTable, 35);

            for (int index = 0; index < symbolCount; index++)
                symbolCodeTable[index] = new int[] { index, 0, 0, 0 };

            int symbolIndex = 0;
            // Decoded values up to 256 are literal lengths, values 257 to 512 repeat the previous
            // length (value minus 256) times, and values above 512 write (value minus 512) zero
            // lengths. For example, 259 repeats the last length three times and 515 writes three
            // zeros. Runs are cut off at symbolCount.
            while (symbolIndex < symbolCount)
            {
                int code = this.kio.aeyc(runCodeTable).znn();
                if (code > 512)
                {
                    code -= 512;
                    while (code != 0 && symbolIndex < symbolCount)
                    {
                        symbolCodeTable[symbolIndex++][1] = 0;
                        code--;
                    }
                }
                else if (code > 256)
                {
                    // A repeat copies the earlier length, which index 0 lacks.
                    if (symbolIndex == 0)
                        throw new System.InvalidOperationException("Symbol code length repeat without a preceding length.");
                    code -= 256;
                    while (code != 0 && symbolIndex < symbolCount)
                    {
                        symbolCodeTable[symbolIndex][1] = symbolCodeTable[symbolIndex - 1][1];
                        symbolIndex++;
                        code--;
                    }
                }
                else
                {
                    symbolCodeTable[symbolIndex++][1] = code;
                }
            }

            // The extra row gets length 0 and aexm, matching the run table's terminator row.
            symbolCodeTable[symbolCount][1] = 0;
            symbolCodeTable[symbolCount][2] = this.tables.aexm;
            symbolCodeTable = this.tables.aeyc(symbolCodeTable, symbolCount);
            this.kir.alid();
        }
        else
        {
            // Without Huffman coding there is no symbol table; kip receives codeLength through zne
            // before znf is called.
            symbolCodeTable = null;
            this.kip.zne(codeLength);
            this.kip.znf();
        }

        // These region flags are read in this fixed order after the table setup.
        // refinementTemplate reaches kip.zmr only when refinement is on.
        bool useRefinement = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        int logStrips = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int referenceCorner = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int combinationOperator = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        bool transposed = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        int defaultPixel = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int offset = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int refinementTemplate = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (useRefinement)
            this.kip.zmr(refinementTemplate, (ColorPalette2)null);

        BlockRecord region = new BlockRecord(this.pfy, this.pfz, this.kip, this.kio, this.kiq);
        region.ajwa(useHuffman, useRefinement, this.instanceCount, logStrips, symbolCount, symbolCodeTable, codeLength, symbols,
            referenceCorner, combinationOperator, transposed, defaultPixel, offset,
            firstSTable, deltaSTable, deltaTTable, refinementWidthTable, refinementHeightTable, refinementXTable, refinementYTable, refinementSizeTable,
            refinementTemplate, this.refinementAtX, this.refinementAtY, this.kir);

        // When composing, the target record comes from the element kir.alia returns for kin.msc().
        // The region is combined at pga and pgb with an operation read from pgc. Otherwise the
        // region is tagged with kin.mrw() and given to kir.alib.
        if (this.composeImmediately)
        {
            PixelSink page = this.kir.alia(this.kin.msc());
            BlockRecord target = page.sgx();
            int operation = this.pgc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
            target.ajwa(region, this.pga, this.pgb, (long)operation);
        }
        else
        {
            region.ajvy = this.kin.mrw();
            this.kir.alib(region);
        }

        this.kir.alid();
    }

    /// <summary>
    /// Reads two values into regionFlags and, if the flag for key 16 is nonzero, two more into
    /// huffmanFlags. The four kiu reads alternate x then y for the first pair, then the second, and
    /// happen only with refinement on and template 0.
    /// </summary>
    private void ReadHeaderFlags()
    {
        int flagKey = 16;
        short[] flagBytes = new short[2];
        this.kir.alib(flagBytes);
        this.regionFlags.setFlags(this.codec.pgk(flagBytes));
        if (this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0)
        {
            short[] huffmanBytes = new short[2];
            this.kir.alib(huffmanBytes);
            this.huffmanFlags.setFlags(this.codec.pgk(huffmanBytes));
        }

        bool useRefinement = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        int template = this.regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (useRefinement && template == 0)
        {
            this.refinementAtX[0] = this.kiu();
            this.refinementAtY[0] = this.kiu();
            this.refinementAtX[1] = this.kiu();
            this.refinementAtY[1] = this.kiu();
        }
    }

    private FlagReader regionFlags;

    private FlagWriter huffmanFlags;

    private int instanceCount;

    /// <summary>
    /// Allocated once in the constructor and overwritten only by ReadHeaderFlags, so otherwise they
    /// keep zeros or a previous call's values.
    /// </summary>
    private short[] refinementAtX;

    private short[] refinementAtY;

    private ReferenceTable tables;

    private FlagCodec codec;

    private ArrayPartitioner partitioner;

    private bool composeImmediately;
}
