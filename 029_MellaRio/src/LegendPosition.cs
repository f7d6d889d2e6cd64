/// <summary>
/// The members are declared out of order. Only 0, 1, 2, 5, 8 and 9 are named, so other ints stay
/// unnamed.
/// </summary>
internal enum LegendPosition : int
{
    Position1 = 1,
    Position0 = 0,
    Position2 = 2,
    Position5 = 5,
    Position8 = 8,
    Position9 = 9
}
