/*
 * Parses a table at tableStart plus offset, whose header gives two offsets, relative to that
 * point, to a list of four-character strings and a list of tag records. Each record's number is
 * used as an offset from the record list start when its LookupEntry is read.
 */
using System.Collections.Generic;

internal class NameTable2
{
	private ushort stringListOffset;

	private ushort recordListOffset;

	private List<string> strings;

	private List<LookupEntry> subtables;

	private ushort stringCount;

	private ushort recordCount;

	public List<string> Strings()
	{
		return strings;
	}

	public List<LookupEntry> Subtables()
	{
		return subtables;
	}

	public void Read(int tableStart, ushort offset, BigEndianReader2 reader)
	{
		reader.Seek((tableStart + offset));
		stringListOffset = reader.ReadUInt16();
		recordListOffset = reader.ReadUInt16();
		reader.Seek((tableStart + offset + stringListOffset));
		stringCount = reader.ReadUInt16();
		strings = new List<string>();
		for (int i = 0; i < stringCount; i++)
		{
			// Each byte becomes one char in the range 0 to 255, with no text decoding.
			string item = new string(new char[4]
			{
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte()
			});
			strings.Add(item);
		}
		reader.Seek((tableStart + offset + recordListOffset));
		recordCount = reader.ReadUInt16();
		List<TagRecord> records = new List<TagRecord>();
		for (int i = 0; i < recordCount; i++)
		{
			string tag = new string(new char[4]
			{
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte(),
				(char)reader.ReadByte()
			});
			ushort recordOffset = reader.ReadUInt16();
			records.Add(new TagRecord(tag, recordOffset));
		}
		// Entries are read only after all records, because LookupEntry.Read seeks elsewhere and
		// would break the sequential record reads.
		subtables = new List<LookupEntry>();
		for (int i = 0; i < records.Count; i++)
		{
			LookupEntry value = new LookupEntry(records[i].Text, records[i].Length);
			value.Read(tableStart + offset + recordListOffset, reader);
			subtables.Add(value);
		}
	}
}
