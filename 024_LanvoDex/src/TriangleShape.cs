using System.Drawing;

/// <summary>
/// Represents a cubic curve segment drawn from the current point.
/// </summary>
internal class TriangleShape : ElementList2
{
    #region Fields

    // First control point
    private PathPoint firstPoint;

    // Second control point
    private PathPoint secondPoint;

    // End point
    private PathPoint thirdPoint;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TriangleShape"/> class.
    /// </summary>
    internal TriangleShape(PathPoint[] points)
    {
        // A shorter array leaves the later points null; a null entry is replaced by a new
        // PathPoint.
        if (points.Length > 0)
            ControlPoint1(points[0] != null ? points[0] : new PathPoint());
        if (points.Length > 1)
            ControlPoint2(points[1] != null ? points[1] : new PathPoint());
        if (points.Length > 2)
            EndPoint(points[2] != null ? points[2] : new PathPoint());
    }

    #endregion

    /// <summary>
    /// Gets the first control point.
    /// </summary>
    internal PathPoint ControlPoint1()
    {
        return firstPoint;
    }
    /// <summary>
    /// Sets the first control point.
    /// </summary>
    internal void ControlPoint1(PathPoint value)
    {
        firstPoint = value;
    }

    /// <summary>
    /// Gets the second control point.
    /// </summary>
    internal PathPoint ControlPoint2()
    {
        return secondPoint;
    }
    /// <summary>
    /// Sets the second control point.
    /// </summary>
    internal void ControlPoint2(PathPoint value)
    {
        secondPoint = value;
    }

    /// <summary>
    /// Gets the end point.
    /// </summary>
    internal PathPoint EndPoint()
    {
        return thirdPoint;
    }
    /// <summary>
    /// Sets the end point.
    /// </summary>
    internal void EndPoint(PathPoint value)
    {
        thirdPoint = value;
    }

    #region Methods

    /// <summary>
    /// Adds the curve segment to the figure.
    /// </summary>
    public void Draw(Canvas5 canvas, PathFigure2 figure)
    {
        // Control and end points are mapped through the canvas transform, so the curve is stored
        // in canvas coordinates.
        PointF realub = canvas.TransformPoint(ControlPoint1());
        PointF realut = canvas.TransformPoint(ControlPoint2());
        PointF reallb = canvas.TransformPoint(EndPoint());

        // The curve starts at the canvas's current point, which must already be set by an earlier
        // segment.
        BezierCurve2 pen = new BezierCurve2(canvas.GetCurrentPoint(), realub, realut, reallb);
        ((ContentElementCollection)figure).Add(pen);

        // change last point
        canvas.SetCurrentPoint(reallb);
    }

    #endregion
}
