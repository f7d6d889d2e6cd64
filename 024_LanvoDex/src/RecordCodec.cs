using System.Collections;
using System.IO;

internal class RecordCodec : CodecBase
{
	public RecordCodec(long initialSize)
		: base(initialSize)
	{
		// Every record occupies a fixed 12 bytes in the stream.
		SetRecordLength(12L);
	}

	public ArrayList Entries()
	{
		return base.entries;
	}

	public ArrayList Pending()
	{
		return base.pending;
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryHelper.ReadLong(reader);
	}

	protected override object ReadRecord(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		Record record = new Record();
		record.Read(reader);
		// Seek to exactly one record length past the start, so the next read begins at the next
		// record however many bytes Record.Read consumed.
		reader.BaseStream.Position = position + (long)RecordLength();
		return record;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryHelper.WriteLong(writer, (long)value);
	}

	protected override void WriteRecord(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		Record record = (Record)value;
		record.Write(writer);
		long num = writer.BaseStream.Position - position;
		if (num < 8)
		{
			writer.Write(new byte[8 - num]);
		}
	}
}
