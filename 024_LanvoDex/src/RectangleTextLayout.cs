/// <summary>
/// Holds one TextTransform2 built from the given bounds with fixed constant arguments, and supplies
/// a LineBreakLayout bound to itself as its font source.
/// </summary>
internal class RectangleTextLayout : IFontSource
{
    private readonly Geometry geometry;
    public RectangleTextLayout(System.Drawing.RectangleF bounds)
    {
        geometry = new TextTransform2(1, 0d, bounds);
    }
    public IListMerger __n5feceb66ffc86f38d952786c()
    {
        return new LineBreakLayout(this);
    }
    public Geometry GetFallback()
    {
        return geometry;
    }
}
