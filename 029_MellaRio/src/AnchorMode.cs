/// <summary>
/// Three members, 0 to 2. default(AnchorMode) is Mode0.
/// </summary>
internal enum AnchorMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    // the callers' numbered names alias the placeholders of the same number
    Value2 = Mode2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Absolute = 3,
    Circle = 4,
    OneCell = 5,
    TwoCell = 6
}
