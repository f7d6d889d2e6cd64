/*
 * Holds the 40-byte bitmap information header, reads it from and writes it to binary streams field
 * by field, and sizes the colour table that follows it. Read also accepts the 12-byte short form,
 * but Write always emits the 40-byte layout.
 */
using System.IO;

internal class BitmapInfoHeader
{
	internal const int HeaderSize = 40;

	internal ushort Planes;

	internal uint ColorsImportant;

	internal uint ColorsUsed;

	internal uint Compression;

	internal int Height;

	internal ushort BitCount;

	internal uint SizeImage;

	internal int Width;

	internal int XPelsPerMeter;

	internal int YPelsPerMeter;

	internal int Size = 40;

	internal int GetByteSize()
	{
		if ((this.Planes == 32 || this.Planes == 16) && this.Compression == 3u)
		{
			return 12;
		}
		if (this.Planes > 8)
		{
			return 0;
		}
		uint maxCount = 1u << this.Planes;
		uint count = (this.ColorsUsed != 0u && this.ColorsUsed <= maxCount) ? this.ColorsUsed : maxCount;
		return (int)count * 4;
	}

	internal void Read(BinaryReader reader)
	{
		this.Size = reader.ReadInt32();
		if (this.Size == 12)
		{
			this.Size = 40;
			this.Width = (int)reader.ReadUInt16();
			this.Height = (int)reader.ReadUInt16();
			this.BitCount = reader.ReadUInt16();
			this.Planes = reader.ReadUInt16();
			return;
		}
		this.Width = reader.ReadInt32();
		this.Height = reader.ReadInt32();
		this.BitCount = reader.ReadUInt16();
		this.Planes = reader.ReadUInt16();
		this.Compression = reader.ReadUInt32();
		this.SizeImage = reader.ReadUInt32();
		this.XPelsPerMeter = reader.ReadInt32();
		this.YPelsPerMeter = reader.ReadInt32();
		this.ColorsUsed = reader.ReadUInt32();
		this.ColorsImportant = reader.ReadUInt32();
	}

	internal void Write(BinaryWriter writer)
	{
		// Unsigned fields are cast to signed types of the same width, which writes the same bytes
		// in the order the 40-byte Read expects.
		writer.Write(this.Size);
		writer.Write(this.Width);
		writer.Write(this.Height);
		writer.Write((short)this.BitCount);
		writer.Write((short)this.Planes);
		writer.Write((int)this.Compression);
		writer.Write((int)this.SizeImage);
		writer.Write(this.XPelsPerMeter);
		writer.Write(this.YPelsPerMeter);
		writer.Write((int)this.ColorsUsed);
		writer.Write((int)this.ColorsImportant);
	}
}
