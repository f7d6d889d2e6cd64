/*
 * Builds a closed triangle with one flat side along the top or bottom of the bounds. Its third
 * point sits at a horizontal position taken from Shape.aorn.ktl[0].
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape2 : ShapeRenderer7
{
    internal TriangleShape2(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape) { }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        float apexX;
        // ktl[0] is a fraction of the width in units of 1/100000, so 30000 on a width of 200 gives
        // apexX = 60. Without it the point is centred, and the value is not clamped to the width.
        if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
        {
            apexX = bounds.Width * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
        }
        else
        {
            apexX = bounds.Width / 2f;
        }
        // Cases 1 and 4 put the point at the top with the base along the bottom; cases 2 and 3
        // flip it, and other values leave every point at the origin.
        switch (Shape.aora)
        {
            case 1:
            case 4:
                points[0] = new PointF(apexX + OriginalLeft, OriginalTop);
                points[1] = new PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
                points[2] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
                break;
            case 2:
            case 3:
                points[0] = new PointF(OriginalLeft, OriginalTop);
                points[1] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
                points[2] = new PointF(apexX + OriginalLeft, bounds.Height + OriginalTop);
                break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[0]);
        path.CloseFigure();
        return path;
    }
}
