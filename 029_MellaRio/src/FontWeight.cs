/// <summary>
/// This enum has twelve codes, 0 to 11.
/// </summary>
internal enum FontWeight : int
{
    Weight0 = 0,
    Weight1 = 1,
    Weight2 = 2,
    Weight3 = 3,
    Weight4 = 4,
    Weight5 = 5,
    Weight6 = 6,
    Weight7 = 7,
    Weight8 = 8,
    Weight9 = 9,
    Weight10 = 10,
    Weight11 = 11
}
