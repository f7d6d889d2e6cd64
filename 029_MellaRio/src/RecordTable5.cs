/*
 * Loads a font's character-to-glyph mapping from either a segment subtable (format 4) or a grouped
 * subtable (format 12) and writes it back as a single format 4 subtable. The constructor scans the
 * table's entries and hands the chosen subtable to ReadSegmentTable or ReadGroupTable, which fill
 * the segment arrays or codeMap. FindCells walks codeMap and then the segment arrays, producing
 * one Region2 per mapped code. BuildIndex either swaps in a new codeMap or rebuilds the segment
 * arrays from it. Serialize emits a header and then WriteSegmentTable, so the segment arrays must
 * be filled before writing.
 */
using System;

/// <summary>
/// Reads and writes the character to glyph mapping table of a font.
/// </summary>
internal partial class RecordTable5 : RecordSerializerBase
{
    /// <summary>
    /// recordKind and recordSubKind keep the values of the last entry the constructor read, and
    /// Serialize writes them back unchanged.
    /// </summary>
    private int recordKind;
    private int recordSubKind;
    private int rowCount;
    private int slotCount;
    private int capacity;
    private int depth;
    private int remainder;
    /// <summary>
    /// firstKeys holds each segment's last code and currentKeys its first code, since FindCells
    /// iterates from currentKeys[i] up to firstKeys[i].
    /// </summary>
    private int[] firstKeys;
    private int[] currentKeys;
    private int[] keyDeltas;
    /// <summary>
    /// valueEnds selects how a segment computes glyphs: 0 means delta arithmetic, 65535 means glyph
    /// 0, and any other value indexes tailOffsets, which holds the 16-bit values that follow the
    /// segment arrays.
    /// </summary>
    private int[] valueEnds;
    private int[] tailOffsets;
    private ByteTableReader codeMap;

    /// <summary>
    /// Reads the mapping table from the specified reader.
    /// </summary>
    /// <param name="reader">Reader positioned at the beginning of the table.</param>
    internal RecordTable5(EndianReader reader)
    {
        codeMap = new ByteTableReader();
        // Subtable offsets in the entries are relative to this position, so it is captured before
        // any reads.
        int tableStart = (int)reader.BaseStream().Position;
        int version = reader.ReadUShort();
        if (version != 0)
            throw new InvalidOperationException("");

        // Each entry is two 16-bit kind values and a 32-bit offset; only kind 3 with sub-kind 0, 1
        // or 10 is considered.
        int count = reader.ReadUShort();
        for (int index = 0; index < count; index++)
        {
            recordKind = reader.ReadUShort();
            recordSubKind = reader.ReadUShort();
            int offset = reader.ReadInt();

            if (recordKind != 3 || (recordSubKind != 1 && recordSubKind != 10 && recordSubKind != 0))
                continue;

            // The position after the entry is saved so scanning can resume once a format 4
            // subtable has been read.
            int nextEntry = (int)reader.BaseStream().Position;
            int subtableStart = tableStart + offset;
            reader.BaseStream().Position = subtableStart;
            int format = reader.ReadUShort();

            if (format == 12)
            {
                // The stream is rewound to the subtable start because the sub-readers read the
                // format field again themselves.
                reader.BaseStream().Position = subtableStart;
                ReadGroupTable(reader);
                // A format 12 subtable ends the search at once, while a format 4 one ends it only
                // when it came from the last entry, so a later entry can still supply a format 12
                // table.
                return;
            }

            if (format == 4)
            {
                reader.BaseStream().Position = subtableStart;
                ReadSegmentTable(reader);
                if (index >= count - 1)
                    return;
                reader.BaseStream().Position = nextEntry;
            }
        }

        throw new InvalidOperationException("");
    }

    /// <summary>
    /// Reads a segment mapping subtable.
    /// </summary>
    private void ReadSegmentTable(EndianReader reader)
    {
        int start = (int)reader.BaseStream().Position;
        int format = reader.ReadUShort();
        if (format != 4)
            throw new InvalidOperationException("");

        // The header fields after the format go into the fields that WriteSegmentTable writes back
        // in the same order.
        int length = reader.ReadUShort();
        rowCount = reader.ReadUShort();
        slotCount = reader.ReadUShort();
        capacity = reader.ReadUShort();
        depth = reader.ReadUShort();
        remainder = reader.ReadUShort();

        // slotCount holds twice the segment count, hence the halving; the single 16-bit value
        // between firstKeys and currentKeys is read and discarded.
        int segmentCount = slotCount / 2;
        firstKeys = ReadUShortArray(reader, segmentCount);
        reader.ReadUShort();
        currentKeys = ReadUShortArray(reader, segmentCount);
        keyDeltas = ReadShortArray(reader, segmentCount);
        valueEnds = ReadUShortArray(reader, segmentCount);

        // All remaining 16-bit values up to the declared length go into tailOffsets, plus two more
        // when at least four bytes follow that end; with length 40 and the position at start plus
        // 32, four values are read, or six if the stream continues.
        int end = start + length;
        int tailCount = Math.Max(0, (end - (int)reader.BaseStream().Position) / 2);
        if (end + 4 <= reader.BaseStream().Length)
            tailCount += 2;
        tailOffsets = ReadUShortArray(reader, tailCount);
    }

    /// <summary>
    /// Reads a segmented coverage subtable.
    /// </summary>
    private void ReadGroupTable(EndianReader reader)
    {
        // Skips two 16-bit and two 32-bit header fields before the group count.
        reader.ReadUShort();
        reader.ReadUShort();
        reader.ReadInt();
        reader.ReadInt();
        int groupCount = reader.ReadInt();
        // Each group is 12 bytes, so a negative count or one needing more bytes than remain is
        // rejected before the loop.
        long remaining = reader.BaseStream().Length - reader.BaseStream().Position;
        if (groupCount < 0 || (long)groupCount * 12 > remaining)
            throw new InvalidOperationException("");

        codeMap = new ByteTableReader();
        for (int group = 0; group < groupCount; group++)
        {
            int startCode = reader.ReadInt();
            int endCode = reader.ReadInt();
            int glyph = reader.ReadInt();

            // Rejects reversed or negative ranges, codes beyond 0x10FFFF and ranges whose last
            // glyph would overflow int.
            if (startCode > endCode || startCode < 0 || glyph < 0 || endCode > 0x10FFFF
                || (long)glyph + (endCode - startCode) > int.MaxValue)
                throw new InvalidOperationException("");

            // Consecutive codes map to consecutive glyphs: a group 0x41 to 0x43 with glyph 10 adds
            // 0x41 to 10, 0x42 to 11 and 0x43 to 12.
            for (int code = startCode; code <= endCode; code++)
                codeMap.abek(code, glyph++);
        }

        // The final 65535 to 0 pair is the last entry that BuildIndex requires of its source.
        codeMap.abek(65535, 0);
    }

    /// <summary>
    /// Collects all mapped characters with their glyph data.
    /// </summary>
    internal ItemCollection7 FindCells(CellFormatTable table, string name)
    {
        ItemCollection7 result = new ItemCollection7();

        if (codeMap != null && codeMap.abek() > 0)
        {
            for (int index = 0; index < codeMap.abek(); index++)
            {
                int code = codeMap.aben(index);
                int glyph = (int)codeMap.abek(index);
                ValuePair pair = table.GetEntry(glyph);
                Region2 region = new Region2(code, glyph, pair.Row, pair.Column);
                result.Add(region);
                if (region.FirstColumn() == 0)
                    result.DefaultItem(region);
            }
        }

        // Each segment covers currentKeys[i] through firstKeys[i] inclusive.
        int segmentCount = firstKeys.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = currentKeys[segment]; code <= firstKeys[segment]; code++)
            {
                int glyph;
                if (code == 65535)
                {
                    glyph = 0;
                }
                else if (valueEnds[segment] == 0)
                {
                    // Delta arithmetic wraps modulo 65536, and a result of 65535 is turned into
                    // glyph 0.
                    glyph = (code + keyDeltas[segment]) & 65535;
                    if (glyph == 65535)
                        glyph = 0;
                }
                else if (valueEnds[segment] == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    // Halving the byte offset in valueEnds and stepping back segmentCount minus
                    // segment slots lands in tailOffsets; with 4 segments, segment 1, offset 8 and
                    // the code 2 past the start, the index is 4 + 2 - 4 + 1 = 3. An out-of-range
                    // index or a stored zero gives glyph 0.
                    int tailIndex = valueEnds[segment] / 2 + (code - currentKeys[segment]) - segmentCount + segment;
                    glyph = (tailIndex >= 0 && tailIndex < tailOffsets.Length) ? tailOffsets[tailIndex] : 0;
                    if (glyph != 0)
                        glyph = (glyph + keyDeltas[segment]) & 65535;
                }

                ValuePair pair = table.GetEntry(glyph);
                int key = code;
                // When the format table has fewer than 255 entries, codes above 61440 other than
                // 65535 keep only their low 12 bits, so 0xF041 becomes 0x041.
                if (table.Entries.Length < 255 && code > 61440 && code != 65535)
                    key &= 4095;

                Region2 region = new Region2(key, glyph, pair.Row, pair.Column);
                result.Add(region);
                if (region.FirstColumn() == 0)
                    result.DefaultItem(region);
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the segment arrays from the specified code map.
    /// </summary>
    internal void BuildIndex(ByteTableReader source)
    {
        // When codeMap already holds entries, the source replaces it and the segment arrays are
        // left as they are.
        if (codeMap != null && codeMap.abek() > 0)
        {
            codeMap = source;
            return;
        }

        // The source must end with the 65535 to 0 pair, otherwise it is rejected.
        int last = source.abek() - 1;
        if (source.aben(last) != 65535 || (int)source.abek(last) != 0)
            throw new InvalidOperationException("");

        int count = source.abek();
        // Each entry becomes its own one-code segment; for 5 entries capacity is 2 << 2 = 8, depth
        // is log2(4) = 2 and remainder is 10 - 8 = 2.
        slotCount = count * 2;
        capacity = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        depth = (int)(Math.Log(capacity / 2d) / Math.Log(2d));
        remainder = 2 * count - capacity;
        firstKeys = new int[count];
        currentKeys = new int[count];
        keyDeltas = new int[count];
        // With valueEnds left at zero and tailOffsets empty, every rebuilt segment uses delta
        // arithmetic, and keyDeltas maps each code to its glyph.
        valueEnds = new int[count];
        tailOffsets = new int[0];

        for (int index = 0; index < source.abek(); index++)
        {
            int code = source.aben(index);
            int glyph = (int)source.abek(index);
            firstKeys[index] = code;
            currentKeys[index] = code;
            keyDeltas[index] = glyph - code;
        }
    }

    /// <summary>
    /// Writes the mapping table.
    /// </summary>
    internal override void Serialize(EndianWriter writer)
    {
        // The header declares one entry whose subtable starts at byte 12, right after the 4-byte
        // header and the single 8-byte entry.
        writer.WriteShort(0);
        writer.WriteShort(1);
        writer.WriteShort(recordKind);
        writer.WriteShort(recordSubKind);
        writer.WriteUInt(12u);
        WriteSegmentTable(writer);
    }

    private void WriteSegmentTable(EndianWriter writer)
    {
        writer.WriteShort(4);
        // 16 bytes cover the seven header fields plus the pad value, and the four per-segment
        // arrays take slotCount bytes each, slotCount * 4 in all.
        int length = 16 + slotCount * 4 + tailOffsets.Length * 2;
        writer.WriteShort(length);
        writer.WriteShort(rowCount);
        writer.WriteShort(slotCount);
        writer.WriteShort(capacity);
        writer.WriteShort(depth);
        writer.WriteShort(remainder);
        WriteArray(firstKeys, writer);
        // Pad value between firstKeys and currentKeys, matching the one ReadSegmentTable discards.
        writer.WriteShort(0);
        WriteArray(currentKeys, writer);
        WriteArray(keyDeltas, writer);
        WriteArray(valueEnds, writer);
        WriteArray(tailOffsets, writer);
    }

    private static int[] ReadUShortArray(EndianReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
            values[index] = reader.ReadUShort();
        return values;
    }

    private static int[] ReadShortArray(EndianReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
            values[index] = reader.ReadShort();
        return values;
    }

    private static void WriteArray(int[] values, EndianWriter writer)
    {
        foreach (int value in values)
            writer.WriteShort(value);
    }
}
