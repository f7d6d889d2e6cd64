/*
 * Builds a list of layout entries from a header, from entries inherited from earlier layouts and
 * from newly decoded entries, then picks which of them this layout exports. ReadHeader must run
 * first: it sets the flag bits, the row and column offset and step pairs, BlockCount and
 * ColumnCount, and Build reads all of them. Build gathers inherited entries from the dispatcher's
 * sources, decodes new entries grouped by height through either ByteDecoder tables or
 * DocumentBuilder contexts, and stores the result in blocks. The pny and pnz fields carry context
 * state, which a later layout can reuse through its lastLayout.
 */
using System;

internal partial class BlockLayout : LoopOperationBase
{

    /// <summary>
    /// The offset and step arrays have fixed sizes: four row pairs and two column pairs, matching
    /// the most values ReadHeader reads into each.
    /// </summary>
    public BlockLayout(ContentSource source)
        : base(source)
    {
        flags = new spr4568();
        tables = new TableCatalog();
        flagCodec = new CodeTable();
        tableCodec = new TablePadder();
        rowOffsets = new short[4];
        rowSteps = new short[4];
        columnOffsets = new short[2];
        columnSteps = new short[2];
    }

    /// <summary>
    /// Build overwrites BlockCount through ReadHeader, so a value set here before Build does not
    /// survive it.
    /// </summary>
    internal int get_BlockCount()
    {
        return BlockCount;
    }

    internal void set_BlockCount(int value)
    {
        BlockCount = value;
    }

    public override void Build()
    {
        ReadHeader();
        // Only sources whose Limits.mvt() is zero count, and each of them is cast to BlockLayout,
        // so any other type there throws an InvalidCastException.
        int inputCount = 0;
        int sourceCount = Limits.mvv();
        int[] sourceIds = Limits.mvw();
        for (int sourceIndex = 0; sourceIndex < sourceCount; sourceIndex++)
        {
            LoopOperationBase source = Dispatcher.anyl(sourceIds[sourceIndex]);
            if (source.Limits.mvt() == 0)
            {
                inputCount += ((BlockLayout)source).BlockCount;
            }
        }

        // codeLength is the number of bits needed to index every entry, which is the ceiling of
        // log2(total): a total of 5 runs range through 1, 2 and 4 and gives 3, and a total of 1 or
        // 0 gives 0.
        int codeLength = 0;
        for (int range = 1; range < inputCount + ColumnCount; range <<= 1)
        {
            codeLength++;
        }

        // Inherited entries fill slots 0 to inputCount-1 in source order, and new entries go at
        // inputCount plus their decode position, so references can index both with one number.
        LayoutEntry[] allEntries = new LayoutEntry[inputCount + ColumnCount];
        int entryIndex = 0;
        // Only the last matching source is kept, and its contexts are the ones reused below.
        BlockLayout lastLayout = null;
        for (int sourceIndex = 0; sourceIndex < sourceCount; sourceIndex++)
        {
            LoopOperationBase candidate = Dispatcher.anyl(sourceIds[sourceIndex]);
            if (candidate.Limits.mvt() == 0)
            {
                lastLayout = (BlockLayout)candidate;
                for (int blockIndex = 0; blockIndex < lastLayout.BlockCount; blockIndex++)
                {
                    allEntries[entryIndex++] = lastLayout.blocks[blockIndex];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2)) != 0;
        int heightSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        int widthSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        int sizeSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        int aggregateSelect = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        // A selector value that no branch matches leaves its table null; the size and aggregate
        // tables are set only when their selector is 0.
        if (huffman)
        {
            if (heightSelect == 0)
            {
                heightTable = tables.agut;
            }
            else if (heightSelect == 1)
            {
                heightTable = tables.aguu;
            }
            if (widthSelect == 0)
            {
                widthTable = tables.agur;
            }
            else if (widthSelect == 1)
            {
                widthTable = tables.agus;
            }
            if (sizeSelect == 0)
            {
                sizeTable = tables.aguq;
            }
            if (aggregateSelect == 0)
            {
                aggregateTable = tables.aguq;
            }
        }

        int reuseContext = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        // Without tables, the DocumentBuilder is prepared with the template and either the last
        // layout's pny context or none, then with the index code length.
        if (!huffman)
        {
            if (reuseContext != 0 && lastLayout != null)
            {
                DocumentBuilder.aawl(template, lastLayout.pny);
            }
            else
            {
                DocumentBuilder.aawl(template, (ResourceHandle)null);
            }
            DocumentBuilder.aawl(codeLength);
            DocumentBuilder.aawm();
        }

        int refine = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        int refineTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (refine != 0)
        {
            if (reuseContext != 0 && lastLayout != null)
            {
                DocumentBuilder.aavy(refineTemplate, lastLayout.pnz);
            }
            else
            {
                DocumentBuilder.aavy(refineTemplate, (ResourceHandle)null);
            }
        }

        // widths is indexed by the overall decode position, not by the position within a height
        // class, so slicing below can use the same index as allEntries.
        int[] widths = new int[ColumnCount];
        int height = 0;
        int decoded = 0;
        // Each outer pass is one height class, and heights add up: deltas of 5 and then 3 give
        // classes of height 5 and 8.
        while (decoded < ColumnCount)
        {
            int heightDelta = huffman
                ? ByteDecoder.agvf(heightTable).aawu()
                : DocumentBuilder.aavy(DocumentBuilder.aavx()).aawu();
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstIndex = decoded;
            // Widths add up within a class and restart at 0 for each class; the loop ends when the
            // width source's aawv() returns false.
            while (true)
            {
                spr2994 widthSource = huffman
                    ? ByteDecoder.agvf(widthTable)
                    : DocumentBuilder.aavy(DocumentBuilder.aavy());
                if (!widthSource.aawv())
                {
                    break;
                }
                width += widthSource.aawu();
                // Without refinement, only the width is recorded here, and the entries are cut
                // later from one shared bitmap for the class.
                if (refine == 0)
                {
                    widths[decoded] = width;
                    totalWidth += width;
                }
                else if (refine == 1)
                {
                    int instanceCount = huffman
                        ? ByteDecoder.agvf(aggregateTable).aawu()
                        : DocumentBuilder.aavy(DocumentBuilder.aawa()).aawu();
                    // A count of 1 builds one entry refined from a single earlier entry moved by
                    // deltaX and deltaY; any other count builds an aggregate entry from
                    // instanceCount parts.
                    if (instanceCount == 1)
                    {
                        int referenceIndex;
                        int deltaX;
                        int deltaY;
                        if (huffman)
                        {
                            referenceIndex = Dispatcher.anyk(codeLength);
                            deltaX = ByteDecoder.agvf(tables.agve).aawu();
                            deltaY = ByteDecoder.agvf(tables.agve).aawu();
                            Dispatcher.anyj();
                            DocumentBuilder.aawm();
                        }
                        else
                        {
                            referenceIndex = (int)DocumentBuilder.aawl((long)codeLength, DocumentBuilder.aawk());
                            deltaX = DocumentBuilder.aavy(DocumentBuilder.aawf()).aawu();
                            deltaY = DocumentBuilder.aavy(DocumentBuilder.aawg()).aawu();
                        }
                        // referenceIndex can name any entry already stored, inherited or new, and
                        // a value outside the array throws an IndexOutOfRangeException.
                        LayoutEntry reference = allEntries[referenceIndex];
                        LayoutEntry refined = new LayoutEntry(width, height, DocumentBuilder, ByteDecoder, kjg);
                        refined.amiw(refineTemplate, false, reference, deltaX, deltaY, columnOffsets, columnSteps);
                        allEntries[inputCount + decoded] = refined;
                    }
                    else
                    {
                        LayoutEntry aggregate = new LayoutEntry(width, height, DocumentBuilder, ByteDecoder, kjg);
                        aggregate.amiw(huffman, true, instanceCount, 0, inputCount + decoded, (int[][])null, codeLength, allEntries, 0, 0, false, 1, 0, tables.aguv, tables.agux, tables.agva, tables.agve, tables.agve, tables.agve, tables.agve, tables.aguq, refineTemplate, columnOffsets, columnSteps, Dispatcher);
                        allEntries[inputCount + decoded] = aggregate;
                    }
                }
                else
                {
                    LayoutEntry plain = new LayoutEntry(width, height, DocumentBuilder, ByteDecoder, kjg);
                    plain.amiw(false, template, false, false, (LayoutEntry)null, rowOffsets, rowSteps, 0);
                    allEntries[inputCount + decoded] = plain;
                }
                decoded++;
            }

            // With tables and no refinement, the whole class is decoded as one bitmap totalWidth
            // wide, which is then cut into one entry per width.
            if (huffman && refine == 0)
            {
                int packedSize = ByteDecoder.agvf(sizeTable).aawu();
                Dispatcher.anyj();
                LayoutEntry collective = new LayoutEntry(totalWidth, height, DocumentBuilder, ByteDecoder, kjg);
                // A nonzero packedSize means the collective bitmap is decoded by amiw; zero means
                // raw bytes follow and are unpacked bit by bit below.
                if (packedSize != 0)
                {
                    collective.amiw(true, 0, false, false, (LayoutEntry)null, (short[])null, (short[])null, packedSize);
                }
                else
                {
                    int tailBits = totalWidth % 8;
                    // Each row is padded to whole bytes: a totalWidth of 13 and a height of 2 give
                    // 2 bytes per row and a byteCount of 4.
                    int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
                    int byteCount = height * (totalWidth + 7 >> 3);
                    short[] packed = new short[byteCount];
                    Dispatcher.anyh(packed);
                    short[][] rows = tableCodec.pns(height, rowBytes);
                    int position = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            rows[row][column] = packed[position];
                            position++;
                        }
                    }

                    // x and y are pixel cursors; y moves on and x goes back to 0 only after the
                    // last byte of a row, so padding bits are never written.
                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            short current = rows[row][column];
                            if (column != rowBytes - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    // Bits are taken most significant first, so bit 7 of each byte
                                    // is the leftmost pixel.
                                    short mask = (short)(1 << bit);
                                    int value = (current & mask) >> bit;
                                    collective.amiw(x, y, value);
                                    x++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= tailBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int value = (current & mask) >> bit;
                                    collective.amiw(x, y, value);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // The slices sit side by side: widths of 4 and 6 give entries at x 0 with width 4
                // and at x 4 with width 6, all with the class height.
                int offset = 0;
                for (int index = firstIndex; index < decoded; index++)
                {
                    allEntries[inputCount + index] = collective.amiw(offset, 0, widths[index], height);
                    offset += widths[index];
                }
            }
        }

        // Run lengths alternate between skipping and exporting, starting with a skip: with 5
        // entries, runs of 2 and 3 skip entries 0 and 1 and export entries 2 to 4.
        blocks = new LayoutEntry[BlockCount];
        int exportIndex = 0;
        int currentIndex = 0;
        bool exporting = false;
        while (currentIndex < inputCount + ColumnCount)
        {
            int runLength = huffman
                ? ByteDecoder.agvf(tables.aguq).aawu()
                : DocumentBuilder.aavy(DocumentBuilder.aavz()).aawu();
            if (exporting)
            {
                for (int run = 0; run < runLength; run++)
                {
                    blocks[exportIndex++] = allEntries[currentIndex++];
                }
            }
            else
            {
                currentIndex += runLength;
            }
            exporting = !exporting;
        }

        // Only context-coded layouts with this flag equal to 1 replace pny, and pnz only when
        // refinement is 1, with the result of aawr(); a later layout can then reuse them through
        // lastLayout.
        int retainContext = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 2));
        if (!huffman && retainContext == 1)
        {
            pny = pny.aawr();
            if (refine == 1)
            {
                pnz = pnz.aawr();
            }
        }
        Dispatcher.anyj();
    }

    /// <summary>
    /// Reads the header in a fixed order: two values for the flag bits, then the row pairs, then
    /// the column pairs, then four values each for the exported count and the new count.
    /// </summary>
    private void ReadHeader()
    {
        short[] header = new short[2];
        Dispatcher.anyh(header);
        int headerFlags = flagCodec.ppk(header);
        flags.setFlags(headerFlags);
        int coding = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        int templateKind = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        // Each kjk() call consumes the next value, and values go offset then step in turn; a
        // nonzero templateKind reads one pair, otherwise four pairs are read.
        if (coding == 0)
        {
            if (templateKind != 0)
            {
                rowOffsets[0] = kjk();
                rowSteps[0] = kjk();
            }
            else
            {
                rowOffsets[0] = kjk();
                rowSteps[0] = kjk();
                rowOffsets[1] = kjk();
                rowSteps[1] = kjk();
                rowOffsets[2] = kjk();
                rowSteps[2] = kjk();
                rowOffsets[3] = kjk();
                rowSteps[3] = kjk();
            }
        }

        int refine = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        int refineTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 11));
        // Column pairs are read only when refinement is on and its template is 0; otherwise the
        // columns keep the zeros they were given at construction.
        if (refine != 0 && refineTemplate == 0)
        {
            columnOffsets[0] = kjk();
            columnSteps[0] = kjk();
            columnOffsets[1] = kjk();
            columnSteps[1] = kjk();
        }

        short[] exportedCount = new short[4];
        Dispatcher.anyh(exportedCount);
        int blockTotal = flagCodec.ppj(exportedCount);
        BlockCount = blockTotal;
        short[] newCount = new short[4];
        Dispatcher.anyh(newCount);
        int columnTotal = flagCodec.ppj(newCount);
        ColumnCount = columnTotal;
    }

    /// <summary>
    /// Returns the array that Build produced, which is null until Build has run.
    /// </summary>
    public LayoutEntry[] GetBlocks()
    {
        return blocks;
    }
}
