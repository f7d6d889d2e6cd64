/// <summary>
/// This enum has ten contiguous codes, 0 to 9.
/// </summary>
internal enum PatternKind : int
{
    Pattern0 = 0,
    Pattern1 = 1,
    Pattern2 = 2,
    Pattern3 = 3,
    Pattern4 = 4,
    Pattern5 = 5,
    Pattern6 = 6,
    Pattern7 = 7,
    Pattern8 = 8,
    Pattern9 = 9
}
