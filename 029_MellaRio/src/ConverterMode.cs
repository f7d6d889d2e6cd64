/// <summary>
/// Three members, 0 to 2. default(ConverterMode) is Mode0.
/// </summary>
internal enum ConverterMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bar = 3,
    Chart = 4,
    Default = 5,
    Extended = 6,
    Font = 7,
    None = 8,
    Standard = 9,
    Trend = 10
}
