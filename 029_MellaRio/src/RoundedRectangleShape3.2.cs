/*
 * Builds the outline of a half-rounded rectangle. For orientations 1 and 2, the right half is the
 * right half of the ellipse inscribed in the bounds. For 3 and 4, the left half is rounded
 * instead. With bounds (0,0,100,40) and orientation 1, the path runs (0,0)→(50,0), arcs through
 * (100,20) to (50,40), then goes to (0,40) and back up. Other orientations add no segments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectangleShape3 : ShapeRenderer3
{
    internal RoundedRectangleShape3(Canvas context, float startX, float startY, LayoutItem item)
        : base(context, startX, startY, item)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        switch (Shape.Orientation)
        {
        case 1:
        case 2:
            graphicsPath.AddLine(x, y, x + 0.5f * width, y);
            graphicsPath.AddArc(x, y, width, height, 270f, 180f);
            graphicsPath.AddLine(x + width / 2f, y + height, x, y + height);
            graphicsPath.AddLine(x, y + height, x, y);
            break;
        case 3:
        case 4:
            graphicsPath.AddArc(x, y, width, height, 90f, 180f);
            graphicsPath.AddLine(x + width / 2f, y, x + width, y);
            graphicsPath.AddLine(x + width, y, x + width, y + height);
            graphicsPath.AddLine(x + width, y + height, x + width / 2f, y + height);
            break;
        }
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
