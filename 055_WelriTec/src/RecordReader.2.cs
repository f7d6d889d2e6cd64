/*
 * Reads binary tables of Int32 positions and passes each adjacent pair, with the reader, to a
 * RecordHandler.
 */
using System.IO;

internal class RecordReader
{
    internal RecordReader()
    {
    }

    /// <summary>
    /// All count+1 positions are read before any handler runs; count 2 reads p0, p1 and p2 and
    /// calls the handler with (p0, p1) and then (p1, p2), the first call seeing the reader just
    /// past the position table.
    /// </summary>
    internal static void ReadIntPairs(System.IO.BinaryReader reader, int count, RecordHandler handler)
    {
        int length = count + 1;
        int[] positions = new int[length];
        for (int i = 0; i < length; i++)
        {
            positions[i] = reader.ReadInt32();
        }
        for (int i = 0; i < count; i++)
        {
            handler(reader, positions[i], positions[i + 1]);
        }
    }

    internal static void ReadSizedEntries(System.IO.BinaryReader reader, int size, int entrySize, RecordHandler handler)
    {
        if (size == 0)
            return;
        // The table holds count+1 positions and count entries, so size = 4(count+1) +
        // count*entrySize; size 28 with entrySize 8 gives (28-4)/12 = 2. A size of 0 reads
        // nothing.
        int count = (size - 4) / (4 + entrySize);
        ReadIntPairs(reader, count, handler);
    }
}
