/// <summary>
/// The page print order ([MS-XLS] Setup fLeftToRight: 0 = down then over, 1 = over then down).
/// </summary>
internal enum PrintOrder : int
{
    DownThenOver = 0,
    OverThenDown = 1
}
