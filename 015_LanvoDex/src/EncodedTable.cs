/// <summary>
/// Reads and writes a cmap format 4 subtable, which maps 16-bit character codes to glyph ids. Parse
/// seeks to the range's offset, reads the header and the four segment arrays, and expands every
/// segment into one code-to-glyph entry per code. It then builds an instance whose level holds the
/// header's language value. The constructor hands only the leading basic-plane entries to the base.
/// Write emits one single-code segment per stored entry, expressed purely through deltas, and adds
/// a 0xFFFF terminator segment when that code is absent.
/// </summary>
internal class EncodedTable : Envelope2
{
    private int level;

    public EncodedTable(int start, int end, IntKeyedSortedList mappings, int level) : base(start, end, TakeBasicPlane(mappings))
    {
        this.level = level;
    }

    public int Level()
    {
        return level;
    }

    private static IntKeyedSortedList TakeBasicPlane(IntKeyedSortedList mappings)
    {
        IntKeyedSortedList result = new IntKeyedSortedList();
        for (int i = 0; i < mappings.Count; i++)
        {
            int codePoint = mappings.GetKeyAt(i);
            // Copying stops at the first supplementary code point, so only entries stored before
            // it are kept.
            if (CodePoints.IsSupplementary(codePoint))
                break;
            result.Add(codePoint, mappings.GetValueAt(i));
        }
        return result;
    }

    public static EncodedTable Parse(BigEndianReader3 reader, RangeEntry range)
    {
        IntKeyedSortedList mappings = new IntKeyedSortedList();
        reader.BaseStream.Position = range.Offset();
        // The skipped fields are the format, and after segCountX2 the searchRange, entrySelector
        // and rangeShift values, which Write recomputes.
        reader.ReadBigEndianUInt16();
        int length = reader.ReadBigEndianUInt16();
        int language = reader.ReadBigEndianUInt16();
        int segCountX2 = reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        reader.ReadBigEndianUInt16();
        int segCount = segCountX2 / 2;
        int[] endCodes = ReadUInt16Array(reader, segCount);
        // The reserved padding word between the end and start code arrays.
        reader.ReadBigEndianUInt16();
        int[] startCodes = ReadUInt16Array(reader, segCount);
        int[] idDeltas = ReadInt16Array(reader, segCount);
        int[] idRangeOffsets = ReadUInt16Array(reader, segCount);
        int tableEnd = (int)range.Offset() + length;
        int remaining = tableEnd - (int)reader.BaseStream.Position;
        // Whatever bytes remain before the declared table end form the glyph id array; when the
        // stream holds at least four bytes past that end, two extra entries are read as well.
        int glyphCount = remaining / 2;
        if (glyphCount < 0)
            glyphCount = 0;
        if (tableEnd + 4 <= reader.BaseStream.Length)
            glyphCount += 2;
        int[] glyphIds = ReadUInt16Array(reader, glyphCount);
        for (int segment = 0; segment < segCount; segment++)
        {
            for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
            {
                int glyph;
                if (code == 65535)
                {
                    glyph = 0;
                }
                else if (idRangeOffsets[segment] == 0)
                {
                    // Since + binds tighter than &, the sum wraps modulo 65536; code 10 with delta
                    // -20 gives -10 & 65535 = 65526.
                    glyph = code + idDeltas[segment] & 65535;
                    if (glyph == 65535)
                        glyph = 0;
                }
                else if (idRangeOffsets[segment] == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    int offset = code - startCodes[segment];
                    // The formula turns the byte offset stored in idRangeOffset into a glyphIds
                    // index, since that entry sits segCount - segment words before the array; for
                    // example, segCount 4, segment 1, offset 8 and code start+2 give 4 + 2 - 4 + 1
                    // = 3.
                    int index = idRangeOffsets[segment] / 2 + offset - segCount + segment;
                    // Out-of-range indexes map to glyph 0 instead of throwing.
                    if (index < 0 || index >= glyphIds.Length)
                    {
                        glyph = 0;
                    }
                    else
                    {
                        glyph = glyphIds[index];
                        if (glyph != 0)
                            glyph = glyph + idDeltas[segment] & 65535;
                    }
                }
                mappings.SetValue(code, glyph);
            }
        }
        return new EncodedTable(range.Start(), range.End(), mappings, language);
    }

    private static int[] ReadUInt16Array(BigEndianReader3 reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ReadBigEndianUInt16();
        }
        return values;
    }

    private static int[] ReadInt16Array(BigEndianReader3 reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ReadBigEndianInt16();
        }
        return values;
    }

    public override void Write(BigEndianWriter2 writer)
    {
        writer.WriteBigEndianInt16(4);
        // A terminating segment for code 65535 is appended only when no stored entry already uses
        // it.
        bool needsTerminator = !Body().HasKey(65535);
        int count = Body().Count;
        int extra = needsTerminator ? 1 : 0;
        int segCount = count + extra;
        int segCountX2 = segCount * 2;
        // For segCount 5, floor(log2 5) is 2, so searchRange = 2 << 2 = 8, entrySelector = log2(4)
        // = 2 and rangeShift = 10 - 8 = 2.
        int searchRange = 2 << (int)System.Math.Floor(System.Math.Log(segCount) / System.Math.Log(2d));
        int entrySelector = (int)(System.Math.Log(searchRange / 2d) / System.Math.Log(2d));
        int rangeShift = 2 * segCount - searchRange;
        int[] endCodes = new int[segCount];
        int[] startCodes = new int[segCount];
        int[] idDeltas = new int[segCount];
        int[] idRangeOffsets = new int[segCount];
        int[] glyphIds = new int[0];
        for (int i = 0; i < Body().Count; i++)
        {
            int code = Body().GetKeyAt(i);
            int glyph = (int)Body().GetValueAt(i);
            endCodes[i] = code;
            startCodes[i] = code;
            // With idRangeOffset left at 0, a reader computes (code + delta) mod 65536, which
            // gives back the stored glyph.
            idDeltas[i] = glyph - code;
        }
        if (needsTerminator)
        {
            endCodes[segCount - 1] = 65535;
            startCodes[segCount - 1] = 65535;
            idDeltas[segCount - 1] = -65535;
        }
        // The 16 bytes cover the seven header words plus the reserved pad, followed by four
        // segment arrays of segCountX2 bytes each; for example, 3 entries plus the terminator give
        // 16 + 8 * 4 = 48.
        int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        writer.WriteBigEndianInt16(length);
        writer.WriteBigEndianInt16(level);
        writer.WriteBigEndianInt16(segCountX2);
        writer.WriteBigEndianInt16(searchRange);
        writer.WriteBigEndianInt16(entrySelector);
        writer.WriteBigEndianInt16(rangeShift);
        WriteArray(endCodes, writer);
        // Reserved padding word, written between the end and start code arrays as Parse expects.
        writer.WriteBigEndianInt16(0);
        WriteArray(startCodes, writer);
        WriteArray(idDeltas, writer);
        WriteArray(idRangeOffsets, writer);
        WriteArray(glyphIds, writer);
    }

    private static void WriteArray(int[] values, BigEndianWriter2 writer)
    {
        foreach (int value in values)
        {
            writer.WriteBigEndianInt16(value);
        }
    }
}
