/// <summary>
/// Not Flags, so the values are distinct modes and should not be combined.
/// </summary>
internal enum CacheMode
{
    Mode1 = 1,
    None = 0,
    Mode4 = 4,
    Mode2 = 2,
    Mode3 = 3,
    // TextDecoding.DetectLineEnding's names (assumed: no copy numbers them; None 0 stays the start state).
    Binary = Mode1,
    ContainsCr = Mode2,
    Text = Mode3,
}
