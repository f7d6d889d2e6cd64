/*
 * Builds a tree of nested layout areas from a bucket of page elements. BuildLayout stores the
 * bucket in kaj and arranges its elements into a horizontal root. Finish then rebuilds every area
 * bottom-up. Arrange asks CollectGroup for the elements related to each one. Those come from two
 * queries on kaj, with misaligned and already-listed elements removed. An element with relations
 * starts a nested area of the opposite orientation, which is filled recursively from those
 * relations.
 */
using System;
using System.Drawing;
using ToFlowPaper = LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper;

/// <summary>
/// Allocates the elements of a page to nested horizontal and vertical layout areas.
/// </summary>
internal partial class PageLayoutBuilder
{

    internal PageLayoutBuilder()
    {
        // Gives kaj a non-null bucket until BuildLayout replaces it.
        this.kaj = new ElementBucket();
    }

    /// <summary>
    /// Lays out the given page elements and returns the root layout area.
    /// </summary>
    /// <param name="element">Page elements to lay out.</param>
    internal LayoutBuilder BuildLayout(ElementBucket element)
    {
        this.kaj = element;
        LayoutBuilder commandArea = new LayoutBuilder(false);
        // The root is horizontal (false), matching the LayoutBuilder(false) it fills.
        this.Arrange(commandArea, this.kaj.Paginate(ToFlowPaper.PageElement.PageElementSortDimensionEnum.Default, false), false);
        commandArea.Normalize();
        this.Finish(commandArea);
        return commandArea;
    }

    /// <summary>
    /// Distributes page elements into the container area.
    /// </summary>
    /// <param name="area">Container area.</param>
    /// <param name="lineElements">Page elements to distribute.</param>
    /// <param name="isVertical">Whether the container is laid out vertically. Nested containers
    /// are laid out in the direction opposite to their parent.</param>
    private void Arrange(LayoutBuilder area, PageElementList lineElements, bool isVertical)
    {
        foreach (ListCursor item in lineElements)
        {
            LayoutBuilder group = null;
            PageElementList related = this.CollectGroup(item, lineElements, isVertical);
            PageElementBox box = item.Current as PageElementBox;
            // A marked box stays in the current area even when it has related elements.
            if (related.IsEmpty() || (box != null && box.IsMarked()))
            {
                area.Add(item.Current);
                item.Initialize();
            }
            else
            {
                // Orientation flips at each nesting level, so a horizontal area holds vertical
                // groups and the reverse.
                group = new LayoutBuilder(!isVertical);
                this.Arrange(group, related, !isVertical);
                area.Add(group);
            }

            // group is set only in the nested branch, so the element that started the group is
            // appended after its related elements, unless it is an EmptyCell.
            if (!(item.Current is EmptyCell) && group != null)
            {
                group.Add(item.Current);
                item.Initialize();
            }
        }
    }

    private void Finish(LayoutBuilder area)
    {
        // Children are finished before their parent is regrouped, so each level is rebuilt from
        // already finished areas.
        foreach (ListCursor item in area)
        {
            LayoutBuilder child = item.Current as LayoutBuilder;
            if (child != null)
            {
                this.Finish(child);
            }
        }
        this.Regroup(area);
    }

    private void Regroup(LayoutBuilder area)
    {
        // Items are copied out before Normalize runs and are added back afterwards in the same
        // order.
        ArrayList items = new ArrayList();
        foreach (ListCursor item in area)
        {
            items.Add(item.Current);
            item.Initialize();
        }
        area.Normalize();
        area.AddItems(items);
    }

    private PageElementList CollectGroup(ListCursor item, PageElementList lineElements, bool isVertical)
    {
        PageElementList candidates = this.CollectCandidates(item, lineElements, isVertical);
        // Vertical containers take the candidates as found; only horizontal ones try to widen the
        // group.
        if (isVertical || candidates.IsEmpty())
        {
            return candidates;
        }

        bool grown;
        do
        {
            grown = false;
            RectangleF bounds = candidates.GetBounds();
            bounds = RectangleF.Union(bounds, item.Current.Bounds());
            PageElementList overlapping = this.kaj.FindOverlapping(bounds);
            if (overlapping == null)
            {
                return candidates;
            }
            overlapping.RemoveIntersection(lineElements);
            if (candidates.GetCount() < overlapping.GetCount() && overlapping.GetCount() < lineElements.GetCount())
            {
                grown = true;
                candidates = overlapping;
            }
        }
        while (grown);

        return candidates;
    }

    private PageElementList CollectCandidates(ListCursor item, PageElementList lineElements, bool isVertical)
    {
        PageElementList result = new PageElementList();
        for (int pass = 0; pass < 2; pass++)
        {
            // The direction is flipped here, so a horizontal container queries the vertical branch
            // of CollectForPass.
            result.AddMissing(this.CollectForPass(item, lineElements, !isVertical, pass));
        }
        return result;
    }

    private void SortCandidates(PageElementList list, bool isVertical, int pass)
    {
        ToFlowPaper.PageElement.PageElementSortDimensionEnum dimension;
        // Pass 0 sorts ascending by Bottom or Right; pass 1 sorts descending by Top or Left.
        bool ascending = pass == 0;
        if (isVertical)
        {
            dimension = pass == 0
                ? ToFlowPaper.PageElement.PageElementSortDimensionEnum.Bottom
                : ToFlowPaper.PageElement.PageElementSortDimensionEnum.Top;
        }
        else
        {
            dimension = pass == 0
                ? ToFlowPaper.PageElement.PageElementSortDimensionEnum.Right
                : ToFlowPaper.PageElement.PageElementSortDimensionEnum.Left;
        }
        list.SetSortOrder(dimension, ascending);
    }

    private PageElementList CollectForPass(ListCursor item, PageElementList lineElements, bool isVertical, int pass)
    {
        PageElementList result;
        if (isVertical)
        {
            if (pass == 0)
            {
                // Vertical queries cover the bucket's full width, starting from 0.
                result = this.kaj.LayoutGrid(item, 0f, this.kaj.Bounds().Width);
            }
            else
            {
                result = this.kaj.LayoutCompact(item, 0f, this.kaj.Bounds().Width);
            }
        }
        else
        {
            RectangleF lineBounds = lineElements.GetBounds();
            if (pass == 0)
            {
                // The distance is taken with Math.Abs, so edge order does not matter. A line
                // bottom of 500 with an item bottom of 480 gives 20 on pass 0. An item top of 450
                // gives 50 on pass 1.
                result = this.kaj.LayoutRows(item, Math.Abs(lineBounds.Bottom - item.Current.Bounds().Bottom), 0f);
            }
            else
            {
                result = this.kaj.LayoutBlocks(item, Math.Abs(item.Current.Bounds().Top - lineBounds.Bottom), 0f);
            }
        }

        // Misaligned candidates and those already in the current line are dropped before sorting.
        result.RemoveAllOf(SelectMisaligned(item, isVertical, result));
        result.RemoveIntersection(lineElements);
        if (!result.IsEmpty())
        {
            this.SortCandidates(result, isVertical, pass);
        }
        return result;
    }

    private static PageElementList SelectMisaligned(ListCursor item, bool isVertical, PageElementList candidates)
    {
        PageElementList misaligned = new PageElementList();
        foreach (ListCursor candidate in candidates)
        {
            // The candidate is collected when the FloatComparer check for this orientation is
            // false.
            bool outside = isVertical
                ? !FloatComparer.ajjq(candidate.Current, item.Current)
                : !FloatComparer.ajjr(candidate.Current, item.Current);
            if (outside)
            {
                misaligned.Add(candidate);
            }
        }
        return misaligned;
    }
}
