using System;
using System.Data;

internal class DataTableImporter
{
    private Workbook2 workbook;
    private VisibilityState2 visibility;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="spreadsheet">Parent workbook.</param>
    internal DataTableImporter(Workbook2 spreadsheet)
    {
        this.workbook = spreadsheet;
        this.visibility = new VisibilityState2();
        this.visibility.SetVisible(true);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="spreadsheet">Parent workbook.</param>
    /// <param name="styles">Visibility state to use.</param>
    internal DataTableImporter(Workbook2 spreadsheet, VisibilityState2 styles)
    {
        this.workbook = spreadsheet;
        this.visibility = styles;
    }

    /// <summary>
    /// Fills cells, starting at the given cell, with the table's values.
    /// </summary>
    /// <param name="startCell">Cell at which filling starts.</param>
    /// <param name="table">Table object which holds values.</param>
    private void FillFromTable(Cell3 startCell, DataTable table)
    {
        int columnsCount;
        int rowsCount;
        // columnsToCopy holds the start cell's row and rowsToCopy holds its column. The names are
        // kept as they stand, but the two must not be swapped below.
        int columnsToCopy = startCell.GetRow();
        int rowsToCopy = startCell.GetColumn();

        // If the table's rows plus the start row exceed 0xFFFF, the copied row count is capped at
        // 0xFFFF minus the start row. For example, 70000 table rows from row 0 copy as 65535.
        if (table.Rows.Count + columnsToCopy > 0xFFFF)
            rowsCount = 0xFFFF - columnsToCopy;
        else
            rowsCount = table.Rows.Count;

        // If the table's columns plus the start column exceed 0xFF, the copied column count is
        // capped at 0xFF minus the start column. Otherwise every column is copied.
        if (table.Columns.Count + rowsToCopy > 0xFF)
            columnsCount = 0xFF - rowsToCopy;
        else
            columnsCount = table.Columns.Count;

        SheetDataWriter cells = startCell.Workbook2();

        for (int row = 0; row < rowsCount; row++)
        {
            DataRow tableRow = table.Rows[row];

            for (int column = 0; column < columnsCount; column++)
            {
                DataColumn tableCol = table.Columns[column];

                // Null values are skipped before any cell is fetched, so a null leaves the target
                // cell untouched.
                if (tableRow.IsNull(tableCol))
                    continue;

                Cell3 cell = cells.GetCellAtWithFlag(columnsToCopy + row, rowsToCopy + column, false);

                object value = tableRow[tableCol];
                // The switch uses the runtime type of the value, not the column's DataType, so
                // each value is stored by what it actually holds.
                Type colType = value.GetType();
                TypeCode typeCode = Type.GetTypeCode(colType);

                switch (typeCode)
                {
                    case TypeCode.Empty:
                    case TypeCode.DBNull:
                        break;
                    case TypeCode.Byte:
                        cell.SetInt((byte)value);
                        break;
                    case TypeCode.Char:
                        cell.SetInt((char)value);
                        break;
                    case TypeCode.DateTime:
                        cell.SetDateTime((DateTime)value);
                        // After the date value is set, a new style node with level 14 is applied,
                        // so the cell gets a date format.
                        CellFormat7 style = cell.NewNode();
                        style.OutlineLevel(14);
                        cell.ResolveIndex(style);
                        break;
                    case TypeCode.Decimal:
                        cell.SetNumber((double)(decimal)value);
                        break;
                    case TypeCode.Double:
                        cell.SetNumber((double)value);
                        break;
                    case TypeCode.Int16:
                        cell.SetInt((short)value);
                        break;
                    case TypeCode.Int32:
                        cell.SetInt((int)value);
                        break;
                    case TypeCode.Int64:
                        // Values from int.MinValue up to 536870911 (2^29 - 1) go through SetInt.
                        // Other values are stored as a double number instead.
                        if ((long)value >= int.MinValue && (long)value <= 536870911L)
                            cell.SetInt((int)(long)value);
                        else
                            cell.SetNumber((long)value);
                        break;
                    case TypeCode.SByte:
                        cell.SetInt((sbyte)value);
                        break;
                    case TypeCode.Single:
                        cell.SetNumber((double)(float)value);
                        break;
                    case TypeCode.UInt16:
                        cell.SetInt((ushort)value);
                        break;
                    case TypeCode.UInt32:
                        // This uses the same 536870911 limit as Int64. Larger unsigned values are
                        // stored as a double number.
                        if ((uint)value <= 536870911u)
                            cell.SetInt((int)(uint)value);
                        else
                            cell.SetNumber((uint)value);
                        break;
                    case TypeCode.UInt64:
                        // This uses the same 536870911 limit. A ulong above it, such as 2^40, is
                        // stored as a double number.
                        if ((ulong)value <= 536870911ul)
                            cell.SetInt((int)(ulong)value);
                        else
                            cell.SetNumber((ulong)value);
                        break;
                    case TypeCode.String:
                        cell.ParseAndSetText((string)value);
                        break;
                    case TypeCode.Boolean:
                        cell.SetBoolean((bool)value);
                        break;
                    case TypeCode.Object:
                    // Any other type, including TypeCode.Object, is written as its ToString text.
                    default:
                        cell.ParseAndSetText(value.ToString());
                        break;
                }
            }
        }
    }
}
