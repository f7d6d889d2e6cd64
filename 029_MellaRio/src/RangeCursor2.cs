/*
 * Walks the occupied cells of a rectangular range over a row-sorted list of blocks, each block
 * holding one row's cells sorted by column. The constructor binary-searches the blocks spanning
 * the range and scans them once to record the first and last used rows and columns, then leaves
 * the cursor past the end. Reset or MoveTo positions it, and Advance steps through cells whose
 * values resolve, crossing blocks through MoveToNextRow and moving within a row through
 * MoveToNextCell. InitRowBounds is shared by every step and sets rowStart, rowEnd, cell and
 * cellIndex for the current block. Locate, Slice and Trim give random access and one-row or
 * one-column views.
 */
using System;

internal class RangeCursor2 : IRowCollection
{
    /// <summary>
    /// Absolute inclusive bounds of the range; the positions this class reports are offsets from
    /// firstRow and firstColumn.
    /// </summary>
    private readonly int firstRow;

    private readonly int lastRow;

    private readonly int firstColumn;

    private readonly int lastColumn;

    /// <summary>
    /// Offsets of the occupied bounding box found by the constructor, all -1 when no block in the
    /// range holds a value.
    /// </summary>
    private readonly int usedFirstRow;

    private readonly int usedLastRow;

    private readonly int usedFirstColumn;

    private readonly int usedLastColumn;

    private readonly FormulaEvaluationCell formulaCell;

    private readonly CellRunList rows;

    /// <summary>
    /// Inclusive block indices covering the range; firstBlock greater than lastBlock marks an empty
    /// range.
    /// </summary>
    private readonly int firstBlock;

    private readonly int lastBlock;

    /// <summary>
    /// Indices into the current track's cells that bound the range's columns, trimmed so both ends
    /// hold non-null values.
    /// </summary>
    private int rowStart;

    private int rowEnd;

    /// <summary>
    /// Cursor position; Advance pre-increments cellIndex, so positioning code leaves it one before
    /// the target cell.
    /// </summary>
    private int blockIndex;

    private int cellIndex;

    private Track track;

    private Cell cell;

    private IRangeFormatter current;

    public RangeCursor2(FormulaEvaluationCell formulaCell, Allocator allocator, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.formulaCell = formulaCell;
        rows = allocator.Cells();
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        this.lastRow = lastRow;
        this.lastColumn = lastColumn;
        blockIndex = 0;
        int firstIndex = 0;
        int lastIndex = -1;
        int top = -1;
        int bottom = -1;
        int left = -1;
        int right = -1;
        int count = rows.Count;
        if (count > 0)
        {
            // A miss comes back negative, and -x-2 turns it into the last block before lastRow,
            // while -1 means no block is at or before lastRow. Example: blocks for rows 8, 12, 15
            // and 20 with lastRow 18 give -4, so lastIndex becomes 2 (row 15).
            lastIndex = rows.SearchBlockOffset(lastRow, 0, count - 1);
            if (lastIndex != -1)
            {
                if (lastIndex < 0)
                {
                    lastIndex = -lastIndex - 2;
                }
                // Here -x-1 gives the first block after firstRow; with firstRow 10 in the example,
                // -2 becomes 1 (row 12).
                firstIndex = rows.SearchBlockOffset(firstRow, 0, lastIndex);
                if (firstIndex < 0)
                {
                    firstIndex = -firstIndex - 1;
                }
                // Walks down from the last block to find the bottom occupied row and its leftmost
                // and rightmost values; empty blocks are skipped by decrementing lastIndex, which
                // leaves firstIndex greater than lastIndex when none holds a value.
                while (lastIndex >= firstIndex)
                {
                    track = rows.BlockAt(lastIndex);
                    if (InitRowBounds())
                    {
                        bottom = track.channel - firstRow;
                        left = cell.Column();
                        if (rowStart >= rowEnd)
                        {
                            right = left;
                        }
                        else
                        {
                            right = track.GetEvent(rowEnd).Column();
                        }
                        // Scans forward to set top, move firstIndex to the first occupied block
                        // and widen left and right; it stops early once the columns span the whole
                        // range, since top is already known by then.
                        if (firstIndex < lastIndex)
                        {
                            blockIndex = firstIndex;
                            while (blockIndex < lastIndex)
                            {
                                track = rows.BlockAt(blockIndex);
                                if (InitRowBounds())
                                {
                                    if (top < 0)
                                    {
                                        top = track.channel - firstRow;
                                        firstIndex = blockIndex;
                                    }
                                    if (left > firstColumn)
                                    {
                                        left = Math.Min(cell.Column(), left);
                                    }
                                    if (right < lastColumn)
                                    {
                                        if (rowStart >= rowEnd)
                                        {
                                            right = Math.Max(cell.Column(), right);
                                        }
                                        else
                                        {
                                            right = Math.Max(track.GetEvent(rowEnd).Column(), right);
                                        }
                                    }
                                    if (left == firstColumn && right == lastColumn)
                                    {
                                        break;
                                    }
                                }
                                blockIndex++;
                            }
                        }
                        // Only the bottom block held values, so it is also the top.
                        if (top < 0)
                        {
                            top = bottom;
                        }
                        break;
                    }
                    lastIndex--;
                }
            }
        }
        firstBlock = firstIndex;
        lastBlock = lastIndex;
        // Past the last block, so the cursor yields nothing until Reset or MoveTo repositions it.
        blockIndex = lastBlock + 1;
        if (firstIndex > lastIndex)
        {
            usedFirstRow = -1;
            usedLastRow = -1;
            usedFirstColumn = -1;
            usedLastColumn = -1;
            return;
        }
        usedFirstRow = top;
        usedLastRow = bottom;
        usedFirstColumn = left - firstColumn;
        usedLastColumn = right - firstColumn;
    }

    public int RowCount()
    {
        return lastRow - firstRow + 1;
    }

    public int ColumnCount()
    {
        return lastColumn - firstColumn + 1;
    }

    public int Rank()
    {
        return RowCount() * ColumnCount();
    }

    public bool IsComplete()
    {
        if (firstRow == lastRow)
        {
            return firstColumn == lastColumn;
        }
        return false;
    }

    public IRangeFormatter Locate(int row, int column)
    {
        // A single-row or single-column range ignores the requested index on that axis, so any row
        // index reads row 0 of a one-row range.
        if (firstRow == lastRow)
        {
            row = 0;
        }
        if (firstColumn == lastColumn)
        {
            column = 0;
        }
        // A miss in either search means no cell is stored at that position and gives null.
        int index = rows.SearchBlockOffset(firstRow + row, firstBlock, lastBlock);
        if (index < 0)
        {
            return null;
        }
        Track found = rows.BlockAt(index);
        index = found.BinarySearchEvent(firstColumn + column, 0, found.Count() - 1);
        if (index < 0)
        {
            return null;
        }
        return FormulaHelpers.ResolveSource(found.GetEvent(index), formulaCell);
    }

    public SlotKind Kind()
    {
        return SlotKind.Range;
    }

    public void Reset()
    {
        if (firstBlock > lastBlock)
        {
            return;
        }
        // Bounds are recomputed only when the cursor has left the first block; cellIndex is set
        // one before rowStart so the next Advance loads the first cell.
        if (blockIndex != firstBlock)
        {
            blockIndex = firstBlock;
            track = rows.BlockAt(blockIndex);
            InitRowBounds();
        }
        cellIndex = rowStart - 1;
    }

    /// <summary>
    /// Positions on the first resolvable cell at or after the given offsets in row-major order and
    /// returns whether one was found. A row before the used area jumps to its first used row, and a
    /// column past the used columns moves to the start of the next row.
    /// </summary>
    public bool MoveTo(int row, int column)
    {
        if (row > usedLastRow)
        {
            return false;
        }
        if (row < usedFirstRow)
        {
            row = usedFirstRow;
            column = 0;
        }
        else if (column > usedLastColumn)
        {
            row++;
            if (row > usedLastRow)
            {
                return false;
            }
            column = 0;
        }
        row += firstRow;
        if (track.channel != row || blockIndex > lastBlock)
        {
            // A row with no block falls through to the next block, starting at its first column.
            blockIndex = rows.SearchBlockOffset(row, firstBlock, lastBlock);
            if (blockIndex < 0)
            {
                blockIndex = -blockIndex - 1;
                column = 0;
            }
            track = rows.BlockAt(blockIndex);
            if (!InitRowBounds())
            {
                return MoveToNextRow();
            }
        }
        column += firstColumn;
        // When the target column is the current cell, or lies before it while that cell is the
        // row's first, stepping back one lets Advance reload it without a search.
        if (cell != null)
        {
            if (column == cell.Column())
            {
                cellIndex--;
                return Advance();
            }
            if (column < cell.Column() && cellIndex == rowStart)
            {
                cellIndex--;
                return Advance();
            }
        }
        // A hit steps back one so Advance lands on it; a miss uses -x-2, so Advance lands on the
        // first cell after the column.
        cellIndex = track.BinarySearchEvent(column, rowStart, rowEnd);
        if (cellIndex >= 0)
        {
            cellIndex--;
        }
        else
        {
            cellIndex = -cellIndex - 2;
        }
        return Advance();
    }

    /// <summary>
    /// Loads the next cell whose value resolves, moving to later rows when the current one runs
    /// out; returns false once past lastBlock.
    /// </summary>
    public bool Advance()
    {
        if (blockIndex > lastBlock)
        {
            return false;
        }
        cellIndex++;
        if (cellIndex <= rowEnd)
        {
            cell = track.GetEvent(cellIndex);
            if (TryLoadCurrent())
            {
                return true;
            }
            if (MoveToNextCell())
            {
                return true;
            }
        }
        return MoveToNextRow();
    }

    private bool MoveToNextRow()
    {
        while (true)
        {
            blockIndex++;
            if (blockIndex > lastBlock)
            {
                return false;
            }
            track = rows.BlockAt(blockIndex);
            if (!InitRowBounds())
            {
                continue;
            }
            if (TryLoadCurrent())
            {
                return true;
            }
            if (MoveToNextCell())
            {
                return true;
            }
        }
    }

    private bool MoveToNextCell()
    {
        while (true)
        {
            cellIndex++;
            if (cellIndex > rowEnd)
            {
                return false;
            }
            cell = track.GetEvent(cellIndex);
            if (TryLoadCurrent())
            {
                return true;
            }
        }
    }

    private bool TryLoadCurrent()
    {
        // Cells with a null value, or whose value resolves to null, are skipped by the callers.
        if (cell.Value == null)
        {
            return false;
        }
        current = FormulaHelpers.ResolveSource(cell, formulaCell);
        return current != null;
    }

    /// <summary>
    /// Finds the current track's cells inside the column range and trims both ends to non-null
    /// values, leaving cell on the first and cellIndex at rowStart; returns false for an empty
    /// track or when no value lies in range.
    /// </summary>
    private bool InitRowBounds()
    {
        int count = track.Count();
        if (count < 1)
        {
            return false;
        }
        rowEnd = track.BinarySearchEvent(lastColumn, 0, count - 1);
        // -1 means every cell lies right of lastColumn.
        if (rowEnd == -1)
        {
            return false;
        }
        // A single-column range needs an exact hit on the column.
        if (firstColumn >= lastColumn)
        {
            if (rowEnd < 0)
            {
                return false;
            }
            rowStart = rowEnd;
        }
        else
        {
            // Turns a miss into the last cell before lastColumn, then finds the first cell at or
            // after firstColumn.
            if (rowEnd < 0)
            {
                rowEnd = -rowEnd - 2;
            }
            rowStart = track.BinarySearchEvent(firstColumn, 0, rowEnd);
            if (rowStart < 0)
            {
                rowStart = -rowStart - 1;
            }
            if (rowStart > rowEnd)
            {
                return false;
            }
        }
        while (rowEnd >= rowStart)
        {
            cell = track.GetEvent(rowEnd);
            if (cell.Value != null)
            {
                while (rowStart <= rowEnd)
                {
                    cell = track.GetEvent(rowStart);
                    if (cell.Value != null)
                    {
                        break;
                    }
                    rowStart++;
                }
                cellIndex = rowStart;
                return true;
            }
            rowEnd--;
        }
        return false;
    }

    public IRangeFormatter Current()
    {
        return current;
    }

    /// <summary>
    /// Start and End give the current cell's row and column as offsets from the range's top-left
    /// corner.
    /// </summary>
    public int Start()
    {
        return track.channel - firstRow;
    }

    public int End()
    {
        return cell.Column() - firstColumn;
    }

    public IRowCollection Slice(int row)
    {
        // The loop returns on its first pass: a multi-row range yields a view of one row, or a
        // blank row ColumnCount wide when that row has no block.
        while (firstRow != lastRow)
        {
            row += firstRow;
            int index = rows.SearchBlockOffset(row, firstBlock, lastBlock);
            if (index >= 0)
            {
                return new ItemRangeCursor(formulaCell, rows.BlockAt(index), firstColumn, lastColumn);
            }
            return new ArrayView(null, false, 0, ColumnCount(), 0, 1, SlotKind.Range);
        }
        return this;
    }

    public IRowCollection Trim(int column)
    {
        // Also returns on the first pass, building a one-column cursor over the same rows.
        while (firstColumn != lastColumn)
        {
            column += firstColumn;
            return new RangeCursor2(formulaCell, rows.Owner, firstRow, column, lastRow, column);
        }
        return this;
    }

    /// <summary>
    /// These four return the used bounds as offsets (first row, last row, first column, last
    /// column), each -1 for an empty range.
    /// </summary>
    public int PreviousIndex()
    {
        return usedFirstRow;
    }

    public int FirstIndex()
    {
        return usedLastRow;
    }

    public int NextIndex()
    {
        return usedFirstColumn;
    }

    public int LastIndex()
    {
        return usedLastColumn;
    }
}
