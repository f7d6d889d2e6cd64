/// <summary>
/// This enum has five codes, 0 to 4.
/// </summary>
internal enum SheetProtectionMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Gradient = 5,
    Hatch = 6,
    None = 7,
    Picture = 8,
    Texture = 9
}
