/*
 * Keeps a list of entries, each pairing an IEntryHandle with a TransferMedium, behind a
 * COM-visible interface. AddEntry appends to the list, GetFirstEntry reads its first element, and
 * EnumerateEntries hands out the list itself as the cursor. The remaining methods return fixed
 * failure codes without touching their arguments.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;

[Guid("0000010e-0000-0000-C000-000000000046")]
[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
[CLSCompliant(false)]
internal class EntryStore : EntryStoreBase
{
    private EntryCursorList entries = new EntryCursorList();

    public EntryStore()
    {
    }

    public uint GetFirstEntry(ref IEntryHandle handle, ref TransferMedium medium)
    {
        if (entries.Count > 0)
        {
            PageEntry entry = (PageEntry)entries[0];
            handle = entry.GetHandle();
            medium = entry.GetMedium();
            return 0u;
        }
        // An empty store returns a failure code and leaves handle and medium unchanged.
        return 0x80040064u;
    }

    public uint FillEntry(ref IEntryHandle handle, ref TransferMedium medium)
    {
        return 0x80000001u;
    }

    public uint QueryEntry(ref IEntryHandle handle)
    {
        return 0x80000001u;
    }

    public uint GetCanonicalEntry(ref IEntryHandle input, ref IEntryHandle output)
    {
        return 0x80000001u;
    }

    public uint AddEntry(ref IEntryHandle handle, ref TransferMedium medium, int release)
    {
        IEntryHandle entryHandle = handle;
        TransferMedium stored = medium;
        // The store takes its own COM reference on the handle. With release > 0 the caller's
        // reference is then released, so a count of 1 goes to 2 and back to 1, now held by the
        // store. The owner is released and not kept.
        if (stored.Handle != IntPtr.Zero)
        {
            Marshal.AddRef(stored.Handle);
        }
        stored.Owner = IntPtr.Zero;
        if (release > 0)
        {
            if (medium.Handle != IntPtr.Zero)
            {
                Marshal.Release(medium.Handle);
            }
            if (medium.Owner != IntPtr.Zero)
            {
                Marshal.Release(medium.Owner);
            }
        }
        // Every call appends, so adding the same handle twice stores two entries.
        entries.Add(new PageEntry(DATADIR.DATADIR_SET, stored, entryHandle));
        return 0u;
    }

    public uint EnumerateEntries(uint direction, ref IEntryList list)
    {
        // The same list instance is returned on every call, so all callers share one cursor
        // position until one of them calls Reset.
        list = entries;
        return 0u;
    }

    public uint Advise(ref IEntryHandle handle, uint flags, IntPtr sink, ref uint connection)
    {
        return 0x80040003u;
    }

    public uint Unadvise(uint connection)
    {
        return 0x80040003u;
    }

    public uint EnumerateAdvise(ref IntPtr list)
    {
        return 0x80040003u;
    }
}
