using System.Drawing;

/// <summary>
/// A path shape made of path figures.
/// </summary>
internal class PathShape : ContentGroup, IShapeNode
{
    #region private fields

    /// <summary>
    /// The brush style.
    /// </summary>
    private PsBrush style;

    /// <summary>
    /// The previous shape.
    /// </summary>
    private PathShape previous;

    /// <summary>
    /// The fill mode.
    /// </summary>
    private System.Drawing.Drawing2D.FillMode fillMode;

    /// <summary>
    /// Stroke pen options.
    /// </summary>
    private PsPen options;

    /// <summary>
    /// The owner transform.
    /// </summary>
    private TransformMatrix owner;

    /// <summary>
    /// The metadata.
    /// </summary>
    private ShapeMetadata metadata;
    #endregion

    #region constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="T:PathShape"/> class.
    /// </summary>
    public PathShape()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PathShape"/> class.
    /// </summary>
    /// <param name="pen">The pen options.</param>
    public PathShape(PsPen pen)
    {
        // Only the pen is stored. The shape starts with no figures, brush, metadata or owner.
        options = pen;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:PathShape"/> class.
    /// </summary>
    /// <param name="rect">Given rectangle.</param>
    public PathShape(RectangleF rect)
    {
        // The figure starts at the top-left corner, and the polyline adds the other three corners.
        // Because the figure is closed, the edge back to the top-left is implied.
        var figure = new PathFigure2(rect.Location);
        figure.IsClosed = true;
        Add3(figure);
        var polyline = new Polyline(new float[]{rect.Right, rect.Top, rect.Right, rect.Bottom,
            rect.Left, rect.Bottom});
        ((ContentGroup)figure).Add3(polyline);
    }
    #endregion

    #region properties

    /// <summary>
    /// Gets the pen options.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public PsPen Options()
    {
        return options;
    }

    /// <summary>
    /// Sets the pen options.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Options(PsPen value)
    {
        options = value;
    }

    /// <summary>
    /// Gets the brush style.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public PsBrush Style()
    {
        return style;
    }

    /// <summary>
    /// Sets the brush style.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Style(PsBrush value)
    {
        style = value;
    }

    /// <summary>
    /// Gets the metadata.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeMetadata Metadata()
    {
        return metadata;
    }

    /// <summary>
    /// Sets the metadata.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Metadata(ShapeMetadata value)
    {
        metadata = value;
    }

    /// <summary>
    /// Gets the fill mode.
    /// </summary>
    /// <value>The fill mode.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Drawing2D.FillMode FillMode()
    {
        return fillMode;
    }

    /// <summary>
    /// Sets the fill mode.
    /// </summary>
    /// <value>The fill mode.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void FillMode(System.Drawing.Drawing2D.FillMode value)
    {
        fillMode = value;
    }

    /// <summary>
    /// Gets a value indicating whether the last figure is closed.
    /// </summary>
    /// <value>
    /// <c>true</c> if closed; otherwise, <c>false</c>.
    /// </value>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsClosed()
    {
        // An empty shape reports false. Only the last figure decides the result, and it must be a
        // PathFigure2 or the cast throws.
        PathFigure2 lastFigure = null;
        if (GetCount() > 0)
        {
            lastFigure = (PathFigure2)GetItem(GetCount() - 1);
        }

        if (lastFigure == null)
        {
            return false;
        }

        return lastFigure.IsClosed;
    }

    /// <summary>
    /// Gets the previous shape.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public PathShape Previous()
    {
        return previous;
    }

    /// <summary>
    /// The explicit interface members forward to the public methods, so both views return the same
    /// field.
    /// </summary>
    PathShape IShapeNode.Previous()
    {
        return this.Previous();
    }

    /// <summary>
    /// Sets the previous shape.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Previous(PathShape value)
    {
        previous = value;
    }

    /// <summary>
    /// Gets the owner transform.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public TransformMatrix Owner()
    {
        return owner;
    }

    TransformMatrix IShapeNode.Owner()
    {
        return this.Owner();
    }

    /// <summary>
    /// Sets the owner transform.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Owner(TransformMatrix value)
    {
        owner = value;
    }
    #endregion

    #region visitor

    /// <summary>
    /// Dispatches this element to the visitor.
    /// </summary>
    /// <param name="visitor">The visitor.</param>
    public override void Accept(sprẸ visitor)
    {
        // Enter runs before the figures are visited and Exit after them, so a visitor can bracket
        // the children with per-shape state.
        visitor.Enter(this);
        base.Accept(visitor);
        visitor.Exit(this);
    }
    #endregion

    #region factory methods

    /// <summary>
    /// Creates a polygon.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <param name="closed">if set to <c>true</c> [close].</param>
    /// <returns></returns>
    public static PathShape FromPoints(PointF[] points, bool closed)
    {
        var shape = new PathShape();
        shape.Add3(PathFigure2.CreateCurvePath(points, closed));
        return shape;
    }

    /// <summary>
    /// Creates a closed triangle.
    /// </summary>
    /// <param name="start">The start point.</param>
    /// <param name="second">The second point.</param>
    /// <param name="third">The third point.</param>
    /// <returns></returns>
    public static PathShape FromTriangle(PointF start, PointF second, PointF third)
    {
        var shape = new PathShape();
        var figure = new PathFigure2(start);
        figure.IsClosed = true;
        shape.Add3(figure);
        // The polyline ends back at the start point even though the figure is also marked closed.
        // The closing edge is therefore drawn explicitly.
        var polyline = new Polyline(new float[]{second.X, second.Y, third.X, third.Y,
            start.X, start.Y});
        ((ContentGroup)figure).Add3(polyline);
        return shape;
    }

    /// <summary>
    /// Creates rectangle shape.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <returns></returns>
    public static PathShape FromRectangleSegment(RectangleF rect)
    {
        var shape = new PathShape();
        shape.Add3(PathFigure2.CreateRectanglePath(rect));
        return shape;
    }

    /// <summary>
    /// Creates the rectangle.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <returns></returns>
    public static PathShape FromRectangle(RectangleF rect)
    {
        return FromRectangleClosed(rect, false);
    }

    /// <summary>
    /// Creates the rectangle.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <param name="allCorners">if set to <c>true</c>, all four corners are added to the polyline.</param>
    /// <returns></returns>
    public static PathShape FromRectangleClosed(RectangleF rect, bool allCorners)
    {
        var shape = new PathShape();
        var figure = new PathFigure2(rect.Location);
        figure.IsClosed = true;
        shape.Add3(figure);
        Polyline polyline;
        // Without allCorners, the figure start supplies the top-left corner and only three corners
        // follow.
        if (!allCorners)
        {
            polyline = new Polyline(new float[]{rect.Right, rect.Top, rect.Right, rect.Bottom,
                rect.Left, rect.Bottom});
        }
        else
        {
            // Here the top-left corner is repeated as the first polyline point, which adds a
            // zero-length segment from the figure start.
            polyline = new Polyline(new float[]{rect.Left, rect.Top, rect.Right, rect.Top,
                rect.Right, rect.Bottom, rect.Left, rect.Bottom});
        }

        ((ContentGroup)figure).Add3(polyline);
        return shape;
    }

    /// <summary>
    /// Creates the rectangle.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <param name="pen">The pen options.</param>
    /// <returns></returns>
    public static PathShape FromRectangleWithOptions(RectangleF rect, PsPen pen)
    {
        // The rectangle path comes from CreateRectanglePath, not from the polyline layout used by
        // FromRectangleClosed.
        var shape = FromRectangleSegment(rect);
        shape.Options(pen);
        return shape;
    }

    /// <summary>
    /// Creates the line.
    /// </summary>
    /// <param name="start">The start.</param>
    /// <param name="end">The end.</param>
    /// <returns></returns>
    public static PathShape FromLine(PointF start, PointF end)
    {
        var shape = new PathShape();
        shape.Add3(PathFigure2.CreateLinePath(start, end));
        return shape;
    }

    /// <summary>
    /// Creates an open path from the start point to the end point.
    /// </summary>
    /// <param name="start">The start.</param>
    /// <param name="end">The end.</param>
    /// <returns></returns>
    public static PathShape FromPointAndCurve(PointF start, PointF end)
    {
        // The figure is left open and holds a single straight segment to the end point.
        var shape = new PathShape();
        var figure = new PathFigure2(start);
        shape.Add3(figure);
        var polyline = new Polyline(new float[]{end.X, end.Y});
        ((ContentGroup)figure).Add3(polyline);
        return shape;
    }

    /// <summary>
    /// Creates an ellipse inscribed in the rectangle.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <returns></returns>
    public static PathShape FromEllipse(RectangleF rect)
    {
        // 0.2761424 is half of the usual quarter-circle Bezier constant (about 0.5523), so
        // multiplying the full width or height by it gives the control offset from the centre. For
        // a 100 x 60 rect the offsets are about 27.6 and 16.6.
        float kappa = 0.2761424f;
        var shape = new PathShape();
        var figure = new PathFigure2(rect.Location);
        figure.IsClosed = true;
        shape.Add3(figure);

        var offset = new PointF(rect.Width * kappa,
            rect.Height * kappa);

        var center = new PointF(rect.Left +
            rect.Width / 2f, rect.Top + rect.Height / 2f);

        // The 13 points make four cubic segments that share endpoints. Each segment uses points i
        // to i+3 for i = 0, 3, 6, 9, and point 12 repeats point 0 so the last segment returns to
        // the start.
        var points = new PointF[13];
        // Points 0, 6 and 12 are the left and right mid-points, and 3 and 9 are the top and bottom
        // mid-points. The rest are control points set off by the offset.
        points[0].X = rect.Left;
        points[1].X = rect.Left;
        points[11].X = rect.Left;
        points[12].X = rect.Left;

        points[5].X = rect.Right;
        points[6].X = rect.Right;
        points[7].X = rect.Right;

        points[2].X = center.X - offset.X;
        points[10].X = center.X - offset.X;
        points[4].X = center.X + offset.X;
        points[8].X = center.X + offset.X;
        points[3].X = center.X;
        points[9].X = center.X;

        points[2].Y = rect.Top;
        points[3].Y = rect.Top;
        points[4].Y = rect.Top;

        points[8].Y = rect.Bottom;
        points[9].Y = rect.Bottom;
        points[10].Y = rect.Bottom;

        points[7].Y = center.Y + offset.Y;
        points[11].Y = center.Y + offset.Y;

        points[1].Y = center.Y - offset.Y;
        points[5].Y = center.Y - offset.Y;

        points[0].Y = center.Y;
        points[12].Y = center.Y;
        points[6].Y = center.Y;

        var curves = new ElementList4();

        // The step of 3 with the bound of 12 keeps index + 3 within the 13 points. Changing the
        // point count requires changing both.
        for (int index = 0; index < 12; index += 3)
        {
            QuadPoints quad = default(QuadPoints);
            quad.SetFirstPoint(points[index]);
            quad.SetSecondPoint(points[index + 1]);
            quad.SetThirdPoint(points[index + 2]);
            quad.SetFourthPoint(points[index + 3]);
            curves.Add(quad);
        }

        ((ContentGroup)figure).Add3(curves);
        // The figure was created at rect.Location, but the first curve starts at the left
        // mid-point. The start point must be moved there, or the path would begin with a line from
        // the corner.
        figure.StartPoint = points[0];
        return shape;
    }

    /// <summary>
    /// Creates a small rectangle around the point.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="pen">The pen options.</param>
    /// <returns></returns>
    public static PathShape FromPointWithOptions(PointF point, PsPen pen)
    {
        // This builds a 2 x 2 square centred on the point. For example, (10, 5) gives the corners
        // (9, 4) and (11, 6).
        var shape = FromRectangleSegment(new RectangleF(
            point.X - 1f, point.Y - 1f, 2f, 2f));
        shape.Options(pen);
        return shape;
    }

    /// <summary>
    /// Applies the transform to every figure.
    /// </summary>
    /// <param name="matrix">The transform.</param>
    public void AssignOwner(TransformMatrix matrix)
    {
        // Each figure rewrites its own segments with the matrix in place. The owner field is not
        // changed here.
        for (int index = 0; index < GetCount(); index++)
        {
            var figure = (PathFigure2)GetItem(index);
            figure.WriteSegments(matrix);
        }
    }
    #endregion

    #region cloning

    /// <summary>
    /// Creates a deep copy of this shape.
    /// </summary>
    /// <returns></returns>
    public PathShape Copy()
    {
        return this.Clone(true);
    }

    /// <summary>
    /// Clones the shape.
    /// </summary>
    /// <param name="cloneChildren">if set to <c>true</c> the figures are cloned too.</param>
    /// <returns></returns>
    public PathShape Clone(bool cloneChildren)
    {
        var clone = new PathShape();
        // The pen, brush, metadata, previous shape and owner are shared by reference, not copied.
        clone.options = options;
        clone.style = style;
        clone.metadata = metadata;
        clone.previous = previous;
        clone.owner = owner;
        clone.FillMode(fillMode);

        // With cloneChildren false, the clone keeps the settings but has no figures.
        if (!cloneChildren)
        {
            return clone;
        }

        // Each figure is cloned through Clone5, so changes to the copy's figures do not reach this
        // shape.
        for (int index = 0; index < GetCount(); index++)
        {
            var figure = (PathFigure2)GetItem(index);
            clone.Add3(figure.Clone5());
        }

        return clone;
    }

    /// <summary>
    /// The base Clone always yields a deep copy, including the figures.
    /// </summary>
    public override ContentNode Clone()
    {
        return Copy();
    }
    #endregion
}
