/*
 * Walks tag entries in two phases: name-table slots 1 to 16, turned into property values, then
 * each cell-array entry in order. One counter drives both phases, with values above 16 offset by
 * 17 into the array.
 */
using System;
using System.Collections.Generic;

internal struct CellEnumerator : IEnumerable<TagEntry>, IEnumerator<TagEntry>
{
    internal NameTable map;
    internal TagEntry[] cells;
    internal int index;
    internal TagEntry currentCell;
    internal CellEnumerator(Book book, NameTable names, TagEntry[] entries)
    {
        map = names;
        cells = entries;
        index = 0;
        currentCell = TagEntry.Empty;
    }
    internal CellEnumerator(MimeNode node)
    {
        map = node.Names();
        cells = node.Tree.Entries[node.Index()].Cells;
        index = 0;
        currentCell = TagEntry.Empty;
    }
    public IEnumerator<TagEntry> GetEnumerator()
    {
        return this;
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this;
    }
    TagEntry System.Collections.Generic.IEnumerator<TagEntry>.Current
    {
        get
        {
            return currentCell;
        }
    }
    object System.Collections.IEnumerator.Current
    {
        get
        {
            return currentCell;
        }
    }
    public Boolean MoveNext()
    {
        // Slots 1 to 16 are tried in turn and absent ones are skipped, so the counter is 16 once
        // this loop ends.
        while (index < 16)
        {
            index++;
            if (map.Contains((ushort)index))
            {
                currentCell.Assign((ushort)index, new PropertyValue(map.Get((ushort)index)));
                return true;
            }
        }
        // Counter 17 maps to cells[0]; with 3 cells, counters 17 to 19 yield them and 20 ends the
        // walk.
        if (cells == null || index >= cells.Length + 17)
        {
            currentCell = TagEntry.Empty;
            return false;
        }
        index++;
        if (index >= cells.Length + 17)
        {
            currentCell = TagEntry.Empty;
            return false;
        }
        currentCell = cells[index - 17];
        return true;
    }
    public void Reset()
    {
        // Restarting at zero replays the name-table phase before the array.
        index = 0;
        currentCell = TagEntry.Empty;
    }
    public void Dispose()
    {
        return;
    }

}
