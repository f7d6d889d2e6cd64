// Rest of EndianReader (src/RecordMetadata.cs), the big-endian reader the font-file code (the font table readers;
// SpreadsheetStyleLoader and GlyphSubsetWriter too, out as repeats) reads with: the names those callers give its members (afjp..afju follow
// its declaration order: BaseStream, ReadInt, ReadUInt, ReadShort, ReadUShort, ReadByte) and their readable names.
using System.IO;

internal partial class EndianReader
{
	internal Stream afjp()
	{
		return BaseStream();
	}

	internal byte[] afjp(int count)
	{
		return ReadBytes(count);
	}

	internal int afjq()
	{
		return ReadInt();
	}

	internal char[] afjq(int count)
	{
		return ReadChars(count);
	}

	internal uint afjr()
	{
		return ReadUInt();
	}

	internal short afjs()
	{
		return ReadShort();
	}

	internal ushort afjt()
	{
		return ReadUShort();
	}

	internal byte afju()
	{
		return ReadByte();
	}

	internal Stream GetStream()
	{
		return BaseStream();
	}

	internal ushort ReadUInt16()
	{
		return ReadUShort();
	}

	internal uint ReadUInt32()
	{
		return ReadUInt();
	}

	internal int ReadInt32()
	{
		return ReadInt();
	}
}
