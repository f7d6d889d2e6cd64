// The 062 member names of the path figure 015 PathBuilder4 (062 PathFigure2.cs, the same class member for member, is out; PathFigure2 is an alias).
using System.Drawing;

internal partial class PathBuilder4
{
    public static PathBuilder4 CreateCurvePath(PointF[] points, bool closed)
    {
        return FromPoints(points, closed);
    }

    public static PathBuilder4 CreateBezierPath(PointF[] points, bool closed)
    {
        return FromPointsChecked(points, closed);
    }

    public static void AppendPolyline(ref PathBuilder4 path, PointF[] points)
    {
        AppendPoints(ref path, points);
    }

    public static PathBuilder4 CreateLinePath(PointF start, PointF end)
    {
        return FromLine(start, end);
    }

    public static PathBuilder4 CreateRectanglePath(RectangleF rect)
    {
        return FromRectangle(rect);
    }

    public static PathBuilder4 CreatePolylinePath(PointF[] points)
    {
        return FromOpenPoints(points);
    }

    public static PathBuilder4 CreateSegmentsPath(PointF[] points)
    {
        return FromBezierPoints(points);
    }

    public static void AppendBeziers(ref PathBuilder4 path, PointF[] control)
    {
        AppendBezierPoints(ref path, control);
    }

    public void AddCurves(PointF[] points)
    {
        AddBeziers(points);
    }

    public void AddSegments(EllipseArc arc)
    {
        foreach (CubicBezier curve in arc.ToBezierCurves())
        {
            AddChild(new QuadrilateralShape(curve.StartPoint, curve.FirstControl, curve.SecondControl, curve.EndPoint));
        }
    }

    public void WriteSegments(TransformMatrix matrix)
    {
        AcceptVisitor(matrix);
    }

    public PathBuilder4 Clone5()
    {
        return Clone();
    }

    // 015 RenderNode's name of the number of segments (the figure's children) before it flushes or appends the figure
    public int SegmentCount()
    {
        return ChildCount();
    }
}
