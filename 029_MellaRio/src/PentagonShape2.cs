/*
 * Builds a closed five-sided outline sized by the width and height of the given bounds but placed
 * at OriginalLeft and OriginalTop. Shape.aora decides whether its single point faces up or down.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 五边形。
/// </summary>
internal class PentagonShape2 : ShapeRenderer7
{
    internal PentagonShape2(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape) { }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[5];
        switch (Shape.aora)
        {
            // Point faces down: the flat top edge spans 0.19 to 0.81 of the width, the side
            // corners sit at 0.62 of the height, and the tip is at bottom centre.
            case 2:
            case 3:
                points[0] = new PointF(OriginalLeft + bounds.Width / 2f * 0.38f, OriginalTop);
                points[1] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + OriginalLeft, OriginalTop);
                points[2] = new PointF(bounds.Width + OriginalLeft, bounds.Height / 2f + bounds.Height / 2f * 0.24f + OriginalTop);
                points[3] = new PointF(bounds.Width / 2f + OriginalLeft, OriginalTop + bounds.Height);
                points[4] = new PointF(OriginalLeft, bounds.Height / 2f + bounds.Height / 2f * 0.24f + OriginalTop);
                break;
            // Point faces up, mirroring the case above. For 100×100 bounds at the origin the
            // corners are (50,0), (100,38), (81,100), (19,100) and (0,38).
            case 1:
            case 4:
                points[0] = new PointF(bounds.Width / 2f + OriginalLeft, OriginalTop);
                points[1] = new PointF(bounds.Width + OriginalLeft, bounds.Height / 2f - bounds.Height / 2f * 0.24f + OriginalTop);
                points[2] = new PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + OriginalLeft, bounds.Height + OriginalTop);
                points[3] = new PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + OriginalLeft, bounds.Height + OriginalTop);
                points[4] = new PointF(OriginalLeft, bounds.Height / 2f - bounds.Height / 2f * 0.24f + OriginalTop);
                break;
        }
        // Any other aora value leaves all five points at the origin.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[0]);
        path.CloseFigure();
        return path;
    }
}
