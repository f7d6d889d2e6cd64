/// <summary>
/// This enum has four codes, 0 to 3.
/// </summary>
internal enum DataValidationType2 : int
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Type0,
    Value1 = Type1,
    Value2 = Type2,
    Value3 = Type3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    None = 4
}
