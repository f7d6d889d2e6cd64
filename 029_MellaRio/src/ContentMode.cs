/// <summary>
/// Three members, 0 to 2. default(ContentMode) is Mode0.
/// </summary>
internal enum ContentMode
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}
