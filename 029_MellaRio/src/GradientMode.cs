/// <summary>
/// Values run 0 to 3 without gaps. default(GradientMode) is Mode0.
/// </summary>
internal enum GradientMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    FromCorner = 4,
    Linear = 5,
    Path = 6,
    Rectangular = 7,
    Shape = 8
}
