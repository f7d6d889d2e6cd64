// Class held by no folder: the cell-address helpers of the ranges (XlsRange, FormulaUtil, the cell table).
// Written from those callers: a cell key holds row and column in one long (the range's CellIndex, which the cell
// table splits again), column letters and A1 names both ways, the sheet prefix of an address ("Sheet1!A2"), the
// parse of an address into its corners (1 = one cell, 2 = an area, 0 = not an address), and the values a
// multi-cell range shows when all its cells agree. Rows and columns are 1-based.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace MellaRio.Core.Spreadsheet
{
    internal static partial class CellKeyHelper
    {
        #region Cell keys

        public static long GetCellKey(int column, int row)
        {
            return ((long)row << 32) | (uint)column;
        }

        public static long GetCellCoordinates(int column, int row)
        {
            return GetCellKey(column, row);
        }

        public static int GetRow(long key)
        {
            return (int)(key >> 32);
        }

        public static int GetColumn(long key)
        {
            return (int)(key & 0xFFFFFFFF);
        }

        // The names the cell-key callers call these by (ReferenceParser, WorksheetReader4 as ColumnLetterConverter; MergedCellsCollection, BorderReader, FormulaToken3).
        public static long ix(int column, int row)
        {
            return GetCellKey(column, row);
        }

        public static int ix(long key)
        {
            return GetColumn(key);
        }

        public static int iw(long key)
        {
            return GetRow(key);
        }

        #endregion

        #region Names

        // "A" for 1, "Z" for 26, "AA" for 27 ...
        public static string GetColumnName(int column)
        {
            if (column < 1)
                throw new ArgumentOutOfRangeException("column");
            StringBuilder builder = new StringBuilder();
            while (column > 0)
            {
                int digit = (column - 1) % 26;
                builder.Insert(0, (char)('A' + digit));
                column = (column - 1) / 26;
            }
            return builder.ToString();
        }

        // Column index of column letters (case ignored, "$" allowed); 0 when the text holds no letters.
        public static int GetColumn(string columnName)
        {
            if (columnName == null)
                throw new ArgumentNullException("columnName");
            int column = 0;
            foreach (char c in columnName)
            {
                if (c == '$')
                    continue;
                char upper = char.ToUpperInvariant(c);
                if (upper < 'A' || upper > 'Z')
                    throw new ArgumentException("Not a column name: " + columnName);
                column = column * 26 + (upper - 'A' + 1);
            }
            return column;
        }

        public static string GetCellName(int column, int row)
        {
            return GetColumnName(column) + row.ToString();
        }

        // The absolute address, "$A$1".
        public static string GetCellAddress(int column, int row)
        {
            return "$" + GetColumnName(column) + "$" + row.ToString();
        }

        // The relative address of an area, "A1" for one cell or "A1:B2".
        public static string GetAddressLocal(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            string first = GetCellName(firstColumn, firstRow);
            if (firstRow == lastRow && firstColumn == lastColumn)
                return first;
            return first + ":" + GetCellName(lastColumn, lastRow);
        }

        // The key of a cell name such as "B3" or "$B$3"; -1 when the text is no cell name.
        public static long CellRefToRowCol(string cellName)
        {
            int column;
            int row;
            if (!TryParseCell(cellName, out column, out row))
                return -1;
            return GetCellKey(column, row);
        }

        private static bool TryParseCell(string text, out int column, out int row)
        {
            column = 0;
            row = 0;
            if (string.IsNullOrEmpty(text))
                return false;
            int i = 0;
            if (text[i] == '$')
                i++;
            int start = i;
            while (i < text.Length && char.IsLetter(text[i]))
            {
                char upper = char.ToUpperInvariant(text[i]);
                if (upper < 'A' || upper > 'Z')
                    return false;
                column = column * 26 + (upper - 'A' + 1);
                i++;
            }
            if (i == start || i - start > 3)
                return false;
            if (i < text.Length && text[i] == '$')
                i++;
            start = i;
            while (i < text.Length && char.IsDigit(text[i]))
            {
                row = row * 10 + (text[i] - '0');
                if (row > 1048576)
                    return false;
                i++;
            }
            return i == text.Length && i > start && row > 0;
        }

        #endregion

        #region Addresses

        // Takes the sheet prefix off the address ("Sheet1!A2", "'My sheet'!A2") and returns the sheet name; null
        // when there is none.
        public static string ExtractSheetName(ref string name)
        {
            if (name == null)
                return null;
            int index = name.LastIndexOf('!');
            if (index < 0)
                return null;
            string sheetName = name.Substring(0, index);
            name = name.Substring(index + 1);
            if (sheetName.Length >= 2 && sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
                sheetName = sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");
            return sheetName;
        }

        // "A2" gives 1 (one cell), "A2:C5" gives 2 (an area, corners ordered); 0 when the text is no address or
        // lies outside the workbook's rows and columns.
        public static int ParseAddress(string name, IWorkbook workbook, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
        {
            firstRow = firstColumn = lastRow = lastColumn = 0;
            if (string.IsNullOrEmpty(name))
                return 0;
            string[] parts = name.Split(':');
            if (parts.Length > 2)
                return 0;
            if (!TryParseCell(parts[0], out firstColumn, out firstRow))
                return 0;
            lastRow = firstRow;
            lastColumn = firstColumn;
            if (parts.Length == 2 && !TryParseCell(parts[1], out lastColumn, out lastRow))
                return 0;
            XlsWorkbook book = workbook as XlsWorkbook;
            if (book != null)
            {
                if (Math.Max(firstRow, lastRow) > book.MaxRowCount || Math.Max(firstColumn, lastColumn) > book.MaxColumnCount)
                    return 0;
            }
            if (parts.Length == 1)
                return 1;
            if (firstRow > lastRow)
            {
                int row = firstRow;
                firstRow = lastRow;
                lastRow = row;
            }
            if (firstColumn > lastColumn)
            {
                int column = firstColumn;
                firstColumn = lastColumn;
                lastColumn = column;
            }
            return 2;
        }

        // The range's corners as a rectangle: Left/Top the first column/row, Right/Bottom the last (the chart code
        // reads it back as sheet[Top, Left, Bottom, Right]).
        public static System.Drawing.Rectangle GetRangeBounds(IXLSRange range)
        {
            if (range == null)
                throw new ArgumentNullException("range");
            return System.Drawing.Rectangle.FromLTRB(range.Column, range.Row, range.LastColumn, range.LastRow);
        }

        #endregion

        #region Values of several cells

        public static bool IsWrapTextForAll(List<CellRange> cells)
        {
            foreach (CellRange cell in cells)
            {
                if (!cell.IsWrapText)
                    return false;
            }
            return true;
        }

        // The number format all the cells share; null when they differ.
        public static string GetCommonNumberFormat(IList cells)
        {
            string result = null;
            for (int i = 0; i < cells.Count; i++)
            {
                string format = ((IXLSRange)cells[i]).NumberFormat;
                if (i == 0)
                    result = format;
                else if (format != result)
                    return null;
            }
            return result;
        }

        // The style name all the cells share; null when they differ.
        public static string GetCommonStyleName(IList<CellRange> cells)
        {
            string result = null;
            for (int i = 0; i < cells.Count; i++)
            {
                string styleName = cells[i].CellStyleName;
                if (i == 0)
                    result = styleName;
                else if (styleName != result)
                    return null;
            }
            return result;
        }

        #endregion
    }
}
