/*
 * Decodes a layout node's list of RecordEntry items from bit-level readers. The constructor
 * creates the flag source, table source, bit coder, grid factory and the margin and offset arrays.
 * ArrangeItems must start with ReadHeader, which loads the flags and sets piq and pir. It then
 * collects the entries already held by child LayoutNodes and decodes pir new entries row by row,
 * reading either through tables from piw via kiu or directly through kiv. Finally it keeps
 * alternating runs of the combined entries in pis, which other nodes and GetItems read.
 */
using System;
using System.Collections;

internal partial class LayoutNode : LayoutBase
{
    /// <summary>
    /// piq is set by ReadHeader and sizes pis in ArrangeItems; SetLevel changes the value without
    /// resizing pis.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetLevel()
    {
        return piq;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLevel(int value)
    {
        piq = value;
    }

    /// <summary>
    /// The array sizes match ReadHeader, which writes up to four values into piz and pja and two
    /// into pjb and pjc.
    /// </summary>
    public LayoutNode(LayoutContext context)
        : base(context)
    {
        pit = new FlagSource();
        piw = new AggregateSource();
        pix = new BitCoder();
        piy = new GridFactory();
        piz = new short[4];
        pja = new short[4];
        pjb = new short[2];
        pjc = new short[2];
    }

    public override void ArrangeItems()
    {
        // This must come first, because it sets the flags queried below and the counts piq and pir
        // that size the entry arrays.
        ReadHeader();
        IList layoutItems = new ArrayList();
        int baseCount = 0;
        int childCount = kit.mta();
        int[] childIds = kit.mtb();
        // Children of kind 0 are cast to LayoutNode and their piq counts add up to baseCount; kind
        // 53 children go into layoutItems, and any other kind is ignored.
        for (int childIndex = 0; childIndex < childCount; childIndex++)
        {
            LayoutBase child = kix.angt(childIds[childIndex]);
            int childKind = child.kit.msy();
            if (childKind == 0)
            {
                baseCount += ((LayoutNode)child).piq;
            }
            else if (childKind == 53)
            {
                layoutItems.Add(child);
            }
        }

        // indexBits becomes the smallest n with 2^n >= baseCount + pir: for a total of 5, i runs
        // 1, 2, 4, then stops at 8, giving 3; a total of 0 or 1 gives 0.
        int indexBits = 0;
        for (int i = 1; i < baseCount + pir; i <<= 1)
        {
            indexBits++;
        }

        // Slots 0 to baseCount - 1 receive the child nodes' entries in child order, and decoded
        // entries go at baseCount + index; lastNode ends as the last kind-0 child.
        RecordEntry[] entries = new RecordEntry[baseCount + pir];
        int entryCount = 0;
        LayoutNode lastNode = null;
        for (int i = 0; i < childCount; i++)
        {
            LayoutBase source = kix.angt(childIds[i]);
            if (source.kit.msy() == 0)
            {
                lastNode = (LayoutNode)source;
                for (int itemIndex = 0; itemIndex < lastNode.piq; itemIndex++)
                {
                    entries[entryCount++] = lastNode.pis[itemIndex];
                }
            }
        }

        int[][] rowTable = null;
        int[][] cellTable = null;
        int[][] groupTable = null;
        int[][] kindTable = null;
        bool useTables = !(pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0)) == 0);
        int rowMode = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        int cellMode = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        int groupMode = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        int kindMode = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        // Mode 0 or 1 picks one of two piw tables for rows and for cells; any other mode leaves
        // that table null, as when tables are off.
        if (useTables)
        {
            if (rowMode == 0)
            {
                rowTable = piw.aggh;
            }
            else if (rowMode == 1)
            {
                rowTable = piw.aggi;
            }
            else
            {
                rowTable = null;
            }

            if (cellMode == 0)
            {
                cellTable = piw.aggf;
            }
            else if (cellMode == 1)
            {
                cellTable = piw.aggg;
            }
            else
            {
                cellTable = null;
            }

            groupTable = groupMode == 0 ? piw.agge : null;
            kindTable = kindMode == 0 ? piw.agge : null;
        }

        int slotFlag = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        int slotValue = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        // Without tables, kiv.aamk gets slotValue with the last child's piu, or null when the flag
        // is clear or there is no kind-0 child, and then indexBits.
        if (!useTables)
        {
            if (slotFlag != 0 && lastNode != null)
            {
                kiv.aamk(slotValue, lastNode.piu);
            }
            else
            {
                kiv.aamk(slotValue, (ElementSlot)null);
            }
            kiv.aamk(indexBits);
            kiv.aaml();
        }

        int layoutMode = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        int layoutValue = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        if (layoutMode != 0)
        {
            if (slotFlag != 0 && lastNode != null)
            {
                kiv.aalx(layoutValue, lastNode.piv);
            }
            else
            {
                kiv.aalx(layoutValue, (ElementSlot)null);
            }
        }

        int[] cellSizes = new int[pir];
        int totalSize = 0;
        int index = 0;
        // Each outer pass reads one row size and adds it to totalSize, so entries are built with
        // the running total of all rows so far; cells are then read until aamu returns false.
        while (index < pir)
        {
            int rowSize = useTables ? kiu.aggt(rowTable).aamt() : kiv.aalx(kiv.aalw()).aamt();
            totalSize += rowSize;
            int cellOffset = 0;
            int rowWidth = 0;
            int rowStart = index;
            while (true)
            {
                ValueReader cellReader = useTables ? kiu.aggt(cellTable) : kiv.aalx(kiv.aalx());
                if (!cellReader.aamu())
                {
                    break;
                }
                // Each read value is added to cellOffset, so entries get running sums: reads 3
                // then 2 give cell values 3 and 5.
                cellOffset += cellReader.aamt();
                // Table mode with layoutMode 0 only records widths for one shared group entry per
                // row; any layoutMode other than 1 otherwise builds a plain entry, and layoutMode
                // 1 reads a cell kind first.
                if (useTables && layoutMode == 0)
                {
                    cellSizes[index] = cellOffset;
                    rowWidth += cellOffset;
                }
                else if (layoutMode != 1)
                {
                    RecordEntry plainEntry = new RecordEntry(cellOffset, totalSize, kiv, kiu, kiw);
                    plainEntry.alre(false, slotValue, false, false, (RecordEntry)null, piz, pja, 0);
                    entries[baseCount + index] = plainEntry;
                }
                else
                {
                    int cellKind = useTables ? kiu.aggt(kindTable).aamt() : kiv.aalx(kiv.aalz()).aamt();
                    // Kind 1 builds an entry linked to an existing one; any other kind builds a
                    // data entry that is given the whole entries array and indexBits.
                    if (cellKind != 1)
                    {
                        RecordEntry dataEntry = new RecordEntry(cellOffset, totalSize, kiv, kiu, kiw);
                        dataEntry.alre(useTables, true, cellKind, 0, baseCount + index, (int[][])null, indexBits, entries, 0, 0, false, 1, 0, piw.aggj, piw.aggl, piw.aggo, piw.aggs, piw.aggs, piw.aggs, piw.aggs, piw.agge, layoutValue, pjb, pjc, kix);
                        entries[baseCount + index] = dataEntry;
                    }
                    else
                    {
                        int refIndex;
                        int refX;
                        int refY;
                        if (useTables)
                        {
                            refIndex = kix.angs(indexBits);
                            refX = kiu.aggt(piw.aggs).aamt();
                            refY = kiu.aggt(piw.aggs).aamt();
                            kix.angr();
                            kiv.aaml();
                        }
                        else
                        {
                            refIndex = (int)kiv.aamk((long)indexBits, kiv.aamj());
                            refX = kiv.aalx(kiv.aame()).aamt();
                            refY = kiv.aalx(kiv.aamf()).aamt();
                        }
                        // refIndex indexes entries directly, so a value at or above baseCount +
                        // pir throws IndexOutOfRangeException.
                        RecordEntry refEntry = entries[refIndex];
                        RecordEntry linkedEntry = new RecordEntry(cellOffset, totalSize, kiv, kiu, kiw);
                        linkedEntry.alre(layoutValue, false, refEntry, refX, refY, pjb, pjc);
                        entries[baseCount + index] = linkedEntry;
                    }
                }
                index++;
            }

            // After each row in this mode, a single group entry sized rowWidth by totalSize is
            // built; a nonzero packedFlag is passed on as it is, and zero means a bitmap is read.
            if (useTables && layoutMode == 0)
            {
                int packedFlag = kiu.aggt(groupTable).aamt();
                kix.angr();
                RecordEntry groupEntry = new RecordEntry(rowWidth, totalSize, kiv, kiu, kiw);
                if (packedFlag != 0)
                {
                    groupEntry.alre(true, 0, false, false, (RecordEntry)null, (short[])null, (short[])null, packedFlag);
                }
                else
                {
                    // Math.Ceiling(rowWidth / 8d) and (rowWidth + 7) >> 3 both round the width in
                    // bits up to whole bytes; a rowWidth of 10 gives 2 bytes per row.
                    int lastBits = rowWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(rowWidth / 8d);
                    short[] packedBytes = new short[totalSize * (rowWidth + 7 >> 3)];
                    // packedBytes is filled through kix.angp, then copied row by row into grid,
                    // bytesPerRow values per row.
                    kix.angp(packedBytes);
                    short[][] grid = piy.pio(totalSize, bytesPerRow);
                    int byteIndex = 0;
                    for (int row = 0; row < totalSize; row++)
                    {
                        for (int col = 0; col < bytesPerRow; col++)
                        {
                            grid[row][col] = packedBytes[byteIndex];
                            byteIndex++;
                        }
                    }

                    int bitRow = 0;
                    int bitColumn = 0;
                    for (int gridRow = 0; gridRow < totalSize; gridRow++)
                    {
                        for (int gridCol = 0; gridCol < bytesPerRow; gridCol++)
                        {
                            // Bits are taken most significant first, and bitColumn advances per
                            // bit; the last byte of a row stops at bit lastBits, then moves to the
                            // next bitRow and resets the column.
                            short cellByte = grid[gridRow][gridCol];
                            if (gridCol != bytesPerRow - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int bitValue = (cellByte & mask) >> bit;
                                    groupEntry.alre(bitColumn, bitRow, bitValue);
                                    bitColumn++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= lastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int bitValue = (cellByte & mask) >> bit;
                                    groupEntry.alre(bitColumn, bitRow, bitValue);
                                    bitColumn++;
                                }
                                bitRow++;
                                bitColumn = 0;
                            }
                        }
                    }
                }

                // Each cell decoded in this row is replaced by a view from groupEntry starting at
                // the sum of earlier widths: widths 3 and 5 give offsets 0 and 3.
                int rowOffset = 0;
                for (; rowStart < index; rowStart++)
                {
                    entries[baseCount + rowStart] = groupEntry.alre(rowOffset, 0, cellSizes[rowStart], totalSize);
                    rowOffset += cellSizes[rowStart];
                }
            }
        }

        // Runs alternate between skipping and copying, starting with a skip since copyRun begins
        // false: runs 2, 3, 1 over six entries skip 0 and 1, copy 2 to 4, and skip 5. Copying more
        // than piq entries throws.
        pis = new RecordEntry[piq];
        int outIndex = index = 0;
        bool copyRun = false;
        while (index < baseCount + pir)
        {
            int runLength = useTables ? kiu.aggt(piw.agge).aamt() : kiv.aalx(kiv.aaly()).aamt();
            if (copyRun)
            {
                for (int runIndex = 0; runIndex < runLength; runIndex++)
                {
                    pis[outIndex++] = entries[index++];
                }
            }
            else
            {
                index += runLength;
            }
            copyRun = !copyRun;
        }

        int advanceFlag = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𒍙𘙛𠝟𨡡崣℥Ⅱ㉩㍫慭㙯⡱⩳⡵", 0));
        // Only in direct-read mode with this flag set are piu and, for layoutMode 1, piv replaced
        // by the result of aamq.
        if (!useTables && advanceFlag == 1)
        {
            piu = piu.aamq();
            if (layoutMode == 1)
            {
                piv = piv.aamq();
            }
        }
        kix.angr();
    }

    /// <summary>
    /// Fields come in this order: a two-value header decoded by pix.pki into the flags, optional
    /// margin pairs, optional offset pairs, then two four-value counts decoded by pix.pkh.
    /// </summary>
    private void ReadHeader()
    {
        short[] headerBits = new short[2];
        kix.angp(headerBits);
        int headerFlags = pix.pki(headerBits);
        pit.setFlags(headerFlags);
        int noMargins = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𡚱Ⅴ岳興", 0));
        int singleMargin = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𡚱Ⅴ岳興", 0));
        // Margins are read as piz/pja pairs through kja: one pair when singleMargin is set,
        // otherwise four; none when noMargins is nonzero.
        if (noMargins == 0)
        {
            if (singleMargin != 0)
            {
                piz[0] = kja();
                pja[0] = kja();
            }
            else
            {
                piz[0] = kja();
                pja[0] = kja();
                piz[1] = kja();
                pja[1] = kja();
                piz[2] = kja();
                pja[2] = kja();
                piz[3] = kja();
                pja[3] = kja();
            }
        }

        int hasOffsets = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𡚱Ⅴ岳興", 0));
        int skipOffsets = pit.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("𡚱Ⅴ岳興", 0));
        // Two pjb/pjc pairs are read only when hasOffsets is set and skipOffsets is clear.
        if (hasOffsets != 0 && skipOffsets == 0)
        {
            pjb[0] = kja();
            pjc[0] = kja();
            pjb[1] = kja();
            pjc[1] = kja();
        }

        short[] countBits = new short[4];
        kix.angp(countBits);
        int itemCount = pix.pkh(countBits);
        // piq is the number of entries this node keeps after ArrangeItems, and pir the number of
        // new entries it decodes.
        piq = itemCount;
        short[] extraBits = new short[4];
        kix.angp(extraBits);
        int extraCount = pix.pkh(extraBits);
        pir = extraCount;
    }

    /// <summary>
    /// Returns pis itself, not a copy, so changes made by a caller are seen by this node.
    /// </summary>
    public RecordEntry[] GetItems()
    {
        return pis;
    }
}
