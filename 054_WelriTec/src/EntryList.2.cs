/*
 * Keeps BlipStoreEntry objects in insertion order, returns a 1-based position on add, and writes
 * all entries after stamping each one with the same value.
 */
using System.IO;
using System.Collections;

internal class EntryList : IEntryStore
{
    private readonly ArrayList entries = new ArrayList();
    BlipStoreEntry IEntryStore.__n5feceb66ffc86f38d952786c(int A_0)
    {
        // Positions past the count clamp to the last entry, and an empty list gives null.
        return (entries.Count > 0)
            ? (BlipStoreEntry) entries[(A_0 > entries.Count ? entries.Count : A_0) - 1]
            : null;
    }
    int IEntryStore.__n5feceb66ffc86f38d952786c(BlipStoreEntry A_0)
    {
        entries.Add(A_0);
        return entries.Count;
    }
    internal void __n5feceb66ffc86f38d952786c(BinaryWriter A_0, int A_1)
    {
        foreach (BlipStoreEntry entry in this.entries)
        {
            entry.uer = (uint) A_1;
            entry.gzv(A_0);
        }
    }
}
