/// <summary>
/// Integer rectangle stored as its left, top, right and bottom edge coordinates.
/// </summary>
internal struct IntBounds
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}
