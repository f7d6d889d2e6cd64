/// <summary>
/// Reads entryCount pairs from the stream, then totalCount minus entryCount extra shorts. Lookups
/// by index return a stored pair, or for later indices the last pair's tzg with an extra short (or
/// 0) as the second value.
/// </summary>
internal class EntryTable {
    internal ColumnInfo[] Entries;
    internal short[] Values;
    internal EntryTable(BinaryStreamReader2 reader, int entryCount, int totalCount) {
        Entries = new ColumnInfo[entryCount];
        for (int i = 0; i < Entries.Length; i++) {
            Entries[i].tzg = reader.ReadUShort();
            Entries[i].tzh = reader.ReadShort();
        }
        // totalCount must be at least entryCount; for example 10 and 7 give 3 trailing values.
        int valueCount = totalCount - entryCount;
        Values = new short[valueCount];
        for (int j = 0; j < Values.Length; j++) {
            Values[j] = reader.ReadShort();
        }
    }
    internal ColumnInfo GetEntry(int index) {
        if (index < Entries.Length) {
            return Entries[index];
        }
        // Indices past the pairs reuse the last entry's tzg, so at least one entry is required.
        ColumnInfo last = Entries[Entries.Length - 1];
        // With 7 entries and 3 values, index 8 reads Values[1], while index 10 or above yields 0.
        if (index - Entries.Length >= Values.Length) {
            return new ColumnInfo(last.tzg, 0);
        }
        short value = Values[index - Entries.Length];
        return new ColumnInfo(last.tzg, value);
    }
}
