/*
 * Approximates an elliptical arc with cubic Bézier segments of at most 45 degrees each. The
 * constructor keeps the rectangle's top-left in Center and its full size in Radii; HalfRadii and
 * CornerPoint derive the real radii and midpoint from them. BuildBezierSegments splits the sweep,
 * and GetPoint builds each segment's four points from angles mapped through GetAngle.
 */
using System;
using System.Drawing;

internal class EllipticalArc2
{
    private const double _ArcDelta = 45;

    private PointF _center;
    private SizeF _size;
    private double _start;
    private double _sweep;

    public EllipticalArc2()
    { }

    public EllipticalArc2(RectangleF rectangle, double start, double sweep)
    {
        Center = rectangle.Location;
        Radii = rectangle.Size;
        StartAngle = start;
        SweepAngle = sweep;
    }

    public EllipticalArc2(RectangleF rectangle): this(rectangle, 0, 360)
    { }

    public PointF Center
    {
        get
        {
            return this._center;
        }
        set
        {
            this._center = value;
        }
    }

    public SizeF Radii
    {
        get
        {
            return this._size;
        }
        set
        {
            this._size = value;
        }
    }

    public double StartAngle
    {
        get
        {
            return this._start;
        }
        set
        {
            this._start = value;
        }
    }

    public double SweepAngle
    {
        get
        {
            return this._sweep;
        }
        set
        {
            this._sweep = value;
        }
    }

    public SizeF HalfRadii
    {
        get
        {
            SizeF radii = Radii;

            return new SizeF(radii.Width / 2, Radii.Height / 2);
        }
    }

    public PointF CornerPoint
    {
        get
        {
            PointF center = Center;

            return new PointF(center.X + HalfRadii.Width, Center.Y + HalfRadii.Height);
        }
    }

    public PointF StartPoint()
    {
        PointF startPoint = GetPoint(MathUtil.ToRadian(StartAngle));

        return startPoint;
    }

    public PointF EndPoint()
    {
        PointF startPoint = GetPoint(MathUtil.ToRadian(StartAngle + SweepAngle));

        return startPoint;
    }

    public PdfBezierPoint[] BuildBezierSegments()
    {
        PdfBezierPoint[] points = null;

        // The integer division counts whole 45-degree steps and a remainder adds one; sweep 100
        // gives 2 + 1 = 3 segments of 45, 45 and 10, sweep -90 gives 2, and sweep 0 gives an empty
        // array.
        int segements = (int)Math.Abs(SweepAngle) / 45;

        if (SweepAngle % _ArcDelta != 0)
        {
            segements++;
        }

        // Capped at eight, so a sweep of 400 degrees still covers only 360.
        segements = Math.Min(segements, 8);

        points = new PdfBezierPoint[segements];

        double startAngle = StartAngle;
        double dir = Math.Sign(SweepAngle);
        double sweepAngle = 0;

        for (int i = 0; i < segements; i++)
        {
            // Each step takes 45 degrees or whatever remains to the arc end, signed by the sweep
            // direction so negative sweeps run backwards.
            sweepAngle = Math.Min(_ArcDelta, Math.Abs(StartAngle + SweepAngle - startAngle));
            sweepAngle *= dir;
            points[i] = GetPoint(startAngle, sweepAngle);
            startAngle += sweepAngle;
        }

        return points;
    }

    private PdfBezierPoint GetPoint(double angle, double sweepAngle)
    {
        angle = MathUtil.ToRadian(angle);
        sweepAngle = MathUtil.ToRadian(sweepAngle);

        double startAngle = GetAngle(angle);
        double endAngle = GetAngle(angle + sweepAngle);

        double sweepDelta = endAngle - startAngle;

        double halfSweepDelta = sweepDelta / 2;
        // Control-point distance factor for a cubic spanning parametric angle d; for a quarter
        // circle d is π/2, tan(π/4) is 1, and the factor is (√7 − 1)/3, about 0.549.
        double value = Math.Sin(sweepDelta) * 
            (Math.Sqrt(4 + 3 * Math.Pow(Math.Tan(halfSweepDelta), 2.0)) - 1.0) / 3.0;

        PdfBezierPoint point = new PdfBezierPoint();

        point.P1 = this.GetPoint(angle);
        point.P4 = this.GetPoint(angle + sweepAngle);

        // P2 and P3 lie along the ellipse tangents at the two ends, each offset by the factor
        // times the matching half radius.
        point.P2 = new PointF((float)(point.P1.X -
            (value * HalfRadii.Width * Math.Sin(startAngle))),
            (float)(point.P1.Y + (value * HalfRadii.Height * Math.Cos(startAngle))));
        point.P3 = new PointF((float)(point.P4.X + (value * HalfRadii.Width * Math.Sin(endAngle))),
            (float)(point.P4.Y - (value * HalfRadii.Height * Math.Cos(endAngle))));

        return point;
    }

    private PointF GetPoint(double angle)
    {
        double value = GetAngle(angle);

        PointF centerPoint = CornerPoint;
        return new PointF(
            (float)(centerPoint.X + (HalfRadii.Width * Math.Cos(value))),
            (float)(CornerPoint.Y + (HalfRadii.Height * Math.Sin(value))));
    }

    /// <summary>
    /// Maps a geometric angle to the ellipse's parametric angle by atan2 of sine over half height
    /// and cosine over half width; with equal half radii it returns the same angle, normalized into
    /// -π to π.
    /// </summary>
    private double GetAngle(double inputAngle)
    {
        double angle =
            Math.Atan2((1 / HalfRadii.Height) * (Math.Sin(inputAngle)),
            (1 / HalfRadii.Width) * (Math.Cos(inputAngle)));

        return angle;
    }
}
