internal enum CategoryKind : int
{
    Category0 = 0,

    Category1 = 1,

    Category2 = 2,

    Category3 = 3,

    Category4 = 4,

    Category5 = 5,

    Category6 = 6,

    Category7 = 7,

    Category8 = 8,

    Category9 = 9,
    // the path segment types: ModelSerializer reads them from the top 3 bits of each segment (MS-ODRAW MSOPATHINFO: msopathLineTo 0,
    // msopathCurveTo 1, msopathMoveTo 2, msopathClose 3, msopathEnd 4, msopathEscape 5); CodeConverter.IntToShape maps any other to 7
    Line = 0,
    LineTo = 0,
    Curve = 1,
    CurveTo = 1,
    CubicBezierTo = 1,
    MoveTo = 2,
    Close = 3,
    End = 4,
    Escape = 5,
    Unknown = 7,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    ArcTo = 10,
    QuadTo = 11
}
