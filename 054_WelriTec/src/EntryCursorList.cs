/*
 * Cursor that hands out the handles of a list of PageEntry objects one at a time through
 * IEntryList. The position starts at -1, before the first entry.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[ComVisible(true)]
internal class EntryCursorList : ArrayList, IEntryList
{
    private int position = -1;

    public EntryCursorList()
    {
    }

    public uint Clone(ref IEntryList clone)
    {
        return 0x80000001u;
    }

    public uint Next(uint count, ref IEntryHandle handle, ref uint fetched)
    {
        // Each call returns at most one entry. From the start, Next(5) moves to index 0 and
        // reports 1 fetched, while Next(0) does not move at all. The position advances even when
        // the call fails.
        uint step = count > 1u ? 1u : count;
        int advance = (int)step;
        position += advance;
        if (position >= 0 && position < Count)
        {
            handle = ((PageEntry)this[position]).GetHandle();
            fetched = (uint)advance;
            return 0u;
        }
        return 0x80004005u;
    }

    public uint Reset()
    {
        position = -1;
        return 0u;
    }

    public uint Skip(uint count)
    {
        if (position + (long)count > Count)
        {
            return 0x80004005u;
        }
        position += (int)count;
        return 0u;
    }
}
