/*
 * Draws a rectangle with a pointer line and a vertical divider, plus its text, for a shape that
 * may be mirrored. The constructor multiplies a mirroring matrix into the canvas transform.
 * CreateBasePath and DrawLabel each rebuild the same points from the shape's adjustments. Each
 * then shifts the rectangle so that no point falls left of or above bounds, but only the path
 * mirrors the points. Both offset blocks must stay in step, or the text drifts off the drawn
 * rectangle.
 */
using System;
using System.Drawing;
using PathFigure = System.Drawing.Drawing2D.GraphicsPath;


internal class FlippedShape6 : ShapeRenderer7
{
    internal FlippedShape6(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
        // Both maps (x, y) to (W - x, H - y): on a 200 by 100 frame, (50, 20) lands at (150, 80).
        // Vertical and Horizontal mirror one axis, and any other Flip value leaves the canvas as
        // it is.
        switch (Shape.Flip)
        {
            case FlipType.Both:
                System.Drawing.Drawing2D.Matrix matrixb = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, Shape.GetFrame().Width, Shape.GetFrame().Height);
                Canvas.MultiplyTransform(matrixb);
                matrixb.Dispose();
                break;
            case FlipType.Vertical:
                var matrixv = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, Shape.GetFrame().Height);
                Canvas.MultiplyTransform(matrixv);
                matrixv.Dispose();
                break;
            case FlipType.Horizontal:
                var matrix = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, Shape.GetFrame().Width, 0);
                Canvas.MultiplyTransform(matrix);
                matrix.Dispose();
                break;
        }
    }

    /// <summary>
    /// Adds the rectangle, then the pointer from (x1, y1) to (x2, y2), then a vertical line at x1
    /// through the full height. Points scale by the shape's own size, while overhang is tested
    /// against bounds.
    /// </summary>
    internal override PathFigure CreateBasePath(RectangleF bounds)
    {
        PathFigure path = new PathFigure();
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float x1 = 0f;
        float x2 = 0f;
        float y1 = 0f;
        float y2 = 0f;
        // Adjustment order is y1, x1, y2, x2, each in 1/100000 of the shape size. Values missing
        // after the first take the defaults. Example: 50000 on width 200 gives x = 100.
        if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
        {
            x1 = (Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
            x2 = (Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(Shape.Adjustments.Values[3]) : -38333f) / 100000f * Shape.GetWidth();
            y1 = Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f * Shape.GetHeight();
            y2 = (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 112500f) / 100000f * Shape.GetHeight();
        }
        else
        {
            // With no adjustments, a 120 by 80 shape gives x1 about -10, x2 about -46, y1 15 and
            // y2 90, so the pointer runs out to the left and below.
            x1 = -0.08333f * Shape.GetWidth();
            x2 = -0.38333f * Shape.GetWidth();
            y1 = 0.1875f * Shape.GetHeight();
            y2 = 1.125f * Shape.GetHeight();
        }

        float minX = x1 > x2 ? x2 : x1;
        float maxX = x1 < x2 ? x2 : x1;
        float minY = y1 > y2 ? y2 : y1;
        float maxY = y1 < y2 ? y2 : y1;
        float offsetX = 0f;
        float flippedOffsetX = 0f;
        float offsetY = 0f;
        float flippedOffsetY = 0f;
        // With those defaults minX is about -46, so offsetX is about 46: the rectangle moves 46
        // right and the pointer tip lands on bounds.X. The flipped offsets hold overhang past the
        // right or bottom, which mirroring turns into overhang on the left or top.
        if (minX < 0f)
        {
            offsetX = -minX;
        }

        if (maxX > width)
        {
            flippedOffsetX = maxX - width;
        }

        if (maxY > height)
        {
            flippedOffsetY = maxY - height;
        }

        if (minY < 0f)
        {
            offsetY = -minY;
        }

        if (Shape.IsFlippedHorizontally())
        {
            // Mirroring is width - x, so x1 of -10 on width 120 becomes 130 and now lies right of
            // the box. The flipped offset takes over here because it measures what mirroring
            // pushes past the left edge.
            x1 = -x1 + width;
            x2 = -x2 + width;
            offsetX = flippedOffsetX;
        }

        if (Shape.IsFlippedVertically())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            offsetY = flippedOffsetY;
        }

        RectangleF rectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
        path.AddRectangle(rectangleF);
        path.AddLine(left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
        // StartFigure keeps the divider from being joined to the end of the pointer line.
        path.StartFigure();
        path.AddLine(left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
        return path;
    }

    /// <summary>
    /// Repeats the offsets of CreateBasePath but leaves the points unmirrored, since only the
    /// shifted rectangle is needed as the text box.
    /// </summary>
    internal override void DrawLabel()
    {
        float left = Shape.GetLeft();
        float top = Shape.GetTop();
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();
        float x1 = 0f;
        float x2 = 0f;
        float y1 = 0f;
        float y2 = 0f;
        if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
        {
            x1 = (Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
            x2 = (Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(Shape.Adjustments.Values[3]) : -38333f) / 100000f * Shape.GetWidth();
            y1 = Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f * Shape.GetHeight();
            y2 = (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 112500f) / 100000f * Shape.GetHeight();
        }
        else
        {
            x1 = -0.08333f * Shape.GetWidth();
            x2 = -0.38333f * Shape.GetWidth();
            y1 = 0.1875f * Shape.GetHeight();
            y2 = 1.125f * Shape.GetHeight();
        }

        float minX = x1 > x2 ? x2 : x1;
        float maxX = x1 < x2 ? x2 : x1;
        float minY = y1 > y2 ? y2 : y1;
        float maxY = y1 < y2 ? y2 : y1;
        float offsetX = 0f;
        float flippedOffsetX = 0f;
        float offsetY = 0f;
        float flippedOffsetY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }

        if (maxX > width)
        {
            flippedOffsetX = maxX - width;
        }

        if (maxY > height)
        {
            flippedOffsetY = maxY - height;
        }

        if (minY < 0f)
        {
            offsetY = -minY;
        }

        if (Shape.IsFlippedHorizontally())
        {
            offsetX = flippedOffsetX;
        }

        if (Shape.IsFlippedVertically())
        {
            offsetY = flippedOffsetY;
        }

        RectangleF rectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
        // When the line's IsVisible is false, the box shrinks by half of Scale() on every side. A
        // scale of 2 trims 1 from each edge and 2 from width and height.
        if (!Shape.GetLine().IsVisible)
        {
            rectangleF.Inflate(-(Shape.GetLine().Scale() / 2f), -(Shape.GetLine().Scale() / 2f));
        }

        float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
        // Right and Distributed move the box right by the font padding without narrowing it. Left
        // and Justify keep the left edge and cut the width instead, and other alignments get no
        // padding.
        if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || Shape.GetHorizontalAlignment() == ShapeStyleKind.Distributed)
        {
            rectangleF.X += padding;
        }
        else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || Shape.GetHorizontalAlignment() == ShapeStyleKind.Justify)
        {
            rectangleF.Width -= padding;
        }

        float insetX = 0f;
        float insetY = 0f;
        // The inset moves the box left and up without changing its size, and only when the
        // shape is inside a group (its parent's kind is 0, Group).
        if (Shape.parent != null && Shape.parent.Kind == 0)
        {
            ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
        }

        rectangleF.X -= insetX;
        rectangleF.Y -= insetY;
        CapRenderer.DrawRotatedText(Canvas, Shape, rectangleF, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
    }
}
