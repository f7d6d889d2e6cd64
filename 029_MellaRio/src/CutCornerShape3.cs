/// <summary>
/// Builds a parallelogram outline and places the label text inside it. The horizontal offset is the
/// smaller side times the first adjust value divided by 100000, or times 0.23958 when no adjust
/// value exists; for a 200×100 box with 25000 that is 100×0.25 = 25. A zero or negative offset
/// falls back to a plain rectangle. Flip 1 or 3 shifts the top edge right and the bottom edge left,
/// and flip 2 or 4 does the reverse. Corners are anchored at OriginalLeft/OriginalTop rather than
/// bounds.X/Y. The label is narrowed by half the line width, then by the font padding plus a
/// quarter of the width for left, right, justify and distributed alignment.
/// </summary>
internal class CutCornerShape3 : ShapeRenderer7
{
    internal CutCornerShape3(Canvas canvas, float left, float top, ShapeStyle5 style)
        : base(canvas, left, top, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        float cut;
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
        {
            cut = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
        }
        else
        {
            cut = System.Math.Min(bounds.Width, bounds.Height) * 0.23958f;
        }

        if (cut <= 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        System.Drawing.PointF[] points = new System.Drawing.PointF[4];
        switch (Shape.Flip)
        {
            case 1:
            case 3:
                points[0] = new System.Drawing.PointF(cut + OriginalLeft, OriginalTop);
                points[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, OriginalTop);
                points[2] = new System.Drawing.PointF(bounds.Width - cut + OriginalLeft, bounds.Height + OriginalTop);
                points[3] = new System.Drawing.PointF(OriginalLeft, bounds.Height + OriginalTop);
                break;
            case 2:
            case 4:
                points[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
                points[1] = new System.Drawing.PointF(bounds.Width - cut + OriginalLeft, OriginalTop);
                points[2] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
                points[3] = new System.Drawing.PointF(cut + OriginalLeft, bounds.Height + OriginalTop);
                break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void DrawLabel()
    {
        System.Drawing.RectangleF textRect = Shape.GetBounds();
        if (!Shape.GetLine().IsNone())
        {
            textRect.Inflate(-(Shape.GetLine().GetWidth() / 2f), -(Shape.GetLine().GetWidth() / 2f));
        }

        System.Drawing.RectangleF bounds = Shape.GetBounds();
        float inset = bounds.Width / 4f;
        float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
        ShapeStyleKind alignment = Shape.GetHorizontalAlignment();
        if (alignment == ShapeStyleKind.Right || alignment == ShapeStyleKind.Distributed)
        {
            textRect.X += padding + inset;
            textRect.Width -= padding + inset;
        }
        else if (alignment == ShapeStyleKind.Left || alignment == ShapeStyleKind.Justify)
        {
            textRect.Width -= padding + inset;
        }

        CapRenderer.DrawRotatedText(Canvas, Shape, textRect, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetTextColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
    }
}
