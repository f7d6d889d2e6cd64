/*
 * Builds a rectangle whose corners are rounded with a radius of one fifth of its shorter side,
 * falling back to square corners when that radius is zero or less.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectangleShape3 : ShapeRenderer4
{
    internal RoundedRectangleShape3(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float diameter, radius;
        // For 100 by 50 bounds the radius is 10 and the corner box is 20 by 20.
        radius = Math.Min(bounds.Width, bounds.Height) * 0.2f;
        if (radius <= 0)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        diameter = radius * 2;
        SizeF size = new SizeF(diameter, diameter);
        RectangleF corner = new RectangleF(bounds.Location, size);
        // Arcs go clockwise from the top-left corner. Each corner box moves only one coordinate
        // from the last, and the path joins consecutive arcs with straight edges.
        path.AddArc(corner, 180, 90);
        corner.X = bounds.Right - diameter;
        path.AddArc(corner, 270, 90);
        corner.Y = bounds.Bottom - diameter;
        path.AddArc(corner, 0, 90);
        corner.X = bounds.Left;
        path.AddArc(corner, 90, 90);
        path.CloseFigure();
        return path;
    }
}
