/*
 * Reads and writes a TrueType/OpenType cmap subtable in the segment-mapped format 4 layout. Parse
 * walks every code of every segment and stores each code with its glyph in a CachedTable. The
 * constructor then runs that map through FilterMap, which keeps entries in order up to the first
 * code that CodepointChecker.tjv flags. Write turns each stored entry into its own one-code
 * segment and adds a closing 65535 segment when lvl(65535) is false.
 */
using System;
using LanvoDex.Annotations;

internal partial class CharMapTable : CmapBase
{
	public CharMapTable(int platformId, int encodingId, CachedTable map, int limit)
		: base(platformId, encodingId, FilterMap(map))
	{
		this.limit = limit;
	}

	public int Limit
	{
		get { return limit; }
	}

	private static CachedTable FilterMap(CachedTable source)
	{
		CachedTable result = new CachedTable();
		for (int i = 0; i < source.lvf(); i++)
		{
			int code = source.lvd(i);
			if (CodepointChecker.tjv(code))
			{
				// The first flagged code ends the copy, so that entry and every later one are
				// dropped, not just skipped.
				return result;
			}
			result.lvj(code, source.lvm(i));
		}
		return result;
	}

	public static CharMapTable Parse(IDataReader reader, TableHeader header)
	{
		CachedTable map = new CachedTable();
		// Seeks to the subtable start; the first value read is the format and is discarded.
		reader.aaco().Position = header.adgc();
		reader.aact();
		int length = reader.aact();
		// This third field sits where format 4 keeps its language value.
		int limit = reader.aact();
		int segCountX2 = reader.aact();
		// searchRange, entrySelector and rangeShift are read past; Write recomputes them.
		reader.aact();
		reader.aact();
		reader.aact();
		int segCount = segCountX2 / 2;
		int[] endCodes = ReadUnsignedArray(reader, segCount);
		// Skips the reserved pad between endCodes and startCodes.
		reader.aact();
		int[] startCodes = ReadUnsignedArray(reader, segCount);
		int[] deltas = ReadSignedArray(reader, segCount);
		int[] rangeOffsets = ReadUnsignedArray(reader, segCount);
		// The glyph array fills the rest of the subtable. For example, a start of 100, a length of
		// 64 and arrays ending at 140 give (164 - 140) / 2 = 12 values.
		int end = (int)header.adgc() + length;
		int remaining = end - (int)reader.aaco().Position;
		int glyphCount = remaining / 2;
		// When at least 4 bytes follow the stated end, two more values are read beyond it.
		if (end + 4 <= reader.aaco().Length)
		{
			glyphCount += 2;
		}
		// A length shorter than the arrays gives a negative count, which is clamped to 0 so the
		// allocation does not throw.
		if (glyphCount < 0)
		{
			glyphCount = 0;
		}
		int[] glyphIds = ReadUnsignedArray(reader, glyphCount);
		for (int segment = 0; segment < segCount; segment++)
		{
			for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
			{
				int glyph;
				// 65535 is the terminator code of the final segment and always maps to glyph 0.
				if (code == 65535)
				{
					glyph = 0;
				}
				else
				{
					int rangeOffset = rangeOffsets[segment];
					if (rangeOffset == 0)
					{
						// The & binds looser than +, so the sum is masked to 16 bits. Code 65 with
						// delta 65500 wraps to 29, and a result of 65535 becomes 0.
						glyph = code + deltas[segment] & 65535;
						if (glyph == 65535)
						{
							glyph = 0;
						}
					}
					else if (rangeOffset == 65535)
					{
						glyph = 0;
					}
					else
					{
						// The offset counts bytes from this segment's own rangeOffsets slot, so
						// subtracting segCount - segment rebases it onto glyphIds. With segCount
						// 4, segment 1, offset 8 and code start+2, the index is 4 + 2 - 4 + 1 = 3;
						// an index out of range gives glyph 0.
						int index = rangeOffsets[segment] / 2 + (code - startCodes[segment]) - segCount + segment;
						glyph = (index >= 0 && index < glyphIds.Length) ? glyphIds[index] : 0;
						if (glyph != 0)
						{
							glyph = glyph + deltas[segment] & 65535;
						}
					}
				}
				map.lvi(code, (object)glyph);
			}
		}
		// adfz and adga supply the platform and encoding ids, in the order the base constructor
		// takes them.
		return new CharMapTable(header.adfz(), header.adga(), map, limit);
	}

	private static int[] ReadUnsignedArray(IDataReader reader, int count)
	{
		int[] result = new int[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = reader.aact();
		}
		return result;
	}

	private static int[] ReadSignedArray(IDataReader reader, int count)
	{
		int[] result = new int[count];
		for (int i = 0; i < count; i++)
		{
			result[i] = reader.aacs();
		}
		return result;
	}

	public override void Write(IDataWriter writer)
	{
		writer.aacm(4);
		bool addEndSegment = !luk().lvl(65535);
		int segCount = luk().lvf() + (addEndSegment ? 1 : 0);
		int segCountX2 = segCount * 2;
		// For segCount 5: floor(log2 5) is 2, so searchRange is 2 << 2 = 8, entrySelector is log2
		// 4 = 2, and rangeShift is 10 - 8 = 2.
		int searchRange = 2 << (int)Math.Floor(Math.Log((double)segCount) / Math.Log(2.0));
		int entrySelector = (int)(Math.Log((double)searchRange / 2.0) / Math.Log(2.0));
		int rangeShift = 2 * segCount - searchRange;
		int[] endCodes = new int[segCount];
		int[] startCodes = new int[segCount];
		int[] deltas = new int[segCount];
		int[] rangeOffsets = new int[segCount];
		int[] glyphIds = new int[0];
		// Each entry becomes a segment holding only its own code, with delta glyph - code and
		// rangeOffset 0, so glyphIds stays empty.
		for (int i = 0; i < luk().lvf(); i++)
		{
			int code = luk().lvd(i);
			int glyph = (int)luk().lvm(i);
			endCodes[i] = code;
			startCodes[i] = code;
			deltas[i] = glyph - code;
		}
		if (addEndSegment)
		{
			endCodes[segCount - 1] = 65535;
			startCodes[segCount - 1] = 65535;
			// 65535 + -65535 = 0, so the terminator maps to glyph 0, as Parse expects.
			deltas[segCount - 1] = -65535;
		}
		// The 16 bytes are seven 2-byte header fields plus the reserved pad, and each of the four
		// arrays adds 2 bytes per segment. For segCount 3 that is 16 + 24 = 40.
		int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
		writer.aacm(length);
		writer.aacm(limit);
		writer.aacm(segCountX2);
		writer.aacm(searchRange);
		writer.aacm(entrySelector);
		writer.aacm(rangeShift);
		WriteValues(endCodes, writer);
		// Writes the reserved pad between endCodes and startCodes.
		writer.aacm(0);
		WriteValues(startCodes, writer);
		WriteValues(deltas, writer);
		WriteValues(rangeOffsets, writer);
		WriteValues(glyphIds, writer);
	}

	private static void WriteValues(int[] values, IDataWriter writer)
	{
		for (int i = 0; i < values.Length; i++)
		{
			int value = values[i];
			writer.aacm(value);
		}
	}
}
