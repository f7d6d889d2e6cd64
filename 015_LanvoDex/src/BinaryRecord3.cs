/*
 * Serializes a record as its payload followed by two bytes: reading skips those bytes and writing
 * fills them with a 16-bit zero, and the constructor gives the record a fresh payload.
 */
using System.IO;

internal partial class BinaryRecord3 : SerializableBase
{
	internal SizedBytesRecord Payload()
	{
		return payload;
	}

	internal void Payload(SizedBytesRecord value)
	{
		payload = value;
	}

	protected override void SerializeBody(BinaryReader reader)
	{
		Payload().ReadFrom(reader);
		reader.ReadBytes(2);
	}

	protected override void SerializeBody(BinaryWriter writer)
	{
		Payload().Write(writer);
		BinaryHelper.WriteInt16FromInt(writer, 0);
	}

	public BinaryRecord3()
	{
		payload = new SizedBytesRecord();
	}
}
