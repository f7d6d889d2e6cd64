/*
 * Produces a copy of a shape in which the figures, the segments within each figure and the points
 * within each segment all run in reverse order. ReverseInto starts from shape.Clone(false) and
 * walks the child figures from last to first. For each one it creates a figure with the same
 * IsClosed, then visits the source, and the visit methods insert reversed segments into the shared
 * m_figure. Because every segment goes in at index 0, the segment order ends up reversed.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathReverser : ElementVisitor
{
    private IGeometryTarget m_figure;

    public PathReverser()
    {
    }

    internal static ShapeNode Reverse(ShapeNode shape)
    {
        PathReverser reverser = new PathReverser();
        return reverser.ReverseInto(shape);
    }

    internal ShapeNode ReverseInto(ShapeNode shape)
    {
        ShapeNode result = shape.Clone(false);
        if (((ElementContainer)shape).GetChildCount() == 0)
        {
            return result;
        }

        for (int i = ((ElementContainer)shape).GetChildCount() - 1; i >= 0; i--)
        {
            IGeometryTarget source = (IGeometryTarget)(object)((ElementContainer)shape).GetChild(i);
            m_figure = new IGeometryTarget();
            m_figure.IsClosed = source.IsClosed;
            ((GeometryElement)source).Accept(this);
            ((ElementContainer)result).AddChild((GeometryElement)m_figure);
        }
        return result;
    }

    public override void VisitPoints(PathSegment segment)
    {
        // The point list is cloned so that reversing it leaves the source segment untouched.
        ArrayList points = (ArrayList)segment.GetPoints().Clone();
        points.Reverse();
        PathSegment reversed = new PathSegment((PointF[])points.ToArray(typeof(PointF)));
        ((ElementContainer)m_figure).InsertChild(0, reversed);
    }

    public override void VisitBezier(BezierElement bezier)
    {
        BezierCurve curve = bezier.Curve;
        // Swapping the end points and the control points traces the same curve in the opposite
        // direction.
        BezierElement reversed = new BezierElement(curve.EndPoint, bezier.Curve.SecondControlPoint, bezier.Curve.FirstControlPoint, bezier.Curve.StartPoint);
        ((ElementContainer)m_figure).InsertChild(0, reversed);
    }
}
