/*
 * Draws a rectangular callout box with a straight leader line whose end points come from the
 * shape's adjustment values, given in 1/100000 of the shape's width or height. The constructor
 * first multiplies a mirror transform onto the canvas for flip modes 2 to 4. CreateBasePath then
 * builds the box and line, and DrawLabel places text over the same box. Both methods repeat the
 * same end-point and shift calculation, so a change to one must be copied to the other or the text
 * will drift off the outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 带边框的线形标注，支持翻转。
/// </summary>
internal class FlipLayer : ShapeRenderer7
{
    /// <summary>
    /// 构造函数，按翻转方式设置画布变换
    /// </summary>
    internal FlipLayer(Canvas canvas, float x, float y, ShapeStyle5 shape)
        : base(canvas, x, y, shape)
    {
        Matrix flip;
        // Each matrix mirrors one or both axes and translates by the bounds size so the result
        // lands back on the same area: in mode 2 with height 50, y 10 maps to y 40.
        switch (Shape.FlipMode)
        {
            case 2:
                flip = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.GetBounds().Height);
                break;
            case 3:
                flip = new Matrix(-1f, 0f, 0f, -1f, Shape.GetBounds().Width, Shape.GetBounds().Height);
                break;
            case 4:
                flip = new Matrix(-1f, 0f, 0f, 1f, Shape.GetBounds().Width, 0f);
                break;
            default:
                return;
        }
        Canvas.MultiplyTransform(flip);
        flip.Dispose();
    }

    /// <summary>
    /// 生成外框与引线的路径
    /// </summary>
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        float left = rect.X;
        float top = rect.Y;
        float width = rect.Width;
        float height = rect.Height;

        float y1;
        float x1;
        float y2;
        float x2;
        // With no adjustment values, all four coordinates use fixed fractions of the shape size;
        // the else branch falls back to the same fractions for any of the last three values that
        // is missing.
        if (Shape.Adjustments == null || Shape.Adjustments.Values.Count <= 0)
        {
            y1 = 0.1875f * Shape.GetHeight();
            x1 = -0.08333f * Shape.GetWidth();
            y2 = 1.125f * Shape.GetHeight();
            x2 = -0.38333f * Shape.GetWidth();
        }
        else
        {
            // Values are scaled by the shape's own size, not rect's, and give the line's start
            // (x1, y1) and end (x2, y2) relative to the box's top-left corner, possibly outside
            // it.
            y1 = Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f * Shape.GetHeight();
            x1 = (Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
            y2 = (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 112500f) / 100000f * Shape.GetHeight();
            x2 = (Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(Shape.Adjustments.Values[3]) : -38333f) / 100000f * Shape.GetWidth();
        }

        // Example with a 120 by 100 shape and default values: x1 -10, x2 -46, y1 18.75, y2 112.5,
        // so shiftX becomes 46, overflowY 12.5 and shiftY 0.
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
        // Extents were measured before mirroring, so the overflow past the far edge now lies
        // before the near edge and replaces the shift; in the example a horizontal flip gives x1
        // 130, x2 166 and shiftX 0.
        if (Shape.IsFlippedHorizontally())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            shiftX = overflowX;
        }
        if (Shape.IsFlippedVertically())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            shiftY = overflowY;
        }

        // Box and line share one shift, which keeps every point of the path at or right of rect.X
        // and at or below rect.Y.
        path.AddRectangle(new RectangleF(left + shiftX, top + shiftY, width, height));
        path.AddLine(left + x1 + shiftX, top + y1 + shiftY, left + x2 + shiftX, top + y2 + shiftY);
        return path;
    }

    /// <summary>
    /// 绘制文字
    /// </summary>
    internal override void DrawLabel()
    {
        // This uses the shape's own position where CreateBasePath uses its rect argument, and the
        // shift calculation matches it.
        float left = Shape.GetLeft();
        float top = Shape.GetTop();
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();

        float y1;
        float x1;
        float y2;
        float x2;
        // Like CreateBasePath, this uses defaults for a null or empty Values list.
        if (Shape.Adjustments == null || Shape.Adjustments.Values.Count <= 0)
        {
            y1 = 0.1875f * Shape.GetHeight();
            x1 = -0.08333f * Shape.GetWidth();
            y2 = 1.125f * Shape.GetHeight();
            x2 = -0.38333f * Shape.GetWidth();
        }
        else
        {
            y1 = Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f * Shape.GetHeight();
            x1 = (Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
            y2 = (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 112500f) / 100000f * Shape.GetHeight();
            x2 = (Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(Shape.Adjustments.Values[3]) : -38333f) / 100000f * Shape.GetWidth();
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
        // Only the shift matters for the text box, so the end points are not mirrored here.
        if (Shape.IsFlippedHorizontally())
        {
            shiftX = overflowX;
        }
        if (Shape.IsFlippedVertically())
        {
            shiftY = overflowY;
        }

        RectangleF textRect = new RectangleF(left + shiftX, top + shiftY, width, height);
        if (!Shape.Line().IsEmpty())
        {
            textRect.Inflate(-(Shape.Line().GetWidth() / 2f), -(Shape.Line().GetWidth() / 2f));
        }

        float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
        ShapeStyleKind alignment = Shape.GetHorizontalAlignment();
        // Left and distributed text move right by the font padding, while general and right text
        // lose that width on the right; other alignments keep the full box.
        if (alignment == ShapeStyleKind.Left || alignment == ShapeStyleKind.Distributed)
        {
            textRect.X += padding;
        }
        else if (alignment == ShapeStyleKind.General || alignment == ShapeStyleKind.Right)
        {
            textRect.Width -= padding;
        }

        float insetX = 0f;
        float insetY = 0f;
        if (Shape.parent != null && Shape.parent.Kind == 0)
        {
            ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
        }
        textRect.X -= insetX;
        textRect.Y -= insetY;

        CapRenderer.DrawRotatedText(Canvas, Shape, textRect, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
    }
}
