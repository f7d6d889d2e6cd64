/*
 * Holds a list of Segment objects and joins segments that lie close together. ResolveOverlaps
 * sorts this collection and a crossing collection. It then gathers runs of neighbours whose xeb
 * coordinates across the line differ by less than 3, and MergeGroup folds pairs in each run whose
 * gap is below twice GetNeighbourWidth, deleting the absorbed entries at the end. BuildMerges
 * makes repeated passes that replace an overlapping adjacent pair with one segment on their
 * midline, and stops after a pass that merges nothing. AddEntry skips duplicates, tracks the hlx
 * range and forwards each new segment to the parent.
 */
using System;
using System.Collections;
using System.Drawing;

internal class EntryCollection : ChartElement
{
    #region Fields
    /// <summary>
    /// Running maximum of hlx over added segments. It starts at short.MinValue so that the first
    /// AddEntry sets it, and it is updated only in AddEntry.
    /// </summary>
    internal int maxPos;
    /// <summary>
    /// Running minimum of hlx, starting at short.MaxValue. While the collection is empty, minPos is
    /// greater than maxPos.
    /// </summary>
    internal int minPos;
    internal ArrayList lineItems;
    internal ItemHost parent;
    /// <summary>
    /// True only when the ItemHost constructor was used. Otherwise parent stays null and AddEntry
    /// must not call it.
    /// </summary>
    internal bool hasParent;
    #endregion

    #region Construction
    internal EntryCollection()
    {
        maxPos = short.MinValue;
        minPos = short.MaxValue;
        lineItems = new ArrayList();
    }

    internal EntryCollection(ItemHost parent)
    {
        maxPos = short.MinValue;
        minPos = short.MaxValue;
        lineItems = new ArrayList();

        this.parent = parent;
        hasParent = true;
    }
    #endregion

    #region Properties
    internal Segment this[int position]
    {
        get
        {
            return (Segment)lineItems[position];
        }
        set
        {
            // Only the upper bound is checked here. A negative position is left to ArrayList,
            // which throws its own out-of-range exception.
            if (position >= Count)
                throw new ArgumentException("position is out of range");
            lineItems[position] = value;
        }
    }

    internal int Count
    {
        get { return lineItems.Count; }
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Merges neighbouring segments that lie on the same line and are closer than the
    /// widths of the crossing segments allow.
    /// </summary>
    /// <param name="horizontal">Horizontal or vertical segments</param>
    /// <param name="other">The segments crossing this collection</param>
    internal void ResolveOverlaps(bool horizontal, EntryCollection other)
    {
        // Sorts this collection and the crossing one across each other's direction, so that
        // neighbours along the line sit next to each other for the pair walk below.
        SortForDirection(horizontal, other);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        // Each step compares the pair (index-1, index). A run of close pairs keeps extending the
        // group, and the first pair that is not close ends it.
        int index = 1;
        while (index < Count)
        {
            group.Clear();
            bool close;
            do
            {
                Segment previous = this[index - 1];
                Segment current = this[index];
                if (horizontal)
                {
                    PointF previousStart = previous.xeb();
                    PointF currentStart = current.xeb();
                    close = Math.Abs(previousStart.Y - currentStart.Y) < 3f;
                }
                else
                {
                    PointF previousStart = previous.xeb();
                    PointF currentStart = current.xeb();
                    close = Math.Abs(previousStart.X - currentStart.X) < 3f;
                }

                // Example with xeb Y values 10, 11.5 and 20: indices 0 and 1 join the group, the
                // pair (1, 2) ends the run, and index moves on to the pair (2, 3). A run that ends
                // at once leaves the group empty, so MergeGroup does nothing.
                if (close)
                {
                    if (!group.Contains(index - 1))
                        group.Add(index - 1);
                    if (!group.Contains(index))
                        group.Add(index);
                    index++;
                    if (index == Count)
                        break;
                }
            }
            while (close);

            MergeGroup(horizontal, this, other, group, removed);
            index++;
        }

        // Indices are only recorded during the walk and deleted here, so the indices used by the
        // walk stay valid while it runs.
        removed.Sort(SortHelper.hnb());
        for (int i = 0; i < removed.Count; i++)
            lineItems.RemoveAt((int)removed[i]);
    }

    /// <summary>
    /// Joins segments that lie next to each other into one wider segment.
    /// </summary>
    /// <param name="horizontal">Horizontal or vertical segments</param>
    internal void BuildMerges(bool horizontal)
    {
        if (horizontal)
            SortPointsVertically();
        else
            SortPoints();

        // Passes repeat because a merge can bring the combined segment close to another one that
        // the last pass already went past.
        bool merged;
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;
            // The walk runs backward, so the indices in removed come out in descending order and
            // each RemoveAt below leaves the indices still waiting unchanged.
            for (int index = Count - 1; index >= 1; index--)
            {
                bool combine = false;
                Segment current = this[index];
                Segment previous = this[index - 1];
                Segment result = null;
                float offset = 0f;

                if (Overlaps(horizontal, current, previous, current.xdw() + previous.xdw()))
                {
                    if (horizontal)
                    {
                        // Example: previous Y 10 and current Y 11, each with xdw 2. The difference
                        // 1 is within (2+2)/2, so y becomes 10.5 and offset holds the full
                        // difference 1.
                        if (SortHelper.hnb(current.xec(), previous.xec())
                            && current.xeb().Y - previous.xeb().Y <= (current.xdw() + previous.xdw()) / 2f)
                        {
                            combine = true;
                            offset = current.xeb().Y - previous.xeb().Y;
                            float y = previous.xeb().Y + offset / 2f;
                            PointF start = new PointF(Math.Min(current.xeh().X, previous.xeh().X), y);
                            result = new Segment(start, new PointF(Math.Max(current.xei().X, previous.xei().X), y));
                        }
                    }
                    else
                    {
                        if (SortHelper.hnb(current.xec(), previous.xec())
                            && current.xeb().X - previous.xeb().X <= (current.xdw() + previous.xdw()) / 2f)
                        {
                            combine = true;
                            offset = (current.xeb().X - previous.xeb().X) / 2f;
                            float x = previous.xeb().X + offset;
                            PointF start = new PointF(x, Math.Min(current.xeg().Y, previous.xeg().Y));
                            result = new Segment(start, new PointF(x, Math.Max(current.xea().Y, previous.xea().Y)));
                        }
                    }
                }

                if (combine)
                {
                    removed.Add(index);
                    // The combined segment gets the average xdw plus offset, the smaller hlx of
                    // the pair, and current's xec. It then takes the place of previous, so the
                    // next step compares it with the segment before.
                    result.__n5feceb66ffc86f38d952786c((current.xdw() + previous.xdw()) / 2f + offset);
                    result.hly(Math.Min(current.hlx(), previous.hlx()));
                    result.__n5feceb66ffc86f38d952786c(current.xec());
                    this[index - 1] = result;
                    merged = true;
                }
            }

            for (int i = 0; i < removed.Count; i++)
                lineItems.RemoveAt((int)removed[i]);
        }
        while (merged);
    }

    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < Count; i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            // A font and a brush are made for each label drawn. The index i is drawn at the X of
            // xeh and the Y of xeg, with the offset subtracted.
            Font font = new Font(LanvoDex.Actions.PdfNamedAction.b("", 19), 3f);
            SolidBrush brush = new SolidBrush(Color.Black);
            PointF left = this[i].xeh();
            PointF top = this[i].xeg();
            graphics.DrawString(i.ToString(), font, brush, left.X - offset.X, top.Y - offset.Y);
        }
    }

    /// <summary>
    /// Orders every segment from left to right and sorts the collection.
    /// </summary>
    internal void SortPoints()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].xeb();
            PointF end = this[i].xed();
            // xdz is called when xeb lies right of xed. When the X values are equal, it is called
            // when the Y of xeb is the larger.
            if (start.X > end.X)
                this[i].xdz();
            else if (start.X == end.X && start.Y > end.Y)
                this[i].xdz();
        }
        lineItems.Sort(Segment.xdx());
    }

    /// <summary>
    /// Orders every segment from top to bottom and sorts the collection.
    /// </summary>
    internal void SortPointsVertically()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].xeb();
            PointF end = this[i].xed();
            // Same check as SortPoints with the axes swapped: Y decides first and X breaks ties.
            if (start.Y > end.Y)
                this[i].xdz();
            else if (start.Y == end.Y && start.X > end.X)
                this[i].xdz();
        }
        lineItems.Sort(Segment.__n5feceb66ffc86f38d952786c());
    }

    internal void AddEntry(Segment segment)
    {
        // Segment.xdw is the match test, so a segment that matches an entry leaves the list, the
        // range and the parent unchanged.
        if (Contains(segment))
            return;

        lineItems.Add(segment);
        minPos = Math.Min(minPos, segment.hlx());
        maxPos = Math.Max(maxPos, segment.hlx());

        if (hasParent)
            parent.__n5feceb66ffc86f38d952786c(segment);
    }

    internal bool Contains(Segment segment)
    {
        for (int i = 0; i < Count; i++)
        {
            if (Segment.xdw(this[i], segment))
                return true;
        }
        return false;
    }

    internal bool RemoveEntry(Segment segment)
    {
        // Only the last matching entry is removed. The walk stops at the first match from the end.
        for (int i = Count - 1; i >= 0; i--)
        {
            if (Segment.xdw(this[i], segment))
            {
                lineItems.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    internal bool ContainsAny(EntryCollection entries)
    {
        // Every entry of the argument is removed from this collection, and true is returned if at
        // least one removal happened. The |= operator keeps the loop going after the first
        // success.
        bool removed = false;
        for (int i = 0; i < entries.Count; i++)
            removed |= RemoveEntry(entries[i]);
        return removed;
    }
    #endregion

    #region Private methods

    private void MergeGroup(bool horizontal, EntryCollection items, EntryCollection other, ArrayList group, ArrayList removed)
    {
        // Positions along the line: the X of xeh for horizontal segments and the Y of xeg for
        // vertical ones. They set the order in which pairs are compared.
        float[] positions = new float[group.Count];
        if (horizontal)
        {
            for (int i = 0; i < group.Count; i++)
                positions[i] = items[(int)group[i]].xeh().X;
        }
        else
        {
            for (int i = 0; i < group.Count; i++)
                positions[i] = items[(int)group[i]].xeg().Y;
        }

        // Sort the segments of the group along the line.
        int[] order = SortHelper.hnb(positions);

        // Walks consecutive pairs in sorted order. Each merged pair carries the combined segment
        // forward, so a chain of close segments collapses into its last member.
        int k = 1;
        while (k < group.Count)
        {
            bool merge;
            do
            {
                Segment first = items[(int)group[order[k - 1]]];
                Segment second = items[(int)group[order[k]]];
                float gap;
                if (horizontal)
                {
                    PointF firstStart = first.xeb();
                    // The gap is the smaller distance from either the xeb or the xed coordinate of
                    // first to the xeb coordinate of second.
                    gap = Math.Min(Math.Abs(firstStart.X - second.xeb().X), Math.Abs(first.xed().X - second.xeb().X));
                }
                else
                {
                    PointF firstStart = first.xeb();
                    gap = Math.Min(Math.Abs(firstStart.Y - second.xeb().Y), Math.Abs(first.xed().Y - second.xeb().Y));
                }

                if (SortHelper.hnb(first.xec(), second.xec()))
                    merge = gap < 2f * GetNeighbourWidth(horizontal, first, second, other);
                else
                    merge = false;

                if (merge)
                {
                    items[(int)group[order[k]]] = Segment.__n5feceb66ffc86f38d952786c(second, first);
                    // The index of the absorbed first segment is recorded here. ResolveOverlaps
                    // removes it after every group has been processed.
                    removed.Add((int)group[order[k - 1]]);
                    k++;
                    if (k == group.Count)
                        break;
                }
            }
            while (merge);

            k++;
        }
    }

    /// <summary>
    /// Each direction sorts this collection across its lines and the crossing collection along
    /// them.
    /// </summary>
    private void SortForDirection(bool horizontal, EntryCollection other)
    {
        if (horizontal)
        {
            SortPointsVertically();
            other.SortPoints();
        }
        else
        {
            SortPoints();
            other.SortPointsVertically();
        }
    }

    /// <summary>
    /// Gets the space two segments need, including the width of a crossing segment between them.
    /// </summary>
    private float GetNeighbourWidth(bool horizontal, Segment first, Segment second, EntryCollection other)
    {
        float width = 0f;
        if (horizontal)
        {
            for (int i = 0; i < other.Count; i++)
            {
                Segment segment = other[i];
                PointF start = segment.xeb();
                // Picks the first crossing segment whose xeb coordinate falls between first's xei
                // and second's xeh, each widened by that segment's own xdw. If none is found, it
                // adds nothing.
                if (start.X <= second.xeh().X + segment.xdw() && start.X >= first.xei().X - segment.xdw())
                {
                    width = segment.xdw();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < other.Count; i++)
            {
                Segment segment = other[i];
                PointF start = segment.xeb();
                if (start.Y <= first.xea().Y + segment.xdw() && start.Y >= second.xeg().Y - segment.xdw())
                {
                    width = segment.xdw();
                    break;
                }
            }
        }
        // The result is the crossing width, or 0, plus the xdw of both segments.
        return width + first.xdw() + second.xdw();
    }

    private static bool Overlaps(bool horizontal, Segment first, Segment second, float threshold)
    {
        float low, high, start, end;
        if (horizontal)
        {
            low = first.xeh().X - threshold;
            high = first.xei().X + threshold;
            start = second.xeh().X;
            end = second.xei().X;
        }
        else
        {
            low = first.xeg().Y - threshold;
            high = first.xea().Y + threshold;
            start = second.xeg().Y;
            end = second.xea().Y;
        }

        // Example: first spans 10 to 20 with threshold 2, giving 8 to 22. A second spanning 21 to
        // 30 matches because its start, 21, lies inside.
        if (start >= low && start <= high)
            return true;
        if (end >= low)
            return end <= high;
        return false;
    }
    #endregion
}
