/*
 * Walks a list of DirectoryBinding items and hands out their secondary streams one at a time,
 * keeping a position that starts before the first item. The methods return 0 on success and a
 * fixed nonzero code otherwise.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(true)]
[CLSCompliant(false)]
internal class SequenceCursor : ArrayList, spr962
{
    private int position = -1;

    public uint __n5feceb66ffc86f38d952786c(ref spr962 clone)
    {
        return 2147483649u;
    }

    public uint __n5feceb66ffc86f38d952786c(uint count, ref spr2449 element, ref uint fetched)
    {
        // At most one item is fetched per call, whatever count asks for; e.g. count 5 from
        // position -1 moves to 0 and returns item 0 with fetched set to 1.
        uint step = count > 1u ? 1u : count;
        int fetchedCount = (int)step;
        position += fetchedCount;
        if (position < Count)
        {
            element = ((DirectoryBinding)this[position]).GetSecondaryStream();
            fetched = (uint)fetchedCount;
            return 0u;
        }
        return 2147500037u;
    }

    public uint __n5feceb66ffc86f38d952786c()
    {
        position = -1;
        return 0u;
    }

    public uint __n5feceb66ffc86f38d952786c(uint count)
    {
        // A skip that would pass the end fails without moving; with 3 items at position -1,
        // skipping 4 is refused while skipping 3 lands on 3.
        if ((long)position + count > Count)
        {
            return 2147500037u;
        }
        position += (int)count;
        return 0u;
    }
}
