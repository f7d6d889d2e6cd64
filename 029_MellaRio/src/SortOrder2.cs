/// <summary>
/// This enum has three codes, 0 to 2.
/// </summary>
internal enum SortOrder2 : int
{
    Order0 = 0,
    Order1 = 1,
    Order2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 3,
    Max = 4,
    None = 5
}
