/*
 * Reads and writes a six-byte record of three little-endian Int16 values in the same order,
 * widening them to int fields on read.
 */
using System.IO;

internal class TripleInt16Record : IBinaryWritable
{
	internal const int RecordSize = 6;

	internal int FirstValue;

	internal int SecondValue;

	internal int ThirdValue;

	internal static bool IsInitialized;

	internal TripleInt16Record()
	{
	}

	internal TripleInt16Record(BinaryReader reader)
	{
		ReadFields(reader);
	}

	internal void ReadFields(BinaryReader reader)
	{
		FirstValue = reader.ReadInt16();
		SecondValue = reader.ReadInt16();
		ThirdValue = reader.ReadInt16();
	}

	void IBinaryWritable.ᜀ(BinaryWriter writer)
	{
		// Each cast keeps only the low 16 bits, so a field value of 40000 is written as -25536.
		writer.Write((short)FirstValue);
		writer.Write((short)SecondValue);
		writer.Write((short)ThirdValue);
	}

	static TripleInt16Record()
	{
	}
}
