/// <summary>
/// Draws a rectangle crossed by a horizontal and a vertical line through its centre, filling it
/// when a fill is set and then drawing the text. Antialiasing is on for all of it, text included,
/// and the previous smoothing mode is restored afterwards.
/// </summary>
internal class ShapeDrawer : ShapeBase
{
    internal ShapeDrawer(Canvas context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }
    internal override void Draw()
    {
        System.Drawing.Drawing2D.SmoothingMode smoothingMode;
        System.Drawing.Pen pen;
        System.Drawing.RectangleF bounds;
        System.Drawing.Drawing2D.GraphicsPath fillPath;
        System.Drawing.Brush brush;
        System.Drawing.PointF[] points;
        smoothingMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        // The pen is created even when the line is none and is disposed only at the end.
        pen = BrushFactory2.CreatePen(ShapeContext.GetLine());
        bounds = new System.Drawing.RectangleF(Left, Top, ShapeContext.GetWidth(), ShapeContext.GetHeight());
        if (!ShapeContext.GetFill().IsNone())
        {
            fillPath = new System.Drawing.Drawing2D.GraphicsPath();
            fillPath.AddRectangle(bounds);
            brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), fillPath);
            Canvas.FillRectangle(brush, bounds);
            // Texture and hatch brushes are not disposed here; any other brush is.
            if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
            {
                brush.Dispose();
            }
            fillPath.Dispose();
        }
        if (!ShapeContext.GetLine().IsNone())
        {
            points = new System.Drawing.PointF[4];
            points[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            points[3] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Bottom);
            Canvas.DrawRectangle(pen, bounds);
            Canvas.DrawLine(pen, points[0], points[2]);
            Canvas.DrawLine(pen, points[1], points[3]);
        }
        // Text is drawn after the fill and lines, so it sits on top of them.
        base.DrawText();
        Canvas.SetSmoothingMode(smoothingMode);
        pen.Dispose();
    }
}
