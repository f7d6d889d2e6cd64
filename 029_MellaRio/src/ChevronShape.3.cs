/// <summary>
/// Builds and fills a six-point chevron. CreatePath turns the bounds, a point depth and the
/// direction into an outline. DrawContent then lays text inside it. The depth comes from the first
/// geometry adjustment when there is one, otherwise from half the shorter side. The text area is
/// cut by half the border width and by a third of the shape width next to the aligned edge.
/// </summary>
internal class ChevronShape : ShapeBase
{
    internal ChevronShape(Canvas context, float x, float y, ShapeStyle style) : base(context, x, y, style) { }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float num1 = bounds.X;
        float num2 = bounds.Y;
        float num3 = bounds.Width;
        float num4 = bounds.Height;
        float num5 = 0.0f;
        // Depth scales with the shorter side, so notch and tip keep their proportion when the
        // shape is stretched; a 200 by 80 box with no adjustments gets a depth of 40.
        float num6 = System.Math.Min(num3, num4);
        // The adjustment is read on a 100000 scale, so 25000 on an 80 side gives a depth of 20.
        if (this.ShapeContext.Geometry == null)
            num5 = num6 * 0.5f;
        else if (this.ShapeContext.Geometry.Adjustments.Count <= 0)
            num5 = num6 * 0.5f;
        else
            num5 = num6 * (System.Convert.ToSingle(this.ShapeContext.Geometry.Adjustments[0]) / 100000f);

        System.Drawing.Drawing2D.GraphicsPath graphicsPath1 = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] p = new System.Drawing.PointF[6];
        // Directions 1 and 2 point right and 3 and 4 point left; any other value returns an empty
        // path.
        switch (this.ShapeContext.Direction)
        {
            case 1:
            case 2:
                // From the top-left, out to the shoulder at width minus depth, to the tip at
                // mid-height, along the bottom, then in to the notch one depth from the left edge.
                p[0] = new System.Drawing.PointF(num1, num2);
                p[1] = new System.Drawing.PointF(num1 + num3 - num5, num2);
                p[2] = new System.Drawing.PointF(num1 + num3, num2 + num4 / 2f);
                p[3] = new System.Drawing.PointF(num1 + num3 - num5, num2 + num4);
                p[4] = new System.Drawing.PointF(num1, num2 + num4);
                p[5] = new System.Drawing.PointF(num1 + num5, num2 + num4 / 2f);
                graphicsPath1.AddPolygon(p);
                break;
            case 3:
            case 4:
                p[0] = new System.Drawing.PointF(num1 + num3, num2);
                p[1] = new System.Drawing.PointF(num1 + num5, num2);
                p[2] = new System.Drawing.PointF(num1, num2 + num4 / 2f);
                p[3] = new System.Drawing.PointF(num1 + num5, num2 + num4);
                p[4] = new System.Drawing.PointF(num1 + num3, num2 + num4);
                p[5] = new System.Drawing.PointF(num1 + num3 - num5, num2 + num4 / 2f);
                graphicsPath1.AddLine(p[0], p[1]);
                graphicsPath1.AddLine(p[1], p[2]);
                graphicsPath1.AddLine(p[2], p[3]);
                graphicsPath1.AddLine(p[3], p[4]);
                graphicsPath1.AddLine(p[4], p[5]);
                graphicsPath1.AddLine(p[5], p[0]);
                break;
        }
        return graphicsPath1;
    }

    internal override void DrawContent()
    {
        // With a border, the text area shrinks by half its width on every side, keeping text off
        // the stroke.
        System.Drawing.RectangleF layoutArea = this.ShapeContext.GetBounds();
        if (!this.ShapeContext.GetBorder().IsNone())
            layoutArea.Inflate(-(this.ShapeContext.GetBorder().GetWidth() / 2f), -(this.ShapeContext.GetBorder().GetWidth() / 2f));
        System.Drawing.RectangleF bounds = this.ShapeContext.GetBounds();
        // The third comes from the full bounds, so a 300-wide shape reserves 100 plus the font
        // indent.
        float num1 = bounds.Width / 3f;
        float num2 = BrushFactory2.GetIndent(this.ShapeContext.GetFont());
        // Left and Distributed shift right keeping their width; General and Right lose width on
        // the right; other alignments leave the area unchanged.
        switch (this.ShapeContext.GetHorizontalAlignment())
        {
            case ShapeKind2.Left:
            case ShapeKind2.Distributed:
                layoutArea.X += num2 + num1;
                break;
            case ShapeKind2.General:
            case ShapeKind2.Right:
                layoutArea.Width -= num2 + num1;
                break;
        }
        BrushFactory2.DrawText(this.Canvas, this.ShapeContext, layoutArea, this.ShapeContext.GetText(), this.ShapeContext.GetTextFormat(), this.ShapeContext.GetFont(), this.ShapeContext.GetTextColor(), this.ShapeContext.GetHorizontalAlignment(), this.ShapeContext.GetVerticalAlignment());
    }
}
