/*
 * Draws a rectangle with a three-segment line and a vertical line, whose four points are fractions
 * of the content size taken from adjust values, and then draws the shape's text inside the
 * rectangle. The constructor flips the drawing target according to FlipMode before anything is
 * drawn. CreatePath and RenderContent repeat the same point and shift calculation, so the text box
 * lands where the outline rectangle goes when the bounds equal the content size. A change to one
 * calculation needs the same change in the other.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape : ShapeRenderer3
{
    internal FlippedShape(Canvas renderContext, float left, float top, LayoutItem item)
        : base(renderContext, left, top, item)
    {
        // Each flip negates an axis and translates by the draw bounds size so the drawing stays in
        // place: with width 200, x 50 maps to 150. Mode 1 and any unlisted value leave the
        // transform unchanged.
        switch (Shape.FlipMode)
        {
            case 3:
                Matrix bothFlip = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
                Target.MultiplyTransform(bothFlip);
                // The matrix is a local that is disposed as soon as it has been multiplied in.
                bothFlip.Dispose();
                break;
            case 2:
                Matrix verticalFlip = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
                Target.MultiplyTransform(verticalFlip);
                verticalFlip.Dispose();
                break;
            case 4:
                Matrix horizontalFlip = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
                Target.MultiplyTransform(horizontalFlip);
                horizontalFlip.Dispose();
                break;
        }
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float x1, y1, x2, y2, x3, y3, x4, y4;
        // Adjust values come in y,x pairs: even indexes scale the content height and odd indexes
        // scale the content width. The branch indexes up to 7; values missing after the first
        // take the defaults.
        if (Shape.placement != null && Shape.placement.AdjustValues.Count > 0)
        {
            x1 = (Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.placement.AdjustValues[1]) : -8333f) / 100000f * Shape.ContentWidth();
            // Example: a first value of 18750 with content height 80 gives y1 15; with no second
            // value, x1 is -0.08333 of the width, which is -10 for width 120.
            y1 = Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f * Shape.ContentHeight();
            x2 = (Shape.placement.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.placement.AdjustValues[3]) : -16667f) / 100000f * Shape.ContentWidth();
            y2 = (Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.placement.AdjustValues[2]) : 18750f) / 100000f * Shape.ContentHeight();
            x3 = (Shape.placement.AdjustValues.Count > 5 ? Convert.ToSingle(Shape.placement.AdjustValues[5]) : -16667f) / 100000f * Shape.ContentWidth();
            y3 = (Shape.placement.AdjustValues.Count > 4 ? Convert.ToSingle(Shape.placement.AdjustValues[4]) : 100000f) / 100000f * Shape.ContentHeight();
            x4 = (Shape.placement.AdjustValues.Count > 7 ? Convert.ToSingle(Shape.placement.AdjustValues[7]) : -8918f) / 100000f * Shape.ContentWidth();
            y4 = (Shape.placement.AdjustValues.Count > 6 ? Convert.ToSingle(Shape.placement.AdjustValues[6]) : 112963f) / 100000f * Shape.ContentHeight();
        }
        else
        {
            // These defaults match the fallbacks in the branch above: -8333 becomes -0.08333 and
            // 112963 becomes 1.12963 of the content height.
            x1 = -0.08333f * Shape.ContentWidth();
            y1 = 0.1875f * Shape.ContentHeight();
            x2 = -0.16667f * Shape.ContentWidth();
            y2 = 0.1875f * Shape.ContentHeight();
            x3 = -0.16667f * Shape.ContentWidth();
            y3 = 1f * Shape.ContentHeight();
            x4 = -0.08918f * Shape.ContentWidth();
            y4 = 1.12963f * Shape.ContentHeight();
        }

        // The extents of the four points decide how far the rectangle moves so points left of or
        // above it still fit; with defaults and a 120 by 80 content size, minX is -20 and maxY is
        // about 90.37.
        float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
        float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
        float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
        float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);
        float shiftX = 0f;
        float overflowX = 0f;
        float shiftY = 0f;
        float overflowY = 0f;
        // A negative x moves the whole drawing right by that amount, which is shiftX 20 in the
        // example. Overflow past the right or bottom edge is only recorded here.
        if (minX < 0f)
        {
            shiftX = -minX;
        }
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        // In the example, maxY 90.37 exceeds height 80, so overflowY is about 10.37.
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0f)
        {
            shiftY = -minY;
        }
        // When IsFrozen, x is mirrored about the width and the shift becomes the right-edge
        // overflow measured before mirroring; for width 120, x2 -20 becomes 140.
        if (Shape.IsFrozen())
        {
            x1 = -x1 + width;
            x2 = -x2 + width;
            x3 = -x3 + width;
            x4 = -x4 + width;
            shiftX = overflowX;
        }
        // IsHidden does the same for y about the height, so the bottom overflow becomes the top
        // shift.
        if (Shape.IsHidden())
        {
            y1 = -y1 + height;
            y2 = -y2 + height;
            y3 = -y3 + height;
            y4 = -y4 + height;
            shiftY = overflowY;
        }

        // The rectangle and every line share the same shift, so the points keep their place
        // relative to the box.
        path.AddRectangle(new RectangleF(left + shiftX, top + shiftY, width, height));
        path.AddLine(left + x1 + shiftX, top + y1 + shiftY, left + x2 + shiftX, top + y2 + shiftY);
        // StartFigure between the segments keeps each one a separate open figure.
        path.StartFigure();
        path.AddLine(left + x2 + shiftX, top + y2 + shiftY, left + x3 + shiftX, top + y3 + shiftY);
        path.StartFigure();
        path.AddLine(left + x3 + shiftX, top + y3 + shiftY, left + x4 + shiftX, top + y4 + shiftY);
        path.StartFigure();
        // The last line is vertical at x1 and spans the rectangle's full height from its top edge.
        path.AddLine(left + x1 + shiftX, top + shiftY, left + x1 + shiftX, top + height + shiftY);
        return path;
    }

    /// <summary>
    /// Recomputes the points only to find the shift used in CreatePath; the points are not mirrored
    /// here because the mirrored case takes its shift from the overflow values alone.
    /// </summary>
    internal override void RenderContent()
    {
        // Unlike CreatePath, the box comes from the shape's offsets and content size rather than
        // from passed bounds.
        float left = Shape.OffsetX();
        float top = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        float x1, y1, x2, y2, x3, y3, x4, y4;
        if (Shape.placement != null && Shape.placement.AdjustValues.Count > 0)
        {
            x1 = (Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.placement.AdjustValues[1]) : -8333f) / 100000f * Shape.ContentWidth();
            y1 = Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f * Shape.ContentHeight();
            x2 = (Shape.placement.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.placement.AdjustValues[3]) : -16667f) / 100000f * Shape.ContentWidth();
            y2 = (Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.placement.AdjustValues[2]) : 18750f) / 100000f * Shape.ContentHeight();
            x3 = (Shape.placement.AdjustValues.Count > 5 ? Convert.ToSingle(Shape.placement.AdjustValues[5]) : -16667f) / 100000f * Shape.ContentWidth();
            y3 = (Shape.placement.AdjustValues.Count > 4 ? Convert.ToSingle(Shape.placement.AdjustValues[4]) : 100000f) / 100000f * Shape.ContentHeight();
            x4 = (Shape.placement.AdjustValues.Count > 7 ? Convert.ToSingle(Shape.placement.AdjustValues[7]) : -8918f) / 100000f * Shape.ContentWidth();
            y4 = (Shape.placement.AdjustValues.Count > 6 ? Convert.ToSingle(Shape.placement.AdjustValues[6]) : 112963f) / 100000f * Shape.ContentHeight();
        }
        else
        {
            x1 = -0.08333f * Shape.ContentWidth();
            y1 = 0.1875f * Shape.ContentHeight();
            x2 = -0.16667f * Shape.ContentWidth();
            y2 = 0.1875f * Shape.ContentHeight();
            x3 = -0.16667f * Shape.ContentWidth();
            y3 = 1f * Shape.ContentHeight();
            x4 = -0.08918f * Shape.ContentWidth();
            y4 = 1.12963f * Shape.ContentHeight();
        }

        float minX = Math.Min(Math.Min(Math.Min(x1, x2), x3), x4);
        float maxX = Math.Max(Math.Max(Math.Max(x1, x2), x3), x4);
        float minY = Math.Min(Math.Min(Math.Min(y1, y2), y3), y4);
        float maxY = Math.Max(Math.Max(Math.Max(y1, y2), y3), y4);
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

        RectangleF textBounds = new RectangleF(left + shiftX, top + shiftY, width, height);
        // Padding pulls every side in by half the padding width, so 10 of padding makes the box 10
        // narrower and 10 shorter.
        if (!Shape.PaddingCalc().IsEmpty())
        {
            textBounds.Inflate(-(Shape.PaddingCalc().GetWidth() / 2f), -(Shape.PaddingCalc().GetWidth() / 2f));
        }
        float indent = GeometryHelper3.GetTextIndent(Shape.Font());
        // Left alignments move the box right by the font indent and keep its width; right
        // alignments shrink the width by that indent. Other alignments are left as they are.
        if (Shape.Alignment() == ShapeKind2.TopLeft || Shape.Alignment() == ShapeKind2.BottomLeft)
        {
            textBounds.X += indent;
        }
        else if (Shape.Alignment() == ShapeKind2.TopRight || Shape.Alignment() == ShapeKind2.BottomRight)
        {
            textBounds.Width -= indent;
        }
        GeometryHelper3.DrawText(Target, Shape, textBounds, Shape.Text(), Shape.Orientation(),
            Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}
