/*
 * Holds two integers and reads or writes them to a binary stream as two Int32 values, Start then
 * End.
 */
using System.IO;

internal class IntPair
{
	internal int Start;

	internal int End;

	internal IntPair(int start, int end)
	{
		Start = start;
		End = end;
	}

	internal IntPair(BinaryReader reader)
	{
		Start = reader.ReadInt32();
		End = reader.ReadInt32();
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(Start);
		writer.Write(End);
	}
}
