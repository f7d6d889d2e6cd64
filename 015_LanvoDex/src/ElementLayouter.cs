/*
 * Turns the items of a TextFlowLayout into a tree of PageLayoutBuilder groups whose orientation
 * flips at each level. Layout arranges the flow, and BuildGroup then recursively splits the items
 * into neighbour groups found through FindGroup. Normalize afterwards rebuilds every builder
 * bottom-up. The layout field is shared state: Layout replaces it, and FindGroup and
 * FindNeighbours query it for items near a location, so Layout must run before the grouping
 * helpers.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ElementLayouter
{
    internal ElementLayouter()
    {
        // Gives layout a value before Layout assigns the real flow.
        layout = new TextFlowLayout();
    }

    internal PageLayoutBuilder Layout(TextFlowLayout flow)
    {
        layout = flow;
        // The root starts with false, and BuildGroup passes the flipped flag to each nested
        // builder, so levels alternate.
        PageLayoutBuilder root = new PageLayoutBuilder(false);
        this.BuildGroup(root, layout.Arrange(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default, false), false);
        // ApplyNested runs on the root here and runs again on every builder inside RebuildItems.
        root.ApplyNested();
        Normalize(root);
        return root;
    }

    private void BuildGroup(PageLayoutBuilder target, ElementCollection3 items, bool vertical)
    {
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ItemLocation location = (ItemLocation)enumerator.Current;
                PageLayoutBuilder group = null;
                ElementCollection3 neighbours = this.FindGroup(location, items, vertical);
                // A selected LayoutItem2 stays a leaf even when it has neighbours, as does any
                // item without neighbours.
                if (neighbours.IsEmpty() || (location.get_Item() is LayoutItem2 && ((LayoutItem2)location.get_Item()).Selected()))
                {
                    target.Add(location.get_Item());
                    location.Reset();
                }
                else
                {
                    // The nested group takes the opposite orientation, and its neighbours are
                    // grouped recursively inside it.
                    group = new PageLayoutBuilder(!vertical);
                    this.BuildGroup(group, neighbours, !vertical);
                    target.Add(group);
                }
                // group is non-null only on the branch that built a nested group, so an item added
                // directly is never added a second time.
                if (!(location.get_Item() is EmptyProperties) && group != null)
                {
                    group.Add(location.get_Item());
                    location.Reset();
                }
            }
        }
        finally
        {
            // Disposes the enumerator when it supports IDisposable, matching what foreach does.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Depth-first, so nested builders are rebuilt before their parent.
    /// </summary>
    private void Normalize(PageLayoutBuilder builder)
    {
        IEnumerator enumerator = builder.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ItemLocation location = (ItemLocation)enumerator.Current;
                if (location.get_Item() is PageLayoutBuilder)
                {
                    Normalize((PageLayoutBuilder)location.get_Item());
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.RebuildItems(builder);
    }

    private void RebuildItems(PageLayoutBuilder builder)
    {
        // The items are copied out first, then ApplyNested runs, and then the same items are set
        // back in their original order.
        ArrayList elements = new ArrayList();
        IEnumerator enumerator = builder.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ItemLocation location = (ItemLocation)enumerator.Current;
                elements.Add(location.get_Item());
                location.Reset();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        builder.ApplyNested();
        builder.SetItems(elements);
    }

    private ElementCollection3 FindGroup(ItemLocation location, ElementCollection3 items, bool vertical)
    {
        ElementCollection3 group = this.CollectNeighbours(location, items, vertical);
        // Only the horizontal case (vertical false) with a non-empty group is widened further.
        if (vertical || group.IsEmpty())
        {
            return group;
        }
        bool grown;
        do
        {
            grown = false;
            // The union of the group's bounds and the item's bounds is queried again. The result
            // replaces the group only while it is strictly larger than the group yet strictly
            // smaller than items. For example, with 5 items and a group of 2, a query finding 3
            // gives a group of 3, while a query finding 5 stops the loop. Strict growth below
            // items.Count() ends the loop.
            RectangleF area = group.GetUnionBounds();
            area = RectangleF.Union(area, location.get_Item().Bounds());
            ElementCollection3 candidates = layout.Layout(area);
            if (candidates == null)
            {
                return group;
            }
            candidates.RemoveNotIn(items);
            if (group.Count() < candidates.Count() && candidates.Count() < items.Count())
            {
                grown = true;
                group = candidates;
            }
        }
        while (grown);
        return group;
    }

    private ElementCollection3 CollectNeighbours(ItemLocation location, ElementCollection3 items, bool vertical)
    {
        ElementCollection3 result = new ElementCollection3();
        for (int pass = 0; pass < 2; pass++)
        {
            // Merges the neighbour sets of both passes, and FindNeighbours receives the inverted
            // orientation.
            result.AddMissingFrom(this.FindNeighbours(location, items, !vertical, pass));
        }
        return result;
    }

    private void Sort(ElementCollection3 collection, bool vertical, int pass)
    {
        // Pass 0 hands true to ApplySort and pass 1 hands false. Horizontal sorts by Top then
        // Left, and vertical by Bottom then Right.
        bool ascending = pass == 0;
        if (!vertical)
        {
            if (pass == 0)
            {
                collection.ApplySort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, ascending);
            }
            else
            {
                collection.ApplySort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, ascending);
            }
            return;
        }
        if (pass == 0)
        {
            collection.ApplySort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom, ascending);
        }
        else
        {
            collection.ApplySort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Right, ascending);
        }
    }

    private ElementCollection3 FindNeighbours(ItemLocation location, ElementCollection3 items, bool vertical, int pass)
    {
        ElementCollection3 result;
        if (vertical)
        {
            if (pass == 0)
            {
                // With vertical set, both passes query a row spanning from 0 to the layout's full
                // width.
                result = layout.LayoutRowFit(location, 0f, layout.Bounds().Width);
            }
            else
            {
                result = layout.LayoutRowTight(location, 0f, layout.Bounds().Width);
            }
        }
        else
        {
            // Otherwise the span is the distance from the item's bottom (pass 0) or top (pass 1)
            // to the bottom of all items' union bounds, and Math.Abs keeps it non-negative. For
            // example, a union bottom of 500 and an item bottom of 420 give 80.
            RectangleF bounds = items.GetUnionBounds();
            if (pass == 0)
            {
                result = layout.LayoutRowAlternate(location, Math.Abs(bounds.Bottom - location.get_Item().Bounds().Bottom), 0f);
            }
            else
            {
                result = layout.LayoutColumn(location, Math.Abs(location.get_Item().Bounds().Top - bounds.Bottom), 0f);
            }
        }
        // Drops the candidates that FilterOverlapping selects, then any not in items, and skips
        // sorting when nothing remains.
        result.RemoveEachFrom(FilterOverlapping(location, vertical, result));
        result.RemoveNotIn(items);
        if (!result.IsEmpty())
        {
            this.Sort(result, vertical, pass);
        }
        return result;
    }

    /// <summary>
    /// Returns the candidates for which ajmw (vertical) or ajmx (otherwise) is true against the
    /// location's item.
    /// </summary>
    private static ElementCollection3 FilterOverlapping(ItemLocation location, bool vertical, ElementCollection3 candidates)
    {
        ElementCollection3 result = new ElementCollection3();
        IEnumerator enumerator = candidates.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ItemLocation candidate = (ItemLocation)enumerator.Current;
                bool keep;
                if (vertical)
                {
                    keep = GeometryComparer.ajmw(candidate.get_Item(), location.get_Item());
                }
                else
                {
                    keep = GeometryComparer.ajmx(candidate.get_Item(), location.get_Item());
                }
                if (keep)
                {
                    result.Add(candidate);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }
}
