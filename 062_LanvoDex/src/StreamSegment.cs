/// <summary>
/// Holds an offset and length pair and reads or writes it as two 32-bit integers, offset first,
/// eight bytes in all.
/// </summary>
internal class StreamSegment
{
	internal int Offset;

	internal int Length;

	internal StreamSegment(int offset, int length)
	{
		Offset = offset;
		Length = length;
	}

	internal StreamSegment(System.IO.BinaryReader reader)
	{
		Offset = reader.ReadInt32();
		Length = reader.ReadInt32();
	}

	internal void WriteTo(System.IO.BinaryWriter writer)
	{
		writer.Write(Offset);
		writer.Write(Length);
	}
}
