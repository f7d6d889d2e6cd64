/*
 * Models an axis-aligned rectangle with optional fill and stroke colors, which can be drawn,
 * compared within a small tolerance and cut into smaller rectangles. A shape's bounds come from a
 * rectangle, a page size, another shape or a canvas whose single path holds four axis-aligned
 * points. Intersect is the main entry: it counts how many corners of the second shape fall inside
 * the first and sends the pair to Subtract, CutAtCorner, SplitByEdge or CutAtTwoCorners. Those
 * helpers build their pieces from bounding boxes of chosen points and copy colors from the source
 * shape. Corners and Segments are built lazily from Bounds and then cached.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class RectangleShape : PageBase
{
    #region Fields & Consts

    /// <summary>
    /// Closeness margin used by AlmostEqual for edge comparisons and by GetRectangle to decide
    /// whether a coordinate changed between two path points.
    /// </summary>
    private const float Tolerance = 0.01f;

    /// <summary>
    /// Lower limit on size: Intersect needs an overlap wider and taller than this, and IsThin
    /// reports shapes whose width or height is at or below it.
    /// </summary>
    internal const float MinimumSize = 3f;

    /// <summary>
    /// Four edges cached by the Segments property; null until first read.
    /// </summary>
    private LineSegment2[] m_Segments;

    /// <summary>
    /// Four corners cached by the Corners property in the order top-left, top-right, bottom-right,
    /// bottom-left.
    /// </summary>
    private PointF[] m_Corners = null;

    private ShapeFormat m_Format;

    private RectangleF m_Bounds;

    private bool m_HasStrokeColor;

    private bool m_HasFillColor;

    /// <summary>
    /// Has no property setter; TryCreateBorder writes it directly on the border it creates.
    /// </summary>
    private float m_StrokeWidth;

    private Color m_StrokeColor = Color.Empty;

    private Color m_FillColor = Color.Empty;

    #endregion

    #region Constructor/Initializer

    /// <summary>
    /// Bounds stay RectangleF.Empty when the canvas path is not a four-point axis-aligned loop, and
    /// the fill flag is set only when the canvas has a solid fill color.
    /// </summary>
    internal RectangleShape(Canvas2 canvas)
    {
        this.m_Bounds = GetRectangle(canvas);
        this.m_FillColor = GetFillColor(canvas);
        if (this.m_FillColor != Color.Empty)
        {
            m_HasFillColor = true;
        }
    }

    internal RectangleShape(RectangleF rect)
    {
        this.m_Bounds = rect;
    }

    /// <summary>
    /// Covers the whole layout area from the origin with a white fill and no stroke.
    /// </summary>
    internal RectangleShape(LayoutContext2 context)
    {
        this.m_Bounds = new RectangleF(
            0, 0,
            context.GetWidth(),
            context.GetHeight());

        this.m_HasFillColor = true;
        this.m_FillColor = Color.White;
    }

    /// <summary>
    /// CopyFrom copies only the colors and their flags, so the stroke width keeps its default of
    /// zero.
    /// </summary>
    internal RectangleShape(RectangleShape template)
    {
        CopyFrom(template);
        this.m_Bounds = template.m_Bounds;
        this.m_Format = template.Format;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Bounds returns a copy of the struct, so shifting drawBounds by the offset leaves m_Bounds
    /// untouched. The fill is painted before the border so the border stays visible, and both GDI
    /// objects are disposed in finally even if a draw call throws.
    /// </summary>
    internal override void Draw(Graphics g, PointF offset)
    {
        SolidBrush fillBrush = null;
        Pen borderPen = null;
        try
        {
            RectangleF drawBounds = Bounds;

            drawBounds.X -= offset.X;
            drawBounds.Y -= offset.Y;
            if (HasFillColor)
            {
                fillBrush = new SolidBrush(FillColor);
                g.FillRectangle(fillBrush, drawBounds);
            }

            if (HasStrokeColor)
            {
                borderPen = new Pen(StrokeColor, StrokeWidth);
                ShapePainter.DrawRectangle(g, borderPen, drawBounds);
            }
        }
        finally
        {
            if (fillBrush != null)
                fillBrush.Dispose();
            if (borderPen != null)
                borderPen.Dispose();
        }
    }

    /// <summary>
    /// Copies colors and their presence flags but not bounds, format or stroke width; the split
    /// helpers call this so each piece keeps the source shape's look.
    /// </summary>
    internal void CopyFrom(RectangleShape template)
    {
        this.m_FillColor = template.FillColor;
        this.m_HasFillColor = template.HasFillColor;
        this.m_StrokeColor = template.StrokeColor;
        this.m_HasStrokeColor = template.HasStrokeColor;
    }

    #region Equality
    public override bool Equals(object obj)
    {
        RectangleShape other = obj as RectangleShape;
        bool isEqual = false;
        // The null test goes through AreNotEqual, which calls other.Equals(null); that call
        // returns false, so a non-null other passes on to the edge checks. Edges match within
        // Tolerance, and then stroke and fill colors are compared; format and stroke width take no
        // part.
        if (!AreNotEqual(other, null))
            isEqual = false;
        else if (!AlmostEqual(Bounds.Left, other.Bounds.Left))
            isEqual = false;
        else if (!AlmostEqual(Bounds.Right, other.Bounds.Right))
            isEqual = false;
        else if (!AlmostEqual(Bounds.Top, other.Bounds.Top))
            isEqual = false;
        else if (!AlmostEqual(Bounds.Bottom, other.Bounds.Bottom))
            isEqual = false;
        else if (!ShapePainter.ColorsEqual(StrokeColor, other.StrokeColor))
            isEqual = false;
        else
            isEqual = ShapePainter.ColorsEqual(FillColor, other.FillColor);
        return isEqual;
    }

    public override int GetHashCode2()
    {
        return m_Bounds.GetHashCode() ^ StrokeColor.GetHashCode() ^ FillColor.GetHashCode();
    }

    /// <summary>
    /// The object casts compare references, so two nulls count as equal and a null first argument
    /// never calls Equals.
    /// </summary>
    public static bool AreEqual(RectangleShape mark1, RectangleShape mark2)
    {
        if ((object)mark1 != null)
            return mark1.Equals(mark2);
        else
            return ((object)mark2 == null);
    }

    public static bool AreNotEqual(RectangleShape mark1, RectangleShape mark2)
    {
        return !AreEqual(mark1, mark2);
    }
    #endregion

    #region Border/Containment
    /// <summary>
    /// A border is built only when Format is set and the shape's edges lie within an average of 3
    /// units of Format's edges. For example, edge gaps of 1, 1, 2 and 2 average 1.5, which becomes
    /// the border's stroke width, with Format's fill as the stroke color and this shape's fill kept
    /// inside.
    /// </summary>
    internal bool TryCreateBorder(out RectangleShape border)
    {
        double distance;
        bool created = false;
        border = null;
        if (AreNotEqual((RectangleShape)Format, null) && IsClose(Bounds, Format.Bounds, out distance))
        {
            border = new RectangleShape((RectangleShape)Format);
            border.m_StrokeWidth = (float)distance;
            border.StrokeColor = Format.FillColor;
            border.FillColor = FillColor;
            created = true;
        }
        return created;
    }

    /// <summary>
    /// Returns true when the union with other's bounds equals other's bounds exactly, that is when
    /// this shape lies within other; no tolerance is applied.
    /// </summary>
    internal bool ContainsShape(RectangleShape other)
    {
        return RectangleF.Union(Bounds, other.Bounds) == other.Bounds;
    }

    internal bool ContainsPoint(PointF point)
    {
        return point.X >= Bounds.Left
            && point.X <= Bounds.Right
            && point.Y >= Bounds.Top
            && point.Y <= Bounds.Bottom;
    }

    /// <summary>
    /// Builds a new list on each call from the cached Segments, so removing entries from it leaves
    /// the shape's segments intact.
    /// </summary>
    internal SegmentList ToSegmentPath()
    {
        SegmentList list = new SegmentList();
        for (int i = 0; i < Segments.Length; i++)
        {
            list.AddSegment(Segments[i]);
        }
        return list;
    }
    #endregion

    #region Intersection
    /// <summary>
    /// Returns null when the overlap is at most MinimumSize in either direction. With four corners
    /// of second inside first the result stays an empty collection, and three corners throw. Corner
    /// tests include the boundary, so a corner lying on first's edge counts as inside.
    /// </summary>
    internal static ShapeCollection Intersect(RectangleShape first, RectangleShape second)
    {
        ShapeCollection result = null;
        RectangleF overlap = RectangleF.Intersect(first.Bounds, second.Bounds);
        if (overlap.Width > MinimumSize && overlap.Height > MinimumSize)
        {
            result = new ShapeCollection();
            ArrayList insideCorners = new ArrayList(4);
            PointF[] corners = second.Corners;
            for (int i = 0; i < 4; i++)
            {
                if (IsInside(corners[i], first))
                    insideCorners.Add(corners[i]);
            }
            switch (insideCorners.Count)
            {
                case 0:
                    result = Subtract(first, second);
                    break;
                case 1:
                    result = CutAtCorner(first, second, (PointF)insideCorners[0]);
                    break;
                case 2:
                    // With two corners inside, the split depends on whether the first of them lies
                    // on one of first's edges.
                    if (first.IsOnEdge((PointF)insideCorners[0]))
                        result = SplitByEdge(first, second, (PointF)insideCorners[0], (PointF)insideCorners[1]);
                    else
                        result = CutAtTwoCorners(first, second, (PointF)insideCorners[0], (PointF)insideCorners[1]);
                    break;
                case 4:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("");
            }
        }
        RemoveEmptyShapes(result);
        return result;
    }

    /// <summary>
    /// Walks backward so RemoveAt does not shift the indices still to be visited; zero width or
    /// height is tested exactly.
    /// </summary>
    private static void RemoveEmptyShapes(ShapeCollection shapes)
    {
        if (shapes == null)
            return;
        for (int i = shapes.Count() - 1; i >= 0; i--)
        {
            if (shapes.GetShape(i).Bounds.Width == 0f || shapes.GetShape(i).Bounds.Height == 0f)
                shapes.RemoveAt(i);
        }
    }

    /// <summary>
    /// Trims second's edge path with the segments that meet at each corner and requires exactly one
    /// segment to remain. It then collects the endpoints of first's edges that run across that
    /// segment's direction and spans a rectangle from the segment's two ends and the collected
    /// point nearest its start.
    /// </summary>
    private static ShapeCollection SplitByEdge(RectangleShape first, RectangleShape second, PointF point1, PointF point2)
    {
        SegmentList path = second.ToSegmentPath();
        path.IntersectsWith(second.SplitAt(point1));
        path.IntersectsWith(second.SplitAt(point2));
        if (path.ItemCount() != 1)
            throw new InvalidOperationException("");

        PointF[] crossPoints = new PointF[4];
        int count = 0;
        for (int i = 0; i < first.Segments.Length; i++)
        {
            if (path.SegmentAt(0).IsHorizontal() == first.Segments[i].IsHorizontal())
                continue;
            crossPoints[count++] = first.Segments[i].StartPoint;
            crossPoints[count++] = first.Segments[i].EndPoint;
        }

        RectangleShape shape = new RectangleShape(FromPoints(
            path.SegmentAt(0).EndPoint,
            path.SegmentAt(0).StartPoint,
            FindNearest(path.SegmentAt(0).StartPoint, crossPoints)));
        shape.CopyFrom(second);
        ShapeCollection shapes = new ShapeCollection(1);
        shapes.Add(shape);
        return shapes;
    }

    internal bool IsOnEdge(PointF point)
    {
        bool isOnEdge = false;
        for (int i = 0; i < 4; i++)
        {
            if (Segments[i].Contains(point))
            {
                isOnEdge = true;
                break;
            }
        }
        return isOnEdge;
    }

    /// <summary>
    /// Returns the bounding box of the three points.
    /// </summary>
    internal static RectangleF FromPoints(PointF point1, PointF point2, PointF point3)
    {
        ArrayList points = new ArrayList(3);
        points.Add(point1);
        points.Add(point2);
        points.Add(point3);
        return FromPoints(points);
    }

    /// <summary>
    /// The twelve slots hold three values per edge: for a horizontal edge its y, point.X and its y
    /// again; for a vertical edge its x, point.Y and its x again. With the top, right, bottom, left
    /// order that Segments builds, the four rectangles are the quadrants meeting at point; bounds
    /// 0,0 to 10,10 split at (4,6) give (0,0)-(4,6), (4,0)-(10,6), (4,6)-(10,10) and (0,6)-(4,10).
    /// </summary>
    internal static ShapeCollection SplitAround(RectangleShape shape, PointF point)
    {
        ShapeCollection shapes = new ShapeCollection(4);
        LineSegment2[] segments = shape.Segments;
        float[] values = new float[12];
        int index = 0;
        for (int i = 0; i < 4; i++)
        {
            if (segments[i].IsHorizontal())
            {
                values[index++] = segments[i].MinXPoint().Y;
                values[index++] = point.X;
                values[index++] = segments[i].MaxXPoint().Y;
            }
            else
            {
                values[index++] = segments[i].MinYPoint().X;
                values[index++] = point.Y;
                values[index++] = segments[i].MaxYPoint().X;
            }
        }
        shapes.Add(new RectangleShape(RectangleF.FromLTRB(values[11], values[0], values[1], values[10])));
        shapes.Add(new RectangleShape(RectangleF.FromLTRB(values[1], values[2], values[3], values[4])));
        shapes.Add(new RectangleShape(RectangleF.FromLTRB(values[7], values[4], values[5], values[6])));
        shapes.Add(new RectangleShape(RectangleF.FromLTRB(values[9], values[10], values[7], values[8])));
        for (int i = 0; i < shapes.Count(); i++)
        {
            shapes.GetShape(i).CopyFrom(shape);
        }
        return shapes;
    }

    /// <summary>
    /// Crossing points pair the given segment's fixed coordinate with the start coordinate of each
    /// edge it overlaps: a vertical segment keeps its X and takes the edge's start Y. points is
    /// null when no edge overlaps.
    /// </summary>
    internal SegmentList FindCrossings(LineSegment2 segment, out PointF[] points)
    {
        SegmentList crossed = new SegmentList();
        for (int i = 0; i < 4; i++)
        {
            if (Segments[i].Overlaps(segment))
                crossed.AddSegment(Segments[i]);
        }
        points = crossed.ItemCount() > 0 ? new PointF[crossed.ItemCount()] : null;
        for (int i = 0; i < crossed.ItemCount(); i++)
        {
            if (segment.IsVertical())
            {
                points[i].X = segment.StartPoint.X;
                points[i].Y = crossed.SegmentAt(i).StartPoint.Y;
            }
            else
            {
                points[i].Y = segment.StartPoint.Y;
                points[i].X = crossed.SegmentAt(i).StartPoint.X;
            }
        }
        return crossed;
    }

    /// <summary>
    /// Returns the first other edge of the same orientation, or null when there is none.
    /// </summary>
    internal LineSegment2 FindOpposite(LineSegment2 segment)
    {
        LineSegment2 opposite = null;
        for (int i = 0; i < 4; i++)
        {
            if (LineSegment2.IsEqualTo(Segments[i], segment))
                continue;
            if (Segments[i].IsVertical() != segment.IsVertical())
                continue;
            opposite = Segments[i];
            break;
        }
        return opposite;
    }

    /// <summary>
    /// The returned list holds the edge starting at point followed by the edge ending there.
    /// </summary>
    internal SegmentList SplitAt(PointF point)
    {
        SegmentList list = new SegmentList();
        LineSegment2 first;
        LineSegment2 second;
        this.GetAdjacentSegments(point, out first, out second);
        list.AddSegment(first);
        list.AddSegment(second);
        return list;
    }

    /// <summary>
    /// Coordinates are matched exactly, so point must be one of the corners; an output stays null
    /// when no edge starts or ends there.
    /// </summary>
    internal void GetAdjacentSegments(PointF point, out LineSegment2 first, out LineSegment2 second)
    {
        first = null;
        second = null;
        for (int i = 0; i < 4; i++)
        {
            if (Segments[i].StartPoint.Y == point.Y && Segments[i].StartPoint.X == point.X)
            {
                first = Segments[i];
                break;
            }
        }
        for (int i = 0; i < 4; i++)
        {
            if (Segments[i].EndPoint.Y == point.Y && Segments[i].EndPoint.X == point.X)
            {
                second = Segments[i];
                break;
            }
        }
    }

    /// <summary>
    /// Boundary points count as inside, matching ContainsPoint.
    /// </summary>
    internal static bool IsInside(PointF point, RectangleShape shape)
    {
        return point.X >= shape.Bounds.Left
            && point.X <= shape.Bounds.Right
            && point.Y >= shape.Bounds.Top
            && point.Y <= shape.Bounds.Bottom;
    }
    #endregion

    #region Canvas
    /// <summary>
    /// Any non-solid fill kind yields Color.Empty, which the canvas constructor reads as no fill.
    /// </summary>
    internal static Color GetFillColor(Canvas2 canvas)
    {
        if (canvas.GetFill().GetKind() == FillKind.Solid)
        {
            return ((BrushElement)canvas.GetFill()).GetBrush().GetColor();
        }
        return Color.Empty;
    }

    /// <summary>
    /// Accepts only a solid fill without a pen on a closed path whose single child group starts
    /// with a four-point path; GetRectangle and the canvas constructor then read that same path.
    /// </summary>
    internal static bool IsRectangleFill(Canvas2 canvas)
    {
        if (canvas.GetFill() == null)
            return false;
        if (canvas.GetFill().GetKind() != FillKind.Solid)
            return false;
        if (canvas.GetPen() != null)
            return false;
        if (!canvas.IsClosedPath())
            return false;
        if (canvas.ChildCount() != 1)
            return false;
        if (!(canvas.GetChild(0) is ElementGroup))
            return false;
        if (!(((ElementGroup)canvas.GetChild(0)).GetChild(0) is PointPath))
            return false;
        return ((PointPath)((ElementGroup)canvas.GetChild(0)).GetChild(0)).GetPoints().Count == 4;
    }

    internal static RectangleF GetRectangle(Canvas2 canvas)
    {
        RectangleF rect = RectangleF.Empty;
        ElementGroup group = canvas.GetChild(0) as ElementGroup;
        PointPath path = group.GetChild(0) as PointPath;
        if (path != null && path.GetPoints().Count == 4)
        {
            bool isRectangle = true;
            bool isFirst = true;
            bool changesX = false;
            bool changesY = false;
            // Each edge, including the closing one from the fourth point back to the first, must
            // move along exactly one axis. From the second edge on, it must also switch axis from
            // the one before. For example (0,0), (10,0), (10,5), (0,5) alternates X, Y, X, Y and
            // passes, while a third point at (20,0) fails on the second edge.
            for (int i = 0; i < 4; i++)
            {
                int next = i == 3 ? 0 : i + 1;
                bool previousChangesX = changesX;
                bool previousChangesY = changesY;
                PointF current = (PointF)path.GetPoints()[i];
                PointF following = (PointF)path.GetPoints()[next];
                changesX = !FloatMath.AreClose(current.X, following.X, Tolerance);
                changesY = !FloatMath.AreClose(current.Y, following.Y, Tolerance);
                if (changesX == changesY)
                {
                    isRectangle = false;
                    break;
                }
                if (!isFirst && ((previousChangesX && changesX) || (previousChangesY && changesY)))
                {
                    isRectangle = false;
                    break;
                }
                isFirst = false;
            }
            if (isRectangle)
                rect = FromPoints(path.GetPoints());
        }
        return rect;
    }
    #endregion

    #region Subtraction
    /// <summary>
    /// An empty collection is returned when first's bounds lie within second's; otherwise the
    /// result depends on how many of second's edges cross first's edges.
    /// </summary>
    private static ShapeCollection Subtract(RectangleShape first, RectangleShape second)
    {
        if (first.ContainsShape(second))
            return new ShapeCollection(0);

        SegmentList crossed;
        SegmentList crossing;
        PointF[] points;
        byte crossingCount = CollectCrossings(first, second, out crossed, out crossing, out points);
        return SplitByCrossings(crossingCount, second, crossed, crossing, points);
    }

    /// <summary>
    /// crossingCount counts edges of second that overlap at least one edge of first. Each
    /// overlapped edge of first goes into crossed, and its crossing point goes into points in the
    /// same order.
    /// </summary>
    private static byte CollectCrossings(RectangleShape first, RectangleShape second, out SegmentList crossed, out SegmentList crossing, out PointF[] points)
    {
        crossed = new SegmentList();
        crossing = new SegmentList();
        points = new PointF[4];
        int pointCount = 0;
        byte crossingCount = 0;
        for (int i = 0; i < second.Segments.Length; i++)
        {
            PointF[] segmentPoints;
            SegmentList found = first.FindCrossings(second.Segments[i], out segmentPoints);
            if (found.ItemCount() == 0)
                continue;
            crossing.AddSegment(second.Segments[i]);
            crossingCount++;
            for (int j = 0; j < found.ItemCount(); j++)
            {
                crossed.AddSegment(found.SegmentAt(j));
                points[pointCount++] = segmentPoints[j];
            }
        }
        return crossingCount;
    }

    /// <summary>
    /// Only one or two crossing edges can be split; any other count throws.
    /// </summary>
    private static ShapeCollection SplitByCrossings(byte crossingCount, RectangleShape shape, SegmentList crossed, SegmentList crossing, PointF[] points)
    {
        ShapeCollection shapes;
        switch (crossingCount)
        {
            case 1:
                shapes = SplitByOneCrossing(shape, crossed, crossing, points);
                break;
            case 2:
                shapes = SplitByTwoCrossings(shape, crossing, points);
                break;
            default:
                throw new InvalidOperationException("");
        }
        return shapes;
    }

    /// <summary>
    /// Removing the two crossing edges leaves two edges of the shape. Each piece is the bounding
    /// box of one remaining edge's endpoints and the crossing point nearest to each endpoint.
    /// </summary>
    private static ShapeCollection SplitByTwoCrossings(RectangleShape shape, SegmentList crossing, PointF[] points)
    {
        if (crossing.ItemCount() < 2)
            throw new ArgumentOutOfRangeException("");

        ShapeCollection shapes = new ShapeCollection();
        SegmentList path = shape.ToSegmentPath();
        path.RemoveSegment(crossing.SegmentAt(0));
        path.RemoveSegment(crossing.SegmentAt(1));
        for (int i = 0; i < 2; i++)
        {
            ArrayList allPoints = new ArrayList(4);
            allPoints.Add(path.SegmentAt(i).StartPoint);
            allPoints.Add(FindNearest(path.SegmentAt(i).StartPoint, points));
            allPoints.Add(path.SegmentAt(i).EndPoint);
            allPoints.Add(FindNearest(path.SegmentAt(i).EndPoint, points));
            RectangleShape piece = new RectangleShape(FromPoints(allPoints));
            piece.CopyFrom(shape);
            shapes.Add(piece);
        }
        return shapes;
    }

    /// <summary>
    /// Ties keep the earlier candidate because the comparison is strict; an empty array yields
    /// PointF.Empty.
    /// </summary>
    private static PointF FindNearest(PointF point, PointF[] candidates)
    {
        PointF nearest = PointF.Empty;
        double minDistance = double.PositiveInfinity;
        foreach (PointF candidate in candidates)
        {
            double distance = FloatMath.Distance(point, candidate);
            if (distance < minDistance)
            {
                nearest = candidate;
                minDistance = distance;
            }
        }
        return nearest;
    }
    #endregion

    #region Helpers
    private static bool AlmostEqual(float first, float second)
    {
        return FloatMath.AreClose(first, second, Tolerance);
    }

    /// <summary>
    /// The shape is cut into quadrants at the corner inside first. The quadrant lying within first
    /// is removed, at most once, leaving the parts outside it.
    /// </summary>
    private static ShapeCollection CutAtCorner(RectangleShape first, RectangleShape second, PointF corner)
    {
        ShapeCollection shapes = SplitAround(second, corner);
        for (int i = shapes.Count() - 1; i >= 0; i--)
        {
            if (shapes.GetShape(i).ContainsShape(first))
            {
                shapes.RemoveAt(i);
                break;
            }
        }
        return shapes;
    }

    private static ShapeCollection CutAtTwoCorners(RectangleShape first, RectangleShape second, PointF corner1, PointF corner2)
    {
        ArrayList allPoints = new ArrayList(4);
        // For each corner, the edge starting there is tried first and the edge ending there only
        // when the first edge crosses nothing; the far end of that edge and its first crossing
        // point are kept. The four gathered points set the single resulting rectangle.
        for (int i = 0; i <= 1; i++)
        {
            PointF corner = i == 0 ? corner1 : corner2;
            LineSegment2 startSegment;
            LineSegment2 endSegment;
            PointF[] crossPoints;
            second.GetAdjacentSegments(corner, out startSegment, out endSegment);
            SegmentList crossed = first.FindCrossings(startSegment, out crossPoints);
            if (crossed.ItemCount() >= 1)
            {
                allPoints.Add(startSegment.StartPoint == corner ? startSegment.EndPoint : startSegment.StartPoint);
                allPoints.Add(crossPoints[0]);
            }
            else
            {
                crossed = first.FindCrossings(endSegment, out crossPoints);
                if (crossed.ItemCount() < 1)
                    throw new InvalidOperationException("");
                allPoints.Add(endSegment.StartPoint == corner ? endSegment.EndPoint : endSegment.StartPoint);
                allPoints.Add(crossPoints[0]);
            }
        }

        RectangleShape shape = new RectangleShape(FromPoints(allPoints));
        shape.CopyFrom(second);
        ShapeCollection shapes = new ShapeCollection();
        shapes.Add(shape);
        return shapes;
    }

    /// <summary>
    /// distance is the mean of the four absolute edge differences, and the shapes count as close
    /// when it is below 3.
    /// </summary>
    private static bool IsClose(RectangleF rect1, RectangleF rect2, out double distance)
    {
        ArrayList distances = new ArrayList(4);
        distances.Add((double)Math.Abs(rect1.Left - rect2.Left));
        distances.Add((double)Math.Abs(rect1.Right - rect2.Right));
        distances.Add((double)Math.Abs(rect1.Top - rect2.Top));
        distances.Add((double)Math.Abs(rect1.Bottom - rect2.Bottom));
        distance = StatisticsUtil.Average(distances);
        return distance < 3d;
    }

    /// <summary>
    /// Fewer than three points throw; otherwise the result is the min and max of the X and Y
    /// values, so (0,0), (5,2) and (3,7) give left 0, top 0, right 5 and bottom 7.
    /// </summary>
    private static RectangleF FromPoints(ArrayList points)
    {
        float left;
        float right;
        float top;
        float bottom;
        if (points.Count >= 3)
        {
            left = float.PositiveInfinity;
            right = float.NegativeInfinity;
            top = float.PositiveInfinity;
            bottom = float.NegativeInfinity;
            for (int i = 0; i < points.Count; i++)
            {
                PointF p = (PointF)points[i];
                if (p.X < left)
                    left = p.X;
                if (p.X > right)
                    right = p.X;
                if (p.Y < top)
                    top = p.Y;
                if (p.Y > bottom)
                    bottom = p.Y;
            }
            return RectangleF.FromLTRB(left, top, right, bottom);
        }
        else
        {
            throw new ArgumentOutOfRangeException("PdfAnnot_VexMark_FromPoints");
        }
    }
    #endregion

    #region Properties
    internal RectangleF Bounds
    {
        get
        {
            return m_Bounds;
        }
    }

    /// <summary>
    /// Setting a color also sets HasFillColor, even for Color.Empty.
    /// </summary>
    internal Color FillColor
    {
        get
        {
            return m_FillColor;
        }
        set
        {
            m_FillColor = value;
            m_HasFillColor = true;
        }
    }

    /// <summary>
    /// Setting a color also sets HasStrokeColor. Segments already cached keep the stroke color they
    /// were built with.
    /// </summary>
    internal Color StrokeColor
    {
        get
        {
            return m_StrokeColor;
        }
        set
        {
            m_StrokeColor = value;
            m_HasStrokeColor = true;
        }
    }

    internal bool HasStrokeColor
    {
        get
        {
            return m_HasStrokeColor;
        }
    }

    internal bool HasFillColor
    {
        get
        {
            return m_HasFillColor;
        }
    }

    internal virtual bool IsComposite
    {
        get
        {
            return false;
        }
    }

    internal ShapeFormat Format
    {
        get
        {
            return m_Format;
        }
        set
        {
            m_Format = value;
        }
    }

    /// <summary>
    /// Built from Bounds on first read and not rebuilt afterward.
    /// </summary>
    internal PointF[] Corners
    {
        get
        {
            if (m_Corners == null)
            {
                m_Corners = new PointF[4];
                m_Corners[0].X = Bounds.Left;
                m_Corners[0].Y = Bounds.Top;
                m_Corners[1].X = Bounds.Right;
                m_Corners[1].Y = Bounds.Top;
                m_Corners[2].X = Bounds.Right;
                m_Corners[2].Y = Bounds.Bottom;
                m_Corners[3].X = Bounds.Left;
                m_Corners[3].Y = Bounds.Bottom;
            }
            return m_Corners;
        }
    }

    /// <summary>
    /// Composite shapes are never thin; otherwise a width or height of MinimumSize or less counts.
    /// </summary>
    internal bool IsThin
    {
        get
        {
            if (IsComposite)
                return false;
            if (Bounds.Width <= MinimumSize)
                return true;
            return Bounds.Height <= MinimumSize;
        }
    }

    /// <summary>
    /// Reduces the shape to a center line along its longer side, with the shorter side as
    /// thickness; bounds at (10,20) sized 100 by 4 give a line from (10,22) to (110,22) with
    /// thickness 4. Squares take the vertical branch.
    /// </summary>
    internal LineSegment2 ToSegment
    {
        get
        {
            PointF start = Bounds.Location;
            PointF end;
            float thickness;
            if (Bounds.Width > Bounds.Height)
            {
                thickness = Bounds.Height;
                start.Y += thickness / 2f;
                end = new PointF(Bounds.Right, start.Y);
            }
            else
            {
                thickness = Bounds.Width;
                start.X += thickness / 2f;
                end = new PointF(start.X, Bounds.Bottom);
            }
            LineSegment2 segment = new LineSegment2(start, end);
            segment.Color = FillColor;
            segment.Layer = Layer;
            segment.Thickness = thickness;
            return segment;
        }
    }

    internal float StrokeWidth
    {
        get
        {
            return m_StrokeWidth;
        }
    }

    /// <summary>
    /// Each edge runs from one corner to the next, wrapping to the first, and copies the stroke
    /// color, width and layer at the time of first read.
    /// </summary>
    internal LineSegment2[] Segments
    {
        get
        {
            if (m_Segments == null)
            {
                int count = 4;
                m_Segments = new LineSegment2[count];
                for (int i = 0; i < count; i++)
                {
                    int next = i < count - 1 ? i + 1 : 0;
                    m_Segments[i] = new LineSegment2(Corners[i], Corners[next]);
                    m_Segments[i].Color = StrokeColor;
                    m_Segments[i].Thickness = StrokeWidth;
                    m_Segments[i].Layer = Layer;
                }
            }
            return m_Segments;
        }
    }
    #endregion
    #endregion
}
