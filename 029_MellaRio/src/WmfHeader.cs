/// <summary>
/// Holds a fixed-size binary header, reads and writes its eleven fields in one shared order, and
/// works out the byte size of the table that follows from BitDepth, Layout and Pitch.
/// </summary>
internal class WmfHeader
{
	internal const int HeaderSize = 40;

	internal uint Size = 40u;

	internal int Version;

	internal int Flags;

	internal ushort ChannelCount;

	internal ushort BitDepth;

	internal uint Layout;

	internal uint Offset;

	internal int Width;

	internal int Height;

	internal uint Pitch;
	
	internal uint Checksum;
	
	internal void Read(System.IO.BinaryReader reader)
	{
		// Field order here must match Write; the field widths add up to 40 bytes, equal to
		// HeaderSize.
		Size = reader.ReadUInt32();
		Version = reader.ReadInt32();
		Flags = reader.ReadInt32();
		ChannelCount = reader.ReadUInt16();
		BitDepth = reader.ReadUInt16();
		Layout = reader.ReadUInt32();
		Offset = reader.ReadUInt32();
		Width = reader.ReadInt32();
		Height = reader.ReadInt32();
		Pitch = reader.ReadUInt32();
		Checksum = reader.ReadUInt32();
	}
	
	internal void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(Size);
		writer.Write(Version);
		writer.Write(Flags);
		writer.Write(ChannelCount);
		writer.Write(BitDepth);
		writer.Write(Layout);
		writer.Write(Offset);
		writer.Write(Width);
		writer.Write(Height);
		writer.Write(Pitch);
		writer.Write(Checksum);
	}
	
	internal int GetColorTableSize()
	{
		switch (BitDepth)
		{
		case 32:
			switch (Layout)
			{
			case 3u:
				return 12;
			default:
				return 0;
			}
		case 24:
			return 0;
		default:
		{
			// A nonzero Pitch is used as the entry count, otherwise 2^BitDepth, so BitDepth 8 with
			// Pitch 0 gives 256 entries of 4 bytes, or 1024 bytes.
			uint num = Pitch != 0u ? Pitch : (1u << BitDepth);
			return (int)num * 4;
		}
		}
	}
}
