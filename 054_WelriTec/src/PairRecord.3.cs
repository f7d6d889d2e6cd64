/// <summary>
/// Holds two values stored as little-endian unsigned 16-bit fields, four bytes in all, read in
/// field order and written back the same way.
/// </summary>
internal class PairRecord : IBinaryRecord2
{
	internal const int RecordSize = 4;

	internal int FirstValue;

	internal int SecondValue;

	internal PairRecord()
	{
	}

	internal PairRecord(System.IO.BinaryReader reader)
	{
		FirstValue = reader.ReadUInt16();
		SecondValue = reader.ReadUInt16();
	}

	void IBinaryRecord2.Write(System.IO.BinaryWriter writer)
	{
		// The ushort casts keep only the low 16 bits, so 65536 writes as 0.
		writer.Write((ushort)FirstValue);
		writer.Write((ushort)SecondValue);
	}
}
