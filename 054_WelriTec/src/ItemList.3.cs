/// <summary>
/// Stores entry records in insertion order under one-based positions, returns that position when an
/// entry is added, and writes every entry stamped with one shared offset.
/// </summary>
internal class ItemList : DocumentPart2
{
    private readonly System.Collections.ArrayList entries = new System.Collections.ArrayList();

    EntryRecord DocumentPart2.__n5feceb66ffc86f38d952786c(int index)
    {
        if (entries.Count == 0)
            return null;
        // Positions past the end clamp to the last entry; position zero throws.
        return (EntryRecord)entries[((index > entries.Count) ? entries.Count : index) - 1];
    }

    int DocumentPart2.__n5feceb66ffc86f38d952786c(EntryRecord entry)
    {
        entries.Add(entry);
        return entries.Count;
    }

    internal void WriteTo(System.IO.BinaryWriter writer, int offset)
    {
        foreach (EntryRecord entry in entries)
        {
            entry.juc = (uint)offset;
            entry.fpu(writer);
        }
    }
}
