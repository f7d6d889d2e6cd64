/*
 * Traces a cloud outline as eleven elliptical arcs placed clockwise around the bounds. Each arc's
 * box and angles are given as fractions of the bounds' width and height, so the cloud stretches
 * with the shape.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

class CloudShape : ShapeRenderer7
{
    internal CloudShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath path = new GraphicsPath();
        // AddArc angles are in degrees, measured clockwise from the positive x-axis. For 200 by
        // 100 bounds, the first arc's ellipse box is at (x + 17.6, y + 9.7), sized 63.6 by 44.5,
        // starting at 165 and sweeping 150 degrees. Within one figure, GDI+ joins each arc's start
        // to the previous arc's end with a straight line, so the order of these calls sets the
        // outline.
        path.AddArc((float) (x + (0.088f * width)), (float) (y + (0.097f * height)), (float) (0.318f * width), (float) (0.445f * height), 165f, 150f);
        path.AddArc((float) (x + (0.307f * width)), (float) (y + (0.034f * height)), (float) (0.25f * width), (float) (0.371f * height), 210f, 103f);
        path.AddArc((float) (x + (0.503f * width)), (float) (y + (0.008f * height)), (float) (0.212f * width), (float) (0.329f * height), 180f, 133f);
        path.AddArc((float) (x + (0.663f * width)), (float) (y + (0.005f * height)), (float) (0.231f * width), (float) (0.19f * height), 195f, 192f);
        path.AddArc((float) (x + (0.736f * width)), (float) (y + (0.132f * height)), (float) (0.243f * width), (float) (0.329f * height), 283f, 127f);
        path.AddArc((float) (x + (0.7f * width)), (float) (y + (0.281f * height)), (float) (0.3f * width), (float) (0.426f * height), 322f, 122f);
        path.AddArc((float) (x + (0.597f * width)), (float) (y + (0.511f * height)), (float) (0.271f * width), (float) (0.374f * height), 300f, 182f);
        path.AddArc((float) (x + (0.356f * width)), (float) (y + (0.61f * height)), (float) (0.313f * width), (float) (0.392f * height), 0f, 165f);
        path.AddArc((float) (x + (0.127f * width)), (float) (y + (0.555f * height)), (float) (0.32f * width), (float) (0.392f * height), 54f, 101f);
        path.AddArc((float) (x + (0.021f * width)), (float) (y + (0.539f * height)), (float) (0.266f * width), (float) (0.297f * height), 87f, 135f);
        path.AddArc((float) (x + (0.005f * width)), (float) (y + (0.342f * height)), (float) (0.21f * width), (float) (0.268f * height), 80f, 179f);
        // No CloseFigure is called, so the path itself leaves open the gap between the last arc's
        // end and the first arc's start.
        return path;
    }
}
