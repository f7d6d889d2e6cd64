/// <summary>
/// This enum has four codes, 0 to 3.
/// </summary>
internal enum ViewMode2 : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Mode0,
    Value1 = Mode1,
    Value2 = Mode2,
    Value3 = Mode3
}
