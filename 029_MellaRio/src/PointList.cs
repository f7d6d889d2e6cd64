/*
 * Keeps an ordered list of CellAddress entries, each holding a column value and two values
 * (RowIndex, SheetIndex). Several methods treat those two values as the lower and upper bound of a
 * span within one column. The lookup methods scan the list linearly, either for an exact triple or
 * for a one-point span whose bounds both equal a row. On a miss they either return -1 or append a
 * new entry and return its position. ShiftAfterRemoval, ExpandEntry, ResizeEntry and RemapIndices
 * change only entries of the given column, in place, so positions handed out earlier stay valid.
 * MoveMatchingToFront is the only method that reorders entries.
 */
using System;
using System.Collections;

internal class PointList : CollectionBase
{
    /// <summary>
    /// Returns null for an index at or past Count rather than throwing; a negative index still
    /// throws from the underlying ArrayList.
    /// </summary>
    public CellAddress this[int index]
    {
        get
        {
            if (index >= InnerList.Count)
            {
                return null;
            }
            return (CellAddress)InnerList[index];
        }
    }

    internal void MoveMatchingToFront(int column)
    {
        // Stable partition: matching entries end up first in their original order, and the rest
        // keep their relative order. For example, columns [2,5,2,7,5] with column 5 become
        // [5,5,2,2,7].
        int front = 0;
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex != column)
            {
                continue;
            }
            if (i > front)
            {
                // After removing at i and inserting at front, slot i holds an entry already
                // examined and found non-matching, so the loop can continue at i+1 without
                // skipping anything.
                InnerList.RemoveAt(i);
                InnerList.Insert(front, item);
            }
            front++;
        }
    }

    internal void CopyComponents(ArrayList target)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            // Flattens each entry into three consecutive items of target (column, row, sheet),
            // appended after whatever target already holds.
            target.Add(item.ColumnIndex);
            target.Add(item.RowIndex);
            target.Add(item.SheetIndex);
        }
    }

    internal void CopyFrom(PointList source)
    {
        InnerList.Clear();
        for (int i = 0; i < source.Count; i++)
        {
            CellAddress item = source[i];
            // Builds new CellAddress objects so that later in-place edits by the shifting methods
            // do not alter the entries of source.
            CellAddress copy = new CellAddress(item.ColumnIndex, item.RowIndex, item.SheetIndex);
            InnerList.Add(copy);
        }
    }

    internal int FindOrAdd(ushort column, ushort row, ushort sheet)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex == column && item.RowIndex == row && item.SheetIndex == sheet)
            {
                return i;
            }
        }
        CellAddress added = new CellAddress(column, row, sheet);
        InnerList.Add(added);
        return InnerList.Count - 1;
    }

    /// <summary>
    /// Appends unconditionally, so duplicate triples can exist; GetOrCreateIndices reports every
    /// one of them.
    /// </summary>
    internal int AddEntry(ushort column, ushort row, ushort sheet)
    {
        CellAddress added = new CellAddress(column, row, sheet);
        InnerList.Add(added);
        return Count - 1;
    }

    internal void ShiftAfterRemoval(ushort index, int column)
    {
        // For each entry of the column, a span lying wholly after index moves down by one. A span
        // containing index is set to 65535 on both bounds. A span wholly before index is left
        // unchanged. For example, with span 4..6, removing 2 gives 3..5, removing 5 gives
        // 65535..65535, and removing 7 leaves 4..6.
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex != column)
            {
                continue;
            }
            if (index < item.RowIndex)
            {
                // Bounds of 65534 or more are never decremented, so spans already set to 65535
                // stay that way.
                if (index < item.SheetIndex && item.RowIndex < 65534 && item.SheetIndex < 65534)
                {
                    item.RowIndex--;
                    item.SheetIndex--;
                }
            }
            else if (index <= item.SheetIndex)
            {
                item.RowIndex = 65535;
                item.SheetIndex = 65535;
            }
        }
    }

    internal void ExpandEntry(int column, int start, int end)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex != column)
            {
                continue;
            }
            // Each bound in the half-open range [start, end) is raised by one; a bound equal to
            // end stays put. With start 3 and end 10, span 4..8 becomes 5..9, while span 2..12 is
            // unchanged.
            if (item.RowIndex < end && item.RowIndex >= start)
            {
                item.RowIndex++;
            }
            if (item.SheetIndex < end && item.SheetIndex >= start)
            {
                item.SheetIndex++;
            }
        }
        // The appended entry is a one-point span at start in the given column.
        CellAddress added = new CellAddress((ushort)column, (ushort)start, (ushort)start);
        InnerList.Add(added);
    }

    internal void ResizeEntry(int column, int from, int to)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex != column)
            {
                continue;
            }
            // Adjusts each span of the column as if one slot moved from position from to position
            // to. With span 4..6, moving from 2 to 5 gives 3..6, and moving from 8 to 1 gives
            // 5..7.
            if (from == item.RowIndex)
            {
                if (from == item.SheetIndex)
                {
                    item.RowIndex = (ushort)to;
                    item.SheetIndex = (ushort)to;
                }
                else if (to < item.SheetIndex)
                {
                    item.RowIndex = (ushort)to;
                }
                else
                {
                    item.SheetIndex--;
                }
            }
            else if (from < item.RowIndex)
            {
                if (to >= item.RowIndex)
                {
                    item.RowIndex--;
                    if (to >= item.SheetIndex)
                    {
                        item.SheetIndex--;
                    }
                }
            }
            else if (from < item.SheetIndex)
            {
                if (to < item.SheetIndex)
                {
                    if (to <= item.RowIndex)
                    {
                        item.RowIndex++;
                    }
                }
                else
                {
                    item.SheetIndex--;
                }
            }
            else if (from == item.SheetIndex)
            {
                if (to > item.RowIndex)
                {
                    item.SheetIndex = (ushort)to;
                }
                else
                {
                    item.RowIndex++;
                }
            }
            else if (to <= item.SheetIndex)
            {
                item.SheetIndex++;
                if (to <= item.RowIndex)
                {
                    item.RowIndex++;
                }
            }
        }
    }

    internal int FindOrAddAt(int column, int row, int sheet)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            // row and sheet are compared as int, so a value outside the ushort range never matches
            // a stored entry and always leads to an append.
            if (item.ColumnIndex == column && row == item.RowIndex && sheet == item.SheetIndex)
            {
                return i;
            }
        }
        CellAddress added = new CellAddress((ushort)column, (ushort)row, (ushort)sheet);
        InnerList.Add(added);
        return Count - 1;
    }

    internal int GetOrAddIndex(bool create, int column, int row)
    {
        int index = FindOrAddSlot(column, row);
        // FindOrAddSlot already appends for row -1 or 65535, so only an ordinary row that is
        // missing reaches the append below, and only when create is set.
        if (!create || index != -1)
        {
            return index;
        }
        CellAddress added = new CellAddress((ushort)column, (ushort)row, (ushort)row);
        InnerList.Add(added);
        return Count - 1;
    }

    internal int FindOrAddSlot(int column, int row)
    {
        // A row of -1 is treated as 65535. Only this value is appended on a miss; any other
        // missing row returns -1.
        if (row == -1)
        {
            row = 65535;
        }
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex == column && row == item.RowIndex && row == item.SheetIndex)
            {
                return i;
            }
        }
        if (row != 65535)
        {
            return -1;
        }
        CellAddress added = new CellAddress((ushort)column, (ushort)row, (ushort)row);
        InnerList.Add(added);
        return Count - 1;
    }

    internal int[] GetOrCreateIndices(int column, int row)
    {
        if (row == -1)
        {
            row = 65535;
        }
        ArrayList found = new ArrayList();
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            // Collects every position holding the one-point span, since AddEntry can create
            // duplicates.
            if (item.ColumnIndex == column && row == item.RowIndex && row == item.SheetIndex)
            {
                found.Add(i);
            }
        }
        if (found.Count == 0)
        {
            if (row != 65535)
            {
                return new int[] { -1 };
            }
            CellAddress added = new CellAddress((ushort)column, (ushort)row, (ushort)row);
            // ArrayList.Add returns the position of the new entry, which is Count - 1 here.
            return new int[] { InnerList.Add(added) };
        }
        int[] result = new int[found.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (int)found[i];
        }
        return result;
    }

    internal int FindIndex(int column, int row, int sheet)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex == column && row == item.RowIndex && sheet == item.SheetIndex)
            {
                return i;
            }
        }
        return -1;
    }

    internal int FindOrInsert(int column, int row, int sheet, bool add)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex == column && row == item.RowIndex && sheet == item.SheetIndex)
            {
                return i;
            }
        }
        if (!add)
        {
            return -1;
        }
        return AddEntry((ushort)column, (ushort)row, (ushort)sheet);
    }

    internal int GetX(int index)
    {
        // An index past the end makes the indexer return null, so this throws
        // NullReferenceException.
        return this[index].ColumnIndex;
    }

    internal int GetY(int index)
    {
        return this[index].RowIndex;
    }

    internal void RemapIndices(int column, Hashtable map)
    {
        for (int i = 0; i < Count; i++)
        {
            CellAddress item = (CellAddress)InnerList[i];
            if (item.ColumnIndex != column)
            {
                continue;
            }
            // Both bounds are read before either one is written, so each is mapped from its old
            // value. The Hashtable keys must be boxed int values to match, and the mapped values
            // must be boxed int values for the cast to succeed. A bound with no key in the map is
            // left as it is.
            int row = item.RowIndex;
            int sheet = item.SheetIndex;
            if (map[row] != null)
            {
                item.RowIndex = (ushort)(int)map[row];
            }
            if (map[sheet] != null)
            {
                item.SheetIndex = (ushort)(int)map[sheet];
            }
        }
    }

    internal int GetYByProvider(WorkbookContext context, int index)
    {
        CellAddress item = this[index];
        // Returns -1 unless the entry's column equals context.rgu() and the entry is a one-point
        // span (RowIndex equals SheetIndex).
        if (context.rgu() != item.ColumnIndex)
        {
            return -1;
        }
        if (item.RowIndex != item.SheetIndex)
        {
            return -1;
        }
        return item.RowIndex;
    }
}
