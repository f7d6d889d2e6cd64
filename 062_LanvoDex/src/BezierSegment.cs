// A cubic Bezier curve node of the page tree (built by 024 PdfPath2, written out by 024 SvgExporter.2, measured by 024 BoundsMeasurer), written from its callers.
using System.Drawing;

internal class BezierSegment : TreeNode, IEventSink
{
    private BezierSegment2 curve;

    public BezierSegment(BezierSegment2 curve)
    {
        this.curve = curve;
    }

    public BezierSegment(PointF start, PointF firstControl, PointF secondControl, PointF end)
    {
        curve.StartPoint(start);
        curve.FirstControl(firstControl);
        curve.SecondControl(secondControl);
        curve.EndPoint(end);
    }

    public BezierSegment2 Curve()
    {
        return curve;
    }

    public BezierSegment2 ToCurve()
    {
        return curve;
    }

    // The four points are transformed in place, as PointPath does for its points (PdfPath2.Apply).
    public void Transform(TransformMatrix matrix)
    {
        PointF[] points = new PointF[] { curve.StartPoint(), curve.FirstControl(), curve.SecondControl(), curve.EndPoint() };
        matrix.TransformPoints(points);
        curve.StartPoint(points[0]);
        curve.FirstControl(points[1]);
        curve.SecondControl(points[2]);
        curve.EndPoint(points[3]);
    }

    public override void Accept(ExportState visitor)
    {
        visitor.Visit(this);
    }
}
