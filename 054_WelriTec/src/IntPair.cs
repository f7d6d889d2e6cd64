/*
 * Pairs two ints and reads or writes them as consecutive 32-bit values, First then Second.
 */
using System.IO;

internal class IntPair
{
	internal int First;

	internal int Second;

	internal IntPair(int first, int second)
	{
		First = first;
		Second = second;
	}

	internal IntPair(BinaryReader reader)
	{
		First = reader.ReadInt32();
		Second = reader.ReadInt32();
	}

	internal void Serialize(BinaryWriter writer)
	{
		writer.Write(First);
		writer.Write(Second);
	}
}
