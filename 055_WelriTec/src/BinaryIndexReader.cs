/// <summary>
/// Reads a record table stored as count+1 32-bit offsets and hands each record's start and end
/// offsets to an IRecordReader.
/// </summary>
internal class BinaryIndexReader
{
    internal static bool IsLoaded;

    internal static void ReadEntries(System.IO.BinaryReader reader, int length, int entrySize, IRecordReader recordReader, string name)
    {
        if (length == 0)
        {
            return;
        }
        // Each entry costs a 4-byte offset plus entrySize bytes, and one extra 4-byte offset
        // closes the table. For example, length 28 with entrySize 8 gives (28 - 4) / 12 = 2
        // entries.
        int count = (length - 4) / (4 + entrySize);
        ReadValues(reader, count, recordReader);
    }

    internal static void ReadValues(System.IO.BinaryReader reader, int count, IRecordReader recordReader)
    {
        if (count < 0)
        {
            throw new System.IO.InvalidDataException();
        }
        System.IO.Stream baseStream = reader.BaseStream;
        // On a seekable stream this throws before allocating if fewer than (count+1)*4 bytes
        // remain, and the long cast keeps that product from overflowing.
        if (baseStream.CanSeek && ((long)count + 1) * 4 > baseStream.Length - baseStream.Position)
        {
            throw new System.IO.EndOfStreamException();
        }
        int[] offsets = new int[count + 1];
        for (int i = 0; i < offsets.Length; i++)
        {
            offsets[i] = reader.ReadInt32();
        }
        for (int i = 0; i < count; i++)
        {
            recordReader.ᜀ(reader, offsets[i], offsets[i + 1]);
        }
    }

    static BinaryIndexReader()
    {
    }
}
