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
    Axis8 = 8,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    ffc = 9,
    None = 10,
    Pivot = 11,
    Secondary = 12,
    Series = 13
}
