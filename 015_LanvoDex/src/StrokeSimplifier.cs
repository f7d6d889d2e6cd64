/*
 * Breaks element groups into smaller groups. CollectVisible sends each non-excluded ElementList3
 * of a node through Simplify and appends all resulting parts to a new ContentNode2 added to that
 * node. SplitSegments first partitions a group recursively around its smallest gaps and turns
 * items the recursion left behind into single-item lists. RefineGroups then splits by relative
 * width, width ratio, weight or label, and SplitSegments can finally cut runs at large vertical
 * distances. Items are moved out of the source group with MoveGroupItem, and ApplyNested is called
 * on the group before its remaining contents are read.
 */
using System;
using System.Collections;
using System.Drawing;

internal class StrokeSimplifier
{
    /// <summary>
    /// Used as the width ratio above which a pair is separated, and as the divisor of the mean
    /// relative width in SplitByWidth.
    /// </summary>
    private const float maxHeightDifferenceThreshold = 1.4f;
    /// <summary>
    /// Multiplied by the merged seed pair's Weight to give the tolerance for joining neighbouring
    /// gaps in SplitRange.
    /// </summary>
    private const float minXIntervalSizeForSplit = 0.15f;
    private const float maxValleyOfColumn = 1.5f;
    /// <summary>
    /// Coefficient of variation of relative widths above which SplitByWidth splits off the first
    /// item.
    /// </summary>
    private const double maxWortPercentage = 0.65;
    /// <summary>
    /// Factor on a group's Weight for the vertical gap split, used only when splitByGap is true.
    /// </summary>
    private const float minTextBoxSizeToSplit = 1.3f;

    internal static bool CollectVisible(ContentNode2 node, ElementCollection3 excluded)
    {
        bool changed = false;
        ContentNode2 collected = new ContentNode2();
        IEnumerator iterator = node.GetEnumerator();
        try
        {
            while (iterator.MoveNext())
            {
                ItemLocation location = (ItemLocation)iterator.Current;
                object item = location.Item;
                // Only ElementList3 items are simplified, and locations listed in excluded are
                // skipped.
                if (!(item is ElementList3) || excluded.ContainsItem(location))
                {
                    continue;
                }
                ElementList3 group = (ElementList3)item;
                group.ApplyNested();
                ArrayList parts = Simplify(group);
                foreach (LayoutElement part in parts)
                {
                    collected.Add(part);
                }
                location.Reset();
                // A group that came back as one part does not count as changed.
                if (parts.Count > 1)
                {
                    changed = true;
                }
            }
        }
        finally
        {
            (iterator as IDisposable)?.Dispose();
        }
        // The collected parts are appended as one group after the loop, even when nothing changed.
        node.AppendGroup(collected);
        return changed;
    }

    internal static ArrayList Simplify(ElementList3 group)
    {
        return SplitSegments(group, false);
    }

    internal static ArrayList SplitSegments(ElementList3 group, bool splitByGap)
    {
        ArrayList results = new ArrayList();
        if (group.ItemCount() != 0)
        {
            // SplitRange covers indices 0 to Count-1; items it never reaches stay in group.
            ArrayList parts = SplitRange(group, 0, group.Count() - 1);
            // Whatever remains after ApplyNested becomes one single-item list per item, placed
            // after the recursive parts.
            group.ApplyNested();
            if (!group.IsEmpty())
            {
                IEnumerator iterator = group.GetEnumerator();
                try
                {
                    while (iterator.MoveNext())
                    {
                        ItemLocation location = (ItemLocation)iterator.Current;
                        ElementList3 single = new ElementList3();
                        single.Add(location.Item);
                        location.Reset();
                        parts.Add(single);
                    }
                }
                finally
                {
                    (iterator as IDisposable)?.Dispose();
                }
            }
            results.AddRange(parts);
        }
        RefineGroups(results);
        if (splitByGap)
        {
            return SplitByVerticalGap(results, minTextBoxSizeToSplit);
        }
        return results;
    }

    private static ArrayList SplitByVerticalGap(ArrayList groups, float factor)
    {
        ArrayList results = new ArrayList(groups.Count);
        IEnumerator iterator = groups.GetEnumerator();
        try
        {
            while (iterator.MoveNext())
            {
                ElementList3 group = (ElementList3)iterator.Current;
                // Single-item groups pass through unchanged; larger ones are replaced by new run
                // lists.
                if (group.Count() == 1)
                {
                    results.Add(group);
                    continue;
                }
                // Each run starts at item index-1 and keeps taking the next item while its
                // IsEnabled point lies less than factor times Weight below the previous one. With
                // factor 1.3, Weight 10 and Y values 0, 10, 30, the first step (10 < 13) joins
                // items 0 and 1. The second step (20) breaks, and because index is then the last
                // item, item 2 is emitted alone.
                bool gapIsSmall = false;
                int index = 1;
                while (index < group.Count())
                {
                    ElementList3 current = new ElementList3();
                    // Only element [0] of each item is copied into the run.
                    current.Add(group.ItemAt(index - 1)[0]);
                    do
                    {
                        PointF center = group.ItemAt(index).IsEnabled();
                        PointF previousCenter = group.ItemAt(index - 1).IsEnabled();
                        gapIsSmall = center.Y - previousCenter.Y < factor * group.Weight();
                        if (!gapIsSmall)
                        {
                            break;
                        }
                        current.Add(group.ItemAt(index)[0]);
                        index++;
                    }
                    while (index != group.Count());
                    results.Add(current);
                    if (!gapIsSmall && index == group.Count() - 1)
                    {
                        ElementList3 last = new ElementList3();
                        last.Add(group.ItemAt(index)[0]);
                        results.Add(last);
                    }
                    index++;
                }
            }
        }
        finally
        {
            (iterator as IDisposable)?.Dispose();
        }
        return results;
    }

    private static void RefineGroups(ArrayList groups)
    {
        ArrayList added = new ArrayList();
        ArrayList removedIndices = new ArrayList();
        for (int index = 0; index < groups.Count; index++)
        {
            ElementList3 group = (ElementList3)groups[index];
            if (group.Count() == 1)
            {
                continue;
            }
            ArrayList parts;
            if (group.Count() != 2)
            {
                parts = SplitByWidth(group);
            }
            else
            {
                parts = new ArrayList();
                if (!ShouldSeparatePair(group))
                {
                    parts.Add(group);
                }
                else
                {
                    ElementList3 first = new ElementList3();
                    ElementLayoutHelper.MoveGroupItem(group, 0, first);
                    parts.Add(first);
                    ElementList3 second = new ElementList3();
                    ElementLayoutHelper.MoveGroupItem(group, 1, second);
                    parts.Add(second);
                }
            }
            // Every multi-item group is removed, and its replacement parts, possibly the unchanged
            // group itself, go to the end of the list, after untouched single-item groups.
            removedIndices.Add(index);
            added.AddRange(parts);
        }
        // Indices are removed from highest to lowest so earlier removals don't shift the positions
        // still to be removed.
        for (int i = removedIndices.Count - 1; i >= 0; i--)
        {
            groups.RemoveAt((int)removedIndices[i]);
        }
        groups.AddRange(added);
    }

    private static bool ShouldSeparatePair(ElementList3 pair)
    {
        RectangleF secondBounds = pair.ItemAt(1).Bounds();
        RectangleF firstBounds = pair.ItemAt(0).Bounds();
        // Widths 50 then 80 give a ratio of 1.6, which separates the pair. The test runs in one
        // direction only, so 80 then 50 falls through to the other checks. A zero first width
        // yields Infinity, or NaN when both widths are zero.
        bool separate = secondBounds.Width / firstBounds.Width > maxHeightDifferenceThreshold;
        if (!separate)
        {
            // Weights differing by 1.5 or more, or differing labels, also separate the pair.
            separate |= Math.Abs(pair.ItemAt(0).Weight() - pair.ItemAt(1).Weight()) >= maxValleyOfColumn
                || pair.ItemAt(0).Label() != pair.ItemAt(1).Label();
        }
        return separate;
    }

    private static ArrayList SplitByWidth(ElementList3 group)
    {
        ArrayList results = new ArrayList();
        ArrayList widths = new ArrayList();
        for (int i = 0; i < group.Count(); i++)
        {
            double width = group.ItemAt(i).Bounds().Width;
            // Widths are taken as fractions of the group's width.
            widths.Add(width / group.Bounds().Width);
        }
        float indent = group.ItemAt(0).Bounds().Left - group.Bounds().Left;
        // The first item's indent from the group's left edge is added to its fraction; the list
        // holds boxed doubles, hence the cast.
        widths[0] = (double)widths[0] + indent / group.Bounds().Width;
        double mean;
        double deviation;
        double variation = Statistics.CoefficientOfVariation(widths, out mean, out deviation);
        // When the spread is high, the first item is split off and the rest goes back through
        // RefineGroups, which may split it again by the pair rule or by width.
        if (variation > maxWortPercentage)
        {
            ElementList3 head = new ElementList3();
            ElementLayoutHelper.MoveGroupItem(group, 0, head);
            results.Add(head);
            group.ApplyNested();
            ArrayList rest = new ArrayList(1);
            rest.Add(group);
            RefineGroups(rest);
            results.AddRange(rest);
            return results;
        }
        // Any item narrower than mean/1.4 closes a part holding the items from partitionStart
        // through it. For example, fractions 0.9, 0.9 and 0.5 give a mean near 0.77 and a
        // threshold near 0.55, so item 2 ends a part with items 0 to 2.
        double threshold = mean / maxHeightDifferenceThreshold;
        int partitionStart = 0;
        for (int index = 0; index < group.Count(); index++)
        {
            if (!((double)widths[index] < threshold))
            {
                continue;
            }
            ElementList3 part = new ElementList3();
            for (int i = partitionStart; i < index + 1; i++)
            {
                ElementLayoutHelper.MoveGroupItem(group, i, part);
            }
            partitionStart = index + 1;
            results.Add(part);
        }
        group.ApplyNested();
        // Items after the last narrow item stay in group, which is added only if something
        // remains.
        if (group.ItemCount() != 0)
        {
            results.Add(group);
        }
        return results;
    }

    private static ArrayList SplitRange(ElementList3 group, int start, int end)
    {
        ArrayList results = new ArrayList();
        // Ranges of one or two items become a single list.
        if (end - start <= 1)
        {
            ElementList3 single = new ElementList3();
            ElementLayoutHelper.MoveGroupItem(group, start, single);
            if (end - start == 1)
            {
                ElementLayoutHelper.MoveGroupItem(group, end, single);
            }
            results.Add(single);
            return results;
        }
        ArrayList gaps = group.GetGaps(start, end + 1);
        int minIndex;
        double minGap = ListStatistics.MinWithIndex(gaps, out minIndex);
        ElementList3 merged = new ElementList3();
        // The smallest gap picks the seed pair start+minIndex and start+minIndex+1, which are
        // merged first.
        ElementLayoutHelper.MoveGroupItem(group, start + minIndex, merged);
        ElementLayoutHelper.MoveGroupItem(group, start + minIndex + 1, merged);
        results.Add(merged);
        double scale = merged.Weight();
        int leftReach = 0;
        int rightReach = 0;
        // Side 0 walks left, moving item gapIndex, and side 1 walks right, moving gapIndex+1. A
        // neighbour joins while its gap is within 0.15 times the seed's Weight of the minimum, or
        // while its first element or the range start's is a LayoutItem2.
        for (int side = 0; side < 2; side++)
        {
            int offset = 0;
            while (true)
            {
                offset++;
                int gapIndex = side == 0 ? start + minIndex - offset : start + minIndex + offset;
                bool inRange = gapIndex >= start && gapIndex < end;
                if (!inRange)
                {
                    break;
                }
                // Reach is recorded before the join test, so it includes the gap that stopped the
                // walk. For example, start 0, end 5 and minIndex 2 with no joins give reaches of 1
                // and 1, and recursion on 0..1 and 4..5.
                if (side == 0)
                {
                    leftReach = offset;
                }
                else
                {
                    rightReach = offset;
                }
                bool join = GeometryComparer.AreClose((double)gaps[gapIndex - start], minGap, minXIntervalSizeForSplit * scale)
                    || group.ItemAt(gapIndex)[0] is LayoutItem2
                    || group.ItemAt(start)[0] is LayoutItem2;
                if (!join)
                {
                    break;
                }
                ElementLayoutHelper.MoveGroupItem(group, gapIndex + side, merged);
            }
        }
        int leftEnd = start + minIndex - leftReach;
        // When the walk reaches start, leftEnd equals start, and any item left there stays in
        // group for SplitSegments to pick up as a singleton.
        if (leftEnd > start)
        {
            results.AddRange(SplitRange(group, start, leftEnd));
        }
        int rightStart = start + minIndex + rightReach + 1;
        if (rightStart < end)
        {
            results.AddRange(SplitRange(group, rightStart, end));
        }
        return results;
    }
}
