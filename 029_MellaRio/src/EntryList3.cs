/*
 * Keeps AttributeValue entries in ascending code order for one Worksheet2, along with an optional
 * head entry and a default scale. Lookups binary-search the list, GetOrAddEntry inserts at the
 * sorted position, and the two shift methods renumber codes while keeping that order and the 16383
 * upper bound. The per-column width queries read only the head entry and fall back to scale.
 * BuildSegments walks the list into ScaledValuePacket runs, filling gaps from the head entry when
 * it needs a refresh, and CopyFrom rebuilds the list from another instance entry by entry.
 */
using System;
using System.Collections;

internal class EntryList3 : global::System.Collections.CollectionBase
{
    /// <summary>
    /// Optional entry that the width queries apply to every column at or after its code;
    /// GetOrAddEntry also hands it to each entry it creates.
    /// </summary>
    internal AttributeValue HeadEntry;

    /// <summary>
    /// Default amount returned for columns the head entry does not cover, and passed to every
    /// AttributeValue this list creates.
    /// </summary>
    private double scale;

    private Worksheet2 worksheet;

    internal EntryList3(Worksheet2 worksheet, double scale)
    {
        this.worksheet = worksheet;
        this.scale = scale;
    }

    /// <summary>
    /// Creates the head entry lazily with code 0, so after the first read the width queries apply
    /// it from column 0 on.
    /// </summary>
    internal AttributeValue Head
    {
        get
        {
            if (HeadEntry == null)
            {
                HeadEntry = new AttributeValue(0, worksheet, scale);
            }
            return HeadEntry;
        }
    }

    internal double Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
        }
    }

    /// <summary>
    /// Returns the head entry's handle when the head covers column (its code is at or below it) and
    /// the handle is valid, otherwise -1; the list itself is not searched.
    /// </summary>
    internal int FindEntryIndex(int column)
    {
        if (HeadEntry != null)
        {
            if (HeadEntry.GetCode() > column)
            {
                return -1;
            }
            if (!HeadEntry.IsHandleValid())
            {
                return -1;
            }
            return HeadEntry.GetHandle();
        }
        return -1;
    }

    internal bool HasEntryAt(int column)
    {
        if (HeadEntry != null)
        {
            if (HeadEntry.GetCode() > column)
            {
                return false;
            }
            return HeadEntry.IsEnabled();
        }
        return false;
    }

    /// <summary>
    /// Example: with head code 3, for column 5 a head that is enabled gives 0.0 unless rawValue is
    /// true, in which case its Amount is returned; for column 2 the result is scale.
    /// </summary>
    internal double ValueAt(int column, bool rawValue)
    {
        if (HeadEntry != null)
        {
            if (HeadEntry.GetCode() > column)
            {
                return scale;
            }
            if (rawValue)
            {
                return HeadEntry.Amount;
            }
            if (HeadEntry.IsEnabled())
            {
                return 0.0;
            }
            return HeadEntry.Amount;
        }
        return scale;
    }

    /// <summary>
    /// Sums per-column pixel widths for firstColumn through lastColumn inclusive, choosing each
    /// width the same way ValueAt does, then rounds half up; an empty range gives 0.
    /// </summary>
    internal int ComputeRoundedTotal(int firstColumn, int lastColumn, bool rawValue, bool applyFactor)
    {
        bool compact = worksheet.TextDirection() == SheetState.VeryHidden;
        double factor = 1.0;
        // The 1.05 factor applies only when requested and TextDirection equals
        // SheetState.VeryHidden. Example: a summed 101 pixels becomes (int)(106.05 + 0.5) = 106.
        if (applyFactor && compact)
        {
            factor = 1.05;
        }
        int total = 0;
        int column = firstColumn;
        while (column <= lastColumn)
        {
            double width;
            if (HeadEntry == null)
            {
                width = scale;
            }
            else if (HeadEntry.GetCode() > column)
            {
                width = scale;
            }
            else if (rawValue)
            {
                width = HeadEntry.Amount;
            }
            else
            {
                width = (HeadEntry.IsEnabled() ? 0.0 : HeadEntry.Amount);
            }
            // Each column becomes whole pixels before summing, so rounding happens per column as
            // well as once over the total.
            total += SpreadsheetUtilities.ComputeColumnWidthPixels(width, worksheet.Records());
            column++;
        }
        return (int)(total * factor + 0.5);
    }

    /// <summary>
    /// GetEntry and ReadEntry both index the underlying list directly; an index outside 0..Count-1
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public AttributeValue GetEntry(int index)
    {
        return (AttributeValue)base.InnerList[index];
    }

    public AttributeValue ReadEntry(int index)
    {
        return (AttributeValue)base.InnerList[index];
    }

    /// <summary>
    /// Returns null when no entry has exactly this code.
    /// </summary>
    internal AttributeValue FindEntry(int code)
    {
        int index = BinarySearchIndex(code);
        if (index == -1)
        {
            return null;
        }
        return (AttributeValue)base.List[index];
    }

    internal bool IsEntryEnabled(int code)
    {
        AttributeValue entry = FindEntry(code);
        if (entry != null)
        {
            return entry.IsHandleValid();
        }
        return false;
    }

    /// <summary>
    /// Keeps ascending order by inserting at the position TryFindIndex reports; the code is cast to
    /// short and the new entry is built from the current HeadEntry, which may be null.
    /// </summary>
    public AttributeValue GetOrAddEntry(int code)
    {
        int index = -1;
        if (!TryFindIndex(code, out index))
        {
            AttributeValue entry = new AttributeValue((short)code, worksheet, scale, HeadEntry);
            base.InnerList.Insert(index, entry);
            return entry;
        }
        return (AttributeValue)base.InnerList[index];
    }

    /// <summary>
    /// Appends without searching, so callers must add codes in ascending order for the binary
    /// searches to stay correct; CopyFrom does this by copying an already ordered list.
    /// </summary>
    internal AttributeValue AddEntry(int code)
    {
        AttributeValue entry = new AttributeValue((short)code, worksheet, scale);
        base.InnerList.Add(entry);
        return entry;
    }

    /// <summary>
    /// Binary search that assumes codes ascend; returns the matching index or -1.
    /// </summary>
    internal int BinarySearchIndex(int code)
    {
        if (base.Count == 0)
        {
            return -1;
        }
        int low = 0;
        int high = base.Count - 1;
        int middle = 0;
        AttributeValue entry = null;
        while (low <= high)
        {
            middle = (low + high) / 2;
            entry = (AttributeValue)base.InnerList[middle];
            if (entry.GetCode() == code)
            {
                return middle;
            }
            if (entry.GetCode() < code)
            {
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }
        return -1;
    }

    internal bool TryFindIndex(int code, out int index)
    {
        if (base.Count == 0)
        {
            // An empty list reports insertion position 0.
            index = 0;
            return false;
        }
        int low = 0;
        int high = base.Count - 1;
        int middle = 0;
        AttributeValue entry = null;
        while (low <= high)
        {
            middle = (low + high) / 2;
            entry = (AttributeValue)base.InnerList[middle];
            if (entry.GetCode() == code)
            {
                index = middle;
                return true;
            }
            if (entry.GetCode() < code)
            {
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }
        // On a miss, the last probed entry decides the insertion point. Example: codes [2, 5, 9]
        // and code 6 probe 5 then 9; since 9 >= 6 the index is 2, and inserting there gives [2, 5,
        // 6, 9].
        if (entry.GetCode() >= code)
        {
            index = middle;
        }
        else
        {
            index = middle + 1;
        }
        return false;
    }

    /// <summary>
    /// Binary search limited to low..high; only the empty case is checked, so the bounds must lie
    /// within the list.
    /// </summary>
    internal int FindIndexInRange(int code, int low, int high)
    {
        if (base.Count == 0)
        {
            return -1;
        }
        int middle = (low + high) / 2;
        while (low <= high)
        {
            AttributeValue entry = (AttributeValue)base.InnerList[middle];
            if (entry.GetCode() == code)
            {
                return middle;
            }
            if (entry.GetCode() >= code)
            {
                high = middle - 1;
            }
            else
            {
                low = middle + 1;
            }
            middle = (low + high) / 2;
        }
        return -1;
    }

    /// <summary>
    /// Removes the entries for codes column through column+count-1 and moves later codes down by
    /// count; when the last entry sat at 16383 and was not removed, count copies of it are appended
    /// so the top of the range stays covered.
    /// </summary>
    internal void SplitEntriesAt(int column, int count)
    {
        if (base.Count != 0)
        {
            AttributeValue last = (AttributeValue)base.InnerList[base.Count - 1];
            int maxColumn = 16383;
            bool lastAtMax = maxColumn == last.GetCode();
            for (int removed = 0; removed < count; removed++)
            {
                int index = BinarySearchIndex(column + removed);
                if (index != -1)
                {
                    base.InnerList.RemoveAt(index);
                }
            }
            for (int i = 0; i < base.Count; i++)
            {
                AttributeValue entry = (AttributeValue)base.InnerList[i];
                if (entry.GetCode() > column)
                {
                    // Only codes above column shift; any entry at column itself was removed above,
                    // so order is kept.
                    entry.SetCode(entry.GetCode() - count);
                }
            }
            if (lastAtMax && column + count - 1 < maxColumn)
            {
                for (int j = 1; j <= count; j++)
                {
                    // last has already been shifted down, so the copies refill codes up to 16383.
                    // Example: last at 16383, column 10, count 3: last moves to 16380 and the
                    // copies take 16381 to 16383.
                    AttributeValue value = new AttributeValue((short)(last.GetCode() + j), worksheet, scale);
                    value.SetHandle(last.GetHandle());
                    value.SetFlagNibble(last.GetFlagNibble());
                    value.SetAmount(last.GetAmount());
                    base.InnerList.Add(value);
                }
            }
        }
    }

    /// <summary>
    /// Opens count codes at column: entries at or after column move up by count, and copies of the
    /// entry at column-1, if one exists, fill the opened codes.
    /// </summary>
    internal void ApplyRangeChange(int column, int count)
    {
        if (base.Count != 0)
        {
            int i = 0;
            while (i < base.Count)
            {
                AttributeValue entry = ReadEntry(i);
                if (entry.GetCode() >= column)
                {
                    // Because codes ascend, once one entry would pass 16383 every later one would
                    // too, so the rest of the list is removed and the loop stops.
                    if (entry.GetCode() + count > 16383)
                    {
                        while (i < base.Count)
                        {
                            RemoveAt(i);
                        }
                        break;
                    }
                    entry.SetCode(entry.GetCode() + count);
                }
                i++;
            }
            if (column > 0)
            {
                int index = BinarySearchIndex(column - 1);
                if (index != -1)
                {
                    AttributeValue source = ReadEntry(index);
                    for (int j = 0; j < count; j++)
                    {
                        AttributeValue value = new AttributeValue((short)(column + j), worksheet, scale);
                        value.SetHandle(source.GetHandle());
                        value.SetFlagNibble(source.GetFlagNibble());
                        value.SetAmount(source.GetAmount());
                        // Each copy goes right after the source entry, matching codes
                        // column..column+count-1. Example: entries 4 and 5, column 5, count 2: 5
                        // becomes 7, and copies at 5 and 6 are inserted after 4.
                        base.InnerList.Insert(index + j + 1, value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Emits one packet per run of consecutive codes, plus fill packets from a copy of the head
    /// entry for gaps and for the tail through 256, but only when the head needs a refresh.
    /// </summary>
    internal ArrayList BuildSegments()
    {
        ArrayList arrayList = new ArrayList();
        AttributeValue fill = HeadEntry;
        int fillStart = 16383;
        if (fill != null)
        {
            if (fill.NeedsRefresh())
            {
                AttributeValue copy = new AttributeValue(fill.GetCode(), worksheet, scale, fill);
                fill = copy;
                fillStart = copy.GetCode();
                // The fill start is capped at 256; without a fill, fillStart keeps 16383 but is
                // never read because fill is null.
                if (fillStart > 256)
                {
                    fillStart = 256;
                }
            }
            else
            {
                fill = null;
            }
        }
        int start = 0;
        int next = 0;
        int index = 0;
        while (index < base.Count)
        {
            AttributeValue entry = ReadEntry(index);
            // A gap packet is written only if codes were skipped and the entry lies beyond
            // fillStart, and it starts no earlier than fillStart. Example: head code 3, entries 0,
            // 1 and 6 with 0 and 1 matching give packets 0–1, fill 3–5, 6–6, then fill 7–256.
            if (entry.GetCode() - next != 0 && fill != null && entry.GetCode() > fillStart)
            {
                if (next < fillStart)
                {
                    next = fillStart;
                }
                ScaledValuePacket gap = new ScaledValuePacket();
                gap.WriteScaledRange(fill, worksheet.Records().rif(), worksheet.Records().rie(), next, entry.GetCode() - 1);
                arrayList.Add(gap);
            }
            start = entry.GetCode();
            int run = 0;
            index++;
            while (index < base.Count)
            {
                AttributeValue following = ReadEntry(index);
                // A run ends at the first missing code or at an entry that IsSameAs reports as
                // differing from the run's first entry, not from its neighbour.
                if (following.GetCode() != entry.GetCode() + run + 1 || !entry.IsSameAs(following))
                {
                    break;
                }
                run++;
                index++;
            }
            ScaledValuePacket segment = new ScaledValuePacket();
            segment.WriteScaledRange(entry, worksheet.Records().rif(), worksheet.Records().rie(), start, start + run);
            arrayList.Add(segment);
            next = start + run + 1;
        }
        if (fill != null)
        {
            if (next < fillStart)
            {
                next = fillStart;
            }
            ScaledValuePacket tail = new ScaledValuePacket();
            tail.WriteScaledRange(fill, worksheet.Records().rif(), worksheet.Records().rie(), next, 256);
            arrayList.Add(tail);
        }
        return arrayList;
    }

    /// <summary>
    /// Takes the source's scale first so every copy is built with it, then replaces all entries in
    /// source order; if the source has no head entry, this list's HeadEntry is left as it was.
    /// </summary>
    internal void CopyFrom(EntryList3 source, PropertyBag properties)
    {
        scale = source.scale;
        base.InnerList.Clear();
        int index = 0;
        while (index < source.Count)
        {
            AttributeValue entry = source.ReadEntry(index);
            AttributeValue copy = AddEntry(entry.GetCode());
            copy.SyncWith(entry, properties);
            index++;
        }
        if (source.HeadEntry != null)
        {
            HeadEntry = new AttributeValue(source.HeadEntry.GetCode(), worksheet, scale);
            HeadEntry.SyncWith(source.HeadEntry, properties);
        }
    }
}
