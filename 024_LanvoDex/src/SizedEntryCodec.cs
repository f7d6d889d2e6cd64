/*
 * Encodes entries for RecordBase: values go through BinaryCodec as longs, and each Record is laid
 * out in a slot of hlj() bytes.
 */
using System.IO;
using System.Collections;

internal class SizedEntryCodec : RecordBase
{
	public SizedEntryCodec(long offset) : base(offset)
	{
		hlk(12);
	}

	public ArrayList ItemList()
	{
		return hlf;
	}
	
	public ArrayList ChildList()
	{
		return hlh;
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryCodec.hmx(reader);
	}

	protected override object ReadRecord(BinaryReader reader)
	{
		long num = reader.BaseStream.Position;
		Record obj = new Record();
		obj.__n19581e27de7ced00ff1ce50b(reader);
		// Seeks to the slot end rather than to where the read stopped, skipping any unread slot
		// bytes.
		reader.BaseStream.Position = num + hlj();
		return obj;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryCodec.hmw(writer, (long)value);
	}

	protected override void WriteRecord(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		Record record = (Record)value;
		record.__n19581e27de7ced00ff1ce50b(writer);
		long num = writer.BaseStream.Position - position;
		if (num < hlj())
		{
			// Zero-pads a short record; for example, 8 bytes written with an hlj() of 12 adds 4.
			writer.Write(new byte[hlj() - num]);
		}
	}
}
