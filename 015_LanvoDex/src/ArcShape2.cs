/*
 * Approximates an elliptical arc, given by a bounding box, a start angle and a sweep angle, with
 * cubic Bezier segments of at most 45 degrees each. BuildCurves cuts the sweep into slices, and
 * CreateCurve turns each slice into endpoints and control points. PointAtAngle and ToEllipseAngle
 * map an angle onto the ellipse. All points are measured from CornerPoint, which is Center shifted
 * by half the size.
 */
using System;
using System.Drawing;

internal class ArcShape2 : IDrawable {
    private PointF center;
    private SizeF size;
    private float startAngle;
    private float sweepAngle;

    public PointF GetStartPoint() {
        return PointAtAngle((float) MathHelper.afrx(StartAngle));
    }

    public PointF GetEndPoint() {
        return PointAtAngle((float) MathHelper.afrx(StartAngle + SweepAngle));
    }

    public BezierCurve[] BuildCurves() {
        float a = 45;
        if (SweepAngle < 0) {
           a = -a;
        }
        // The segment count is the whole number of 45 degree steps plus one, capped at 8. For
        // example, a sweep of 100 gives 3 segments of 45, 45 and 10.
        int b = (int) (SweepAngle/a) + 1;
        b = Math.Min(b, 8);
        BezierCurve[] c = new BezierCurve[b];
        float d = StartAngle;
        for (int e = 0; e < b; e++) {
           // Each step is the remaining sweep clamped to 45 degrees and carries the direction of
           // the sweep.
           float f = Math.Sign(a)*Math.Min(Math.Abs(a), Math.Abs(StartAngle + SweepAngle - d));
           c[e] = CreateCurve(d, f);
           d += f;
        }
    
        return c;
    }

    private BezierCurve CreateCurve(float A_0, float A_1) {
        A_0 = (float) MathHelper.afrx(A_0);
        A_1 = (float) MathHelper.afrx(A_1);
        float a = ToEllipseAngle(A_0);
        float b = ToEllipseAngle(A_0 + A_1);
        float c = b - a;
        float d = c/2;
        // e is the tangent length factor for a cubic that approximates an elliptical arc spanning
        // parametric angle c.
        float
        e =
        (float) (Math.Sin(c)*(Math.Sqrt(4 + 3*Math.Pow(Math.Tan(d), 2)) - 1)/3);
        var f = new BezierCurve();
        f.agnf(PointAtAngle(A_0));
        f.agni(PointAtAngle(A_0 + A_1));
        PointF g = f.agnf();

        // The first control point lies from the start point along the ellipse derivative at a,
        // scaled by e. The second lies back from the end point along the derivative at b.
        f.agng(new PointF(g.X - e*HalfSize.Width*(float) Math.Sin(a),
                          f.agnf().Y - e*HalfSize.Height*(float) Math.Cos(a)));

        PointF h = f.agni();
        f.agnh(new PointF(h.X + e*HalfSize.Width*(float) Math.Sin(b),
                          f.agni().Y + e*HalfSize.Height*(float) Math.Cos(b)));

        return f;
    }

    private PointF PointAtAngle(float A_0) {
        float a = ToEllipseAngle(A_0);
        PointF b = CornerPoint;
        return new PointF(b.X + HalfSize.Width*(float) Math.Cos(a),
                          CornerPoint.Y - HalfSize.Height*(float) Math.Sin(a));
    }

    /// <summary>
    /// Maps a geometric angle to the ellipse's parametric angle. For half sizes 100 by 50, a 45
    /// degree angle becomes atan2(2, 1), about 63.4 degrees.
    /// </summary>
    private float ToEllipseAngle(float A_0) {
        return (float)
               Math.Atan2(1/HalfSize.Height*Math.Sin(A_0), 1/HalfSize.Width*Math.Cos(A_0));
    }

    public PointF Center { get { return center; } set { center = value; } }
    public SizeF Size { get { return size; } set { size = value; } }
    public float StartAngle { get { return startAngle; } set { startAngle = value; } }
    public float SweepAngle { get { return sweepAngle; } set { sweepAngle = value; } }
    public SizeF HalfSize { get { return new SizeF(Size.Width/2, Size.Height/2); } }
    public PointF CornerPoint { get { return new PointF(Center.X + HalfSize.Width,
                                                Center.Y + HalfSize.Height); } }

    public override void Accept(ElementVisitor2 A_0) {
        A_0.__n6f4b6612125fb3a0daecd279(this);
    }
}
