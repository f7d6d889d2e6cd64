/*
 * Stores a record's payload as raw bytes, taken from a caller's array or read from a stream, and
 * writes them back unchanged.
 */
using System.IO;

internal class ByteArrayRecord : DataRecord
{
	private byte[] data;

	internal ByteArrayRecord(int A_0, int A_1)
		: base(A_0, A_1)
	{
	}

	internal ByteArrayRecord(int A_0, byte[] A_1)
		: base(A_0, A_1.Length)
	{
		data = A_1;
	}

	internal override void ReadContent(BinaryReader A_0)
	{
		data = A_0.ReadBytes(ᜊ());
	}

	internal override void WriteContent(BinaryWriter A_0)
	{
		A_0.Write(data);
	}

	internal byte[] GetBytes()
	{
		return data;
	}
}
