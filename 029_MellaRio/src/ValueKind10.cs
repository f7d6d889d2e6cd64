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
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    ChineseSimplified = 5,
    ChineseTraditional = 6,
    English = 7,
    French_Canadian = 8,
    Japanese = 9,
    Korean = 10,
    LithuanianDotsPerInch = 11,
    Spanish_International = 12
}
