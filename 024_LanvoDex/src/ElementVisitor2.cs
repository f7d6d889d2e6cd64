/// <summary>
/// Replays shape elements onto one RenderPath with float coordinates: a point calls CloseFigure
/// then MoveTo, an arc becomes a LineTo its X/Y, a curve becomes a CurveTo through its three
/// points, and the empty Visit calls CloseFigure.
/// </summary>
internal class ElementVisitor2 : IElementVisitor2
{
    private RenderPath path;
    
    public ElementVisitor2(RenderPath path)
    {
        this.path = path;
    }
    
    public void Visit(Point2D point)
    {
        this.path.CloseFigure();
        this.path.MoveTo((float)point.X, (float)point.Y);
    }
    
    public void Visit(ArcShape arc)
    {
        this.path.LineTo((float)arc.X(), (float)arc.Y());
    }
    
    public void Visit(CurveShape curve)
    {
        this.path.CurveTo((float)curve.X1(), (float)curve.Y1(), (float)curve.X2(), (float)curve.Y2(), (float)curve.X3(), (float)curve.Y3());
    }
    
    public void Visit()
    {
        this.path.CloseFigure();
    }
}
