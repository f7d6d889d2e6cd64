/// <summary>
/// This enum has seven codes, 0 to 6.
/// </summary>
internal enum ChartType2 : int
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Type6 = 6
}
