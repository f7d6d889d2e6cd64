/*
 * Keeps at most one record per runtime type and writes them after a copy of the underlying stream.
 * WriteRecords copies the whole base stream to the output, appends each stored record, and writes
 * its offset and length into the given StatsRecord. Records are written in Hashtable order, so
 * their sequence in the output is not fixed.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordReader : BinaryReader
{
	private Hashtable records;

	public RecordReader(Stream stream)
		: base(stream)
	{
		records = new Hashtable();
	}

	public RecordBase GetRecord(Type type)
	{
		return (RecordBase)records[type];
	}

	public void AddRecord(RecordBase record)
	{
		// Keyed by runtime type, so adding a second record of the same type replaces the first.
		records[record.GetType()] = record;
	}

	public void WriteRecords(StatsRecord fileInformation, Stream output)
	{
		BinaryWriter binaryWriter = new BinaryWriter(output);
		base.BaseStream.Position = 0L;
		binaryWriter.Write(ReadBytes((int)base.BaseStream.Length));
		foreach (RecordBase record in records.Values)
		{
			long position = binaryWriter.BaseStream.Position;
			record.Serialize(binaryWriter);
			UpdateLocation(fileInformation, record, position, binaryWriter.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Only five record types are located; EntryListRecord gets an offset without a length, and
	/// other types are left unchanged.
	/// </summary>
	private void UpdateLocation(StatsRecord fileInformation, RecordBase record, long position, long length)
	{
		if (record is OffsetTable)
		{
			fileInformation.OffsetTablePosition = position;
			fileInformation.OffsetTableLength = length;
		}
		else if (record is OffsetOnlyRecord)
		{
			fileInformation.OffsetOnlyPosition = position;
			fileInformation.OffsetOnlyLength = length;
		}
		else if (record is EntryListRecord)
		{
			fileInformation.EntryListPosition = position;
		}
		else if (record is FontTableRecord)
		{
			fileInformation.FontTablePosition = position;
			fileInformation.FontTableLength = length;
		}
		else if (record is EntryCollection)
		{
			fileInformation.EntryCollectionPosition = position;
			fileInformation.EntryCollectionLength = length;
		}
	}
}
