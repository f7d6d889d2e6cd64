/*
 * Static helpers for RectangleF and PointF geometry: centers, corners, axis-aligned bounds,
 * corners passed through a TransformMatrix, signed-area orientation and distance comparisons.
 * GetScaledBounds works in two steps: GetScaledCorners produces four points, then BoundsOf
 * encloses them. UnionBounds reuses BoundsOf over eight corners.
 */
using System;
using System.Collections;
using System.Drawing;
internal class GeometryHelper
{
    /// <summary>
    /// This is the same value as the 0.001F literals in AreEqual and AreApproxEqual, which do not
    /// read this constant.
    /// </summary>
    public const float Tolerance = 0.001f;
    //获取矩形中心点坐标
    public static PointF Center(RectangleF rectangleF)
    {
        return new PointF((rectangleF.X + rectangleF.Width / 2), (rectangleF.Y + rectangleF.Height / 2));
    }

    //获取矩形的四个顶点
    public static PointF[] GetCorners(RectangleF rectangleF)
    {
        // Corners run top-left, top-right, bottom-right, bottom-left, and UnionBounds indexes them
        // 0 to 3.
        return new PointF[]
            {
                new PointF(rectangleF.Left, rectangleF.Top),
                new PointF(rectangleF.Right, rectangleF.Top),
                new PointF(rectangleF.Right, rectangleF.Bottom),
                new PointF(rectangleF.Left, rectangleF.Bottom)
            };
    }

    //矩形旋转之后的外包矩形
    public static RectangleF GetScaledBounds(RectangleF rectangleF, float angle)
    {
        return BoundsOf(GetScaledCorners(rectangleF, angle));
    }

    public static RectangleF BoundsOf(PointF[] points)
    {
        // Null or empty input gives RectangleF.Empty instead of throwing.
        if (points == null || points.Length == 0)
            return RectangleF.Empty;
        // x tracks the maximum X. All four extremes start at the first point, so a single point
        // gives a zero-size rectangle at that point.
        float x, minX, maxY, minY;
        x = minX = points[0].X;
        maxY = minY = points[0].Y;
        for (int i = 0; i < points.Length; i++)
        {
            PointF point = points[i];

            if (point.X > x)
                x = point.X;
            if (point.X < minX)
                minX = point.X;
            if (point.Y > maxY)
                maxY = point.Y;
            if (point.Y < minY)
                minY = point.Y;
        }

        return new RectangleF(minX, minY, x - minX, maxY - minY);
    }

    public static PointF[] GetScaledCorners(RectangleF rectangleF, float angle)
    {
        TransformMatrix matrix = new TransformMatrix();
        // The matrix is set from the angle and the rectangle's center before the corners go
        // through agyn. The same array is returned afterwards, so any change to the corners must
        // be made in place.
        matrix.agyn(angle, Center(rectangleF));
        PointF[] points = GetCorners(rectangleF);
        matrix.agyn(points);
        return points;
    }
    public static PointF RotatePoint(PointF point, PointF center, float angle)
    {
        TransformMatrix matrix = new TransformMatrix();
        matrix.agyn(angle, center);
        return matrix.agyn(point);
    }
    //两个矩形的合并
    public static RectangleF UnionBounds(RectangleF rectangleOne, RectangleF rectangleTwo)
    {
        PointF[] pointsOne = GetCorners(rectangleOne);
        PointF[] pointsTwo = GetCorners(rectangleTwo);
        // An empty rectangle still adds corners at the origin, so the union then stretches to
        // (0,0).
        return BoundsOf(new PointF[]
            {
                pointsOne[0],pointsOne[1],pointsOne[2],pointsOne[3],
                pointsTwo[0],pointsTwo[1],pointsTwo[2],pointsTwo[3]
            });
    }

    public static PointF PointAtRatio(float realPart, float imaginaryPart, RectangleF rectangF)
    {
        // Both parts are fractions of width and height measured from the top-left corner; 0.5 and
        // 0.5 on (10,20,100,40) give (60,40).
        return new PointF(realPart * rectangF.Width + rectangF.X, imaginaryPart * rectangF.Height + rectangF.Y);
    }
    public static bool IsClockwise(PointF[] ps)
    {
        // The shoelace sum, which is twice the signed area, wraps the last edge back to the first
        // point. For (0,0),(0,1),(1,1) the sum is -1, so the result is true.
        float sum = 0;
        for (int i = 0; i < ps.Length; i++)
        {
            if (i != ps.Length - 1)
                sum += ps[i].X * ps[i + 1].Y - ps[i + 1].X * ps[i].Y;
            else
                sum += ps[i].X * ps[0].Y - ps[0].X * ps[i].Y;
        }
        // Two points enclose no area, so the result depends only on whether the second point lies
        // left of the first. An empty array sums to zero and returns false.
        if (ps.Length==2)
        {
            float xSub = ps[1].X - ps[0].X;
            return xSub < 0;
        }
        return sum<0;
    }
    public static bool IsClockwise(ArrayList ps)
    {
        return IsClockwise((PointF[])ps.ToArray(typeof(PointF)));
    }
    /// <summary>
    /// 求两点之间的距离
    /// </summary>
    public static float Distance(PointF first, PointF second)
    {
        return (float)Math.Sqrt(Square(first.X - second.X) + Square(first.Y - second.Y));
    }
    public static bool IsWithin(PointF first, PointF second, float tolerance)
    {
        // The comparison is strict, so a distance exactly equal to tolerance returns false.
        return Distance(first, second) < tolerance;
    }
    public static bool AreEqual(PointF first, PointF second)
    {
        return Distance(first, second) < 0.001F;
    }
    //判断是否相等
    public static bool AreApproxEqual(float first, float second)//虽然float值可能不是准确值，但可以据此对比
    {
        return Math.Abs(second - first) < 0.001F;
    }

    public static float Square(float a)
    {
        return a * a;
    }


    public static float SumOfLengths(VectorItem[] velocities)
    {
        float velosity = 0;
        for (int i = 0; i < velocities.Length; i++)
        {
            // An empty array returns 0, and a null one throws.
            velosity+= velocities[i].sfp();
        }
        return velosity;
    }
}
