/*
 * Reads and writes DataRecord entries and long values through the NumericBase hooks, and
 * FindRecord returns the Offsets item that sits at the same index as a matching key in Records.
 */
using System.Collections;
using System.IO;

internal class NumericRecord : NumericBase
{
	public NumericRecord(long capacity) : base(capacity)
	{
		this.hqw(26L);
	}

	public NumericRecord()
	{
		this.hqw(26L);
	}

	internal ArrayList Records
	{
		get
		{
			return this.hqr;
		}
	}

	internal ArrayList Offsets
	{
		get
		{
			return this.hqt;
		}
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryFieldIO.hsj(reader);
	}

	protected override object ReadEntry(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		DataRecord record = new DataRecord();
		record.__n5feceb66ffc86f38d952786c(reader);
		// The stream is moved to hqv() bytes past the entry start, whatever the record itself
		// consumed, so every entry starts at the same spacing.
		reader.BaseStream.Position = position + this.hqv();
		return record;
	}

	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		long start = writer.BaseStream.Position;
		DataRecord record = (DataRecord)value;
		record.__n353767b239099863e13ca954(writer);
		long written = writer.BaseStream.Position - start;
		// Short entries are padded with zero bytes up to 22. For example, a record that writes 18
		// bytes gets 4 more.
		if (written < 22L)
		{
			writer.Write(new byte[22L - written]);
		}
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryFieldIO.hsi(writer, (long)value);
	}

	internal DataRecord FindRecord(long key)
	{
		int num = -1;

		for (int i = 0; i < this.hqr.Count; i++)
		{
			if ((long)this.hqr[i] == key)
			{
				num = i;
				break;
			}
		}

		if (num == -1)
		{
			return null;
		}
		return this.Offsets[num] as DataRecord;
	}
}
