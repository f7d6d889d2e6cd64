/*
 * Decodes a region segment: after the base decode it reads header flags, a four-byte instance
 * count, and the symbols of each referred segment of type 0. When the Huffman flag is set, it
 * picks fixed code tables from the table flags and reads run-length coded per-symbol code lengths;
 * otherwise it sets the arithmetic decoder's code length and resets its contexts. It then fills a
 * ContextState from these values and either merges it into the page region's state at X, Y or
 * passes it on with its page association. ReadHeader runs first because it loads the flags that
 * every later lookup reads.
 */
using System.Collections;
using LanvoDex.Actions;

internal class HuffmanDecoder : RegionDecoderBase
{
    /// <summary>
    /// Loaded from the first two header bytes in ReadHeader; every flag lookup in Decode reads from
    /// it.
    /// </summary>
    private FlagStore headerFlags;
    /// <summary>
    /// Loaded from two more bytes only when the Huffman flag is set, and queried only under that
    /// same flag.
    /// </summary>
    private FlagBuffer tableFlags;
    private int instanceCount;
    /// <summary>
    /// Chooses at the end of Decode between merging the result into the page region and passing it
    /// on with its page association.
    /// </summary>
    private bool isImmediate;
    /// <summary>
    /// Two offset pairs read by ReadAtPixel only for refinement with template 0; otherwise they
    /// stay zero from construction and are still passed to the state.
    /// </summary>
    private short[] atX;
    private short[] atY;
    private CodeTable codeTables;
    private BitCodeReader bitReader;
    private BlockGrid grid;

    public HuffmanDecoder(DecodingContext context, bool isImmediate)
        : base(context)
    {
        headerFlags = new FlagStore();
        tableFlags = new FlagBuffer();
        atX = new short[2];
        atY = new short[2];
        codeTables = new CodeTable();
        bitReader = new BitCodeReader();
        grid = new BlockGrid();
        this.isImmediate = isImmediate;
    }

    public override void Decode()
    {
        const int stringKey = 9;

        base.Decode();
        ReadHeader();

        short[] countBytes = new short[4];
        Diagnostics.Read(countBytes);
        // The four bytes are joined into one int that state.Apply receives as the instance count.
        instanceCount = bitReader.ToInt32(countBytes);

        int referredCount = Limits.GetReferredCount();
        int[] referredNumbers = Limits.GetReferredNumbers();
        ArrayList sources = new ArrayList();
        int symbolCount = 0;
        // Only referred segments whose type is 0 are cast to TileDecoder, and symbolCount sums
        // their Count() values to size the symbols array.
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase segment = Diagnostics.GetSegment(referredNumbers[index]);
            if (segment.Limits.GetSegmentType() == 0)
            {
                sources.Add(segment);
                symbolCount += ((TileDecoder)segment).Count();
            }
        }

        int codeLength = 0;
        int capacity = 1;
        // Finds the smallest bit count whose power of two covers symbolCount: for 5 symbols
        // capacity goes 1, 2, 4, 8 and codeLength ends at 3, while 0 or 1 symbols give 0.
        while (capacity < symbolCount)
        {
            codeLength++;
            capacity <<= 1;
        }

        int symbolIndex = 0;
        ContextState[] symbols = new ContextState[symbolCount];
        // The copy relies on each source's GetSegments() length matching its Count(); a longer
        // array would run past the end of symbols.
        foreach (DecoderBase source in sources)
        {
            if (source.Limits.GetSegmentType() == 0)
            {
                ContextState[] segments = ((TileDecoder)source).GetSegments();
                for (int i = 0; i < segments.Length; i++)
                {
                    symbols[symbolIndex] = segments[i];
                    symbolIndex++;
                }
            }
        }

        // All eight tables stay null unless the Huffman flag is set, and a selection value not
        // matched below also leaves its table null.
        int[][] fsTable = null;
        int[][] dsTable = null;
        int[][] dtTable = null;
        int[][] rdwTable = null;
        int[][] rdhTable = null;
        int[][] rdxTable = null;
        int[][] rdyTable = null;
        int[][] rsizeTable = null;

        bool useHuffman = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        if (useHuffman)
        {
            int fsSelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (fsSelection == 0)
                fsTable = codeTables.TableB6;
            else if (fsSelection == 1)
                fsTable = codeTables.TableB7;

            int dsSelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (dsSelection == 0)
                dsTable = codeTables.TableB8;
            else if (dsSelection == 1)
                dsTable = codeTables.TableB9;
            else if (dsSelection == 2)
                dsTable = codeTables.TableB10;

            int dtSelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (dtSelection == 0)
                dtTable = codeTables.TableB11;
            else if (dtSelection == 1)
                dtTable = codeTables.TableB12;
            else if (dtSelection == 2)
                dtTable = codeTables.TableB13;

            int rdwSelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (rdwSelection == 0)
                rdwTable = codeTables.TableB14;
            else if (rdwSelection == 1)
                rdwTable = codeTables.TableB15;

            int rdhSelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (rdhSelection == 0)
                rdhTable = codeTables.TableB14;
            else if (rdhSelection == 1)
                rdhTable = codeTables.TableB15;

            int rdxSelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (rdxSelection == 0)
                rdxTable = codeTables.TableB14;
            else if (rdxSelection == 1)
                rdxTable = codeTables.TableB15;

            int rdySelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (rdySelection == 0)
                rdyTable = codeTables.TableB14;
            else if (rdySelection == 1)
                rdyTable = codeTables.TableB15;

            int rsizeSelection = tableFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            // Only selection 0 picks a table here; any other value leaves rsizeTable null.
            if (rsizeSelection == 0)
                rsizeTable = codeTables.TableB1;
        }

        // Both grids are allocated on either path; the symbol grid has one extra row for the
        // terminator.
        int[][] runCodeTable = grid.Create(36, 4);
        int[][] symbolCodeTable = grid.Create(symbolCount + 1, 4);

        if (useHuffman)
        {
            // Table data starts on a byte boundary; rows 0–31 map run codes 0–31 to themselves,
            // each with a 4-bit prefix length read from the stream.
            Diagnostics.Align();
            for (int i = 0; i < 32; i++)
            {
                int[] row = new int[4];
                row[0] = i;
                row[1] = Diagnostics.ReadBits(4);
                runCodeTable[i] = row;
            }

            int[] repeatPrevious = new int[4];
            // The value 259 falls in the 257–512 band that the loop below treats as repeating the
            // previous length.
            repeatPrevious[0] = 259;
            repeatPrevious[1] = Diagnostics.ReadBits(4);
            repeatPrevious[2] = 2;
            runCodeTable[32] = repeatPrevious;

            int[] shortZeroRun = new int[4];
            // The values 515 and 523 lie above 512, the band the loop decodes as a run of zero
            // lengths.
            shortZeroRun[0] = 515;
            shortZeroRun[1] = Diagnostics.ReadBits(4);
            shortZeroRun[2] = 3;
            runCodeTable[33] = shortZeroRun;

            int[] longZeroRun = new int[4];
            longZeroRun[0] = 523;
            longZeroRun[1] = Diagnostics.ReadBits(4);
            longZeroRun[2] = 7;
            runCodeTable[34] = longZeroRun;

            // The terminator row closes the table, and Build receives 35 as the count of real rows
            // before it.
            int[] lastRow = new int[3];
            lastRow[2] = codeTables.Terminator;
            runCodeTable[35] = lastRow;
            runCodeTable = codeTables.Build(runCodeTable, 35);

            for (int i = 0; i < symbolCount; i++)
            {
                int[] row = new int[4];
                row[0] = i;
                symbolCodeTable[i] = row;
            }

            int position = 0;
            while (position < symbolCount)
            {
                // Each decoded value sets one length if it is 256 or less, repeats the previous
                // length value − 256 times, or writes value − 512 zeros; for example 259 copies
                // the previous length into the next three entries, and 515 writes three zeros.
                int runCode = Huffman.Decode(runCodeTable).GetValue();
                if (runCode <= 256)
                {
                    symbolCodeTable[position++][1] = runCode;
                }
                else if (runCode <= 512)
                {
                    runCode -= 256;
                    // The position check stops a run at symbolCount, so an overlong run is cut
                    // short instead of writing past the table.
                    while (runCode != 0 && position < symbolCount)
                    {
                        symbolCodeTable[position][1] = symbolCodeTable[position - 1][1];
                        position++;
                        runCode--;
                    }
                }
                else
                {
                    runCode -= 512;
                    while (runCode != 0 && position < symbolCount)
                    {
                        symbolCodeTable[position++][1] = 0;
                        runCode--;
                    }
                }
            }

            // The extra row gets length 0 and the terminator marker before Build turns the lengths
            // into codes.
            symbolCodeTable[symbolCount][1] = 0;
            symbolCodeTable[symbolCount][2] = codeTables.Terminator;
            symbolCodeTable = codeTables.Build(symbolCodeTable, symbolCount);
            Diagnostics.Align();
        }
        else
        {
            // In arithmetic mode there is no symbol code table; codeLength gives the bit width
            // used for symbol IDs instead.
            symbolCodeTable = null;
            Arithmetic.SetCodeLength(codeLength);
            Arithmetic.ResetContexts();
        }

        bool useRefinement = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int logStrips = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int referenceCorner = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int combinationOperator = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        bool transposed = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int defaultPixel = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int dsOffset = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int refinementTemplate = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey));

        if (useRefinement)
        {
            // The refinement decoder is set up with the template and no output sink only when
            // refinement is on.
            Arithmetic.Initialize(refinementTemplate, (OutputSink)null);
        }

        // The state is sized to this region's Width and Height and receives the decoders from the
        // base class.
        ContextState state = new ContextState(Width, Height, Arithmetic, Huffman, Refinement);
        state.Apply(useHuffman, useRefinement, instanceCount, logStrips, symbolCount, symbolCodeTable,
            codeLength, symbols, referenceCorner, combinationOperator, transposed, defaultPixel, dsOffset,
            fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, rsizeTable,
            refinementTemplate, atX, atY, Diagnostics);

        if (isImmediate)
        {
            // The page region's state is found by this segment's page number, and the new result
            // is combined at X, Y using the operator from the region flags.
            RegionInfo region = Diagnostics.GetRegion(Limits.GetPageNumber());
            ContextState pageState = region.GetState();
            int combination = RegionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            pageState.Apply(state, X, Y, (long)combination);
        }
        else
        {
            // Otherwise the state takes the page association and is handed to Diagnostics.Read.
            state.Info = Limits.GetPageAssociation();
            Diagnostics.Read(state);
        }

        // Leaves the stream on a byte boundary for whatever is read next.
        Diagnostics.Align();
    }

    private void ReadHeader()
    {
        const int stringKey = 14;

        short[] flagBytes = new short[2];
        Diagnostics.Read(flagBytes);
        int flags = bitReader.ToInt16(flagBytes);
        headerFlags.setFlags(flags);

        // The table-flags word is present only when the Huffman flag is set, so its two bytes are
        // read only then.
        bool useHuffman = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        if (useHuffman)
        {
            short[] tableBytes = new short[2];
            Diagnostics.Read(tableBytes);
            flags = bitReader.ToInt16(tableBytes);
            tableFlags.setFlags(flags);
        }

        bool useRefinement = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int refinementTemplate = headerFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        // Four pixel offsets follow only for refinement with template 0, and they are read in the
        // order x0, y0, x1, y1.
        if (useRefinement && refinementTemplate == 0)
        {
            atX[0] = ReadAtPixel();
            atY[0] = ReadAtPixel();
            atX[1] = ReadAtPixel();
            atY[1] = ReadAtPixel();
        }
    }
}
