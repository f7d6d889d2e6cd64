/*
 * Reads an R1C1-style cell reference and turns it into a target cell for a marker, optionally
 * copying cell style there. Parse splits the text on colons, checks the first part as a keyword,
 * treats a trailing "skip" part as a flag, and hands the last remaining part to TryParseReference.
 * That method fills the Row, Column and two absolute flags, and Parse returns a clone carrying
 * them. Apply later resolves these fields against an origin through GetPosition and moves the
 * caller's row and column there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

[DataMarker]
internal class R1C1Parser : ReferenceParser
{
    protected const string RowToken = "row";

    protected const string ColumnToken = "column";

    protected const string StylesName = "Styles";

    private const string SkipKey = "skip";

    protected const string StylesKey = "styles";

    protected const int RowGroup = 1;

    protected const int ColumnGroup = 2;

    protected const int GroupCount = 2;

    /// <summary>
    /// The bracket groups are numbered 1 and 2, and the same text is compiled into Pattern by the
    /// static constructor.
    /// </summary>
    protected const string PatternText = "r(\\[)?(?<row>[\\-]?[\\0-9]{0,5})(?(1)\\])c(\\[)?(?<column>[\\-]?[0-9]{0,3})(?(2)\\])";

    private static readonly Regex Pattern;

    protected int Row;

    protected int Column;

    protected bool RowAbsolute;

    protected bool ColumnAbsolute;

    /// <summary>
    /// Set by Parse when the last colon-separated part is "skip"; only then does Apply copy cell
    /// style.
    /// </summary>
    protected bool HasStyles;

    public R1C1Parser()
    {
    }

    public R1C1Parser(int row, int column, bool rowAbsolute, bool columnAbsolute)
    {
        this.Row = row;
        this.Column = column;
        this.RowAbsolute = rowAbsolute;
        this.ColumnAbsolute = columnAbsolute;
    }

    public override ReferenceParser Parse(
        string text)
    {
        if (text == null)
        {
            return null;
        }
        if (text.Length == 0)
        {
            return null;
        }
        string[] parts = text.Split(new char[] { ':' });
        int count = parts.Length;
        if (parts[0].ToLower() != "Styles")
        {
            return null;
        }
        if (count > 1)
        {
            // For "Styles:r1c1:skip" the last part sets the flag, and count drops so the reference
            // part, not "skip", is parsed below.
            this.HasStyles = (parts[count - 1].ToLower() == "skip");
            if (this.HasStyles)
            {
                count--;
            }
        }
        // With a single part the index is 0, so no reference is parsed and the fields keep their
        // current values.
        int index = count - 1;
        if (index > 0 && !TryParseReference(parts[index], out this.Row, out this.Column, out this.RowAbsolute, out this.ColumnAbsolute))
        {
            return null;
        }
        // The returned parser is a member-wise copy (Clone in the base), so it keeps the parsed
        // fields while this instance can be reused.
        return (ReferenceParser)Clone();
    }

    public override void Apply(
        IWorksheet worksheet,
        Point origin,
        ref int row,
        ref int column,
        IList<long> records,
        MarkerWriter writer)
    {
        // The incoming cell is kept so the style can be copied from it after row and column are
        // overwritten.
        int oldRow = row;
        int oldColumn = column;
        Point position = this.GetPosition(origin, writer.atng());
        row = position.X;
        column = position.Y;
        // GetPosition returns 0 for an axis that falls outside the workbook, so a 0 here means
        // there is no valid cell to copy style to.
        if (!this.HasStyles)
        {
            return;
        }
        if (column == 0)
        {
            return;
        }
        if (row == 0)
        {
            return;
        }
        if (worksheet == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        ((XlsWorksheet)worksheet).CellRecords.CopyStyle(oldRow, oldColumn, row, column);
    }

    protected Point GetPosition(
        Point origin, 
        IWorkbook workbook)
    {
        return GetPosition(origin, this.Row, this.Column, this.RowAbsolute, this.ColumnAbsolute, workbook);
    }

    private static bool TryParseOffset(
        string text, 
        out int value)
    {
        // An empty number means a bracket or letter with no digits, read as offset 0; for example
        // "r[]c" yields 0 for both.
        if (text.Length == 0)
        {
            value = 0;
            return true;
        }
        value = 0;
        double number;
        if (!double.TryParse(text, NumberStyles.Integer, null, out number))
        {
            return false;
        }
        // Values whose magnitude exceeds int.MaxValue are rejected instead of being cast.
        if (Math.Abs(number) > 2147483647.0)
        {
            return false;
        }
        value = (int)number;
        return true;
    }

    protected static bool TryParseReference(
        string text,
        out int row,
        out int column,
        out bool rowAbsolute,
        out bool columnAbsolute)
    {
        column = row = 0;
        columnAbsolute = rowAbsolute = false;
        if (text == null)
        {
            return false;
        }
        if (text.Length == 0)
        {
            return false;
        }
        Match match = R1C1Parser.Pattern.Match(text.ToLower());
        // The match must span the whole text, so trailing characters such as "r1c1x" make the
        // reference fail.
        bool result = match.Success ? match.Length == text.Length : false;
        if (!result)
        {
            return false;
        }
        // A non-empty bracket group marks that axis; "r[2]c3" gives rowAbsolute true and
        // columnAbsolute false.
        rowAbsolute = match.Groups[1].Value.Length > 0;
        columnAbsolute = match.Groups[2].Value.Length > 0;
        if (!TryParseOffset(match.Groups["row"].Value, out row))
        {
            return false;
        }
        // A zero or omitted row is forced to the absolute flag, so GetPosition adds 0 to the
        // origin and the row stays on the origin's row.
        if (row == 0)
        {
            rowAbsolute = true;
        }
        if (!TryParseOffset(match.Groups["column"].Value, out column))
        {
            return false;
        }
        if (column == 0)
        {
            columnAbsolute = true;
        }
        return result;
    }

    protected static Point GetPosition(
        Point origin,
        int row,
        int column,
        bool rowAbsolute,
        bool columnAbsolute,
        IWorkbook workbook)
    {
        // Point.X carries the row and Point.Y the column. With origin (10,4), "r[2]c[3]" gives row
        // 12 and column 7, while "r5c8" gives row 5 and column 8 unchanged.
        int columnIndex = columnAbsolute ? origin.Y + column : column;
        int rowIndex = rowAbsolute ? origin.X + row : row;
        // An index below 1 or above the workbook limit becomes 0, which callers treat as no
        // position.
        if (columnIndex < 1 || columnIndex > workbook.MaxColumnCount)
        {
            columnIndex = 0;
        }
        if (rowIndex < 1 || rowIndex > workbook.MaxRowCount)
        {
            rowIndex = 0;
        }
        return new Point(rowIndex, columnIndex);
    }

    public override int MaxPartCount()
    {
        return 2;
    }

    public override bool IsWholeRow()
    {
        return true;
    }

    static R1C1Parser()
    {
        R1C1Parser.Pattern = new Regex("r(\\[)?(?<row>[\\-]?[\\0-9]{0,5})(?(1)\\])c(\\[)?(?<column>[\\-]?[0-9]{0,3})(?(2)\\])", RegexOptions.Compiled);
    }
}
