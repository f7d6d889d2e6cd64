/// <summary>
/// Pattern codes 0, 1, 5, 6, 11 through 16 and 255; values between them are unnamed.
/// </summary>
internal enum PatternKind : int
{
    Pattern0 = 0,

    Pattern1 = 1,

    Pattern6 = 6,

    Pattern11 = 11,

    Pattern12 = 12,

    Pattern13 = 13,

    Pattern14 = 14,

    Pattern5 = 5,

    Pattern15 = 15,

    Pattern16 = 16,

    Pattern255 = 255
}
