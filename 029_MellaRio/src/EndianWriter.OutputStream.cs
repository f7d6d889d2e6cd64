// Rest of EndianWriter (src/RecordMetadata.cs), the big-endian writer the font-file code (FontRegistry and the font table
// writers) writes with: the names those callers give its members (they are the members of the big-endian writer
// rendering BinaryStreamWriter.2.cs, out of the build).
using System.IO;

internal partial class EndianWriter
{
	internal Stream OutputStream()
	{
		return BaseStream;
	}

	internal void WriteInt16(int value)
	{
		WriteShort(value);
	}

	internal void WriteUInt16(ushort value)
	{
		WriteUShort(value);
	}

	internal void WriteInt32(int value)
	{
		WriteInt(value);
	}

	internal void WriteUInt32(uint value)
	{
		WriteUInt(value);
	}
}
