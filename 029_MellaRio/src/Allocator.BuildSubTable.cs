using System;
using System.Collections;
using System.Data;

internal partial class Allocator : IEnumerable
{
    public void FillTable(DataTable dataTable, int firstRow, int[] columns, int count, bool columnNames, bool preserveTypes)
    {
        bool strict = !preserveTypes;
        if (count == 0)
        {
            throw new ArgumentException("Length must be greater than zero.");
        }
        if (dataTable.Columns.Count == 0)
        {
            throw new ArgumentException("Length must be greater than zero.");
        }
        Track track = null;
        if (columnNames)
        {
            track = this.Cells().FindOrInsertBlock(firstRow, true, false);
            if (track != null)
            {
                for (int j = 0; j < columns.Length; j++)
                {
                    DataColumn column = dataTable.Columns[j];
                    Cell cell = track.FindEventAtOrAfter(columns[j]);
                    if (cell != null)
                    {
                        column.ColumnName = cell.DisplayText();
                    }
                }
            }
            firstRow++;
        }
        for (int i = firstRow; i < firstRow + count; i++)
        {
            DataRow row = dataTable.NewRow();
            track = this.Cells().FindOrInsertBlock(i, true, false);
            if (track == null)
            {
                continue;
            }
            for (int j = 0; j < columns.Length; j++)
            {
                Cell source = track.FindEventAtOrAfter(columns[j]);
                if (source == null)
                {
                    continue;
                }
                bool invalid = false;
                ValueKind8 kind = source.ValueKind();
                TypeCode typeCode = Type.GetTypeCode(dataTable.Columns[j].DataType);
                if (kind == ValueKind8.Blank)
                {
                    invalid = !dataTable.Columns[j].AllowDBNull && (typeCode != TypeCode.DBNull);
                }
                else
                {
                    bool numeric = (kind == ValueKind8.Number) || (kind == ValueKind8.Formula);
                    switch (typeCode)
                    {
                        case TypeCode.Boolean:
                            if (kind == ValueKind8.Boolean)
                            {
                                row[j] = source.ToBoolean();
                            }
                            else
                            {
                                invalid = true;
                            }
                            break;

                        case TypeCode.Char:
                            if (kind == ValueKind8.String)
                            {
                                string text = source.DisplayText();
                                if (text.Length == 1)
                                {
                                    row[j] = text[0];
                                }
                            }
                            break;

                        case TypeCode.Int16:
                            if (numeric)
                            {
                                double num10 = source.ToDouble();
                                if ((num10 <= 32767.0) && (num10 >= -32768.0) && ((((short)num10)) == num10))
                                {
                                    row[j] = (short)num10;
                                }
                                else
                                {
                                    invalid = true;
                                }
                            }
                            else
                            {
                                invalid = true;
                            }
                            break;

                        case TypeCode.Int32:
                            if (numeric)
                            {
                                double numberValue = source.ToDouble();
                                if ((numberValue <= 2147483647.0) && (numberValue >= -2147483648.0) && ((((int)numberValue)) == numberValue))
                                {
                                    row[j] = (int)numberValue;
                                }
                                else
                                {
                                    invalid = true;
                                }
                            }
                            else
                            {
                                invalid = true;
                            }
                            break;

                        case TypeCode.Int64:
                            if (numeric)
                            {
                                double num12 = source.ToDouble();
                                if ((num12 <= 9.2233720368547758E+18) && (num12 >= -9.2233720368547758E+18) && (((long)num12) == num12))
                                {
                                    row[j] = (long)num12;
                                }
                                else
                                {
                                    invalid = true;
                                }
                            }
                            else
                            {
                                invalid = true;
                            }
                            break;

                        case TypeCode.Double:
                            if (numeric)
                            {
                                row[j] = source.ToDouble();
                            }
                            else
                            {
                                invalid = true;
                            }
                            break;

                        case TypeCode.Decimal:
                            if (numeric)
                            {
                                double d = source.ToDouble();
                                if ((d <= 7.9228162514264338E+28) && (d >= -7.9228162514264338E+28))
                                {
                                    row[j] = (decimal)d;
                                }
                                else
                                {
                                    invalid = true;
                                }
                            }
                            else
                            {
                                invalid = true;
                            }
                            break;

                        case TypeCode.DateTime:
                            if (numeric)
                            {
                                row[j] = source.DateValue();
                            }
                            else
                            {
                                invalid = true;
                            }
                            break;

                        case TypeCode.String:
                            row[j] = source.DisplayText();
                            break;
                    }
                }
                if (invalid && strict)
                {
                    throw new CriteriaException(StatusCode.InvalidValue, "Cannot convert the value of cell " + source.Address() + " to the column type.");
                }
            }
            dataTable.Rows.Add(row);
        }
    }

    public DataTable BuildSubTable(int firstRow, int firstColumn, int count, int columnCount)
    {
        if ((count == 0) || (columnCount == 0))
        {
            throw new ArgumentException("Length must be greater than zero.");
        }
        SpreadsheetUtilities.ValidateRangeBounds(firstRow, firstColumn, firstRow + count - 1, firstColumn + columnCount - 1);
        DataTable table = new DataTable();
        for (int i = firstColumn; i < firstColumn + columnCount; i++)
        {
            table.Columns.Add();
            table.Columns[i - firstColumn].DataType = typeof(string);
        }
        Track reader = null;
        for (int j = firstRow; j < firstRow + count; j++)
        {
            DataRow row = table.NewRow();
            table.Rows.Add(row);
            reader = this.Cells().FindOrInsertBlock(j, true, false);
            if (reader == null)
            {
                continue;
            }
            for (int k = firstColumn; k < firstColumn + columnCount; k++)
            {
                Cell range2 = reader.FindEventAtOrAfter(k);
                if (range2 != null)
                {
                    row[k - firstColumn] = range2.DisplayText();
                }
            }
        }
        return table;
    }

    public DataTable BuildSubTableWithColumns(int row, int column, int rowCount, int colCount, bool hasHeader)
    {
        if ((rowCount == 0) || (colCount == 0))
        {
            throw new ArgumentException("Length must be greater than zero.");
        }
        SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + colCount - 1);
        if (!hasHeader)
        {
            return this.BuildSubTable(row, column, rowCount, colCount);
        }
        DataTable table;
        if (row == 1048575)
        {
            table = new DataTable();
            for (int i = column; i < column + colCount; i++)
            {
                DataColumn headerColumn = table.Columns.Add();
                Cell headerCell = this.GetCellFlagged(row, i, false);
                if (headerCell.ValueKind2() == FillMode3.Text)
                {
                    headerColumn.ColumnName = headerCell.DisplayText();
                }
            }
            return table;
        }
        if (rowCount > 1)
        {
            table = this.BuildSubTable(row + 1, column, rowCount - 1, colCount);
        }
        else
        {
            table = new DataTable();
            for (int i = column; i < column + colCount; i++)
            {
                table.Columns.Add();
                table.Columns[i - column].DataType = typeof(string);
            }
        }
        int num = 0;
        for (int i = column; i < column + colCount; i++)
        {
            DataColumn dataColumn = table.Columns[num];
            Cell cell = this.GetCellFlagged(row, i, false);
            if (cell.ValueKind2() == FillMode3.Text)
            {
                dataColumn.ColumnName = cell.DisplayText();
            }
            num++;
        }
        return table;
    }

#if MELLARIO_RANGEWRITER_UNUSED // the data import over SheetRangeWriter (out): called only by the Write* methods of Allocator.WriteTableAtAddress.cs (under #if), reached by nothing built (XlsWorksheet.InsertDataTable writes the cells itself)
    public int WriteTo(INamedCollection source, int row, int column, ParameterSet options)
    {
        return SheetRangeWriter.WriteCellRange(source, this, row, column, options);
    }

    public int WriteTo(DataTable dataTable, int row, int column, ParameterSet options)
    {
        INamedCollection source = new DataRowReader(dataTable);
        return SheetRangeWriter.WriteCellRange(source, this, row, column, options);
    }

    public int WriteTo(DataView dataView, int row, int column, ParameterSet options)
    {
        INamedCollection source = new DataRowCursor(dataView);
        return SheetRangeWriter.WriteCellRange(source, this, row, column, options);
    }

    public int WriteTo(IDataReader dataReader, int row, int column, ParameterSet options)
    {
        INamedCollection source = new DataReaderRecordSource(dataReader, -1);
        return SheetRangeWriter.WriteCellRange(source, this, row, column, options);
    }
#endif
}
