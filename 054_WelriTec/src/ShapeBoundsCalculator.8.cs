/// <summary>
/// Computes the axis-aligned bounding rectangle of a shape. For ordinary shapes it takes the
/// unrotated size at the origin, widens it by the stroke width, rotates the four corners about
/// their center by TotalRotation, and takes their minimum and maximum. Groups are rotated and
/// combined with the frame bounds inside getObjShapePoints instead. getBoundsFromPoints fills the
/// min and max fields, and getBounds reads them right away. Calculate builds a new instance for
/// each call, so that state is never shared between calls.
/// </summary>
internal class ShapeBoundsCalculator {
    internal static System.Drawing.RectangleF Calculate(ShapeInfo shape, FrameSource frame) {
        return new ShapeBoundsCalculator().getBounds(shape, frame);
    }

    private System.Drawing.RectangleF getBounds(ShapeInfo shape, FrameSource frame) {
        System.Drawing.PointF[] pts = getObjShapePoints(shape, frame);
        // Group points were already rotated inside getObjShapePoints, so they are skipped here to
        // avoid rotating them twice.
        if (shape.ial().ShapeType != WelriTec.Documents.ShapeType.Group) {
            rotatePoints(shape, pts);
        }
        getBoundsFromPoints(pts);
        // The width and height come from the extreme corners. For example, corners spanning x from
        // -10 to 90 give a width of 100.
        return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

    private float maxX;
    private float minX;
    private float maxY;
    private float minY;

    private static System.Drawing.PointF[] getObjShapePoints(ShapeInfo shape, FrameSource frame) {
        if (shape.ial().ShapeType == WelriTec.Documents.ShapeType.Group) {
            System.Drawing.RectangleF clip = getFrameBounds(frame);
            System.Drawing.PointF[] groupPts = GeometryHelper.__n5feceb66ffc86f38d952786c(getShapeRect(shape));
            rotatePoints(shape, groupPts);
            System.Drawing.RectangleF bounds;
            // Empty frame bounds mean there is nothing to combine with, so the group falls back to
            // its plain, unrotated shape rectangle.
            if (clip == System.Drawing.RectangleF.Empty) {
                bounds = getShapeRect(shape);
            } else {
                bounds = GeometryHelper.__n5feceb66ffc86f38d952786c(clip, GeometryHelper.__n6b86b273ff34fce19d6b804e(groupPts));
            }
            return GeometryHelper.__n5feceb66ffc86f38d952786c(bounds);
        }

        System.Drawing.RectangleF rect = getShapeRect(shape);
        WelriTec.Fields.ShapeObject obj = (WelriTec.Fields.ShapeObject) shape.ial();
        float left = rect.Left;
        float top = rect.Top;
        float right = rect.Right;
        float bottom = rect.Bottom;
        float lineWidth = 0.0f;
        StrokeStyle ln = obj.Stroke;
        bool wholeStroke = ShapeMetrics.mac(obj);
        // The stroke adds width only when ln.ibv() is true. Otherwise the rectangle stays as it
        // is.
        if (ln.ibv()) {
            lineWidth = (float) ln.ibw();
        }

        // With a stroke width of 4 and wholeStroke false, each side grows by 2, so a 100 by 50
        // rectangle at the origin becomes (-2, -2) to (102, 52). With wholeStroke true, each side
        // grows by 4.
        float factor = wholeStroke ? 1.0f : 0.5f;
        left -= lineWidth * factor;
        top -= lineWidth * factor;
        right += lineWidth * factor;
        bottom += lineWidth * factor;
        // The corners go top-left, top-right, bottom-right, bottom-left. rotatePoints relies on
        // pts[0] and pts[2] being opposite corners to find the center.
        System.Drawing.PointF[] pts = new System.Drawing.PointF[4];
        pts[0] = new System.Drawing.PointF(left, top);
        pts[1] = new System.Drawing.PointF(right, top);
        pts[2] = new System.Drawing.PointF(right, bottom);
        pts[3] = new System.Drawing.PointF(left, bottom);
        return pts;
    }

    private static System.Drawing.RectangleF getFrameBounds(FrameSource frame) {
        FrameConverter converter = new FrameConverter();
        return converter.__n6b86b273ff34fce19d6b804e((IPathShape) frame);
    }

    private static System.Drawing.RectangleF getShapeRect(ShapeInfo shape) {
        float width;
        float height;
        System.Drawing.SizeF size = shape.iam();
        // The rectangle always starts at (0, 0). A non-empty size from iam is passed through the
        // shape's wm mapping first, and otherwise SizeInPoints is used as it is.
        if (!size.IsEmpty) {
            WelriTec.Fields.Shape.ShapeBase shapeBase = shape.ial();
            float sizeWidth = shape.iam().Width;
            float sizeHeight = shape.iam().Height;
            System.Drawing.RectangleF bounds = shapeBase.wm(new System.Drawing.RectangleF(0.0f, 0.0f, sizeWidth, sizeHeight));
            width = bounds.Width;
            height = bounds.Height;
        } else {
            System.Drawing.SizeF sizeInPoints = shape.ial().SizeInPoints;
            width = sizeInPoints.Width;
            height = sizeInPoints.Height;
        }
        return new System.Drawing.RectangleF(0.0f, 0.0f, width, height);
    }

    private static void rotatePoints(ShapeInfo shape, System.Drawing.PointF[] pts) {
        AffineTransform2 m = new AffineTransform2();
        double rotation = shape.ial().TotalRotation;
        System.Drawing.PointF topLeft = pts[0];
        System.Drawing.PointF bottomRight = pts[2];
        // A zero rotation adds nothing to the transform, but the points are still passed through
        // it below.
        if (rotation != 0.0d) {
            // The pivot is the midpoint of the diagonal. For top-left (0, 0) and bottom-right
            // (100, 50), the shape turns about (50, 25).
            m.__n5feceb66ffc86f38d952786c((float) rotation, new System.Drawing.PointF(
                topLeft.X + (bottomRight.X - topLeft.X) * 0.5f,
                topLeft.Y + (bottomRight.Y - topLeft.Y) * 0.5f));
        }
        m.__n5feceb66ffc86f38d952786c(pts);
    }

    private void getBoundsFromPoints(System.Drawing.PointF[] pts) {
        minX = pts[0].X;
        minY = pts[0].Y;
        maxX = minX;
        maxY = minY;
        // The loop reads exactly four points, so the array must hold at least four. The else-if is
        // enough because min never exceeds max, so one point can't move both at once.
        for (int n = 0; n < 4; n++) {
            System.Drawing.PointF pt = pts[n];
            if (pt.X < minX) {
                minX = pt.X;
            } else if (pt.X > maxX) {
                maxX = pt.X;
            }

            if (pt.Y < minY) {
                minY = pt.Y;
            } else if (pt.Y > maxY) {
                maxY = pt.Y;
            }
        }
    }
}
