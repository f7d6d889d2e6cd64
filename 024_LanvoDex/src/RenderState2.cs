/// <summary>
/// Bundles a context, brush, pen and comparer with an integer count and a long offset.
/// </summary>
internal struct RenderState2
{
    public IContext Context;
    public IBrush Brush;
    public IPen Pen;
    public ItemComparer Comparer;
    public int Count;
    public long Offset;
}
