/// <summary>
/// Holds one guide point, which may be unset; WriteTable asks the shape where that anchor lands
/// through Hit and moves the shape there, without using the figure argument.
/// </summary>
internal class AnchoredPoint : ITableWriter
{
    private GuidePoint anchor;

    public AnchoredPoint()
    {
    }

    public AnchoredPoint(GuidePoint anchor)
    {
        this.anchor = anchor;
    }

    internal GuidePoint Anchor()
    {
        return anchor;
    }

    internal void SetAnchor(GuidePoint value)
    {
        anchor = value;
    }

    public void WriteTable(IScaledShape shape, PathFigure2 figure)
    {
        System.Drawing.PointF location = shape.Hit(anchor);
        shape.SetLocation(location);
    }
}
