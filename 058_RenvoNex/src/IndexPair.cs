/*
 * Pair of 32-bit integers stored as eight bytes, FirstValue then SecondValue; the reading
 * constructor and Write use the same order.
 */
using System.IO;

internal class IndexPair
{
	internal int FirstValue;

	internal int SecondValue;

	internal IndexPair(int firstValue, int secondValue)
	{
		FirstValue = firstValue;
		SecondValue = secondValue;
	}

	internal IndexPair(BinaryReader reader)
	{
		FirstValue = reader.ReadInt32();
		SecondValue = reader.ReadInt32();
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(FirstValue);
		writer.Write(SecondValue);
	}
}
