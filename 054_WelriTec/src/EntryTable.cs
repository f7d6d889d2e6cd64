/*
 * Keeps integer-keyed values as KeyedEntry children: lookup returns the first child whose key
 * matches, or null, and insert appends a new entry without checking for duplicate keys.
 */
using System;
using System.Windows.Forms;
internal class EntryTable : RecordBase, IEntryTable
{
    internal EntryTable() : base((ObjectKind)61445)
    {
    }
    protected override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
        base.kzw(writer);
        fqp().tlb(kzx().Count);
    }
    EntryValue IEntryTable.__n5feceb66ffc86f38d952786c(int key)
    {
        for (int num = 0; num < kzy(); num++)
        {
            OfficeRecord record = kzx().aduu(num);
            if (record is KeyedEntry entry && entry.qfe == key)
            {
                return entry.__n5feceb66ffc86f38d952786c();
            }
        }
        return null;
    }
    void IEntryTable.__n5feceb66ffc86f38d952786c(int key, EntryValue entryValue)
    {
        // The new entry is numbered kzy() + 1, e.g. 4 when kzy() returns 3.
        int num = kzy() + 1;
        KeyedEntry value = new KeyedEntry(num, key, entryValue);
        kzx().Add(value);
    }
}
