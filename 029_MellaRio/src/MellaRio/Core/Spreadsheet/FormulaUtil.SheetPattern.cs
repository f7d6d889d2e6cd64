// Class held by no folder (regex part): the patterns FormulaUtil's reference checks (IsCell, ParseCellRange,
// IsCell3D, IsCellRange3D) and the ranges (ParseRangeString) match references with, under the group names
// those checks read: A1 columns of up to three letters and rows of digits, each with an optional '$';
// R1C1 rows/columns as R, R5 or R[-1] (C alike); a sheet name quoted ('...', quotes doubled) or plain
// (letters, digits, '_', '.'). The "2" forms take a sheet range First:Last (groups sheet1, sheet2 are
// the second and third groups: Area3DPtg accepts the form only when they are the same sheet).
using System.Text.RegularExpressions;

namespace MellaRio.Core.Spreadsheet
{
    public partial class FormulaUtil
    {
        private const string SheetPattern = @"'(?:[^']|'')+'|[\w\.]+";
        private const string ColumnPattern = @"\$?[A-Za-z]{1,3}";
        private const string RowPattern = @"\$?\d+";
        private const string R1C1RowPattern = @"R(?:\[-?\d+\]|\d+)?";
        private const string R1C1ColumnPattern = @"C(?:\[-?\d+\]|\d+)?";

        private static string A1Cell(string suffix)
        {
            return "(?<col" + suffix + ">" + ColumnPattern + ")(?<row" + suffix + ">" + RowPattern + ")";
        }

        private static string R1C1Cell(string suffix)
        {
            return "(?<row" + suffix + ">" + R1C1RowPattern + ")(?<col" + suffix + ">" + R1C1ColumnPattern + ")";
        }

        private const string Sheet = "(?<sheet>" + SheetPattern + ")!";
        private const string SheetRange = "(?<sheet>(?<sheet1>" + SheetPattern + "):(?<sheet2>" + SheetPattern + "))!";

        internal static readonly Regex CellRegex = new Regex(A1Cell(""));
        internal static readonly Regex CellRangeRegex = new Regex(A1Cell("1") + ":" + A1Cell("2"));
        internal static readonly Regex FullRowRangeRegex = new Regex("(?<row1>" + RowPattern + "):(?<row2>" + RowPattern + ")");
        internal static readonly Regex FullColumnRangeRegex = new Regex("(?<col1>" + ColumnPattern + "):(?<col2>" + ColumnPattern + ")");
        internal static readonly Regex Cell3DRegex = new Regex(Sheet + A1Cell(""));
        internal static readonly Regex CellRange3DRegex = new Regex(Sheet + A1Cell("1") + ":" + A1Cell("2"));
        internal static readonly Regex CellRange3DRegex2 = new Regex(SheetRange + A1Cell("1") + ":" + A1Cell("2"));
        internal static readonly Regex Full3DRowRangeRegex = new Regex(Sheet + "(?<row1>" + RowPattern + "):(?<row2>" + RowPattern + ")");
        internal static readonly Regex Full3DColumnRangeRegex = new Regex(Sheet + "(?<col1>" + ColumnPattern + "):(?<col2>" + ColumnPattern + ")");

        internal static readonly Regex CellR1C1Regex = new Regex(R1C1Cell(""));
        internal static readonly Regex CellRangeR1C1Regex = new Regex(R1C1Cell("1") + ":" + R1C1Cell("2"));
        // Whole rows or whole columns only: R1:R3, C2:C4 (or one of them).
        internal static readonly Regex CellRangeR1C1ShortRegex = new Regex(
            R1C1RowPattern + "(?::" + R1C1RowPattern + ")?|" + R1C1ColumnPattern + "(?::" + R1C1ColumnPattern + ")?");
        internal static readonly Regex CellR1C13DRegex = new Regex(Sheet + R1C1Cell(""));
        internal static readonly Regex CellRangeR1C13DRegex = new Regex(Sheet + R1C1Cell("1") + ":" + R1C1Cell("2"));
        internal static readonly Regex CellRangeR1C13DRegex2 = new Regex(SheetRange + R1C1Cell("1") + ":" + R1C1Cell("2"));
        internal static readonly Regex CellRangeR1C13DShortRegex = new Regex(Sheet +
            "(?:" + R1C1RowPattern + "(?::" + R1C1RowPattern + ")?|" + R1C1ColumnPattern + "(?::" + R1C1ColumnPattern + ")?)");
    }
}
