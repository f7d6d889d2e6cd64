/// <summary>
/// Bounds with an unsigned count and an array of ShortPoint.
/// </summary>
internal struct TableEntry
{
    public IntRectangle Bounds;
    public uint Count;
    public ShortPoint[] Points;
}
