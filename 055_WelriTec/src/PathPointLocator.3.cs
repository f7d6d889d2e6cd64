/*
 * Finds the point at a given fraction of a path's length by visiting the path twice.
 * PointAtFraction first runs a measuring pass in which Accumulate only sums segment lengths into
 * totalLength, then sets targetLength and runs a search pass that stops at the segment where the
 * running length reaches the target and interpolates along it. Cubic Bezier commands throw instead
 * of being measured.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathPointLocator : LineEndingBase
{
    private float totalLength;
    private float targetLength;
    private bool started;
    private bool finished;
    private PointF result;

    public PathPointLocator()
    {
        this.result = PointF.Empty;
    }

    public override void Accumulate(BorderElement element)
    {
        // Once the search pass has found its point, later elements are ignored; the measuring pass
        // never stops early.
        if (this.started && this.finished)
        {
            return;
        }

        ArrayList arrayList = element.Points;
        if (arrayList.Count < 2)
        {
            return;
        }

        int num = 1;

        while (num < arrayList.Count)
        {
            PointF start = (PointF)arrayList[num - 1];
            PointF pointF = (PointF)arrayList[num];
            float num2 = PathPointLocator.Distance(start, pointF);
            this.totalLength += num2;

            // Example: points (0,0), (3,4), (6,8) with fraction 0.5 give total 10 and target 5;
            // the first segment brings totalLength to 5, so the offset is 5 - 0 = 5 and the result
            // is (3,4).
            if (this.started && this.totalLength >= this.targetLength)
            {
                this.result = PathPointLocator.OffsetPoint(start, pointF, num2 - (this.totalLength - this.targetLength));
                this.finished = true;
                return;
            }

            num++;
        }
    }

    public override void Visit(CubicBezierCommand command)
    {
        throw new OperationException(
            WelriTec.BookmarkStart.b("", 18));
    }

    private float MeasureLength(PathNode node)
    {
        this.ResetMeasure();
        ((IGraphicsNode)node).Accept(this);

        float num = this.totalLength;
        this.ResetMeasure();
        return num;
    }

    internal PointF PointAtFraction(PathNode node, float fraction)
    {
        float num = this.MeasureLength(node);
        this.targetLength = num * fraction;
        this.BeginSearch();
        ((IGraphicsNode)node).Accept(this);
        // If the target is never reached, as with a fraction above 1, result keeps its earlier
        // value, which is PointF.Empty for a new instance.
        return this.result;
    }

    internal static PointF OffsetPoint(PointF start, PointF end, float distance)
    {
        float num = end.Y - start.Y;
        float num2 = end.X - start.X;
        float num3 = num / num2;
        float num4;

        if (num2 != 0f)
        {
            // The X step is distance divided by sqrt(1 + slope squared): from (0,0) to (3,4) with
            // distance 5 it is 5 / (5/3) = 3, giving (3,4).
            num4 = distance / (float)System.Math.Sqrt(1f + num3 * num3);

            if (start.X > end.X)
            {
                num4 = -num4;
            }

            return new PointF(start.X + num4, start.Y + num3 * num4);
        }

        // A vertical segment moves distance along Y in the direction of the segment.
        return new PointF(start.X, start.Y + distance * (float)System.Math.Sign(num));
    }

    internal static float Distance(PointF start, PointF end)
    {
        float num = end.X - start.X;
        float num2 = end.Y - start.Y;
        return (float)System.Math.Sqrt(num * num + num2 * num2);
    }

    private void ResetMeasure()
    {
        this.totalLength = 0f;
        this.started = false;
        this.finished = false;
    }

    private void BeginSearch()
    {
        this.totalLength = 0f;
        this.started = true;
        this.finished = false;
    }
}
