/*
 * Builds a closed pie-slice outline for a shape, taking the start and end angles from the shape's
 * adjustment list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PieShape : ShapeBase
{
    internal PieShape(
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
        // The position comes from the inherited fields, not from bounds; only the size is taken
        // from bounds.
        float num1 = this.ilg;
        float num2 = this.ilh;
        float width = bounds.Width;
        float height = bounds.Height;
        var graphicsPath = new GraphicsPath();
        float num3 = 0.0f;
        float num4 = 0.0f;
        if (this.ile.acwr != null && this.ile.acwr.lop.Count > 0)
        {
            // Stored values are divided by 60000 to get the degrees AddPie takes; a missing second
            // value defaults to 270.
            num3 = Convert.ToSingle(this.ile.acwr.lop[0]) / 60000f;
            num4 = this.ile.acwr.lop.Count > 1 ? Convert.ToSingle(this.ile.acwr.lop[1]) / 60000f : 270f;
        }
        else
        {
            num3 = 0.0f;
            num4 = 270f;
        }
        // An end at or before the start wraps past zero: start 270 and end 90 give a sweep of 360
        // + 90 - 270 = 180.
        if ((double)num4 <= (double)num3)
        {
            graphicsPath.AddPie(num1, num2, width, height, num3, 360f + num4 - num3);
            graphicsPath.CloseFigure();
        }
        else
        {
            graphicsPath.AddPie(num1, num2, width, height, num3, num4 - num3);
            graphicsPath.CloseFigure();
        }
        return graphicsPath;
    }
}
