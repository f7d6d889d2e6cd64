/*
 * Builds a closed outline made of a half-ellipse on one side and straight edges on the other
 * three. The half-ellipse bulges right for Flip 1 or 2 and left for Flip 3 or 4.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System.Drawing.Drawing2D;

class SlantedShape2 : ShapeRenderer7
{
    internal SlantedShape2(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF rect)
    {
        float x = rect.X, y = rect.Y, width = rect.Width, height = rect.Height;
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // Flip values outside 1 to 4 add nothing, so only CloseFigure runs.
        switch (Shape.Flip)
        {
            case 1:
            case 2:
                {
                    path.AddLine(x, y, x + 0.5f * width, y);
                    // The arc's ellipse fills the whole rect, so sweeping 180 degrees from 270
                    // draws its right half. That half runs from the top centre to the bottom
                    // centre; for example, from x 50 out to x 100 when x is 0 and width is 100.
                    path.AddArc(x, y, width, height, 270f, 180f);
                    path.AddLine(x + width / 2f, y + height, x, y + height);
                    path.AddLine(x, y + height, x, y);
                    break;
                }
            case 3:
            case 4:
                {
                    // Sweeping from 90 to 270 draws the left half of the ellipse, from the bottom
                    // centre up to the top centre, before the straight right side is added.
                    path.AddArc(x, y, width, height, 90f, 180f);
                    path.AddLine(x + width / 2f, y, x + width, y);
                    path.AddLine(x + width, y, x + width, y + height);
                    path.AddLine(x + width, y + height, x + width / 2f, y + height);
                    break;
                }
        }
        path.CloseFigure();
        return path;
    }
}
