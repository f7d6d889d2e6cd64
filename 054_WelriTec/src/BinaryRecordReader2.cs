// Written from its callers (SubdocumentTable, TableSerializerBase): reads a .doc PLC ([MS-DOC] n+1 32-bit CPs, then n items of blockSize bytes) and hands each item to the callback with its CP and the next one, as the out-of-build EntryReader.2 ReadPairs does.
using System.IO;

internal static class BinaryRecordReader2
{
	internal static void ReadBlocks(BinaryReader reader, int length, int blockSize, BinaryRecordReader callback)
	{
		if (length == 0)
		{
			return;
		}
		int count = (length - 4) / (4 + blockSize);
		Stream stream = reader.BaseStream;
		if (stream.CanSeek && (count + 1L) * 4L > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
		int[] positions = new int[count + 1];
		for (int i = 0; i <= count; i++)
		{
			positions[i] = reader.ReadInt32();
		}
		for (int i = 0; i < count; i++)
		{
			callback(reader, positions[i], positions[i + 1]);
		}
	}
}
