/*
 * A path node wrapping a CubicBezier value, built from four points, a four-element array or three
 * points. Quad reads and replaces the curve. Clone copies all four points into a new curve, and
 * Duplicate and CloneNode both route through it. ApplyTransform gathers the points, transforms
 * them together and writes each back to the setter it came from.
 */
using LanvoDex.Exporting.XPS.Schema;
using System.Drawing;

internal class PsBezier : PsNode, IPsTransformable, IPsCloneable
{
    private CubicBezier curve;

    /// <summary>
    /// The curve stays default(CubicBezier) until Quad sets it.
    /// </summary>
    public PsBezier()
    {
    }

    public PsBezier(CubicBezier bezier)
    {
        curve = bezier;
    }

    public PsBezier(PointF start, PointF firstControl, PointF secondControl, PointF end)
    {
        curve = default(CubicBezier);
        curve.StartPoint(start);
        curve.FirstControl(firstControl);
        curve.SecondControl(secondControl);
        curve.EndPoint(end);
    }

    /// <summary>
    /// The array needs at least four points. A shorter one throws IndexOutOfRangeException before
    /// this constructor runs, and any extra points are ignored.
    /// </summary>
    public PsBezier(PointF[] points)
        : this(points[0], points[1], points[2], points[3])
    {
    }

    public PsBezier(PointF start, PointF control, PointF end)
    {
        curve = new CubicBezier(start, control, end);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CubicBezier Quad()
    {
        return curve;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Quad(CubicBezier bezier)
    {
        curve = bezier;
    }

    /// <summary>
    /// Each coordinate is copied into a fresh PointF, so the clone holds its own CubicBezier value.
    /// </summary>
    public PsNode Clone()
    {
        CubicBezier item = default(CubicBezier);
        PointF point = curve.StartPoint();
        item.StartPoint(new PointF(point.X, curve.StartPoint().Y));
        PointF point2 = curve.EndPoint();
        item.EndPoint(new PointF(point2.X, curve.EndPoint().Y));
        PointF point3 = curve.FirstControl();
        item.FirstControl(new PointF(point3.X, curve.FirstControl().Y));
        PointF point4 = curve.SecondControl();
        item.SecondControl(new PointF(point4.X, curve.SecondControl().Y));
        PsBezier clone = new PsBezier(item);
        clone.curve = item;
        return clone;
    }

    PsNode IPsCloneable.CloneNode()
    {
        return this.Clone();
    }

    public void ApplyTransform(TransformMatrix matrix)
    {
        // The array order start, first control, second control, end must match the setters below.
        // Index 1 goes back to FirstControl, for example.
        var points = new PointF[4]
        {
            curve.StartPoint(),
            curve.FirstControl(),
            curve.SecondControl(),
            curve.EndPoint()
        };
        matrix.TransformPoints(points);
        curve.StartPoint(points[0]);
        curve.FirstControl(points[1]);
        curve.SecondControl(points[2]);
        curve.EndPoint(points[3]);
    }

    public override void Accept(PsVisitor visitor)
    {
        visitor.Enter(this);
    }

    public override PsNode Duplicate()
    {
        return Clone();
    }
}
