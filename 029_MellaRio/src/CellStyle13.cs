/// <summary>
/// Values run 0 to 10 without gaps. default(CellStyle13) is Style0.
/// </summary>
internal enum CellStyle13
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5,
    Style6 = 6,
    Style7 = 7,
    Style8 = 8,
    Style9 = 9,
    Style10 = 10,
}
