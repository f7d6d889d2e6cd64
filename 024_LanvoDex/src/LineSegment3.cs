/*
 * A line element from a start to an end point drawn with a pen, handed to the visitor's VisitLine.
 */
using System.Drawing;

internal class LineSegment3 : IElement
{
    public PointF Start;
    public PointF End;
    public DrawingPen Style;

    public LineSegment3(float x1, float y1, float x2, float y2, DrawingPen pen)
    {
        Start = new PointF(x1, y1);
        End = new PointF(x2, y2);
        Style = pen;
    }

    /// <summary>
    /// Style keeps its default value with this form.
    /// </summary>
    public LineSegment3(PointF start, PointF end)
    {
        Start = start;
        End = end;
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitLine(this);
    }
}
