using System.Collections;

/// <summary>
/// Outline grouping of rows and columns and the check for free sheet regions.
/// </summary>
internal partial class SheetDataWriter : IEnumerable
{
    #region Methods

    #region Public Methods

    /// <summary>
    /// Hides the whole group that contains the given row or column.
    /// </summary>
    /// <param name="isRow"><c>true</c> for a row, <c>false</c> for a column.</param>
    /// <param name="index">The row or column index.</param>
    public void ShiftBlock(bool isRow, int index)
    {
        if (isRow)
        {
            int position;
            if (!cellBlocks.TryGetIndex(index, out position))
                return;

            Track origin = cellBlocks.GetAt(position);
            // A row at level 0 belongs to no group, so there is nothing to act on.
            if (origin.Pitch() == 0)
                return;

            int first = position;
            int last = position;
            for (int next = position + 1; next < cellBlocks.Count; next++)
            {
                Track neighbor = cellBlocks.GetAt(next);
                // Only contiguous indices at the same or a deeper level belong to the group. A gap
                // in the stored rows or a shallower row ends the walk. For example, with the
                // origin at row 10 on level 2 and rows 11, 12 and 13 on levels 3, 2 and 1, the
                // block is rows 10 to 12.
                if (neighbor.channel != origin.channel + next - position
                    || origin.Pitch() > neighbor.Pitch())
                    break;
                last = next;
            }

            // The walk goes backwards with the same rule, so the origin can sit anywhere inside
            // its group.
            for (int previous = position - 1; previous >= 0; previous--)
            {
                Track neighbor = cellBlocks.GetAt(previous);
                if (neighbor.channel != origin.channel + previous - position
                    || origin.Pitch() > neighbor.Pitch())
                    break;
                first = previous;
            }

            for (int i = first; i <= last; i++)
            {
                cellBlocks.GetAt(i).IsSelected(true);
            }
        }
        else
        {
            int position = cells.IndexOf(index);
            if (position == -1)
                return;

            Cell origin = cells.GetAt(position);
            // A column at level 0 belongs to no group, so nothing is hidden.
            if (origin.GetOutlineLevel() == 0)
                return;

            int first = position;
            int last = position;
            for (int next = position + 1; next < cells.Count; next++)
            {
                Cell neighbor = cells.GetAt(next);
                // This is the column counterpart of the row walk. It stops at the first missing
                // column index or at a shallower level.
                if (neighbor.GetIndex() != origin.GetIndex() + next - position
                    || origin.GetOutlineLevel() > neighbor.GetOutlineLevel())
                    break;
                last = next;
            }

            for (int previous = position - 1; previous >= 0; previous--)
            {
                Cell neighbor = cells.GetAt(previous);
                if (neighbor.GetIndex() != origin.GetIndex() + previous - position
                    || origin.GetOutlineLevel() > neighbor.GetOutlineLevel())
                    break;
                first = previous;
            }

            for (int i = first; i <= last; i++)
            {
                cells.GetAt(i).SetHidden(true);
            }
        }
    }

    /// <summary>
    /// Clears the outline level of the given columns and recalculates the deepest column level.
    /// </summary>
    /// <param name="firstColumn">The first column.</param>
    /// <param name="lastColumn">The last column.</param>
    public void FindMinimumLevel(int firstColumn, int lastColumn)
    {
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            int position = cells.IndexOf(column);
            if (position != -1)
            {
                Cell cell = cells.GetAt(position);
                cell.SetOutlineLevel((byte)0);
            }
        }

        // This is a full rescan rather than a decrement, because the cleared columns may have been
        // the only ones at the deepest level. If no column keeps a level, lastLevel becomes 0.
        int maxLevel = 0;
        for (int i = 0; i < cells.Count; i++)
        {
            Cell cell = cells.GetAt(i);
            if (cell.GetOutlineLevel() > maxLevel)
                maxLevel = cell.GetOutlineLevel();
        }
        lastLevel = (byte)maxLevel;
    }

    /// <summary>
    /// Raises the outline level of the given columns by one.
    /// </summary>
    /// <param name="firstColumn">The first column.</param>
    /// <param name="lastColumn">The last column.</param>
    public void ResolveLevels(int firstColumn, int lastColumn)
    {
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            int position = cells.IndexOf(column);
            if (position == -1)
            {
                // A column with no stored entry is created on access and starts at level 1, since
                // it had no level before.
                Cell created = cells[column];
                // New columns get style index 15 so that they share the default column style with
                // other columns created here.
                created.SetStyleIndex(15);
                created.SetOutlineLevel((byte)1);
                if (created.GetOutlineLevel() > lastLevel)
                    lastLevel = created.GetOutlineLevel();
            }
            else
            {
                Cell existing = cells.GetAt(position);
                // Level 7 is the deepest outline level, so a column already at 7 stays there while
                // still counting as grouped.
                if (existing.GetOutlineLevel() < 7)
                    existing.SetOutlineLevel((byte)(existing.GetOutlineLevel() + 1));
                if (existing.GetOutlineLevel() > lastLevel)
                    lastLevel = existing.GetOutlineLevel();
            }
        }
    }

    /// <summary>
    /// Groups the given columns and optionally collapses the group.
    /// </summary>
    /// <param name="firstColumn">The first column.</param>
    /// <param name="lastColumn">The last column.</param>
    /// <param name="hidden">Whether the grouped columns are hidden.</param>
    public void ApplyRangeFlags(int firstColumn, int lastColumn, bool hidden)
    {
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            Cell cell;
            int position = cells.IndexOf(column);
            if (position == -1)
            {
                cell = cells[column];
                // A column created for grouping starts at level 1 and takes the requested hidden
                // state directly.
                cell.SetStyleIndex(15);
                cell.SetOutlineLevel((byte)1);
                cell.SetHidden(hidden);
            }
            else
            {
                cell = cells.GetAt(position);
                if (cell.GetOutlineLevel() < 7)
                    cell.SetOutlineLevel((byte)(cell.GetOutlineLevel() + 1));
                cell.SetHidden(hidden);
            }

            if (cell.GetOutlineLevel() > lastLevel)
                lastLevel = cell.GetOutlineLevel();

            if (!hidden)
                continue;

            // When collapsing, the summary column carries the collapsed flag. It sits right after
            // the group or right before it, depending on the sheet setting.
            if (column == lastColumn && document.GetOutlineSettings().SummaryColumnsRight)
            {
                cell.SetCollapsed(true);
                // 16383 is the last column index, so no neighbour is created past the sheet edge.
                if (column < 16383)
                {
                    Cell next;
                    int nextPosition = cells.IndexOf(column + 1);
                    if (nextPosition == -1)
                    {
                        // The neighbour column is created only to carry the collapsed flag, so it
                        // gets the default style.
                        next = cells[column + 1];
                        next.SetStyleIndex(15);
                    }
                    else
                    {
                        next = cells.GetAt(nextPosition);
                    }
                    next.SetCollapsed(true);
                }
            }
            else if (column == firstColumn && !document.GetOutlineSettings().SummaryColumnsRight)
            {
                cell.SetCollapsed(true);
                // Column 0 has no neighbour to its left.
                if (column > 0)
                {
                    Cell previous;
                    int previousPosition = cells.IndexOf(column - 1);
                    if (previousPosition == -1)
                    {
                        previous = cells[column - 1];
                        previous.SetStyleIndex(15);
                    }
                    else
                    {
                        previous = cells.GetAt(previousPosition);
                    }
                    previous.SetCollapsed(true);
                }
            }
        }
    }

    /// <summary>
    /// Ungroups the given rows.
    /// </summary>
    /// <param name="firstRow">The first row.</param>
    /// <param name="lastRow">The last row.</param>
    /// <param name="clearAll">Whether every level is removed instead of one.</param>
    public void RemoveEntries(int firstRow, int lastRow, bool clearAll)
    {
        SpreadsheetUtilities.ValidateRowRange(firstRow, lastRow);

        if (clearAll)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                int position = cellBlocks.IndexOf(row);
                if (position == -1)
                    continue;

                Track track = cellBlocks.GetAt(position);
                // When every level is removed, the row also drops its collapsed flag.
                track.SetPitch((byte)0);
                track.IsHidden(false);
            }
        }
        else
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                int position = cellBlocks.IndexOf(row);
                if (position == -1)
                    continue;

                Track track = cellBlocks.GetAt(position);
                // This check prevents a level-0 row from underflowing the byte.
                if (track.Pitch() > 0)
                    track.SetPitch((byte)(track.Pitch() - 1));
                // A row that leaves its last group can no longer stay collapsed, so its flag is
                // cleared.
                if (track.Pitch() == 0)
                    track.IsHidden(false);
            }
        }

        // cachedHeight drops by the smallest gap between it and any row's level. For example, with
        // cachedHeight 3 and remaining levels 1 and 2, the reduction is 1 and the height becomes
        // 2. With no stored rows, the reduction is the whole height and it falls to 0.
        int reduction = cachedHeight;
        for (int i = 0; i < cellBlocks.Count; i++)
        {
            Track track = cellBlocks.GetAt(i);
            int difference = cachedHeight - track.Pitch();
            // A row still at the cached height keeps that height, so it is left unchanged.
            if (difference == 0)
                return;
            if (difference < reduction)
                reduction = difference;
        }
        cachedHeight = (byte)(cachedHeight - reduction);
    }

    /// <summary>
    /// Removes one outline level from the given rows.
    /// </summary>
    /// <param name="firstRow">The first row.</param>
    /// <param name="lastRow">The last row.</param>
    public void RemoveEntriesShallow(int firstRow, int lastRow)
    {
        RemoveEntries(firstRow, lastRow, false);
    }

    /// <summary>
    /// Groups the given rows and optionally collapses the group.
    /// </summary>
    /// <param name="firstRow">The first row.</param>
    /// <param name="lastRow">The last row.</param>
    /// <param name="hidden">Whether the grouped rows are hidden.</param>
    public void InsertEntries(int firstRow, int lastRow, bool hidden)
    {
        SpreadsheetUtilities.ValidateRowRange(firstRow, lastRow);

        for (int row = firstRow; row <= lastRow; row++)
        {
            // The row entry is created if absent, so a grouping can reach rows that hold no data.
            Track track = cellBlocks.GetOrCreate(row, false, true);
            // The level is capped at 7, matching the column limit.
            if (track.Pitch() < 7)
                track.SetPitch((byte)(track.Pitch() + 1));
            track.IsSelected(hidden);

            // cachedHeight only grows here. Lowering it is left to RemoveEntries.
            if (track.Pitch() > cachedHeight)
                cachedHeight = track.Pitch();

            if (!hidden)
                continue;

            // When the group collapses, the summary row next to it is flagged as well. It is the
            // row below when summaries sit below, otherwise the row above.
            if (row == lastRow && document.GetOutlineSettings().SummaryRowsBelow)
            {
                track.IsHidden(true);
                // 1048575 is the last row index, so no summary row is created past the sheet end.
                if (row < 1048575)
                {
                    track = cellBlocks.GetOrCreate(row + 1, false, true);
                    track.IsHidden(true);
                }
            }
            else if (row == firstRow && !document.GetOutlineSettings().SummaryRowsBelow)
            {
                track.IsHidden(true);
                // Row 0 has no row above it to flag.
                if (row > 0)
                {
                    track = cellBlocks.GetOrCreate(row - 1, false, true);
                    track.IsHidden(true);
                }
            }
        }
    }

    /// <summary>
    /// Raises the outline level of the given rows by one.
    /// </summary>
    /// <param name="firstRow">The first row.</param>
    /// <param name="lastRow">The last row.</param>
    public void ExtendSpan(int firstRow, int lastRow)
    {
        SpreadsheetUtilities.ValidateRowRange(firstRow, lastRow);

        for (int row = firstRow; row <= lastRow; row++)
        {
            Track track = cellBlocks.GetOrCreate(row, false, true);
            if (track.Pitch() < 7)
                track.SetPitch((byte)(track.Pitch() + 1));
            // Keep the deepest row level current so that the outline header width matches the
            // content.
            if (track.Pitch() > cachedHeight)
                cachedHeight = track.Pitch();
        }
    }

    /// <summary>
    /// Applies the span change to a single row.
    /// </summary>
    /// <param name="row">The row.</param>
    public void ExtendSpanByOne(int row)
    {
        InsertSpan(row, 1, false);
    }

    /// <summary>
    /// Determines whether the given area overlaps no array formula, merged area or table.
    /// </summary>
    /// <param name="row">The first row.</param>
    /// <param name="column">The first column.</param>
    /// <param name="rowCount">The number of rows.</param>
    /// <param name="columnCount">The number of columns.</param>
    /// <returns><c>true</c> if the area is free; otherwise, <c>false</c>.</returns>
    public bool IsRegionFree(int row, int column, int rowCount, int columnCount)
    {
        CellRange7 area = default(CellRange7);
        area.StartRow = row;
        area.StartColumn = row + rowCount - 1;
        area.EndRow = column;
        area.EndColumn = column + columnCount - 1;

        // The merged-area lookup is skipped when the sheet has no merged areas.
        if (document.GetMergedCells().Count != 0
            && !document.GetMergedCells().IsAreaFree(row, column, rowCount, columnCount))
        {
            return false;
        }

        for (int i = 0; i < cellBlocks.Count; i++)
        {
            Track track = cellBlocks.GetAt(i);
            for (int j = 0; j < track.Count(); j++)
            {
                Cell3 cell = track.GetItem(j);
                // Only cells that are both array formulas and formulas count. Plain formulas and
                // values never block the area.
                if (cell.ValueKind() != CellKind6.ArrayFormula || !cell.IsFormula())
                    continue;

                CellRange7 bounds = cell.GetBounds();
                if (!RangeListOperations.PrecedesRange(area, bounds))
                    return false;
            }
        }

        // A null table list means the sheet has no tables, so nothing further can overlap.
        if (document.Tables == null)
            return true;

        for (int i = 0; i < document.Tables.Count; i++)
        {
            Worksheet3 table = document.Tables[i];
            CellRange7 tableRange = table.GetRange();
            if (!RangeListOperations.PrecedesRange(area, tableRange))
                return false;
        }
        return true;
    }

    #endregion

    #endregion
}
