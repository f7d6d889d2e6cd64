/*
 * Reads a 32-bit byte length, then SprmRecord entries until the stream reaches that end; writing
 * emits only an int zero.
 */
using System.IO;

internal class SizedRecord : RecordBase
{
	protected override void Deserialize(BinaryReader A_0)
	{
		uint size = A_0.ReadUInt32();
		long end = A_0.BaseStream.Position + size;
		while (A_0.BaseStream.Position < end)
		{
			SprmRecord record = new SprmRecord();
			record.Read(A_0);
		}
	}

	protected override void Serialize(BinaryWriter A_0)
	{
		A_0.Write(0);
	}
}
