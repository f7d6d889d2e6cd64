/*
 * Finds the point a given fraction of the way along a path figure by visiting it twice. The first
 * visit, with searching off, only sums the straight-line lengths between consecutive contour
 * points. The second sets the target to total length times the ratio, sums again, and stops at the
 * segment where the running total first reaches the target, interpolating inside it. The length,
 * target and flags are instance state shared by both passes.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathPointLocator : BaseNode
{
    private float accumulatedLength;
    private float targetLength;
    private bool isSearching;
    private bool isFound;
    private PointF resultPoint;

    public PathPointLocator()
    {
        resultPoint = PointF.Empty;
    }

    public override void AccumulateSegment(Contour contour)
    {
        if (isSearching && isFound)
            return;

        ArrayList points = contour.GetPoints();
        if (points.Count < 2)
            return;

        for (int i = 1; i < points.Count; i++)
        {
            PointF start = (PointF)points[i - 1];
            PointF end = (PointF)points[i];
            float length = Distance(start, end);
            accumulatedLength += length;
            if (isSearching && accumulatedLength >= targetLength)
            {
                // The overshoot past the target is subtracted from the segment length: a 10-long
                // segment that lifts the total from 15 to 25 with target 18 gives offset 3 from
                // its start.
                resultPoint = ComputeOffsetPoint(start, end, length - (accumulatedLength - targetLength));
                isFound = true;
                return;
            }
        }
    }

    public override void VisitUnsupported(AnimationContext context)
    {
        throw new UnsupportedVisitException("Unsupported path element.");
    }

    private float MeasureLength(PathFigure figure)
    {
        Reset();
        ((IPathNode)figure).Accept(this);
        float length = accumulatedLength;
        Reset();
        return length;
    }

    internal PointF GetPointAtDistance(PathFigure figure, float ratio)
    {
        float length = MeasureLength(figure);
        targetLength = length * ratio;
        BeginSearch();
        ((IPathNode)figure).Accept(this);
        return resultPoint;
    }

    internal static PointF ComputeOffsetPoint(PointF start, PointF end, float offset)
    {
        float dy = end.Y - start.Y;
        float dx = end.X - start.X;
        float slope = dy / dx;
        if (dx == 0f)
            return new PointF(start.X, start.Y + offset * Math.Sign(dy));

        // The offset is projected onto x for slope m; for a 3-4-5 step (slope 0.75), offset 5
        // gives deltaX 4 and deltaY 3.
        float deltaX = offset / (float)Math.Sqrt(1f + slope * slope);
        if (start.X > end.X)
            deltaX = -deltaX;
        float deltaY = slope * deltaX;
        return new PointF(start.X + deltaX, start.Y + deltaY);
    }

    internal static float Distance(PointF start, PointF end)
    {
        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    private void Reset()
    {
        accumulatedLength = 0f;
        isSearching = false;
        isFound = false;
    }

    private void BeginSearch()
    {
        accumulatedLength = 0f;
        isSearching = true;
        isFound = false;
    }
}
