/*
 * Draws a rectangle with a two-segment leader line and a full-height divider, and places the
 * shape's text on that rectangle. Six adjustment values give the leader's three points relative to
 * the shape's size. When the leader reaches outside the box, the rectangle and leader are shifted
 * together so the leftmost and topmost points land on the origin. The constructor mirrors the
 * canvas according to Flip. CreateBasePath and DrawLabel each work out the same shift separately,
 * so both must be changed together for the text to stay on the rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class OrientedRectangleShape : ShapeRenderer7
{
    internal OrientedRectangleShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
        if (base.Shape.Flip == 3)
        {
            // Flip 3 maps (x, y) to (W - x, H - y), where W and H are the frame size, turning the
            // drawing half a turn within the frame. The matrix is disposed once the canvas has
            // combined it.
            Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, (float) base.Shape.GetFrame().Width, (float) base.Shape.GetFrame().Height);
            base.Canvas.MultiplyTransform(matrix);
            matrix.Dispose();
        }
        else if (base.Shape.Flip == 2)
        {
            // Flip 2 maps y to H - y, mirroring top to bottom, and Flip 4 below maps x to W - x.
            // Any other Flip value leaves the canvas transform unchanged.
            Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, base.Shape.GetFrame().Height);
            base.Canvas.MultiplyTransform(matrix);
            matrix.Dispose();
        }
        else if (base.Shape.Flip == 4)
        {
            Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, base.Shape.GetFrame().Width, 0f);
            base.Canvas.MultiplyTransform(matrix);
            matrix.Dispose();
        }
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        // Without adjustments the default leader points are used; with adjustments, values
        // missing after the first take the same defaults.
        if (base.Shape.Adjustments == null || base.Shape.Adjustments.Values.Count <= 0)
        {
            num5 = -0.46667f * base.Shape.GetWidth();
            num6 = 1.125f * base.Shape.GetHeight();
            num7 = -0.08333f * base.Shape.GetWidth();
            num8 = 0.1875f * base.Shape.GetHeight();
            num9 = -0.16667f * base.Shape.GetWidth();
            num10 = 0.1875f * base.Shape.GetHeight();
        }
        else
        {
            // (num5, num6) come from Values[5] and [4] and are the leader's start; (num9, num10)
            // come from [3] and [2] and are its bend; (num7, num8) come from [1] and [0] and are
            // its end, and num7 is also the divider's x. All are scaled by the shape's width or
            // height, so negative values lie left of or above the box. Values[0] must exist when
            // the list is non-empty.
            num5 = ((base.Shape.Adjustments.Values.Count > 5 ? Convert.ToSingle(base.Shape.Adjustments.Values[5]) : -46667f) / 100000f) * base.Shape.GetWidth();
            num6 = ((base.Shape.Adjustments.Values.Count > 4 ? Convert.ToSingle(base.Shape.Adjustments.Values[4]) : 112500f) / 100000f) * base.Shape.GetHeight();
            num7 = ((base.Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(base.Shape.Adjustments.Values[1]) : -8333f) / 100000f) * base.Shape.GetWidth();
            num8 = (Convert.ToSingle(base.Shape.Adjustments.Values[0]) / 100000f) * base.Shape.GetHeight();
            num9 = ((base.Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(base.Shape.Adjustments.Values[3]) : -16667f) / 100000f) * base.Shape.GetWidth();
            num10 = ((base.Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(base.Shape.Adjustments.Values[2]) : 18750f) / 100000f) * base.Shape.GetHeight();
        }
        // num11 and num12 are the smallest and largest leader x, and num13 and num14 the smallest
        // and largest leader y, each taken over the three points.
        float num11 = num9;
        if (num11 > (((num5 > num7) ? num7 : num5)))
        {
            num11 = (num5 > num7) ? num7 : num5;
        }
        float num12 = num9;
        if (num12 < (((num5 < num7) ? num7 : num5)))
        {
            num12 = (num5 < num7) ? num7 : num5;
        }
        float num13 = num10;
        if (num13 > (((num6 > num8) ? num8 : num6)))
        {
            num13 = (num6 > num8) ? num8 : num6;
        }
        float num14 = num10;
        if (num14 < (((num6 < num8) ? num8 : num6)))
        {
            num14 = (num6 < num8) ? num8 : num6;
        }
        // dx and dy shift the whole drawing right or down by how far the leader reaches past the
        // left or top edge; num15 and num16 hold how far it reaches past the right or bottom edge.
        // Worked example with defaults on a 150 by 80 shape: x values -70, -12.5 and -25 give dx
        // 70 and num15 0, and y values 90, 15 and 15 give dy 0 and num16 10.
        float dx = 0f;
        float dy = 0f;
        float num15 = 0f;
        float num16 = 0f;
        if (num11 < 0f)
        {
            dx = -num11;
        }
        if (num13 < 0f)
        {
            dy = -num13;
        }
        if (num12 > width)
        {
            num15 = num12 - width;
        }
        if (num14 > height)
        {
            num16 = num14 - height;
        }
        // When mirrored horizontally, each x becomes width - x, so a leader that reached past the
        // right edge now reaches past the left. The left shift therefore uses the right overshoot
        // instead. The vertical case below does the same with height.
        if (base.Shape.IsFlipHorizontal())
        {
            num5 = -num5 + width;
            num7 = -num7 + width;
            num9 = -num9 + width;
            dx = num15;
        }
        if (base.Shape.IsFlipVertical())
        {
            num6 = -num6 + height;
            num8 = -num8 + height;
            num10 = -num10 + height;
            dy = num16;
        }
        // Continuing the example, the rectangle starts at (x + 70, y). The leader runs from (x, y
        // + 90) to (x + 45, y + 15) and then to (x + 57.5, y + 15), and the divider is the
        // vertical line at x + 57.5.
        RectangleF ef = new RectangleF(x + dx, y + dy, width, height);
        path.AddRectangle(ef);
        path.AddLine((float) (x + num5 + dx), (float) (y + num6 + dy), (float) (x + num9 + dx), (float) (y + num10 + dy));
        // StartFigure before each later segment keeps them as separate open figures, so none is
        // joined to the figure before it.
        path.StartFigure();
        path.AddLine((float) (x + num9 + dx), (float) (y + num10 + dy), (float) (x + num7 + dx), (float) (y + num8 + dy));
        path.StartFigure();
        // The divider takes only num7 from the leader and spans the rectangle's full height,
        // ignoring the leader's y values.
        path.AddLine((float) (x + num7 + dx), (float) (y + dy), (float) (x + num7 + dx), (float) (y + height + dy));
        return path;
    }

    /// <summary>
    /// Repeats CreateBasePath's leader extents and shift, using the shape's left and top, so the
    /// text box lines up with the drawn rectangle.
    /// </summary>
    internal override void DrawLabel()
    {
        float left = base.Shape.GetLeft();
        float top = base.Shape.GetTop();
        float width = base.Shape.GetWidth();
        float height = base.Shape.GetHeight();
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        float num11 = 0f;
        float num12 = 0f;
        // As in CreatePath, an adjustment list that is present but empty is treated as default.
        if (base.Shape.Adjustments == null || base.Shape.Adjustments.Values.Count <= 0)
        {
            num7 = -0.46667f * base.Shape.GetWidth();
            num8 = 1.125f * base.Shape.GetHeight();
            num9 = -0.08333f * base.Shape.GetWidth();
            num10 = 0.1875f * base.Shape.GetHeight();
            num11 = -0.16667f * base.Shape.GetWidth();
            num12 = 0.1875f * base.Shape.GetHeight();
        }
        else
        {
            num7 = ((base.Shape.Adjustments.Values.Count > 5 ? Convert.ToSingle(base.Shape.Adjustments.Values[5]) : -46667f) / 100000f) * base.Shape.GetWidth();
            num8 = ((base.Shape.Adjustments.Values.Count > 4 ? Convert.ToSingle(base.Shape.Adjustments.Values[4]) : 112500f) / 100000f) * base.Shape.GetHeight();
            num9 = ((base.Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(base.Shape.Adjustments.Values[1]) : -8333f) / 100000f) * base.Shape.GetWidth();
            num10 = (Convert.ToSingle(base.Shape.Adjustments.Values[0]) / 100000f) * base.Shape.GetHeight();
            num11 = ((base.Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(base.Shape.Adjustments.Values[3]) : -16667f) / 100000f) * base.Shape.GetWidth();
            num12 = ((base.Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(base.Shape.Adjustments.Values[2]) : 18750f) / 100000f) * base.Shape.GetHeight();
        }
        float num13 = num11;
        if (num13 > (((num7 > num9) ? num9 : num7)))
        {
            num13 = (num7 > num9) ? num9 : num7;
        }
        float num14 = num11;
        if (num14 < (((num7 < num9) ? num9 : num7)))
        {
            num14 = (num7 < num9) ? num9 : num7;
        }
        float num15 = num12;
        if (num15 > (((num8 > num10) ? num10 : num8)))
        {
            num15 = (num8 > num10) ? num10 : num8;
        }
        float num16 = num12;
        if (num16 < (((num8 < num10) ? num10 : num8)))
        {
            num16 = (num8 < num10) ? num10 : num8;
        }
        float x = 0f;
        float y = 0f;
        float num17 = 0f;
        float num18 = 0f;
        if (num13 < 0f)
        {
            x = -num13;
        }
        if (num15 < 0f)
        {
            y = -num15;
        }
        if (num14 > width)
        {
            num17 = num14 - width;
        }
        if (num16 > height)
        {
            num18 = num16 - height;
        }
        if (base.Shape.IsFlipHorizontal())
        {
            num7 = -num7 + width;
            num9 = -num9 + width;
            num11 = -num11 + width;
            x = num17;
        }
        if (base.Shape.IsFlipVertical())
        {
            num8 = -num8 + height;
            num10 = -num10 + height;
            num12 = -num12 + height;
            y = num18;
        }
        // The text box starts from the shifted rectangle. With a visible line of weight 2,
        // Inflate(-1, -1) pulls each edge in by half the weight, so a 150 by 80 box becomes 148 by
        // 78.
        RectangleF rectf = new RectangleF(left + x, top + y, width, height);
        if (!base.Shape.GetLine().IsNone())
        {
            rectf.Inflate(-(base.Shape.GetLine().GetWeight() / 2f), -(base.Shape.GetLine().GetWeight() / 2f));
        }
        // Font padding goes on the side the text is aligned to: left alignments shift the box
        // right by it, and right alignments narrow the box by it. Other alignments get no padding.
        float num3 = CapRenderer.MeasureFontPadding(base.Shape.GetFont());
        if (base.Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || base.Shape.GetHorizontalAlignment() == ShapeStyleKind.LeftIndent)
        {
            rectf.X += num3;
        }
        else if (base.Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || base.Shape.GetHorizontalAlignment() == ShapeStyleKind.RightIndent)
        {
            rectf.Width -= num3;
        }
        float topLeftAdjusting_dx = 0f;
        float topLeftAdjusting_dy = 0f;
        // Insets apply only to a shape inside a group (its parent's kind is 0, Group).
        if (base.Shape.parent != null && base.Shape.parent.Kind == 0)
        {
            // The inset values are then subtracted, moving the box left and up by them.
            ShapeRenderer7.GetTextInset(base.Shape, out topLeftAdjusting_dx, out topLeftAdjusting_dy);
        }
        rectf.X -= topLeftAdjusting_dx;
        rectf.Y -= topLeftAdjusting_dy;
        // Text layout, rotation and drawing are left to CapRenderer, which receives the shape's
        // own format, font, colour and both alignments.
        CapRenderer.DrawRotatedText(this.Canvas, this.Shape, rectf, base.Shape.GetText(), base.Shape.GetTextFormat(), base.Shape.GetFont(), base.Shape.GetTextColor(), base.Shape.GetHorizontalAlignment(), base.Shape.GetVerticalAlignment());
    }
}
