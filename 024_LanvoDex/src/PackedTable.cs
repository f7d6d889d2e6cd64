/*
 * Holds a character-code-to-glyph map in the layout of a TrueType/OpenType cmap format 4 subtable.
 * Read seeks to the record's offset, parses the segment arrays and expands every segment into
 * explicit code–glyph pairs. Write emits the map back as format 4, with one single-code segment
 * per entry and all idRangeOffsets zero, so each glyph is encoded purely as an idDelta. The
 * constructor copies the supplied map up to the first key that BitHelper.aews flags, and stores
 * the language field as padding.
 */
using System;

internal partial class PackedTable
	: CellFragment
{
	public PackedTable(int serviceType, int index, CellContext child, int padding)
		: base(serviceType, index, CopyEntries(child))
	{
		this.padding = padding;
	}

	public int Padding
	{
		get { return this.padding; }
	}

	static CellContext CopyEntries(CellContext source)
	{
		// Copies entries in index order and stops at the first key that BitHelper.aews flags, so
		// that key and every entry after it are dropped.
		CellContext result = new CellContext();
		int index = 0;
		while (index < source.alho())
		{
			int key = source.alhu(index);
			if (BitHelper.aews(key))
			{
				break;
			}
			result.alhm(key, source.alhr(index));
			index++;
		}
		return result;
	}

	public static PackedTable Read(ByteSource source, TableRecord2 record)
	{
		CellContext map = new CellContext();
		source.abfb().Position = record.aswg();
		// Header order is format (skipped), length, language, segCountX2, then searchRange,
		// entrySelector and rangeShift, which are skipped because Write recomputes them.
		source.abfg();
		int length = source.abfg();
		int language = source.abfg();
		int segCountX2 = source.abfg();
		source.abfg();
		source.abfg();
		source.abfg();
		int segCount = segCountX2 / 2;

		int[] endCodes = ReadArray(source, segCount);
		// Skips the reserved pad word that sits between the endCode and startCode arrays.
		source.abfg();
		int[] startCodes = ReadArray(source, segCount);
		int[] idDeltas = ReadSignedArray(source, segCount);
		int[] idRangeOffsets = ReadArray(source, segCount);

		// glyphIdArray fills the rest of the subtable. With length 40 and 24 bytes already read
		// past the offset, 16 bytes remain, giving 8 words. Two more words are read when at least
		// 4 bytes follow the subtable's end, and the count is then clamped to what the stream
		// still holds and to no less than zero.
		int end = (int)record.aswg() + length;
		int dataSize = end - (int)source.abfb().Position;
		int glyphCount = dataSize / 2;
		if (end + 4 <= source.abfb().Length)
		{
			glyphCount += 2;
		}
		long available = (source.abfb().Length - source.abfb().Position) / 2;
		if (glyphCount > available)
		{
			glyphCount = (int)Math.Max(0L, available);
		}
		if (glyphCount < 0)
		{
			glyphCount = 0;
		}
		int[] glyphIds = ReadArray(source, glyphCount);

		for (int segment = 0; segment < segCount; segment++)
		{
			for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
			{
				int glyph;
				// 0xFFFF is the terminator code and maps to glyph 0, as do a delta result of
				// 0xFFFF and an idRangeOffset of 0xFFFF.
				if (code == 0xFFFF)
				{
					glyph = 0;
				}
				else if (idRangeOffsets[segment] == 0)
				{
					glyph = (code + idDeltas[segment]) & 0xFFFF;
					if (glyph == 0xFFFF)
					{
						glyph = 0;
					}
				}
				else if (idRangeOffsets[segment] == 0xFFFF)
				{
					glyph = 0;
				}
				else
				{
					int offset = code - startCodes[segment];
					// Format 4 indexing relative to glyphIdArray: idRangeOffset/2 + (code - start)
					// - (segCount - segment). For segCount 3, segment 1, offset 4 and a code two
					// past start, this gives 2 + 2 - 3 + 1 = 2. Out-of-range indices and zero
					// entries yield glyph 0; otherwise idDelta is added mod 65536.
					int glyphIndex = idRangeOffsets[segment] / 2 + offset - segCount + segment;
					glyph = (glyphIndex >= 0 && glyphIndex < glyphIds.Length) ? glyphIds[glyphIndex] : 0;
					if (glyph != 0)
					{
						glyph = (glyph + idDeltas[segment]) & 0xFFFF;
					}
				}
				map.alhr(code, glyph);
			}
		}

		return new PackedTable(record.aswd(), record.aswe(), map, language);
	}

	static int[] ReadArray(ByteSource source, int count)
	{
		var result = new int[count];
		for (int index = 0; index < count; index++)
		{
			result[index] = source.abfg();
		}
		return result;
	}

	static int[] ReadSignedArray(ByteSource source, int count)
	{
		var result = new int[count];
		for (int index = 0; index < count; index++)
		{
			result[index] = source.abff();
		}
		return result;
	}

	public override void Write(FontWriter writer)
	{
		writer.abey(4);
		// A closing 0xFFFF segment is appended only when alhv(0xFFFF) is false, because format 4
		// requires the last segment to end at 0xFFFF.
		bool addTerminator = !this.iyf().alhv(0xFFFF);
		int count = this.iyf().alho();
		int segCount = count + (addTerminator ? 1 : 0);
		int segCountX2 = segCount * 2;
		// searchRange is twice the largest power of two not above segCount. For segCount 5 this
		// gives 2 << 2 = 8, entrySelector log2(4) = 2, and rangeShift 10 - 8 = 2.
		int searchRange = 2 << (int)Math.Floor(Math.Log(segCount) / Math.Log(2d));
		int entrySelector = (int)(Math.Log(searchRange / 2d) / Math.Log(2d));
		int rangeShift = 2 * segCount - searchRange;

		var endCodes = new int[segCount];
		var startCodes = new int[segCount];
		var idDeltas = new int[segCount];
		var idRangeOffsets = new int[segCount];
		var glyphIds = new int[0];

		for (int index = 0; index < count; index++)
		{
			int code = this.iyf().alhu(index);
			int glyph = (int)this.iyf().alhr(index);
			endCodes[index] = code;
			startCodes[index] = code;
			// Each entry becomes its own segment with start = end = code and idDelta = glyph -
			// code, so the reader's (code + idDelta) & 0xFFFF gives back the glyph.
			idDeltas[index] = glyph - code;
		}

		if (addTerminator)
		{
			endCodes[segCount - 1] = 0xFFFF;
			startCodes[segCount - 1] = 0xFFFF;
			// 0xFFFF plus -0xFFFF is 0, so the terminator maps to glyph 0.
			idDeltas[segCount - 1] = -0xFFFF;
		}

		// 16 bytes of fixed fields (seven header words plus the reserved pad) plus four arrays of
		// segCountX2 bytes each; three entries plus a terminator give 16 + 8 * 4 = 48.
		int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
		writer.abey(length);
		// The stored padding value goes into the language slot that Read took it from.
		writer.abey(this.padding);
		writer.abey(segCountX2);
		writer.abey(searchRange);
		writer.abey(entrySelector);
		writer.abey(rangeShift);
		WriteArray(endCodes, writer);
		writer.abey(0);
		WriteArray(startCodes, writer);
		WriteArray(idDeltas, writer);
		WriteArray(idRangeOffsets, writer);
		WriteArray(glyphIds, writer);
	}

	static void WriteArray(int[] values, FontWriter writer)
	{
		int n = values.Length;
		for (int i = 0; i < n; ++i)
		{
			int value = values[i];
			writer.abey(value);
		}
	}
}
