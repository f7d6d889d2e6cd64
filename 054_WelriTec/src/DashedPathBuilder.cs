/// <summary>
/// Turns a ConnectorShape into one shape per dash, or shifts a whole shape sideways, by acting as a
/// PathVisitor over it. The static entry points each create a fresh builder. BuildDashes turns the
/// dash pattern into (length, offset) vectors and calls BuildOffsetShape once per vector.
/// BuildOffsetShape creates a new PathEditor, passes this builder to the shape, and takes the
/// finished shape from the editor. The overrides below offset each point path or curve, join it to
/// the previous piece through the shared editor, and close the path in TrimPath, so they rely on
/// editor being set before the shape is walked.
/// </summary>
internal class DashedPathBuilder : PathVisitor
{
    /// <summary>
    /// Replaced on every BuildOffsetShape call and read by every visitor callback, so a builder
    /// handles one offset shape at a time.
    /// </summary>
    private PathEditor editor;

    private ConnectorShape[] dashShapes;

    /// <summary>
    /// Zero-length sentinel set by the static constructor; BuildDashes compares against it by
    /// reference, not by content.
    /// </summary>
    internal static readonly float[] emptyDashes;

    /// <summary>
    /// Uses a fresh builder per call, so no editor state carries over between shapes.
    /// </summary>
    internal static ConnectorShape[] SplitDashes(ConnectorShape shape)
    {
        DashedPathBuilder builder = new DashedPathBuilder();
        return builder.BuildDashes(shape);
    }

    /// <summary>
    /// Wraps the offset in a Vector whose first component is 1, the same form CollectDashSegments
    /// produces for each dash as (length, offset).
    /// </summary>
    internal static ConnectorShape SplitDashesByWidth(ConnectorShape shape, float offset)
    {
        DashedPathBuilder builder = new DashedPathBuilder();
        return builder.BuildOffsetShape(shape, new Vector(1f, offset));
    }

    /// <summary>
    /// Returns the original shape, wrapped in a one-element array, whenever dashing is not needed
    /// or cannot be done; otherwise it returns one offset shape per dash pair.
    /// </summary>
    private ConnectorShape[] BuildDashes(ConnectorShape shape)
    {
        if ((object)shape.ᜀ() == null || shape.ᜀ().ᜆ() == System.Drawing.Drawing2D.PenAlignment.Inset)
        {
            return new ConnectorShape[] { shape };
        }
        // An array of exactly [0, 1] is a single pair covering the whole width, so it needs no
        // splitting.
        if (shape.ᜀ().ᜊ() == null || shape.ᜀ().ᜊ().Length == 0 || shape.ᜀ().ᜊ() == DashedPathBuilder.emptyDashes)
        {
            return new ConnectorShape[] { shape };
        }
        if (shape.ᜀ().ᜊ().Length == 2 && shape.ᜀ().ᜊ()[0] == 0f && shape.ᜀ().ᜊ()[1] == 1f)
        {
            return new ConnectorShape[] { shape };
        }
        if (shape.ᜀ().ᜍ() == System.Drawing.Drawing2D.DashStyle.Dot && shape.ᜀ().ᜇ() == System.Drawing.Drawing2D.DashCap.Round)
        {
            return new ConnectorShape[] { shape };
        }
        // Each entry is a Vector(length, offset) produced from a pair of pattern values.
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        // An invalid pattern (values outside 0..1 or decreasing) also falls back to the undashed
        // shape.
        if (!DashedPathBuilder.CollectDashSegments(shape.ᜀ(), segments))
        {
            return new ConnectorShape[] { shape };
        }
        this.dashShapes = new ConnectorShape[segments.Count];
        // Each dash gets its own PathEditor through BuildOffsetShape, but all dashes share this
        // builder instance in sequence.
        for (int j = 0; j < segments.Count; j++)
        {
            this.dashShapes[j] = this.BuildOffsetShape(shape, (Vector)segments[j]);
        }
        return this.dashShapes;
    }

    private ConnectorShape BuildOffsetShape(ConnectorShape shape, Vector offset)
    {
        ConnectorShape result;
        // Any exception thrown while the shape is walked or the result is built becomes an empty
        // ConnectorShape instead of propagating.
        try
        {
            // The editor must exist before the shape is walked, because the visitor callbacks
            // below read it.
            this.editor = new PathEditor(shape, offset);
            ((sprᮡ)shape).ᜀ((PathVisitor)this);
            result = this.editor.ᜂ();
        }
        catch (System.Exception)
        {
            result = new ConnectorShape();
        }
        return result;
    }

    public override void WriteStrokes(CoordinatePath path)
    {
        this.editor.ᜁ(path);
    }

    /// <summary>
    /// The path is finished only when ((sprἙ)path).ᜋ() is above 1 and path.ᜁ() is true; otherwise
    /// nothing is joined.
    /// </summary>
    public override void TrimPath(CoordinatePath path)
    {
        if (((sprἙ)path).ᜋ() > 1)
        {
            if (path.ᜁ())
            {
                this.FinishPath();
            }
        }
    }

    public override void VisitPointPath(PointPath path)
    {
        // Advances the editor's counter before offsetting, using the offset the editor holds for
        // this pass.
        this.editor.ᜀ(this.editor.ᜋ() + 1);
        // OffsetPointPath returns the input path unchanged when it has no points, so a non-null
        // result is still appended.
        PointPath offsetPath = this.OffsetPointPath(path, this.editor.ᜌ().ᜀ());
        if ((object)offsetPath != null)
        {
            ((sprἙ)this.editor.ᜁ()).ᜁ((sprᮡ)offsetPath);
        }
    }

    public override void VisitCurveStroke(AnimationParams curve)
    {
        this.editor.ᜀ(this.editor.ᜋ() + 1);
        AnimationParams[] strokes = this.OffsetCurve(curve, this.editor.ᜌ().ᜀ());
        ((sprἙ)this.editor.ᜁ()).ᜀ((sprᮡ[])strokes);
    }

    /// <summary>
    /// Picks one of four ways to join the path's two ends, based on editor.ᜆ() first and then
    /// editor.ᜉ().
    /// </summary>
    private void FinishPath()
    {
        if (this.editor.ᜆ())
        {
            this.FinishClosedPath();
            return;
        }
        this.FinishOpenPath();
    }

    private void FinishClosedPath()
    {
        if (this.editor.ᜉ())
        {
            this.ConnectEnds();
            return;
        }
        this.OffsetCurrentPath();
    }

    private void FinishOpenPath()
    {
        if (this.editor.ᜉ())
        {
            this.OffsetLastPath();
            return;
        }
        this.JoinContour();
    }

    private void JoinContour()
    {
        // When contour.ᜅ() is true, a single point from the contour is handed to the editor;
        // otherwise the contour's two segment arrays replace the editor's previous and current
        // segments.
        Contour contour = PathUtil.ᜀ(this.editor.ᜊ(), this.editor.ᜀ(), true);
        if (contour.ᜅ())
        {
            System.Drawing.PointF[] array = new System.Drawing.PointF[1];
            array[0] = contour.ᜁ();
            this.editor.ᜁ().ᜃ(array);
        }
        else
        {
            LineSegment[] value = contour.ᜄ();
            LineSegment[] value2 = contour.ᜃ();
            this.editor.ᜁ(value);
            this.editor.ᜀ(value2);
        }
    }

    private void OffsetLastPath()
    {
        LineSegment[] value = PathUtil.ᜀ((PointPath)this.editor.ᜅ(), this.editor.ᜊ(), false);
        this.editor.ᜁ(value);
    }

    private void OffsetCurrentPath()
    {
        LineSegment[] value = PathUtil.ᜀ(this.editor.ᜃ(), this.editor.ᜀ(), true);
        this.editor.ᜀ(value);
    }

    /// <summary>
    /// Needs at least two points in both the editor.ᜃ() path and the editor.ᜅ() path, because each
    /// contributes one line.
    /// </summary>
    private void ConnectEnds()
    {
        if (this.editor.ᜃ().ᜀ().Count < 2)
        {
            return;
        }
        if (((PointPath)this.editor.ᜅ()).ᜀ().Count < 2)
        {
            return;
        }
        PointPath lastPath = (PointPath)this.editor.ᜅ();
        // The line through the first two points of one path and the line through the last two
        // points of the other are intersected.
        Line2 firstLine = new Line2((System.Drawing.PointF)this.editor.ᜃ().ᜀ()[0], (System.Drawing.PointF)this.editor.ᜃ().ᜀ()[1]);
        Line2 lastLine = new Line2((System.Drawing.PointF)lastPath.ᜀ()[lastPath.ᜀ().Count - 2], (System.Drawing.PointF)lastPath.ᜀ()[lastPath.ᜀ().Count - 1]);
        System.Drawing.PointF[] array = new System.Drawing.PointF[1];
        array[0] = System.Drawing.PointF.Empty;
        System.Drawing.PointF[] value = array;
        bool flag = Line2.ᜀ(firstLine, lastLine, value, true);
        // When they intersect, both end points move to the same spot, so the two paths meet
        // exactly; if not, both are left unchanged.
        if (flag)
        {
            this.editor.ᜃ().ᜀ()[0] = value[0];
            ((PointPath)this.editor.ᜅ()).ᜀ()[lastPath.ᜀ().Count - 1] = value[0];
        }
    }

    /// <summary>
    /// Dispatches on the point count: 1 point is translated, 2 points form a single offset segment,
    /// and more form an offset polyline. Each result is then linked to the previous piece.
    /// </summary>
    private PointPath OffsetPointPath(PointPath path, float offset)
    {
        int count = path.ᜀ().Count;
        if (count < 1)
        {
            return path;
        }
        PointPath offsetPath;
        switch (count)
        {
        case 1:
            offsetPath = this.TranslatePoint(path);
            break;
        case 2:
            offsetPath = this.OffsetSegment(path, offset);
            break;
        default:
            offsetPath = this.OffsetPolyline(path, count, offset);
            break;
        }
        this.LinkOffsetPath(path, offsetPath);
        return offsetPath;
    }

    /// <summary>
    /// Moves the single point by the difference between the last point of editor.ᜇ() and that of
    /// editor.ᜅ(). For example, with (2,3) and (5,7) the delta is (3,4), so (1,1) becomes (4,5). If
    /// the kinds do not match, the second point stays at PointF.Empty (0,0).
    /// </summary>
    private PointPath TranslatePoint(PointPath path)
    {
        System.Drawing.PointF pointF = System.Drawing.PointF.Empty;
        System.Drawing.PointF pointF2 = System.Drawing.PointF.Empty;
        if ((object)this.editor.ᜇ() is AnimationParams)
        {
            sprṯ source = ((AnimationParams)(object)this.editor.ᜇ()).ᜀ();
            pointF = source.ᜀ();
            if (this.editor.ᜅ() is AnimationParams)
            {
                sprṯ target = ((AnimationParams)this.editor.ᜅ()).ᜀ();
                pointF2 = target.ᜀ();
            }
        }
        else if ((object)this.editor.ᜇ() is PointPath)
        {
            PointPath sourcePath = (PointPath)(object)this.editor.ᜇ();
            pointF = (System.Drawing.PointF)sourcePath.ᜀ()[sourcePath.ᜀ().Count - 1];
            if (this.editor.ᜅ() is PointPath)
            {
                PointPath targetPath = (PointPath)this.editor.ᜅ();
                pointF2 = (System.Drawing.PointF)targetPath.ᜀ()[targetPath.ᜀ().Count - 1];
            }
        }
        float num = pointF2.X - pointF.X;
        float num2 = pointF2.Y - pointF.Y;
        System.Drawing.PointF pointF3 = (System.Drawing.PointF)path.ᜀ()[0];
        System.Drawing.PointF pointF4 = new System.Drawing.PointF(pointF3.X + num, pointF3.Y + num2);
        System.Drawing.PointF[] value = new System.Drawing.PointF[1];
        value[0] = pointF4;
        return new PointPath(value);
    }

    /// <summary>
    /// Shifts the segment's line by the offset, with the sign flipped for a backward direction,
    /// then cuts it with the lines line.ᜃ builds through each original end point to get the two new
    /// end points.
    /// </summary>
    private PointPath OffsetSegment(PointPath path, float offset)
    {
        System.Drawing.PointF[] array = new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty
        };
        Line2 line = new Line2((System.Drawing.PointF)path.ᜀ()[0], (System.Drawing.PointF)path.ᜀ()[1]);
        // IsBackward flips the side, so segments running in opposite directions are offset to
        // matching sides.
        if (this.IsBackward((System.Drawing.PointF)path.ᜀ()[0], (System.Drawing.PointF)path.ᜀ()[1]))
        {
            offset *= -1f;
        }
        Line2 shifted = line.ᜁ(offset);
        Line2 startNormal = line.ᜃ((System.Drawing.PointF)path.ᜀ()[0]);
        Line2 endNormal = line.ᜃ((System.Drawing.PointF)path.ᜀ()[1]);
        System.Drawing.PointF[] array3 = new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty,
            System.Drawing.PointF.Empty
        };
        Line2.ᜁ(shifted, startNormal, array);
        array3[0] = array[0];
        Line2.ᜁ(shifted, endNormal, array);
        array3[1] = array[0];
        return new PointPath(array3);
    }

    /// <summary>
    /// Starts from the editor's closed flag. A polyline whose first and last points match under
    /// GeometryUtil.ᜀ drops the repeated last point and is treated as closed.
    /// </summary>
    private PointPath OffsetPolyline(PointPath path, int count, float offset)
    {
        bool closed = this.editor.ᜄ();
        if (GeometryUtil.ᜀ((System.Drawing.PointF)path.ᜀ()[0], (System.Drawing.PointF)path.ᜀ()[count - 1]))
        {
            count--;
            closed = true;
        }
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList(count);
        this.BuildOffsetLines(path, arrayList, count, offset);
        PointPath result = new PointPath(this.IntersectOffsetLines(path, (Line2[])arrayList.ToArray(typeof(Line2)), offset, count));
        // Written back after intersecting, so the open-end handling in IntersectOffsetLines still
        // sees the editor's earlier flag.
        this.editor.ᜀ(closed);
        return result;
    }

    /// <summary>
    /// Builds count offset lines; the last one wraps from point count-1 back to point 0, so with 4
    /// points the lines are 0-1, 1-2, 2-3 and 3-0.
    /// </summary>
    private void BuildOffsetLines(PointPath path, System.Collections.ArrayList lines, int count, float offset)
    {
        for (int num = 0; num < count; num++)
        {
            bool isLast = num == count - 1;
            Line2 line = new Line2((System.Drawing.PointF)path.ᜀ()[num], (System.Drawing.PointF)path.ᜀ()[isLast ? 0 : (num + 1)]);
            bool backward = this.IsBackward((System.Drawing.PointF)path.ᜀ()[num], (System.Drawing.PointF)path.ᜀ()[isLast ? 0 : (num + 1)]);
            float distance = offset;
            if (backward)
            {
                distance *= -1f;
            }
            lines.Add(line.ᜁ(distance));
        }
    }

    private System.Drawing.PointF[] IntersectOffsetLines(PointPath path, Line2[] lines, float offset, int count)
    {
        System.Drawing.PointF[] array = new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty
        };
        System.Drawing.PointF[] array2 = new System.Drawing.PointF[count];
        for (int i = 0; i < lines.Length; i++)
        {
            bool isLast = i == lines.Length - 1;
            bool isBeforeLast = i == lines.Length - 2;
            // For open paths, the last two iterations cut an offset line with a line built through
            // an end point instead of intersecting it with a neighbour.
            bool isOpenEnd = !this.editor.ᜄ() && (isLast || isBeforeLast);
            if (isOpenEnd)
            {
                Line2 normal = new Line2((System.Drawing.PointF)path.ᜀ()[isLast ? 0 : (count - 2)], (System.Drawing.PointF)path.ᜀ()[isLast ? 1 : (count - 1)]).ᜃ((System.Drawing.PointF)path.ᜀ()[isLast ? 0 : (count - 1)]);
                Line2.ᜁ(lines[isLast ? 0 : (count - 2)], normal, array);
            }
            else if (!Line2.ᜀ(lines[i], lines[isLast ? 0 : (i + 1)], array, true))
            {
                this.IntersectParallelLines(path, offset, lines, i, array);
            }
            array2[isLast ? 0 : (i + 1)] = array[0];
        }
        return array2;
    }

    /// <summary>
    /// Uses the opposite sign rule from BuildOffsetLines, negating the distance when the direction
    /// is not backward, to build a cross line near the path point at index.
    /// </summary>
    private void IntersectParallelLines(PointPath path, float offset, Line2[] lines, int index, System.Drawing.PointF[] intersection)
    {
        bool isLast = index == path.ᜀ().Count - 1;
        System.Drawing.PointF pointF = (System.Drawing.PointF)path.ᜀ()[index];
        System.Collections.ArrayList arrayList = path.ᜀ();
        bool backward = this.IsBackward(pointF, (System.Drawing.PointF)arrayList[isLast ? 0 : (index + 1)]);
        float distance = offset;
        if (!backward)
        {
            distance *= -1f;
        }
        Line2 shifted = lines[index].ᜁ(distance);
        Line2 normal = shifted.ᜃ((System.Drawing.PointF)path.ᜀ()[index]);
        Line2.ᜁ(lines[index], normal.ᜁ(distance), intersection);
    }

    /// <summary>
    /// Offsets every curve segment independently, passes the result to PathUtil.ᜀ, joins it to the
    /// previous piece, and only then builds new strokes.
    /// </summary>
    private AnimationParams[] OffsetCurve(AnimationParams curve, float offset)
    {
        sprṯ geometry = curve.ᜀ();
        LineSegment[] segments = geometry.ᜁ();
        LineSegment[] array = new LineSegment[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            array[i] = this.OffsetCurveSegment(segments[i], offset);
        }
        PathUtil.ᜀ(array);
        array = this.AlignSegments(array);
        return this.CreateStrokes(curve, array);
    }

    /// <summary>
    /// Builds lines from each end point given by segment.ᜁ() and segment.ᜀ() to segment.ᜂ(). Each
    /// end is moved along the line ᜃ builds there, with the sign chosen per end by IsBackward.
    /// </summary>
    private LineSegment OffsetCurveSegment(LineSegment segment, float offset)
    {
        LineSegment result = default(LineSegment);
        Line2 startLine = new Line2(segment.ᜁ(), segment.ᜂ());
        Line2 endLine = new Line2(segment.ᜀ(), segment.ᜂ());
        Line2 startNormal = startLine.ᜃ(segment.ᜁ());
        Line2 endNormal = endLine.ᜃ(segment.ᜀ());
        System.Drawing.PointF[] array = new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty
        };
        float num = offset;
        if (this.IsBackward(segment.ᜁ(), segment.ᜂ()))
        {
            num *= -1f;
        }
        startNormal.ᜀ(segment.ᜁ(), num, array);
        System.Drawing.PointF start = array[0];
        num = offset;
        if (this.IsBackward(segment.ᜂ(), segment.ᜀ()))
        {
            num *= -1f;
        }
        endNormal.ᜀ(segment.ᜀ(), num, array);
        System.Drawing.PointF end = array[0];
        System.Drawing.PointF control = DashedPathBuilder.FindControlPoint(segment, startLine, endLine, start, end);
        result.ᜀ(start);
        result.ᜂ(end);
        result.ᜁ(control);
        return result;
    }

    /// <summary>
    /// When Line2.ᜀ reports the two lines as matching, a line through segment.ᜂ() is used instead
    /// of the second shifted line, since two such lines give no single crossing.
    /// </summary>
    private static System.Drawing.PointF FindControlPoint(LineSegment segment, Line2 startLine, Line2 endLine, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        System.Drawing.PointF[] array = new System.Drawing.PointF[]
        {
            System.Drawing.PointF.Empty
        };
        bool flag = Line2.ᜀ(startLine, endLine);
        Line2 shiftedStart = startLine.ᜄ(start);
        if (flag)
        {
            Line2 normal = startLine.ᜃ(segment.ᜂ());
            Line2.ᜁ(shiftedStart, normal, array);
        }
        else
        {
            Line2 shiftedEnd = endLine.ᜄ(end);
            Line2.ᜁ(shiftedStart, shiftedEnd, array);
        }
        return array[0];
    }

    /// <summary>
    /// Segments are returned as they are when there is no previous piece; otherwise editor.ᜉ()
    /// chooses the point-path or contour join.
    /// </summary>
    private LineSegment[] AlignSegments(LineSegment[] segments)
    {
        if (this.editor.ᜅ() == null)
        {
            return segments;
        }
        LineSegment[] aligned;
        if (this.editor.ᜉ())
        {
            aligned = this.JoinWithPointPath(segments);
        }
        else
        {
            aligned = this.JoinWithContour(segments);
        }
        segments = aligned;
        return segments;
    }

    /// <summary>
    /// When contour.ᜅ() is false, the contour's first array replaces the editor's previous segments
    /// after its last end is tied to the second array. The second array is returned in reverse
    /// order, reusing the input array when the lengths match.
    /// </summary>
    private LineSegment[] JoinWithContour(LineSegment[] segments)
    {
        Contour contour = PathUtil.ᜀ(this.editor.ᜀ(), segments, false);
        if (contour.ᜅ())
        {
            this.AppendJoinPoint(contour, segments);
            return segments;
        }
        LineSegment[] first = contour.ᜄ();
        LineSegment[] second = contour.ᜃ();
        first[first.Length - 1].ᜂ(second[second.Length - 1].ᜁ());
        this.editor.ᜀ(first);
        if (second.Length != segments.Length)
        {
            segments = new LineSegment[second.Length];
        }
        for (int i = 0; i < second.Length; i++)
        {
            segments[i] = second[second.Length - 1 - i];
        }
        return segments;
    }

    /// <summary>
    /// Takes two points from the last segment and the contour's point, and hands the single point
    /// PathUtil.ᜀ derives from them to the editor.
    /// </summary>
    private void AppendJoinPoint(Contour contour, LineSegment[] segments)
    {
        LineSegment[] value = segments;
        bool b = false;
        System.Drawing.PointF[] array = new System.Drawing.PointF[]
        {
            segments[segments.Length - 1].ᜂ(),
            segments[segments.Length - 1].ᜁ()
        };
        System.Drawing.PointF[] array2 = new System.Drawing.PointF[]
        {
            PathUtil.ᜀ(value, b, array, contour.ᜁ())
        };
        this.editor.ᜁ().ᜃ(array2);
    }

    /// <summary>
    /// Returns the joined segments in reverse order, writing into the input array when the length
    /// is unchanged.
    /// </summary>
    private LineSegment[] JoinWithPointPath(LineSegment[] segments)
    {
        LineSegment[] joined = PathUtil.ᜀ((PointPath)this.editor.ᜅ(), segments, false);
        if (joined.Length != segments.Length)
        {
            segments = new LineSegment[joined.Length];
        }
        for (int num = 0; num < joined.Length; num++)
        {
            segments[num] = joined[joined.Length - 1 - num];
        }
        return segments;
    }

    /// <summary>
    /// Joins the new offset path to the previous piece when one exists. It is then always
    /// registered with the editor together with its source, so the next piece can join to it.
    /// </summary>
    private void LinkOffsetPath(PointPath source, PointPath offsetPath)
    {
        if (this.editor.ᜅ() != null)
        {
            if (!this.editor.ᜉ())
            {
                LineSegment[] value = PathUtil.ᜀ(offsetPath, this.editor.ᜀ(), true);
                this.editor.ᜀ(value);
                // The last joined segment is boxed as the editor's previous element, for the next
                // join.
                this.editor.ᜀ((object)value[value.Length - 1]);
            }
            else
            {
                PathUtil.ᜀ(offsetPath, (PointPath)this.editor.ᜅ());
            }
        }
        this.editor.ᜀ(offsetPath, source);
    }

    /// <summary>
    /// Creates one AnimationParams per segment from its three points, and registers segments,
    /// strokes and the original curve with the editor.
    /// </summary>
    private AnimationParams[] CreateStrokes(AnimationParams curve, LineSegment[] segments)
    {
        AnimationParams[] array = new AnimationParams[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            array[i] = new AnimationParams(segments[i].ᜁ(), segments[i].ᜂ(), segments[i].ᜀ());
        }
        this.editor.ᜀ(segments, array, curve);
        return array;
    }

    /// <summary>
    /// Direction test for choosing the offset side. If editor.ᜈ() is false the delta is negated
    /// first. A vertical delta counts as backward when dy is negative; otherwise backward means dx
    /// is positive. For example, (0,0) to (3,1) gives true, or false when ᜈ() is false.
    /// </summary>
    private bool IsBackward(System.Drawing.PointF start, System.Drawing.PointF end)
    {
        float num = end.X - start.X;
        float num2 = end.Y - start.Y;
        if (!this.editor.ᜈ())
        {
            num *= -1f;
            num2 *= -1f;
        }
        if (num == 0f)
        {
            return num2 < 0f;
        }
        return num > 0f;
    }

    /// <summary>
    /// Reads pattern values in pairs and turns each pair into a Vector(length, center minus half
    /// width). For width 10 and [0, 0.25, 0.75, 1] this gives (2.5, -3.75) and (2.5, 3.75). An odd
    /// last value is ignored.
    /// </summary>
    private static bool CollectDashSegments(DashPattern pattern, System.Collections.ArrayList segments)
    {
        float num = 0f;
        float halfWidth = pattern.ᜀ() / 2f;
        bool flag = false;
        for (int i = 0; i < pattern.ᜊ().Length; i++)
        {
            float num2 = pattern.ᜊ()[i];
            // A value below 0, above 1 or below the previous value rejects the whole pattern.
            if (num2 < 0f || num2 > 1f || num2 < num)
            {
                return false;
            }
            if (!flag)
            {
                flag = true;
            }
            else
            {
                float length = (num2 - num) * pattern.ᜀ();
                float center = pattern.ᜀ() * (num2 + num) / 2f;
                float offset = center - halfWidth;
                segments.Add(new Vector(length, offset));
                flag = false;
            }
            num = num2;
        }
        return true;
    }

    /// <summary>
    /// Gives emptyDashes its single zero-length instance, so the reference check in BuildDashes can
    /// match it.
    /// </summary>
    static DashedPathBuilder()
    {
        DashedPathBuilder.emptyDashes = new float[0];
    }
}
