/*
 * Reads and writes a record's value as a 64-bit integer through BinaryCodec; objects are written
 * by the ValueWriter cast from the argument and are read back as null.
 */
using System.IO;

internal class LongValueSerializer : BinaryValueBase
{
	public LongValueSerializer(long id)
		: base(id)
	{
		SetSize(0L);
	}

	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryCodec.ReadInt64(reader);
	}

	protected override object ReadObject(BinaryReader reader)
	{
		return null;
	}

	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryCodec.WriteInt64(writer, (long)value);
	}

	protected override void WriteObject(BinaryWriter writer, object value)
	{
		ValueWriter valueWriter = (ValueWriter)value;
		valueWriter.WriteTo(writer);
	}
}
