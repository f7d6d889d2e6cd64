using System;

internal partial class Allocator
{
    #region Methods

    /// <summary>
    /// Finds the next cell inside the given bounds whose displayed text contains the given text.
    /// </summary>
    public Cell FindMatchingCell(string text, Cell after, bool caseSensitive, RangeBounds bounds)
    {
        if (!caseSensitive)
            text = text.ToUpper();

        int firstBlock = 0;
        int lastCell = -1;
        if (after != null)
            aeca.TryFindRunSpan(after.Row(), after.Column(), out firstBlock, out lastCell);

        for (int currBlock = firstBlock; currBlock < aeca.Count; currBlock++)
        {
            Track block = aeca.BlockAt(currBlock);
            if (block.channel > bounds.LastX)
                return null;
            if (block.channel < bounds.FirstX)
                continue;

            for (int currCell = currBlock == firstBlock ? lastCell + 1 : 0; currCell < block.Count(); currCell++)
            {
                Cell cell = block.GetEvent(currCell);
                if (cell.Column() < bounds.FirstY || cell.Column() > bounds.LastY)
                    continue;

                string shown = caseSensitive ? cell.DisplayText() : cell.DisplayText().ToUpper();
                if (shown.IndexOf(text) != -1)
                    return cell;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the next cell whose displayed text contains the given text.
    /// </summary>
    public Cell FindMatchingCellInRows(string text, Cell after, bool caseSensitive)
    {
        if (!caseSensitive)
            text = text.ToUpper();

        int firstBlock = 0;
        int lastCell = -1;
        if (after != null)
            aeca.TryFindRunSpan(after.Row(), after.Column(), out firstBlock, out lastCell);

        for (int currBlock = firstBlock; currBlock < aeca.Count; currBlock++)
        {
            Track block = aeca.BlockAt(currBlock);

            for (int currCell = currBlock == firstBlock ? lastCell + 1 : 0; currCell < block.Count(); currCell++)
            {
                Cell cell = block.GetEvent(currCell);

                string shown = caseSensitive ? cell.DisplayText() : cell.DisplayText().ToUpper();
                if (shown.IndexOf(text) != -1)
                    return cell;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the next numeric cell holding the given whole number.
    /// </summary>
    public Cell FindCellByInt(int value, Cell after)
    {
        int firstBlock = 0;
        int lastCell = -1;
        if (after != null)
            aeca.TryFindRunSpan(after.Row(), after.Column(), out firstBlock, out lastCell);

        for (int currBlock = firstBlock; currBlock < aeca.Count; currBlock++)
        {
            Track block = aeca.BlockAt(currBlock);

            for (int currCell = currBlock == firstBlock ? lastCell + 1 : 0; currCell < block.Count(); currCell++)
            {
                Cell cell = block.GetEvent(currCell);

                if (cell.ValueKind2() == FillMode3.Double)
                {
                    if (Math.Abs(cell.ToDouble() - value) <= Double.Epsilon)
                        return cell;
                }
                else if (cell.ValueKind2() == FillMode3.Integer)
                {
                    if (Math.Abs(cell.ToInt32Checked() - value) <= Double.Epsilon)
                        return cell;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the next numeric cell holding the given number.
    /// </summary>
    public Cell FindCellByDouble(double value, Cell after)
    {
        int firstBlock = 0;
        int lastCell = -1;
        if (after != null)
            aeca.TryFindRunSpan(after.Row(), after.Column(), out firstBlock, out lastCell);

        for (int currBlock = firstBlock; currBlock < aeca.Count; currBlock++)
        {
            Track block = aeca.BlockAt(currBlock);

            for (int currCell = currBlock == firstBlock ? lastCell + 1 : 0; currCell < block.Count(); currCell++)
            {
                Cell cell = block.GetEvent(currCell);

                if (cell.ValueKind2() == FillMode3.Double)
                {
                    if (Math.Abs(cell.ToDouble() - value) <= Double.Epsilon)
                        return cell;
                }
                else if (cell.ValueKind2() == FillMode3.Integer)
                {
                    if (Math.Abs(cell.ToInt32Checked() - value) <= Double.Epsilon)
                        return cell;
                }
            }
        }

        return null;
    }

#if MELLARIO_CELLFINDER_UNUSED // called by no file; its finder CellFinder (out) reads the search options by names held nowhere (lmd/llx/lme/lma, ChartSeriesKind)
    public Cell FindCellByObject(object value, Cell after, SearchOptions options)
    {
        Cell resultCell;
        try
        {
            CellFinder finder = new CellFinder(this, options);
            resultCell = finder.FindCell(value, after);
        }
        catch
        {
            throw new CriteriaException(StatusCode.SearchFailed, string.Empty);
        }

        return resultCell;
    }
#endif

    /// <summary>
    /// Returns the last non-blank cell of the given row, or null.
    /// </summary>
    public Cell GetPreviousCell(int row)
    {
        SpreadsheetUtilities.ValidateRowIndex(row);
        Track block = aeca.FindOrInsertBlock(row, true, false);
        if (block == null)
            return null;

        for (int currCell = block.Count() - 1; currCell >= 0; currCell--)
        {
            Cell cell = block.GetEvent(currCell);
            if (cell.ValueKind2() != FillMode3.Blank)
                return cell;
        }

        return null;
    }

    /// <summary>
    /// Returns the non-blank cell of the given column in the lowest row that has one, or null.
    /// </summary>
    public Cell GetLastCellOfRow(short column)
    {
        for (int currBlock = aeca.Count - 1; currBlock >= 0; currBlock--)
        {
            Track block = aeca.BlockAt(currBlock);
            Cell cell = block.FindEventAtOrAfter(column);
            if (cell == null)
                continue;
            if (cell.ValueKind2() != FillMode3.Blank)
                return cell;
        }

        return null;
    }

    /// <summary>
    /// Returns the right-most non-blank cell inside the given bounds, or null.
    /// </summary>
    public Cell FindCellInBounds(int firstRow, int lastRow, short firstColumn, short lastColumn)
    {
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, (int)firstColumn, lastRow, (int)lastColumn);
        Cell resultCell = null;

        for (int currBlock = aeca.Count - 1; currBlock >= 0; currBlock--)
        {
            Track block = aeca.BlockAt(currBlock);
            if (block.channel > lastRow)
                continue;
            if (block.channel < firstRow)
                return resultCell;

            for (int currCell = block.Count() - 1; currCell >= 0; currCell--)
            {
                Cell cell = block.GetEvent(currCell);
                if (cell.Column() < firstColumn || cell.Column() > lastColumn)
                    continue;
                if (cell.ValueKind2() == FillMode3.Blank)
                    continue;

                if (cell.Column() == lastColumn)
                    return cell;

                if (resultCell == null || resultCell.Column() < cell.Column())
                    resultCell = cell;
                break;
            }
        }

        return resultCell;
    }

    /// <summary>
    /// Returns the last non-blank cell inside the given bounds, searching from the bottom, or null.
    /// </summary>
    public Cell FindCellInReverseBounds(int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, lastRow, lastColumn);

        for (int currBlock = aeca.Count - 1; currBlock >= 0; currBlock--)
        {
            Track block = aeca.BlockAt(currBlock);
            if (block.channel > lastRow)
                continue;
            if (block.channel < firstRow)
                return null;

            for (int currCell = block.Count() - 1; currCell >= 0; currCell--)
            {
                Cell cell = block.GetEvent(currCell);
                if (cell.Column() < firstColumn || cell.Column() > lastColumn)
                    continue;
                if (cell.ValueKind2() == FillMode3.Blank)
                    continue;

                return cell;
            }
        }

        return null;
    }

    public void RefreshRegion(RangeBounds bounds, int row, int column)
    {
        Context().rho().Commit();
        CellRange6 range = new CellRange6(bounds.FirstX, bounds.FirstY, bounds.LastX - bounds.FirstX + 1, bounds.LastY - bounds.FirstY + 1, this);
        range.MoveTo(row, column);
    }

    public void WriteRangeCells(RangeBounds bounds, int count, ChangeKind kind, bool updateOtherSheets)
    {
        Context().rho().Commit();
        ApplyRangeValues(bounds, count, kind);
        if (!updateOtherSheets)
            return;

        Context().rgr().kly(Context().rgu(), owner.Count());

        for (int sheetIndex = 0; sheetIndex < Context().Count; sheetIndex++)
        {
            if (sheetIndex == owner.Count())
                continue;

            Allocator sheetCells = Context().GetSheet(sheetIndex).Context();
            for (int currBlock = 0; currBlock < sheetCells.aeca.Count; currBlock++)
            {
                Track block = sheetCells.aeca.BlockAt(currBlock);
                for (int currCell = 0; currCell < block.Count(); currCell++)
                {
                    Cell cell = block.GetEvent(currCell);
                    if (!cell.IsRecord())
                        continue;

                    byte[] data = cell.RawData();
                    SerializerDispatch.WriteStage(bounds, count, kind, owner, false, data, -1, -1, cell.Row(), cell.Column(), cell.Row(), cell.Column());
                    cell.GetRecord().Name = null;
                }
            }
        }
    }

    public void WriteRangeWithMode(RangeBounds bounds, ChangeKind kind)
    {
        Context().rho().Commit();
        if (kind == ChangeKind.InsertColumns)
        {
            ApplyRangeValues(bounds, bounds.LastY - bounds.FirstY + 1, kind);
            return;
        }
        ApplyRangeValues(bounds, bounds.LastX - bounds.FirstX + 1, kind);
    }

    public void ApplyRangeValues(RangeBounds bounds, int count, ChangeKind kind)
    {
        Context().rho().Commit();
        if (kind == ChangeKind.DeleteRows || kind == ChangeKind.DeleteColumns || kind == ChangeKind.ClearCells)
            throw new CriteriaException(StatusCode.NotSupported, string.Empty);

        aeca.WriteRangeValues(bounds, count, kind, owner, true);
        DispatchRangeUpdate(bounds, count, kind);
    }

    private void DispatchRangeUpdate(RangeBounds bounds, int count, ChangeKind kind)
    {
        switch (kind)
        {
            case ChangeKind.InsertRows:
                CollectCells(bounds.FirstX, count, bounds.FirstY, bounds.LastY);
                FormulaTable.ShiftColumnsRight(bounds, count);
                break;
            case ChangeKind.DeleteRows:
                FormulaTable.ShiftRowsUp(bounds, count);
                break;
            case ChangeKind.ClearCells:
                break;
            case ChangeKind.InsertColumns:
                RebuildRowIndex(bounds.FirstY, count, bounds.FirstX, bounds.LastX);
                FormulaTable.ShiftRowsDown(bounds, count);
                break;
            case ChangeKind.DeleteColumns:
                FormulaTable.ShiftColumnsLeft(bounds, count);
                break;
        }

        if (owner.CurrentSorting() != null)
            owner.Sorting().ShiftRange(bounds, count, kind, owner, true);

        if (owner.Subtotals != null)
            owner.Subtotals2().ApplyOperation(bounds, count, kind, owner, true);

        owner.Rows2().Split(bounds, count, kind, owner, true);
        Context().Names().ApplyChange(owner, bounds, count, kind);
        MergeRanges.ApplyRangeOperation(bounds, count, kind);
        owner.GetRecordList().RemoveMatchingRanges(bounds, count, kind);
        owner.Colors2().ApplyRangeChange(bounds, count, kind);
    }

    #endregion
}
