/*
 * Finds the point at a fraction of a straight-line path's length in two visitor passes over the
 * same element. The first pass, with hasStart cleared, only sums segment lengths. The second, with
 * hasStart set, stops at offsetDistance and stores endPoint. Bezier commands throw.
 */
using System;
using System.Collections;
using System.Drawing;


internal partial class PathMeasurer : PathVisitor
{
    /// <summary>
    /// In the search pass, once the running total reaches the target, endPoint is placed that far
    /// into the current segment. For a target of 5 and segments of length 3 and 4, the total is 7,
    /// so the point lies 4 - (7 - 5) = 2 units along the second segment.
    /// </summary>
    public override void Measure(ILineElement line)
    {
        if (this.hasStart && this.hasEnd)
        {
            return;
        }
        ArrayList linePoints = line.GetPoints();
        for (int i = 1; i < linePoints.Count; ++i)
        {
            PointF start = (PointF) linePoints[i - 1];
            PointF end = (PointF) linePoints[i];
            float length = Distance(start, end);
            this.totalLength += length;
            if (this.hasStart && this.totalLength >= this.offsetDistance)
            {
                this.endPoint = OffsetPoint(start, end, length - (this.totalLength - this.offsetDistance));
                this.hasEnd = true;
                return;
            }
        }
    }

    public override void ThrowUnsupported(BezierCommand command)
    {
        throw new GeometryException(WelriTec.BookmarkStart.DecodeString("於全䝪磬癮繰崲䡴े", 8));
    }

    private float MeasureLength(IImageElement element)
    {
        ResetMeasure();
        ((IVisitable)element).Accept(this);
        float length = this.totalLength;
        ResetMeasure();
        return length;
    }

    /// <summary>
    /// If the target is never reached, the endPoint from the constructor or an earlier call is
    /// returned.
    /// </summary>
    internal PointF GetOffsetPoint(IImageElement element, float fraction)
    {
        float length = this.MeasureLength(element);
        this.offsetDistance = length * fraction;
        StartSearch();
        ((IVisitable)element).Accept(this);
        return this.endPoint;
    }

    /// <summary>
    /// Steps along the segment by its slope: from (0,0) to (3,4) with distance 5, slope 4/3 gives
    /// stepX 3 and stepY 4. Vertical segments step by the sign of dy, so a zero-length segment
    /// returns start.
    /// </summary>
    internal static PointF OffsetPoint(PointF start, PointF end, float distance)
    {
        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        if (dx == 0.0F)
        {
            return new PointF(start.X, start.Y + distance * Math.Sign(dy));
        }
        float slope = dy / dx;
        float stepX = distance / (float)Math.Sqrt((double)(1f + slope * slope));
        if (start.X > end.X)
        {
            stepX = -stepX;
        }
        float stepY = slope * stepX;
        return new PointF(start.X + stepX, start.Y + stepY);
    }

    internal static float Distance(PointF start, PointF end)
    {
        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    private void ResetMeasure()
    {
        this.totalLength = 0;
        this.hasStart = false;
        this.hasEnd = false;
    }

    private void StartSearch()
    {
        this.totalLength = 0;
        this.hasStart = true;
        this.hasEnd = false;
    }

    public PathMeasurer()
    {
        this.endPoint = PointF.Empty;
    }
}
