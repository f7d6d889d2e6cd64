/*
 * Builds one page segment's pixel grid from the segment's flag words and the tile layouts it
 * references. BeforeWrite first calls ReadFlags, which loads m_bkColor, optionally m_bkFlags, and
 * the offset and spacing pairs. It then unpacks the header and collects the slot grids of every
 * kind-0 layout into one flat array. When custom tables are signalled, it picks the code tables
 * and reads per-slot code lengths from the bit stream; otherwise slots use fixed-width codes. The
 * resulting PixelGrid goes either to LayoutHelper.Transfer or into an encoder-created grid,
 * depending on the saveOnDispose value fixed at construction.
 */
using System.Collections;

internal partial class PageSegmentBuilder : IndexBase
{
    /// <summary>
    /// Creates the flag holders, the two-entry offset and spacing arrays that ReadFlags fills, and
    /// the table, packing and slot codec helpers used by BeforeWrite.
    /// </summary>
    public PageSegmentBuilder(ExecutionContext crossTable, bool saveOnDispose)
        : base(crossTable)
    {
        m_bkColor = new PrimaryFlags();
        m_bkFlags = new SecondaryFlags();
        m_bkOffset = new short[2];
        m_bkSpace = new short[2];
        m_bits = new CodeTables();
        m_combset = new BitPacker();
        m_slotCodec = new SlotCodec();
        m_saveOnDispose = saveOnDispose;
    }

    public override void BeforeWrite()
    {
        base.BeforeWrite();
        // Must run before any GetFlagValue call below, because m_bkColor and m_bkFlags only hold
        // values after ReadFlags has called setFlags on them.
        ReadFlags();

        short[] header = new short[4];
        LayoutHelper.Transfer(header);
        m_header = m_combset.Unpack(header);

        int layoutCount = Metrics.GetCount();
        int[] layoutIds = Metrics.GetIds();
        IList others = new ArrayList();
        IList tiles = new ArrayList();
        int slotCount = 0;

        // Only kind-0 layouts add slots; their slot counts are summed so the flat slot array and
        // the slot code matrix can be sized before any slot is copied.
        for (int i = 0; i < layoutCount; i++)
        {
            LayoutBase layout = LayoutHelper.GetLayout(layoutIds[i]);
            int kind = layout.Metrics.GetKind();
            if (kind == 0)
            {
                tiles.Add(layout);
                slotCount += ((TileLayout)layout).SlotCount();
            }
            else if (kind == 53)
            {
                others.Add(layout);
            }
        }

        // bitDepth becomes the smallest power-of-two exponent covering slotCount; for 5 slots
        // capacity goes 1, 2, 4, 8, giving 3 bits, while 0 or 1 slots give 0 bits.
        int bitDepth = 0;
        int capacity = 1;
        while (capacity < slotCount)
        {
            bitDepth++;
            capacity <<= 1;
        }

        // Slots are copied in tile order, so a slot's position in this array is the number that
        // slot codes refer to.
        int slotIndex = 0;
        PixelGrid[] slots = new PixelGrid[slotCount];
        foreach (LayoutBase tile in tiles)
        {
            if (tile.Metrics.GetKind() != 0)
                continue;

            PixelGrid[] tileSlots = ((TileLayout)tile).GetSlots();
            for (int t = 0; t < tileSlots.Length; t++)
            {
                slots[slotIndex] = tileSlots[t];
                slotIndex++;
            }
        }

        int[][] firstTable = null;
        int[][] secondTable = null;
        int[][] thirdTable = null;
        int[][] fourthTable = null;
        int[][] fifthTable = null;
        int[][] sixthTable = null;
        int[][] seventhTable = null;
        int[][] extraTable = null;
        // A nonzero value here switches to the custom-table path; every table selection and the
        // code-length reading below depend on it.
        bool useCustomTables = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10)) != 0;

        if (useCustomTables)
        {
            // Each selector picks one of a fixed set of tables, and a value outside the listed
            // cases leaves that table null when it reaches grid.Initialize.
            int selector = m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            if (selector == 0)
                firstTable = m_bits.TableA;
            else if (selector == 1)
                firstTable = m_bits.TableB;

            selector = m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            if (selector == 0)
                secondTable = m_bits.TableC;
            else if (selector == 1)
                secondTable = m_bits.TableD;
            else if (selector == 2)
                secondTable = m_bits.TableE;

            selector = m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            if (selector == 0)
                thirdTable = m_bits.TableF;
            else if (selector == 1)
                thirdTable = m_bits.TableG;
            else if (selector == 2)
                thirdTable = m_bits.TableH;

            // The fourth through seventh tables all choose between the same pair, TableI and
            // TableJ, each with its own selector value.
            selector = m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            if (selector == 0)
                fourthTable = m_bits.TableI;
            else if (selector == 1)
                fourthTable = m_bits.TableJ;

            selector = m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            if (selector == 0)
                fifthTable = m_bits.TableI;
            else if (selector == 1)
                fifthTable = m_bits.TableJ;

            selector = m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            if (selector == 0)
                sixthTable = m_bits.TableI;
            else if (selector == 1)
                sixthTable = m_bits.TableJ;

            selector = m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            if (selector == 0)
                seventhTable = m_bits.TableI;
            else if (selector == 1)
                seventhTable = m_bits.TableJ;

            // extraTable is set only when this value is 0; otherwise it stays null.
            if (m_bkFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10)) == 0)
                extraTable = m_bits.DefaultTable;
        }

        // Rows have four columns; the symbol matrix has 36 rows: 32 literal lengths, three run
        // symbols and one end row.
        int[][] symbolCodes = m_slotCodec.CreateMatrix(36, 4);
        int[][] slotCodes = m_slotCodec.CreateMatrix(slotCount + 1, 4);

        if (useCustomTables)
        {
            // Realigns the bit reader before the 4-bit code lengths are read.
            LayoutHelper.Align();
            for (int k = 0; k < 32; k++)
            {
                int[] code = new int[4];
                code[0] = k;
                code[1] = LayoutHelper.ReadBits(4);
                symbolCodes[k] = code;
            }

            // The three run symbols carry base values 259, 515 and 523, with 2, 3 and 7 in their
            // third column.
            int[] repeatCode = new int[4];
            repeatCode[0] = 259;
            repeatCode[1] = LayoutHelper.ReadBits(4);
            repeatCode[2] = 2;
            symbolCodes[32] = repeatCode;

            int[] shortZeroCode = new int[4];
            shortZeroCode[0] = 515;
            shortZeroCode[1] = LayoutHelper.ReadBits(4);
            shortZeroCode[2] = 3;
            symbolCodes[33] = shortZeroCode;

            int[] longZeroCode = new int[4];
            longZeroCode[0] = 523;
            longZeroCode[1] = LayoutHelper.ReadBits(4);
            longZeroCode[2] = 7;
            symbolCodes[34] = longZeroCode;

            // The end row is only three columns long and holds m_bits.EndCode in its third column;
            // BuildCodes receives 35 as the count of real symbols.
            int[] endCode = new int[3];
            endCode[2] = m_bits.EndCode;
            symbolCodes[35] = endCode;
            symbolCodes = m_bits.BuildCodes(symbolCodes, 35);

            // Column 0 of each slot row is the slot index; column 1, the code length, is filled by
            // the decode loop below.
            for (int k = 0; k < slotCount; k++)
            {
                int[] entry = new int[4];
                entry[0] = k;
                slotCodes[k] = entry;
            }

            int index = 0;
            while (index < slotCount)
            {
                // A decoder is built from symbolCodes for every symbol read. Values up to 256 are
                // taken directly as the next slot's code length.
                int value = Input.CreateDecoder(symbolCodes).DecodeNext();
                if (value <= 256)
                {
                    slotCodes[index++][1] = value;
                }
                else if (value <= 512)
                {
                    // A value from 257 to 512 repeats the previous slot's length value minus 256
                    // times; 259 gives three copies. The index check stops a run from going past
                    // the last slot.
                    value -= 256;
                    while (value != 0 && index < slotCount)
                    {
                        slotCodes[index][1] = slotCodes[index - 1][1];
                        index++;
                        value--;
                    }
                }
                else
                {
                    // Larger values write value minus 512 zero lengths; 515 gives three zeros,
                    // again capped at slotCount.
                    value -= 512;
                    while (value != 0 && index < slotCount)
                    {
                        slotCodes[index++][1] = 0;
                        value--;
                    }
                }
            }

            // The extra row at slotCount becomes the end entry, with length 0 and EndCode, before
            // the slot codes are built.
            slotCodes[slotCount][1] = 0;
            slotCodes[slotCount][2] = m_bits.EndCode;
            slotCodes = m_bits.BuildCodes(slotCodes, slotCount);
            LayoutHelper.Align();
        }
        else
        {
            // Without custom tables there is no slot code matrix, and Output is set to write plain
            // bitDepth-bit slot numbers.
            slotCodes = null;
            Output.SetBitDepth(bitDepth);
            Output.Reset();
        }

        // These eight values are read after the table setup and passed unchanged into
        // grid.Initialize, together with the offset and spacing arrays from ReadFlags.
        bool hasMarker = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10)) != 0;
        int defaultPixel = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
        int combination = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
        int corner = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
        bool transposed = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10)) != 0;
        int stripSize = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
        int spacing = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
        int markerId = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));

        // The marker is registered on Output before the grid is built, with no Marker2 object.
        if (hasMarker)
            Output.SetMarker(markerId, (Marker2)null);

        PixelGrid grid = new PixelGrid(GridWidth, GridHeight, Output, Input, Options);
        grid.Initialize(useCustomTables, hasMarker, m_header, defaultPixel, slotCount, slotCodes, bitDepth, slots,
            combination, corner, transposed, stripSize, spacing,
            firstTable, secondTable, thirdTable, fourthTable, fifthTable, sixthTable, seventhTable, extraTable,
            markerId, m_bkOffset, m_bkSpace, LayoutHelper);

        // When saveOnDispose is false the grid takes the segment offset and is transferred
        // directly; otherwise an encoder chosen by Metrics creates a target grid that is
        // initialized from this grid over the segment range.
        if (!m_saveOnDispose)
        {
            grid.Offset = Metrics.GetOffset();
            LayoutHelper.Transfer(grid);
        }
        else
        {
            Encoder2 encoder = LayoutHelper.CreateEncoder(Metrics.GetEncoderId());
            PixelGrid target = encoder.CreateGrid();
            long flagValue = SegmentFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            target.Initialize(grid, SegmentStart, SegmentEnd, flagValue);
        }

        // Leaves the bit reader byte-aligned after the segment.
        LayoutHelper.Align();
    }

    /// <summary>
    /// Reads two shorts as m_bkColor's flag word, then a second pair into m_bkFlags only when the
    /// first word says so. The four offset and spacing shorts are read, in the order offset 0,
    /// space 0, offset 1, space 1, only when offsets are present and the mode is 0; otherwise the
    /// arrays keep their earlier contents, which are zeros after construction.
    /// </summary>
    private void ReadFlags()
    {
        short[] primary = new short[2];
        LayoutHelper.Transfer(primary);
        int flags = m_combset.UnpackFlags(primary);
        m_bkColor.setFlags(flags);

        bool hasSecondary = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12)) != 0;
        if (hasSecondary)
        {
            short[] secondary = new short[2];
            LayoutHelper.Transfer(secondary);
            flags = m_combset.UnpackFlags(secondary);
            m_bkFlags.setFlags(flags);
        }

        bool hasOffsets = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12)) != 0;
        int offsetMode = m_bkColor.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12));

        if (hasOffsets && offsetMode == 0)
        {
            m_bkOffset[0] = ReadInt16();
            m_bkSpace[0] = ReadInt16();
            m_bkOffset[1] = ReadInt16();
            m_bkSpace[1] = ReadInt16();
        }
    }
}
