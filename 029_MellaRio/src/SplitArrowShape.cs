/*
 * Builds an arrow outline with one rounded end and one pointed end, choosing its direction from
 * the shape's level. The straight sides run between one sixth and five sixths of the width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SplitArrowShape : ShapeRenderer4
{
    internal SplitArrowShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x, y, width, height;
        GraphicsPath path;
        int direction;
        x = bounds.X;
        y = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        path = new GraphicsPath();
        direction = Shape.level;
        // A level of 1 or 2 puts the rounded end on the right, and 3 or 4 puts it on the left. Any
        // other level adds nothing, so the returned path is empty.
        switch (direction)
        {
            case 1:
            case 2:
                // The arc's box spans the right third of the bounds, and its 270-to-90 sweep draws
                // the right half. For width 120 the arc runs from (100, y) round to (100,
                // y+height), so 100 is 5/6 of the width.
                path.AddArc(x + 2 * width / 3, y, width / 3, height, 270, 180);
                path.AddLine(x + 5 * width / 6, y + height, x + width / 6, y + height);
                path.AddLine(x + width / 6, y + height, x, y + height / 2);
                path.AddLine(x, y + height / 2, x + width / 6, y);
                path.AddLine(x + width / 6, y, x + 5 * width / 6, y);
                break;
            case 3:
            case 4:
                path.AddArc(x, y, width / 3, height, 90, 180);
                path.AddLine(x + width / 6, y, x + 5 * width / 6, y);
                path.AddLine(x + 5 * width / 6, y, x + width, y + height / 2);
                path.AddLine(x + width, y + height / 2, x + 5 * width / 6, y + height);
                path.AddLine(x + 5 * width / 6, y + height, x + width / 6, y + height);
                break;
        }
        path.CloseFigure();
        return path;
    }
}
