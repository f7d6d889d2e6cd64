/*
 * Reads and writes a segment-based character-to-glyph subtable in the OpenType cmap format 4
 * layout. Decode seeks to the position given by the entry, reads the header and the four parallel
 * segment arrays, and expands every segment into code-to-glyph pairs. The constructor then trims
 * that mapping through LimitMapping. Write goes the other way: it emits one single-code segment
 * per mapping entry, so each glyph is recovered from its delta alone.
 */
using System;

internal class PackedTable : CharacterMapSubtable {
    /// <summary>
    /// Holds the value Decode reads from the header slot after length, and Write puts it back in
    /// that same slot.
    /// </summary>
    private readonly int version;

    public PackedTable(int platformId, int encodingId, SortedIntObjectList mapping, int version) : base(platformId, encodingId,
        LimitMapping(mapping)) {
        this.version = version;
    }

    public int Version {
        get { return version; }
    }

    /// <summary>
    /// Copies entries in list order until the first key for which BitMask.ExceedsMask is true. That
    /// key and every later one are dropped, even if a later key would pass.
    /// </summary>
    private static SortedIntObjectList LimitMapping(SortedIntObjectList source) {
        SortedIntObjectList result = new SortedIntObjectList();
        for (int index = 0; index < source.Count; index++) {
            int code = source.GetKeyAt(index);
            if (BitMask.ExceedsMask(code))
                return result;
            result.Add(code, source.GetValueAt(index));
        }

        return result;
    }

    public static PackedTable Decode(BinaryValueReader reader, MeasuredValues entry) {
        SortedIntObjectList mapping = new SortedIntObjectList();
        reader.BaseStream.Position = entry.GetTimestamp();
        reader.ReadUnsignedShort();
        int length = reader.ReadUnsignedShort();
        int language = reader.ReadUnsignedShort();
        int segCountX2 = reader.ReadUnsignedShort();
        reader.ReadUnsignedShort();
        reader.ReadUnsignedShort();
        reader.ReadUnsignedShort();
        int segCount = segCountX2 / 2;
        int[] endCodes = ReadUnsignedShorts(reader, segCount);
        // Skips the reserved pad that sits between the end-code and start-code arrays.
        reader.ReadUnsignedShort();
        int[] startCodes = ReadUnsignedShorts(reader, segCount);
        int[] idDeltas = ReadShorts(reader, segCount);
        int[] idRangeOffsets = ReadUnsignedShorts(reader, segCount);
        // Whatever follows idRangeOffsets up to the table end is read as the glyph-index array, at
        // two bytes per entry.
        int tableEnd = ((int) entry.GetTimestamp()) + length;
        int remaining = tableEnd - ((int) reader.BaseStream.Position);
        int glyphCount = remaining / 2;
        if (tableEnd + 4 <= reader.BaseStream.Length)
            glyphCount += 2;
        // Keeps the array size non-negative when the stated length is shorter than the bytes
        // already read.
        if (glyphCount < 0)
            glyphCount = 0;

        int[] glyphIds = ReadUnsignedShorts(reader, glyphCount);
        for (int segment = 0; segment < segCount; segment++) {
            for (int code = startCodes[segment]; code <= endCodes[segment]; code++) {
                int glyph;
                if (code == 65535) {
                    glyph = 0;
                } else {
                    int rangeOffset = idRangeOffsets[segment];
                    if (rangeOffset == 0) {
                        // For example, code 65 with delta -29 gives glyph 36. The mask wraps any
                        // sum past 65535 back into 16 bits.
                        glyph = (code + idDeltas[segment]) & 65535;
                        if (glyph == 65535)
                            glyph = 0;
                    } else if (rangeOffset == 65535) {
                        glyph = 0;
                    } else {
                        int offsetInRange = code - startCodes[segment];
                        // idRangeOffset is a byte offset measured from the segment's own slot in
                        // idRangeOffsets. Halving it and subtracting segCount - segment turns it
                        // into an index into glyphIds. For example, with segCount 3, segment 1,
                        // offset 6 and a code two past the start: 3 + 2 - 3 + 1 = 3.
                        int glyphIndex = idRangeOffsets[segment] / 2 + offsetInRange - segCount + segment;
                        // Any index outside the glyph array maps to glyph 0.
                        if (glyphIndex < 0 || glyphIndex >= glyphIds.Length) {
                            glyph = 0;
                        } else {
                            glyph = glyphIds[glyphIndex];
                            // A zero entry stays 0, and any other entry gets the segment delta
                            // added modulo 65536.
                            if (glyph != 0)
                                glyph = (glyph + idDeltas[segment]) & 65535;
                        }
                    }
                }

                mapping.SetValue(code, (object) glyph);
            }
        }

        return new PackedTable(entry.GetFirstValue(), entry.GetSecondValue(), mapping, language);
    }

    private static int[] ReadUnsignedShorts(BinaryValueReader reader, int count) {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
            values[index] = reader.ReadUnsignedShort();
        return values;
    }

    private static int[] ReadShorts(BinaryValueReader reader, int count) {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
            values[index] = reader.ReadShort();
        return values;
    }

    public override void Write(BinaryOutput output) {
        output.WriteShort(4);
        // A final segment for code 65535 is appended only when the mapping lacks that code.
        bool appendTerminator = !GetMapping().HasKey(65535);
        int entryCount = GetMapping().Count;
        int segCount = entryCount + (appendTerminator ? 1 : 0);
        int segCountX2 = segCount * 2;
        // This gives twice the largest power of two not above segCount. For example, segCount 5
        // gives floor(log2 5) = 2, so searchRange is 8, entrySelector is 2 and rangeShift is 10 -
        // 8 = 2.
        int searchRange = 2 << (int) Math.Floor(Math.Log((double) segCount) / Math.Log(2d));
        int entrySelector = (int) (Math.Log(searchRange / 2d) / Math.Log(2d));
        int rangeShift = 2 * segCount - searchRange;
        int[] endCodes = new int[segCount];
        int[] startCodes = new int[segCount];
        int[] idDeltas = new int[segCount];
        int[] idRangeOffsets = new int[segCount];
        int[] glyphIds = new int[0];
        // Every entry becomes a one-code segment with idRangeOffset left at 0 and delta glyph -
        // code. Decode's direct path then yields (code + glyph - code) & 65535 = glyph.
        for (int index = 0; index < GetMapping().Count; index++) {
            int code = GetMapping().GetKeyByIndex(index);
            int glyph = (int) GetMapping().GetValueByIndex(index);
            endCodes[index] = code;
            startCodes[index] = code;
            idDeltas[index] = glyph - code;
        }

        if (appendTerminator) {
            endCodes[segCount - 1] = 65535;
            startCodes[segCount - 1] = 65535;
            // A delta of -65535 makes the terminator segment yield (65535 - 65535) & 65535 = 0.
            idDeltas[segCount - 1] = -65535;
        }

        // The 16 bytes cover the seven header words plus the reserved pad, and each of the four
        // segment arrays adds segCountX2 bytes. For example, segCount 5 gives 16 + 40 = 56.
        int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        output.WriteShort(length);
        output.WriteShort(version);
        output.WriteShort(segCountX2);
        output.WriteShort(searchRange);
        output.WriteShort(entrySelector);
        output.WriteShort(rangeShift);
        WriteValues(endCodes, output);
        output.WriteShort(0);
        WriteValues(startCodes, output);
        WriteValues(idDeltas, output);
        WriteValues(idRangeOffsets, output);
        WriteValues(glyphIds, output);
    }

    private static void WriteValues(int[] values, BinaryOutput output) {
        foreach (int value in values)
            output.WriteShort(value);
    }
}
