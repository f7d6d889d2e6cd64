/*
 * Decodes a collection of bitmap segments from the stream read by ActionRunner and exposes the
 * exported ones through GetSegments. Decode first calls ReadHeader, which fills the flags, the
 * adaptive offsets, the exported count (height) and the new-entry count. It then gathers input
 * segments from referred EntryCollection blocks into one array and appends the newly decoded
 * segments after them. New entries are decoded in groups of equal height, through PageIndex or,
 * when the huffman flag is set, through tables via PageSizeCalc; they may also be built by
 * refining or aggregating earlier entries. Alternating run lengths then choose which entries
 * become this collection's segments, and later collections can reuse the contexts it stores.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class EntryCollection : Block
{
    /// <summary>
    /// Number of segments this collection exports. ReadHeader sets it, and later collections that
    /// refer to this one add it up to size their input.
    /// </summary>
    private int height;
    /// <summary>
    /// Number of entries newly decoded here, read from the header after the exported count.
    /// </summary>
    private int newCount;
    /// <summary>
    /// Exported segments, sized by height; null until Decode has run.
    /// </summary>
    private Segment[] segments;
    private FlagReader flags;
    /// <summary>
    /// Kept after Decode when retain is 1 on the non-huffman path; a later referring collection
    /// passes these to PageIndex when its contextUsed flag is set.
    /// </summary>
    internal Output genericContext;
    internal Output refinementContext;
    private TableEditor standardTables;
    private BitPacker packer;
    private GridBuilder grid;
    /// <summary>
    /// Generic-template offsets: all four pairs are read when the template is 0, otherwise only the
    /// first pair.
    /// </summary>
    private short[] atX;
    private short[] atY;
    /// <summary>
    /// Refinement offsets, read only when refinement is on and its template is 0.
    /// </summary>
    private short[] refinementAtX;
    private short[] refinementAtY;

    internal int GetHeight()
    {
        return height;
    }

    internal void SetHeight(int value)
    {
        height = value;
    }

    public EntryCollection(ExecutionContext context) : base(context)
    {
        flags = new FlagReader();
        standardTables = new TableEditor();
        packer = new BitPacker();
        grid = new GridBuilder();
        atX = new short[4];
        atY = new short[4];
        refinementAtX = new short[2];
        refinementAtY = new short[2];
    }

    /// <summary>
    /// Runs only after the referred blocks are decoded, since it reads their height and segments.
    /// The stream is consumed in order: header, class data, export runs, then the final akvx().
    /// </summary>
    public override void Decode()
    {
        ReadHeader();
        IList tableSegments = new ArrayList();
        int inputCount = 0;
        // The first pass counts input entries: type-0 blocks add their exported height, and
        // type-53 blocks are gathered into tableSegments.
        int referredCount = CountSource.mld();
        int[] referredNumbers = CountSource.mle();
        for (int e = 0; e < referredCount; e++)
        {
            Block referred = ActionRunner.akvz(referredNumbers[e]);
            int type = referred.CountSource.mlb();
            if (type == 0)
            {
                inputCount += ((EntryCollection)referred).height;
            }
            else if (type == 53)
            {
                tableSegments.Add(referred);
            }
        }

        // codeLength is the smallest n with 2^n >= total entries. For 5 entries, i runs 1, 2, 4,
        // 8, giving 3; for 1 or 0 entries it stays 0.
        int codeLength = 0;
        int i;
        for (i = 1; i < inputCount + newCount; i <<= 1)
        {
            codeLength++;
        }

        // Inputs fill indexes 0 to inputCount-1 in referral order, and new entries go at
        // inputCount+i, so symbolId and the export runs both address this layout.
        Segment[] symbols = new Segment[inputCount + newCount];
        int symbolCount = 0;
        // The last type-0 block referred to supplies the contexts that are reused when contextUsed
        // is set.
        EntryCollection lastDictionary = null;
        for (i = 0; i < referredCount; i++)
        {
            Block referred = ActionRunner.akvz(referredNumbers[i]);
            if (referred.CountSource.mlb() == 0)
            {
                lastDictionary = (EntryCollection)referred;
                for (int p = 0; p < lastDictionary.height; p++)
                {
                    symbols[symbolCount++] = lastDictionary.segments[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // With huffman set, selections 0 and 1 pick standard tables; any other value leaves that
        // table null.
        bool huffman = flags.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        int heightSelection = flags.GetFlagValue(PdfNamedAction.b("", 5));
        int widthSelection = flags.GetFlagValue(PdfNamedAction.b("", 5));
        int sizeSelection = flags.GetFlagValue(PdfNamedAction.b("", 5));
        int aggregateSelection = flags.GetFlagValue(PdfNamedAction.b("", 5));
        i = 0;
        if (huffman)
        {
            if (heightSelection == 0)
                heightTable = standardTables.aeik;
            else if (heightSelection == 1)
                heightTable = standardTables.aeil;

            if (widthSelection == 0)
                widthTable = standardTables.aeii;
            else if (widthSelection == 1)
                widthTable = standardTables.aeij;

            if (sizeSelection == 0)
                sizeTable = standardTables.aeih;

            if (aggregateSelection == 0)
                aggregateTable = standardTables.aeih;
        }

        int contextUsed = flags.GetFlagValue(PdfNamedAction.b("", 5));
        int template = flags.GetFlagValue(PdfNamedAction.b("", 5));
        // Without huffman, contexts are seeded from the last dictionary or started fresh, then
        // codeLength is passed before yzs().
        if (!huffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
                PageIndex.yzr(template, lastDictionary.genericContext);
            else
                PageIndex.yzr(template, (Output)null);
            PageIndex.yzr(codeLength);
            PageIndex.yzs();
        }

        int refinement = flags.GetFlagValue(PdfNamedAction.b("", 5));
        int refinementTemplate = flags.GetFlagValue(PdfNamedAction.b("", 5));
        // Refinement contexts follow the same reuse rule as the generic ones.
        if (refinement != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
                PageIndex.yze(refinementTemplate, lastDictionary.refinementContext);
            else
                PageIndex.yze(refinementTemplate, (Output)null);
        }

        // widths is filled only on the huffman path without refinement, where it slices the shared
        // class bitmap.
        int[] widths = new int[newCount];
        int classHeight = 0;
        i = 0;
        // Each outer pass decodes one height class: a height delta is added to classHeight, then
        // width deltas are read until zab() returns false, each producing one entry.
        while (i < newCount)
        {
            int deltaHeight = 0;
            if (!huffman)
                deltaHeight = PageIndex.yze(PageIndex.yzd()).zaa();
            else
                deltaHeight = PageSizeCalc.aeiw(heightTable).zaa();
            classHeight += deltaHeight;
            int symbolWidth = 0;
            // symbolWidth carries across the class, so each width is a delta from the previous
            // one; deltas 4 and 2 give widths 4 and 6, and a totalWidth of 10 on the huffman path.
            int totalWidth = 0;
            int firstIndex = i;

            while (true)
            {
                int deltaWidth = 0;
                ValueReader reader;
                if (!huffman)
                    reader = PageIndex.yze(PageIndex.yze());
                else
                    reader = PageSizeCalc.aeiw(widthTable);
                if (!reader.zab())
                    break;

                deltaWidth = reader.zaa();
                symbolWidth += deltaWidth;

                // An entry is formed in one of three ways: its width is recorded for the shared
                // bitmap, it is refined or aggregated from earlier entries, or it is decoded
                // directly with the generic template.
                if (huffman && refinement == 0)
                {
                    widths[i] = symbolWidth;
                    totalWidth += symbolWidth;
                }
                else if (refinement == 1)
                {
                    int instanceCount = 0;
                    if (!huffman)
                        instanceCount = PageIndex.yze(PageIndex.yzg()).zaa();
                    else
                        instanceCount = PageSizeCalc.aeiw(aggregateTable).zaa();

                    // An instance count other than 1 builds the entry from several existing
                    // entries; exactly 1 refines a single reference entry by an offset.
                    if (instanceCount != 1)
                    {
                        Segment aggregate = new Segment(symbolWidth, classHeight, PageIndex, PageSizeCalc, PageLimit);
                        aggregate.ajjz(huffman, true, instanceCount, 0, inputCount + i, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0,
                            standardTables.aeim, standardTables.aeio, standardTables.aeir, standardTables.aeiv, standardTables.aeiv,
                            standardTables.aeiv, standardTables.aeiv, standardTables.aeih, refinementTemplate, refinementAtX, refinementAtY, ActionRunner);
                        symbols[inputCount + i] = aggregate;
                    }
                    else
                    {
                        int symbolId = 0;
                        int offsetX = 0;
                        int offsetY = 0;
                        if (!huffman)
                        {
                            // The reference index is read with codeLength bits, so it can point at
                            // any input entry or any new entry already decoded.
                            symbolId = (int)PageIndex.yzr((long)codeLength, PageIndex.yzq());
                            offsetX = PageIndex.yze(PageIndex.yzl()).zaa();
                            offsetY = PageIndex.yze(PageIndex.yzm()).zaa();
                        }
                        else
                        {
                            // On the huffman path, the index and offsets come from the stream and
                            // tables, then akvx() and yzs() run before refinement decoding.
                            symbolId = ActionRunner.akvy(codeLength);
                            offsetX = PageSizeCalc.aeiw(standardTables.aeiv).zaa();
                            offsetY = PageSizeCalc.aeiw(standardTables.aeiv).zaa();
                            ActionRunner.akvx();
                            PageIndex.yzs();
                        }
                        Segment reference = symbols[symbolId];
                        Segment refined = new Segment(symbolWidth, classHeight, PageIndex, PageSizeCalc, PageLimit);
                        refined.ajjz(refinementTemplate, false, reference, offsetX, offsetY, refinementAtX, refinementAtY);
                        symbols[inputCount + i] = refined;
                    }
                }
                else
                {
                    Segment symbol = new Segment(symbolWidth, classHeight, PageIndex, PageSizeCalc, PageLimit);
                    symbol.ajjz(false, template, false, false, (Segment)null, atX, atY, 0);
                    symbols[inputCount + i] = symbol;
                }
                i++;
            }

            // After a huffman class without refinement, one bitmap of totalWidth by classHeight
            // holds all of the class's entries side by side.
            if (huffman && refinement == 0)
            {
                int bitmapSize = PageSizeCalc.aeiw(sizeTable).zaa();
                ActionRunner.akvx();
                Segment collective = new Segment(totalWidth, classHeight, PageIndex, PageSizeCalc, PageLimit);
                // A non-zero size decodes the bitmap through ajjz with that size; zero means the
                // bitmap is stored as raw bytes.
                if (bitmapSize != 0)
                {
                    collective.ajjz(true, 0, false, false, (Segment)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    // Rows are padded to whole bytes: totalWidth 10 and classHeight 3 give
                    // bytesPerRow 2 and dataSize 6.
                    int spareBits = totalWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    int dataSize = classHeight * ((totalWidth + 7) >> 3);
                    short[] data = new short[dataSize];
                    ActionRunner.akvv(data);
                    short[][] rows = grid.oxf(classHeight, bytesPerRow);
                    int index = 0;
                    // Copies the flat byte data into a row-by-column grid before the bits are
                    // unpacked.
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = data[index];
                            index++;
                        }
                    }

                    int y = 0;
                    int x = 0;
                    // Bits are unpacked most significant first; x resets and y advances after each
                    // row's last byte.
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            if (column == bytesPerRow - 1)
                            {
                                short lastByte = rows[row][column];
                                for (int bit = 7; bit >= spareBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int value = (lastByte & mask) >> bit;
                                    collective.ajjz(x, y, value);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                            else
                            {
                                short currentByte = rows[row][column];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int value = (currentByte & mask) >> bit;
                                    collective.ajjz(x, y, value);
                                    x++;
                                }
                            }
                        }
                    }
                }

                // Slices the class bitmap by a running offset: widths 3 and 5 give regions
                // starting at x 0 and x 3.
                int offset = 0;
                for (int k = firstIndex; k < i; k++)
                {
                    symbols[inputCount + k] = collective.ajjz(offset, 0, widths[k], classHeight);
                    offset += widths[k];
                }
            }
        }

        segments = new Segment[height];
        int exportIndex = 0;
        bool export = false;
        i = 0;
        // Export runs alternate, starting with a skip: runs 2 and 3 skip entries 0–1 and export
        // entries 2–4, in index order.
        while (i < inputCount + newCount)
        {
            int runLength = 0;
            if (!huffman)
                runLength = PageIndex.yze(PageIndex.yzf()).zaa();
            else
                runLength = PageSizeCalc.aeiw(standardTables.aeih).zaa();

            if (export)
            {
                for (int r = 0; r < runLength; r++)
                {
                    segments[exportIndex++] = symbols[i++];
                }
            }
            else
            {
                i += runLength;
            }
            export = !export;
        }

        // With retain 1 on the non-huffman path, the contexts are replaced by the yzx() results so
        // later collections can reuse them.
        int retain = flags.GetFlagValue(PdfNamedAction.b("", 5));
        if (!huffman && retain == 1)
        {
            genericContext = genericContext.yzx();
            if (refinement == 1)
                refinementContext = refinementContext.yzx();
        }
        ActionRunner.akvx();
    }

    /// <summary>
    /// Reads in stream order: two flag bytes, the offsets they call for, then the 4-byte exported
    /// count and the 4-byte new count; changing this order would misalign every later read.
    /// </summary>
    private void ReadHeader()
    {
        short[] flagBytes = new short[2];
        ActionRunner.akvv(flagBytes);
        int flagValue = packer.oyz(flagBytes);
        flags.setFlags(flagValue);
        int huffman = flags.GetFlagValue(PdfNamedAction.b("", 13));
        int template = flags.GetFlagValue(PdfNamedAction.b("", 13));
        // Offsets are read only when huffman is 0.
        if (huffman == 0)
        {
            if (template == 0)
            {
                atX[0] = kbx();
                atY[0] = kbx();
                atX[1] = kbx();
                atY[1] = kbx();
                atX[2] = kbx();
                atY[2] = kbx();
                atX[3] = kbx();
                atY[3] = kbx();
            }
            else
            {
                atX[0] = kbx();
                atY[0] = kbx();
            }
        }

        int refinement = flags.GetFlagValue(PdfNamedAction.b("", 13));
        int refinementTemplate = flags.GetFlagValue(PdfNamedAction.b("", 13));
        if (refinement != 0 && refinementTemplate == 0)
        {
            refinementAtX[0] = kbx();
            refinementAtY[0] = kbx();
            refinementAtX[1] = kbx();
            refinementAtY[1] = kbx();
        }

        short[] exportedBytes = new short[4];
        ActionRunner.akvv(exportedBytes);
        // The exported count becomes height, which also sizes segments in Decode.
        int exported = packer.oyy(exportedBytes);
        height = exported;
        short[] newBytes = new short[4];
        ActionRunner.akvv(newBytes);
        int count = packer.oyy(newBytes);
        newCount = count;
    }

    /// <summary>
    /// Returns only the exported entries, not the full combined array.
    /// </summary>
    public Segment[] GetSegments()
    {
        return segments;
    }
}
