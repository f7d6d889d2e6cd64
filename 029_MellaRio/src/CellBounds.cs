/// <summary>
/// Mutable value type holding left, top, right and bottom integer edges.
/// </summary>
internal struct CellBounds
{
    internal int Left;

    internal int Top;

    internal int Right;

    internal int Bottom;
}
