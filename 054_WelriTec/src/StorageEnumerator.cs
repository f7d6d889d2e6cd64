/*
 * Keeps a list of storage entries that Insert fills and Fetch reads. Insert takes an extra COM
 * reference on the storage's ᜁ pointer, so each stored entry holds its own reference. GetEntries
 * returns the live list, so callers see later inserts. Most other members do no work and return
 * fixed codes.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

[CLSCompliant(false), ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("0000010e-0000-0000-C000-000000000046")]
internal class StorageEnumerator
    : IStorageEnumerator
{
    // Methods
    public uint Fetch(ref ElementInfo element, ref sprṴ storage)
    {
        // The first entry is read but stays in the list, so repeated calls return the same pair.
        // An empty list leaves both arguments unchanged and returns a nonzero code.
        if (this.entries.Count > 0)
        {
            StorageEntry entry = (StorageEntry)this.entries[0];
            element = entry.GetStream();
            storage = entry.GetStorage();
            return 0;
        }
        return 0x80040064;
    }
    uint IStorageEnumerator.GetData(ref ElementInfo element, ref sprṴ storage)
    {
        return this.Fetch(ref element, ref storage);
    }

    public uint FetchInto(ref ElementInfo element, ref sprṴ storage)
    {
        return 0x80000001;
    }

    public uint GetElement(ref ElementInfo element)
    {
        return 0x80000001;
    }

    public uint Compare(ref ElementInfo element, ref ElementInfo other)
    {
        return 0x80000001;
    }

    public uint Insert(ref ElementInfo element, ref sprṴ storage, int release)
    {
        ElementInfo elementCopy = element;
        sprṴ storageCopy = storage;
        if (IntPtr.Zero != storageCopy.ᜁ)
        {
            Marshal.AddRef(storageCopy.ᜁ);
        }
        storageCopy.ᜂ = IntPtr.Zero;
        // When release is positive, the caller's references are dropped. The AddRef above keeps ᜁ
        // alive for the stored entry.
        if (release > 0)
        {
            if (IntPtr.Zero != storage.ᜁ)
            {
                Marshal.Release(storage.ᜁ);
            }
            if (IntPtr.Zero != storage.ᜂ)
            {
                Marshal.Release(storage.ᜂ);
            }
        }
        this.entries.Add(new StorageEntry(DATADIR.DATADIR_SET, storageCopy, elementCopy));
        return 0;
    }

    public uint GetEntries(uint direction, ref IEntries result)
    {
        result = this.entries;
        return 0;
    }

    public uint Read(ref ElementInfo element, uint flags, IntPtr sink, ref uint connection)
    {
        return 0x80040003;
    }

    public uint Seek(uint connection)
    {
        return 0x80040003;
    }

    public uint GetHandle(ref IntPtr handle)
    {
        return 0x80040003;
    }

    // Fields
    private EntryCollection2 entries = new EntryCollection2();
}
