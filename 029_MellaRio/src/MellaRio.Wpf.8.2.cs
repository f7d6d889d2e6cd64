internal partial class SheetDataWriter : System.Collections.IEnumerable {
    /// <summary>
    /// Fills the DataTable with cell values read from sheet rows, mapping the table column at each
    /// position i to the sheet column columnIndexes[i]. The table's columns must already exist with
    /// their data types set, because each column's type decides how its cell is converted or
    /// rejected.
    /// </summary>
    public void LoadRecords(System.Data.DataTable table, int firstRow, int[] columnIndexes, int rowCount, bool hasHeader) {
        // A zero row count is rejected before any row is read.
        if (rowCount == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        // A table with no columns is rejected, since there would be nowhere to put the values.
        if (table.Columns.Count == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        Track track = null;
        // When a header row is present, its display texts rename the table columns, and the data
        // then starts one row lower.
        if (hasHeader) {
            track = GetCellStore().GetTrack(firstRow, true, false);
            if (track != null) {
                // Only positions that have a header cell get renamed; the other columns keep their
                // existing names.
                for (int index = 0; index < columnIndexes.Length; index++) {
                    System.Data.DataColumn column = table.Columns[index];
                    Cell3 header = track.FindAt(columnIndexes[index]);
                    if (header != null) {
                        column.ColumnName = header.GetDisplayText();
                    }
                }
            }
            // Example: firstRow 5, rowCount 3 and hasHeader true reads the header from row 5 and
            // data from rows 6, 7 and 8, so rowCount counts data rows only.
            firstRow++;
        }
        for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++) {
            System.Data.DataRow row = table.NewRow();
            // The new row is added only after this lookup succeeds, so a sheet row with no track
            // adds nothing to the table.
            track = GetCellStore().GetTrack(rowIndex, true, false);
            if (track == null) {
                continue;
            }
            // A missing cell leaves that field at the column's default value instead of raising an
            // error.
            for (int index = 0; index < columnIndexes.Length; index++) {
                Cell3 cell = track.FindAt(columnIndexes[index]);
                if (cell == null) {
                    continue;
                }
                // A blank cell is accepted only when the column allows DBNull or is itself of type
                // DBNull; in either case the field is left unset.
                if (cell.ValueType() == CellType2.Blank) {
                    if (!table.Columns[index].AllowDBNull && System.Type.GetTypeCode(table.Columns[index].DataType) != System.TypeCode.DBNull) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    continue;
                }
                CellType2 type;
                // The conversion is chosen by the column's declared type, not by the cell's type;
                // a cell whose type does not fit the column throws a RecordException carrying the
                // cell's address.
                System.TypeCode typeCode = System.Type.GetTypeCode(table.Columns[index].DataType);
                switch (typeCode) {
                // Boolean columns accept only Boolean cells, so a formula cell is rejected here
                // even though the numeric columns accept formulas.
                case System.TypeCode.Boolean:
                    type = cell.ValueType();
                    if (type != CellType2.Boolean) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    row[index] = cell.ResolveBool();
                    break;
                // A Char field is filled only from a string cell of exactly one character; any
                // other cell leaves the field unset without an error.
                case System.TypeCode.Char:
                    if (cell.ValueType() == CellType2.String) {
                        string text = cell.GetDisplayText();
                        if (text.Length == 1) {
                            row[index] = text[0];
                        }
                    }
                    break;
                // Integer columns take numeric or formula cells and require a whole number within
                // the type's range.
                case System.TypeCode.Int16:
                    type = cell.ValueType();
                    if (type != CellType2.Number && type != CellType2.Formula) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    double shortValue = cell.ConvertToDouble();
                    // The cast round trip rejects fractions: 3.5 casts to 3, which differs from
                    // 3.5, so it throws, while 40000.0 fails the range test first.
                    if (shortValue <= 32767.0 && shortValue >= -32768.0 && shortValue == (short)shortValue) {
                        row[index] = (short)shortValue;
                    }
                    else {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    break;
                // Same rule as Int16 with the Int32 bounds, so 2147483648.0 is rejected.
                case System.TypeCode.Int32:
                    type = cell.ValueType();
                    if (type != CellType2.Number && type != CellType2.Formula) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    double intValue = cell.ConvertToDouble();
                    if (intValue <= 2147483647.0 && intValue >= -2147483648.0 && intValue == (int)intValue) {
                        row[index] = (int)intValue;
                    }
                    else {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    break;
                // Same rule as the other integer columns, using bounds written as doubles near the
                // long limits.
                case System.TypeCode.Int64:
                    type = cell.ValueType();
                    if (type != CellType2.Number && type != CellType2.Formula) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    double longValue = cell.ConvertToDouble();
                    if (longValue <= 9.223372036854776e+18 && longValue >= -9.223372036854776e+18 && longValue == (long)longValue) {
                        row[index] = (long)longValue;
                    }
                    else {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    break;
                // Double columns copy the numeric value with no range or whole-number check.
                case System.TypeCode.Double:
                    type = cell.ValueType();
                    if (type != CellType2.Number && type != CellType2.Formula) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    row[index] = cell.ConvertToDouble();
                    break;
                // Decimal columns check the range but not for fractions, so 2.75 is stored as
                // 2.75.
                case System.TypeCode.Decimal:
                    type = cell.ValueType();
                    if (type != CellType2.Number && type != CellType2.Formula) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    double decimalValue = cell.ConvertToDouble();
                    // The bounds sit near decimal's largest magnitude; a value beyond them throws
                    // here.
                    if (decimalValue <= 7.922816251426434e+28 && decimalValue >= -7.922816251426434e+28) {
                        row[index] = (decimal)decimalValue;
                    }
                    else {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    break;
                // Date columns take the cell's numeric value and let AsDateTime turn it into a
                // DateTime.
                case System.TypeCode.DateTime:
                    type = cell.ValueType();
                    if (type != CellType2.Number && type != CellType2.Formula) {
                        throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + (cell.Address()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                    }
                    row[index] = cell.AsDateTime();
                    break;
                // A String column takes the display text of any non-blank cell, whatever the
                // cell's own type.
                case System.TypeCode.String:
                    row[index] = cell.GetDisplayText();
                    break;
                // Columns of any other type, such as Byte or Single, are left unset for every
                // cell.
                default:
                    break;
                }
            }
            // Each row is added even when some or all of its fields were skipped above.
            table.Rows.Add(row);
        }
    }
}
