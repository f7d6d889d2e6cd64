/*
 * Searches the sheet's stored cells for the first cell that matches some text, a number, an object
 * or a position, and forwards range moves and writes after invalidating the workbook's calculation
 * engine. The cells are held in cellBlocks as an ordered sequence of Track blocks, each holding
 * cells. The forward searches share one pattern: when an after cell is given,
 * cellBlocks.LocateCell turns its row and column into a block index and a cell index. Scanning
 * then resumes at the next cell and continues through later blocks from their first cell. The
 * backward searches walk blocks and cells from the end to find the last non-blank cell, and the
 * loops here return null when they run out of cells.
 */
using System;
using System.Collections;

internal partial class SheetDataWriter : IEnumerable
{
    /// <summary>
    /// Only String-kind cells are tested. Without MatchCase the pattern is uppercased once up
    /// front, and each cell's display text is uppercased for the plain comparison, so "total" finds
    /// "Total". Patterns containing ? or * go to TextHelpers.CompareWildcard with the ignore-case
    /// flag, and a result of 0 counts as a match.
    /// </summary>
    public Cell3 FindCellWithWildcards(string text, Cell3 after, SearchOptions options)
    {
        int startBlock = 0;
        // A startIndex of -1 with startBlock 0 makes the first inner loop begin at index 0, so a
        // null after searches from the very first cell.
        int startIndex = -1;
        if (!options.MatchCase())
        {
            text = text.ToUpper();
        }
        // Computed once before the scan, so the wildcard check is not repeated for every cell.
        bool hasWildcards = text.IndexOfAny(new char[] { '?', '*' }) != -1;
        if (after != null)
        {
            cellBlocks.LocateCell(after.GetRow(), after.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            // Only the block holding after resumes past it. For example, if after is located at
            // block 3, index 4, then block 3 starts at index 5 and blocks 4 onward start at 0.
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int cellIndex = first; cellIndex < track.Count(); cellIndex++)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.ValueKind() != CellKind6.String)
                {
                    continue;
                }
                if (hasWildcards)
                {
                    if (TextHelpers.CompareWildcard(text, cell.GetDisplayText(), !options.MatchCase()) == 0)
                    {
                        return cell;
                    }
                }
                else if (options.MatchCase())
                {
                    if (cell.GetDisplayText() == text)
                    {
                        return cell;
                    }
                }
                else if (cell.GetDisplayText().ToUpper() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Tests every cell's display text regardless of its kind, case-sensitively under the current
    /// culture, since string.StartsWith(string) is culture-sensitive. An empty text matches the
    /// first cell scanned.
    /// </summary>
    public Cell3 FindCellStartingWith(string text, Cell3 after)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            cellBlocks.LocateCell(after.GetRow(), after.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int cellIndex = first; cellIndex < track.Count(); cellIndex++)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.GetDisplayText().StartsWith(text))
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same scan as FindCellStartingWith, using EndsWith instead; an empty text likewise matches
    /// the first cell scanned.
    /// </summary>
    public Cell3 FindCellEndingWith(string text, Cell3 after)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            cellBlocks.LocateCell(after.GetRow(), after.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int cellIndex = first; cellIndex < track.Count(); cellIndex++)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.GetDisplayText().EndsWith(text))
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Case-insensitive substring search, identical to FindCellContaining with matchCase false.
    /// </summary>
    public Cell3 FindCell(string text, Cell3 after)
    {
        return FindCellContaining(text, after, false);
    }

    /// <summary>
    /// Blocks are filtered by their channel before any cell is read. One bound ends the whole
    /// search with null, which relies on blocks being in ascending channel order, and the other
    /// skips the block. Cells whose column falls outside the column bounds are skipped, and
    /// matching is the substring test used by FindCellContaining.
    /// </summary>
    public Cell3 FindCellInRange(string text, Cell3 after, bool matchCase, CellRange7 range)
    {
        if (!matchCase)
        {
            text = text.ToUpper();
        }
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            cellBlocks.LocateCell(after.GetRow(), after.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            if (track.channel > range.StartColumn)
            {
                return null;
            }
            if (track.channel < range.StartRow)
            {
                continue;
            }
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int cellIndex = first; cellIndex < track.Count(); cellIndex++)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.GetColumn() < range.EndRow || cell.GetColumn() > range.EndColumn)
                {
                    continue;
                }
                if (matchCase)
                {
                    if (cell.GetDisplayText().IndexOf(text) != -1)
                    {
                        return cell;
                    }
                }
                else if (cell.GetDisplayText().ToUpper().IndexOf(text) != -1)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// When matchCase is false, both the search text and each display text are uppercased under the
    /// current culture, so the substring test ignores case. An empty text matches the first cell
    /// scanned because IndexOf of an empty string returns 0.
    /// </summary>
    public Cell3 FindCellContaining(string text, Cell3 after, bool matchCase)
    {
        if (!matchCase)
        {
            text = text.ToUpper();
        }
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            cellBlocks.LocateCell(after.GetRow(), after.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int cellIndex = first; cellIndex < track.Count(); cellIndex++)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (matchCase)
                {
                    if (cell.GetDisplayText().IndexOf(text) != -1)
                    {
                        return cell;
                    }
                }
                else if (cell.GetDisplayText().ToUpper().IndexOf(text) != -1)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only Number and Integer kinds are tested; other kinds, including text that reads as a
    /// number, are skipped. Because double.Epsilon is the smallest positive double, the tolerance
    /// check amounts to exact equality: 3 matches a Number cell holding 3.0 but not one holding
    /// 3.0000001.
    /// </summary>
    public Cell3 FindCellByNumber(int value, Cell3 after)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            cellBlocks.LocateCell(after.GetRow(), after.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int cellIndex = first; cellIndex < track.Count(); cellIndex++)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.ValueKind() == CellKind6.Number)
                {
                    if (Math.Abs(cell.ConvertToDouble() - value) <= double.Epsilon)
                    {
                        return cell;
                    }
                }
                else if (cell.ValueKind() == CellKind6.Integer)
                {
                    if (Math.Abs(cell.ConvertToInt() - value) <= double.Epsilon)
                    {
                        return cell;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same matching as FindCellByNumber but with a double target. The near-exact tolerance means a
    /// stored result of 0.1+0.2 does not match a target of 0.3, since the two doubles differ by
    /// more than double.Epsilon.
    /// </summary>
    public Cell3 FindCellByValue(double value, Cell3 after)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            cellBlocks.LocateCell(after.GetRow(), after.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int cellIndex = first; cellIndex < track.Count(); cellIndex++)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.ValueKind() == CellKind6.Number)
                {
                    if (Math.Abs(cell.ConvertToDouble() - value) <= double.Epsilon)
                    {
                        return cell;
                    }
                }
                else if (cell.ValueKind() == CellKind6.Integer)
                {
                    if (Math.Abs(cell.ConvertToInt() - value) <= double.Epsilon)
                    {
                        return cell;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Any exception from constructing the MatchFinder or from FindNext is replaced by a
    /// RecordException with ErrorCode.SearchFailed and an empty message, so the original exception
    /// type and message never reach callers.
    /// </summary>
    public Cell3 FindCellByObject(object value, Cell3 after, SearchOptions options)
    {
        Cell3 result;
        try
        {
            MatchFinder finder = new MatchFinder(this, options);
            result = finder.FindNext(value, after);
        }
        catch
        {
            throw new RecordException(ErrorCode.SearchFailed, "");
        }
        return result;
    }

    /// <summary>
    /// ValidateRowIndex runs before the lookup. A missing track yields null, as does a track whose
    /// cells are all Blank; otherwise the highest-index non-blank cell of the row is returned.
    /// </summary>
    public Cell3 FindLastCellInRow(int row)
    {
        SpreadsheetUtilities.ValidateRowIndex(row);
        Track track = cellBlocks.GetTrack(row, true, false);
        if (track == null)
        {
            return null;
        }
        for (int cellIndex = track.Count() - 1; cellIndex >= 0; cellIndex--)
        {
            Cell3 cell = track.GetItem(cellIndex);
            if (cell.ValueKind() != CellKind6.Blank)
            {
                return cell;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks blocks from the last one back, asking each for the cell at the given column. The first
    /// block with a non-null, non-Blank cell there wins, so the result comes from the last block
    /// that has content in that column.
    /// </summary>
    public Cell3 FindLastCellInColumn(short column)
    {
        for (int blockIndex = cellBlocks.Count - 1; blockIndex >= 0; blockIndex--)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            Cell3 cell = track.FindAt((int)column);
            if (cell == null || cell.ValueKind() == CellKind6.Blank)
            {
                continue;
            }
            return cell;
        }
        return null;
    }

    public Cell3 FindCellInBounds(int firstRow, int lastRow, short firstColumn, short lastColumn)
    {
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, (int)firstColumn, lastRow, (int)lastColumn);
        Cell3 lastFound = null;
        // Blocks are walked from the end, so blocks past lastRow are skipped and the first block
        // below firstRow ends the search. This early exit relies on blocks being in ascending
        // channel order.
        for (int blockIndex = cellBlocks.Count - 1; blockIndex >= 0; blockIndex--)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            if (track.channel > lastRow)
            {
                continue;
            }
            if (track.channel < firstRow)
            {
                return lastFound;
            }
            // Scanning each track from its last cell finds its rightmost non-blank cell within the
            // columns, and break then moves to the previous block. lastFound keeps the candidate
            // with the largest column across blocks, and a cell in lastColumn is returned at once
            // because nothing can lie further right. Example: with columns 1–5 and track cells at
            // 2, 4 and 7, column 4 is kept; a later-visited block with a cell at 5 returns that
            // cell immediately.
            for (int cellIndex = track.Count() - 1; cellIndex >= 0; cellIndex--)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn)
                {
                    continue;
                }
                if (cell.ValueKind() == CellKind6.Blank)
                {
                    continue;
                }
                if (cell.GetColumn() == lastColumn)
                {
                    return cell;
                }
                if (lastFound == null || lastFound.GetColumn() < cell.GetColumn())
                {
                    lastFound = cell;
                }
                break;
            }
        }
        return lastFound;
    }

    /// <summary>
    /// Unlike FindCellInBounds, this returns the first qualifying cell it meets: the rightmost
    /// non-blank in-range cell of the highest in-range block, without comparing columns across
    /// blocks.
    /// </summary>
    public Cell3 FindCellWithinLimits(int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);
        for (int blockIndex = cellBlocks.Count - 1; blockIndex >= 0; blockIndex--)
        {
            Track track = cellBlocks.GetTrackAt(blockIndex);
            if (track.channel > lastRow)
            {
                continue;
            }
            if (track.channel < firstRow)
            {
                return null;
            }
            for (int cellIndex = track.Count() - 1; cellIndex >= 0; cellIndex--)
            {
                Cell3 cell = track.GetItem(cellIndex);
                if (cell.GetColumn() < firstColumn || cell.GetColumn() > lastColumn)
                {
                    continue;
                }
                if (cell.ValueKind() == CellKind6.Blank)
                {
                    continue;
                }
                return cell;
            }
        }
        return null;
    }

    public void ApplyToRange(CellRange7 range, int row, int column)
    {
        // The calculation engine is invalidated before the move, so invalidation happens before
        // any cells change.
        Workbook.GetCalculationEngine().Invalidate();
        CellRange2 source = new CellRange2(range.StartRow, range.EndRow, range.StartColumn - range.StartRow + 1, range.EndColumn - range.EndRow + 1, this);
        source.MoveTo(row, column);
    }

    public void ApplyToRangeByAxis(CellRange7 range, Anchor4 axis)
    {
        Workbook.GetCalculationEngine().Invalidate();
        if (axis == Anchor4.Column)
        {
            // For Anchor4.Column, the count passed to WriteRecord comes from EndColumn and EndRow;
            // any other axis uses StartColumn and StartRow.
            WriteRecord(range, range.EndColumn - range.EndRow + 1, axis);
            return;
        }
        WriteRecord(range, range.StartColumn - range.StartRow + 1, axis);
    }
}
