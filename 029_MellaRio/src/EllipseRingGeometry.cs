/*
 * Builds a ring as two ellipses in one path: an outer one at StartX, StartY sized from the shape's
 * own bounds rectangle rather than the bounds argument, and a smaller concentric one inside.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipseRingGeometry : ShapeRenderer4
{
    internal EllipseRingGeometry(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = StartX;
        float y = StartY;
        RectangleF widthRect = Shape.getBoundsRect();
        float width = widthRect.Width;
        RectangleF heightRect = Shape.getBoundsRect();
        float height = heightRect.Height;
        float ratio = 0.0F;

        if (Shape.canvas.aefw.Count > 0)
        {
            ratio = Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600F;
        }
        else
        {
            ratio = 0.25F;
        }

        GraphicsPath path = new GraphicsPath();
        RectangleF ellipse = new RectangleF(x, y, width, height);
        path.AddEllipse(ellipse);
        // A negative inflate trims ratio * width from each side, so the default 0.25 leaves a
        // 50-wide inner ellipse inside a 100-wide one.
        ellipse.Inflate(-ratio * width, -ratio * height);
        path.AddEllipse(ellipse);
        return path;
    }
}
