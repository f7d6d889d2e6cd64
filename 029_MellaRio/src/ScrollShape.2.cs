/*
 * Builds a capsule outline: half-ellipse ends, each 0.3 of the width, joined by top and bottom
 * edges spanning 15% to 85% of the width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape : ShapeRenderer3
{
    internal ScrollShape(Canvas context, float left, float top, LayoutItem item) : base(context, left, top, item)
    {
    }
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        var left = bounds.X;
        var top = bounds.Y;
        var width = bounds.Width;
        var height = bounds.Height;
        GraphicsPath gp = new GraphicsPath();
        // Starting at 270 degrees sweeps the right end from its top point down to its bottom
        // point.
        gp.AddArc(left + 0.7f * width, top, 0.3f * width, height, 270, 180);
        gp.AddLine(left + 0.85f * width, top + height, left + 0.15f * width, top + height);
        gp.AddArc(left, top, 0.3f * width, height, 90, 180);
        gp.AddLine(left + 0.15f * width, top, left + 0.85f * width, top);
        return gp;
    }
}
