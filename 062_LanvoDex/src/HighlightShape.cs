/*
 * Models an axis-aligned rectangular highlight region, paints it, and splits one region against
 * another into the leftover rectangles. A region is built from a four-point closed path, a page, a
 * rectangle or another region. Its four corners and the four edges between them are computed on
 * first use and then cached. Intersect counts how many of the second region's corners lie inside
 * the first and picks a splitting routine from that count. Each routine assembles the surviving
 * pieces from bounding boxes of corners, edge ends and crossing points, and copies the second
 * region's colors onto them.
 */
using System;
using System.Collections;
using System.Drawing;

partial class HighlightShape : DrawableBase {
    /// <summary>
    /// Absolute tolerance for comparing coordinates when detecting rectangles and in Equals.
    /// </summary>
    private const float Tolerance = 0.01f;
    /// <summary>
    /// Size threshold in page units: a side at or below it counts as degenerate, an overlap must
    /// exceed it on both axes, and a close match must differ by less than it.
    /// </summary>
    internal const float MinSize = 3f;
    /// <summary>
    /// Lazy caches filled by the Segments and Corners getters; bounds is assigned only in
    /// constructors, so the cached geometry stays in step with it.
    /// </summary>
    private LineSegment[] segments;
    private PointF[] corners;
    private HighlightStyle style;
    private RectangleF bounds;
    private bool hasFill;
    private bool hasStroke;
    /// <summary>
    /// Set only by TryClone; Paint uses it as the border pen width and Segments copies it into each
    /// edge's Width.
    /// </summary>
    private float rotation;
    /// <summary>
    /// Color.Empty paired with a false flag means the color is unset; the setters below raise the
    /// flag.
    /// </summary>
    private Color fillColor = Color.Empty;
    private Color strokeColor = Color.Empty;

    /// <summary>
    /// Callers are expected to pass a source accepted by IsValidSource; otherwise ExtractBounds
    /// yields RectangleF.Empty, and a non-solid brush leaves the stroke unset.
    /// </summary>
    internal HighlightShape(PathShape source) {
        this.bounds = ExtractBounds(source);
        this.strokeColor = GetSourceColor(source);

        if (this.strokeColor != Color.Empty)
        {
            this.hasStroke = true;
        }
    }

    /// <summary>
    /// Creates a region with no colors, so HasFill and HasStroke stay false and Paint draws nothing
    /// until a color is assigned.
    /// </summary>
    internal HighlightShape(RectangleF bounds) {
        this.bounds = bounds;
    }

    /// <summary>
    /// Covers the whole page with a white stroke color, which Paint uses to fill the full page
    /// rectangle.
    /// </summary>
    internal HighlightShape(PsPage page) {
        this.bounds = new RectangleF(0, 0, page.Width, page.Height);
        this.hasStroke = true;
        this.strokeColor = Color.White;
    }

    /// <summary>
    /// Copies colors, flags, bounds and style but not rotation or the cached geometry, which the
    /// copy rebuilds from its own bounds.
    /// </summary>
    internal HighlightShape(HighlightShape source) {
        this.CopyFrom(source);
        this.bounds = source.bounds;
        this.style = source.Style;
    }

    internal RectangleF Bounds {
        get { return this.bounds; }
    }

    internal Color StrokeColor {
        get { return this.strokeColor; }
        set {
            this.strokeColor = value;
            this.hasStroke = true;
        }
    }

    internal Color FillColor {
        get { return this.fillColor; }
        set {
            this.fillColor = value;
            this.hasFill = true;
        }
    }

    internal bool HasFill {
        get { return this.hasFill; }
    }

    internal bool HasStroke {
        get { return this.hasStroke; }
    }

    internal virtual bool IsClosed {
        get { return false; }
    }

    internal HighlightStyle Style {
        get { return this.style; }
        set { this.style = value; }
    }

    internal float Rotation {
        get { return this.rotation; }
    }

    /// <summary>
    /// Corners run top-left, top-right, bottom-right, bottom-left; Segments, SplitIntoQuads and
    /// GetAdjacentSegments all rely on this order.
    /// </summary>
    internal PointF[] Corners {
        get {
            if (this.corners == null) {
                this.corners = new PointF[4];
                this.corners[0].X = this.Bounds.Left;
                this.corners[0].Y = this.Bounds.Top;
                this.corners[1].X = this.Bounds.Right;
                this.corners[1].Y = this.Bounds.Top;
                this.corners[2].X = this.Bounds.Right;
                this.corners[2].Y = this.Bounds.Bottom;
                this.corners[3].X = this.Bounds.Left;
                this.corners[3].Y = this.Bounds.Bottom;
            }
            return this.corners;
        }
    }

    /// <summary>
    /// Edge i joins corner i to corner i+1, wrapping from 3 to 0, so the edges are top, right,
    /// bottom and left. FillColor, Rotation and LineStyle are copied in at first access, so later
    /// changes to them do not reach the cached edges.
    /// </summary>
    internal LineSegment[] Segments {
        get {
            if (this.segments == null) {
                int count = 4;
                this.segments = new LineSegment[count];
                for (int i = 0; i < count; i++) {
                    int next = i < count - 1 ? i + 1 : 0;
                    this.segments[i] = new LineSegment(this.Corners[i], this.Corners[next]);
                    this.segments[i].LineColor = this.FillColor;
                    this.segments[i].Width = this.Rotation;
                    this.segments[i].LineStyle = this.LineStyle;
                }
            }
            return this.segments;
        }
    }

    /// <summary>
    /// Example: a 3 by 50 region is degenerate because 3 &lt;= MinSize. Subclasses that report
    /// IsClosed are never degenerate.
    /// </summary>
    internal bool IsDegenerate {
        get {
            if (this.IsClosed) {
                return false;
            }
            if (this.Bounds.Width <= MinSize) {
                return true;
            }
            return this.Bounds.Height <= MinSize;
        }
    }

    /// <summary>
    /// Builds a line through the middle of the longer axis, with the shorter side as its width.
    /// Example: bounds X=10, Y=20, W=100, H=6 gives size 6, a start at (10,23), an end at (110,23)
    /// and width 6. Squares take the vertical branch.
    /// </summary>
    internal LineSegment CenterLine {
        get {
            PointF start = this.Bounds.Location;
            PointF end;
            float size;
            if (this.Bounds.Width > this.Bounds.Height) {
                size = this.Bounds.Height;
                start.Y += size / 2f;
                end = new PointF(this.Bounds.Right, start.Y);
            } else {
                size = this.Bounds.Width;
                start.X += size / 2f;
                end = new PointF(start.X, this.Bounds.Bottom);
            }

            LineSegment line = new LineSegment(start, end);
            line.LineColor = this.StrokeColor;
            line.LineStyle = this.LineStyle;
            line.Width = size;
            return line;
        }
    }

    /// <summary>
    /// Shifts the bounds by the offset into the target's coordinates, fills the rectangle with
    /// StrokeColor when HasStroke is set, then draws a border with FillColor and a pen as wide as
    /// Rotation when HasFill is set.
    /// </summary>
    internal override void Paint(Graphics graphics, PointF offset) {
        RectangleF rect = this.Bounds;
        rect.X -= offset.X;
        rect.Y -= offset.Y;
        if (this.HasStroke) {
            using (SolidBrush brush = new SolidBrush(this.StrokeColor)) {
                graphics.FillRectangle(brush, rect);
            }
        }

        if (this.HasFill) {
            using (Pen pen = new Pen(this.FillColor, this.Rotation)) {
                DrawingHelper.DrawBorder(graphics, pen, rect);
            }
        }
    }

    /// <summary>
    /// Copies only colors and their flags; bounds, style and rotation are left as they are.
    /// </summary>
    internal void CopyFrom(HighlightShape source) {
        this.strokeColor = source.StrokeColor;
        this.hasStroke = source.HasStroke;
        this.fillColor = source.FillColor;
        this.hasFill = source.HasFill;
    }

    /// <summary>
    /// Compares each edge within Tolerance and both colors through DrawingHelper; style and
    /// rotation are ignored.
    /// </summary>
    public override bool Equals(object obj) {
        bool result = false;
        HighlightShape other = obj as HighlightShape;
        if (other != null) {
            result = NearlyEqual(this.Bounds.Left, other.Bounds.Left)
                && NearlyEqual(this.Bounds.Right, other.Bounds.Right)
                && NearlyEqual(this.Bounds.Top, other.Bounds.Top)
                && NearlyEqual(this.Bounds.Bottom, other.Bounds.Bottom)
                && DrawingHelper.ColorsNearlyEqual(this.FillColor, other.FillColor)
                && DrawingHelper.ColorsNearlyEqual(this.StrokeColor, other.StrokeColor);
        }
        return result;
    }

    public override int GetHashCode4() {
        return this.bounds.GetHashCode() ^ this.FillColor.GetHashCode() ^ this.StrokeColor.GetHashCode();
    }

    /// <summary>
    /// The object casts avoid calling this operator again; two nulls are equal, and one null is
    /// unequal to any instance.
    /// </summary>
    public static bool operator ==(HighlightShape left, HighlightShape right) {
        return ((object)left != null) ? left.Equals((object)right) : ((object)right == null);
    }

    public static bool operator !=(HighlightShape left, HighlightShape right) {
        return !(left == right);
    }

    /// <summary>
    /// Succeeds only when Style is set and its bounds lie within MinSize by the IsCloseMatch
    /// measure. Both setters raise the clone's flags, and all values are set before the clone's
    /// Segments are first built, so its edges pick them up.
    /// </summary>
    internal bool TryClone(out HighlightShape clone) {
        bool result = false;
        double distance;
        clone = null;

        if (this.Style != null && IsCloseMatch(this.Bounds, this.Style.Bounds, out distance)) {
            clone = new HighlightShape(this.Style);
            clone.rotation = (float)distance;
            clone.FillColor = this.Style.StrokeColor;
            clone.StrokeColor = this.StrokeColor;
            result = true;
        }
        return result;
    }

    /// <summary>
    /// True when the union with other.Bounds equals other.Bounds, that is, when this region lies
    /// inside other.
    /// </summary>
    internal bool ContainsShape(HighlightShape other) {
        return RectangleF.Union(this.Bounds, other.Bounds) == other.Bounds;
    }

    /// <summary>
    /// Edges count as inside: every comparison is inclusive.
    /// </summary>
    internal bool ContainsPoint(PointF point) {
        return point.X >= this.Bounds.Left && point.X <= this.Bounds.Right && point.Y >= this.Bounds.Top && point.Y <= this.Bounds.Bottom;
    }

    /// <summary>
    /// Returns a fresh list holding the four cached edges in corner order, so callers can remove
    /// items without touching the cache.
    /// </summary>
    internal SegmentList ToPolyline() {
        SegmentList list = new SegmentList();
        for (int i = 0; i < this.Segments.Length; i++) {
            list.Add(this.Segments[i]);
        }
        return list;
    }

    /// <summary>
    /// Example: first (0,0,10,10) and second (5,5,10,10) overlap by 5 by 5, and only second's
    /// corner (5,5) lies in first, so SplitAtPoint runs. When the overlap is MinSize or less, the
    /// method returns null.
    /// </summary>
    internal static HighlightShapeCollection Intersect(HighlightShape first, HighlightShape second) {
        HighlightShapeCollection result = null;
        RectangleF overlap = RectangleF.Intersect(first.Bounds, second.Bounds);

        if (overlap.Width > MinSize && overlap.Height > MinSize) {
            result = new HighlightShapeCollection();
            const int capacity = 4;
            ArrayList inside = new ArrayList(capacity);
            PointF[] points = second.Corners;
            for (int i = 0; i < 4; i++) {
                if (IsPointWithin(points[i], first)) {
                    inside.Add(points[i]);
                }
            }

            // With four corners inside, second lies wholly in first and the result stays an empty
            // collection. A count of three reaches the default branch and throws.
            switch (inside.Count) {
            case 0:
                result = Difference(first, second);
                break;
            case 1:
                result = SplitAtPoint(first, second, (PointF)inside[0]);
                break;
            case 2:
                // Two inside corners that sit on one of first's edges take the two-point split;
                // otherwise the corner split builds the piece from the edges that cross first.
                if (first.HitsSegment((PointF)inside[0])) {
                    result = SplitAtTwoPoints(first, second, (PointF)inside[0], (PointF)inside[1]);
                } else {
                    result = SplitAtCorners(first, second, (PointF)inside[0], (PointF)inside[1]);
                }
                break;
            case 4:
                break;
            default:
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
            }
        }

        RemoveEmpty(result);
        return result;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries still to be checked; pieces with zero
    /// width or height are dropped.
    /// </summary>
    private static void RemoveEmpty(HighlightShapeCollection shapes) {
        if (shapes == null) {
            return;
        }

        for (int i = shapes.Count - 1; i >= 0; i--) {
            if (shapes.GetItem(i).Bounds.Width == 0f || shapes.GetItem(i).Bounds.Height == 0f) {
                shapes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The code requires exactly one edge to remain in the list after both calls; any other count
    /// throws.
    /// </summary>
    private static HighlightShapeCollection SplitAtTwoPoints(HighlightShape first, HighlightShape second, PointF firstPoint, PointF secondPoint) {
        SegmentList remaining = second.ToPolyline();
        remaining.ContainsAll(second.SplitAt(firstPoint));
        remaining.ContainsAll(second.SplitAt(secondPoint));
        if (remaining.Count != 1) {
            throw new InvalidOperationException("");
        }

        // For a rectangle, two of first's edges differ in orientation from the remaining edge, so
        // their four endpoints fill the array.
        PointF[] points = new PointF[4];
        int index = 0;
        for (int i = 0; i < first.Segments.Length; i++) {
            if (remaining.GetItem(0).IsHorizontal == first.Segments[i].IsHorizontal) {
                continue;
            }
            points[index++] = first.Segments[i].StartPoint;
            points[index++] = first.Segments[i].EndPoint;
        }

        // The piece spans the remaining edge and whichever endpoint of first's perpendicular edges
        // lies nearest its start.
        HighlightShape piece = new HighlightShape(BoundingBox(remaining.GetItem(0).EndPoint, remaining.GetItem(0).StartPoint, FindNearest(remaining.GetItem(0).StartPoint, points)));
        piece.CopyFrom(second);
        HighlightShapeCollection result = new HighlightShapeCollection(1);
        result.Add(piece);
        return result;
    }

    /// <summary>
    /// Tests the corner against all four cached edges and stops at the first hit.
    /// </summary>
    internal bool HitsSegment(PointF point) {
        bool result = false;
        for (int i = 0; i < 4; i++) {
            if (this.Segments[i].ContainsPoint(point)) {
                result = true;
                break;
            }
        }
        return result;
    }

    internal static RectangleF BoundingBox(PointF first, PointF second, PointF third) {
        ArrayList points = new ArrayList(3);
        points.Add(first);
        points.Add(second);
        points.Add(third);
        return BoundingBox(points);
    }

    /// <summary>
    /// Horizontal edges add LeftPoint.Y, point.X and RightPoint.Y; vertical edges add TopPoint.X,
    /// point.Y and BottomPoint.X, in edge order. Example: bounds (0,0,10,10) and point (4,6) give
    /// coords 0,4,0,10,6,10,10,4,10,0,6,0. The quads are then (0,0)-(4,6), (4,0)-(10,6),
    /// (4,6)-(10,10) and (0,6)-(4,10).
    /// </summary>
    internal static HighlightShapeCollection SplitIntoQuads(HighlightShape shape, PointF point) {
        HighlightShapeCollection result = new HighlightShapeCollection(4);
        LineSegment[] edges = shape.Segments;
        float[] coords = new float[12];
        int index = 0;

        for (int i = 0; i < 4; i++) {
            if (edges[i].IsHorizontal) {
                coords[index++] = edges[i].LeftPoint.Y;
                coords[index++] = point.X;
                coords[index++] = edges[i].RightPoint.Y;
            } else {
                coords[index++] = edges[i].TopPoint.X;
                coords[index++] = point.Y;
                coords[index++] = edges[i].BottomPoint.X;
            }
        }

        result.Add(new HighlightShape(RectangleF.FromLTRB(coords[11], coords[0], coords[1], coords[10])));
        result.Add(new HighlightShape(RectangleF.FromLTRB(coords[1], coords[2], coords[3], coords[4])));
        result.Add(new HighlightShape(RectangleF.FromLTRB(coords[7], coords[4], coords[5], coords[6])));
        result.Add(new HighlightShape(RectangleF.FromLTRB(coords[9], coords[10], coords[7], coords[8])));

        // Each quad takes the colors of the shape being split.
        for (int i = 0; i < result.Count; i++) {
            result.GetItem(i).CopyFrom(shape);
        }
        return result;
    }

    /// <summary>
    /// Collects this region's edges that the line intersects. For a vertical line, each crossing
    /// takes the line's X and the hit edge's start Y; otherwise it takes the line's Y and the
    /// edge's start X. crossings is null when nothing is hit, so callers check hits.Count first.
    /// </summary>
    internal SegmentList BuildPath(LineSegment line, out PointF[] crossings) {
        SegmentList hits = new SegmentList();
        for (int i = 0; i < 4; i++) {
            if (this.Segments[i].Intersects(line)) {
                hits.Add(this.Segments[i]);
            }
        }

        if (hits.Count > 0) {
            crossings = new PointF[hits.Count];
        } else {
            crossings = null;
        }

        for (int i = 0; i < hits.Count; i++) {
            if (line.IsVertical) {
                crossings[i].X = line.StartPoint.X;
                crossings[i].Y = hits.GetItem(i).StartPoint.Y;
            } else {
                crossings[i].Y = line.StartPoint.Y;
                crossings[i].X = hits.GetItem(i).StartPoint.X;
            }
        }
        return hits;
    }

    /// <summary>
    /// Returns the first edge that has the same orientation flag but is not equal to the given
    /// edge, or null when none qualifies.
    /// </summary>
    internal LineSegment FindMatchingSegment(LineSegment segment) {
        LineSegment result = null;
        for (int i = 0; i < 4; i++) {
            if (!LineSegment.AreEqual(this.Segments[i], segment) && this.Segments[i].IsVertical == segment.IsVertical) {
                result = this.Segments[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the edge starting at the point, then the edge ending at it; either entry is null if
    /// the point is not exactly a corner.
    /// </summary>
    internal SegmentList SplitAt(PointF point) {
        SegmentList result = new SegmentList();
        LineSegment before;
        LineSegment after;
        this.GetAdjacentSegments(point, out before, out after);
        result.Add(before);
        result.Add(after);
        return result;
    }

    /// <summary>
    /// Coordinates are compared exactly, so the point must be one of this region's own Corners
    /// values, as it is when callers pass corners taken from the same shape.
    /// </summary>
    internal void GetAdjacentSegments(PointF point, out LineSegment before, out LineSegment after) {
        before = null;
        after = null;
        for (int pass = 0; pass <= 1; pass++) {
            for (int i = 0; i < 4; i++) {
                if (pass == 0) {
                    PointF start = this.Segments[i].StartPoint;
                    if (start.Y == point.Y && start.X == point.X) {
                        before = this.Segments[i];
                        break;
                    }
                } else {
                    PointF end = this.Segments[i].EndPoint;
                    if (end.Y == point.Y && end.X == point.X) {
                        after = this.Segments[i];
                        break;
                    }
                }
            }
        }
    }

    internal static bool IsPointWithin(PointF point, HighlightShape shape) {
        return point.X >= shape.Bounds.Left && point.X <= shape.Bounds.Right && point.Y >= shape.Bounds.Top && point.Y <= shape.Bounds.Bottom;
    }

    /// <summary>
    /// A Style check must come first; IsValidSource does this before construction.
    /// </summary>
    internal static Color GetSourceColor(PathShape source) {
        return source.Style.GetBrushType() == PsBrushType.Solid ? ((SolidBrush2)source.Style).CreateDefault().ToColor() : Color.Empty;
    }

    /// <summary>
    /// These are the conditions that ExtractBounds and GetSourceColor rely on when they read the
    /// first item of the first figure and its four points.
    /// </summary>
    internal static bool IsValidSource(PathShape source) {
        return source.Style != null
            && source.Style.GetBrushType() == PsBrushType.Solid
            && source.Options == null
            && source.IsClosed
            && source.GetCount() == 1
            && source.GetItem(0) is PathFigure2
            && ((PathFigure2)source.GetItem(0)).GetItem(0) is Polyline
            && ((Polyline)((PathFigure2)source.GetItem(0)).GetItem(0)).Points.Count == 4;
    }

    /// <summary>
    /// Each of the four edges, including the closing edge from point 3 back to point 0, must change
    /// exactly one axis beyond Tolerance, and consecutive edges must change different axes.
    /// Example: (0,0),(10,0),(10,5),(0,5) changes X, Y, X, Y and yields bounds (0,0,10,5). A
    /// diagonal or a repeated point gives RectangleF.Empty.
    /// </summary>
    internal static RectangleF ExtractBounds(PathShape source) {
        RectangleF result = RectangleF.Empty;
        PathFigure2 figure = source.GetItem(0) as PathFigure2;
        Polyline polyline = figure.GetItem(0) as Polyline;

        if (polyline == null || polyline.Points.Count != 4) {
            return result;
        }

        bool isRectangle = true;
        bool first = true;
        bool xChanged = false;
        bool yChanged = false;
        for (int i = 0; i < 4; i++) {
            int next = i != 3 ? i + 1 : 0;
            bool previousXChanged = xChanged;
            bool previousYChanged = yChanged;
            PointF current = (PointF)polyline.Points[i];
            PointF following = (PointF)polyline.Points[next];
            xChanged = !LayoutGeometry.IsNearlyEqualWithin(current.X, following.X, Tolerance);
            yChanged = !LayoutGeometry.IsNearlyEqualWithin(current.Y, following.Y, Tolerance);

            if (xChanged == yChanged) {
                isRectangle = false;
                break;
            }

            if (!first && ((previousXChanged && xChanged) || (previousYChanged && yChanged))) {
                isRectangle = false;
                break;
            }
            first = false;
        }

        if (isRectangle) {
            result = BoundingBox(polyline.Points);
        }
        return result;
    }

    /// <summary>
    /// An empty result is returned when first lies inside second; otherwise the number of crossed
    /// edges picks the builder.
    /// </summary>
    private static HighlightShapeCollection Difference(HighlightShape first, HighlightShape second) {
        if (first.ContainsShape(second)) {
            return new HighlightShapeCollection(0);
        }

        SegmentList crossing;
        SegmentList crossed;
        PointF[] points;
        byte kind = ClassifyOverlap(first, second, out crossing, out crossed, out points);
        return BuildPieces(kind, second, crossing, crossed, points);
    }

    /// <summary>
    /// Returns how many of second's edges cross first. crossing holds first's hit edges, crossed
    /// holds second's crossed edges, and points holds up to four crossing points. Slots that are
    /// not filled keep (0,0) and are still searched by FindNearest.
    /// </summary>
    private static byte ClassifyOverlap(HighlightShape first, HighlightShape second, out SegmentList crossing, out SegmentList crossed, out PointF[] points) {
        crossing = new SegmentList();
        crossed = new SegmentList();
        points = new PointF[4];
        int index = 0;
        byte count = 0;

        for (int i = 0; i < second.Segments.Length; i++) {
            PointF[] crossings;
            SegmentList hits = first.BuildPath(second.Segments[i], out crossings);
            if (hits.Count == 0) {
                continue;
            }

            crossed.Add(second.Segments[i]);
            count++;
            for (int j = 0; j < hits.Count; j++) {
                crossing.Add(hits.GetItem(j));
                points[index++] = crossings[j];
            }
        }
        return count;
    }

    private static HighlightShapeCollection BuildPieces(byte kind, HighlightShape shape, SegmentList crossing, SegmentList crossed, PointF[] points) {
        switch (kind) {
        case 1:
            return SplitAlongSegment(shape, crossing, crossed, points);
        case 2:
            return SplitBetweenSegments(shape, crossed, points);
        default:
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        }
    }

    /// <summary>
    /// After the two crossed edges are removed, two edges remain; each becomes a piece bounded by
    /// its ends and the crossing points nearest to them.
    /// </summary>
    private static HighlightShapeCollection SplitBetweenSegments(HighlightShape shape, SegmentList crossed, PointF[] points) {
        if (crossed.Count < 2) {
            throw new ArgumentOutOfRangeException("");
        }

        HighlightShapeCollection result = new HighlightShapeCollection();
        SegmentList remaining = shape.ToPolyline();
        remaining.Remove(crossed.GetItem(0));
        remaining.Remove(crossed.GetItem(1));
        for (int i = 0; i < 2; i++) {
            ArrayList corners = new ArrayList(4);
            corners.Add(remaining.GetItem(i).StartPoint);
            corners.Add(FindNearest(remaining.GetItem(i).StartPoint, points));
            corners.Add(remaining.GetItem(i).EndPoint);
            corners.Add(FindNearest(remaining.GetItem(i).EndPoint, points));
            HighlightShape piece = new HighlightShape(BoundingBox(corners));
            piece.CopyFrom(shape);
            result.Add(piece);
        }
        return result;
    }

    /// <summary>
    /// Returns PointF.Empty for an empty array; on a tie, the first candidate wins because the
    /// comparison is strict.
    /// </summary>
    private static PointF FindNearest(PointF point, PointF[] candidates) {
        PointF nearest = PointF.Empty;
        double best = double.PositiveInfinity;
        foreach (PointF candidate in candidates) {
            double distance = LayoutGeometry.GetDistance(point, candidate);
            if (distance < best) {
                nearest = candidate;
                best = distance;
            }
        }
        return nearest;
    }

    private static bool NearlyEqual(float first, float second) {
        return LayoutGeometry.IsNearlyEqualWithin(first, second, Tolerance);
    }

    /// <summary>
    /// Splits second into four quads at the corner and removes at most one quad, the last one found
    /// lying inside first.
    /// </summary>
    private static HighlightShapeCollection SplitAtPoint(HighlightShape first, HighlightShape second, PointF point) {
        HighlightShapeCollection result = SplitIntoQuads(second, point);
        for (int i = result.Count - 1; i >= 0; i--) {
            if (result.GetItem(i).ContainsShape(first)) {
                result.RemoveAt(i);
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// For each inside corner, the edge starting there is tried first and the edge ending there
    /// second. The far end of the crossing edge and its first crossing go into the box. If neither
    /// edge crosses first, the method throws.
    /// </summary>
    private static HighlightShapeCollection SplitAtCorners(HighlightShape first, HighlightShape second, PointF firstPoint, PointF secondPoint) {
        ArrayList points = new ArrayList(4);
        for (int i = 0; i <= 1; i++) {
            PointF corner = i == 0 ? firstPoint : secondPoint;
            LineSegment before;
            LineSegment after;
            second.GetAdjacentSegments(corner, out before, out after);
            PointF[] crossings;
            SegmentList hits = first.BuildPath(before, out crossings);
            if (hits.Count >= 1) {
                points.Add(before.StartPoint == corner ? before.EndPoint : before.StartPoint);
                points.Add(crossings[0]);
            } else {
                hits = first.BuildPath(after, out crossings);
                if (hits.Count < 1) {
                    throw new InvalidOperationException("");
                }
                points.Add(after.StartPoint == corner ? after.EndPoint : after.StartPoint);
                points.Add(crossings[0]);
            }
        }

        HighlightShape piece = new HighlightShape(BoundingBox(points));
        piece.CopyFrom(second);
        HighlightShapeCollection result = new HighlightShapeCollection();
        result.Add(piece);
        return result;
    }

    /// <summary>
    /// The four edge offsets are combined by NumericHelper.Aggregate, and the match holds when the
    /// result is below MinSize.
    /// </summary>
    private static bool IsCloseMatch(RectangleF first, RectangleF second, out double distance) {
        ArrayList differences = new ArrayList(4);
        differences.Add((double)Math.Abs(first.Left - second.Left));
        differences.Add((double)Math.Abs(first.Right - second.Right));
        differences.Add((double)Math.Abs(first.Top - second.Top));
        differences.Add((double)Math.Abs(first.Bottom - second.Bottom));
        distance = NumericHelper.Aggregate(differences);
        return distance < MinSize;
    }

    /// <summary>
    /// Takes the minimum and maximum X and Y over the points and needs at least three of them.
    /// Example: (1,5), (4,2) and (3,7) give left 1, top 2, right 4 and bottom 7.
    /// </summary>
    private static RectangleF BoundingBox(ArrayList points) {
        if (points.Count < 3) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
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
}
