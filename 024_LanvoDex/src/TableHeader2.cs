/*
 * Reads and writes a font table directory header. Read keeps only the version and table count and
 * skips the three search fields. Write recomputes those fields from the count.
 */
using System;

internal class TableHeader2
{
	private const int TrueTypeVersion = 65536;

	private const int OpenTypeCffVersion = 1330926671;

	public ushort RowCount;

	public int Version;

	public bool IsValid()
	{
		if (Version != TrueTypeVersion && Version != OpenTypeCffVersion)
		{
			return false;
		}
		return RowCount > 0;
	}

	public static TableHeader2 Read(ByteReader2 reader)
	{
		TableHeader2 header = new TableHeader2();
		header.Version = reader.aazv();
		header.RowCount = reader.aazz();
		reader.aazz();
		reader.aazz();
		reader.aazz();
		return header;
	}

	public void Write(OutputWriter writer)
	{
		writer.aazp(Version);
		writer.aazs(RowCount);
		ushort entrySelector = 0;
		ushort searchRange = 1;
		// Finds the largest power of two not above RowCount: for 10, entrySelector ends at 3 and
		// searchRange at 8, then times 16 gives 128 and rangeShift 160 - 128 = 32.
		while (searchRange <= RowCount >> 1)
		{
			entrySelector++;
			searchRange <<= 1;
		}
		searchRange <<= 4;
		ushort rangeShift = (ushort)(RowCount * 16 - searchRange);
		writer.aazs(searchRange);
		writer.aazs(entrySelector);
		writer.aazs(rangeShift);
	}
}
