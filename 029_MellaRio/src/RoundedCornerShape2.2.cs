/*
 * Builds a rectangle outline with one rounded corner, chosen by Shape.Mode: 1 top-right, 2
 * bottom-right, 3 bottom-left, 4 top-left. The radius is a fraction of the shorter side of bounds.
 * A radius of zero or less yields a plain closed rectangle instead.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerShape2 : ShapeRenderer3
{
    internal RoundedCornerShape2(Canvas context, float left, float top, LayoutItem item) : base(context, left, top, item)
    {
    }
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float radius;
        float diameter;
        RectangleF corner;
        PointF[] items;
        GraphicsPath path;
        path = new GraphicsPath();
        // The adjustment is in hundred-thousandths of the shorter side, and 16% is used when none
        // is given. For example, 200×100 bounds with adjustment 25000 gives radius 25 and a 50×50
        // arc square.
        radius = (Shape.placement == null || Shape.placement.Adjustments.Count <= 0) ? Math.Min(bounds.Width, bounds.Height) * 0.16f : Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000;
        if (radius <= 0)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        diameter = radius * 2;
        SizeF size = new SizeF(diameter, diameter);
        // corner starts at the top-left of bounds, and each case moves this diameter-sized square
        // into the corner being rounded. AddArc takes a quarter of the ellipse inscribed in it.
        corner = new RectangleF(bounds.Location, size);
        items = new PointF[5];
        // A GraphicsPath links consecutive segments of one figure with straight lines, and
        // CloseFigure joins the end back to the start, so the sides not added explicitly still
        // appear. Any other Mode adds no segments.
        switch (Shape.Mode)
        {
            case 1:
                {
                    items[0] = new PointF(bounds.X, bounds.Y);
                    items[1] = new PointF(bounds.Right - radius, bounds.Y);
                    items[2] = new PointF(bounds.Right, bounds.Y + radius);
                    items[3] = new PointF(bounds.Right, bounds.Bottom);
                    items[4] = new PointF(bounds.X, bounds.Bottom);
                    corner.X = bounds.Right - diameter;
                    // Angles run clockwise from the positive x axis, so 270 plus 90 goes from the
                    // top edge down to the right edge.
                    path.AddArc(corner, 270, 90);
                    path.AddLine(items[3], items[4]);
                    path.AddLine(items[4], items[0]);
                    break;
                }

            case 2:
                {
                    items[0] = new PointF(bounds.X, bounds.Y);
                    items[1] = new PointF(bounds.Right, bounds.Y);
                    items[2] = new PointF(bounds.Right, bounds.Bottom - radius);
                    items[3] = new PointF(bounds.Right - radius, bounds.Bottom);
                    items[4] = new PointF(bounds.X, bounds.Bottom);
                    path.AddLine(items[0], items[1]);
                    corner.X = bounds.Right - diameter;
                    corner.Y = bounds.Bottom - diameter;
                    path.AddArc(corner, 0, 90);
                    path.AddLine(items[4], items[0]);
                    break;
                }

            case 3:
                {
                    items[0] = new PointF(bounds.X, bounds.Y);
                    items[1] = new PointF(bounds.Right, bounds.Y);
                    items[2] = new PointF(bounds.Right, bounds.Bottom);
                    items[3] = new PointF(bounds.Right - radius, bounds.Bottom);
                    items[4] = new PointF(bounds.X, bounds.Bottom - radius);
                    path.AddLine(items[0], items[1]);
                    path.AddLine(items[1], items[2]);
                    corner.Y = bounds.Bottom - diameter;
                    corner.X = bounds.Left;
                    path.AddArc(corner, 90, 90);
                    break;
                }

            case 4:
                {
                    items[0] = new PointF(bounds.X + radius, bounds.Y);
                    items[1] = new PointF(bounds.Right, bounds.Y);
                    items[2] = new PointF(bounds.Right, bounds.Bottom);
                    items[3] = new PointF(bounds.X, bounds.Bottom);
                    items[4] = new PointF(bounds.X, bounds.Y + radius);
                    path.AddArc(corner, 180, 90);
                    path.AddLine(items[1], items[2]);
                    path.AddLine(items[2], items[3]);
                    break;
                }

            default:
                {
                    break;
                }
        }
        path.CloseFigure();
        return path;
    }
}
