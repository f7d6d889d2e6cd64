/// <summary>
/// This enum has five codes, 0 to 4.
/// </summary>
internal enum CellBorderStyle : int
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4
}
