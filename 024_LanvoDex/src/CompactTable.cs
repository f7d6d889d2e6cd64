/*
 * Reads a run of explicit points followed by bare 16-bit values, so a table of totalCount items
 * stores only one coordinate for the items past the points. GetEntry rebuilds those items by
 * pairing the last point's X with the stored value.
 */
using System;

internal class CompactTable
{
    internal short[] values;
    internal ShortPoint[] entries;

    internal CompactTable(BigEndianReader reader, int entryCount, int totalCount)
    {
        entries = new ShortPoint[Math.Max(entryCount, 0)];
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = new ShortPoint(reader);
        }
        values = new short[Math.Max(totalCount - entries.Length, 0)];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = reader.ReadInt16();
        }
    }

    internal ShortPoint GetEntry(int index)
    {
        if (index < 0 || entries.Length == 0)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        if (index < entries.Length)
        {
            return entries[index];
        }
        // For example, with three entries and two values, index 4 gives (entries[2].X, values[1]),
        // and index 5 or beyond returns entries[2] itself.
        ShortPoint last = entries[entries.Length - 1];
        int extra = index - entries.Length;
        if (extra >= values.Length)
        {
            return last;
        }
        short value = values[extra];
        return new ShortPoint(last.X, value);
    }
}
