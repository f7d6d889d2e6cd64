/*
 * Turns the content items of a RowGroups into a tree of IElementSequence nodes whose orientation
 * alternates from level to level, then sorts that tree from the bottom up. Build stores the
 * RowGroups in udu, which every neighbour and region query reads, so udu must be set before
 * BuildSequence runs. For each item, FindRegion gathers related items through CollectNeighbours
 * and GetNeighbours. An empty region or a visible LayoutBox becomes a leaf; otherwise the region
 * is built recursively with the orientation flipped.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class PageTreeBuilder
{
    internal PageTreeBuilder()
    {
        this.udu = new RowGroups();
    }

    internal IElementSequence Build(RowGroups rowGroups)
    {
        this.udu = rowGroups;
        IElementSequence root = new IElementSequence(false);
        this.BuildSequence(root, this.udu.ctg(PageElementSortDimensionEnum.Default, false), false);
        root.__n0b918943df0962bc7a1824c0();
        this.SortTree(root);
        return root;
    }

    private void BuildSequence(IElementSequence target, ContentItemList items, bool flipped)
    {
        foreach (ContentItem item in items)
        {
            IElementSequence group = null;
            ContentItemList region = this.FindRegion(item, items, flipped);
            // Leaf case: the element goes straight into target and cul() is called on the item.
            // Otherwise a nested sequence of the opposite orientation is built from the region.
            if (region.adwp() || (item.cuq() is LayoutBox && ((LayoutBox)item.cuq()).IsVisible()))
            {
                target.Add(item.cuq());
                item.cul();
            }
            else
            {
                group = new IElementSequence(!flipped);
                this.BuildSequence(group, region, !flipped);
                target.Add(group);
            }
            // After the recursion the item's own element is also appended to the new group, unless
            // it is an spr1655; leaves skip this because group stays null.
            if (!(item.cuq() is spr1655) && group != null)
            {
                group.Add(item.cuq());
                item.cul();
            }
        }
    }

    /// <summary>
    /// Post-order: child sequences are sorted before their parent, so a parent's reordering works
    /// on finished children.
    /// </summary>
    private void SortTree(IElementSequence sequence)
    {
        foreach (ContentItem item in sequence)
        {
            if (item.cuq() is IElementSequence)
            {
                this.SortTree((IElementSequence)item.cuq());
            }
        }
        this.SortElements(sequence);
    }

    private void SortElements(IElementSequence sequence)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        foreach (ContentItem item in sequence)
        {
            arrayList.Add(item.cuq());
            item.cul();
        }
        sequence.__n0b918943df0962bc7a1824c0();
        sequence.ctg(arrayList);
    }

    private ContentItemList FindRegion(ContentItem item, ContentItemList items, bool flipped)
    {
        ContentItemList result = this.CollectNeighbours(item, items, flipped);
        // Flipped levels and empty results skip growth. Otherwise ctm is queried again with the
        // region's bounds widened by the item's bounds. A candidate replaces the result only if
        // its adwv() lies strictly between the current result's value and that of items, so the
        // loop ends once growth stalls or would reach the value of items.
        if (flipped || result.adwp())
        {
            return result;
        }
        bool grown;
        do
        {
            grown = false;
            System.Drawing.RectangleF bounds = result.adwr();
            bounds = System.Drawing.RectangleF.Union(bounds, item.cuq().Bounds());
            ContentItemList candidate = udu.ctm(bounds);
            if (candidate == null)
            {
                return result;
            }
            candidate.adwm(items);
            if (result.adwv() < candidate.adwv() && candidate.adwv() < items.adwv())
            {
                grown = true;
                result = candidate;
            }
        }
        while (grown);
        return result;
    }

    private ContentItemList CollectNeighbours(ContentItem item, ContentItemList items, bool flipped)
    {
        ContentItemList result = new ContentItemList();
        for (int i = 0; i < 2; i++)
        {
            // Both passes are appended, and the orientation passed on is inverted, so
            // GetNeighbours' flipped branch serves unflipped callers.
            result.adwt(this.GetNeighbours(item, items, !flipped, i));
        }
        return result;
    }

    private void SortItems(ContentItemList items, bool flipped, int pass)
    {
        // Pass 0 picks a horizontal dimension and pass 1 a vertical one; flipped selects the
        // reversed variant.
        bool flag = pass == 0;
        PageElementSortDimensionEnum pageElementSortDimensionEnum;
        if (flipped)
        {
            pageElementSortDimensionEnum = (flag ? PageElementSortDimensionEnum.HorizontalReversed : PageElementSortDimensionEnum.VerticalReversed);
        }
        else
        {
            pageElementSortDimensionEnum = (flag ? PageElementSortDimensionEnum.Horizontal : PageElementSortDimensionEnum.Vertical);
        }
        items.adwn(pageElementSortDimensionEnum, flag);
    }

    private ContentItemList GetNeighbours(ContentItem item, ContentItemList items, bool flipped, int pass)
    {
        ContentItemList neighbours;
        if (flipped)
        {
            if (pass == 0)
            {
                neighbours = udu.ctt(item, 0f, udu.Bounds().Width);
            }
            else
            {
                neighbours = udu.cto(item, 0f, udu.Bounds().Width);
            }
        }
        else
        {
            // Unflipped queries span from the item's bottom (pass 0, ctn) or top (pass 1, ctj) to
            // the bottom of the list's adwr() area; flipped ones span 0 to udu's width.
            System.Drawing.RectangleF area = items.adwr();
            if (pass == 0)
            {
                neighbours = udu.ctn(item, System.Math.Abs(area.Bottom - item.cuq().Bounds().Bottom), 0f);
            }
            else
            {
                neighbours = udu.ctj(item, System.Math.Abs(item.cuq().Bounds().Top - area.Bottom), 0f);
            }
        }
        neighbours.adwn(PageTreeBuilder.FilterItems(item, flipped, neighbours));
        neighbours.adwm(items);
        if (!neighbours.adwp())
        {
            this.SortItems(neighbours, flipped, pass);
        }
        return neighbours;
    }

    private static ContentItemList FilterItems(ContentItem item, bool flipped, ContentItemList candidates)
    {
        ContentItemList result = new ContentItemList();
        foreach (ContentItem candidate in candidates)
        {
            // A candidate is kept when the comparer returns false, using zkm when flipped and zkn
            // otherwise.
            bool flag = flipped ? (!FloatComparer.zkm(candidate.cuq(), item.cuq())) : (!FloatComparer.zkn(candidate.cuq(), item.cuq()));
            if (flag)
            {
                result.Add(candidate);
            }
        }
        return result;
    }
}
