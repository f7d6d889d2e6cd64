/*
 * Builds the outline of a rectangle whose four corners are cut inward by quarter circles centred
 * on the corners. The path is placed at StartX and StartY. The cut radius comes from the first
 * placement value as a fraction of the shorter side, in units of 100000.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PlaqueShapeRenderer : ShapeRenderer3
{
    internal PlaqueShapeRenderer(Canvas context, float x, float y, LayoutItem item)
        : base(context, x, y, item)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float diameter;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[8];
        float radius = 0f;
        if (Shape.placement != null && Shape.placement.kqt.Count > 0)
        {
            // Example: 200 by 100 bounds with a value of 16667 give 100 * 16667 / 100000, about
            // 16.7. Without a value the radius is 13% of the height.
            radius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.placement.kqt[0]) / 100000f;
        }
        else
        {
            radius = bounds.Height * 0.13f;
        }
        // A zero or negative radius gives the plain rectangle at the passed bounds.
        if (radius <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        diameter = radius * 2f;
        SizeF size = new SizeF(diameter, diameter);
        // bounds is reused as a frame. Moving its origin to StartX - radius and StartY - radius
        // lets Right, Bottom and Left below place each 2r square so that it is centred on a
        // corner.
        bounds.X = -radius + StartX;
        bounds.Y = -radius + StartY;
        RectangleF rect = new RectangleF(bounds.Location, size);
        array[0] = new PointF(radius + StartX, StartY);
        array[1] = new PointF(bounds.Width - radius + StartX, StartY);
        array[2] = new PointF(bounds.Width + StartX, radius + StartY);
        array[3] = new PointF(bounds.Width + StartX, bounds.Height - radius + StartY);
        array[4] = new PointF(bounds.Width - radius + StartX, bounds.Height + StartY);
        array[5] = new PointF(radius + StartX, bounds.Height + StartY);
        array[6] = new PointF(StartX, bounds.Height - radius + StartY);
        array[7] = new PointF(StartX, radius + StartY);
        graphicsPath.AddLine(array[6], array[7]);
        // Each arc sweeps -90 degrees around a corner centre, so the curve bends into the shape
        // and joins the ends of the straight edges.
        graphicsPath.AddArc(rect, 90f, -90f);
        graphicsPath.AddLine(array[0], array[1]);
        rect.X = bounds.Right;
        graphicsPath.AddArc(rect, 180f, -90f);
        graphicsPath.AddLine(array[2], array[3]);
        rect.Y = bounds.Bottom;
        graphicsPath.AddArc(rect, 270f, -90f);
        graphicsPath.AddLine(array[4], array[5]);
        rect.X = bounds.Left;
        graphicsPath.AddArc(rect, 360f, -90f);
        graphicsPath.AddLine(array[6], array[7]);
        return graphicsPath;
    }
}
