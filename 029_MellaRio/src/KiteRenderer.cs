// Written from its callers: the irregularSeal1 (explosion) renderer of a ShapeStyle5 that PointGeometry.RenderShapeCf
// constructs; the 24 vertices are those of its twins StarShape5 (over Shape) and StarShape2.2 (over DiagramShape).
using System.Drawing;
using System.Drawing.Drawing2D;

internal class KiteRenderer : ShapeRenderer7
{
    internal KiteRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] points = new PointF[24];
        points[0] = new PointF(left + 0.015f * width, top + 0.105f * height);
        points[1] = new PointF(left + 0.3369f * width, top + 0.2916f * height);
        points[2] = new PointF(left + 0.3841f * width, top + 0.105f * height);
        points[3] = new PointF(left + 0.5f * width, top + 0.2682f * height);
        points[4] = new PointF(left + 0.6717f * width, top + 0f * height);
        points[5] = new PointF(left + 0.6545f * width, top + 0.2478f * height);
        points[6] = new PointF(left + 0.8519f * width, top + 0.207f * height);
        points[7] = new PointF(left + 0.7725f * width, top + 0.3382f * height);
        points[8] = new PointF(left + 0.9742f * width, top + 0.3761f * height);
        points[9] = new PointF(left + 0.8155f * width, top + 0.484f * height);
        points[10] = new PointF(left + 1f * width, top + 0.6152f * height);
        points[11] = new PointF(left + 0.779f * width, top + 0.6006f * height);
        points[12] = new PointF(left + 0.8412f * width, top + 0.8367f * height);
        points[13] = new PointF(left + 0.6502f * width, top + 0.6706f * height);
        points[14] = new PointF(left + 0.6137f * width, top + 0.9155f * height);
        points[15] = new PointF(left + 0.4871f * width, top + 0.691f * height);
        points[16] = new PointF(left + 0.3927f * width, top + 1f * height);
        points[17] = new PointF(left + 0.3562f * width, top + 0.7201f * height);
        points[18] = new PointF(left + 0.221f * width, top + 0.8192f * height);
        points[19] = new PointF(left + 0.2618f * width, top + 0.6443f * height);
        points[20] = new PointF(left + 0.0064f * width, top + 0.6764f * height);
        points[21] = new PointF(left + 0.1695f * width, top + 0.5481f * height);
        points[22] = new PointF(left + 0f * width, top + 0.3994f * height);
        points[23] = new PointF(left + 0.2124f * width, top + 0.3557f * height);
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
