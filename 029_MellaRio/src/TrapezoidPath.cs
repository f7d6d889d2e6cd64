/*
 * Builds a four-point trapezoid inside the given bounds: one edge spans the full width, and the
 * other is inset on both sides by an amount taken from the first adjustment token.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidPath : ShapeRenderer4
{
    internal TrapezoidPath(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }

    internal override GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float a = bounds.X;
        float b = bounds.Y;
        float c = bounds.Width;
        float d = bounds.Height;

        PointF[] e =
            new PointF[4];

        float g = 0f;
        // The token value is on a 0 to 21600 scale. A width of 200 with value 5400 gives g = 50,
        // so the inset edge runs from a + 50 to a + 150. Without tokens, the share 0.2549537 is
        // used.
        if (Shape.canvas.Adjustments.Count > 0)
        {
            g =
                bounds.Width *
                (Convert.ToSingle(((PathToken) Shape.canvas.Adjustments[0]).Value) / 21600f);
        }
        else
        {
            g = bounds.Width * 0.2549537f;
        }
        // Levels 1 and 4 inset the bottom edge, and levels 2 and 3 the top; any other level leaves
        // all four points at (0, 0).
        switch (Shape.level)
        {
            case 1:
            case 4:
                e[0] = new System.Drawing.PointF(a, b);
                e[1] = new System.Drawing.PointF(a + c, b);
                e[2] = new System.Drawing.PointF(a + c - g, b + d);
                e[3] = new System.Drawing.PointF(a + g, b + d);
                break;
            case 2:
            case 3:
                e[0] = new System.Drawing.PointF(a + g, b);
                e[1] = new System.Drawing.PointF(a + c - g, b);
                e[2] = new System.Drawing.PointF(a + c, b + d);
                e[3] = new System.Drawing.PointF(a, b + d);
                break;
        }
        GraphicsPath i =
            new GraphicsPath();

        i.AddPolygon(e);
        return i;
    }
}
