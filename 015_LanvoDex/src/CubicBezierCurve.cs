/*
 * Models a cubic Bézier curve as four mutable points evaluated in Bernstein form. ComputeRange
 * finds where one coordinate's derivative is zero through SolveQuadratic and checks those
 * parameters beside the endpoints; Bounds and the Min/Max methods are built on it. SplitHalfInto
 * and SplitAtInto write de Casteljau halves into curves the caller supplies, while Subcurve builds
 * a new curve from points and derivatives. Length repeatedly halves the curve until the control
 * polygon and chord lengths agree within a tolerance.
 */
using System;
using System.Drawing;

internal class CubicBezierCurve : ArrayConverter
{
    /// <summary>
    /// The points are public struct fields, so the split methods can assign their X and Y members
    /// in place.
    /// </summary>
    public PointF StartPoint;

    public PointF ControlPoint1;

    public PointF ControlPoint2;

    public PointF EndPoint;

    /// <summary>
    /// Shared by all instances and incremented on every EstimateLength call, including recursive
    /// ones.
    /// </summary>
    private static int lengthEstimateCount;

    public CubicBezierCurve(PointF startPoint, PointF controlPoint1, PointF controlPoint2, PointF endPoint)
    {
        this.StartPoint = startPoint;
        this.ControlPoint1 = controlPoint1;
        this.ControlPoint2 = controlPoint2;
        this.EndPoint = endPoint;
    }

    public virtual object Clone()
    {
        return new CubicBezierCurve(new PointF(this.StartPoint.X, this.StartPoint.Y), new PointF(this.ControlPoint1.X, this.ControlPoint1.Y), new PointF(this.ControlPoint2.X, this.ControlPoint2.Y), new PointF(this.EndPoint.X, this.EndPoint.Y));
    }

    /// <summary>
    /// Same points traced from EndPoint back to StartPoint.
    /// </summary>
    public virtual IMatrixFactory Reverse()
    {
        return new CubicBezierCurve(new PointF(this.EndPoint.X, this.EndPoint.Y), new PointF(this.ControlPoint2.X, this.ControlPoint2.Y), new PointF(this.ControlPoint1.X, this.ControlPoint1.Y), new PointF(this.StartPoint.X, this.StartPoint.Y));
    }

    public CubicBezierCurve()
    {
        this.StartPoint = default(PointF);
        this.ControlPoint1 = default(PointF);
        this.ControlPoint2 = default(PointF);
        this.EndPoint = default(PointF);
    }

    public CubicBezierCurve(float startX, float startY, float control1X, float control1Y, float control2X, float control2Y, float endX, float endY)
    {
        this.StartPoint = new PointF(startX, startY);
        this.ControlPoint1 = new PointF(control1X, control1Y);
        this.ControlPoint2 = new PointF(control2X, control2Y);
        this.EndPoint = new PointF(endX, endY);
    }

    /// <summary>
    /// Each Min/Max method recomputes the full range for its axis and returns one end of it.
    /// </summary>
    public virtual float MinX()
    {
        float[] range = new float[2];
        CubicBezierCurve.ComputeRange(this.StartPoint.X, this.ControlPoint1.X, this.ControlPoint2.X, this.EndPoint.X, range);
        return range[0];
    }

    public virtual float MaxX()
    {
        float[] range = new float[2];
        CubicBezierCurve.ComputeRange(this.StartPoint.X, this.ControlPoint1.X, this.ControlPoint2.X, this.EndPoint.X, range);
        return range[1];
    }

    public virtual float MinY()
    {
        float[] range = new float[2];
        CubicBezierCurve.ComputeRange(this.StartPoint.Y, this.ControlPoint1.Y, this.ControlPoint2.Y, this.EndPoint.Y, range);
        return range[0];
    }

    public virtual float MaxY()
    {
        float[] range = new float[2];
        CubicBezierCurve.ComputeRange(this.StartPoint.Y, this.ControlPoint1.Y, this.ControlPoint2.Y, this.EndPoint.Y, range);
        return range[1];
    }

    /// <summary>
    /// Fills range with the minimum and maximum of one coordinate for t in [0,1]. Extremes lie only
    /// at the ends or where the derivative is zero, so the ordered endpoints seed the range.
    /// </summary>
    private static void ComputeRange(float p0, float p1, float p2, float p3, float[] range)
    {
        if (p3 > p0)
        {
            range[0] = p0;
            range[1] = p3;
        }
        else
        {
            range[0] = p3;
            range[1] = p0;
        }
        // The derivative a(1-t)^2 + b(1-t)t + ct^2 expands to a + (b-2a)t + (a-b+c)t^2. Example
        // p0=0, p1=10, p2=10, p3=0: coefficients [30,-60,0], linear root t=0.5, value 7.5, range
        // [0,7.5].
        float a = 3f * (p1 - p0);
        float b = 6f * (p2 - p1);
        float c = 3f * (p3 - p2);
        float[] coefficients = new float[]
        {
            a,
            b - 2f * a,
            c - b + a
        };
        // SolveQuadratic overwrites the leading entries with roots, so the array holds roots from
        // here on.
        int rootCount = CubicBezierCurve.SolveQuadratic(coefficients);
        for (int i = 0; i < rootCount; i++)
        {
            float t = coefficients[i];
            // Roots at or outside the ends are skipped because the endpoints are already in the
            // range.
            if (t <= 0f || t >= 1f)
            {
                continue;
            }
            float value = (1f - t) * (1f - t) * (1f - t) * p0 + 3f * t * (1f - t) * (1f - t) * p1 + 3f * t * t * (1f - t) * p2 + t * t * t * p3;
            // else-if suffices: a value below the current minimum cannot also exceed the maximum.
            if (value < range[0])
            {
                range[0] = value;
            }
            else if (value > range[1])
            {
                range[1] = value;
            }
        }
    }

    /// <summary>
    /// Solves c0 + c1·t + c2·t^2 = 0 in place, returning how many leading entries are now roots. A
    /// zero quadratic term falls back to the linear root. Zero quadratic and linear terms give 0
    /// roots, even if the constant is zero too. A zero discriminant returns the same root twice.
    /// </summary>
    private static int SolveQuadratic(float[] coefficients)
    {
        float c0 = coefficients[0];
        float c1 = coefficients[1];
        float c2 = coefficients[2];
        if (c2 == 0f)
        {
            if (c1 == 0f)
            {
                return 0;
            }
            coefficients[0] = -c0 / c1;
            return 1;
        }
        float discriminant = c1 * c1 - 4f * c2 * c0;
        if (discriminant < 0f)
        {
            return 0;
        }
        float root = (float)Math.Sqrt((double)discriminant);
        coefficients[0] = (-c1 + root) / (2f * c2);
        coefficients[1] = (-c1 - root) / (2f * c2);
        return 2;
    }

    /// <summary>
    /// The width or height is 0 when the curve is flat along that axis.
    /// </summary>
    public virtual RectangleF Bounds()
    {
        float[] array = new float[2];
        CubicBezierCurve.ComputeRange(this.StartPoint.X, this.ControlPoint1.X, this.ControlPoint2.X, this.EndPoint.X, array);
        float[] array2 = new float[2];
        CubicBezierCurve.ComputeRange(this.StartPoint.Y, this.ControlPoint1.Y, this.ControlPoint2.Y, this.EndPoint.Y, array2);
        RectangleF rectangleF = new RectangleF(array[0], array2[0], array[1] - array[0], array2[1] - array2[0]);
        return rectangleF;
    }

    /// <summary>
    /// Unnormalised dB/dt: 3*(ControlPoint1-StartPoint) at t=0 and 3*(EndPoint-ControlPoint2) at
    /// t=1.
    /// </summary>
    public virtual PointF Tangent(float t)
    {
        float x = 3f * ((this.ControlPoint1.X - this.StartPoint.X) * (1f - t) * (1f - t) + 2f * (this.ControlPoint2.X - this.ControlPoint1.X) * (1f - t) * t + (this.EndPoint.X - this.ControlPoint2.X) * t * t);
        float y = 3f * ((this.ControlPoint1.Y - this.StartPoint.Y) * (1f - t) * (1f - t) + 2f * (this.ControlPoint2.Y - this.ControlPoint1.Y) * (1f - t) * t + (this.EndPoint.Y - this.ControlPoint2.Y) * t * t);
        PointF result = new PointF(x, y);
        return result;
    }

    /// <summary>
    /// t is not clamped; values outside [0,1] extrapolate the polynomial.
    /// </summary>
    public virtual PointF PointAt(float t)
    {
        float x = (1f - t) * (1f - t) * (1f - t) * this.StartPoint.X + 3f * (t * (1f - t) * (1f - t) * this.ControlPoint1.X + t * t * (1f - t) * this.ControlPoint2.X) + t * t * t * this.EndPoint.X;
        float y = (1f - t) * (1f - t) * (1f - t) * this.StartPoint.Y + 3f * (t * (1f - t) * (1f - t) * this.ControlPoint1.Y + t * t * (1f - t) * this.ControlPoint2.Y) + t * t * t * this.EndPoint.Y;
        PointF result = new PointF(x, y);
        return result;
    }

    /// <summary>
    /// An argument that is not a CubicBezierCurve becomes null through the as cast, and that half
    /// is not written. SplitAt behaves the same way.
    /// </summary>
    public virtual void SplitHalf(IMatrixFactory first, IMatrixFactory second)
    {
        CubicBezierCurve firstCurve = first as CubicBezierCurve;
        CubicBezierCurve secondCurve = second as CubicBezierCurve;
        this.SplitHalfInto(firstCurve, secondCurve);
    }

    public virtual void SplitAt(float t, IMatrixFactory first, IMatrixFactory second)
    {
        CubicBezierCurve firstCurve = first as CubicBezierCurve;
        CubicBezierCurve secondCurve = second as CubicBezierCurve;
        this.SplitAtInto(t, firstCurve, secondCurve);
    }

    /// <summary>
    /// Splits at t=0.5. The midpoint is (P0+3P1+3P2+P3)/8, and the inner control points lie a step
    /// of (P3+P2-P1-P0)/8 on either side of it. Example (0,0),(0,8),(8,8),(8,0): midpoint (4,6),
    /// step (2,0); first is (0,0),(0,4),(2,6),(4,6) and second is (4,6),(6,6),(8,4),(8,0).
    /// </summary>
    public virtual void SplitHalfInto(CubicBezierCurve first, CubicBezierCurve second)
    {
        if (first == null && second == null)
        {
            return;
        }
        float x = (this.StartPoint.X + 3f * (this.ControlPoint1.X + this.ControlPoint2.X) + this.EndPoint.X) * 0.125f;
        float y = (this.StartPoint.Y + 3f * (this.ControlPoint1.Y + this.ControlPoint2.Y) + this.EndPoint.Y) * 0.125f;
        float num = (this.ControlPoint1.X - this.StartPoint.X + 2f * (this.ControlPoint2.X - this.ControlPoint1.X) + (this.EndPoint.X - this.ControlPoint2.X)) * 0.125f;
        float num2 = (this.ControlPoint1.Y - this.StartPoint.Y + 2f * (this.ControlPoint2.Y - this.ControlPoint1.Y) + (this.EndPoint.Y - this.ControlPoint2.Y)) * 0.125f;
        if (first != null)
        {
            first.StartPoint.X = this.StartPoint.X;
            first.StartPoint.Y = this.StartPoint.Y;
            first.ControlPoint1.X = (this.ControlPoint1.X + this.StartPoint.X) * 0.5f;
            first.ControlPoint1.Y = (this.ControlPoint1.Y + this.StartPoint.Y) * 0.5f;
            first.ControlPoint2.X = x - num;
            first.ControlPoint2.Y = y - num2;
            first.EndPoint.X = x;
            first.EndPoint.Y = y;
        }
        if (second != null)
        {
            second.StartPoint.X = x;
            second.StartPoint.Y = y;
            second.ControlPoint1.X = x + num;
            second.ControlPoint1.Y = y + num2;
            second.ControlPoint2.X = (this.EndPoint.X + this.ControlPoint2.X) * 0.5f;
            second.ControlPoint2.Y = (this.EndPoint.Y + this.ControlPoint2.Y) * 0.5f;
            second.EndPoint.X = this.EndPoint.X;
            second.EndPoint.Y = this.EndPoint.Y;
        }
    }

    /// <summary>
    /// The inner control points lie the derivative times t/3 before the split point and times
    /// (1-t)/3 after it. The outer control points move along the original end legs. At t=0.5 this
    /// matches SplitHalfInto.
    /// </summary>
    public virtual void SplitAtInto(float t, CubicBezierCurve first, CubicBezierCurve second)
    {
        if (first == null && second == null)
        {
            return;
        }
        PointF pointF = this.PointAt(t);
        PointF pointF2 = this.Tangent(t);
        if (first != null)
        {
            first.StartPoint.X = this.StartPoint.X;
            first.StartPoint.Y = this.StartPoint.Y;
            first.ControlPoint1.X = this.StartPoint.X + (this.ControlPoint1.X - this.StartPoint.X) * t;
            first.ControlPoint1.Y = this.StartPoint.Y + (this.ControlPoint1.Y - this.StartPoint.Y) * t;
            first.ControlPoint2.X = pointF.X - pointF2.X * t / 3f;
            first.ControlPoint2.Y = pointF.Y - pointF2.Y * t / 3f;
            first.EndPoint.X = pointF.X;
            first.EndPoint.Y = pointF.Y;
        }
        if (second != null)
        {
            second.StartPoint.X = pointF.X;
            second.StartPoint.Y = pointF.Y;
            second.ControlPoint1.X = pointF.X + pointF2.X * (1f - t) / 3f;
            second.ControlPoint1.Y = pointF.Y + pointF2.Y * (1f - t) / 3f;
            second.ControlPoint2.X = this.EndPoint.X + (this.ControlPoint2.X - this.EndPoint.X) * (1f - t);
            second.ControlPoint2.Y = this.EndPoint.Y + (this.ControlPoint2.Y - this.EndPoint.Y) * (1f - t);
            second.EndPoint.X = this.EndPoint.X;
            second.EndPoint.Y = this.EndPoint.Y;
        }
    }

    /// <summary>
    /// Converts the points and derivatives at start and end to Bézier form, scaling each derivative
    /// by the span end-start. If start is greater than end, the result is the piece in reverse;
    /// equal values collapse the curve to one point.
    /// </summary>
    public virtual IMatrixFactory Subcurve(float start, float end)
    {
        float num = end - start;
        PointF pointF = this.PointAt(start);
        PointF pointF2 = this.Tangent(start);
        PointF pointF3 = new PointF(pointF.X + num * pointF2.X / 3f, pointF.Y + num * pointF2.Y / 3f);
        PointF pointF4 = this.PointAt(end);
        PointF pointF5 = this.Tangent(end);
        PointF pointF6 = new PointF(pointF4.X - num * pointF5.X / 3f, pointF4.Y - num * pointF5.Y / 3f);
        return new CubicBezierCurve(pointF, pointF3, pointF6, pointF4);
    }

    public virtual float Length()
    {
        return this.ApproximateLength(1E-06f);
    }

    /// <summary>
    /// Makes the tolerance absolute by multiplying it by the control polygon's length. It passes
    /// the first and last legs on so the recursion can reuse them.
    /// </summary>
    public virtual float ApproximateLength(float relativeTolerance)
    {
        float num = this.ControlPoint1.X - this.StartPoint.X;
        float num2 = this.ControlPoint1.Y - this.StartPoint.Y;
        float num3 = (float)Math.Sqrt((double)(num * num + num2 * num2));
        num = this.EndPoint.X - this.ControlPoint2.X;
        num2 = this.EndPoint.Y - this.ControlPoint2.Y;
        float num4 = (float)Math.Sqrt((double)(num * num + num2 * num2));
        num = this.ControlPoint2.X - this.ControlPoint1.X;
        num2 = this.ControlPoint2.Y - this.ControlPoint1.Y;
        float num5 = (float)Math.Sqrt((double)(num * num + num2 * num2));
        float num6 = relativeTolerance * (num3 + num4 + num5);
        return this.EstimateLength(num3, num4, num6);
    }

    /// <summary>
    /// The true length lies between the chord and the control polygon. When they differ by less
    /// than tolerance, or the polygon itself is shorter than it, their mean is returned. firstLeg
    /// and lastLeg must be this curve's end legs. A straight (0,0),(1,0),(2,0),(3,0) returns 3 at
    /// once.
    /// </summary>
    internal virtual float EstimateLength(float firstLeg, float lastLeg, float tolerance)
    {
        CubicBezierCurve.lengthEstimateCount++;
        float num = this.ControlPoint2.X - this.ControlPoint1.X;
        float num2 = this.ControlPoint2.Y - this.ControlPoint1.Y;
        float num3 = (float)Math.Sqrt((double)(num * num + num2 * num2));
        float num4 = this.EndPoint.X - this.StartPoint.X;
        float num5 = this.EndPoint.Y - this.StartPoint.Y;
        float num6 = (float)Math.Sqrt((double)(num4 * num4 + num5 * num5));
        float num7 = firstLeg + lastLeg + num3;
        if (num7 < tolerance)
        {
            return (num7 + num6) / 2f;
        }
        float difference = num7 - num6;
        if (difference < tolerance)
        {
            return (num7 + num6) / 2f;
        }
        // One scratch curve holds the left half and is then overwritten with the right half, so
        // the left estimate must finish first.
        CubicBezierCurve half = new CubicBezierCurve();
        float num8 = (this.StartPoint.X + 3f * (this.ControlPoint1.X + this.ControlPoint2.X) + this.EndPoint.X) * 0.125f;
        float num9 = (this.StartPoint.Y + 3f * (this.ControlPoint1.Y + this.ControlPoint2.Y) + this.EndPoint.Y) * 0.125f;
        // num + num4 equals P3+P2-P1-P0, which is SplitHalfInto's midpoint step built from
        // differences already computed.
        float num10 = (num + num4) * 0.125f;
        float num11 = (num2 + num5) * 0.125f;
        half.StartPoint.X = this.StartPoint.X;
        half.StartPoint.Y = this.StartPoint.Y;
        half.ControlPoint1.X = (this.ControlPoint1.X + this.StartPoint.X) * 0.5f;
        half.ControlPoint1.Y = (this.ControlPoint1.Y + this.StartPoint.Y) * 0.5f;
        half.ControlPoint2.X = num8 - num10;
        half.ControlPoint2.Y = num9 - num11;
        half.EndPoint.X = num8;
        half.EndPoint.Y = num9;
        // This step length is the leg both halves share at the midpoint. Each half's outer leg is
        // half the original, because its control point bisects that leg.
        float num13 = (float)Math.Sqrt((double)(num10 * num10 + num11 * num11));
        float num12 = half.EstimateLength(firstLeg * 0.5f, num13, tolerance);
        half.StartPoint.X = num8;
        half.StartPoint.Y = num9;
        half.ControlPoint1.X = num8 + num10;
        half.ControlPoint1.Y = num9 + num11;
        half.ControlPoint2.X = (this.EndPoint.X + this.ControlPoint2.X) * 0.5f;
        half.ControlPoint2.Y = (this.EndPoint.Y + this.ControlPoint2.Y) * 0.5f;
        half.EndPoint.X = this.EndPoint.X;
        half.EndPoint.Y = this.EndPoint.Y;
        return num12 + half.EstimateLength(num13, lastLeg * 0.5f, tolerance);
    }
}
