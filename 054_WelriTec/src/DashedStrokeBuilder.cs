/*
 * Turns a stroked path into one or more offset outlines. Fit creates a fresh BezierFitter, stores
 * it in a field and has the path accept this visitor, so every Visit and Dispatch callback works
 * on that fitter's shared state (phase, anchor, pivot, inputs, outputs) until Fit reads its
 * Scratch result. Polylines are offset by shifting each edge perpendicular and intersecting
 * neighbouring edges. Curve segments are offset by moving their endpoints along the end normals
 * and rebuilding a control point. When a path holds several elements, Dispatch joins or clips
 * consecutive pieces according to whether the fitter reports a pending figure and an existing
 * result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DashedStrokeBuilder : DocumentVisitor
{
    /// <summary>
    /// Replaced on every Fit call; the visitor callbacks assume Fit has set it before the path is
    /// walked.
    /// </summary>
    private BezierFitter fitter;
    /// <summary>
    /// Holds the array last returned by SplitIntoDashes.
    /// </summary>
    private FitContext[] results;
    /// <summary>
    /// Shared zero-length instance; SplitIntoDashes checks for it by reference.
    /// </summary>
    internal static readonly float[] EmptyDashes;

    /// <summary>
    /// Returns an array with the input as its only element whenever no split applies, so callers
    /// never receive an empty array from here.
    /// </summary>
    internal static FitContext[] BuildOutlines(FitContext A_0)
    {
        return new DashedStrokeBuilder().SplitIntoDashes(A_0);
    }

    /// <summary>
    /// Runs a single fitting pass with settings built from 1 and the given value, without
    /// consulting the stroke's pattern.
    /// </summary>
    internal static FitContext ScaleByWidth(FitContext A_0, float A_1)
    {
        return new DashedStrokeBuilder().Fit(A_0, new CurveSettings(1f, A_1));
    }

    private FitContext[] SplitIntoDashes(FitContext A_0)
    {
        if (A_0.Stroke() == null)
        {
            return new FitContext[]
            {
                A_0
            };
        }
        if (A_0.Stroke().Alignment() == PenAlignment.Inset)
        {
            return new FitContext[]
            {
                A_0
            };
        }
        // A null or empty pattern, the pair [0, 1] and the shared EmptyDashes instance all count
        // as "no split", and the input is passed through unchanged.
        if (A_0.Stroke().DashPattern() == null || A_0.Stroke().DashPattern().Length == 0 || (A_0.Stroke().DashPattern().Length == 2 && A_0.Stroke().DashPattern()[0] == 0f && A_0.Stroke().DashPattern()[1] == 1f) || A_0.Stroke().DashPattern() == EmptyDashes)
        {
            return new FitContext[]
            {
                A_0
            };
        }
        if (A_0.Stroke().DashStyle() == DashStyle.Dot && A_0.Stroke().DashCap() == DashCap.Round)
        {
            return new FitContext[]
            {
                A_0
            };
        }
        ArrayList arrayList = new ArrayList();
        // BuildDashes returns false on a malformed pattern, and then the input is returned unsplit
        // instead of a partial list.
        if (BuildDashes(A_0.Stroke(), arrayList))
        {
            this.results = new FitContext[arrayList.Count];
            for (int index = 0; index < arrayList.Count; index++)
            {
                // Each settings object yields its own independent Fit, which has its own fitter,
                // so one failing piece does not stop the others.
                this.results[index] = this.Fit(A_0, (CurveSettings)arrayList[index]);
            }
            return this.results;
        }
        return new FitContext[]
        {
            A_0
        };
    }

    private FitContext Fit(FitContext A_0, CurveSettings A_1)
    {
        FitContext result;
        // Any exception while walking or fitting produces an empty FitContext in place of the
        // result, instead of propagating.
        try
        {
            this.fitter = new BezierFitter(A_0, A_1);
            ((IPathItem)A_0).Accept(this);
            result = this.fitter.Scratch();
        }
        catch (Exception)
        {
            result = new FitContext();
        }
        return result;
    }

    public override void Visit(CurvePath A_0)
    {
        this.fitter.LoadPath(A_0);
    }

    public override void Dispatch(CurvePath A_0)
    {
        // A join is only needed between pieces, so a path with a single element never reaches
        // CompleteFigure.
        if (((ElementContainer)A_0).Count() > 1 && A_0.HasFigures())
        {
            this.CompleteFigure();
        }
    }

    public override void Visit(PointPath A_0)
    {
        // The phase counter is advanced before offsetting, so the offset code sees the new phase.
        this.fitter.Phase(this.fitter.Phase() + 1);
        PointPath pointPath = this.OffsetPolyline(A_0, this.fitter.Settings().Offset());
        if (pointPath != null)
        {
            ((ElementContainer)this.fitter.Path()).Add(pointPath);
        }
    }

    public override void Visit(CurveGeometry A_0)
    {
        this.fitter.Phase(this.fitter.Phase() + 1);
        CurveGeometry[] array = this.OffsetCurve(A_0, this.fitter.Settings().Offset());
        ((ElementContainer)this.fitter.Path()).Add(array);
    }

    /// <summary>
    /// Picks one of four joins from two fitter flags: pending with a result intersects the end
    /// lines, pending alone splits the inputs at the pivot, a result alone splits the outputs at
    /// the anchor, and neither clips outputs against inputs.
    /// </summary>
    private void CompleteFigure()
    {
        if (this.fitter.Pending())
        {
            this.CompletePending();
            return;
        }
        this.CompleteOpen();
    }

    private void CompletePending()
    {
        if (this.fitter.HasResult())
        {
            this.JoinAtIntersection();
            return;
        }
        this.SplitInputsAtPivot();
    }

    private void CompleteOpen()
    {
        if (this.fitter.HasResult())
        {
            this.SplitOutputsAtAnchor();
            return;
        }
        this.ClipAgainstInputs();
    }

    private void ClipAgainstInputs()
    {
        // When the clip collapses to one point, that point becomes a single-point figure and no
        // segments are built.
        ClipResult clipResult = PathClipper.ClipCurves(this.fitter.Outputs(), this.fitter.Inputs(), true);
        if (clipResult.IsSinglePoint())
        {
            this.fitter.Path().AddFigure(new PointF[]
            {
                clipResult.Point()
            });
            return;
        }
        BezierSegment[] left = clipResult.Left();
        BezierSegment[] right = clipResult.Right();
        // The left clip piece feeds the right-side builder and the right piece feeds the left-side
        // builder.
        this.fitter.BuildRightSegments(left);
        this.fitter.BuildLeftSegments(right);
    }

    private void SplitOutputsAtAnchor()
    {
        BezierSegment[] array = PathClipper.SplitPath((PointPath)this.fitter.Anchor(), this.fitter.Outputs(), false);
        this.fitter.BuildRightSegments(array);
    }

    private void SplitInputsAtPivot()
    {
        BezierSegment[] array = PathClipper.SplitPath(this.fitter.Pivot(), this.fitter.Inputs(), true);
        this.fitter.BuildLeftSegments(array);
    }

    private void JoinAtIntersection()
    {
        // Both polylines need at least two points to define a line; otherwise nothing is changed.
        if (this.fitter.Pivot().Points().Count >= 2 && ((PointPath)this.fitter.Anchor()).Points().Count >= 2)
        {
            PointPath anchor = (PointPath)this.fitter.Anchor();
            Line2 line = new Line2((PointF)this.fitter.Pivot().Points()[0], (PointF)this.fitter.Pivot().Points()[1]);
            Line2 line2 = new Line2((PointF)anchor.Points()[anchor.Points().Count - 2], (PointF)anchor.Points()[anchor.Points().Count - 1]);
            PointF[] array = new PointF[]
            {
                PointF.Empty
            };
            // Extends the pivot's first edge and the anchor's last edge; on success both touching
            // endpoints are moved onto the shared intersection, closing the gap between them.
            bool flag = Line2.TryIntersect(line, line2, array, true);
            if (flag)
            {
                this.fitter.Pivot().Points()[0] = array[0];
                ((PointPath)this.fitter.Anchor()).Points()[anchor.Points().Count - 1] = array[0];
            }
        }
    }

    private PointPath OffsetPolyline(PointPath A_0, float A_1)
    {
        int count = A_0.Points().Count;
        // An empty polyline is returned as is, and Connect is skipped for it.
        if (count < 1)
        {
            return A_0;
        }
        PointPath result;
        switch (count)
        {
            case 1:
                result = this.TranslatePoint(A_0);
                break;
            case 2:
                result = this.OffsetSegment(A_0, A_1);
                break;
            default:
                result = this.OffsetPolygon(A_0, count, A_1);
                break;
        }
        // Every offset piece of one or more points is linked to the previous piece and recorded as
        // the fit's endpoints.
        this.Connect(A_0, result);
        return result;
    }

    private PointPath TranslatePoint(PointPath A_0)
    {
        PointF pointF = PointF.Empty;
        PointF pointF2 = PointF.Empty;
        // The single point is moved by the vector from the end of the fitter's current output to
        // the end of the anchor, read only when both have the same kind of geometry.
        if (this.fitter.Output() is CurveGeometry)
        {
            pointF = ((CurveGeometry)this.fitter.Output()).Points().EndPoint();
            if (this.fitter.Anchor() is CurveGeometry)
            {
                pointF2 = ((CurveGeometry)this.fitter.Anchor()).Points().EndPoint();
            }
        }
        else if (this.fitter.Output() is PointPath)
        {
            PointPath output = (PointPath)this.fitter.Output();
            pointF = (PointF)output.Points()[output.Points().Count - 1];
            if (this.fitter.Anchor() is PointPath)
            {
                PointPath anchor = (PointPath)this.fitter.Anchor();
                pointF2 = (PointF)anchor.Points()[anchor.Points().Count - 1];
            }
        }
        float num = pointF2.X - pointF.X;
        float num2 = pointF2.Y - pointF.Y;
        PointF pointF3 = (PointF)A_0.Points()[0];
        PointF pointF4 = new PointF(pointF3.X + num, pointF3.Y + num2);
        return new PointPath(new PointF[]
        {
            pointF4
        });
    }

    private PointPath OffsetSegment(PointPath A_0, float A_1)
    {
        PointF[] buffer = new PointF[]
        {
            PointF.Empty
        };
        Line2 segmentLine = new Line2((PointF)A_0.Points()[0], (PointF)A_0.Points()[1]);
        // The sign of the offset follows the edge's direction, so edges drawn in opposite
        // directions move to the same side.
        if (this.IsReversed((PointF)A_0.Points()[0], (PointF)A_0.Points()[1]))
        {
            A_1 *= -1f;
        }
        Line2 shifted = segmentLine.ShiftPerpendicular(A_1);
        Line2 startNormal = segmentLine.PerpendicularThrough((PointF)A_0.Points()[0]);
        Line2 endNormal = segmentLine.PerpendicularThrough((PointF)A_0.Points()[1]);
        PointF[] array = new PointF[]
        {
            PointF.Empty,
            PointF.Empty
        };
        // The reused buffer receives each intersection; the shifted line is cut by the normals at
        // both ends, giving a rectangle-like offset of exactly the segment's length.
        Line2.IntersectInto(shifted, startNormal, buffer);
        array[0] = buffer[0];
        Line2.IntersectInto(shifted, endNormal, buffer);
        array[1] = buffer[0];
        return new PointPath(array);
    }

    private PointPath OffsetPolygon(PointPath A_0, int A_1, float A_2)
    {
        bool flag = this.fitter.Busy();
        // A polyline whose last point lies close to its first is treated as closed: the duplicate
        // point is dropped and the closed flag is set.
        if (GeometryHelper2.AreClose((PointF)A_0.Points()[0], (PointF)A_0.Points()[A_1 - 1]))
        {
            A_1--;
            flag = true;
        }
        ArrayList arrayList = new ArrayList(A_1);
        this.CollectOffsetLines(A_0, arrayList, A_1, A_2);
        PointPath result = new PointPath(this.IntersectOffsetLines(A_0, (Line2[])arrayList.ToArray(typeof(Line2)), A_2, A_1));
        // Busy is written only after the points are computed, so IntersectOffsetLines sees the
        // value from before this call.
        this.fitter.Busy(flag);
        return result;
    }

    private void CollectOffsetLines(PointPath A_0, ArrayList A_1, int A_2, float A_3)
    {
        // Produces one shifted line per edge, always including the wrap-around edge from the last
        // point back to the first; four points give four lines.
        for (int i = 0; i < A_2; i++)
        {
            bool flag = i == A_2 - 1;
            Line2 line;
            float a;
            if (flag)
            {
                line = new Line2((PointF)A_0.Points()[i], (PointF)A_0.Points()[0]);
                bool flag2 = this.IsReversed((PointF)A_0.Points()[i], (PointF)A_0.Points()[0]);
                a = A_3;
                if (flag2)
                {
                    a = A_3 * -1f;
                }
            }
            else
            {
                line = new Line2((PointF)A_0.Points()[i], (PointF)A_0.Points()[i + 1]);
                bool flag3 = this.IsReversed((PointF)A_0.Points()[i], (PointF)A_0.Points()[i + 1]);
                a = A_3;
                if (flag3)
                {
                    a = A_3 * -1f;
                }
            }
            // Each edge's offset sign is chosen by IsReversed for that edge alone.
            A_1.Add(line.ShiftPerpendicular(a));
        }
    }

    private PointF[] IntersectOffsetLines(PointPath A_0, Line2[] A_1, float A_2, int A_3)
    {
        PointF[] array = new PointF[]
        {
            PointF.Empty
        };
        // Line i lands in slot i+1 and the last line lands in slot 0, so each slot holds the
        // corner at the matching vertex.
        PointF[] array2 = new PointF[A_3];
        for (int i = 0; i < A_1.Length; i++)
        {
            bool flag = i == A_1.Length - 1;
            bool flag2 = i == A_1.Length - 2;
            bool flag3;
            if (this.fitter.Busy())
            {
                flag3 = false;
            }
            else
            {
                // When not Busy, the last two iterations skip the wrap-around corners: for points
                // P0, P1, P2, slot 2 is the offset of P2 on the normal of edge P1P2, and slot 0 is
                // the offset of P0 on the normal of edge P0P1.
                flag3 = (flag2 || flag);
            }
            if (flag3)
            {
                Line2 normal = new Line2((PointF)A_0.Points()[flag ? 0 : (A_3 - 2)], (PointF)A_0.Points()[flag ? 1 : (A_3 - 1)]).PerpendicularThrough((PointF)A_0.Points()[flag ? 0 : (A_3 - 1)]);
                Line2.IntersectInto(A_1[flag ? 0 : (A_3 - 2)], normal, array);
            }
            else if (!Line2.TryIntersect(A_1[i], A_1[flag ? 0 : (i + 1)], array, true))
            {
                // Used when the neighbouring offset lines do not intersect, so the slot still
                // receives a point on offset line i.
                this.IntersectCorner(A_0, A_2, A_1, i, array);
            }
            array2[flag ? 0 : (i + 1)] = array[0];
        }
        return array2;
    }

    private void IntersectCorner(PointPath A_0, float A_1, Line2[] A_2, int A_3, PointF[] A_4)
    {
        bool flag = A_3 == A_0.Points().Count - 1;
        float a = A_1;
        // Recomputes the sign for edge i, wrapping to point 0 when i is the last index of the
        // source polyline.
        bool flag2 = this.IsReversed((PointF)A_0.Points()[A_3], (PointF)A_0.Points()[flag ? 0 : (A_3 + 1)]);
        if (flag2)
        {
            a *= -1f;
        }
        Line2 shifted = A_2[A_3].ShiftPerpendicular(a);
        Line2 normal = shifted.PerpendicularThrough((PointF)A_0.Points()[A_3]);
        // Cuts offset line i with the perpendicular through vertex i, after that perpendicular has
        // itself been shifted by the offset.
        Line2.IntersectInto(A_2[A_3], normal.ShiftPerpendicular(a), A_4);
    }

    private CurveGeometry[] OffsetCurve(CurveGeometry A_0, float A_1)
    {
        BezierSegment[] array = A_0.Points().Segments();
        BezierSegment[] array2 = new BezierSegment[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            array2[i] = this.OffsetBezier(array[i], A_1);
        }
        // Offset segments are joined before clipping, so their shared ends meet before the anchor
        // or inputs are applied.
        PathClipper.JoinSegments(array2);
        array2 = this.ClipToAnchor(array2);
        return this.ToGeometries(A_0, array2);
    }

    private BezierSegment OffsetBezier(BezierSegment A_0, float A_1)
    {
        BezierSegment segment = default(BezierSegment);
        // Both tangent lines run toward the control point, one from each end.
        Line2 startLine = new Line2(A_0.Start(), A_0.Control());
        Line2 endLine = new Line2(A_0.End(), A_0.Control());
        Line2 startNormal = startLine.PerpendicularThrough(A_0.Start());
        Line2 endNormal = endLine.PerpendicularThrough(A_0.End());
        PointF[] array = new PointF[]
        {
            PointF.Empty
        };
        float distance = A_1;
        if (this.IsReversed(A_0.Start(), A_0.Control()))
        {
            distance *= -1f;
        }
        // The offset start and end are each placed at the offset distance along their end normals,
        // with signs chosen independently per tangent.
        startNormal.PointAtDistance(A_0.Start(), distance, array);
        PointF pointF2 = array[0];
        distance = A_1;
        if (this.IsReversed(A_0.Control(), A_0.End()))
        {
            distance *= -1f;
        }
        endNormal.PointAtDistance(A_0.End(), distance, array);
        PointF pointF3 = array[0];
        PointF pointF4 = ControlPointFor(A_0, startLine, endLine, pointF2, pointF3);
        // Offset start, offset end and new control point are stored through Origin, Start and End
        // in that order.
        segment.Origin(pointF2);
        segment.Start(pointF3);
        segment.End(pointF4);
        return segment;
    }

    private static PointF ControlPointFor(BezierSegment A_0, Line2 A_1, Line2 A_2, PointF A_3, PointF A_4)
    {
        PointF[] array = new PointF[]
        {
            PointF.Empty
        };
        // When the tangent lines do not intersect, the control point is where lines parallel to
        // both tangents, through the offset ends, meet; otherwise it is where the parallel through
        // the offset start meets the perpendicular to the start tangent through the original
        // control point.
        bool flag = Line2.Intersects(A_1, A_2);
        Line2 line = A_1.ParallelThrough(A_3);
        if (!flag)
        {
            Line2 line2 = A_2.ParallelThrough(A_4);
            Line2.IntersectInto(line, line2, array);
        }
        else
        {
            Line2 line2 = A_1.PerpendicularThrough(A_0.Control());
            Line2.IntersectInto(line, line2, array);
        }
        return array[0];
    }

    private BezierSegment[] ClipToAnchor(BezierSegment[] A_0)
    {
        // With no anchor there is nothing to join to, so the segments pass through unchanged.
        if (this.fitter.Anchor() == null)
        {
            return A_0;
        }
        if (this.fitter.HasResult())
        {
            A_0 = this.SplitAtAnchor(A_0);
        }
        else
        {
            A_0 = this.ClipToInputs(A_0);
        }
        return A_0;
    }

    private BezierSegment[] ClipToInputs(BezierSegment[] A_0)
    {
        // When the clip meets at a single point, the nearest curve point is added as its own
        // figure and the segments are returned unclipped.
        ClipResult clipResult = PathClipper.ClipCurves(this.fitter.Inputs(), A_0, false);
        if (clipResult.IsSinglePoint())
        {
            this.AddNearestPoint(clipResult, A_0);
            return A_0;
        }
        BezierSegment[] left = clipResult.Left();
        BezierSegment[] right = clipResult.Right();
        // The last left piece takes the start point of the last right piece, so the two halves
        // share an end.
        left[left.Length - 1].Start(right[right.Length - 1].Start());
        this.fitter.BuildLeftSegments(left);
        // The right piece is returned in reverse order, reusing the input array when lengths
        // match; three segments become right[2], right[1], right[0].
        if (right.Length == A_0.Length)
        {
            for (int i = 0; i < A_0.Length; i++)
            {
                A_0[i] = right[right.Length - 1 - i];
            }
        }
        else
        {
            A_0 = new BezierSegment[right.Length];
            for (int j = 0; j < A_0.Length; j++)
            {
                A_0[j] = right[right.Length - 1 - j];
            }
        }
        return A_0;
    }

    private void AddNearestPoint(ClipResult A_0, BezierSegment[] A_1)
    {
        // Searches the segments for the point nearest the clip point, passing the last segment's
        // control and start points.
        PointF pointF = PathClipper.NearestPointOnCurve(A_1, false, new PointF[]
        {
            A_1[A_1.Length - 1].Control(),
            A_1[A_1.Length - 1].Start()
        }, A_0.Point());
        this.fitter.Path().AddFigure(new PointF[]
        {
            pointF
        });
    }

    private BezierSegment[] SplitAtAnchor(BezierSegment[] A_0)
    {
        BezierSegment[] split = PathClipper.SplitPath((PointPath)this.fitter.Anchor(), A_0, false);
        // As in ClipToInputs, the split result is reversed, reusing the array only when its length
        // has not changed.
        if (split.Length == A_0.Length)
        {
            for (int i = 0; i < A_0.Length; i++)
            {
                A_0[i] = split[split.Length - 1 - i];
            }
        }
        else
        {
            A_0 = new BezierSegment[split.Length];
            for (int j = 0; j < A_0.Length; j++)
            {
                A_0[j] = split[split.Length - 1 - j];
            }
        }
        return A_0;
    }

    private void Connect(PointPath A_0, PointPath A_1)
    {
        if (this.fitter.Anchor() != null)
        {
            // With an existing result the new polyline's ends are connected to the anchor;
            // otherwise the inputs are split by it, and the last split segment becomes the new
            // anchor.
            if (this.fitter.HasResult())
            {
                PathClipper.ConnectEndpoints(A_1, (PointPath)this.fitter.Anchor());
            }
            else
            {
                BezierSegment[] array = PathClipper.SplitPath(A_1, this.fitter.Inputs(), true);
                this.fitter.BuildLeftSegments(array);
                this.fitter.Anchor(array[array.Length - 1]);
            }
        }
        this.fitter.SetFitEndpoints(A_1, A_0);
    }

    private CurveGeometry[] ToGeometries(CurveGeometry A_0, BezierSegment[] A_1)
    {
        CurveGeometry[] array = new CurveGeometry[A_1.Length];
        for (int i = 0; i < A_1.Length; i++)
        {
            array[i] = new CurveGeometry(A_1[i].Start(), A_1[i].Control(), A_1[i].End());
        }
        // The fitter receives both the raw segments and the geometries built from them, along with
        // the source curve.
        this.fitter.StartFit(A_1, array, A_0);
        return array;
    }

    /// <summary>
    /// Returns true when the run is positive, or when it is zero and the rise is negative:
    /// (0,0)-&gt;(3,1) is reversed, (0,0)-&gt;(0,-2) is reversed, and a zero-length step is not.
    /// Converged negates both deltas first, which flips every answer except the zero-length case.
    /// </summary>
    private bool IsReversed(PointF A_0, PointF A_1)
    {
        float num = A_1.X - A_0.X;
        float num2 = A_1.Y - A_0.Y;
        if (this.fitter.Converged())
        {
            num *= -1f;
            num2 *= -1f;
        }
        if (num != 0f)
        {
            return num > 0f;
        }
        return num2 < 0f;
    }

    private static bool BuildDashes(CurveTension A_0, ArrayList A_1)
    {
        // Fractions must lie in [0, 1] and never decrease; any violation rejects the whole
        // pattern.
        float num = 0f;
        float num2 = A_0.Width() / 2f;
        bool flag = false;
        for (int index = 0; index < A_0.DashPattern().Length; index++)
        {
            float num4 = A_0.DashPattern()[index];
            if (num4 < 0f || num4 > 1f || num4 < num)
            {
                return false;
            }
            // Values are read in pairs (start, end); a trailing unpaired value adds nothing.
            if (flag)
            {
                // For width 10 and the pair [0.2, 0.4]: the band is 0.2·10 = 2 wide, its centre
                // lies at 10·0.6/2 = 3 across the stroke, and its offset from the centre line is 3
                // − 5 = −2.
                float px = (num4 - num) * A_0.Width();
                float num5 = A_0.Width() * (num4 + num) / 2f;
                float py = num5 - num2;
                A_1.Add(new CurveSettings(px, py));
                flag = false;
            }
            else
            {
                flag = true;
            }
            num = num4;
        }
        return true;
    }

    static DashedStrokeBuilder()
    {
        EmptyDashes = new float[0];
    }
}
