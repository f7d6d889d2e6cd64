/// <summary>
/// This enum has nine contiguous codes, 0 to 8.
/// </summary>
internal enum ChartAxisKind : int
{
    Axis0 = 0,
    Axis1 = 1,
    Axis2 = 2,
    Axis3 = 3,
    Axis4 = 4,
    Axis5 = 5,
    Axis6 = 6,
    Axis7 = 7,
    Axis8 = 8
}
