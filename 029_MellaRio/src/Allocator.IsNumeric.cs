/*
 * Copies a block of worksheet cells into a DataTable, converting each cell to the type of its
 * target column. FillTable can first take column names from a header row. It then walks rowCount
 * rows and adds one DataRow for each row whose cell track is found. Numeric targets go through
 * ReadNumber, which accepts only cells that IsNumeric approves. Any mismatch throws the exception
 * built by CreateConversionError, which carries the cell's address.
 */
using System;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Allocator
{
    /// <summary>
    /// columnIndexes[i] is the sheet column feeding dataTable.Columns[i], so the table needs at
    /// least columnIndexes.Length columns.
    /// </summary>
    public void FillTable(DataTable dataTable, int firstRow, int[] columnIndexes, int rowCount, bool columnNamesInFirstRow)
    {
        if (rowCount == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 16));
        if (dataTable.Columns.Count == 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 16));

        Track recordTable = null;
        if (columnNamesInFirstRow)
        {
            recordTable = Cells().FindOrInsertBlock(firstRow, true, false);
            if (recordTable != null)
            {
                for (int i = 0; i < columnIndexes.Length; i++)
                {
                    DataColumn column = dataTable.Columns[i];
                    Cell header = recordTable.FindEventAtOrAfter(columnIndexes[i]);
                    // With no cell found, the column keeps its existing name.
                    if (header != null)
                        column.ColumnName = header.DisplayText();
                }
            }
            // The header row is consumed, so data starts one row lower while rowCount still counts
            // only data rows: firstRow 0 with rowCount 3 reads rows 1 to 3.
            firstRow++;
        }

        for (int rowIndex = firstRow; rowIndex < firstRow + rowCount; rowIndex++)
        {
            DataRow dataRow = dataTable.NewRow();
            recordTable = Cells().FindOrInsertBlock(rowIndex, true, false);
            // The row is skipped without being added, so the table can get fewer than rowCount
            // rows.
            if (recordTable == null)
                continue;

            for (int columnIndex = 0; columnIndex < columnIndexes.Length; columnIndex++)
            {
                Cell tsq = recordTable.FindEventAtOrAfter(columnIndexes[columnIndex]);
                // A missing cell leaves that field at the DataRow's default.
                if (tsq == null)
                    continue;

                DataColumn column = dataTable.Columns[columnIndex];
                if (tsq.ValueKind() == ValueKind8.Blank)
                {
                    // A blank stays unset only if the column allows DBNull or is itself typed
                    // DBNull; otherwise it is a conversion error.
                    if (!column.AllowDBNull && Type.GetTypeCode(column.DataType) != TypeCode.DBNull)
                        throw CreateConversionError(tsq);
                    continue;
                }

                switch (Type.GetTypeCode(column.DataType))
                {
                    case TypeCode.Boolean:
                        if (tsq.ValueKind() != ValueKind8.Boolean)
                            throw CreateConversionError(tsq);
                        dataRow[columnIndex] = tsq.ToBoolean();
                        break;
                    case TypeCode.Char:
                        // Only a one-character string is stored; any other cell leaves the field
                        // unset without an error.
                        if (tsq.ValueKind() == ValueKind8.String)
                        {
                            string text = tsq.DisplayText();
                            if (text.Length == 1)
                                dataRow[columnIndex] = text[0];
                        }
                        break;
                    case TypeCode.Int16:
                    {
                        double d = ReadNumber(tsq);
                        // The negated comparisons also reject NaN, since every comparison with NaN
                        // is false. The cast check rejects fractions: 3.5 casts to 3 and fails,
                        // while 3.0 passes.
                        if (!(d <= short.MaxValue) || !(d >= short.MinValue) || d != (short)d)
                            throw CreateConversionError(tsq);
                        dataRow[columnIndex] = (short)d;
                        break;
                    }
                    case TypeCode.Int32:
                    {
                        double d = ReadNumber(tsq);
                        if (!(d <= int.MaxValue) || !(d >= int.MinValue) || d != (int)d)
                            throw CreateConversionError(tsq);
                        dataRow[columnIndex] = (int)d;
                        break;
                    }
                    case TypeCode.Int64:
                    {
                        double d = ReadNumber(tsq);
                        // The bounds are the long range written as doubles.
                        if (!(d <= 9.2233720368547758E+18) || !(d >= -9.2233720368547758E+18) || d != (long)d)
                            throw CreateConversionError(tsq);
                        dataRow[columnIndex] = (long)d;
                        break;
                    }
                    case TypeCode.Double:
                        dataRow[columnIndex] = ReadNumber(tsq);
                        break;
                    case TypeCode.Decimal:
                    {
                        double d = ReadNumber(tsq);
                        // Only the range is checked, so fractional values are kept.
                        if (!(d <= 7.922816251426434E+28) || !(d >= -7.922816251426434E+28))
                            throw CreateConversionError(tsq);
                        dataRow[columnIndex] = (decimal)d;
                        break;
                    }
                    case TypeCode.DateTime:
                        if (!IsNumeric(tsq))
                            throw CreateConversionError(tsq);
                        dataRow[columnIndex] = tsq.DateValue();
                        break;
                    case TypeCode.String:
                        // Any non-blank cell kind is accepted here; type codes without a case
                        // leave the field unset.
                        dataRow[columnIndex] = tsq.DisplayText();
                        break;
                }
            }

            dataTable.Rows.Add(dataRow);
        }
    }

    private static bool IsNumeric(Cell cell)
    {
        ValueKind8 kind = cell.ValueKind();
        // Formula cells pass alongside plain numbers.
        return kind == ValueKind8.Number || kind == ValueKind8.Formula;
    }

    private static double ReadNumber(Cell cell)
    {
        if (!IsNumeric(cell))
            throw CreateConversionError(cell);
        return cell.ToDouble();
    }

    /// <summary>
    /// Returns rather than throws, so callers write throw themselves; the status is always
    /// InvalidData.
    /// </summary>
    private static CriteriaException CreateConversionError(Cell cell)
    {
        return new CriteriaException(StatusCode.InvalidData, RecordTableEnumerator.b("", 16) + cell.Address() + RecordTableEnumerator.b("", 16));
    }
}
