// The curve-point names of the four-point struct 024 BezierPoint that 024 PdfPath2 (CreateFromCurves, AppendBeziers) fills with a cubic Bezier's start point, two control points and end point, forwarded to its four points in declaration order.
using System.Drawing;

internal partial struct BezierPoint
{
    public void SetStartPoint(PointF value)
    {
        SetTopLeft(value);
    }

    public void SetControlPoint1(PointF value)
    {
        SetTopRight(value);
    }

    public void SetControlPoint2(PointF value)
    {
        SetBottomLeft(value);
    }

    public void SetEndPoint(PointF value)
    {
        SetBottomRight(value);
    }
}
