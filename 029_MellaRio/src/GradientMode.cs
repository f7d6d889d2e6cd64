/// <summary>
/// Values run 0 to 3 without gaps. default(GradientMode) is Mode0.
/// </summary>
internal enum GradientMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
}
