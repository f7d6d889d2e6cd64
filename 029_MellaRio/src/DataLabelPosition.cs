/// <summary>
/// Five contiguous codes, 0 to 4, each under a placeholder name.
/// </summary>
internal enum DataLabelPosition : int
{
    Position0 = 0,
    Position1 = 1,
    Position2 = 2,
    Position3 = 3,
    Position4 = 4
}
