/*
 * Copies a rectangular block of spreadsheet cells into an existing DataTable, making one new
 * DataRow per sheet row and converting each cell to the type of its matching DataColumn. The
 * table's column count sets the block width, so the table must already have its columns defined.
 * With columnHeaders set, the first sheet row renames the columns instead of becoming data. Values
 * that do not fit the column type either raise CriteriaException or are left unset, depending on
 * skipInvalidValues.
 */
using System;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Allocator : System.Collections.IEnumerable
{
    public void FillDataTable(DataTable table, int firstRow, int firstColumn, int rowCount, bool columnHeaders, bool skipInvalidValues)
    {
        // The same key is passed with every message lookup below.
        int stringKey = 6;
        if(rowCount == 0) {
            throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
        }

        // The width comes from the table, not from a parameter: a table with three columns reads
        // three sheet columns starting at firstColumn.
        int columnCount = table.Columns.Count;
        if(columnCount == 0) {
            throw new ArgumentException(RecordTableEnumerator.b("", stringKey));
        }

        // Bounds are checked against the original firstRow, before a header row shifts it.
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);

        bool throwOnInvalid = !skipInvalidValues;
        Track track = null;

        // Example: with firstRow 3, rowCount 2 and headers on, names come from row 3, and then
        // data rows 4 and 5 are read, because the loop bound below uses the incremented firstRow.
        if(columnHeaders) {
            track = Cells().FindOrInsertBlock(firstRow, true, false);
            if(track != null) {
                for(int index = 0; index < columnCount; index++) {
                    DataColumn headerColumn = table.Columns[index];
                    Cell header = track.FindEventAtOrAfter(index + firstColumn);
                    // Columns whose header cell is missing keep their existing names.
                    if(header != null) {
                        headerColumn.ColumnName = header.DisplayText();
                    }
                }
            }
            firstRow++;
        }

        for(int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++) {
            DataRow dataRow = table.NewRow();
            track = Cells().FindOrInsertBlock(rowIndex, true, false);
            // A row with no track is skipped before table.Rows.Add, so it adds no DataRow to the
            // table.
            if(track == null) {
                continue;
            }

            for(int column = firstColumn; column < firstColumn + columnCount; column++) {
                Cell cell = track.FindEventAtOrAfter(column);
                // A missing cell leaves its field at the new row's default and is never reported
                // as invalid.
                if(cell == null) {
                    continue;
                }

                DataColumn dataColumn = table.Columns[column - firstColumn];
                ValueKind8 kind = cell.ValueKind();
                bool invalid = false;

                // A blank cell writes nothing and is flagged only when the column rejects DBNull
                // and is not itself typed DBNull.
                if(kind == ValueKind8.Blank) {
                    invalid = !dataColumn.AllowDBNull && Type.GetTypeCode(dataColumn.DataType) != TypeCode.DBNull;
                } else {
                    switch(Type.GetTypeCode(dataColumn.DataType)) {
                    case TypeCode.Boolean:
                        if(kind == ValueKind8.Boolean) {
                            dataRow[column - firstColumn] = cell.ToBoolean();
                        } else {
                            invalid = true;
                        }
                        break;
                    // Only a one-character string is stored; other strings and other kinds leave
                    // the field unset without flagging it.
                    case TypeCode.Char:
                        if(kind == ValueKind8.String) {
                            string text = cell.DisplayText();
                            if(text.Length == 1) {
                                dataRow[column - firstColumn] = text[0];
                            }
                        }
                        break;
                    case TypeCode.Int16:
                        if(kind == ValueKind8.Number || kind == ValueKind8.Formula) {
                            double shortValue = cell.ToDouble();
                            // The value must be in range and whole: 40000 exceeds 32767, and 3.5
                            // casts to 3, which differs from 3.5, so both are flagged.
                            if(shortValue <= short.MaxValue && shortValue >= short.MinValue && shortValue == (short)shortValue) {
                                dataRow[column - firstColumn] = (short)shortValue;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case TypeCode.Int32:
                        if(kind == ValueKind8.Number || kind == ValueKind8.Formula) {
                            double intValue = cell.ToDouble();
                            // This is the same whole-number test as for Int16, using int limits.
                            if(intValue <= int.MaxValue && intValue >= int.MinValue && intValue == (int)intValue) {
                                dataRow[column - firstColumn] = (int)intValue;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case TypeCode.Int64:
                        if(kind == ValueKind8.Number || kind == ValueKind8.Formula) {
                            double longValue = cell.ToDouble();
                            if(longValue <= long.MaxValue && longValue >= long.MinValue && longValue == (long)longValue) {
                                dataRow[column - firstColumn] = (long)longValue;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case TypeCode.Double:
                        if(kind == ValueKind8.Number || kind == ValueKind8.Formula) {
                            dataRow[column - firstColumn] = cell.ToDouble();
                        } else {
                            invalid = true;
                        }
                        break;
                    case TypeCode.Decimal:
                        if(kind == ValueKind8.Number || kind == ValueKind8.Formula) {
                            double decimalValue = cell.ToDouble();
                            // Only the range is checked here, so fractions are kept; for example,
                            // 2.75 is stored as 2.75m.
                            if(decimalValue <= (double)decimal.MaxValue && decimalValue >= (double)decimal.MinValue) {
                                dataRow[column - firstColumn] = (decimal)decimalValue;
                            } else {
                                invalid = true;
                            }
                        } else {
                            invalid = true;
                        }
                        break;
                    case TypeCode.DateTime:
                        if(kind == ValueKind8.Number || kind == ValueKind8.Formula) {
                            // Number and formula cells are converted through DateValue; string
                            // cells are flagged.
                            dataRow[column - firstColumn] = cell.DateValue();
                        } else {
                            invalid = true;
                        }
                        break;
                    // Any non-blank kind is accepted and stored as its display text.
                    case TypeCode.String:
                        dataRow[column - firstColumn] = cell.DisplayText();
                        break;
                    // Column types not listed here are left unset and not flagged.
                    default:
                        break;
                    }
                }

                // With skipInvalidValues true, the flag is ignored and the field stays unset;
                // otherwise the message includes the cell's address.
                if(invalid && throwOnInvalid) {
                    throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("", stringKey) + cell.Address() +
                            RecordTableEnumerator.b("", stringKey));
                }
            }

            // The row is added even when some of its fields were left unset.
            table.Rows.Add(dataRow);
        }
    }
}
