/*
 * Adds a third boundary to the base walk: the end of the current CharacterPositions item, held as
 * a converted file offset in nextRowBoundary. GetNextBoundary includes it in its minimum. SeekItem
 * moves to the next item once the scanned offset reaches that boundary, and sets the boundary to
 * -1 when no item remains.
 */
using System;

[CLSCompliant(false)]
internal class TableRowCursor : RangeCursorBase
{
    private int nextRowBoundary;
    private int itemIndex;

    internal TableRowCursor(ChunkReader context) : base(context)
    {
    }

    internal int GetItemIndex()
    {
        return itemIndex;
    }

    internal DocumentProperties GetItem()
    {
        return Context.pef(itemIndex);
    }

    internal bool TryAdvanceItem(out int position)
    {
        bool advanced = true;
        // With n offsets there are n - 1 items, so item n - 2 is the last. With 5 offsets,
        // itemIndex 3 cannot advance, and position still returns offsets[4].
        if (itemIndex >= GetLayout().CharacterPositions.GetOffsets().Length - 2)
        {
            advanced = false;
        }
        else
        {
            itemIndex++;
        }
        position = GetLayout().CharacterPositions.GetOffsets()[itemIndex + 1];
        return advanced;
    }

    internal bool SeekItem(long offset)
    {
        if (offset < nextRowBoundary)
        {
            return false;
        }
        int position;
        if (!TryAdvanceItem(out position))
        {
            nextRowBoundary = -1;
            return false;
        }
        nextRowBoundary = (int)GetLayout().ConvertCpToFileOffset((uint)position);
        return true;
    }

    internal override void Initialize()
    {
        base.Initialize();
        // Runs after base.Initialize, and takes the end of item 0 as the first row boundary.
        nextRowBoundary = (int)GetLayout().ConvertCpToFileOffset((uint)GetLayout().CharacterPositions.GetOffsets()[1]);
    }

    internal override long GetNextBoundary(long offset)
    {
        return Math.Min(base.GetNextBoundary(offset), nextRowBoundary);
    }
}
