/// <summary>
/// Members are listed out of numeric order but cover each value 0 to 18 exactly once.
/// </summary>
internal enum FillPattern3
{
    Pattern9 = 9,
    Pattern8 = 8,
    Pattern18 = 18,
    Pattern17 = 17,
    Pattern4 = 4,
    Pattern2 = 2,
    Pattern3 = 3,
    Pattern5 = 5,
    Pattern0 = 0,
    Pattern7 = 7,
    Pattern1 = 1,
    Pattern10 = 10,
    Pattern16 = 16,
    Pattern14 = 14,
    Pattern15 = 15,
    Pattern11 = 11,
    Pattern13 = 13,
    Pattern12 = 12,
    Pattern6 = 6,
}
