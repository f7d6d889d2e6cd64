/// <summary>
/// Computes an axis-aligned rectangle enclosing a shape node after rotation. For a plain shape, it
/// builds the node's rectangle widened by the stroke weight and rotates the four corners about
/// their center by the shape's total rotation. For a group, it combines the measured bounds of the
/// group's elements with the node's rotated rectangle. The resulting corners then feed
/// UpdateExtents, whose min and max fields form the result, so each calculation needs its own
/// instance.
/// </summary>
internal class ShapeBoundsCalculator {
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    /// <summary>
    /// A fresh calculator per call keeps the min/max fields of one calculation from leaking into
    /// another.
    /// </summary>
    internal static System.Drawing.RectangleF GetBounds(ShapeNode2 node, ElementGroup group) {
        ShapeBoundsCalculator calculator = new ShapeBoundsCalculator();
        return calculator.Calculate(node, group);
    }

    private System.Drawing.RectangleF Calculate(ShapeNode2 node, ElementGroup group) {
        System.Drawing.PointF[] corners = GetCorners(node, group);
        // Group corners are not rotated here, because GetCorners already rotated the node
        // rectangle used to place them.
        if (node.Shape().ShapeType != WelriTec.Documents.ShapeType.Group) {
            Rotate(node, corners);
        }
        UpdateExtents(corners);

        return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    private static System.Drawing.PointF[] GetCorners(ShapeNode2 node, ElementGroup group) {
        if (node.Shape().ShapeType != WelriTec.Documents.ShapeType.Group) {
            System.Drawing.RectangleF bounds = GetNodeBounds(node);
            WelriTec.Fields.ShapeObject shape = (WelriTec.Fields.ShapeObject)node.Shape();
            float left = bounds.Left;
            float top = bounds.Top;
            float right = bounds.Right;
            float bottom = bounds.Bottom;
            float topWidth = 0f;
            float bottomWidth = 0f;
            float leftWidth = 0f;
            float rightWidth = 0f;
            LineStyle4 stroke = shape.Stroke;
            bool isEmbedded = DrawingConverter.IsEmbeddedShape(shape);
            if (stroke.IsVisible()) {
                topWidth = (float)stroke.Weight();
                bottomWidth = topWidth;
                leftWidth = topWidth;
                rightWidth = topWidth;
            }

            // An embedded shape is widened by the full stroke weight, others by half. For a 100×50
            // shape with stroke 2, not embedded, the corners span −1..101 and −1..51. Rotated 90°
            // about (50,25), this gives the rectangle (24, −26, 52, 102).
            float factor = (isEmbedded ? 1f : 0.5f);
            left -= leftWidth * factor;
            top -= topWidth * factor;
            right += rightWidth * factor;
            bottom += bottomWidth * factor;
            System.Drawing.PointF[] corners = new System.Drawing.PointF[4] {
                new System.Drawing.PointF(left, top),
                new System.Drawing.PointF(right, top),
                new System.Drawing.PointF(right, bottom),
                new System.Drawing.PointF(left, bottom)
            };

            return corners;
        }

        System.Drawing.RectangleF groupBounds = GetGroupBounds(group);
        System.Drawing.PointF[] nodeCorners = GeometryMath2.ToPoints(GetNodeBounds(node));
        Rotate(node, nodeCorners);
        // When the group has no measurable elements, the node's own unrotated rectangle is used.
        // Otherwise the group bounds are aligned against the rotated node rectangle's bounds.
        if (groupBounds == System.Drawing.RectangleF.Empty) {
            groupBounds = GetNodeBounds(node);
        } else {
            groupBounds = GeometryMath2.Align(groupBounds, GeometryMath2.Bounds(nodeCorners));
        }

        return GeometryMath2.ToPoints(groupBounds);
    }

    private static System.Drawing.RectangleF GetGroupBounds(ElementGroup group) {
        BoundsMeasurer measurer = new BoundsMeasurer();
        return measurer.Measure(group);
    }

    /// <summary>
    /// The rectangle always starts at 0,0. A non-empty node size is passed through the shape's
    /// TransformBounds; an empty size falls back to the shape's SizeInPoints.
    /// </summary>
    private static System.Drawing.RectangleF GetNodeBounds(ShapeNode2 node) {
        float width;
        float height;
        if (!node.Size().IsEmpty) {
            System.Drawing.RectangleF transformed = node.Shape().TransformBounds(new System.Drawing.RectangleF(0f, 0f, node.Size().Width, node.Size().Height));
            width = transformed.Width;
            height = transformed.Height;
        } else {
            System.Drawing.SizeF size = node.Shape().SizeInPoints;
            width = size.Width;
            height = size.Height;
        }

        return new System.Drawing.RectangleF(0f, 0f, width, height);
    }

    /// <summary>
    /// The pivot is the midpoint of corners 0 and 2, the diagonal corners, so rotation is about the
    /// rectangle's center.
    /// </summary>
    private static void Rotate(ShapeNode2 node, System.Drawing.PointF[] corners) {
        TransformMatrix matrix = new TransformMatrix();
        double angle = node.Shape().TotalRotation;
        System.Drawing.PointF first = corners[0];
        System.Drawing.PointF opposite = corners[2];
        // A zero angle leaves the matrix as identity, so TransformPoints leaves the corners
        // unchanged.
        if (angle != 0.0) {
            matrix.RotateAt((float)angle, new System.Drawing.PointF(first.X + (opposite.X - first.X) * 0.5f, first.Y + (opposite.Y - first.Y) * 0.5f));
        }

        matrix.TransformPoints(corners);
    }

    /// <summary>
    /// Seeds every extent with the first corner and then scans the first four points, so the array
    /// must hold at least four.
    /// </summary>
    private void UpdateExtents(System.Drawing.PointF[] corners) {
        minX = corners[0].X;
        minY = corners[0].Y;
        maxX = minX;
        maxY = minY;
        for (int i = 0; i < 4; i++) {
            System.Drawing.PointF point = corners[i];
            if (point.X < minX) {
                minX = point.X;
            }

            if (point.X > maxX) {
                maxX = point.X;
            }

            if (point.Y < minY) {
                minY = point.Y;
            }

            if (point.Y > maxY) {
                maxY = point.Y;
            }
        }
    }
}
