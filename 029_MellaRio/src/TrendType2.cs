/// <summary>
/// Three codes, 0 to 2, where Default is another name for 0.
/// </summary>
internal enum TrendType2 : int
{
    Type0 = 0,
    Default = 0,
    Type1 = 1,
    Type2 = 2
}
