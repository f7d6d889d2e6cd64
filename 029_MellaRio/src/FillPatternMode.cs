/// <summary>
/// Mode0 to Mode3 are four codes, 0 to 3; the callers' names after them alias a ModeN or take fresh
/// values from 4 up.
/// </summary>
internal enum FillPatternMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Mode0,
    Value1 = Mode1,
    Value2 = Mode2,
    Value3 = Mode3,
    // RecordXmlWriter writes a line's fill kind 1 as a solid fill and 3 as a gradient fill
    Solid = Mode1,
    Gradient = Mode3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 4,
    mnm = 5,
    None = 6
}
