/// <summary>
/// Values run 0 to 9 without gaps. default(LabelPosition) is Position0.
/// </summary>
internal enum LabelPosition
{
    Position0 = 0,
    Position1 = 1,
    Position2 = 2,
    Position3 = 3,
    Position4 = 4,
    Position5 = 5,
    Position6 = 6,
    Position7 = 7,
    Position8 = 8,
    Position9 = 9,
}
