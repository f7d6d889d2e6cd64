/*
 * Computes the axis-aligned rectangle that a shape covers once its stroke width and rotation are
 * applied. ComputeBounds creates a fresh calculator for each call, because the extent fields hold
 * per-call state. For ordinary shapes, GetPolygon builds the four corners of the shape's size,
 * widened by the stroke. CalculateBounds then rotates those corners about their center and
 * UpdateExtents takes their extremes. For group shapes, the group's bounds are merged with the
 * shape's own rotated rectangle, and that result is not rotated again.
 */
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeBoundsCalculator
{
    /// <summary>
    /// Extents of the last measured polygon, written only by UpdateExtents and read by
    /// CalculateBounds.
    /// </summary>
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    internal static RectangleF ComputeBounds(ShapeBaseAdapter shape, GroupNode group)
    {
        ShapeBoundsCalculator calculator = new ShapeBoundsCalculator();
        return calculator.CalculateBounds(shape, group);
    }

    # region Converting a shape to polygon

    private RectangleF CalculateBounds(ShapeBaseAdapter shape, GroupNode group)
    {
        // Convert the shape to a polygon.
        PointF[] polygon = GetPolygon(shape, group);

        // Group polygons are built from corners GetPolygon has already rotated, so rotating them
        // here would apply the rotation twice.
        if (shape.GetShape().ShapeType != ShapeType.Group)
        {
            RotatePolygon(shape, polygon);
        }

        // Calculate the bounding box of the resultant polygon.
        UpdateExtents(polygon);
        return new RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    private static PointF[] GetPolygon(ShapeBaseAdapter shape, GroupNode group)
    {
        RectangleF bounds;

        if (shape.GetShape().ShapeType == ShapeType.Group)
        {
            bounds = GetGroupBounds(group);
            PointF[] corners = GeometryHelper2.ToPolygon(GetShapeBounds(shape));
            RotatePolygon(shape, corners);

            // An empty group rectangle falls back to the shape's unrotated size, not to its
            // rotated corners.
            if (bounds == RectangleF.Empty)
            {
                bounds = GetShapeBounds(shape);
            }
            else
            {
                bounds = GeometryHelper2.Union(bounds, GeometryHelper2.GetBounds(corners));
            }

            return GeometryHelper2.ToPolygon(bounds);
        }

        bounds = GetShapeBounds(shape);
        ShapeObject shapeObject = (ShapeObject)shape.GetShape();

        float left = bounds.Left;
        float top = bounds.Top;
        float right = bounds.Right;
        float bottom = bounds.Bottom;

        // Calculate the amount to inflate the bounding box
        // for the outline's line width.
        float inflateTop = 0;
        float inflateBottom = 0;
        float inflateLeft = 0;
        float inflateRight = 0;

        ShapeStroke stroke = shapeObject.Stroke;
        bool isLine = ShapeStyleHelper.IsLineShape(shapeObject);

        // The stroke weight is used on all four sides, and only when the stroke is visible.
        if (stroke.IsVisible())
        {
            inflateTop = (float)stroke.GetWeight();
            inflateBottom = inflateTop;
            inflateLeft = inflateTop;
            inflateRight = inflateTop;
        }

        float factor;
        // A weight of 2 moves each side of a non-line shape out by 1, adding 2 to width and
        // height, while a line shape moves each side by the full 2 and grows by 4.
        if (isLine)
        {
            factor = 1f;
        }
        else
        {
            factor = 0.5f;
        }

        // Inflate the bounding box.
        left -= inflateLeft * factor;
        top -= inflateTop * factor;
        right += inflateRight * factor;
        bottom += inflateBottom * factor;

        // Collect the 4 corners of the bounding box.
        PointF[] corners4 = new PointF[4];
        // Index 0 is the upper-left and index 2 the lower-right corner, which RotatePolygon uses
        // to find the center.
        corners4[0] = new PointF(left, top);
        corners4[1] = new PointF(right, top);
        corners4[2] = new PointF(right, bottom);
        corners4[3] = new PointF(left, bottom);

        return corners4;
    }

    private static RectangleF GetGroupBounds(GroupNode group)
    {
        RectangleConverter converter = new RectangleConverter();
        return converter.GetBounds(group);
    }

    private static RectangleF GetShapeBounds(ShapeBaseAdapter shape)
    {
        float width, height;

        SizeF extent = shape.GetSize();
        // An empty size falls back to the shape's size in points.
        if (extent.IsEmpty)
        {
            SizeF size = shape.GetShape().SizeInPoints;
            width = size.Width;
            height = size.Height;
        }
        else
        {
            ShapeBase shapeBase = shape.GetShape();

            // The box is measured at the origin, and only its width and height are kept.
            float left = 0;
            float top = 0;

            RectangleF boundingBox =
                shapeBase.GetBoundingBox(new RectangleF(left, top,
                    shape.GetSize().Width, shape.GetSize().Height));

            width = boundingBox.Width;
            height = boundingBox.Height;
        }

        return new RectangleF(0, 0, width, height);
    }

    private static void RotatePolygon(ShapeBaseAdapter shape, PointF[] polygon)
    {
        TransformMatrix matrix = new TransformMatrix();
        double rotation = shape.GetShape().TotalRotation;
        // Corners (0,0) and (10,4) give a pivot of (5,2), which assumes indices 0 and 2 are
        // opposite corners.
        PointF upperLeft = polygon[0];
        PointF lowerRight = polygon[2];

        if (rotation != 0)
        {
            // Rotate the polygon about its center.
            matrix.RotateAt((float)rotation,
                new PointF(upperLeft.X + (lowerRight.X - upperLeft.X) * 0.5f,
                    upperLeft.Y + (lowerRight.Y - upperLeft.Y) * 0.5f));
        }

        matrix.TransformPoints(polygon);
    }

    private void UpdateExtents(PointF[] polygon)
    {
        // Seeding from the first point avoids sentinel values, and the loop reads exactly four
        // points, so the polygon needs at least four.
        minX = polygon[0].X;
        minY = polygon[0].Y;
        maxX = minX;
        maxY = minY;

        for (int index = 0; index < 4; index++)
        {
            PointF point = polygon[index];

            // Because min never exceeds max, a point below the minimum cannot also be above the
            // maximum, which makes the else branch enough.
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

    # endregion
}
