/// <summary>
/// Four modes, Mode0 to Mode3, numbered 0 to 3.
/// </summary>
internal enum RenderMode
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
}
