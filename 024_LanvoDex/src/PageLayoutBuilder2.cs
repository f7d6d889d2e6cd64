/*
 * Turns a page's elements into a tree of FlowPageLayout groups whose orientation alternates at
 * each level. Build stores the page in hwf, which every later helper queries for neighbours and
 * bounds, so it must run before the others. GroupElements walks a list and asks
 * FindRelatedElements for the elements lying beside the current one. It then either adds the
 * element directly or nests the related ones in a new group of the opposite orientation. After
 * grouping, ArrangeTree visits the tree bottom-up and rebuilds each group's child list.
 */
using System.Collections;
using SortDimension = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum;

internal partial class PageLayoutBuilder2
{
    internal PageLayoutBuilder2()
    {
        // hwf holds a fresh page until Build replaces it.
        hwf = new spr᳷();
    }
    internal FlowPageLayout Build(spr᳷ page)
    {
        hwf = page;
        var root = new FlowPageLayout(false);
        // The root is horizontal (false), so the first level's FindNeighbours calls run with
        // vertical set to true.
        GroupElements(root, hwf.ᜀ(SortDimension.Default, false), false);
        root.ArrangeChildren();
        ArrangeTree(root);
        return root;
    }

    private void GroupElements(FlowPageLayout target, PageElementList elements, bool vertical)
    {
        foreach (IPageElement element in elements)
        {
            FlowPageLayout group = null;
            var related = FindRelatedElements(element, elements, vertical);

            // An element stands alone when nothing relates to it, or when its ᜇ() is a marked
            // BoxSequence even if neighbours were found.
            switch (related.IsEmpty() || (element.ᜇ() is BoxSequence && ((BoxSequence)element.ᜇ()).Marked()))
            {
                case true:
                {
                    target.AddElement(element.ᜇ());
                    element.ᜆ();

                    break;
                }

                default:
                {
                    // The group flips orientation and recursion continues on the related list with
                    // the flipped flag, so nesting levels alternate.
                    group = new FlowPageLayout(!vertical);
                    GroupElements(group, related, !vertical);
                    target.AddElement(group);

                    break;
                }
            }

            // Reached with a group only after the default branch; the element itself joins that
            // group after its related elements, unless its ᜇ() is an EmptySeries.
            if (!(element.ᜇ() is EmptySeries) && group != null)
            {
                group.AddElement(element.ᜇ());
                element.ᜆ();
            }
        }
    }

    private void ArrangeTree(FlowPageLayout layout)
    {
        foreach (IPageElement element in layout)
        {
            if (element.ᜇ() is FlowPageLayout)
                ArrangeTree((FlowPageLayout)element.ᜇ());
        }

        // Children are handled before their parent, so inner groups are rebuilt first.
        ReorderChildren(layout);
    }

    private void ReorderChildren(FlowPageLayout layout)
    {
        // Each child's ᜇ() is copied out and ᜆ() called on it before ArrangeChildren; the same
        // items are then added back in their original order.
        var children = new ArrayList();

        foreach (IPageElement element in layout)
        {
            children.Add(element.ᜇ());
            element.ᜆ();
        }

        layout.ArrangeChildren();
        layout.AddElements(children);
    }

    private PageElementList FindRelatedElements(IPageElement element, PageElementList elements, bool vertical)
    {
        var related = CollectNeighbours(element, elements, vertical);

        // Only horizontal lookups try to grow the set; vertical ones and empty results return at
        // once.
        if (vertical || related.IsEmpty())
        {
            return related;
        }

        bool grown;
        do
        {
            grown = false;
            var area = System.Drawing.RectangleF.Union(related.GetBounds(), element.ᜇ().ᜇ());
            var candidates = hwf.ᜃ(area);
            if (candidates == null)
            {
                return related;
            }

            candidates.RemoveElementsOf(elements);
            // Growth needs strictly more candidates than related elements but fewer than the whole
            // list, so the count climbs each round and the loop must end. Example: related 2,
            // candidates 4, list 6 is taken; a later 6 is not.
            if (related.Count() < candidates.Count() && candidates.Count() < elements.Count())
            {
                grown = true;
                related = candidates;
            }
        }
        while (grown);

        return related;
    }

    private PageElementList CollectNeighbours(IPageElement element, PageElementList elements, bool vertical)
    {
        var result = new PageElementList();

        // Two passes, 0 and 1, each searching with the orientation flipped from the caller's.
        for (var pass = 0; pass < 2; pass++)
        {
            result.ContainsAll(FindNeighbours(element, elements, !vertical, pass));
        }

        return result;
    }

    private void ApplySortOrder(PageElementList list, bool vertical, int pass)
    {
        SortDimension dimension;

        // Vertical sorts by Bottom on pass 0 and Right on pass 1, otherwise Top then Left; the
        // flag passed is true only on pass 0.
        if (vertical)
            dimension = pass == 0 ? SortDimension.Bottom : SortDimension.Right;
        else
            dimension = pass == 0 ? SortDimension.Top : SortDimension.Left;

        list.SetSortOrder(dimension, pass == 0);
    }

    private PageElementList FindNeighbours(IPageElement element, PageElementList elements, bool vertical, int pass)
    {
        PageElementList neighbours;

        if (vertical)
        {
            if (pass == 0)
                neighbours = hwf.ᜃ(element, 0f, hwf.ᜇ().Width);
            else
                neighbours = hwf.ᜆ(element, 0f, hwf.ᜇ().Width);
        }
        else
        {
            // Distances are measured from the bottom of the whole list's bounds: list bottom 500
            // and element bottom 420 gives 80 on pass 0.
            var bounds = elements.GetBounds();
            if (pass == 0)
                neighbours = hwf.ᜀ(element, System.Math.Abs(bounds.Bottom - element.ᜇ().ᜇ().Bottom), 0f);
            else
                neighbours = hwf.ᜅ(element, System.Math.Abs(element.ᜇ().ᜇ().Top - bounds.Bottom), 0f);
        }

        // Candidates failing the alignment test are dropped, then any from the current list,
        // before a non-empty result is sorted.
        neighbours.RemoveAllFrom(SelectUnaligned(element, vertical, neighbours));
        neighbours.RemoveElementsOf(elements);

        if (!neighbours.IsEmpty())
        {
            ApplySortOrder(neighbours, vertical, pass);
        }

        return neighbours;
    }

    private static PageElementList SelectUnaligned(IPageElement element, bool vertical, PageElementList candidates)
    {
        var result = new PageElementList();
        foreach (IPageElement candidate in candidates)
        {
            // A candidate is collected when GeometryHelper2.ᜋ (vertical) or ᜊ (otherwise) returns
            // false for its bounds against the element's.
            var unaligned = vertical
                ? !GeometryHelper2.ᜋ(candidate.ᜇ(), element.ᜇ())
                : !GeometryHelper2.ᜊ(candidate.ᜇ(), element.ᜇ());

            if (unaligned)
            {
                result.Add(candidate);
            }
        }

        return result;
    }
}
