/*
 * Reads a table of count+1 Int32 offsets, then hands each adjacent pair to the target so it can
 * read the one entry that spans that range.
 */
using System;
using System.IO;

internal class TableReader
{
    internal static bool IsLoaded = false;

    internal static void ReadSection(System.IO.BinaryReader reader, System.Int32 length, System.Int32 entrySize,
        IEntryTableReader target, System.String name)
    {
        if (length == 0)
        {
            return;
        }
        // Each entry costs 4 offset bytes plus entrySize, and the final offset adds 4 more: a
        // length of 28 with entrySize 8 gives (28-4)/12 = 2 entries.
        System.Int32 count = (length - 4) / (4 + entrySize);
        TableReader.ReadTable(reader, count, target);
    }

    internal static void ReadTable(BinaryReader reader, int count, IEntryTableReader target)
    {
        // A negative count reads nothing, while a count of 0 still reads one offset.
        if (count < 0)
        {
            return;
        }
        Stream baseStream = reader.BaseStream;
        // On a seekable stream, offsets that cannot fit in the remaining bytes throw before the
        // array is allocated.
        if (baseStream.CanSeek && ((long)count + 1) * 4 > baseStream.Length - baseStream.Position)
        {
            throw new EndOfStreamException();
        }
        int size = count + 1;
        int[] offsets = new int[size];
        for (int num = 0; num < size; num++)
        {
            offsets[num] = reader.ReadInt32();
        }
        for (int i = 0; i < count; i++)
        {
            target.__n5feceb66ffc86f38d952786c(reader, offsets[i], offsets[i + 1]);
        }
    }
}
