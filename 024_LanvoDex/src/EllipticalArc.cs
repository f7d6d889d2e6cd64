/*
 * Approximates an elliptical arc, given by a center, a radii size, a start angle and a sweep in
 * degrees, with a chain of cubic Bézier segments, each spanning at most 45 degrees.
 * GetBezierSegments splits the sweep into pieces, and CreateSegment turns each piece into
 * endpoints and two control points. PointAt and ParametricAngle do the geometry using HalfRadii
 * and BottomRight. Accept hands the arc to a shape visitor.
 */
using System;
using System.Runtime.CompilerServices;

class EllipticalArc : ContentElement
{
    private const float SegmentAngle = 45f;

    private System.Drawing.PointF center;

    private System.Drawing.SizeF radii;

    private float startAngle;

    private float sweepAngle;

    public System.Drawing.PointF StartPoint()
    {
        return PointAt((float)MathUtil.ToRadians(StartAngle()));
    }

    public System.Drawing.PointF EndPoint()
    {
        return PointAt((float)MathUtil.ToRadians(StartAngle() + SweepAngle()));
    }

    public QuadPoints[] GetBezierSegments()
    {
        float step = SegmentAngle;
        if (this.SweepAngle() < 0f)
        {
            step = -step;
        }
        // The count is one more than the number of whole 45-degree steps: a sweep of 100 gives
        // (int)2.22 + 1 = 3, and a sweep of exactly 90 also gives 3, with the last piece spanning
        // zero degrees.
        int count = (int)(this.SweepAngle() / step) + 1;
        // The count is capped at eight pieces, so a sweep beyond 360 degrees, such as 400, is
        // covered only up to 360.
        count = System.Math.Min(count, 8);
        QuadPoints[] arr = new QuadPoints[count];
        float num = this.StartAngle();
        for (int j = 0; j < count; j++)
        {
            // Each piece is the remaining sweep clamped to 45 degrees and carrying the step's
            // sign, so a sweep of 100 yields 45, 45 and 10, and a sweep of -100 yields -45, -45
            // and -10.
            float num3 = (float)System.Math.Sign(step) * System.Math.Min((float)System.Math.Abs(step), (float)System.Math.Abs(this.StartAngle() + this.SweepAngle() - num));
            arr[j] = this.CreateSegment(num, num3);
            num += num3;
        }
        return arr;
    }

    private QuadPoints CreateSegment(float A_0, float A_1)
    {
        A_0 = (float)MathUtil.ToRadians(A_0);
        A_1 = (float)MathUtil.ToRadians(A_1);
        float chiAptAngle = this.ParametricAngle(A_0);
        float chiBptAngle = this.ParametricAngle(A_0 + A_1);
        float deltaAngle = chiBptAngle - chiAptAngle;
        float halfDelta = deltaAngle / 2f;
        // The control-point length factor comes from the parametric span delta: sin(delta) times
        // (sqrt(4 + 3 tan²(delta/2)) - 1) / 3. It scales the tangent offsets so the cubic follows
        // the ellipse between the endpoints.
        float l = (float)(System.Math.Sin((double)deltaAngle) * (System.Math.Sqrt(4.0 + 3.0 * System.Math.Pow(System.Math.Tan((double)halfDelta), 2.0)) - 1.0) / 3.0);

        QuadPoints result = default(QuadPoints);
        result.StartPoint(this.PointAt(A_0));
        result.EndPoint(this.PointAt(A_0 + A_1));

        System.Drawing.PointF pointF = result.StartPoint();
        // The control points lie on the tangents at each end, offset by l times the half radii.
        // The offset is subtracted at the start and added at the end.
        result.FirstControl(new System.Drawing.PointF
        (
            pointF.X - l * this.HalfRadii().Width * (float)System.Math.Sin((double)chiAptAngle),
            result.StartPoint().Y - l * this.HalfRadii().Height * (float)System.Math.Cos((double)chiAptAngle)
        ));

        System.Drawing.PointF pointF2 = result.EndPoint();
        result.SecondControl(new System.Drawing.PointF
        (
            pointF2.X + l * this.HalfRadii().Width * (float)System.Math.Sin((double)chiBptAngle),
            result.EndPoint().Y + l * this.HalfRadii().Height * (float)System.Math.Cos((double)chiBptAngle)
        ));
        return result;
    }

    private System.Drawing.PointF PointAt(float A_0)
    {
        float b = this.ParametricAngle(A_0);
        System.Drawing.PointF d = this.BottomRight();
        // The point is measured from BottomRight, with the sine term subtracted so that positive
        // angles move toward smaller Y.
        return new System.Drawing.PointF(d.X + this.HalfRadii().Width * (float)System.Math.Cos((double)b), this.BottomRight().Y - this.HalfRadii().Height * (float)System.Math.Sin((double)b));
    }

    private float ParametricAngle(float A_0)
    {
        // Converts an angle in radians to the parametric angle by dividing sine and cosine by the
        // half radii. With equal radii it returns the same angle, normalized by Atan2.
        return (float)System.Math.Atan2(1f / this.HalfRadii().Height * System.Math.Sin((double)A_0), 1f / this.HalfRadii().Width * System.Math.Cos((double)A_0));
    }

    public System.Drawing.PointF Center()
    {
        return this.center;
    }

    public void Center(System.Drawing.PointF A_0)
    {
        this.center = A_0;
    }

    public System.Drawing.SizeF Radii()
    {
        return this.radii;
    }

    public void Radii(System.Drawing.SizeF A_0)
    {
        this.radii = A_0;
    }

    public float StartAngle()
    {
        return this.startAngle;
    }

    public void StartAngle(float A_0)
    {
        this.startAngle = A_0;
    }

    public float SweepAngle()
    {
        return this.sweepAngle;
    }

    public void SweepAngle(float A_0)
    {
        this.sweepAngle = A_0;
    }

    public System.Drawing.SizeF HalfRadii()
    {
        System.Drawing.SizeF result = this.Radii();
        // Half of Radii on each axis, which PointAt, ParametricAngle, CreateSegment and
        // BottomRight all use.
        return new System.Drawing.SizeF(result.Width / 2f, this.Radii().Height / 2f);
    }

    public System.Drawing.PointF BottomRight()
    {
        System.Drawing.PointF result = this.Center();
        return new System.Drawing.PointF(result.X + this.HalfRadii().Width, this.Center().Y + this.HalfRadii().Height);
    }

    public override void Accept(IShapeVisitor A_0)
    {
        A_0.Visit(this);
    }
}
