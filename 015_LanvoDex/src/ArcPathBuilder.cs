/*
 * Builds an elliptical arc and approximates it with cubic Bézier segments. The bounding box is
 * stored as Center, used as its corner, and Radius, its full size. HalfRadius halves that size,
 * and EdgePoint adds it to Center to give the ellipse midpoint that PointAtAngle measures from.
 * Angles are stored in degrees and converted to radians before any trigonometry. ToBezierSegments
 * splits the sweep into steps of at most 45 degrees, and CreateSegment turns each step into four
 * points.
 */
using System;
using System.Drawing;

internal partial class ArcPathBuilder : PathElement2
{
    private PointF skj;

    private SizeF skk;

    private float skl;

    private float skm;

    // Metodi
    public PointF StartPoint()
    {
        // StartAngle is in degrees; EndPoint converts StartAngle plus SweepAngle the same way.
        return PointAtAngle((float)MathUtil.ToRadians(StartAngle()));
    }

    public PointF EndPoint()
    {
        return PointAtAngle((float)MathUtil.ToRadians(StartAngle() + SweepAngle()));
    }

    /// <summary>
    /// Count is the number of whole 45-degree steps plus one, capped at 8; each pass takes a full
    /// step or whatever sweep remains. Example: sweep 100 gives (int)(100/45)+1 = 3 segments of 45,
    /// 45 and 10 degrees; a negative sweep uses -45 steps.
    /// </summary>
    public PointQuad[] ToBezierSegments()
    {
        float step = 45f;
        if (SweepAngle() < 0f)
        {
            step = -step;
        }
        int count = (int)(SweepAngle() / step) + 1;
        count = Math.Min(count, 8);
        PointQuad[] segments = new PointQuad[count];
        float start = StartAngle();
        for (int index = 0; index < count; index++)
        {
            float end = StartAngle() + SweepAngle();
            float sweep = Math.Sign(step) * Math.Min(Math.Abs(step), Math.Abs(end - start));
            segments[index] = CreateSegment(start, sweep);
            start += sweep;
        }
        return segments;
    }

    private PointQuad CreateSegment(float start, float sweep)
    {
        start = (float)MathUtil.ToRadians(start);
        sweep = (float)MathUtil.ToRadians(sweep);
        float startAngle = ToEllipseAngle(start);
        float endAngle = ToEllipseAngle(start + sweep);
        float delta = endAngle - startAngle;
        float halfDelta = delta / 2f;
        // Sets the control-arm length for a cubic approximation of an arc spanning delta
        // parametric radians; it is scaled by the half radii below.
        float factor = (float)((Math.Sin((double)delta) * (Math.Sqrt(4d + (3d * Math.Pow(Math.Tan((double)halfDelta), 2d))) - 1d)) / 3d);
        // TopLeft and BottomRight hold the end points, TopRight the first control point and
        // BottomLeft the second, so a PointQuad reads as start, control, control, end.
        PointQuad segment = new PointQuad();
        segment.TopLeft = this.PointAtAngle(start);
        segment.BottomRight = this.PointAtAngle(start + sweep);
        PointF first = segment.TopLeft;
        PointF firstControl = new PointF();
        // The derivative of (w cos t, -h sin t) is (-w sin t, -h cos t), so the first control
        // point moves forward along the tangent from the start and the second moves back from the
        // end.
        firstControl.X = first.X - factor * this.HalfRadius().Width * (float)Math.Sin((double)startAngle);
        firstControl.Y = segment.TopLeft.Y - factor * this.HalfRadius().Height * (float)Math.Cos((double)startAngle);
        segment.TopRight = firstControl;
        PointF last = segment.BottomRight;
        PointF secondControl = new PointF();
        secondControl.X = last.X + factor * this.HalfRadius().Width * (float)Math.Sin((double)endAngle);
        secondControl.Y = segment.BottomRight.Y + factor * this.HalfRadius().Height * (float)Math.Cos((double)endAngle);
        segment.BottomLeft = secondControl;
        return segment;
    }

    /// <summary>
    /// Y is subtracted, so positive angles run counterclockwise on a y-down surface.
    /// </summary>
    private PointF PointAtAngle(float angle)
    {
        float ellipseAngle = this.ToEllipseAngle(angle);
        PointF point = new PointF();
        point.X = this.EdgePoint().X + (this.HalfRadius().Width * (float)Math.Cos((double)ellipseAngle));
        point.Y = this.EdgePoint().Y - (this.HalfRadius().Height * (float)Math.Sin((double)ellipseAngle));
        return point;
    }

    /// <summary>
    /// Maps a polar angle to the ellipse's parametric angle by dividing the sine by height and the
    /// cosine by width before Atan2, so PointAtAngle lands on the ray at that angle.
    /// </summary>
    private float ToEllipseAngle(float angle)
    {
        float inverseHeight = 1f / this.HalfRadius().Height;
        float sine = (float)Math.Sin((double)angle);
        float inverseWidth = 1f / this.HalfRadius().Width;
        float cosine = (float)Math.Cos((double)angle);
        return (float)Math.Atan2((double)inverseHeight * (double)sine, (double)inverseWidth * (double)cosine);
    }

    // Proprietà
    public PointF Center()
    {
        return this.skj;
    }

    public void Center(PointF value)
    {
        this.skj = value;
    }

    public SizeF Radius()
    {
        return this.skk;
    }

    public void Radius(SizeF value)
    {
        this.skk = value;
    }

    public float StartAngle()
    {
        return this.skl;
    }

    public void StartAngle(float value)
    {
        this.skl = value;
    }

    public float SweepAngle()
    {
        return this.skm;
    }

    public void SweepAngle(float value)
    {
        this.skm = value;
    }

    public SizeF HalfRadius()
    {
        SizeF size = this.Radius();
        return new SizeF(size.Width / 2f, this.Radius().Height / 2f);
    }

    public PointF EdgePoint()
    {
        PointF center = this.Center();
        return new PointF(center.X + this.HalfRadius().Width, this.Center().Y + this.HalfRadius().Height);
    }

    // Altri
    public override void Accept(Dispatcher visitor)
    {
        visitor.Visit(this);
    }
}
