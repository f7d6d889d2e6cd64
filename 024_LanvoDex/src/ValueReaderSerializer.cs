/*
 * Serializes values as 64-bit integers and objects as ValueReader records that each fill a
 * fixed-size slot in the stream.
 */
using System.IO;
using System.Collections;

internal class ValueReaderSerializer : BinaryValueBase
{
	public ArrayList Entries()
	{
		return entries;
	}

	public ArrayList Children()
	{
		return children;
	}

	public ValueReaderSerializer(long id)
		: base(id)
	{
		SetSize(12L);
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryCodec.ReadInt64(reader);
	}

	protected override object ReadObject(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		ValueReader value = new ValueReader();
		value.ReadFrom(reader);
		// Seeks to the end of the slot so the next read starts GetSize bytes on, however many
		// bytes ReadFrom consumed.
		reader.BaseStream.Position = position + GetSize();
		return value;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryCodec.WriteInt64(writer, (long)value);
	}

	protected override void WriteObject(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		ValueReader valueReader = (ValueReader)value;
		valueReader.WriteTo(writer);
		long num = writer.BaseStream.Position - position;
		// Pads records shorter than eight bytes with zeros up to eight bytes.
		if (num < 8)
		{
			writer.Write(new byte[8 - num]);
		}
	}
}
