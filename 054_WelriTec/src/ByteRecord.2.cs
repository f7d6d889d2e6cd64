/*
 * Byte block read from a stream as a 16-bit length followed by that many bytes.
 */
using System.IO;

internal class ByteRecord : PrefixedByteBlock
{
	internal ByteRecord(byte[] data)
		: base(data)
	{
	}

	internal ByteRecord(BinaryReader stream)
	{
		short num = stream.ReadInt16();
		jtm(stream.ReadBytes(num));
	}

	internal void WriteRecord(BinaryWriter stream)
	{
		__n5feceb66ffc86f38d952786c(stream, false);
	}
}
