/// <summary>
/// Uint-backed; Default aliases Pixel at zero, Twip is one.
/// </summary>
internal enum Unit : uint
{
    Pixel,
    Default = Pixel,
    Twip
}
