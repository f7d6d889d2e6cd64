/// <summary>
/// Three members, 0 to 2. default(FillKind5) is Kind0.
/// </summary>
internal enum FillKind5
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Scale = 3,
    Stretch = 4,
    Tile = 5
}
