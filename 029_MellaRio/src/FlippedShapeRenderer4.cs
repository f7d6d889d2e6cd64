/// <summary>
/// Draws a filled rectangular box with a two-segment line and a vertical line attached to it, then
/// its text. The constructor multiplies a mirror matrix, chosen by the shape's flip setting, into
/// the canvas transform. DrawShape first works out three points, either from adjustment values or
/// from fixed defaults. It then shifts the box so that no point falls left of or above the shape's
/// left/top corner, fills the box, strokes the lines and finally calls DrawLabel. DrawLabel repeats
/// the same point and shift arithmetic so the text rectangle lands on the same shifted box, then
/// narrows it for the outline, font padding and insets before drawing the text.
/// </summary>
class FlippedShapeRenderer4 : ShapeRenderer7 {
    internal FlippedShapeRenderer4(Canvas canvas, float offsetX, float offsetY, ShapeStyle5 shape) : base(canvas, offsetX, offsetY, shape) {
        // Each matrix maps x to W - x and/or y to H - y, where W and H are the bounds' width and
        // height. For example, with a width of 100, x = 30 becomes 70. Any other flip value leaves
        // the canvas transform unchanged.
        switch (Shape.Flip)
        {
            case FlipType.Both:
                System.Drawing.Drawing2D.Matrix bothFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, Shape.GetBounds().Width, Shape.GetBounds().Height);
                Canvas.MultiplyTransform(bothFlip);
                bothFlip.Dispose();
                break;
            case FlipType.Vertical:
                System.Drawing.Drawing2D.Matrix verticalFlip = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, Shape.GetBounds().Height);
                Canvas.MultiplyTransform(verticalFlip);
                verticalFlip.Dispose();
                break;
            case FlipType.Horizontal:
                System.Drawing.Drawing2D.Matrix horizontalFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, Shape.GetBounds().Width, 0f);
                Canvas.MultiplyTransform(horizontalFlip);
                horizontalFlip.Dispose();
                break;
        }
    }

    internal override void DrawShape()
    {
        System.Drawing.Drawing2D.GraphicsPath fillPath;
        float left;
        float top;
        float width;
        float height;
        float x3;
        float y3;
        float x1;
        float y1;
        float x2;
        float y2;
        System.Drawing.Drawing2D.GraphicsPath brushPath;
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF();
        System.Drawing.Brush brush = null;
        System.Drawing.Pen pen = null;
        fillPath = new System.Drawing.Drawing2D.GraphicsPath();
        left = Shape.GetLeft();
        top = Shape.GetTop();
        width = Shape.GetWidth();
        height = Shape.GetHeight();
        x3 = 0f;
        y3 = 0f;
        x1 = 0f;
        y1 = 0f;
        x2 = 0f;
        y2 = 0f;
        if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
        {
            // Adjustment values are in 1/100000 of the shape size (entries missing after the first
            // take the defaults), read in (y, x) pairs for the bar point, the elbow and the tip. For
            // example, 50000 on a 200-wide shape gives x = 100.
            x3 = (Shape.Adjustments.Values.Count > 5 ? System.Convert.ToSingle(Shape.Adjustments.Values[5]) : -46667f) / 100000f * Shape.GetWidth();
            y3 = (Shape.Adjustments.Values.Count > 4 ? System.Convert.ToSingle(Shape.Adjustments.Values[4]) : 112500f) / 100000f * Shape.GetHeight();
            x1 = (Shape.Adjustments.Values.Count > 1 ? System.Convert.ToSingle(Shape.Adjustments.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
            y1 = System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f * Shape.GetHeight();
            x2 = (Shape.Adjustments.Values.Count > 3 ? System.Convert.ToSingle(Shape.Adjustments.Values[3]) : -16667f) / 100000f * Shape.GetWidth();
            y2 = (Shape.Adjustments.Values.Count > 2 ? System.Convert.ToSingle(Shape.Adjustments.Values[2]) : 18750f) / 100000f * Shape.GetHeight();
        }
        else
        {
            // These defaults are the adjustment defaults divided by 100000; for example, -46667
            // becomes -0.46667, so a 200-wide shape gets x3 = -93.33.
            x3 = -0.46667f * Shape.GetWidth();
            y3 = 1.125f * Shape.GetHeight();
            x1 = -0.08333f * Shape.GetWidth();
            y1 = 0.1875f * Shape.GetHeight();
            x2 = -0.16667f * Shape.GetWidth();
            y2 = 0.1875f * Shape.GetHeight();
        }

        // The extent of the three points, measured from the box's own top-left, decides how far
        // the box must move so that every point stays inside the drawn area.
        float minX = System.Math.Min(x2, System.Math.Min(x3, x1));
        float maxX = System.Math.Max(x2, System.Math.Max(x3, x1));
        float minY = System.Math.Min(y2, System.Math.Min(y3, y1));
        float maxY = System.Math.Max(y2, System.Math.Max(y3, y1));
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        // Worked example with the defaults on a 200 x 100 shape: minX = -93.33 gives shiftX =
        // 93.33, so point 3 lands exactly at left. minY = 18.75 needs no shift, and maxY = 112.5
        // gives overflowY = 12.5.
        if (minX < 0f)
        {
            shiftX = -minX;
        }
        if (minY < 0f)
        {
            shiftY = -minY;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        // Mirroring x as width - x turns the old overshoot past the right edge into the new
        // leftmost point, so the shift becomes overflowX instead. With the defaults, x3 becomes
        // 293.33 and overflowX is 0, so the box stays at left and the lines run off to the right.
        if (Shape.IsFlippedHorizontally())
        {
            x3 = -x3 + width;
            x1 = -x1 + width;
            x2 = -x2 + width;
            shiftX = overflowX;
        }
        // The vertical case works the same way. With a height of 100, y3 becomes -12.5, and shiftY
        // = overflowY = 12.5 brings it back to top.
        if (Shape.IsFlippedVertically())
        {
            y3 = -y3 + height;
            y1 = -y1 + height;
            y2 = -y2 + height;
            shiftY = overflowY;
        }

        // The box keeps the shape's size; only its origin moves by the shift.
        bounds = new System.Drawing.RectangleF(left + shiftX, top + shiftY, width, height);
        brushPath = new System.Drawing.Drawing2D.GraphicsPath();
        brushPath.AddRectangle(bounds);
        // The brush is built over the shifted box rectangle so the fill lines up with it. It is
        // created even for an empty fill, but it is only used when the fill is not empty.
        brush = CapRenderer.CreatePathBrush(Shape.GetFill(), brushPath);
        pen = CapRenderer.CreatePen(Shape.GetLine());
        if (!Shape.GetFill().IsEmpty())
        {
            fillPath.AddRectangle(bounds);
            Canvas.FillPath(brush, fillPath);
        }
        // The first segment runs from point 3 to point 2, and the next line continues from point 2
        // to point 1.
        Canvas.DrawLine(pen, left + x3 + shiftX, top + y3 + shiftY, left + x2 + shiftX, top + y2 + shiftY);
        Canvas.DrawLine(pen, left + x2 + shiftX, top + y2 + shiftY, left + x1 + shiftX, top + y1 + shiftY);
        // This line sits at x1 and spans the box's full height from its shifted top; y1 plays no
        // part in it.
        Canvas.DrawLine(pen, left + x1 + shiftX, top + shiftY, left + x1 + shiftX, top + height + shiftY);
        fillPath.Dispose();
        brushPath.Dispose();
        if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush)) brush?.Dispose();
        pen?.Dispose();
        // The label is drawn last so the text lies over the fill and lines.
        DrawLabel();
    }

    internal override void DrawLabel()
    {
        float left;
        float top;
        float width;
        float height;
        float x3;
        float y3;
        float x1;
        float y1;
        float x2;
        float y2;
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF();
        float padding;
        float insetX;
        float insetY;
        left = Shape.GetLeft();
        top = Shape.GetTop();
        width = Shape.GetWidth();
        height = Shape.GetHeight();
        x3 = 0f;
        y3 = 0f;
        x1 = 0f;
        y1 = 0f;
        x2 = 0f;
        y2 = 0f;
        // This arithmetic must match DrawShape exactly, or the text rectangle will drift away from
        // the drawn box.
        if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
        {
            x3 = (Shape.Adjustments.Values.Count > 5 ? System.Convert.ToSingle(Shape.Adjustments.Values[5]) : -46667f) / 100000f * Shape.GetWidth();
            y3 = (Shape.Adjustments.Values.Count > 4 ? System.Convert.ToSingle(Shape.Adjustments.Values[4]) : 112500f) / 100000f * Shape.GetHeight();
            x1 = (Shape.Adjustments.Values.Count > 1 ? System.Convert.ToSingle(Shape.Adjustments.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
            y1 = System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f * Shape.GetHeight();
            x2 = (Shape.Adjustments.Values.Count > 3 ? System.Convert.ToSingle(Shape.Adjustments.Values[3]) : -16667f) / 100000f * Shape.GetWidth();
            y2 = (Shape.Adjustments.Values.Count > 2 ? System.Convert.ToSingle(Shape.Adjustments.Values[2]) : 18750f) / 100000f * Shape.GetHeight();
        }
        else
        {
            x3 = -0.46667f * Shape.GetWidth();
            y3 = 1.125f * Shape.GetHeight();
            x1 = -0.08333f * Shape.GetWidth();
            y1 = 0.1875f * Shape.GetHeight();
            x2 = -0.16667f * Shape.GetWidth();
            y2 = 0.1875f * Shape.GetHeight();
        }

        float minX = System.Math.Min(x2, System.Math.Min(x3, x1));
        float maxX = System.Math.Max(x2, System.Math.Max(x3, x1));
        float minY = System.Math.Min(y2, System.Math.Min(y3, y1));
        float maxY = System.Math.Max(y2, System.Math.Max(y3, y1));
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            shiftX = -minX;
        }
        if (minY < 0f)
        {
            shiftY = -minY;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        // The points are not mirrored here because only the shift matters for placing the text. It
        // is picked the same way DrawShape picks it after mirroring.
        if (Shape.IsFlippedHorizontally())
        {
            shiftX = overflowX;
        }
        if (Shape.IsFlippedVertically())
        {
            shiftY = overflowY;
        }

        textBounds = new System.Drawing.RectangleF(left + shiftX, top + shiftY, width, height);
        if (!Shape.GetLine().IsEmpty())
        {
            // The rectangle shrinks by half the line weight on every side, keeping the text inside
            // the stroke. A weight of 4 turns a width of 200 into 196.
            textBounds.Inflate(-(Shape.GetLine().GetWeight() / 2f), -(Shape.GetLine().GetWeight() / 2f));
        }
        padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
        ShapeStyleKind alignment = Shape.GetHorizontalAlignment();
        // Left alignments move X right by the padding without reducing the width, so the right
        // edge moves as well. Right alignments reduce only the width, and any other alignment
        // leaves the rectangle as it is.
        if (alignment == ShapeStyleKind.TopLeft || alignment == ShapeStyleKind.BottomLeft)
        {
            textBounds.X += padding;
        }
        else if (alignment == ShapeStyleKind.TopRight || alignment == ShapeStyleKind.BottomRight)
        {
            textBounds.Width -= padding;
        }
        insetX = 0f;
        insetY = 0f;
        // Insets apply only to a shape inside a group (its parent's kind is 0, Group). Otherwise they stay zero and the bounds are
        // unchanged.
        if (Shape.parent != null && Shape.parent.Kind == 0)
        {
            ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
        }
        // Subtracting the insets moves the text rectangle left and up; when they are zero, nothing
        // changes.
        textBounds.X -= insetX;
        textBounds.Y -= insetY;
        CapRenderer.DrawRotatedText(Canvas, Shape, textBounds, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetTextColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
    }
}
