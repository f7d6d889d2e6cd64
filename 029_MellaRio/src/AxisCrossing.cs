/// <summary>
/// Seven contiguous codes, 0 to 6, known here only by placeholder names.
/// </summary>
internal enum AxisCrossing : int
{
    Crossing0 = 0,
    Crossing1 = 1,
    Crossing2 = 2,
    Crossing3 = 3,
    Crossing4 = 4,
    Crossing5 = 5,
    Crossing6 = 6
}
