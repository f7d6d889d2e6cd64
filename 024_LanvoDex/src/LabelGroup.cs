/*
 * Holds a list of LabelBox items and merges neighbouring boxes along one axis. ResolveCollisions
 * sorts this group along the chosen axis and a second group along the other axis. It then gathers
 * runs of neighbours whose xqm coordinates lie within 3 units and merges pairs in each run when a
 * gap test, sized from the second group, passes. CombineAdjacent instead repeats passes over
 * sorted neighbours until no pair combines. Both sort first because every pair check compares only
 * adjacent indexes. AddPoint skips boxes that already match and tracks the lowest and highest hpb
 * value.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class LabelGroup : ElementBase
{
    /// <summary>
    /// True only when built with an owner; AddPoint reads it before calling the owner, so the
    /// parameterless constructor never touches the null owner field.
    /// </summary>
    private bool notifyOwner;
    private LabelOwner owner;
    /// <summary>
    /// Starts at the smallest short value, while minOrder starts at the largest, so the first
    /// AddPoint sets both to that box's hpb value.
    /// </summary>
    private int maxOrder;
    private int minOrder;
    private ArrayList boxes;

    internal LabelGroup()
    {
        maxOrder = -32768;
        minOrder = 32767;
        boxes = new ArrayList();
    }

    internal LabelGroup(LabelOwner owner)
    {
        maxOrder = -32768;
        minOrder = 32767;
        boxes = new ArrayList();
        this.owner = owner;
        notifyOwner = true;
    }

    /// <summary>
    /// The getter casts each item back to LabelBox. The setter only replaces an existing slot: an
    /// index at or above Count throws ArgumentException rather than growing the list.
    /// </summary>
    internal LabelBox this[int index]
    {
        get
        {
            return (LabelBox)boxes[index];
        }
        set
        {
            if (index < Count)
            {
                boxes[index] = value;
            }
            else
            {
                throw new ArgumentException(PdfNamedAction.b("", 5));
            }
        }
    }

    internal int Count
    {
        get { return boxes.Count; }
    }

    /// <summary>
    /// Removal waits until every run has been handled, so the indexes stored in each run and in
    /// removed stay valid while MergeRun reads and writes them.
    /// </summary>
    internal void ResolveCollisions(bool horizontal, LabelGroup other)
    {
        SortGroups(horizontal, other);
        ArrayList run = new ArrayList();
        ArrayList removed = new ArrayList();
        for (int i = 1; i < Count; i++)
        {
            run.Clear();
            // Extends the run while each box sits within 3 units of its predecessor. Y values 10,
            // 11.5 and 13 form one run even though the ends are 3 apart, because only adjacent
            // differences are checked.
            while (true)
            {
                LabelBox previous = this[i - 1];
                LabelBox current = this[i];
                bool aligned;
                if (horizontal)
                {
                    aligned = Math.Abs(previous.xqm().Y - current.xqm().Y) < 3f;
                }
                else
                {
                    aligned = Math.Abs(previous.xqm().X - current.xqm().X) < 3f;
                }
                if (!aligned)
                {
                    break;
                }
                if (!run.Contains(i - 1))
                {
                    run.Add(i - 1);
                }
                if (!run.Contains(i))
                {
                    run.Add(i);
                }
                // The inner loop advances i itself; stopping at Count keeps this[i] inside the
                // list.
                i++;
                if (i == Count)
                {
                    break;
                }
            }
            // Called even when the run is empty, in which case MergeRun does nothing.
            MergeRun(horizontal, this, other, run, removed);
        }
        removed.Sort(LabelGeometry.hqf());
        for (int i = 0; i < removed.Count; i++)
        {
            boxes.RemoveAt((int)removed[i]);
        }
    }

    /// <summary>
    /// Walks the run's boxes in the order returned by LabelGeometry.hqf for their positions. Each
    /// merged box is written into the second slot, so the next pair reads it and merges can chain:
    /// A with B, then AB with C.
    /// </summary>
    private void MergeRun(bool horizontal, LabelGroup group, LabelGroup other, ArrayList run, ArrayList removed)
    {
        float[] positions = new float[run.Count];
        if (horizontal)
        {
            for (int i = 0; i < run.Count; i++)
            {
                positions[i] = group[(int)run[i]].xqs().X;
            }
        }
        else
        {
            for (int i = 0; i < run.Count; i++)
            {
                positions[i] = group[(int)run[i]].xqr().Y;
            }
        }
        int[] order = LabelGeometry.hqf(positions);
        for (int i = 1; i < run.Count; i++)
        {
            LabelBox first = group[(int)run[order[i - 1]]];
            LabelBox second = group[(int)run[order[i]]];
            float gap;
            if (horizontal)
            {
                // The gap is the smaller of the start-to-start and end-to-start distances along
                // the axis.
                gap = Math.Min(Math.Abs(first.xqm().X - second.xqm().X), Math.Abs(first.xqo().X - second.xqm().X));
            }
            else
            {
                gap = Math.Min(Math.Abs(first.xqm().Y - second.xqm().Y), Math.Abs(first.xqo().Y - second.xqm().Y));
            }
            bool merge = LabelGeometry.hqf(first.xqn(), second.xqn())
                && gap < 2f * GetBlockingSize(horizontal, first, second, other);
            if (merge)
            {
                group[(int)run[order[i]]] = LabelBox.__n5feceb66ffc86f38d952786c(second, first);
                // Records the first box of the pair for removal by ResolveCollisions; its content
                // now lives in the second slot.
                removed.Add((int)run[order[i - 1]]);
            }
        }
    }

    /// <summary>
    /// Puts the two groups on crossing axes, so GetBlockingSize scans the other group in its
    /// perpendicular order.
    /// </summary>
    private void SortGroups(bool horizontal, LabelGroup other)
    {
        if (horizontal)
        {
            SortByX();
            other.SortByY();
        }
        else
        {
            SortByY();
            other.SortByX();
        }
    }

    /// <summary>
    /// Returns the xqh of the first box in other whose xqm coordinate lies in the span between the
    /// pair, widened by that box's own xqh, plus both pair sizes. For example, sizes 2 and 3 with a
    /// blocking size of 4 give 9, so MergeRun merges when the gap is under 18. With no blocking box
    /// the result is 5.
    /// </summary>
    private float GetBlockingSize(bool horizontal, LabelBox first, LabelBox second, LabelGroup other)
    {
        float size = 0f;
        if (horizontal)
        {
            for (int i = 0; i < other.Count; i++)
            {
                LabelBox box = other[i];
                if (box.xqm().X <= second.xqs().X + box.xqh() && box.xqm().X >= first.xqt().X - box.xqh())
                {
                    size = box.xqh();
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < other.Count; i++)
            {
                LabelBox box = other[i];
                if (box.xqm().Y <= first.xql().Y + box.xqh() && box.xqm().Y >= second.xqr().Y - box.xqh())
                {
                    size = box.xqh();
                    break;
                }
            }
        }
        return size + first.xqh() + second.xqh();
    }

    internal void CombineAdjacent(bool horizontal)
    {
        if (horizontal)
        {
            SortByX();
        }
        else
        {
            SortByY();
        }
        bool merged;
        // Each pass runs backwards. A combined box is stored at i - 1, so the next iteration
        // compares it with the box before it. Removed indexes arrive in descending order, so
        // removing them one after another never shifts an index still to be removed.
        do
        {
            ArrayList removed = new ArrayList();
            merged = false;
            for (int i = Count - 1; i >= 1; i--)
            {
                bool combined = false;
                LabelBox current = this[i];
                LabelBox previous = this[i - 1];
                LabelBox combinedBox = null;
                float offset = 0f;
                if (Overlaps(horizontal, current, previous, current.xqh() + previous.xqh()))
                {
                    if (horizontal)
                    {
                        // In a horizontal check, previous at Y 10 and current at Y 12 with sizes 2
                        // and 4 give a limit of 3. Since 2 is within it, they combine at y = 11
                        // and the value 3 + 2 = 5 is passed on at the later call.
                        if (LabelGeometry.hqf(current.xqn(), previous.xqn())
                            && current.xqm().Y - previous.xqm().Y <= (current.xqh() + previous.xqh()) / 2f)
                        {
                            combined = true;
                            offset = current.xqm().Y - previous.xqm().Y;
                            float y = previous.xqm().Y + offset / 2f;
                            combinedBox = new LabelBox(
                                new PointF(Math.Min(current.xqs().X, previous.xqs().X), y),
                                new PointF(Math.Max(current.xqt().X, previous.xqt().X), y));
                        }
                    }
                    else
                    {
                        if (LabelGeometry.hqf(current.xqn(), previous.xqn())
                            && current.xqm().X - previous.xqm().X <= (current.xqh() + previous.xqh()) / 2f)
                        {
                            combined = true;
                            // In this branch offset already holds half the difference, whereas the
                            // horizontal branch halves it only when placing y. The value passed
                            // later therefore differs between the two axes.
                            offset = (current.xqm().X - previous.xqm().X) / 2f;
                            float x = previous.xqm().X + offset;
                            combinedBox = new LabelBox(
                                new PointF(x, Math.Min(current.xqr().Y, previous.xqr().Y)),
                                new PointF(x, Math.Max(current.xql().Y, previous.xql().Y)));
                        }
                    }
                }
                if (combined)
                {
                    removed.Add(i);
                    combinedBox.__n5feceb66ffc86f38d952786c((current.xqh() + previous.xqh()) / 2f + offset);
                    // The combined box keeps the smaller hpb of the pair.
                    combinedBox.hpc(Math.Min(current.hpb(), previous.hpb()));
                    combinedBox.__n5feceb66ffc86f38d952786c(current.xqn());
                    this[i - 1] = combinedBox;
                    merged = true;
                }
            }
            for (int i = 0; i < removed.Count; i++)
            {
                boxes.RemoveAt((int)removed[i]);
            }
        }
        while (merged);
    }

    /// <summary>
    /// Only the endpoints of second are tested against first's range widened by margin. With first
    /// at 10 to 20 and margin 4, second at 22 to 30 overlaps. A second box spanning 0 to 40 returns
    /// false, because neither end lies in 6 to 24.
    /// </summary>
    private static bool Overlaps(bool horizontal, LabelBox first, LabelBox second, float margin)
    {
        float low;
        float high;
        float start;
        float end;
        if (horizontal)
        {
            low = first.xqs().X - margin;
            high = first.xqt().X + margin;
            start = second.xqs().X;
            end = second.xqt().X;
        }
        else
        {
            low = first.xqr().Y - margin;
            high = first.xql().Y + margin;
            start = second.xqr().Y;
            end = second.xql().Y;
        }
        if (start >= low && start <= high)
        {
            return true;
        }
        return end >= low && end <= high;
    }

    internal override void Draw(Graphics graphics, PointF offset)
    {
        for (int i = 0; i < Count; i++)
        {
            // Each box draws itself, then its list index is written near its xqs X and xqr Y,
            // shifted by the same offset.
            this[i].__n5feceb66ffc86f38d952786c(graphics, offset);
            Font font = new Font(PdfNamedAction.b("", 2), 3f);
            SolidBrush brush = new SolidBrush(Color.Black);
            graphics.DrawString(i.ToString(), font, brush, this[i].xqs().X - offset.X, this[i].xqr().Y - offset.Y);
        }
    }

    /// <summary>
    /// Calls xqk on any box whose xqm point lies past its xqo point by X, with Y breaking ties. It
    /// then sorts with the comparer from LabelBox.xqi().
    /// </summary>
    internal void SortByY()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].xqm();
            if (start.X > this[i].xqo().X)
            {
                this[i].xqk();
            }
            else if (start.X == this[i].xqo().X && start.Y > this[i].xqo().Y)
            {
                this[i].xqk();
            }
        }
        boxes.Sort(LabelBox.xqi());
    }

    /// <summary>
    /// Same as SortByY with the axes swapped: Y is compared first and X breaks ties. The sort then
    /// uses a different LabelBox comparer.
    /// </summary>
    internal void SortByX()
    {
        for (int i = 0; i < Count; i++)
        {
            PointF start = this[i].xqm();
            if (start.Y > this[i].xqo().Y)
            {
                this[i].xqk();
            }
            else if (start.Y == this[i].xqo().Y && start.X > this[i].xqo().X)
            {
                this[i].xqk();
            }
        }
        boxes.Sort(LabelBox.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    /// Duplicates, as judged by LabelBox.xqh, are ignored entirely. They neither change the order
    /// bounds nor reach the owner.
    /// </summary>
    internal void AddPoint(LabelBox box)
    {
        if (Contains(box))
        {
            return;
        }
        boxes.Add(box);
        minOrder = Math.Min(minOrder, box.hpb());
        maxOrder = Math.Max(maxOrder, box.hpb());
        if (notifyOwner)
        {
            owner.__n5feceb66ffc86f38d952786c(box);
        }
    }

    /// <summary>
    /// A linear scan, so each AddPoint costs time proportional to Count.
    /// </summary>
    internal bool Contains(LabelBox box)
    {
        for (int i = 0; i < Count; i++)
        {
            if (LabelBox.xqh(this[i], box))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from the end and removes only the last matching box, returning true at the first
    /// match.
    /// </summary>
    internal bool Remove(LabelBox box)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            if (LabelBox.xqh(this[i], box))
            {
                boxes.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes at most one match for each box in other, and returns true if any removal happened.
    /// </summary>
    internal bool RemoveAll(LabelGroup other)
    {
        bool removed = false;
        for (int i = 0; i < other.Count; i++)
        {
            removed |= Remove(other[i]);
        }
        return removed;
    }
}
