/*
 * Copies a rectangular block of worksheet cells into ADO.NET DataTables. FillTable writes into an
 * existing table: the table's column count sets the block width, the first row can optionally
 * supply column names, and each cell is converted to its column's declared type, with a
 * RecordException from ConversionError on any mismatch. CreateTable builds a new table by handing
 * the cell reading to ReadRange, then naming the columns from the header row. Both methods check
 * the range bounds with SpreadsheetUtilities.ValidateRangeBounds before reading, and they fetch
 * rows through GetCellStore().GetTrack.
 */
using System;
using System.Collections;
using System.Data;

internal partial class SheetDataWriter : IEnumerable
{
    public void FillTable(DataTable dt, int index, int firstColumn, int rowCount, bool exportHeader)
    {
        var columnsCount = dt.Columns.Count;
        // A zero rowCount or a table with no columns is rejected here; a negative rowCount is not
        // caught here and is left to ValidateRangeBounds.
        if (rowCount == 0 || columnsCount == 0)
            throw new ArgumentException("lastColumn should be greater than 0.");

        // Bounds are inclusive: index 5, rowCount 3, firstColumn 2 and 4 columns pass rows 5 to 7
        // and columns 2 to 5.
        SpreadsheetUtilities.ValidateRangeBounds(index, firstColumn, index + rowCount - 1, firstColumn + columnsCount - 1);

        if (exportHeader)
        {
            var columnIndex = 0;
            while (columnIndex < columnsCount)
            {
                var column = dt.Columns[columnIndex];
                var header = GetCellAtWithFlag(index, columnIndex + firstColumn, false);
                // This overwrites whatever name the column already had with the header cell's
                // display text.
                column.ColumnName = header.GetDisplayText();
                columnIndex++;
            }
            // The header row is consumed, so data starts one row lower, while rowCount still
            // counts the data rows read after it.
            index++;
        }

        Track current = null;
        for (int row = index; row < index + rowCount; row++)
        {
            var newrow = dt.NewRow();
            current = GetCellStore().GetTrack(row, true, false);
            // With no track for this row, the prepared DataRow is dropped, so the table can end up
            // with fewer rows than rowCount.
            if (current == null)
                continue;

            for (int column = firstColumn; column < firstColumn + columnsCount; column++)
            {
                var cell = current.FindAt(column);
                // A missing cell leaves the field at the column's DefaultValue, which is DBNull
                // unless one was set.
                if (cell == null)
                    continue;

                var columnIndex = column - firstColumn;

                // A blank cell is skipped only if the column allows nulls or is DBNull-typed;
                // otherwise it is a conversion error.
                if (cell.ValueType() == CellType2.Blank)
                {
                    if (dt.Columns[columnIndex].AllowDBNull)
                        continue;
                    if (Type.GetTypeCode(dt.Columns[columnIndex].DataType) == TypeCode.DBNull)
                        continue;
                    throw ConversionError(cell);
                }

                var cType = Type.GetTypeCode(dt.Columns[columnIndex].DataType);
                var valueType = cell.ValueType();

                // Column types with no case here, such as Byte or Single, leave the field unset
                // without raising an error.
                switch (cType)
                {
                    case TypeCode.Boolean:
                        if (valueType != CellType2.Boolean)
                            throw ConversionError(cell);
                        newrow[columnIndex] = cell.ResolveBool();
                        break;
                    case TypeCode.Char:
                        if (valueType == CellType2.String)
                        {
                            var text = cell.GetDisplayText();
                            // Only a one-character string is taken; any other text or cell type
                            // leaves the field unset.
                            if (text.Length == 1)
                                newrow[columnIndex] = text[0];
                        }
                        break;
                    case TypeCode.Int16:
                        {
                            if (valueType != CellType2.Number && valueType != CellType2.Formula)
                                throw ConversionError(cell);
                            var value = cell.ConvertToDouble();
                            // The value must be in range and whole: 3.0 is stored as 3, while 3.5
                            // fails because (short)3.5 is 3, and 40000 fails as out of range.
                            if (value <= short.MaxValue && value >= short.MinValue && value == (short)value)
                                newrow[columnIndex] = (short)value;
                            else
                                throw ConversionError(cell);
                        }
                        break;
                    case TypeCode.Int32:
                        {
                            if (valueType != CellType2.Number && valueType != CellType2.Formula)
                                throw ConversionError(cell);
                            var value = cell.ConvertToDouble();
                            if (value <= int.MaxValue && value >= int.MinValue && value == (int)value)
                                newrow[columnIndex] = (int)value;
                            else
                                throw ConversionError(cell);
                        }
                        break;
                    case TypeCode.Int64:
                        {
                            if (valueType != CellType2.Number && valueType != CellType2.Formula)
                                throw ConversionError(cell);
                            var value = cell.ConvertToDouble();
                            if (value <= long.MaxValue && value >= long.MinValue && value == (long)value)
                                newrow[columnIndex] = (long)value;
                            else
                                throw ConversionError(cell);
                        }
                        break;
                    case TypeCode.Double:
                        if (valueType != CellType2.Number && valueType != CellType2.Formula)
                            throw ConversionError(cell);
                        newrow[columnIndex] = cell.ConvertToDouble();
                        break;
                    case TypeCode.Decimal:
                        {
                            if (valueType != CellType2.Number && valueType != CellType2.Formula)
                                throw ConversionError(cell);
                            var value = cell.ConvertToDouble();
                            // Only the range is checked, so fractional values such as 2.75 are
                            // kept.
                            if (value <= (double)decimal.MaxValue && value >= (double)decimal.MinValue)
                                newrow[columnIndex] = (decimal)value;
                            else
                                throw ConversionError(cell);
                        }
                        break;
                    case TypeCode.DateTime:
                        if (valueType != CellType2.Number && valueType != CellType2.Formula)
                            throw ConversionError(cell);
                        newrow[columnIndex] = cell.AsDateTime();
                        break;
                    case TypeCode.String:
                        // A string column accepts any cell type and stores its display text.
                        newrow[columnIndex] = cell.GetDisplayText();
                        break;
                }
            }
            // The row is added only after every column has been visited.
            dt.Rows.Add(newrow);
        }
    }

    private static RecordException ConversionError(Cell3 cell)
    {
        // The exception is only built here; callers throw it themselves.
        return new RecordException(ErrorCode.ConversionFailed, "Failed to convert the value of " + cell.Address() + " to the column type");
    }

    public DataTable CreateTable(int index, int firstColumn, int rowCount, int columnCount, bool exportHeader)
    {
        if (rowCount == 0 || columnCount == 0)
            throw new ArgumentException("lastColumn should be greater than 0.");

        SpreadsheetUtilities.ValidateRangeBounds(index, firstColumn, index + rowCount - 1, firstColumn + columnCount - 1);
        Track cellRecordCurrent = null;

        // Without a header row, ReadRange produces the whole table, columns included.
        if (!exportHeader)
            return ReadRange(index, firstColumn, rowCount, columnCount);

        DataTable dt;
        // When index is 1048575 or rowCount is 1, the result has only the columns, named from the
        // header row, and no data rows.
        if (index == 1048575 || rowCount == 1)
        {
            dt = new DataTable();
            cellRecordCurrent = GetCellStore().GetTrack(index, true, false);
            for (int i = firstColumn; i < firstColumn + columnCount; i++)
            {
                var column = dt.Columns.Add();
                // Columns are still added when the row has no track, so the table always has
                // columnCount columns, some with default names.
                if (cellRecordCurrent == null)
                    continue;
                var cell = cellRecordCurrent.FindAt(i);
                if (cell != null)
                    column.ColumnName = cell.GetDisplayText();
            }
            return dt;
        }

        // Data is read from the row below the header, which takes one row out of rowCount; this
        // assumes ReadRange returns at least columnCount columns.
        dt = ReadRange(index + 1, firstColumn, rowCount - 1, columnCount);
        var columnIndex = 0;
        cellRecordCurrent = GetCellStore().GetTrack(index, true, false);
        for (int i = firstColumn; i < firstColumn + columnCount; i++)
        {
            var column = dt.Columns[columnIndex];
            // If the header row has no track, every column keeps the name ReadRange gave it.
            if (cellRecordCurrent == null)
                continue;
            var cell = cellRecordCurrent.FindAt(i);
            if (cell != null)
                column.ColumnName = cell.GetDisplayText();
            // This advances only after a track was found, keeping the index in step with i across
            // the columns that get named.
            columnIndex++;
        }
        return dt;
    }
}
