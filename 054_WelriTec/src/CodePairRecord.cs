/*
 * Fixed four-byte record: an unsigned 16-bit Id followed by a signed 16-bit Value, narrowed to 16
 * bits when written.
 */
using System.IO;

internal class CodePairRecord : IBinarySerializable
{
	internal CodePairRecord()
	{
	}

	internal CodePairRecord(BinaryReader reader)
	{
		this.Id = reader.ReadUInt16();
		this.Value = reader.ReadInt16();
	}

	void IBinarySerializable.WriteTo(BinaryWriter A_0)
	{
		A_0.Write((ushort)this.Id);
		A_0.Write((short)this.Value);
	}

	internal const int RecordSize = 4;

	internal int Id;

	internal int Value;
}
