// Written from its callers: the sheet group XlsWorksheetCollection sets and reads the same
// members on each sheet of the group (rows and columns 1-based, as the sheet's other cell members take them): cell
// values of one kind (SetValue/SetNumber/SetBoolean/SetText/SetError/SetBlank), the values cleared with the formats
// kept (ClearData), a stored cell (CheckExistence), a column shown (IsColumnVisible, as GetColumnWidthPixels reads
// it), arrays of objects and data views imported (as InsertArray/InsertDataTable write them), the default format of
// rows and columns (SetDefaultRowStyle/SetDefaultColumnStyle, the style's format index as XlsRange.Style takes it)
// and a width in characters as pixels (ColumnWidthToPixels, as GetColumnWidthPixels converts it).
using System;
using System.Data;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        internal void SetValue(int row, int column, string value)
        {
            InnerGetCell(column, row).Value = value;
        }

        internal void SetNumber(int row, int column, double value)
        {
            InnerGetCell(column, row).NumberValue = value;
        }

        internal void SetBoolean(int row, int column, bool value)
        {
            InnerGetCell(column, row).BooleanValue = value;
        }

        internal void SetText(int row, int column, string value)
        {
            InnerGetCell(column, row).Text = value;
        }

        // The error is given by its name (#N/A, #DIV/0!, ...).
        internal void SetError(int row, int column, string value)
        {
            InnerGetCell(column, row).ErrorValue = value;
        }

        // The cell keeps its format and loses its value.
        internal void SetBlank(int row, int column)
        {
            m_cellRecords.SetBlank(row, column, GetXFIndex(row, column));
        }

        // Every used cell loses its value and keeps its format.
        internal void ClearData()
        {
            for (int row = m_firstRow; row >= 1 && row <= m_lastRow; row++)
            {
                for (int column = m_firstColumn; column <= m_lastColumn; column++)
                {
                    if (m_cellRecords.Contains(row, column))
                        SetBlank(row, column);
                }
            }
        }

        internal bool CheckExistence(int row, int column)
        {
            return m_cellRecords.Contains(row, column);
        }

        // A column without its own COLINFO is shown.
        internal bool IsColumnVisible(int column)
        {
            ColumnInfoRecord info = column > 0 && column < ColumnInformation.Length ? ColumnInformation[column] : null;
            return info == null || !info.GetHidden();
        }

        internal int ColumnWidthToPixels(double width)
        {
            XlsWorkbook book = ParentWorkbook;
            return (int)book.FileWidthToPixels(book.WidthToFileWidth(width));
        }

        internal int InsertArray(object[] values, int firstRow, int firstColumn, bool isVertical)
        {
            return InsertValues(values, firstRow, firstColumn, isVertical);
        }

        // The values row by row from the cell at firstRow/firstColumn; returns the number of rows written.
        internal int InsertArray(object[,] values, int firstRow, int firstColumn)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            if (firstRow < 1 || firstColumn < 1)
                throw new ArgumentOutOfRangeException(firstRow < 1 ? "firstRow" : "firstColumn");
            int rows = values.GetLength(0);
            int columns = values.GetLength(1);
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    SetImportedValue(InnerGetCell(firstColumn + j, firstRow + i), values[i, j], true);
                }
            }
            return rows;
        }

        // The view's rows in the view's order and filter (DataView.ToTable), written as InsertDataTable writes a table.
        internal int InsertDataView(DataView dataView, bool isFieldNameShown, int firstRow, int firstColumn)
        {
            return InsertDataTable(dataView.ToTable(), isFieldNameShown, firstRow, firstColumn);
        }

        internal int InsertDataView(DataView dataView, bool isFieldNameShown, int firstRow, int firstColumn, bool preserveTypes)
        {
            return InsertDataTable(dataView.ToTable(), isFieldNameShown, firstRow, firstColumn, preserveTypes);
        }

        internal int InsertDataView(DataView dataView, bool isFieldNameShown, int firstRow, int firstColumn, int maxRows, int maxColumns)
        {
            return InsertDataTable(dataView.ToTable(), isFieldNameShown, firstRow, firstColumn, maxRows, maxColumns);
        }

        internal int InsertDataView(DataView dataView, bool isFieldNameShown, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes)
        {
            return InsertDataTable(dataView.ToTable(), isFieldNameShown, firstRow, firstColumn, maxRows, maxColumns, preserveTypes);
        }

        internal void SetDefaultColumnStyle(int column, IStyle style)
        {
            SetDefaultColumnStyle(column, column, style);
        }

        // Each column's COLINFO takes the format (one of the default width is made where there is none, as
        // SetColumnWidth makes it).
        internal void SetDefaultColumnStyle(int firstColumn, int lastColumn, IStyle style)
        {
            ushort xfIndex = (ushort)GetStyleFormatIndex(style);
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (column < 1 || column > ParentWorkbook.MaxColumnCount)
                    throw new ArgumentOutOfRangeException("column");
                ColumnInfoRecord info = ColumnInformation[column];
                if (info == null)
                {
                    info = (ColumnInfoRecord)RecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);
                    info.SetFirstColumn((ushort)(column - 1));
                    info.SetLastColumn((ushort)(column - 1));
                    info.SetWidth((ushort)Math.Round(ParentWorkbook.WidthToFileWidth(DefaultColumnWidth) * 256));
                    ColumnInformation[column] = info;
                }
                info.SetFormatIndex(xfIndex);
            }
        }

        internal void SetDefaultRowStyle(int row, IStyle style)
        {
            SetDefaultRowStyle(row, row, style);
        }

        // Each row's storage takes the format (the row stored when it was not), as GetDefaultRowStyle reads it.
        internal void SetDefaultRowStyle(int firstRow, int lastRow, IStyle style)
        {
            ushort xfIndex = (ushort)GetStyleFormatIndex(style);
            for (int row = firstRow; row <= lastRow; row++)
            {
                CellRecords.Table.GetOrCreate(row - 1, DefaultPrintRowHeight, true, ParentWorkbook.Version).SetFormatIndex(xfIndex);
            }
        }

        // A format wrapper's own index, else the named style's (the default style when none).
        private int GetStyleFormatIndex(IStyle style)
        {
            if (style is AddtionalFormatWrapper)
                return ((AddtionalFormatWrapper)style).Wrapped.GetExtendedFormatIndex();
            string name = style == null ? XlsStyle.DEF_DEFAULT_STYLES[0] : style.Name;
            return ((XlsStyle)ParentWorkbook.Styles[name]).Wrapped.GetExtendedFormatIndex();
        }
    }
}
