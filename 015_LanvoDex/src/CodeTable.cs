/*
 * Converts between a stored segmented table that maps 16-bit character codes to glyph numbers and
 * an in-memory map of codes to glyphs. Read seeks to a block's offset, reads the header words and
 * four parallel per-segment arrays, then expands every segment code by code into the map. The
 * constructor keeps entries only up to the first key BitUtil.IsOutOfRange rejects. Write goes the
 * other way, emitting each stored entry as its own one-code segment, plus a closing 0xffff segment
 * when that key is absent.
 */
using System;

internal class CodeTable : Message {
    /// <summary>
    /// Header word read right after the length, and written back in the same position by Write.
    /// </summary>
    private int level;

    public CodeTable(int platformId, int encodingId, ChartModelHost entries, int level)
        : base(platformId, encodingId, FilterEntries(entries)) {
        this.level = level;
    }

    public int Level {
        get { return level; }
    }

    /// <summary>
    /// Copies entries in index order and stops at the first key BitUtil.IsOutOfRange rejects, so
    /// every later entry is dropped even if its own key would pass.
    /// </summary>
    private static ChartModelHost FilterEntries(ChartModelHost unsorted) {
        ChartModelHost entries = new ChartModelHost();
        for (int i = 0; i < unsorted.Count; ++i) {
            int next = unsorted.GetKey(i);
            if (BitUtil.IsOutOfRange(next)) {
                break;
            }
            entries.Add(next, unsorted.GetValue(i));
        }

        return entries;
    }

    public static CodeTable Read(DataReader reader, NameRecord2 block) {
        ChartModelHost entries = new ChartModelHost();

        reader.BaseStream.Position = block.Offset;
        // Skips the leading format word. The three words skipped after segCountX2 are recomputed
        // by Write rather than kept.
        reader.ReadUInt16();
        int describeSize = reader.ReadUInt16();
        int level = reader.ReadUInt16();
        int segCountX2 = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        int descLength = segCountX2 / 2;

        int[] endCodes = ReadUInt16Array(reader, descLength);
        reader.ReadUInt16();

        int[] startCodes = ReadUInt16Array(reader, descLength);
        int[] deltas = ReadInt16Array(reader, descLength);
        int[] rangeOffsets = ReadUInt16Array(reader, descLength);

        // The map array covers the rest of the table, up to the block offset plus its stated
        // length. When at least four stream bytes follow that end, two more words are read past
        // it.
        int tableEnd = (int) block.Offset + describeSize;
        int bytesLeft = tableEnd - (int) reader.BaseStream.Position;
        int mapLength = Math.Max(0, bytesLeft / 2);
        if (tableEnd + 4 <= reader.BaseStream.Length) {
            mapLength += 2;
        }
        int[] map = ReadUInt16Array(reader, mapLength);

        // Segments are expanded in file order, so a code covered by two segments keeps the glyph
        // from the later one.
        for (int segment = 0; segment < descLength; ++segment) {
            for (int code = startCodes[segment]; code <= endCodes[segment]; ++code) {
                int glyph;
                if (code == 0xffff) {
                    glyph = 0;
                } else if (rangeOffsets[segment] == 0) {
                    // Direct mapping adds the signed delta modulo 65536; for example, code 0x41
                    // with delta -29 gives glyph 36.
                    glyph = (code + deltas[segment]) & 0xffff;
                    if (glyph == 0xffff) {
                        glyph = 0;
                    }
                } else if (rangeOffsets[segment] == 0xffff) {
                    glyph = 0;
                } else {
                    // The range offset is a byte distance from this segment's own rangeOffsets
                    // slot, and map begins right after that array, so subtracting descLength -
                    // segment rebases it. With descLength 3, segment 1, offset 8 and a code 2 past
                    // the start, the index is 4 + 2 - 3 + 1 = 4.
                    int mapIndex = rangeOffsets[segment] / 2 + (code - startCodes[segment]) - descLength + segment;
                    glyph = (mapIndex >= 0 && mapIndex < map.Length) ? map[mapIndex] : 0;
                    if (glyph != 0) {
                        glyph = (glyph + deltas[segment]) & 0xffff;
                    }
                }
                entries[code] = glyph;
            }
        }

        return new CodeTable(block.PlatformId, block.EncodingId, entries, level);
    }

    private static int[] ReadUInt16Array(DataReader reader, int length) {
        int[] data = new int[length];
        for (int i = 0; i < length; ++i) {
            data[i] = reader.ReadUInt16();
        }

        return data;
    }

    private static int[] ReadInt16Array(DataReader reader, int length) {
        int[] data = new int[length];
        for (int i = 0; i < length; ++i) {
            data[i] = reader.ReadInt16();
        }

        return data;
    }

    public override void Write(OutputWriter writer) {
        writer.WriteValue(4);

        // A final segment for 0xffff is appended when no entry has that key; its delta of -0xffff
        // maps it to glyph 0.
        bool dupMod = !Header.ContainsKey(0xffff);
        int pairCount = Header.Count + (dupMod ? 1 : 0);
        int segCountX2 = pairCount * 2;
        // radix is twice the largest power of two not above pairCount. pairCount is at least 1
        // here, so the logarithm is defined. For 5 pairs: radix 8, radTableShift 2, rad0Size 10 -
        // 8 = 2.
        int radix = 2 << (int) Math.Floor(Math.Log((double) pairCount) / Math.Log(2d));
        int radTableShift = (int) (Math.Log(radix / 2d) / Math.Log(2d));

        int rad0Size = 2 * pairCount - radix;
        int[] rad0 = new int[pairCount];
        int[] rad1 = new int[pairCount];
        int[] rad2 = new int[pairCount];
        int[] rad3 = new int[pairCount];

        int[] flags = new int[0];

        for (int k = 0; k < Header.Count; ++k) {
            int first = Header.GetKey(k);
            int second = (int) Header.GetValue(k);
            // Each entry becomes a one-code segment: end and start are both the key, and the delta
            // is glyph minus key. rad3, the range offsets, stays all zero.
            rad0[k] = first;
            rad1[k] = first;
            rad2[k] = second - first;
        }
        if (dupMod) {
            rad0[pairCount - 1] = 0xffff;
            rad1[pairCount - 1] = 0xffff;
            rad2[pairCount - 1] = -0xffff;
        }

        // Seven header words and one pad word, followed by four arrays of pairCount words; for
        // example, 5 pairs give 16 + 40 = 56.
        int headerSize = 16 + segCountX2 * 4 + flags.Length * 2;
        writer.WriteValue(headerSize);
        writer.WriteValue(this.level);
        writer.WriteValue(segCountX2);
        writer.WriteValue(radix);
        writer.WriteValue(radTableShift);
        writer.WriteValue(rad0Size);
        WriteValues(rad0, writer);
        writer.WriteValue(0);
        WriteValues(rad1, writer);
        WriteValues(rad2, writer);
        WriteValues(rad3, writer);
        WriteValues(flags, writer);
    }

    private static void WriteValues(int[] data, OutputWriter writer) {
        for (int i = 0; i < data.Length; ++i) {
            writer.WriteValue(data[i]);
        }
    }
}
