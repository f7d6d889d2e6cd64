/// <summary>
/// This enum has five codes, 0 to 4.
/// </summary>
internal enum CellBorderStyle : int
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 5,
    Left = 6,
    Right = 7,
    Top = 8
}
