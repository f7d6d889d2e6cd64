/*
 * Reads a table of count+1 little-endian Int32 offsets and hands each consecutive pair (start,
 * end) to a callback, one call per entry.
 */
using System.IO;

internal class EntryReader
{
	internal EntryReader()
	{
	}

	internal static void ReadIndexed(BinaryReader reader, int count, PairCallback callback)
	{
		Stream stream = reader.BaseStream;
		if (stream.CanSeek && ((long)count + 1L) * 4L > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
		int num = count + 1;
		int[] numArray = new int[num];
		for (int i = 0; i < num; i++)
		{
			numArray[i] = reader.ReadInt32();
		}
		for (int j = 0; j < count; j++)
		{
			callback(reader, numArray[j], numArray[j + 1]);
		}
	}

	internal static void ReadPairs(BinaryReader reader, int size, int entrySize, PairCallback callback)
	{
		if (size == 0)
		{
			return;
		}
		// The layout is n+1 four-byte offsets plus n entries, so size 28 with entrySize 8 gives
		// (24)/12 = 2 entries.
		int num = (size - 4) / (4 + entrySize);
		ReadIndexed(reader, num, callback);
	}
}
