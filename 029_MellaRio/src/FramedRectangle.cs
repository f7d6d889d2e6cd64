/*
 * Fills a rectangle at the renderer's original position and draws the label. When the line's
 * IsVisible reports false, it also outlines the rectangle and adds two vertical lines one eighth
 * in from each side. Anti-aliasing is on for all of this, and the earlier smoothing mode is
 * restored after the label.
 */
using System.Drawing;
using PathFigure = System.Drawing.Drawing2D.GraphicsPath;
using Pen = System.Drawing.Pen;


internal class FramedRectangle : ShapeRenderer7
{
    internal FramedRectangle(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override void DrawShape()
    {
        RectangleF r = new RectangleF(OriginalLeft, OriginalTop, Shape.GetBounds().Width, Shape.GetBounds().Height);
        var oldMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        PathFigure path = new PathFigure();
        path.AddRectangle(r);
        var brush = CapRenderer.CreatePathBrush(Shape.GetFill(), path);
        Pen line = CapRenderer.CreatePen(Shape.GetLine());

        if (!Shape.GetFill().IsEmpty())
        {
            Canvas.FillRectangle(brush, r);
        }

        if (!Shape.GetLine().IsVisible)
        {
            Canvas.DrawRectangle(line, r.X, r.Y, r.Width, r.Height);
            // On width 80 the two lines sit at x + 10 and x + 70.
            Canvas.DrawLine(line, r.X + r.Width / 8, r.Y, r.X + r.Width / 8, r.Y + r.Height);
            Canvas.DrawLine(line, r.X + 7 * r.Width / 8, r.Y, r.X + 7 * r.Width / 8, r.Y + r.Height);
        }

        base.DrawLabel();
        Canvas.SetSmoothingMode(oldMode);
    }
}
