/// <summary>
/// Mode0 to Mode2 are the codes 0 to 2; the callers' names after them alias a ModeN or take fresh
/// values from 3 up.
/// </summary>
internal enum RowHeightMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    // the callers' numbered names alias the placeholders of the same number
    Kind0 = Mode0,
    Kind1 = Mode1,
    Kind2 = Mode2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 3,
    Category = 4,
    Custom = 5,
    Default = 6,
    Gradient = 7,
    Number = 8,
    Picture = 9,
    Secondary = 10,
    Skip = 11,
    Solid = 12,
    Text = 13,
    Value = 14
}
