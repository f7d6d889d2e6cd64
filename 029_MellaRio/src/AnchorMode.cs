/// <summary>
/// Three members, 0 to 2. default(AnchorMode) is Mode0.
/// </summary>
internal enum AnchorMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}
