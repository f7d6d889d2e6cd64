/*
 * Decodes a region made of placed symbol bitmaps. ReadFlags fills the flag stores and adaptive
 * offsets, which Read then queries, so it must run before any GetFlagValue call in Read. Read
 * gathers symbol bitmaps from the referenced segments and either builds a Huffman code table from
 * encoded code lengths or sets up the context decoder. It passes all of this to BitmapGrid.Apply,
 * then composes the result onto a target page grid or hands it back to the handler as a numbered
 * region.
 */
using System.Collections;

internal class PageBuilder : CacheBase
{
    /// <summary>
    /// This is the main flag word, set in ReadFlags and queried for every region parameter in Read.
    /// </summary>
    PrimaryFlagStore flags;
    /// <summary>
    /// This store is filled only when the Huffman flag is set, and it is queried only inside the
    /// Huffman branch.
    /// </summary>
    SecondaryFlagStore tableFlags;
    int instanceCount;
    bool isImmediate;
    /// <summary>
    /// These hold two adaptive pixel offset pairs, read only when refinement uses template 0;
    /// otherwise they stay zero.
    /// </summary>
    short[] adaptiveX;
    short[] adaptiveY;
    TableProvider tables;
    CodeReader codeReader;
    ArrayBuilder arrayBuilder;

    public PageBuilder(BuildContext context, bool isImmediate)
        : base(context)
    {
        flags = new PrimaryFlagStore();
        tableFlags = new SecondaryFlagStore();
        adaptiveX = new short[2];
        adaptiveY = new short[2];
        tables = new TableProvider();
        codeReader = new CodeReader();
        arrayBuilder = new ArrayBuilder();
        // This value decides at the end of Read whether the region is drawn onto a page or stored.
        this.isImmediate = isImmediate;
    }

    public override void Read()
    {
        int key = 3;
        // The base header is read first, then the flags; the flag stores must be filled before any
        // flag lookup below.
        base.Read();
        ReadFlags();

        short[] header = new short[4];
        Handler.Handle(header);
        instanceCount = codeReader.ReadInt32(header);

        int referenceCount = ElementCounter.GetCount();
        int[] references = ElementCounter.GetReferences();
        IList tableSegments = new ArrayList();
        IList symbolSegments = new ArrayList();
        int symbolCount = 0;
        // Kind 0 segments supply symbols, and their block counts add up to symbolCount; kind 53
        // segments are collected apart.
        for (int index = 0; index < referenceCount; index++)
        {
            BlockDecoderBase segment = Handler.GetDecoder(references[index]);
            int kind = segment.ElementCounter.GetKind();
            if (kind == 0)
            {
                symbolSegments.Add(segment);
                symbolCount += ((ImageDataDecoder)(object)segment).GetBlockCount();
            }
            else if (kind == 53)
            {
                tableSegments.Add(segment);
            }
        }

        int codeLength = 0;
        // This finds the smallest codeLength with 2^codeLength >= symbolCount. For example, 5
        // symbols take limit through 2, 4 and 8, giving 3, while 0 or 1 symbol gives 0.
        int limit = 1;
        while (limit < symbolCount)
        {
            codeLength++;
            limit <<= 1;
        }

        int position = 0;
        // Symbols are laid out flat in segment reference order, and the position guard stops
        // copying once symbolCount entries are filled.
        BitmapGrid[] symbols = new BitmapGrid[symbolCount];
        foreach (BlockDecoderBase symbolSegment in symbolSegments)
        {
            if (symbolSegment.ElementCounter.GetKind() != 0)
            {
                continue;
            }
            BitmapGrid[] blocks = ((ImageDataDecoder)(object)symbolSegment).GetBlocks();
            for (int blockIndex = 0; blockIndex < blocks.Length && position < symbols.Length; blockIndex++)
            {
                symbols[position] = blocks[blockIndex];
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
        // This flag chooses between Huffman tables plus a built code table and the context decoder
        // with a fixed code length.
        bool useHuffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (useHuffman)
        {
            // Each selector picks one of the standard tables, read in the order fs, ds, dt, rdw,
            // rdh, rdx, rdy, size; any selector value not listed leaves that table null.
            int selector = tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selector == 0)
                fsTable = tables.TableFs1;
            else if (selector == 1)
                fsTable = tables.TableFs2;

            selector = tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selector == 0)
                dsTable = tables.TableDs1;
            else if (selector == 1)
                dsTable = tables.TableDs2;
            else if (selector == 2)
                dsTable = tables.TableDs3;

            selector = tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selector == 0)
                dtTable = tables.TableDt1;
            else if (selector == 1)
                dtTable = tables.TableDt2;
            else if (selector == 2)
                dtTable = tables.TableDt3;

            selector = tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selector == 0)
                rdwTable = tables.TableDelta1;
            else if (selector == 1)
                rdwTable = tables.TableDelta2;

            selector = tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selector == 0)
                rdhTable = tables.TableDelta1;
            else if (selector == 1)
                rdhTable = tables.TableDelta2;

            selector = tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selector == 0)
                rdxTable = tables.TableDelta1;
            else if (selector == 1)
                rdxTable = tables.TableDelta2;

            selector = tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selector == 0)
                rdyTable = tables.TableDelta1;
            else if (selector == 1)
                rdyTable = tables.TableDelta2;

            if (tableFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) == 0)
                sizeTable = tables.TableSize;
        }

        // codeTable has one extra row at index symbolCount, which is filled with the end marker
        // before BuildTable runs.
        int[][] runCodes = arrayBuilder.Create(36, 4);
        int[][] codeTable = arrayBuilder.Create(symbolCount + 1, 4);
        if (useHuffman)
        {
            // The 4-bit length fields start on a byte boundary.
            Handler.Align();
            for (int index = 0; index < 32; index++)
            {
                // Rows 0 to 31 map value index to a prefix length read from 4 bits, with no extra
                // bits.
                runCodes[index] = new int[] { index, Handler.ReadBits(4), 0, 0 };
            }
            // Rows 32 to 34 are the run codes with 2, 3 and 7 extra bits, and row 35 marks the end
            // of the table for BuildTable.
            runCodes[32] = new int[] { 259, Handler.ReadBits(4), 2, 0 };
            runCodes[33] = new int[] { 515, Handler.ReadBits(4), 3, 0 };
            runCodes[34] = new int[] { 523, Handler.ReadBits(4), 7, 0 };
            runCodes[35] = new int[] { 0, 0, tables.EndMarker };
            runCodes = tables.BuildTable(runCodes, 35);

            for (int index = 0; index < symbolCount; index++)
            {
                codeTable[index] = new int[] { index, 0, 0, 0 };
            }

            int symbolIndex = 0;
            while (symbolIndex < symbolCount)
            {
                // Values above 512 write (value - 512) zero lengths, and values from 257 to 512
                // repeat the previous length (value - 256) times, with the first symbol taking 0.
                // Lower values set one length directly. For example, 515 zeroes three symbols and
                // 259 copies the previous length three times. Runs are cut off at symbolCount.
                int code = huffmanDecoder.UseTable(runCodes).DecodeValue();
                if (code > 512)
                {
                    code -= 512;
                    while (code != 0 && symbolIndex < symbolCount)
                    {
                        codeTable[symbolIndex++][1] = 0;
                        code--;
                    }
                }
                else if (code > 256)
                {
                    code -= 256;
                    while (code != 0 && symbolIndex < symbolCount)
                    {
                        codeTable[symbolIndex][1] = symbolIndex > 0 ? codeTable[symbolIndex - 1][1] : 0;
                        symbolIndex++;
                        code--;
                    }
                }
                else
                {
                    codeTable[symbolIndex++][1] = code;
                }
            }

            // This is the sentinel row that tells BuildTable where the symbolCount real entries
            // end.
            codeTable[symbolCount][1] = 0;
            codeTable[symbolCount][2] = tables.EndMarker;
            codeTable = tables.BuildTable(codeTable, symbolCount);
            // Realigns so that the region data after the code lengths starts on a byte boundary.
            Handler.Align();
        }
        else
        {
            // Without Huffman coding, symbol IDs are decoded with codeLength bits through the
            // context decoder, which is reset here.
            codeTable = null;
            contextDecoder.SetCodeLength(codeLength);
            contextDecoder.Reset();
        }

        // These region parameters come from the same main flag word after the table setup.
        bool refine = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int logStrips = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int corner = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int transposed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        bool defaultPixel = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int combination = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int dsOffset = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (refine)
        {
            // Refinement prepares the context decoder with the chosen template and no output sink.
            contextDecoder.Prepare(refinementTemplate, (OutputSink)null);
        }

        BitmapGrid region = new BitmapGrid(owner, input, contextDecoder, huffmanDecoder, bitSource);
        // Apply receives every table, including the null ones, along with the adaptive offsets
        // filled in ReadFlags.
        region.Apply(useHuffman, refine, instanceCount, logStrips, symbolCount, codeTable, codeLength, symbols, corner, transposed, defaultPixel, combination, dsOffset, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, sizeTable, refinementTemplate, adaptiveX, adaptiveY, Handler);
        if (isImmediate)
        {
            // In immediate mode the region is combined onto the target segment's page at
            // locationX/locationY, using the operation from regionFlags.
            ObjectFactory factory = Handler.GetFactory(ElementCounter.GetTarget());
            BitmapGrid page = factory.GetGrid();
            int operation = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            page.Apply(region, locationX, locationY, (long)operation);
        }
        else
        {
            // Otherwise the region takes this segment's number so that later segments can refer to
            // it.
            region.Number = ElementCounter.GetNumber();
            Handler.Handle(region);
        }
        // Leaves the reader on a byte boundary for the next segment.
        Handler.Align();
    }

    private void ReadFlags()
    {
        int key = 15;
        short[] buffer = new short[2];
        Handler.Handle(buffer);
        // A second 16-bit word of table selectors follows only when the Huffman flag is set, so
        // the order of these reads matches the stream layout.
        int value = codeReader.ReadInt16(buffer);
        flags.setFlags(value);
        bool useHuffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (useHuffman)
        {
            short[] tableBuffer = new short[2];
            Handler.Handle(tableBuffer);
            value = codeReader.ReadInt16(tableBuffer);
            tableFlags.setFlags(value);
        }

        bool refine = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (refine && refinementTemplate == 0)
        {
            // The offsets are read interleaved as x0, y0, x1, y1.
            adaptiveX[0] = ReadShort();
            adaptiveY[0] = ReadShort();
            adaptiveX[1] = ReadShort();
            adaptiveY[1] = ReadShort();
        }
    }
}
