/*
 * Decides whether two polygons, given as point lists, overlap. PolygonIntersects tests each edge
 * between consecutive vertices of one list against each such edge of the other. If none cross, it
 * checks containment with an even-odd ray count in ContainsPoint. SegmentsIntersect fixes endpoint
 * order and drops zero-length segments before SegmentsCross compares cross-product signs.
 */
using System;
using System.Drawing;

internal class GeometryUtil
{
    public static bool PolygonIntersects(PointList first, PointList second)
    {
        for (int i = 1; i < first.Count; i++)
        {
            for (int j = 1; j < second.Count; j++)
            {
                if (SegmentsIntersect(first[i - 1], first[i], second[j - 1], second[j]))
                    return true;
            }
        }
        // With no edges crossing, the polygons can overlap only if one lies wholly inside the
        // other, so one vertex of each is enough to test.
        if (ContainsPoint(first, second[0]))
            return true;
        if (ContainsPoint(second, first[0]))
            return true;
        return false;
    }

    private static void Swap(ref Point first, ref Point second)
    {
        Point point = first;
        first = second;
        second = point;
    }

    private static bool SegmentsIntersect(Point start1, Point end1, Point start2, Point end2)
    {
        // Orders each segment so the smaller X, then the smaller Y, comes first. IsWithinBounds
        // takes the smaller and larger of each coordinate itself, as Y may still decrease.
        if (start1.X > end1.X)
            Swap(ref start1, ref end1);
        else if (start1.X == end1.X && start1.Y > end1.Y)
            Swap(ref start1, ref end1);
        if (start2.X > end2.X)
            Swap(ref start2, ref end2);
        else if (start2.X == end2.X && start2.Y > end2.Y)
            Swap(ref start2, ref end2);
        // A zero-length segment never counts as intersecting anything.
        if (start1.X == end1.X && start1.Y == end1.Y)
            return false;
        if (start2.X == end2.X && start2.Y == end2.Y)
            return false;
        return SegmentsCross(start1, end1, start2, end2);
    }

    private static bool ContainsPoint(PointList polygon, Point point)
    {
        // Counts polygon edges crossed by a horizontal segment running from far left to the point;
        // an odd count means inside. For the square (0,0),(10,0),(10,10),(0,10), point (5,5)
        // crosses only the closing left edge and gives true, while (20,5) crosses both vertical
        // edges and gives false.
        Point farPoint = new Point(-100000, point.Y);
        int crossings = 0;
        for (int i = 1; i < polygon.Count; i++)
        {
            if (SegmentsIntersect(polygon[i - 1], polygon[i], farPoint, point))
                crossings++;
        }
        if (SegmentsIntersect(polygon[polygon.Count - 1], polygon[0], farPoint, point))
            crossings++;
        return crossings % 2 == 1;
    }

    private static bool IsWithinBounds(Point min, Point max, Point point)
    {
        return Math.Min(min.X, max.X) <= point.X && Math.Max(min.X, max.X) >= point.X
            && Math.Min(min.Y, max.Y) <= point.Y && Math.Max(min.Y, max.Y) >= point.Y;
    }

    private static bool SegmentsCross(Point start1, Point end1, Point start2, Point end2)
    {
        if (start1 == start2 && end1 == end2)
            return true;
        double dx1 = end1.X - start1.X;
        double dy1 = end1.Y - start1.Y;
        double dxStart2 = start2.X - start1.X;
        double dyStart2 = start2.Y - start1.Y;
        double dxEnd2 = end2.X - start1.X;
        double dyEnd2 = end2.Y - start1.Y;
        // Each cross product's sign tells which side of segment 1's line an endpoint of segment 2
        // lies on. A positive product puts both on one side, so there is no crossing.
        double cross1 = dx1 * dyStart2 - dy1 * dxStart2;
        double cross2 = dx1 * dyEnd2 - dy1 * dxEnd2;
        if (cross1 * cross2 > 0.0)
            return false;
        // A near-zero product means an endpoint lies on or very near the other line; then any
        // endpoint inside the other segment's bounding box counts as a hit.
        if (Math.Abs(cross1 * cross2) < 1E-09)
        {
            if (IsWithinBounds(start1, end1, start2))
                return true;
            if (IsWithinBounds(start1, end1, end2))
                return true;
            if (IsWithinBounds(start2, end2, start1))
                return true;
            if (IsWithinBounds(start2, end2, end1))
                return true;
        }
        double dx2 = end2.X - start2.X;
        double dy2 = end2.Y - start2.Y;
        double dxEnd1 = end1.X - start2.X;
        double dyEnd1 = end1.Y - start2.Y;
        double dyStart1 = start1.Y - start2.Y;
        double dxStart1 = start1.X - start2.X;
        // Repeats the side test against segment 2's line. For (0,0)-(10,10) and (0,10)-(10,0),
        // both passes give 100 and -100, so the product is negative and the result is true. An
        // exact zero with one nonzero cross is a touching endpoint and counts; both zero is
        // collinear and gives false here.
        cross1 = dx2 * dyEnd1 - dy2 * dxEnd1;
        cross2 = dx2 * dyStart1 - dy2 * dxStart1;
        return cross1 * cross2 < 0.0 || (cross1 * cross2 == 0.0 && (cross1 != 0.0 || cross2 != 0.0));
    }
}
