/// <summary>
/// Three axis kinds valued 0, 1 and 2 as ints.
/// </summary>
internal enum AxisKind : int
{
    Axis0 = 0,

    Axis1 = 1,

    Axis2 = 2
}
