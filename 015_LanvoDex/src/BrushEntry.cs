/// <summary>
/// Pairs an integer handle with the BrushInfo it refers to.
/// </summary>
internal struct BrushEntry
{
    public int Handle;
    public BrushInfo Brush;
}
