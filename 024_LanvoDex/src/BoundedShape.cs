/*
 * Models an axis-aligned rectangle with optional fill and outline colors, and draws it onto a
 * Graphics. It can be built from a drawing element's four-point path, a plain rectangle, a canvas
 * or another shape. Its main job is geometric: IntersectShapes counts how many corners of the
 * second shape lie inside the first, then hands off to a cutting routine that returns pieces cut
 * from the second shape, each carrying the second shape's colors. Corners and Edges are built
 * lazily from the bounds in the order top, right, bottom, left and then cached, and the cutting
 * helpers depend on that order. UnionImmediately instead merges a shape into its owner when their
 * sides nearly coincide.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class BoundedShape : DrawableElement {

    /// <summary>
    /// Per-coordinate slack used by Equals and by the axis-alignment test in BoundsOf(element).
    /// </summary>
    private const float Tolerance = 0.01f;
    /// <summary>
    /// Size threshold shared by IntersectShapes (the overlap must exceed it in both directions),
    /// IsNearlySame and IsTooSmall.
    /// </summary>
    internal const float MinSize = 3f;

    /// <summary>
    /// Cached by Edges on first access, along with the line color, width and group current at that
    /// moment.
    /// </summary>
    private Box[] edges;
    private PointF[] corners;
    /// <summary>
    /// Container consulted by UnionImmediately; the copy constructor carries it over.
    /// </summary>
    private ShapeContainer owner;
    private RectangleF bounds;
    private bool hasLineColor;
    private bool hasFillColor;
    private float lineWidth;
    private Color lineColor = Color.Empty;
    private Color fillColor = Color.Empty;

    /// <summary>
    /// Bounds stay RectangleF.Empty when the element's path is not an axis-aligned rectangle, and
    /// the fill flag is set only for a solid fill source. The element must already satisfy
    /// IsShapeValid, because BoundsOf and ColorOf dereference its parts without checks.
    /// </summary>
    internal BoundedShape(ElementCollection2 element)
    {
        bounds = BoundsOf(element);
        fillColor = ColorOf(element);
        if (fillColor != Color.Empty)
        {
            hasFillColor = true;
        }
    }

    internal BoundedShape(RectangleF bounds) {
        this.bounds = bounds;
    }

    /// <summary>
    /// A white-filled shape covering the whole canvas from the origin.
    /// </summary>
    internal BoundedShape(Canvas2 canvas)
    {
        bounds = new RectangleF(0f, 0f, canvas.Width, canvas.Height);
        hasFillColor = true;
        fillColor = Color.White;
    }

    /// <summary>
    /// Copies colors, bounds and owner, but not the line width, so the copy starts with width 0;
    /// its corner and edge caches are rebuilt on demand.
    /// </summary>
    internal BoundedShape(BoundedShape other)
    {
        CopyFrom(other);
        bounds = other.bounds;
        owner = other.Owner;
    }

    /// <summary>
    /// The offset is subtracted from the bounds, so it is the origin of the visible area in shape
    /// coordinates. The fill is painted before the outline, so the outline stays on top.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset) {
        RectangleF rect = Bounds;
        rect.X -= offset.X;
        rect.Y -= offset.Y;
        if (HasFillColor) {
            using (SolidBrush brush = new SolidBrush(FillColor)) {
                graphics.FillRectangle(brush, rect);
            }
        }
        if (HasLineColor) {
            using (Pen pen = new Pen(LineColor, LineWidth)) {
                DrawingHelper.DrawRectangle(graphics, pen, rect);
            }
        }
    }

    /// <summary>
    /// Copies only the colors and their flags. Bounds, line width and owner are left as they are,
    /// which lets cut pieces take the source shape's colors while keeping their own geometry.
    /// </summary>
    internal void CopyFrom(BoundedShape other) {
        fillColor = other.FillColor;
        hasFillColor = other.HasFillColor;
        lineColor = other.LineColor;
        hasLineColor = other.HasLineColor;
    }

    /// <summary>
    /// Compares the four sides within Tolerance, plus the line and fill colors; line width and the
    /// color flags are ignored.
    /// </summary>
    public override bool Equals(object obj) {
        bool equal = false;
        BoundedShape other = obj as BoundedShape;
        // For a non-null other, this goes through IsEqual, which calls other.Equals(null); that
        // call returns false at once, so the check does not recurse further.
        if (IsNotEqual(other, null)) {
            equal = AreClose(Bounds.Left, other.Bounds.Left)
                && AreClose(Bounds.Right, other.Bounds.Right)
                && AreClose(Bounds.Top, other.Bounds.Top)
                && AreClose(Bounds.Bottom, other.Bounds.Bottom)
                && DrawingHelper.ColorsEqual(LineColor, other.LineColor)
                && DrawingHelper.ColorsEqual(FillColor, other.FillColor);
        }
        return equal;
    }

    public override int GetHashCode2() {
        return bounds.GetHashCode() ^ LineColor.GetHashCode() ^ FillColor.GetHashCode();
    }

    /// <summary>
    /// Null-aware equality: two nulls are equal, and a null never equals a non-null shape.
    /// </summary>
    public static bool IsEqual(BoundedShape first, BoundedShape second)
    {
        if (first != null)
        {
            return first.Equals((object)second);
        }
        return second == null;
    }

    public static bool IsNotEqual(BoundedShape first, BoundedShape second)
    {
        return !IsEqual(first, second);
    }

    /// <summary>
    /// Merges this shape into its owner when their sides nearly coincide (IsNearlySame). The merged
    /// shape is a copy of the owner, with this shape's fill. The owner's fill becomes the outline
    /// color, and the gap value becomes the outline width, so the old border between the two
    /// survives as a stroke. Returns false and a null merged shape when there is no owner or the
    /// gap is too large.
    /// </summary>
    internal bool UnionImmediately(out BoundedShape merged) {
        bool result = false;
        merged = null;
        if (IsNotEqual((BoundedShape)Owner, null)) {
            double distance;
            if (IsNearlySame(Bounds, Owner.Bounds, out distance)) {
                merged = new BoundedShape((BoundedShape)Owner);
                merged.lineWidth = (float)distance;
                merged.LineColor = Owner.FillColor;
                merged.FillColor = FillColor;
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// True when this shape's bounds lie within other's bounds, because only then does their union
    /// equal other.Bounds.
    /// </summary>
    internal bool Contains(BoundedShape other) {
        return RectangleF.Union(Bounds, other.Bounds) == other.Bounds;
    }

    internal bool ContainsPoint(PointF point) {
        return point.X >= Bounds.Left && point.X <= Bounds.Right
            && point.Y >= Bounds.Top && point.Y <= Bounds.Bottom;
    }

    /// <summary>
    /// Returns a fresh collection of the cached edges, so callers can remove edges from it without
    /// touching the cache.
    /// </summary>
    internal BoxCollection ToEdgeList() {
        BoxCollection list = new BoxCollection();
        for (int i = 0; i < Edges.Length; i++)
        {
            list.AddBox(Edges[i]);
        }
        return list;
    }

    /// <summary>
    /// Returns null when the overlap is MinSize or less in either direction. Otherwise the cut
    /// depends on how many of second's corners lie in first: none goes to Subtract, one to
    /// CutAtCorner, and two to one of the edge cuts. All four yields an empty set, and three
    /// throws. Zero-sized pieces are then dropped.
    /// </summary>
    internal static ShapeSet IntersectShapes(BoundedShape first, BoundedShape second) {
        ShapeSet result = null;
        RectangleF overlap = RectangleF.Intersect(first.Bounds, second.Bounds);
        if (overlap.Width > MinSize && overlap.Height > MinSize) {
            result = new ShapeSet();
            ArrayList inside = new ArrayList(4);
            PointF[] points = second.Corners;
            for (int i = 0; i < 4; i++) {
                if (IsInside(points[i], first)) {
                    inside.Add(points[i]);
                }
            }
            switch (inside.Count) {
                case 0:
                    result = Subtract(first, second);
                    break;
                case 1:
                    result = CutAtCorner(first, second, (PointF)inside[0]);
                    break;
                case 2:
                    // When the first inside corner lies on one of first's edges, the two corners
                    // share a boundary with first; otherwise they lie strictly within it.
                    if (first.HitTest((PointF)inside[0])) {
                        result = CutAlongEdge(first, second, (PointF)inside[0], (PointF)inside[1]);
                    } else {
                        result = CutAcrossEdges(first, second, (PointF)inside[0], (PointF)inside[1]);
                    }
                    break;
                case 3:
                    throw new ArgumentOutOfRangeException("");
                case 4:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("");
            }
        }
        RemoveEmpty(result);
        return result;
    }

    /// <summary>
    /// Walks backwards so RemoveAt never shifts an index that has not been visited yet; a piece is
    /// dropped when its width or height is exactly zero.
    /// </summary>
    private static void RemoveEmpty(ShapeSet shapes) {
        if (shapes == null) {
            return;
        }
        for (int i = shapes.Count - 1; i >= 0; i--) {
            if (shapes.ShapeAt(i).Bounds.Width == 0f || shapes.ShapeAt(i).Bounds.Height == 0f) {
                shapes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Uses the two corners of second that lie on first's boundary. After ContainsAny is called
    /// with the edges meeting at each corner, exactly one edge must remain, or the method throws.
    /// The piece is the bounding box of that edge and the nearest endpoint among first's edges that
    /// run across it.
    /// </summary>
    private static ShapeSet CutAlongEdge(BoundedShape first, BoundedShape second, PointF firstCorner, PointF secondCorner) {
        BoxCollection remaining = second.ToEdgeList();
        remaining.ContainsAny(second.SplitEdges(firstCorner));
        remaining.ContainsAny(second.SplitEdges(secondCorner));
        if (remaining.Count != 1) {
            throw new InvalidOperationException("");
        }
        PointF[] points = new PointF[4];
        int count = 0;
        // Only first's two edges with the other orientation qualify, so at most four endpoints
        // fill the four-slot array.
        for (int i = 0; i < first.Edges.Length; i++) {
            if (remaining.BoxAt(0).IsHorizontal != first.Edges[i].IsHorizontal) {
                points[count++] = first.Edges[i].Start;
                points[count++] = first.Edges[i].End;
            }
        }
        Box edge = remaining.BoxAt(0);
        BoundedShape piece = new BoundedShape(BoundsOf(edge.End, edge.Start, Nearest(edge.Start, points)));
        piece.CopyFrom(second);
        ShapeSet result = new ShapeSet(1);
        result.Add(piece);
        return result;
    }

    /// <summary>
    /// Delegates to Box.Contains for each of the four edges.
    /// </summary>
    internal bool HitTest(PointF point) {
        for (int i = 0; i < 4; i++) {
            if (Edges[i].Contains(point)) {
                return true;
            }
        }
        return false;
    }

    internal static RectangleF BoundsOf(PointF first, PointF second, PointF third) {
        ArrayList points = new ArrayList(3);
        points.Add(first);
        points.Add(second);
        points.Add(third);
        return BoundsOf(points);
    }

    /// <summary>
    /// Cuts shape into four quadrants meeting at point, in the order top-left, top-right,
    /// bottom-right, bottom-left. Each quadrant takes the shape's colors. For bounds (0,0)-(10,10)
    /// and point (4,6), the quadrants span x 0..4 by y 0..6, x 4..10 by y 0..6, x 4..10 by y 6..10,
    /// and x 0..4 by y 6..10.
    /// </summary>
    internal static ShapeSet SplitAt(BoundedShape shape, PointF point) {
        ShapeSet parts = new ShapeSet(4);
        Box[] sides = shape.Edges;
        // Three values per edge, in Edges order. Slot 0 is the top, 1 the point's X, 3 the right
        // side, 4 the point's Y, 6 the bottom, 7 the point's X, 9 the left side and 10 the point's
        // Y. Every endpoint of a horizontal edge shares its Y, and every endpoint of a vertical
        // edge shares its X.
        float[] values = new float[12];
        int count = 0;
        for (int i = 0; i < 4; i++) {
            if (sides[i].IsHorizontal) {
                values[count++] = sides[i].LeftPoint.Y;
                values[count++] = point.X;
                values[count++] = sides[i].RightPoint.Y;
            } else {
                values[count++] = sides[i].TopPoint.X;
                values[count++] = point.Y;
                values[count++] = sides[i].BottomPoint.X;
            }
        }
        parts.Add(new BoundedShape(RectangleF.FromLTRB(values[11], values[0], values[1], values[10])));
        parts.Add(new BoundedShape(RectangleF.FromLTRB(values[1], values[2], values[3], values[4])));
        parts.Add(new BoundedShape(RectangleF.FromLTRB(values[7], values[4], values[5], values[6])));
        parts.Add(new BoundedShape(RectangleF.FromLTRB(values[9], values[10], values[7], values[8])));
        for (int i = 0; i < parts.Count; i++) {
            parts.ShapeAt(i).CopyFrom(shape);
        }
        return parts;
    }

    /// <summary>
    /// Collects the edges of this shape that line crosses. points is null when there are none, so
    /// callers must check Count before indexing. Each point combines the line's fixed coordinate
    /// with the crossed edge's start coordinate. That is the true crossing when the edge runs
    /// across the line: a vertical line at x=5 meeting a top edge from (0,2) to (10,2) gives (5,2).
    /// </summary>
    internal BoxCollection Intersections(Box line, out PointF[] points) {
        BoxCollection crossed = new BoxCollection();
        for (int i = 0; i < 4; i++) {
            if (Edges[i].Intersects(line)) {
                crossed.AddBox(Edges[i]);
            }
        }
        points = crossed.Count > 0 ? new PointF[crossed.Count] : null;
        for (int i = 0; i < crossed.Count; i++) {
            if (line.IsVertical) {
                points[i].X = line.Start.X;
                points[i].Y = crossed.BoxAt(i).Start.Y;
            } else {
                points[i].Y = line.Start.Y;
                points[i].X = crossed.BoxAt(i).Start.X;
            }
        }
        return crossed;
    }

    /// <summary>
    /// Returns the first edge, in top, right, bottom, left order, that has line's orientation and
    /// is not equal to line. For one of this shape's own edges, that is the opposite side. For any
    /// other horizontal line it is the top edge. Returns null if no edge qualifies.
    /// </summary>
    internal Box ParallelEdge(Box line) {
        for (int i = 0; i < 4; i++) {
            if (Box.IsEqual(Edges[i], line)) {
                continue;
            }
            if (Edges[i].IsVertical == line.IsVertical) {
                return Edges[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Both entries may be null when no edge starts or ends exactly at point.
    /// </summary>
    internal BoxCollection SplitEdges(PointF point) {
        BoxCollection result = new BoxCollection();
        Box outgoing, incoming;
        EdgesAt(point, out outgoing, out incoming);
        result.AddBox(outgoing);
        result.AddBox(incoming);
        return result;
    }

    /// <summary>
    /// Matches endpoints with exact float equality. The outgoing edge starts at point and the
    /// incoming edge ends there; with the clockwise edge order, each corner has one of each.
    /// </summary>
    internal void EdgesAt(PointF point, out Box outgoing, out Box incoming) {
        outgoing = null;
        incoming = null;
        for (int i = 0; i < 4; i++) {
            if (Edges[i].Start.Y == point.Y && Edges[i].Start.X == point.X) {
                outgoing = Edges[i];
                break;
            }
        }
        for (int i = 0; i < 4; i++) {
            if (Edges[i].End.Y == point.Y && Edges[i].End.X == point.X) {
                incoming = Edges[i];
                break;
            }
        }
    }

    /// <summary>
    /// Inclusive test, so points on the border count as inside.
    /// </summary>
    internal static bool IsInside(PointF point, BoundedShape shape) {
        return point.X >= shape.Bounds.Left && point.X <= shape.Bounds.Right
            && point.Y >= shape.Bounds.Top && point.Y <= shape.Bounds.Bottom;
    }

    /// <summary>
    /// Returns Color.Empty for any fill source that is not solid. FillSource must not be null.
    /// </summary>
    internal static Color ColorOf(ElementCollection2 element) {
        if (element.FillSource.Kind == ColorSourceKind.Solid) {
            return ((ColorSource)element.FillSource).Value.ToColor();
        }
        return Color.Empty;
    }

    /// <summary>
    /// Accepts only a filled, unclipped element with a solid fill whose single child is an
    /// ElementWrapper holding a four-point PointPath first. This is the structure the element
    /// constructor, ColorOf and BoundsOf rely on.
    /// </summary>
    internal static bool IsShapeValid(ElementCollection2 element) {
        if (element.FillSource == null) {
            return false;
        }
        if (element.FillSource.Kind != ColorSourceKind.Solid) {
            return false;
        }
        if (element.Clip != null) {
            return false;
        }
        if (!element.IsFilled) {
            return false;
        }
        if (element.Count != 1) {
            return false;
        }
        if (!(element.ElementAt(0) is ElementWrapper)) {
            return false;
        }
        if (!(((ElementWrapper)element.ElementAt(0)).ElementAt(0) is PointPath)) {
            return false;
        }
        return ((PointPath)((ElementWrapper)element.ElementAt(0)).ElementAt(0)).Points.Count == 4;
    }

    /// <summary>
    /// Accepts the path only if it traces an axis-aligned rectangle. Each step from a point to the
    /// next, including the last back to the first, must change exactly one of X or Y beyond
    /// Tolerance, and consecutive steps must alternate axes. For (0,0),(10,0),(10,5),(0,5) the
    /// steps go X, Y, X, Y, giving bounds 0,0 to 10,5. A diagonal step or a repeated point yields
    /// RectangleF.Empty.
    /// </summary>
    internal static RectangleF BoundsOf(ElementCollection2 element) {
        RectangleF result = RectangleF.Empty;
        ElementWrapper wrapper = element.ElementAt(0) as ElementWrapper;
        PointPath path = wrapper.ElementAt(0) as PointPath;
        if (path != null && path.Points.Count == 4) {
            bool valid = true;
            bool first = true;
            bool changesX = false;
            bool changesY = false;
            for (int i = 0; i < 4; i++) {
                int next = (i == 3) ? 0 : i + 1;
                bool previousX = changesX;
                bool previousY = changesY;
                changesX = !FloatComparer.AreEqual(((PointF)path.Points[i]).X, ((PointF)path.Points[next]).X, Tolerance);
                changesY = !FloatComparer.AreEqual(((PointF)path.Points[i]).Y, ((PointF)path.Points[next]).Y, Tolerance);
                if (changesX == changesY) {
                    valid = false;
                    break;
                }
                if (!first && ((previousX && changesX) || (previousY && changesY))) {
                    valid = false;
                    break;
                }
                first = false;
            }
            if (valid) {
                result = BoundsOf(path.Points);
            }
        }
        return result;
    }

    /// <summary>
    /// Handles the case where no corner of second lies in first. It returns no pieces when first
    /// lies inside second. Otherwise it counts how many of second's edges cross first's edges and
    /// cuts along those crossings.
    /// </summary>
    private static ShapeSet Subtract(BoundedShape first, BoundedShape second) {
        if (first.Contains(second)) {
            return new ShapeSet(0);
        }
        BoxCollection crossedEdges, crossingEdges;
        PointF[] points;
        byte count = FindCrossings(first, second, out crossedEdges, out crossingEdges, out points);
        return CutByCrossings(count, second, crossedEdges, crossingEdges, points);
    }

    /// <summary>
    /// Returns the number of second's edges that cross at least one edge of first. crossedEdges and
    /// points receive first's crossed edges and the crossing points in matching order.
    /// </summary>
    private static byte FindCrossings(BoundedShape first, BoundedShape second, out BoxCollection crossedEdges, out BoxCollection crossingEdges, out PointF[] points) {
        crossedEdges = new BoxCollection();
        crossingEdges = new BoxCollection();
        points = new PointF[4];
        int pointCount = 0;
        byte count = 0;
        for (int i = 0; i < second.Edges.Length; i++) {
            PointF[] found;
            BoxCollection hit = first.Intersections(second.Edges[i], out found);
            if (hit.Count != 0) {
                crossingEdges.AddBox(second.Edges[i]);
                count++;
                for (int j = 0; j < hit.Count; j++) {
                    crossedEdges.AddBox(hit.BoxAt(j));
                    points[pointCount++] = found[j];
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Only one or two crossing edges are handled; any other count throws.
    /// </summary>
    private static ShapeSet CutByCrossings(byte count, BoundedShape shape, BoxCollection crossedEdges, BoxCollection crossingEdges, PointF[] points) {
        switch (count) {
            case 1:
                return CutSingleCrossing(shape, crossedEdges, crossingEdges, points);
            case 2:
                return CutDoubleCrossing(shape, crossingEdges, points);
            default:
                throw new InvalidOperationException("");
        }
    }

    /// <summary>
    /// Removes the two crossing edges and keeps the other two. Each kept edge, together with the
    /// crossing points nearest its ends, forms one strip. Take second as 0..10 by 0..10 and first
    /// as x 4..6, y -5..15. The top and bottom edges cross at x=4 and x=6, so the right and left
    /// edges give strips x 6..10 and x 0..4.
    /// </summary>
    private static ShapeSet CutDoubleCrossing(BoundedShape shape, BoxCollection crossingEdges, PointF[] points) {
        if (crossingEdges.Count < 2) {
            throw new ArgumentOutOfRangeException("");
        }
        ShapeSet result = new ShapeSet();
        BoxCollection remaining = shape.ToEdgeList();
        remaining.RemoveBox(crossingEdges.BoxAt(0));
        remaining.RemoveBox(crossingEdges.BoxAt(1));
        for (int i = 0; i < 2; i++) {
            ArrayList piecePoints = new ArrayList(4);
            piecePoints.Add(remaining.BoxAt(i).Start);
            piecePoints.Add(Nearest(remaining.BoxAt(i).Start, points));
            piecePoints.Add(remaining.BoxAt(i).End);
            piecePoints.Add(Nearest(remaining.BoxAt(i).End, points));
            BoundedShape piece = new BoundedShape(BoundsOf(piecePoints));
            piece.CopyFrom(shape);
            result.Add(piece);
        }
        return result;
    }

    /// <summary>
    /// Linear scan. Ties keep the earlier candidate, and an empty array returns PointF.Empty.
    /// </summary>
    private static PointF Nearest(PointF point, PointF[] candidates) {
        PointF nearest = PointF.Empty;
        double best = double.PositiveInfinity;
        foreach (PointF candidate in candidates) {
            double distance = FloatComparer.Distance(point, candidate);
            if (distance < best) {
                nearest = candidate;
                best = distance;
            }
        }
        return nearest;
    }

    private static bool AreClose(float first, float second) {
        return FloatComparer.AreEqual(first, second, Tolerance);
    }

    /// <summary>
    /// Splits second into quadrants at the corner. It then scans from the end and drops only the
    /// first quadrant it finds lying within first; zero-sized quadrants are removed later by
    /// IntersectShapes.
    /// </summary>
    private static ShapeSet CutAtCorner(BoundedShape first, BoundedShape second, PointF corner) {
        ShapeSet parts = SplitAt(second, corner);
        for (int i = parts.Count - 1; i >= 0; i--) {
            if (parts.ShapeAt(i).Contains(first)) {
                parts.RemoveAt(i);
                break;
            }
        }
        return parts;
    }

    /// <summary>
    /// Handles two corners of second that lie strictly inside first. For each corner, it uses the
    /// edge leaving it if that edge crosses first, else the edge arriving at it. The far endpoint
    /// and the crossing point are collected. Take first as 0..10 square and second as x 5..15, y
    /// 2..8: the corners (5,2) and (5,8) produce (15,2),(10,2),(15,8),(10,8), so the piece spans x
    /// 10..15.
    /// </summary>
    private static ShapeSet CutAcrossEdges(BoundedShape first, BoundedShape second, PointF firstCorner, PointF secondCorner) {
        ArrayList piecePoints = new ArrayList(4);
        for (int i = 0; i <= 1; i++) {
            PointF corner = (i == 0) ? firstCorner : secondCorner;
            Box outgoing, incoming;
            second.EdgesAt(corner, out outgoing, out incoming);
            PointF[] points;
            BoxCollection crossed = first.Intersections(outgoing, out points);
            if (crossed.Count >= 1) {
                piecePoints.Add(outgoing.Start == corner ? outgoing.End : outgoing.Start);
                piecePoints.Add(points[0]);
            } else {
                crossed = first.Intersections(incoming, out points);
                if (crossed.Count < 1) {
                    throw new InvalidOperationException("");
                }
                piecePoints.Add(incoming.Start == corner ? incoming.End : incoming.Start);
                piecePoints.Add(points[0]);
            }
        }
        BoundedShape piece = new BoundedShape(BoundsOf(piecePoints));
        piece.CopyFrom(second);
        ShapeSet result = new ShapeSet();
        result.Add(piece);
        return result;
    }

    /// <summary>
    /// The four gaps are the absolute differences of matching sides, passed through
    /// Statistics.Mean. The shapes count as nearly the same when that value is below MinSize, and
    /// it is also returned for use as the merged line width.
    /// </summary>
    private static bool IsNearlySame(RectangleF first, RectangleF second, out double distance) {
        ArrayList gaps = new ArrayList(4);
        gaps.Add((double)Math.Abs(first.Left - second.Left));
        gaps.Add((double)Math.Abs(first.Right - second.Right));
        gaps.Add((double)Math.Abs(first.Top - second.Top));
        gaps.Add((double)Math.Abs(first.Bottom - second.Bottom));
        distance = Statistics.Mean(gaps);
        return distance < MinSize;
    }

    /// <summary>
    /// Takes boxed PointF values and returns their min/max box; fewer than three points throws.
    /// </summary>
    private static RectangleF BoundsOf(ArrayList points) {
        if (points.Count < 3) {
            throw new ArgumentOutOfRangeException("");
        }
        float left = float.PositiveInfinity;
        float right = float.NegativeInfinity;
        float top = float.PositiveInfinity;
        float bottom = float.NegativeInfinity;
        for (int i = 0; i < points.Count; i++) {
            PointF point = (PointF)points[i];
            if (point.X < left) {
                left = point.X;
            }
            if (point.X > right) {
                right = point.X;
            }
            if (point.Y < top) {
                top = point.Y;
            }
            if (point.Y > bottom) {
                bottom = point.Y;
            }
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    internal RectangleF Bounds {
        get { return bounds; }
    }

    /// <summary>
    /// Setting any value, including Color.Empty, marks the fill as present.
    /// </summary>
    internal Color FillColor {
        get { return fillColor; }
        set {
            fillColor = value;
            hasFillColor = true;
        }
    }

    /// <summary>
    /// Setting any value marks the outline as present. Edges already cached keep the color they
    /// were built with.
    /// </summary>
    internal Color LineColor {
        get { return lineColor; }
        set {
            lineColor = value;
            hasLineColor = true;
        }
    }

    internal bool HasLineColor {
        get { return hasLineColor; }
    }

    internal bool HasFillColor {
        get { return hasFillColor; }
    }

    internal virtual bool IsFixedSize {
        get { return false; }
    }

    internal ShapeContainer Owner {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Built once from the bounds, clockwise on screen: top-left, top-right, bottom-right,
    /// bottom-left.
    /// </summary>
    internal PointF[] Corners {
        get {
            if (corners == null) {
                corners = new PointF[4];
                corners[0].X = Bounds.Left;
                corners[0].Y = Bounds.Top;
                corners[1].X = Bounds.Right;
                corners[1].Y = Bounds.Top;
                corners[2].X = Bounds.Right;
                corners[2].Y = Bounds.Bottom;
                corners[3].X = Bounds.Left;
                corners[3].Y = Bounds.Bottom;
            }
            return corners;
        }
    }

    /// <summary>
    /// A shape is too small when either side is MinSize or less, unless a subclass reports a fixed
    /// size. A 10 by 3 shape is too small.
    /// </summary>
    internal bool IsTooSmall {
        get {
            if (IsFixedSize) {
                return false;
            }
            return Bounds.Width <= MinSize || Bounds.Height <= MinSize;
        }
    }

    /// <summary>
    /// Center line along the longer side, with the shorter side as its width; a square takes the
    /// vertical branch. Bounds (0,0,20,4) give a line from (0,2) to (20,2) with width 4. A new Box
    /// is created on every read.
    /// </summary>
    internal Box Spine {
        get {
            PointF start = Bounds.Location;
            PointF end;
            float thickness;
            if (Bounds.Width > Bounds.Height) {
                thickness = Bounds.Height;
                start.Y += thickness / 2f;
                end = new PointF(Bounds.Right, start.Y);
            } else {
                thickness = Bounds.Width;
                start.X += thickness / 2f;
                end = new PointF(start.X, Bounds.Bottom);
            }
            Box spine = new Box(start, end);
            spine.Color = FillColor;
            spine.Group = Group;
            spine.Width = thickness;
            return spine;
        }
    }

    internal float LineWidth {
        get { return lineWidth; }
    }

    /// <summary>
    /// Edge i runs from corner i to corner i+1, wrapping the last back to the first, so the order
    /// is top, right, bottom, left; several cutting routines depend on it.
    /// </summary>
    internal Box[] Edges {
        get {
            if (edges == null) {
                int count = 4;
                edges = new Box[count];
                for (int i = 0; i < count; i++) {
                    int next = (i < count - 1) ? i + 1 : 0;
                    edges[i] = new Box(Corners[i], Corners[next]);
                    edges[i].Color = LineColor;
                    edges[i].Width = LineWidth;
                    edges[i].Group = Group;
                }
            }
            return edges;
        }
    }
}
