/*
 * Builds an eleven-point zigzag polygon spanning the bounds and chooses one of four orientations
 * by the shape's level. Each point is a fixed fraction of width and height added to StartX/StartY.
 * The outline therefore scales with the size of bounds but is placed by the start coordinates, not
 * by bounds.X/Y.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape3 : ShapeRenderer4
{
    internal StarShape3(Canvas canvas, float originX, float originY, Shape shape)
        : base(canvas, originX, originY, shape)
    {
    }
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path;
        float left, top, width, height;
        PointF[] points;
        path = new GraphicsPath();
        left = StartX;
        top = StartY;
        width = bounds.Width;
        height = bounds.Height;
        points = new PointF[11];
        // Levels 3 and 2 are horizontal mirrors, with each x fraction f becoming 1 - f, and so are
        // levels 4 and 1. Level 4 is level 3 flipped vertically with its points renumbered, so one
        // set of fractions drives all four cases.
        switch (Shape.level)
        {
            case 3:
            
                // Level 3 starts at the top-left corner and zigzags down to the bottom edge at 0.6
                // of the width. It crosses to the right edge at 0.82 of the height and zigzags
                // back. For example, with StartX 10, StartY 20 and bounds 100 by 50, points[1] is
                // (40, 40).
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + 0.3f * width, top + 0.4f * height);
                points[2] = new PointF(left + 0.23f * width, top + 0.44f * height);
                points[3] = new PointF(left + 0.49f * width, top + 0.68f * height);
                points[4] = new PointF(left + 0.4f * width, top + 0.72f * height);
                points[5] = new PointF(left + 0.6f * width, top + height);
                points[6] = new PointF(left + width, top + 0.82f * height);
                points[7] = new PointF(left + 0.65f * width, top + 0.6f * height);
                points[8] = new PointF(left + 0.76f * width, top + 0.54f * height);
                points[9] = new PointF(left + 0.41f * width, top + 0.35f * height);
                points[10] = new PointF(left + 0.53f * width, top + 0.3f * height);
                break;
            case 2:
            
                points[0] = new PointF(left + width, top);
                points[1] = new PointF(left + 0.7f * width, top + 0.4f * height);
                points[2] = new PointF(left + 0.77f * width, top + 0.44f * height);
                points[3] = new PointF(left + 0.51f * width, top + 0.68f * height);
                points[4] = new PointF(left + 0.6f * width, top + 0.72f * height);
                points[5] = new PointF(left + 0.4f * width, top + height);
                points[6] = new PointF(left, top + 0.82f * height);
                points[7] = new PointF(left + 0.35f * width, top + 0.6f * height);
                points[8] = new PointF(left + 0.24f * width, top + 0.54f * height);
                points[9] = new PointF(left + 0.59f * width, top + 0.35f * height);
                points[10] = new PointF(left + 0.47f * width, top + 0.3f * height);
                break;
            case 4:
            
                // Level 4 starts on the right edge at 0.18 of the height and reaches the
                // bottom-left corner at points[6].
                points[0] = new PointF(left + width, top + 0.18f * height);
                points[1] = new PointF(left + 0.6f * width, top);
                points[2] = new PointF(left + 0.4f * width, top + 0.28f * height);
                points[3] = new PointF(left + 0.49f * width, top + 0.32f * height);
                points[4] = new PointF(left + 0.23f * width, top + 0.56f * height);
                points[5] = new PointF(left + 0.3f * width, top + 0.6f * height);
                points[6] = new PointF(left, top + height);
                points[7] = new PointF(left + 0.53f * width, top + 0.7f * height);
                points[8] = new PointF(left + 0.41f * width, top + 0.65f * height);
                points[9] = new PointF(left + 0.76f * width, top + 0.46f * height);
                points[10] = new PointF(left + 0.65f * width, top + 0.4f * height);
                break;
            case 1:
            
                // Level 1 starts on the left edge at 0.18 of the height and reaches the
                // bottom-right corner at points[6].
                points[0] = new PointF(left, top + 0.18f * height);
                points[1] = new PointF(left + 0.4f * width, top);
                points[2] = new PointF(left + 0.6f * width, top + 0.28f * height);
                points[3] = new PointF(left + 0.51f * width, top + 0.32f * height);
                points[4] = new PointF(left + 0.77f * width, top + 0.56f * height);
                points[5] = new PointF(left + 0.7f * width, top + 0.6f * height);
                points[6] = new PointF(left + width, top + height);
                points[7] = new PointF(left + 0.47f * width, top + 0.7f * height);
                points[8] = new PointF(left + 0.59f * width, top + 0.65f * height);
                points[9] = new PointF(left + 0.24f * width, top + 0.46f * height);
                points[10] = new PointF(left + 0.35f * width, top + 0.4f * height);
                break;
        }
        // For a level outside 1 to 4 no case matches, and all eleven points keep the PointF
        // default of (0, 0), so the polygon collapses onto a single point.
        path.AddPolygon(points);
        path.CloseFigure();
        return path;
    }
}
