/// <summary>
/// Appends one cubic Bézier segment to a figure by mapping the three stored points through the
/// cursor's Hit, starting from the cursor's location and then moving the cursor to the mapped end
/// point.
/// </summary>
internal class ArrowheadRenderer : ITableWriter
{
    internal PathPoint FirstArrow { get; set; }

    internal PathPoint SecondArrow { get; set; }

    internal PathPoint ThirdArrow { get; set; }

    internal ArrowheadRenderer(PathPoint[] points)
    {
        // Null entries become new PathPoint objects, but a short array leaves later arrows null.
        if (points.Length > 0)
        {
            FirstArrow = points[0] != null ? points[0] : new PathPoint();
        }

        if (points.Length > 1)
        {
            SecondArrow = points[1] != null ? points[1] : new PathPoint();
        }

        if (points.Length > 2)
        {
            ThirdArrow = points[2] != null ? points[2] : new PathPoint();
        }
    }

    public void WriteTable(PathCursor cursor, PathFigure2 figure)
    {
        System.Drawing.PointF first = cursor.Hit(FirstArrow);
        System.Drawing.PointF second = cursor.Hit(SecondArrow);
        System.Drawing.PointF third = cursor.Hit(ThirdArrow);
        BezierSegment segment = new BezierSegment(cursor.Location, first, second, third);
        figure.Add3(segment);
        cursor.SetLocation(third);
    }
}
