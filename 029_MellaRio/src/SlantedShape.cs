/*
 * Builds a parallelogram whose top and bottom edges are shifted by 30% of the shorter side.
 * Shape.aora values 1 and 3 lean it one way and values 2 and 4 lean it the other. Points are
 * offset by OriginalLeft and OriginalTop, and bounds.X and bounds.Y are ignored.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class SlantedShape : ShapeRenderer7
{
    internal SlantedShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        PointF[] array = new PointF[4];
        // For example, 100 by 50 bounds give a slant of 15.
        float slant = 0.3f * Math.Min(bounds.Width, bounds.Height);
        switch (Shape.aora)
        {
            case 1:
            case 3:
                // Moves the top edge right and pulls the bottom edge in from the right.
                array[0] = new PointF(slant + OriginalLeft, OriginalTop);
                array[1] = new PointF(bounds.Width + OriginalLeft, OriginalTop);
                array[2] = new PointF(bounds.Width - slant + OriginalLeft, bounds.Height + OriginalTop);
                array[3] = new PointF(OriginalLeft, bounds.Height + OriginalTop);
                break;
            case 2:
            case 4:
                // Pulls the top edge in from the right and moves the bottom edge right.
                array[0] = new PointF(OriginalLeft, OriginalTop);
                array[1] = new PointF(bounds.Width - slant + OriginalLeft, OriginalTop);
                array[2] = new PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
                array[3] = new PointF(slant + OriginalLeft, bounds.Height + OriginalTop);
                break;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        // AddPolygon closes the figure itself, so no CloseFigure call is needed.
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
