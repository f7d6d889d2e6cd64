/// <summary>
/// Nine placeholder values, Marker0 through Marker8, numbered 0 to 8 without gaps.
/// </summary>
internal enum Marker2
{
    Marker0 = 0,
    Marker1 = 1,
    Marker2 = 2,
    Marker3 = 3,
    Marker4 = 4,
    Marker5 = 5,
    Marker6 = 6,
    Marker7 = 7,
    Marker8 = 8,
}
