/*
 * Builds a closed right triangle sized by the bounds' width and height and placed at OriginalLeft
 * and OriginalTop. Shape.aora chooses which corner of the box holds the right angle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleCutShape : ShapeRenderer7
{
    internal TriangleCutShape(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        switch (Shape.aora)
        {
            // Right angle at bottom left; cases 2, 3 and 4 put it at top left, top right and
            // bottom right. Each triangle leaves out the box corner opposite its right angle.
            case 1:
                points[0] = new PointF(OriginalLeft, OriginalTop);
                points[1] = new PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
                points[2] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
                break;
            case 2:
                points[0] = new PointF(OriginalLeft, OriginalTop);
                points[1] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
                points[2] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
                break;
            case 3:
                points[0] = new PointF(OriginalLeft, OriginalTop);
                points[1] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
                points[2] = new PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
                break;
            case 4:
                points[0] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
                points[1] = new PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
                points[2] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
                break;
        }
        // With any other aora value, all three points stay at (0, 0).
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[0]);
        path.CloseFigure();
        return path;
    }
}
