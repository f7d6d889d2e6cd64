/*
 * A pair of ints stored as eight bytes, Start then End. Reading and writing must keep that order.
 */
using System.IO;

internal class IntRange
{
	internal int Start;

	internal int End;

	internal IntRange(int start, int end)
	{
		Start = start;
		End = end;
	}

	internal IntRange(BinaryReader reader)
	{
		Start = reader.ReadInt32();
		End = reader.ReadInt32();
	}

	internal void WriteTo(BinaryWriter writer)
	{
		writer.Write(Start);
		writer.Write(End);
	}
}
