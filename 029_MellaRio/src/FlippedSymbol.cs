/*
 * Draws a two-segment polyline whose three points may lie outside the shape box, fills the box
 * when the shape has a fill, and then draws the label. The constructor mirrors the canvas
 * transform for Flip values 2, 3 and 4. DrawShape also mirrors the point coordinates when the
 * shape reports a flip. DrawShape and DrawLabel compute the same offsets from the six adjust
 * values, so the label rectangle lands on the filled rectangle. DrawShape calls DrawLabel as its
 * last step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

/// <summary>
/// Defines a symbol made of two connected line segments over an optional filled rectangle,
/// flipped according to the orientation of the shape.
/// </summary>
class FlippedSymbol : ShapeRenderer7
{
    /// <summary>
    /// Initializes a new instance of the FlippedSymbol class with the specified canvas, location and shape.
    /// </summary>
    internal FlippedSymbol(Canvas canvas, float x, float y, ShapeStyle5 shape)
        : base(canvas, x, y, shape)
    {
        // Each matrix mirrors within the shape's bounds: the horizontal one maps x to Width − x
        // and the vertical one maps y to Height − y. Case 3 does both, which equals a 180-degree
        // turn.
        switch (Shape.Flip)
        {
            case 4:
                {
                    //Flip horizontally
                    Matrix Matrix_temp = new Matrix(-1, 0, 0, 1, Shape.GetBounds().Width, 0);
                    Canvas.MultiplyTransform(Matrix_temp);
                    Matrix_temp.Dispose();
                    break;
                }

            case 2:
                {
                    //Flip vertically
                    Matrix Matrix_temp = new Matrix(1, 0, 0, -1, 0, Shape.GetBounds().Height);
                    Canvas.MultiplyTransform(Matrix_temp);
                    Matrix_temp.Dispose();
                    break;
                }

            case 3:
                {
                    //Rotate by 180
                    Matrix Matrix_temp = new Matrix(-1, 0, 0, -1, Shape.GetBounds().Width, Shape.GetBounds().Height);
                    Canvas.MultiplyTransform(Matrix_temp);
                    Matrix_temp.Dispose();
                    break;
                }

            default:
                break;
        }
    }

    /// <summary>
    /// Draws the FlippedSymbol.
    /// </summary>
    internal override void DrawShape()
    {
        GraphicsPath gp = new GraphicsPath();
        float startX = Shape.X();
        float startY = Shape.Y();
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();
        float m_a = 0;
        float a = 0;
        float b = 0;
        float c = 0;
        float d = 0;
        float e = 0;

        // A list that is present but holds fewer than six values takes the defaults for the
        // missing ones.
        if (Shape.Geometry != null && Shape.Geometry.AdjustValueList.Count > 0)
        {
            // Values are fractions of the width (x) or height (y) in 1/100000 units. The list
            // order runs backwards along the polyline: [5] and [4] give the start point, [3] and
            // [2] the bend, and [1] and [0] the end point.
            e = (Shape.Geometry.AdjustValueList.Count > 5 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[5]) : -46667f) / 100000 * Shape.GetWidth();
            a = (Shape.Geometry.AdjustValueList.Count > 4 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[4]) : 112500f) / 100000 * Shape.GetHeight();
            b = (Shape.Geometry.AdjustValueList.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[1]) : -8333f) / 100000 * Shape.GetWidth();
            // Index 0 needs no count check because this branch requires at least one value.
            c = Convert.ToSingle(Shape.Geometry.AdjustValueList[0]) / 100000 * Shape.GetHeight();
            d = (Shape.Geometry.AdjustValueList.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[3]) : -16667f) / 100000 * Shape.GetWidth();
            m_a = (Shape.Geometry.AdjustValueList.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[2]) : 18750f) / 100000 * Shape.GetHeight();
        }
        else
        {
            e = -0.46667f * Shape.GetWidth();
            a = 1.125f * Shape.GetHeight();
            b = -0.08333f * Shape.GetWidth();
            c = 0.1875f * Shape.GetHeight();
            d = -0.16667f * Shape.GetWidth();
            m_a = 0.1875f * Shape.GetHeight();
        }

        // These extents of the three points keep the whole figure on the shape's origin. With the
        // defaults and a 100 × 80 box, x runs from −46.667 to −8.333 and y from 15 to 90.
        float minX = Math.Min(d, Math.Min(e, b));
        float maxX = Math.Max(d, Math.Max(e, b));
        float minY = Math.Min(m_a, Math.Min(a, c));
        float maxY = Math.Max(m_a, Math.Max(a, c));
        float dx = 0;
        float p = 0;
        float dy = 0;
        float r = 0;

        // dx shifts everything right by the leftward overshoot, so the leftmost point lands on
        // startX, and dy does the same for upward overshoot. p and r hold the overshoot past the
        // right and bottom edges and are used only under a flip. With the defaults, dx is 46.667
        // and dy is 0.
        if (minX < 0)
        {
            dx = -minX;
        }

        if (maxX > width)
        {
            p = maxX - width;
        }

        if (maxY > height)
        {
            r = maxY - height;
        }

        if (minY < 0)
        {
            dy = -minY;
        }

        // Mirroring the x values swaps the sides, so the rightward overshoot p replaces dx. With
        // the defaults, e, d and b become 146.667, 116.667 and 108.333, and dx becomes 0, which
        // puts the rectangle at startX.
        if (Shape.IsFlippedHorizontally())
        {
            e = -e + width;
            b = -b + width;
            d = -d + width;
            dx = p;
        }

        // The same rule applies to y: with the defaults, a = 90 becomes −10, and dy = r = 10
        // brings it back to startY.
        if (Shape.IsFlippedVertically())
        {
            a = -a + height;
            c = -c + height;
            m_a = -m_a + height;
            dy = r;
        }

        RectangleF rectF = new RectangleF(startX + dx, startY + dy, width, height);
        GraphicsPath gp1 = new GraphicsPath();
        gp1.AddRectangle(rectF);
        // The brush is built over the offset rectangle path and is created even when the fill is
        // none. Only the fill step below uses it.
        Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), gp1);
        Pen pen = CapRenderer.CreatePen(Shape.GetLine());

        if (!Shape.GetFill().IsNone())
        {
            gp.AddRectangle(rectF);
            Canvas.FillPath(brush, gp);
        }
        // The segments run from start (e, a) to bend (d, m_a), then from the bend to end (b, c),
        // all shifted by the same offsets as the rectangle.
        Canvas.DrawLine(pen, startX + e + dx, startY + a + dy,
                             startX + d + dx, startY + m_a + dy);
        Canvas.DrawLine(pen, startX + d + dx, startY + m_a + dy,
                             startX + b + dx, startY + c + dy);
        gp.Dispose();
        gp1.Dispose();
        // Texture and hatch brushes are left undisposed, while any other non-null brush and the
        // pen are disposed before the label is drawn.
        if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush))
        {
            brush.Dispose();
        }
        if (pen != null)
        {
            pen.Dispose();
        }
        DrawLabel();
    }

    /// <summary>
    /// Draws the text of the shape within its bounds.
    /// </summary>
    internal override void DrawLabel()
    {
        float startX = Shape.X();
        float startY = Shape.Y();
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();
        float m_a = 0;
        float a = 0;
        float b = 0;
        float c = 0;
        float d = 0;
        float e = 0;
        // This repeats the adjust-value and offset calculation of DrawShape but needs only dx and
        // dy, so the points are not mirrored. The result is the same rectangle that DrawShape
        // fills.
        if (Shape.Geometry != null && Shape.Geometry.AdjustValueList.Count > 0)
        {
            e = (Shape.Geometry.AdjustValueList.Count > 5 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[5]) : -46667f) / 100000 * Shape.GetWidth();
            a = (Shape.Geometry.AdjustValueList.Count > 4 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[4]) : 112500f) / 100000 * Shape.GetHeight();
            b = (Shape.Geometry.AdjustValueList.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[1]) : -8333f) / 100000 * Shape.GetWidth();
            c = Convert.ToSingle(Shape.Geometry.AdjustValueList[0]) / 100000 * Shape.GetHeight();
            d = (Shape.Geometry.AdjustValueList.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[3]) : -16667f) / 100000 * Shape.GetWidth();
            m_a = (Shape.Geometry.AdjustValueList.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValueList[2]) : 18750f) / 100000 * Shape.GetHeight();
        }
        else
        {
            e = -0.46667f * Shape.GetWidth();
            a = 1.125f * Shape.GetHeight();
            b = -0.08333f * Shape.GetWidth();
            c = 0.1875f * Shape.GetHeight();
            d = -0.16667f * Shape.GetWidth();
            m_a = 0.1875f * Shape.GetHeight();
        }

        float minX = Math.Min(d, Math.Min(e, b));
        float maxX = Math.Max(d, Math.Max(e, b));
        float minY = Math.Min(m_a, Math.Min(a, c));
        float maxY = Math.Max(m_a, Math.Max(a, c));
        float dx = 0;
        float p = 0;
        float dy = 0;
        float r = 0;

        if (minX < 0)
        {
            dx = -minX;
        }

        if (maxX > width)
        {
            p = maxX - width;
        }

        if (maxY > height)
        {
            r = maxY - height;
        }

        if (minY < 0)
        {
            dy = -minY;
        }

        // p and r take over under a flip as in DrawShape, so a change to the offset rules must be
        // made in both methods to keep the text over the box.
        if (Shape.IsFlippedHorizontally())
        {
            dx = p;
        }

        if (Shape.IsFlippedVertically())
        {
            dy = r;
        }

        RectangleF rectF = new RectangleF(startX + dx, startY + dy, width, height);
        if (!Shape.GetLine().IsNone())
        {
            // This shrinks the rectangle by half the line width on each side: a 2-unit line turns
            // 100 × 80 into 98 × 78.
            rectF.Inflate(-(Shape.GetLine().GetWidth() / 2f), -(Shape.GetLine().GetWidth() / 2f));
        }

        float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
        // Right-aligned text moves the whole rectangle right by the font padding, and left-aligned
        // text narrows it by the padding. Other alignments leave it unchanged.
        if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || Shape.GetHorizontalAlignment() == ShapeStyleKind.JustifyRight)
        {
            rectF.X += padding;
        }
        else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || Shape.GetHorizontalAlignment() == ShapeStyleKind.JustifyLeft)
        {
            rectF.Width -= padding;
        }

        float defX = 0;
        float defY = 0;

        // The inset is subtracted only for a shape inside a group (its parent's kind is 0, Group); otherwise defX and defY stay
        // 0.
        if (Shape.parent != null && Shape.parent.Kind == 0)
        {
            ShapeRenderer7.GetTextInset(Shape, out defX, out defY);
        }
        // Subtracting the inset moves the text rectangle up and to the left; both values stay 0
        // outside a group.
        rectF.X -= defX;
        rectF.Y -= defY;
        CapRenderer.DrawRotatedText(Canvas, Shape, rectF, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
    }
}
