/// <summary>
/// Values run 0 to 14 without gaps. default(Alignment8) is Align0.
/// </summary>
internal enum Alignment8
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    Align5 = 5,
    Align6 = 6,
    Align7 = 7,
    Align8 = 8,
    Align9 = 9,
    Align10 = 10,
    Align11 = 11,
    Align12 = 12,
    Align13 = 13,
    Align14 = 14,
}
