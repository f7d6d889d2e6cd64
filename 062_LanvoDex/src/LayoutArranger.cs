/*
 * Rearranges the elements of an ElementGroup2 by merging them into combined lists, then hands the
 * moved pieces back to the group as one new subgroup. ArrangeElements walks items in Top order
 * and, through TryMerge and TryBuildChain, grows an ElementList2 column by column with
 * neighbouring lists that pass alignment, spacing and isolation tests. ArrangeChildren walks items
 * in Width order and, through MergeOverlapping and Combine, folds elements that share a column or
 * overlap into one list. Both passes collect moved elements in a LayoutContext, skip anything in
 * the caller's exclusion list, end with AddGroup followed by Reflow, and report whether any merge
 * happened.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class LayoutArranger
{
    /// <summary>
    /// Upper bound on the gap spread, once divided by 0.3, that HasRegularSpacing still accepts;
    /// with 2.5 this allows a spread of at most 0.75.
    /// </summary>
    private static readonly float spreadLimit;
    private static readonly int maxItemCount;

    static LayoutArranger()
    {
        spreadLimit = 2.5f;
        maxItemCount = 5;
    }

    internal static int MaxItemCount
    {
        get { return maxItemCount; }
    }

    /// <summary>
    /// Runs the chain-merging pass with nothing excluded.
    /// </summary>
    internal static bool ArrangeBlock(ElementGroup2 group)
    {
        return ArrangeElements(group, new PageElementList());
    }

    /// <summary>
    /// Excluded items are neither merged nor used as neighbours. An item whose element location
    /// changes during merging has that element moved to the shared context and is detached, so
    /// AddGroup brings it back as part of one subgroup.
    /// </summary>
    internal static bool ArrangeElements(ElementGroup2 group, PageElementList excluded)
    {
        bool changed = false;
        LayoutContext collected = new LayoutContext();
        PageElementList items = group.GetSorted(PageElementSortDimensionEnum.Top, false);
        foreach (LayoutItem item in items)
        {
            if (excluded.ContainsElement(item))
            {
                continue;
            }
            // Snapshot taken before merging; comparing it afterwards shows whether TryMerge moved
            // the element.
            PointF location = item.Element.Location;
            bool merged;
            // The flag-false direction is tried first; the flag-true direction only runs when the
            // first finds nothing.
            if (TryMerge(item, group, collected, excluded, false))
            {
                merged = true;
            }
            else
            {
                merged = TryMerge(item, group, collected, excluded, true);
            }
            if (location != item.Element.Location)
            {
                collected.AddElement(item.Element);
                item.Detach();
            }
            changed |= merged;
        }
        // Moved elements return to the group together as one subgroup, and Reflow then runs once
        // for the whole group.
        group.AddGroup(collected);
        group.Reflow();
        return changed;
    }

    /// <summary>
    /// Delegates to CurveFitter with an empty exclusion list; none of the arranging logic of this
    /// class runs.
    /// </summary>
    internal static bool ArrangeInline(ElementGroup2 group)
    {
        return CurveFitter.ProcessShapes(group, new PageElementList());
    }

    /// <summary>
    /// Runs the overlap-merging pass with nothing excluded.
    /// </summary>
    internal static bool ArrangeAll(ElementGroup2 group)
    {
        return ArrangeChildren(group, new PageElementList());
    }

    internal static bool ArrangeChildren(ElementGroup2 group, PageElementList excluded)
    {
        bool changed = false;
        // Sorting by width sets the order in which items absorb the elements they overlap.
        PageElementList items = group.GetSorted(PageElementSortDimensionEnum.Width, true);
        LayoutContext collected = new LayoutContext();
        foreach (LayoutItem item in items)
        {
            // FormattedBlock elements, excluded items, invisible elements and empty bounds never
            // start a merge.
            if (item.Element is FormattedBlock)
            {
                continue;
            }
            if (excluded.ContainsElement(item))
            {
                continue;
            }
            if (!item.Element.IsVisible)
            {
                continue;
            }
            RectangleF bounds = item.Element.Bounds;
            if (bounds.IsEmpty)
            {
                continue;
            }
            // Candidates are placements clipped by the item's bounds, minus the item itself,
            // formatted blocks and excluded items.
            PageElementList overlapping = group.ClipPlacements(item.Element.Bounds, false);
            overlapping.RemoveElement(item);
            RemoveFormattedBlocks(overlapping);
            overlapping.RemoveRange(excluded);
            // MergeOverlapping may replace item.Element with a new ElementList2 holding both
            // parts, so item.Element below can differ from the element tested above.
            bool merged = MergeOverlapping(item, overlapping);
            if (merged)
            {
                foreach (LayoutItem other in overlapping)
                {
                    // A TextRunSequence whose safe count is zero gives up its runs one by one
                    // instead; otherwise the reflowed elements themselves are collected, except
                    // TaggedElement instances.
                    if (!CollectRuns(other, collected))
                    {
                        if (other.Element is ElementGroup2)
                        {
                            ElementGroup2 otherGroup = (ElementGroup2)other.Element;
                            otherGroup.Reflow();
                        }
                        if (!(other.Element is TaggedElement))
                        {
                            collected.AddElement(other.Element);
                        }
                        if (item.Element is ElementGroup2)
                        {
                            ElementGroup2 itemGroup = (ElementGroup2)item.Element;
                            itemGroup.Reflow();
                        }
                        if (!(item.Element is TaggedElement))
                        {
                            collected.AddElement(item.Element);
                        }
                    }
                    // Both items leave the group here whether or not their elements were
                    // collected; a TaggedElement that was not collected is not re-added by this
                    // method.
                    other.Detach();
                    item.Detach();
                }
            }
            changed |= merged;
        }
        group.AddGroup(collected);
        group.Reflow();
        return changed;
    }

    /// <summary>
    /// Returns true only when the item is a TextRunSequence with GetSafeCount() of zero and at
    /// least one run; each run's element is moved to the context and the run detached. Anything
    /// else leaves the context untouched and returns false.
    /// </summary>
    private static bool CollectRuns(LayoutItem item, LayoutContext collected)
    {
        bool collectedAny = false;
        TextRunSequence sequence = item.Element as TextRunSequence;
        if (sequence == null)
        {
            return collectedAny;
        }
        if (sequence.GetSafeCount() != 0)
        {
            return collectedAny;
        }
        PageElementList runs = sequence.Runs;
        foreach (LayoutItem run in runs)
        {
            collectedAny = true;
            collected.AddElement(run.Element);
            run.Detach();
        }
        return collectedAny;
    }

    /// <summary>
    /// Moves the first group of the entry at index from source into target, detaching it from its
    /// old place.
    /// </summary>
    internal static void TransferAt(ElementList2 source, int index, ElementList2 target)
    {
        LayoutItem item = source.GetItemAt(index).GetGroup(0);
        target.AddElement(item.Element);
        item.Detach();
    }

    /// <summary>
    /// Gathers neighbours with LayoutRows when the flag is set and LayoutColumns otherwise, and
    /// continues only if CanJoinWith accepts them as a set. The chain starts at the first column's
    /// first element when the flag is set and at the last column's otherwise, the opposite end from
    /// the columns SelectEdgeItems takes from the neighbours.
    /// </summary>
    private static bool TryMerge(LayoutItem item, ElementGroup2 group, LayoutContext collected, PageElementList excluded, bool backward)
    {
        bool merged = false;
        PageElementList neighbours;
        if (backward)
        {
            neighbours = group.LayoutRows(item, 0.3f, 0f);
        }
        else
        {
            neighbours = group.LayoutColumns(item, 0.3f, 0f);
        }
        RemoveFormattedBlocks(neighbours);
        neighbours.RemoveRange(excluded);
        if (!CanJoinWith(neighbours, item))
        {
            return merged;
        }
        ElementList2 list = item.Element as ElementList2;
        if (list == null)
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString(string.Empty, 9));
        }
        LayoutElement anchor;
        if (backward)
        {
            anchor = list.GetItemAt(0).GetItemAt(0);
        }
        else
        {
            anchor = list.GetItemAt(list.ColumnCount - 1).GetItemAt(0);
        }
        ElementList2 chain;
        if (!TryBuildChain(anchor, neighbours, out chain, group, backward))
        {
            return merged;
        }
        // The whole chain, start included, becomes one element appended to the item's list; each
        // neighbour still in the list is then moved to the context and detached.
        list.AddElement(chain);
        merged = true;
        foreach (LayoutItem neighbour in neighbours)
        {
            collected.AddElement(neighbour.Element);
            neighbour.Detach();
        }
        return merged;
    }

    /// <summary>
    /// Matches are gathered first and removed afterwards, so the list is not changed while it is
    /// being enumerated.
    /// </summary>
    private static void RemoveFormattedBlocks(PageElementList items)
    {
        PageElementList blocks = new PageElementList();
        foreach (LayoutItem item in items)
        {
            if (item.Element is FormattedBlock)
            {
                blocks.AddElement(item);
            }
        }
        items.RemoveRange(blocks);
    }

    /// <summary>
    /// Repeatedly takes the edge column of every candidate and adds it to the chain when it fits
    /// the previous frontier, beginning with start. Each accepted edge becomes the next frontier,
    /// its items are detached, and lists left empty are dropped from candidates. Stops at the first
    /// rejected edge or when no candidates remain; start is then inserted into the chain, and the
    /// result says whether any edge was accepted.
    /// </summary>
    private static bool TryBuildChain(LayoutElement start, PageElementList candidates, out ElementList2 chain, ElementGroup2 group, bool backward)
    {
        bool found = false;
        chain = null;
        ArrayList frontier = new ArrayList();
        frontier.Add(start);
        bool proceed;
        do
        {
            PageElementList edge = SelectEdgeItems(candidates, backward, false);
            PageElementList inner = SelectEdgeItems(candidates, backward, true);
            proceed = AreAligned(frontier, edge);
            // Precedence makes this (spacing & isolation) | closer-than-neighbours, and the
            // non-short-circuit operators evaluate every test each round; alignment is required in
            // all cases.
            proceed &= HasRegularSpacing(frontier, edge) & IsIsolatedRegion(start, edge, group) | IsCloserThanNeighbours(edge, inner, start);
            if (proceed)
            {
                found = true;
                if (chain == null)
                {
                    chain = new ElementList2();
                }
                frontier.Clear();
                foreach (LayoutItem item in edge)
                {
                    frontier.Add(item.Element);
                    item.Detach();
                }
                chain.AddRange(frontier);
                RemoveEmptyLists(candidates);
            }
            // A rejected round also ends the loop, since proceed is already false.
            proceed &= !candidates.IsEmpty;
        }
        while (proceed);
        if (chain != null)
        {
            chain.InsertElement(start);
        }
        return found;
    }

    /// <summary>
    /// Averages vertical gaps over every edge/inner pair and between each edge item and start,
    /// accepting only when the pair average exceeds 1 and the start average is smaller. Example:
    /// gaps 4 and 6 to one inner item average 5, start gaps 2 and 3 average 2.5, so true. With no
    /// inner items the pair average is 0/0, a NaN, and the method returns false.
    /// </summary>
    private static bool IsCloserThanNeighbours(PageElementList edge, PageElementList inner, LayoutElement start)
    {
        float neighbourGap = 0f;
        int pairs = 0;
        float startGap = 0f;
        for (int i = 0; i < edge.Count; i++)
        {
            for (int j = 0; j < inner.Count; j++)
            {
                pairs++;
                neighbourGap += (float)LayoutGeometry.GetVerticalGap(edge.ItemAt(i).Element, inner.ItemAt(j).Element);
            }
            startGap += (float)LayoutGeometry.GetVerticalGap(edge.ItemAt(i).Element, start);
        }
        startGap /= edge.Count;
        neighbourGap /= pairs;
        if (!(neighbourGap > 1f))
        {
            return false;
        }
        return startGap < neighbourGap;
    }

    /// <summary>
    /// Unions start's bounds with the parents of the edge items and looks for groups inside that
    /// area with a 0.001 tolerance. A group not taller than wide with three or more columns, or a
    /// taller-than-wide group with two or more elements, makes the region non-isolated.
    /// </summary>
    private static bool IsIsolatedRegion(LayoutElement start, PageElementList edge, ElementGroup2 group)
    {
        bool isolated = true;
        RectangleF area = start.Bounds;
        foreach (LayoutItem item in edge)
        {
            area = RectangleF.Union(area, item.Element.Parent.Bounds);
        }
        PageElementList inside = group.SelectWithin(area, 0.001f);
        foreach (LayoutItem item in inside)
        {
            if (!(item.Element is ElementGroup2))
            {
                continue;
            }
            ElementGroup2 nested = (ElementGroup2)item.Element;
            if (!LayoutGeometry.IsTallerThanWide(item.Element))
            {
                if (nested.ColumnCount >= 3)
                {
                    isolated = false;
                    break;
                }
            }
            else if (nested.ElementCount >= 2)
            {
                isolated = false;
                break;
            }
        }
        return isolated;
    }

    /// <summary>
    /// An empty edge fails; otherwise every frontier element must be vertically aligned with every
    /// edge item. The break only leaves the inner loop, but the result stays false.
    /// </summary>
    private static bool AreAligned(ArrayList frontier, PageElementList edge)
    {
        bool aligned = !edge.IsEmpty;
        foreach (LayoutElement element in frontier)
        {
            foreach (LayoutItem item in edge)
            {
                if (!LayoutGeometry.IsVerticallyAligned(element, item.Element))
                {
                    aligned = false;
                    break;
                }
            }
        }
        return aligned;
    }

    /// <summary>
    /// Needs a non-empty edge and frontier. Gaps are measured between consecutive edge items, so a
    /// single edge item yields no gaps and passes. Otherwise the spread is divided by 0.3 and
    /// compared with spreadLimit: a spread of 0.6 gives 2.0 and passes, 0.9 gives 3.0 and fails.
    /// </summary>
    private static bool HasRegularSpacing(ArrayList frontier, PageElementList edge)
    {
        bool regular = !edge.IsEmpty && frontier.Count != 0;
        if (!regular)
        {
            return regular;
        }
        LayoutItem previous = null;
        ArrayList gaps = new ArrayList();
        foreach (LayoutItem item in edge)
        {
            if (previous != null)
            {
                double gap = LayoutGeometry.GetHorizontalGap(item.Element, previous.Element);
                gaps.Add(gap);
            }
            previous = item;
        }
        if (gaps.Count == 0)
        {
            return regular;
        }
        double spread = StatisticsHelper.ComputeDeviation(gaps);
        if (spread == 0d)
        {
            regular = true;
        }
        else
        {
            regular = spread / 0.3f <= spreadLimit;
        }
        return regular;
    }

    /// <summary>
    /// Each list is reflowed first so IsEmpty reflects the columns just detached; empty lists are
    /// detached and dropped from items after the loop.
    /// </summary>
    private static void RemoveEmptyLists(PageElementList items)
    {
        PageElementList emptied = new PageElementList();
        foreach (LayoutItem item in items)
        {
            ElementList2 list = item.Element as ElementList2;
            if (list == null)
            {
                continue;
            }
            list.Reflow();
            if (list.IsEmpty)
            {
                item.Detach();
                emptied.AddElement(item);
            }
        }
        items.RemoveRange(emptied);
    }

    /// <summary>
    /// Without inner, the edge is column 0 when backward is false and the last column when it is
    /// true; with inner, it is the column beside that edge, skipped when the list has only one
    /// column. Empty lists are detached and add nothing. LineElement items are added whole whatever
    /// the flags.
    /// </summary>
    private static PageElementList SelectEdgeItems(PageElementList items, bool backward, bool inner)
    {
        PageElementList selected = new PageElementList();
        foreach (LayoutItem item in items)
        {
            ElementList2 list = item.Element as ElementList2;
            if (list != null)
            {
                if (list.ElementCount == 0)
                {
                    item.Detach();
                    continue;
                }
                if (!inner)
                {
                    if (!backward)
                    {
                        selected.AddElement(list.GetItemAt(0).GetGroup(0));
                    }
                    else
                    {
                        selected.AddElement(list.GetItemAt(list.ColumnCount - 1).GetGroup(0));
                    }
                }
                else if (!backward)
                {
                    if (list.ColumnCount > 1)
                    {
                        selected.AddElement(list.GetItemAt(1).GetGroup(0));
                    }
                }
                else if (list.ColumnCount - 2 >= 0)
                {
                    selected.AddElement(list.GetItemAt(list.ColumnCount - 2).GetGroup(0));
                }
            }
            if (item.Element is LineElement)
            {
                selected.AddElement(item);
            }
        }
        return selected;
    }

    /// <summary>
    /// Rejects the set when any neighbour is taller than wide or has a height-to-unit ratio above
    /// 1, and rejects an item that is not an ElementList2. It then accepts when either the item's
    /// bounds or the neighbours' combined bounds lie mostly within the other horizontally.
    /// </summary>
    private static bool CanJoinWith(PageElementList neighbours, LayoutItem item)
    {
        bool suitable = true;
        RectangleF bounds = neighbours.GetBounds();
        foreach (LayoutItem neighbour in neighbours)
        {
            if (LayoutGeometry.IsTallerThanWide(neighbour.Element) || LayoutGeometry.GetHeightToUnitRatio(neighbour.Element) > 1f)
            {
                suitable = false;
                break;
            }
        }
        if (!suitable)
        {
            return false;
        }
        if (!(item.Element is ElementList2))
        {
            return false;
        }
        if (LayoutGeometry.IsMostlyWithinHorizontallyRects(item.Element.Bounds, bounds))
        {
            return true;
        }
        return LayoutGeometry.IsMostlyWithinHorizontallyRects(bounds, item.Element.Bounds);
    }

    /// <summary>
    /// Others in the same column as the item, tested in both argument orders, are combined into it.
    /// Otherwise an overlapping group is searched recursively for visible items inside the
    /// intersection and reflowed when that search merges something. Invisible, non-overlapping and
    /// non-group others are skipped.
    /// </summary>
    private static bool MergeOverlapping(LayoutItem item, PageElementList others)
    {
        bool merged = false;
        foreach (LayoutItem other in others)
        {
            if (!other.Element.IsVisible)
            {
                continue;
            }
            if (LayoutGeometry.IsInSameColumn(other.Element, item.Element) || LayoutGeometry.IsInSameColumn(item.Element, other.Element))
            {
                Combine(other, item);
                merged = true;
                continue;
            }
            RectangleF overlap = RectangleF.Intersect(item.Element.Bounds, other.Element.Bounds);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (!(other.Element is ElementGroup2))
            {
                continue;
            }
            ElementGroup2 nested = (ElementGroup2)other.Element;
            PageElementList visible = nested.GetVisibleItems(overlap);
            merged = MergeOverlapping(item, visible);
            if (merged)
            {
                nested.Reflow();
                other.Element = nested;
            }
        }
        return merged;
    }

    /// <summary>
    /// Folds source into target's element. A primitive target is paired with source in a new
    /// ElementList2; any other non-container target is left unchanged and source stays attached. A
    /// list target gains source directly, a TextRunSequence is wrapped with source in a new list,
    /// and any other container raises an ArgumentException.
    /// </summary>
    private static void Combine(LayoutItem source, LayoutItem target)
    {
        LayoutElement targetElement = target.Element;
        LayoutElement sourceElement = source.Element;
        if (!targetElement.IsContainer)
        {
            if (targetElement is PrimitiveElement)
            {
                ElementList2 pair = new ElementList2();
                pair.AddElement(targetElement);
                pair.AddElement(sourceElement);
                source.Detach();
                target.Element = pair;
            }
            return;
        }
        ElementList2 list = targetElement as ElementList2;
        if (list != null)
        {
            source.Detach();
            list.AddElement(sourceElement);
            target.Element = list;
            return;
        }
        if (!(targetElement is TextRunSequence))
        {
            throw new ArgumentException(PdfNamedAction.DecryptString(string.Empty, 19) + targetElement.ToString());
        }
        ElementList2 wrapper = new ElementList2();
        wrapper.AddElement(targetElement);
        source.Detach();
        wrapper.AddElement(sourceElement);
        target.Element = wrapper;
    }
}
