/*
 * Holds a list of line segments and merges neighbours that lie close together along one axis.
 * ResolveOverlaps sorts this list across the chosen direction and the other list along it. It then
 * groups consecutive segments whose start coordinates differ by under 3 units and hands each group
 * to MergeAligned. MergeAligned joins same-colour pieces whose gap is small compared with their
 * widths plus the width of a crossing segment from the other list. LayoutGroups instead keeps
 * fusing overlapping, nearly coincident neighbours into one centred, wider segment until a pass
 * changes nothing.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Both sort methods flip segment ends in place before ordering, so code after a sort relies on
/// StartPoint being the left end (or the top end of a vertical segment).
/// </summary>
internal class LabelCollection : ElementBase2
{
    /// <summary>
    /// Set only by the owner constructor, so a collection built without an owner never calls into
    /// the null owner field.
    /// </summary>
    private bool notifyOwner;
    private LabelOwner owner;
    /// <summary>
    /// Starts at the smallest short value while minLayer starts at the largest, so the first added
    /// item sets both; the range only widens, because removals leave it as it is.
    /// </summary>
    private int maxLayer;
    private int minLayer;
    private ArrayList items;

    internal LabelCollection()
    {
        maxLayer = -32768;
        minLayer = 32767;
        items = new ArrayList();
    }

    internal LabelCollection(LabelOwner owner)
    {
        maxLayer = -32768;
        minLayer = 32767;
        items = new ArrayList();
        this.owner = owner;
        notifyOwner = true;
    }

    internal LineSegment this[int index]
    {
        get
        {
            return (LineSegment)items[index];
        }
        // Only replaces an existing slot: an index at or past ItemCount throws, and a negative
        // index fails inside ArrayList.
        set
        {
            if (index < ItemCount)
            {
                items[index] = value;
                return;
            }
            throw new ArgumentException("");
        }
    }

    internal int ItemCount
    {
        get
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Removals are gathered in one list and applied after every run is merged, so the indices used
    /// while scanning and merging keep pointing at the same segments.
    /// </summary>
    internal void ResolveOverlaps(bool horizontal, LabelCollection other)
    {
        SortPair(horizontal, other);
        ArrayList run = new ArrayList();
        ArrayList removed = new ArrayList();
        for (int i = 1; i < ItemCount; i++)
        {
            run.Clear();
            bool aligned;
            // Extends the run while each segment's start lies within 3 units of the previous one
            // across the axis; a segment that is not aligned leaves the run empty, and
            // MergeAligned then does nothing.
            do
            {
                LineSegment previous = this[i - 1];
                LineSegment current = this[i];
                if (horizontal)
                {
                    aligned = Math.Abs(previous.StartPoint.Y - current.StartPoint.Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.StartPoint.X - current.StartPoint.X) < 3f;
                }
                if (aligned)
                {
                    if (!run.Contains(i - 1))
                    {
                        run.Add(i - 1);
                    }
                    if (!run.Contains(i))
                    {
                        run.Add(i);
                    }
                    i++;
                    if (i == ItemCount)
                    {
                        break;
                    }
                }
            }
            while (aligned);
            MergeAligned(horizontal, this, other, run, removed);
        }
        removed.Sort(ArrayHelpers.IndexComparer());
        for (int i = 0; i < removed.Count; i++)
        {
            items.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Orders the run by where each segment begins along the axis and then walks neighbouring pairs
    /// in that order, so a merged result can absorb the next piece in the chain.
    /// </summary>
    private void MergeAligned(bool horizontal, LabelCollection target, LabelCollection other, ArrayList run, ArrayList removed)
    {
        float[] positions = new float[run.Count];
        if (horizontal)
        {
            for (int i = 0; i < run.Count; i++)
            {
                positions[i] = target[(int)run[i]].LeftPoint.X;
            }
        }
        else
        {
            for (int i = 0; i < run.Count; i++)
            {
                positions[i] = target[(int)run[i]].TopPoint.Y;
            }
        }
        // The positions are never reordered themselves; the returned indices are used as order[i]
        // to read run entries in sequence.
        int[] order = ArrayHelpers.SortedIndices(positions);
        for (int i = 1; i < run.Count; i++)
        {
            bool merge;
            do
            {
                LineSegment first = target[(int)run[order[i - 1]]];
                LineSegment second = target[(int)run[order[i]]];
                float distance;
                if (horizontal)
                {
                    // The gap is the smaller of start-to-start and end-to-start along the axis, so
                    // a second piece that begins near either end of the first counts as close.
                    distance = Math.Min(Math.Abs(first.StartPoint.X - second.StartPoint.X), Math.Abs(first.EndPoint.X - second.StartPoint.X));
                }
                else
                {
                    distance = Math.Min(Math.Abs(first.StartPoint.Y - second.StartPoint.Y), Math.Abs(first.EndPoint.Y - second.StartPoint.Y));
                }
                merge = ArrayHelpers.SameColor(first.Color, second.Color)
                    && distance < 2f * GetMergeTolerance(horizontal, first, second, other);
                if (merge)
                {
                    // The combined segment takes the second slot and the first slot is marked for
                    // removal, so on the next pass through the loop the combined segment becomes
                    // "first" and is compared with the following piece.
                    target[(int)run[order[i]]] = LineSegment.Combine(second, first);
                    removed.Add((int)run[order[i - 1]]);
                    i++;
                    if (i == run.Count)
                    {
                        break;
                    }
                }
            }
            while (merge);
        }
    }

    private void SortPair(bool horizontal, LabelCollection other)
    {
        if (horizontal)
        {
            SortVertically();
            other.SortHorizontally();
            return;
        }
        SortHorizontally();
        other.SortVertically();
    }

    /// <summary>
    /// Finds the first segment in the other list whose start falls between the two pieces, with
    /// that segment's own width added as slack on each side, and counts its width as a separator.
    /// For example, widths 1 and 1 with a separator of width 2 give a tolerance of 4, so
    /// MergeAligned merges when the gap is under 8.
    /// </summary>
    private float GetMergeTolerance(bool horizontal, LineSegment first, LineSegment second, LabelCollection other)
    {
        float separator = 0f;
        if (horizontal)
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                LineSegment line = other[i];
                if (line.StartPoint.X <= second.LeftPoint.X + line.Width
                    && line.StartPoint.X >= first.RightPoint.X - line.Width)
                {
                    separator = line.Width;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < other.ItemCount; i++)
            {
                LineSegment line = other[i];
                if (line.StartPoint.Y <= first.BottomPoint.Y + line.Width
                    && line.StartPoint.Y >= second.TopPoint.Y - line.Width)
                {
                    separator = line.Width;
                    break;
                }
            }
        }
        return separator + first.Width + second.Width;
    }

    /// <summary>
    /// Repeats full passes until a pass merges nothing, because a merged segment can come to
    /// overlap a neighbour it did not overlap before.
    /// </summary>
    internal void LayoutGroups(bool horizontal)
    {
        if (horizontal)
        {
            SortVertically();
        }
        else
        {
            SortHorizontally();
        }
        bool merged;
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;
            // Walks from the end down, so indices are added to removed in falling order and
            // removing them in that order never shifts an index still waiting to be removed.
            for (int i = ItemCount - 1; i >= 1; i--)
            {
                bool join = false;
                LineSegment current = this[i];
                LineSegment previous = this[i - 1];
                LineSegment joined = null;
                float offset = 0f;
                // The margin is the two widths added together, so pieces whose extents are
                // separated by less than that still count as overlapping.
                if (RangesOverlap(horizontal, current, previous, current.Width + previous.Width))
                {
                    if (horizontal)
                    {
                        if (ArrayHelpers.SameColor(current.Color, previous.Color)
                            && current.StartPoint.Y - previous.StartPoint.Y <= (current.Width + previous.Width) / 2f)
                        {
                            join = true;
                            offset = current.StartPoint.Y - previous.StartPoint.Y;
                            float y = previous.StartPoint.Y + offset / 2f;
                            joined = new LineSegment(
                                new PointF(Math.Min(current.LeftPoint.X, previous.LeftPoint.X), y),
                                new PointF(Math.Max(current.RightPoint.X, previous.RightPoint.X), y));
                        }
                    }
                    else
                    {
                        if (ArrayHelpers.SameColor(current.Color, previous.Color)
                            && current.StartPoint.X - previous.StartPoint.X <= (current.Width + previous.Width) / 2f)
                        {
                            join = true;
                            // Here offset is half the X difference, and it is used both to place
                            // the centre and, in the width step below, to widen the result.
                            offset = (current.StartPoint.X - previous.StartPoint.X) / 2f;
                            float x = previous.StartPoint.X + offset;
                            joined = new LineSegment(
                                new PointF(x, Math.Min(current.TopPoint.Y, previous.TopPoint.Y)),
                                new PointF(x, Math.Max(current.BottomPoint.Y, previous.BottomPoint.Y)));
                        }
                    }
                }
                if (join)
                {
                    removed.Add(i);
                    joined.Width = (current.Width + previous.Width) / 2f + offset;
                    joined.Layer = Math.Min(current.Layer, previous.Layer);
                    joined.Color = current.Color;
                    // Writing the joined segment into slot i-1 lets the next iteration compare it
                    // with the segment before it, so a single pass can chain several joins.
                    this[i - 1] = joined;
                    merged = true;
                }
            }
            for (int i = 0; i < removed.Count; i++)
            {
                items.RemoveAt((int)removed[i]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Widens first's extent by the margin on both sides and returns true only when one of second's
    /// two ends falls inside that range. For example, first spans X 10 to 20 with margin 3, giving
    /// 7 to 23, and second starting at 22 counts as overlapping.
    /// </summary>
    private static bool RangesOverlap(bool horizontal, LineSegment first, LineSegment second, float margin)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.LeftPoint.X - margin;
            high = first.RightPoint.X + margin;
            start = second.LeftPoint.X;
            end = second.RightPoint.X;
        }
        else
        {
            low = first.TopPoint.Y - margin;
            high = first.BottomPoint.Y + margin;
            start = second.TopPoint.Y;
            end = second.BottomPoint.Y;
        }
        if (start >= low && start <= high)
        {
            return true;
        }
        return end >= low && end <= high;
    }

    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < ItemCount; i++)
        {
            this[i].Draw(graphics, offset);
            // Writes each segment's list index at its top-left corner, shifted by the same offset
            // as the drawing, so the order after sorting or merging can be seen on screen.
            graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black),
                this[i].LeftPoint.X - offset.X, this[i].TopPoint.Y - offset.Y);
        }
    }

    internal void SortHorizontally()
    {
        for (int i = 0; i < ItemCount; i++)
        {
            LineSegment line = this[i];
            // A vertical segment has equal X values, so its ends are ordered by Y instead, which
            // keeps the start-point rule consistent for every segment.
            if (line.StartPoint.X > line.EndPoint.X)
            {
                line.SwapEnds();
            }
            else if (line.StartPoint.X == line.EndPoint.X && line.StartPoint.Y > line.EndPoint.Y)
            {
                line.SwapEnds();
            }
        }
        items.Sort(LineSegment.XOrder);
    }

    internal void SortVertically()
    {
        for (int i = 0; i < ItemCount; i++)
        {
            LineSegment line = this[i];
            if (line.StartPoint.Y > line.EndPoint.Y)
            {
                line.SwapEnds();
            }
            else if (line.StartPoint.Y == line.EndPoint.Y && line.StartPoint.X > line.EndPoint.X)
            {
                line.SwapEnds();
            }
        }
        items.Sort(LineSegment.YOrder);
    }

    /// <summary>
    /// Duplicates are detected with == in ContainsItem and silently skipped, so the owner is
    /// notified of each item at most once through this collection.
    /// </summary>
    internal void AddItem(LineSegment item)
    {
        if (ContainsItem(item))
        {
            return;
        }
        items.Add(item);
        minLayer = Math.Min(minLayer, item.Layer);
        maxLayer = Math.Max(maxLayer, item.Layer);
        if (notifyOwner)
        {
            owner.RegisterSegment(item);
        }
    }

    internal bool ContainsItem(LineSegment item)
    {
        for (int i = 0; i < ItemCount; i++)
        {
            if (this[i] == item)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from the end and removes only the last matching entry; the layer range is not
    /// recalculated.
    /// </summary>
    internal bool RemoveItem(LineSegment item)
    {
        for (int i = ItemCount - 1; i >= 0; i--)
        {
            if (this[i] == item)
            {
                items.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes one matching entry for each item in other and returns true if at least one removal
    /// happened.
    /// </summary>
    internal bool RemoveAllFrom(LabelCollection other)
    {
        bool removed = false;
        for (int i = 0; i < other.ItemCount; i++)
        {
            removed |= RemoveItem(other[i]);
        }
        return removed;
    }
}
