// Code list held by no folder: the kinds of colour (and of fill) the cell-format, chart and table-style code
// names. The colour kinds carry the codes of FormulaErrorKind, the same list in other files (none 0, automatic 1,
// RGB 2, indexed 3, theme 4; the casts (ColorKind)2 with an ARGB value and (ColorKind)4 where the parallel
// files write ColorKind.Theme agree); the other names (fill kinds, theme slots) are distinct values of their own.
internal enum ColorKind
{
    None = 0,
    Automatic = 1,
    Rgb = 2,
    Indexed = 3,
    Theme = 4,
    Custom = 1000,
    Extended = 1001,
    Fifth = 1002,
    First = 1003,
    Fourth = 1004,
    Gradient = 1005,
    NoFill = 1006,
    Pattern = 1008,
    Picture = 1009,
    Second = 1010,
    Sixth = 1011,
    Solid = 1012,
    Standard = 1013,
    Texture = 1014,
    Third = 1015,
    ThisWorkbookTheme = 1016,
    zyxn = 1017,
    Empty = 1018,
    Hidden = 1019,
    Kind1 = Automatic
}
