/*
 * Serializes a subclass's int value as a 16-bit field: reading passes the value read by
 * BinaryHelper to SetEncodedValue, and writing sends GetEncodedValue to the writer.
 */
using System.IO;

internal abstract class ValueRecord : SerializableBase
{
	protected abstract int GetEncodedValue();

	protected abstract void SetEncodedValue(int value);

	protected override void SerializeBody(BinaryReader reader)
	{
		SetEncodedValue(BinaryHelper.ReadUInt16Value(reader));
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		BinaryHelper.WriteInt16FromInt(writer, GetEncodedValue());
	}
}
