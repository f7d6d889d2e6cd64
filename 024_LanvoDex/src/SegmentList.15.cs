/*
 * Keeps an ordered list of line segments and tidies it for one orientation at a time. AddSegment
 * skips duplicates, tracks the lowest and highest order value, and forwards each new segment to an
 * optional layout. Resolve collapses neighbouring parallel segments of the same style into one
 * wider segment. GroupOverlapping finds runs of segments on one line and joins collinear pieces
 * whose gap a crossing list's widths can bridge. Both first call the sort methods, which fix each
 * segment's direction and then order the list, because merging only compares list neighbours.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentList : SegmentBase
{
    /// <summary>
    /// True only when the list was built with a layout, so AddSegment knows to forward new segments
    /// to it.
    /// </summary>
    private bool hasLayout;
    private Layout2 layout;
    private int maxOrder;
    private int minOrder;
    private ArrayList segments;

    // Constructors
    internal SegmentList()
    {
        this.segments = new ArrayList();
        // The order bounds start at the opposite extremes of the 16-bit range, so the first added
        // segment sets both of them.
        this.maxOrder = -32768;
        this.minOrder = 0x7fff;
    }

    internal SegmentList(Layout2 layout)
    {
        this.segments = new ArrayList();
        this.maxOrder = -32768;
        this.minOrder = 0x7fff;
        this.layout = layout;
        this.hasLayout = true;
    }

    internal Segment this[int index]
    {
        get
        {
            return (Segment) this.segments[index];
        }
        // An index at or past Count throws ArgumentException here. A negative index is passed on
        // to ArrayList, which rejects it itself.
        set
        {
            if (index >= this.Count)
            {
                throw new ArgumentException();
            }
            this.segments[index] = value;
        }
    }

    internal int Count
    {
        get
        {
            return this.segments.Count;
        }
    }

    /// <summary>
    /// Sorts both lists, walks this list for runs of consecutive segments lying on the same line,
    /// and merges each run through MergeGroup. Indices to drop are collected across all runs and
    /// removed only at the end, so the group indices stay valid while merging.
    /// </summary>
    internal void GroupOverlapping(bool horizontal, SegmentList crossing)
    {
        this.SortPair(horizontal, crossing);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int i = 1;
        while (i < this.Count)
        {
            group.Clear();
            while (true)
            {
                Segment previous = this[i - 1];
                Segment current = this[i];
                bool aligned;
                if (horizontal)
                {
                    // Two segments count as on the same line when their perpendicular coordinate
                    // differs by under 3. For example, horizontal starts at Y 10 and 12.5 align,
                    // but 10 and 13 do not.
                    aligned = Math.Abs(previous.GetStart().Y - current.GetStart().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.GetStart().X - current.GetStart().X) < 3f;
                }
                if (!aligned)
                {
                    break;
                }
                if (!group.Contains(i - 1))
                {
                    group.Add(i - 1);
                }
                if (!group.Contains(i))
                {
                    group.Add(i);
                }
                i++;
                if (i == this.Count)
                {
                    break;
                }
            }
            // When the first pair was not aligned, the group is empty and MergeGroup does nothing.
            this.MergeGroup(horizontal, this, crossing, group, removed);
            // Skips the pair that broke the run. The next pass compares the breaking segment with
            // its successor.
            i++;
        }
        removed.Sort(SortHelper.CreateIndexComparer());
        for (int k = 0; k < removed.Count; k++)
        {
            this.segments.RemoveAt((int) removed[k]);
        }
    }

    /// <summary>
    /// Orders the group by position along the line, then checks each consecutive pair. Same-styled
    /// pieces whose gap is under twice the tolerance are merged into the later slot, and the
    /// earlier slot is recorded for removal. Because the merged segment sits in the later slot, it
    /// becomes the first of the next pair, so a whole chain can fold into one segment.
    /// </summary>
    private void MergeGroup(bool horizontal, SegmentList target, SegmentList crossing, ArrayList group, ArrayList removed)
    {
        float[] positions = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = target[(int) group[i]].GetLeft().X;
            }
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
            {
                positions[i] = target[(int) group[i]].GetTop().Y;
            }
        }
        int[] order = SortHelper.GetSortedIndices(positions);
        for (int j = 1; j < group.Count; j++)
        {
            Segment first = target[(int) group[order[j - 1]]];
            Segment second = target[(int) group[order[j]]];
            float gap;
            if (horizontal)
            {
                // The gap is measured from the second segment's start to whichever of the first
                // segment's ends lies closer.
                gap = Math.Min(Math.Abs(first.GetStart().X - second.GetStart().X), Math.Abs(first.GetEnd().X - second.GetStart().X));
            }
            else
            {
                gap = Math.Min(Math.Abs(first.GetStart().Y - second.GetStart().Y), Math.Abs(first.GetEnd().Y - second.GetStart().Y));
            }
            bool adjacent = SortHelper.AreEqual(first.GetStyle(), second.GetStyle()) && (gap < (2f * this.GetTolerance(horizontal, first, second, crossing)));
            if (adjacent)
            {
                target[(int) group[order[j]]] = Segment.Merge(second, first);
                removed.Add((int) group[order[j - 1]]);
            }
        }
    }

    private void SortPair(bool horizontal, SegmentList other)
    {
        if (horizontal)
        {
            this.SortByStart();
            other.SortByRange();
        }
        else
        {
            this.SortByRange();
            other.SortByStart();
        }
    }

    /// <summary>
    /// The tolerance is the width of the first crossing segment that starts inside the span between
    /// the two pieces (widened by its own width), plus both pieces' widths. For example, widths 1
    /// and 1 with a crossing of width 2 give 4, so gaps under 8 merge. With no such crossing, the
    /// widths alone count.
    /// </summary>
    private float GetTolerance(bool horizontal, Segment first, Segment second, SegmentList crossing)
    {
        float width = 0f;
        if (horizontal)
        {
            for (int i = 0; i < crossing.Count; i++)
            {
                Segment line = crossing[i];
                PointF start = line.GetStart();
                if ((start.X <= (second.GetLeft().X + line.GetWidth())) && (start.X >= (first.GetRight().X - line.GetWidth())))
                {
                    width = line.GetWidth();
                    break;
                }
            }
        }
        else
        {
            for (int j = 0; j < crossing.Count; j++)
            {
                Segment line = crossing[j];
                PointF start = line.GetStart();
                if ((start.Y <= (first.GetBottom().Y + line.GetWidth())) && (start.Y >= (second.GetTop().Y - line.GetWidth())))
                {
                    width = line.GetWidth();
                    break;
                }
            }
        }
        return ((width + first.GetWidth()) + second.GetWidth());
    }

    /// <summary>
    /// Repeats backward passes over neighbouring pairs until a pass merges nothing. Going from the
    /// end means the removed indices are descending, so each RemoveAt leaves the remaining recorded
    /// indices in place.
    /// </summary>
    internal void Resolve(bool horizontal)
    {
        if (horizontal)
        {
            this.SortByStart();
        }
        else
        {
            this.SortByRange();
        }
        bool merged;
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;
            for (int i = this.Count - 1; i >= 1; i--)
            {
                bool found = false;
                Segment current = this[i];
                Segment previous = this[i - 1];
                Segment combined = null;
                float offset = 0f;
                // Pairs qualify when their spans overlap within the sum of their widths and their
                // styles are equal.
                if (Overlaps(horizontal, current, previous, current.GetWidth() + previous.GetWidth()) && SortHelper.AreEqual(current.GetStyle(), previous.GetStyle()))
                {
                    float halfWidth = (current.GetWidth() + previous.GetWidth()) / 2f;
                    if (horizontal)
                    {
                        // The start difference is signed, so a negative difference always passes
                        // this check.
                        if ((current.GetStart().Y - previous.GetStart().Y) <= halfWidth)
                        {
                            found = true;
                            offset = current.GetStart().Y - previous.GetStart().Y;
                            // For example, horizontal starts at Y 10 and 11 with widths 2 and 2
                            // give halfWidth 2 and offset 1. The line is placed at Y 10.5 and gets
                            // width 2 + 1 = 3 below.
                            float y = previous.GetStart().Y + (offset / 2f);
                            PointF left = new PointF(Math.Min(current.GetLeft().X, previous.GetLeft().X), y);
                            PointF right = new PointF(Math.Max(current.GetRight().X, previous.GetRight().X), y);
                            combined = new Segment(left, right);
                        }
                    }
                    else
                    {
                        if ((current.GetStart().X - previous.GetStart().X) <= halfWidth)
                        {
                            found = true;
                            offset = (current.GetStart().X - previous.GetStart().X) / 2f;
                            float x = previous.GetStart().X + offset;
                            PointF top = new PointF(x, Math.Min(current.GetTop().Y, previous.GetTop().Y));
                            PointF bottom = new PointF(x, Math.Max(current.GetBottom().Y, previous.GetBottom().Y));
                            combined = new Segment(top, bottom);
                        }
                    }
                }
                if (found)
                {
                    removed.Add(i);
                    combined.SetWidth(((current.GetWidth() + previous.GetWidth()) / 2f) + offset);
                    combined.SetOrder(Math.Min(current.GetOrder(), previous.GetOrder()));
                    combined.SetStyle(current.GetStyle());
                    // The combined segment replaces the earlier slot, so the next iteration
                    // compares it with the segment before it. This lets several segments fold
                    // together in one pass.
                    this[i - 1] = combined;
                    merged = true;
                }
            }
            for (int k = 0; k < removed.Count; k++)
            {
                this.segments.RemoveAt((int) removed[k]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Widens the first span by the tolerance on both sides. Returns true when either endpoint of
    /// the second span falls inside that widened span.
    /// </summary>
    private static bool Overlaps(bool horizontal, Segment first, Segment second, float tolerance)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.GetLeft().X - tolerance;
            high = first.GetRight().X + tolerance;
            start = second.GetLeft().X;
            end = second.GetRight().X;
        }
        else
        {
            low = first.GetTop().Y - tolerance;
            high = first.GetBottom().Y + tolerance;
            start = second.GetTop().Y;
            end = second.GetBottom().Y;
        }
        if ((start >= low) && (start <= high))
        {
            return true;
        }
        if (end >= low)
        {
            return (end <= high);
        }
        return false;
    }

    /// <summary>
    /// Draws each segment, then its list index as a small label at its top-left corner, shifted by
    /// the offset.
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < this.Count; i++)
        {
            this[i].Draw(graphics, offset);
            graphics.DrawString(i.ToString(), new Font("Calibri", 3f), new SolidBrush(Color.Black), this[i].GetLeft().X - offset.X, this[i].GetTop().Y - offset.Y);
        }
    }

    /// <summary>
    /// Turns every segment so it runs toward larger X (or larger Y when X is equal) before sorting.
    /// Reverse changes the segment objects themselves.
    /// </summary>
    internal void SortByRange()
    {
        for (int i = 0; i < this.Count; i++)
        {
            Segment segment = this[i];
            if (segment.GetStart().X > segment.GetEnd().X)
            {
                segment.Reverse();
            }
            else if ((segment.GetStart().X == segment.GetEnd().X) && (segment.GetStart().Y > segment.GetEnd().Y))
            {
                segment.Reverse();
            }
        }
        this.segments.Sort(Segment.CreateRangeComparer());
    }

    /// <summary>
    /// Turns every segment so it runs toward larger Y (or larger X when Y is equal) before sorting
    /// with the start comparer.
    /// </summary>
    internal void SortByStart()
    {
        for (int i = 0; i < this.Count; i++)
        {
            Segment segment = this[i];
            if (segment.GetStart().Y > segment.GetEnd().Y)
            {
                segment.Reverse();
            }
            else if ((segment.GetStart().Y == segment.GetEnd().Y) && (segment.GetStart().X > segment.GetEnd().X))
            {
                segment.Reverse();
            }
        }
        this.segments.Sort(Segment.CreateStartComparer());
    }

    /// <summary>
    /// A segment that Segment.IsSame matches to an existing entry is ignored entirely, including
    /// the order bounds and the layout.
    /// </summary>
    internal void AddSegment(Segment segment)
    {
        if (this.Contains(segment))
        {
            return;
        }
        this.segments.Add(segment);
        this.minOrder = Math.Min(this.minOrder, segment.GetOrder());
        this.maxOrder = Math.Max(this.maxOrder, segment.GetOrder());
        if (this.hasLayout)
        {
            this.layout.AddSegment(segment);
        }
    }

    internal bool Contains(Segment segment)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (Segment.IsSame(this[i], segment))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes at most one matching entry, scanning from the end. It does not touch minOrder,
    /// maxOrder or the layout.
    /// </summary>
    internal bool RemoveSegment(Segment segment)
    {
        for (int i = this.Count - 1; i >= 0; i--)
        {
            if (Segment.IsSame(this[i], segment))
            {
                this.segments.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes from this list every segment of the other list that it matches and returns whether
    /// at least one was removed. The |= operator keeps the loop going after the first hit.
    /// </summary>
    internal bool ContainsAny(SegmentList other)
    {
        bool found = false;
        for (int i = 0; i < other.Count; i++)
        {
            found |= this.RemoveSegment(other[i]);
        }
        return found;
    }
}
