internal partial class CanvasSnapshot
{
    private readonly WorldTransformState owner;
    private readonly int index;

    /// <summary>
    /// Keeps a Clone() of each non-null region and transform instead of the caller's object; a null
    /// argument leaves the matching field, and so Parent or Owner, null.
    /// </summary>
    public CanvasSnapshot(RectRegion2 region, WorldTransformState transform, int index)
    {
        if (region != null)
            parent = region.Clone();
        if (transform != null)
            owner = transform.Clone();
        this.index = index;
    }

    public int Index
    {
        get { return index; }
    }

    public WorldTransformState Owner
    {
        get { return owner; }
    }

    public RectRegion2 Parent
    {
        get { return parent; }
    }
}
