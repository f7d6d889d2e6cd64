/*
 * Keeps a list of DataEntry records that AddEntry fills and exposes them through COM-visible
 * enumerator methods. AddEntry stores each entry tagged DATADIR_SET, NextEntry reads back the head
 * of that list, and GetEntries hands out the list itself. The remaining methods return fixed
 * failure codes without touching state.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;

[CLSCompliant(false), ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("0000010e-0000-0000-C000-000000000046")]
internal class EntryEnumerator : IEntryEnumerator
{
    private EntryList entries = new EntryList();

    uint IEntryEnumerator.GetEntry(ref StreamRef value, ref StorageMedium ptr)
    {
        return this.NextEntry(ref value, ref ptr);
    }

    public uint NextEntry(ref StreamRef A_0, ref StorageMedium A_1)
    {
        // An empty list yields a nonzero failure code and leaves both ref arguments unchanged.
        if (entries.Count <= 0) return 0x80040064U;
        // Only index 0 is read and nothing is removed, so repeated calls return the same entry.
        DataEntry entry = (DataEntry)entries[0];
        A_0 = entry.Stream();
        A_1 = entry.Pointers();
        return 0U;
    }

    public uint FillEntry(ref StreamRef value, ref StorageMedium ptr)
    {
        return 0x80000001U;
    }

    public uint GetStorage(ref StreamRef value)
    {
        return 0x80000001U;
    }

    public uint CopyTo(ref StreamRef value1, ref StreamRef value2)
    {
        return 0x80000001U;
    }

    public uint AddEntry(ref StreamRef value, ref StorageMedium ptr, int i)
    {
        StreamRef format = value;
        StorageMedium medium = ptr;
        // The stored medium takes its own reference on Handle before it is kept in the list.
        if (medium.Handle != IntPtr.Zero)
        {
            Marshal.AddRef(medium.Handle);
        }
        medium.Reserved = IntPtr.Zero;
        // When i is positive, the caller's Handle and Reserved references are released after the
        // AddRef above, so ownership of Handle passes to the stored entry.
        if (i > 0)
        {
            if (ptr.Handle != IntPtr.Zero)
            {
                Marshal.Release(ptr.Handle);
            }
            if (ptr.Reserved != IntPtr.Zero)
            {
                Marshal.Release(ptr.Reserved);
            }
        }
        entries.Add(new DataEntry(Spire.CompoundFile.Doc.Native.DATADIR.DATADIR_SET, medium, format));
        return 0U;
    }

    public uint GetEntries(uint dwIndex, ref IEntryList dataDirList)
    {
        // Returns the same list object the enumerator keeps, so later additions are visible
        // through it, and dwIndex is not consulted.
        dataDirList = entries;
        return 0;
    }

    public uint ReadEntries(ref StreamRef value, uint cbSize, IntPtr data, ref uint actualSize)
    {
        return 0x80040003U;
    }

    public uint Seek(uint dwIndex)
    {
        return 0x80040003U;
    }

    public uint GetCurrentPointer(ref IntPtr ptr)
    {
        return 0x80040003U;
    }
}
