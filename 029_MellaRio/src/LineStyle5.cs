/// <summary>
/// Values run 0 to 19 without gaps. default(LineStyle5) is Style0.
/// </summary>
internal enum LineStyle5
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
    Style11 = 11,
    Style12 = 12,
    Style13 = 13,
    Style14 = 14,
    Style15 = 15,
    Style16 = 16,
    Style17 = 17,
    Style18 = 18,
    Style19 = 19,
}
