/*
 * Moves cell contents of a data-bound spreadsheet table, either a top-level or a child table,
 * between the grid and clipboard text or XML. Export walks the selected rows and columns, maps
 * each grid row and column to a record and a visible column, and joins the values with a delimiter
 * and line breaks, with an optional header line in front. Paste splits incoming text into lines
 * and cells, writes each cell through TrySetCell and then selects the pasted block. GetCellText,
 * ResolveCellValueText and TrySetCell each find the hosting SpreadDataControl through the model's
 * views and then branch between child-table and ordinary-table access. CopyToClipboard and
 * ImportXml move a block of cell values and styles as markup.
 */
namespace Spire.Spreadsheet.Grid
{
    using Spire.Spreadsheet.Cells;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;
    using XamlGeneratedNamespace;

    /// <summary>
    /// Each method casts Model to SpreadDataChildTableModel or SpreadDataTableModel, so behaviour
    /// depends on which of the two the model actually is.
    /// </summary>
    internal class SpreadDataModelTextDataExchange : GridModelTextDataExchange
    {
        public SpreadDataModelTextDataExchange(SpreadDataTableModel model) : base(model)
        {
        }

        /// <summary>
        /// Builds delimited text for the selection: rows come from the row ranges in list, columns
        /// from the column spans in list2, and grid rows or columns that map to no record or column
        /// are skipped. On return rowCount is the number of exported rows and colCount is the
        /// number of mapped columns in the last exported row. When clearValues is set,
        /// ResolveCellValueText also resets the underlying values. Afterwards views are
        /// invalidated, any open edit is aborted and, if IncludeHeaders is set, a header line is
        /// placed in front. Always returns true.
        /// </summary>
        public override bool ExportText(out string clipboardText, GridRangeInfoList selectedRanges, out int rowCount, out int colCount, bool clearValues)
        {
            // list gives the row spans to walk, as cell or whole-row ranges, and list2 gives the
            // column spans. Every row is combined with every column, so the later containment
            // check decides which cells are actually written.
            GridRangeInfoList list = selectedRanges.GetRanges(GridRangeInfoType.Cells | GridRangeInfoType.Rows);
            GridRangeInfoList list2 = selectedRanges.GetSelectedCols(GridRangeInfoType.Cells | GridRangeInfoType.Cols);
            StringBuilder builder = new StringBuilder();
            rowCount = 0;
            colCount = 0;
            // The default delimiter comes from the helper string. A non-empty TabDelimiter
            // replaces it, and the same delimiter is reused for the header line.
            string tabDelimiter = GeneratedInternalTypeHelper.DecryptString("Âàß", 15);
            if (this.TabDelimiter != string.Empty)
            {
                tabDelimiter = this.TabDelimiter;
            }
            // A non-null childModel selects the child-table overloads of the index helpers.
            // Otherwise Model is treated as a SpreadDataTableModel.
            SpreadDataChildTableModel childModel = this.Model as SpreadDataChildTableModel;
            for (int index = 0; index < list.Count; index++)
            {
                for (int row = list[index].Top; row <= list[index].Bottom; row++)
                {
                    int recordIndex = (childModel != null)
                        ? SpreadDataTableModelHelper.GetRecordIndex(childModel, row)
                        : SpreadDataTableModelHelper.GetRecordIndex(this.Model as SpreadDataTableModel, row);
                    // A negative record index means the grid row has no data record, so the row
                    // adds no text and does not count toward rowCount.
                    if (recordIndex < 0)
                    {
                        continue;
                    }
                    // The line break goes before every exported row except the first, so no line
                    // break follows the last row at this point.
                    if (rowCount > 0)
                    {
                        builder.Append(Environment.NewLine);
                    }
                    colCount = 0;
                    // flag stays true until the first cell of the row is appended. After that,
                    // every later mapped column is preceded by a delimiter, including a column
                    // whose text is then not appended because it lies outside the selection.
                    bool flag = true;
                    for (int i = 0; i < list2.Count; i++)
                    {
                        for (int col = list2[i].Left; col <= list2[i].Right; col++)
                        {
                            int columnIndex = (childModel != null)
                                ? SpreadDataTableModelHelper.GetColumnIndex(childModel, col)
                                : SpreadDataTableModelHelper.GetColumnIndex(this.Model as SpreadDataTableModel, col);
                            if (columnIndex < 0)
                            {
                                continue;
                            }
                            if (!flag)
                            {
                                builder.Append(tabDelimiter);
                            }
                            // The value is read, and cleared when clearValues is set, before the
                            // containment check below.
                            string text = this.ResolveCellValueText(recordIndex, columnIndex, row, col, clearValues);
                            // Only cells that lie inside some selected range contribute text.
                            // Every mapped column still counts toward colCount.
                            if (selectedRanges.AnyRangeContains(GridRangeInfo.Cell(row, col)))
                            {
                                text = text.Trim();
                                // A value that is empty after trimming is replaced by a helper
                                // string before it is appended.
                                if (text == "")
                                {
                                    text = GeneratedInternalTypeHelper.DecryptString("", 15);
                                }
                                builder.Append(text);
                                flag = false;
                            }
                            colCount++;
                        }
                    }
                    rowCount++;
                }
            }
            // The trailing line break is added only for a multi-cell export. For example, one
            // selected cell gives just its value, while two cells in a row give value1, the
            // delimiter, value2 and then a line break.
            if ((rowCount > 1) || (colCount > 1))
            {
                builder.Append(Environment.NewLine);
            }
            // Every selected range is redrawn so that cleared values show up.
            foreach (GridRangeInfo range in selectedRanges)
            {
                this.Model.InvalidateViewsForRange(range);
            }
            // Any view whose current cell is still in edit mode has that edit aborted, which
            // discards the pending editor value.
            foreach (GridControlBase base2 in this.Model.Views)
            {
                if (base2.CurrentCell != null)
                {
                    if (base2.CurrentCell.IsEditing)
                    {
                        base2.CurrentCell.Abort();
                    }
                }
            }
            clipboardText = builder.ToString();
            SpreadDataTableModel model = this.Model as SpreadDataTableModel;
            // With IncludeHeaders, a header line is built from the HeaderText of each selected
            // range's visible columns, followed by a line break and then the body text. A column
            // that maps to no visible column adds nothing but its delimiter.
            if ((this.Model.Options.CopyPasteOption & CopyPaste.IncludeHeaders) == CopyPaste.IncludeHeaders)
            {
                string text = clipboardText;
                clipboardText = string.Empty;
                foreach (GridRangeInfo info3 in selectedRanges)
                {
                    for (int col = info3.Left; col <= info3.Right; col++)
                    {
                        int columnIndex = SpreadDataTableModelHelper.GetColumnIndex(model, col);
                        if (columnIndex > -1)
                        {
                            clipboardText = clipboardText + model.TableProperties.VisibleColumns[columnIndex].HeaderText;
                        }
                        // The delimiter goes between the columns of one range but not after a
                        // range's last column.
                        if (col != info3.Right)
                        {
                            clipboardText = clipboardText + tabDelimiter;
                        }
                    }
                }
                if (clipboardText.Length > 0)
                {
                    clipboardText = clipboardText + Environment.NewLine;
                }
                clipboardText = clipboardText + text;
            }
            // Views are refreshed once, after all text has been produced and any values cleared.
            this.Model.UpdateViews(true);
            return true;
        }

        /// <summary>
        /// Counts the rows and columns that a block of text spans. Characters found in str end a
        /// line, and the first character of the delimiter separates cells. rows is the number of
        /// line breaks plus one for a partial last line, and cols is the widest line's separator
        /// count plus one, never less than 1. For example, with delimiter D and a line character L,
        /// "aDbL" gives rows 1 and cols 2. Empty text gives rows 0 and cols 1. Always returns true.
        /// </summary>
        public override bool MeasureText(string szText, out int rows, out int cols)
        {
            int num = 0;
            int num3 = 0;
            int num4 = 0;
            string str = GeneratedInternalTypeHelper.DecryptString("mellaRio.Ê¥ÈEœÂ¯ËÿÀÀ#g£∞$31ÊÒ", 8);
            string str3 = GeneratedInternalTypeHelper.DecryptString("Üœ ì", 8);
            if (!string.IsNullOrEmpty(this.TabDelimiter))
            {
                str3 = this.TabDelimiter;
            }
            int length = szText.Length;
            int num5 = 0;
            int cellStart = 0;
            while (num5 < length)
            {
                // Ordinary characters are skipped. The last character always falls through to the
                // end handling, even when it is a separator.
                if ((num5 != (length - 1)) && (str.IndexOf(szText[num5]) == -1) && (str3[0] != szText[num5]))
                {
                    num5++;
                    continue;
                }
                // The last character ends the scan. It adds a cell only when characters follow the
                // last separator, as for the final "b" in the "aDbL" example.
                if (num5 == (length - 1))
                {
                    if (num5 > cellStart)
                    {
                        num3++;
                    }
                    break;
                }
                // A delimiter character raises num3, the separator count of the current line. A
                // line character ends the line and resets num3.
                if (str.IndexOf(szText[num5]) == -1)
                {
                    num3++;
                }
                else
                {
                    num++;
                    num3 = 0;
                    // A carriage return followed by a line feed counts as one line break.
                    if ((szText[num5] == '\r') && (szText[num5 + 1] == '\n'))
                    {
                        num5++;
                    }
                    if (num5 == (length - 1))
                    {
                        break;
                    }
                }
                cellStart = num5 + 1;
                // num4 keeps the widest line seen, as its separators plus one. It is only updated
                // after a separator.
                num4 = Math.Max(num4, num3 + 1);
                num5++;
            }
            // A final line that holds at least one counted cell adds one more row.
            if (num3 > 0)
            {
                num++;
            }
            rows = num;
            cols = Math.Max(num4, 1);
            return true;
        }

        /// <summary>
        /// Returns the value at a grid row and column as text. Every view hosted in a
        /// SpreadDataControl is visited, and the value from the last such view is returned. In a
        /// child table, the row's record is located among the filtered records and read through the
        /// bound column at colIdx. Otherwise the grid column is first converted to a visible-column
        /// index. When the row has no record, num keeps its earlier value, 0 at first.
        /// </summary>
        public override string GetCellText(int rowIdx, int colIdx)
        {
            SpreadDataControl control = null;
            object str = "";
            int num = 0;
            foreach (GridControlBase base2 in this.Model.Views)
            {
                if (base2 == null)
                {
                    continue;
                }
                control = base2.FindParentElementOfType<SpreadDataControl>();
                if (control == null)
                {
                    continue;
                }
                int num2 = 0;
                SpreadDataChildTableModel model = this.Model as SpreadDataChildTableModel;
                if (model != null)
                {
                    object record = model.Table.GetRecordAt(rowIdx);
                    if (record != null)
                    {
                        num = model.View.Records.GetIndexOfFilteredItem(record);
                    }
                    // A null field value becomes an empty string.
                    str = model.Table.GetValue(num, model.GetBindedColumns().ElementAt<SpreadDataVisibleColumn>(colIdx).MappingName.ToString()) ?? "";
                    continue;
                }
                // The conversion from grid column to visible column removes leading non-data
                // columns. For example, with a row header and two grouped columns, grid column 5
                // becomes visible column 2, or 1 if the cell-type test below also matches.
                if (control.ShowRowHeader)
                {
                    num2++;
                    colIdx--;
                }
                // When the cell in column num2 of this row has the cell type named by the helper
                // string, one more leading column is skipped.
                if (control.Model[rowIdx, num2].CellType == GeneratedInternalTypeHelper.DecryptString("", 13))
                {
                    colIdx--;
                }
                if (control.GroupedColumns.Count > 0)
                {
                    colIdx -= control.GroupedColumns.Count;
                }
                object controlRecord = control.Model.Table.GetRecordAt(rowIdx);
                if (controlRecord != null)
                {
                    num = control.Model.View.Records.GetIndexOfFilteredItem(controlRecord);
                }
                // An unbound column has no table field, so its value comes from the grid style at
                // the record index and visible column, converted by GetTypedValue.
                if (control.VisibleColumns[colIdx].IsUnbound)
                {
                    GridStyleInfo info = control.Model[num, colIdx];
                    str = info.GetTypedValue(info.CellValue);
                }
                else
                {
                    str = control.Model.Table.GetValue(num, control.VisibleColumns[colIdx].MappingName.ToString()) ?? "";
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Reads the value for a record index and visible column index that ExportText has already
        /// mapped. When clearValues is set, it writes the column type's default back. In a child
        /// table only the table is cleared. In an ordinary bound column both the table field and
        /// the grid cell at rowIndex and colIndex are cleared. Unbound columns are read but never
        /// cleared. As in GetCellText, the result from the last hosting view wins.
        /// </summary>
        public virtual string ResolveCellValueText(int recordIndex, int columnIndex, int rowIndex, int colIndex, bool clearValues)
        {
            SpreadDataControl control = null;
            object str = "";
            foreach (GridControlBase base2 in this.Model.Views)
            {
                if (base2 == null)
                {
                    continue;
                }
                control = base2.FindParentElementOfType<SpreadDataControl>();
                if (control == null)
                {
                    continue;
                }
                SpreadDataChildTableModel model = this.Model as SpreadDataChildTableModel;
                if (model != null)
                {
                    str = model.Table.GetValue(recordIndex, model.GetBindedColumns().ElementAt<SpreadDataVisibleColumn>(columnIndex).MappingName.ToString()) ?? "";
                    if (clearValues)
                    {
                        model.Table.SetValue(recordIndex, model.GetBindedColumns().ElementAt<SpreadDataVisibleColumn>(columnIndex).MappingName.ToString(), ValArgumentValue(model.GetBindedColumns().ElementAt<SpreadDataVisibleColumn>(columnIndex).ColumnType));
                    }
                    continue;
                }
                if (control.VisibleColumns[columnIndex].IsUnbound)
                {
                    GridStyleInfo info = control.Model[recordIndex, columnIndex];
                    str = info.GetTypedValue(info.CellValue);
                    continue;
                }
                str = control.Model.Table.GetValue(recordIndex, control.VisibleColumns[columnIndex].MappingName.ToString()) ?? "";
                if (clearValues)
                {
                    control.Model.Table.SetValue(recordIndex, control.VisibleColumns[columnIndex].MappingName.ToString(), ValArgumentValue(control.VisibleColumns[columnIndex].ColumnType));
                    control.Model[rowIndex, colIndex].CellValue = ValArgumentValue(control.VisibleColumns[columnIndex].ColumnType);
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Gives the default value for a column type: null for reference types, and
        /// Activator.CreateInstance for value types, which yields for example 0 for int, false for
        /// bool and null for a Nullable type.
        /// </summary>
        private static object ValArgumentValue(Type conversionType)
        {
            if (!conversionType.IsValueType)
            {
                return null;
            }
            return Activator.CreateInstance(conversionType);
        }

        /// <summary>
        /// Returns false for empty text, when the PasteCell option is set, or when
        /// CutPaste.CanPasteText rejects the text. Without a selection, the current cell is used.
        /// The text is split into lines, and each line is scanned for cell ends. Each cell is
        /// written through TrySetCell, starting at the top-left of the first range, until a write
        /// fails. Afterwards the child-table state is restored, the pasted block is selected and,
        /// after a cut, the clipboard is emptied.
        /// </summary>
        public override bool PasteText(string pasteText, GridRangeInfoList selectedRanges)
        {
            string szText = pasteText;
            if (pasteText.Equals(string.Empty))
            {
                return false;
            }
            if ((this.Model.Options.CopyPasteOption & CopyPaste.PasteCell) == CopyPaste.PasteCell)
            {
                return false;
            }
            if (selectedRanges == null)
            {
                selectedRanges = new GridRangeInfoList();
                GridModelCurrentCellState currentCellState = this.Model.CurrentCellState;
                RowColumnIndex cellRowColumnIndex = currentCellState.CellRowColumnIndex;
                selectedRanges.Add(GridRangeInfo.Cell(cellRowColumnIndex.RowIndex, cellRowColumnIndex.ColumnIndex));
            }
            if ((this.Model.Options.CopyPasteOption & CopyPaste.IncludeHeaders) == CopyPaste.IncludeHeaders)
            {
                // Drops the header line plus two characters for its line ending. For example,
                // "H1", the delimiter, "H2", a carriage return and line feed, then "v1" leaves
                // just "v1".
                pasteText = new StringBuilder(pasteText).Remove(0, new StringReader(pasteText).ReadLine().Length + 2).ToString();
                szText = pasteText;
            }
            string str = GeneratedInternalTypeHelper.DecryptString("", 15);
            if (this.TabDelimiter != string.Empty)
            {
                str = this.TabDelimiter;
            }
            // CanPasteText is given the same delimiter that is later used to find cell ends.
            if (!this.Model.CutPaste.CanPasteText(selectedRanges, pasteText, str))
            {
                return false;
            }
            string cellText = string.Empty;
            bool flag = true;
            int row = selectedRanges[0].Top;
            int col = selectedRanges[0].Left;
            // A paste that starts on row 0 is moved down to row 1.
            row = (row == 0) ? 1 : row;
            int lastCol = 0;
            // RemoveEmptyEntries drops the empty pieces between consecutive separators, so those
            // pieces create no rows.
            string[] stringArray = szText.Split(new string[] { GeneratedInternalTypeHelper.DecryptString("", 15) }, StringSplitOptions.RemoveEmptyEntries);
            SpreadDataControl control = null;
            // Each hosting control saves its child-table state before any write. The state is
            // restored after the loop through the last control found.
            foreach (GridControlBase base2 in this.Model.Views)
            {
                if (base2 != null)
                {
                    control = base2.FindParentElementOfType<SpreadDataControl>();
                    control.Model.View.SaveChildTableState();
                }
            }
            for (int i = 0; i < stringArray.Length; i++)
            {
                string line = stringArray[i];
                int length = line.Length;
                int pos = 0;
                int cellStart = 0;
                while (pos <= length)
                {
                    // A zero-length line clears the target cell once, and the loop then ends
                    // because pos passes length.
                    if (length == 0)
                    {
                        this.TrySetCell(row, col, string.Empty);
                        pos++;
                        continue;
                    }
                    // Read-only cells and cells of the listed types are not written. Because col
                    // does not change here, the remaining characters of the line are consumed
                    // without writing.
                    if ((this.Model[row, col].CellType == GeneratedInternalTypeHelper.DecryptString("", 15))
                        || this.Model[row, col].ReadOnly
                        || (this.Model[row, col].CellType == GeneratedInternalTypeHelper.DecryptString("", 15))
                        || (this.Model[row, col].CellType == GeneratedInternalTypeHelper.DecryptString("", 15)))
                    {
                        pos++;
                        continue;
                    }
                    bool endsCell;
                    // endsCell is true for the delimiter and for any line character other than a
                    // line feed.
                    if ((GeneratedInternalTypeHelper.DecryptString("", 15).IndexOf(line[pos]) != -1) || (str[0] == line[pos]))
                    {
                        endsCell = line[pos] != '\n';
                    }
                    else
                    {
                        endsCell = false;
                    }
                    // Characters inside a cell are skipped. Only a cell end or the last character
                    // of the line leads to a write.
                    if ((pos != (length - 1)) && !endsCell)
                    {
                        pos++;
                        continue;
                    }
                    lastCol = col;
                    // A carriage return followed by a line feed moves col back to the left edge
                    // and skips both characters without writing a cell or advancing the row.
                    if ((GeneratedInternalTypeHelper.DecryptString("", 15).IndexOf(line[pos]) != -1) && (line[pos] == '\r') && (line[pos + 1] == '\n'))
                    {
                        pos++;
                        col = selectedRanges[0].Left;
                        cellStart = pos + 1;
                        pos++;
                        continue;
                    }
                    // Writes are made only inside the model's RowCount and ColumnCount. Text
                    // beyond them is scanned but dropped.
                    if ((row <= this.Model.RowCount) && (col <= this.Model.ColumnCount))
                    {
                        if (endsCell)
                        {
                            // The cell text runs from cellStart up to the separator. At the line's
                            // last character, when it is not a separator, it runs to the end of
                            // the line. For example, "12D34" writes "12", then "34" in the next
                            // column.
                            cellText = (pos != cellStart) ? line.Substring(cellStart, pos - cellStart) : string.Empty;
                        }
                        else
                        {
                            cellText = line.Substring(cellStart);
                        }
                        // Text that starts with the helper string loses its first and last
                        // characters.
                        if (cellText.StartsWith(GeneratedInternalTypeHelper.DecryptString("", 15)))
                        {
                            cellText = cellText.Substring(1, cellText.Length - 2);
                        }
                        cellText = cellText.Replace(GeneratedInternalTypeHelper.DecryptString("", 15), GeneratedInternalTypeHelper.DecryptString("", 15));
                        // flag becomes true when TrySetCell reports failure, and that ends the
                        // current line.
                        flag = !this.TrySetCell(row, col, cellText);
                    }
                    if (flag || (pos == (length - 1)))
                    {
                        break;
                    }
                    // A line character inside the line starts the next row at the left edge. Any
                    // other separator moves one column right.
                    if (GeneratedInternalTypeHelper.DecryptString("", 15).IndexOf(line[pos]) != -1)
                    {
                        row++;
                        col = selectedRanges[0].Left;
                        if ((line[pos] == '\r') && (line[pos + 1] == '\n'))
                        {
                            pos++;
                        }
                        if (pos == (length - 1))
                        {
                            break;
                        }
                    }
                    else
                    {
                        col++;
                    }
                    cellStart = pos + 1;
                    pos++;
                }
                // Each split line starts one row lower, back at the first range's left column.
                row++;
                col = selectedRanges[0].Left;
            }
            control.Model.View.RestoreChildTableState();
            // The new selection spans from the first range's top-left to the last written row (row
            // - 1) and lastCol, the column of the last cell end seen. For example, two lines of
            // three cells pasted at row 2, column 1 select rows 2 to 3 and columns 1 to 3.
            GridRangeInfoList ranges = selectedRanges.Clone();
            this.Model.Selections.Clear();
            if (ranges.Count > 0)
            {
                this.Model.Selections.Add(GridRangeInfo.Cells(ranges[0].Top, ranges[0].Left, row - 1, lastCol));
                this.Model.InvalidateViewsForRange(GridRangeInfo.Cells(ranges[0].Top, ranges[0].Left, row - 1, lastCol));
            }
            this.Model.UpdateViews(true);
            // After a cut, the clipboard is replaced with empty text, so a later PasteText returns
            // false at its first check.
            if (this.Model.CutPaste.CutFlag)
            {
                Clipboard.SetDataObject(string.Empty);
                this.Model.CutPaste.CutFlag = false;
            }
            // The result is false when no cell was ever written, because flag starts true and only
            // a write clears it.
            return !flag;
        }

        /// <summary>
        /// Writes strVal to a grid cell through every hosting view. In a child table, the record's
        /// filtered index and bound column colIdx are used. Otherwise colIdx is converted to a
        /// visible column as in GetCellText. Unbound columns are written to the grid cell in column
        /// num2. Bound columns that are not read-only are written to the table field and to the
        /// grid cell at the original column. Read-only bound columns are left unchanged. Always
        /// returns true.
        /// </summary>
        public override bool TrySetCell(int rowIdx, int colIdx, string strVal)
        {
            // The grid column is kept before conversion, so the displayed cell can be updated
            // together with the table field.
            int originalColIdx = colIdx;
            SpreadDataControl control = null;
            int num = 0;
            foreach (GridControlBase base2 in this.Model.Views)
            {
                if (base2 == null)
                {
                    continue;
                }
                control = base2.FindParentElementOfType<SpreadDataControl>();
                if (control == null)
                {
                    continue;
                }
                SpreadDataChildTableModel model = this.Model as SpreadDataChildTableModel;
                if (model != null)
                {
                    object record = model.Table.GetRecordAt(rowIdx);
                    if (record != null)
                    {
                        num = model.View.Records.GetIndexOfFilteredItem(record);
                    }
                    model.Table.SetValue(num, model.GetBindedColumns().ElementAt<SpreadDataVisibleColumn>(colIdx).MappingName.ToString(), strVal);
                    continue;
                }
                int num2 = 0;
                if (control.ShowRowHeader)
                {
                    num2++;
                    colIdx--;
                }
                if (control.Model[rowIdx, num2].CellType == GeneratedInternalTypeHelper.DecryptString("", 14))
                {
                    colIdx--;
                }
                if (control.GroupedColumns.Count > 0)
                {
                    colIdx -= control.GroupedColumns.Count;
                }
                object controlRecord = control.Model.Table.GetRecordAt(rowIdx);
                if (controlRecord != null)
                {
                    num = control.Model.View.Records.GetIndexOfFilteredItem(controlRecord);
                }
                if (control.VisibleColumns[colIdx].IsUnbound)
                {
                    control.Model[rowIdx, num2].CellValue = strVal;
                }
                else if (!control.VisibleColumns[colIdx].IsReadOnly)
                {
                    control.Model.Table.SetValue(num, control.VisibleColumns[colIdx].MappingName.ToString(), strVal);
                    control.Model[rowIdx, originalColIdx].CellValue = strVal;
                }
                // With table summaries, the summary area and the edited row are redrawn so that
                // totals reflect the new value.
                if (control.Model.Table.HasTableSummaries)
                {
                    ((GridModel)control.Model).InvalidateViewsForRange(SpreadDataTableModelHelper.GetSummaryRange(control.Model));
                    ((GridModel)control.Model).InvalidateViewsForRange(GridRangeInfo.Row(rowIdx));
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the first selected range as markup on the clipboard. A prefix, the FormatStyle
        /// output of every cell, and a table header with the column and row counts come first, then
        /// one row element per row holding FormatCell output. For example, rows 3 to 5 and columns
        /// 2 to 3 give 3 rows and 2 columns, six cells. rowLimit and colLimit stay 0.
        /// </summary>
        public override bool CopyToClipboard(out string clipboardText, GridRangeInfoList selectedRanges, out int rowLimit, out int colLimit, bool includeHeaders)
        {
            clipboardText = null;
            rowLimit = 0;
            colLimit = 0;
            int top = selectedRanges[0].Top;
            int left = selectedRanges[0].Left;
            int right = selectedRanges[0].Right;
            int bottom = selectedRanges[0].Bottom;
            int rows = (bottom - top) + 1;
            int cols = (right - left) + 1;
            StringBuilder builder = new StringBuilder();
            builder.Append(this.BuildPrefix());
            builder.Append(GeneratedInternalTypeHelper.DecryptString("", 0));
            builder.Append(this.BuildSuffix());
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    GridStyleInfo item = this.Model[i + top, j + left];
                    builder.Append(this.FormatStyle(item));
                }
            }
            builder.Append(GeneratedInternalTypeHelper.DecryptString("", 0));
            builder.Append(string.Concat(new object[] { GeneratedInternalTypeHelper.DecryptString("", 0), cols, GeneratedInternalTypeHelper.DecryptString("", 0), rows, GeneratedInternalTypeHelper.DecryptString("", 0) }));
            for (int i = 0; i < rows; i++)
            {
                builder.Append(GeneratedInternalTypeHelper.DecryptString("", 0));
                for (int j = 0; j < cols; j++)
                {
                    GridStyleInfo item = this.Model[i + top, j + left];
                    builder.Append(this.FormatCell(item));
                }
                builder.Append(GeneratedInternalTypeHelper.DecryptString("", 0));
            }
            builder.Append(GeneratedInternalTypeHelper.DecryptString("", 0));
            builder.Append(GeneratedInternalTypeHelper.DecryptString("", 0));
            builder.Append(GeneratedInternalTypeHelper.DecryptString("", 0));
            clipboardText = builder.ToString();
            Stream stream = new MemoryStream();
            // Encoding.ASCII produces one byte per character, so the byte count equals
            // clipboardText.Length. Non-ASCII characters become '?'.
            stream.Write(Encoding.ASCII.GetBytes(clipboardText), 0, clipboardText.Length);
            Clipboard.SetData(GeneratedInternalTypeHelper.DecryptString("", 0), stream);
            return true;
        }

        /// <summary>
        /// Reads a markup block back into the grid at the first selected range, but only when the
        /// clipboard holds the expected format. The table element supplies the row and column
        /// counts. Each row element's children supply cell text, written through TrySetCell, and
        /// attributes that can point to a style element by id. Matching style elements set font
        /// family, size, color, bold, italic, underline and background. Returns false only for the
        /// PasteCell option or a refused paste.
        /// </summary>
        public override bool ImportXml(XmlDocument xmlDocument, GridRangeInfoList selectedRanges)
        {
            int rows = 0;
            int cols = 0;
            if ((this.Model.Options.CopyPasteOption & CopyPaste.PasteCell) == CopyPaste.PasteCell)
            {
                return false;
            }
            if (selectedRanges == null)
            {
                selectedRanges = new GridRangeInfoList();
                GridModelCurrentCellState currentCellState = this.Model.CurrentCellState;
                RowColumnIndex cellRowColumnIndex = currentCellState.CellRowColumnIndex;
                selectedRanges.Add(GridRangeInfo.Cell(cellRowColumnIndex.RowIndex, cellRowColumnIndex.ColumnIndex));
            }
            if (!this.Model.CutPaste.CanPaste(selectedRanges))
            {
                return false;
            }
            if (Clipboard.ContainsData(GeneratedInternalTypeHelper.DecryptString("", 13)))
            {
                XmlNodeList tables = xmlDocument.GetElementsByTagName(GeneratedInternalTypeHelper.DecryptString("", 13));
                XmlNodeList styles = xmlDocument.GetElementsByTagName(GeneratedInternalTypeHelper.DecryptString("", 13));
                XmlNodeList rowNodes = xmlDocument.GetElementsByTagName(GeneratedInternalTypeHelper.DecryptString("", 13));
                if (tables.Count > 0)
                {
                    // Without a table element, rows stays 0 and no row is read.
                    rows = Convert.ToInt32(tables[0].Attributes[GeneratedInternalTypeHelper.DecryptString("", 13)].Value);
                    cols = Convert.ToInt32(tables[0].Attributes[GeneratedInternalTypeHelper.DecryptString("", 13)].Value);
                }
                for (int i = 0; i < rows; i++)
                {
                    // Item returns null when the document holds fewer row elements than the
                    // declared count, and such rows are skipped.
                    XmlNode rowNode = rowNodes.Item(i);
                    if (rowNode == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < rowNode.ChildNodes.Count; j++)
                    {
                        XmlNode cellNode = rowNode.ChildNodes[j];
                        string text = rowNode.ChildNodes[j].InnerText;
                        // The style object is fetched before the text is written, and every later
                        // attribute change is applied to it.
                        GridStyleInfo style = this.Model[i + selectedRanges[0].Top, j + selectedRanges[0].Left];
                        this.TrySetCell(i + selectedRanges[0].Top, j + selectedRanges[0].Left, text);
                        if (cellNode.Attributes == null)
                        {
                            continue;
                        }
                        for (int k = 0; k < cellNode.Attributes.Count; k++)
                        {
                            string name = cellNode.Attributes[k].Name;
                            if (name == GeneratedInternalTypeHelper.DecryptString("", 13))
                            {
                                style.Text = cellNode.Attributes[GeneratedInternalTypeHelper.DecryptString("", 13)].Value;
                                style.CellType = GeneratedInternalTypeHelper.DecryptString("", 13);
                            }
                            // Any other attribute name is looked up as a style reference: the
                            // style elements are scanned for one whose id attribute has the same
                            // value.
                            if (name != GeneratedInternalTypeHelper.DecryptString("", 13))
                            {
                                continue;
                            }
                            for (int m = 0; m < styles.Count; m++)
                            {
                                if (cellNode.Attributes[k].Value != styles[m].Attributes[GeneratedInternalTypeHelper.DecryptString("", 13)].Value)
                                {
                                    continue;
                                }
                                XmlNode styleNode = styles[m];
                                for (int n = 0; n < styleNode.ChildNodes.Count; n++)
                                {
                                    XmlNode node = styleNode.ChildNodes[n];
                                    if (node.LocalName == GeneratedInternalTypeHelper.DecryptString("", 13))
                                    {
                                        for (int a = 0; a < node.Attributes.Count; a++)
                                        {
                                            XmlAttribute attribute = node.Attributes[a];
                                            if (attribute.Name == GeneratedInternalTypeHelper.DecryptString("", 13))
                                            {
                                                style.Font.FontFamily = new FontFamily(attribute.Value);
                                            }
                                            if (attribute.Name == GeneratedInternalTypeHelper.DecryptString("", 13))
                                            {
                                                style.Font.FontSize = Convert.ToDouble(attribute.Value);
                                            }
                                            if (attribute.Name == GeneratedInternalTypeHelper.DecryptString("", 13))
                                            {
                                                string color = attribute.Value;
                                                BrushConverter converter = new BrushConverter();
                                                // The color's first character is replaced by the
                                                // helper prefix before conversion, and the result is
                                                // applied only when it is a SolidColorBrush.
                                                SolidColorBrush brush = converter.ConvertFromString(GeneratedInternalTypeHelper.DecryptString("", 13) + color.Substring(1)) as SolidColorBrush;
                                                if (brush != null)
                                                {
                                                    style.Foreground = brush;
                                                }
                                            }
                                            if ((attribute.Name == GeneratedInternalTypeHelper.DecryptString("", 13)) && (attribute.Value == GeneratedInternalTypeHelper.DecryptString("", 13)))
                                            {
                                                style.Font.FontWeight = FontWeights.Bold;
                                            }
                                            if ((attribute.Name == GeneratedInternalTypeHelper.DecryptString("", 13)) && (attribute.Value == GeneratedInternalTypeHelper.DecryptString("", 13)))
                                            {
                                                style.Font.FontStyle = FontStyles.Italic;
                                            }
                                            if (attribute.Name == GeneratedInternalTypeHelper.DecryptString("", 13))
                                            {
                                                style.Font.TextDecorations = TextDecorations.Underline;
                                            }
                                        }
                                    }
                                    if (node.LocalName == GeneratedInternalTypeHelper.DecryptString("", 13))
                                    {
                                        for (int a = 0; a < node.Attributes.Count; a++)
                                        {
                                            if (node.Attributes[a].Name != GeneratedInternalTypeHelper.DecryptString("", 13))
                                            {
                                                continue;
                                            }
                                            string color = node.Attributes[a].Value;
                                            BrushConverter converter = new BrushConverter();
                                            SolidColorBrush brush = converter.ConvertFromString(GeneratedInternalTypeHelper.DecryptString("", 13) + color.Substring(1)) as SolidColorBrush;
                                            if (brush != null)
                                            {
                                                style.Background = brush;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The new selection and the redrawn area use the declared row and column counts,
                // not the number of child elements actually read.
                GridRangeInfo range = GridRangeInfo.Cells(selectedRanges[0].Top, selectedRanges[0].Left, selectedRanges[0].Top + (rows - 1), selectedRanges[0].Left + (cols - 1));
                this.Model.InvalidateViewsForRange(range);
                this.Model.SelectedRanges.Clear();
                this.Model.SelectedRanges.Add(range);
            }
            this.Model.UpdateViews(true);
            return true;
        }
    }
}
