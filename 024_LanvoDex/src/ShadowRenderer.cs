/*
 * Builds drop-shadow geometry for a shape tree by visiting it and emitting recolored copies of
 * each line shape's and image's outline as new LineShapes. CollectShapes must run first. It fixes
 * the root's linear page transform and the anchor matrices from the shape's bounds, then walks the
 * tree. Paired visit and leave calls keep a stack of accumulated transforms and a stack of saved
 * fill flags in step with group nesting. Each point goes through the current transform, a move to
 * the anchor, a perspective divide, the per-line result matrix and a per-copy offset.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Shadow;

internal class ShadowRenderer : ExportState
{
    /// <summary>
    /// Shadow settings: type, alignment, scale, skew, perspective, and the offset and color of each
    /// copy.
    /// </summary>
    private readonly ShadowEffectBase data;
    /// <summary>
    /// Shadow LineShapes for the line or image being visited, one per shadow copy (two for a double
    /// shadow); the indexes match shadowPathCopies.
    /// </summary>
    private ArrayList shadowShapes;
    /// <summary>
    /// Shadow copies of the path being visited, one per shadow copy, or none when the path is
    /// skipped.
    /// </summary>
    private ArrayList shadowPathCopies;
    private TransformMatrix2 moveShadowToOriginMatrix;
    private TransformMatrix2 moveShadowTransitionToShapeTransition;
    private TransformMatrix2 resultMatrix;
    /// <summary>
    /// Linear part of the root's page transform with its translation dropped; null when the root
    /// has no page transform.
    /// </summary>
    private TransformMatrix2 shapeMatrix;
    private ArrayList shadowPaths;
    /// <summary>
    /// True when the current group has more than one child and some child line has a brush; open
    /// paths in that group then get no shadow.
    /// </summary>
    private bool hasFilledChild;
    private readonly Stack matrices = new Stack();
    /// <summary>
    /// Saved hasFilledChild values, restored in LeaveGroup so a nested group's flag does not stay
    /// set for its parent.
    /// </summary>
    private readonly Stack filledFlags = new Stack();

    public ShadowRenderer(ShadowEffectBase data)
    {
        this.data = data;
    }

    /// <summary>
    /// Resets shadowPaths on each call and returns the shadow LineShapes gathered for the tree
    /// under shape.
    /// </summary>
    public ArrayList CollectShapes(LayoutElement2 shape)
    {
        if (shape.Page() != null)
        {
            shapeMatrix = new TransformMatrix2(shape.Page().M11(), shape.Page().M12(),
                shape.Page().M21(), shape.Page().M22(), 0f, 0f);
        }

        shadowPaths = new ArrayList();

        // Must precede Accept, since TransformPoint and ComputeResultMatrix read the matrices it
        // sets.
        ComputeMovementToOriginMatrix(shape);

        shape.Accept(this);

        return shadowPaths;
    }

    public override void Visit(LayoutElement2 shape)
    {
        PushMatrix(shape.Page());
        filledFlags.Push(hasFilledChild);
        CheckFilledChildren(shape);
        base.Visit(shape);
    }

    public override void LeaveGroup(LayoutElement2 shape)
    {
        // Undoes what Visit(LayoutElement2) pushed, in the same stack order.
        PopMatrix();
        hasFilledChild = (bool)filledFlags.Pop();
        base.Visit2(shape);
    }

    private void CheckFilledChildren(LayoutElement2 shape)
    {
        hasFilledChild = false;
        // A group with a single child never counts as filled, so its open paths still get shadows.
        if (shape.Count() <= 1)
            return;

        for (int i = 0; i < shape.Count(); i++)
        {
            LineShape child = shape.GetChild(i) as LineShape;
            if (child != null && child.Brush() != null)
            {
                hasFilledChild = true;
                return;
            }
        }
    }

    private void ComputeMovementToOriginMatrix(LayoutElement2 shape)
    {
        RectangleF bounds = CalculateShapeBoundaryOnPath(shape);
        moveShadowToOriginMatrix = new TransformMatrix2();
        // The anchor is the bounds center shifted by the alignment as a fraction of the size:
        // width 100 with AlignX 0.5 gives moveX 100, the right edge.
        float moveX = bounds.Width * (0.5f + (float)data.AlignX());
        float moveY = bounds.Height * (0.5f + (float)data.AlignY());
        // Moves the anchor to the origin so the scale and skew below act about it.
        moveShadowToOriginMatrix.Translate(-moveX - bounds.X, -moveY - bounds.Y, MatrixOrder.Append);
        moveShadowTransitionToShapeTransition =
            new TransformMatrix2((float)data.ScaleX(), (float)data.SkewX(), (float)data.SkewY(), (float)data.ScaleY(), 0f, 0f);
        // Scale and skew come first, then the inverse move puts the anchor back in place.
        moveShadowTransitionToShapeTransition.Translate(moveX + bounds.X, moveY + bounds.Y, MatrixOrder.Append);
    }

    private RectangleF CalculateShapeBoundaryOnPath(LayoutElement2 shape)
    {
        BoundsMeasurer measurer = new BoundsMeasurer();
        RectangleF bounds = measurer.MeasureBounds(shape);
        // Only the first child's pen width is taken into account.
        LineShape firstChild = shape.Count() > 0 ? shape.GetChild(0) as LineShape : null;
        float lineWidth = 0;
        if (firstChild != null && firstChild.Pen() != null)
        {
            lineWidth = firstChild.Pen().Width();
        }

        // Insets the bounds by half the pen width on each side: bounds 0,0,100,50 with width 4
        // give 2,2,96,46.
        float halfLineWidth = lineWidth / 2;
        return new RectangleF(bounds.X + halfLineWidth,
            bounds.Y + halfLineWidth,
            bounds.Width - lineWidth,
            bounds.Height - lineWidth);
    }

    public override void Visit(LineShape line)
    {
        PushMatrix(line.Page());
        shadowShapes = new ArrayList();
        // Each shadow shape starts as an empty LineShape with the line's pen; ApplyPathShadows
        // adds its paths later.
        shadowShapes.Add(new LineShape(line.Pen()));
        if (data.ShadowType() == BasicShadowType.Double)
        {
            shadowShapes.Add(new LineShape(line.Pen()));
        }
        ComputeResultMatrix(line);
        base.Visit(line);
    }

    private void ComputeResultMatrix(LineShape line)
    {
        // Lines lacking a pen or a brush, or with a pen width of 1 or less, use the anchor scale
        // and skew followed by shapeMatrix. Images reach this branch through the null argument.
        if (line == null || line.Pen() == null || line.Brush() == null || line.Pen().Width() <= 1f)
        {
            resultMatrix = moveShadowTransitionToShapeTransition != null
                ? moveShadowTransitionToShapeTransition.Clone()
                : null;
            if (shapeMatrix != null)
            {
                resultMatrix.Multiply(shapeMatrix, MatrixOrder.Append);
            }
            return;
        }

        float lineWidth = line.Pen().Width();
        RectangleF bounds = MeasureTransformedBounds(line);
        PointF zoomCenterPoint = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        // Scales about the transformed bounds' center so the inner extent grows to the full
        // extent. Width 100 with line width 4 gives 1 + 4/96, which maps 96 to 100. A box no wider
        // than the line keeps scale 1.
        float scaleX = bounds.Width <= lineWidth ? 1f : 1f + lineWidth / (bounds.Width - lineWidth);
        float scaleY = bounds.Height <= lineWidth ? 1f : 1f + lineWidth / (bounds.Height - lineWidth);
        resultMatrix = new TransformMatrix2();
        resultMatrix.Translate(-zoomCenterPoint.X, -zoomCenterPoint.Y, MatrixOrder.Append);
        resultMatrix.Scale(scaleX, scaleY, MatrixOrder.Append);
        resultMatrix.Translate(zoomCenterPoint.X, zoomCenterPoint.Y, MatrixOrder.Append);
        // Prepending puts the anchor scale and skew before this zoom; shapeMatrix is applied after
        // it.
        resultMatrix.Multiply(moveShadowTransitionToShapeTransition, MatrixOrder.Prepend);
        if (shapeMatrix != null)
        {
            resultMatrix.Multiply(shapeMatrix, MatrixOrder.Append);
        }
    }

    private RectangleF MeasureTransformedBounds(LineShape line)
    {
        BoundsMeasurer measurer = new BoundsMeasurer();
        RectangleF bounds = measurer.MeasureBounds(line);
        // Bounds pass through the accumulated transform, so the zoom center lies in the same space
        // as transformed points.
        return CurrentMatrix.TransformRect(bounds);
    }

    public override void CollectShadowShapes(LineShape line)
    {
        // Pops the matrix that Visit(LineShape) pushed.
        PopMatrix();
        if (shadowShapes.Count == 0)
            return;

        // With RequiresVisibleShape set, a line gets no shadow unless its brush or its pen fill is
        // non-transparent.
        if (data.RequiresVisibleShape())
        {
            bool fillVisible = line.Brush() != null && !line.Brush().IsTransparent();
            if (!fillVisible)
            {
                if (line.Pen() == null || line.Pen().Fill() == null || line.Pen().Fill().IsTransparent())
                    return;
            }
        }

        // Walks backwards, so a double shadow's second copy is added before the first. Copies
        // without paths are skipped. A brush yields a fill shadow; otherwise a pen yields a stroke
        // shadow.
        for (int i = shadowShapes.Count - 1; i >= 0; i--)
        {
            if (((LineShape)shadowShapes[i]).Count() == 0)
                continue;

            if (line.Brush() != null)
                shadowPaths.Add(CreateFillShadow(i));
            else if (line.Pen() != null)
                shadowPaths.Add(CreateStrokeShadow(i));
        }
    }

    public override void Visit(PdfPath2 path)
    {
        shadowPathCopies = new ArrayList();
        // In a group with a filled child, only closed paths get shadow copies.
        if (!hasFilledChild || path.IsClosed())
        {
            PdfPath2 shadowPath = new PdfPath2();
            shadowPath.SetClosed(path.IsClosed());
            shadowPathCopies.Add(shadowPath);
        }

        if (data.ShadowType() == BasicShadowType.Double && shadowPathCopies.Count > 0)
        {
            // The second copy is a clone of the still-empty first, keeping its closed flag.
            PdfPath2 secondPath = (PdfPath2)((PdfPath2)shadowPathCopies[0]).Clone();
            shadowPathCopies.Add(secondPath);
        }
        base.Visit(path);
    }

    public override void ApplyPathShadows(PdfPath2 path)
    {
        // Empty when Visit(PdfPath2) skipped this path.
        if (shadowPathCopies.Count == 0)
            return;

        // Copy i goes into shadow shape i, so both lists must hold the same number of copies.
        for (int i = 0; i < shadowPathCopies.Count; i++)
        {
            ((LineShape)shadowShapes[i]).Add3((PdfPath2)shadowPathCopies[i]);
        }
        base.Visit(path);
    }

    public override void Visit(BezierSegment segment)
    {
        if (shadowPathCopies.Count == 0)
            return;

        // The four points get the full TransformPoint mapping once; each copy then adds its own
        // offset.
        PointF startPoint = TransformPoint(segment.Curve().StartPoint());
        PointF endPoint = TransformPoint(segment.Curve().EndPoint());
        PointF firstControl = TransformPoint(segment.Curve().FirstControl());
        PointF secondControl = TransformPoint(segment.Curve().SecondControl());
        for (int i = 0; i < shadowPathCopies.Count; i++)
        {
            BezierSegment shadowSegment = new BezierSegment(OffsetPoint(startPoint, i), OffsetPoint(firstControl, i),
                OffsetPoint(secondControl, i), OffsetPoint(endPoint, i));
            ((PdfPath2)shadowPathCopies[i]).Add3(shadowSegment);
        }
        base.Visit(segment);
    }

    public override void Visit(PointPath points)
    {
        if (shadowPathCopies.Count == 0)
            return;

        PointPath[] shadowPoints = new PointPath[shadowPathCopies.Count];
        for (int i = 0; i < shadowPathCopies.Count; i++)
        {
            shadowPoints[i] = new PointPath();
        }

        // Each source point is transformed once and then offset for every copy.
        for (int i = 0; i < points.Points().Count; i++)
        {
            PointF point = TransformPoint((PointF)points.Points()[i]);
            for (int j = 0; j < shadowPathCopies.Count; j++)
            {
                shadowPoints[j].Points().Add(OffsetPoint(point, j));
            }
        }

        for (int i = 0; i < shadowPathCopies.Count; i++)
        {
            ((PdfPath2)shadowPathCopies[i]).Add3(shadowPoints[i]);
        }
        base.Visit(points);
    }

    public override void Visit(PaperImage image)
    {
        // Passing null selects the simple result matrix, with no line-width zoom.
        ComputeResultMatrix(null);
        int shadowCount = data.ShadowType() == BasicShadowType.Double ? 2 : 1;
        RectangleF bounds = image.Bounds();
        // The corners are transformed one by one, so after skew or perspective the shadow can be
        // any quadrilateral.
        PointF[] corners = new PointF[]
        {
            TransformPoint(new PointF(bounds.Left, bounds.Top)),
            TransformPoint(new PointF(bounds.Right, bounds.Top)),
            TransformPoint(new PointF(bounds.Right, bounds.Bottom)),
            TransformPoint(new PointF(bounds.Left, bounds.Bottom))
        };
        shadowShapes = new ArrayList();
        for (int i = 0; i < shadowCount; i++)
        {
            PointPath polygon = new PointPath();
            for (int j = 0; j < corners.Length; j++)
            {
                polygon.Points().Add(OffsetPoint(corners[j], i));
            }
            PdfPath2 path = new PdfPath2();
            path.Add3(polygon);
            path.SetClosed(true);
            LineShape shadowShape = new LineShape();
            shadowShape.Add3(path);
            shadowShapes.Add(shadowShape);
        }

        // Reverse order as in CollectShadowShapes; image shadows are always fills.
        for (int i = shadowShapes.Count - 1; i >= 0; i--)
        {
            if (((LineShape)shadowShapes[i]).Count() == 0)
                continue;
            shadowPaths.Add(CreateFillShadow(i));
        }
        base.Visit(image);
    }

    private PointF TransformPoint(PointF point)
    {
        point = CurrentMatrix.TransformPoint(point);
        point = moveShadowToOriginMatrix.TransformPoint(point);
        // The divisor is 1 when both perspective values are zero. With x = 5 and PerspectiveX 0.01
        // it is 1.5, pulling the point toward the anchor at the origin.
        float perspective = (float)(10f * point.X * data.PerspectiveX() + 10f * point.Y * data.PerspectiveY() + 1d);
        point = new PointF(point.X / perspective, point.Y / perspective);
        point = resultMatrix.TransformPoint(point);
        return point;
    }

    private PointF OffsetPoint(PointF point, int index)
    {
        // index selects the offset of shadow copy 0 or 1.
        return new PointF(point.X + (float)data.OffsetX(index), point.Y + (float)data.OffsetY(index));
    }

    private LineShape CreateFillShadow(int index)
    {
        LineShape source = (LineShape)shadowShapes[index];
        LineShape shadow = (LineShape)source.Clone();
        // Fill shadows drop the pen and paint with the copy's color.
        shadow.SetPen(null);
        shadow.SetBrush(new ChildInfo(data.ColorAt(index)));
        return shadow;
    }

    private LineShape CreateStrokeShadow(int index)
    {
        LineShape source = (LineShape)shadowShapes[index];
        LineShape shadow = (LineShape)source.Clone();
        shadow.SetBrush(null);
        // Stroke shadows keep a cloned pen, and the copy's color is set as that clone's brush.
        shadow.SetPen(source.Pen().Clone());
        shadow.Pen().SetBrush(new ChildInfo(data.ColorAt(index)));
        return shadow;
    }

    private void PushMatrix(TransformMatrix2 matrix)
    {
        TransformMatrix2 current = CurrentMatrix.Clone();
        // Prepending applies the element's own transform before its parents'; a missing transform
        // counts as identity.
        current.Multiply(matrix != null ? matrix : new TransformMatrix2(), MatrixOrder.Prepend);
        matrices.Push(current);
    }

    private void PopMatrix()
    {
        matrices.Pop();
    }

    private TransformMatrix2 CurrentMatrix
    {
        get
        {
            // An empty stack is seeded with identity, so reads before any push see no transform.
            if (matrices.Count == 0)
            {
                matrices.Push(new TransformMatrix2());
            }
            return (TransformMatrix2)matrices.Peek();
        }
    }
}
