/*
 * Approximates an elliptical arc with a chain of cubic Bézier segments. The ellipse comes from a
 * rectangle: Center holds its top-left corner, Radii its full size, and CornerPoint works out to
 * its middle. ToBezierSegments cuts the sweep into pieces of at most 45 and hands each to
 * CreateSegment, which places the end points through PointAtAngle and puts the control points on
 * the ellipse tangents.
 */
using System;
using System.Drawing;

internal class ArcBezierBuilder
{
    private const double MaxSegmentAngle = 45;

    private PointF center;
    private SizeF radii;
    private double startAngle;
    private double sweepAngle;

    public ArcBezierBuilder()
    {
    }

    public ArcBezierBuilder(RectangleF bounds, double start, double sweep)
    {
        Center = bounds.Location;
        Radii = bounds.Size;
        StartAngle = start;
        SweepAngle = sweep;
    }

    /// <summary>
    /// Whole ellipse: 0 sweeping 360, which ToBezierSegments splits into 8 pieces of 45.
    /// </summary>
    public ArcBezierBuilder(RectangleF bounds) : this(bounds, 0, 360)
    {
    }

    public PointF Center
    {
        get { return center; }
        set { center = value; }
    }

    public SizeF Radii
    {
        get { return radii; }
        set { radii = value; }
    }

    public double StartAngle
    {
        get { return startAngle; }
        set { startAngle = value; }
    }

    public double SweepAngle
    {
        get { return sweepAngle; }
        set { sweepAngle = value; }
    }

    public SizeF HalfRadii
    {
        get
        {
            SizeF size = Radii;
            return new SizeF(size.Width / 2, Radii.Height / 2);
        }
    }

    /// <summary>
    /// Center plus half the size, the middle of the bounding rectangle that PointAtAngle measures
    /// every point from.
    /// </summary>
    public PointF CornerPoint
    {
        get
        {
            PointF location = Center;
            return new PointF(location.X + HalfRadii.Width, Center.Y + HalfRadii.Height);
        }
    }

    public PointF StartPoint()
    {
        return PointAtAngle(MathUtil2.ajqw(StartAngle));
    }

    public PointF EndPoint()
    {
        return PointAtAngle(MathUtil2.ajqw(StartAngle + SweepAngle));
    }

    public BezierSegment2[] ToBezierSegments()
    {
        // Full pieces plus one for any remainder, e.g. a sweep of 100 gives 2 + 1 = 3 pieces of
        // 45, 45 and 10; a sweep of 0 gives an empty array.
        int count = (int)(Math.Abs(SweepAngle) / MaxSegmentAngle);
        if (SweepAngle % MaxSegmentAngle != 0)
        {
            count++;
        }
        // A sweep of 400 would need 9 pieces but is cut to 8, covering only its first 360.
        count = Math.Min(count, 8);
        BezierSegment2[] segments = new BezierSegment2[count];
        double angle = StartAngle;
        double sign = Math.Sign(SweepAngle);
        for (int i = 0; i < count; i++)
        {
            // Sweep left to the end angle, capped at 45, with the sign reapplied so negative
            // sweeps run backwards.
            double sweep = Math.Min(MaxSegmentAngle, Math.Abs(StartAngle + SweepAngle - angle));
            sweep *= sign;
            segments[i] = CreateSegment(angle, sweep);
            angle += sweep;
        }
        return segments;
    }

    private BezierSegment2 CreateSegment(double start, double sweep)
    {
        start = MathUtil2.ajqw(start);
        sweep = MathUtil2.ajqw(sweep);
        double startEta = ToEllipseAngle(start);
        double endEta = ToEllipseAngle(start + sweep);
        double delta = endEta - startEta;
        double halfDelta = delta / 2;
        double alpha = Math.Sin(delta) * (Math.Sqrt(4 + 3 * Math.Pow(Math.Tan(halfDelta), 2)) - 1) / 3;
        BezierSegment2 segment = new BezierSegment2();
        segment.StartPoint = PointAtAngle(start);
        segment.EndPoint = PointAtAngle(start + sweep);
        PointF startPoint = segment.StartPoint;
        // Start point moved forward along the tangent (-a sin eta, b cos eta), scaled by alpha.
        segment.FirstControl = new PointF((float)(startPoint.X - alpha * HalfRadii.Width * Math.Sin(startEta)), (float)(segment.StartPoint.Y + alpha * HalfRadii.Height * Math.Cos(startEta)));
        PointF endPoint = segment.EndPoint;
        // End point moved back along the tangent at the end angle.
        segment.SecondControl = new PointF((float)(endPoint.X + alpha * HalfRadii.Width * Math.Sin(endEta)), (float)(segment.EndPoint.Y - alpha * HalfRadii.Height * Math.Cos(endEta)));
        return segment;
    }

    private PointF PointAtAngle(double angle)
    {
        double eta = ToEllipseAngle(angle);
        PointF corner = CornerPoint;
        return new PointF((float)(corner.X + HalfRadii.Width * Math.Cos(eta)), (float)(CornerPoint.Y + HalfRadii.Height * Math.Sin(eta)));
    }

    /// <summary>
    /// Dividing sine and cosine by the matching semi-axis turns a polar angle into the parametric
    /// angle, so PointAtAngle lands on the ray at that angle.
    /// </summary>
    private double ToEllipseAngle(double angle)
    {
        return Math.Atan2(1 / HalfRadii.Height * Math.Sin(angle), 1 / HalfRadii.Width * Math.Cos(angle));
    }
}
