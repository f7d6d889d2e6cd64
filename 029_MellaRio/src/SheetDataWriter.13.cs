/*
 * Copies tabular data from a DataView, a web DataGrid or a GridView into this sheet's cells,
 * starting at a given row and column, and returns how many rows it wrote. Each writer first calls
 * Workbook.rdq().acyi() and then limits its row and column counts. When asked to insert rows, it
 * calls PropagateShift and copies the values of the row that ttd returns for firstRow into a row
 * below the inserted block. It then fills cells row by row through GetCellAtWithFlag, and the
 * DataGrid writers turn cell text into numbers, dates or strings.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;

internal partial class SheetDataWriter : IEnumerable
{
    /// <summary>
    /// Writes up to maxRows rows and maxColumns columns of the view, optionally with a caption row
    /// first. The returned count includes that caption row. For example, with 5 view rows, maxRows
    /// 10 and headers on, maxRows becomes 5 and then 6, so 6 rows are written and 6 is returned.
    /// </summary>
    public int WriteDataView(DataView dataView, bool includeHeaders, int firstRow, int firstColumn, int maxRows, int maxColumns, bool insertRows, string numberFormat)
    {
        Track track;
        int styleRow;
        DataRowView rowView;
        Cell3 source;
        Cell3 cell;
        SheetShape style;

        this.Workbook.rdq().acyi();
        SpreadsheetUtilities.ValidateCellCoordinates(firstRow, firstColumn);

        if (dataView.Table.Columns.Count == 0)
        {
            return 0;
        }

        if (maxColumns == 0)
        {
            return 0;
        }

        // The header increment below comes before the end-of-sheet clamps, so the caption row
        // counts against the rows that fit.
        if (dataView.Count < maxRows)
        {
            maxRows = dataView.Count;
        }

        if (includeHeaders)
        {
            maxRows++;
        }

        if (dataView.Table.Columns.Count < maxColumns)
        {
            maxColumns = dataView.Table.Columns.Count;
        }

        // For example, firstRow 1048570 with maxRows 10 gives 1048575 - 1048570 + 1 = 6 rows.
        if (firstRow + maxRows > 1048575)
        {
            maxRows = 1048575 - firstRow + 1;
        }

        if (firstColumn + maxColumns > 16383)
        {
            maxColumns = 16383 - firstColumn + 1;
        }

        // Cells of the row that ttd returns for firstRow are copied to styleRow, the first row
        // after the written block, so that row gets firstRow's values.
        if (insertRows && firstRow < 1048575)
        {
            this.PropagateShift(firstRow + 1, maxRows);
            track = this.GetCellStore().ttd(firstRow, true, false);
            styleRow = firstRow + maxRows;

            if (track != null)
            {
                for (int index = 0; index < track.Count(); index++)
                {
                    source = track.GetItem(index);
                    this.GetCellAtWithFlag(styleRow, source.GetColumn(), false).SetObject(source.Value2());
                }
            }
        }

        // Captions take the first row, so the data loop starts one row lower and writes one row
        // fewer.
        if (includeHeaders)
        {
            this.WriteColumnCaptions(dataView.Table, firstRow, firstColumn, maxColumns);
            firstRow++;
            maxRows--;
        }

        for (int rowIndex = 0; rowIndex < maxRows; rowIndex++)
        {
            // Values are read by column ordinal, so only the first maxColumns columns of the table
            // are written.
            rowView = dataView[rowIndex];

            for (int columnIndex = 0; columnIndex < maxColumns; columnIndex++)
            {
                cell = this.GetCellAtWithFlag(firstRow + rowIndex, firstColumn + columnIndex, false);
                cell.SetObject(rowView[columnIndex]);

                // Each written cell gets its own style node carrying the format text, which
                // ResolveIndex applies; a null or empty format leaves the cell's style as it was.
                if (numberFormat != null && numberFormat != "")
                {
                    style = cell.NewNode();
                    style.Text(numberFormat);
                    cell.ResolveIndex(style);
                }
            }
        }

        // The caption row is added back so the caller gets the total number of sheet rows used.
        if (includeHeaders)
        {
            maxRows++;
        }

        return maxRows;
    }

    /// <summary>
    /// Uses every row and column of the view and no number format.
    /// </summary>
    public int WriteDataView(DataView dataView, bool includeHeaders, int firstRow, int firstColumn, bool insertRows)
    {
        return this.CountMatches(dataView, includeHeaders, firstRow, firstColumn, dataView.Count, dataView.Table.Columns.Count, insertRows);
    }

    /// <summary>
    /// Writes the text of each grid item's cells as strings, one sheet row per item, with no limit
    /// on the number of columns.
    /// </summary>
    public int WriteDataGridItems(DataGrid dataGrid, int firstRow, int firstColumn, bool insertRows)
    {
        Track track;
        int rowCount, targetRow;
        DataGridItem item;
        Cell3 source;
        string text;

        this.Workbook.rdq().acyi();
        SpreadsheetUtilities.ValidateCellCoordinates(firstRow, firstColumn);

        rowCount = dataGrid.Items.Count;

        // When the items would run past the end, rowCount is cut to the rows left; firstRow
        // 1048570 gives 6.
        if (firstRow + rowCount > 1048576)
        {
            rowCount = 1048575 - firstRow + 1;
        }

        if (insertRows)
        {
            this.PropagateShift(firstRow + 1, rowCount);
            track = this.GetCellStore().ttd(firstRow, true, false);

            if (track != null)
            {
                for (int index = 0; index < track.Count(); index++)
                {
                    source = track.GetItem(index);
                    // The copied row lands rowCount rows below its source row, past the inserted
                    // block.
                    targetRow = source.GetRow() + rowCount;
                    this.GetCellAtWithFlag(targetRow, source.GetColumn(), false).SetObject(source.Value2());
                }
            }
        }

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            item = dataGrid.Items[rowIndex];

            for (int columnIndex = 0; columnIndex < item.Cells.Count; columnIndex++)
            {
                text = item.Cells[columnIndex].Text;

                // Null or empty text is skipped, so the target cell keeps whatever it held before.
                if (text == null || text == "")
                {
                    continue;
                }

                if (text == "")
                {
                    this.GetCellAtWithFlag(firstRow + rowIndex, firstColumn + columnIndex, false).SetStringValue((string)null);
                }
                else
                {
                    this.GetCellAtWithFlag(firstRow + rowIndex, firstColumn + columnIndex, false).SetStringValue(text);
                }
            }
        }

        return rowCount;
    }

    /// <summary>
    /// Writes the grid's rows as they are rendered, reading cell text through SetTextWithFlag with
    /// detectTypes. Hidden rows are passed to ttd and IsSelected, and cells that span several rows
    /// or columns are passed to ApplyFormat. The rows are shifted at firstRow itself, and the
    /// coordinates are not checked before the writes.
    /// </summary>
    public int WriteGridView(GridView gridView, int firstRow, int firstColumn, bool insertRows, bool detectTypes, bool applyStyles)
    {
        int rowCount, row, column, styleIndex;
        SheetShape style;
        GridViewRow gridRow;
        TableCellCollection cells;
        TableCell tableCell;
        CellRange7 range;
        Cell3 cell;

        this.Workbook.rdq().acyi();

        // An empty grid returns 0 before any rows are shifted.
        if (gridView.Rows.Count == 0)
        {
            return 0;
        }

        rowCount = gridView.Rows.Count;

        if (insertRows)
        {
            this.PropagateShift(firstRow, rowCount);
        }

        row = firstRow;
        column = firstColumn;
        style = null;
        styleIndex = this.Workbook.rfs();

        // When applyStyles is false, style stays null and that null is what ResolveIndex gets for
        // every cell.
        if (applyStyles)
        {
            style = StyleHelper.BuildGridStyle(this, gridView, styleIndex);
        }

        StyleHelper.ConvertUnit(0d, gridView.Height, styleIndex);
        StyleHelper.ConvertUnit(0d, gridView.Width, styleIndex);

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            gridRow = gridView.Rows[rowIndex];
            cells = gridRow.Cells;
            // Each grid row restarts at firstColumn, and column moves right by one or by a span
            // width per cell.
            column = firstColumn;

            if (!gridRow.Visible)
            {
                this.GetCellStore().ttd(row, false, true).IsSelected(true);
            }

            for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
            {
                tableCell = cells[cellIndex];

                // If the current position passes the test against a range in Grid, the write jumps
                // to the column after that range's EndColumn; only the first such range is used.
                for (int rangeIndex = 0; rangeIndex < this.Grid.Count; rangeIndex++)
                {
                    range = this.Grid[rangeIndex];

                    if (range.StartRow <= row && range.StartColumn >= row && range.EndRow <= column && range.EndColumn >= column)
                    {
                        column = range.EndColumn + 1;
                        break;
                    }
                }

                cell = this.GetCellAtWithFlag(row, column, false);
                cell.SetTextWithFlag(cells[cellIndex].Text, detectTypes);
                cell.ResolveIndex(style);

                // For a cell spanning 3 columns at column 4, column moves by 2 here and by 1
                // below, so the next cell lands at column 7. A cell that spans only rows keeps the
                // single-step advance.
                if (tableCell.ColumnSpan > 1)
                {
                    this.ApplyFormat(row, column, tableCell.RowSpan, tableCell.ColumnSpan);
                    column += tableCell.ColumnSpan - 1;
                }
                else if (tableCell.RowSpan > 1)
                {
                    this.ApplyFormat(row, column, tableCell.RowSpan, tableCell.ColumnSpan);
                }

                column++;
            }

            row++;
        }

        return rowCount;
    }

    /// <summary>
    /// Uses all items and the grid's column count, with the option flag off.
    /// </summary>
    public int WriteDataGrid(DataGrid dataGrid, int firstRow, int firstColumn, bool insertRows)
    {
        return this.WriteDataGrid(dataGrid, firstRow, firstColumn, dataGrid.Items.Count, dataGrid.Columns.Count, insertRows);
    }

    /// <summary>
    /// Stores the text as a date when DateTime.Parse accepts it under the current culture; any
    /// exception it throws makes the cell a plain string instead.
    /// </summary>
    private void WriteCellValue(string text, Cell3 cell)
    {
        try
        {
            DateTime dateTime = DateTime.Parse(text);
            cell.SetDateTime(dateTime);
        }
        catch
        {
            cell.SetStringValue(text);
        }
    }

    public int WriteDataGrid(DataGrid dataGrid, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows)
    {
        return this.WriteDataGrid(dataGrid, firstRow, firstColumn, rowCount, columnCount, insertRows, false);
    }

    /// <summary>
    /// Like WriteDataGridItems, but each written cell also gets the style that BuildCellStyle makes
    /// from its table cell, and its text is converted by type. Text passing IsNumericLiteral
    /// becomes a number. Text starting with a digit, or whose first three upper-cased characters
    /// are in monthPrefixes, is tried as a date, and anything else stays a string.
    /// </summary>
    public int WriteDataGrid(DataGrid dataGrid, int firstRow, int firstColumn, int rowCount, int columnCount, bool insertRows, bool option)
    {
        Track track;
        int targetRow;
        DataGridItem item;
        Cell3 source;
        Cell3 cell;
        TableCell tableCell;
        SheetShape style;
        string text;
        double value;

        this.Workbook.rdq().acyi();
        SpreadsheetUtilities.ValidateCellCoordinates(firstRow, firstColumn);

        // The row and column limits are applied before the item count, so rowCount ends up as the
        // smaller of the space left and the number of items.
        if (firstRow + rowCount > 1048576)
        {
            rowCount = 1048575 - firstRow + 1;
        }

        if (firstColumn + columnCount > 16384)
        {
            columnCount = 16383 - firstColumn + 1;
        }

        if (dataGrid.Items.Count < rowCount)
        {
            rowCount = dataGrid.Items.Count;
        }

        if (insertRows)
        {
            this.PropagateShift(firstRow + 1, rowCount);
            track = this.GetCellStore().ttd(firstRow, true, false);

            if (track != null)
            {
                for (int index = 0; index < track.Count(); index++)
                {
                    source = track.GetItem(index);
                    targetRow = source.GetRow() + rowCount;
                    this.GetCellAtWithFlag(targetRow, source.GetColumn(), false).SetObject(source.Value2());
                }
            }
        }

        string[] monthPrefixes = new string[] { "", "", "", "", "", "", "", "", "", "", "", "" };

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            item = dataGrid.Items[rowIndex];

            for (int columnIndex = 0; columnIndex < item.Cells.Count; columnIndex++)
            {
                tableCell = item.Cells[columnIndex];
                text = tableCell.Text;
                // The style is built before the empty-text check, so it is made even for cells
                // that are then skipped.
                style = this.BuildCellStyle(tableCell);

                if (text == null || text == "")
                {
                    continue;
                }

                cell = this.GetCellAtWithFlag(firstRow + rowIndex, firstColumn + columnIndex, false);

                if (text == "")
                {
                    cell.SetStringValue((string)null);
                    cell.ResolveIndex(style);
                    continue;
                }

                cell.ResolveIndex(style);

                // When double.Parse throws on text that passed the literal check, the text is
                // stored as a string.
                if (SpreadsheetUtilities.IsNumericLiteral(text))
                {
                    try
                    {
                        value = double.Parse(text);
                        cell.SetNumber(value);
                    }
                    catch
                    {
                        cell.SetStringValue(text);
                    }
                }
                else if ('0' <= text[0] && text[0] <= '9')
                {
                    this.WriteCellValue(text, cell);
                }
                else if (text.Length <= 3)
                {
                    cell.SetStringValue(text);
                }
                else if (Array.IndexOf(monthPrefixes, text.Substring(0, 3).ToUpper()) >= 0)
                {
                    this.WriteCellValue(text, cell);
                }
                else
                {
                    cell.SetStringValue(text);
                }
            }
        }

        return rowCount;
    }
}
