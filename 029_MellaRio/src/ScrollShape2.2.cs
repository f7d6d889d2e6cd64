/// <summary>
/// Paints a horizontal scroll: a full ellipse in the right third of the bounds, a body running left
/// from it, and a left end rounded by half of a left-third ellipse. Position comes from CurrentX
/// and CurrentY, and size comes from the node's bounds. The fill and the outline are each drawn
/// only when present, and the base RenderItem runs afterwards.
/// </summary>
internal class ScrollShape2 : ShapeRenderer2
{
    // Methods
    internal ScrollShape2(Canvas context, float x, float y, ShapeNode node)
        : base(context, x, y, node)
    {
    }

    internal override void Draw()
    {
        float left = this.CurrentX;
        float top = this.CurrentY;
        float width = this.Item.GetBounds().Width;
        float height = this.Item.GetBounds().Height;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.SmoothingMode oldMode = this.Canvas.SmoothingMode();
        this.Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
        boundsPath.AddRectangle(bounds);
        // One brush built over the whole rectangle is used for both the end ellipse and the body.
        System.Drawing.Brush brush = PaintFactory.CreateBrush(this.Item.Fill, boundsPath);
        System.Drawing.Pen pen = PaintFactory.CreatePen(this.Item.GetLine());
        if (!this.Item.Fill.IsNone())
        {
            this.Canvas.FillEllipse(brush, left + (((2f * width) / 3f)), top, width / 3f, height);
            System.Drawing.Drawing2D.GraphicsPath bodyPath = new System.Drawing.Drawing2D.GraphicsPath();
            // For width 300, the right ellipse spans x+200 to x+300 and the body's straight edges
            // run between x+250 and x+50. Each arc starting at 90 degrees and sweeping 180 is the
            // ellipse's left half, from bottom to top.
            bodyPath.AddArc(left + (((2f * width) / 3f)), top, width / 3f, height, 90f, 180f);
            bodyPath.AddLine(left + (((5f * width) / 6f)), top + height, left + (width / 6f), top + height);
            bodyPath.AddArc(left, top, width / 3f, height, 90f, 180f);
            bodyPath.AddLine(left + (width / 6f), top, left + (((5f * width) / 6f)), top);
            bodyPath.CloseFigure();
            this.Canvas.FillPath(brush, bodyPath);
            bodyPath.Dispose();
        }
        if (!this.Item.GetLine().IsNone())
        {
            // The outline repeats the fill's geometry with separate arcs and lines rather than
            // stroking the path, so the right end shows as a closed ellipse.
            this.Canvas.DrawEllipse(pen, left + (((2f * width) / 3f)), top, width / 3f, height);
            this.Canvas.DrawArc(pen, left + (((2f * width) / 3f)), top, width / 3f, height, 90f, 180f);
            this.Canvas.DrawLine(pen, left + (((5f * width) / 6f)), top + height, left + (width / 6f), top + height);
            this.Canvas.DrawArc(pen, left, top, width / 3f, height, 90f, 180f);
            this.Canvas.DrawLine(pen, left + (width / 6f), top, left + (((5f * width) / 6f)), top);
        }
        // This runs with antialiasing still on, before the previous smoothing mode is restored.
        base.RenderItem();
        this.Canvas.SetSmoothingMode(oldMode);
        pen.Dispose();
        boundsPath.Dispose();
    }
}
