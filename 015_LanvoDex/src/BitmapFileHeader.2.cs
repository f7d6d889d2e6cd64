/// <summary>
/// Reads and writes the 14-byte header in one fixed field order: signature (2 bytes), file size
/// (4), two reserved fields (2 each) and pixel-data offset (4). That gives 2+4+2+2+4 = 14. Write
/// casts to signed types of equal width, so the byte layout matches Read.
/// </summary>
internal class BitmapFileHeader
{
	public const int HeaderLength = 14;

	internal uint PixelDataOffset;

	internal ushort Reserved1;

	internal ushort Reserved2;

	internal uint FileSize;

	internal ushort Signature = 19778;

	internal BitmapFileHeader()
	{
	}

	internal void Read(System.IO.BinaryReader reader)
	{
		Signature = reader.ReadUInt16();
		FileSize = reader.ReadUInt32();
		Reserved1 = reader.ReadUInt16();
		Reserved2 = reader.ReadUInt16();
		PixelDataOffset = reader.ReadUInt32();
	}

	internal void Write(System.IO.BinaryWriter writer)
	{
		writer.Write((short)Signature);
		writer.Write((int)FileSize);
		writer.Write((short)Reserved1);
		writer.Write((short)Reserved2);
		writer.Write((int)PixelDataOffset);
	}
}
