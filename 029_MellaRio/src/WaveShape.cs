/*
 * Builds a closed four-cornered GraphicsPath filling the bounds, with one edge replaced by a cubic
 * Bezier chosen by element.Variant. Variants 1 and 4 curve the bottom edge, while 2 and 3 curve
 * the top. Each variant puts both control points at mid-width, one of them vertically outside the
 * bounds, and each mirrored pair swaps the endpoint heights and the order of the control points.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WaveShape : ElementRenderer
{
    internal WaveShape(Canvas context, float initialX, float initialY, DiagramShape shape)
        : base(context, initialX, initialY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[4];
        switch (element.Variant)
        {
            // The bottom edge runs from the right corner at 0.8 of the height to the left at 0.93.
            // With controls at 0.8 and 1.13, the curve's lowest point is about 0.994 of the height
            // near t=0.75, roughly 30% of the width from the left, so it stays inside the bounds.
            case 1:
                {
                    points[0] = new PointF(bounds.X, bounds.Y);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.8f * bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + 0.93f * bounds.Height);
                    PointF p = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
                    PointF pointF = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
                    graphicsPath.AddLine(points[0], points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddBezier(points[2], pointF, p, points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
            // The top edge runs from the left at 0.07 of the height to the right at 0.2. The
            // control at -0.13 lifts the curve to about 0.006 of the height, roughly 30% of the
            // width from the left.
            case 2:
                {
                    points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
                    PointF p = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
                    PointF pointF = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
                    graphicsPath.AddBezier(points[0], p, pointF, points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddLine(points[2], points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
            // Mirror of variant 2: the left end is at 0.2, the right end at 0.07, and the controls
            // are swapped, so the highest point moves to about 70% of the width.
            case 3:
                {
                    points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
                    PointF p = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
                    PointF pointF = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
                    graphicsPath.AddBezier(points[0], pointF, p, points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddLine(points[2], points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
            // Mirror of variant 1: the right end is at 0.93, the left end at 0.8, and the controls
            // are swapped, so the lowest point sits near 70% of the width from the left.
            case 4:
                {
                    points[0] = new PointF(bounds.X, bounds.Y);
                    points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                    points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
                    points[3] = new PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);
                    PointF p = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
                    PointF pointF = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
                    graphicsPath.AddLine(points[0], points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                    graphicsPath.AddBezier(points[2], p, pointF, points[3]);
                    graphicsPath.AddLine(points[3], points[0]);
                    break;
                }
        }
        // For a Variant outside 1–4, no segments have been added by the time this call runs.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
