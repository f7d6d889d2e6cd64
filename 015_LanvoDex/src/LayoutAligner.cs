/*
 * Rearranges the items of a TextFlowLayout by repeatedly merging text lines whose geometry
 * overlaps into new lists, and by folding neighbouring items and lists into existing lists.
 * AlignUntilStable runs the merge passes in a fixed order and repeats the whole sequence until no
 * pass reports a change. Each pass walks the layout with foreach, resets the slot of any item it
 * relocates, and collects relocated items in a separate TextFlowLayout that is appended only after
 * the walk ends. Rows are formed from runs of similar vertical gaps, capped at MaxRowCount items.
 */
using System;
using System.Collections;
using System.Drawing;
internal class LayoutAligner
{
    /// <summary>
    /// Largest relative difference between two consecutive vertical gaps that still counts as the
    /// same row spacing.
    /// </summary>
    internal static readonly float OverlapTolerance;
    /// <summary>
    /// Passed as the third argument to LayoutRowWide when searching for overlap candidates.
    /// </summary>
    internal static readonly float DefaultScale;
    /// <summary>
    /// A row with this many items is closed even if the spacing continues.
    /// </summary>
    internal static readonly int MaxRowCount;
    /// <summary>
    /// Loops until a full round of passes returns false from every merge, so it terminates only
    /// once a round changes nothing; the overlap merge runs twice per round, at scale 1 and then 2,
    /// each followed by ApplyNested.
    /// </summary>
    internal static void AlignUntilStable(TextFlowLayout blockList)
    {
        do
        {
            bool flag = false;
            flag |= MergeOverlappingLines(blockList, 1f);
            blockList.ApplyNested();
            flag |= AbsorbNeighbours(blockList);
            flag |= MergeNeighbourLists(blockList);
            flag |= MergeOverlappingLines(blockList, 2f);
            blockList.ApplyNested();
            if (!flag)
            {
                break;
            }
        }
        while (true);
    }
    /// <summary>
    /// Returns true if any group produced a row; relocated items are appended after the foreach, so
    /// the layout is not changed while it is being enumerated.
    /// </summary>
    private static bool MergeOverlappingLines(TextFlowLayout layout, float scale)
    {
        bool flag = false;
        ElementCollection3 group = new ElementCollection3();
        TextFlowLayout moved = new TextFlowLayout();
        foreach (ItemLocation item in layout)
        {
            group.ClearItems();
            CollectOverlapping(group, item, layout, scale);
            // A line with no overlapping partners is left alone.
            if (group.IsEmpty())
            {
                continue;
            }
            // Points are recorded before the starting item is inserted, so the list is one shorter
            // than the group passed to GroupRows.
            ArrayList arrayList = CollectPositions(group);
            group.InsertFirst(item);
            bool item2 = GroupRows(group);
            if (item2)
            {
                ExtractMovedItems(moved, arrayList, group);
            }
            flag |= item2;
        }
        if (!moved.IsEmpty())
        {
            layout.AppendAll(moved);
        }
        return flag;
    }
    /// <summary>
    /// Walks only the first positions.Count entries of the group, comparing each entry's current
    /// point with the point recorded at the same index; a differing entry is moved to target and
    /// its slot reset.
    /// </summary>
    private static void ExtractMovedItems(TextFlowLayout target, ArrayList positions, ElementCollection3 group)
    {
        for (int i = 0; i < positions.Count; i++)
        {
            ItemLocation location = group[i];
            // Entries holding EmptyProperties are skipped.
            if (location.Item is EmptyProperties)
            {
                continue;
            }
            if (location.Item.IsEnabled() != (PointF)positions[i])
            {
                target.Add(location.Item);
                location.Reset();
            }
        }
    }
    private static ArrayList CollectPositions(ElementCollection3 group)
    {
        ArrayList arrayList = new ArrayList(group.Count());
        int i = 0;
        while (i < group.Count())
        {
            arrayList.Add(group[i].Item.IsEnabled());
            i++;
        }
        return arrayList;
    }
    /// <summary>
    /// For each ElementList3, adds every column neighbour that GeometryComparer.IsAligned accepts,
    /// resetting that neighbour's slot; the return value reports whether anything was absorbed, not
    /// whether anything moved.
    /// </summary>
    private static bool AbsorbNeighbours(TextFlowLayout layout)
    {
        bool flag = false;
        TextFlowLayout moved = new TextFlowLayout();
        foreach (ItemLocation item in layout)
        {
            if (!(item.Item is ElementList3))
            {
                continue;
            }
            ElementList3 list = (ElementList3)item.Item;
            bool flag2 = false;
            ElementCollection3 neighbours = layout.LayoutColumn(item, 0f, 0f);
            PointF pointF = list.IsEnabled();
            foreach (ItemLocation item2 in neighbours)
            {
                LayoutElement element = item2.Item;
                if (GeometryComparer.IsAligned(element, list))
                {
                    list.Add(element);
                    item2.Reset();
                    flag2 = true;
                }
            }
            // If absorbing shifted the list's point, the list is relocated to the end of the
            // layout.
            if (pointF != list.IsEnabled())
            {
                moved.Add(list);
                item.Reset();
            }
            flag |= flag2;
        }
        if (!moved.IsEmpty())
        {
            layout.AppendAll(moved);
        }
        return flag;
    }
    /// <summary>
    /// For each ElementList3, tries to merge every touching column neighbour into it, then
    /// relocates any neighbour or list whose point changed during the merge.
    /// </summary>
    private static bool MergeNeighbourLists(TextFlowLayout layout)
    {
        TextFlowLayout moved = new TextFlowLayout();
        bool flag = false;
        foreach (ItemLocation item3 in layout)
        {
            if (!(item3.Item is ElementList3))
            {
                continue;
            }
            ElementList3 list = (ElementList3)item3.Item;
            PointF item = list.IsEnabled();
            bool flag2 = false;
            ElementCollection3 neighbours = layout.LayoutColumn(item3, 0f, 0f);
            foreach (ItemLocation item5 in neighbours)
            {
                PointF pointF = item5.Item.IsEnabled();
                if (GeometryComparer.Touches(item5.Item, list))
                {
                    // flag2 is assigned, not accumulated, so it holds the result of the last
                    // touching neighbour.
                    flag2 = TryMergeInto(list, item5);
                }
                if (item5.Item.IsEnabled() != pointF)
                {
                    moved.Add(item5.Item);
                    item5.Reset();
                }
            }
            if (item3.Item.IsEnabled() != item)
            {
                moved.Add(item3.Item);
                item3.Reset();
            }
            flag |= flag2;
        }
        if (!moved.IsEmpty())
        {
            layout.AppendAll(moved);
        }
        return flag;
    }
    /// <summary>
    /// Lists are merged as whole lists; a TextLine or PageElementSequence is appended alone and its
    /// slot reset on success; any other item type throws.
    /// </summary>
    private static bool TryMergeInto(ElementList3 list, ItemLocation location)
    {
        bool result = false;
        if (location.Item is ElementList3)
        {
            ElementList3 other = (ElementList3)location.Item;
            result = MergeLists(list, other);
        }
        else
        {
            if (!(location.Item is TextLine) && !(location.Item is PageElementSequence))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            if (TryAppendToList(list, location.Item))
            {
                location.Reset();
                result = true;
            }
        }
        return result;
    }
    /// <summary>
    /// The list with the larger bounding area receives the other's items; on equal area the first
    /// list is the target. Example: first 10x20 = 200, second 15x15 = 225, so items move from first
    /// into second.
    /// </summary>
    private static bool MergeLists(ElementList3 first, ElementList3 second)
    {
        bool result = false;
        double firstArea = first.Bounds().Height * first.Bounds().Width;
        double secondArea = second.Bounds().Height * second.Bounds().Width;
        ElementList3 target;
        ElementList3 source;
        if (secondArea > firstArea)
        {
            target = second;
            source = first;
        }
        else
        {
            target = first;
            source = second;
        }
        foreach (ItemLocation item in source)
        {
            if (TryAppendToList(target, item.Item))
            {
                item.Reset();
                result = true;
            }
        }
        // ApplyNested is called on the source only when at least one of its items was moved out.
        if (result)
        {
            source.ApplyNested();
        }
        return result;
    }
    /// <summary>
    /// Appends the element at most once, after finding a member whose Y is on the same line as the
    /// element's Y.
    /// </summary>
    private static bool TryAppendToList(ElementList3 list, LayoutElement element)
    {
        bool result = false;
        foreach (ItemLocation item in list)
        {
            if (GeometryComparer.IsSameLine(element.IsEnabled().Y, item.Item.IsEnabled().Y))
            {
                // CanAppend receives only the list and the element, so the first same-line member
                // decides the outcome.
                if (GeometryComparer.CanAppend(list, element))
                {
                    list.Add(element);
                    result = true;
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Depth-first search that adds every TextLine reachable through a chain of overlaps to group,
    /// so group ends as the transitive closure of overlaps from the starting line; lines with
    /// FlatCount zero contribute nothing.
    /// </summary>
    private static void CollectOverlapping(ElementCollection3 group, ItemLocation location, TextFlowLayout layout, float scale)
    {
        TextLine line;
        if ((line = (location.Item as TextLine)) == null)
        {
            return;
        }
        if (line.FlatCount() == 0)
        {
            return;
        }
        ElementCollection3 candidates = layout.LayoutRowWide(location, scale, DefaultScale);
        foreach (ItemLocation item in candidates)
        {
            TextLine other = item.Item as TextLine;
            if (other == null)
            {
                continue;
            }
            if (!ShapeOverlapChecker.AreOverlapping(line, other, layout))
            {
                continue;
            }
            // Duplicates are detected by reference, which also stops the recursion from cycling
            // between two overlapping lines.
            bool flag = true;
            foreach (ItemLocation existing in group)
            {
                if (ReferenceEquals(existing.Item, item.Item))
                {
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                continue;
            }
            group.Add(item);
            CollectOverlapping(group, item, layout, scale);
        }
    }
    /// <summary>
    /// Scans the gap list; each row starts at the current item and keeps taking the next item while
    /// the following gap is similar. Example with gaps 10, 10, 30: items 0 and 1 join because
    /// |10-10|/10 = 0; item 2 still joins because the do-while adds one item before testing; count
    /// 3 reaches MaxRowCount, so all three become one list.
    /// </summary>
    private static bool GroupRows(ElementCollection3 group)
    {
        bool flag = false;
        ArrayList arrayList = ComputeRowGaps(group);
        IEnumerator enumerator = group.GetEnumerator();
        for (int i = 0; i < arrayList.Count; i++)
        {
            ElementCollection3 row = new ElementCollection3();
            enumerator.MoveNext();
            row.Add((ItemLocation)enumerator.Current);
            float num = (float)arrayList[i];
            ItemLocation first = (ItemLocation)enumerator.Current;
            int num2 = 1;
            bool similar;
            // The loop body runs before the similarity test, so every row holds at least two
            // items, and i advances here as well as in the for loop.
            do
            {
                similar = IsGapSimilar(i, num, arrayList);
                num2++;
                enumerator.MoveNext();
                row.Add((ItemLocation)enumerator.Current);
                i++;
            }
            while (similar);
            if (IsRowEnd(num2, i, num, arrayList))
            {
                ElementList3 list = new ElementList3();
                IEnumerator enumerator2 = row.GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    list.Add(((ItemLocation)enumerator2.Current).Item);
                    ((ItemLocation)enumerator2.Current).Reset();
                }
                // Slots are reset first and the new list is then stored in the first item's slot,
                // so the row occupies a single position.
                first.Item = list;
                flag = true;
            }
        }
        return flag;
    }
    /// <summary>
    /// Produces Y differences between items taken from the sortable cursor. Inside the inner loop
    /// every difference is measured from the same anchor, which advances to the last item read only
    /// when the outer loop repeats.
    /// </summary>
    private static ArrayList ComputeRowGaps(ElementCollection3 group)
    {
        ArrayList arrayList = new ArrayList();
        ItemLocation previous = null;
        ItemLocation right = null;
        ILayerStateful cursor = group.AsSortable();
        while (cursor.IsActive())
        {
            if (previous == null)
            {
                // On the first pass the cursor's first item becomes the anchor; the results of
                // IsVisible and IsActive are discarded here.
                cursor.IsVisible();
                previous = cursor.Layer();
                cursor.IsActive();
            }
            else
            {
                previous = right;
            }
            while (cursor.IsVisible())
            {
                right = cursor.Layer();
                arrayList.Add(right.Item.IsEnabled().Y - previous.Item.IsEnabled().Y);
            }
        }
        return arrayList;
    }
    /// <summary>
    /// A row ends when it has reached MaxRowCount items, when no gap follows, or when the next gap
    /// is larger than the row's gap.
    /// </summary>
    private static bool IsRowEnd(int count, int index, float gap, ArrayList gaps)
    {
        bool num = false;
        if (count >= MaxRowCount)
        {
            num = true;
        }
        else if (index + 1 >= gaps.Count)
        {
            num = true;
        }
        else
        {
            float b = (float)gaps[index + 1];
            if (b > gap)
            {
                num = true;
            }
        }
        return num;
    }
    private static bool IsGapSimilar(int index, float gap, ArrayList gaps)
    {
        bool result = false;
        if (index + 1 < gaps.Count)
        {
            float item = (float)gaps[index + 1];
            // Relative difference from the row's gap; gap 10 with next 12 gives 0.2, which is
            // below 0.34. A zero gap yields infinity or NaN, which never compares below the
            // tolerance.
            float num = Math.Abs(gap - item) / gap;
            if (num < OverlapTolerance)
            {
                result = true;
            }
        }
        return result;
    }
    static LayoutAligner()
    {
        OverlapTolerance = 0.34f;
        DefaultScale = 1f;
        MaxRowCount = 3;
    }
}
