/// <summary>
/// Values run 0 to 5 without gaps. default(Alignment9) is Align0.
/// </summary>
internal enum Alignment9
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    Align5 = 5,
}
