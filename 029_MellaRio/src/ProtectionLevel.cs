/// <summary>
/// Level0 to Level7 are eight contiguous codes, 0 to 7; the callers' names after them take fresh
/// values from 8 up.
/// </summary>
internal enum ProtectionLevel : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Conditional = 8,
    Content = 9,
    DateTime = 10,
    Deferred = 11,
    Elapsed = 12,
    Formatted = 13,
    Fraction = 14,
    General = 15,
    Invalid = 16,
    None = 17,
    Number = 18,
    Numeric = 19,
    Pending = 20,
    Percent = 21,
    Raw = 22,
    Resolved = 23,
    Scaled = 24,
    Scientific = 25,
    Text = 26,
    Time = 27,
    Unresolved = 28
}
