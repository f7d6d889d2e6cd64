/*
 * Splits a stroked shape whose pen has a compound array into one parallel shape per band, and
 * offsets a shape's outline sideways by a given distance. BuildOffsets turns each pair of compound
 * entries into a band width and a center distance, and OffsetShape runs one visitor pass per
 * distance. In that pass VisitPoint starts an output group, VisitPolyline and VisitCurve offset
 * each piece and clip it against the previous offset piece, and VisitPath joins the last piece
 * back to the first in closed groups. All per-pass state lives in an OffsetContext created fresh
 * for each pass, so passes on one converter must run one at a time.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class PenStrokeConverter : ShapeVisitor
{
    /// <summary>
    /// Shared zero-length array; SplitCompound compares a pen's compound array to it by reference
    /// and leaves the shape whole on a match.
    /// </summary>
    private static float[] emptyCompound = new float[0];

    /// <summary>
    /// State of the current offset pass: output group, previous offset piece and its source,
    /// segment index, closed and direction flags. Replaced at the start of each OffsetShape call.
    /// </summary>
    private OffsetContext context;

    /// <summary>
    /// Output of the latest SplitCompound, one shape per compound band in compound-array order.
    /// </summary>
    private Shape2[] results;

    // Methods
    public override void VisitPoint(ShapeGroup group)
    {
        // Each group opens a new output group in the context; the polyline and curve visits that
        // follow append to it.
        this.context.StartGroup(group);
    }

    internal static Shape2[] ConvertStroke(Shape2 shape)
    {
        // A fresh converter per call keeps contexts from leaking between conversions. When no
        // split applies, the original shape comes back in a one-element array.
        return new PenStrokeConverter().SplitCompound(shape);
    }

    private Shape2[] SplitCompound(Shape2 shape)
    {
        // Each early return leaves the stroke unsplit: no pen, inset alignment, no compound array,
        // the full-width [0, 1] array, or round-capped dots.
        if (shape.GetPen() == null)
        {
            return new Shape2[] { shape };
        }
        if (shape.GetPen().GetAlignment() == PenAlignment.Inset)
        {
            return new Shape2[] { shape };
        }
        if ((shape.GetPen().GetCompoundArray() == null) || (shape.GetPen().GetCompoundArray().Length == 0))
        {
            return new Shape2[] { shape };
        }
        if (shape.GetPen().GetCompoundArray() == emptyCompound)
        {
            return new Shape2[] { shape };
        }
        if ((shape.GetPen().GetCompoundArray().Length == 2) && (shape.GetPen().GetCompoundArray()[0] == 0f) && (shape.GetPen().GetCompoundArray()[1] == 1f))
        {
            return new Shape2[] { shape };
        }
        if ((shape.GetPen().GetDashStyle() == DashStyle.Dot) && (shape.GetPen().GetDashCap() == DashCap.Round))
        {
            return new Shape2[] { shape };
        }
        ArrayList list = new ArrayList();
        // BuildOffsets rejects entries outside 0..1 or out of order; the shape then stays whole.
        if (BuildOffsets(shape.GetPen(), list))
        {
            results = new Shape2[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                // Each Vector2 holds a band's thickness in X and its center distance from the
                // stroke's center line in Y; the visit methods read only Y.
                results[i] = this.OffsetShape(shape, (Vector2) list[i]);
            }
            return results;
        }
        return new Shape2[] { shape };
    }

    internal static Shape2 OffsetStroke(Shape2 shape, float offset)
    {
        // X of 1 fills the thickness slot; Y is the sideways distance applied to every piece.
        return new PenStrokeConverter().OffsetShape(shape, new Vector2(1f, offset));
    }

    private Shape2 OffsetShape(Shape2 shape, Vector2 offset)
    {
        try
        {
            // Accept drives VisitPoint, VisitPolyline, VisitCurve and VisitPath on this converter,
            // all writing into the new context.
            context = new OffsetContext(shape, offset);
            ((IAcceptable) shape).Accept(this);
            return context.GetResult();
        }
        catch ( Exception )
        {
            // A failure anywhere in the pass yields an empty shape rather than an exception, so
            // SplitCompound still returns one entry per band.
            return new Shape2();
        }
    }

    public override void VisitPath(ShapeGroup group)
    {
        // Only closed groups with at least two pieces need their last offset piece joined back to
        // the first.
        if ((((Collection) group).GetCount() > 1) && group.IsClosed())
        {
            CloseFigure();
        }
    }

    public override void VisitPolyline(PointSequence line)
    {
        context.SetSegmentIndex(context.GetSegmentIndex() + 1);
        PointSequence offsetLine = this.OffsetPolyline(line, context.GetOffset().GetY());
        if (offsetLine != null)
        {
            ((Collection) context.GetGroup()).Add((IAcceptable) offsetLine);
        }
    }

    public override void VisitCurve(BezierSegment2 curve)
    {
        context.SetSegmentIndex(context.GetSegmentIndex() + 1);
        // One input curve can yield several offset Beziers, all appended to the current group.
        BezierSegment2[] curves = this.OffsetBezier(curve, context.GetOffset().GetY());
        ((Collection) context.GetGroup()).AddRange((IAcceptable[]) curves);
    }

    private void CloseFigure()
    {
        // Picks one of four joins by whether the figure's first and last offset pieces are lines
        // or curves.
        if (context.IsFirstLine())
        {
            this.JoinFromLine();
        }
        else
        {
            this.JoinFromCurve();
        }
    }

    private void JoinFromLine()
    {
        if (context.IsLastLine())
        {
            this.JoinLines();
        }
        else
        {
            this.TrimLastCurves();
        }
    }

    private void JoinFromCurve()
    {
        if (context.IsLastLine())
        {
            this.TrimFirstCurves();
        }
        else
        {
            this.JoinCurves();
        }
    }

    private void JoinCurves()
    {
        // When the two curve chains do not overlap, one connecting point is added to the group
        // instead of trimming them.
        ClipResult clip = CurveClipper.BuildClipResult(context.GetFirstCurves(), context.GetLastCurves(), true);
        if (clip.IsDisjoint())
        {
            context.GetGroup().AddPoints(new PointF[] { clip.GetPoint() });
            return;
        }
        CurveSegment[] firstCurves = clip.GetFirst();
        CurveSegment[] lastCurves = clip.GetSecond();
        context.SetFirstCurves(firstCurves);
        context.SetLastCurves(lastCurves);
    }

    private void TrimFirstCurves()
    {
        // Trims the figure's first curves where they meet the last offset polyline.
        CurveSegment[] segments = CurveClipper.SplitCurves((PointSequence) context.GetLast(), context.GetFirstCurves(), false);
        context.SetFirstCurves(segments);
    }

    private void TrimLastCurves()
    {
        // Trims the figure's last curves where they meet the first offset polyline.
        CurveSegment[] segments = CurveClipper.SplitCurves(context.GetFirstLine(), context.GetLastCurves(), true);
        context.SetLastCurves(segments);
    }

    private void JoinLines()
    {
        // Both polylines need at least one edge; shorter ones are left as they are.
        if (context.GetFirstLine().GetPoints().Count < 2)
        {
            return;
        }
        if (((PointSequence) context.GetLast()).GetPoints().Count < 2)
        {
            return;
        }
        PointSequence lastLine = (PointSequence) context.GetLast();
        LineSegment2 firstEdge = new LineSegment2((PointF) context.GetFirstLine().GetPoints()[0], (PointF) context.GetFirstLine().GetPoints()[1]);
        LineSegment2 lastEdge = new LineSegment2((PointF) lastLine.GetPoints()[lastLine.GetPoints().Count - 2], (PointF) lastLine.GetPoints()[lastLine.GetPoints().Count - 1]);
        PointF[] destination = new PointF[] { PointF.Empty };
        // On success both the first point and the last point move to where the first and last
        // edges meet, e.g. edges on the lines x=2 and y=2 both end at (2,2), giving a sharp closed
        // corner.
        if (LineSegment2.TryIntersect(firstEdge, lastEdge, destination, true))
        {
            context.GetFirstLine().GetPoints()[0] = destination[0];
            ((PointSequence) context.GetLast()).GetPoints()[lastLine.GetPoints().Count - 1] = destination[0];
        }
    }

    private PointSequence OffsetPolyline(PointSequence line, float offset)
    {
        PointSequence result = null;
        int count = line.GetPoints().Count;
        // An empty polyline is returned unchanged and is not linked to the previous piece.
        if (count < 1)
        {
            return line;
        }
        switch (count)
        {
            case 1:
                // A lone point has no direction, so it is moved by the displacement the previous
                // piece's end received.
                result = this.ShiftPoint(line);
                break;

            case 2:
                result = this.OffsetLine(line, offset);
                break;

            default:
                result = this.OffsetPolygon(line, count, offset);
                break;
        }
        // Every non-empty result is clipped against the previous offset piece and then recorded as
        // the new previous piece.
        this.ConnectLine(line, result);
        return result;
    }

    private PointSequence ShiftPoint(PointSequence line)
    {
        PointF sourceEnd = PointF.Empty;
        PointF offsetEnd = PointF.Empty;
        // Displacement runs from the previous source piece's end to its offset's end. Example:
        // source ends at (10,0), offset at (10,3), so a point at (12,5) becomes (12,8). With no
        // previous piece both ends stay Empty and the point does not move.
        if ((object) context.GetLastSource() is BezierSegment2)
        {
            sourceEnd = ((BezierSegment2) (object) context.GetLastSource()).GetCurve().GetEndPoint();
            if (context.GetLast() is BezierSegment2)
            {
                offsetEnd = ((BezierSegment2) context.GetLast()).GetCurve().GetEndPoint();
            }
        }
        else if ((object) context.GetLastSource() is PointSequence)
        {
            PointSequence source = (PointSequence) (object) context.GetLastSource();
            sourceEnd = (PointF) source.GetPoints()[source.GetPoints().Count - 1];
            if (context.GetLast() is PointSequence)
            {
                PointSequence last = (PointSequence) context.GetLast();
                offsetEnd = (PointF) last.GetPoints()[last.GetPoints().Count - 1];
            }
        }
        float deltaX = offsetEnd.X - sourceEnd.X;
        float deltaY = offsetEnd.Y - sourceEnd.Y;
        PointF start = (PointF) line.GetPoints()[0];
        PointF[] points = new PointF[] { new PointF(start.X + deltaX, start.Y + deltaY) };
        return new PointSequence(points);
    }

    private PointSequence OffsetLine(PointSequence line, float offset)
    {
        PointF[] destination = new PointF[] { PointF.Empty };
        LineSegment2 edge = new LineSegment2((PointF) line.GetPoints()[0], (PointF) line.GetPoints()[1]);
        // The distance's sign follows the edge direction, so edges are shifted to the side
        // matching the pass's forward flag.
        if (this.IsReversedDirection((PointF) line.GetPoints()[0], (PointF) line.GetPoints()[1]))
        {
            offset *= -1f;
        }
        LineSegment2 shifted = edge.Offset(offset);
        // Projecting the original endpoints onto the shifted line through perpendiculars keeps the
        // offset segment as long as the input.
        LineSegment2 startNormal = edge.Perpendicular((PointF) line.GetPoints()[0]);
        LineSegment2 endNormal = edge.Perpendicular((PointF) line.GetPoints()[1]);
        PointF[] points = new PointF[] { PointF.Empty, PointF.Empty };
        LineSegment2.IntersectLines(shifted, startNormal, destination);
        points[0] = destination[0];
        LineSegment2.IntersectLines(shifted, endNormal, destination);
        points[1] = destination[0];
        return new PointSequence(points);
    }

    private PointSequence OffsetPolygon(PointSequence line, int count, float offset)
    {
        bool flag;
        flag = context.IsClosed();
        // A polyline whose last point repeats its first is treated as a ring with the duplicate
        // dropped, e.g. 5 points with p4 == p0 give 4 corners.
        if (PointMath.AreEqual((PointF) line.GetPoints()[0], (PointF) line.GetPoints()[count - 1]))
        {
            count--;
            flag = true;
        }
        ArrayList list = new ArrayList(count);
        this.CollectOffsetEdges(line, list, count, offset);
        // The closed flag is stored after the corners are computed, so IntersectEdges reads the
        // closed state as it was on entry.
        PointSequence result = new PointSequence(this.IntersectEdges(line, (LineSegment2[]) list.ToArray(typeof(LineSegment2)), offset, count));
        context.SetClosed(flag);
        return result;
    }

    private void CollectOffsetEdges(PointSequence line, ArrayList edges, int count, float offset)
    {
        for (int i = 0; i < count; i++)
        {
            // Edge i runs from point i to point i+1; the last edge wraps back to point 0, giving
            // count edges for count points.
            bool flag = i == (count - 1);
            LineSegment2 value = new LineSegment2((PointF) line.GetPoints()[i], (PointF) line.GetPoints()[flag ? 0 : (i + 1)]);
            float single = offset;
            if (this.IsReversedDirection((PointF) line.GetPoints()[i], (PointF) line.GetPoints()[flag ? 0 : (i + 1)]))
            {
                single *= -1f;
            }
            edges.Add(value.Offset(single));
        }
    }

    private PointF[] IntersectEdges(PointSequence line, LineSegment2[] edges, float offset, int count)
    {
        PointF[] destination = new PointF[] { PointF.Empty };
        // Output corner k is where offset edge k-1 meets offset edge k; the wrap-around pair fills
        // corner 0.
        PointF[] destination2 = new PointF[count];
        for (int i = 0; i < edges.Length; i++)
        {
            bool flag = i == (edges.Length - 1);
            bool flag2 = i == (edges.Length - 2);
            // For an open polyline the last two iterations fill the ends instead: the start point
            // is projected onto the first offset edge and the end point onto the last real edge,
            // so the wrap-around edge never contributes.
            bool flag3 = context.IsClosed() ? false : (flag || flag2);
            if (flag3)
            {
                LineSegment2 edge = new LineSegment2((PointF) line.GetPoints()[flag ? 0 : (count - 2)], (PointF) line.GetPoints()[flag ? 1 : (count - 1)]);
                LineSegment2 normal = edge.Perpendicular((PointF) line.GetPoints()[flag ? 0 : (count - 1)]);
                LineSegment2.IntersectLines(edges[flag ? 0 : (count - 2)], normal, destination);
            }
            else if (!LineSegment2.TryIntersect(edges[i], edges[flag ? 0 : (i + 1)], destination, true))
            {
                // When adjacent offset edges give no intersection, the corner is rebuilt from a
                // perpendicular through the input vertex.
                this.ResolveParallelEdge(line, offset, edges, i, destination);
            }
            destination2[flag ? 0 : (i + 1)] = destination[0];
        }
        return destination2;
    }

    private void ResolveParallelEdge(PointSequence line, float offset, LineSegment2[] edges, int index, PointF[] destination)
    {
        PointF pf;
        ArrayList values;
        int next;
        // Compared with the full point count, so the final vertex takes point 0 as its edge's far
        // end.
        bool flag = index == (line.GetPoints().Count - 1);
        if (flag)
        {
            pf = (PointF) line.GetPoints()[index];
            values = line.GetPoints();
            next = 0;
        }
        else
        {
            pf = (PointF) line.GetPoints()[index];
            values = line.GetPoints();
            next = index + 1;
        }
        if (this.IsReversedDirection(pf, (PointF) values[next]))
        {
            offset *= -1f;
        }
        LineSegment2 shifted = edges[index].Offset(offset);
        LineSegment2 normal = shifted.Perpendicular((PointF) line.GetPoints()[index]);
        // The perpendicular through the vertex is moved by the signed distance and cut with the
        // offset edge; the result is written into destination.
        LineSegment2.IntersectLines(edges[index], normal.Offset(offset), destination);
    }

    private BezierSegment2[] OffsetBezier(BezierSegment2 curve, float offset)
    {
        CubicBezier bezier = curve.GetCurve();
        // Each CurveSegment is a start, control and end triple; each is offset on its own before
        // neighbours are reconciled.
        CurveSegment[] pointArray = bezier.GetSegments();
        CurveSegment[] segments = new CurveSegment[pointArray.Length];
        for (int i = 0; i < pointArray.Length; i++)
        {
            segments[i] = this.OffsetSegment(pointArray[i], offset);
        }
        // JoinSegments reconciles neighbouring segments before the chain is linked to the previous
        // offset piece.
        CurveClipper.JoinSegments(segments);
        segments = ConnectToPrevious(segments);
        return this.BuildBeziers(curve, segments);
    }

    private CurveSegment OffsetSegment(CurveSegment segment, float offset)
    {
        CurveSegment result = default(CurveSegment);
        // Both tangents point toward the control point; the new start and end lie the signed
        // distance along the normals at the original ends.
        LineSegment2 startTangent = new LineSegment2(segment.GetStart(), segment.GetControl());
        LineSegment2 endTangent = new LineSegment2(segment.GetEnd(), segment.GetControl());
        LineSegment2 startNormal = startTangent.Perpendicular(segment.GetStart());
        LineSegment2 endNormal = endTangent.Perpendicular(segment.GetEnd());
        PointF[] destination = new PointF[] { PointF.Empty };
        float distance = offset;
        if (this.IsReversedDirection(segment.GetStart(), segment.GetControl()))
        {
            distance *= -1f;
        }
        startNormal.PointAtDistance(segment.GetStart(), distance, destination);
        PointF start = destination[0];
        distance = offset;
        if (this.IsReversedDirection(segment.GetControl(), segment.GetEnd()))
        {
            distance *= -1f;
        }
        endNormal.PointAtDistance(segment.GetEnd(), distance, destination);
        PointF end = destination[0];
        // The new control point is where lines parallel to the original tangents, drawn through
        // the new start and end, meet, so both end directions are kept.
        PointF control = ComputeControlPoint(segment, startTangent, endTangent, start, end);
        result.SetStart(start);
        result.SetEnd(end);
        result.SetControl(control);
        return result;
    }

    private static PointF ComputeControlPoint(CurveSegment segment, LineSegment2 startTangent, LineSegment2 endTangent, PointF start, PointF end)
    {
        PointF[] destination = new PointF[] { PointF.Empty };
        bool parallel = LineSegment2.AreParallel(startTangent, endTangent);
        LineSegment2 startLine = startTangent.ParallelThrough(start);
        // Parallel tangents have no meeting point, so the start line is cut with the perpendicular
        // through the original control point instead.
        if (parallel)
        {
            LineSegment2 normal = startTangent.Perpendicular(segment.GetControl());
            LineSegment2.IntersectLines(startLine, normal, destination);
        }
        else
        {
            LineSegment2 endLine = endTangent.ParallelThrough(end);
            LineSegment2.IntersectLines(startLine, endLine, destination);
        }
        return destination[0];
    }

    private CurveSegment[] ConnectToPrevious(CurveSegment[] segments)
    {
        // The first piece of a pass has nothing to connect to.
        if (context.GetLast() == null)
        {
            return segments;
        }
        segments = context.IsLastLine() ? this.ClipAgainstLine(segments) : this.ClipAgainstCurves(segments);
        return segments;
    }

    private CurveSegment[] ClipAgainstCurves(CurveSegment[] segments)
    {
        // Non-overlapping chains keep the new segments whole and add one join point to the group.
        ClipResult clip = CurveClipper.BuildClipResult(context.GetLastCurves(), segments, false);
        if (clip.IsDisjoint())
        {
            this.AddJoinPoint(clip, segments);
            return segments;
        }
        CurveSegment[] previous = clip.GetFirst();
        CurveSegment[] destination = clip.GetSecond();
        // The trimmed previous chain is made to end exactly where the trimmed new chain starts, so
        // the two share that point.
        previous[previous.Length - 1].SetEnd(destination[destination.Length - 1].GetStart());
        context.SetLastCurves(previous);
        if (destination.Length != segments.Length)
        {
            segments = new CurveSegment[destination.Length];
        }
        // The trimmed chain is copied back in reverse order; the array is reallocated only when
        // the trimmed count differs.
        for (int i = 0; i < destination.Length; i++)
        {
            segments[i] = destination[(destination.Length - 1) - i];
        }
        return segments;
    }

    private void AddJoinPoint(ClipResult clip, CurveSegment[] segments)
    {
        CurveSegment[] points = segments;
        bool flag = false;
        // The join point is solved along the last new segment's control-to-start tangent against
        // the clip's point.
        PointF[] tangent = new PointF[] { segments[segments.Length - 1].GetControl(), segments[segments.Length - 1].GetStart() };
        PointF empty = CurveClipper.SolveIntersection(points, flag, tangent, clip.GetPoint());
        context.GetGroup().AddPoints(new PointF[] { empty });
    }

    private CurveSegment[] ClipAgainstLine(CurveSegment[] segments)
    {
        CurveSegment[] destination = CurveClipper.SplitCurves((PointSequence) context.GetLast(), segments, false);
        if (destination.Length != segments.Length)
        {
            segments = new CurveSegment[destination.Length];
        }
        for (int i = 0; i < destination.Length; i++)
        {
            segments[i] = destination[(destination.Length - 1) - i];
        }
        return segments;
    }

    private void ConnectLine(PointSequence source, PointSequence offsetLine)
    {
        CurveSegment[] destination;
        if (context.GetLast() != null)
        {
            if (context.IsLastLine())
            {
                // Two polylines go to ClipEdges; a previous curve chain is instead split at the
                // new polyline and its last piece becomes the previous piece until SetLastLine
                // replaces it.
                CurveClipper.ClipEdges(offsetLine, (PointSequence) context.GetLast());
            }
            else
            {
                destination = CurveClipper.SplitCurves(offsetLine, context.GetLastCurves(), true);
                context.SetLastCurves(destination);
                context.SetLast(destination[destination.Length - 1]);
            }
        }
        // Records this offset and its source, so the next piece and ShiftPoint can read its ends.
        context.SetLastLine(offsetLine, source);
    }

    private BezierSegment2[] BuildBeziers(BezierSegment2 source, CurveSegment[] segments)
    {
        BezierSegment2[] destination = new BezierSegment2[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            // Each three-point segment becomes one BezierSegment2; the context keeps both forms
            // for clipping the next piece and closing the figure.
            destination[i] = new BezierSegment2(segments[i].GetStart(), segments[i].GetControl(), segments[i].GetEnd());
        }
        context.SetLastCurve(segments, destination, source);
        return destination;
    }

    private bool IsReversedDirection(PointF start, PointF end)
    {
        // True for edges heading toward positive X, or toward negative Y when vertical, after
        // flipping the delta on a backward pass. Example: (0,0) to (3,4) gives true forward and
        // false backward.
        float deltaX = end.X - start.X;
        float deltaY = end.Y - start.Y;
        if (!context.IsForward())
        {
            deltaX = deltaX * -1f;
            deltaY = deltaY * -1f;
        }
        if (deltaX == 0f)
        {
            return (deltaY < 0f);
        }
        return (deltaX > 0f);
    }

    private static bool BuildOffsets(ArcParams pen, ArrayList offsets)
    {
        // Entries are read in consecutive pairs, each bounding one band; an odd trailing entry
        // opens a band that is never closed and is dropped.
        float single = 0f;
        float halfWidth = pen.GetWidth() / 2f;
        bool flag = false;
        for (int i = 0; i < pen.GetCompoundArray().Length; i++)
        {
            float single2 = pen.GetCompoundArray()[i];
            // Any entry below 0, above 1 or smaller than its predecessor rejects the whole array.
            if (single2 < 0f)
            {
                return false;
            }
            if (single2 > 1f)
            {
                return false;
            }
            if (single2 < single)
            {
                return false;
            }
            if (flag)
            {
                // Example: width 10 and entries 0, 0.25, 0.75, 1 give bands (2.5, -3.75) and (2.5,
                // 3.75): thickness is the span times the width, Y is the band center minus half
                // the width.
                float thickness = (single2 - single) * pen.GetWidth();
                float center = pen.GetWidth() * (single2 + single) / 2f;
                offsets.Add(new Vector2(thickness, center - halfWidth));
                flag = false;
            }
            else
            {
                flag = true;
            }
            single = single2;
        }
        return true;
    }
}
