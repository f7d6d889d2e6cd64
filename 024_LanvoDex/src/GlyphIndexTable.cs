/*
 * Holds a map from character codes to glyphs and converts it to and from a segmented table layout
 * made of end codes, start codes, deltas, range offsets and glyph ids. ReadTable decodes every
 * segment into one glyph per code and passes the result through the constructor. There,
 * CopyEntries keeps only the entries that come before the first code for which
 * CharacterConverter.aeqs returns true. Write emits the kept mapping again as one single-code
 * segment per entry, using deltas only, and adds a closing segment for 65535 when albo(65535) is
 * false.
 */
using System;

internal class GlyphIndexTable : FontTable
{
    private int formatVersion;

    public GlyphIndexTable(int tag, int offset, IndexTable mapping, int formatVersion) : base(tag, offset, CopyEntries(mapping))
    {
        this.formatVersion = formatVersion;
    }

    public int FormatVersion
    {
        get
        {
            return this.formatVersion;
        }
    }

    // Copies the mapping until the first character code the converter rejects.
    private static IndexTable CopyEntries(IndexTable source)
    {
        IndexTable result = new IndexTable();
        for (int index = 0; index < source.albh(); index++)
        {
            int code = source.albn(index);
            // The loop breaks rather than skipping, so every entry after the first match is
            // dropped too, and the result is a prefix of the source in index order.
            if (CharacterConverter.aeqs(code))
            {
                break;
            }
            result.albf(code, source.albk(index));
        }
        return result;
    }

    public static GlyphIndexTable ReadTable(ByteReader2 reader, TableRecord record)
    {
        IndexTable mapping = new IndexTable();
        // The start from record.aspg() both positions the stream and later anchors tableEnd; the
        // first value is then discarded, and the second is the table length in bytes measured from
        // this start.
        reader.aazb().Position = record.aspg();
        reader.aazg();
        int length = reader.aazg();
        int formatVersion = reader.aazg();
        int segCountX2 = reader.aazg();
        // The three values after segCountX2 only advance the stream; segCount comes from
        // segCountX2 alone, e.g. 10 gives 5 segments.
        reader.aazg();
        reader.aazg();
        reader.aazg();
        int segCount = segCountX2 / 2;
        int[] endCodes = ReadUInt16Values(reader, segCount);
        // This skips the one value between the end codes and the start codes; Write emits a 0 in
        // the same slot.
        reader.aazg();
        int[] startCodes = ReadUInt16Values(reader, segCount);
        int[] idDeltas = ReadInt16Values(reader, segCount);
        int[] idRangeOffsets = ReadUInt16Values(reader, segCount);
        // Everything between the end of the four arrays and tableEnd is read as glyph ids at two
        // bytes each. Two more are added when at least four bytes follow tableEnd, and the count
        // is then clamped to the values left in the stream and to no less than zero; e.g. 24
        // remaining bytes give 12, or 14 when there is room after the table.
        int tableEnd = (int)record.aspg() + length;
        int remaining = tableEnd - (int)reader.aazb().Position;
        int glyphCount = remaining / 2;
        if (tableEnd + 4 <= reader.aazb().Length)
        {
            glyphCount += 2;
        }
        long available = (reader.aazb().Length - reader.aazb().Position) / 2;
        if (glyphCount > available)
        {
            glyphCount = (int)Math.Max(0L, available);
        }
        if (glyphCount < 0)
        {
            glyphCount = 0;
        }
        int[] glyphIds = ReadUInt16Values(reader, glyphCount);
        for (int segment = 0; segment < segCount; segment++)
        {
            for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
            {
                int glyph;
                // Code 65535 always maps to glyph 0, whatever its segment says.
                if (code == 65535)
                {
                    glyph = 0;
                }
                else if (idRangeOffsets[segment] == 0)
                {
                    // Because + binds tighter than &, the sum wraps to 16 bits: code 65 with delta
                    // -29 gives 36, and code 10 with delta -20 gives 65526; a result of 65535
                    // becomes 0.
                    glyph = code + idDeltas[segment] & 65535;
                    if (glyph == 65535)
                    {
                        glyph = 0;
                    }
                }
                else if (idRangeOffsets[segment] == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    int distance = code - startCodes[segment];
                    // The range offset counts from the segment's own slot in idRangeOffsets, so
                    // subtracting the segCount - segment slots left in that array gives a position
                    // in glyphIds. With segCount 4, segment 1, offset 8 and the segment's third
                    // code, the index is 4 + 2 - 4 + 1 = 3. An index out of range gives glyph 0,
                    // and a nonzero glyph still gets the segment delta.
                    int index = idRangeOffsets[segment] / 2 + distance - segCount + segment;
                    glyph = index >= 0 && index < glyphIds.Length ? glyphIds[index] : 0;
                    if (glyph != 0)
                    {
                        glyph = glyph + idDeltas[segment] & 65535;
                    }
                }
                mapping.albk(code, glyph);
            }
        }
        return new GlyphIndexTable(record.aspd(), record.aspe(), mapping, formatVersion);
    }

    private static int[] ReadUInt16Values(ByteReader2 reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.aazg();
        }
        return values;
    }

    private static int[] ReadInt16Values(ByteReader2 reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.aazf();
        }
        return values;
    }

    public override void Write(ByteWriter writer)
    {
        // The leading 4 fills the slot that ReadTable reads and discards before the length.
        writer.aayy(4);
        // A closing segment is added only when albo(65535) is false, so segCount is the entry
        // count plus at most one.
        bool needsTerminator = !this.iue().albo(65535);
        int entryCount = this.iue().albh();
        int segCount = entryCount + (needsTerminator ? 1 : 0);
        int segCountX2 = segCount * 2;
        // searchRange is twice the largest power of two not above segCount, and entrySelector is
        // log2 of half of it: segCount 5 gives floor(log2 5) = 2, searchRange 2 << 2 = 8,
        // entrySelector log2(4) = 2 and rangeShift 10 - 8 = 2.
        int searchRange = 2 << (int)Math.Floor(Math.Log((double)segCount) / Math.Log(2d));
        int entrySelector = (int)(Math.Log(searchRange / 2d) / Math.Log(2d));
        int rangeShift = 2 * segCount - searchRange;
        int[] endCodes = new int[segCount];
        int[] startCodes = new int[segCount];
        int[] idDeltas = new int[segCount];
        int[] idRangeOffsets = new int[segCount];
        int[] glyphIds = new int[0];
        // Each entry becomes a one-code segment whose start and end equal the code and whose delta
        // is glyph - code; idRangeOffsets stay 0, so ReadTable takes its delta path and gets back
        // glyph = code + delta.
        for (int n = 0; n < this.iue().albh(); n++)
        {
            int code = this.iue().albn(n);
            int glyph = (int)this.iue().albk(n);
            endCodes[n] = code;
            startCodes[n] = code;
            idDeltas[n] = glyph - code;
        }
        if (needsTerminator)
        {
            endCodes[segCount - 1] = 65535;
            startCodes[segCount - 1] = 65535;
            // The delta -65535 makes the closing segment map 65535 to (65535 - 65535) & 65535 = 0,
            // which agrees with the rule in ReadTable.
            idDeltas[segCount - 1] = -65535;
        }
        // glyphIds is always empty here, so length is 16 plus four arrays of segCount values; e.g.
        // segCount 5 gives 16 + 10 * 4 = 56.
        int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        writer.aayy(length);
        writer.aayy(this.formatVersion);
        writer.aayy(segCountX2);
        writer.aayy(searchRange);
        writer.aayy(entrySelector);
        writer.aayy(rangeShift);
        WriteValues(endCodes, writer);
        // This 0 sits between the end codes and the start codes, in the slot ReadTable skips.
        writer.aayy(0);
        WriteValues(startCodes, writer);
        WriteValues(idDeltas, writer);
        WriteValues(idRangeOffsets, writer);
        WriteValues(glyphIds, writer);
    }

    private static void WriteValues(int[] values, ByteWriter writer)
    {
        foreach (int value in values)
        {
            writer.aayy(value);
        }
    }
}
