/*
 * Breaks sequences of layout elements into line-like groups. SplitRange seeds each group from the
 * smallest gap between neighbours, grows it over neighbouring gaps of similar size, and recurses
 * on the positions to either side. Items it leaves in the sequence become one-item groups. The
 * groups are then re-split where widths, mean values or resolved names disagree, and optionally by
 * vertical distance. CollectMatchingItems applies this to each sequence in a container that is not
 * already in the given group, and appends the results to the container.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PolylineSimplifier
{
    private const float WidthRatioLimit = 1.4f;

    private const float GapTolerance = 0.15f;

    private const float FontSizeDifference = 1.5f;

    private const double DeviationLimit = 0.65;

    private const float LineSpacingFactor = 1.3f;

    /// <summary>
    /// Obtains array list of structure element lines 
    /// from the specified paragraph.
    /// </summary>
    /// <returns>true if paragraph was split into several lines</returns>
    internal static bool CollectMatchingItems(ElementContainer container, ElementGroup2 group)
    {
        // This turns true once any sequence yields more than one segment.
        bool result = false;
        // Segments are buffered here and appended only after the loop, so the container is not
        // extended while it is being enumerated.
        ElementContainer collected = new ElementContainer();
        foreach (CellCursor item in container)
        {
            if (!(item.Current() is ElementSequence))
            {
                continue;
            }
            if (group.Contains(item))
            {
                continue;
            }
            ElementSequence sequence = (ElementSequence)item.Current();
            sequence.ResolveNested();
            ArrayList segments = GetSegments(sequence);
            foreach (Element3 element in segments)
            {
                collected.Add(element);
            }
            item.AddDefaultItem();
            if (segments.Count > 1)
            {
                result = true;
            }
        }
        container.AppendFrom(collected);
        return result;
    }

    internal static ArrayList GetSegments(ElementSequence sequence)
    {
        return BuildSegments(sequence, splitByPosition: false);
    }

    internal static ArrayList BuildSegments(ElementSequence sequence, bool splitByPosition)
    {
        ArrayList arrayList = new ArrayList();
        // An empty sequence yields an empty list, which leaves SplitByFontSize nothing to do.
        if (sequence.CountElements() != 0)
        {
            // SplitRange moves items out of the sequence into groups, covering positions 0 to
            // Count()-1 inclusive.
            ArrayList arrayList2 = SplitRange(sequence, 0, sequence.Count() - 1);
            sequence.ResolveNested();
            // Any items still left in the sequence after ResolveNested are each wrapped in their
            // own one-item sequence and added after the SplitRange groups.
            if (!sequence.AllSlotsEmpty())
            {
                foreach (CellCursor cursor in sequence)
                {
                    ElementSequence single = new ElementSequence();
                    single.Add(cursor.Current());
                    cursor.AddDefaultItem();
                    arrayList2.Add(single);
                }
            }
            arrayList.AddRange(arrayList2);
        }
        // SplitByFontSize rewrites the list in place and moves every re-split line to the end.
        SplitByFontSize(arrayList);
        if (splitByPosition)
        {
            // Consecutive items join while their Y positions differ by less than 1.3 times the
            // line's MeanValue.
            return SplitByVerticalPosition(arrayList, 1.3f);
        }
        return arrayList;
    }

    /// <summary>
    /// Splits the line array list by combining elements with
    /// similar y-position in the single array and adds splitted
    /// arrays into new array list
    /// </summary>
    /// <param name="lines"></param>
    /// <param name="threshold">Threshold for splitting</param>
    /// <returns>New array list with array of line elements</returns>
    private static ArrayList SplitByVerticalPosition(ArrayList lines, float threshold)
    {
        ArrayList arrayList = new ArrayList(lines.Count);
        foreach (ElementSequence item in lines)
        {
            // Single items pass through unchanged.
            if (item.Count() == 1)
            {
                arrayList.Add(item);
                continue;
            }
            bool flag = false;
            // The inner loop advances i itself, so one pass of the for loop may consume several
            // items. Each pass starts a new line with the item before i.
            for (int i = 1; i < item.Count(); i++)
            {
                ElementSequence line = new ElementSequence();
                line.Add(item.ItemAt(i - 1).GetChild(0));
                while (true)
                {
                    // Example: with MeanValue 10 the limit is 13, so a Y step of 5 joins and a
                    // step of 25 starts a new line.
                    flag = item.ItemAt(i).GetLocation().Y - item.ItemAt(i - 1).GetLocation().Y
                        < threshold * item.MeanValue();
                    if (!flag)
                    {
                        break;
                    }
                    line.Add(item.ItemAt(i).GetChild(0));
                    i++;
                    if (i == item.Count())
                    {
                        break;
                    }
                }
                arrayList.Add(line);
                // When the break happens at the last item, the for loop would end before visiting
                // it, so that item is emitted here as its own line.
                if (!flag && i == item.Count() - 1)
                {
                    line = new ElementSequence();
                    line.Add(item.ItemAt(i).GetChild(0));
                    arrayList.Add(line);
                }
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Splits arrays with diffrent font size
    /// </summary>
    /// <param name="lines">List to split</param>
    private static void SplitByFontSize(ArrayList lines)
    {
        ArrayList arrayList = new ArrayList();
        ArrayList arrayList2 = new ArrayList();
        for (int num = 0; num < lines.Count; num++)
        {
            ElementSequence sequence = (ElementSequence)lines[num];
            // One-item lines stay where they are; every other line is replaced by its split
            // result, even when that result leaves it whole.
            if (sequence.Count() == 1)
            {
                continue;
            }
            ArrayList arrayList3;
            if (sequence.Count() != 2)
            {
                arrayList3 = SplitBySizeRatio(sequence);
            }
            else
            {
                arrayList3 = new ArrayList();
                if (!HasFontChange(sequence))
                {
                    arrayList3.Add(sequence);
                }
                else
                {
                    ElementSequence first = new ElementSequence();
                    PageLayoutHelper.MoveItemToGroup(sequence, 0, first);
                    arrayList3.Add(first);
                    ElementSequence second = new ElementSequence();
                    PageLayoutHelper.MoveItemToGroup(sequence, 1, second);
                    arrayList3.Add(second);
                }
            }
            // Indices of replaced lines are removed afterwards from the highest down, so the lower
            // indices stay valid. Replacements are appended at the end, which changes the order of
            // the list.
            arrayList2.Add(num);
            arrayList.AddRange(arrayList3);
        }
        for (int num2 = arrayList2.Count - 1; num2 >= 0; num2--)
        {
            lines.RemoveAt((int)arrayList2[num2]);
        }
        lines.AddRange(arrayList);
    }

    private static bool HasFontChange(ElementSequence sequence)
    {
        // Two items differ when the second is more than 1.4 times as wide as the first (widths 10
        // and 15 give 1.5), when their MeanValue differs by 1.5 or more, or when their
        // ResolvedName differs. Only the second-to-first ratio is tested, so a narrower second
        // item passes the width check.
        bool result = sequence.ItemAt(1).GetBounds().Width / sequence.ItemAt(0).GetBounds().Width > 1.4f;
        if (!result)
        {
            result |= Math.Abs(sequence.ItemAt(0).MeanValue() - sequence.ItemAt(1)
                 .MeanValue()) >= 1.5f || sequence.ItemAt(0).ResolvedName() != sequence
                    .ItemAt(1).ResolvedName();
        }
        return result;
    }

    /// <summary>
    /// Splits the array where width ratio greater then 1+x
    /// </summary>
    /// <param name="sequence">Line elements</param>
    /// <returns>Split line elements</returns>
    private static ArrayList SplitBySizeRatio(ElementSequence sequence)
    {
        ArrayList arrayList = new ArrayList();
        ArrayList arrayList2 = new ArrayList();
        // Each item's width is taken as a fraction of the whole sequence's width.
        for (int i = 0; i < sequence.Count(); i++)
        {
            RectangleF rectangleF = sequence.ItemAt(i).GetBounds();
            double width = rectangleF.Width;
            rectangleF = sequence.GetBounds();
            arrayList2.Add(width / rectangleF.Width);
        }
        // The first item's indent from the sequence's left edge, as a fraction of the same width,
        // is added to its ratio, so an indented first item counts as wider.
        float offset = sequence.ItemAt(0).GetBounds().Left - sequence.GetBounds().Left;
        arrayList2[0] = (double)arrayList2[0] + offset / sequence.GetBounds().Width;
        double deviation = ElementStatistics.ComputeVariation(arrayList2, out double mean, out double spread);
        // Above a deviation of 0.65, only the first item is split off. The rest is resolved and
        // sent through SplitByFontSize again, which comes back here when more than two items
        // remain.
        if (deviation > 0.65)
        {
            ElementSequence first = new ElementSequence();
            PageLayoutHelper.MoveItemToGroup(sequence, 0, first);
            arrayList.Add(first);
            sequence.ResolveNested();
            ArrayList arrayList4 = new ArrayList(1);
            arrayList4.Add(sequence);
            SplitByFontSize(arrayList4);
            arrayList.AddRange(arrayList4);
            return arrayList;
        }
        // Otherwise any item whose ratio is below mean/1.4 ends a part. Example: a mean of 0.3
        // gives about 0.214, so ratios 0.35, 0.15 and 0.4 yield a part holding the first two
        // items, and the third remains.
        double threshold = mean / 1.399999976158142;
        int start = 0;
        for (int num = 0; num < sequence.Count(); num++)
        {
            if (!((double)arrayList2[num] < threshold))
            {
                continue;
            }
            ElementSequence part = new ElementSequence();
            for (int j = start; j < num + 1; j++)
            {
                PageLayoutHelper.MoveItemToGroup(sequence, j, part);
            }
            start = num + 1;
            arrayList.Add(part);
        }
        // Positions in the loop refer to the layout as it was before the moves. ResolveNested runs
        // only after the loop, before the leftovers are counted.
        sequence.ResolveNested();
        // Items after the last cut stay in the original sequence, which is returned as the final
        // part if it still has elements.
        if (sequence.CountElements() != 0)
        {
            arrayList.Add(sequence);
        }
        return arrayList;
    }

    private static ArrayList SplitRange(ElementSequence sequence, int first, int last)
    {
        ArrayList arrayList = new ArrayList();
        // first and last are inclusive, so a range of one or two items becomes a group directly.
        if (last - first <= 1)
        {
            ElementSequence group = new ElementSequence();
            PageLayoutHelper.MoveItemToGroup(sequence, first, group);
            if (last - first == 1)
            {
                PageLayoutHelper.MoveItemToGroup(sequence, last, group);
            }
            arrayList.Add(group);
            return arrayList;
        }
        // Gaps are indexed relative to first, as in gaps[index - first] below.
        ArrayList gaps = sequence.GetGaps(first, last + 1);
        int minIndex;
        double minGap = ListStatistics.FindMin(gaps, out minIndex);
        ElementSequence core = new ElementSequence();
        // The two items on either side of the smallest gap seed the core group.
        PageLayoutHelper.MoveItemToGroup(sequence, first + minIndex, core);
        PageLayoutHelper.MoveItemToGroup(sequence, first + minIndex + 1, core);
        arrayList.Add(core);
        // The tolerance is 0.15 times the seed pair's MeanValue and is not updated as core grows.
        // With a value of 10, gaps within 1.5 of the smallest still join.
        double size = core.MeanValue();
        int leftReach = 0;
        int rightReach = 0;
        // Direction 0 walks left and moves the item at index. Direction 1 walks right and moves
        // the item at index+1, the one past gap index.
        for (int direction = 0; direction < 2; direction++)
        {
            int step = 0;
            while (true)
            {
                step++;
                int index = direction == 0 ? first + minIndex - step : first + minIndex + step;
                bool inRange = index >= first & index < last;
                if (inRange)
                {
                    if (direction == 0)
                    {
                        // The reach is recorded before the gap test, so it counts the last
                        // in-range step tried, not only the steps that moved an item.
                        leftReach = step;
                    }
                    else
                    {
                        rightReach = step;
                    }
                    // A neighbour also joins regardless of its gap when its first child, or the
                    // first child of the range's first item, is an ElementLayout.
                    if (BoxRelations.ApproximatelyEqualDoubles((double)gaps[index - first], minGap, 0.15000000596046448 * size)
                        || sequence.ItemAt(index).GetChild(0) is ElementLayout
                        || sequence.ItemAt(first).GetChild(0) is ElementLayout)
                    {
                        PageLayoutHelper.MoveItemToGroup(sequence, index + direction, core);
                        continue;
                    }
                }
                break;
            }
        }
        // The positions left and right of the reached span are split recursively, and skipped when
        // nothing lies beyond it.
        int leftEnd = first + minIndex - leftReach;
        if (leftEnd > first)
        {
            arrayList.AddRange(SplitRange(sequence, first, leftEnd));
        }
        int rightStart = first + minIndex + rightReach + 1;
        if (rightStart < last)
        {
            arrayList.AddRange(SplitRange(sequence, rightStart, last));
        }
        return arrayList;
    }
}
