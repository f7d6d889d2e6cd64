/*
 * Reads and writes a byte block behind a length prefix that is one byte when shortLength is set
 * and a 16-bit value otherwise, and GetSize adds that prefix width to the data length.
 */
using System.IO;

internal class SerializedBlob : ByteBlock, IBinarySerializer
{
	internal SerializedBlob()
	{
	}

	internal SerializedBlob(BinaryReader reader, bool shortLength)
	{
		int length = shortLength ? reader.ReadByte() : reader.ReadInt16();
		Data = reader.ReadBytes(length);
	}

	internal SerializedBlob(byte[] data) : base(data)
	{
	}

	public void Write(BinaryWriter writer, bool shortLength)
	{
		if (shortLength)
		{
			// The byte cast keeps only the low eight bits, so short mode holds lengths up to 255.
			writer.Write((byte)Data.Length);
		}
		else
		{
			writer.Write((short)Data.Length);
		}
		writer.Write(Data);
	}

	public int GetSize(bool shortLength)
	{
		if (!shortLength)
		{
			return 2 + Data.Length;
		}
		if (Data.Length != 0)
		{
			return 1 + Data.Length;
		}
		return 0;
	}
}
