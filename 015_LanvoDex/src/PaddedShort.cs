/*
 * Holds a single byte widened to short, followed by 12 reserved bytes, 13 bytes in all. The
 * reserved bytes are discarded on read and written as zeros.
 */
using System.IO;

internal class PaddedShort : SerializableBase
{
	private short value;

	internal short GetValue()
	{
		return value;
	}

	internal void SetValue(short newValue)
	{
		value = newValue;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		SetValue(BinaryHelper.ReadByteAsShort(reader));
		reader.ReadBytes(12);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		BinaryHelper.WriteByteFromShort(writer, GetValue());
		writer.Write(new byte[12]);
	}

	public PaddedShort()
	{
	}
}
