// Written from its callers: the names the fills and borders readers of the xlsx styles part
// (WorksheetXmlReader.ParseColorList) compare with (ECMA-376 Part 1, 18.8.32 patternFill, 18.8.4 border, 18.8.24 gradientFill).
// Fill/BackGround are the pattern fill's fgColor/bgColor as the styles writer (WorksheetXmlWriter5.WriteFont) writes them;
// IllegalCharsSheet is the name ParseLineStyle checks its border element against. Also the cell formula type
// WorksheetXmlReader.ReadRow parses the f element's t attribute into.
internal static class ConstStrings
{
    public const string Color = WorksheetXmlWriter5.FontColorElement;
    public const string PatternFill = "patternFill";
    public const string PatternAttribute = "patternType";
    public const string Fill = "fgColor";
    public const string BackGround = "bgColor";
    public const string Borders = WorksheetXmlWriter5.BordersElement;
    public const string Border = "border";
    public const string IllegalCharsSheet = Border;
    public const string DiagonalUp = "diagonalUp";
    public const string DiagonalDown = "diagonalDown";
    public const string Style = "style";
}

// The attributes of a gradientFill element (18.8.24), by their names.
internal enum XLSXFillAttributes
{
    type,
    degree,
    left,
    right,
    top,
    bottom
}

namespace MellaRio
{
    // The type of a cell formula (ST_CellFormulaType, ECMA-376 Part 1, 18.18.6), parsed from the f element's t attribute
    // by name (WorksheetXmlReader.ReadRow).
    internal enum XLSXFormulaType
    {
        normal,
        array,
        dataTable,
        shared
    }
}
