// Written from its callers: the two kinds the chart marker format (the Interior ShapeFormat in
// MellaRio.Core.Spreadsheet.Interior.cs: Kind/ScaleLevel = marker style/size 2..72, FillType/LineType) and the chart line
// format name but no file holds.
// AlignmentKind5 is the marker style: the BIFF MARKERFORMAT writer (BorderRecord3.WriteMarkerType) fixes the symbol names to
// the imk codes of MS-XLS 2.4.173 (none 0, square 1, diamond 2, triangle 3, x 4, star 5, dot 6, dash 7, circle 8, plus 9).
// The other callers' names (Interior's automatic cycle, CellTokenMapper.ValidateInput's XML codes, FormulaReferenceHelper's numbered
// kinds) are fixed by nothing: fresh values from 1000.
// LockState is the fill/line kind of the chart formats: the AREAFORMAT reader (BiffSheetReader.9.ApplyFormat) fixes None 0 and
// Solid 1 (fls); the rest take fresh values from 1000.
internal enum AlignmentKind5
{
    None = 0,
    Square = 1,
    Diamond = 2,
    Triangle = 3,
    X = 4,
    Star = 5,
    Dot = 6,
    Dash = 7,
    Circle = 8,
    Plus = 9,
    Automatic = 1000,
    Solid = 1001,
    Custom = 1002,
    Solid12 = 1003,
    Solid25 = 1004,
    Solid50 = 1005,
    Solid75 = 1006,
    Gray25 = 1007,
    Gray50 = 1008,
    Gray75 = 1009,
    Gray8 = 1010,
    VerticalStripe = 1011,
    Left = 1012,
    Center = 1013,
    Right = 1014,
    Fill = 1015,
    Justify = 1016,
    CenterAcrossSelection = 1017,
    Distributed = 1018,
    General = 1019,
    Top = 1020,
    Bottom = 1021,
    Middle = 1022,
    Kind0 = 1023,
    Kind1 = 1024,
    Kind2 = 1025,
    Kind3 = 1026,
    Kind4 = 1027,
    Kind5 = 1028,
    Kind6 = 1029,
    Kind7 = 1030,
    Kind8 = 1031,
    Kind9 = 1032,
    Kind10 = 1033
}

internal enum LockState
{
    None = 0,
    Solid = 1,
    Automatic = 1000,
    LinearGradient = 1001,
    Custom = 1002,
    Locked = 1003,
    Unlocked = 1004
}
