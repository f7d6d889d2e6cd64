/*
 * Models an axis-aligned rectangle with an optional fill and outline. It can be built from a chart
 * path, a plain rectangle, a container's size or another shape, and it paints itself onto a
 * Graphics with an offset. Corners and sides are computed on first use and cached, and the
 * geometric queries (crossings, the sides at a corner, quadrant splits) all work over those four
 * cached sides. IntersectShapes is the entry point for splitting: it counts how many corners of
 * the second shape lie inside the first and hands that case to a helper. Each helper builds new
 * pieces as bounding boxes of chosen points and gives them the second shape's colours. ReadBounds
 * and IsSupportedNode inspect a ChartBuilder's path to decide whether it forms a four-point
 * rectangle.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// A rectangular shape with an optional fill and outline, which can be painted,
/// compared and split against other rectangular shapes.
/// </summary>
internal partial class BoundedShape : ChainBase
{
    #region fields

    /// <summary>
    /// IsNear passes this to FloatHelper.akoz for each edge in Equals, and ReadBounds passes it
    /// when deciding whether a side changes X or Y.
    /// </summary>
    private const float Tolerance = 0.01f;
    /// <summary>
    /// Serves as three thresholds: IsTiny treats a side of 3 or less as tiny, IntersectShapes
    /// splits only when the overlap exceeds 3 in both directions, and IsCloseTo needs a result
    /// below 3.
    /// </summary>
    internal const float MinimumSize = 3f;

    /// <summary>
    /// Built by GetSegments on first use with the pen colour and stroke width of that moment, so
    /// later style changes do not reach sides already built.
    /// </summary>
    private LineSegment[] segments;
    /// <summary>
    /// Filled once by ComputeCorners and then reused as is, so it reflects the bounds at the first
    /// call.
    /// </summary>
    private PointF[] corners;
    private ShapeContainer parent;
    private RectangleF bounds;
    private bool hasPen;
    private bool hasFill;
    /// <summary>
    /// Starts at zero; TryCreateFrame gives the frame it builds the measured distance. Draw uses it
    /// as the pen width and GetSegments gives it to each side.
    /// </summary>
    private float strokeWidth;
    private Color penColor = Color.Empty;
    private Color fillColor = Color.Empty;

    #endregion

    #region constructors

    /// <summary>
    /// Reads bounds with ReadBounds and the colour with ReadColor. The fill flag is set only when
    /// that colour is not Color.Empty, so such a path gives a shape with neither fill nor pen.
    /// </summary>
    internal BoundedShape(ChartBuilder builder)
    {
        this.bounds = ReadBounds(builder);
        this.fillColor = ReadColor(builder);
        if (this.fillColor != Color.Empty)
        {
            this.hasFill = true;
        }
    }

    /// <summary>
    /// Sets only the bounds: no fill, no pen, zero stroke width and no parent.
    /// </summary>
    internal BoundedShape(RectangleF bounds)
    {
        this.bounds = bounds;
    }

    /// <summary>
    /// Takes the width and height from container.ytp() and container.ytq(), placed at the origin,
    /// with a white fill and no pen.
    /// </summary>
    internal BoundedShape(IContainer container)
    {
        this.bounds = new RectangleF(0f, 0f, container.ytp(), container.ytq());
        this.hasFill = true;
        this.fillColor = Color.White;
    }

    /// <summary>
    /// Copies the colours, flags, bounds and parent but not strokeWidth, so the copy starts at zero
    /// width; its caches are built fresh on first use.
    /// </summary>
    internal BoundedShape(BoundedShape other)
    {
        CopyStyleFrom(other);
        this.bounds = other.bounds;
        this.parent = other.Parent;
    }

    #endregion

    #region properties

    internal RectangleF Bounds
    {
        get { return bounds; }
    }

    internal Color FillColor
    {
        get { return fillColor; }
        // Any assignment, even Color.Empty, turns the fill flag on.
        set
        {
            fillColor = value;
            hasFill = true;
        }
    }

    internal Color PenColor
    {
        get { return penColor; }
        // As with FillColor, any assignment turns the pen flag on, so Draw will then outline the
        // shape.
        set
        {
            penColor = value;
            hasPen = true;
        }
    }

    internal bool HasPen
    {
        get { return hasPen; }
    }

    internal bool HasFill
    {
        get { return hasFill; }
    }

    internal virtual bool IsContainer
    {
        get { return false; }
    }

    internal ShapeContainer Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    internal float StrokeWidth
    {
        get { return strokeWidth; }
    }

    #endregion

    #region painting and comparison

    /// <summary>
    /// Subtracts the offset from the bounds, so an offset of (10,5) draws a shape at (30,20) at
    /// (20,15). It fills first and then passes the pen to DrawingHelper.ijn, so the outline lies
    /// over the fill. The using blocks dispose the brush and the pen.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        RectangleF rect = this.Bounds;
        rect.X -= offset.X;
        rect.Y -= offset.Y;

        if (this.HasFill)
        {
            using (SolidBrush brush = new SolidBrush(this.FillColor))
            {
                graphics.FillRectangle(brush, rect);
            }
        }

        if (this.HasPen)
        {
            using (Pen pen = new Pen(this.PenColor, this.StrokeWidth))
            {
                DrawingHelper.ijn(graphics, pen, rect);
            }
        }
    }

    /// <summary>
    /// Copies only the colours and their flags; stroke width, bounds, parent and both caches stay
    /// as they are.
    /// </summary>
    internal void CopyStyleFrom(BoundedShape other)
    {
        this.fillColor = other.FillColor;
        this.hasFill = other.HasFill;
        this.penColor = other.PenColor;
        this.hasPen = other.HasPen;
    }

    /// <summary>
    /// Compares the four edges through IsNear and the two colours through DrawingHelper.ijn. Stroke
    /// width and the fill and pen flags play no part, and null or any object that is not a
    /// BoundedShape gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        bool result = false;
        BoundedShape other = obj as BoundedShape;
        if (other != null)
        {
            result = IsNear(this.Bounds.Left, other.Bounds.Left)
                && IsNear(this.Bounds.Right, other.Bounds.Right)
                && IsNear(this.Bounds.Top, other.Bounds.Top)
                && IsNear(this.Bounds.Bottom, other.Bounds.Bottom)
                && DrawingHelper.ijn(this.PenColor, other.PenColor)
                && DrawingHelper.ijn(this.FillColor, other.FillColor);
        }
        return result;
    }

    public override int GetHashCode()
    {
        return bounds.GetHashCode() ^ PenColor.GetHashCode() ^ FillColor.GetHashCode();
    }

    /// <summary>
    /// The casts to object keep the null tests from calling this operator again. Two nulls are
    /// equal, and a null is unequal to any shape.
    /// </summary>
    public static bool operator ==(BoundedShape left, BoundedShape right)
    {
        if ((object)left != null)
        {
            return left.Equals((object)right);
        }
        return (object)right == null;
    }

    public static bool operator !=(BoundedShape left, BoundedShape right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Creates a frame shape from the parent when this shape nearly covers it.
    /// </summary>
    internal bool TryCreateFrame(out BoundedShape frame)
    {
        // Needs a parent. IsCloseTo derives the distance from the four edge differences. The frame
        // copies the parent's bounds and takes the distance as its stroke width, the parent's fill
        // as its pen and this shape's fill as its fill. Both setters also set their flags, so the
        // frame paints both.
        bool result = false;
        frame = null;
        double distance;
        if ((BoundedShape)this.Parent != null
            && IsCloseTo(this.Bounds, this.Parent.Bounds, out distance))
        {
            frame = new BoundedShape((BoundedShape)this.Parent);
            frame.strokeWidth = (float)distance;
            frame.PenColor = this.Parent.FillColor;
            frame.FillColor = this.FillColor;
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Unions the two bounds and tests whether the result equals other's bounds, which holds when
    /// this shape lies within other: (1,1,2,2) against (0,0,10,10) gives true, while the reverse
    /// call gives false.
    /// </summary>
    internal bool ContainsShape(BoundedShape other)
    {
        return RectangleF.Union(this.Bounds, other.Bounds) == other.Bounds;
    }

    /// <summary>
    /// The edges are inclusive, so a point exactly on Right or Bottom counts. IsPointInside applies
    /// the same test to a shape passed in.
    /// </summary>
    internal bool IsWithinBounds(PointF point)
    {
        return point.X >= this.Bounds.Left
            && point.X <= this.Bounds.Right
            && point.Y >= this.Bounds.Top
            && point.Y <= this.Bounds.Bottom;
    }

    /// <summary>
    /// Asks each of the four sides through __n5feceb66ffc86f38d952786c(point) and returns true on
    /// the first side that answers true, so the result rests on that per-side test.
    /// </summary>
    internal bool ContainsPoint(PointF point)
    {
        for (int i = 0; i < 4; i++)
        {
            if (GetSegments()[i].__n5feceb66ffc86f38d952786c(point))
            {
                return true;
            }
        }
        return false;
    }

    internal static bool IsPointInside(PointF point, BoundedShape shape)
    {
        return point.X >= shape.Bounds.Left
            && point.X <= shape.Bounds.Right
            && point.Y >= shape.Bounds.Top
            && point.Y <= shape.Bounds.Bottom;
    }

    #endregion

    #region segments

    /// <summary>
    /// Keeps GetSegments order: top, right, bottom, left.
    /// </summary>
    internal SegmentList ToSegmentList()
    {
        SegmentList list = new SegmentList();
        for (int i = 0; i < GetSegments().Length; i++)
        {
            list.AddSegment(GetSegments()[i]);
        }
        return list;
    }

    /// <summary>
    /// Collects the sides crossed by the given line and the crossing points.
    /// </summary>
    internal SegmentList GetCrossedSegments(LineSegment line, out PointF[] crossings)
    {
        // Tests each side with __n5feceb66ffc86f38d952786c(line). crossings stays null when no
        // side is hit, so callers must check the count before reading it.
        SegmentList result = new SegmentList();
        for (int i = 0; i < 4; i++)
        {
            if (GetSegments()[i].__n5feceb66ffc86f38d952786c(line))
            {
                result.AddSegment(GetSegments()[i]);
            }
        }

        crossings = result.GetCount() > 0 ? new PointF[result.GetCount()] : null;
        // Each crossing keeps the line's own coordinate on its fixed axis and takes the hit side's
        // start for the other: a vertical line at x=5 hitting the side from (0,2) to (10,2) gives
        // (5,2).
        for (int i = 0; i < result.GetCount(); i++)
        {
            if (line.IsVertical())
            {
                crossings[i].X = line.Start().X;
                crossings[i].Y = result.aeae(i).Start().Y;
            }
            else
            {
                crossings[i].Y = line.Start().Y;
                crossings[i].X = result.aeae(i).Start().X;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first side in GetSegments order that IsEqualTo does not match to line but that
    /// has the same IsVertical result; returns null when none qualifies.
    /// </summary>
    internal LineSegment FindOppositeSegment(LineSegment line)
    {
        for (int i = 0; i < 4; i++)
        {
            if (!LineSegment.IsEqualTo(GetSegments()[i], line)
                && GetSegments()[i].IsVertical() == line.IsVertical())
            {
                return GetSegments()[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The list holds the side starting at the corner, then the side ending there; either entry can
    /// be null when the corner matches no side exactly.
    /// </summary>
    internal SegmentList SplitAt(PointF corner)
    {
        SegmentList list = new SegmentList();
        LineSegment first, second;
        this.GetCornerSegments(corner, out first, out second);
        list.AddSegment(first);
        list.AddSegment(second);
        return list;
    }

    /// <summary>
    /// Finds the side starting at the corner and the side ending at it.
    /// </summary>
    internal void GetCornerSegments(PointF corner, out LineSegment starting, out LineSegment ending)
    {
        // The comparisons below use exact float equality, so the corner must be one of the values
        // from ComputeCorners or both outputs stay null.
        starting = null;
        ending = null;
        // Pass 0 searches the start points and pass 1 the end points. The break leaves only the
        // inner loop, so both passes always run.
        for (int pass = 0; pass <= 1; pass++)
        {
            for (int i = 0; i < 4; i++)
            {
                if (pass == 0)
                {
                    PointF start = GetSegments()[i].Start();
                    if (start.Y == corner.Y && start.X == corner.X)
                    {
                        starting = GetSegments()[i];
                        break;
                    }
                }
                else
                {
                    PointF end = GetSegments()[i].End();
                    if (end.Y == corner.Y && end.X == corner.X)
                    {
                        ending = GetSegments()[i];
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Corners are top-left, top-right, bottom-right, bottom-left, with Y growing downward;
    /// GetSegments joins them in this order.
    /// </summary>
    internal PointF[] ComputeCorners()
    {
        if (corners == null)
        {
            corners = new PointF[4];
            corners[0].X = this.Bounds.Left;
            corners[0].Y = this.Bounds.Top;
            corners[1].X = this.Bounds.Right;
            corners[1].Y = this.Bounds.Top;
            corners[2].X = this.Bounds.Right;
            corners[2].Y = this.Bounds.Bottom;
            corners[3].X = this.Bounds.Left;
            corners[3].Y = this.Bounds.Bottom;
        }
        return corners;
    }

    /// <summary>
    /// A container is never tiny. Otherwise a width or height at or below MinimumSize is enough, so
    /// 10 by 3 is tiny and 10 by 3.5 is not.
    /// </summary>
    internal bool IsTiny()
    {
        if (this.IsContainer)
        {
            return false;
        }
        if (this.Bounds.Width <= MinimumSize)
        {
            return true;
        }
        return this.Bounds.Height <= MinimumSize;
    }

    /// <summary>
    /// Runs along the longer side through the middle of the shorter one: bounds (0,0,20,6) give a
    /// line from (0,3) to (20,3) with thickness 6. A square takes the vertical branch. The line
    /// then receives the fill colour, the value of iij() and the thickness.
    /// </summary>
    internal LineSegment GetMidLine()
    {
        PointF start = this.Bounds.Location;
        PointF end;
        float thickness;
        if (this.Bounds.Width > this.Bounds.Height)
        {
            thickness = this.Bounds.Height;
            start.Y += thickness / 2f;
            end = new PointF(this.Bounds.Right, start.Y);
        }
        else
        {
            thickness = this.Bounds.Width;
            start.X += thickness / 2f;
            end = new PointF(start.X, this.Bounds.Bottom);
        }

        LineSegment line = new LineSegment(start, end);
        line.__n5feceb66ffc86f38d952786c(this.FillColor);
        line.iik(iij());
        line.__n5feceb66ffc86f38d952786c(thickness);
        return line;
    }

    internal LineSegment[] GetSegments()
    {
        if (segments == null)
        {
            // Side i runs from corner i to corner i+1, and the last side wraps back to corner 0:
            // top left-to-right, right top-to-bottom, bottom right-to-left, left bottom-to-top.
            int count = 4;
            segments = new LineSegment[count];
            for (int i = 0; i < count; i++)
            {
                int next = i < count - 1 ? i + 1 : 0;
                segments[i] = new LineSegment(ComputeCorners()[i], ComputeCorners()[next]);
                segments[i].__n5feceb66ffc86f38d952786c(this.PenColor);
                segments[i].__n5feceb66ffc86f38d952786c(this.StrokeWidth);
                segments[i].iik(iij());
            }
        }
        return segments;
    }

    #endregion

    #region reading from a drawing path

    /// <summary>
    /// Returns zam().zgw() on builder.iwd() cast to SolidBrush2 only when qys() on it is 0; any
    /// other value gives Color.Empty.
    /// </summary>
    internal static Color ReadColor(ChartBuilder builder)
    {
        if ((int)builder.iwd().qys() == 0)
        {
            return ((SolidBrush2)builder.iwd()).zam().zgw();
        }
        return Color.Empty;
    }

    /// <summary>
    /// Rejects the node at the first failed test. iwd() must exist with qys() at 0, iwb() must be
    /// null and iwf() true. There must be exactly one element, a BezierElement whose first entry is
    /// a RectanglePath with four points.
    /// </summary>
    internal static bool IsSupportedNode(ChartBuilder builder)
    {
        if (builder.iwd() == null)
        {
            return false;
        }
        if ((int)builder.iwd().qys() != 0)
        {
            return false;
        }
        if (builder.iwb() != null)
        {
            return false;
        }
        if (!builder.iwf())
        {
            return false;
        }
        if (builder.ivs() != 1)
        {
            return false;
        }
        if (!(builder.ivr(0) is BezierElement))
        {
            return false;
        }
        if (!(((BezierElement)builder.ivr(0)).ivr(0) is RectanglePath))
        {
            return false;
        }
        return ((RectanglePath)((BezierElement)builder.ivr(0)).ivr(0)).abiq().Count == 4;
    }

    /// <summary>
    /// Reads the bounds of a four-point path whose sides alternate between
    /// horizontal and vertical; otherwise returns an empty rectangle.
    /// </summary>
    internal static RectangleF ReadBounds(ChartBuilder builder)
    {
        // Stays RectangleF.Empty unless the path has four points joined by alternating horizontal
        // and vertical sides.
        RectangleF result = RectangleF.Empty;
        BezierElement element = builder.ivr(0) as BezierElement;
        RectanglePath path = element.ivr(0) as RectanglePath;
        if (path != null && path.abiq().Count == 4)
        {
            bool isRectangle = true;
            bool isFirst = true;
            bool changesX = false;
            bool changesY = false;
            for (int index = 0; index < 4; index++)
            {
                // Each side joins a point to the next, and the last point closes back to the
                // first.
                int next = index == 3 ? 0 : index + 1;
                bool previousX = changesX;
                bool previousY = changesY;
                PointF current = (PointF)path.abiq()[index];
                PointF following = (PointF)path.abiq()[next];
                // A side changes an axis when FloatHelper.akoz, given Tolerance, returns false for
                // its two values on that axis.
                changesX = !FloatHelper.akoz(current.X, following.X, Tolerance);
                changesY = !FloatHelper.akoz(current.Y, following.Y, Tolerance);

                // A side is rejected if it changes both axes or neither, or the same axis as the
                // side before it. (0,0),(10,0),(10,5),(0,5) changes X, Y, X, Y and gives bounds
                // (0,0,10,5); a first side from (0,0) to (10,3) changes both and is rejected.
                if (changesX == changesY
                    || (!isFirst && ((previousX && changesX) || (previousY && changesY))))
                {
                    isRectangle = false;
                    break;
                }
                // The first side has no predecessor, so the repeated-axis test skips it.
                isFirst = false;
            }

            if (isRectangle)
            {
                result = GetBoundingBox(path.abiq());
            }
        }
        return result;
    }

    #endregion

    #region splitting

    /// <summary>
    /// Splits the second shape into the pieces that lie outside the first.
    /// </summary>
    internal static ShapeCollection IntersectShapes(BoundedShape first, BoundedShape second)
    {
        // Null comes back when the overlap is 3 or less in either direction. That differs from an
        // empty collection, which a full covering gives.
        ShapeCollection result = null;
        RectangleF overlap = RectangleF.Intersect(first.Bounds, second.Bounds);
        if (overlap.Width > MinimumSize && overlap.Height > MinimumSize)
        {
            result = new ShapeCollection();
            ArrayList inside = new ArrayList(4);
            // Collects second's corners that lie in first, edges included.
            PointF[] points = second.ComputeCorners();
            for (int i = 0; i < 4; i++)
            {
                if (IsPointInside(points[i], first))
                {
                    inside.Add(points[i]);
                }
            }

            switch (inside.Count)
            {
                case 0:
                    result = SplitAround(first, second);
                    break;
                case 1:
                    result = CutCorner(first, second, (PointF)inside[0]);
                    break;
                case 2:
                    // With two corners inside, first.ContainsPoint, the per-side test, applied to
                    // the first of them chooses between SliceAlongSide and SliceAcrossSide.
                    if (first.ContainsPoint((PointF)inside[0]))
                    {
                        result = SliceAlongSide(first, second, (PointF)inside[0], (PointF)inside[1]);
                    }
                    else
                    {
                        result = SliceAcrossSide(first, second, (PointF)inside[0], (PointF)inside[1]);
                    }
                    break;
                // Three corners inside throws ArgumentOutOfRangeException.
                case 3:
                    throw new ArgumentOutOfRangeException("");
                // With four corners inside, second lies within first and the empty collection
                // built above is returned.
                case 4:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("");
            }
        }
        // RemoveEmpty returns at once on null, so the too-small case passes through unchanged.
        RemoveEmpty(result);
        return result;
    }

    /// <summary>
    /// Walks from the highest index down to 0 and calls the int overload for each shape whose width
    /// or height is exactly zero.
    /// </summary>
    private static void RemoveEmpty(ShapeCollection shapes)
    {
        if (shapes == null)
        {
            return;
        }
        for (int i = shapes.__n5feceb66ffc86f38d952786c() - 1; i >= 0; i--)
        {
            if (shapes.alzz(i).Bounds.Width == 0f || shapes.alzz(i).Bounds.Height == 0f)
            {
                shapes.__n5feceb66ffc86f38d952786c(i);
            }
        }
    }

    private static ShapeCollection SliceAlongSide(BoundedShape first, BoundedShape second,
                                                  PointF firstCorner, PointF secondCorner)
    {
        // Starts from second's four sides and merges in the sides at both corners; exactly one
        // side must remain, or InvalidOperationException is thrown.
        SegmentList remaining = second.ToSegmentList();
        remaining.MergeFrom(second.SplitAt(firstCorner));
        remaining.MergeFrom(second.SplitAt(secondCorner));
        if (remaining.GetCount() != 1)
        {
            throw new InvalidOperationException("");
        }

        PointF[] points = new PointF[4];
        int count = 0;
        // Takes the end points of first's sides whose IsHorizontal result differs from that
        // remaining side's; the four slots hold two such sides.
        for (int i = 0; i < first.GetSegments().Length; i++)
        {
            if (remaining.aeae(0).IsHorizontal() != first.GetSegments()[i].IsHorizontal())
            {
                points[count++] = first.GetSegments()[i].Start();
                points[count++] = first.GetSegments()[i].End();
            }
        }

        // The piece is the box spanning the remaining side and the collected point nearest that
        // side's start, and it takes second's colours.
        BoundedShape piece = new BoundedShape(GetBoundingBox(
            remaining.aeae(0).End(),
            remaining.aeae(0).Start(),
            GetNearest(remaining.aeae(0).Start(), points)));
        piece.CopyStyleFrom(second);
        ShapeCollection result = new ShapeCollection(1);
        result.__n5feceb66ffc86f38d952786c(piece);
        return result;
    }

    /// <summary>
    /// Packs the three points for the list overload, which requires at least three.
    /// </summary>
    internal static RectangleF GetBoundingBox(PointF first, PointF second, PointF third)
    {
        ArrayList points = new ArrayList(3);
        points.Add(first);
        points.Add(second);
        points.Add(third);
        return GetBoundingBox(points);
    }

    /// <summary>
    /// Splits the shape into four pieces around the given point.
    /// </summary>
    internal static ShapeCollection SplitIntoQuadrants(BoundedShape shape, PointF point)
    {
        // Gathers three values per side, twelve in all. A horizontal side gives its Y, point.X,
        // its Y; a vertical side gives its X, point.Y, its X. In GetSegments order, entries 0-2
        // come from the top, 3-5 from the right, 6-8 from the bottom and 9-11 from the left.
        ShapeCollection result = new ShapeCollection(4);
        LineSegment[] sides = shape.GetSegments();
        float[] edges = new float[12];
        int count = 0;
        for (int i = 0; i < 4; i++)
        {
            if (sides[i].IsHorizontal())
            {
                edges[count++] = sides[i].Left().Y;
                edges[count++] = point.X;
                edges[count++] = sides[i].Right().Y;
            }
            else
            {
                edges[count++] = sides[i].Lower().X;
                edges[count++] = point.Y;
                edges[count++] = sides[i].Upper().X;
            }
        }

        // Adds the pieces top-left, top-right, bottom-right, bottom-left. Shape (0,0,10,10) split
        // at (4,6) gives (0,0,4,6), (4,0,6,6), (4,6,6,4) and (0,6,4,4) as X, Y, width, height.
        result.__n5feceb66ffc86f38d952786c(new BoundedShape(RectangleF.FromLTRB(edges[11], edges[0], edges[1], edges[10])));
        result.__n5feceb66ffc86f38d952786c(new BoundedShape(RectangleF.FromLTRB(edges[1], edges[2], edges[3], edges[4])));
        result.__n5feceb66ffc86f38d952786c(new BoundedShape(RectangleF.FromLTRB(edges[7], edges[4], edges[5], edges[6])));
        result.__n5feceb66ffc86f38d952786c(new BoundedShape(RectangleF.FromLTRB(edges[9], edges[10], edges[7], edges[8])));

        // Each piece takes the shape's colours; parent and stroke width are not copied.
        for (int i = 0; i < result.__n5feceb66ffc86f38d952786c(); i++)
        {
            result.alzz(i).CopyStyleFrom(shape);
        }
        return result;
    }

    private static ShapeCollection SplitAround(BoundedShape first, BoundedShape second)
    {
        // When first's bounds lie within second's, as ContainsShape tests it, no pieces are
        // returned; otherwise the side crossings decide the pieces.
        if (first.ContainsShape(second))
        {
            return new ShapeCollection(0);
        }
        SegmentList crossedEdges, crossingEdges;
        PointF[] crossings;
        byte crossed = CollectCrossings(first, second, out crossedEdges, out crossingEdges, out crossings);
        return BuildPieces(crossed, second, crossedEdges, crossingEdges, crossings);
    }

    private static byte CollectCrossings(BoundedShape first, BoundedShape second,
                                         out SegmentList crossedEdges,
                                         out SegmentList crossingEdges,
                                         out PointF[] crossings)
    {
        // For each side of second that hits any side of first, records that side, each side of
        // first it hits and the crossing point. The returned count is the number of crossing sides
        // of second, not of points; crossings holds four points.
        crossedEdges = new SegmentList();
        crossingEdges = new SegmentList();
        crossings = new PointF[4];
        int count = 0;
        byte crossed = 0;
        for (int i = 0; i < second.GetSegments().Length; i++)
        {
            PointF[] points;
            SegmentList hits = first.GetCrossedSegments(second.GetSegments()[i], out points);
            if (hits.GetCount() != 0)
            {
                crossingEdges.AddSegment(second.GetSegments()[i]);
                crossed++;
                for (int j = 0; j < hits.GetCount(); j++)
                {
                    crossedEdges.AddSegment(hits.aeae(j));
                    crossings[count++] = points[j];
                }
            }
        }
        return crossed;
    }

    private static ShapeCollection BuildPieces(byte crossed, BoundedShape shape,
                                               SegmentList crossedEdges,
                                               SegmentList crossingEdges,
                                               PointF[] crossings)
    {
        ShapeCollection result;
        // One crossing side goes to SplitAlongCrossings and two go to SplitBetweenEdges; any other
        // count throws InvalidOperationException.
        switch (crossed)
        {
            case 1:
                result = SplitAlongCrossings(shape, crossedEdges, crossingEdges, crossings);
                break;
            case 2:
                result = SplitBetweenEdges(shape, crossingEdges, crossings);
                break;
            default:
                throw new InvalidOperationException("");
        }
        return result;
    }

    private static ShapeCollection SplitBetweenEdges(BoundedShape shape, SegmentList crossingEdges,
                                                     PointF[] crossings)
    {
        // Needs two crossing sides. Both are removed from the shape's side list, and one piece is
        // built for each of the first two remaining sides.
        if (crossingEdges.GetCount() < 2)
        {
            throw new ArgumentOutOfRangeException("");
        }

        ShapeCollection result = new ShapeCollection();
        SegmentList remaining = shape.ToSegmentList();
        remaining.RemoveSegment(crossingEdges.aeae(0));
        remaining.RemoveSegment(crossingEdges.aeae(1));
        for (int i = 0; i < 2; i++)
        {
            // Each piece spans a remaining side and the crossings nearest each of its two ends.
            ArrayList points = new ArrayList(4);
            points.Add(remaining.aeae(i).Start());
            points.Add(GetNearest(remaining.aeae(i).Start(), crossings));
            points.Add(remaining.aeae(i).End());
            points.Add(GetNearest(remaining.aeae(i).End(), crossings));
            BoundedShape piece = new BoundedShape(GetBoundingBox(points));
            piece.CopyStyleFrom(shape);
            result.__n5feceb66ffc86f38d952786c(piece);
        }
        return result;
    }

    /// <summary>
    /// The strict less-than keeps the earliest candidate on a tie, and an empty array returns
    /// PointF.Empty; distances come from FloatHelper.akpa.
    /// </summary>
    private static PointF GetNearest(PointF point, PointF[] candidates)
    {
        PointF nearest = PointF.Empty;
        double best = double.PositiveInfinity;
        foreach (PointF candidate in candidates)
        {
            double distance = FloatHelper.akpa(point, candidate);
            if (distance < best)
            {
                nearest = candidate;
                best = distance;
            }
        }
        return nearest;
    }

    private static bool IsNear(float first, float second)
    {
        return FloatHelper.akoz(first, second, Tolerance);
    }

    private static ShapeCollection CutCorner(BoundedShape first, BoundedShape second, PointF corner)
    {
        // Splits second into quadrants at its corner inside first, then removes at most one
        // quadrant: the last one in list order whose bounds lie within first's.
        ShapeCollection result = SplitIntoQuadrants(second, corner);
        for (int i = result.__n5feceb66ffc86f38d952786c() - 1; i >= 0; i--)
        {
            if (result.alzz(i).ContainsShape(first))
            {
                result.__n5feceb66ffc86f38d952786c(i);
                break;
            }
        }
        return result;
    }

    private static ShapeCollection SliceAcrossSide(BoundedShape first, BoundedShape second,
                                                   PointF firstCorner, PointF secondCorner)
    {
        // Each corner adds two points: the far end of a side at that corner and the first point
        // where that side crosses first. The side starting at the corner is tried before the side
        // ending there, and if neither crosses, InvalidOperationException is thrown.
        ArrayList points = new ArrayList(4);
        for (int pass = 0; pass <= 1; pass++)
        {
            PointF corner = pass == 0 ? firstCorner : secondCorner;
            LineSegment startingSide, endingSide;
            second.GetCornerSegments(corner, out startingSide, out endingSide);
            PointF[] crossings;
            SegmentList hits = first.GetCrossedSegments(startingSide, out crossings);
            if (hits.GetCount() >= 1)
            {
                // PointF equality is exact on X and Y, so this picks whichever end of the side is
                // not the corner.
                points.Add(startingSide.Start() == corner ? startingSide.End() : startingSide.Start());
                points.Add(crossings[0]);
            }
            else
            {
                hits = first.GetCrossedSegments(endingSide, out crossings);
                if (hits.GetCount() < 1)
                {
                    throw new InvalidOperationException("");
                }
                points.Add(endingSide.Start() == corner ? endingSide.End() : endingSide.Start());
                points.Add(crossings[0]);
            }
        }

        // The single piece is the bounding box of the four collected points, with second's
        // colours.
        BoundedShape piece = new BoundedShape(GetBoundingBox(points));
        piece.CopyStyleFrom(second);
        ShapeCollection result = new ShapeCollection();
        result.__n5feceb66ffc86f38d952786c(piece);
        return result;
    }

    private static bool IsCloseTo(RectangleF first, RectangleF second, out double distance)
    {
        // Passes the absolute differences of the left, right, top and bottom edges to
        // NumberStatistics.aeaj; the shapes count as close when that result is below MinimumSize.
        ArrayList differences = new ArrayList(4);
        differences.Add((double)Math.Abs(first.Left - second.Left));
        differences.Add((double)Math.Abs(first.Right - second.Right));
        differences.Add((double)Math.Abs(first.Top - second.Top));
        differences.Add((double)Math.Abs(first.Bottom - second.Bottom));
        distance = NumberStatistics.aeaj(differences);
        return distance < MinimumSize;
    }

    private static RectangleF GetBoundingBox(ArrayList points)
    {
        // Fewer than three points throws ArgumentOutOfRangeException.
        if (points.Count < 3)
        {
            throw new ArgumentOutOfRangeException("");
        }

        // Starting from the infinities lets the first point set all four edges: (4,1), (2,7),
        // (9,3) give left 2, top 1, right 9 and bottom 7, a 7 by 6 box.
        float left = float.PositiveInfinity;
        float right = float.NegativeInfinity;
        float top = float.PositiveInfinity;
        float bottom = float.NegativeInfinity;
        for (int i = 0; i < points.Count; i++)
        {
            PointF point = (PointF)points[i];
            if (point.X < left)
            {
                left = point.X;
            }
            if (point.X > right)
            {
                right = point.X;
            }
            if (point.Y < top)
            {
                top = point.Y;
            }
            if (point.Y > bottom)
            {
                bottom = point.Y;
            }
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    #endregion
}
