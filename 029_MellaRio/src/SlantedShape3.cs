/*
 * Builds a capsule outline from two half-ellipses, each 30% of the width and the full height,
 * joined by straight top and bottom edges.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SlantedShape3 : ShapeRenderer7
{
    internal SlantedShape3(Canvas shape, float centerX, float centerY, ShapeStyle5 sp)
        : base(shape, centerX, centerY, sp)
    {
    }
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        float x = rect.X, y = rect.Y, width = rect.Width, height = rect.Height;
        GraphicsPath path = new GraphicsPath();

        // Starting at 270 degrees puts the arc ends at x + 0.85w on the top and bottom, where the
        // straight edges meet them.
        path.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270, 180);
        path.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
        path.AddArc(x, y, 0.3f * width, height, 90, 180);
        path.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);

        return path;
    }
}
