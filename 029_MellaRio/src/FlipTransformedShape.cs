/*
 * Builds the outline and label for a shape made of a rectangle, three line segments joining four
 * points set by adjust values, and a vertical line. The constructor mirrors the canvas transform
 * according to FlipMode before anything is drawn. CreateBasePath and DrawLabel each recompute the
 * same four points and find how far they reach outside the shape's box. Each then shifts its
 * result by that overflow, so the label box lands where the outline's rectangle is drawn. Both
 * also mirror the points when the shape reports a horizontal or vertical flip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlipTransformedShape : ShapeRenderer7
{
    internal FlipTransformedShape(Canvas canvas, float rotateAngle, float defaultRotateAngle,
        ShapeStyle5 shape)
        : base(canvas, rotateAngle, defaultRotateAngle, shape)
    {
        // Each matrix maps the box onto itself, with W and H taken from Shape.Bounds(). Mode 3
        // sends (x, y) to (W - x, H - y), mode 2 sends y to H - y, and mode 4 sends x to W - x.
        // For a 200 by 100 box, mode 3 moves (10, 20) to (190, 80). Any other FlipMode leaves the
        // canvas transform as it was.
        if (Shape.FlipMode == 3)
        {
            var matrix = new Matrix(-1, 0, 0, -1, Shape.Bounds().Width, Shape.Bounds().Height);
            Canvas.MultiplyTransform(matrix);
            // The GDI+ matrix is released as soon as it has been handed to the canvas.
            matrix.Dispose();
        }
        else if (Shape.FlipMode == 2)
        {
            var matrix = new Matrix(1, 0, 0, -1, 0, Shape.Bounds().Height);
            Canvas.MultiplyTransform(matrix);
            matrix.Dispose();
        }
        else if (Shape.FlipMode == 4)
        {
            var matrix = new Matrix(-1, 0, 0, 1, Shape.Bounds().Width, 0);
            Canvas.MultiplyTransform(matrix);
            matrix.Dispose();
        }
    }

    /// <summary>
    /// Returns the shape's rectangle followed by four separate open lines. The rectangle keeps
    /// rect's size but is moved right and down by the overflow computed below. That shift brings
    /// points with negative coordinates to or past rect's corner.
    /// </summary>
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        float leftMin, leftMax, rightMin, rightMax, topMin, topMax, bottomMin, bottomMax,
            minX, maxX, minY, maxY,
            bottomConstraint,
            topConstraint, rightConstraint, leftConstraint;
        RectangleF rect2;

        var graphicsPath = new GraphicsPath();
        var xAdjust = rect.X;
        var yAdjust = rect.Y;
        var width = rect.Width;
        var height = rect.Height;
        leftMin = 0f;
        leftMax = 0;
        rightMin = 0;
        rightMax = 0;
        topMin = 0;
        topMax = 0;
        bottomMin = 0;
        bottomMax = 0;
        // Missing adjust values after the first take the defaults. Each value is in 1/100000 of a
        // side, so 50000 on a 200-wide shape gives 100.
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
        {
            // The names pair up oddly: each *Min holds a point's x, scaled by Shape.Width(), and
            // each *Max holds its y, scaled by Shape.Height(). Adjust values come in (y, x) pairs:
            // indices 0 and 1 give the left point, 2 and 3 the right, 4 and 5 the top, and 6 and 7
            // the bottom.
            leftMin = (Shape.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : -8333f) / 100000f * Shape.Width();
            leftMax = Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f * Shape.Height();
            rightMin = (Shape.Geometry.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValues[3]) : -16667f) / 100000f * Shape.Width();
            rightMax = (Shape.Geometry.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValues[2]) : 18750f) / 100000f * Shape.Height();
            topMin = (Shape.Geometry.AdjustValues.Count > 5 ? Convert.ToSingle(Shape.Geometry.AdjustValues[5]) : -16667f) / 100000f * Shape.Width();
            topMax = (Shape.Geometry.AdjustValues.Count > 4 ? Convert.ToSingle(Shape.Geometry.AdjustValues[4]) : 100000f) / 100000f * Shape.Height();
            bottomMin = (Shape.Geometry.AdjustValues.Count > 7 ? Convert.ToSingle(Shape.Geometry.AdjustValues[7]) : -8918f) / 100000f * Shape.Width();
            bottomMax = (Shape.Geometry.AdjustValues.Count > 6 ? Convert.ToSingle(Shape.Geometry.AdjustValues[6]) : 112963f) / 100000f * Shape.Height();
        }
        else
        {
            // These match the fallbacks above. On a 200 by 100 shape they give left (-16.67,
            // 18.75), right (-33.33, 18.75), top (-33.33, 100) and bottom (-17.84, 112.96).
            leftMin = -0.08333f * Shape.Width();
            leftMax = 0.1875f * Shape.Height();
            rightMin = -0.16667f * Shape.Width();
            rightMax = 0.1875f * Shape.Height();
            topMin = -0.16667f * Shape.Width();
            topMax = 1.0f * Shape.Height();
            bottomMin = -0.08918f * Shape.Width();
            bottomMax = 1.12963f * Shape.Height();
        }

        // The next four blocks reduce to the minimum and maximum of the four x values and of the
        // four y values. Each compares top with the smaller or larger of left and right, then
        // checks bottom. With the defaults above, minX = -33.33, maxX = -16.67, minY = 18.75 and
        // maxY = 112.96.
        if (topMin > (leftMin > rightMin ? rightMin : leftMin))
        {
            minX = (leftMin > rightMin ? rightMin : leftMin);
        }
        else
        {
            minX = topMin;
        }

        if (bottomMin < minX)
        {
            minX = bottomMin;
        }

        if (topMin < (leftMin < rightMin ? rightMin : leftMin))
        {
            maxX = (leftMin < rightMin ? rightMin : leftMin);
        }
        else
        {
            maxX = topMin;
        }

        if (bottomMin > maxX)
        {
            maxX = bottomMin;
        }

        if (topMax > (leftMax > rightMax ? rightMax : leftMax))
        {
            minY = (leftMax > rightMax ? rightMax : leftMax);
        }
        else
        {
            minY = topMax;
        }

        if (bottomMax < minY)
        {
            minY = bottomMax;
        }

        if (topMax < (leftMax < rightMax ? rightMax : leftMax))
        {
            maxY = (leftMax < rightMax ? rightMax : leftMax);
        }
        else
        {
            maxY = topMax;
        }

        if (bottomMax > maxY)
        {
            maxY = bottomMax;
        }

        // Each constraint is how far the points reach past one side of the box, or 0 if they stay
        // inside. With the defaults above, leftConstraint = 33.33, rightConstraint = 0,
        // topConstraint = 0 and bottomConstraint = 12.96.
        if (minX < 0)
        {
            leftConstraint = -minX;
        }
        else
        {
            leftConstraint = 0;
        }

        if (maxX > width)
        {
            rightConstraint = maxX - width;
        }
        else
        {
            rightConstraint = 0;
        }

        if (maxY > height)
        {
            bottomConstraint = maxY - height;
        }
        else
        {
            bottomConstraint = 0;
        }

        if (minY < 0)
        {
            topConstraint = -minY;
        }
        else
        {
            topConstraint = 0;
        }

        // Mirroring x across the box turns overflow on the right into overflow on the left, so the
        // left shift takes rightConstraint. For example, with width 200 an x of -33.33 becomes
        // 233.33.
        if (Shape.IsFlippedHorizontally())
        {
            leftMin = -leftMin + width;
            rightMin = -rightMin + width;
            topMin = -topMin + width;
            bottomMin = -bottomMin + width;
            leftConstraint = rightConstraint;
        }

        // Same mirroring for y: each y becomes height - y, and overflow below the box becomes the
        // shift from the top.
        if (Shape.IsFlippedVertically())
        {
            leftMax = -leftMax + height;
            rightMax = -rightMax + height;
            topMax = -topMax + height;
            bottomMax = -bottomMax + height;
            topConstraint = bottomConstraint;
        }

        // Both offsets are added to every coordinate, so the rectangle and the lines move
        // together.
        rect2 = new RectangleF(xAdjust + leftConstraint, yAdjust + topConstraint, width, height);
        graphicsPath.AddRectangle(rect2);

        // The segments run from the left point to the right point, then to the top point, then to
        // the bottom point. StartFigure makes each following segment its own open figure instead
        // of extending one connected polyline.
        graphicsPath.AddLine(xAdjust + leftMin + leftConstraint, yAdjust + leftMax + topConstraint,
            xAdjust + rightMin + leftConstraint, yAdjust + rightMax + topConstraint);
        graphicsPath.StartFigure();
        graphicsPath.AddLine(xAdjust + rightMin + leftConstraint, yAdjust + rightMax + topConstraint,
            xAdjust + topMin + leftConstraint, yAdjust + topMax + topConstraint);
        graphicsPath.StartFigure();
        graphicsPath.AddLine(xAdjust + topMin + leftConstraint, yAdjust + topMax + topConstraint,
            xAdjust + bottomMin + leftConstraint, yAdjust + bottomMax + topConstraint);
        graphicsPath.StartFigure();
        // The last figure is a vertical line at the left point's x, spanning the rectangle's full
        // height, with the same offsets applied.
        graphicsPath.AddLine(xAdjust + leftMin + leftConstraint, yAdjust + topConstraint,
            xAdjust + leftMin + leftConstraint, yAdjust + height + topConstraint);
        return graphicsPath;
    }

    /// <summary>
    /// Repeats CreateBasePath's point and overflow steps, using Shape.X(), Y(), Width() and
    /// Height() instead of a passed rect. It then narrows the shifted box for text and passes it to
    /// CapRenderer.DrawRotatedText. The point math must be changed in both methods to keep the text
    /// on the rectangle.
    /// </summary>
    internal override void DrawLabel()
    {
        float leftMin, leftMax, rightMin, rightMax, topMin, topMax, bottomMin, bottomMax;
        float minX, maxX, minY, maxY;
        float bottomConstraint, rightConstraint, topConstraint, leftConstraint;
        float padding, insetX, insetY;
        RectangleF rect2;
        var x = Shape.X();
        var y = Shape.Y();
        var width = Shape.Width();
        var height = Shape.Height();
        leftMin = 0f;
        leftMax = 0f;
        rightMin = 0f;
        rightMax = 0f;
        topMin = 0f;
        topMax = 0f;
        bottomMin = 0f;
        bottomMax = 0f;
        // Uses the same adjust-value layout and defaults as CreateBasePath: x values come from odd
        // indices times width, and y values from even indices times height.
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
        {
            leftMin = (Shape.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : -8333f) / 100000f * Shape.Width();
            leftMax = Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f * Shape.Height();
            rightMin = (Shape.Geometry.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValues[3]) : -16667f) / 100000f * Shape.Width();
            rightMax = (Shape.Geometry.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValues[2]) : 18750f) / 100000f * Shape.Height();
            topMin = (Shape.Geometry.AdjustValues.Count > 5 ? Convert.ToSingle(Shape.Geometry.AdjustValues[5]) : -16667f) / 100000f * Shape.Width();
            topMax = (Shape.Geometry.AdjustValues.Count > 4 ? Convert.ToSingle(Shape.Geometry.AdjustValues[4]) : 100000f) / 100000f * Shape.Height();
            bottomMin = (Shape.Geometry.AdjustValues.Count > 7 ? Convert.ToSingle(Shape.Geometry.AdjustValues[7]) : -8918f) / 100000f * Shape.Width();
            bottomMax = (Shape.Geometry.AdjustValues.Count > 6 ? Convert.ToSingle(Shape.Geometry.AdjustValues[6]) : 112963f) / 100000f * Shape.Height();
        }
        else
        {
            leftMin = -0.08333f * Shape.Width();
            leftMax = 0.1875f * Shape.Height();
            rightMin = -0.16667f * Shape.Width();
            rightMax = 0.1875f * Shape.Height();
            topMin = -0.16667f * Shape.Width();
            topMax = 1.0f * Shape.Height();
            bottomMin = -0.08918f * Shape.Width();
            bottomMax = 1.12963f * Shape.Height();
        }

        // Finds the minimum and maximum of the x and y values, exactly as CreateBasePath does.
        if (topMin > (leftMin > rightMin ? rightMin : leftMin))
        {
            minX = (leftMin > rightMin ? rightMin : leftMin);
        }
        else
        {
            minX = topMin;
        }

        if (bottomMin < minX)
        {
            minX = bottomMin;
        }

        if (topMin < (leftMin < rightMin ? rightMin : leftMin))
        {
            maxX = (leftMin < rightMin ? rightMin : leftMin);
        }
        else
        {
            maxX = topMin;
        }

        if (bottomMin > maxX)
        {
            maxX = bottomMin;
        }

        if (topMax > (leftMax > rightMax ? rightMax : leftMax))
        {
            minY = (leftMax > rightMax ? rightMax : leftMax);
        }
        else
        {
            minY = topMax;
        }

        if (bottomMax < minY)
        {
            minY = bottomMax;
        }

        if (topMax < (leftMax < rightMax ? rightMax : leftMax))
        {
            maxY = (leftMax < rightMax ? rightMax : leftMax);
        }
        else
        {
            maxY = topMax;
        }

        if (bottomMax > maxY)
        {
            maxY = bottomMax;
        }

        // Overflow past each side of the box. The flips below change which overflow becomes the
        // left and top shift; the mirrored points themselves are not used for the label.
        if (minX < 0)
        {
            leftConstraint = -minX;
        }
        else
        {
            leftConstraint = 0;
        }

        if (maxX > width)
        {
            rightConstraint = maxX - width;
        }
        else
        {
            rightConstraint = 0;
        }

        if (maxY > height)
        {
            bottomConstraint = maxY - height;
        }
        else
        {
            bottomConstraint = 0;
        }

        if (minY < 0)
        {
            topConstraint = -minY;
        }
        else
        {
            topConstraint = 0;
        }

        if (Shape.IsFlippedHorizontally())
        {
            leftMin = -leftMin + width;
            rightMin = -rightMin + width;
            topMin = -topMin + width;
            bottomMin = -bottomMin + width;
            leftConstraint = rightConstraint;
        }

        if (Shape.IsFlippedVertically())
        {
            leftMax = -leftMax + height;
            rightMax = -rightMax + height;
            topMax = -topMax + height;
            bottomMax = -bottomMax + height;
            topConstraint = bottomConstraint;
        }

        // Only the box's position depends on the points; its size stays the shape's width and
        // height.
        rect2 = new RectangleF(x + leftConstraint, y + topConstraint, width, height);
        // A visible outline takes half its stroke width off each side, so the text sits inside the
        // stroke. For example, a 4-wide line shrinks a 200 by 100 box to 196 by 96.
        if (!Shape.GetLine().IsNone())
        {
            rect2.Inflate(-(Shape.GetLine().GetWidth() / 2f), -(Shape.GetLine().GetWidth() / 2f));
        }

        // Left and Justify move the box's left edge right by the padding without narrowing it.
        // Right and Distributed narrow the box from the right. Other alignments leave it
        // unchanged.
        padding = CapRenderer.MeasureFontPadding(Shape.Font());
        if (Shape.HorizontalAlign == ShapeStyleKind.Left ||
            Shape.HorizontalAlign == ShapeStyleKind.Justify)
        {
            rect2.X += padding;
        }
        else if (Shape.HorizontalAlign == ShapeStyleKind.Right ||
                 Shape.HorizontalAlign == ShapeStyleKind.Distributed)
        {
            rect2.Width -= padding;
        }

        insetX = 0f;
        insetY = 0f;
        // Text insets are applied only for a shape inside a group (its parent's kind is 0, Group); otherwise both stay
        // zero.
        if (Shape.parent != null && Shape.parent.Kind == 0)
        {
            GetTextInset(Shape, out insetX, out insetY);
        }

        // Subtracting the insets moves the box left and up. Both insets stay zero unless the group
        // branch ran.
        rect2.X -= insetX;
        rect2.Y -= insetY;
        CapRenderer.DrawRotatedText(Canvas, Shape, rect2, Shape.Text(), Shape.WrapMode, Shape.Font(),
            Shape.TextColor(), Shape.HorizontalAlign, Shape.VerticalAlign);
    }
}
