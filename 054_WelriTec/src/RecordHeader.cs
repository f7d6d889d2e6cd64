/*
 * Holds a fixed 12-byte record header made of two index and offset pairs (2+4+2+4 bytes), read and
 * written in the same field order; Payload travels alongside but is never read or written here.
 */
using System.IO;

internal class RecordHeader : IBinarySerializable
{
	internal const int HeaderSize = 12;

	internal short StartIndex;

	internal uint StartOffset;

	internal short LengthIndex;

	internal uint LengthOffset;

	internal PrefixedByteBlock Payload;

	internal RecordHeader()
	{
	}

	internal RecordHeader(BinaryReader reader)
	{
		this.StartIndex = reader.ReadInt16();
		this.StartOffset = reader.ReadUInt32();
		this.LengthIndex = reader.ReadInt16();
		this.LengthOffset = reader.ReadUInt32();
	}

	void IBinarySerializable.Write(BinaryWriter writer)
	{
		writer.Write(StartIndex);
		writer.Write(StartOffset);
		writer.Write(LengthIndex);
		writer.Write(LengthOffset);
	}
}
