/*
 * Draws a rectangle with a three-segment leader line through four points taken from eight
 * adjustment values, then draws the shape's text in that rectangle. The constructor first mirrors
 * the Target surface according to Shape.Mode, so everything Render and RenderContent draw
 * afterwards is flipped. Render computes the points and shifts the box so points left of or above
 * it still fit. It fills the box, strokes the leader and ends by calling RenderContent.
 * RenderContent repeats the point and shift arithmetic so its text rectangle matches the filled
 * box.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlipAwareShape : ShapeRenderer3
{
    /// <summary>
    /// Each matrix maps (x, y) to (a·x + c·y + dx, b·x + d·y + dy), with the arguments in the order
    /// a, b, c, d, dx, dy. Mode 2 gives (x, H − y), a vertical flip inside the draw bounds; Mode 3
    /// gives (W − x, H − y); Mode 4 gives (W − x, y), a horizontal flip. Mode 1 and any other value
    /// leave Target unchanged.
    /// </summary>
    internal FlipAwareShape(Canvas context, float left, float top, LayoutItem item) : base(context, left, top, item)
    {
        switch (Shape.Mode)
        {
            case 1:
                break;
            case 2:
                Matrix c = new Matrix(1, 0, 0, -1, 0, Shape.ResolveDrawBounds().Height);
                // The flip is combined with Target's existing transform rather than replacing it,
                // so earlier offsets stay in effect.
                Target.MultiplyTransform(c);
                c.Dispose();
                break;
            case 3:
                Matrix m = new Matrix(-1, 0, 0, -1, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
                Target.MultiplyTransform(m);
                m.Dispose();
                break;
            case 4:
                Matrix myMatrix = new Matrix(-1, 0, 0, 1, Shape.ResolveDrawBounds().Width, 0);
                Target.MultiplyTransform(myMatrix);
                myMatrix.Dispose();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The fill happens only when LayoutHandler is not empty, but the three leader segments are
    /// always stroked with the PaddingCalc pen. Text is drawn last so it sits on top.
    /// </summary>
    internal override void Render()
    {
        var g = new System.Drawing.Drawing2D.GraphicsPath();
        float left = Shape.OffsetX();
        float top = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        float x5 = 0;
        float x4 = 0;
        float x3_2 = 0;
        float x3_1 = 0;
        float y3_1 = 0;
        float y3_2 = 0;
        float y5 = 0;
        float y4 = 0;
        // The pairs (x5, x4), (x3_1, x3_2), (y3_1, y3_2) and (y5, y4) are points relative to the
        // box's top-left, with the first value scaled by width and the second by height. For a
        // 120×80 box the defaults are (−10, 15), (−20, 15), (−20, 80) and (−10, 90.37).
        if (Shape.placement == null || Shape.placement.Adjustments.Count <= 0)
        {
            x5 = -0.08333f * Shape.ContentWidth();
            x4 = 0.1875f * Shape.ContentHeight();
            x3_1 = -0.16667f * Shape.ContentWidth();
            x3_2 = 0.1875f * Shape.ContentHeight();
            y3_1 = -0.16667f * Shape.ContentWidth();
            y3_2 = 1f * Shape.ContentHeight();
            y5 = -0.08333f * Shape.ContentWidth();
            y4 = 1.12963f * Shape.ContentHeight();
        }
        else
        {
            // Adjustments are in hundred-thousandths of the box size, and in each pair the height
            // value comes before the width value (index 0 → x4, 1 → x5, 2 → x3_2, 3 → x3_1, and so
            // on). Index 0 needs no fallback because Count > 0 here. Any later missing index uses
            // the same fraction as the default branch.
            x5 = (Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) : -8333f) / 100000 * Shape.ContentWidth();
            x4 = Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000 * Shape.ContentHeight();
            x3_1 = (Shape.placement.Adjustments.Count > 3 ? Convert.ToSingle(Shape.placement.Adjustments[3]) : -16667f) / 100000 * Shape.ContentWidth();
            x3_2 = (Shape.placement.Adjustments.Count > 2 ? Convert.ToSingle(Shape.placement.Adjustments[2]) : 18750f) / 100000 * Shape.ContentHeight();
            y3_1 = (Shape.placement.Adjustments.Count > 5 ? Convert.ToSingle(Shape.placement.Adjustments[5]) : -16667f) / 100000 * Shape.ContentWidth();
            y3_2 = (Shape.placement.Adjustments.Count > 4 ? Convert.ToSingle(Shape.placement.Adjustments[4]) : 100000f) / 100000 * Shape.ContentHeight();
            y5 = (Shape.placement.Adjustments.Count > 7 ? Convert.ToSingle(Shape.placement.Adjustments[7]) : -8333f) / 100000 * Shape.ContentWidth();
            y4 = (Shape.placement.Adjustments.Count > 6 ? Convert.ToSingle(Shape.placement.Adjustments[6]) : 112963f) / 100000 * Shape.ContentHeight();
        }

        // With the 120×80 defaults minX is −20, so imgxadj becomes 20 and the leftmost point lands
        // exactly on left. maxY is 90.37, so overflowY is 10.37.
        float minX = Math.Min(Math.Min(Math.Min(x5, x3_1), y3_1), y5);
        float maxX = Math.Max(Math.Max(Math.Max(x5, x3_1), y3_1), y5);
        float minY = Math.Min(Math.Min(Math.Min(x4, x3_2), y3_2), y4);
        float maxY = Math.Max(Math.Max(Math.Max(x4, x3_2), y3_2), y4);

        float imgxadj = 0;
        float overflowX = 0;
        float imgyadj = 0;
        float overflowY = 0;
        if (minX < 0)
        {
            imgxadj = -minX;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0)
        {
            imgyadj = -minY;
        }
        // Mirroring maps x to width − x and y to height − y, which turns overflow past the right
        // or bottom edge into overhang on the left or top. That is why the shift switches to the
        // overflow amounts.
        if (Shape.IsHidden())
        {
            x5 = -x5 + width;
            x3_1 = -x3_1 + width;
            y3_1 = -y3_1 + width;
            y5 = -y5 + width;
            imgxadj = overflowX;
        }
        if (Shape.IsHidden())
        {
            x4 = -x4 + height;
            x3_2 = -x3_2 + height;
            y3_2 = -y3_2 + height;
            y4 = -y4 + height;
            imgyadj = overflowY;
        }

        // The same offset goes on the rectangle and on every line endpoint, so the box and the
        // leader move together.
        RectangleF rect = new RectangleF(left + imgxadj, top + imgyadj, width, height);
        GraphicsPath myGraphicsPath = new GraphicsPath();
        myGraphicsPath.AddRectangle(rect);
        System.Drawing.Brush s2s = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), myGraphicsPath);
        System.Drawing.Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        if (!Shape.LayoutHandler().IsEmpty())
        {
            g.AddRectangle(rect);
            Target.FillPath(s2s, g);
        }
        Target.DrawLine(pen, left + x5 + imgxadj, top + x4 + imgyadj, left + x3_1 + imgxadj, top + x3_2 + imgyadj);
        Target.DrawLine(pen, left + x3_1 + imgxadj, top + x3_2 + imgyadj, left + y3_1 + imgxadj, top + y3_2 + imgyadj);
        Target.DrawLine(pen, left + y3_1 + imgxadj, top + y3_2 + imgyadj, left + y5 + imgxadj, top + y4 + imgyadj);
        g.Dispose();
        myGraphicsPath.Dispose();
        if (!(s2s is TextureBrush) && !(s2s is HatchBrush)) s2s?.Dispose();
        pen?.Dispose();
        this.RenderContent();
    }
    /// <summary>
    /// Recomputes Render's points only to get the same imgxadj and imgyadj. The points are not
    /// drawn here, so the IsHidden branches swap the shift without mirroring anything.
    /// </summary>
    internal override void RenderContent()
    {
        float left = Shape.OffsetX();
        float top = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        float x5 = 0;
        float x4 = 0;
        float x3_2 = 0;
        float x3_1 = 0;
        float y3_1 = 0;
        float y3_2 = 0;
        float y5 = 0;
        float y4 = 0;
        if (Shape.placement == null || Shape.placement.Adjustments.Count <= 0)
        {
            x5 = -0.08333f * Shape.ContentWidth();
            x4 = 0.1875f * Shape.ContentHeight();
            x3_1 = -0.16667f * Shape.ContentWidth();
            x3_2 = 0.1875f * Shape.ContentHeight();
            y3_1 = -0.16667f * Shape.ContentWidth();
            y3_2 = 1f * Shape.ContentHeight();
            y5 = -0.08333f * Shape.ContentWidth();
            y4 = 1.12963f * Shape.ContentHeight();
        }
        else
        {
            x5 = (Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) : -8333f) / 100000 * Shape.ContentWidth();
            x4 = Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000 * Shape.ContentHeight();
            x3_1 = (Shape.placement.Adjustments.Count > 3 ? Convert.ToSingle(Shape.placement.Adjustments[3]) : -16667f) / 100000 * Shape.ContentWidth();
            x3_2 = (Shape.placement.Adjustments.Count > 2 ? Convert.ToSingle(Shape.placement.Adjustments[2]) : 18750f) / 100000 * Shape.ContentHeight();
            y3_1 = (Shape.placement.Adjustments.Count > 5 ? Convert.ToSingle(Shape.placement.Adjustments[5]) : -16667f) / 100000 * Shape.ContentWidth();
            y3_2 = (Shape.placement.Adjustments.Count > 4 ? Convert.ToSingle(Shape.placement.Adjustments[4]) : 100000f) / 100000 * Shape.ContentHeight();
            y5 = (Shape.placement.Adjustments.Count > 7 ? Convert.ToSingle(Shape.placement.Adjustments[7]) : -8333f) / 100000 * Shape.ContentWidth();
            y4 = (Shape.placement.Adjustments.Count > 6 ? Convert.ToSingle(Shape.placement.Adjustments[6]) : 112963f) / 100000 * Shape.ContentHeight();
        }

        float minX = Math.Min(Math.Min(Math.Min(x5, x3_1), y3_1), y5);
        float maxX = Math.Max(Math.Max(Math.Max(x5, x3_1), y3_1), y5);
        float minY = Math.Min(Math.Min(Math.Min(x4, x3_2), y3_2), y4);
        float maxY = Math.Max(Math.Max(Math.Max(x4, x3_2), y3_2), y4);

        float imgxadj = 0;
        float overflowX = 0;
        float imgyadj = 0;
        float overflowY = 0;
        if (minX < 0)
        {
            imgxadj = -minX;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0)
        {
            imgyadj = -minY;
        }
        if (Shape.IsHidden())
        {
            imgxadj = overflowX;
        }
        if (Shape.IsHidden())
        {
            imgyadj = overflowY;
        }

        RectangleF textRect = new RectangleF(left + imgxadj, top + imgyadj, width, height);
        // Inflating by minus half the pen width trims that much from each edge; a width of 4
        // removes 2 per side, 4 in total.
        if (!Shape.PaddingCalc().IsEmpty())
        {
            textRect.Inflate(-(Shape.PaddingCalc().Width() / 2), -(Shape.PaddingCalc().Width() / 2));
        }
        // beziertab and trej move the left edge right by the indent, 0 and beziertb narrow the box
        // from the right, and other alignments keep the full width.
        float indent = GeometryHelper3.MeasureIndent(Shape.Font());
        if (Shape.Alignment() == ShapeKind2.beziertab || Shape.Alignment() == ShapeKind2.trej)
        {
            textRect.X = textRect.X + indent;
        }
        else if (Shape.Alignment() == 0 || Shape.Alignment() == ShapeKind2.beziertb)
        {
            textRect.Width = textRect.Width - indent;
        }
        GeometryHelper3.DrawText(Target, Shape, textRect, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}
