/// <summary>
/// This enum has six codes, 0 to 5.
/// </summary>
internal enum HorizontalAlignment2 : int
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    Align5 = 5
}
