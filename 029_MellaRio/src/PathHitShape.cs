/*
 * Wraps a four-point GDI+ path, closed or open, and tests whether a point lies inside it by
 * counting edge crossings. The constructor builds the path once from a shared point-type table.
 * Render hands the path to a data point's outline and transform. Empty holds an instance with no
 * points, for which Contains returns false and Render does nothing.
 */
using System;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Drawing;

/// <summary>
/// 可命中测试的四点路径
/// </summary>
internal class PathHitShape : IDisposable
{
    #region 变量定义

    private GraphicsPath hitPath = new GraphicsPath();
    private bool disposed;
    /// <summary>
    /// GDI+ point types: one start point followed by three line points.
    /// </summary>
    private static readonly byte[] pointTypes;

    public static readonly PathHitShape Empty;

    #endregion 

    #region 构造函数

    /// <summary>
    /// 构造函数(受保护)
    /// </summary>
    protected PathHitShape() 
    { 
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="start">起点</param>
    /// <param name="second">顶点1</param>
    /// <param name="third">顶点2</param>
    /// <param name="end">终点</param>
    /// <param name="closed">是否闭合</param>
    public PathHitShape(PointF start, PointF second, PointF third, PointF end, bool closed)
    {
        // The table is cloned so that setting the close flag (128, CloseSubpath) on the last point
        // never changes the shared table.
        byte[] types = (byte[])PathHitShape.pointTypes.Clone();
        if (closed)
        {
            types[3] |= 128;
        }
        // The empty path from the field initializer is disposed before it is replaced.
        this.hitPath.Dispose();
        this.hitPath = new GraphicsPath(new PointF[]
			{
				start,
				second,
				third,
				end
			}, types);
    }

    #endregion 

    #region 方法

    ~PathHitShape()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// 释放
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 释放
    /// </summary>
    /// <param name="disposing">是否手动释放</param>
    protected virtual void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                this.hitPath.Dispose();
            }
        }
        this.disposed = true;
    }

    /// <summary>
    /// 将当前点的轮廓与变换应用到路径
    /// </summary>
    /// <param name="context">渲染设备接口</param>
    /// <param name="pen">画笔</param>
    /// <param name="brush">画刷</param>
    /// <param name="point">当前点</param>
    public void Render(Canvas context, Pen pen, Brush brush, DataPoint point)
    {
        if (point != null && this.hitPath.PointCount > 0)
        {
            // The point's outline gets the path before the transform does. Both steps are skipped
            // for a null point or an empty path.
            point.GetOutline().AddPath(this.hitPath, 0.5f);
        }
        if (point != null && this.hitPath.PointCount > 0)
        {
            point.GetTransform().Apply(this.hitPath);
        }
    }

    /// <summary>
    /// 判断点是否在路径内。
    /// </summary>
    /// <param name="point">点。</param>
    /// <returns>True:在路径内，False：不在路径内。</returns>
    public bool Contains(PointF point)
    {
        if (this.hitPath.PointCount != 0)
        {
            if (this.hitPath.PathPoints.Length != 0)
            {
                return PathHitShape.Contains(point, this.hitPath.PathPoints);
            }
        }
        return false;
    }

    /// <summary>
    /// Even-odd test: a ray from the point towards larger Y is checked against each edge, including
    /// the closing edge from the last point back to the first, and an odd count means inside.
    /// Example: for the square (0,0),(10,0),(10,10),(0,10), the point (5,5) crosses only the edge
    /// at y = 10, giving one crossing, so it is inside. points must not be empty.
    /// </summary>
    public static bool Contains(PointF point, PointF[] points)
    {
        int crossings = 0;
        for (int index = 1; index < points.Length; index++)
        {
            if (PathHitShape.Crosses(point, points[index], points[index - 1]))
            {
                crossings++;
            }
        }
        if (PathHitShape.Crosses(point, points[points.Length - 1], points[0]))
        {
            crossings++;
        }
        return crossings % 2 != 0;
    }

    private static bool Crosses(PointF point, PointF first, PointF second)
    {
        float secondX = second.X, secondY = second.Y;
        float firstX = first.X, firstY = first.Y;

        // With this half-open test, a vertex on the ray counts for only one of its two edges. It
        // also rules out vertical edges, so the slope never divides by zero.
        if ((secondX < point.X && firstX >= point.X) || (secondX >= point.X && firstX < point.X))
        {
            float crossY = (secondY - firstY) / (secondX - firstX) * (point.X - firstX) + firstY;
            return crossY > point.Y;
        }
        return false;
    }

    #endregion 

    static PathHitShape()
    {
        pointTypes = new byte[]
		{
			0,
			1,
			1,
			1
		};
        Empty = new PathHitShape();
    }
}
