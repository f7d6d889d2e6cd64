/*
 * Holds a list of Span items and cleans it up geometrically. ArrangeItems and JoinNeighbours sort
 * the list, then merge spans that lie close together and drop the ones they absorb. ArrangeItems
 * also sorts a second, crossing list and reads it for extra tolerance. AddItem skips duplicates,
 * tracks the smallest and largest hjq value seen, and notifies an optional LayoutListener. Merging
 * works by index, so each pass first replaces items in place and then deletes the recorded
 * indices.
 */
using System;
using System.Collections;
using System.Web;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class ItemList : BaseList
{
    internal ItemList()
    {
        // The extents start at opposite sentinels so the first AddItem sets both to its hjq value;
        // for example, adding a span with hjq 5 yields MinExtent 5 and MaxExtent 5.
        this.MaxExtent = -32768f;
        this.MinExtent = 32767f;
        this.Items2 = new ArrayList();
    }

    internal ItemList(LayoutListener listener)
    {
        this.MaxExtent = -32768f;
        this.MinExtent = 32767f;
        this.Items2 = new ArrayList();
        this.Listener = listener;
        // Only this constructor sets the flag, so AddItem notifies the listener only for lists
        // built with one.
        this.HasListener = true;
    }

    internal Span this[int index]
    {
        get
        {
            return (Span)this.Items2[index];
        }
        set
        {
            // An index at or past the count throws ArgumentException here; a negative index
            // reaches ArrayList, which throws its own out-of-range exception.
            if (index >= this.ItemCount())
            {
                throw new ArgumentException("");
            }
            this.Items2[index] = value;
        }
    }

    internal void ArrangeItems(bool horizontal, ItemList crossing)
    {
        // Sorting first makes spans that share a line adjacent, so the scan below only needs to
        // compare neighbours.
        this.SortBoth(horizontal, crossing);
        ArrayList group = new ArrayList();
        ArrayList removed = new ArrayList();
        int i = 1;
        // Each outer pass collects one run of consecutive spans whose xbv coordinates across the
        // sort axis differ by under 3; for example, Y values 10.0 and 12.5 differ by 2.5 and join
        // a run. A span with no close neighbour leaves the group empty, and MergeGroup then does
        // nothing.
        while (i < this.ItemCount())
        {
            group.Clear();
            bool close;
            do
            {
                Span previous = this[i - 1];
                Span current = this[i];
                if (horizontal)
                {
                    close = Math.Abs(previous.xbv().Y - current.xbv().Y) < 3f;
                }
                else
                {
                    close = Math.Abs(previous.xbv().X - current.xbv().X) < 3f;
                }
                if (close)
                {
                    if (!group.Contains(i - 1))
                    {
                        group.Add(i - 1);
                    }
                    if (!group.Contains(i))
                    {
                        group.Add(i);
                    }
                    i++;
                    // Stops the run at the end of the list so the next comparison never reads past
                    // the last item.
                    if (i == this.ItemCount())
                    {
                        break;
                    }
                }
            }
            while (close);
            // Merges only record the indices to drop; deleting them after the scan keeps the
            // indices held in each group valid.
            this.MergeGroup(horizontal, this, crossing, group, removed);
            i++;
        }
        removed.Sort(SortHelper.hku());
        for (int k = 0; k < removed.Count; k++)
        {
            this.Items2.RemoveAt((int)removed[k]);
        }
    }

    private void MergeGroup(bool horizontal, ItemList list, ItemList crossing, ArrayList group, ArrayList removed)
    {
        // The group's spans are ordered along the line by xcb X (horizontal) or xca Y (vertical),
        // so merging walks them in position order, not list order.
        float[] positions = new float[group.Count];
        for (int i = 0; i < group.Count; i++)
        {
            if (horizontal)
            {
                positions[i] = list[(int)group[i]].xcb().X;
            }
            else
            {
                positions[i] = list[(int)group[i]].xca().Y;
            }
        }
        int[] order = SortHelper.hku(positions);
        int k = 1;
        while (k < group.Count)
        {
            bool merge;
            do
            {
                Span first = list[(int)group[order[k - 1]]];
                Span second = list[(int)group[order[k]]];
                float distance;
                if (horizontal)
                {
                    PointF start = first.xbv();
                    PointF otherStart = second.xbv();
                    float a = Math.Abs(start.X - otherStart.X);
                    PointF end = first.xbx();
                    // The distance is the smaller of two gaps: between the two xbv points, and
                    // between first's xbx point and second's xbv point.
                    distance = Math.Min(a, Math.Abs(end.X - second.xbv().X));
                }
                else
                {
                    PointF start = first.xbv();
                    PointF otherStart = second.xbv();
                    float a = Math.Abs(start.Y - otherStart.Y);
                    PointF end = first.xbx();
                    distance = Math.Min(a, Math.Abs(end.Y - second.xbv().Y));
                }
                // For example, if both spans have xbq 1 and a crossing item with xbq 0.5 lies
                // between them, GetTolerance returns 2.5, so a distance under 5 merges them.
                merge = SortHelper.hku(first.xbw(), second.xbw()) && distance < 2f * this.GetTolerance(horizontal, first, second, crossing);
                if (merge)
                {
                    // The merged span replaces the later one, so it can absorb the next span in
                    // the run on the following iteration; the earlier index is queued for removal.
                    list[(int)group[order[k]]] = Span.__n5feceb66ffc86f38d952786c(second, first);
                    removed.Add((int)group[order[k - 1]]);
                    k++;
                    if (k == group.Count)
                    {
                        break;
                    }
                }
            }
            while (merge);
            k++;
        }
    }

    private void SortBoth(bool horizontal, ItemList crossing)
    {
        if (horizontal)
        {
            this.SortByY();
            crossing.SortByX();
        }
        else
        {
            this.SortByX();
            crossing.SortByY();
        }
    }

    /// <summary>
    /// Returns the sum of both spans' xbq values, plus the xbq of the first crossing item whose xbv
    /// coordinate lies between the two spans, with that item's own xbq as slack. Only the first
    /// such item counts, and with none the extra is 0.
    /// </summary>
    private float GetTolerance(bool horizontal, Span first, Span second, ItemList crossing)
    {
        float extra = 0f;
        for (int i = 0; i < crossing.ItemCount(); i++)
        {
            Span item = crossing[i];
            if (horizontal)
            {
                if (item.xbv().X <= second.xcb().X + item.xbq() && item.xbv().X >= first.xcc().X - item.xbq())
                {
                    extra = item.xbq();
                    break;
                }
            }
            else
            {
                if (item.xbv().Y <= first.xbu().Y + item.xbq() && item.xbv().Y >= second.xca().Y - item.xbq())
                {
                    extra = item.xbq();
                    break;
                }
            }
        }
        return extra + first.xbq() + second.xbq();
    }

    internal void JoinNeighbours(bool horizontal)
    {
        if (horizontal)
        {
            this.SortByY();
        }
        else
        {
            this.SortByX();
        }
        bool joined;
        // Passes repeat until one makes no join, because a merged span can come within reach of a
        // neighbour it could not reach before.
        do
        {
            ArrayList removed = new ArrayList();
            joined = false;
            // Walking backwards adds indices to removed in descending order, so each RemoveAt
            // below leaves the smaller indices still waiting in the list valid.
            for (int i = this.ItemCount() - 1; i >= 1; i--)
            {
                bool merge = false;
                Span current = this[i];
                Span previous = this[i - 1];
                Span span = null;
                float offset = 0f;
                if (ItemList.RangesMeet(horizontal, current, previous, current.xbq() + previous.xbq()) && SortHelper.hku(current.xbw(), previous.xbw()))
                {
                    if (horizontal)
                    {
                        // For example, spans with xbq 2 and 2 join when their xbv Y values differ
                        // by at most 2. The new span sits at the midpoint Y and runs from the
                        // smaller xcb X to the larger xcc X.
                        if (current.xbv().Y - previous.xbv().Y <= (current.xbq() + previous.xbq()) / 2f)
                        {
                            merge = true;
                            offset = current.xbv().Y - previous.xbv().Y;
                            float y = previous.xbv().Y + offset / 2f;
                            PointF start = new PointF(Math.Min(current.xcb().X, previous.xcb().X), y);
                            PointF end = new PointF(Math.Max(current.xcc().X, previous.xcc().X), y);
                            span = new Span(start, end);
                        }
                    }
                    else
                    {
                        if (current.xbv().X - previous.xbv().X <= (current.xbq() + previous.xbq()) / 2f)
                        {
                            merge = true;
                            offset = (current.xbv().X - previous.xbv().X) / 2f;
                            float x = previous.xbv().X + offset;
                            PointF start = new PointF(x, Math.Min(current.xca().Y, previous.xca().Y));
                            PointF end = new PointF(x, Math.Max(current.xbu().Y, previous.xbu().Y));
                            span = new Span(start, end);
                        }
                    }
                }
                if (merge)
                {
                    removed.Add(i);
                    // The merged span receives half the summed xbq plus the offset, the smaller
                    // hjq of the pair, and current's xbw.
                    span.__n5feceb66ffc86f38d952786c((current.xbq() + previous.xbq()) / 2f + offset);
                    span.hjr(Math.Min(current.hjq(), previous.hjq()));
                    span.__n5feceb66ffc86f38d952786c(current.xbw());
                    // Writing the merged span at i-1 means the next iteration compares it with the
                    // span at i-2, so one pass can chain several joins.
                    this[i - 1] = span;
                    joined = true;
                }
            }
            for (int k = 0; k < removed.Count; k++)
            {
                this.Items2.RemoveAt((int)removed[k]);
            }
        }
        while (joined);
    }

    /// <summary>
    /// Returns true when second's start or end coordinate falls inside first's range along the
    /// axis, widened by margin on both sides.
    /// </summary>
    private static bool RangesMeet(bool horizontal, Span first, Span second, float margin)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.xcb().X - margin;
            high = first.xcc().X + margin;
            start = second.xcb().X;
            end = second.xcc().X;
        }
        else
        {
            low = first.xca().Y - margin;
            high = first.xbu().Y + margin;
            start = second.xca().Y;
            end = second.xbu().Y;
        }
        if (start >= low && start <= high)
        {
            return true;
        }
        if (end >= low)
        {
            return end <= high;
        }
        return false;
    }

    internal override void DrawLabels(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < this.ItemCount(); i++)
        {
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            // Each span is labelled with its list index, drawn at its xcb X and xca Y shifted by
            // the same offset used for the span.
            graphics.DrawString(i.ToString(), new Font("", 3f), new SolidBrush(Color.Black), this[i].xcb().X - offset.X, this[i].xca().Y - offset.Y);
        }
    }

    internal void SortByX()
    {
        for (int i = 0; i < this.ItemCount(); i++)
        {
            PointF start = this[i].xbv();
            PointF end = this[i].xbx();
            // Spans whose xbv point lies past their xbx point in X, with ties broken by Y, go
            // through xbt before the sort with the Span.xbr comparer.
            if (start.X > end.X || (start.X == end.X && start.Y > end.Y))
            {
                this[i].xbt();
            }
        }
        this.Items2.Sort(Span.xbr());
    }

    internal void SortByY()
    {
        for (int i = 0; i < this.ItemCount(); i++)
        {
            PointF start = this[i].xbv();
            PointF end = this[i].xbx();
            if (start.Y > end.Y || (start.Y == end.Y && start.X > end.X))
            {
                this[i].xbt();
            }
        }
        this.Items2.Sort(Span.__n5feceb66ffc86f38d952786c());
    }

    internal void AddItem(Span item)
    {
        // Duplicates, as judged by Span.xbq, are ignored, so the extents and the listener see each
        // span only once.
        if (this.HasItem(item))
        {
            return;
        }
        this.Items2.Add(item);
        this.MinExtent = Math.Min(this.MinExtent, item.hjq());
        this.MaxExtent = Math.Max(this.MaxExtent, item.hjq());
        if (this.HasListener)
        {
            this.Listener.__n5feceb66ffc86f38d952786c(item);
        }
    }

    internal bool HasItem(Span item)
    {
        bool result = false;
        for (int i = 0; i < this.ItemCount(); i++)
        {
            if (Span.xbq(this[i], item))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    internal bool RemoveItem(Span item)
    {
        bool result = false;
        // Only the last matching item is removed, even when several match.
        for (int i = this.ItemCount() - 1; i >= 0; i--)
        {
            if (Span.xbq(this[i], item))
            {
                this.Items2.RemoveAt(i);
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Despite its name, this removes from this list every item that matches one in other, and
    /// returns true if at least one was removed.
    /// </summary>
    internal bool OverlapsWith(ItemList other)
    {
        bool result = false;
        for (int i = 0; i < other.ItemCount(); i++)
        {
            result |= this.RemoveItem(other[i]);
        }
        return result;
    }

    internal int ItemCount()
    {
        return this.Items2.Count;
    }
}
