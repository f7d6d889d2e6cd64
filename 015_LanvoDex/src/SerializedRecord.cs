/*
 * Serializes a record body as a 16-bit tag followed by a checksum record, read and written in the
 * same order.
 */
using System.IO;

internal class SerializedRecord : SerializableBase
{
	private ushort tag;

	private ChecksumRecord checksum = new ChecksumRecord();

	public SerializedRecord()
	{
	}

	protected override void SerializeBody(BinaryReader A_0)
	{
		tag = A_0.ReadUInt16();
		checksum.Read(A_0);
	}

	protected override void SerializeBody(BinaryWriter A_0)
	{
		A_0.Write(tag);
		checksum.Write(A_0);
	}
}
