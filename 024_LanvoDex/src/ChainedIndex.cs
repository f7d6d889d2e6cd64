/*
 * Loads a list of value records from a reader and returns the value of one record picked by a
 * stored 1-based index. ReadRecords reads the index, a count and that many record offsets, then
 * has each ValueRecord read itself relative to the same start point.
 */
using System;
using System.Collections.Generic;

internal class ChainedIndex
{
	private ushort offset;

	private ushort index;

	private ushort count;

	private List<ValueRecord> records;

	public ChainedIndex(ushort offset)
	{
		this.offset = offset;
	}

	public void ReadRecords(int baseOffset, DataReader3 reader)
	{
		// All positions here count from baseOffset + offset; e.g. baseOffset 100 and offset 20
		// give 120, and a record offset of 6 then points to 126.
		reader.how((long)(baseOffset + (int)this.offset));
		this.index = reader.hpe();
		this.count = reader.hpe();
		this.records = new List<ValueRecord>();
		for (int i = 0; i < (int)this.count; i++)
		{
			ushort recordOffset = reader.hpe();
			ValueRecord item = new ValueRecord(recordOffset);
			this.records.Add(item);
		}
		// Every offset is collected before any ReadRecord call, because ReadRecord passes a
		// different position to reader.how.
		for (int i = 0; i < this.records.Count; i++)
		{
			this.records[i].ReadRecord(baseOffset + (int)this.offset, reader);
		}
	}

	public short GetLastValue()
	{
		// index is 1-based: with 3 records, index 2 returns records[1], while 0 or 4 returns 0.
		// Before ReadRecords the index is 0, so this returns 0 without touching the null records
		// list.
		if (this.index < 1 || (int)this.index > this.records.Count)
		{
			return 0;
		}
		return this.records[(int)(this.index - 1)].Value();
	}
}
