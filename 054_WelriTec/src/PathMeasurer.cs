/*
 * Walks a paint context's paths as a visitor, either to measure their total polyline length or to
 * find the point at a given fraction of it. GetPointAtOffset first runs a measuring pass, then a
 * locate pass that stops at the segment where the running length reaches the target. The flags and
 * running length persist between passes, so Reset and BeginLocate clear them before each
 * traversal.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathMeasurer : PathVisitor
{
    private bool isLocating;
    private bool found;
    private float accumulatedLength;
    private float targetLength;
    private PointF resultPoint = PointF.Empty;

    public override void ProcessPath(CoordinateList path)
    {
        // Once the point is found, later paths in the same pass are skipped.
        if (this.isLocating && this.found)
        {
            return;
        }
        ArrayList arrayList = path.GetPoints();
        if (arrayList.Count < 2)
        {
            return;
        }
        for (int i = 1; i < arrayList.Count; i++)
        {
            PointF pointF = (PointF) arrayList[i - 1];
            PointF pointF2 = (PointF) arrayList[i];
            float num2 = Distance(pointF, pointF2);
            this.accumulatedLength += num2;
            if (this.isLocating && this.accumulatedLength >= this.targetLength)
            {
                // Distance into this segment is its length minus the overshoot; for example, a
                // segment of 5 that takes the total to 12 with target 10 gives 3.
                this.resultPoint = OffsetPerpendicular(pointF, pointF2, num2 - (this.accumulatedLength - this.targetLength));
                this.found = true;
                return;
            }
        }
    }

    public override void ValidateContext(AnimationContext context)
    {
        // Animation contexts are always rejected.
        throw new RenderException("");
    }

    private float MeasureLength(PaintContext context)
    {
        this.Reset();
        ((IPaintVisitor) context).Accept(this);
        float result = this.accumulatedLength;
        this.Reset();
        return result;
    }

    internal PointF GetPointAtOffset(PaintContext context, float fraction)
    {
        float num = this.MeasureLength(context);
        // With a fraction above 1 no segment reaches the target, so the previous resultPoint, or
        // Empty, is returned.
        this.targetLength = num * fraction;
        this.BeginLocate();
        ((IPaintVisitor) context).Accept(this);
        return this.resultPoint;
    }

    internal static PointF OffsetPerpendicular(PointF start, PointF end, float distance)
    {
        float b = end.Y - start.Y;
        float x = end.X - start.X;
        float num2 = b / x;
        if (x == 0f)
        {
            // Vertical segment: move by distance toward end.Y; coincident points give Sign 0 and
            // return start.
            return new PointF(start.X, start.Y + distance * System.Math.Sign(b));
        }
        // The step follows the line through both points; for example, from (0,0) to (3,4) with
        // distance 5 the result is (3,4).
        float num3 = distance / (float) System.Math.Sqrt(1f + (num2 * num2));
        if (start.X > end.X)
        {
            // Leftward segments negate the x step; the slope already carries the sign for y.
            num3 = -num3;
        }
        float num4 = num2 * num3;
        return new PointF(start.X + num3, start.Y + num4);
    }

    internal static float Distance(PointF start, PointF end)
    {
        float x = end.X - start.X;
        float y = end.Y - start.Y;
        return (float) System.Math.Sqrt((x * x) + (y * y));
    }

    private void Reset()
    {
        this.accumulatedLength = 0f;
        this.isLocating = false;
        this.found = false;
    }

    private void BeginLocate()
    {
        this.accumulatedLength = 0f;
        this.isLocating = true;
        this.found = false;
    }
}
