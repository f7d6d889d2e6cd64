/*
 * Keeps path items in a grouped collection and treats them as one flat list, where Count sums the
 * group sizes and the indexer walks the groups. Items added through Add that are points are moved
 * vertically onto a baseline, which the first such point sets. Translate shifts every item's start
 * point. TotalLength averages the item lengths together with the gaps between neighbours.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PathNodeList : ValueNode
{
    /// <summary>
    /// Holds NoBaseline until the first point is added, then the Y that later points are moved to.
    /// </summary>
    private float baseline;

    internal PathNodeList()
    {
        baseline = NoBaseline;
    }

    internal PathNodeList(ArrayList list)
    {
        baseline = NoBaseline;
        collection.ValidateDeep(list);
    }

    internal PathNodeList(PathItem node)
    {
        baseline = NoBaseline;
        // A list passed in is copied item by item through Add, so its points are aligned to this
        // list's baseline.
        PathNodeList arr = node as PathNodeList;
        if (arr != null)
        {
            for (int i = 0; i < arr.Count; i += 1)
                Add(arr[i]);
        }
        else
        {
            Add(node);
        }
    }

    internal PathRange CreateRange(int count)
    {
        return new PathRange(0, count, collection);
    }

    internal override bool Add(PathItem value)
    {
        PathPoint point = value as PathPoint;
        if (point != null)
        {
            // Only PathPoint items are aligned; other items are added as they are.
            AlignToBaseline(point);
        }
        return base.Add(value);
    }

    /// <summary>
    /// Takes the first point's vertical position as the baseline and moves later points onto it.
    /// </summary>
    private void AlignToBaseline(PathPoint point)
    {
        if (baseline == NoBaseline)
        {
            // The first point keeps its own position and fixes the baseline.
            baseline = point.StartPoint.Y;
            return;
        }
        PointF pt = point.StartPoint;
        if (pt.Y == baseline)
            return;
        // Only Y changes, so with baseline 10 a point at (5, 14) becomes (5, 10).
        point.StartPoint = new PointF(point.StartPoint.X, baseline);
    }

    /// <summary>
    /// Moves every item of the list by the given offset.
    /// </summary>
    /// <param name="offset">The horizontal and vertical distance to move each item.</param>
    internal void Translate(PointF offset)
    {
        for (int i = 0; i < Count; i += 1)
        {
            PointF pt = this[i].StartPoint;
            // Each new start point is written back through the item's setter and is not aligned to
            // the baseline again.
            this[i].StartPoint = new PointF(pt.X + offset.X, pt.Y + offset.Y);
        }
    }

    #region Properties
    internal PathItem this[int index]
    {
        get
        {
            if (ClampedCount == 1)
            {
                if (index < 0) throw new InvalidOperationException("Array index out of range.");
                if (index >= collection[0].Count) throw new InvalidOperationException("Array index out of range.");

                return (PathItem)collection[0][index];
            }

            // Fewer than one group leaves nothing to index.
            if (ClampedCount <= 1)
                throw new InvalidOperationException("Array index out of range.");

            // Subtracts each group's size until the index falls inside a group, so with groups of
            // 3 and 2, index 4 becomes 1 and returns the second group's item 1.
            for (int group = 0; group < collection.Count; group += 1)
            {
                if (index < 0) throw new InvalidOperationException("Array index out of range.");
                if (index < collection[group].Count)
                    return (PathItem)collection[group][index];
                index -= collection[group].Count;
            }
            throw new InvalidOperationException("Array index out of range.");
        }
    }

    internal override float TotalLength
    {
        get
        {
            // Starts from the last item, which has no following gap, then adds each earlier item's
            // length and its distance to the next item.
            float width = Count > 0 ? this[Count - 1].TotalLength : 0f;
            for (int i = 0; i < Count - 1; i += 1)
            {
                width += (float)PathMetrics.Distance(this[i], this[i + 1]);
                width += this[i].TotalLength;
            }
            // Divides by the number of terms summed, Count lengths plus Count - 1 gaps, so lengths
            // 4 and 6 with a gap of 2 give (6 + 2 + 4) / 3 = 4.
            if (Count > 0)
                return width / (2 * Count - 1);
            return 0f;
        }
    }

    internal int Count
    {
        get
        {
            int rows = 0, i = 0;
            // A single group gives the same result as the loop, without looping.
            if (collection.Count == 1)
            {
                rows = collection[0].Count;
            }
            else
            {
                for (i = 0; i < collection.Count; i += 1)
                {
                    rows += collection[i].Count;
                }
            }
            return rows;
        }
    }

    internal int ClampedCount
    {
        get
        {
            return GroupCount();
        }
    }

    internal override float TotalArea
    {
        get
        {
            float area = 0;
            foreach (PathRange range in this)
            {
                // Enumerating the list yields PathRange values, and the area is the sum of their
                // paths' areas.
                area += range.Path.TotalArea;
            }
            return area;
        }
    }

    internal override PointF StartPoint
    {
        get
        {
            // The getter reads the first item, not the value stored by the setter.
            return this[0].StartPoint;
        }
        set
        {
            base.StartPoint = value;
        }
    }

    #endregion

    internal static float NoBaseline = -1;
}
