/*
 * Traces a horizontal capsule outline: two half-ellipses, each 30% of the width wide, joined by
 * straight lines along the top and bottom edges.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScrollShape3 : ShapeBase
{
    internal ScrollShape3(
      Canvas context,
      float left,
      float top,
      ShapeStyle style)
      : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(
      RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        var graphicsPath = new GraphicsPath();
        // Right cap: the ellipse spans x + 0.7w to x + w, so for a width of 100 its center is at
        // 85, where the bottom line starts.
        graphicsPath.AddArc(x + 0.7f * width, y, 0.3f * width, height, 270f, 180f);
        graphicsPath.AddLine(x + 0.85f * width, y + height, x + 0.15f * width, y + height);
        graphicsPath.AddArc(x, y, 0.3f * width, height, 90f, 180f);
        graphicsPath.AddLine(x + 0.15f * width, y, x + 0.85f * width, y);
        return graphicsPath;
    }
}
