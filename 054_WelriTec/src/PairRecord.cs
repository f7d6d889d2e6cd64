using System.IO;


internal class PairRecord : IBinarySerializable
{
	internal const int RecordSize = 4;

	/// <summary>
	/// WORD
	/// </summary>
	internal int FirstValue;
	/// <summary>
	/// WORD
	/// </summary>
	internal int SecondValue;

	internal PairRecord()
	{
	}

	/// <summary>
	/// Constructor with reading data from reader.
	/// </summary>
	/// <param name="reader"></param>
	internal PairRecord(BinaryReader reader)
	{
		FirstValue = reader.ReadUInt16();
		SecondValue = reader.ReadUInt16();
	}

	void IBinarySerializable.WriteTo(BinaryWriter writer)
	{
		writer.Write((ushort)FirstValue);
		writer.Write((ushort)SecondValue);
	}
}
