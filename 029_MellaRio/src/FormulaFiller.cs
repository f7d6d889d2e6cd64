/*
 * Inserts total rows into a block of sheet rows. Wherever the displayed text in the grouping
 * column changes, it adds a row with a formula over that group for every total column, plus a
 * label naming the group and the function. FillFormulaBlock stores the settings, picks the label
 * column and makes the total columns absolute with their letters. It clears entries in Rows() over
 * the range and, when replacing, deletes rows that already hold such totals, then hands off to
 * WriteTotalsBelow or WriteTotalsAbove. Both writers share the _row cursor and _range, add one to
 * LastX per added row, and pass row spans to _sheet.Pack while _outline is set.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaFiller
{
    private RangeBounds _range;
    private CellKind2 _function;
    /// <summary>
    /// Holds the range's absolute column indexes once FillFormulaBlock has run; before that they
    /// are relative to the range's first column.
    /// </summary>
    private int[] _totalColumns;
    private bool _replace;
    private bool _pageBreaks;
    private bool _summaryBelow;
    private bool _outline;
    /// <summary>
    /// Shared row cursor: FillFormulaBlock and each writer reset it before walking rows, so it
    /// carries no meaning between calls.
    /// </summary>
    private int _row;
    private int _groupColumn;
    private Allocator _sheet;
    private CellRunList _cells;
    /// <summary>
    /// Absolute column that receives each total row's label text; it can differ from the grouping
    /// column when that column is itself totalled.
    /// </summary>
    private int _labelColumn;
    /// <summary>
    /// Parallel to _totalColumns: entry i is the letter form of column i, used to build the range
    /// text in every formula.
    /// </summary>
    private string[] _columnLetters;
    private string _functionName;
    private string _grandTotalLabel;

    /// <summary>
    /// Both label strings hold placeholder text until FillFormulaBlock replaces them. _outline is
    /// set true here and is not changed anywhere else in this class.
    /// </summary>
    internal FormulaFiller(Allocator sheet)
    {
        _functionName = RecordTableEnumerator.b("", 9);
        _grandTotalLabel = RecordTableEnumerator.b("", 9);
        _sheet = sheet;
        _cells = sheet.Cells();
        _outline = true;
    }

    /// <summary>
    /// The totalColumns array is rewritten in place to absolute column indexes, so the caller's
    /// array no longer holds relative offsets afterwards.
    /// </summary>
    internal void FillFormulaBlock(RangeBounds range, int groupBy, CellKind2 function, int[] totalColumns, bool replace, bool pageBreaks, bool summaryBelow)
    {
        _range = range;
        _groupColumn = groupBy;
        _function = function;
        _totalColumns = totalColumns;
        _replace = replace;
        _pageBreaks = pageBreaks;
        _summaryBelow = summaryBelow;
        _functionName = EnumTextConverter.DescribeErrorWithOptions(function, _sheet.Context().rgl().adat());
        _grandTotalLabel = RecordTableEnumerator.b("", 11) + _functionName;
        _labelColumn = range.FirstY + groupBy;

        // Checks whether the grouping column is itself one of the totalled columns, because a
        // label written there would sit in a column that also receives a formula.
        bool found = false;
        for (int i = totalColumns.Length - 1; i >= 0; i--)
        {
            if (totalColumns[i] == groupBy)
                found = true;
        }
        if (found)
        {
            found = false;
            // Searches leftwards from the grouping column for the nearest column that is not
            // totalled. For example, with groupBy 2 and totals {2, 3}, column 1 qualifies and the
            // label goes to FirstY + 1. With totals {0, 1, 2}, none qualifies and the fallback
            // below is used.
            for (int column = groupBy - 1; column >= 0; column--)
            {
                found = true;
                for (int i = totalColumns.Length - 1; i >= 0; i--)
                {
                    if (totalColumns[i] == column)
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    _labelColumn = range.FirstY + column;
                    break;
                }
            }
            // When no free column exists to the left, the label uses the first column.
            // _sheet.RefreshRow receives that column index and both column bounds move right by
            // one.
            if (!found)
            {
                _labelColumn = range.FirstY;
                _sheet.RefreshRow(range.FirstY);
                range.FirstY++;
                range.LastY++;
            }
        }

        // Letters are computed from the relative value plus FirstY before that sum is stored back.
        // Both arrays therefore describe the same absolute column, taken after any shift above.
        _columnLetters = new string[totalColumns.Length];
        for (int i = 0; i < totalColumns.Length; i++)
        {
            _columnLetters[i] = FormatDetector.ColumnNumberToLetters(totalColumns[i] + range.FirstY);
            totalColumns[i] += range.FirstY;
        }

        // Removes any existing Rows() entry for the row after each range row. This is the same
        // list that CreateEntryFrom adds to when totals are written.
        for (_row = range.FirstX; _row <= range.LastX; _row++)
        {
            int pageBreak = _sheet.Rows().IndexOfRow(_row + 1);
            if (pageBreak != -1)
                _sheet.Rows().RemoveEntry(pageBreak);
        }

        _groupColumn = range.FirstY + groupBy;
        // Without replace, the caller's summaryBelow is ignored. Totals go above only when the
        // first range row already has a record cell starting with the index-16 prefix.
        if (!replace)
        {
            summaryBelow = !RowHasSubtotal(range.FirstX);
        }
        else
        {
            bool levelsCleared = false;
            _row = range.FirstX;
            // Deleting a row shifts the next one into its place. Decrementing _row and LastX
            // before the _row++ below makes that row get checked too, and keeps the bound matching
            // the shrinking range.
            while (_row <= range.LastX)
            {
                Track block = _cells.FindOrInsertBlock(_row, true, false);
                if (block != null)
                {
                    // A nonzero Pitch is reset to 0. The flag records that the stored maximum
                    // below must be recomputed.
                    if (block.Pitch() != 0)
                    {
                        block.SetPitch(0);
                        levelsCleared = true;
                    }
                    for (int i = 0; i < totalColumns.Length; i++)
                    {
                        Cell cell = block.FindEventAtOrAfter(totalColumns[i]);
                        if (cell != null && cell.IsRecord() && cell.Text().StartsWith(RecordTableEnumerator.b("", 11)))
                        {
                            _sheet.DeleteAt(_row--);
                            range.LastX--;
                            break;
                        }
                    }
                }
                _row++;
            }
            if (levelsCleared)
            {
                // Takes the largest Pitch among blocks whose channel lies inside the range and
                // passes it to OtherFlags as a byte. The break assumes blocks come in ascending
                // channel order.
                int maxLevel = 0;
                for (int i = 0; i < _cells.Count; i++)
                {
                    Track block = _cells.BlockAt(i);
                    if (block.channel < range.FirstX)
                        continue;
                    if (block.channel > range.LastX)
                        break;
                    if (block.Pitch() > maxLevel)
                        maxLevel = block.Pitch();
                }
                _sheet.OtherFlags((byte)maxLevel);
            }
        }

        if (!summaryBelow)
            WriteTotalsAbove();
        else
            WriteTotalsBelow();
    }

    /// <summary>
    /// Returns the first column holding a non-empty, non-record value, but only if a record cell
    /// with the index-14 prefix follows it in the range. Otherwise it returns -1, including when
    /// that record comes before any value.
    /// </summary>
    private int FindFirstValueColumn(Track block)
    {
        int first = -1;
        for (int column = _range.FirstY; column <= _range.LastY; column++)
        {
            Cell cell = block.FindEventAtOrAfter(column);
            if (cell == null || cell.IsEmptyString())
                continue;
            if (!cell.IsRecord() && first == -1)
                first = column;
            if (cell.IsRecord() && cell.Text().StartsWith(RecordTableEnumerator.b("", 14)))
                return first;
        }
        return -1;
    }

    /// <summary>
    /// Looks the row up without the caller's block. It returns false when the row has no block, and
    /// true on the first range column whose record text starts with the index-16 prefix.
    /// </summary>
    private bool RowHasSubtotal(int row)
    {
        Track block = _sheet.Cells().FindOrInsertBlock(row, true, false);
        if (block == null)
            return false;
        for (int column = _range.FirstY; column <= _range.LastY; column++)
        {
            Cell cell = block.FindEventAtOrAfter(column);
            if (cell != null && cell.IsRecord() && cell.Text().StartsWith(RecordTableEnumerator.b("", 16)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same column scan as RowHasSubtotal but on a block already found, using the index-0 prefix.
    /// </summary>
    private bool HasSubtotal(Track block)
    {
        for (int column = _range.FirstY; column <= _range.LastY; column++)
        {
            Cell cell = block.FindEventAtOrAfter(column);
            if (cell != null && cell.IsRecord() && cell.Text().StartsWith(RecordTableEnumerator.b("", 0)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Text is prefix + letters + firstRow + ':' + letters + lastRow + ')'. With firstRow 5 and
    /// lastRow 9 it is the prefix followed by L5:L9), where L is _columnLetters[index].
    /// </summary>
    private void SetSubtotalFormula(int row, int index, string prefix, int firstRow, int lastRow)
    {
        StringBuilder formula = new StringBuilder(prefix);
        formula.Append(_columnLetters[index]);
        formula.Append(firstRow);
        formula.Append(':');
        formula.Append(_columnLetters[index]);
        formula.Append(lastRow);
        formula.Append(')');
        _sheet.GetCellFlagged(row, _totalColumns[index], false).Text(formula.ToString());
    }

    private void WriteTotalsBelow()
    {
        bool done = false;
        int existingRow = -1;
        string label = "";
        int start = -1;
        // The function's number is placed between two copies of the index-18 text to form the
        // start of every formula this writer emits.
        int functionNumber = EnumTextConverter.GetErrorNumber(_function);
        string formulaPrefix = string.Concat(RecordTableEnumerator.b("", 18), functionNumber, RecordTableEnumerator.b("", 18));
        // Every label cell written below gets the style index that rfl returns for this format,
        // with vjc and IsShrunk enabled.
        CellFormat7 format = new CellFormat7(_sheet.Context());
        format.Rules().vjc(true);
        format.IsShrunk(true);
        int styleIndex = _sheet.Context().rfl(format);

        _row = _range.FirstX;
        while (_row <= _range.LastX)
        {
            bool hasExisting = false;
            Track block = _cells.FindOrInsertBlock(_row, true, false);
            if (block == null)
            {
                _row++;
                continue;
            }
            Cell groupCell = block.FindEventAtOrAfter(_groupColumn);
            // A row with a blank grouping cell is skipped when replacing. Otherwise it counts as
            // an existing total row if FindFirstValueColumn finds a value before a matching
            // record. On the last range row it ends the scan instead.
            if (groupCell == null || groupCell.ValueKind() == ValueKind8.Blank)
            {
                if (_replace)
                {
                    _row++;
                    continue;
                }
                if (_range.LastX != _row)
                {
                    if (FindFirstValueColumn(block) != -1)
                    {
                        existingRow = _row;
                        hasExisting = true;
                    }
                    if (!hasExisting)
                    {
                        _row++;
                        continue;
                    }
                }
                else
                    done = true;
            }
            if (!hasExisting)
            {
                string text = groupCell.DisplayText();
                // The first grouped row opens the first group. Since _row never drops below FirstX
                // here, start is always FirstX.
                if (start == -1)
                {
                    label = text;
                    start = _row > _range.FirstX ? _range.FirstX : _row;
                    _row++;
                    continue;
                }
                // The label comparison ignores case. Rows with matching text, or at or before
                // start, stay in the current group.
                if (string.Compare(text, label, true) == 0 || start + 1 > _row)
                {
                    label = text;
                    _row++;
                    continue;
                }
                // A row that already carries a total (index-16 prefix) is passed over. Its
                // position + 1 is remembered in existingRow so the group's outline span stops
                // before it.
                if (!_replace && RowHasSubtotal(_row))
                {
                    if (existingRow == -1)
                        existingRow = _row + 1;
                    if (_row != _range.LastX)
                    {
                        _row++;
                        continue;
                    }
                    done = true;
                }
            }

            // LastX grows by one after this call, so the range counts an added row at _row. The
            // group rows start.._row-1 now lie just above it.
            _sheet.RemoveRow(_row);
            _range.LastX++;
            for (int i = 0; i < _totalColumns.Length; i++)
                SetSubtotalFormula(_row, i, formulaPrefix, start + 1, _row);
            Cell labelCell = _sheet.GetCellFlagged(_row, _labelColumn, false);
            labelCell.ParseAndSetText(label + RecordTableEnumerator.b("", 18) + _functionName);
            labelCell.SetState(styleIndex);
            if (_outline)
            {
                if (existingRow == -1)
                    _sheet.Pack(start, _row - 1, false);
                else
                    _sheet.Pack(start, existingRow - 1, false);
            }
            if (_pageBreaks && !done)
                _sheet.Rows().CreateEntryFrom(_row + 1, 0);
            // groupCell was read before the row was added, so this takes the text of the row that
            // began the next group.
            label = groupCell.DisplayText();
            if (existingRow == -1)
            {
                _row++;
                start = _row;
            }
            else
            {
                // After an existing total, rows that pass HasSubtotal are stepped over until one
                // does not; the next group starts there. Reaching LastX ends the scan. Otherwise
                // _row is backed off one to offset the _row++ at the loop's end.
                _row++;
                start = _row + 1;
                _row++;
                while (_row < _range.LastX)
                {
                    block = _sheet.Cells().FindOrInsertBlock(_row, true, false);
                    if (block == null || !HasSubtotal(block))
                    {
                        start = _row;
                        break;
                    }
                    _row++;
                }
                if (_row != _range.LastX)
                    _row--;
                else
                    done = true;
            }
            existingRow = -1;
            if (done)
                break;
            _row++;
        }

        // If the scan ran off the end, a row for the last group goes after the range. With
        // replace, an extra row follows it, labelled with _grandTotalLabel, whose formula spans
        // FirstX + 1 through LastX + 1.
        if (!done && start != -1)
        {
            _sheet.RemoveRows(_row, 1);
            Cell labelCell = _sheet.GetCellFlagged(_row, _labelColumn, false);
            labelCell.ParseAndSetText(label + RecordTableEnumerator.b("", 18) + _functionName);
            labelCell.SetState(styleIndex);
            if (_outline)
                _sheet.Pack(start, _row - 1, false);
            for (int i = 0; i < _totalColumns.Length; i++)
                SetSubtotalFormula(_row, i, formulaPrefix, start + 1, _row);
            _row++;
            if (_replace)
            {
                _sheet.RemoveRows(_row, 1);
                labelCell = _sheet.GetCellFlagged(_row, _labelColumn, false);
                labelCell.ParseAndSetText(_grandTotalLabel);
                labelCell.SetState(styleIndex);
                for (int i = 0; i < _totalColumns.Length; i++)
                    SetSubtotalFormula(_row, i, formulaPrefix, _range.FirstX + 1, _range.LastX + 1);
            }
        }
        if (_outline && !done)
            _sheet.Pack(_range.FirstX, _row - 1, false);
        // An entry is created after the last written row whether or not _pageBreaks is set.
        _sheet.Rows().CreateEntryFrom(_row + 1, 0);
    }

    private void WriteTotalsAbove()
    {
        bool done = false;
        int existingRow = -1;
        string label = "";
        int end = -1;
        int functionNumber = EnumTextConverter.GetErrorNumber(_function);
        // This writer builds the formula start from the index-11 text, the same prefix the replace
        // step searches for, not the index-18 text used by WriteTotalsBelow.
        string formulaPrefix = string.Concat(RecordTableEnumerator.b("", 11), functionNumber, RecordTableEnumerator.b("", 11));
        CellFormat7 format = new CellFormat7(_sheet.Context());
        format.Rules().vjc(true);
        format.IsShrunk(true);
        int styleIndex = _sheet.Context().rfl(format);

        // Rows are walked bottom-up, so each group is closed when the row above it shows different
        // text. end tracks the group's last row and starts at LastX.
        _row = _range.LastX;
        while (_row >= _range.FirstX)
        {
            Cell groupCell = _sheet.Cells().GetOrCreateCell(_row, _groupColumn, true, false, false);
            if (groupCell == null || groupCell.ValueKind() == ValueKind8.Blank)
            {
                _row--;
                continue;
            }
            string text = groupCell.DisplayText();
            if (end == -1)
            {
                label = text;
                end = _row < _range.LastX ? _range.LastX : _row;
                _row--;
                continue;
            }
            // Unlike WriteTotalsBelow, this comparison is exact and case-sensitive.
            if (text == label)
            {
                _row--;
                continue;
            }
            if (!_replace)
            {
                // Without replace, a row whose total cells already start with the index-11 prefix
                // is treated as an existing total. It is passed over, except at the first range
                // row when totals are not below, where the scan ends.
                Track block = _sheet.Cells().FindOrInsertBlock(_row, true, false);
                bool hasSubtotal = false;
                for (int i = 0; i < _totalColumns.Length; i++)
                {
                    Cell cell = block.FindEventAtOrAfter(_totalColumns[i]);
                    if (cell != null && cell.IsRecord() && cell.Text().StartsWith(RecordTableEnumerator.b("", 11)))
                    {
                        hasSubtotal = true;
                        break;
                    }
                }
                if (hasSubtotal)
                {
                    if (existingRow == -1)
                        existingRow = _row;
                    if (_summaryBelow || _row != _range.FirstX)
                    {
                        _row--;
                        continue;
                    }
                    done = true;
                }
            }

            // The new row goes right under the changed row, above the group. end is raised first
            // because the group moves down by one. For example, with _row 4 and end 8, the row
            // goes at 5, the group sits at 6..9, and the formula spans 7 through 10.
            int totalRow = _row + 1;
            end++;
            _sheet.RemoveRow(totalRow);
            _range.LastX++;
            for (int i = 0; i < _totalColumns.Length; i++)
                SetSubtotalFormula(totalRow, i, formulaPrefix, totalRow + 2, end + 1);
            Cell labelCell = _sheet.GetCellFlagged(totalRow, _labelColumn, false);
            labelCell.ParseAndSetText(label + RecordTableEnumerator.b("", 11) + _functionName);
            labelCell.SetState(styleIndex);
            if (_outline)
            {
                if (existingRow == -1)
                    _sheet.Pack(totalRow + 1, end, false);
                else
                    _sheet.Pack(existingRow + 2, end, false);
            }
            existingRow = -1;
            if (_pageBreaks && !done)
                _sheet.Rows().CreateEntryFrom(end + 1, 0);
            // The changed row becomes the bottom of the next group upward.
            label = text;
            end = _row;
            if (done)
                break;
            _row--;
        }
        // Moves the cursor back to the first range row when the loop ran out, where the topmost
        // group's total is then added.
        _row++;

        if (!done)
        {
            end++;
            _sheet.RemoveRows(_row, 1);
            _range.LastX++;
            Cell labelCell = _sheet.GetCellFlagged(_row, _labelColumn, false);
            labelCell.ParseAndSetText(label + RecordTableEnumerator.b("", 11) + _functionName);
            labelCell.SetState(styleIndex);
            if (_outline)
                _sheet.Pack(_row + 1, end, false);
            for (int i = 0; i < _totalColumns.Length; i++)
                SetSubtotalFormula(_row, i, formulaPrefix, _row + 2, end + 1);
            // With replace, a second row goes above the top group's total, labelled with
            // _grandTotalLabel. Its formula spans FirstX + 2 through LastX + 1, after LastX has
            // grown for this row.
            if (_replace)
            {
                _sheet.RemoveRows(_row, 1);
                _range.LastX++;
                labelCell = _sheet.GetCellFlagged(_row, _labelColumn, false);
                labelCell.ParseAndSetText(_grandTotalLabel);
                labelCell.SetState(styleIndex);
                for (int i = 0; i < _totalColumns.Length; i++)
                    SetSubtotalFormula(_row, i, formulaPrefix, _range.FirstX + 2, _range.LastX + 1);
            }
        }
        // Passes FirstX + 1 through LastX to Pack, so the outermost span excludes the first range
        // row, which holds the top total when the scan ran to the top.
        if (_outline)
            _sheet.Pack(_range.FirstX + 1, _range.LastX, false);
        _sheet.Rows().CreateEntryFrom(end + 1, 0);
    }
}
