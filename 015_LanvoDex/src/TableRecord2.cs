/*
 * Reads and writes a segmented character-to-glyph table. Read expands each code range into one
 * mapping per code in an IntKeyedSortedList, appends a mapping from 65535 to 0, and keeps the
 * version. Write emits every stored mapping back as a single-code group.
 */
using System;

internal partial class SegmentedCoverageTable : Envelope2
{
	private readonly int TableVersion;

	public SegmentedCoverageTable(int start, int end, IntKeyedSortedList mappings, int version)
		: base(start, end, mappings)
	{
		TableVersion = version;
	}

	public int Version()
	{
		return TableVersion;
	}

	public static SegmentedCoverageTable Read(BigEndianReader3 reader, RangeEntry entry)
	{
		reader.BaseStream.Position = entry.Offset();
		// Two 16-bit fields and one 32-bit field come before the version, and they are read only
		// to skip past them.
		reader.ReadBigEndianUInt16();
		reader.ReadBigEndianUInt16();
		reader.ReadBigEndianInt32();
		int version = reader.ReadBigEndianInt32();
		int groupCount = reader.ReadBigEndianInt32();
		IntKeyedSortedList mappings = new IntKeyedSortedList();
		for (int i = 0; i < groupCount; i++)
		{
			int startCode = reader.ReadBigEndianInt32();
			int endCode = reader.ReadBigEndianInt32();
			int glyphId = reader.ReadBigEndianInt32();
			// Rejects reversed ranges, negative codes or glyph ids, and end codes past 0x10FFFF,
			// the highest Unicode code point.
			if (startCode > endCode || startCode < 0 || glyphId < 0 || endCode > 0x10FFFF)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
			}
			// Codes in one group get consecutive glyph ids: a start of 65, end of 67 and glyph of
			// 10 map 65 to 10, 66 to 11 and 67 to 12.
			for (int code = startCode; code <= endCode; code++)
			{
				mappings.Add(code, glyphId++);
			}
		}
		mappings.Add(65535, 0);
		return new SegmentedCoverageTable(entry.Start(), entry.End(), mappings, version);
	}

	public override void Write(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianUInt16(12);
		writer.WriteBigEndianUInt16(0);
		// The byte length is a 16-byte header (two 2-byte fields and three 4-byte fields) plus 12
		// bytes per group, so three mappings give 52.
		writer.WriteBigEndianInt32(16 + 12 * Body().Count);
		writer.WriteBigEndianInt32(TableVersion);
		writer.WriteBigEndianInt32(Body().Count);
		for (int i = 0; i < Body().Count; i++)
		{
			int code = Body().GetKeyAt(i);
			int glyphId = (int)Body().GetValueAt(i);
			writer.WriteBigEndianInt32(code);
			// Each code is written as both start and end, so a range read in as one group comes
			// out as one group per code.
			writer.WriteBigEndianInt32(code);
			writer.WriteBigEndianInt32(glyphId);
		}
	}
}
