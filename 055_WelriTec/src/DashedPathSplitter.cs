/*
 * Turns a stroked drawing into copies of its path shifted sideways, one per stripe of the pen's
 * compound array, or one for a single caller-given offset. Each copy comes from walking the
 * drawing with this visitor: figure, contour and curve callbacks offset each node and append it to
 * the current figure of a fresh SegmentWalker. The walker holds the state shared between
 * callbacks, namely the previous source and result node, the first and last segments, and the
 * closed and reversed flags. As each node is offset it is trimmed or joined to the one before it.
 * When a closed figure ends, its last piece is joined back to its first.
 */
#pragma warning disable
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DashedPathSplitter : BaseNode
{
    /// <summary>
    /// Compared by reference only, so it matches just when the pen hands back this exact array;
    /// empty arrays from elsewhere are caught by the length check.
    /// </summary>
    private static float[] EmptyDashes;

    /// <summary>
    /// Walk state for the split in progress. It is replaced by each SplitWithInterval call, and the
    /// visitor callbacks read it, so they only make sense during that call's Accept.
    /// </summary>
    private SegmentWalker segmentWalker;

    /// <summary>
    /// Holds the last compound split's result; the same array is also returned to the caller.
    /// </summary>
    private Drawing2[] dashedParts;

    static DashedPathSplitter()
    {
        EmptyDashes = new float[0];
    }

    public DashedPathSplitter()
    {
    }

    /// <summary>
    /// Returns one drawing per compound stripe, or a one-element array holding the input when no
    /// split applies.
    /// </summary>
    internal static Drawing2[] Split(Drawing2 drawing)
    {
        DashedPathSplitter splitter = new DashedPathSplitter();
        return splitter.SplitByCompoundArray(drawing);
    }

    /// <summary>
    /// Offsets the whole path by a single distance, using an interval of width 1.
    /// </summary>
    internal static Drawing2 SplitAt(Drawing2 drawing, float offset)
    {
        DashedPathSplitter splitter = new DashedPathSplitter();
        return splitter.SplitWithInterval(drawing, new DashInterval(1f, offset));
    }

    /// <summary>
    /// Each early return hands back the input unchanged, wrapped in a one-element array.
    /// </summary>
    private Drawing2[] SplitByCompoundArray(Drawing2 drawing)
    {
        if (drawing.GetPen() == null)
        {
            return new Drawing2[1] { drawing };
        }
        // Inset-aligned pens are left as they are and never split.
        if (drawing.GetPen().GetAlignment() == PenAlignment.Inset)
        {
            return new Drawing2[1] { drawing };
        }
        float[] compound = drawing.GetPen().GetCompoundArray();
        if (compound == null || compound.Length == 0 || compound == EmptyDashes)
        {
            return new Drawing2[1] { drawing };
        }
        // A compound array of exactly [0, 1] is one stripe covering the full width, so splitting
        // would not change anything.
        if (compound.Length == 2 && compound[0] == 0f && compound[1] == 1f)
        {
            return new Drawing2[1] { drawing };
        }
        // The round-dotted pen style is excluded here along with the other cases that keep the
        // drawing whole.
        if (drawing.GetPen().GetDashStyle() == DashStyle.Dot && drawing.GetPen().GetDashCap() == DashCap.Round)
        {
            return new Drawing2[1] { drawing };
        }
        // An invalid compound array makes TryBuildCompoundIntervals return false, and the drawing
        // is then kept whole.
        ArrayList intervals = new ArrayList();
        if (!TryBuildCompoundIntervals(drawing.GetPen(), intervals))
        {
            return new Drawing2[1] { drawing };
        }
        dashedParts = new Drawing2[intervals.Count];
        for (int i = 0; i < intervals.Count; i++)
        {
            dashedParts[i] = SplitWithInterval(drawing, (DashInterval)intervals[i]);
        }
        return dashedParts;
    }

    /// <summary>
    /// Runs one visitor pass for one offset and returns the walker's built drawing.
    /// </summary>
    private Drawing2 SplitWithInterval(Drawing2 drawing, DashInterval interval)
    {
        Drawing2 result;
        try
        {
            // The walker must exist before Accept, because every callback below dereferences it.
            segmentWalker = new SegmentWalker(drawing, interval);
            ((IPathNode)drawing).Accept(this);
            result = segmentWalker.GetResult();
        }
        catch (System.Exception)
        {
            // Any exception thrown during the walk gives an empty drawing, not a partial result.
            result = new Drawing2();
        }
        return result;
    }

    /// <summary>
    /// Called at the start of each figure so the walker opens a new output figure and later nodes
    /// are added to it.
    /// </summary>
    public override void Render(FigureNode figure)
    {
        segmentWalker.BeginFigure(figure);
    }

    /// <summary>
    /// Called after a figure's children have been visited. Figures with only one child are not
    /// closed, since there is nothing to join.
    /// </summary>
    public override void ProcessPath(FigureNode figure)
    {
        if (((Container2)figure).GetCount() > 1 && figure.IsClosed())
        {
            CloseFigure();
        }
    }

    /// <summary>
    /// Offsets a straight-line contour and appends it. The segment index is advanced first, so the
    /// walker can tell which segment is the first one.
    /// </summary>
    public override void ApplyStep(Contour contour)
    {
        segmentWalker.SetSegmentIndex(segmentWalker.GetSegmentIndex() + 1);
        Contour offsetContour = OffsetContour(contour, segmentWalker.GetInterval().GetOffset());
        // OffsetContour returns the input itself when it has no points, and that case is still
        // appended.
        if ((object)offsetContour != null)
        {
            ((Container2)segmentWalker.GetCurrentFigure()).Add((IPathNode)offsetContour);
        }
    }

    /// <summary>
    /// Curves are offset into one or more new curve nodes, all added to the current figure.
    /// </summary>
    public override void Transform(AnimationContext curve)
    {
        segmentWalker.SetSegmentIndex(segmentWalker.GetSegmentIndex() + 1);
        AnimationContext[] curves = OffsetCurve(curve, segmentWalker.GetInterval().GetOffset());
        ((Container2)segmentWalker.GetCurrentFigure()).AddRange((IPathNode[])curves);
    }

    /// <summary>
    /// Picks one of four joins, depending on whether the figure's first and last offset pieces are
    /// lines or curves.
    /// </summary>
    private void CloseFigure()
    {
        if (segmentWalker.IsFirstLine())
        {
            CloseFromLine();
            return;
        }
        CloseFromCurve();
    }

    private void CloseFromLine()
    {
        if (segmentWalker.IsLastLine())
        {
            JoinContours();
            return;
        }
        JoinLastCurveToFirstContour();
    }

    private void CloseFromCurve()
    {
        if (segmentWalker.IsLastLine())
        {
            JoinFirstCurveToLastContour();
            return;
        }
        JoinCurves();
    }

    /// <summary>
    /// When the first and last curve pieces do not cross, the join point is added to the figure as
    /// an extra point. When they do cross, both are trimmed to the crossing.
    /// </summary>
    private void JoinCurves()
    {
        CurveIntersection intersection = GeometryHelper.IntersectCurves(segmentWalker.GetFirstSegments(), segmentWalker.GetLastSegments(), true);
        if (intersection.IsDisjoint())
        {
            segmentWalker.GetCurrentFigure().AddPoints(new PointF[1] { intersection.GetJoinPoint() });
            return;
        }
        PathSegment2[] firstSegments = intersection.GetFirstPart();
        PathSegment2[] lastSegments = intersection.GetSecondPart();
        segmentWalker.SetFirstSegments(firstSegments);
        segmentWalker.SetLastSegments(lastSegments);
    }

    private void JoinFirstCurveToLastContour()
    {
        PathSegment2[] segments = GeometryHelper.TrimToContour((Contour)segmentWalker.GetLastResultNode(), segmentWalker.GetFirstSegments(), false);
        segmentWalker.SetFirstSegments(segments);
    }

    private void JoinLastCurveToFirstContour()
    {
        PathSegment2[] segments = GeometryHelper.TrimToContour(segmentWalker.GetFirstContour(), segmentWalker.GetLastSegments(), true);
        segmentWalker.SetLastSegments(segments);
    }

    /// <summary>
    /// Needs at least two points in each contour to form the end lines, otherwise it leaves them
    /// alone.
    /// </summary>
    private void JoinContours()
    {
        if (segmentWalker.GetFirstContour().GetPoints().Count < 2)
        {
            return;
        }
        if (((Contour)segmentWalker.GetLastResultNode()).GetPoints().Count < 2)
        {
            return;
        }
        Contour lastContour = (Contour)segmentWalker.GetLastResultNode();
        ArrayList firstPoints = segmentWalker.GetFirstContour().GetPoints();
        ArrayList lastPoints = lastContour.GetPoints();
        GeometricShape firstLine = new GeometricShape((PointF)firstPoints[0], (PointF)firstPoints[1]);
        GeometricShape lastLine = new GeometricShape((PointF)lastPoints[lastPoints.Count - 2], (PointF)lastPoints[lastPoints.Count - 1]);
        PointF[] intersection = new PointF[1] { PointF.Empty };
        // Parallel end lines have no crossing, so the ends stay as they are.
        if (!GeometricShape.TryIntersect(firstLine, lastLine, intersection, true))
        {
            return;
        }
        // The first point of the first contour and the last point of the last contour are moved
        // onto the crossing, in place, closing the corner.
        segmentWalker.GetFirstContour().GetPoints()[0] = intersection[0];
        ((Contour)segmentWalker.GetLastResultNode()).GetPoints()[lastContour.GetPoints().Count - 1] = intersection[0];
    }

    /// <summary>
    /// Picks a strategy by point count: 1 point is shifted, 2 points are a line, and 3 or more are
    /// a polyline.
    /// </summary>
    private Contour OffsetContour(Contour contour, float offset)
    {
        int count = contour.GetPoints().Count;
        // An empty contour is returned before ConnectContour, so it is never registered with the
        // walker.
        if (count < 1)
        {
            return contour;
        }
        Contour result;
        switch (count)
        {
            case 1:
                result = OffsetPoint(contour);
                break;
            case 2:
                result = OffsetLine(contour, offset);
                break;
            default:
                result = OffsetPolyline(contour, count, offset);
                break;
        }
        // Joins the new contour to the previous result and records it as the latest source and
        // result pair.
        ConnectContour(contour, result);
        return result;
    }

    /// <summary>
    /// A lone point has no direction of its own. It is moved by the same displacement the previous
    /// node's end point got, for example a source end of (10,10) offset to (10,14) moves the point
    /// by (0,4). With no previous node the displacement is zero.
    /// </summary>
    private Contour OffsetPoint(Contour contour)
    {
        PointF sourcePoint = PointF.Empty;
        PointF resultPoint = PointF.Empty;
        if ((object)segmentWalker.GetLastSourceNode() is AnimationContext)
        {
            sourcePoint = ((AnimationContext)(object)segmentWalker.GetLastSourceNode()).GetBezier().GetEndPoint();
            if (segmentWalker.GetLastResultNode() is AnimationContext)
            {
                resultPoint = ((AnimationContext)segmentWalker.GetLastResultNode()).GetBezier().GetEndPoint();
            }
        }
        else if ((object)segmentWalker.GetLastSourceNode() is Contour)
        {
            Contour sourceContour = (Contour)(object)segmentWalker.GetLastSourceNode();
            sourcePoint = (PointF)sourceContour.GetPoints()[sourceContour.GetPoints().Count - 1];
            if (segmentWalker.GetLastResultNode() is Contour)
            {
                Contour resultContour = (Contour)segmentWalker.GetLastResultNode();
                resultPoint = (PointF)resultContour.GetPoints()[resultContour.GetPoints().Count - 1];
            }
        }
        float dx = resultPoint.X - sourcePoint.X;
        float dy = resultPoint.Y - sourcePoint.Y;
        PointF point = (PointF)contour.GetPoints()[0];
        return new Contour(new PointF[1] { new PointF(point.X + dx, point.Y + dy) });
    }

    /// <summary>
    /// Shifts the line sideways by offset. The sign follows IsForward so that every segment is
    /// shifted to the same side relative to its direction of travel.
    /// </summary>
    private Contour OffsetLine(Contour contour, float offset)
    {
        PointF[] intersection = new PointF[1] { PointF.Empty };
        GeometricShape line = new GeometricShape((PointF)contour.GetPoints()[0], (PointF)contour.GetPoints()[1]);
        if (IsForward((PointF)contour.GetPoints()[0], (PointF)contour.GetPoints()[1]))
        {
            offset *= -1f;
        }
        GeometricShape offsetLine = line.Offset(offset);
        GeometricShape startNormal = line.PerpendicularAt((PointF)contour.GetPoints()[0]);
        GeometricShape endNormal = line.PerpendicularAt((PointF)contour.GetPoints()[1]);
        PointF[] points = new PointF[2]
        {
            PointF.Empty,
            PointF.Empty
        };
        // The new end points are where the shifted line crosses the perpendiculars through the
        // original end points, so the result spans exactly the same extent as the source.
        GeometricShape.Intersect(offsetLine, startNormal, intersection);
        points[0] = intersection[0];
        GeometricShape.Intersect(offsetLine, endNormal, intersection);
        points[1] = intersection[0];
        return new Contour(points);
    }

    /// <summary>
    /// A polyline whose first and last points coincide is treated as closed, and its duplicate end
    /// point is dropped before the edges are built.
    /// </summary>
    private Contour OffsetPolyline(Contour contour, int count, float offset)
    {
        bool closed = segmentWalker.IsClosed();
        if (GeometryUtil2.PointsEqual((PointF)contour.GetPoints()[0], (PointF)contour.GetPoints()[count - 1]))
        {
            count--;
            closed = true;
        }
        ArrayList lines = new ArrayList(count);
        BuildOffsetLines(contour, lines, count, offset);
        Contour result = new Contour(ComputeCorners(contour, (GeometricShape[])lines.ToArray(typeof(GeometricShape)), offset, count));
        // The walker's closed flag is updated only after the corners are computed, so
        // ComputeCorners reads the flag as it stood before this contour.
        segmentWalker.SetClosed(closed);
        return result;
    }

    /// <summary>
    /// Builds count shifted edges, including the wrap edge from the last point back to point 0,
    /// each signed by its own direction.
    /// </summary>
    private void BuildOffsetLines(Contour contour, ArrayList lines, int count, float offset)
    {
        for (int i = 0; i < count; i++)
        {
            bool isLast = i == count - 1;
            int next = isLast ? 0 : i + 1;
            GeometricShape line = new GeometricShape((PointF)contour.GetPoints()[i], (PointF)contour.GetPoints()[next]);
            bool forward = IsForward((PointF)contour.GetPoints()[i], (PointF)contour.GetPoints()[next]);
            float distance = offset;
            if (forward)
            {
                distance *= -1f;
            }
            lines.Add(line.Offset(distance));
        }
    }

    /// <summary>
    /// Corner k is where shifted edge k-1 meets shifted edge k. Edge i writes corner i+1, and the
    /// last edge writes corner 0.
    /// </summary>
    private PointF[] ComputeCorners(Contour contour, GeometricShape[] lines, float offset, int count)
    {
        PointF[] intersection = new PointF[1] { PointF.Empty };
        PointF[] corners = new PointF[count];
        for (int i = 0; i < lines.Length; i++)
        {
            bool isLast = i == lines.Length - 1;
            bool isSecondLast = i == lines.Length - 2;
            // For open paths the last two passes square off the ends instead of using the wrap
            // edge. For example, with 3 points, i=1 sets corner 2 from edge 1 and the
            // perpendicular at point 2, and i=2 sets corner 0 from edge 0 and the perpendicular at
            // point 0.
            bool isOpenEnd = !segmentWalker.IsClosed() && (isLast || isSecondLast);
            if (isOpenEnd)
            {
                GeometricShape normal = new GeometricShape((PointF)contour.GetPoints()[isLast ? 0 : count - 2], (PointF)contour.GetPoints()[isLast ? 1 : count - 1]).PerpendicularAt((PointF)contour.GetPoints()[isLast ? 0 : count - 1]);
                GeometricShape.Intersect(lines[isLast ? 0 : count - 2], normal, intersection);
            }
            else if (!GeometricShape.TryIntersect(lines[i], lines[isLast ? 0 : i + 1], intersection, true))
            {
                // Used when neighbouring shifted edges have no usable crossing; the corner is then
                // built from a perpendicular at the original point instead.
                ComputeFallbackCorner(contour, offset, lines, i, intersection);
            }
            corners[isLast ? 0 : i + 1] = intersection[0];
        }
        return corners;
    }

    /// <summary>
    /// Fills result with a point on the shifted edge at index, found through a perpendicular at
    /// original point index that is moved sideways by the signed offset.
    /// </summary>
    private void ComputeFallbackCorner(Contour contour, float offset, GeometricShape[] lines, int index, PointF[] result)
    {
        bool isLast = index == contour.GetPoints().Count - 1;
        PointF point = (PointF)contour.GetPoints()[index];
        ArrayList points = contour.GetPoints();
        int next = isLast ? 0 : index + 1;
        bool forward = IsForward(point, (PointF)points[next]);
        float distance = offset;
        if (!forward)
        {
            distance *= -1f;
        }
        GeometricShape shifted = lines[index].Offset(distance);
        GeometricShape normal = shifted.PerpendicularAt((PointF)contour.GetPoints()[index]);
        GeometricShape.Intersect(lines[index], normal.Offset(distance), result);
    }

    /// <summary>
    /// Offsets every quadratic piece of the curve, links the pieces end to end, joins them to the
    /// previous node, then wraps each piece as a new curve node.
    /// </summary>
    private AnimationContext[] OffsetCurve(AnimationContext curve, float offset)
    {
        BezierSegment bezier = curve.GetBezier();
        PathSegment2[] segments = bezier.GetSegments();
        PathSegment2[] offsetSegments = new PathSegment2[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            offsetSegments[i] = OffsetSegment(segments[i], offset);
        }
        GeometryHelper.ConnectSegments(offsetSegments);
        offsetSegments = JoinWithPrevious(offsetSegments);
        return CreateCurves(curve, offsetSegments);
    }

    /// <summary>
    /// A quadratic piece is offset at both ends along the normals of its end tangents. The control
    /// point is then rebuilt so the new tangents stay parallel to the old ones.
    /// </summary>
    private PathSegment2 OffsetSegment(PathSegment2 segment, float offset)
    {
        PathSegment2 result = default(PathSegment2);
        GeometricShape startTangent = new GeometricShape(segment.GetStart(), segment.GetControl());
        GeometricShape endTangent = new GeometricShape(segment.GetEnd(), segment.GetControl());
        GeometricShape startNormal = startTangent.PerpendicularAt(segment.GetStart());
        GeometricShape endNormal = endTangent.PerpendicularAt(segment.GetEnd());
        PointF[] point = new PointF[1] { PointF.Empty };
        float distance = offset;
        // The sign is worked out per tangent, so a piece that turns back still offsets to the same
        // side as its neighbours.
        if (IsForward(segment.GetStart(), segment.GetControl()))
        {
            distance *= -1f;
        }
        startNormal.PointAtDistance(segment.GetStart(), distance, point);
        PointF start = point[0];
        distance = offset;
        if (IsForward(segment.GetControl(), segment.GetEnd()))
        {
            distance *= -1f;
        }
        endNormal.PointAtDistance(segment.GetEnd(), distance, point);
        PointF end = point[0];
        PointF control = ComputeOffsetControl(segment, startTangent, endTangent, start, end);
        result.SetStart(start);
        result.SetEnd(end);
        result.SetControl(control);
        return result;
    }

    /// <summary>
    /// The new control point is where the old tangents, moved through the new end points, cross. If
    /// they are parallel and so never cross, the perpendicular through the old control point is
    /// used.
    /// </summary>
    private static PointF ComputeOffsetControl(PathSegment2 segment, GeometricShape startTangent, GeometricShape endTangent, PointF start, PointF end)
    {
        PointF[] intersection = new PointF[1] { PointF.Empty };
        bool parallel = GeometricShape.AreParallel(startTangent, endTangent);
        GeometricShape startLine = startTangent.ParallelThrough(start);
        if (!parallel)
        {
            GeometricShape endLine = endTangent.ParallelThrough(end);
            GeometricShape.Intersect(startLine, endLine, intersection);
        }
        else
        {
            GeometricShape normal = startTangent.PerpendicularAt(segment.GetControl());
            GeometricShape.Intersect(startLine, normal, intersection);
        }
        return intersection[0];
    }

    /// <summary>
    /// With no previous node there is nothing to join to. A previous line is handled by clipping,
    /// and a previous curve by intersecting the two curves.
    /// </summary>
    private PathSegment2[] JoinWithPrevious(PathSegment2[] segments)
    {
        if (segmentWalker.GetLastResultNode() == null)
        {
            return segments;
        }
        if (segmentWalker.IsLastLine())
        {
            return ClipToLastContour(segments);
        }
        return JoinToLastCurve(segments);
    }

    /// <summary>
    /// Trims the previous curve and this one back to where they cross. The previous part's end is
    /// snapped onto the current part's start, so they share an exact point.
    /// </summary>
    private PathSegment2[] JoinToLastCurve(PathSegment2[] segments)
    {
        CurveIntersection intersection = GeometryHelper.IntersectCurves(segmentWalker.GetLastSegments(), segments, false);
        // If the curves do not cross, a join point is added to the figure and the segments are
        // returned untrimmed.
        if (intersection.IsDisjoint())
        {
            AddJoinPoint(intersection, segments);
            return segments;
        }
        PathSegment2[] previous = intersection.GetFirstPart();
        PathSegment2[] current = intersection.GetSecondPart();
        previous[previous.Length - 1].SetEnd(current[current.Length - 1].GetStart());
        segmentWalker.SetLastSegments(previous);
        if (current.Length != segments.Length)
        {
            segments = new PathSegment2[current.Length];
        }
        // The trimmed current part is copied in reverse order, in place when the length is
        // unchanged and into a new array otherwise.
        for (int i = 0; i < current.Length; i++)
        {
            segments[i] = current[current.Length - 1 - i];
        }
        return segments;
    }

    /// <summary>
    /// The join point is found along the tangent running from the last piece's control point to its
    /// start.
    /// </summary>
    private void AddJoinPoint(CurveIntersection intersection, PathSegment2[] segments)
    {
        PointF[] tangent = new PointF[2];
        tangent[0] = segments[segments.Length - 1].GetControl();
        tangent[1] = segments[segments.Length - 1].GetStart();
        PointF point = GeometryHelper.FindJoinPoint(segments, false, tangent, intersection.GetJoinPoint());
        segmentWalker.GetCurrentFigure().AddPoints(new PointF[1] { point });
    }

    /// <summary>
    /// Trims the curve pieces to the previous line contour, then copies them back in reverse order,
    /// reusing the array when the length is unchanged.
    /// </summary>
    private PathSegment2[] ClipToLastContour(PathSegment2[] segments)
    {
        PathSegment2[] clipped = GeometryHelper.TrimToContour((Contour)segmentWalker.GetLastResultNode(), segments, false);
        if (clipped.Length != segments.Length)
        {
            segments = new PathSegment2[clipped.Length];
        }
        for (int i = 0; i < clipped.Length; i++)
        {
            segments[i] = clipped[clipped.Length - 1 - i];
        }
        return segments;
    }

    /// <summary>
    /// After a curve, the curve's last segments are trimmed to the new contour, and the last
    /// trimmed piece becomes the walker's last result. After a line, the two contours are joined
    /// directly.
    /// </summary>
    private void ConnectContour(Contour source, Contour result)
    {
        if (segmentWalker.GetLastResultNode() != null)
        {
            if (!segmentWalker.IsLastLine())
            {
                PathSegment2[] segments = GeometryHelper.TrimToContour(result, segmentWalker.GetLastSegments(), true);
                segmentWalker.SetLastSegments(segments);
                segmentWalker.SetLastResultNode((object)segments[segments.Length - 1]);
            }
            else
            {
                GeometryHelper.JoinContours(result, (Contour)segmentWalker.GetLastResultNode());
            }
        }
        segmentWalker.RegisterContour(result, source);
    }

    /// <summary>
    /// Each piece becomes a curve node made from its start, control and end points. The walker
    /// records both the pieces and the nodes for later joins.
    /// </summary>
    private AnimationContext[] CreateCurves(AnimationContext source, PathSegment2[] segments)
    {
        AnimationContext[] curves = new AnimationContext[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            curves[i] = new AnimationContext(segments[i].GetStart(), segments[i].GetControl(), segments[i].GetEnd());
        }
        segmentWalker.RegisterCurves(segments, curves, source);
        return curves;
    }

    /// <summary>
    /// Reports whether a step points to the positive side of a fixed direction order, used to
    /// choose the offset sign. For example, when not reversed, (0,0) to (5,0) flips to dx=-5 and
    /// gives false, while (0,0) to (0,5) flips to dy=-5 and gives true.
    /// </summary>
    private bool IsForward(PointF start, PointF end)
    {
        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        if (!segmentWalker.IsReversed())
        {
            dx *= -1f;
            dy *= -1f;
        }
        // Vertical steps are decided by dy alone, because dx gives no direction.
        if (dx == 0f)
        {
            return dy < 0f;
        }
        return dx > 0f;
    }

    /// <summary>
    /// Reads the compound array as start and end pairs of stripes across the pen width. Each pair
    /// becomes an interval with the stripe's width and its centre measured from the pen's centre
    /// line. An odd last entry is ignored.
    /// </summary>
    private static bool TryBuildCompoundIntervals(DashSource pen, ArrayList intervals)
    {
        float previous = 0f;
        float halfWidth = pen.GetWidth() / 2f;
        bool inside = false;
        for (int i = 0; i < pen.GetCompoundArray().Length; i++)
        {
            float position = pen.GetCompoundArray()[i];
            // Positions must lie in [0, 1] and must not decrease; otherwise nothing is split.
            if (position < 0f || position > 1f || position < previous)
            {
                return false;
            }
            if (inside)
            {
                // For example, width 10 with [0, 0.2, 0.8, 1] gives two stripes, each 2 wide, with
                // centres at 1 and 9, so the offsets are -4 and 4.
                float width = (position - previous) * pen.GetWidth();
                float center = pen.GetWidth() * (position + previous) / 2f;
                float offset = center - halfWidth;
                intervals.Add(new DashInterval(width, offset));
                inside = false;
            }
            else
            {
                inside = true;
            }
            previous = position;
        }
        return true;
    }
}
