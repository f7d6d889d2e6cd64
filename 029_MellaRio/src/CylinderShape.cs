/*
 * Draws a cylinder inside the shape's rectangle. The top ellipse is one third of the height tall,
 * and a body path runs from the lower half of that ellipse down to a matching bottom arc. Fill and
 * outline are drawn independently, each skipped when it is none, and the label is drawn before the
 * smoothing mode is restored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape : ShapeRenderer7 {
    internal CylinderShape(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape) {
    }
    internal override void DrawShape() {
        // With height 90 the caps are 30 tall, the sides run from y+15 to y+75, and the bottom
        // cap's box starts at y+60.
        float x = OriginalLeft, y = OriginalTop, width = Shape.GetBounds().Width, height = Shape.GetBounds().Height;
        RectangleF rec = new RectangleF(x, y, width, height);

        SmoothingMode curSmoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        // Rectangle path over the whole shape, used only to size the fill brush.
        GraphicsPath actualPath = new GraphicsPath();
        { 
            { actualPath.AddRectangle(rec); }
        }
        Brush fillBrush = CapRenderer.CreatePathBrush(Shape.GetFill(), actualPath);
        
        Pen pen = CapRenderer.CreatePen(Shape.GetLine());

        if (!Shape.GetFill().IsNone()) {
            Canvas.FillEllipse(fillBrush, x, y, width, height / 3);
            GraphicsPath path = new GraphicsPath();
            // GDI+ angles run clockwise with y down, so 0→180 traces the lower half of the top cap
            // from right to left, and 180 with a −180 sweep traces the lower half of the bottom
            // cap from left to right.
            path.AddArc(x, y, width, height / 3, 0, 180);
            path.AddLine(x, y + height / 6, x, y + height * 5 / 6);
            path.AddArc(x, y + height * 2 / 3, width, height / 3, 180, -180);
            path.AddLine(x + width, y + height * 5 / 6, x + width, y + height / 6);
            path.CloseFigure();
            Canvas.FillPath(fillBrush, path);
            path.Dispose();
        }

        if (!Shape.GetLine().IsNone()) {
            Canvas.DrawEllipse(pen, x, y, width, height / 3);
            Canvas.DrawArc(pen, x, y, width, height / 3, 0, 180);
            Canvas.DrawLine(pen, x, y + height / 6, x, y + height * 5 / 6);
            Canvas.DrawArc(pen, x, y + height * 2 / 3, width, height / 3, 180, -180);
            Canvas.DrawLine(pen, x + width, y + height * 5 / 6, x + width, y + height / 6);
        }
        base.DrawLabel();
        Canvas.SetSmoothingMode(curSmoothingMode);
        actualPath.Dispose();
        // Texture and hatch brushes are left undisposed here.
        if (!(fillBrush is TextureBrush) && !(fillBrush is HatchBrush)) {
            fillBrush.Dispose();
        }
        pen.Dispose();
    }
}
