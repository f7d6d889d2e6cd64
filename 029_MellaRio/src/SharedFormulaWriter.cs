/*
 * Inserts subtotal rows into a block of sheet rows, grouping consecutive rows by the value in one
 * key column and writing, for each total column, a formula over that group's rows, a bold label
 * and finally a grand-total row. WriteSharedFormulas is the entry point: it stores its arguments
 * in fields, picks the label column, turns the relative total columns into absolute columns and
 * letters, and clears the range's existing row entries. It then either deletes earlier subtotal
 * rows (replace) or inspects them, and passes control to InsertSubtotalsBelow or
 * InsertSubtotalsAbove. Those steps share the fields: currentRow is a common cursor, and
 * range.LastX is raised or lowered as rows are inserted or deleted so that later loops see the
 * current extent.
 */
using System;
using System.Text;

internal class SharedFormulaWriter
{
    /// <summary>
    /// Rows run from FirstX to LastX and columns from FirstY to LastY; both pairs are changed while
    /// the subtotals are written.
    /// </summary>
    private RangeBounds range;
    private CellKind2 function;
    /// <summary>
    /// Holds offsets from FirstY on entry and is rewritten in place to absolute columns, so the
    /// caller's array is changed too.
    /// </summary>
    private int[] totalColumns;
    private bool replace;
    private bool pageBreaks;
    private bool summaryBelowData;
    private bool createOutline;
    /// <summary>
    /// Shared row cursor, written by every loop in the class; helpers that loop over rows overwrite
    /// it.
    /// </summary>
    private int currentRow;
    /// <summary>
    /// Relative to FirstY until the assignment after the column conversion, absolute from then on.
    /// </summary>
    private int groupByColumn;
    private Allocator sheet;
    private CellRunList cells;
    private int labelColumn;
    /// <summary>
    /// Column letters, kept parallel to totalColumns by index, used to build each formula's range
    /// text.
    /// </summary>
    private string[] columnLetters;
    private string functionLabel;
    private string grandTotalLabel;

    /// <summary>
    /// createOutline starts true and is cleared only in the non-replace path when existing formulas
    /// sit right of the key column.
    /// </summary>
    internal SharedFormulaWriter(Allocator sheet)
    {
        functionLabel = "";
        grandTotalLabel = "";
        this.sheet = sheet;
        cells = sheet.Cells();
        createOutline = true;
    }

    internal void WriteSharedFormulas(RangeBounds range, int groupByColumn, CellKind2 function, int[] totalColumns, bool replace, bool pageBreaks, bool summaryBelowData)
    {
        this.range = range;
        this.groupByColumn = groupByColumn;
        this.function = function;
        this.totalColumns = totalColumns;
        this.replace = replace;
        this.pageBreaks = pageBreaks;
        this.summaryBelowData = summaryBelowData;
        // The label text comes from the converter together with the sheet context's settings;
        // group labels append it to the group value.
        functionLabel = EnumTextConverter.DescribeErrorWithOptions(function, sheet.Context().GetSettings());
        grandTotalLabel = "" + functionLabel;
        // By default the label goes in the key column itself.
        labelColumn = range.FirstY + groupByColumn;

        // If the key column is also a total column, putting the label there would overwrite a
        // formula, so a different column is looked for.
        bool found = false;
        for (int index = totalColumns.Length - 1; index >= 0; index--)
        {
            if (totalColumns[index] == groupByColumn)
            {
                found = true;
            }
        }

        if (found)
        {
            found = false;
            // Searches leftward for the nearest column that is not a total column; for example,
            // groupByColumn 2 with totals {2, 3} tests column 1, finds it free and labels at
            // FirstY + 1.
            for (int column = groupByColumn - 1; column >= 0; column--)
            {
                found = true;
                for (int index = totalColumns.Length - 1; index >= 0; index--)
                {
                    if (totalColumns[index] == column)
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    labelColumn = range.FirstY + column;
                    break;
                }
            }
            // Reached when every column left of the key is a total column, as with groupByColumn 0
            // and totals {0}. RefreshRow is called on FirstY and both column bounds move right by
            // one, so the offsets converted below land one column further right and the old first
            // column holds the label.
            if (!found)
            {
                labelColumn = range.FirstY;
                sheet.RefreshRow(range.FirstY);
                range.FirstY = range.FirstY + 1;
                range.LastY = range.LastY + 1;
            }
        }

        // Must follow any column shift above; for example, FirstY 2 and offset 3 give absolute
        // column 5 and that column's letters.
        columnLetters = new string[totalColumns.Length];
        for (int index = 0; index < totalColumns.Length; index++)
        {
            columnLetters[index] = FormatDetector.ColumnNumberToLetters(totalColumns[index] + range.FirstY);
            totalColumns[index] += range.FirstY;
        }

        // Removes any entry at currentRow + 1 in the sheet's row collection for each row in the
        // range. This is the same index that CreateEntryFrom later writes to when page breaks are
        // requested.
        for (currentRow = range.FirstX; currentRow <= range.LastX; currentRow++)
        {
            int breakIndex = sheet.Rows().IndexOfRow(currentRow + 1);
            if (breakIndex != -1)
            {
                sheet.Rows().RemoveAt(breakIndex);
            }
        }

        this.groupByColumn = range.FirstY + groupByColumn;

        // Replace mode resets every row's level to zero and deletes each row whose total-column
        // cell passes the record and text-prefix check.
        if (replace)
        {
            bool levelsCleared = false;
            for (currentRow = range.FirstX; currentRow <= range.LastX; currentRow++)
            {
                Track track = cells.FindOrInsertBlock(currentRow, true, false);
                if (track == null)
                {
                    continue;
                }
                if (track.Pitch() != 0)
                {
                    track.SetPitch(0);
                    levelsCleared = true;
                }
                for (int index = 0; index < totalColumns.Length; index++)
                {
                    Cell cell = track.FindEventAtOrAfter(totalColumns[index]);
                    if (cell != null && cell.IsRecord() && cell.Text().StartsWith(""))
                    {
                        // Decrementing currentRow makes the loop re-examine the row that moves up
                        // into the deleted position, and LastX shrinks by one to match.
                        sheet.DeleteAt(currentRow--);
                        range.LastX = range.LastX - 1;
                        break;
                    }
                }
            }

            // After levels were cleared, the highest level still present in the range is passed to
            // OtherFlags. The loop relies on blocks being ordered by channel, because it stops at
            // the first one past LastX.
            if (levelsCleared)
            {
                int maxLevel = 0;
                for (int index = 0; index < cells.Count; index++)
                {
                    Track track = cells.BlockAt(index);
                    if (track.channel < range.FirstX)
                    {
                        continue;
                    }
                    if (track.channel > range.LastX)
                    {
                        break;
                    }
                    if (track.Pitch() > maxLevel)
                    {
                        maxLevel = track.Pitch();
                    }
                }
                sheet.OtherFlags((byte)maxLevel);
            }
        }
        else
        {
            // Without replace, the mode is taken from the sheet instead of the argument: a formula
            // in the range's first row selects InsertSubtotalsAbove, otherwise
            // InsertSubtotalsBelow runs.
            summaryBelowData = !RowHasFormula(range.FirstX);
            for (int index = 0; index < cells.Count; index++)
            {
                Track track = cells.BlockAt(index);
                if (track.channel < range.FirstX)
                {
                    continue;
                }
                if (track.channel > range.LastX)
                {
                    break;
                }
                // Any row whose formula follows a value in a column right of the key column turns
                // off outline creation for the whole run.
                int column = FindFormulaColumn(track);
                if (column != -1 && column > groupByColumn)
                {
                    createOutline = false;
                }
            }
        }

        if (summaryBelowData)
        {
            InsertSubtotalsBelow();
            return;
        }
        InsertSubtotalsAbove();
    }

    /// <summary>
    /// Scans the row left to right, skipping empty-string cells and remembering the last column
    /// holding a non-record cell. At the first record cell that passes the text check it returns
    /// that remembered column, or -1 if none came before it; -1 is also returned when no such cell
    /// exists.
    /// </summary>
    private int FindFormulaColumn(Track track)
    {
        int result = -1;
        for (int column = range.FirstY; column <= range.LastY; column++)
        {
            Cell cell = track.FindEventAtOrAfter(column);
            if (cell == null || cell.IsEmptyString())
            {
                continue;
            }
            if (!cell.IsRecord())
            {
                result = column;
                continue;
            }
            if (cell.Text().StartsWith(""))
            {
                return result;
            }
        }
        return -1;
    }

    /// <summary>
    /// Applies the same per-column check as RowHasFormula, but to a block the caller already has.
    /// </summary>
    private bool HasFormulaCell(Track track)
    {
        for (int column = range.FirstY; column <= range.LastY; column++)
        {
            Cell cell = track.FindEventAtOrAfter(column);
            if (cell != null && cell.IsRecord() && cell.Text().StartsWith(""))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false when the row has no block, so missing rows count as plain data.
    /// </summary>
    private bool RowHasFormula(int row)
    {
        Track track = sheet.Cells().FindOrInsertBlock(row, true, false);
        if (track == null)
        {
            return false;
        }
        for (int column = range.FirstY; column <= range.LastY; column++)
        {
            Cell cell = track.FindEventAtOrAfter(column);
            if (cell != null && cell.IsRecord() && cell.Text().StartsWith(""))
            {
                return true;
            }
        }
        return false;
    }

    private void RemoveSubtotalRows()
    {
        // Works bottom-up so that each deletion shifts only rows that were already visited.
        for (currentRow = range.LastX; currentRow >= range.FirstX; currentRow--)
        {
            if (RowHasFormula(currentRow))
            {
                sheet.DeleteAt(currentRow);
                range.LastX = range.LastX - 1;
            }
        }
    }

    private void InsertSubtotalsBelow()
    {
        bool reachedEnd = false;
        string groupValue = "";
        int groupStart = -1;
        // Only the seven kinds listed in IsSimpleCellType have their total cells' format reset.
        bool resetFormat = IsSimpleCellType(function);
        int functionNumber = EnumTextConverter.GetErrorNumber(function);
        string formulaPrefix = string.Concat("", functionNumber, "");
        Cell labelCell = null;
        // One bold, shrunk format is registered once, and its index is reused for every label cell
        // written below.
        CellFormat7 totalFormat = new CellFormat7(sheet.Context());
        totalFormat.Rules().SetIsBold(true);
        totalFormat.IsShrunk(true);
        int totalFormatIndex = sheet.Context().AddFormat(totalFormat);

        if (replace)
        {
            RemoveSubtotalRows();
        }

        int formulaRows = 0;
        // formulaRows counts a run of consecutive existing formula rows, and savedResults keeps
        // the CompareResult values from the row above that run for the grand total.
        int[] savedResults = null;
        for (currentRow = range.FirstX; currentRow <= range.LastX; currentRow++)
        {
            formulaRows = 0;
            Track track = cells.FindOrInsertBlock(currentRow, true, false);
            if (track == null)
            {
                continue;
            }

            // A row holding a formula is treated as a group boundary, however its key cell reads.
            bool hasFormula = HasFormulaCell(track);
            string value = "";
            if (!hasFormula)
            {
                Cell keyCell = track.FindEventAtOrAfter(groupByColumn);
                if (keyCell != null && keyCell.ValueKind() != ValueKind8.Error)
                {
                    value = keyCell.DisplayText();
                }
                // A blank key is skipped when no group is open; otherwise it falls through and
                // closes the open group.
                if (value == "")
                {
                    if (groupStart == -1 || groupValue == "")
                    {
                        continue;
                    }
                }
                else if (groupStart == -1)
                {
                    groupValue = value;
                    groupStart = currentRow;
                    continue;
                }
                else if (string.Compare(value, groupValue, true) == 0)
                {
                    groupValue = value;
                    continue;
                }
            }

            // Closes the group: a row is opened at currentRow and LastX grows by one. Rows are
            // zero-based and formula references one-based, so groupStart 4 with currentRow 7 spans
            // sheet rows 4 to 6 and writes the range 5:7.
            if (groupValue != "" && groupStart != -1)
            {
                sheet.RemoveRow(currentRow);
                range.LastX = range.LastX + 1;
                for (int index = 0; index < totalColumns.Length; index++)
                {
                    StringBuilder builder = new StringBuilder(formulaPrefix);
                    builder.Append(columnLetters[index]);
                    builder.Append(groupStart + 1);
                    builder.Append(':');
                    builder.Append(columnLetters[index]);
                    builder.Append(currentRow);
                    builder.Append(')');
                    Cell totalCell = sheet.GetCellFlagged(currentRow, totalColumns[index], false);
                    totalCell.Text(builder.ToString());
                    ResetCellFormat(resetFormat, totalCell);
                }
                labelCell = sheet.GetCellFlagged(currentRow, labelColumn, false);
                labelCell.ParseAndSetText(groupValue + "" + functionLabel);
                labelCell.SetState(totalFormatIndex);
                // An outline is made only when the group has at least one row above the new total
                // row.
                if (createOutline && groupStart < currentRow)
                {
                    sheet.Pack(groupStart, currentRow - 1, false);
                }
                if (pageBreaks && !reachedEnd)
                {
                    sheet.Rows().CreateEntryFrom(currentRow + 1, 0);
                }
                // Adopts the new key, and the increment moves currentRow onto the data row that
                // was pushed down by the insert.
                groupValue = value;
                currentRow++;
            }

            if (!hasFormula)
            {
                // The pushed-down row starts the next group only if it has a key.
                if (value != "")
                {
                    groupStart = currentRow;
                }
                continue;
            }

            // Reached on an existing formula row. The results of the cells just above are saved,
            // then the consecutive formula rows are counted.
            savedResults = new int[totalColumns.Length];
            for (int index = 0; index < totalColumns.Length; index++)
            {
                Cell previous = sheet.GetCell(currentRow - 1, totalColumns[index]);
                savedResults[index] = previous.CompareResult;
            }
            formulaRows = 1;
            currentRow++;
            while (currentRow <= range.LastX)
            {
                Track next = cells.FindOrInsertBlock(currentRow, true, false);
                if (next == null || !HasFormulaCell(next))
                {
                    break;
                }
                formulaRows++;
                currentRow++;
            }
            // When the formula run reaches the end of the range, currentRow moves back by half the
            // run (4 rows gives 2) and the scan stops. No closing group row is written in that
            // case.
            if (currentRow > range.LastX)
            {
                reachedEnd = true;
                currentRow -= formulaRows / 2;
                break;
            }
            // Steps back one so the loop's increment lands on the first row after the run; the
            // group is cleared so the next key opens a fresh one.
            currentRow--;
            groupStart = -1;
        }

        // Writes the total row for the last open group, unless the scan stopped on a trailing
        // formula run.
        if (!reachedEnd && groupStart != -1)
        {
            sheet.RemoveRows(currentRow, 1);
            labelCell = sheet.GetCellFlagged(currentRow, labelColumn, false);
            labelCell.ParseAndSetText(groupValue + "" + functionLabel);
            labelCell.SetState(totalFormatIndex);
            if (createOutline)
            {
                sheet.Pack(groupStart, currentRow - 1, false);
            }
            for (int index = 0; index < totalColumns.Length; index++)
            {
                StringBuilder builder = new StringBuilder(formulaPrefix);
                builder.Append(columnLetters[index]);
                builder.Append(groupStart + 1);
                builder.Append(':');
                builder.Append(columnLetters[index]);
                builder.Append(currentRow);
                builder.Append(')');
                Cell totalCell = sheet.GetCellFlagged(currentRow, totalColumns[index], false);
                totalCell.Text(builder.ToString());
                ResetCellFormat(resetFormat, totalCell);
            }
            currentRow++;
        }

        // The grand-total row always follows. Its range starts at FirstX + 1 and ends at
        // currentRow - formulaRows / 2 - 1; for example, FirstX 1, currentRow 20 and formulaRows 0
        // give 2:19.
        sheet.RemoveRows(currentRow, 1);
        labelCell = sheet.GetCellFlagged(currentRow, labelColumn, false);
        labelCell.ParseAndSetText(grandTotalLabel);
        labelCell.SetState(totalFormatIndex);
        for (int index = 0; index < totalColumns.Length; index++)
        {
            StringBuilder builder = new StringBuilder(formulaPrefix);
            builder.Append(columnLetters[index]);
            builder.Append(range.FirstX + 1);
            builder.Append(':');
            builder.Append(columnLetters[index]);
            builder.Append(currentRow - formulaRows / 2 - 1);
            builder.Append(')');
            Cell totalCell = sheet.GetCellFlagged(currentRow, totalColumns[index], false);
            totalCell.Text(builder.ToString());
            ResetCellFormat(resetFormat, totalCell);
            if (savedResults != null)
            {
                totalCell.CompareResult = savedResults[index];
            }
        }
        // The whole range gets one outline unless trailing formulas ended the scan; a row entry is
        // then always added after the grand total.
        if (createOutline && !reachedEnd)
        {
            sheet.Pack(range.FirstX, currentRow - 1, false);
        }
        sheet.Rows().CreateEntryFrom(currentRow + 1, 0);
    }

    /// <summary>
    /// Walks the rows bottom-up and puts each group's total row just above that group, so each
    /// insertion shifts only rows already handled.
    /// </summary>
    private void InsertSubtotalsAbove()
    {
        bool reachedTop = false;
        int formulaRow = -1;
        string groupValue = "";
        int groupEnd = -1;
        int functionNumber = EnumTextConverter.GetErrorNumber(function);
        string formulaPrefix = string.Concat("", functionNumber, "");
        Cell labelCell = null;
        CellFormat7 totalFormat = new CellFormat7(sheet.Context());
        totalFormat.Rules().SetIsBold(true);
        totalFormat.IsShrunk(true);
        int totalFormatIndex = sheet.Context().AddFormat(totalFormat);

        for (currentRow = range.LastX; currentRow >= range.FirstX; currentRow--)
        {
            // Rows with no key cell, or with an error value, are skipped without ending the
            // current group.
            Cell keyCell = sheet.Cells().GetOrCreateCell(currentRow, groupByColumn, true, false, false);
            if (keyCell == null || keyCell.ValueKind() == ValueKind8.Error)
            {
                continue;
            }
            string value = keyCell.DisplayText();
            if (groupEnd == -1)
            {
                groupValue = value;
                // currentRow never exceeds LastX here, so the first group always ends at LastX and
                // trailing rows without a key belong to it.
                groupEnd = currentRow < range.LastX ? range.LastX : currentRow;
                continue;
            }
            // Unlike the below mode, this comparison is exact and case-sensitive.
            if (value == groupValue)
            {
                continue;
            }

            // Without replace, a row whose total column already passes the check is noted as
            // formulaRow and skipped. At the range's first row the scan writes that group's total
            // and then stops (reachedTop).
            if (!replace)
            {
                Track track = sheet.Cells().FindOrInsertBlock(currentRow, true, false);
                bool hasFormula = false;
                for (int index = 0; index < totalColumns.Length; index++)
                {
                    Cell cell = track.FindEventAtOrAfter(totalColumns[index]);
                    if (cell != null && cell.IsRecord() && cell.Text().StartsWith(""))
                    {
                        hasFormula = true;
                        break;
                    }
                }
                if (hasFormula)
                {
                    if (formulaRow == -1)
                    {
                        formulaRow = currentRow;
                    }
                    if (summaryBelowData || currentRow != range.FirstX)
                    {
                        continue;
                    }
                    reachedTop = true;
                }
            }

            // The key changed between currentRow and the row below it, so a total row is opened
            // there and the group shifts down one. For example, currentRow 9 and groupEnd 15 give
            // totalRow 10 and groupEnd 16; the group occupies rows 11 to 16 and the formula range
            // is 12:17.
            int totalRow = currentRow + 1;
            groupEnd++;
            sheet.RemoveRow(totalRow);
            range.LastX = range.LastX + 1;
            for (int index = 0; index < totalColumns.Length; index++)
            {
                StringBuilder builder = new StringBuilder(formulaPrefix);
                builder.Append(columnLetters[index]);
                builder.Append(totalRow + 2);
                builder.Append(':');
                builder.Append(columnLetters[index]);
                builder.Append(groupEnd + 1);
                builder.Append(')');
                sheet.GetCellFlagged(totalRow, totalColumns[index], false).Text(builder.ToString());
            }
            labelCell = sheet.GetCellFlagged(totalRow, labelColumn, false);
            labelCell.ParseAndSetText(groupValue + "" + functionLabel);
            labelCell.SetState(totalFormatIndex);
            // When existing formula rows were noted, the outline starts below them rather than
            // directly under the new total row.
            if (createOutline)
            {
                if (formulaRow == -1)
                {
                    sheet.Pack(totalRow + 1, groupEnd, false);
                }
                else
                {
                    sheet.Pack(formulaRow + 2, groupEnd, false);
                }
            }
            formulaRow = -1;
            if (pageBreaks && !reachedTop)
            {
                sheet.Rows().CreateEntryFrom(groupEnd + 1, 0);
            }
            // The row whose key differed becomes the bottom of the next group.
            groupValue = value;
            groupEnd = currentRow;
            if (reachedTop)
            {
                break;
            }
        }

        // After the loop, currentRow sits one row above the last examined row; the increment
        // returns it to the top group's first row.
        currentRow++;
        // Writes the top group's total row at currentRow; in replace mode a grand-total row
        // spanning the whole range is then added above it.
        if (!reachedTop)
        {
            groupEnd++;
            sheet.RemoveRows(currentRow, 1);
            range.LastX = range.LastX + 1;
            labelCell = sheet.GetCellFlagged(currentRow, labelColumn, false);
            labelCell.ParseAndSetText(groupValue + "" + functionLabel);
            labelCell.SetState(totalFormatIndex);
            if (createOutline)
            {
                sheet.Pack(currentRow + 1, groupEnd, false);
            }
            for (int index = 0; index < totalColumns.Length; index++)
            {
                StringBuilder builder = new StringBuilder(formulaPrefix);
                builder.Append(columnLetters[index]);
                builder.Append(currentRow + 2);
                builder.Append(':');
                builder.Append(columnLetters[index]);
                builder.Append(groupEnd + 1);
                builder.Append(')');
                sheet.GetCellFlagged(currentRow, totalColumns[index], false).Text(builder.ToString());
            }

            if (replace)
            {
                sheet.RemoveRows(currentRow, 1);
                range.LastX = range.LastX + 1;
                labelCell = sheet.GetCellFlagged(currentRow, labelColumn, false);
                labelCell.ParseAndSetText(grandTotalLabel);
                labelCell.SetState(totalFormatIndex);
                for (int index = 0; index < totalColumns.Length; index++)
                {
                    StringBuilder builder = new StringBuilder(formulaPrefix);
                    builder.Append(columnLetters[index]);
                    builder.Append(range.FirstX + 2);
                    builder.Append(':');
                    builder.Append(columnLetters[index]);
                    builder.Append(range.LastX + 1);
                    builder.Append(')');
                    sheet.GetCellFlagged(currentRow, totalColumns[index], false).Text(builder.ToString());
                }
            }
        }

        // The whole range below its first row gets one outline, and a row entry is always added
        // just past groupEnd.
        if (createOutline)
        {
            sheet.Pack(range.FirstX + 1, range.LastX, false);
        }
        sheet.Rows().CreateEntryFrom(groupEnd + 1, 0);
    }

    /// <summary>
    /// When reset is requested, takes the cell's format from CreateCellRange, sets OutlineLevel to
    /// 0, clears Name2 and applies the result through CompareKey.
    /// </summary>
    private void ResetCellFormat(bool reset, Cell cell)
    {
        if (!reset)
        {
            return;
        }
        CellFormat7 format = cell.CreateCellRange();
        format.OutlineLevel(0);
        format.Name2(null);
        cell.CompareKey(format);
    }

    /// <summary>
    /// True for exactly seven kinds; InsertSubtotalsBelow uses it to decide whether its total cells
    /// get ResetCellFormat.
    /// </summary>
    internal static bool IsSimpleCellType(CellKind2 kind)
    {
        switch (kind)
        {
            case CellKind2.Count:
            case CellKind2.Product:
            case CellKind2.CountNums:
            case CellKind2.StdDev:
            case CellKind2.StdDevp:
            case CellKind2.Var:
            case CellKind2.Varp:
                return true;
            default:
                return false;
        }
    }
}
