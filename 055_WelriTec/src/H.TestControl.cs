internal partial class StrokeOutliner : PathVisitor
{
    static StrokeOutliner()
    {
        // A single shared zero-length array; SplitCompound compares the pen's compound array
        // against this exact instance by reference, alongside the null and length checks.
        emptyDashes = new float[0];
    }

    /// <summary>
    /// 静态方法，将传入的图形拆分为一个或多个图形
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    internal static IElement[] Outline(IElement path)
    {
        // Each call builds a new outliner because OutlineDash overwrites the instance's
        // outlineState. Callers get one element per compound band, or the untouched input in a
        // one-element array when no split applies.
        StrokeOutliner ws = new StrokeOutliner(); return ws.SplitCompound(path);
    }

    internal static IElement OutlineWithWidth(IElement path, float width)
    {
        // Skips the compound-array checks and runs one pass with a single DashEntry. The width
        // goes in the second constructor slot, which BuildDashes fills with a band's offset from
        // the stroke centre.
        StrokeOutliner ws = new StrokeOutliner(); return ws.OutlineDash(path, new DashEntry(1f, width));
    }

    private IElement[] SplitCompound(IElement path)
    {
        // Every early return below hands back the input path itself, wrapped in a one-element
        // array, rather than an outlined copy.
        if ((object)path.GetPen() == null)
            return new IElement[] { path };
        if (path.GetPen().GetAlignment() == System.Drawing.Drawing2D.PenAlignment.Inset)
            return new IElement[] { path };
        if (path.GetPen().GetCompoundArray() == null || path.GetPen().GetCompoundArray().Length == 0 ||
            path.GetPen().GetCompoundArray() == emptyDashes)
            return new IElement[] { path };
        // A compound array of exactly [0, 1] describes one band covering the whole pen width, so
        // there is nothing to split.
        if (path.GetPen().GetCompoundArray().Length == 2 && path.GetPen().GetCompoundArray()[0] == 0f &&
            path.GetPen().GetCompoundArray()[1] == 1f)
            return new IElement[] { path };
        // Round-capped dotted strokes are likewise returned unsplit.
        if (path.GetPen().GetDashStyle() == System.Drawing.Drawing2D.DashStyle.Dot &&
            path.GetPen().GetDashCap() == System.Drawing.Drawing2D.DashCap.Round)
            return new IElement[] { path };
        var items = new System.Collections.ArrayList();
        // BuildDashes returns false for out-of-range or decreasing values. In that case any
        // entries it already added to items are ignored and the original path is returned.
        if (!BuildDashes(path.GetPen(), items))
            return new IElement[] { path };
        var paths = new IElement[items.Count];
        // Bands are outlined one after another on this instance. Each OutlineDash call replaces
        // outlineState, so the passes share no state.
        for (int i = 0; i < items.Count; i++)
            paths[i] = this.OutlineDash(path, (DashEntry)items[i]);
        return paths;
    }

    private IElement OutlineDash(IElement path, DashEntry dash)
    {
        IElement result;
        try
        {
            // The state must exist before Accept, because every visitor callback below reads and
            // writes outlineState.
            outlineState = new OutlineState(path, dash);
            ((PathElement)path).Accept((PathVisitor)this);
            result = outlineState.GetResult();
        }
        catch (System.Exception)
        {
            // Any exception during the visit is swallowed, and the band's result becomes a newly
            // constructed IElement.
            result = new IElement();
        }
        return result;
    }

    public override void StartPath(IImageElement visitable)
    {
        outlineState.BeginPath(visitable);
    }

    public override void ProcessPath(IImageElement visitable)
    {
        // Closed groups with more than one piece get their last outlined piece joined back to the
        // first one. This relies on the first and previous pieces already being recorded in
        // outlineState.
        if (((ElementGroup)visitable).GetCount() > 1 && visitable.IsClosed())
            JoinEnds();
    }

    public override void ProcessPointPath(ILineElement visitable)
    {
        // Both piece handlers bump the state's index before offsetting, and offset by the current
        // band's offset.
        outlineState.SetIndex(outlineState.GetIndex() + 1);
        var outlined = this.OutlineLine(visitable, outlineState.GetDash().GetOffset());
        // OutlineLine returns the input unchanged when it has no points, so that input is appended
        // as-is.
        if (outlined != null)
            ((ElementGroup)outlineState.GetOutput()).Add((PathElement)outlined);
    }

    public override void ProcessSegment(BezierCommand paths)
    {
        outlineState.SetIndex(outlineState.GetIndex() + 1);
        // Each quadratic segment of the command becomes one offset BezierCommand. The array is
        // added through covariance as PathElement[].
        var currentEndPoints = this.OffsetCommand(paths, outlineState.GetDash().GetOffset());
        ((ElementGroup)outlineState.GetOutput()).AddRange((PathElement[])currentEndPoints);
    }

    private void JoinEnds()
    {
        // Picks one of four join routines from two facts: whether the first piece is a line, and
        // whether the previous piece is a line.
        if (outlineState.IsFirstLine())
            JoinEndsToLine();
        else
            JoinEndsToCurve();
    }

    private void JoinEndsToLine()
    {
        if (outlineState.IsPreviousLine())
            JoinLineEnds();
        else
            JoinCurveToFirstLine();
    }

    private void JoinEndsToCurve()
    {
        if (outlineState.IsPreviousLine())
            JoinPreviousLineToFirstCurve();
        else
            JoinCurveEnds();
    }

    private void JoinCurveEnds()
    {
        // When the first and last curve pieces can be trimmed to meet, both trimmed segment arrays
        // replace the stored ones. When they are disjoint, a bridging point is appended to the
        // output instead.
        OffsetResult testGeometry = SegmentOffsetter.Join(outlineState.GetFirstSegments(), outlineState.GetPreviousSegments(), true);
        if (testGeometry.IsDisjoint())
        {
            IImageElement output = outlineState.GetOutput();
            output.AddPoints(new System.Drawing.PointF[] { testGeometry.GetJoinPoint() });
            return;
        }
        LineSegment2[] firstSegments = testGeometry.GetFirst();
        LineSegment2[] previousSegments = testGeometry.GetSecond();
        outlineState.SetFirstSegments(firstSegments);
        outlineState.SetPreviousSegments(previousSegments);
    }

    private void JoinPreviousLineToFirstCurve()
    {
        var segments = SegmentOffsetter.Join((ILineElement)outlineState.GetPrevious(), outlineState.GetFirstSegments(), false);
        outlineState.SetFirstSegments(segments);
    }

    private void JoinCurveToFirstLine()
    {
        var geoTest = SegmentOffsetter.Join(outlineState.GetFirstLine(), outlineState.GetPreviousSegments(), true);
        outlineState.SetPreviousSegments(geoTest);
    }

    private void JoinLineEnds()
    {
        // Intersecting needs a direction at each end, so either line having fewer than two points
        // leaves the closing corner as it is.
        if (outlineState.GetFirstLine().GetPoints().Count < 2)
            return;
        if (((ILineElement)outlineState.GetPrevious()).GetPoints().Count < 2)
            return;
        var start = (ILineElement)outlineState.GetPrevious();
        OffsetLine startLine = new OffsetLine((System.Drawing.PointF)outlineState.GetFirstLine().GetPoints()[0],
            (System.Drawing.PointF)outlineState.GetFirstLine().GetPoints()[1]);
        OffsetLine lastLine = new OffsetLine((System.Drawing.PointF)start.GetPoints()[start.GetPoints().Count - 2],
            (System.Drawing.PointF)start.GetPoints()[start.GetPoints().Count - 1]);
        var intersection = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
        // On success, the intersection is written over the first point of the first line and the
        // last point of the previous line, so the closing corner is sharp.
        bool isIntersected = OffsetLine.TryIntersect(startLine, lastLine, intersection, true);
        if (isIntersected)
        {
            outlineState.GetFirstLine().GetPoints()[0] = intersection[0];
            ((ILineElement)outlineState.GetPrevious()).GetPoints()[start.GetPoints().Count - 1] = intersection[0];
        }
    }

    private ILineElement OutlineLine(ILineElement path, float scale)
    {
        int count = path.GetPoints().Count;
        // Empty lines are not offset and are not recorded as the previous piece.
        if (count < 1)
            return path;
        ILineElement geo;
        switch (count)
        {
            case 1:
                geo = TranslatePoint(path);
                break;
            case 2:
                geo = this.OffsetTwoPoints(path, scale);
                break;
            default:
                geo = this.OffsetPolyline(path, count, scale);
                break;
        }
        // Joins the new offset line to the previous piece and then makes it the previous piece for
        // the next callback.
        this.RecordLine(path, geo);
        return geo;
    }

    private ILineElement TranslatePoint(ILineElement path)
    {
        var pos = System.Drawing.PointF.Empty;
        var pre = System.Drawing.PointF.Empty;
        // A lone point is moved by the same displacement the previous piece got. Source ends at
        // (10,0) and its outline at (10,-3): point (20,5) becomes (20,2). With no previous piece,
        // both values stay Empty and the point is copied as-is.
        object source = outlineState.GetPreviousSource();
        if (source is BezierCommand)
        {
            pos = ((BezierCommand)source).GetShape().GetEndPoint();
            if (outlineState.GetPrevious() is BezierCommand)
                pre = ((BezierCommand)outlineState.GetPrevious()).GetShape().GetEndPoint();
        }
        else if (source is ILineElement)
        {
            var prevGeometry = (ILineElement)source;
            pos = (System.Drawing.PointF)prevGeometry.GetPoints()[prevGeometry.GetPoints().Count - 1];
            if (outlineState.GetPrevious() is ILineElement)
            {
                var outlinedGeometry = (ILineElement)outlineState.GetPrevious();
                pre = (System.Drawing.PointF)outlinedGeometry.GetPoints()[outlinedGeometry.GetPoints().Count - 1];
            }
        }
        var xOffset = pre.X - pos.X; var yOffset = pre.Y - pos.Y;
        var offset = (System.Drawing.PointF)path.GetPoints()[0]; var offsetPoint = new System.Drawing.PointF(offset.X + xOffset, offset.Y + yOffset);
        return new ILineElement(new System.Drawing.PointF[] { offsetPoint });
    }

    private ILineElement OffsetTwoPoints(ILineElement path, float scale)
    {
        System.Drawing.PointF[] points;
        points = new System.Drawing.PointF[] { System.Drawing.PointF.Empty };
        var lineOne = new OffsetLine((System.Drawing.PointF)path.GetPoints()[0], (System.Drawing.PointF)path.GetPoints()[1]);
        // The offset sign follows IsPositiveDirection, so segments of opposite travel direction
        // are offset with opposite signs.
        if (this.IsPositiveDirection((System.Drawing.PointF)path.GetPoints()[0], (System.Drawing.PointF)path.GetPoints()[1]))
            scale *= -1;
        // The offset line is clipped by the perpendiculars through the two original endpoints,
        // which projects each endpoint onto it. The result always has two points.
        var parellelLine1 = lineOne.Offset(scale); var left = lineOne.PerpendicularAt((System.Drawing.PointF)path.GetPoints()[0]);
        var right = lineOne.PerpendicularAt((System.Drawing.PointF)path.GetPoints()[1]); var newPoints = new System.Drawing.PointF[2] { System.Drawing.PointF.Empty, System.Drawing.PointF.Empty };
        OffsetLine.Intersect(parellelLine1, left, points); newPoints[0] = points[0];
        OffsetLine.Intersect(parellelLine1, right, points); newPoints[1] = points[0];
        return new ILineElement(newPoints);
    }

    private ILineElement OffsetPolyline(ILineElement path, int length, float scale)
    {
        var isClosed = outlineState.IsClosed();
        // A repeated closing point is dropped and the polyline is treated as closed even when the
        // state says open. Four points ending where they start give three offset lines.
        if (PathBounds.IsSamePoint((System.Drawing.PointF)path.GetPoints()[0], (System.Drawing.PointF)path.GetPoints()[length - 1]))
        {
            length--;
            isClosed = true;
        }
        var flatList = new System.Collections.ArrayList(length);
        this.BuildOffsetLines(path, flatList, length, scale);
        // The closed flag is stored before the corners are computed, so ComputeCorners sees the
        // flag for this polyline.
        outlineState.SetClosed(isClosed);
        var geo = new ILineElement(this.ComputeCorners(path, (OffsetLine[])flatList.ToArray(typeof(OffsetLine)), scale, length));
        return geo;
    }

    private void BuildOffsetLines(ILineElement path, System.Collections.ArrayList flatList, int length, float scale)
    {
        for (int i = 0; i < length; i++)
        {
            // One offset line per vertex. The last line always wraps from the final vertex back to
            // vertex 0, even for open polylines, where ComputeCorners then ignores it.
            bool isClosing = i == length - 1; var orgnPoint = (System.Drawing.PointF)path.GetPoints()[i]; var origPoints = path.GetPoints();
            var next = isClosing ? (System.Drawing.PointF)origPoints[0] : (System.Drawing.PointF)origPoints[i + 1];
            var line = new OffsetLine(orgnPoint, next); var lenBtwnPoints = IsPositiveDirection(orgnPoint, next);
            var halfWidth = scale; if (lenBtwnPoints) halfWidth *= -1;
            flatList.Add(line.Offset(halfWidth));
        }
    }

    private System.Drawing.PointF[] ComputeCorners(ILineElement path, OffsetLine[] flatLines, float scale, int length)
    {
        System.Drawing.PointF[] points = new System.Drawing.PointF[1] { System.Drawing.PointF.Empty };
        System.Drawing.PointF[] newPoints = new System.Drawing.PointF[length];
        // Iteration j writes the corner at vertex j+1, wrapping to vertex 0 on the last pass. Each
        // of the length slots is written once.
        for (int j = 0; j < flatLines.Length; j++)
        {
            var isLast = j == flatLines.Length - 1; var isSecondLast = j == flatLines.Length - 2;
            var isOpenEnd = !outlineState.IsClosed() && (isLast || isSecondLast);
            if (isOpenEnd)
            {
                var cap = new OffsetLine((System.Drawing.PointF)path.GetPoints()[isLast ? 0 : length - 2],
                    (System.Drawing.PointF)path.GetPoints()[isLast ? 1 : length - 1]).PerpendicularAt((System.Drawing.PointF)path.GetPoints()[isLast ? 0 : length - 1]);
                OffsetLine.Intersect(flatLines[isLast ? 0 : length - 2], cap, points);
            }
            else
            {
                // A corner is normally where neighbouring offset lines cross. When TryIntersect
                // reports no crossing, ComputeMiter supplies the point.
                var isIntersected = OffsetLine.TryIntersect(flatLines[j], flatLines[isLast ? 0 : j + 1], points, true);
                if (!isIntersected)
                    this.ComputeMiter(path, scale, flatLines, j, points);
            }
            newPoints[isLast ? 0 : j + 1] = points[0];
        }
        return newPoints;
    }

    private void ComputeMiter(ILineElement path, float scale, OffsetLine[] flatLines, int k, System.Drawing.PointF[] intPoint)
    {
        // Wrap detection here uses the full point count, not the possibly shortened length used by
        // the caller.
        bool isLast_ = k == path.GetPoints().Count - 1;
        var originPoint = (System.Drawing.PointF)path.GetPoints()[k]; var original = path.GetPoints();
        var isPositive = this.IsPositiveDirection(originPoint, (System.Drawing.PointF)original[isLast_ ? 0 : k + 1]);
        var scaled = scale; if (!isPositive) scaled *= -1;
        // Shifts offset line k once more and drops a perpendicular at original vertex k. That
        // perpendicular, shifted by the same amount, is intersected with line k to give the result
        // in intPoint.
        var shifted = flatLines[k].Offset(scaled);
        var miter = shifted.PerpendicularAt((System.Drawing.PointF)path.GetPoints()[k]);
        OffsetLine.Intersect(flatLines[k], miter.Offset(scaled), intPoint);
    }

    private BezierCommand[] OffsetCommand(BezierCommand paths, float scale)
    {
        // Each segment has start, control and end points and is offset independently. Connect is
        // then applied to the whole array before it is joined to the previous piece.
        var segs = paths.GetShape().GetSegments(); var newPoints = new LineSegment2[segs.Length];
        for (int i = 0; i < segs.Length; i++)
            newPoints[i] = this.OffsetSegment(segs[i], scale);
        SegmentOffsetter.Connect(newPoints);
        newPoints = JoinWithPrevious(newPoints); return this.BuildCommands(paths, newPoints);
    }

    private LineSegment2 OffsetSegment(LineSegment2 joint, float scale)
    {
        var newJoint = default(LineSegment2);
        // The start moves along the normal of the start-to-control tangent, and the end along the
        // normal of the end-to-control tangent. Each uses its own sign from IsPositiveDirection.
        var outLine = new OffsetLine(joint.GetStart(), joint.GetControl()); var d2 = new OffsetLine(joint.GetEnd(), joint.GetControl()); var intPoint1 = outLine.PerpendicularAt(joint.GetStart());
        var intPoint2 = d2.PerpendicularAt(joint.GetEnd()); var points = new System.Drawing.PointF[1] { System.Drawing.PointF.Empty }; var s = scale;
        if (this.IsPositiveDirection(joint.GetStart(), joint.GetControl())) s *= -1;
        intPoint1.MoveAlong(joint.GetStart(), s, points); var scaledStartPoint = points[0]; s = scale; if (this.IsPositiveDirection(joint.GetControl(), joint.GetEnd())) s *= -1;
        intPoint2.MoveAlong(joint.GetEnd(), s, points); var scaledEndPoint = points[0]; var tr = ComputeControlPoint(joint, outLine, d2, scaledStartPoint, scaledEndPoint);
        newJoint.SetStart(scaledStartPoint); newJoint.SetEnd(scaledEndPoint); newJoint.SetControl(tr);
        return newJoint;
    }

    /// <summary>
    /// calculates intersect of two lines and dertermines geometry with the intersecting point
    /// </summary>
    /// <param name="newJoint"></param>
    /// <param name="outLine"></param>
    /// <param name="d2"></param>
    /// <param name="clampStart"></param>
    /// <param name="clampEnd"></param>
    /// <returns></returns>
    private static System.Drawing.PointF ComputeControlPoint(LineSegment2 newJoint, OffsetLine outLine, OffsetLine d2, System.Drawing.PointF clampStart, System.Drawing.PointF clampEnd)
    {
        var points = new System.Drawing.PointF[1] { System.Drawing.PointF.Empty };
        // Parallel tangents give no usable crossing. The new control is then the original control
        // projected onto the offset start tangent. Otherwise it is where the two offset tangents
        // meet.
        var areParallel = OffsetLine.AreParallel(outLine, d2);
        var leftLine = outLine.ParallelThrough(clampStart);
        if (areParallel)
        {
            var rightLine = outLine.PerpendicularAt(newJoint.GetControl()); OffsetLine.Intersect(leftLine, rightLine, points);
        }
        else
        {
            var rightLine = d2.ParallelThrough(clampEnd); OffsetLine.Intersect(leftLine, rightLine, points);
        }
        return points[0];
    }

    private LineSegment2[] JoinWithPrevious(LineSegment2[] paths)
    {
        // The first piece of a path has nothing to join to, so its segments pass through
        // unchanged.
        if (outlineState.GetPrevious() == null)
            return paths;
        if (outlineState.IsPreviousLine())
            paths = this.JoinWithLine(paths);
        else
            paths = JoinWithCurve(paths);
        return paths;
    }

    private LineSegment2[] JoinWithCurve(LineSegment2[] paths)
    {
        var geometry = SegmentOffsetter.Join(outlineState.GetPreviousSegments(), paths, false);
        // When the curves cannot be trimmed to meet, a join point goes to the output and the new
        // segments stay untouched.
        if (geometry.IsDisjoint())
        {
            this.AddJoinPoint(geometry, paths);
            return paths;
        }
        LineSegment2[] outPts = geometry.GetFirst(); LineSegment2[] intPts = geometry.GetSecond();
        // The trimmed previous curve is made to end exactly where the last element of the second
        // array starts.
        outPts[outPts.Length - 1].SetEnd(intPts[intPts.Length - 1].GetStart());
        outlineState.SetPreviousSegments(outPts);
        if (intPts.Length != paths.Length)
            paths = new LineSegment2[intPts.Length];
        // The second array is copied back in reverse order, reallocating when its length differs
        // from the input. paths[0] is therefore its last element.
        for (int i = 0; i < intPts.Length; i++)
            paths[i] = intPts[intPts.Length - 1 - i];
        return paths;
    }

    private void AddJoinPoint(OffsetResult geometry, LineSegment2[] paths)
    {
        var tangent = new System.Drawing.PointF[2];
        tangent[0] = paths[paths.Length - 1].GetControl();
        tangent[1] = paths[paths.Length - 1].GetStart();
        // The tangent runs from the last segment's control point to its start. FindJoinPoint uses
        // it together with the join point Join reported.
        var joinPoint = SegmentOffsetter.FindJoinPoint(paths, false, tangent, geometry.GetJoinPoint());
        IImageElement output = outlineState.GetOutput();
        output.AddPoints(new System.Drawing.PointF[] { joinPoint });
    }

    private LineSegment2[] JoinWithLine(LineSegment2[] paths)
    {
        var geometry = SegmentOffsetter.Join((ILineElement)outlineState.GetPrevious(), paths, false);
        if (geometry.Length != paths.Length)
            paths = new LineSegment2[geometry.Length];
        // Same reversed copy as in JoinWithCurve, applied to the segments Join returns for a line
        // followed by a curve.
        for (int i = 0; i < geometry.Length; i++)
            paths[i] = geometry[geometry.Length - 1 - i];
        return paths;
    }

    private void RecordLine(ILineElement startGeometry, ILineElement endGeometry)
    {
        if (outlineState.GetPrevious() != null)
        {
            if (outlineState.IsPreviousLine())
                SegmentOffsetter.JoinLines(endGeometry, (ILineElement)outlineState.GetPrevious());
            else
            {
                // After a curve, the joined segments replace the stored previous segments, and
                // their final element is kept as the last segment.
                var geometry = SegmentOffsetter.Join(endGeometry, outlineState.GetPreviousSegments(), true); outlineState.SetPreviousSegments(geometry);
                outlineState.SetLastSegment((object)geometry[geometry.Length - 1]);
            }
        }
        // Stores the outlined line together with its source. TranslatePoint later reads both to
        // derive a lone point's displacement.
        outlineState.RecordLine(endGeometry, startGeometry);
    }

    private BezierCommand[] BuildCommands(BezierCommand paths, LineSegment2[] points)
    {
        var newlyDefinedPaths = new BezierCommand[points.Length];
        for (int i = 0; i < points.Length; i++)
            newlyDefinedPaths[i] = new BezierCommand(points[i].GetStart(), points[i].GetControl(), points[i].GetEnd());
        // The segments, the new commands and the source command are recorded together for the join
        // with the next piece.
        outlineState.RecordCommands(points, newlyDefinedPaths, paths); return newlyDefinedPaths;
    }

    private bool IsPositiveDirection(System.Drawing.PointF point1, System.Drawing.PointF point2)
    {
        var xComponent = point2.X - point1.X; var yComponent = point2.Y - point1.Y;
        if (outlineState.IsReversed())
        { xComponent *= -1; yComponent *= -1; }
        // Vertical moves count as positive only when y decreases; all others only when x
        // increases. (0,0)→(5,0) is positive, (0,0)→(0,5) and (0,0)→(-5,3) are not. A reversed
        // state flips the vector first.
        if (xComponent == 0)
            return yComponent < 0; else
            return xComponent > 0;
    }

    private static bool BuildDashes(StrokePen sr, System.Collections.ArrayList arrayList)
    {
        // x is half the pen width, so offsets are measured from the stroke centre line.
        float min = 0; float x = sr.GetWidth() / 2f;
        bool flag = false; for (int i = 0; i < sr.GetCompoundArray().Length; i++)
        {
            // Values must lie in [0, 1] and must not decrease, counting across band boundaries
            // too. Equal neighbours are allowed.
            float current = sr.GetCompoundArray()[i]; if (current < 0f) return false; if (current > 1) return false;
            if (current < min) return false;
            // Values pair up as band start and band end. A trailing unpaired start adds nothing.
            if (!flag) { flag = true; min = current; continue; }
            float a = (current - min) * sr.GetWidth();
            // Width 10 with [0, 0.3, 0.7, 1] gives two entries, thickness 3 at offset -3.5 and
            // thickness 3 at offset 3.5. For the first, a = 0.3·10 and b = 10·0.3/2 = 1.5, so 1.5
            // - 5 = -3.5.
            float b = sr.GetWidth() * (current + min) / 2; float offset = b - x;
            arrayList.Add(new DashEntry(a, offset)); flag = false; min = current;
        }
        return true;
    }
}
