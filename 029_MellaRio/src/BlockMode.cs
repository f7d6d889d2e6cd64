/// <summary>
/// Three members, 0 to 2. default(BlockMode) is Mode0.
/// </summary>
internal enum BlockMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}
