/// <summary>
/// Three tier values, 0, 1 and 2, stored as int.
/// </summary>
internal enum Hyperlink : int
{
    Tier0 = 0,

    Tier1 = 1,

    Tier2 = 2
}
