internal partial class SheetDataWriter : System.Collections.IEnumerable {
    /// <summary>
    /// Reads rowCount sheet rows into the existing table, where columns[n] is the sheet column that
    /// feeds table column n. This means columns.Length must not exceed table.Columns.Count. Rows
    /// with no track are skipped entirely, so the table may gain fewer than rowCount rows.
    /// </summary>
    public void FillRows(System.Data.DataTable table, int firstRow, int[] columns, int rowCount, bool hasHeaders, bool ignoreErrors) {
        int stringKey = 17;
        bool throwOnError = !ignoreErrors;
        if (rowCount == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
        }
        if (table.Columns.Count == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
        }
        Track track = null;
        // The header row's display text renames the table columns. Setting a ColumnName that
        // another column already has throws DuplicateNameException from System.Data.
        if (hasHeaders) {
            track = GetCellStore().FindTrack(firstRow, true, false);
            if (track != null) {
                for (int c = 0; c < columns.Length; c++) {
                    System.Data.DataColumn column = table.Columns[c];
                    Cell3 header = track.FindAt(columns[c]);
                    if (header != null) {
                        column.ColumnName = header.GetDisplayText();
                    }
                }
            }
            // The header row counts as the first row but not toward rowCount. For example,
            // firstRow 5, rowCount 3 with headers reads data rows 6, 7 and 8.
            firstRow++;
        }
        for (int i = firstRow; i < firstRow + rowCount; i++) {
            // The new row is only added at the end of the inner loop. A `continue` here for a
            // missing track drops it, unlike CreateTable, which keeps empty rows.
            System.Data.DataRow row = table.NewRow();
            track = GetCellStore().FindTrack(i, true, false);
            if (track == null) {
                continue;
            }
            for (int n = 0; n < columns.Length; n++) {
                Cell3 cell = track.FindAt(columns[n]);
                if (cell == null) {
                    continue;
                }
                bool invalid = false;
                // A blank cell is acceptable only for a nullable column. The field then keeps the
                // value NewRow gave it. A non-nullable column marks the cell invalid.
                if (cell.ValueType() == CellType2.Blank) {
                    if (table.Columns[n].AllowDBNull) {
                        continue;
                    }
                    if (System.Type.GetTypeCode(table.Columns[n].DataType) == System.TypeCode.DBNull) {
                        continue;
                    }
                    invalid = true;
                } else {
                    CellType2 valueType;
                    // Column types not listed below fall through the switch. Their fields stay
                    // unset and are not flagged invalid.
                    switch (System.Type.GetTypeCode(table.Columns[n].DataType)) {
                    case System.TypeCode.Boolean:
                        if (cell.ValueType() == CellType2.Boolean) {
                            row[n] = cell.ResolveBool();
                        } else {
                            invalid = true;
                        }
                        break;
                    case System.TypeCode.Char:
                        // The value is written only when the cell is a String holding exactly one
                        // character.
                        if (cell.ValueType() == CellType2.String) {
                            string text = cell.GetDisplayText();
                            if (text.Length == 1) {
                                row[n] = text[0];
                            }
                        }
                        break;
                    case System.TypeCode.Int16:
                        valueType = cell.ValueType();
                        if (valueType == CellType2.Number || valueType == CellType2.Formula) {
                            double value = cell.ConvertToDouble();
                            // The range test runs before the cast because && short-circuits. The
                            // equality then rejects fractions. For example, 3.5 casts to 3, so 3.5
                            // != 3 and the cell is invalid, while 40000 fails the range test.
                            if (value <= 32767d && value >= -32768d && value == (short)value) {
                                row[n] = (short)value;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case System.TypeCode.Int32:
                        valueType = cell.ValueType();
                        if (valueType == CellType2.Number || valueType == CellType2.Formula) {
                            double value = cell.ConvertToDouble();
                            if (value <= 2.147483647e+09 && value >= -2.147483648e+09 && value == (int)value) {
                                row[n] = (int)value;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case System.TypeCode.Int64:
                        valueType = cell.ValueType();
                        if (valueType == CellType2.Number || valueType == CellType2.Formula) {
                            double value = cell.ConvertToDouble();
                            // The same range-then-integral test as the Int16 and Int32 cases, with
                            // bounds for long.
                            if (value <= 9.223372036854776e+18 && value >= -9.223372036854776e+18 && value == (long)value) {
                                row[n] = (long)value;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case System.TypeCode.Double:
                        valueType = cell.ValueType();
                        if (valueType == CellType2.Number || valueType == CellType2.Formula) {
                            row[n] = cell.ConvertToDouble();
                        } else {
                            invalid = true;
                        }
                        break;
                    case System.TypeCode.Decimal:
                        valueType = cell.ValueType();
                        if (valueType == CellType2.Number || valueType == CellType2.Formula) {
                            double value = cell.ConvertToDouble();
                            // The bounds check is only on magnitude. Fractional values pass and
                            // are converted as-is, so 2.5 becomes 2.5m.
                            if (value <= 7.922816251426434e+28 && value >= -7.922816251426434e+28) {
                                row[n] = (decimal)value;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case System.TypeCode.DateTime:
                        valueType = cell.ValueType();
                        if (valueType == CellType2.Number || valueType == CellType2.Formula) {
                            // Dates are accepted only from Number or Formula cells. The conversion
                            // is left to the cell's AsDateTime.
                            row[n] = cell.AsDateTime();
                        } else {
                            invalid = true;
                        }
                        break;
                    case System.TypeCode.String:
                        // Any non-blank cell type is accepted here as its display text, so the
                        // String case never sets invalid.
                        row[n] = cell.GetDisplayText();
                        break;
                    }
                }
                // With ignoreErrors set, an invalid field is left unset and the row is still
                // added. Otherwise the exception message includes the offending cell's address.
                if (invalid && throwOnError) {
                    throw new RecordException(ErrorCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey) + cell.Address() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
                }
            }
            table.Rows.Add(row);
        }
    }
    /// <summary>
    /// Builds a new table of string columns covering the rectangle. Sheet column firstColumn + k
    /// maps to table column k. For example, firstColumn 3, columnCount 2 puts sheet columns 3 and 4
    /// in table columns 0 and 1.
    /// </summary>
    public System.Data.DataTable CreateTable(int firstRow, int firstColumn, int rowCount, int columnCount) {
        int stringKey = 12;
        if (rowCount == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
        }
        if (columnCount == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
        }
        // The last row and column are inclusive. For example, firstRow 10, rowCount 5 gives last
        // row 14.
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
        System.Data.DataTable table = new System.Data.DataTable();
        for (int b = firstColumn; b < firstColumn + columnCount; b++) {
            // Columns.Add() without a name gets a default name generated by DataColumnCollection.
            table.Columns.Add();
            table.Columns[b - firstColumn].DataType = typeof(string);
        }
        Track track = null;
        for (int d = firstRow; d < firstRow + rowCount; d++) {
            System.Data.DataRow row = table.NewRow();
            // The row is added before the track lookup. Missing tracks therefore still produce an
            // empty row, so the table always has exactly rowCount rows.
            table.Rows.Add(row);
            track = GetCellStore().FindTrack(d, true, false);
            if (track == null) {
                continue;
            }
            for (int g = firstColumn; g < firstColumn + columnCount; g++) {
                Cell3 cell = track.FindAt(g);
                if (cell != null) {
                    row[g - firstColumn] = cell.GetDisplayText();
                }
            }
        }
        return table;
    }
    /// <summary>
    /// Treats firstRow as a header row when hasHeaders is set. Without headers it delegates
    /// straight to CreateTable.
    /// </summary>
    public System.Data.DataTable CreateTableWithColumns(int firstRow, int firstColumn, int rowCount, int columnCount, bool hasHeaders) {
        int stringKey = 1;
        if (rowCount == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
        }
        if (columnCount == 0) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", stringKey));
        }
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
        if (!hasHeaders) {
            return CreateTable(firstRow, firstColumn, rowCount, columnCount);
        }
        System.Data.DataTable table;
        // For this specific firstRow value, only the header row is read. The columns are named but
        // keep their default DataType, and no rows are returned.
        if (firstRow == 1048575) {
            table = new System.Data.DataTable();
            for (int b = firstColumn; b < firstColumn + columnCount; b++) {
                System.Data.DataColumn column = table.Columns.Add();
                Cell3 header = GetCellAtWithFlag(firstRow, b, false);
                // Only String-kind cells supply a name. Other header cells leave the default
                // column name.
                if (header.ValueKind() == CellKind6.String) {
                    column.ColumnName = header.GetDisplayText();
                }
            }
            return table;
        }
        // A range holding only the header row yields an empty table with string columns.
        if (rowCount <= 1) {
            table = new System.Data.DataTable();
            for (int e = firstColumn; e < firstColumn + columnCount; e++) {
                table.Columns.Add();
                table.Columns[e - firstColumn].DataType = typeof(string);
            }
        } else {
            // The data rows start after the header. For example, firstRow 2, rowCount 4 fills the
            // table from sheet rows 3 to 5.
            table = CreateTable(firstRow + 1, firstColumn, rowCount - 1, columnCount);
        }
        // g is the table column index, kept in step with sheet column i.
        int g = 0;
        for (int i = firstColumn; i < firstColumn + columnCount; i++) {
            System.Data.DataColumn column = table.Columns[g];
            Cell3 header = GetCellAtWithFlag(firstRow, i, false);
            if (header.ValueKind() == CellKind6.String) {
                column.ColumnName = header.GetDisplayText();
            }
            g++;
        }
        return table;
    }
    /// <summary>
    /// The returned count comes from RecordFiller.Fill, which writes into this sheet starting at
    /// firstRow and firstColumn.
    /// </summary>
    public int FillFromSource(DataRecordBase source, int firstRow, int firstColumn, ParsedRecord record) {
        return RecordFiller.Fill(source, this, firstRow, firstColumn, record);
    }
    public int FillFromTable(System.Data.DataTable table, int firstRow, int firstColumn, ParsedRecord record) {
        // The table is wrapped in a DataTableCursor so that the same RecordFiller path as
        // FillFromSource handles it.
        DataRecordBase source = new DataTableCursor(table);
        return RecordFiller.Fill(source, this, firstRow, firstColumn, record);
    }
}
