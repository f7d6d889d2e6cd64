/// <summary>
/// Values run 0 to 4 without gaps. default(ErrorCode7) is Code0.
/// </summary>
internal enum ErrorCode7
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Code0,
    Value1 = Code1,
    Value2 = Code2,
    Value3 = Code3,
    Value4 = Code4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    None = 5
}
