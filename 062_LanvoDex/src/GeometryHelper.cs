/*
 * Static float helpers for rectangles and points: corners, bounding boxes, rotation about a center
 * through TransformMatrix, polygon orientation, distances and tolerance checks against Epsilon
 * (0.001). Rotated bounds come from rotating the four corners and then taking the box around them,
 * and Union boxes the corners of both rectangles the same way.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class GeometryHelper
{
    public const float Epsilon = 0.001f;

    public static PointF GetCenter(RectangleF rect)
    {
        return new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
    }

    public static PointF[] GetCorners(RectangleF rect)
    {
        // Corners run top-left, top-right, bottom-right, bottom-left.
        return new PointF[4]
        {
            new PointF(rect.Left, rect.Top),
            new PointF(rect.Right, rect.Top),
            new PointF(rect.Right, rect.Bottom),
            new PointF(rect.Left, rect.Bottom)
        };
    }

    public static RectangleF GetRotatedBounds(RectangleF rect, float angle)
    {
        return GetBoundingRectangle(GetRotatedCorners(rect, angle));
    }

    public static RectangleF GetBoundingRectangle(PointF[] points)
    {
        // Null or empty input returns RectangleF.Empty rather than throwing.
        if (points == null || points.Length == 0)
        {
            return RectangleF.Empty;
        }
        float minX = points[0].X;
        float maxX = minX;
        float maxY = points[0].Y;
        float minY = maxY;
        for (int i = 0; i < points.Length; i++)
        {
            PointF point = points[i];
            if (point.X > maxX)
            {
                maxX = point.X;
            }
            if (point.X < minX)
            {
                minX = point.X;
            }
            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
            if (point.Y < minY)
            {
                minY = point.Y;
            }
        }
        // Points (1,5), (4,2) and (3,7) span X 1 to 4 and Y 2 to 7, so the result is (1, 2, 3, 5).
        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    public static PointF[] GetRotatedCorners(RectangleF rect, float angle)
    {
        TransformMatrix matrix = new TransformMatrix();
        // The rotation pivots on the rectangle's own center, so the corners turn in place.
        matrix.RotateAt(angle, GetCenter(rect));
        PointF[] corners = GetCorners(rect);
        matrix.TransformPoints(corners);
        return corners;
    }

    public static PointF RotatePoint(PointF point, PointF center, float angle)
    {
        TransformMatrix matrix = new TransformMatrix();
        matrix.RotateAt(angle, center);
        return matrix.TransformPoint(point);
    }

    public static RectangleF Union(RectangleF first, RectangleF second)
    {
        PointF[] firstCorners = GetCorners(first);
        PointF[] secondCorners = GetCorners(second);
        // Boxing all eight corners gives the smallest rectangle covering both: (0,0,2,2) and
        // (3,1,1,1) give (0,0,4,2).
        return GetBoundingRectangle(new PointF[8]
        {
            firstCorners[0],
            firstCorners[1],
            firstCorners[2],
            firstCorners[3],
            secondCorners[0],
            secondCorners[1],
            secondCorners[2],
            secondCorners[3]
        });
    }

    public static PointF ToPointInRect(float x, float y, RectangleF rect)
    {
        // x and y are fractions of the rectangle: (0.5, 0.5) in (10, 20, 100, 50) maps to (60,
        // 45).
        return new PointF(x * rect.Width + rect.X, y * rect.Height + rect.Y);
    }

    public static bool IsClockwise(PointF[] points)
    {
        // With two points only the x direction is tested: the result is true when the second point
        // lies left of the first.
        if (points.Length == 2)
        {
            return points[1].X - points[0].X < 0f;
        }
        int i = 0;
        float area = 0f;
        // Sums the shoelace cross products and wraps the last point back to the first, so a
        // negative total means clockwise. The points (0,0), (1,0), (0,1) sum to 1, which gives
        // false. An empty or single-point array sums to 0 and also gives false.
        for (; i < points.Length; i++)
        {
            if (i == points.Length - 1)
            {
                area += points[i].X * points[0].Y - points[0].X * points[i].Y;
            }
            else
            {
                area += points[i].X * points[i + 1].Y - points[i + 1].X * points[i].Y;
            }
        }
        return area < 0f;
    }

    public static bool IsClockwise(ArrayList points)
    {
        // The list must hold only PointF values, or ToArray throws.
        return IsClockwise((PointF[])points.ToArray(typeof(PointF)));
    }

    public static float GetDistance(PointF first, PointF second)
    {
        return (float)Math.Sqrt(Square(first.X - second.X) + Square(first.Y - second.Y));
    }

    public static bool IsWithinDistance(PointF first, PointF second, float distance)
    {
        // The comparison is strict, so points exactly distance apart do not count as within it;
        // AreCoincident runs the same test with Epsilon.
        return GetDistance(first, second) < distance;
    }

    public static bool AreCoincident(PointF first, PointF second)
    {
        return GetDistance(first, second) < 0.001f;
    }

    public static bool AreApproximatelyEqual(float first, float second)
    {
        return Math.Abs(second - first) < 0.001f;
    }

    public static float Square(float value)
    {
        return value * value;
    }

    public static float SumLengths(QuadraticCurve[] curves)
    {
        float total = 0f;
        for (int i = 0; i < curves.Length; i++)
        {
            // An empty array sums to 0.
            total += curves[i].ArcLength();
        }
        return total;
    }
}
