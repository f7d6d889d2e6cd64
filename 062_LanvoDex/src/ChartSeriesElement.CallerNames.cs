// The 062 member names (DocumentNode, an alias of ChartSeriesElement) that compiled callers use on the element group with clip, transform and settings, each onto the 015 member that holds the same field.
internal partial class ChartSeriesElement
{
    // ExtentCalculator/RecordScaler: the group's settings (062 DocumentNode.settings = Format).
    public PsHyperlink GetSettings()
    {
        return Format;
    }

    public void SetSettings(PsHyperlink value)
    {
        Format = value;
    }

    // PageRenderer4/5, RecordScaler, ExtentCalculator: the clip path of the group (062 DocumentNode.handle = Parent).
    public PathGeometry2 GetHandle()
    {
        return Parent;
    }

    public void SetHandle(PathGeometry2 value)
    {
        Parent = value;
    }

    // PageRenderer4/5, ExtentCalculator: the group's transform (062 DocumentNode.parent = Effect/Data).
    public TransformMatrix GetParent()
    {
        return Effect;
    }

    // 015 CartesianPlaneRenderer.9 (axis labels placed by a translation): the group's transform.
    public TransformMatrix GetTransform()
    {
        return Effect;
    }

    public void SetParent(TransformMatrix value)
    {
        Data = value;
    }

    // The shallow copy (062 DocumentNode.Clone3).
    public ChartSeriesElement Clone3()
    {
        return Clone();
    }

    // IProviderFactory (the stateful element BoundsCalculator3/PageScaler/PdfPagePainter push): transform and clip path.
    TransformMatrix IProviderFactory.Effect()
    {
        return Effect;
    }

    public PathGeometry2 Clip()
    {
        return Parent;
    }

    public PathGeometry2 ClipPath()
    {
        return Parent;
    }
}
