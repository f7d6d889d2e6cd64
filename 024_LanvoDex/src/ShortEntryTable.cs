/// <summary>
/// Reads entryCount ShortEntry records and then totalCount minus entryCount shorts from the reader,
/// in that order. GetEntry returns a stored entry for indices below entryCount. Beyond that, it
/// pairs the last entry's tlo with the matching tail value; for example, with 3 entries, index 5
/// uses tailValues[2].
/// </summary>
internal class ShortEntryTable
{
    internal short[] tailValues;

    internal ShortEntry[] entries;

    internal ShortEntryTable(spr៏ reader, int entryCount, int totalCount)
    {
        entries = new ShortEntry[entryCount];
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = new ShortEntry(reader);
        }
        int tailCount = totalCount - entryCount;
        tailValues = new short[tailCount];
        for (int i = 0; i < tailValues.Length; i++)
        {
            tailValues[i] = reader.ᜆ();
        }
    }

    internal ShortEntry GetEntry(int index)
    {
        if (index < entries.Length)
        {
            return entries[index];
        }
        ShortEntry last = entries[entries.Length - 1];
        short value = tailValues[index - entries.Length];
        return new ShortEntry(last.tlo, value);
    }
}
