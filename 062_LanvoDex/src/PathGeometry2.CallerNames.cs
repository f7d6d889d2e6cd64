// The 062 member names (PathShape, an alias of PathGeometry2) that compiled callers use on the path geometry, each onto the 015 member that does the same.
internal partial class PathGeometry2
{
    // PageRenderer5/spr_.2 set and ExtentCalculator reads the shape's owner transform as a property: the geometry's effect transform.
    public TransformMatrix Owner
    {
        get { return Effect(); }
        set { Effect(value); }
    }

    // LineSegment reads it as a property: only the last figure decides.
    public bool IsClosed
    {
        get { return IsLastFigureClosed(); }
    }

    // PathBuilder.2: applies the transform to every figure in place.
    public void AssignOwner(TransformMatrix matrix)
    {
        ApplyEffect(matrix);
    }

    // HtmlWriter.2 writes the linked shape into its definitions (062 PathShape.Previous): the geometry's next link.
    public PathGeometry2 Previous()
    {
        return Next();
    }

    // 015 ChartLabel/ChartSeriesBuilder/ChartPlaneLayout/RenderNode set the outline from a pen (TextLayoutHelper.GetOrCreateItem, canvas.CreatePen()): the geometry's pen, as TextLayoutHelper.AddSeriesItems sets it through Matrix.
    public void Outline(PenSettings value)
    {
        Matrix(value);
    }

    // IProviderFactory: the clip path of the geometry is its linked geometry (062 PathShape.Previous, read by the extent visitor as the clip).
    public PathGeometry2 Clip()
    {
        return Next();
    }

    public PathGeometry2 ClipPath()
    {
        return Next();
    }
}
