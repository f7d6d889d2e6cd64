using System;

// Class held by no folder: the name tables of the XML spreadsheet (SpreadsheetML 2003) format that its reader
// WorksheetReader4 looks the read values up in and casts the index of (the registered writer of the format,
// BorderLineNames, holds the same tables in the BorderReader halves, which are out). Written from those callers:
// each table is in the order of the enum the index is cast to; the line styles are "weight:style" (weight 0 hairline
// .. 3 thick), as the reader joins the two attributes; an unused enum number has no name (null).
// The formula cells the reader puts off are keyed by sheet and cell in one long.
internal static class BorderStyleNames
{
    // ss:Position of a Border, by BordersLineType (5 DiagonalDown .. 10 EdgeRight).
    internal static readonly string[] LineTypeNames = new string[]
    {
        null, null, null, null, null,
        "DiagonalLeft", "DiagonalRight", "Left", "Top", "Bottom", "Right"
    };

    // ss:Weight and ss:LineStyle of a Border, by LineStyleType.
    internal static readonly string[] awns = new string[]
    {
        "None", "1:Continuous", "2:Continuous", "1:Dash", "1:Dot", "3:Continuous", "3:Double", "0:Continuous",
        "2:Dash", "1:DashDot", "2:DashDot", "1:DashDotDot", "2:DashDotDot", "2:SlantDashDot"
    };

    // x:CommentsLayout of the print options, by PrintCommentType (no comments is written as no element).
    internal static readonly string[] awnt = new string[] { "InPlace", null, "SheetEnd" };

    // x:PrintErrors of the print options, by PrintErrorsType.
    internal static readonly string[] awnu = new string[] { "Displayed", "Blank", "Dash", "NA" };

    // x:Visible of the worksheet options, by WorksheetVisibility.
    internal static readonly string[] awnv = new string[] { "SheetVisible", "SheetHidden", "SheetVeryHidden" };

    // ss:Pattern of an Interior, by ExcelPatternType (the file's pattern numbers).
    internal static readonly string[] awnw = new string[]
    {
        "None", "Solid", "Gray50", "Gray75", "Gray25", "HorzStripe", "VertStripe", "ReverseDiagStripe", "DiagStripe",
        "DiagCross", "ThickDiagCross", "ThinHorzStripe", "ThinVertStripe", "ThinReverseDiagStripe", "ThinDiagStripe",
        "ThinHorzCross", "ThinDiagCross", "Gray125", "Gray0625"
    };

    // A cell key (row in the high half, column in the low half, CellKeyHelper) with the sheet index in bits 16..31
    // of the low half: columns stay below 65536.
    internal static long awob(int sheetIndex, long cellKey)
    {
        return (cellKey & ~0xFFFFFFFFL) | ((long)(sheetIndex & 0xFFFF) << 16) | (cellKey & 0xFFFF);
    }

    // The cell key of such a key.
    internal static long awob(long key)
    {
        return key & ~0xFFFF0000L;
    }

    // The sheet index of such a key.
    internal static int awoc(long key)
    {
        return (int)((key >> 16) & 0xFFFF);
    }
}
