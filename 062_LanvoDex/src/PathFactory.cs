using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

/// <summary>
/// Creates abstract paths from GDI+ style geometry.
/// </summary>
internal class PathFactory
{
    /// <summary>
    /// Creates a path with a single curve figure through the given points.
    /// </summary>
    internal static ShapePath FromPoints(PointF[] value, bool closed)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = PathFigure2.CreateCurvePath(value, closed);
        path.Add3(figure);
        return path;
    }

    /// <summary>
    /// Creates a path with a single Bezier figure from the given points.
    /// </summary>
    internal static ShapePath FromPointsOpen(PointF[] value, bool closed)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = PathFigure2.CreateBezierPath(value, closed);
        path.Add3(figure);
        return path;
    }

    /// <summary>
    /// Creates a path with one curve figure for each point set.
    /// </summary>
    internal static ShapePath FromPointSets(PointF[][] value, bool closed)
    {
        ShapePath path = new ShapePath();
        foreach (PointF[] points in value)
        {
            PathFigure2 figure = PathFigure2.CreateCurvePath(points, closed);
            path.Add3(figure);
        }
        return path;
    }

    /// <summary>
    /// Creates a path with one Bezier figure for each point set.
    /// </summary>
    internal static ShapePath FromPointSetsOpen(PointF[][] value, bool closed)
    {
        ShapePath path = new ShapePath();
        foreach (PointF[] points in value)
        {
            PathFigure2 figure = PathFigure2.CreateBezierPath(points, closed);
            path.Add3(figure);
        }
        return path;
    }

    /// <summary>
    /// Creates a polygon path from the given points.
    /// </summary>
    internal static ShapePath FromPolygon(PointF[] value)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = PathFigure2.CreatePolylinePath(value);
        path.Add3(figure);
        return path;
    }

    /// <summary>
    /// Creates a polyline path from the given points.
    /// </summary>
    internal static ShapePath FromPolyline(PointF[] value)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = PathFigure2.CreatePolylinePath(value);
        path.Add3(figure);
        return path;
    }

    /// <summary>
    /// Creates an arc path on the ellipse bounded by the rectangle.
    /// </summary>
    internal static ShapePath CreateArcFigure(RectangleF value, PointF start, PointF end)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        EllipseArc arc = new ArcGeometry().ComputeArc(value, start, end);
        figure.AddSegments(arc);
        return path;
    }

    /// <summary>
    /// Creates an arc path made of an arc segment.
    /// </summary>
    internal static ShapePath CreatePieFigure(RectangleF value, PointF start, PointF end)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        ArcSegment arc = CreateArcSegment(value, start, end);
        // The figure's start point has to be set to the arc's first point before the arc is added.
        // Otherwise the figure would begin somewhere else and draw a stray line to the arc.
        figure.StartPoint = arc.StartPoint();
        figure.Add3(arc);
        return path;
    }

    private static ArcSegment CreateArcSegment(RectangleF value, PointF start, PointF end)
    {
        SizeF size = new SizeF(value.Width / 2f, value.Height / 2f);
        PointF center = new PointF(value.X + size.Width, value.Y + size.Height);
        // The Y difference is inverted (center minus point) to turn screen coordinates, where y
        // grows downward, into mathematical angles, with 0 on the right and positive
        // counterclockwise.
        float startRadian = (float)Math.Atan2((double)(center.Y - start.Y), (double)(start.X - center.X));
        float endRadian = (float)Math.Atan2((double)(center.Y - end.Y), (double)(end.X - center.X));
        ArcSegment arc = new ArcSegment();
        arc.Origin(value.Location);
        arc.Size(value.Size);
        arc.StartAngle((float)MathUtil.RadiansToDegrees(startRadian));
        // This keeps the sweep in [0, 2π). For example, a start at 350° and an end at 10° give
        // endRadian = 10° + 360°, which is a sweep of 20° rather than -340°.
        if (endRadian < startRadian)
        {
            endRadian += (float)(2.0 * Math.PI);
        }
        float sweep = endRadian - startRadian;
        // Equal start and end angles are read as a full ellipse, not as an empty arc.
        // CreateArcOutline relies on this by passing the same point twice.
        if (sweep != 0f)
        {
            arc.SweepAngle((float)MathUtil.RadiansToDegrees(sweep));
        }
        else
        {
            arc.SweepAngle(360f);
        }
        return arc;
    }

    /// <summary>
    /// Creates an elliptical arc path with the given start and sweep angles.
    /// </summary>
    internal static ShapePath CreateEllipse(RectangleF value, float startAngle, float sweepAngle)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        EllipseArc arc = new EllipseArc(value, (double)startAngle, (double)sweepAngle);
        figure.AddSegments(arc);
        return path;
    }

    /// <summary>
    /// Creates a full ellipse path inscribed in the rectangle.
    /// </summary>
    internal static ShapePath CreateRectangle(RectangleF value)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        EllipseArc arc = new EllipseArc(value);
        figure.AddSegments(arc);
        return path;
    }

    /// <summary>
    /// Creates a full ellipse path made of an arc segment.
    /// </summary>
    internal static ShapePath CreateArcOutline(RectangleF value)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        // Both points are PointF.Empty, so the angles are equal and CreateArcSegment produces a
        // 360° sweep.
        ArcSegment arc = CreateArcSegment(value, PointF.Empty, PointF.Empty);
        figure.StartPoint = arc.StartPoint();
        figure.Add3(arc);
        return path;
    }

    /// <summary>
    /// Creates a counterclockwise arc path joined back to its start point.
    /// </summary>
    internal static ShapePath CreateCounterclockwiseArc(RectangleF value, PointF start, PointF end)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        EllipseArc arc = new ArcGeometry().ComputeArc(value, start, end, PsArcRotationDirection.Counterclockwise);
        figure.AddSegments(arc);
        Polyline line = new Polyline();
        // This draws a line from the arc's MaxCorner point back to its start point, joining the
        // arc to where it began.
        line.Points.Add(arc.MaxCorner);
        line.Points.Add(arc.StartPoint());
        figure.Add3(line);
        return path;
    }

    /// <summary>
    /// Creates a closed pie slice path.
    /// </summary>
    internal static ShapePath CreatePieSlice(RectangleF value, PointF start, PointF end)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        ArcSegment arc = CreateArcSegment(value, start, end);
        figure.StartPoint = arc.StartPoint();
        figure.Add3(arc);
        Polyline line = new Polyline();
        // The line runs from the arc's end to the ellipse center and back to the start point.
        // Together with IsClosed, this forms the slice's two radii.
        line.Points.Add(arc.EdgePoint());
        line.Points.Add(figure.StartPoint);
        figure.Add3(line);
        figure.IsClosed = true;
        return path;
    }

    /// <summary>
    /// Creates an elliptical arc path joined back to its start point.
    /// </summary>
    internal static ShapePath CreateClosedEllipse(RectangleF value, float startAngle, float sweepAngle)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        EllipseArc arc = new EllipseArc(value, (double)startAngle, (double)sweepAngle);
        figure.AddSegments(arc);
        Polyline line = new Polyline();
        line.Points.Add(arc.MaxCorner);
        line.Points.Add(arc.StartPoint());
        figure.Add3(line);
        return path;
    }

    /// <summary>
    /// Creates a counterclockwise chord path.
    /// </summary>
    internal static ShapePath CreateCounterclockwiseChord(RectangleF value, PointF start, PointF end)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        EllipseArc arc = new ArcGeometry().ComputeArc(value, start, end, PsArcRotationDirection.Counterclockwise);
        figure.AddSegments(arc);
        Polyline line = new Polyline();
        line.Points.Add(arc.StartPoint());
        figure.Add3(line);
        return path;
    }

    /// <summary>
    /// Creates a chord path.
    /// </summary>
    internal static ShapePath CreateChord(RectangleF value, PointF start, PointF end)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        ArcSegment arc = CreateArcSegment(value, start, end);
        figure.StartPoint = arc.StartPoint();
        figure.Add3(arc);
        Polyline line = new Polyline();
        // A single point that returns to the start draws the chord closing the arc.
        line.Points.Add(figure.StartPoint);
        figure.Add3(line);
        return path;
    }

    /// <summary>
    /// Converts a straight rounded RectangleF.
    /// </summary>
    /// <param name="value">
    /// <see cref="System.Drawing.RectangleF"/> to convert.
    /// </param>
    /// <returns>
    /// Converted rectangle path.
    /// </returns>
    internal static ShapePath CreateRoundedRectangle(RectangleF value, SizeF arcSize)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        // Each corner uses an ellipse with the full arcSize as its bounding box, so the straight
        // edges are inset by half of arcSize. For example, a 100-wide rectangle with arcSize width
        // 20 gives a top edge from Left + 10 to Right - 10.
        SizeF arcSizeHalf = new SizeF(arcSize.Width / 2f, arcSize.Height / 2f);
        Polyline topLine = new Polyline();
        // The figure starts here, and the corners are then added clockwise in screen space: top
        // right, bottom right, bottom left, top left.
        topLine.Points.Add(new PointF(value.Left + arcSizeHalf.Width, value.Top));
        topLine.Points.Add(new PointF(value.Right - arcSizeHalf.Width, value.Top));
        figure.Add3(topLine);
        ArcGeometry geometry = new ArcGeometry();
        EllipseArc topRight = geometry.ComputeArc(new RectangleF(value.Right - arcSize.Width, value.Top, arcSize.Width, arcSize.Height),
            new PointF(value.Right - arcSizeHalf.Width, value.Top),
            new PointF(value.Right, value.Top + arcSizeHalf.Height));
        figure.AddSegments(topRight);
        Polyline rightLine = new Polyline();
        rightLine.Points.Add(new PointF(value.Right, value.Bottom - arcSizeHalf.Height));
        figure.Add3(rightLine);
        EllipseArc bottomRight = geometry.ComputeArc(new RectangleF(value.Right - arcSize.Width, value.Bottom - arcSize.Height, arcSize.Width, arcSize.Height),
            new PointF(value.Right, value.Bottom - arcSizeHalf.Height),
            new PointF(value.Right - arcSizeHalf.Width, value.Bottom));
        figure.AddSegments(bottomRight);
        Polyline bottomLine = new Polyline();
        bottomLine.Points.Add(new PointF(value.Left + arcSizeHalf.Width, value.Bottom));
        figure.Add3(bottomLine);
        EllipseArc bottomLeft = geometry.ComputeArc(new RectangleF(value.Left, value.Bottom - arcSize.Height, arcSize.Width, arcSize.Height),
            new PointF(value.Left + arcSizeHalf.Width, value.Bottom),
            new PointF(value.Left, value.Bottom - arcSizeHalf.Height));
        figure.AddSegments(bottomLeft);
        Polyline leftLine = new Polyline();
        leftLine.Points.Add(new PointF(value.Left, value.Top + arcSizeHalf.Height));
        figure.Add3(leftLine);
        EllipseArc topLeft = geometry.ComputeArc(new RectangleF(value.Left, value.Top, arcSize.Width, arcSize.Height),
            new PointF(value.Left, value.Top + arcSizeHalf.Height),
            new PointF(value.Left + arcSizeHalf.Width, value.Top));
        figure.AddSegments(topLeft);
        return path;
    }

    /// <summary>
    /// Converts a straight rounded RectangleF using arc segments.
    /// </summary>
    /// <param name="value">
    /// <see cref="System.Drawing.RectangleF"/> to convert.
    /// </param>
    /// <returns>
    /// Converted rectangle path.
    /// </returns>
    internal static ShapePath CreateRoundedRectangleBezier(RectangleF value, SizeF arcSize)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        SizeF arcSizeHalf = new SizeF(arcSize.Width / 2f, arcSize.Height / 2f);
        // The start point is set explicitly here because the first segment is a bare polyline
        // point, not a two-point line.
        figure.StartPoint = new PointF(value.Left + arcSizeHalf.Width, value.Top);
        Polyline topLine = new Polyline();
        topLine.Points.Add(new PointF(value.Right - arcSizeHalf.Width, value.Top));
        figure.Add3(topLine);
        ArcSegment topRight = CreateArcSegment(new RectangleF(value.Right - arcSize.Width, value.Top, arcSize.Width, arcSize.Height),
            new PointF(value.Right - arcSizeHalf.Width, value.Top),
            new PointF(value.Right, value.Top + arcSizeHalf.Height));
        figure.Add3(topRight);
        Polyline rightLine = new Polyline();
        rightLine.Points.Add(new PointF(value.Right, value.Bottom - arcSizeHalf.Height));
        figure.Add3(rightLine);
        ArcSegment bottomRight = CreateArcSegment(new RectangleF(value.Right - arcSize.Width, value.Bottom - arcSize.Height, arcSize.Width, arcSize.Height),
            new PointF(value.Right, value.Bottom - arcSizeHalf.Height),
            new PointF(value.Right - arcSizeHalf.Width, value.Bottom));
        figure.Add3(bottomRight);
        Polyline bottomLine = new Polyline();
        bottomLine.Points.Add(new PointF(value.Left + arcSizeHalf.Width, value.Bottom));
        figure.Add3(bottomLine);
        ArcSegment bottomLeft = CreateArcSegment(new RectangleF(value.Left, value.Bottom - arcSize.Height, arcSize.Width, arcSize.Height),
            new PointF(value.Left + arcSizeHalf.Width, value.Bottom),
            new PointF(value.Left, value.Bottom - arcSizeHalf.Height));
        figure.Add3(bottomLeft);
        Polyline leftLine = new Polyline();
        leftLine.Points.Add(new PointF(value.Left, value.Top + arcSizeHalf.Height));
        figure.Add3(leftLine);
        ArcSegment topLeft = CreateArcSegment(new RectangleF(value.Left, value.Top, arcSize.Width, arcSize.Height),
            new PointF(value.Left, value.Top + arcSizeHalf.Height),
            new PointF(value.Left + arcSizeHalf.Width, value.Top));
        figure.Add3(topLeft);
        return path;
    }

    /// <summary>
    /// Builds a Bezier spline through a range of points.
    /// </summary>
    internal static ShapePath CreateBezierSpline(PointF[] value, int index, int count, float tension)
    {
        // Each segment adds three points and the shared end point is written once more at the end.
        // For example, count 2 gives 7 points: P0 C C P1 C C P2.
        PointF[] temp = new PointF[count * 3 + 1];
        int j = 0;
        for (int i = index; i < index + count; i++)
        {
            PointF[] temp2 = GetBezierSegment(value, i, tension);
            temp[j++] = temp2[0];
            temp[j++] = temp2[1];
            temp[j++] = temp2[2];
            // This slot is not advanced, so the next segment overwrites it with the same point as
            // its own start. Only the last segment's end point survives.
            temp[j] = temp2[3];
        }
        // FromPolygon adds the control points as Bezier segments, so they form a smooth curve.
        return FromPolygon(temp);
    }

    /// <summary>
    /// Builds a closed Bezier curve through the given points.
    /// </summary>
    internal static ShapePath CreateClosedCurve(PointF[] value, float tension)
    {
        //Beziers Curves require a start and end point, 
        //code builds the array of points to be processed correctly
        int countValue = value.Length;
        // Pads the ring with the last point in front and the first two points behind. Every
        // original point then has a neighbour on both sides, and the segment from the last point
        // back to the first gets proper tangents.
        PointF[] pnt = new PointF[value.Length + 3];
        value.CopyTo(pnt, 1);
        pnt[0] = value[value.Length - 1];
        pnt[value.Length + 1] = pnt[1];
        pnt[value.Length + 2] = pnt[2];
        // Starting at index 1 with value.Length segments covers every edge of the closed ring,
        // including the wrap-around edge. At least two points are needed, or pnt[2] reads past the
        // copied data.
        return CreateBezierSpline(pnt, 1, countValue, tension);
    }

    /// <summary>
    /// Returns the four control points of the cubic Bezier between value[index] and value[index +
    /// 1], Cardinal-spline style. The tangent at each end point comes from its two neighbours,
    /// scaled by tension.
    /// </summary>
    private static PointF[] GetBezierSegment(PointF[] value, int index, float tension)
    {
        int i, j, k, l;
        PointF[] pnt = new PointF[4];
        // The previous point is clamped to the first point, so the first segment's start tangent
        // uses value[index + 1] - value[index] instead.
        i = index - 1;
        if (i < 0)
            i = 0;
        j = index;
        k = index + 1;
        l = index + 2;
        // Past the end, the following point falls back to value[index + 1], which shortens the end
        // tangent of the last segment. value[index + 1] itself must exist, or the lookup throws.
        if (l > value.Length - 1)
            l = k;
        PointF P1 = value[j];
        PointF P2 = value[k];
        PointF pix = new PointF(tension * (value[k].X - value[i].X), tension * (value[k].Y - value[i].Y));
        PointF Pi1 = new PointF(tension * (value[l].X - value[j].X), tension * (value[l].Y - value[j].Y));
        // The first control point is P1 plus a third of the tangent. For example, with P1 = (0,0),
        // tension 0.5 and neighbours (0,0) and (6,0), the tangent is (3,0) and PC1 = (1,0).
        PointF PC1 = new PointF((pix.X + 3f * P1.X) / 3f, (pix.Y + 3f * P1.Y) / 3f);
        // The second control point is P2 minus a third of the tangent at P2, so consecutive
        // segments share a direction at their joint.
        PointF PC2 = new PointF((3f * P2.X - Pi1.X) / 3f, (3f * P2.Y - Pi1.Y) / 3f);
        pnt[0] = P1;
        pnt[1] = PC1;
        pnt[2] = PC2;
        pnt[3] = P2;
        return pnt;
    }

    /// <summary>
    /// Builds a path from points tagged with GDI+ path point types.
    /// </summary>
    internal static ShapePath FromTypedPoints(PointF[] value, GdiPathPointType[] pathTypes, bool closed)
    {
        ShapePath path = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        path.Add3(figure);
        figure.IsClosed = closed;
        ArrayList points = null;
        GdiPathPointType lastType = GdiPathPointType.Start;
        for (int j = 0; j < value.Length; j++)
        {
            // When the point type changes, the finished run is flushed. The new run starts with
            // the previous point so that it joins the run just emitted.
            if (lastType != GdiPathPointType.Start && lastType != pathTypes[j])
            {
                AddPoints(figure, points, lastType);
                points = new ArrayList();
                if (j > 0)
                {
                    points.Add(value[j - 1]);
                }
            }
            // A Start point opens a new point list once the pending run is flushed. Points before
            // the first Start are dropped, because the list is still null at that point.
            if (pathTypes[j] == GdiPathPointType.Start)
            {
                points = new ArrayList();
            }
            if (points != null)
            {
                points.Add(value[j]);
            }
            lastType = pathTypes[j];
            // The final run is flushed after the loop's last point, because no later type change
            // will trigger it. pathTypes must be at least as long as value.
            if (j == value.Length - 1)
            {
                AddPoints(figure, points, lastType);
            }
        }
        return path;
    }

    private static void AddPoints(PathFigure2 figure, ArrayList value, GdiPathPointType type)
    {
        if (value == null)
            return;
        // Only Line and Bezier runs produce segments. Runs of any other type are silently ignored.
        switch (type)
        {
            case GdiPathPointType.Line:
                figure.AddPolyline((PointF[])value.ToArray(typeof(PointF)));
                break;
            case GdiPathPointType.Bezier:
                figure.AddCurves((PointF[])value.ToArray(typeof(PointF)));
                break;
        }
    }
}
