/*
 * Models a straight segment between two points on top of Edge, and answers three questions:
 * whether a point lies on it, which point sits a given distance along it, and whether two segments
 * cross. The crossing tests let Edge.jzk fill points[0] with a candidate point. They keep it only
 * if ContainsPoint accepts it on each LineSegment involved.
 */
using System.Drawing;

internal class LineSegment : Edge
{
    private readonly PointF start;
    private readonly PointF end;
    /// <summary>
    /// Set once in the constructor and used as the upper bound in ContainsPoint; GetLength
    /// recomputes the same call instead of reading this field.
    /// </summary>
    private readonly float length;

    internal LineSegment(PointF start, PointF end)
        : base(start, end)
    {
        this.start = start;
        this.end = end;
        this.length = Collinearity.__n6b86b273ff34fce19d6b804e(this.start, this.end);
    }

    internal float GetLength()
    {
        return Collinearity.__n6b86b273ff34fce19d6b804e(this.start, this.end);
    }

    internal PointF GetStart()
    {
        return this.start;
    }

    internal PointF GetEnd()
    {
        return this.end;
    }

    internal bool ContainsPoint(PointF point)
    {
        if (Collinearity.__n5feceb66ffc86f38d952786c(this.start, point))
            return true;

        if (Collinearity.__n5feceb66ffc86f38d952786c(this.end, point))
            return true;

        // Both endpoints are accepted before the jzj check runs, so they pass even where jzj would
        // reject them.
        if (!this.jzj(point))
            return false;

        float distance = Collinearity.__n6b86b273ff34fce19d6b804e(this.start, point);
        if (distance > this.length)
            return false;

        // The bound above only limits distance from start; this sign comparison also requires the
        // point to lie on the same side of start as end, on Y when jzh holds and otherwise on X.
        if (this.jzh())
            return this.end.Y - this.start.Y > 0f == point.Y - this.start.Y > 0f;

        return this.end.X - this.start.X > 0f == point.X - this.start.X > 0f;
    }

    internal PointF PointAtDistance(float distance)
    {
        float segmentLength = this.GetLength();
        // Distances below zero or above the length return PointF.Empty rather than throwing.
        if (distance < 0f)
            return PointF.Empty;

        if (distance > segmentLength)
            return PointF.Empty;

        if (distance == 0f)
            return this.GetStart();

        if (Collinearity.__n5feceb66ffc86f38d952786c(distance, segmentLength))
            return this.GetEnd();

        // reverse negates the distance handed to jzk when start lies past end against the
        // direction set by jzg's sign, or lies above end on Y when jzh holds; e.g. jzg() = 1,
        // start.X = 5, end.X = 2 and distance 3 passes -3.
        bool reverse = false;
        if (this.jzg() >= 0f && this.GetStart().X > this.GetEnd().X)
        {
            reverse = true;
        }
        else if (this.jzg() < 0f && this.GetStart().X < this.GetEnd().X)
        {
            reverse = true;
        }
        else if (this.jzh() && this.GetStart().Y > this.GetEnd().Y)
        {
            reverse = true;
        }

        // jzk writes its result into this one-element array.
        PointF[] result = new PointF[1] { PointF.Empty };
        this.jzk(this.GetStart(), distance * (reverse ? -1 : 1), result);
        return result[0];
    }

    internal static bool Intersects(LineSegment first, LineSegment second, PointF[] points, bool flag)
    {
        if (!Edge.jzk(first, second, points, flag))
            return false;

        if (!first.ContainsPoint(points[0]))
            return false;

        if (!second.ContainsPoint(points[0]))
            return false;

        return true;
    }

    internal static bool Intersects(LineSegment segment, Edge edge, PointF[] points, bool flag)
    {
        // The second argument is only an Edge, so only the segment's containment is checked.
        if (!Edge.jzk(segment, edge, points, flag))
            return false;

        if (!segment.ContainsPoint(points[0]))
            return false;

        return true;
    }

    internal static bool Intersects(LineSegment first, LineSegment second, PointF[] points)
    {
        if (!Edge.jzk(first, second, points))
            return false;

        if (!first.ContainsPoint(points[0]))
            return false;

        if (!second.ContainsPoint(points[0]))
            return false;

        return true;
    }

    internal static bool Intersects(LineSegment first, LineSegment second)
    {
        // A throwaway buffer is supplied because only the yes/no answer is returned.
        return LineSegment.Intersects(first, second, new PointF[1] { PointF.Empty });
    }
}
