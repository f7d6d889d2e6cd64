/*
 * Builds a closed twelve-sided outline inside the given size. Each side of the box keeps a
 * straight middle section from 37% to 63% of its length, and each corner is cut by two segments
 * through points at 14% and 86%, giving a rounded, near-circular polygon. The edges are added as a
 * chain of lines and then closed into one figure.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class ChamferedShape : ShapeRenderer7
{
    internal ChamferedShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        // Position comes from OriginalLeft and OriginalTop, while width and height come from the
        // bounds argument.
        float topLeftAdjusting_x = base.OriginalLeft;
        float topLeftAdjusting_y = base.OriginalTop;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] points = new PointF[12];
        // Points go clockwise from the left end of the top edge. For a 100 by 100 box, the top
        // edge runs from x 37 to x 63 and the next corner point is (86, 14).
        points[0] = new PointF(topLeftAdjusting_x + (0.37f * width), topLeftAdjusting_y);
        points[1] = new PointF(topLeftAdjusting_x + (0.63f * width), topLeftAdjusting_y);
        points[2] = new PointF(topLeftAdjusting_x + (0.86f * width), topLeftAdjusting_y + (0.14f * height));
        points[3] = new PointF(topLeftAdjusting_x + width, topLeftAdjusting_y + (0.37f * height));
        points[4] = new PointF(topLeftAdjusting_x + width, topLeftAdjusting_y + (0.63f * height));
        points[5] = new PointF(topLeftAdjusting_x + (0.86f * width), topLeftAdjusting_y + (0.86f * height));
        points[6] = new PointF(topLeftAdjusting_x + (0.63f * width), topLeftAdjusting_y + height);
        points[7] = new PointF(topLeftAdjusting_x + (0.37f * width), topLeftAdjusting_y + height);
        points[8] = new PointF(topLeftAdjusting_x + (0.14f * width), topLeftAdjusting_y + (0.86f * height));
        points[9] = new PointF(topLeftAdjusting_x, topLeftAdjusting_y + (0.63f * height));
        points[10] = new PointF(topLeftAdjusting_x, topLeftAdjusting_y + (0.37f * height));
        points[11] = new PointF(topLeftAdjusting_x + (0.14f * width), topLeftAdjusting_y + (0.14f * height));
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[10]);
        path.AddLine(points[10], points[11]);
        // The last segment returns to points[0], and CloseFigure then marks the twelve segments as
        // a single closed figure.
        path.AddLine(points[11], points[0]);
        path.CloseFigure();
        return path;
    }
}
