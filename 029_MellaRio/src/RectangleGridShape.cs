/// <summary>
/// Paints a rectangle at StartX, StartY sized by Shape.OffsetBounds(), with a vertical line an
/// eighth of the width in from the left edge and a horizontal line an eighth of the height down
/// from the top; for 80 by 40 they sit 10 and 5 units in. The brush is built from a path of the
/// same rectangle. The fill is skipped when LayoutHandler().abqf() is true, and the outline and
/// both lines when PaddingCalc().aiey() is true. Anti-aliasing is switched on before drawing, and
/// the earlier mode comes back only after base.RenderContent(), so that content also draws
/// anti-aliased.
/// </summary>
internal class RectangleGridShape : ShapeRenderer3 {
    internal RectangleGridShape(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float left = StartX;
        float top = StartY;
        System.Drawing.RectangleF widthBounds = Shape.OffsetBounds();
        float width = widthBounds.Width;
        System.Drawing.RectangleF heightBounds = Shape.OffsetBounds();
        float height = heightBounds.Height;
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddRectangle(rectangle);
        System.Drawing.Brush brush = GeometryHelper3.mxo(Shape.LayoutHandler(), path);
        System.Drawing.Drawing2D.SmoothingMode previousMode = Target.SmoothingMode();
        Target.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
        if (!Shape.LayoutHandler().abqf())
        {
            Target.FillRectangle(brush, rectangle);
        }

        if (!Shape.PaddingCalc().aiey())
        {
            Target.DrawRectangle(pen, left, top, width, height);
            Target.DrawLine(pen, left + width / 8f, top, left + width / 8f, top + height);
            Target.DrawLine(pen, left, top + height / 8f, left + width, top + height / 8f);
        }
        // Hatch and texture fills hand out the fill's shared brush, which stays with the fill.
        if (!(brush is System.Drawing.Drawing2D.HatchBrush) && !(brush is System.Drawing.TextureBrush))
            brush?.Dispose();
        pen.Dispose();
        path.Dispose();

        base.RenderContent();
        Target.SetSmoothingMode(previousMode);
    }
}
