/*
 * Reads and writes a header followed by a list of flagged values. The header supplies the record
 * count and a setting passed to the flag source that all records are read through in sequence.
 */
using System.Collections;
using System.IO;

internal partial class RecordCollection : RecordBase
{
	public ColumnHeader Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	public ArrayList Records
	{
		get
		{
			return records;
		}
		set
		{
			records = value;
		}
	}

	protected override void ReadContent(BinaryReader reader)
	{
		Header.__n5feceb66ffc86f38d952786c(reader);
		ushort count = Header.akin().astq().akgi();
		FlagSource source = new FlagSource(reader.BaseStream, header.akin().astq().akgj() > 0);
		for (int i = 0; i < count; i++)
		{
			FlaggedValue value = new FlaggedValue();
			value.__n5feceb66ffc86f38d952786c(source);
			Records.Add(value);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// The header is written unchanged, so its count must already match Records for a later
		// read to get the same number.
		Header.__n06de973bb45531d52cdbd483(writer);
		foreach (FlaggedValue value in Records)
		{
			value.__n06de973bb45531d52cdbd483(writer);
		}
	}

	public RecordCollection()
	{
		header = new ColumnHeader();
		records = new ArrayList();
	}
}
