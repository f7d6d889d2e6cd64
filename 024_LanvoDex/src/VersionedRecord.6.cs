/*
 * Reads a 16-bit version and passes it to the payload before the payload reads; writing repeats
 * that order.
 */
using System.IO;

internal class VersionedRecord : RecordBase
{
	private ushort version;

	public VersionedRecord()
	{
		payload = new Payload();
	}

	protected override void Deserialize(BinaryReader A_0)
	{
		version = A_0.ReadUInt16();
		payload.SetVersion(version);
		payload.Read(A_0);
	}

	protected override void Serialize(BinaryWriter A_0)
	{
		A_0.Write(version);
		payload.Write(A_0);
	}
}
