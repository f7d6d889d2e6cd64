/*
 * Converts between text addresses and grid ranges. A text address is column letters followed by a
 * row number, such as "B3:D7". ParseRange splits the text at its colon and reads each side through
 * GetColumnIndex and GetRowIndex. ToAddress and ToAddressInModel build "start:end" text back from
 * a range. Column letters count from 1, with A as 1, and row numbers are taken as written.
 */
using Spire.Spreadsheet.Grid;
using MellaRio.Core;
using System;
using System.Linq;

namespace Spire.Spreadsheet
{
    internal static class GridExcelHelper
    {
        /// <summary>
        /// Gets the <see cref="GridRangeInfo"/> of the range.
        /// </summary>
        internal static GridRangeInfo ToGridRangeInfo(this IXLSRange range)
        {
            return GridRangeInfo.FromCell(range.Row, range.Column, range.LastRow, range.LastColumn);
        }
        /// <summary>
        /// Convert excel range to GridRangeInfo.
        /// assume that the start position and end position do not beyond the max range.
        /// </summary>
        internal static GridRangeInfo ParseRange(string name)
        {
            // Text without exactly one colon yields Empty, so a single cell such as "B3" is not
            // parsed. For example, "B3:D7" gives left 2, top 3, right 4 and bottom 7.
            if (!name.Contains(':')) return GridRangeInfo.Empty;
            string[] array = name.Split(':');
            if (array.Length != 2) return GridRangeInfo.Empty;
            int left = GetColumnIndex(array[0]);
            int top = GetRowIndex(array[0]);
            int right = GetColumnIndex(array[1]);
            int bottom = GetRowIndex(array[1]);
            // FromCell takes rows before columns, the same order ToGridRangeInfo passes Row,
            // Column, LastRow, LastColumn.
            return GridRangeInfo.FromCell(top, left, bottom, right);
        }
        internal static string ToAddress(this GridRangeInfo range)
        {
            string start;
            string end;
            if (range.IsEmpty) return string.Empty;
            // Only cell ranges produce text here. Row, column and whole-table ranges fall to the
            // empty branch and return an empty string.
            if (range.IsCells)
            {
                start = GridRangeInfo.GetColumnName(range.Left) + range.Top;
                end = GridRangeInfo.GetColumnName(range.Right) + range.Bottom;
            }
            else {
                start = string.Empty;
                end = string.Empty;
            }
            if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end)) return string.Empty;
            return start + ':' + end;
        }
        internal static string ToAddressInModel(this GridRangeInfo range, SpreadsheetGridModel model)
        {
            string start;
            string end;
            if (range.IsEmpty) return string.Empty;
            if (range.IsCells)
            {
                // A zero left or top is raised to 1 before naming, so the start never refers to
                // column or row 0. Right and bottom are used unchanged.
                start = GridRangeInfo.GetColumnName(range.Left == 0 ? range.Left + 1 : range.Left) + (range.Top == 0 ? range.Top + 1 : range.Top);
                end = GridRangeInfo.GetColumnName(range.Right) + range.Bottom;
            }
            else if (range.IsRows)
            {
                // A row range has no column bounds of its own, so it spans column 1 to the model's
                // last column.
                start = GridRangeInfo.GetColumnName(1) + range.Top;
                end = GridRangeInfo.GetColumnName(model.ColumnCount) + range.Bottom;
            }
            else if (range.IsCols) {
                // A column range likewise spans row 1 to the model's last row.
                start = GridRangeInfo.GetColumnName(range.Left) + 1;
                end = GridRangeInfo.GetColumnName(range.Right) + model.RowCount;
            }
            else if (range.IsTable)
            {
                // The whole table runs from column 1, row 1 to the model's last column and row.
                start = GridRangeInfo.GetColumnName(1) + 1;
                end = GridRangeInfo.GetColumnName(model.ColumnCount) + model.RowCount;
            }
            else {
                start = string.Empty;
                end = string.Empty;
            }
            if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end)) return string.Empty;
            return start + ':' + end;
        }
        internal static int GetRowIndex(string range)
        {
            int index = 0;
            // Skips the leading letters, and the rest must parse as an integer. Otherwise -1 is
            // returned: "AB12" gives 12, while "AB" or "B3x" give -1.
            while (index < range.Length) {
                if (!char.IsLetter(range[index]))
                    break;
                else
                    index++;
            }
            if (int.TryParse(range.Substring(index), out int row)) {
                return row;
            } else
                return -1;
        }
        internal static int GetColumnIndex(string columnName)
        {
            int i = 0;
            int sum = 0;
            columnName = columnName.ToUpper();
            while (i<columnName.Length)
            {
                if (!char.IsLetter(columnName[i])) break;
                // Each letter is worth its position from A=1 to Z=26, and the sum so far is
                // multiplied by 26 before adding it. So "AB" gives 1, then 1*26+2 = 28. Reading
                // stops at the first non-letter, so text with no leading letters gives 0.
                sum = sum * 26 + (columnName[i] - 65) + 1;
                i++;
            }
            return sum;
        }
    }
}
