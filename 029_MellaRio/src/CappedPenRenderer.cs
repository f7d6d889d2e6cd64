/*
 * Draws arcs, curves, lines and paths by handing each call unchanged to the canvas with the given
 * pen. None of the four draw methods reads the start or end cap arguments.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CappedPenRenderer : ICappedLineRenderer
{
    public void DrawArc(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        canvas.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
    }

    public void DrawCurve(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, PointF[] points, int offset, int numberOfSegments, float tension)
    {
        canvas.DrawCurve(pen, points, offset, numberOfSegments, tension);
    }

    public void DrawLine(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x1, float y1, float x2, float y2)
    {
        canvas.DrawLine(pen, x1, y1, x2, y2);
    }

    public void DrawPath(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, GraphicsPath path)
    {
        canvas.DrawPath(pen, path);
    }

    /// <summary>
    /// Keeps no position, so an offset passed here has no effect on later draw calls.
    /// </summary>
    public void MoveTo(PointF offset)
    {
    }
}
