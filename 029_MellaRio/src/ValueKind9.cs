/// <summary>
/// Values run 0 to 3 without gaps. default(ValueKind9) is Kind0.
/// </summary>
internal enum ValueKind9
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
}
