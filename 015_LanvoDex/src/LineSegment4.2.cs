/// <summary>
/// Drawable straight line with public start and end points and a Pen2 style. It is handed to an
/// ElementVisitor2 through Accept.
/// </summary>
internal class LineSegment4 : IDrawable
{
    public System.Drawing.PointF Start;
    public System.Drawing.PointF End;
    public Pen2 Style;
    public LineSegment4(float startX, float startY, float endX, float endY, Pen2 style)
    {
        Start = new System.Drawing.PointF(startX, startY);
        End = new System.Drawing.PointF(endX, endY);
        Style = style;
    }

    /// <summary>
    /// This constructor leaves Style at its default value.
    /// </summary>
    public LineSegment4(System.Drawing.PointF start, System.Drawing.PointF end)
    {
        Start = start;
        End = end;
    }

    /// <summary>
    /// Double dispatch: the visitor receives this segment through its own line-specific method.
    /// </summary>
    public override void Accept(ElementVisitor2 visitor)
    {
        visitor.__n6f4b6612125fb3a0daecd279(this);
    }
}
