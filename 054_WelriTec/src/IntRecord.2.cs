/*
 * Four-byte record holding one integer, written to a binary stream as that raw value.
 */
using System.IO;

internal class IntRecord : IBinaryRecord
{
	internal const int DataLength = 4;

	internal int Value;

	internal IntRecord(int fibBase)
	{
		Value = fibBase;
	}

	void IBinaryRecord.__n5feceb66ffc86f38d952786c(BinaryWriter stream)
	{
		stream.Write(Value);
	}
}
