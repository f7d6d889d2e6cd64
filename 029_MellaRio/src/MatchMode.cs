/// <summary>
/// Values run 0 to 3 without gaps. default(MatchMode) is Mode0.
/// </summary>
internal enum MatchMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Contains = 4,
    EndsWith = 5,
    StartsWith = 6,
    Whole = 7,
    WholeCell = 8
}
