/// <summary>
/// Four integer edge offsets: left, top, right and bottom.
/// </summary>
internal struct Insets
{
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
}
