/*
 * Float geometry helpers on System.Drawing rectangles and points: centers, corners, bounding
 * boxes, unions, relative mapping, polygon orientation and tolerance-based comparisons. GetBounds
 * is the common reducer, turning any point set into the axis-aligned box that holds it; GetUnion
 * and Inflate both end in it. Inflate and RotatePoint both create an AxisTransform, Init it with a
 * value and a center point, and Apply it to points.
 */
using System;
using System.Collections;
using System.Drawing;

class GeometryUtils
{
    /// <summary>
    /// Used by IsSamePoint and AreEqual with a strict less-than, so values exactly 0.001 apart
    /// count as different.
    /// </summary>
    public const float Tolerance = 0.001f;

    /// <summary>
    /// 获取矩型的中心点
    /// </summary>
    /// <param name="rect">矩型</param>
    /// <returns>矩型的中心点</returns>
    public static PointF GetCenter(RectangleF rect)
    {
        // For a rect at (10,20) of size 30x40, the center is (25,40).
        return new System.Drawing.PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
    }

    /// <summary>
    /// 获取矩型的4个角点
    /// </summary>
    /// <param name="rect">矩型</param>
    /// <returns>矩型的4个角点</returns>
    public static System.Drawing.PointF[] GetCorners(RectangleF rect)
    {
        // Corners go top-left, top-right, bottom-right, bottom-left, where Top is Y and Bottom is
        // Y plus Height.
        return new PointF[]
        {
            new PointF(rect.Left,rect.Top),
            new PointF(rect.Right,rect.Top),
            new PointF(rect.Right,rect.Bottom),
            new PointF(rect.Left,rect.Bottom)
        };
    }

    /// <summary>
    /// 获取一个在矩型周边扩大一定范围的矩型
    /// </summary>
    /// <param name="rect">原矩型</param>
    /// <param name="margin">范围</param>
    /// <returns>在矩型周边扩大一定范围的矩型</returns>
    public static RectangleF Inflate(RectangleF rect, float margin)
    {
        // Taking the bounds of the transformed corners means the result is always axis-aligned,
        // whatever positions those corners end up at.
        return GetBounds(GetInflatedCorners(rect, margin));
    }

    /// <summary>
    /// 获取包含所有给定点的“最小”矩型
    /// </summary>
    /// <param name="pointArr">给定点集</param>
    /// <returns>包含所有给定点的“最小”矩型</returns>
    public static RectangleF GetBounds(PointF[] pointArr)
    {
        // A null or empty array gives RectangleF.Empty rather than an exception.
        if (pointArr == null || pointArr.Length == 0) return RectangleF.Empty;

        // Seeding with the first point avoids sentinel values; the loop re-checks that point
        // harmlessly.
        float minX = pointArr[0].X, maxX = minX;
        float minY = pointArr[0].Y, maxY = minY;
        for (int i = 0; i < pointArr.Length; ++i)
        {
            PointF point = pointArr[i];
            if (point.X < minX) minX = point.X;
            if (point.X > maxX) maxX = point.X;
            if (point.Y < minY) minY = point.Y;
            if (point.Y > maxY) maxY = point.Y;
        }
        // For points (1,5), (4,2) and (3,7), the minimum is (1,2) and the maximum is (4,7), giving
        // the rect (1,2,3,5).
        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// 获取包含矩形(一个在矩型周边扩大一定范围的矩型)的4个角点
    /// </summary>
    /// <param name="rect">原矩型</param>
    /// <param name="margin">范围</param>
    /// <returns>包含矩形(一个在矩型周边扩大一定范围的矩型)的4个角点</returns>
    public static PointF[] GetInflatedCorners(RectangleF rect, float margin)
    {
        AxisTransform transform = new AxisTransform();
        // The rectangle's center is passed as the center point, and the margin goes in the same
        // slot that RotatePoint uses for the angle.
        transform.Init(margin, GetCenter(rect));
        PointF[] pointArr = GetCorners(rect);
        transform.Apply(pointArr);
        return pointArr;
    }

    /// <summary>
    /// 绕给定点旋转一个点
    /// </summary>
    /// <param name="point">要旋转的点</param>
    /// <param name="center">中心点</param>
    /// <param name="angle">角度</param>
    /// <returns>旋转后的点</returns>
    public static PointF RotatePoint(PointF point, PointF center, float angle)
    {
        AxisTransform transform = new AxisTransform();
        transform.Init(angle, center);
        return transform.Apply(point);
    }

    /// <summary>
    /// 获取包含两个矩型的“最小”矩型
    /// </summary>
    /// <param name="rectA">第一个矩型</param>
    /// <param name="rectB">第二个矩型</param>
    /// <returns>包含两个矩型的“最小”矩型</returns>
    public static RectangleF GetUnion(RectangleF rectA, RectangleF rectB)
    {
        PointF[] cornersA = GetCorners(rectA);
        PointF[] cornersB = GetCorners(rectB);
        // All eight corners are reduced to one box; the union of (0,0,2,2) and (5,5,1,1) is
        // (0,0,6,6). An Empty rect still adds its corners at (0,0), so a union with Empty always
        // reaches the origin.
        return GetBounds(new PointF[] { cornersA[0], cornersA[1], cornersA[2], cornersA[3], cornersB[0], cornersB[1], cornersB[2], cornersB[3] });
    }

    /// <summary>
    /// 将相对坐标映射到矩型内
    /// </summary>
    /// <param name="x">X方向的比例</param>
    /// <param name="y">Y方向的比例</param>
    /// <param name="rect">矩型</param>
    /// <returns>矩型内的点</returns>
    public static PointF MapToRect(float x, float y, RectangleF rect)
    {
        // Fractions are not clamped: (0.5,0.5) gives the center, while values outside 0 to 1 land
        // outside the rect.
        return new PointF(x * rect.Width + rect.X, y * rect.Height + rect.Y);
    }

    /// <summary>
    /// 判断一个多边形是否是沿顺时针方向走向的
    /// </summary>
    /// <param name="pointS">多边形的角点</param>
    /// <returns>真：是顺时针方向，假：不是</returns>
    public static bool IsClockwise(PointF[] pointS)
    {
        float area = 0;
        // With two points, only the x direction decides: the result is true when the second point
        // lies to the left of the first.
        if (pointS.Length == 2)
        {
            PointF p1 = pointS[0];
            PointF p2 = pointS[1];
            float xDiff = p2.X - p1.X;
            return xDiff < 0;
        }
        else
        {
            // This is the shoelace sum of cross products, with the last point wrapping back to the
            // first. For (0,0), (1,0), (1,1) the terms are 0, 1 and 0, so the area is 1 and the
            // result is false. A single point or an empty array gives an area of 0, which is also
            // false.
            for (int i = 0; i < pointS.Length; i++)
            {
                if (i == pointS.Length - 1)
                {
                    area += pointS[i].X * pointS[0].Y - pointS[0].X * pointS[i].Y;
                }
                else
                {
                    area += pointS[i].X * pointS[i + 1].Y - pointS[i + 1].X * pointS[i].Y;
                }
            }
        }
        return area < 0;
    }

    /// <summary>
    /// 判断一个多边形是否是沿顺时针方向走向的
    /// </summary>
    /// <param name="pointManager">多边形的角点</param>
    /// <returns>真：是顺时针方向，假：不是</returns>
    public static bool IsClockwiseList(ArrayList pointManager)
    {
        // Every element must be a PointF, or ArrayList.ToArray throws InvalidCastException.
        return IsClockwise((PointF[])pointManager.ToArray(typeof(System.Drawing.PointF)));
    }

    /// <summary>
    /// 获取两个点之间的距离
    /// </summary>
    /// <param name="pointA">点A</param>
    /// <param name="pointB">点B</param>
    /// <returns>两个点之间的距离</returns>
    public static float Distance(PointF pointA, PointF pointB)
    {
        // Squares are computed in float and the root in double; (0,0) to (3,4) gives 5.
        return (float)Math.Sqrt(Square(pointA.X - pointB.X) + Square(pointA.Y - pointB.Y));
    }

    /// <summary>
    /// 判断两个点是否相同（距离小于定值）
    /// </summary>
    /// <param name="epsilon">设置的精度</param>
    /// <param name="pointA">点A</param>
    /// <param name="pointB">点B</param>
    /// <returns>两个点是否相同</returns>
    public static bool IsWithinDistance(PointF pointA, PointF pointB, float epsilon)
    {
        return Distance(pointA, pointB) < epsilon;
    }

    /// <summary>
    /// 判断两个点是否相同（距离小于定值）
    /// </summary>
    /// <param name="pointA">点A</param>
    /// <param name="pointB">点B</param>
    /// <returns>两个点是否相同</returns>
    public static bool IsSamePoint(PointF pointA, PointF pointB)
    {
        // Uses the fixed Tolerance; IsWithinDistance lets the caller choose the bound.
        return Distance(pointA, pointB) < Tolerance;
    }

    /// <summary>
    /// 判断两个浮点数是否相等
    /// </summary>
    /// <param name="valA">第一个数</param>
    /// <param name="valB">第二个数</param>
    /// <returns>两个浮点数是否相等</returns>
    public static bool AreEqual(float valA, float valB)
    {
        // 1.0005 and 1.0 differ by 0.0005, which is below 0.001, so they count as equal.
        return Math.Abs(valB - valA) < Tolerance;
    }

    /// <summary>
    /// 获取一个浮点数的平方
    /// </summary>
    /// <param name="a">浮点数</param>
    /// <returns>浮点数的平方</returns>
    public static float Square(float a)
    {
        return a * a;
    }

    /// <summary>
    /// 获取更多个数的总和
    /// </summary>
    /// <param name="arrayA">更多的个数</param>
    /// <returns>更多个数的总和</returns>
    public static float SumOfLengths(LengthValue[] arrayA)
    {
        // An empty array sums to 0; each element contributes the result of its GetValue.
        float sum = 0;
        for (int i = 0; i < arrayA.Length; ++i)
            sum += arrayA[i].GetValue();
        return sum;
    }
}
