/*
 * Builds one offset copy of a pen's path for each filled band of its compound array, so that a
 * multi-band stroke can be drawn as several single-band passes. Split turns the compound array
 * into intervals through BuildIntervals, and ApplyInterval then runs one visit of the pass's path
 * per interval. During a visit the visitor callbacks offset each line set or curve sideways by the
 * interval's offset, then stitch it to the element before it. The shared dashSession field carries
 * that previous element, the output builder and the closed and forward flags, and each
 * ApplyInterval call replaces it. RecordOffset and CreateCurves must run after each element so
 * that the next one has something to join to.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class DashPatternConverter : ShapeVisitor
{
    /// <summary>
    /// Returns either the pass itself in a one-element array, or one offset pass per band.
    /// </summary>
    internal static IRenderPass[] ConvertToDashes(IRenderPass pass)
    {
        return new DashPatternConverter().Split(pass);
    }

    /// <summary>
    /// Runs a single visit with a unit-width interval whose offset is the given value, producing
    /// one pass shifted sideways by that distance.
    /// </summary>
    internal static IRenderPass ApplyDashScale(IRenderPass pass, float offset)
    {
        return new DashPatternConverter().ApplyInterval(pass, new DashInterval(1f, offset));
    }

    static DashPatternConverter()
    {
        // Split compares the compound array to this instance by reference, so only this exact
        // array counts as the shared empty marker.
        EmptyDashArray = new float[0];
    }

    private IRenderPass[] Split(IRenderPass pass)
    {
        // Each early return below leaves the pass undivided, as a one-element array holding the
        // original pass.
        if (pass.GetPattern() == null)
        {
            IRenderPass[] array = new IRenderPass[1];
            array[0] = pass;
            return array;
        }
        if (pass.GetPattern().GetAlignment() == PenAlignment.Inset)
        {
            IRenderPass[] array = new IRenderPass[1];
            array[0] = pass;
            return array;
        }
        if (pass.GetPattern().GetCompoundArray() == null || pass.GetPattern().GetCompoundArray().Length == 0
            || pass.GetPattern().GetCompoundArray() == EmptyDashArray)
        {
            IRenderPass[] array = new IRenderPass[1];
            array[0] = pass;
            return array;
        }
        // A compound array of exactly [0, 1] is one band covering the whole width, so splitting
        // would only reproduce the pass.
        if (pass.GetPattern().GetCompoundArray().Length == 2 && pass.GetPattern().GetCompoundArray()[0] == 0f
            && pass.GetPattern().GetCompoundArray()[1] == 1f)
        {
            IRenderPass[] array = new IRenderPass[1];
            array[0] = pass;
            return array;
        }
        if (pass.GetPattern().GetDashStyle() == DashStyle.Dot && pass.GetPattern().GetDashCap() == DashCap.Round)
        {
            IRenderPass[] array = new IRenderPass[1];
            array[0] = pass;
            return array;
        }
        ArrayList intervals = new ArrayList();
        // BuildIntervals returns false for values outside 0..1 or for decreasing values, and the
        // pass is then kept whole.
        if (!BuildIntervals(pass.GetPattern(), intervals))
        {
            IRenderPass[] array = new IRenderPass[1];
            array[0] = pass;
            return array;
        }
        // One output pass is built per interval, in the order the bands appear in the compound
        // array.
        dashedItems = new IRenderPass[intervals.Count];
        for (int i = 0; i < intervals.Count; i++)
        {
            dashedItems[i] = ApplyInterval(pass, (DashInterval)intervals[i]);
        }
        return dashedItems;
    }

    private IRenderPass ApplyInterval(IRenderPass pass, DashInterval interval)
    {
        try
        {
            // The session is created fresh for each interval, so no join state carries over from
            // the previous band's visit.
            dashSession = new DashSession(pass, interval);
            ((IPathElement)pass).Accept(this);
            return dashSession.GetResult();
        }
        catch (Exception)
        {
            // Any exception during the visit is caught here, and a newly constructed pass is
            // returned in place of the offset result.
            return new IRenderPass();
        }
    }

    public override void Render(IEffectVisitor visitor)
    {
        dashSession.Attach(visitor);
    }

    public override void Traverse(IEffectVisitor visitor)
    {
        // Joining needs an earlier element to join to, so it only happens once the builder holds
        // at least two elements and a join is pending.
        if (((PathBuilder)visitor).GetElementCount() > 1 && visitor.IsJoinPending())
        {
            JoinWithPrevious();
        }
    }

    public override void AddPointSequence(ILineSet lineSet)
    {
        DashSession session = dashSession;
        // The element index is advanced before offsetting, so it counts every visited element,
        // including ones that produce no output.
        session.SetElementIndex(session.GetElementIndex() + 1);
        ILineSet offsetLineSet = OffsetLineSet(lineSet, dashSession.GetInterval().GetOffset());
        if (offsetLineSet != null)
        {
            ((PathBuilder)dashSession.GetOutput()).AddElement((IPathElement)offsetLineSet);
        }
    }

    public override void AddSegmentElement(CurveElement curve)
    {
        DashSession session = dashSession;
        session.SetElementIndex(session.GetElementIndex() + 1);
        // One source curve can yield several offset curves, one for each of its segments, and all
        // of them are appended together.
        CurveElement[] curves = OffsetCurve(curve, dashSession.GetInterval().GetOffset());
        ((PathBuilder)dashSession.GetOutput()).AddElements((IPathElement[])curves);
    }

    private void JoinWithPrevious()
    {
        // The join is chosen from the kinds of the current and previous elements: line after line,
        // line after curve, curve after line, or curve after curve.
        if (dashSession.CurrentIsLineSet())
        {
            JoinFromLineSet();
            return;
        }
        JoinFromCurve();
    }

    private void JoinFromLineSet()
    {
        if (dashSession.PreviousIsLineSet())
        {
            JoinLineSets();
            return;
        }
        JoinCurrentLineSet();
    }

    private void JoinFromCurve()
    {
        if (dashSession.PreviousIsLineSet())
        {
            JoinPreviousLineSet();
            return;
        }
        JoinCurves();
    }

    private void JoinCurves()
    {
        OffsetResult result = PathMath2.JoinSegments(dashSession.GetCurrentSegments(), dashSession.GetPreviousSegments(), true);
        // When the two segment runs cannot be trimmed to meet, a single connecting point is
        // emitted instead, and both runs are left as they were.
        if (result.IsDisjoint())
        {
            dashSession.GetOutput().AddPoints(new PointF[1]
            {
                result.GetPoint()
            });
            return;
        }
        // Otherwise both runs are replaced with the trimmed versions returned by the join.
        ISegment[] currentSegments = result.GetFirstSegments();
        ISegment[] previousSegments = result.GetSecondSegments();
        dashSession.SetCurrentSegments(currentSegments);
        dashSession.SetPreviousSegments(previousSegments);
    }

    private void JoinPreviousLineSet()
    {
        ISegment[] segments = PathMath2.JoinLineSetToSegments((ILineSet)dashSession.GetPreviousOffset(), dashSession.GetCurrentSegments(), false);
        dashSession.SetCurrentSegments(segments);
    }

    private void JoinCurrentLineSet()
    {
        ISegment[] segments = PathMath2.JoinLineSetToSegments(dashSession.GetCurrentLineSet(), dashSession.GetPreviousSegments(), true);
        dashSession.SetPreviousSegments(segments);
    }

    private void JoinLineSets()
    {
        // Each side needs a real edge to intersect, so a line set with fewer than two points is
        // left unjoined.
        if (dashSession.GetCurrentLineSet().GetPoints().Count < 2 || ((ILineSet)dashSession.GetPreviousOffset()).GetPoints().Count < 2)
        {
            return;
        }
        ILineSet previous = (ILineSet)dashSession.GetPreviousOffset();
        // The first edge of the current offset polyline and the last edge of the previous one are
        // intersected, and both touching endpoints are moved to that point so the two polylines
        // share a corner.
        Segment first = new Segment((PointF)dashSession.GetCurrentLineSet().GetPoints()[0], (PointF)dashSession.GetCurrentLineSet().GetPoints()[1]);
        Segment last = new Segment((PointF)previous.GetPoints()[previous.GetPoints().Count - 2], (PointF)previous.GetPoints()[previous.GetPoints().Count - 1]);
        PointF[] intersection = new PointF[1];
        intersection[0] = PointF.Empty;
        if (Segment.TryIntersect(first, last, intersection, true))
        {
            dashSession.GetCurrentLineSet().GetPoints()[0] = intersection[0];
            ((ILineSet)dashSession.GetPreviousOffset()).GetPoints()[previous.GetPoints().Count - 1] = intersection[0];
        }
    }

    private ILineSet OffsetLineSet(ILineSet lineSet, float distance)
    {
        int count = lineSet.GetPoints().Count;
        // An empty line set is returned unchanged, and it is not recorded as the previous element.
        if (count < 1)
        {
            return lineSet;
        }
        ILineSet offsetLineSet;
        switch (count)
        {
            case 1:
                offsetLineSet = OffsetSinglePoint(lineSet);
                break;
            case 2:
                offsetLineSet = OffsetLine(lineSet, distance);
                break;
            default:
                offsetLineSet = OffsetPolyline(lineSet, count, distance);
                break;
        }
        // Recording happens after offsetting so the new offset can be joined to the previous one
        // and can then become the previous element itself.
        RecordOffset(lineSet, offsetLineSet);
        return offsetLineSet;
    }

    private ILineSet OffsetSinglePoint(ILineSet lineSet)
    {
        // A lone point has no direction to offset along, so it is moved by the same vector that
        // took the previous element's source end to its offset end. For example, a source end at
        // (10,0) with an offset end at (10,3) moves the point (12,5) to (12,8). If there is no
        // previous element, or its source and offset kinds differ, the vector stays zero.
        PointF sourceEnd = PointF.Empty;
        PointF offsetEnd = PointF.Empty;
        if (dashSession.GetPreviousSource() is CurveElement)
        {
            sourceEnd = ((CurveElement)(object)dashSession.GetPreviousSource()).GetEndpoints().GetEndPoint();
            if (dashSession.GetPreviousOffset() is CurveElement)
            {
                offsetEnd = ((CurveElement)dashSession.GetPreviousOffset()).GetEndpoints().GetEndPoint();
            }
        }
        else if (dashSession.GetPreviousSource() is ILineSet)
        {
            ILineSet previousSource = (ILineSet)dashSession.GetPreviousSource();
            sourceEnd = (PointF)previousSource.GetPoints()[previousSource.GetPoints().Count - 1];
            if (dashSession.GetPreviousOffset() is ILineSet)
            {
                ILineSet previousOffset = (ILineSet)dashSession.GetPreviousOffset();
                offsetEnd = (PointF)previousOffset.GetPoints()[previousOffset.GetPoints().Count - 1];
            }
        }
        float dx = offsetEnd.X - sourceEnd.X;
        float dy = offsetEnd.Y - sourceEnd.Y;
        PointF point = (PointF)lineSet.GetPoints()[0];
        PointF[] points = new PointF[1]
        {
            new PointF(point.X + dx, point.Y + dy)
        };
        return new ILineSet(points);
    }

    private ILineSet OffsetLine(ILineSet lineSet, float distance)
    {
        PointF[] intersection = new PointF[1]
        {
            PointF.Empty
        };
        Segment segment = new Segment((PointF)lineSet.GetPoints()[0], (PointF)lineSet.GetPoints()[1]);
        // The sign of the offset follows NeedsFlip for the segment's direction, as it does in the
        // polyline and curve paths.
        if (NeedsFlip((PointF)lineSet.GetPoints()[0], (PointF)lineSet.GetPoints()[1]))
        {
            distance *= -1f;
        }
        Segment offsetSegment = segment.Offset(distance);
        Segment startPerpendicular = segment.Perpendicular((PointF)lineSet.GetPoints()[0]);
        Segment endPerpendicular = segment.Perpendicular((PointF)lineSet.GetPoints()[1]);
        PointF[] points = new PointF[2]
        {
            PointF.Empty,
            PointF.Empty
        };
        // The shifted line is cut by perpendiculars through the original endpoints, so each new
        // endpoint lies directly across from its source endpoint.
        Segment.Intersect(offsetSegment, startPerpendicular, intersection);
        points[0] = intersection[0];
        Segment.Intersect(offsetSegment, endPerpendicular, intersection);
        points[1] = intersection[0];
        return new ILineSet(points);
    }

    private ILineSet OffsetPolyline(ILineSet lineSet, int count, float distance)
    {
        bool closed = dashSession.IsClosed();
        // A repeated closing point is dropped, and the polyline is treated as closed, so the edge
        // from the last point back to the first is not doubled.
        if (PointEquality.AreEqual((PointF)lineSet.GetPoints()[0], (PointF)lineSet.GetPoints()[count - 1]))
        {
            count--;
            closed = true;
        }
        ArrayList segments = new ArrayList(count);
        CollectOffsetSegments(lineSet, segments, count, distance);
        ILineSet result = new ILineSet(ComputeCorners(lineSet, (Segment[])segments.ToArray(typeof(Segment)), distance, count));
        // The closed flag is written after ComputeCorners, so ComputeCorners reads the session
        // flag as it stood before this element.
        dashSession.SetClosed(closed);
        return result;
    }

    private void CollectOffsetSegments(ILineSet lineSet, ArrayList segments, int count, float distance)
    {
        // Builds count edges, and the last one wraps from point count-1 back to point 0. For
        // example, count 3 gives the edges 0-1, 1-2 and 2-0, and each edge is shifted with its own
        // NeedsFlip sign.
        for (int i = 0; i < count; i++)
        {
            bool isLast = i == count - 1;
            Segment segment = new Segment((PointF)lineSet.GetPoints()[i], (PointF)lineSet.GetPoints()[isLast ? 0 : (i + 1)]);
            bool flip = NeedsFlip((PointF)lineSet.GetPoints()[i], (PointF)lineSet.GetPoints()[isLast ? 0 : (i + 1)]);
            float offset = distance;
            if (flip)
            {
                offset *= -1f;
            }
            segments.Add(segment.Offset(offset));
        }
    }

    private PointF[] ComputeCorners(ILineSet lineSet, Segment[] segments, float distance, int count)
    {
        PointF[] intersection = new PointF[1]
        {
            PointF.Empty
        };
        PointF[] corners = new PointF[count];
        // Corner i+1 is where offset edges i and i+1 cross, and the final pass wraps round to fill
        // corner 0. For an open polyline the last two passes cap the ends instead. With count 4
        // open, corners 1 and 2 come from edge intersections, corner 3 is edge 2 cut by the
        // perpendicular at point 3, and corner 0 is edge 0 cut by the perpendicular at point 0, so
        // the wrap edge 3 goes unused.
        for (int i = 0; i < segments.Length; i++)
        {
            bool isLast = i == segments.Length - 1;
            bool isSecondLast = i == segments.Length - 2;
            bool isOpenEnd = !dashSession.IsClosed() && (isLast || isSecondLast);
            if (isOpenEnd)
            {
                Segment perpendicular = new Segment(
                    (PointF)lineSet.GetPoints()[isLast ? 0 : (count - 2)],
                    (PointF)lineSet.GetPoints()[isLast ? 1 : (count - 1)])
                    .Perpendicular((PointF)lineSet.GetPoints()[isLast ? 0 : (count - 1)]);
                Segment.Intersect(segments[isLast ? 0 : (count - 2)], perpendicular, intersection);
            }
            else if (!Segment.TryIntersect(segments[i], segments[isLast ? 0 : (i + 1)], intersection, true))
            {
                // When two neighbouring offset edges do not intersect, this corner is found
                // through ComputeFallbackCorner instead.
                ComputeFallbackCorner(lineSet, distance, segments, i, intersection);
            }
            corners[isLast ? 0 : (i + 1)] = intersection[0];
        }
        return corners;
    }

    private void ComputeFallbackCorner(ILineSet lineSet, float distance, Segment[] segments, int index, PointF[] intersection)
    {
        bool isLast = index == lineSet.GetPoints().Count - 1;
        PointF point = (PointF)lineSet.GetPoints()[index];
        ArrayList points = lineSet.GetPoints();
        int nextIndex = isLast ? 0 : (index + 1);
        bool flip = NeedsFlip(point, (PointF)points[nextIndex]);
        float offset = distance;
        // The sign here is the reverse of the one CollectOffsetSegments applies for the same edge
        // direction.
        if (!flip)
        {
            offset *= -1f;
        }
        Segment offsetSegment = segments[index].Offset(offset);
        Segment perpendicular = offsetSegment.Perpendicular((PointF)lineSet.GetPoints()[index]);
        // The result is written into the shared intersection buffer, which ComputeCorners then
        // stores as the corner.
        Segment.Intersect(segments[index], perpendicular.Offset(offset), intersection);
    }

    private CurveElement[] OffsetCurve(CurveElement curve, float distance)
    {
        ISegment[] segments = curve.GetEndpoints().GetSegments();
        ISegment[] offsetSegments = new ISegment[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            offsetSegments[i] = OffsetSegment(segments[i], distance);
        }
        // The offset segments are connected to each other first, and only then is the run joined
        // to whatever element came before.
        PathMath2.ConnectSegments(offsetSegments);
        offsetSegments = JoinWithPreviousOffset(offsetSegments);
        return CreateCurves(curve, offsetSegments);
    }

    private ISegment OffsetSegment(ISegment segment, float distance)
    {
        ISegment result = default(ISegment);
        // The tangent at each end of a quadratic segment runs toward its control point, so each
        // endpoint is moved along the perpendicular to its own tangent.
        Segment startLine = new Segment(segment.GetStart(), segment.GetControl());
        Segment endLine = new Segment(segment.GetEnd(), segment.GetControl());
        Segment startPerpendicular = startLine.Perpendicular(segment.GetStart());
        Segment endPerpendicular = endLine.Perpendicular(segment.GetEnd());
        PointF[] point = new PointF[1]
        {
            PointF.Empty
        };
        float offset = distance;
        // Start and end take their signs separately, from the start-to-control and control-to-end
        // directions.
        if (NeedsFlip(segment.GetStart(), segment.GetControl()))
        {
            offset *= -1f;
        }
        startPerpendicular.OffsetPoint(segment.GetStart(), offset, point);
        PointF start = point[0];
        offset = distance;
        if (NeedsFlip(segment.GetControl(), segment.GetEnd()))
        {
            offset *= -1f;
        }
        endPerpendicular.OffsetPoint(segment.GetEnd(), offset, point);
        PointF end = point[0];
        PointF control = ComputeControlPoint(segment, startLine, endLine, start, end);
        result.SetStart(start);
        result.SetEnd(end);
        result.SetControl(control);
        return result;
    }

    private static PointF ComputeControlPoint(ISegment segment, Segment startLine, Segment endLine, PointF start, PointF end)
    {
        PointF[] intersection = new PointF[1]
        {
            PointF.Empty
        };
        bool parallel = Segment.AreParallel(startLine, endLine);
        Segment startParallel = startLine.Parallel(start);
        // Lines parallel to the original tangents, drawn through the new endpoints, meet at a
        // control point that keeps both end tangent directions.
        if (!parallel)
        {
            Segment endParallel = endLine.Parallel(end);
            Segment.Intersect(startParallel, endParallel, intersection);
        }
        else
        {
            // Parallel tangents have no usable crossing, so the control point is instead placed on
            // the start tangent's parallel, directly across from the original control point.
            Segment perpendicular = startLine.Perpendicular(segment.GetControl());
            Segment.Intersect(startParallel, perpendicular, intersection);
        }
        return intersection[0];
    }

    private ISegment[] JoinWithPreviousOffset(ISegment[] segments)
    {
        // The first element of a visit has nothing before it and is returned unchanged.
        if (dashSession.GetPreviousOffset() != null)
        {
            if (dashSession.PreviousIsLineSet())
            {
                segments = JoinWithLineSet(segments);
            }
            else
            {
                segments = JoinWithSegments(segments);
            }
        }
        return segments;
    }

    private ISegment[] JoinWithSegments(ISegment[] segments)
    {
        OffsetResult result = PathMath2.JoinSegments(dashSession.GetPreviousSegments(), segments, false);
        // When the runs cannot be trimmed to meet, a bridging point is emitted and the segments
        // are kept as they are.
        if (result.IsDisjoint())
        {
            AddJoinPoint(result, segments);
            return segments;
        }
        ISegment[] previousSegments = result.GetFirstSegments();
        ISegment[] currentSegments = result.GetSecondSegments();
        // The join returns the current run in reverse order. Its last entry is therefore the first
        // segment in output order, and the previous run's end is snapped to that segment's start.
        previousSegments[previousSegments.Length - 1].SetEnd(currentSegments[currentSegments.Length - 1].GetStart());
        dashSession.SetPreviousSegments(previousSegments);
        // The caller's array is reused when the length matches, and it is overwritten in place.
        if (currentSegments.Length != segments.Length)
        {
            segments = new ISegment[currentSegments.Length];
        }
        for (int i = 0; i < currentSegments.Length; i++)
        {
            segments[i] = currentSegments[currentSegments.Length - 1 - i];
        }
        return segments;
    }

    private void AddJoinPoint(OffsetResult result, ISegment[] segments)
    {
        // The pair runs from control point to start, giving the direction of the last segment at
        // its start.
        PointF[] lastSegment = new PointF[2]
        {
            segments[segments.Length - 1].GetControl(),
            segments[segments.Length - 1].GetStart()
        };
        PointF joinPoint = PathMath2.FindJoinPoint(segments, false, lastSegment, result.GetPoint());
        IEffectVisitor output = dashSession.GetOutput();
        PointF[] points = new PointF[1];
        points[0] = joinPoint;
        output.AddPoints(points);
    }

    private ISegment[] JoinWithLineSet(ISegment[] segments)
    {
        ISegment[] joined = PathMath2.JoinLineSetToSegments((ILineSet)dashSession.GetPreviousOffset(), segments, false);
        // The joined run also comes back reversed, and it is flipped into forward order here.
        if (joined.Length != segments.Length)
        {
            segments = new ISegment[joined.Length];
        }
        for (int i = 0; i < joined.Length; i++)
        {
            segments[i] = joined[joined.Length - 1 - i];
        }
        return segments;
    }

    private void RecordOffset(ILineSet source, ILineSet offset)
    {
        if (dashSession.GetPreviousOffset() != null)
        {
            if (dashSession.PreviousIsLineSet())
            {
                // A previous polyline is joined directly to the new offset polyline.
                PathMath2.JoinLineSets(offset, (ILineSet)dashSession.GetPreviousOffset());
            }
            else
            {
                // After a curve, the previous curve's segments are trimmed to meet this polyline,
                // and the last of them is stored as the previous offset.
                ISegment[] segments = PathMath2.JoinLineSetToSegments(offset, dashSession.GetPreviousSegments(), true);
                dashSession.SetPreviousSegments(segments);
                dashSession.SetPreviousOffset(segments[segments.Length - 1]);
            }
        }
        dashSession.RecordLineSet(offset, source);
    }

    private CurveElement[] CreateCurves(CurveElement source, ISegment[] segments)
    {
        CurveElement[] curves = new CurveElement[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            curves[i] = new CurveElement(segments[i].GetStart(), segments[i].GetControl(), segments[i].GetEnd());
        }
        // The segments and curves are recorded as the previous element, so the next element joins
        // to this curve's end.
        dashSession.RecordCurves(segments, curves, source);
        return curves;
    }

    private bool NeedsFlip(PointF start, PointF end)
    {
        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        // For a reversed path the direction is negated first, so the same sign rule holds
        // whichever way the path runs.
        if (!dashSession.IsForward())
        {
            dx *= -1f;
            dy *= -1f;
        }
        // Returns true when the direction points toward positive x, and for vertical directions
        // when it points toward negative y. For example, (0,0) to (5,0) gives true, while (0,0) to
        // (0,5) gives false.
        if (dx != 0f)
        {
            return dx > 0f;
        }
        return dy < 0f;
    }

    private static bool BuildIntervals(PatternSpec pattern, ArrayList intervals)
    {
        // Values are read in pairs, a band's start followed by its end. With width 10 and the
        // array [0, .25, .75, 1], the first pair gives width 2.5 and centre 1.25, so its offset is
        // -3.75. The second pair gives width 2.5 and offset +3.75. An unpaired final value adds no
        // band.
        float previous = 0f;
        float halfWidth = pattern.GetWidth() / 2f;
        bool inBand = false;
        for (int i = 0; i < pattern.GetCompoundArray().Length; i++)
        {
            float value = pattern.GetCompoundArray()[i];
            // Any value outside 0..1, or one smaller than the value before it, rejects the whole
            // array.
            if (value < 0f || value > 1f || value < previous)
            {
                return false;
            }
            if (!inBand)
            {
                inBand = true;
            }
            else
            {
                float width = (value - previous) * pattern.GetWidth();
                float center = pattern.GetWidth() * (value + previous) / 2f;
                // The offset is measured from the pen's centre line, which lies at half the width.
                float offset = center - halfWidth;
                intervals.Add(new DashInterval(width, offset));
                inBand = false;
            }
            previous = value;
        }
        return true;
    }
}
