/// <summary>
/// Holds three values stored on disk as consecutive little-endian 16-bit signed integers, six bytes
/// in total. Reading fills the fields in order first, second, third, and writing emits them in that
/// same order. Values outside the short range are truncated when written.
/// </summary>
internal class ShortTripletRecord : IBinaryRecord
{
	internal int FirstValue;

	internal int SecondValue;

	internal int ThirdValue;

	internal const int RecordSize = 6;

	internal static bool IsLoaded;

	internal ShortTripletRecord()
	{
	}

	internal ShortTripletRecord(System.IO.BinaryReader reader)
	{
		ReadFrom(reader);
	}

	internal void ReadFrom(System.IO.BinaryReader reader)
	{
		FirstValue = reader.ReadInt16();
		SecondValue = reader.ReadInt16();
		ThirdValue = reader.ReadInt16();
	}

	void IBinaryRecord.WriteRecord(System.IO.BinaryWriter writer)
	{
		writer.Write((short)FirstValue);
		writer.Write((short)SecondValue);
		writer.Write((short)ThirdValue);
	}
}
