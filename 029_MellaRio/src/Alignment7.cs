/// <summary>
/// This enum has five contiguous codes, 0 to 4.
/// </summary>
internal enum Alignment7 : int
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4
}
