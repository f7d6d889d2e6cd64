/*
 * Restructures a tree of FlowPageLayout containers by repeatedly merging, wrapping and unwrapping
 * child elements until a full pass changes nothing. Simplify works depth-first: it simplifies
 * nested fixed-size layouts before running Optimize on the current fixed-size layout, so a parent
 * always sees already-simplified children. Optimize loops over several merge passes, calling
 * ArrangeChildren after any pass that changed something, then runs AbsorbBelow and AbsorbBeside
 * once. MergeFragments follows the same recursion but loops only the split-part absorption, with a
 * height check. A PageElementList of processed items is threaded through the passes, and every
 * pass skips items found in it.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageElementLayout
{
    /// <summary>
    /// Passed as the first float argument to SplitElement in AbsorbSplitParts; AbsorbIntoChildren
    /// passes 0.5 directly instead.
    /// </summary>
    private static readonly float SplitTolerance = 0.25f;

    internal static void Simplify(FlowPageLayout layout)
    {
        // Starting with an empty list means no child is skipped as already processed.
        PageElementLayout.Simplify(layout, new PageElementList());
    }

    internal static void Simplify(FlowPageLayout layout, PageElementList processed)
    {
        // Children are handled before the parent so that the parent's Optimize works on nested
        // layouts that are already simplified.
        foreach (IPageElement current in layout)
        {
            if (!processed.Contains(current) && current.Element().IsFixedSize() && current.Element() is FlowPageLayout)
            {
                // The recursive call uses the one-argument overload, so each nested layout starts
                // with a new, empty processed list rather than the caller's list.
                PageElementLayout.Simplify((FlowPageLayout)current.Element());
            }
        }
        // Layouts that are not fixed-size keep their own children unchanged, although their
        // fixed-size nested layouts were still simplified above.
        if (layout.IsFixedSize())
        {
            PageElementLayout.Optimize(layout, processed);
        }
    }

    internal static void MergeFragments(FlowPageLayout layout)
    {
        PageElementList processed = new PageElementList();
        // Nested fixed-size layouts are merged first, depth-first, as in Simplify; unlike
        // Simplify, the same processed list is shared by every level of the recursion here.
        foreach (IPageElement current in layout)
        {
            if (!processed.Contains(current) && current.Element().IsFixedSize() && current.Element() is FlowPageLayout)
            {
                PageElementLayout.MergeFragments((FlowPageLayout)current.Element());
            }
        }
        if (!layout.IsFixedSize())
        {
            return;
        }
        bool changed;
        // Repeats until a pass absorbs nothing; rearranging after each change refreshes positions
        // before the next pass reads them.
        do
        {
            changed = false;
            changed |= PageElementLayout.AbsorbSplitParts(layout, processed, true);
            if (changed)
            {
                layout.ArrangeChildren();
            }
        }
        while (changed);
        // These two passes run once after the loop, and their changes do not trigger another
        // round.
        PageElementLayout.AbsorbBelow(layout, processed);
        PageElementLayout.AbsorbBeside(layout, processed);
    }

    /// <summary>
    /// Walks up the parent chain and returns the nearest ancestor that is a FlowPageLayout, setting
    /// found to true; the element itself is never tested. For example, with text inside a TextBlock
    /// inside a layout, the first call sees the TextBlock, recurses on it, finds the layout as its
    /// parent and returns it. The method returns null if the top of the chain is reached, or
    /// immediately if found is already true on entry, so callers must pass false.
    /// </summary>
    internal static FlowElement FindFlowAncestor(FlowElement element, ref bool found)
    {
        if (element.Parent() == null)
        {
            return null;
        }
        if (found)
        {
            return null;
        }
        if (element.Parent() is FlowPageLayout)
        {
            found = true;
            return element.Parent();
        }
        return PageElementLayout.FindFlowAncestor(element.Parent(), ref found);
    }

    /// <summary>
    /// Builds a parallel TextBlock tree: each nested FlowPageLayout becomes a nested TextBlock
    /// through recursion, and all other elements are added to the block as they are.
    /// </summary>
    internal static TextBlock ToTextBlock(FlowPageLayout layout)
    {
        TextBlock block = new TextBlock();
        foreach (IPageElement current in layout)
        {
            if (current.Element() is FlowPageLayout)
            {
                FlowPageLayout inner = (FlowPageLayout)current.Element();
                TextBlock innerBlock = PageElementLayout.ToTextBlock(inner);
                block.AddElement((FlowElement)innerBlock);
            }
            else
            {
                block.AddElement(current.Element());
            }
        }
        return block;
    }

    /// <summary>
    /// Each iteration runs every pass in this order, because |= evaluates its right side even when
    /// changed is already true. The loop ends only when one whole iteration reports no change.
    /// </summary>
    private static void Optimize(FlowPageLayout layout, PageElementList processed)
    {
        bool changed;
        do
        {
            changed = false;
            changed |= PageElementLayout.CollapseFlows(layout, processed);
            changed |= PageElementLayout.AbsorbSplitParts(layout, processed, false);
            changed |= PageElementLayout.UnwrapSingles(layout, processed);
            changed |= PageElementLayout.MergeNeighbours(layout, processed);
            changed |= PageElementLayout.MergeAdjacent(layout, processed);
            changed |= PageElementLayout.AbsorbIntoChildren(layout, processed);
            if (changed)
            {
                layout.ArrangeChildren();
            }
        }
        while (changed);
        PageElementLayout.AbsorbBelow(layout, processed);
        PageElementLayout.AbsorbBeside(layout, processed);
    }

    /// <summary>
    /// For each fixed-size, non-layout ElementGroup, this asks SplitElement for split parts. It
    /// acts only when there is exactly one part, the part is fixed-size and neither a layout nor a
    /// TextElement, and the rectangle joining both bounds covers at most two elements. In that case
    /// the part is appended to the group and detached. It returns true if any part was absorbed.
    /// </summary>
    private static bool AbsorbSplitParts(FlowPageLayout layout, PageElementList processed, bool checkHeights)
    {
        bool result = false;
        foreach (IPageElement current in layout)
        {
            if (processed.Contains(current) || current.Element() is FlowPageLayout || !current.Element().IsFixedSize())
            {
                continue;
            }
            ElementGroup group = current.Element() as ElementGroup;
            if (group == null)
            {
                continue;
            }
            // The same tolerance is used in both call sites: MergeFragments with checkHeights
            // true, and Optimize with false.
            PageElementList parts = layout.SplitElement(current, PageElementLayout.SplitTolerance, 0f);
            if (parts.Count() != 1)
            {
                continue;
            }
            if (parts.GetAt(0).Element() is FlowPageLayout || parts.GetAt(0).Element() is TextElement || !parts.GetAt(0).Element().IsFixedSize())
            {
                continue;
            }
            PageElementList covered = layout.LayoutWithin(RectangleF.Union(group.Bounds(), parts.GetAt(0).Element().Bounds()));
            // A third element inside the combined rectangle would be swallowed by the merge, so
            // the pair is skipped.
            if (covered.Count() > 2)
            {
                continue;
            }
            float larger = Math.Max(covered.GetAt(0).Element().Bounds().Height, covered.GetAt(1).Element().Bounds().Height);
            float smaller = Math.Min(covered.GetAt(0).Element().Bounds().Height, covered.GetAt(1).Element().Bounds().Height);
            // When heights are checked, the taller element must be less than 2.5 times the
            // shorter one. For example, heights 10 and 20 give 2.0 and merge; heights 10 and 30
            // give 3.0 and are skipped.
            if (checkHeights && !(larger / smaller < 2.5))
            {
                continue;
            }
            // A TextElement group is first wrapped in a new TextBlock that takes its slot, so the
            // part is added to that block and not to the text element.
            if (group is TextElement)
            {
                group = PageElementLayout.WrapInTextBlock(group, current, layout);
            }
            result = true;
            group.AddElement(parts.GetAt(0).Element());
            parts.GetAt(0).Detach();
        }
        return result;
    }

    /// <summary>
    /// Creates a TextBlock parented to the layout, puts the group inside it, installs the block in
    /// the item's slot, and returns the item's new element, which is that block.
    /// </summary>
    private static ElementGroup WrapInTextBlock(ElementGroup group, IPageElement item, FlowPageLayout layout)
    {
        FlowElement element = group;
        TextBlock block = new TextBlock();
        block.SetParent(layout);
        block.AddElement(element);
        item.SetElement((FlowElement)block);
        group = (ElementGroup)item.Element();
        return group;
    }

    /// <summary>
    /// Tries to move neighbouring elements into a FlowPageLayout child. Continuation layouts are
    /// scanned left to right and use width-based queries, while others are scanned top to bottom
    /// and use height-based queries. Only a current element that is a layout can receive anything,
    /// because TryMergeIntoFlow requires this.
    /// </summary>
    private static bool MergeNeighbours(FlowPageLayout layout, PageElementList processed)
    {
        // Arranges before sorting so that the sort and the geometry queries use current positions.
        layout.ArrangeChildren();
        bool result = false;
        PageElementSortDimensionEnum dimension = layout.IsContinuation() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
        PageElementList sorted = ((ElementGroup)layout).SortElements(dimension, false);
        foreach (IPageElement current in sorted)
        {
            if (!current.Element().IsFixedSize() || processed.Contains(current))
            {
                continue;
            }
            PageElementList candidates;
            if (layout.IsContinuation())
            {
                candidates = layout.LayoutElementPartial(current, layout.Bounds().Width, 0f);
                candidates.ContainsAll(layout.LayoutElementPlain(current, layout.Bounds().Width, 0f));
            }
            else
            {
                candidates = layout.WrapElement(current, 0f, layout.Bounds().Height);
                candidates.ContainsAll(layout.SplitElement(current, 0f, layout.Bounds().Height));
            }
            // Already processed items are dropped so they are never moved into another layout.
            candidates.RemoveAllFrom(processed);
            foreach (IPageElement other in candidates)
            {
                if (other.Element().IsFixedSize() && PageElementLayout.TryMergeIntoFlow(other, current, layout.IsContinuation()))
                {
                    result = true;
                    // At most one neighbour is moved into each current element per pass; the outer
                    // loop in Optimize picks up further neighbours.
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// When the target is a layout, the item is added to it and detached. Horizontal merges require
    /// the target to enclose the item, while vertical merges only require alignment.
    /// </summary>
    private static bool TryMergeIntoFlow(IPageElement item, IPageElement target, bool horizontal)
    {
        bool result = false;
        if (target.Element() is FlowPageLayout)
        {
            bool fits = horizontal
                ? GeometryHelper2.Encloses(target.Element(), item.Element())
                : GeometryHelper2.IsAlignedWith(target.Element(), item.Element());
            if (fits)
            {
                ((ElementGroup)(FlowPageLayout)target.Element()).AddElement(item.Element());
                item.Detach();
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Scanning top to bottom, every fixed-size TextBlock found by LayoutElementPartial for a
    /// continuation layout is moved into that layout. Pairs of other types are skipped.
    /// </summary>
    private static void AbsorbBelow(FlowPageLayout layout, PageElementList processed)
    {
        PageElementList sorted = ((ElementGroup)layout).SortElements(PageElementSortDimensionEnum.Top, false);
        foreach (IPageElement current in sorted)
        {
            if (processed.Contains(current) || !current.Element().IsFixedSize())
            {
                continue;
            }
            PageElementList candidates = layout.LayoutElementPartial(current, 0f, layout.Bounds().Width);
            candidates.RemoveAllFrom(processed);
            foreach (IPageElement other in candidates)
            {
                // The check on current sits inside the inner loop, so a current element that is
                // not a layout still runs the query but absorbs nothing.
                if (!other.Element().IsFixedSize() || !(current.Element() is FlowPageLayout) || !(other.Element() is TextBlock))
                {
                    continue;
                }
                FlowPageLayout flow = (FlowPageLayout)current.Element();
                if (!flow.IsContinuation())
                {
                    continue;
                }
                ((ElementGroup)flow).AddElement(other.Element());
                other.Detach();
            }
        }
    }

    /// <summary>
    /// Scanning left to right, when two fixed-size continuation layouts are found together, every
    /// child of the second is moved into the first, and then the emptied second layout is detached.
    /// </summary>
    private static void AbsorbBeside(FlowPageLayout layout, PageElementList processed)
    {
        PageElementList sorted = ((ElementGroup)layout).SortElements(PageElementSortDimensionEnum.Left, false);
        foreach (IPageElement current in sorted)
        {
            if (processed.Contains(current) || !current.Element().IsFixedSize())
            {
                continue;
            }
            PageElementList candidates = layout.LayoutElementPlain(current, 0f, layout.Bounds().Width);
            candidates.RemoveAllFrom(processed);
            foreach (IPageElement other in candidates)
            {
                if (!other.Element().IsFixedSize() || !(current.Element() is FlowPageLayout) || !(other.Element() is FlowPageLayout))
                {
                    continue;
                }
                FlowPageLayout target = (FlowPageLayout)current.Element();
                FlowPageLayout source = (FlowPageLayout)other.Element();
                if (!target.IsContinuation() || !source.IsContinuation())
                {
                    continue;
                }
                // Children are detached one by one after being added to the target, and the source
                // itself is detached only after all of them.
                foreach (IPageElement child in source)
                {
                    ((ElementGroup)target).AddElement(child.Element());
                    child.Detach();
                }
                other.Detach();
            }
        }
    }

    /// <summary>
    /// Merges pairs found by position. Two layouts go to TryMergeFlows. Two non-layout elements in
    /// a non-continuation layout are merged as text when they are adjacent or pass
    /// CanMergeElements. Mixed pairs, and non-layout pairs inside a continuation layout, are left
    /// alone.
    /// </summary>
    private static bool MergeAdjacent(FlowPageLayout layout, PageElementList processed)
    {
        bool result = false;
        PageElementSortDimensionEnum dimension = layout.IsContinuation() ? PageElementSortDimensionEnum.Left : PageElementSortDimensionEnum.Top;
        PageElementList sorted = ((ElementGroup)layout).SortElements(dimension, false);
        foreach (IPageElement current in sorted)
        {
            if (processed.Contains(current) || !current.Element().IsFixedSize())
            {
                continue;
            }
            PageElementList candidates;
            if (layout.IsContinuation())
            {
                candidates = layout.LayoutElementPlain(current, 0f, layout.Bounds().Width);
            }
            else
            {
                candidates = layout.SplitElement(current, layout.Bounds().Height, 0f);
            }
            candidates.RemoveAllFrom(processed);
            foreach (IPageElement other in candidates)
            {
                if (!other.Element().IsFixedSize())
                {
                    continue;
                }
                // canMerge stays false for the layout pair case, so TryMergeTextBlocks runs only
                // in the non-layout branch.
                bool canMerge = false;
                if (current.Element() is FlowPageLayout && other.Element() is FlowPageLayout)
                {
                    result |= PageElementLayout.TryMergeFlows(current, other, layout);
                }
                else if (!(current.Element() is FlowPageLayout) && !(other.Element() is FlowPageLayout) && !layout.IsContinuation())
                {
                    canMerge = GeometryHelper2.AreAdjacent(current.Element(), other.Element()) || PageElementLayout.CanMergeElements(current.Element(), other.Element());
                }
                if (canMerge)
                {
                    result |= PageElementLayout.TryMergeTextBlocks(current, other);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// For each layout child, when SplitElement gives a single TextBlock part, the first child of
    /// that layout that encloses the part is chosen. Each element of the part that fits into it is
    /// then moved there. If the enclosing child is not an ElementGroup, the as-cast yields null and
    /// nothing moves.
    /// </summary>
    private static bool AbsorbIntoChildren(FlowPageLayout layout, PageElementList processed)
    {
        bool result = false;
        foreach (IPageElement current in layout)
        {
            if (processed.Contains(current) || !(current.Element() is FlowPageLayout))
            {
                continue;
            }
            ElementGroup target = null;
            // This call uses a tolerance of 0.5 instead of SplitTolerance.
            PageElementList parts = layout.SplitElement(current, 0.5f, 0f);
            if (parts.Count() == 1 && parts.GetAt(0).Element() is TextBlock)
            {
                foreach (IPageElement child in (FlowPageLayout)current.Element())
                {
                    if (GeometryHelper2.Encloses(child.Element(), parts.GetAt(0).Element()))
                    {
                        target = child.Element() as ElementGroup;
                        break;
                    }
                }
            }
            if (target == null)
            {
                continue;
            }
            foreach (IPageElement part in (TextBlock)parts.GetAt(0).Element())
            {
                if (GeometryHelper2.FitsInto(part.Element(), target))
                {
                    target.AddElement(part.Element());
                    part.Detach();
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Compares the two layouts' children pairwise in left-to-right order and stops at the first
    /// mismatch. The second list is indexed by the first list's position, so TryMergeFlows checks
    /// that the element counts are equal before calling this.
    /// </summary>
    private static bool HaveMatchingColumns(FlowPageLayout first, FlowPageLayout second)
    {
        bool result = true;
        PageElementList firstSorted = ((ElementGroup)first).SortElements(PageElementSortDimensionEnum.Left, false);
        PageElementList secondSorted = ((ElementGroup)second).SortElements(PageElementSortDimensionEnum.Left, false);
        int index = 0;
        foreach (IPageElement current in firstSorted)
        {
            if (!GeometryHelper2.Matches(current.Element(), secondSorted.GetAt(index++).Element()))
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Combines two continuation layouts with the same number of matching columns into one new
    /// layout of per-column layouts. For example, two rows of three cells become three columns of
    /// two cells each. The merge is refused if neighbouring columns intersect or if any other
    /// element lies within the merged bounds. On success the second item is detached and the merged
    /// layout takes the first item's slot.
    /// </summary>
    private static bool TryMergeFlows(IPageElement first, IPageElement second, FlowPageLayout layout)
    {
        bool result = false;
        FlowPageLayout firstFlow = (FlowPageLayout)first.Element();
        FlowPageLayout secondFlow = (FlowPageLayout)second.Element();
        if (!firstFlow.IsContinuation() || !secondFlow.IsContinuation())
        {
            return result;
        }
        // Equal counts keep DistributeColumns and HaveMatchingColumns within the range of the
        // columns list.
        if (firstFlow.ElementCount() != secondFlow.ElementCount() || !PageElementLayout.HaveMatchingColumns(firstFlow, secondFlow))
        {
            return result;
        }
        FlowPageLayout merged = new FlowPageLayout(true);
        ArrayList columns = new ArrayList();
        for (int i = 0; i < firstFlow.ElementCount(); i++)
        {
            columns.Add(new FlowPageLayout(false));
        }
        PageElementLayout.DistributeColumns(firstFlow, columns);
        PageElementLayout.DistributeColumns(secondFlow, columns);
        foreach (FlowPageLayout column in columns)
        {
            ((ElementGroup)merged).AddElement((FlowElement)column);
        }
        // Both checks run on the fully built merged layout; if either fails, the method returns
        // false before detaching or replacing anything.
        if (PageElementLayout.HasOverlaps(merged) || PageElementLayout.HasOtherElementsWithin(merged, layout, first, second))
        {
            return result;
        }
        second.Detach();
        merged.SetParent(layout);
        first.SetElement((FlowElement)merged);
        result = true;
        return result;
    }

    /// <summary>
    /// The index starts at -1 and is incremented before use, so the leftmost child goes to column
    /// 0. Because this is called first for one layout and then for the other, column i ends up
    /// holding the first layout's i-th child followed by the second layout's i-th child.
    /// </summary>
    private static void DistributeColumns(FlowPageLayout layout, ArrayList columns)
    {
        int index = -1;
        PageElementList sorted = ((ElementGroup)layout).SortElements(PageElementSortDimensionEnum.Left, false);
        foreach (IPageElement current in sorted)
        {
            index++;
            FlowPageLayout column = (FlowPageLayout)columns[index];
            ((ElementGroup)column).AddElement(current.Element());
        }
    }

    /// <summary>
    /// Every element is compared against the element before it in left order.
    /// </summary>
    private static bool HasOverlaps(FlowPageLayout layout)
    {
        // An empty layout or a layout with one element gives false, and the scan stops at the
        // first intersecting pair.
        bool result = false;
        PageElementList sorted = ((ElementGroup)layout).SortElements(PageElementSortDimensionEnum.Left, false);
        IPageElement first = null;
        foreach (IPageElement current in sorted)
        {
            if (first == null)
            {
                first = current;
            }
            else if (GeometryHelper2.Intersects(first.Element(), current.Element()))
            {
                result = true;
                break;
            }
            first = current;
        }
        return result;
    }

    /// <summary>
    /// The two source items are removed from the elements found within the merged bounds; anything
    /// that remains would end up inside the merged layout, so it blocks the merge.
    /// </summary>
    private static bool HasOtherElementsWithin(FlowPageLayout merged, FlowPageLayout layout, IPageElement first, IPageElement second)
    {
        PageElementList inside = layout.LayoutWithin(merged.Bounds());
        inside.Remove(first);
        inside.Remove(second);
        return !inside.IsEmpty();
    }

    /// <summary>
    /// Reuses the first element when it is already a TextBlock; otherwise it wraps the first
    /// element in a new block that takes its slot and its old parent. This returns true once
    /// wrapping succeeds, even if the second element is then refused. For example, a text element
    /// and a block that will not accept it leave a one-item block in place and still report a
    /// change.
    /// </summary>
    private static bool TryMergeTextBlocks(IPageElement first, IPageElement second)
    {
        bool result = false;
        TextBlock block;
        if (first.Element() is TextBlock)
        {
            block = (TextBlock)first.Element();
        }
        else
        {
            block = new TextBlock();
            FlowElement parent = first.Element().Parent();
            // The first element is wrapped only if the new block accepts it; otherwise nothing is
            // merged.
            if (block.AddElement(first.Element()))
            {
                first.SetElement((FlowElement)block);
                block.SetParent(parent);
                result = true;
            }
            else
            {
                return result;
            }
        }
        if (block.AddElement(second.Element()))
        {
            second.Detach();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Uses CanMove of the second element as the allowed spacing, compared with the gap between the
    /// two elements. After a TextBlock, the spacing must be non-zero and at least the gap. After a
    /// TextElement, the spacing must be at least the gap and the first element must lie within the
    /// second. For example, spacing 4 and gap 3 pass, provided the widths match.
    /// </summary>
    private static bool CanMergeElements(FlowElement first, FlowElement second)
    {
        bool result = false;
        if (first is TextBlock)
        {
            TextBlock block = second as TextBlock;
            if (block != null)
            {
                float spacing = block.CanMove();
                result = spacing != 0f && spacing >= GeometryHelper2.Gap(first, second);
            }
        }
        else if (first is TextElement)
        {
            TextBlock block = second as TextBlock;
            if (block != null)
            {
                float spacing = block.CanMove();
                result = spacing >= GeometryHelper2.Gap(first, second) && GeometryHelper2.IsWithin(first, second);
            }
        }
        // == binds tighter than &, so this is result AND equal total widths; the non-short-circuit
        // & still calls TotalWidth when result is false.
        return result & second.TotalWidth() == first.TotalWidth();
    }

    /// <summary>
    /// Replaces each layout child holding exactly one element with the element reached through
    /// GetItem(0).GetItem(0), and reparents that element to this layout.
    /// </summary>
    private static bool UnwrapSingles(FlowPageLayout layout, PageElementList processed)
    {
        bool result = false;
        foreach (IPageElement current in layout)
        {
            if (processed.Contains(current) || !(current.Element() is FlowPageLayout))
            {
                continue;
            }
            FlowPageLayout flow = (FlowPageLayout)current.Element();
            if (flow.ElementCount() != 1)
            {
                continue;
            }
            current.SetElement(flow.GetItem(0).GetItem(0));
            current.Element().SetParent(layout);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Joins text items that sit on the same row into TextBlocks. Candidates are TextElements, and
    /// single-child TextBlocks whose child is a TextElement; everything else acts as an obstacle.
    /// An item joins the first row whose first item has a close Y value, otherwise it starts a new
    /// row. Rows keep the original iteration order and are not sorted by X.
    /// </summary>
    private static void GroupRows(FlowPageLayout layout)
    {
        ArrayList textElements = new ArrayList();
        ArrayList others = new ArrayList();
        foreach (IPageElement current in layout)
        {
            if (current.Element() is TextElement)
            {
                textElements.Add(current);
                continue;
            }
            TextBlock block = current.Element() as TextBlock;
            bool hasText = false;
            // A single-child TextBlock whose child is not a TextElement falls through to the
            // obstacle list.
            if (block != null && block.ElementCount() == 1)
            {
                foreach (IPageElement child in block)
                {
                    if (child.Element() is TextElement)
                    {
                        textElements.Add(current);
                        hasText = true;
                        break;
                    }
                }
            }
            if (!hasText)
            {
                others.Add(current);
            }
        }

        ArrayList rows = new ArrayList();
        for (int index = 0; index < textElements.Count; index++)
        {
            IPageElement item = (IPageElement)textElements[index];
            if (index == 0)
            {
                ArrayList firstRow = new ArrayList();
                firstRow.Add(item);
                rows.Add(firstRow);
                continue;
            }
            bool placed = false;
            foreach (ArrayList row in rows)
            {
                FlowElement rowStart = ((IPageElement)row[0]).Element();
                FlowElement element = item.Element();
                PointF location = rowStart.Location();
                if (GeometryHelper2.AreClose(location.Y, element.Location().Y))
                {
                    placed = true;
                    row.Add(item);
                    break;
                }
            }
            if (!placed)
            {
                ArrayList newRow = new ArrayList();
                newRow.Add(item);
                rows.Add(newRow);
            }
        }

        // Single-item rows are left untouched.
        foreach (ArrayList row in rows)
        {
            if (row.Count < 2)
            {
                continue;
            }
            TextBlock block = new TextBlock();
            for (int i = 0; i < row.Count; i++)
            {
                IPageElement item = (IPageElement)row[i];
                if (i != 0)
                {
                    // Before adding each item after the first, the area the block would cover is
                    // tested against every obstacle. On a hit, the block built so far is added to
                    // the layout and a new one is started. For example, with items A, B, C and an
                    // obstacle between B and C, this yields blocks {A, B} and {C}.
                    RectangleF area = RectangleF.Union(block.Bounds(), item.Element().Bounds());
                    foreach (IPageElement other in others)
                    {
                        if (area.IntersectsWith(other.Element().Bounds()))
                        {
                            ((ElementGroup)layout).AddElement((FlowElement)block);
                            block = new TextBlock();
                            break;
                        }
                    }
                }
                block.AddElement(item.Element());
                // Each item is detached from its old slot as soon as it is placed in a block.
                item.Detach();
            }
            if (block.ElementCount() > 0)
            {
                ((ElementGroup)layout).AddElement((FlowElement)block);
            }
        }
    }

    /// <summary>
    /// Each fixed-size layout child that ShouldCollapse accepts is replaced by one TextBlock
    /// holding all of its children, parented to the layout's parent. Layouts that are not collapsed
    /// get their rows grouped instead, but that grouping does not count as a change in the returned
    /// result.
    /// </summary>
    private static bool CollapseFlows(FlowPageLayout layout, PageElementList processed)
    {
        bool result = false;
        foreach (IPageElement current in layout)
        {
            if (processed.Contains(current) || !(current.Element() is FlowPageLayout) || !current.Element().IsFixedSize())
            {
                continue;
            }
            FlowPageLayout flow = (FlowPageLayout)current.Element();
            if (!PageElementLayout.ShouldCollapse(flow))
            {
                PageElementLayout.GroupRows(flow);
                continue;
            }
            TextBlock block = new TextBlock();
            block.SetParent(flow.Parent());
            foreach (IPageElement child in flow)
            {
                block.AddElement(child.Element());
                child.Detach();
            }
            current.SetElement((FlowElement)block);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Returns true when each child is a BoxSequence, or a non-empty TextBlock whose children are
    /// all BoxSequences. An empty layout also gives true.
    /// </summary>
    private static bool ContainsOnlyBoxes(FlowPageLayout layout)
    {
        foreach (IPageElement current in layout)
        {
            if (current.Element() is BoxSequence)
            {
                continue;
            }
            TextBlock block = current.Element() as TextBlock;
            if (block == null || block.ElementCount() <= 0)
            {
                return false;
            }
            foreach (IPageElement child in block)
            {
                if (!(child.Element() is BoxSequence))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// There are two ways to collapse. The first applies when a continuation layout starts with a
    /// marker: HasNarrowItem decides, unless any child is a TextBlock, a layout, or has an aspect
    /// ratio of at least 3.5. Otherwise the layout collapses when it has at least two elements,
    /// HasWideItem holds, and it is not made only of boxes.
    /// </summary>
    private static bool ShouldCollapse(FlowPageLayout layout)
    {
        bool result;
        // The && means GetItem is reached only for continuation layouts.
        if (layout.IsContinuation() && GeometryHelper2.IsMarker(layout.GetItem(0).GetItem(0)))
        {
            result = layout.HasNarrowItem();
        }
        else
        {
            result = false;
        }
        foreach (IPageElement current in layout)
        {
            if (current.Element() is TextBlock || current.Element() is FlowPageLayout || GeometryHelper2.AspectRatio(current.Element()) >= 3.5)
            {
                result = false;
                break;
            }
        }
        if (result)
        {
            return result;
        }
        // This second rule does not apply the child-type check above, so a layout with TextBlock
        // children can still collapse here.
        if (layout.ElementCount() < 2 || !layout.HasWideItem())
        {
            return false;
        }
        return !PageElementLayout.ContainsOnlyBoxes(layout);
    }
}
