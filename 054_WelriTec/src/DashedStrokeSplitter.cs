/*
 * Splits a stroke into several parallel strokes, one for each start/end pair of fractions in the
 * ᜌ() array of the stroke's ᜀ() object. Each new stroke is as wide as its band and shifted from
 * the centre line. SplitStroke returns the pieces as an array and AddSplitStroke appends them to a
 * list; both keep the stroke whole when a check rules out a split. For each band, BuildStroke
 * stores a new StrokeContext in the context field and hands this object to the stroke as its
 * visitor, so VisitFigure, VisitPolyline, VisitCurve and the figure-end callback all work on that
 * one shared context. Each polyline or curve is offset by the context's distance and joined to the
 * element offset before it; at the end of a figure that qualifies, its first and last offset
 * elements are joined to close it.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System;

internal class DashedStrokeSplitter : spr䟒
{
    /// <summary>
    /// Replaced on every BuildStroke call; every visitor callback reads and updates this one
    /// instance.
    /// </summary>
    private StrokeContext context;

    /// <summary>
    /// Holds the pieces from the latest Split and is handed back to the caller as is; SplitStroke
    /// uses a new instance per call.
    /// </summary>
    private spr䟞[] splitStrokes;

    /// <summary>
    /// Shared zero-length array; AddSplit and Split compare the ᜌ() array against it by reference.
    /// </summary>
    internal static readonly float[] EmptyFloats = new float[0];

    /// <summary>
    /// Returns one stroke per interval; a one-value array such as [0.5] passes TryGetDashIntervals
    /// but yields zero intervals and so an empty array.
    /// </summary>
    internal static spr䟞[] SplitStroke(spr䟞 stroke)
    {
        DashedStrokeSplitter splitter = new DashedStrokeSplitter();
        return splitter.Split(stroke);
    }

    /// <summary>
    /// Appends to the caller's list instead of building an array; the same checks as Split decide
    /// whether the stroke is split.
    /// </summary>
    internal static void AddSplitStroke(System.Collections.ArrayList strokes, spr䟞 stroke)
    {
        DashedStrokeSplitter splitter = new DashedStrokeSplitter();
        splitter.AddSplit(strokes, stroke);
    }

    private void AddSplit(System.Collections.ArrayList strokes, spr䟞 stroke)
    {
        // Each failing check below appends the stroke unchanged, so the list gains one entry, or
        // one entry per interval once TryGetDashIntervals succeeds.
        if (stroke.ᜀ() != null)
        {
            if (stroke.ᜀ().ᜀ() != PenAlignment.Inset)
            {
                if (stroke.ᜀ().ᜌ() != null && stroke.ᜀ().ᜌ().Length != 0 && stroke.ᜀ().ᜌ() != DashedStrokeSplitter.EmptyFloats)
                {
                    // The array [0, 1] is one band spanning the full width, so the stroke is kept
                    // as it is.
                    if (stroke.ᜀ().ᜌ().Length == 2 && stroke.ᜀ().ᜌ()[0] == 0f && stroke.ᜀ().ᜌ()[1] == 1f)
                    {
                        strokes.Add(stroke);
                    }
                    else if (stroke.ᜀ().ᜊ() == DashStyle.Dot && stroke.ᜀ().ᜉ() == DashCap.Round)
                    {
                        // A Dot dash style with a Round dash cap is also kept whole.
                        strokes.Add(stroke);
                    }
                    else
                    {
                        System.Collections.ArrayList intervals = new System.Collections.ArrayList();
                        // An array with a value outside 0..1 or a decreasing value is rejected,
                        // and the stroke is added unsplit.
                        if (!DashedStrokeSplitter.TryGetDashIntervals(stroke.ᜀ(), intervals))
                        {
                            strokes.Add(stroke);
                        }
                        else
                        {
                            // smethod_0 receives the count the list will reach once every interval
                            // has been added.
                            int capacity = strokes.Count + intervals.Count;
                            ArrayListHelper.smethod_0(strokes, capacity);
                            foreach (DashInterval current in intervals)
                            {
                                // A build that throws adds an empty stroke rather than stopping
                                // the loop.
                                strokes.Add(this.BuildStroke(stroke, current));
                            }
                        }
                    }
                }
                else
                {
                    strokes.Add(stroke);
                }
            }
            else
            {
                strokes.Add(stroke);
            }
        }
        else
        {
            strokes.Add(stroke);
        }
    }

    internal static spr䟞 OffsetStroke(spr䟞 stroke, float offset)
    {
        DashedStrokeSplitter splitter = new DashedStrokeSplitter();
        // Builds one stroke one unit wide, shifted by offset, with no interval search. Offset
        // follows the convention of TryGetDashIntervals, where 0 is the centre line.
        return splitter.BuildStroke(stroke, new DashInterval(1f, offset));
    }

    /// <summary>
    /// Runs the same checks as AddSplit and wraps the unchanged stroke in a one-element array for
    /// each fallback.
    /// </summary>
    private spr䟞[] Split(spr䟞 stroke)
    {
        spr䟞[] result;
        if (stroke.ᜀ() != null)
        {
            if (stroke.ᜀ().ᜀ() != PenAlignment.Inset)
            {
                if (stroke.ᜀ().ᜌ() != null && stroke.ᜀ().ᜌ().Length != 0 && stroke.ᜀ().ᜌ() != DashedStrokeSplitter.EmptyFloats)
                {
                    if (stroke.ᜀ().ᜌ().Length == 2 && stroke.ᜀ().ᜌ()[0] == 0f && stroke.ᜀ().ᜌ()[1] == 1f)
                    {
                        result = new spr䟞[]
                        {
                            stroke
                        };
                    }
                    else if (stroke.ᜀ().ᜊ() == DashStyle.Dot && stroke.ᜀ().ᜉ() == DashCap.Round)
                    {
                        result = new spr䟞[]
                        {
                            stroke
                        };
                    }
                    else
                    {
                        System.Collections.ArrayList intervals = new System.Collections.ArrayList();
                        if (!DashedStrokeSplitter.TryGetDashIntervals(stroke.ᜀ(), intervals))
                        {
                            result = new spr䟞[]
                            {
                                stroke
                            };
                        }
                        else
                        {
                            this.splitStrokes = new spr䟞[intervals.Count];
                            for (int i = 0; i < intervals.Count; i++)
                            {
                                this.splitStrokes[i] = this.BuildStroke(stroke, (DashInterval)intervals[i]);
                            }
                            result = this.splitStrokes;
                        }
                    }
                }
                else
                {
                    result = new spr䟞[]
                    {
                        stroke
                    };
                }
            }
            else
            {
                result = new spr䟞[]
                {
                    stroke
                };
            }
        }
        else
        {
            result = new spr䟞[]
            {
                stroke
            };
        }
        return result;
    }

    private spr䟞 BuildStroke(spr䟞 stroke, DashInterval interval)
    {
        spr䟞 result;
        try
        {
            // The context is assigned before ᜃ receives this object, because the overridden
            // callbacks all read it.
            this.context = new StrokeContext(stroke, interval);
            ((spr䟛)stroke).ᜃ((spr䟒)this);
            // method_7 yields the assembled stroke once the walk has finished.
            spr䟞 built = this.context.method_7();
            // When the built stroke's ᜀ().ᜁ() is below 1, the stroke goes through spr䞼.ᜀ, and the
            // brush read beforehand is set on the result again.
            if (built.ᜀ().ᜁ() < 1f)
            {
                spr䎙 brush = built.ᜀ().ᜆ();
                built = spr䞼.ᜀ(built);
                built.ᜀ(brush);
            }
            // The result is the value adjusted above.
            result = built;
        }
        catch (Exception)
        {
            // Any exception in the walk or in the offset geometry yields an empty stroke, so the
            // caller still gets one entry for this interval.
            result = new spr䟞();
        }
        return result;
    }

    public override void VisitFigure(spr䟟 figure)
    {
        this.context.method_0(figure);
    }

    public override void __na9b6dca79df2516329ddaca9(spr䟟 figure)
    {
        // Runs after a figure's elements; only figures where ᜏ() exceeds one and ᜀ() is true get
        // their ends joined.
        if (((spr䟑)figure).ᜏ() <= 1)
        {
            return;
        }
        if (!figure.ᜀ())
        {
            return;
        }
        this.CloseFigure();
    }

    public override void VisitPolyline(spr䟡 polyline)
    {
        // The element counter is advanced before offsetting, so the count includes the element
        // being processed.
        int index = this.context.method_19();
        this.context.method_20(index + 1);
        spr䟡 offsetPolyline = this.OffsetPolyline(polyline, this.context.method_6().method_2());
        // A null offset polyline is not added to the output.
        if (offsetPolyline != null)
        {
            ((spr䟑)this.context.method_5()).ᜀ((spr䟛)offsetPolyline);
        }
    }

    public override void VisitCurve(spr䟊 curve)
    {
        int index = this.context.method_19();
        this.context.method_20(index + 1);
        // Each segment of the curve becomes its own offset curve, and the whole array is added at
        // once.
        spr䟊[] curves = this.OffsetCurve(curve, this.context.method_6().method_2());
        ((spr䟑)this.context.method_5()).ᜀ((spr䟛[])curves);
    }

    private void CloseFigure()
    {
        // method_12 decides whether the figure's first element is handled as the polyline
        // method_13 or as the segments method_15. method_11 then makes the same choice for the
        // last element, as polyline method_9 or segments method_14.
        if (this.context.method_12())
        {
            this.CloseStartingWithLine();
        }
        else
        {
            this.CloseStartingWithCurve();
        }
    }

    private void CloseStartingWithLine()
    {
        if (this.context.method_11())
        {
            this.JoinLines();
        }
        else
        {
            this.JoinLineWithCurve();
        }
    }

    private void CloseStartingWithCurve()
    {
        if (this.context.method_11())
        {
            this.JoinCurveWithLine();
        }
        else
        {
            this.JoinCurves();
        }
    }

    private void JoinCurves()
    {
        // When method_10 reports a single meeting point, only point method_8 is added. Otherwise
        // both segment lists are replaced by the lists smethod_6 returns.
        OffsetResult offsetResult = PathGeometry.smethod_6(this.context.method_15(), this.context.method_14(), true);
        if (offsetResult.method_10())
        {
            this.context.method_5().ᜂ(new PointF[]
            {
                offsetResult.method_8()
            });
        }
        else
        {
            spr䟢[] firstSegments = offsetResult.method_0();
            spr䟢[] lastSegments = offsetResult.method_2();
            this.context.method_2(firstSegments);
            this.context.method_1(lastSegments);
        }
    }

    private void JoinCurveWithLine()
    {
        // The last polyline is joined to the first curve's segments, and only those first segments
        // are replaced.
        spr䟢[] segments = PathGeometry.smethod_1((spr䟡)this.context.method_9(), this.context.method_15(), false);
        this.context.method_2(segments);
    }

    private void JoinLineWithCurve()
    {
        // The first polyline is joined to the last curve's segments, and only those last segments
        // are replaced.
        spr䟢[] segments = PathGeometry.smethod_1(this.context.method_13(), this.context.method_14(), true);
        this.context.method_1(segments);
    }

    private void JoinLines()
    {
        // Each polyline needs two points to define its line; with fewer, the figure is left open.
        if (this.context.method_13().ᜁ().Count >= 2)
        {
            if (((spr䟡)this.context.method_9()).ᜁ().Count >= 2)
            {
                spr䟡 lastPolyline = (spr䟡)this.context.method_9();
                // One line runs through the first two points of the first polyline, the other
                // through the last two points of the last polyline.
                VectorLine firstLine = new VectorLine((PointF)this.context.method_13().ᜁ()[0], (PointF)this.context.method_13().ᜁ()[1]);
                VectorLine lastLine = new VectorLine((PointF)lastPolyline.ᜁ()[lastPolyline.ᜁ().Count - 2], (PointF)lastPolyline.ᜁ()[lastPolyline.ᜁ().Count - 1]);
                PointF[] intersection = new PointF[]
                {
                    PointF.Empty
                };
                // When the lines meet, the first polyline's start and the last polyline's end are
                // both moved to that point, so the two ends coincide.
                if (VectorLine.smethod_2(firstLine, lastLine, intersection, true))
                {
                    this.context.method_13().ᜁ()[0] = intersection[0];
                    ((spr䟡)this.context.method_9()).ᜁ()[lastPolyline.ᜁ().Count - 1] = intersection[0];
                }
            }
        }
    }

    private spr䟡 OffsetPolyline(spr䟡 polyline, float distance)
    {
        int count = polyline.ᜁ().Count;
        spr䟡 offsetPolyline;
        // An empty polyline is returned unchanged and is neither joined nor recorded in the
        // context.
        if (count >= 1)
        {
            if (count == 2)
            {
                offsetPolyline = this.OffsetSegment(polyline, distance);
            }
            else if (count == 1)
            {
                offsetPolyline = this.OffsetPoint(polyline);
            }
            else
            {
                offsetPolyline = this.OffsetPoints(polyline, count, distance);
            }
            // Every non-empty result is joined and then recorded, so the next element can join to
            // it.
            this.JoinPolylineToPrevious(polyline, offsetPolyline);
            return offsetPolyline;
        }
        return polyline;
    }

    /// <summary>
    /// A lone point has no direction, so it is moved by the displacement from the end of method_8()
    /// to the end of method_9(): the ᜀ().ᜃ() points for curves, the last points for polylines. For
    /// example, ends (10, 10) and (10, 13) give (0, 3), which moves (5, 5) to (5, 8). If method_9()
    /// is not the same kind as method_8(), its end stays at PointF.Empty.
    /// </summary>
    private spr䟡 OffsetPoint(spr䟡 polyline)
    {
        PointF sourcePoint = PointF.Empty;
        PointF targetPoint = PointF.Empty;
        if (this.context.method_8() is spr䟊)
        {
            sourcePoint = (this.context.method_8() as spr䟊).ᜀ().ᜃ();
            if (this.context.method_9() is spr䟊)
            {
                targetPoint = (this.context.method_9() as spr䟊).ᜀ().ᜃ();
            }
        }
        else if (this.context.method_8() is spr䟡)
        {
            spr䟡 sourcePolyline = this.context.method_8() as spr䟡;
            sourcePoint = (PointF)sourcePolyline.ᜁ()[sourcePolyline.ᜁ().Count - 1];
            if (this.context.method_9() is spr䟡)
            {
                spr䟡 targetPolyline = this.context.method_9() as spr䟡;
                targetPoint = (PointF)targetPolyline.ᜁ()[targetPolyline.ᜁ().Count - 1];
            }
        }
        float deltaX = targetPoint.X - sourcePoint.X;
        float deltaY = targetPoint.Y - sourcePoint.Y;
        sourcePoint = (PointF)polyline.ᜁ()[0];
        PointF movedPoint = new PointF(sourcePoint.X + deltaX, sourcePoint.Y + deltaY);
        return new spr䟡(new PointF[]
        {
            movedPoint
        });
    }

    /// <summary>
    /// The segment's line is shifted by distance, negated when IsReversed holds. The new end points
    /// are where the shifted line meets the lines method_3 builds at the two original end points.
    /// </summary>
    private spr䟡 OffsetSegment(spr䟡 polyline, float distance)
    {
        PointF[] intersection = new PointF[]
        {
            PointF.Empty
        };
        VectorLine line = new VectorLine((PointF)polyline.ᜁ()[0], (PointF)polyline.ᜁ()[1]);
        if (this.IsReversed((PointF)polyline.ᜁ()[0], (PointF)polyline.ᜁ()[1]))
        {
            distance *= -1f;
        }
        VectorLine offsetLine = line.method_2(distance);
        VectorLine startNormal = line.method_3((PointF)polyline.ᜁ()[0]);
        VectorLine endNormal = line.method_3((PointF)polyline.ᜁ()[1]);
        PointF[] points = new PointF[]
        {
            PointF.Empty,
            PointF.Empty
        };
        VectorLine.smethod_1(offsetLine, startNormal, intersection);
        points[0] = intersection[0];
        VectorLine.smethod_1(offsetLine, endNormal, intersection);
        points[1] = intersection[0];
        return new spr䟡(points);
    }

    private spr䟡 OffsetPoints(spr䟡 polyline, int count, float distance)
    {
        // The closed flag is overridden only for the intersection step and restored afterwards, so
        // later elements see the figure's own value.
        bool closed = this.context.method_16();
        bool wasClosed = closed;
        // When spr㾆.ᜀ holds for the first and last points, the last point is left out and the run
        // is treated as closed.
        if (spr㾆.ᜀ((PointF)polyline.ᜁ()[0], (PointF)polyline.ᜁ()[count - 1]))
        {
            count--;
            closed = true;
        }
        // Holds one shifted line per remaining point, including the edge from the last point back
        // to point 0.
        System.Collections.ArrayList lines = new System.Collections.ArrayList(count);
        this.AddOffsetLines(polyline, lines, count, distance);
        this.context.method_17(closed);
        spr䟡 result = new spr䟡(this.IntersectOffsetLines(polyline, (VectorLine[])lines.ToArray(typeof(VectorLine)), distance, count));
        this.context.method_17(wasClosed);
        return result;
    }

    private void AddOffsetLines(spr䟡 polyline, System.Collections.ArrayList lines, int count, float distance)
    {
        for (int i = 0; i < count; i++)
        {
            bool isLast = i == count - 1;
            // The final line wraps to point 0; for an open run it is built but never read by
            // IntersectOffsetLines.
            VectorLine line = new VectorLine((PointF)polyline.ᜁ()[i], (PointF)polyline.ᜁ()[isLast ? 0 : i + 1]);
            float offset = distance;
            // Each edge takes its own sign from its direction, following the rule in IsReversed.
            bool reversed = this.IsReversed((PointF)polyline.ᜁ()[i], (PointF)polyline.ᜁ()[isLast ? 0 : i + 1]);
            if (reversed)
            {
                offset *= -1f;
            }
            lines.Add(line.method_2(offset));
        }
    }

    private PointF[] IntersectOffsetLines(spr䟡 polyline, VectorLine[] lines, float distance, int count)
    {
        PointF[] intersection = new PointF[]
        {
            PointF.Empty
        };
        PointF[] points = new PointF[count];
        for (int i = 0; i < lines.Length; i++)
        {
            bool isLast = i == lines.Length - 1;
            bool isSecondLast = i == lines.Length - 2;
            // In an open run, the two ends come from method_3 lines at the original first and last
            // points, not from intersecting with the wrapping line.
            if (!this.context.method_16() && (isLast || isSecondLast))
            {
                VectorLine normal = new VectorLine((PointF)polyline.ᜁ()[isLast ? 0 : count - 2], (PointF)polyline.ᜁ()[isLast ? 1 : count - 1]).method_3((PointF)polyline.ᜁ()[isLast ? 0 : count - 1]);
                VectorLine.smethod_1(lines[isLast ? 0 : count - 2], normal, intersection);
            }
            else if (!VectorLine.smethod_2(lines[i], lines[isLast ? 0 : i + 1], intersection, true))
            {
                // When smethod_2 finds no meeting point for two neighbours, a fallback point on
                // line i is used instead.
                this.IntersectParallel(polyline, distance, lines, i, intersection);
            }
            points[isLast ? 0 : i + 1] = intersection[0];
        }
        return points;
    }

    /// <summary>
    /// The sign rule is the inverse of AddOffsetLines: offset is negated when IsReversed is false.
    /// A method_3 line at original point index, built on line index shifted by offset, is shifted
    /// once more and intersected with line index.
    /// </summary>
    private void IntersectParallel(spr䟡 polyline, float distance, VectorLine[] lines, int index, PointF[] intersection)
    {
        bool isLast = index == polyline.ᜁ().Count - 1;
        int startIndex = index;
        int endIndex = isLast ? 0 : index + 1;
        bool reversed = this.IsReversed((PointF)polyline.ᜁ()[startIndex], (PointF)polyline.ᜁ()[endIndex]);
        float offset = distance;
        if (!reversed)
        {
            offset *= -1f;
        }
        VectorLine normal = lines[index].method_2(offset).method_3((PointF)polyline.ᜁ()[index]);
        VectorLine.smethod_1(lines[index], normal.method_2(offset), intersection);
    }

    /// <summary>
    /// Joining can change the list's length, so the number of curves returned may differ from the
    /// number of input segments.
    /// </summary>
    private spr䟊[] OffsetCurve(spr䟊 curve, float distance)
    {
        spr䟢[] segments = curve.ᜀ().ᜄ();
        spr䟢[] offsetSegments = new spr䟢[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            offsetSegments[i] = this.OffsetBezier(segments[i], distance);
        }
        PathGeometry.smethod_12(offsetSegments);
        offsetSegments = this.JoinWithPrevious(offsetSegments);
        return this.CreateCurves(curve, offsetSegments);
    }

    /// <summary>
    /// The ᜀ and ᜂ points are each moved by distance via method_7. Their signs come from the
    /// directions ᜀ→ᜁ and ᜁ→ᜂ, each checked separately with IsReversed.
    /// </summary>
    private spr䟢 OffsetBezier(spr䟢 segment, float distance)
    {
        spr䟢 result = default(spr䟢);
        VectorLine startLine = new VectorLine(segment.ᜀ(), segment.ᜁ());
        VectorLine endLine = new VectorLine(segment.ᜂ(), segment.ᜁ());
        VectorLine startNormal = startLine.method_3(segment.ᜀ());
        VectorLine endNormal = endLine.method_3(segment.ᜂ());
        PointF[] point = new PointF[]
        {
            PointF.Empty
        };
        float offset = distance;
        bool reversed = this.IsReversed(segment.ᜀ(), segment.ᜁ());
        if (reversed)
        {
            offset *= -1f;
        }
        startNormal.method_7(segment.ᜀ(), offset, point);
        PointF startPoint = point[0];
        offset = distance;
        reversed = this.IsReversed(segment.ᜁ(), segment.ᜂ());
        if (reversed)
        {
            offset *= -1f;
        }
        endNormal.method_7(segment.ᜂ(), offset, point);
        PointF endPoint = point[0];
        PointF controlPoint = DashedStrokeSplitter.FindControlPoint(segment, startLine, endLine, startPoint, endPoint);
        result.ᜀ(startPoint);
        result.ᜂ(endPoint);
        result.ᜁ(controlPoint);
        return result;
    }

    /// <summary>
    /// The new ᜁ is where the method_5 lines through the moved start and end meet. When smethod_0
    /// holds for the two original lines, the start line is instead met with the method_3 line at
    /// the old ᜁ.
    /// </summary>
    private static PointF FindControlPoint(spr䟢 segment, VectorLine startLine, VectorLine endLine, PointF startPoint, PointF endPoint)
    {
        PointF[] intersection = new PointF[]
        {
            PointF.Empty
        };
        bool parallel = VectorLine.smethod_0(startLine, endLine);
        VectorLine startTangent = startLine.method_5(startPoint);
        if (parallel)
        {
            VectorLine controlNormal = startLine.method_3(segment.ᜁ());
            VectorLine.smethod_1(startTangent, controlNormal, intersection);
        }
        else
        {
            VectorLine endTangent = endLine.method_5(endPoint);
            VectorLine.smethod_1(startTangent, endTangent, intersection);
        }
        return intersection[0];
    }

    private spr䟢[] JoinWithPrevious(spr䟢[] segments)
    {
        // The first element of a figure has no method_9(), so it is left unjoined.
        if (this.context.method_9() != null)
        {
            if (this.context.method_11())
            {
                segments = this.JoinToPreviousLine(segments);
            }
            else
            {
                segments = this.JoinToPreviousCurve(segments);
            }
        }
        return segments;
    }

    /// <summary>
    /// When smethod_6 reports one meeting point, only that point is added and segments come back
    /// unchanged. Otherwise the previous list's last ᜂ is set to the new list's last ᜀ, and the new
    /// list is copied in reverse, e.g. [c0, c1, c2] becomes [c2, c1, c0], so that point ends up on
    /// segments[0].
    /// </summary>
    private spr䟢[] JoinToPreviousCurve(spr䟢[] segments)
    {
        OffsetResult offsetResult = PathGeometry.smethod_6(this.context.method_14(), segments, false);
        if (offsetResult.method_10())
        {
            this.JoinAtPoint(offsetResult, segments);
        }
        else
        {
            spr䟢[] previousSegments = offsetResult.method_0();
            spr䟢[] currentSegments = offsetResult.method_2();
            previousSegments[previousSegments.Length - 1].ᜂ(currentSegments[currentSegments.Length - 1].ᜀ());
            this.context.method_1(previousSegments);
            // When the length is unchanged, the caller's array is overwritten in place.
            if (currentSegments.Length != segments.Length)
            {
                segments = new spr䟢[currentSegments.Length];
            }
            for (int i = 0; i < currentSegments.Length; i++)
            {
                segments[i] = currentSegments[currentSegments.Length - 1 - i];
            }
        }
        return segments;
    }

    private void JoinAtPoint(OffsetResult offsetResult, spr䟢[] segments)
    {
        spr䟢 lastSegment = segments[segments.Length - 1];

        // The last segment's ᜁ and ᜀ points, in that order, are passed with the meeting point
        // method_8 to smethod_3, and the single point it returns is added to the output.
        PointF[] points = new PointF[]
        {
            lastSegment.ᜁ(),
            lastSegment.ᜀ()
        };
        PointF joinPoint = PathGeometry.smethod_3(segments, false, points, offsetResult.method_8());
        this.context.method_5().ᜂ(new PointF[]
        {
            joinPoint
        });
    }

    private spr䟢[] JoinToPreviousLine(spr䟢[] segments)
    {
        // The joined list is copied back in reverse order, as in JoinToPreviousCurve, reusing the
        // input array when the lengths match.
        spr䟢[] joined = PathGeometry.smethod_1((spr䟡)this.context.method_9(), segments, false);
        if (joined.Length != segments.Length)
        {
            segments = new spr䟢[joined.Length];
        }
        for (int i = 0; i < joined.Length; i++)
        {
            segments[i] = joined[joined.Length - 1 - i];
        }
        return segments;
    }

    private void JoinPolylineToPrevious(spr䟡 polyline, spr䟡 offsetPolyline)
    {
        if (this.context.method_9() != null)
        {
            // A previous polyline is joined in place by smethod_0. A previous curve has its
            // segments replaced by smethod_1's result, whose last entry also goes to method_10; an
            // empty result throws here, and BuildStroke then yields an empty stroke.
            if (this.context.method_11())
            {
                PathGeometry.smethod_0(offsetPolyline, (spr䟡)this.context.method_9());
            }
            else
            {
                spr䟢[] segments = PathGeometry.smethod_1(offsetPolyline, this.context.method_14(), true);
                this.context.method_1(segments);
                this.context.method_10(segments[segments.Length - 1]);
            }
        }
        // Recorded even for a figure's first element, so the next element has something to join
        // to.
        this.context.method_3(offsetPolyline, polyline);
    }

    private spr䟊[] CreateCurves(spr䟊 curve, spr䟢[] segments)
    {
        spr䟊[] curves = new spr䟊[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            curves[i] = new spr䟊(segments[i].ᜀ(), segments[i].ᜁ(), segments[i].ᜂ());
        }
        // Stores the offset segments, the new curves and the source curve in the context.
        this.context.method_4(segments, curves, curve);
        return curves;
    }

    /// <summary>
    /// The sign of the horizontal change decides, unless it is zero, in which case the vertical
    /// change decides; method_18 flips both first. (0, 0)→(5, 0) gives true, (0, 0)→(0, 5) gives
    /// false and (0, 5)→(0, 0) gives true. With method_18 set, (0, 0)→(5, 0) gives false, and a
    /// zero-length segment gives false either way.
    /// </summary>
    private bool IsReversed(PointF start, PointF end)
    {
        float deltaX = end.X - start.X;
        float deltaY = end.Y - start.Y;
        if (this.context.method_18())
        {
            deltaX *= -1f;
            deltaY *= -1f;
        }
        if (deltaX != 0f)
        {
            return deltaX > 0f;
        }
        return deltaY < 0f;
    }

    /// <summary>
    /// Values are read as alternating start and end fractions across the pen width ᜁ(). Each pair
    /// becomes one interval whose width is its share of ᜁ() and whose offset is its midpoint
    /// measured from the centre. A trailing unpaired value adds nothing.
    /// </summary>
    private static bool TryGetDashIntervals(spr䎰 pen, System.Collections.ArrayList intervals)
    {
        float previous = 0f;
        float halfWidth = pen.ᜁ() / 2f;
        bool inDash = false;
        for (int i = 0; i < pen.ᜌ().Length; i++)
        {
            float value = pen.ᜌ()[i];
            // Values must lie in 0..1 and never decrease, and the negated >= also rejects NaN.
            // Intervals added before a rejection stay in the list, but callers ignore the list
            // when false is returned.
            if (value < 0f || value > 1f || !(value >= previous))
            {
                return false;
            }
            if (inDash)
            {
                float width = (value - previous) * pen.ᜁ();
                // With ᜁ() = 10 and [0, 0.25, 0.75, 1], the pairs give widths of 2.5 and offsets
                // of 10 × 0.25 / 2 − 5 = −3.75 and 10 × 1.75 / 2 − 5 = 3.75.
                float offset = pen.ᜁ() * (value + previous) / 2f - halfWidth;
                intervals.Add(new DashInterval(width, offset));
                inDash = false;
            }
            else
            {
                inDash = true;
            }
            previous = value;
        }
        return true;
    }

    public DashedStrokeSplitter()
    {
    }
}
