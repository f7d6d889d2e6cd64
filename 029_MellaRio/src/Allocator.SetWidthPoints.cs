/*
 * Exports rectangular cell ranges into System.Data tables and converts a stored size between
 * points, twentieths of a point and pixels. BuildTable types its columns from caller-supplied
 * sample values through AddColumns. ReadRecords types them from the first row of the range.
 * CreateTable either delegates, fills a transposed table through FillTable, or takes column names
 * from the first column of the range. SetColumnType picks a column type from a cell's value kind,
 * and SetCellValue and the inline loops then write each cell by that kind and the column type, so
 * column types must be fixed before rows are filled.
 */
using System;
using System.Collections;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds the cells of a sheet and exports ranges of them to data tables.
/// </summary>
internal partial class Allocator : IEnumerable
{
    /// <summary>
    /// Sets the width in points. Values outside 0 to 409.5 are ignored.
    /// </summary>
    /// <param name="value">The width in points.</param>
    public void SetWidthPoints(double value)
    {
        // The test is written with negations so NaN, which fails both comparisons, is rejected as
        // well; 0 and 409.5 themselves are accepted.
        if (!(value <= 409.5) || !(value >= 0))
        {
            return;
        }
        // Stored in twentieths of a point and rounded half up: 12.3 points gives 12.3 * 20 + 0.5 =
        // 246.5, truncated to 246, and the upper bound maps to 8190.
        this.RowHeight = (int)(value * 20.0 + 0.5);
        // Forwards the stored twentieths value, not the points value passed in.
        this.aeca.ApplyWidthAndHidden(this.RowHeight, false);
        // Sets bit 0 of flags once the size has been applied and keeps the other bits.
        this.flags = (byte)(this.flags | 1);
    }

    /// <summary>
    /// Gets the width in pixels.
    /// </summary>
    /// <returns>The width in pixels.</returns>
    public int GetWidthPixels()
    {
        // Scales the stored value by rgm()/72 and rounds half up; for example, 15 with rgm()
        // returning 96 gives 15 * 96 / 72 + 0.5 = 20.5, truncated to 20.
        return (int)(this.RowHeight2 * this.Context().rgm() / 72.0 + 0.5);
    }

    /// <summary>
    /// Sets the width in pixels.
    /// </summary>
    /// <param name="pixels">The width in pixels.</param>
    public void SetWidthPixels(int pixels)
    {
        // The pixel count is converted in float, then range-checked and rounded by SetWidthPoints:
        // 20 pixels with rgm() of 96 become 15 points and 300 stored, and a count that maps above
        // 409.5 points is dropped without error.
        this.SetWidthPoints((double)(pixels * 72f / this.Context().rgm()));
    }

    /// <summary>
    /// Builds a data table from a range, using the given values to type the columns.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="row_count">The row count.</param>
    /// <param name="col_count">The col count.</param>
    /// <param name="arguments">The column default values.</param>
    /// <returns>DataTable.</returns>
    public DataTable BuildTable(int row, int col, int row_count, int col_count, object[] arguments)
    {
        DataTable dataTable = new DataTable();
        // Columns are added first, so each NewRow below starts with the DefaultValue taken from
        // arguments, and that default stays for any cell that is missing or not written.
        this.AddColumns(dataTable, row, col, row_count, col_count, arguments);
        int row2 = row;
        while (row2 < row + row_count)
        {
            DataRow dataRow = dataTable.NewRow();
            // The row is attached before it is filled, so a sheet row with no cells still yields a
            // row of defaults and the table ends with row_count rows.
            dataTable.Rows.Add(dataRow);
            // A null block leaves the whole row at its defaults.
            Track track = this.Cells().FindOrInsertBlock(row2, true, false);
            if (track != null)
            {
                for (int i = col; i < col + col_count; i++)
                {
                    // The table column index is the sheet column minus col, so sheet column col +
                    // 2 lands in table column 2.
                    Cell cell = track.FindEventAtOrAfter(i);
                    if (cell == null)
                    {
                        continue;
                    }
                    switch (cell.ValueKind())
                    {
                        case ValueKind8.Boolean:
                            dataRow[i - col] = cell.ToBoolean();
                            break;
                        case ValueKind8.DateTime:
                            // A date goes in as a DateTime only when the sample value typed the
                            // column DateTime; otherwise its display text is written.
                            if (dataTable.Columns[i - col].DataType == typeof(DateTime))
                            {
                                dataRow[i - col] = cell.DateValue();
                            }
                            else
                            {
                                dataRow[i - col] = cell.DisplayText();
                            }
                            break;
                        case ValueKind8.Formula:
                        {
                            // Formula results are converted to the column type taken from the
                            // sample value; any other type, such as bool, leaves the slot at its
                            // default.
                            TypeCode typeCode = Type.GetTypeCode(dataTable.Columns[i - col].DataType);
                            if (typeCode == TypeCode.Int32)
                            {
                                dataRow[i - col] = cell.ToInt32Checked();
                            }
                            else if (typeCode == TypeCode.Double)
                            {
                                dataRow[i - col] = cell.ToDouble();
                            }
                            else if (typeCode == TypeCode.DateTime)
                            {
                                dataRow[i - col] = cell.DateValue();
                            }
                            else if (typeCode == TypeCode.String)
                            {
                                string text2 = cell.DisplayText();
                                // A formula without display text has its numeric value formatted
                                // instead, using the current culture of ToString.
                                if (text2 != null)
                                {
                                    dataRow[i - col] = text2;
                                }
                                else
                                {
                                    dataRow[i - col] = cell.ToDouble().ToString();
                                }
                            }
                            break;
                        }
                        case ValueKind8.Blank:
                        case ValueKind8.String:
                        case ValueKind8.Error:
                        {
                            string text = cell.DisplayText();
                            // Null or empty text is skipped, so blank cells keep the column
                            // default rather than an empty string.
                            if (text != null && text != "")
                            {
                                dataRow[i - col] = text;
                            }
                            break;
                        }
                    }
                }
            }
            row2++;
        }
        return dataTable;
    }

    /// <summary>
    /// Adds the columns, typed by the given values or as strings.
    /// </summary>
    /// <param name="table">The table.</param>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="row_count">The row count.</param>
    /// <param name="col_count">The col count.</param>
    /// <param name="defaults">The column default values.</param>
    private void AddColumns(DataTable table, int row, int col, int row_count, int col_count, object[] defaults)
    {
        int num = 0;
        while (num < col_count)
        {
            DataColumn dataColumn = new DataColumn();
            // A sample is used only when one exists at this position and is not null; with two
            // samples for four columns, the last two become string columns with no default.
            if (defaults.Length > num && defaults[num] != null)
            {
                // The runtime type of the sample fixes the column type, so 0 gives Int32 and 0.0
                // gives Double, which the formula branch of BuildTable then checks.
                dataColumn.DataType = defaults[num].GetType();
                dataColumn.DefaultValue = defaults[num];
            }
            else
            {
                dataColumn.DataType = typeof(string);
            }
            table.Columns.Add(dataColumn);
            num++;
        }
    }

    /// <summary>
    /// Reads a range into a data table, typing the columns from the first row.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="row_count">The row count.</param>
    /// <param name="col_count">The col count.</param>
    /// <returns>DataTable.</returns>
    public DataTable ReadRecords(int row, int col, int row_count, int col_count)
    {
        // A zero count in either direction is rejected before any bounds are checked.
        if (row_count == 0 || col_count == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("\u673b\u6b73≵⭷⡹⵻⭽⡿∁≃㭅", 0));
        }
        // Bounds are passed as the inclusive last row and column, so row 3 with row_count 2 checks
        // rows 3 to 4.
        SpreadsheetUtilities.ValidateRangeBounds(row, col, row + row_count - 1, col + col_count - 1);
        DataTable dataTable = new DataTable();
        // Column types come only from the first row of the range; that same row is read again
        // below as the first data row.
        Track track = this.Cells().FindOrInsertBlock(row, true, false);
        if (track != null)
        {
            for (int i = col; i < col + col_count; i++)
            {
                // Added columns default to string, and a column whose first-row cell is missing,
                // blank or an error keeps that type.
                dataTable.Columns.Add();
                Cell cell = track.FindEventAtOrAfter(i);
                if (cell != null)
                {
                    this.SetColumnType(dataTable, i - col, cell);
                }
            }
        }
        else
        {
            // With no cells in the first row, every column is a string column.
            for (int i = 0; i < col_count; i++)
            {
                dataTable.Columns.Add();
                dataTable.Columns[i].DataType = typeof(string);
            }
        }
        int row2 = row;
        while (row2 < row + row_count)
        {
            DataRow dataRow = dataTable.NewRow();
            dataTable.Rows.Add(dataRow);
            track = this.Cells().FindOrInsertBlock(row2, true, false);
            if (track != null)
            {
                for (int num = col; num < col + col_count; num++)
                {
                    Cell cell2 = track.FindEventAtOrAfter(num);
                    if (cell2 == null)
                    {
                        continue;
                    }
                    // Read once per cell so each branch compares against the type fixed from the
                    // first row.
                    Type dataType = dataTable.Columns[num - col].DataType;
                    switch (cell2.ValueKind())
                    {
                        case ValueKind8.Boolean:
                            dataRow[num - col] = cell2.ToBoolean();
                            break;
                        case ValueKind8.DateTime:
                            if (dataType == typeof(DateTime))
                            {
                                dataRow[num - col] = cell2.DateValue();
                            }
                            else
                            {
                                dataRow[num - col] = cell2.DisplayText();
                            }
                            break;
                        case ValueKind8.Formula:
                            // The formula value follows the first-row type; for any type other
                            // than double, int or string, such as DateTime or bool, DateValue is
                            // written.
                            if (dataType == typeof(double))
                            {
                                dataRow[num - col] = cell2.ToDouble();
                            }
                            else if (dataType == typeof(int))
                            {
                                dataRow[num - col] = cell2.ToInt32Checked();
                            }
                            else if (dataType == typeof(string))
                            {
                                // String columns get the numeric value formatted with the current
                                // culture, not the display text.
                                dataRow[num - col] = cell2.ToDouble().ToString();
                            }
                            else
                            {
                                dataRow[num - col] = cell2.DateValue();
                            }
                            break;
                        case ValueKind8.Blank:
                        case ValueKind8.String:
                        case ValueKind8.Error:
                        {
                            string text = cell2.DisplayText();
                            if (text != null && text != "")
                            {
                                dataRow[num - col] = text;
                            }
                            break;
                        }
                    }
                }
            }
            row2++;
        }
        return dataTable;
    }

    /// <summary>
    /// Creates a data table from a range.
    /// </summary>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="row_count">The row count.</param>
    /// <param name="col_count">The col count.</param>
    /// <param name="exportColumnNames">if set to <c>true</c>, names the columns from the cells of the first column.</param>
    /// <param name="columnLayout">if set to <c>true</c>, builds the table through the five-argument overload.</param>
    /// <returns>DataTable.</returns>
    public DataTable CreateTable(int row, int col, int row_count, int col_count, bool exportColumnNames, bool columnLayout)
    {
        // With columnLayout set, all work goes to the five-argument overload, so none of the
        // checks below run on that path.
        if (columnLayout)
        {
            return this.CreateTable(row, col, row_count, col_count, exportColumnNames);
        }
        if (row_count == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("䅉祋臍⹏", 19));
        }
        if (col_count == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("䅉祋臍⹏", 19));
        }
        // The whole range is checked, including the name column when exportColumnNames is set.
        SpreadsheetUtilities.ValidateRangeBounds(row, col, row + row_count - 1, col + col_count - 1);
        DataTable dataTable = new DataTable();
        // Without names the range is transposed: each sheet row becomes a table column and each
        // sheet column a table row, and columnLayout is false here, so FillTable takes that path.
        if (!exportColumnNames)
        {
            dataTable = new DataTable();
            this.FillTable(dataTable, row, col, row_count, col_count, columnLayout);
            return dataTable;
        }
        // When col is 16383 nothing to its right is read, so the table gets one named, empty
        // column per sheet row and no rows.
        if (col == 16383)
        {
            dataTable = new DataTable();
            for (int i = row; i < row + row_count; i++)
            {
                DataColumn dataColumn = dataTable.Columns.Add();
                Cell cell = this.GetCellFlagged(i, col, false);
                // Names come from the display text of the first-column cell in each row; duplicate
                // names make DataColumnCollection throw.
                dataColumn.ColumnName = cell.DisplayText();
            }
            return dataTable;
        }
        // Data starts one column to the right of the names, with one fewer column; with col_count
        // 1 this gives named columns and no rows.
        this.FillTable(dataTable, row, col + 1, row_count, col_count - 1, columnLayout);
        // The index walks the columns FillTable created, one per sheet row, in the same order as
        // the rows that supply the names.
        int index = 0;
        for (int i = row; i < row + row_count; i++)
        {
            DataColumn dataColumn2 = dataTable.Columns[index];
            Cell cell2 = this.GetCellFlagged(i, col, false);
            dataColumn2.ColumnName = cell2.DisplayText();
            index++;
        }
        return dataTable;
    }

    /// <summary>
    /// Sets the type of a column from the kind of a cell.
    /// </summary>
    /// <param name="table">The table.</param>
    /// <param name="col">The column index.</param>
    /// <param name="cell">The cell.</param>
    private void SetColumnType(DataTable table, int col, Cell cell)
    {
        // The format is read up front but used only for number cells.
        CellFormat7 format = cell.GetRecord2();
        ValueKind8 kind = cell.ValueKind();
        // Blank and error cells, and any kind not listed, leave the column type as it was.
        switch (kind)
        {
            case ValueKind8.Boolean:
                table.Columns[col].DataType = typeof(bool);
                break;
            case ValueKind8.DateTime:
                table.Columns[col].DataType = typeof(DateTime);
                break;
            // A number cell changes the column type only when the format test passes, and then to
            // DateTime; otherwise the column keeps its current type.
            case ValueKind8.Number:
                if (format.IsAutoWrap())
                {
                    table.Columns[col].DataType = typeof(DateTime);
                }
                break;
            case ValueKind8.Formula:
                // The computed formula value decides the type: a double gives a double column, and
                // anything else gives int, which later makes SetCellValue call ToInt32Checked.
                if (cell.ComputedValue() is double)
                {
                    table.Columns[col].DataType = typeof(double);
                }
                else
                {
                    table.Columns[col].DataType = typeof(int);
                }
                break;
            case ValueKind8.String:
                table.Columns[col].DataType = typeof(string);
                break;
        }
    }

    /// <summary>
    /// Writes the value of a cell into a data row.
    /// </summary>
    /// <param name="table">The table.</param>
    /// <param name="newRow">The new row.</param>
    /// <param name="col">The col.</param>
    /// <param name="cell">The cell.</param>
    private void SetCellValue(DataTable table, DataRow newRow, int col, Cell cell)
    {
        // Applies the same mapping as the inner switch of ReadRecords to one cell; column index
        // col must already exist in table.
        switch (cell.ValueKind())
        {
            case ValueKind8.Boolean:
                newRow[col] = cell.ToBoolean();
                break;
            case ValueKind8.DateTime:
                if (table.Columns[col].DataType == typeof(DateTime))
                {
                    newRow[col] = cell.DateValue();
                }
                else
                {
                    newRow[col] = cell.DisplayText();
                }
                break;
            case ValueKind8.Formula:
                if (table.Columns[col].DataType == typeof(double))
                {
                    newRow[col] = cell.ToDouble();
                }
                else if (table.Columns[col].DataType == typeof(int))
                {
                    newRow[col] = cell.ToInt32Checked();
                }
                else if (table.Columns[col].DataType == typeof(string))
                {
                    newRow[col] = cell.ToDouble().ToString();
                }
                else
                {
                    newRow[col] = cell.DateValue();
                }
                break;
            case ValueKind8.Blank:
            case ValueKind8.String:
            case ValueKind8.Error:
            {
                string text = cell.DisplayText();
                // Null or empty text is not written, so the value stays DBNull, since FillTable
                // sets no column defaults.
                if (text != null && text != "")
                {
                    newRow[col] = text;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Fills a data table from a range, one table column per sheet row.
    /// </summary>
    /// <param name="table">The table.</param>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="row_count">The row count.</param>
    /// <param name="col_count">The col count.</param>
    /// <param name="columnsOnly">if set to <c>true</c>, only adds typed columns.</param>
    private void FillTable(DataTable table, int row, int col, int row_count, int col_count, bool columnsOnly)
    {
        // This branch only adds and types columns, and it returns before any row is added.
        if (columnsOnly)
        {
            // One block, for the first row of the range, is looked up for every column.
            Track track = this.Cells().FindOrInsertBlock(row, true, false);
            for (int i = col; i < col + col_count; i++)
            {
                table.Columns.Add();
                // Without a block, the columns stay string columns.
                if (track == null)
                {
                    continue;
                }
                Cell cell = track.FindEventAtOrAfter(col);
                if (cell != null)
                {
                    this.SetColumnType(table, i - col, cell);
                }
            }
            return;
        }
        // Transposed layout: one column per sheet row, so row_count rows give row_count columns.
        for (int i = row; i < row + row_count; i++)
        {
            table.Columns.Add();
            Track track2 = this.Cells().FindOrInsertBlock(i, true, false);
            if (track2 == null)
            {
                continue;
            }
            Cell cell2 = track2.FindEventAtOrAfter(i);
            if (cell2 != null)
            {
                this.SetColumnType(table, i - row, cell2);
            }
        }
        // Each sheet column becomes one DataRow, filled across the sheet rows and attached only
        // after all its values are set.
        for (int num = col; num < col + col_count; num++)
        {
            DataRow dataRow = table.NewRow();
            for (int num2 = row; num2 < row + row_count; num2++)
            {
                // Cells are fetched by sheet row num2 and sheet column num, and a null result
                // leaves that value DBNull.
                Cell cell3 = this.aeca.GetOrCreateCell(num2, num, true, false, false);
                if (cell3 != null)
                {
                    // The table column index is the sheet row offset, matching the columns added
                    // above.
                    this.SetCellValue(table, dataRow, num2 - row, cell3);
                }
            }
            table.Rows.Add(dataRow);
        }
    }
}
