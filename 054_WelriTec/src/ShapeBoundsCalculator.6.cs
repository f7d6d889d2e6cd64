/*
 * Computes the axis-aligned rectangle a shape covers once its outline width and rotation are
 * applied. A non-group shape starts from an origin-based box, taken from the writer's size through
 * the shape's transform or else from the shape's own size. That box is widened by its line or
 * border widths, its four corners are rotated about their centre, and their extent is measured. A
 * group shape instead merges its rotated local box with the group element's bounds and skips the
 * later rotation. Each CalculateBounds call uses a fresh instance, whose min/max fields hold the
 * result of UpdateExtent.
 */
using System.Drawing;

internal class ShapeBoundsCalculator
{
    /// <summary>
    /// Filled only by UpdateExtent, which GetBounds must call before reading these four fields.
    /// </summary>
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    internal static RectangleF CalculateBounds(LayoutWriter writer, GroupElement group)
    {
        ShapeBoundsCalculator calculator = new ShapeBoundsCalculator();
        return calculator.GetBounds(writer, group);
    }

    private RectangleF GetBounds(LayoutWriter writer, GroupElement group)
    {
        PointF[] corners = GetCorners(writer, group);
        // Group corners were already rotated inside GetCorners, so rotating them here would turn
        // them twice.
        if (writer.GetShape().GetShapeType() != WelriTec.Fields.Shape.ShapeType.Group)
        {
            Rotate(writer, corners);
        }
        UpdateExtent(corners);
        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    private static PointF[] GetCorners(LayoutWriter writer, GroupElement group)
    {
        if (writer.GetShape().GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
        {
            RectangleF groupBounds = GetGroupBounds(group);
            PointF[] points = PointMath.ToPoints(GetLocalBounds(writer));
            Rotate(writer, points);
            RectangleF result;
            // The rotated local box only counts when the group bounds are non-empty; otherwise the
            // unrotated local box is returned.
            if (groupBounds == RectangleF.Empty)
            {
                result = GetLocalBounds(writer);
            }
            else
            {
                result = PointMath.Union(groupBounds, PointMath.GetBounds(points));
            }
            return PointMath.ToPoints(result);
        }

        RectangleF bounds = GetLocalBounds(writer);
        DefaultDocumentItem item = (DefaultDocumentItem)writer.GetShape();
        float left = bounds.Left;
        float top = bounds.Top;
        float right = bounds.Right;
        float bottom = bounds.Bottom;
        float topWidth = 0f;
        float bottomWidth = 0f;
        float leftWidth = 0f;
        float rightWidth = 0f;
        ShapeLine2 line = item.GetLine();
        bool hasBorders = BorderHelper.HasBorders(item);
        // A visible line sets all four sides to its width and takes precedence over per-side
        // borders.
        if (line.IsVisible())
        {
            topWidth = (float)line.GetWidth();
            bottomWidth = topWidth;
            leftWidth = topWidth;
            rightWidth = topWidth;
        }
        else if (hasBorders)
        {
            BorderCollection borders = item.GetShapeFormat().GetBorders();
            AttributeValue topBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Top);
            AttributeValue leftBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Left);
            AttributeValue rightBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Right);
            AttributeValue bottomBorder = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Bottom);
            // A side contributes nothing when its border is hidden or the writer skips that side.
            topWidth = (topBorder.IsVisible() && !writer.SkipsTopBorder()) ? topBorder.GetWidth() : 0f;
            bottomWidth = (bottomBorder.IsVisible() && !writer.SkipsBottomBorder()) ? bottomBorder.GetWidth() : 0f;
            leftWidth = (leftBorder.IsVisible() && !writer.SkipsLeftBorder()) ? leftBorder.GetWidth() : 0f;
            rightWidth = (rightBorder.IsVisible() && !writer.SkipsRightBorder()) ? rightBorder.GetWidth() : 0f;
        }

        // The factor follows hasBorders, not which branch set the widths. For a 0..10 box with
        // width 2, borders give -2..12, while a line without borders gives -1..11.
        float factor = hasBorders ? 1f : 0.5f;
        left -= leftWidth * factor;
        top -= topWidth * factor;
        right += rightWidth * factor;
        bottom += bottomWidth * factor;
        PointF[] corners = new PointF[4];
        corners[0] = new PointF(left, top);
        corners[1] = new PointF(right, top);
        corners[2] = new PointF(right, bottom);
        corners[3] = new PointF(left, bottom);
        return corners;
    }

    private static RectangleF GetGroupBounds(GroupElement group)
    {
        RectangleConverter converter = new RectangleConverter();
        return converter.Convert(group);
    }

    private static RectangleF GetLocalBounds(LayoutWriter writer)
    {
        float width;
        float height;
        SizeF size = writer.GetSize();
        // SizeF.IsEmpty is true only when both width and height are zero, so a writer size with
        // one non-zero side still goes through the transform.
        if (!size.IsEmpty)
        {
            ShapeObject2 shape = writer.GetShape();
            RectangleF transformed = shape.GetTransformedBounds(new RectangleF(0f, 0f, size.Width, size.Height));
            width = transformed.Width;
            height = transformed.Height;
        }
        else
        {
            SizeF shapeSize = writer.GetShape().GetSize();
            width = shapeSize.Width;
            height = shapeSize.Height;
        }
        return new RectangleF(0f, 0f, width, height);
    }

    private static void Rotate(LayoutWriter writer, PointF[] points)
    {
        Transform2 transform = new Transform2();
        double angle = writer.GetShape().GetRotation();
        PointF first = points[0];
        PointF third = points[2];
        if (angle != 0d)
        {
            // The pivot is the midpoint of opposite corners 0 and 2, which is the box centre;
            // corners (0,0) and (10,4) give a pivot of (5,2).
            transform.Rotate((float)angle, new PointF(first.X + (third.X - first.X) * 0.5f, first.Y + (third.Y - first.Y) * 0.5f));
        }
        transform.TransformPoints(points);
    }

    private void UpdateExtent(PointF[] points)
    {
        // Seeding every bound from the first point lets the else-if branches work, because each
        // point starts inside the current range. Callers must pass at least four points.
        minX = points[0].X;
        minY = points[0].Y;
        maxX = minX;
        maxY = minY;
        for (int i = 0; i < 4; i++)
        {
            PointF point = points[i];
            if (point.X < minX)
            {
                minX = point.X;
            }
            else if (point.X > maxX)
            {
                maxX = point.X;
            }
            if (point.Y < minY)
            {
                minY = point.Y;
            }
            else if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }
    }
}
