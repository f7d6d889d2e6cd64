/// <summary>
/// Values run 0 to 3 without gaps. default(BindingMode) is Mode0.
/// </summary>
internal enum BindingMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Default = 4,
    Linear = 5,
    Named = 6,
    OneColor = 7,
    Pattern = 8,
    Preset = 9,
    Table = 10,
    TwoColor = 11
}
