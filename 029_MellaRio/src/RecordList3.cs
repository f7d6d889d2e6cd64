/*
 * Keeps an ordered ArrayList of RangeBounds addressed by index, plus a bit set of FlagOption
 * values.
 */
using System;
using System.Collections;

internal class RecordList3
{
    internal int flags;
    internal ArrayList items = new ArrayList();

    internal RecordList3()
    {
    }

    public bool IsFlagClear(FlagOption option)
    {
        return (flags & (int)option) == 0;
    }

    /// <summary>
    /// The stored bit is inverted: passing true clears it and false sets it, so SetFlag(option,
    /// true) makes IsFlagClear(option) return true.
    /// </summary>
    public void SetFlag(FlagOption option, bool value)
    {
        if (value)
        {
            flags &= ~(int)option;
            return;
        }
        flags |= (int)option;
    }

    public int Count()
    {
        return items.Count;
    }

    public int Add(RangeBounds bounds)
    {
        items.Add(bounds);
        // Returns the zero-based index the new item landed at, which stays valid until an earlier
        // item is removed.
        return items.Count - 1;
    }

    public RangeBounds GetItem(int index)
    {
        if (index < 0 || index >= items.Count)
        {
            throw new CriteriaException(StatusCode.IndexOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        return (RangeBounds)items[index];
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= items.Count)
        {
            throw new CriteriaException(StatusCode.IndexOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        items.RemoveAt(index);
    }
}
