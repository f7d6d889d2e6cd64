/// <summary>
/// Reads a big-endian table of Point16 records followed by extra 16-bit values, in that order from
/// one reader. GetEntry makes the two parts look like one list of totalCount points.
/// </summary>
internal class OffsetTable2
{
    internal short[] shortValues;

    internal Point16[] entries;

    internal OffsetTable2(BigEndianReader3 reader, int entryCount, int totalCount)
    {
        entries = new Point16[entryCount];
        int next;
        for (int i = 0; i < entries.Length; i = next)
        {
            entries[i] = new Point16(reader);
            next = i + 1;
        }

        // The short values fill the rest of totalCount. If totalCount is less than entryCount, the
        // count is negative and the array allocation throws.
        int valueCount = totalCount - entryCount;
        shortValues = new short[valueCount];
        for (int j = 0; j < shortValues.Length; j = next)
        {
            shortValues[j] = reader.ReadBigEndianInt16();
            next = j + 1;
        }
    }

    internal Point16 GetEntry(int index)
    {
        // Indices past the records reuse the last record's aixm with a stored short. With 3
        // records and totalCount 5, index 4 gives entries[2].aixm paired with shortValues[1].
        if (index >= entries.Length)
        {
            Point16 last = entries[entries.Length - 1];
            short value = shortValues[index - entries.Length];
            return new Point16(last.aixm, value);
        }

        return entries[index];
    }
}
