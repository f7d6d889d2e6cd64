/*
 * Reads and writes a table record: flags, an entry count and a shared per-entry length, followed
 * by that many entries. Write emits these fields in the same order that Read consumes them.
 */
using System;
using LanvoDex.Annotations;

internal partial class TableRecord : RecordBase3
{
	internal static TableRecord Read(IDataReader reader, int tableId)
	{
		TableRecord record = new TableRecord();
		record.tableId = tableId;
		record.flags = reader.aact();
		int count = reader.aacs();
		record.length = reader.aacp();
		// The record is rejected before allocation when the count is negative or the length is
		// below the minimum that TableEntry.rno gives for this table id.
		if (count < 0 || record.length < TableEntry.rno(tableId))
		{
			throw new InvalidOperationException(Pdf3DActivation.b("", 5));
		}
		record.entries = new TableEntry[count];
		for (int i = 0; i < count; i++)
		{
			record.entries[i] = TableEntry.rno(reader, tableId, record.length);
		}
		return record;
	}

	internal override void Write(IDataWriter writer)
	{
		writer.aacl((int)flags);
		writer.aacm(entries.Length);
		writer.aack(length);
		for (int i = 0; i < entries.Length; i++)
		{
			entries[i].rno(writer, length);
		}
	}

	internal void ComputeSize()
	{
		// The length becomes the table id's entry size, passed through AlignmentHelper.ablp with
		// 4.
		length = AlignmentHelper.ablp((long)TableEntry.rno(tableId), 4);
	}
}
