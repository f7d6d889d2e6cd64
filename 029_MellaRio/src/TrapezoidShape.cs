/*
 * Builds the outline for a trapezoid renderer. CreateBasePath turns a bounding rectangle into a
 * four-point polygon whose short edge is centred and 60% of the width, and Shape.aora picks
 * whether that short edge is on the top or the bottom.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape : ShapeRenderer7
{
    internal TrapezoidShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] pointFArray = new PointF[4];
        // Values 2 and 3 narrow the top, and 1 and 4 narrow the bottom. For bounds (10, 20, 100,
        // 50), case 2 puts the top corners at x 30 and 90 and the bottom corners at x 10 and 110.
        // Any other value leaves all four points at (0, 0).
        switch (Shape.aora)
        {
            case 2:
            case 3:
                pointFArray[0] = new PointF(x + bounds.Width * 0.2f, y);
                pointFArray[1] = new PointF(x + width * 0.8f, y);
                pointFArray[2] = new PointF(x + width, y + height);
                pointFArray[3] = new PointF(x, y + height);
                break;
            case 1:
            case 4:
                pointFArray[0] = new PointF(x, y);
                pointFArray[1] = new PointF(x + width, y);
                pointFArray[2] = new PointF(x + 0.8f * width, y + height);
                pointFArray[3] = new PointF(x + 0.2f * width, y + height);
                break;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(pointFArray);
        return graphicsPath;
    }
}
