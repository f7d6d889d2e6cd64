/*
 * Reads and writes a length-prefixed run of Record entries, where the prefix counts the bytes of
 * the records that follow. Serialize writes the stored TotalSize as is, so RecalculateTotal must
 * run after Records changes for the prefix to match the written records.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordBatch : RecordBase
{
	private short totalSize;

	private ArrayList records;

	internal short TotalSize
	{
		get
		{
			return this.totalSize;
		}
		set
		{
			this.totalSize = value;
		}
	}

	internal ArrayList Records
	{
		get
		{
			return this.records;
		}
	}

	internal RecordBatch()
	{
		this.records = new ArrayList();
	}

	protected override void Deserialize(BinaryReader reader)
	{
		this.TotalSize = ByteConverter.ReadByte(reader);
		// With TotalSize 10 and the reader at 100 after the prefix, records are read until the
		// position reaches 110.
		long end = reader.BaseStream.Position + this.TotalSize;
		while (reader.BaseStream.Position < end)
		{
			Record record = new Record();
			record.Read(reader);
			this.Records.Add(record);
		}
	}

	protected override void Serialize(BinaryWriter writer)
	{
		ByteConverter.WriteByte(writer, this.TotalSize);
		foreach (object obj in this.Records)
		{
			Record record = (Record)obj;
			record.Write(writer);
		}
	}

	public override bool Equals3(object obj)
	{
		RecordBatch other = obj as RecordBatch;
		short size = this.TotalSize;
		if (!size.Equals(other.TotalSize))
		{
			return false;
		}
		if (this.Records.Count != other.Records.Count)
		{
			return false;
		}
		for (int i = 0; i < this.Records.Count; i++)
		{
			if (!this.Records[i].Equals(other.Records[i]))
			{
				return false;
			}
		}
		return true;
	}

	internal void RecalculateTotal()
	{
		// Sums each record's Size into a short, so large totals wrap.
		this.TotalSize = 0;
		foreach (object obj in this.Records)
		{
			Record record = (Record)obj;
			this.TotalSize = (short)(this.TotalSize + record.Size);
		}
	}
}
