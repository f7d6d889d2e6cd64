// Written from its callers (for the range, search and sheet writers that reach the row list through
// Allocator.GetCellStore(), the name SheetDataWriter gives Cells()): the names they give CellRunList's members, each a
// forwarder to the member with the same body (as for CellRunList2, the same list).
internal partial class CellRunList
{
    internal Track ttd(int row, bool existingOnly, bool shiftCursor)
    {
        return FindOrInsertBlock(row, existingOnly, shiftCursor);
    }

    internal Track GetTrack(int index)
    {
        return BlockAt(index);
    }

    internal Cell ttd(int row, int column, bool existingOnly, bool applyFormat, bool shiftCursor)
    {
        return GetOrCreateCell(row, column, existingOnly, applyFormat, shiftCursor);
    }

    internal bool ttd(int row, out int index)
    {
        return TryFindBlock(row, out index);
    }

    internal Track tte(int index)
    {
        return BlockAt(index);
    }

    internal Track GetTrackAt(int index)
    {
        return BlockAt(index);
    }

    internal int tti(int row)
    {
        return FindBlockIndex(row);
    }

    internal int FindTrackIndex(int row)
    {
        return FindBlockIndex(row);
    }

    internal void ttj(int index)
    {
        RemoveBlockAt(index);
    }

    internal void ttl(int row, int column)
    {
        MoveCursorBy(row, column);
    }

    internal bool FindTrackPosition(int row, int column, out int blockIndex, out int cellIndex)
    {
        return TryFindRunSpan(row, column, out blockIndex, out cellIndex);
    }
}
