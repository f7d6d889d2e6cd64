/// <summary>
/// Values run 0 to 6 without gaps. default(ValueKind8) is Kind0.
/// </summary>
internal enum ValueKind8
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
}
