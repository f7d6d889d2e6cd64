/*
 * Models a quadratic Bézier curve by its start, control and end points and evaluates it in the
 * polynomial form (s-2c+e)t² + 2(c-s)t + s. Bounds come from the endpoints plus any interior
 * extremum of each coordinate. Splitting writes new points into caller-supplied curves. Length is
 * estimated by recursive halving until the control polygon and the chord agree within a tolerance.
 */
using System.Drawing;

#pragma warning disable

internal class QuadraticCurve : ArcGeometry
{
    /// <summary>
    /// The points are public struct fields, so SubdivideHalf, SplitAt and ApproximateLength can
    /// assign single coordinates on another curve in place.
    /// </summary>
    public PointF StartPoint;
    public PointF ControlPoint;
    public PointF EndPoint;
    /// <summary>
    /// Incremented on every ApproximateLength call, recursive ones included. It is static, so all
    /// curves share one count, and nothing here resets it.
    /// </summary>
    internal static int EvaluationCount;
    public QuadraticCurve()
    {
        StartPoint = new PointF();
        ControlPoint = new PointF();
        EndPoint = new PointF();
    }
    public QuadraticCurve(float startX, float startY, float controlX, float controlY,
                     float endX, float endY)
    {
        StartPoint = new PointF(startX, startY);
        ControlPoint = new PointF(controlX, controlY);
        EndPoint = new PointF(endX, endY);
    }
    public QuadraticCurve(PointF start, PointF control, PointF end)
    {
        StartPoint = start;
        ControlPoint = control;
        EndPoint = end;
    }
    public virtual object Clone()
    {
        return new QuadraticCurve(new PointF(StartPoint.X, StartPoint.Y), new PointF(ControlPoint.X, ControlPoint.Y), new PointF(EndPoint.X, EndPoint.Y));
    }
    public virtual ArcGeometry Reversed()
    {
        return new QuadraticCurve(new PointF(EndPoint.X, EndPoint.Y), new PointF(ControlPoint.X, ControlPoint.Y), new PointF(StartPoint.X, StartPoint.Y));
    }
    /// <summary>
    /// range starts as the sorted endpoints. The derivative is zero at t = -(c-s)/(s-2c+e), and
    /// only a t strictly inside 0..1 can widen the range. For example, s=0, c=2, e=0 gives t=0.5,
    /// value 1 and range [0, 1].
    /// </summary>
    private static void ComputeRange(float start, float control, float end, float[] range)
    {
        if (end > start)
        {
            range[0] = start;
            range[1] = end;
        }
        else
        {
            range[0] = end;
            range[1] = start;
        }
        float denominator = start - 2f * control + end;
        float numerator = control - start;
        // A zero denominator makes the coordinate linear in t, so the endpoints are already the
        // extremes.
        if (denominator == 0f)
        {
            return;
        }
        float t = -numerator / denominator;
        if (t <= 0f || t >= 1f)
        {
            return;
        }
        float value = ((start - 2f * control + end) * t + 2f * (control - start)) * t + start;
        // A single interior extremum can pass only one end, which is why else-if is enough.
        if (value < range[0])
        {
            range[0] = value;
        }
        else if (value > range[1])
        {
            range[1] = value;
        }
    }
    public virtual float MinX()
    {
        float[] range = new float[2];
        ComputeRange(StartPoint.X, ControlPoint.X, EndPoint.X, range);
        return range[0];
    }
    public virtual float MaxX()
    {
        float[] range = new float[2];
        ComputeRange(StartPoint.X, ControlPoint.X, EndPoint.X, range);
        return range[1];
    }
    public virtual float MinY()
    {
        float[] range = new float[2];
        ComputeRange(StartPoint.Y, ControlPoint.Y, EndPoint.Y, range);
        return range[0];
    }
    public virtual float MaxY()
    {
        float[] range = new float[2];
        ComputeRange(StartPoint.Y, ControlPoint.Y, EndPoint.Y, range);
        return range[1];
    }
    public virtual RectangleF Bounds()
    {
        float[] rangeX = new float[2];
        ComputeRange(StartPoint.X, ControlPoint.X, EndPoint.X, rangeX);
        float[] rangeY = new float[2];
        ComputeRange(StartPoint.Y, ControlPoint.Y, EndPoint.Y, rangeY);
        // The width and height are the max minus the min of each range, so the bounds are never
        // negative.
        return new RectangleF(rangeX[0], rangeY[0], rangeX[1] - rangeX[0], rangeY[1] - rangeY[0]);
    }
    public virtual PointF TangentAt(float t)
    {
        // Derivative of the curve: at t=0 it is 2(c-s), and at t=1 it is 2(e-c).
        float x = 2f * (StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * t + 2f * (ControlPoint.X - StartPoint.X);
        float y = 2f * (StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * t + 2f * (ControlPoint.Y - StartPoint.Y);
        return new PointF(x, y);
    }
    public virtual PointF PointAt(float t)
    {
        // Horner form of the polynomial: t=0 yields StartPoint and t=1 yields s-2c+e+2c-2s+s =
        // EndPoint.
        float x = ((StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * t + 2f * (ControlPoint.X - StartPoint.X)) * t + StartPoint.X;
        float y = ((StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * t + 2f * (ControlPoint.Y - StartPoint.Y)) * t + StartPoint.Y;
        return new PointF(x, y);
    }
    public virtual ArcGeometry Slice(float start, float end)
    {
        float span = end - start;
        PointF from = PointAt(start);
        PointF tangent = TangentAt(start);
        // The control point is the start point plus half the span times the start tangent. With
        // start=0 and end=1 this gives s + (c-s) = c, which reproduces the curve.
        PointF control = new PointF(from.X + 0.5f * span * tangent.X, from.Y + 0.5f * span * tangent.Y);
        PointF to = PointAt(end);
        return new QuadraticCurve(from, control, to);
    }
    public virtual void SubdivideHalf(QuadraticCurve left, QuadraticCurve right)
    {
        if (left == null && right == null)
        {
            return;
        }
        // mid is the point at t=0.5, equal to 0.25s + 0.5c + 0.25e. offset reduces to (e-s)/4, so
        // the left control becomes (s+c)/2 and the right control becomes (c+e)/2.
        float midX = (StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * 0.25f + (ControlPoint.X - StartPoint.X) + StartPoint.X;
        float midY = (StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * 0.25f + (ControlPoint.Y - StartPoint.Y) + StartPoint.Y;
        float offsetX = (StartPoint.X - 2f * ControlPoint.X + EndPoint.X) * 0.25f + (ControlPoint.X - StartPoint.X) * 0.5f;
        float offsetY = (StartPoint.Y - 2f * ControlPoint.Y + EndPoint.Y) * 0.25f + (ControlPoint.Y - StartPoint.Y) * 0.5f;
        if (left != null)
        {
            left.StartPoint.X = StartPoint.X;
            left.StartPoint.Y = StartPoint.Y;
            left.ControlPoint.X = midX - offsetX;
            left.ControlPoint.Y = midY - offsetY;
            left.EndPoint.X = midX;
            left.EndPoint.Y = midY;
        }
        if (right != null)
        {
            right.StartPoint.X = midX;
            right.StartPoint.Y = midY;
            right.ControlPoint.X = midX + offsetX;
            right.ControlPoint.Y = midY + offsetY;
            right.EndPoint.X = EndPoint.X;
            right.EndPoint.Y = EndPoint.Y;
        }
    }
    internal virtual float ApproximateLength(float firstLeg, float secondLeg, float tolerance)
    {
        EvaluationCount++;
        float dx = EndPoint.X - StartPoint.X;
        float dy = EndPoint.Y - StartPoint.Y;
        float chord = (float)System.Math.Sqrt((double)(dx * dx + dy * dy));
        float polygon = firstLeg + secondLeg;
        // The true length lies between the chord and the control polygon. Once the polygon or
        // their gap falls below tolerance, their average is returned.
        if (polygon < tolerance)
        {
            return (polygon + chord) * 0.5f;
        }
        float difference = polygon - chord;
        if (difference < tolerance)
        {
            return (polygon + chord) * 0.5f;
        }
        // One instance serves both halves: the left half's recursion finishes before its points
        // are overwritten with the right half. The tolerance passes unchanged, so it is absolute
        // at every depth.
        QuadraticCurve half = new QuadraticCurve();
        float midX = (StartPoint.X + 2f * ControlPoint.X + EndPoint.X) * 0.25f;
        float midY = (StartPoint.Y + 2f * ControlPoint.Y + EndPoint.Y) * 0.25f;
        dx = 0.25f * dx;
        dy = 0.25f * dy;
        half.StartPoint.X = StartPoint.X;
        half.StartPoint.Y = StartPoint.Y;
        half.ControlPoint.X = midX - dx;
        half.ControlPoint.Y = midY - dy;
        half.EndPoint.X = midX;
        half.EndPoint.Y = midY;
        float length = half.ApproximateLength(Distance(half.StartPoint, half.ControlPoint), Distance(half.ControlPoint, half.EndPoint), tolerance);
        half.StartPoint.X = midX;
        half.StartPoint.Y = midY;
        half.ControlPoint.X = midX + dx;
        half.ControlPoint.Y = midY + dy;
        half.EndPoint.X = EndPoint.X;
        half.EndPoint.Y = EndPoint.Y;
        length += half.ApproximateLength(Distance(half.StartPoint, half.ControlPoint), Distance(half.ControlPoint, half.EndPoint), tolerance);
        return length;
    }
    private static float Distance(PointF a, PointF b)
    {
        float dx = b.X - a.X;
        float dy = b.Y - a.Y;
        return (float)System.Math.Sqrt((double)(dx * dx + dy * dy));
    }
    public virtual float Length()
    {
        // Uses a relative tolerance of 1e-6.
        return Length(1e-06f);
    }
    public virtual float Length(float tolerance)
    {
        float dx = ControlPoint.X - StartPoint.X;
        float dy = ControlPoint.Y - StartPoint.Y;
        float firstLeg = (float)System.Math.Sqrt((double)(dx * dx + dy * dy));
        dx = EndPoint.X - ControlPoint.X;
        dy = EndPoint.Y - ControlPoint.Y;
        float secondLeg = (float)System.Math.Sqrt((double)(dx * dx + dy * dy));
        // The tolerance becomes absolute by scaling with the polygon length. For example, legs
        // totalling 100 give a limit of 1e-4.
        float limit = tolerance * (firstLeg + secondLeg);
        return ApproximateLength(firstLeg, secondLeg, limit);
    }
    public virtual void SubdivideHalfInto(ArcGeometry left, ArcGeometry right)
    {
        // The `as` casts yield null for any other geometry type, and SubdivideHalf then leaves
        // that side untouched.
        QuadraticCurve leftCurve = left as QuadraticCurve;
        QuadraticCurve rightCurve = right as QuadraticCurve;
        SubdivideHalf(leftCurve, rightCurve);
    }
    public virtual void SplitAtInto(float t, ArcGeometry left, ArcGeometry right)
    {
        QuadraticCurve leftCurve = left as QuadraticCurve;
        QuadraticCurve rightCurve = right as QuadraticCurve;
        SplitAt(t, leftCurve, rightCurve);
    }
    public virtual void SplitAt(float t, QuadraticCurve left, QuadraticCurve right)
    {
        PointF point = PointAt(t);
        PointF tangent = TangentAt(t);
        if (left != null)
        {
            left.StartPoint.X = StartPoint.X;
            left.StartPoint.Y = StartPoint.Y;
            // Controls are P(t) - (t/2)B'(t) on the left and P(t) + ((1-t)/2)B'(t) on the right.
            // At t=0.5 these equal the controls from SubdivideHalf.
            left.ControlPoint.X = point.X - tangent.X * t * 0.5f;
            left.ControlPoint.Y = point.Y - tangent.Y * t * 0.5f;
            left.EndPoint.X = point.X;
            left.EndPoint.Y = point.Y;
        }
        if (right != null)
        {
            right.StartPoint.X = point.X;
            right.StartPoint.Y = point.Y;
            right.ControlPoint.X = point.X + tangent.X * (1f - t) * 0.5f;
            right.ControlPoint.Y = point.Y + tangent.Y * (1f - t) * 0.5f;
            right.EndPoint.X = EndPoint.X;
            right.EndPoint.Y = EndPoint.Y;
        }
    }
}
