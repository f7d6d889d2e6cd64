/*
 * Builds a closed eight-sided path: a rectangle with each corner cut off at 45 degrees. The path
 * has the size of the given bounds and is placed at StartX, StartY.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChamferedShape : ShapeRenderer3
{
    internal ChamferedShape(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float num;
        // The cut is a fraction of the shorter side. It is 0.3 by default, or kqt[0] in 1/100000
        // units, so 100x60 bounds give a cut of 18, or 15 when kqt[0] is 25000.
        if (Shape.placement == null || Shape.placement.kqt.Count <= 0)
        {
            num = Math.Min(bounds.Width, bounds.Height) * 0.3f;
        }
        else
        {
            num = Math.Min(bounds.Width, bounds.Height) * (Convert.ToSingle(Shape.placement.kqt[0]) / 100000f);
        }

        // A zero or negative cut, such as kqt[0] of 0, falls back to the plain bounds rectangle.
        if (num <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        // Points run clockwise from the left end of the top edge, and each corner becomes a
        // diagonal from one side to the next.
        PointF[] points = new PointF[8];
        points[0] = new PointF(num + StartX, StartY);
        points[1] = new PointF(bounds.Width - num + StartX, StartY);
        points[2] = new PointF(bounds.Width + StartX, num + StartY);
        points[3] = new PointF(bounds.Width + StartX, bounds.Height - num + StartY);
        points[4] = new PointF(bounds.Width - num + StartX, bounds.Height + StartY);
        points[5] = new PointF(num + StartX, bounds.Height + StartY);
        points[6] = new PointF(StartX, bounds.Height - num + StartY);
        points[7] = new PointF(StartX, num + StartY);
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[7]);
        graphicsPath.AddLine(points[7], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
