/*
 * Keeps segments in an ArrayList, tracks the smallest and largest Width of added segments, and
 * forwards each newly added segment to a parent container when one was supplied. AdjustSegments
 * normalizes and sorts this list and a crossing list, groups runs of neighbours whose fixed
 * coordinate stays within 3 units, then chain-merges group members whose gap is under twice a
 * thickness-based spacing. BalanceSegments repeatedly fuses adjacent overlapping parallel segments
 * into one centred segment until a pass merges nothing. Both collect indices to delete during a
 * scan and remove them afterwards in descending order, so earlier removals never shift pending
 * indices.
 */
using System;
using System.Drawing;
using System.Collections;

/// <summary>
/// Represents a list of segments.
/// </summary>
internal partial class SegmentCollection : ShapeBase
{
    /// <summary>
    /// Default Constructor.
    /// </summary>
    internal SegmentCollection()
    {
        // Starting at the extreme opposite short values makes the first AddSegment set both bounds
        // to its width, e.g. a width of 5 gives minWidth 5 and maxWidth 5.
        maxWidth = -32768;
        minWidth = 32767;
        segments = new ArrayList();
    }
    /// <summary>
    /// Constructor with parameters.
    /// </summary>
    /// <param name="parent">Container that also receives every added segment.</param>
    internal SegmentCollection(ParentContainer parent)
    {
        maxWidth = -32768;
        minWidth = 32767;
        segments = new ArrayList();
        this.parent = parent;
        // Only this constructor sets hasParent, so AddSegment forwards to parent only for
        // collections built with one.
        hasParent = true;
    }
    /// <summary>
    /// Gets or sets the segment by index.
    /// </summary>
    internal Segment this[int index]
    {
        get
        {
            return (Segment)segments[index];
        }
        set
        {
            // Indexes at or past Count throw instead of growing the list, and replacing a slot
            // leaves minWidth and maxWidth unchanged.
            if (index >= this.Count)
                throw new ArgumentException("Argument out of range!");
            else
                segments[index] = value;
        }
    }
    /// <summary>
    /// Merges runs of aligned segments and removes the merged ones.
    /// </summary>
    /// <param name="horizontal">Whether the segments are horizontal.</param>
    /// <param name="source">The crossing segments.</param>
    internal void AdjustSegments(bool horizontal, SegmentCollection source)
    {
        // This list is sorted along the run direction and source along the other axis, which
        // GetSpacing scans during merging.
        SortSegments(horizontal, source);

        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        // Starts at 1 because every step compares element index-1 with element index.
        int index = 1;
        while (index < this.Count)
        {
            group.Clear();
            // Consecutive pairs are chained, so Y values 10, 12, 14 form one group although 10 and
            // 14 differ by 4.
            do
            {
                Segment p1 = this[index - 1], p2 = this[index];
                bool aligned;
                if (horizontal)
                    aligned = Math.Abs(p1.StartPoint.Y - p2.StartPoint.Y) < 3f;
                else
                    aligned = Math.Abs(p1.StartPoint.X - p2.StartPoint.X) < 3f;
                if (!aligned)
                    break;
                // Neighbouring pairs share an element, so the Contains checks keep each index in
                // the group once.
                if (!group.Contains(index - 1))
                    group.Add(index - 1);
                if (!group.Contains(index))
                    group.Add(index);
                index++;
            }
            while (index != this.Count);
            // When the first pair is not aligned the group is empty and MergeGroup's loop does
            // nothing.
            MergeGroup(horizontal, this, source, group, removed);
            index++;
        }
        // Descending order keeps each RemoveAt from shifting indices still waiting to be removed.
        removed.Sort(GeometryUtil.CreateDescendingComparer());
        for (int i = 0; i < removed.Count; i++)
        {
            segments.RemoveAt((int)removed[i]);
        }
    }
    private void MergeGroup(bool horizontal, SegmentCollection target, SegmentCollection source, ArrayList group, ArrayList removed)
    {
        // Keys are each member's leading coordinate (left X or top Y), and sortIndex sets the
        // order in which members are paired.
        float[] keys = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
                keys[i] = target[(int)group[i]].LeftPoint.X;
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
                keys[i] = target[(int)group[i]].TopPoint.Y;
        }
        int[] sortIndex = GeometryUtil.SortIndices(keys);

        for (int i = 1; i < group.Count; i++)
        {
            // Each merge stores the result in p2's slot and advances i, so the next pair compares
            // that merged segment with the next member: for close A, B, C, B's slot gets Merge(B,
            // A), then C's slot gets Merge(C, AB), and A and B are removed.
            while (true)
            {
                Segment p1 = target[(int)group[sortIndex[i - 1]]], p2 = target[(int)group[sortIndex[i]]];
                float gap;
                if (horizontal)
                    gap = Math.Min(Math.Abs(p1.StartPoint.X - p2.StartPoint.X), Math.Abs(p1.EndPoint.X - p2.StartPoint.X));
                else
                    gap = Math.Min(Math.Abs(p1.StartPoint.Y - p2.StartPoint.Y), Math.Abs(p1.EndPoint.Y - p2.StartPoint.Y));
                // With thicknesses 2 and 3 and a crossing segment of thickness 4, spacing is 9, so
                // segments merge when the gap is under 18.
                bool close = GeometryUtil.IsSameDirection(p1.Direction, p2.Direction)
                    && gap < 2f * GetSpacing(horizontal, p1, p2, source);
                if (!close)
                    break;
                target[(int)group[sortIndex[i]]] = Segment.Merge(p2, p1);
                removed.Add((int)group[sortIndex[i - 1]]);
                i++;
                if (i == group.Count)
                    break;
            }
        }
    }

    /// <summary>
    /// Normalizes and sorts this list and the source list.
    /// </summary>
    /// <param name="horizontal">Whether the segments are horizontal.</param>
    /// <param name="source">The crossing segments.</param>
    private void SortSegments(bool horizontal, SegmentCollection source)
    {
        if (horizontal)
        {
            SortSegmentsByX();
            source.SortSegmentsByY();
        }
        else
        {
            SortSegmentsByY();
            source.SortSegmentsByX();
        }
    }
    private float GetSpacing(bool horizontal, Segment first, Segment second, SegmentCollection source)
    {
        // Stays 0 when no crossing segment lies between the two, leaving only their own
        // thicknesses as spacing.
        float dis = 0f;

        for (int i = 0; i < source.Count; i++)
        {
            Segment path = source[i];
            if (horizontal)
            {
                // The first source segment whose start X falls between first's right end and
                // second's left end, each widened by its thickness, adds that thickness; the loop
                // stops at that match.
                if (path.StartPoint.X <= second.LeftPoint.X + path.Thickness
                    && path.StartPoint.X >= first.RightPoint.X - path.Thickness)
                {
                    dis = path.Thickness;
                    break;
                }
            }
            else
            {
                // For vertical runs the window is second's top to first's bottom, widened by the
                // crossing segment's thickness.
                if (path.StartPoint.Y <= first.BottomPoint.Y + path.Thickness
                    && path.StartPoint.Y >= second.TopPoint.Y - path.Thickness)
                {
                    dis = path.Thickness;
                    break;
                }
            }
        }
        return dis + first.Thickness + second.Thickness;
    }
    /// <summary>
    /// Merges neighbouring parallel segments until nothing changes.
    /// </summary>
    /// <param name="horizontal">Whether the segments are horizontal.</param>
    internal void BalanceSegments(bool horizontal)
    {
        if (horizontal)
            SortSegmentsByX();
        else
            SortSegmentsByY();

        bool isMerged;
        do
        {
            ArrayList removed = new ArrayList();
            isMerged = false;
            // Walks from the end so the merged segment written to count-1 is compared with count-2
            // in the same pass, and removed indices are collected in descending order.
            for (int count = Count - 1; count >= 1; count--)
            {
                bool isConnected = false;
                Segment path2 = this[count];
                Segment path3 = this[count - 1];
                Segment path = null;
                float offset = 0f;
                // The overlap tolerance is the sum of both thicknesses.
                if (Overlaps(horizontal, path2, path3, path2.Thickness + path3.Thickness))
                {
                    if (horizontal)
                    {
                        if (GeometryUtil.IsSameDirection(path2.Direction, path3.Direction)
                            && path2.StartPoint.Y - path3.StartPoint.Y <= (path2.Thickness + path3.Thickness) / 2f)
                        {
                            isConnected = true;
                            // Horizontally offset is the full Y difference: Y 10 and 12 with
                            // thickness 2 each gives y 11 and thickness 2 + 2 = 4.
                            offset = path2.StartPoint.Y - path3.StartPoint.Y;
                            float y = path3.StartPoint.Y + offset / 2f;
                            path = new Segment(new PointF(Math.Min(path2.LeftPoint.X, path3.LeftPoint.X), y),
                                new PointF(Math.Max(path2.RightPoint.X, path3.RightPoint.X), y));
                        }
                    }
                    else
                    {
                        if (GeometryUtil.IsSameDirection(path2.Direction, path3.Direction)
                            && path2.StartPoint.X - path3.StartPoint.X <= (path2.Thickness + path3.Thickness) / 2f)
                        {
                            isConnected = true;
                            // Vertically offset is half the X difference: X 10 and 12 with
                            // thickness 2 each gives x 11 and thickness 2 + 1 = 3.
                            offset = (path2.StartPoint.X - path3.StartPoint.X) / 2f;
                            float x = path3.StartPoint.X + offset;
                            path = new Segment(new PointF(x, Math.Min(path2.TopPoint.Y, path3.TopPoint.Y)),
                                new PointF(x, Math.Max(path2.BottomPoint.Y, path3.BottomPoint.Y)));
                        }
                    }
                }
                if (isConnected)
                {
                    removed.Add(count);
                    // Thickness is the mean of both plus offset, so fused segments grow by the
                    // distance they spanned.
                    path.Thickness = (path2.Thickness + path3.Thickness) / 2f + offset;
                    path.Width = Math.Min(path2.Width, path3.Width);
                    path.Direction = path2.Direction;
                    this[count - 1] = path;
                    isMerged = true;
                }
            }
            for (int i = 0; i < removed.Count; i++)
            {
                // Indices are descending from the backward scan, so earlier removals do not shift
                // later ones.
                segments.RemoveAt((int)removed[i]);
            }
        }
        while (isMerged);
    }
    private static bool Overlaps(bool horizontal, Segment first, Segment second, float tolerance)
    {
        float low, high, start, end;
        if (horizontal)
        {
            low = first.LeftPoint.X - tolerance;
            high = first.RightPoint.X + tolerance;
            start = second.LeftPoint.X;
            end = second.RightPoint.X;
        }
        else
        {
            low = first.TopPoint.Y - tolerance;
            high = first.BottomPoint.Y + tolerance;
            start = second.TopPoint.Y;
            end = second.BottomPoint.Y;
        }
        // Only the ends of second are tested against first's widened range, so a second segment
        // extending past both ends of that range returns false.
        if (start >= low && start <= high)
            return true;
        return end >= low && end <= high;
    }
    /// <summary>
    /// Draws every segment and labels it with its list index at its left and top coordinates
    /// shifted by offset.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].Draw(graphics, offset);
            graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black),
                this[i].LeftPoint.X - offset.X, this[i].TopPoint.Y - offset.Y);
        }
    }
    internal void SortSegmentsByY()
    {
        // Orients each segment so its start has the smaller X, with Y deciding when X is equal,
        // before sorting with the Y comparer.
        for (int i = 0; i < Count; i++)
        {
            if (this[i].StartPoint.X > this[i].EndPoint.X)
            {
                this[i].Reverse();
            }
            else if (this[i].StartPoint.X == this[i].EndPoint.X)
            {
                if (this[i].StartPoint.Y > this[i].EndPoint.Y)
                    this[i].Reverse();
            }
        }

        segments.Sort(Segment.GetYComparer());
    }
    internal void SortSegmentsByX()
    {
        // Orients each segment so its start has the smaller Y, with X deciding when Y is equal,
        // before sorting with the X comparer.
        for (int i = 0; i < Count; i++)
        {
            if (this[i].StartPoint.Y > this[i].EndPoint.Y)
            {
                this[i].Reverse();
            }
            else if (this[i].StartPoint.Y == this[i].EndPoint.Y)
            {
                if (this[i].StartPoint.X > this[i].EndPoint.X)
                    this[i].Reverse();
            }
        }

        segments.Sort(Segment.GetXComparer());
    }
    internal void AddSegment(Segment path)
    {
        // Segments matching an existing one by Segment.IsSame are ignored, so width bounds and the
        // parent change only for new segments.
        if (this.Contains(path))
            return;
        segments.Add(path);
        minWidth = Math.Min(minWidth, path.Width);
        maxWidth = Math.Max(maxWidth, path.Width);
        if (hasParent)
            parent.AddSegment(path);
    }
    internal bool Contains(Segment path)
    {
        bool isEqual = false;
        for (int i = 0; i < Count; i++)
        {
            if (Segment.IsSame(this[i], path))
            {
                isEqual = true;
                break;
            }
        }
        return isEqual;
    }
    internal bool RemoveSegment(Segment path)
    {
        bool isContain = false;
        // Scans from the end and removes only the last matching segment, returning whether one was
        // found.
        for (int i = Count - 1; i >= 0; i--)
        {
            if (Segment.IsSame(this[i], path))
            {
                segments.RemoveAt(i);
                isContain = true;
                break;
            }
        }
        return isContain;
    }
    /// <summary>
    /// Removes every segment of the given list from this list.
    /// </summary>
    /// <param name="path">Segments to be removed.</param>
    /// <returns>Whether any segment was found.</returns>
    internal bool ContainsAny(SegmentCollection path)
    {
        bool isExist = false;
        for (int i = 0; i < path.Count; i++)
        {
            // The non-short-circuit |= makes RemoveSegment run for every segment even after a
            // match.
            isExist |= RemoveSegment(path[i]);
        }
        return isExist;
    }
    internal int Count
    {
        get
        {
            return segments.Count;
        }
    }
}
