/*
 * Draws a box with a leader line whose ends come from adjustment values, then draws the shape's
 * text inside the box. The constructor first reflects Target according to Shape.aoop, so every
 * later drawing call in both methods passes through that flip. The draw method computes the two
 * line ends and moves the box right or down by how far those ends reach past its left or top edge.
 * It then fills the box, draws the lines and calls RenderContent, which repeats the same shift so
 * the text lands in the same box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedGauge : ShapeRenderer3
{
    internal OrientedGauge(Canvas context, float startX, float startY, LayoutItem item) : base(context, startX, startY, item)
    {
        // Each case combines a reflection with Target's current transform, using the resolved draw
        // bounds W by H. const_3 maps (x, y) to (W - x, H - y), const_2 maps it to (x, H - y), and
        // const_4 maps it to (W - x, y). Any other value leaves the transform as it is.
        switch (Shape.aoop)
        {
            case spr3735.const_3:
                {
                    Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
                    Target.MultiplyTransform(matrix);
                    matrix.Dispose();
                    return;
                }

            case spr3735.const_2:
                {
                    Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
                    Target.MultiplyTransform(matrix);
                    matrix.Dispose();
                    return;
                }

            case spr3735.const_4:
                {
                    Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
                    Target.MultiplyTransform(matrix);
                    matrix.Dispose();
                    return;
                }
        }
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        GraphicsPath fillPath = new GraphicsPath();
        float offsetX = Shape.OffsetX();
        float offsetY = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        float x1 = 0f;
        float x2 = 0f;
        float y1 = 0f;
        float y2 = 0f;
        // Adjustment values are in 1/100000 of the content size: 50000 on a 200-wide box gives
        // 100. Indices 0 and 2 are Y, 1 and 3 are X; entries missing after the first take the
        // defaults.
        if (Shape.placement != null && Shape.placement.kqt.Count > 0)
        {
            // Only kqt[0] is required. With a 200-wide box and no kqt[1], x1 is -8333 / 100000 *
            // 200, about -16.67.
            x1 = (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : -8333f) / 100000f * Shape.ContentWidth();
            x2 = (Shape.placement.kqt.Count > 3 ? Convert.ToSingle(Shape.placement.kqt[3]) : -38333f) / 100000f * Shape.ContentWidth();
            y1 = Convert.ToSingle(Shape.placement.kqt[0]) / 100000f * Shape.ContentHeight();
            y2 = (Shape.placement.kqt.Count > 2 ? Convert.ToSingle(Shape.placement.kqt[2]) : 112500f) / 100000f * Shape.ContentHeight();
        }
        else
        {
            x1 = -0.08333f * Shape.ContentWidth();
            x2 = -0.38333f * Shape.ContentWidth();
            y1 = 0.1875f * Shape.ContentHeight();
            y2 = 1.125f * Shape.ContentHeight();
        }

        // The defaults on a 200 by 100 box give x1 -16.67, x2 -76.67, y1 18.75 and y2 112.5, so
        // minX is -76.67 and maxY is 112.5.
        float minX = x1 > x2 ? x2 : x1;
        float maxX = x1 < x2 ? x2 : x1;
        float minY = y1 > y2 ? y2 : y1;
        float maxY = y1 < y2 ? y2 : y1;
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        // The shift values record how far the ends reach left of or above the box, and the
        // overflow values record how far they reach past its right or bottom. In the example,
        // shiftX is 76.67, overflowY is 12.5 and the other two are 0.
        if (minX < 0f)
        {
            shiftX = -minX;
        }

        if (maxX > width)
        {
            overflowX = maxX - width;
        }

        if (maxY > height)
        {
            overflowY = maxY - height;
        }

        if (minY < 0f)
        {
            shiftY = -minY;
        }

        // When IsFrozen() is true, the X ends are mirrored across the width and the box moves by
        // the right-side overflow, which was measured before mirroring. IsHidden() does the same
        // for Y.
        if (Shape.IsFrozen())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            shiftX = overflowX;
        }

        if (Shape.IsHidden())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            shiftY = overflowY;
        }

        RectangleF rectangleF = new RectangleF(offsetX + shiftX, offsetY + shiftY, width, height);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(rectangleF);
        Brush brush = GeometryHelper3.mxo(Shape.LayoutHandler(), graphicsPath);
        Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
        // The fill is skipped when abqf() returns true, but the lines are still drawn.
        if (!Shape.LayoutHandler().abqf())
        {
            fillPath.AddRectangle(rectangleF);
            Target.FillPath(brush, fillPath);
        }

        // Draws the leader from (x1, y1) to (x2, y2), then a vertical line at x1 spanning the full
        // box height, both moved by the same shift as the box.
        Target.DrawLine(pen, offsetX + x1 + shiftX, offsetY + y1 + shiftY, offsetX + x2 + shiftX, offsetY + y2 + shiftY);
        Target.DrawLine(pen, offsetX + x1 + shiftX, offsetY + shiftY, offsetX + x1 + shiftX, offsetY + height + shiftY);
        fillPath.Dispose();
        graphicsPath.Dispose();
        if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush))
        {
            brush.Dispose();
        }
        if (pen != null)
        {
            pen.Dispose();
        }
        RenderContent();
    }

    /// <summary>
    /// Repeats the adjustment and shift steps of the draw method so the text box matches the filled
    /// box. The ends are not mirrored here because only the shifts are used.
    /// </summary>
    internal override void RenderContent()
    {
        float offsetX = Shape.OffsetX();
        float offsetY = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        float x1 = 0f;
        float x2 = 0f;
        float y1 = 0f;
        float y2 = 0f;
        if (Shape.placement != null && Shape.placement.kqt.Count > 0)
        {
            x1 = (Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : -8333f) / 100000f * Shape.ContentWidth();
            x2 = (Shape.placement.kqt.Count > 3 ? Convert.ToSingle(Shape.placement.kqt[3]) : -38333f) / 100000f * Shape.ContentWidth();
            y1 = Convert.ToSingle(Shape.placement.kqt[0]) / 100000f * Shape.ContentHeight();
            y2 = (Shape.placement.kqt.Count > 2 ? Convert.ToSingle(Shape.placement.kqt[2]) : 112500f) / 100000f * Shape.ContentHeight();
        }
        else
        {
            x1 = -0.08333f * Shape.ContentWidth();
            x2 = -0.38333f * Shape.ContentWidth();
            y1 = 0.1875f * Shape.ContentHeight();
            y2 = 1.125f * Shape.ContentHeight();
        }

        float minX = x1 > x2 ? x2 : x1;
        float maxX = x1 < x2 ? x2 : x1;
        float minY = y1 > y2 ? y2 : y1;
        float maxY = y1 < y2 ? y2 : y1;
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            shiftX = -minX;
        }

        if (maxX > width)
        {
            overflowX = maxX - width;
        }

        if (maxY > height)
        {
            overflowY = maxY - height;
        }

        if (minY < 0f)
        {
            shiftY = -minY;
        }

        if (Shape.IsFrozen())
        {
            shiftX = overflowX;
        }

        if (Shape.IsHidden())
        {
            shiftY = overflowY;
        }

        RectangleF textBounds = new RectangleF(offsetX + shiftX, offsetY + shiftY, width, height);
        // When aiey() is false, the box shrinks by half of aiff() on every side. For example,
        // aiff() of 4 trims 2 from each edge and 4 from both width and height.
        if (!Shape.PaddingCalc().aiey())
        {
            textBounds.Inflate(-(Shape.PaddingCalc().aiff() / 2f), -(Shape.PaddingCalc().aiff() / 2f));
        }

        // Left and Justify text slides right by the font-based indent without narrowing, so the
        // right edge moves too. Right and Distributed text only loses that width on the right.
        float indent = GeometryHelper3.mxo(Shape.Font());
        if (Shape.Alignment() == ShapeKind2.Left || Shape.Alignment() == ShapeKind2.Justify)
        {
            textBounds.X += indent;
        }
        else if (Shape.Alignment() == ShapeKind2.Right || Shape.Alignment() == ShapeKind2.Distributed)
        {
            textBounds.Width -= indent;
        }

        GeometryHelper3.mxo(Target, Shape, textBounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}
