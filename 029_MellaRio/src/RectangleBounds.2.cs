/// <summary>
/// Four integer rectangle edges; CopyFrom overwrites all four with another instance's values, so
/// other must not be null.
/// </summary>
internal class RectangleBounds
{
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;

    internal void CopyFrom(RectangleBounds other)
    {
        this.Left = other.Left;
        this.Top = other.Top;
        this.Right = other.Right;
        this.Bottom = other.Bottom;
    }
}
