/*
 * Represents an area that text flows around, stored as a closed outline of integer points with a
 * cached bounding box and a flag saying whether it was built from plain rectangle coordinates.
 * Rectangle-built regions answer intersection, offset and inflate from their bounds, while outline
 * regions pass those operations to RegionZalnenor. ApplyWrapping reshapes a region in two stages:
 * the wrap style gives the base shape (bounding box, pocket removal, or unchanged), then the wrap
 * type may stretch it to one edge of a given area through ExtendToEdge. Outline constructors, and
 * every rebuilt outline, go through Simplify, and ContainsPoint tests membership with an even-odd
 * crossing count. The nested ExtremePoints and CrossingScan classes hold scratch state for
 * ExtendToEdge and RemoveConcavities and reset themselves at the start of each use.
 */
using WelriTec.Documents;
using System;
using System.Drawing;
using System.Linq;

internal class WrapRegion
{
    /// <summary>
    /// Shared region: a zero-size rectangle at the origin whose four corner points all coincide.
    /// </summary>
    internal static WrapRegion Zero = new WrapRegion(0, 0, 0, 0);

    /// <summary>
    /// True only when the four-integer constructor built the region (directly, through the
    /// Rectangle overload, or from Square wrapping); it selects the bounds-based branches in
    /// IntersectsWith2, Offset, Inflate and ExtendToEdge.
    /// </summary>
    private readonly bool isRectangular;
    /// <summary>
    /// Closed outline in walking order; the last point joins back to the first, which GetPoint and
    /// PointAt rely on when they wrap indices.
    /// </summary>
    private readonly PointList points;
    /// <summary>
    /// Cached box, never recomputed; this stays right after RemoveRedundantPoints because Simplify
    /// only drops points lying within their neighbours' X and Y span.
    /// </summary>
    private readonly Rectangle bounds;

    internal WrapRegion(Rectangle rectangle) : this(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
    {
    }

    /// <summary>
    /// Built from whatever shapePath.method_12 returns, routed by overload resolution to the
    /// matching point-based constructor.
    /// </summary>
    internal WrapRegion(ShapePath shapePath) : this(shapePath.method_12())
    {
    }

    /// <summary>
    /// Corners are stored as (x, y+height), (x, y), (x+width, y), (x+width, y+height) without
    /// Simplify, e.g. (10,20,30,40) gives (10,60), (10,20), (40,20), (40,60); a zero width or
    /// height therefore keeps repeated points.
    /// </summary>
    internal WrapRegion(int x, int y, int width, int height)
    {
        this.isRectangular = true;
        this.bounds = new Rectangle(x, y, width, height);
        this.points = new PointList();
        this.points.Add(new Point(x, y + height));
        this.points.Add(new Point(x, y));
        this.points.Add(new Point(x + width, y));
        this.points.Add(new Point(x + width, y + height));
    }

    /// <summary>
    /// Passes copy false because the PointList around the array was created right here.
    /// </summary>
    internal WrapRegion(Point[] pointArray)
        : this(new PointList(pointArray), false)
    {
    }

    /// <summary>
    /// Passes copy true so the stored list is method_0's result, not the caller's list, which
    /// Simplify would otherwise edit in place.
    /// </summary>
    internal WrapRegion(PointList pointList) : this(pointList, true)
    {
    }

    private WrapRegion(PointList pointList, bool copy)
    {
        isRectangular = false;
        // Simplify edits whichever list is stored, and bounds are then taken from the points that
        // remain.
        points = (copy ? pointList.method_0() : pointList);
        WrapRegion.Simplify(points);
        bounds = ComputeBounds();
    }

    internal Rectangle Bounds
    {
        get { return bounds; }
    }

    internal Point Location
    {
        get { return bounds.Location; }
    }

    internal Size Size
    {
        get { return bounds.Size; }
    }

    internal int Left
    {
        get { return bounds.Left; }
    }

    internal int X
    {
        get { return bounds.X; }
    }

    internal int Right
    {
        get { return bounds.Right; }
    }

    internal int Width
    {
        get { return bounds.Width; }
    }

    internal int Top
    {
        get { return bounds.Top; }
    }

    internal int Y
    {
        get { return bounds.Y; }
    }

    internal int Bottom
    {
        get { return bounds.Bottom; }
    }

    internal int Height
    {
        get { return bounds.Height; }
    }

    internal bool IsRectangular
    {
        get { return this.isRectangular; }
    }

    internal void RemoveRedundantPoints()
    {
        // Also runs on rectangular regions; their corners are only removed when width or height is
        // zero, and IsRectangular stays true either way.
        WrapRegion.Simplify(this.points);
    }

    /// <summary>
    /// Walks the outline, removing redundant next points in place. Example:
    /// (0,0),(5,0),(10,0),(10,10) loses (5,0), which lies on the segment from (0,0) to (10,0); then
    /// (10,0) stays, because the cross product against (10,10) is 0 versus 100.
    /// </summary>
    private static void Simplify(PointList list)
    {
        int index = 0;
        while (index < list.Count)
        {
            // The next point is dropped while it repeats the current one or sits on the segment
            // from the current point to the one after; indices wrap so the closing edge is
            // checked, and the count guards stop a lone point being compared with itself.
            while (index < list.Count && (list.Count > 1 && list[index] == list[(index + 1) % list.Count] || list.Count > 2 && WrapRegion.IsCollinearBetween(list[index], list[(index + 1) % list.Count], list[(index + 2) % list.Count])))
            {
                list.RemoveAt((index + 1) % list.Count);
            }
            // After the last index, removing point 0 shifts the list so the loop ends.
            index++;
        }
    }

    private static bool IsCollinearBetween(Point start, Point middle, Point end)
    {
        bool result;
        // A middle equal to start is left to Simplify's equality test, and when end equals start
        // the path doubles back, so neither counts and such a spike survives.
        if (start != middle && start != end)
        {
            // The box test rules out points on the line but beyond the segment.
            if (!WrapRegion.IsPointBetween(start, middle, end))
            {
                result = false;
            }
            else
            {
                long endDx = end.X - start.X;
                long endDy = end.Y - start.Y;
                long middleDx = middle.X - start.X;
                long middleDy = middle.Y - start.Y;
                // Cross product of the two offsets in 64-bit arithmetic; it is zero exactly when
                // middle lies on the line, and cannot overflow while each difference fits in an
                // int.
                result = (endDx * middleDy == endDy * middleDx);
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    private static bool IsPointBetween(Point start, Point middle, Point end)
    {
        return WrapRegion.IsValueBetween(start.X, middle.X, end.X) && WrapRegion.IsValueBetween(start.Y, middle.Y, end.Y);
    }

    private static bool IsValueBetween(int start, int middle, int end)
    {
        // Inclusive at both ends and accepts either ordering, so a middle equal to start or end
        // counts as between.
        return (start <= middle && middle <= end) || (start >= middle && middle >= end);
    }

    internal bool IntersectsWith2(Rectangle rectangle)
    {
        bool result;
        // Rectangles use Rectangle.IntersectsWith on their bounds; outlines go to
        // RegionZalnenor.smethod_7 with a rectangle region built from the argument.
        if (!this.isRectangular)
        {
            result = RegionZalnenor.smethod_7(this, new WrapRegion(rectangle));
        }
        else
        {
            result = this.Bounds.IntersectsWith(rectangle);
        }
        return result;
    }

    internal WrapRegion Offset(int dx, int dy)
    {
        WrapRegion result;
        // Returns a new region; for rectangles only the origin moves, e.g. (10,20,30,40) offset by
        // (5,-5) gives (15,15,30,40). Outlines go to RegionZalnenor.smethod_6.
        if (!this.isRectangular)
        {
            result = RegionZalnenor.smethod_6(this, dx, dy);
        }
        else
        {
            result = new WrapRegion(this.X + dx, this.Y + dy, this.Width, this.Height);
        }
        return result;
    }

    internal WrapRegion Inflate(int left, int top, int right, int bottom)
    {
        WrapRegion result;
        // Each argument pushes one side outward: (10,20,30,40) inflated by (1,2,3,4) becomes
        // (9,18,34,46); negative values pull that side in. Outlines go to
        // RegionZalnenor.smethod_3.
        if (!this.isRectangular)
        {
            result = RegionZalnenor.smethod_3(this, left, top, right, bottom);
        }
        else
        {
            result = new WrapRegion(new Rectangle(this.X - left, this.Y - top, this.Width + left + right, this.Height + top + bottom));
        }
        return result;
    }

    internal WrapRegion WrapWithStyle(TextWrappingStyle style, TextWrappingStyle fallbackStyle)
    {
        TextWrappingStyle textWrappingStyle = style;
        // TopAndBottom is swapped for fallbackStyle, and TextWrappingType.Both matches no case of
        // ApplyWrapping's second switch, so only the style's reshaping applies.
        if (style == TextWrappingStyle.TopAndBottom)
        {
            textWrappingStyle = fallbackStyle;
        }
        return this.ApplyWrapping(textWrappingStyle, TextWrappingType.Both, Rectangle.Empty);
    }

    internal WrapRegion ApplyWrapping(TextWrappingStyle style, TextWrappingType type, Rectangle area)
    {
        // Styles outside the listed cases return the region untouched, skipping the sideways
        // stretch.
        WrapRegion region = this;
        switch (style)
        {
            // Returns at once with a band across the area's full width (when the region overlaps
            // the area horizontally), so type is ignored.
            case TextWrappingStyle.TopAndBottom:
                return region.ExtendToEdge(0, area);
            case TextWrappingStyle.Square:
                // Square replaces any outline with its bounding rectangle, marked rectangular.
                region = new WrapRegion(region.X, region.Y, region.Width, region.Height);
                break;
            case TextWrappingStyle.Tight:
                region = region.RemoveConcavities();
                break;
            // Through keeps the outline as is but still takes the sideways stretch below.
            case TextWrappingStyle.Through:
                break;
            default:
                return region;
        }
        switch (type)
        {
            // Left keeps the region's left side and stretches it to the area's right edge, leaving
            // only the space on its left open; Right mirrors this.
            case TextWrappingType.Left:
                region = region.ExtendToEdge(1, area);
                break;
            case TextWrappingType.Right:
                region = region.ExtendToEdge(-1, area);
                break;
            case TextWrappingType.Largest:
                {
                    // num is the gap left of the region, and the region is stretched over the
                    // smaller gap, ties going right: area 0..100 and region 20..50 give gaps 20
                    // and 50, so direction -1 stretches to x 0 and leaves the 50-wide right gap
                    // open.
                    int num = region.Left - area.Left;
                    int direction = (area.Right - region.Right <= num) ? 1 : -1;
                    region = region.ExtendToEdge(direction, area);
                    break;
                }
        }
        return region;
    }

    internal bool ContainsPoint(PointF point)
    {
        bool result;
        // Fewer than three points enclose no area, so nothing is inside.
        if (this.points.Count < 3)
        {
            result = false;
        }
        else
        {
            bool flag = false;
            // Starting with the last point makes the first edge the closing one, so every edge is
            // visited once.
            Point previous = this.GetPoint(this.points.Count - 1);
            for (int i = 0; i < this.points.Count; i++)
            {
                Point current = this.GetPoint(i);
                Point lower;
                Point upper;
                // Orders the edge ends by X so the test below always multiplies by a positive X
                // span.
                if (current.X > previous.X)
                {
                    lower = previous;
                    upper = current;
                }
                else
                {
                    lower = current;
                    upper = previous;
                }
                // First test: point.X lies in the edge's X span, half-open so a shared vertex
                // counts once and vertical edges never count; second: the edge's Y at point.X
                // exceeds point.Y. Each match flips the flag, odd means inside. For square
                // (0,0),(10,0),(10,10),(0,10) and point (5,5) only the edge at Y 10 matches,
                // giving true.
                if (current.X < point.X == (point.X <= previous.X) && (point.Y - lower.Y) * (upper.X - lower.X) < (upper.Y - lower.Y) * (point.X - lower.X))
                {
                    flag = !flag;
                }
                previous = current;
            }
            result = flag;
        }
        return result;
    }

    internal PointF[] GetPointsF()
    {
        // Converts each point through SystemHelper.smethod_70, keeping outline order.
        PointF[] array = new PointF[this.points.Count];
        for (int i = 0; i < this.points.Count; i++)
        {
            array[i] = SystemHelper.smethod_70(this.GetPoint(i));
        }
        return array;
    }

    internal Point[] GetPoints()
    {
        // A fresh array each call; Point is a value type, so changing it leaves the region as is.
        Point[] array = new Point[this.points.Count];
        for (int i = 0; i < this.points.Count; i++)
        {
            array[i] = this.GetPoint(i);
        }
        return array;
    }

    private Rectangle ComputeBounds()
    {
        // Sentinels let the first point set every extreme; e.g. (2,3),(8,3),(5,9) give X 2, Y 3,
        // width 6, height 6.
        int num = 2147483647;
        int num2 = 2147483647;
        int num3 = -2147483648;
        int num4 = -2147483648;
        for (int i = 0; i < this.points.Count; i++)
        {
            Point point = this.GetPoint(i);
            num = Math.Min(num, point.X);
            num2 = Math.Min(num2, point.Y);
            num3 = Math.Max(num3, point.X);
            num4 = Math.Max(num4, point.Y);
        }
        return new Rectangle(num, num2, num3 - num, num4 - num2);
    }

    /// <summary>
    /// Cuts pockets out of the outline, one vertex at a time, by joining a qualifying vertex
    /// horizontally to the nearest edge crossing its height and dropping the points between.
    /// </summary>
    private WrapRegion RemoveConcavities()
    {
        WrapRegion result;
        // A triangle cannot have a pocket, so outlines under four points return unchanged.
        if (this.points.Count < 4)
        {
            result = this;
        }
        else
        {
            PointList list = WrapRegion.ClonePoints(this);
            WrapRegion.CrossingScan scan = new WrapRegion.CrossingScan();
            int index = 0;
            // Each pass scans from index for the next qualifying vertex; ResolveCrossing cuts it
            // and returns the restart index, and the loop ends when a scan finds none.
            while (true)
            {
                scan.Scan(index, list);
                if (!scan.IsActive)
                {
                    break;
                }
                index = WrapRegion.ResolveCrossing(scan, list);
            }
            // FromPoints runs the cut outline through the simplifying constructor.
            result = WrapRegion.FromPoints(list);
        }
        return result;
    }

    private static PointList ClonePoints(WrapRegion region)
    {
        return region.points.method_0();
    }

    private static WrapRegion FromPoints(PointList list)
    {
        return new WrapRegion(list);
    }

    private static int ResolveCrossing(WrapRegion.CrossingScan scan, PointList list)
    {
        // Picks the cut: for Direction 1 a left crossing is cut backward, else a right one
        // forward; for Direction -1 a left crossing is cut forward, else a right one backward.
        // With no crossing, scanning resumes after the vertex.
        if (scan.HasLeftCrossing || scan.HasRightCrossing)
        {
            Point point = WrapRegion.PointAt(list, scan.EdgeIndex);
            if (scan.Direction > 0)
            {
                if (scan.HasLeftCrossing)
                {
                    return WrapRegion.CutAtCrossing(list, scan.LeftCrossingIndex, scan.EdgeIndex, scan.LeftCrossingY, point.Y, false);
                }
                if (scan.HasRightCrossing)
                {
                    return WrapRegion.CutAtCrossing(list, scan.RightCrossingIndex, scan.EdgeIndex, scan.RightCrossingY, point.Y, true);
                }
            }
            else
            {
                if (scan.HasLeftCrossing)
                {
                    return WrapRegion.CutAtCrossing(list, scan.LeftCrossingIndex, scan.EdgeIndex, scan.LeftCrossingY, point.Y, true);
                }
                if (scan.HasRightCrossing)
                {
                    return WrapRegion.CutAtCrossing(list, scan.RightCrossingIndex, scan.EdgeIndex, scan.RightCrossingY, point.Y, false);
                }
            }
        }
        return scan.EdgeIndex + 1;
    }

    private static int CutAtCrossing(PointList list, int crossingIndex, int vertexIndex, int crossingX, int y, bool forward)
    {
        Point point = WrapRegion.PointAt(list, crossingIndex);
        Point point2 = WrapRegion.PointAt(list, crossingIndex + 1);
        // If the crossing edge's start already lies at the vertex's height it becomes the cut
        // point; otherwise its end is used if at that height; failing both, the end (forward) or
        // start (backward) is moved onto (crossingX, y).
        if (point.Y != y)
        {
            if (point2.Y == y)
            {
                crossingIndex = (crossingIndex + 1) % list.Count;
            }
            else
            {
                if (forward)
                {
                    crossingIndex = (crossingIndex + 1) % list.Count;
                }
                list[crossingIndex % list.Count] = new Point(crossingX, y);
            }
        }
        // Removing the points strictly between cut point and vertex in walking order joins them
        // with a horizontal edge at height y.
        int removed = forward ? WrapRegion.RemoveBetween(list, crossingIndex, vertexIndex) : WrapRegion.RemoveBetween(list, vertexIndex, crossingIndex);
        // Removal shifts indices past the cut, so the next scan restarts just after the lower of
        // the two; with nothing removed it moves past the vertex.
        if (removed > 0)
        {
            return Math.Min(crossingIndex, vertexIndex) + 1;
        }
        return vertexIndex + 1;
    }

    /// <summary>
    /// Removes the points strictly between from and to, walking forward with wraparound, and
    /// returns how many went. E.g. from 2, to 5 removes indices 3 and 4; with 8 points, from 6, to
    /// 2 removes index 7 then indices 0 and 1, three in all; from equal to to leaves only that
    /// point.
    /// </summary>
    private static int RemoveBetween(PointList list, int from, int to)
    {
        int num = 0;
        if (to > from)
        {
            int num2 = to - from - 1;
            num += num2;
            while ((num2 -= 1) >= 0)
            {
                list.RemoveAt(from + 1);
            }
        }
        else
        {
            int num3 = list.Count - from - 1;
            num += num3;
            while ((num3 -= 1) >= 0)
            {
                list.RemoveAt(from + 1);
            }
            num3 = to;
            num += num3;
            while ((num3 -= 1) >= 0)
            {
                list.RemoveAt(0);
            }
        }
        return num;
    }

    private WrapRegion ExtendToEdge(int direction, Rectangle area)
    {
        WrapRegion result;
        // A region wholly left or right of the area, or only touching it, is returned unchanged.
        if (this.Right > area.X && area.Right > this.X)
        {
            if (this.isRectangular)
            {
                // E.g. region 20..50 in area 0..100: direction 1 gives 20..100, -1 gives 0..50,
                // and 0 gives 0..100.
                int x = (direction > 0) ? this.X : area.Left;
                int right = (direction < 0) ? this.Right : area.Right;
                result = new WrapRegion(x, this.Y, right - x, this.Height);
            }
            else
            {
                PointList list = WrapRegion.ClonePoints(this);
                WrapRegion.ExtremePoints extremes = new WrapRegion.ExtremePoints();
                extremes.FindExtremes(list);
                if (direction == 0)
                {
                    // Direction 0 replaces the outline with a rectangle spanning the area's width
                    // between the outline's top and bottom.
                    result = new WrapRegion(area.X, extremes.MinY, area.Width, extremes.MaxY - extremes.MinY);
                }
                else
                {
                    // Keeps the outline running forward from the top-right extreme to the
                    // bottom-right one and replaces the rest with points on the area's left edge
                    // at MinY and MaxY; the branches differ only in how inserts shift indices.
                    // Square (0,0),(10,0),(10,10),(0,10) with area.Left -5 becomes
                    // (-5,0),(10,0),(10,10),(-5,10).
                    if (direction < 0)
                    {
                        Point item = new Point(area.Left, extremes.MaxY);
                        Point item2 = new Point(area.Left, extremes.MinY);
                        if (extremes.TopRightIndex < extremes.BottomRightIndex)
                        {
                            list.Insert(extremes.TopRightIndex, item2);
                            list.Insert(extremes.BottomRightIndex + 2, item);
                            WrapRegion.RemoveBetween(list, extremes.BottomRightIndex + 2, extremes.TopRightIndex);
                        }
                        else
                        {
                            list.Insert(extremes.TopRightIndex, item2);
                            list.Insert(extremes.BottomRightIndex + 1, item);
                            WrapRegion.RemoveBetween(list, extremes.BottomRightIndex + 1, extremes.TopRightIndex + 1);
                        }
                    }
                    else if (direction > 0)
                    {
                        // Mirror case: keeps the outline from the bottom-left extreme forward to
                        // the top-left one and adds points on the area's right edge; the same
                        // square with area.Right 15 becomes (0,0),(15,0),(15,10),(0,10).
                        Point item3 = new Point(area.Right, extremes.MaxY);
                        Point item4 = new Point(area.Right, extremes.MinY);
                        if (extremes.TopLeftIndex < extremes.BottomLeftIndex)
                        {
                            list.Insert(extremes.BottomLeftIndex, item3);
                            list.Insert(extremes.TopLeftIndex + 1, item4);
                            WrapRegion.RemoveBetween(list, extremes.TopLeftIndex + 1, extremes.BottomLeftIndex + 1);
                        }
                        else
                        {
                            list.Insert(extremes.TopLeftIndex + 1, item4);
                            list.Insert(extremes.BottomLeftIndex, item3);
                            WrapRegion.RemoveBetween(list, extremes.TopLeftIndex + 2, extremes.BottomLeftIndex);
                        }
                    }
                    // The rebuilt outline is simplified and is not marked rectangular.
                    result = WrapRegion.FromPoints(list);
                }
            }
        }
        else
        {
            result = this;
        }
        return result;
    }

    private Point GetPoint(int index)
    {
        return WrapRegion.PointAt(this.points, index);
    }

    private static Point PointAt(PointList list, int index)
    {
        if (index < 0)
        {
            // Brings a negative index into range, e.g. with 5 points -1 becomes 4 and -7 becomes
            // 3; the modulo below then wraps indices past the end. The list must not be empty,
            // since both steps divide by Count.
            index = list.Count + index - index / list.Count * list.Count;
        }
        return list[index % list.Count];
    }

    /// <summary>
    /// Compares outlines point by point in stored order, so the same shape started elsewhere or
    /// traced backward is unequal; IsRectangular and bounds are not compared.
    /// </summary>
    public bool SamePointsAs(WrapRegion other)
    {
        bool result;
        if ((object)other == null)
        {
            result = false;
        }
        else if ((object)this == (object)other)
        {
            result = true;
        }
        else if (object.Equals(other.points, this.points))
        {
            result = true;
        }
        else if (other.points != null && this.points != null)
        {
            if (other.points.Count != this.points.Count)
            {
                result = false;
            }
            else
            {
                result = true;
                for (int i = 0; i < this.points.Count; i++)
                {
                    if (!object.Equals(other.points[i], this.points[i]))
                    {
                        result = false;
                        break;
                    }
                }
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    public override bool Equals(object obj)
    {
        bool result;
        if (obj == null)
        {
            result = false;
        }
        else if ((object)this == obj)
        {
            result = true;
        }
        else if (obj.GetType() != typeof(WrapRegion))
        {
            result = false;
        }
        else
        {
            result = this.SamePointsAs((WrapRegion)obj);
        }
        return result;
    }

    public override int GetHashCode()
    {
        int result;
        // Defers to the point list's own hash; a null list hashes to 0.
        if (this.points == null)
        {
            result = 0;
        }
        else
        {
            result = this.points.GetHashCode();
        }
        return result;
    }

    public static bool operator ==(WrapRegion left, WrapRegion right)
    {
        // object.Equals makes two nulls equal and one null unequal, otherwise Equals above
        // decides.
        return object.Equals(left, right);
    }

    public static bool operator !=(WrapRegion left, WrapRegion right)
    {
        return !object.Equals(left, right);
    }

    /// <summary>
    /// Scratch result for ExtendToEdge: the smallest and largest Y and, at each, the indices of the
    /// leftmost and rightmost points.
    /// </summary>
    private class ExtremePoints
    {
        public int BottomLeftIndex;

        public int TopLeftIndex;

        public int MaxY;

        public int MinY;

        public int BottomRightIndex;

        public int TopRightIndex;

        /// <summary>
        /// For (0,0),(10,0),(10,10),(0,10) this gives MinY 0, MaxY 10, TopLeftIndex 0,
        /// TopRightIndex 1, BottomRightIndex 2, BottomLeftIndex 3.
        /// </summary>
        public void FindExtremes(PointList list)
        {
            this.Reset();
            int num = 2147483647;
            int num2 = 2147483647;
            int num3 = -2147483648;
            int num4 = -2147483648;
            for (int i = 0; i < list.Count; i++)
            {
                Point point = WrapRegion.PointAt(list, i);
                // A strictly smaller Y restarts both side candidates at this point; an equal Y
                // updates only a side it strictly improves, so ties keep the earliest index.
                if (this.MinY >= point.Y)
                {
                    if (this.MinY > point.Y)
                    {
                        num = point.X;
                        this.TopLeftIndex = i;
                        num3 = point.X;
                        this.TopRightIndex = i;
                    }
                    else if (num > point.X)
                    {
                        num = point.X;
                        this.TopLeftIndex = i;
                    }
                    else if (num3 < point.X)
                    {
                        num3 = point.X;
                        this.TopRightIndex = i;
                    }
                    this.MinY = point.Y;
                }
                if (this.MaxY <= point.Y)
                {
                    if (this.MaxY < point.Y)
                    {
                        num2 = point.X;
                        this.BottomLeftIndex = i;
                        num4 = point.X;
                        this.BottomRightIndex = i;
                    }
                    else if (num2 > point.X)
                    {
                        num2 = point.X;
                        this.BottomLeftIndex = i;
                    }
                    else if (num4 < point.X)
                    {
                        num4 = point.X;
                        this.BottomRightIndex = i;
                    }
                    this.MaxY = point.Y;
                }
            }
        }

        private void Reset()
        {
            // Sentinels make the first point set both extremes; indices stay -1 only for an empty
            // list.
            this.MinY = 2147483647;
            this.MaxY = -2147483648;
            this.TopLeftIndex = -1;
            this.BottomLeftIndex = -1;
            this.TopRightIndex = -1;
            this.BottomRightIndex = -1;
        }
    }

    /// <summary>
    /// Scratch state for RemoveConcavities: the vertex Scan found, its kind, and the nearest edges
    /// crossing its height on each side.
    /// </summary>
    private class CrossingScan
    {
        public int EdgeIndex;

        /// <summary>
        /// 1 or -1 for the two vertex kinds Scan detects, 0 when none was found.
        /// </summary>
        public int Direction;

        public int LeftCrossingIndex;

        /// <summary>
        /// Holds the X where the chosen edge meets the vertex's height; int.MinValue lets any
        /// crossing beat it.
        /// </summary>
        public int LeftCrossingY;

        public int RightCrossingIndex;

        /// <summary>
        /// Holds the X of the right-hand crossing; int.MaxValue lets any crossing beat it.
        /// </summary>
        public int RightCrossingY;

        public CrossingScan()
        {
            this.Reset();
        }

        public bool IsActive
        {
            get { return this.Direction != 0; }
        }

        public bool HasLeftCrossing
        {
            get { return this.LeftCrossingIndex >= 0; }
        }

        public bool HasRightCrossing
        {
            get { return this.RightCrossingIndex >= 0; }
        }

        private void Reset()
        {
            this.Direction = 0;
            this.EdgeIndex = -1;
            this.LeftCrossingY = -2147483648;
            this.RightCrossingY = 2147483647;
            this.LeftCrossingIndex = -1;
            this.RightCrossingIndex = -1;
        }

        /// <summary>
        /// Finds the first vertex from startIndex that is a local Y extreme with X moving one way
        /// through it, then looks for crossings.
        /// </summary>
        public void Scan(int startIndex, PointList list)
        {
            this.Reset();
            for (int i = startIndex; i < list.Count; i++)
            {
                Point point = WrapRegion.PointAt(list, i);
                Point point2 = WrapRegion.PointAt(list, i - 1);
                Point point3 = WrapRegion.PointAt(list, i + 1);
                // Direction 1: a local maximum of Y (a plateau counts if one side changes
                // strictly) while X never increases from previous through current to next.
                if (((point2.Y < point.Y && point.Y >= point3.Y) || (point2.Y <= point.Y && point.Y > point3.Y)) && point2.X >= point.X && point.X >= point3.X)
                {
                    this.Direction = 1;
                    this.EdgeIndex = i;
                    break;
                }
                // Direction -1: a local minimum of Y while X never decreases through the vertex.
                if (((point2.Y > point.Y && point.Y <= point3.Y) || (point2.Y >= point.Y && point.Y < point3.Y)) && point2.X <= point.X && point.X <= point3.X)
                {
                    this.Direction = -1;
                    this.EdgeIndex = i;
                    break;
                }
            }
            if (this.Direction != 0)
            {
                this.FindCrossings(list);
            }
        }

        private void FindCrossings(PointList list)
        {
            Point point = WrapRegion.PointAt(list, this.EdgeIndex);
            for (int i = 0; i < list.Count; i++)
            {
                // Skips the two edges that meet at the vertex.
                if (i != this.EdgeIndex && (i + 1) % list.Count != this.EdgeIndex)
                {
                    Point point2 = WrapRegion.PointAt(list, i);
                    Point point3 = WrapRegion.PointAt(list, i + 1);
                    // These two tests keep only edges whose Y range includes the vertex's Y.
                    if (point.Y <= point2.Y || point.Y <= point3.Y)
                    {
                        if (point.Y >= point2.Y || point.Y >= point3.Y)
                        {
                            // Horizontal edges give no single crossing X, so they are skipped.
                            if (point2.Y != point3.Y)
                            {
                                // A zero slope can only mean vertical here, whose crossing X is
                                // simply point2.X.
                                double num = (point2.X != point3.X) ? (((double)point2.Y - (double)point3.Y) / (double)(point2.X - point3.X)) : 0.0;
                                double num2 = (double)point2.Y - num * (double)point2.X;
                                // Edges with falling Y feed the right candidate, keeping the
                                // smallest X and skipped when both ends lie left; rising edges
                                // feed the left one, keeping the largest X. The int cast truncates
                                // toward zero. E.g. vertex (5,10) and edge (8,20) to (8,0) give
                                // right crossing X 8.
                                if (point2.Y > point3.Y)
                                {
                                    if (point2.X < point.X && point3.X < point.X)
                                    {
                                        continue;
                                    }
                                    int num3 = (num != 0.0) ? ((int)unchecked(((double)point.Y - num2) / num)) : point2.X;
                                    if (num3 < this.RightCrossingY)
                                    {
                                        this.RightCrossingY = num3;
                                        this.RightCrossingIndex = i;
                                    }
                                }
                                else
                                {
                                    if (point2.X > point.X && point3.X > point.X)
                                    {
                                        continue;
                                    }
                                    int num4 = (num != 0.0) ? ((int)unchecked(((double)point.Y - num2) / num)) : point2.X;
                                    if (num4 > this.LeftCrossingY)
                                    {
                                        this.LeftCrossingY = num4;
                                        this.LeftCrossingIndex = i;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
