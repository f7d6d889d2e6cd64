/// <summary>
/// Values run 0 to 10 without gaps. default(CellKind2) is Kind0.
/// </summary>
internal enum CellKind2
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Kind10 = 10,
}
