/*
 * Holds the fixed 14-byte bitmap file header and copies it to or from a stream through
 * BinaryReader and BinaryWriter, which use little-endian order. Read and Write handle the fields
 * in the same order and sizes (2, 4, 2, 2, 4 bytes), so a header that is written reads back
 * unchanged; Read overwrites the default signature with whatever the stream holds.
 */
using System.IO;

internal class BitmapFileHeader
{
	public const int HeaderSize = 14;

	internal uint dataOffset;

	internal ushort reserved1;

	internal ushort reserved2;

	internal uint fileSize;

	internal ushort signature = 19778;

	internal BitmapFileHeader()
	{
	}

	internal void Read(BinaryReader reader)
	{
		signature = reader.ReadUInt16();
		fileSize = reader.ReadUInt32();
		reserved1 = reader.ReadUInt16();
		reserved2 = reader.ReadUInt16();
		dataOffset = reader.ReadUInt32();
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(signature);
		writer.Write(fileSize);
		writer.Write(reserved1);
		writer.Write(reserved2);
		writer.Write(dataOffset);
	}
}
