/*
 * Wraps a four-point GraphicsPath and offers drawing and a point-in-polygon test over its points.
 * The static constructor builds the shared point-type table and the pointless Empty instance. The
 * public constructor clones that table before building the path, so no instance ever writes to the
 * shared copy. Draw and the instance Contains both do nothing when the path holds no points.
 * Dispose releases the path only when called explicitly; the finalizer just marks the object
 * disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BezierPath : System.IDisposable
{
    /// <summary>
    /// Starts as an empty path, which is what the protected constructor leaves in place for Empty.
    /// </summary>
    private System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
    private bool disposed;
    private static byte[] pointTypes;
    public static readonly BezierPath Empty;

    protected BezierPath()
    {
    }

    public BezierPath(
                    System.Drawing.PointF A_0,
                    System.Drawing.PointF A_1,
                    System.Drawing.PointF A_2,
                    System.Drawing.PointF A_3,
                    bool A_4)
    {
        // Cloned so the flag set below changes only this instance's table, not the shared one.
        byte[] a = (byte[])pointTypes.Clone();
        if (A_4)
        {
            a[3] |= 128;
        }
        this.path = new System.Drawing.Drawing2D.GraphicsPath(
                    new System.Drawing.PointF[] { A_0, A_1, A_2, A_3 },
                    a);
    }

    ~BezierPath()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Safe to call repeatedly; the path is released only on the explicit path, since during
    /// finalization it may already be gone.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        if (disposing)
        {
            this.path.Dispose();
        }
        this.disposed = true;
    }

    public void Draw(
        Canvas canvas,
        System.Drawing.Pen pen,
        System.Drawing.Brush brush,
        LayoutNode node)
    {
        // A null node or an empty path, such as Empty's, draws nothing.
        if (node == null || this.path.PointCount <= 0)
        {
            return;
        }
        // The canvas, pen and brush arguments play no part; the fill and outline both go through
        // the node.
        node.GetChildLayoutField().FillArea(this.path, 0.5f);
        node.GetMainController().DrawPath(this.path);
    }

    public bool Contains(System.Drawing.PointF point)
    {
        if (this.path.PointCount != 0 && this.path.PathPoints.Length != 0)
        {
            return BezierPath.Contains(point, this.path.PathPoints);
        }
        return false;
    }

    /// <summary>
    /// Even-odd rule: counts the polygon edges crossed by a ray from the point, and an odd count
    /// means inside. For the square (0,0),(2,0),(2,2),(0,2) and point (1,1), only the edge at y=2
    /// counts, so the result is true.
    /// </summary>
    public static bool Contains(
                System.Drawing.PointF point,
                System.Drawing.PointF[] points)
    {
        int crossings = 0;
        for (int i = 1; i < points.Length; i++)
        {
            if (BezierPath.CrossesRay(point, points[i], points[i - 1]))
            {
                crossings++;
            }
        }
        // Adds the closing edge from the last point back to the first.
        if (BezierPath.CrossesRay(point, points[points.Length - 1], points[0]))
        {
            crossings++;
        }
        return crossings % 2 != 0;
    }

    private static bool CrossesRay(
                    System.Drawing.PointF point,
                    System.Drawing.PointF start,
                    System.Drawing.PointF end)
    {
        float x = end.X;
        float y = end.Y;
        float x2 = start.X;
        float y2 = start.Y;
        // Half-open test on X: a vertex shared by two edges counts only once, and x never equals
        // x2 here, so the division below cannot be by zero.
        if ((x < point.X && x2 >= point.X) || (x >= point.X && x2 < point.X))
        {
            // Y of the edge where it meets the vertical line through the point; it counts only if
            // it lies beyond the point in +Y.
            float num2 = (y - y2) / (x - x2) * (point.X - x2) + y2;
            return num2 > point.Y;
        }
        return false;
    }

    static BezierPath()
    {
        // Marks the first point as the start and the other three as line points, with the last
        // also closing the figure.
        BezierPath.pointTypes = new byte[] { 0, 1, 1, 129 };
        BezierPath.Empty = new BezierPath();
    }
}
