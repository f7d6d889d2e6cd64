/// <summary>
/// Values run 0 to 4 without gaps. default(BrushKind) is Kind0.
/// </summary>
internal enum BrushKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
}
