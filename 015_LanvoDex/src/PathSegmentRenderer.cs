/// <summary>
/// Turns IEmitter segment callbacks into Graphics2 calls: a point closes the current figure and
/// moves to start a new one, a vector draws a line, three points draw a curve, and no argument
/// closes the figure.
/// </summary>
internal class PathSegmentRenderer : IEmitter
{
    private Graphics2 graphics;

    public PathSegmentRenderer(Graphics2 graphics)
    {
        this.graphics = graphics;
    }

    public void Emit(Point2D point)
    {
        graphics.CloseFigure();
        graphics.MoveTo((float)point.X, (float)point.Y);
    }

    public void Emit(Vector2 point)
    {
        graphics.LineTo((float)point.X(), (float)point.Y());
    }

    public void Emit(TrianglePoints points)
    {
        graphics.CurveTo((float)points.X1(), (float)points.Y1(), (float)points.X2(), (float)points.Y2(), (float)points.X3(), (float)points.Y3());
    }

    public void Emit()
    {
        graphics.CloseFigure();
    }
}
