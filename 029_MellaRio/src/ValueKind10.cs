/// <summary>
/// Values run 0 to 4 without gaps. default(ValueKind10) is Kind0.
/// </summary>
internal enum ValueKind10
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
}
