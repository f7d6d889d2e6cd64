/*
 * Inserts a summary row for each group and an overall summary row into a block of sheet rows.
 * Consecutive rows form a group while the text in one key column stays the same, and each summary
 * row gets a formula in every chosen total column. WriteRange is the only entry point. It stores
 * its settings in fields, turns relative column offsets into absolute ones, removes earlier row
 * entries and, when replacing, earlier summary rows, then calls WriteSummariesBelow or
 * WriteSummariesAbove. Both writers share the currentRow cursor and raise the area's last-row
 * bound after each insertion, so later formula row numbers follow the shifted data.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;

using MellaRio;
using Spire.License;


internal partial class SheetRangeWriter

{
    /// <summary>
    /// The bound names do not match how the code uses them. EndRow is the first column and
    /// EndColumn the last column of the block. StartRow is the first row and StartColumn the last
    /// row, and StartColumn is moved as rows are inserted or removed.
    /// </summary>
    private CellRange7 area;
    private ErrorCode2 function;
    private int[] columns;
    /// <summary>
    /// When true, WriteRange and WriteSummariesBelow delete existing summary rows first, and
    /// WriteSummariesAbove also writes the overall row.
    /// </summary>
    private bool replace;
    private bool pageBreaks;
    private bool summaryBelow;
    /// <summary>
    /// Set to true by the constructor. Only the non-replacing path of WriteRange changes it, to
    /// false. Nothing here sets it back, so a reused instance keeps false.
    /// </summary>
    private bool group;
    /// <summary>
    /// Shared row cursor. WriteRange, RemoveSubtotalRows and both writers each reset it before
    /// walking rows.
    /// </summary>
    private int currentRow;
    /// <summary>
    /// Absolute column whose display text decides group membership. WriteRange sets it after any
    /// column shift.
    /// </summary>
    private int groupColumn;
    private SheetDataWriter sheet;
    /// <summary>
    /// Row tracks taken from the owner's cell store. The scans that break on the first channel past
    /// the last row assume the tracks are ordered by channel.
    /// </summary>
    private CellRunList rows;
    /// <summary>
    /// Absolute column that receives the caption of each summary row.
    /// </summary>
    private int labelColumn;
    /// <summary>
    /// Holds the text from DateConverter.asib for each absolute total column. It is placed before
    /// the row numbers in each range reference.
    /// </summary>
    private string[] columnNames;
    private string totalCaption;
    private string grandTotalCaption;

    /// <summary>
    /// WriteRange overwrites both captions before any row is written, so the initial strings are
    /// never put into a cell by the shown code.
    /// </summary>
    internal SheetRangeWriter(SheetDataWriter owner)

    {
        totalCaption = "[";
        grandTotalCaption = "PLOT(";
        sheet = owner;
        rows = owner.GetCellStore();
        group = true;
    }

    /// <summary>
    /// groupBy and the entries of totalColumns are offsets from the block's first column
    /// (range.EndRow). totalColumns is changed in place to absolute columns, so the caller's array
    /// changes too. summaryBelowData is only honoured when replaceExisting is true; otherwise the
    /// first row decides.
    /// </summary>
    internal void WriteRange(CellRange7 range, int groupBy, ErrorCode2 kind, int[] totalColumns, bool replaceExisting, bool addPageBreaks, bool summaryBelowData)

    {
        area = range;
        groupColumn = groupBy;
        function = kind;
        columns = totalColumns;
        replace = replaceExisting;
        pageBreaks = addPageBreaks;
        summaryBelow = summaryBelowData;
        // The per-group caption depends on the summary kind and on a value read from the workbook.
        // The overall caption is the same text behind a fixed prefix.
        totalCaption = CellFormatter.gco(kind, sheet.Workbook.rdq().acyd());
        grandTotalCaption = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + totalCaption;
        // By default the caption sits in the key column itself.
        labelColumn = range.EndRow + groupBy;

        // Checks whether the key column is also a total column, since then it cannot hold the
        // caption.
        bool found = false;
        for (int i = totalColumns.Length - 1; i >= 0; i--)
        {
            if (totalColumns[i] == groupBy)
            {
                found = true;
            }
        }

        if (found)
        {
            found = false;
            // Searches leftward from the key column for the nearest column that is not a total.
            // With groupBy 3 and totals {3, 2}, offset 2 is skipped and offset 1 becomes the
            // caption column.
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
                    labelColumn = range.EndRow + column;
                    break;
                }
            }

            // No free column lies to the left, which includes groupBy 0. A column is inserted at
            // the block start to hold captions, and both column bounds move right by one so that
            // the absolute columns computed below include the shift.
            if (!found)
            {
                labelColumn = range.EndRow;
                sheet.ApplyShiftAt(range.EndRow);
                range.EndRow = range.EndRow + 1;
                range.EndColumn = range.EndColumn + 1;
            }
        }

        // After this loop, columns (the same array) holds absolute columns. With first column 2
        // and offset 1, the stored column is 3.
        columnNames = new string[totalColumns.Length];
        for (int i = 0; i < totalColumns.Length; i++)
        {
            columnNames[i] = DateConverter.asib(totalColumns[i] + range.EndRow);
            totalColumns[i] += range.EndRow;
        }

        // Removes any entry that Rows() keys at row + 1 for each data row. The writers add entries
        // with the same offset.
        currentRow = range.StartRow;
        while (currentRow <= range.StartColumn)
        {
            int pageBreak = sheet.Rows().IndexOfRow(currentRow + 1);
            if (pageBreak != -1)
            {
                sheet.Rows().RemoveEntry(pageBreak);
            }

            currentRow++;
        }

        // Recomputed here because the first column may have moved in the shift above.
        groupColumn = range.EndRow + groupBy;

        if (replaceExisting)
        {
            bool levelReset = false;
            for (currentRow = range.StartRow; currentRow <= range.StartColumn; currentRow++)
            {
                // Rows with no stored track are skipped; they have no level to reset and no cells
                // to test.
                Track track = rows.ttd(currentRow, true, false);
                if (track == null)
                {
                    continue;
                }

                // Any nonzero level on a row is reset to 0, and the reset is recorded so the
                // sheet-level value can be recomputed afterwards.
                if (track.Pitch() != 0)
                {
                    track.SetPitch((byte)0);
                    levelReset = true;
                }

                for (int i = 0; i < totalColumns.Length; i++)
                {
                    Cell3 cell = track.FindAt(totalColumns[i]);
                    // A row whose total column holds a formula with the overall-caption prefix
                    // counts as an earlier summary row and is dropped. The index is passed, then
                    // decremented, so the loop's increment visits the same index again. The
                    // last-row bound also shrinks by one.
                    if (cell != null && cell.HasFormula() && cell.GetText().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
                    {
                        sheet.NotifyInsertion(currentRow--);
                        range.StartColumn = range.StartColumn - 1;
                        break;
                    }
                }
            }

            // Sets StyleIndex to the highest level still present on tracks inside the range. The
            // loop skips tracks above the first row and stops at the first track past the last
            // row.
            if (levelReset)
            {
                int maxLevel = 0;
                for (int i = 0; i < rows.Count; i++)
                {
                    Track track = rows.tte(i);
                    if (track.channel < range.StartRow)
                    {
                        continue;
                    }

                    if (track.channel > range.StartColumn)
                    {
                        break;
                    }

                    if (track.Pitch() > maxLevel)
                    {
                        maxLevel = track.Pitch();
                    }
                }

                sheet.StyleIndex = (byte)maxLevel;
            }
        }
        else
        {
            // Without replacing, the layout follows the existing data. If the first row already
            // has a summary formula, summaries go above the groups; otherwise they go below.
            summaryBelowData = !HasSubtotalFormula(range.StartRow);
            for (int i = 0; i < rows.Count; i++)
            {
                Track track = rows.tte(i);
                if (track.channel < range.StartRow)
                {
                    continue;
                }

                if (track.channel > range.StartColumn)
                {
                    break;
                }

                int column = FindLabelColumn(track);
                // The returned column is absolute and is compared with groupBy as passed. Any row
                // with a larger result turns outlining off for this call.
                if (column != -1 && column > groupBy)
                {
                    group = false;
                }
            }
        }

        // Only one writer runs; each one reads the fields set above.
        if (summaryBelowData)
        {
            WriteSummariesBelow();
            return;
        }

        WriteSummariesAbove();
    }

    /// <summary>
    /// Scans the block's columns left to right and keeps the first nonempty plain cell. It returns
    /// that column when a formula with its prefix is reached, so the result is -1 if no such
    /// formula exists or if no plain cell comes before it.
    /// </summary>
    private int FindFirstLabelColumn(Track track)

    {
        int result = -1;
        for (int column = area.EndRow; column <= area.EndColumn; column++)
        {
            Cell3 cell = track.FindAt(column);
            if (cell == null || cell.IsEmpty())
            {
                continue;
            }

            if (!cell.HasFormula() && result == -1)
            {
                result = column;
            }

            if (cell.HasFormula() && cell.GetText().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
            {
                return result;
            }
        }

        return -1;
    }

    /// <summary>
    /// Same scan as FindFirstLabelColumn, but it keeps the last plain cell seen before the matching
    /// formula, not the first.
    /// </summary>
    private int FindLabelColumn(Track track)

    {
        int result = -1;
        for (int column = area.EndRow; column <= area.EndColumn; column++)
        {
            Cell3 cell = track.FindAt(column);
            if (cell == null || cell.IsEmpty())
            {
                continue;
            }

            if (!cell.HasFormula())
            {
                result = column;
            }

            if (cell.HasFormula() && cell.GetText().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
            {
                return result;
            }
        }

        return -1;
    }

    /// <summary>
    /// True if any cell in the block's column span holds a formula starting with the summary
    /// prefix. Cells that are null or have no formula are ignored.
    /// </summary>
    private bool HasSubtotalFormula(Track track)

    {
        for (int column = area.EndRow; column <= area.EndColumn; column++)
        {
            Cell3 cell = track.FindAt(column);
            if (cell != null && cell.HasFormula() && cell.GetText().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Row-number form of the check. It returns false when the row has no stored track.
    /// </summary>
    private bool HasSubtotalFormula(int row)

    {
        Track track = sheet.GetCellStore().ttd(row, true, false);
        if (track == null)
        {
            return false;
        }

        for (int column = area.EndRow; column <= area.EndColumn; column++)
        {
            Cell3 cell = track.FindAt(column);
            if (cell != null && cell.HasFormula() && cell.GetText().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Walks from the last row upward so that removing a row never shifts rows still to be visited.
    /// Each removal lowers the last-row bound by one.
    /// </summary>
    private void RemoveSubtotalRows()

    {
        for (currentRow = area.StartColumn; currentRow >= area.StartRow; currentRow--)
        {
            if (HasSubtotalFormula(currentRow))
            {
                sheet.NotifyInsertion(currentRow);
                area.StartColumn = area.StartColumn - 1;
            }
        }
    }

    /// <summary>
    /// Walks rows top-down. When the key text changes, or an existing summary row is met, a row is
    /// inserted above the current row to total the group just ended. The overall row is added after
    /// the last data row.
    /// </summary>
    private void WriteSummariesBelow()

    {
        bool reachedEnd = false;
        int subtotalRow = -1;
        string currentLabel = "";
        int groupStart = -1;
        // Only for the seven kinds listed in IsSupportedKind are total cells given the extra
        // format change in ApplyTotalStyle.
        bool applyStyle = IsSupportedKind(function);
        int functionNumber = CellFormatter.gcn(function);
        // The formula text starts with the number from CellFormatter.gcn wrapped between two
        // copies of the same string. Each formula then gets a column/row range and a closing
        // parenthesis.
        string formulaPrefix = string.Concat((object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), (object)functionNumber, (object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        Cell3 labelCell = null;
        // A single bold format is registered once per call. Every caption cell shares its index.
        CellFormat7 totalStyle = new CellFormat7(sheet.Workbook);
        totalStyle.Rules().SetBold(true);
        totalStyle.IsShrunk(true);
        int styleIndex = sheet.Workbook.GetWorkbook().AddFormat(totalStyle);

        if (replace)
        {
            RemoveSubtotalRows();
        }

        // Reset at the start of each pass. It keeps a nonzero value after the loop only when a run
        // of existing summary rows reaches the end of the range and the loop breaks.
        int subtotalCount = 0;
        int[] positions = null;
        currentRow = area.StartRow;
        while (currentRow <= area.StartColumn)
        {
            subtotalCount = 0;
            Track track = rows.ttd(currentRow, true, false);
            // A row with no stored track neither opens nor closes a group, while a track with an
            // empty key cell closes the open group.
            if (track != null)
            {
                bool boundary = false;
                bool isSubtotalRow = HasSubtotalFormula(track);
                string text = "";
                if (isSubtotalRow)
                {
                    boundary = true;
                }
                else
                {
                    Cell3 keyCell = track.FindAt(groupColumn);
                    // Blank key cells count as empty text even if a display string exists.
                    if (keyCell != null && keyCell.ValueType() != CellType2.Blank)
                    {
                        text = keyCell.GetDisplayText();
                    }

                    if (text == "")
                    {
                        if (groupStart != -1 && currentLabel != "")
                        {
                            boundary = true;
                        }
                    }
                    else if (groupStart == -1)
                    {
                        currentLabel = text;
                        groupStart = currentRow;
                    }
                    else if (string.Compare(text, currentLabel, true) != 0)
                    {
                        // The comparison ignores case, so "North" and "north" stay in one group;
                        // currentLabel then takes the newer spelling.
                        boundary = true;
                    }
                    else
                    {
                        currentLabel = text;
                    }
                }

                if (boundary)
                {
                    // A boundary with no open labelled group, such as an empty key before any
                    // group, inserts nothing.
                    if (currentLabel != "" && groupStart != -1)
                    {
                        // Inserting at currentRow pushes the boundary row down, so the new row
                        // sits directly under the group, and the last-row bound grows by one.
                        sheet.PropagateInsertAt(currentRow);
                        area.StartColumn = area.StartColumn + 1;
                        for (int i = 0; i < columns.Length; i++)
                        {
                            // Rows are zero-based here and one-based in formulas. For a group in
                            // rows 2..4 with a boundary at 5, the range is written as 3:5, which
                            // covers rows 2..4.
                            StringBuilder formula = new StringBuilder(formulaPrefix);
                            formula.Append(columnNames[i]);
                            formula.Append(groupStart + 1);
                            formula.Append(':');
                            formula.Append(columnNames[i]);
                            formula.Append(currentRow);
                            formula.Append(')');
                            Cell3 cell = sheet.GetCellAtWithFlag(currentRow, columns[i], false);
                            cell.SetText(formula.ToString());
                            ApplyTotalStyle(applyStyle, cell);
                        }

                        labelCell = sheet.GetCellAtWithFlag(currentRow, labelColumn, false);
                        labelCell.ParseAndSetText(currentLabel + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + totalCaption);
                        labelCell.SetXfIndex(styleIndex);

                        // Outlines the group's data rows, excluding the new summary row.
                        if (group)
                        {
                            if (subtotalRow == -1)
                            {
                                if (groupStart < currentRow)
                                {
                                    sheet.InsertEntries(groupStart, currentRow - 1, false);
                                }
                            }
                            else
                            {
                                sheet.InsertEntries(groupStart, subtotalRow - 1, false);
                            }
                        }

                        subtotalRow = -1;
                        // The page entry goes on the row after the summary row, matching the row +
                        // 1 keys removed in WriteRange.
                        if (pageBreaks && !reachedEnd)
                        {
                            sheet.Rows().CreateEntryFrom(currentRow + 1, 0);
                        }

                        // currentRow moves to the original boundary row, now one lower.
                        // currentLabel becomes the new key, or "" for an existing summary row.
                        currentLabel = text;
                        currentRow++;
                    }

                    if (isSubtotalRow)
                    {
                        positions = new int[columns.Length];
                        for (int i = 0; i < columns.Length; i++)
                        {
                            // Saves each total cell's Position from the row above. The overall
                            // row's cells receive these values later.
                            Cell3 previous = sheet.GetCell(currentRow - 1, columns[i]);
                            positions[i] = previous.Position;
                        }

                        subtotalCount = 1;
                        currentRow++;
                        // Counts consecutive existing summary rows, starting with this one.
                        while (currentRow <= area.StartColumn)
                        {
                            track = rows.ttd(currentRow, true, false);
                            if (track == null || !HasSubtotalFormula(track))
                            {
                                break;
                            }

                            subtotalCount++;
                            currentRow++;
                        }

                        if (currentRow > area.StartColumn)
                        {
                            reachedEnd = true;
                            // A run reaching the end means the range already ends in summaries.
                            // The cursor steps back by half the run, and the same half is taken
                            // off the overall formula's end row.
                            currentRow -= subtotalCount / 2;
                            break;
                        }

                        // Steps back so the loop's increment lands on the first row after the run.
                        // The group is closed because the existing summary already covers it.
                        currentRow--;
                        groupStart = -1;
                    }
                    else if (text != "")
                    {
                        // The boundary row starts the next group. The ++ above moved the cursor
                        // onto it.
                        groupStart = currentRow;
                    }
                }
            }

            currentRow++;
        }

        // Closes the last open group, with its summary placed one row past the final data row.
        if (!reachedEnd && groupStart != -1)
        {
            sheet.PropagateShift(currentRow, 1);
            labelCell = sheet.GetCellAtWithFlag(currentRow, labelColumn, false);
            labelCell.ParseAndSetText(currentLabel + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + totalCaption);
            labelCell.SetXfIndex(styleIndex);

            if (group)
            {
                sheet.InsertEntries(groupStart, currentRow - 1, false);
            }

            for (int i = 0; i < columns.Length; i++)
            {
                StringBuilder formula = new StringBuilder(formulaPrefix);
                formula.Append(columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(':');
                formula.Append(columnNames[i]);
                formula.Append(currentRow);
                formula.Append(')');
                Cell3 cell = sheet.GetCellAtWithFlag(currentRow, columns[i], false);
                cell.SetText(formula.ToString());
                ApplyTotalStyle(applyStyle, cell);
            }

            currentRow++;
        }

        // Writes the overall row under everything written so far, using a format that is not bold.
        sheet.PropagateShift(currentRow, 1);
        labelCell = sheet.GetCellAtWithFlag(currentRow, labelColumn, false);
        labelCell.ParseAndSetText(grandTotalCaption);
        labelCell.SetXfIndex(styleIndex);

        for (int i = 0; i < columns.Length; i++)
        {
            StringBuilder formula = new StringBuilder(formulaPrefix);
            formula.Append(columnNames[i]);
            formula.Append(area.StartRow + 1);
            formula.Append(':');
            formula.Append(columnNames[i]);
            // End row of the overall range. With StartRow 1, currentRow 10 and subtotalCount 0,
            // the range is written as 2:9.
            formula.Append(currentRow - subtotalCount / 2 - 1);
            formula.Append(')');
            Cell3 cell = sheet.GetCellAtWithFlag(currentRow, columns[i], false);
            cell.SetText(formula.ToString());
            ApplyTotalStyle(applyStyle, cell);
            if (positions != null)
            {
                cell.Position = positions[i];
            }
        }

        // Outlines the whole block, including the group summaries, unless existing summaries
        // already end the range.
        if (group && !reachedEnd)
        {
            sheet.InsertEntries(area.StartRow, currentRow - 1, false);
        }

        // This entry is added whether or not pageBreaks is set.
        sheet.Rows().CreateEntryFrom(currentRow + 1, 0);
    }

    /// <summary>
    /// Walks rows bottom-up and inserts a summary row above each group when the key text changes.
    /// groupEnd tracks the last row of the group being closed and is moved down by each insertion.
    /// </summary>
    private void WriteSummariesAbove()

    {
        bool reachedStart = false;
        int subtotalRow = -1;
        string currentLabel = "";
        int groupEnd = -1;
        int functionNumber = CellFormatter.gcn(function);
        string formulaPrefix = string.Concat((object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (object)functionNumber, (object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        Cell3 labelCell = null;
        CellFormat7 totalStyle = new CellFormat7(sheet.Workbook);
        totalStyle.Rules().SetBold(true);
        totalStyle.IsShrunk(true);
        int styleIndex = sheet.Workbook.GetWorkbook().AddFormat(totalStyle);

        // The loop starts at the last-row bound, so the first nonblank key makes groupEnd equal
        // that bound in either branch of the conditional.
        for (currentRow = area.StartColumn; currentRow >= area.StartRow; currentRow--)
        {
            Cell3 keyCell = sheet.GetCellStore().ttd(currentRow, groupColumn, true, false, false);
            if (keyCell == null || keyCell.ValueType() == CellType2.Blank)
            {
                continue;
            }

            string text = keyCell.GetDisplayText();
            if (groupEnd == -1)
            {
                currentLabel = text;
                groupEnd = currentRow < area.StartColumn ? area.StartColumn : currentRow;
                continue;
            }

            // Unlike the top-down writer, this comparison is exact and case-sensitive.
            if (text == currentLabel)
            {
                continue;
            }

            // Without replacing, a row whose total columns already hold a summary formula is noted
            // (the first one in subtotalRow) and skipped. The exception is the first row when
            // summaries are not below; in that case a final summary is written and the walk stops.
            if (!replace)
            {
                Track track = sheet.GetCellStore().ttd(currentRow, true, false);
                bool hasSubtotal = false;
                for (int i = 0; i < columns.Length; i++)
                {
                    Cell3 cell = track.FindAt(columns[i]);
                    if (cell != null && cell.HasFormula() && cell.GetText().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
                    {
                        hasSubtotal = true;
                        break;
                    }
                }

                if (hasSubtotal)
                {
                    if (subtotalRow == -1)
                    {
                        subtotalRow = currentRow;
                    }

                    if (summaryBelow || currentRow != area.StartRow)
                    {
                        continue;
                    }

                    reachedStart = true;
                }
            }

            // The new row goes right under the row whose key changed, which is directly above the
            // group. groupEnd moves down one to follow the shifted group.
            int insertRow = currentRow + 1;
            groupEnd++;
            sheet.PropagateInsertAt(insertRow);
            area.StartColumn = area.StartColumn + 1;

            for (int i = 0; i < columns.Length; i++)
            {
                StringBuilder formula = new StringBuilder(formulaPrefix);
                formula.Append(columnNames[i]);
                // For a group in rows 5..8 with the key change at row 4: insertRow is 5 and
                // groupEnd becomes 9, so the range is written as 7:10, which is the group now in
                // rows 6..9.
                formula.Append(insertRow + 2);
                formula.Append(':');
                formula.Append(columnNames[i]);
                formula.Append(groupEnd + 1);
                formula.Append(')');
                sheet.GetCellAtWithFlag(insertRow, columns[i], false).SetText(formula.ToString());
            }

            labelCell = sheet.GetCellAtWithFlag(insertRow, labelColumn, false);
            labelCell.ParseAndSetText(currentLabel + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + totalCaption);
            labelCell.SetXfIndex(styleIndex);

            // If an existing summary row was noted, the outline starts two rows below it, not
            // below the new row.
            if (group)
            {
                if (subtotalRow == -1)
                {
                    sheet.InsertEntries(insertRow + 1, groupEnd, false);
                }
                else
                {
                    sheet.InsertEntries(subtotalRow + 2, groupEnd, false);
                }
            }

            subtotalRow = -1;
            if (pageBreaks && !reachedStart)
            {
                sheet.Rows().CreateEntryFrom(groupEnd + 1, 0);
            }

            // The row whose key differed becomes the bottom row of the next group.
            currentLabel = text;
            groupEnd = currentRow;
            if (reachedStart)
            {
                break;
            }
        }

        // After a full walk the cursor goes from StartRow - 1 to StartRow. After a break it goes
        // from StartRow to StartRow + 1.
        currentRow++;

        // Adds the summary for the topmost group at the first row. Its formula spans from the row
        // below the summary to groupEnd.
        if (!reachedStart)
        {
            groupEnd++;
            sheet.PropagateShift(currentRow, 1);
            area.StartColumn = area.StartColumn + 1;
            labelCell = sheet.GetCellAtWithFlag(currentRow, labelColumn, false);
            labelCell.ParseAndSetText(currentLabel + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + totalCaption);
            labelCell.SetXfIndex(styleIndex);

            if (group)
            {
                sheet.InsertEntries(currentRow + 1, groupEnd, false);
            }

            for (int i = 0; i < columns.Length; i++)
            {
                StringBuilder formula = new StringBuilder(formulaPrefix);
                formula.Append(columnNames[i]);
                formula.Append(currentRow + 2);
                formula.Append(':');
                formula.Append(columnNames[i]);
                formula.Append(groupEnd + 1);
                formula.Append(')');
                sheet.GetCellAtWithFlag(currentRow, columns[i], false).SetText(formula.ToString());
            }

            // When replacing, a second row is inserted at the same place, pushing the group
            // summary down. The overall summary over the whole block then goes at the top.
            if (replace)
            {
                sheet.PropagateShift(currentRow, 1);
                area.StartColumn = area.StartColumn + 1;
                labelCell = sheet.GetCellAtWithFlag(currentRow, labelColumn, false);
                labelCell.ParseAndSetText(grandTotalCaption);
                labelCell.SetXfIndex(styleIndex);

                for (int i = 0; i < columns.Length; i++)
                {
                    StringBuilder formula = new StringBuilder(formulaPrefix);
                    formula.Append(columnNames[i]);
                    // Covers from the row below the overall summary to the current last-row bound,
                    // written one-based.
                    formula.Append(area.StartRow + 2);
                    formula.Append(':');
                    formula.Append(columnNames[i]);
                    formula.Append(area.StartColumn + 1);
                    formula.Append(')');
                    sheet.GetCellAtWithFlag(currentRow, columns[i], false).SetText(formula.ToString());
                }
            }
        }

        // Outlines every row under the top summary row down to the last-row bound.
        if (group)
        {
            sheet.InsertEntries(area.StartRow + 1, area.StartColumn, false);
        }

        sheet.Rows().CreateEntryFrom(groupEnd + 1, 0);
    }

    /// <summary>
    /// Clears the outline level and name on the cell's format, then resolves it back into the
    /// cell's style index. When apply is false the cell keeps its format.
    /// </summary>
    private void ApplyTotalStyle(bool apply, Cell3 cell)

    {
        if (apply)
        {
            CellFormat7 style = cell.NewNode();
            style.OutlineLevel(0);
            style.Name2((string)null);
            cell.ResolveIndex(style);
        }
    }

    /// <summary>
    /// Returns true for exactly seven kinds: Count, Product, CountNums, StdDev, StdDevp, Var and
    /// Varp. Every other kind returns false.
    /// </summary>
    internal static bool IsSupportedKind(ErrorCode2 kind)
    {
        switch (kind)
        {
            case ErrorCode2.Count:
            case ErrorCode2.Product:
            case ErrorCode2.CountNums:
            case ErrorCode2.StdDev:
            case ErrorCode2.StdDevp:
            case ErrorCode2.Var:
            case ErrorCode2.Varp:
                return true;

            default:
                return false;
        }
    }
}
