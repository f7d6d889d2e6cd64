/*
 * Draws a rectangle at the shape's original position, sized from the shape's bounds. It adds one
 * vertical line an eighth of the width in from the left and one horizontal line an eighth of the
 * height down from the top. Fill and outline are each skipped when their own check returns true.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GridFrameShape : ShapeRenderer7 {
    internal GridFrameShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style) {
    }

    internal override void DrawShape() {
        float left = OriginalLeft;
        float top = OriginalTop;
        RectangleF size = Shape.aosi();
        float width = size.Width;
        RectangleF sizeForHeight = Shape.aosi();
        float height = sizeForHeight.Height;
        RectangleF bounds = new RectangleF(left, top, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        Brush brush = CapRenderer.CreatePathBrush(Shape.aosj(), path);
        // Anti-aliasing covers the fill, lines and label, and the saved mode is restored last so
        // later drawing on this canvas keeps its setting.
        SmoothingMode previousMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        Pen pen = CapRenderer.CreatePen(Shape.aosk());

        if (!Shape.aosj().absu())
            Canvas.FillRectangle(brush, bounds);

        if (!Shape.aosk().aihl()) {
            Canvas.DrawRectangle(pen, left, top, width, height);
            Canvas.DrawLine(pen, left + width / 8f, top, left + width / 8f, top + height);
            Canvas.DrawLine(pen, left, top + height / 8f, left + width, top + height / 8f);
        }
        // Hatch and texture fills hand out the fill's shared brush, which stays with the fill.
        if (!(brush is HatchBrush) && !(brush is TextureBrush))
            brush?.Dispose();
        pen.Dispose();
        path.Dispose();

        DrawLabel();
        Canvas.SetSmoothingMode(previousMode);
    }
}
