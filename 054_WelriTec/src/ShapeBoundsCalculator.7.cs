/// <summary>
/// Computes the axis-aligned bounding rectangle, in points, of a shape wrapper after rotation,
/// taking stroke width into account. A fresh instance per call holds the running min and max
/// coordinates, so Compute is the entry point and FindExtents must run after the corners are
/// rotated. A non-group shape starts as a size rectangle at the origin, is widened by its stroke,
/// and is rotated about its centre. A group is measured from its content instead: the content
/// rectangle is mapped into the bounds of the rotated frame. Either way the four resulting corners
/// are reduced to their extents.
/// </summary>
internal class ShapeBoundsCalculator
{
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;
    internal static System.Drawing.RectangleF Compute(IShapeWrapper shape, IElementVisitor group)
    {
        return new ShapeBoundsCalculator().Calculate(shape, group);
    }

    private System.Drawing.RectangleF Calculate(IShapeWrapper shape, IElementVisitor group)
    {
        // For a group these corners come back already rotated and mapped, which is why Rotate is
        // skipped below; rotating them again would apply TotalRotation twice.
        System.Drawing.PointF[] corners = GetCorners(shape, group);
        if (shape.GetShape().ShapeType != WelriTec.Documents.ShapeType.Group)
        {
            Rotate(shape, corners);
        }

        this.FindExtents(corners);
        return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    private static System.Drawing.PointF[] GetCorners(IShapeWrapper shape, IElementVisitor group)
    {
        System.Drawing.RectangleF rect;
        if (shape.GetShape().ShapeType != WelriTec.Documents.ShapeType.Group)
        {
            rect = GetSizeRect(shape);
            WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shape.GetShape();
            float left = rect.Left;
            float top = rect.Top;
            float right = rect.Right;
            float bottom = rect.Bottom;
            float strokeWidth = 0f;
            StrokeInfo stroke = shapeObject.Stroke;
            bool fullStroke = ShapeLayoutHelper.UsesFullStrokeWidth(shapeObject);
            if (stroke.IsVisible())
            {
                strokeWidth = (float)stroke.GetWeight();
            }

            // A visible stroke of weight 2 at factor 0.5 grows each side by 1, so a 10 by 10
            // rectangle spans (-1,-1) to (11,11); full-stroke shapes grow by 2 instead. An
            // invisible stroke leaves strokeWidth at 0 and the rectangle unchanged.
            float factor = fullStroke ? 1f : 0.5f;
            left -= strokeWidth * factor;
            top -= strokeWidth * factor;
            right += strokeWidth * factor;
            bottom += strokeWidth * factor;

            // Corners run clockwise from top-left, so indices 0 and 2 are diagonal opposites,
            // which Rotate uses to find the centre.
            System.Drawing.PointF[] points = new System.Drawing.PointF[4];
            points[0] = new System.Drawing.PointF(left, top);
            points[1] = new System.Drawing.PointF(right, top);
            points[2] = new System.Drawing.PointF(right, bottom);
            points[3] = new System.Drawing.PointF(left, bottom);
            return points;
        }
        else
        {
            System.Drawing.PointF[] points;
            // The measured content rectangle is fitted into the bounding box of the rotated frame;
            // when the content measures as Empty, the plain unrotated size rectangle is returned
            // instead.
            rect = MeasureGroup(group);
            points = GeometryHelper2.ToPoints(GetSizeRect(shape));
            Rotate(shape, points);
            if (rect != System.Drawing.RectangleF.Empty)
            {
                rect = GeometryHelper2.Map(rect, GeometryHelper2.GetBounds(points));
            }
            else
            {
                rect = GetSizeRect(shape);
            }

            return GeometryHelper2.ToPoints(rect);
        }
    }

    private static System.Drawing.RectangleF MeasureGroup(IElementVisitor group)
    {
        BoundsMeasurer measurer = new BoundsMeasurer();
        // The cast requires the group to be a Document2; any other IElementVisitor raises
        // InvalidCastException.
        return measurer.Measure((Document2)group);
    }

    private static System.Drawing.RectangleF GetSizeRect(IShapeWrapper shape)
    {
        float width, height;
        System.Drawing.SizeF size;
        // A non-empty wrapper size takes priority and is converted to points via ScaleToPoints;
        // otherwise the shape's own SizeInPoints is used. The rectangle always starts at 0,0.
        if (!shape.GetSize().IsEmpty)
        {
            System.Drawing.RectangleF scaled;
            scaled = shape.GetShape().ScaleToPoints(new System.Drawing.RectangleF(0f, 0f, shape.GetSize().Width, shape.GetSize().Height));
            width = scaled.Width;
            height = scaled.Height;
        }
        else
        {
            size = shape.GetShape().SizeInPoints;
            width = size.Width;
            height = size.Height;
        }

        return new System.Drawing.RectangleF(0f, 0f, width, height);
    }

    private static void Rotate(IShapeWrapper shape, System.Drawing.PointF[] points)
    {
        TransformMatrix matrix = new TransformMatrix();
        double rotation = shape.GetShape().TotalRotation;
        if (rotation != 0)
        {
            System.Drawing.PointF first = points[0];
            System.Drawing.PointF opposite = points[2];
            // The pivot is the midpoint of corners 0 and 2, so corners (-1,-1) and (11,11) rotate
            // about (5,5).
            matrix.RotateAt((float)rotation, new System.Drawing.PointF(first.X + (float)((opposite.X - first.X) * 0.5f), first.Y + (float)((opposite.Y - first.Y) * 0.5f)));
        }

        matrix.TransformPoints(points);
    }

    private void FindExtents(System.Drawing.PointF[] points)
    {
        minX = points[0].X;
        minY = points[0].Y;
        maxX = minX;
        maxY = minY;
        // Exactly four points are read, so the array must hold at least four. A 10 by 10 square
        // rotated 45 degrees about its centre yields a box about 14.14 wide.
        for (int i = 0; i < 4; i++)
        {
            System.Drawing.PointF point;
            point = points[i];
            if (point.X < minX)
            {
                minX = point.X;
            }

            if (point.Y > maxY)
            {
                maxY = point.Y;
            }

            if (point.Y < minY)
            {
                minY = point.Y;
            }

            if (point.X > maxX)
            {
                maxX = point.X;
            }
        }
    }
}
