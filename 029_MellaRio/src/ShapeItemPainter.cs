/*
 * Paints a shape item in two passes: first an optional filled rectangle and ellipse outline over
 * its bounds, then its label inside a text rectangle derived from those bounds. Before the text is
 * drawn, the rectangle is narrowed by half the border width, shifted by the font scale according
 * to the start cap kind and by the shadow offsets, and grown to at least the font height.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeItemPainter : ShapeRenderer4 {
internal ShapeItemPainter(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape) { }

private static void DrawFrame(Canvas canvas, Shape shape) {
    if (!shape.getSelectionHandler().IsVisible) {
        GraphicsPath a = new GraphicsPath();
        a.AddRectangle(shape.getBoundsRect());
        Brush b = GraphicsHelper.CreateFillBrushForPath(shape.getSelectionHandler(), a);
        canvas.FillRectangle(b, shape.getBoundsRect());
        if (!(b is TextureBrush) && !(b is HatchBrush)) {
            b.Dispose();
        }
        a.Dispose();
    }
    if (!shape.getHandleStyle().IsActive()) {
        ArrowHead c = shape.getHandleStyle().Offset();
        ArrowHead d = shape.getHandleStyle().Origin();
        // Offset and Origin are cleared only while the pen is built, so the pen is made without
        // them. They are then restored, leaving the shape's handle style unchanged.
        shape.getHandleStyle().Offset(default(ArrowHead));
        shape.getHandleStyle().Origin(default(ArrowHead));
        Pen e = GraphicsHelper.CreatePen(shape.getHandleStyle());
        canvas.DrawEllipse(e, shape.getX(), shape.getY(), shape.getWidth(), shape.getHeight());
        e.Dispose();
        shape.getHandleStyle().Offset(c);
        shape.getHandleStyle().Origin(d);
    }
}

internal override void RenderContent() {
    DrawFrame(Canvas, Shape);
    RectangleF a = Shape.getBoundsRect();
    if (!Shape.getHandleStyle().IsActive()) {
        a.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2F), -(Shape.getHandleStyle().BorderWidth() / 2F));
    }
    float b = GraphicsHelper.GetFontScale(Shape.getFont());
    if (Shape.getStartCap() == ShapeStyleKind.Left || Shape.getStartCap() == ShapeStyleKind.Distributed) {
        a.X += b;
    } else if (Shape.getStartCap() == ShapeStyleKind.General || Shape.getStartCap() == ShapeStyleKind.Right) {
        // General and Right caps trim the width by the scale plus 5 instead of moving X.
        a.Width -= b + 5F;
    }
    a.X += (float)Shape.getShadow().GetLeft();
    a.Y += (float)Shape.getShadow().GetTop();
    if (a.Height < Shape.getFont().Height) {
        // This keeps the grown rectangle centred on the old one. Height 10 with font height 16
        // gives c = 3, so Y moves up 3 and the height becomes 16.
        float c = (Shape.getFont().Height - a.Height) / 2F;
        a = new RectangleF(a.X, a.Y - c, a.Width, Shape.getFont().Height);
    }
    GraphicsHelper.DrawTextInBounds(Canvas, Shape, a, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
}
}
