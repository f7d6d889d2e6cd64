/*
 * Models a line segment on top of Line2, adding endpoints, a cached length, a point-membership
 * test, lookup of a point at a given distance and intersection tests. Each Intersects overload
 * asks Line2 for the crossing point of the underlying lines, written into points[0], and then
 * keeps it only if ContainsPoint accepts it for every segment involved.
 */
using System.Drawing;

internal class Segment2 : Line2
{
    private readonly PointF start;

    private readonly PointF end;

    /// <summary>
    /// Set once in the constructor and used by ContainsPoint, while Length() recomputes the
    /// distance on each call.
    /// </summary>
    private readonly float length;

    internal Segment2(PointF start, PointF end)
        : base(start, end)
    {
        this.start = start;
        this.end = end;
        length = GeometryHelper2.Distance(this.start, this.end);
    }

    internal float Length()
    {
        return GeometryHelper2.Distance(start, end);
    }

    internal PointF Start()
    {
        return start;
    }

    internal PointF End()
    {
        return end;
    }

    internal bool ContainsPoint(PointF point)
    {
        if (GeometryHelper2.AreEqual(start, point))
            return true;
        if (GeometryHelper2.AreEqual(end, point))
            return true;
        // Away from the endpoints, the point must pass the Line2 check, lie no farther from start
        // than length, and sit on the same side of start as end. For example, with start (0,0) and
        // end (4,0), the point (2,0) passes because both X differences are positive, while (-2,0)
        // fails.
        if (!IsPointAbove(point))
            return false;
        float distance = GeometryHelper2.Distance(start, point);
        if (distance > length)
            return false;
        if (IsVertical)
            return end.Y - start.Y > 0f == point.Y - start.Y > 0f;
        return end.X - start.X > 0f == point.X - start.X > 0f;
    }

    /// <summary>
    /// Distances below zero or beyond the length return PointF.Empty, and exact 0 or the full
    /// length returns the matching endpoint.
    /// </summary>
    internal PointF PointAtDistance(float distance)
    {
        float segmentLength = Length();
        if (distance < 0f)
            return PointF.Empty;
        if (distance > segmentLength)
            return PointF.Empty;
        if (distance == 0f)
            return Start();
        if (GeometryHelper2.AreEqual(distance, segmentLength))
            return End();

        // Flags segments that run toward decreasing X, or toward decreasing Y when vertical, so
        // the offset passed to GetOffsetPoint is negated.
        bool reversed = false;
        if (Slope >= 0f && Start().X > End().X)
            reversed = true;
        else if (Slope < 0f && Start().X < End().X)
            reversed = true;
        else if (IsVertical && Start().Y > End().Y)
            reversed = true;

        PointF[] result = new PointF[1];
        result[0] = PointF.Empty;
        int direction = reversed ? -1 : 1;
        GetOffsetPoint(Start(), distance * direction, result);
        return result[0];
    }

    internal static bool Intersects(Segment2 first, Segment2 second, PointF[] points, bool flag)
    {
        if (!Line2.TryGetIntersection(first, second, points, flag))
            return false;
        if (!first.ContainsPoint(points[0]))
            return false;
        if (!second.ContainsPoint(points[0]))
            return false;
        return true;
    }

    /// <summary>
    /// Only the segment is bounds-checked here, because any point on the Line2 counts.
    /// </summary>
    internal static bool Intersects(Segment2 first, Line2 second, PointF[] points, bool flag)
    {
        if (!Line2.TryGetIntersection(first, second, points, flag))
            return false;
        if (!first.ContainsPoint(points[0]))
            return false;
        return true;
    }

    internal static bool Intersects(Segment2 first, Segment2 second, PointF[] points)
    {
        if (!Line2.TryGetIntersection(first, second, points))
            return false;
        if (!first.ContainsPoint(points[0]))
            return false;
        if (!second.ContainsPoint(points[0]))
            return false;
        return true;
    }

    internal static bool Intersects(Segment2 first, Segment2 second)
    {
        PointF[] points = new PointF[1];
        points[0] = PointF.Empty;
        return Intersects(first, second, points);
    }
}
