/*
 * Copies a rectangular block of spreadsheet cells into an ADO.NET DataTable, in two ways.
 * FillTable fills a table whose columns the caller has already defined, checking each cell's value
 * kind against the column's data type and throwing CriteriaException when a value cannot be
 * stored. CreateTable builds a new table, getting data rows from ReadRecords and, when a header is
 * requested, naming the columns from the first row of the range. Both validate the counts and the
 * range bounds before reading any cell, and both find rows through Cells().FindOrInsertBlock and
 * cells through FindEventAtOrAfter.
 */
using System;
using System.Collections;
using System.Data;

internal partial class Allocator : IEnumerable
{
    public void FillTable(DataTable table, int index, int columnFirst, int rowCount, bool header)
    {
        int columnCount = table.Columns.Count;
        // The column count comes from the table, so the range's width is the table's width; a zero
        // row count or a table with no columns is rejected before any cell is read.
        if (rowCount == 0 || columnCount == 0)
        {
            throw new ArgumentException("Wrong_Count");
        }
        SpreadsheetUtilities.ValidateRangeBounds(index, columnFirst, index + rowCount - 1, columnFirst + columnCount - 1);
        // With a header, row index supplies the column names, and index is then advanced so the
        // data loop starts on the following row.
        if (header)
        {
            for (int num2 = 0; num2 < columnCount; num2++)
            {
                DataColumn colum = table.Columns[num2];
                Cell record = this.GetCellFlagged(index, num2 + columnFirst, false);
                colum.ColumnName = record.DisplayText();
            }
            index++;
        }
        Track track = null;
        // The loop covers rowCount rows starting at index, using the value index has after the
        // header step.
        for (int num = index; num < index + rowCount; num++)
        {
            DataRow dataRow = table.NewRow();
            track = this.Cells().FindOrInsertBlock(num, true, false);
            // When no row block is returned, the new DataRow is never added, so that sheet row
            // produces no table row at all.
            if (track == null)
            {
                continue;
            }
            for (int num2 = columnFirst; num2 < columnFirst + columnCount; num2++)
            {
                Cell record = track.FindEventAtOrAfter(num2);
                // A missing cell leaves the column unassigned in the DataRow, which gets that
                // column's default value when the row is added.
                if (record == null)
                {
                    continue;
                }
                // Sheet columns map to table columns by offset: sheet column columnFirst goes into
                // table column 0.
                DataColumn column = table.Columns[num2 - columnFirst];
                if (record.ValueKind() == ValueKind8.Blank)
                {
                    // A blank cell is accepted only if the column allows DBNull or is itself typed
                    // DBNull; otherwise the fill stops with the cell's address in the message.
                    if (!column.AllowDBNull && Type.GetTypeCode(column.DataType) != TypeCode.DBNull)
                    {
                        throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                    }
                    continue;
                }
                TypeCode code = Type.GetTypeCode(column.DataType);
                switch (code)
                {
                    case TypeCode.Boolean:
                        {
                            ValueKind8 valueType = record.ValueKind();
                            if (valueType != ValueKind8.Boolean)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            dataRow[num2 - columnFirst] = record.ToBoolean();
                            break;
                        }
                    case TypeCode.Char:
                        {
                            // Char columns take only string cells of exactly one character; other
                            // kinds or lengths are skipped silently instead of throwing.
                            if (record.ValueKind() != ValueKind8.String)
                            {
                                break;
                            }
                            string stringValue = record.DisplayText();
                            if (stringValue.Length == 1)
                            {
                                dataRow[num2 - columnFirst] = stringValue[0];
                            }
                            break;
                        }
                    case TypeCode.Int16:
                        {
                            ValueKind8 valueType = record.ValueKind();
                            if (valueType != ValueKind8.Number && valueType != ValueKind8.DateTime)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            double value = record.ToDouble();
                            // The negated comparisons also reject NaN, because every comparison
                            // with NaN is false. The cast test rejects fractions, so 3.5 fails
                            // because (short)3.5 is 3. 40000 fails the upper bound.
                            if (!(value <= 32767d) || !(value >= -32768d) || value != (short)value)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            dataRow[num2 - columnFirst] = (short)value;
                            break;
                        }
                    case TypeCode.Int32:
                        {
                            ValueKind8 valueType = record.ValueKind();
                            if (valueType != ValueKind8.Number && valueType != ValueKind8.DateTime)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            double value = record.ToDouble();
                            // This uses the same range, NaN and whole-number checks as Int16,
                            // applied to the Int32 bounds.
                            if (!(value <= 2147483647d) || !(value >= -2147483648d) || value != (int)value)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            dataRow[num2 - columnFirst] = (int)value;
                            break;
                        }
                    case TypeCode.Int64:
                        {
                            ValueKind8 valueType = record.ValueKind();
                            if (valueType != ValueKind8.Number && valueType != ValueKind8.DateTime)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            double value = record.ToDouble();
                            // This uses the same checks again, with the bounds written as doubles
                            // near the Int64 limits.
                            if (!(value <= 9.2233720368547758E+18) || !(value >= -9.2233720368547758E+18) || value != (long)value)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            dataRow[num2 - columnFirst] = (long)value;
                            break;
                        }
                    case TypeCode.Double:
                        {
                            ValueKind8 valueType = record.ValueKind();
                            if (valueType != ValueKind8.Number && valueType != ValueKind8.DateTime)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            dataRow[num2 - columnFirst] = record.ToDouble();
                            break;
                        }
                    case TypeCode.Decimal:
                        {
                            ValueKind8 valueType = record.ValueKind();
                            if (valueType != ValueKind8.Number && valueType != ValueKind8.DateTime)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            double value = record.ToDouble();
                            // Decimal columns get only a range check and no whole-number check, so
                            // fractional values pass and are converted by the decimal cast.
                            if (!(value <= 7.9228162514264338E+28) || !(value >= -7.9228162514264338E+28))
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            dataRow[num2 - columnFirst] = (decimal)value;
                            break;
                        }
                    case TypeCode.DateTime:
                        {
                            ValueKind8 valueType = record.ValueKind();
                            if (valueType != ValueKind8.Number && valueType != ValueKind8.DateTime)
                            {
                                throw new CriteriaException(StatusCode.InvalidValue, "Wrong_Value" + record.Address() + "' ");
                            }
                            // DateTime columns accept numeric cells as well as date cells, and
                            // both are converted through DateValue.
                            dataRow[num2 - columnFirst] = record.DateValue();
                            break;
                        }
                    case TypeCode.String:
                        // String columns accept a cell of any kind and store its displayed text.
                        dataRow[num2 - columnFirst] = record.DisplayText();
                        break;
                }
            }
            // Column types not handled by the switch, such as Single or Byte, leave their cells
            // unassigned. The row is still added.
            table.Rows.Add(dataRow);
        }
    }

    /// <summary>
    /// Validates the counts and bounds the same way FillTable does. Without a header it returns
    /// ReadRecords' table unchanged. With a header, the range's first row supplies the column names
    /// and the remaining rows become the data.
    /// </summary>
    public DataTable CreateTable(int row, int column, int rows, int columns, bool header)
    {
        if (rows == 0 || columns == 0)
        {
            throw new ArgumentException("Wrong_Count");
        }
        SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rows - 1, column + columns - 1);
        Track track = null;
        if (!header)
        {
            return this.ReadRecords(row, column, rows, columns);
        }
        DataTable dataTable;
        // When the range holds only the header row (rows == 1), or starts at row 0xfffff, the
        // result has columns but no rows. Each column is still added when the header row is
        // missing, so it keeps the default name DataTable gives it.
        if (row == 0xfffff || rows == 1)
        {
            dataTable = new DataTable();
            track = this.Cells().FindOrInsertBlock(row, true, false);
            for (int num2 = column; num2 < column + columns; num2++)
            {
                DataColumn column2 = dataTable.Columns.Add();
                if (track == null)
                {
                    continue;
                }
                Cell record = track.FindEventAtOrAfter(num2);
                if (record != null)
                {
                    column2.ColumnName = record.DisplayText();
                }
            }
            return dataTable;
        }
        // The data comes from the rows below the header, so a range of 5 rows yields up to 4 data
        // rows read from row + 1.
        dataTable = this.ReadRecords(row + 1, column, rows - 1, columns);
        int index = 0;
        track = this.Cells().FindOrInsertBlock(row, true, false);
        for (int num2 = column; num2 < column + columns; num2++)
        {
            DataColumn column2 = dataTable.Columns[index];
            // The row block is looked up once, before the loop, so when it is null no column is
            // renamed and every name from ReadRecords stays.
            if (track == null)
            {
                continue;
            }
            Cell record = track.FindEventAtOrAfter(num2);
            // A header cell that is missing keeps the name ReadRecords gave that column. The index
            // still advances, so the remaining header cells stay aligned with their columns.
            if (record != null)
            {
                column2.ColumnName = record.DisplayText();
            }
            index++;
        }
        return dataTable;
    }
}
