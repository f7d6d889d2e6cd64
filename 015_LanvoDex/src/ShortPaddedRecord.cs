/*
 * Serializes a signed 16-bit value followed by six zero bytes, eight bytes in all. Reading
 * consumes and discards those six bytes.
 */
using System.IO;

internal partial class ShortPaddedRecord : SerializableBase
{
	internal short GetValue()
	{
		return hlg;
	}

	internal void SetValue(short value)
	{
		hlg = value;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		SetValue(reader.ReadInt16());
		reader.ReadBytes(6);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		writer.Write(GetValue());
		BinaryWriter binaryWriter = writer;
		byte[] buffer = new byte[6];
		binaryWriter.Write(buffer);
	}
}
