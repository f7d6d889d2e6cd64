/*
 * Repeatedly rearranges the page's layout elements until a pass reports no change. Within each
 * line, runs of contiguous cells are grouped into composed elements, aligned neighbouring cells
 * are merged, and single elements are attached to adjacent composed ones. ArrangeUntilStable
 * drives the passes and brackets each one with BeginPass and Refresh on the ElementList.
 * ArrangeWithScale runs the same loop under a temporary LayoutMath scale. Compose is the shared
 * step that folds one element into another's leading or trailing side, wrapping a plain slot in a
 * new composed element when needed.
 */
using System;
using System.Collections;

internal class PageLayoutEngine
{
    internal static void ArrangeUntilStable(ElementList elements)
    {
        bool enableWrap;
        do
        {
            elements.BeginPass();
            // The non-short-circuit | makes all three steps run on every pass, even after an
            // earlier one reports a change, and the loop repeats while the combined result is
            // true.
            enableWrap = GroupRuns(elements)
                       | MergeNeighbours(elements)
                       | AttachToComposed(elements);
            elements.Refresh();
        }
        while (enableWrap); // need 重新走一次 自动换行
    }
    internal static void ArrangeWithScale(ElementList elements, float scale)
    {
        // LayoutMath holds the scale globally, so the previous value is saved here and put back
        // after the arrangement returns.
        var previousScale = LayoutMath.GetScale();
        LayoutMath.SetScale(scale);
        ArrangeUntilStable(elements);
        LayoutMath.SetScale(previousScale);
    }
    /// <summary>
    /// Walks each line's cells in order and groups chains of contiguous cells. For cells A, B, C, D
    /// where A–B and B–C are contiguous but C–D is not, the group becomes [B, C]; at D it is closed
    /// with A prepended, A's element becomes a ComposedElement over A, B and C, and D starts the
    /// next run.
    /// </summary>
    private static bool GroupRuns(ElementList elements)
    {
        bool b = false;
        ILayoutCursor bookmark = elements.CreateCursor();
        while (bookmark.MoveNextLine())
        {
            bool grouped = false;
            if (bookmark.HasNext())
            {
                var group = new ElementCollection2();
                Cell node = bookmark.Next();
                // In words-only mode a first cell whose text does not start with a letter cannot
                // start a run, so grouping starts from the following cell; a line with only that
                // cell is skipped.
                if (LayoutMath.GroupsWordsOnly && !StartsWithLetter(node.Element()))
                {
                    if (!bookmark.HasNext())
                        continue;
                    node = bookmark.Next();
                }
                Cell previous = node;
                while (bookmark.HasNext())
                {
                    Cell next = bookmark.Next();
                    // Contiguity is tested against the last cell added, so a run is a chain of
                    // pairwise-contiguous cells rather than cells that are all contiguous with the
                    // first.
                    if (LayoutMath.AreContiguous(previous.Element(), next.Element()))
                    {
                        group.Add(next);
                        previous = next;
                        continue;
                    }
                    // A break ends the run, and a composed element is built only if at least one
                    // cell followed the run's first cell.
                    if (!group.IsEmpty())
                    {
                        grouped = true;
                        group.Prepend(node);
                        node.SetElement(new ComposedElement(group));
                        group.Clear();
                    }
                    node = next;
                    previous = node;
                }
                // The last run of a line has no break after it, so it is closed here in the same
                // way.
                if (!group.IsEmpty())
                {
                    grouped = true;
                    group.Prepend(node);
                    node.SetElement(new ComposedElement(group));
                    group.Clear();
                }
            }
            b |= grouped;
        }
        elements.Refresh();
        return b;
    }
    /// <summary>
    /// Returns true when either of the first two characters is a letter, so a single leading
    /// non-letter such as a bracket still counts; empty text returns false.
    /// </summary>
    private static bool StartsWithLetter(Block block)
    {
        if (block.Text().Length > 0
            && char.IsLetter(block.Text()[0]))
            return true;
        if (block.Text().Length > 1
            && char.IsLetter(block.Text()[1]))
            return true;
        return false;
    }
    private static bool AttachToComposed(ElementList elements)
    {
        bool enableMerge = false;
        foreach (Cell textLiteralNode in elements)
        {
            bool b2 = false;
            var pDFText = textLiteralNode.Element();
            var factor = 1f;
            // Pass 0 looks at neighbours before the cell and pass 1 at neighbours after it, both
            // with a factor of 1.
            for (int i = 0; i < 2; i++)
            {
                ElementCollection2 candidates = 0 == i
                    ? elements.NeighboursBefore(textLiteralNode, factor, factor)
                    : elements.NeighboursAfter(textLiteralNode, factor, factor);
                foreach (Cell node in candidates)
                {
                    var nodePdfText = node.Element() as ComposedElement;
                    if (nodePdfText == null)
                        continue;
                    var ownText = pDFText as ComposedElement;
                    // A composed element that already has a trailing part is not attached forward,
                    // and one with a leading part is not attached backward.
                    if (ownText != null)
                    {
                        if (ownText.HasTrailing() && 1 == i)
                            continue;
                        if (ownText.HasLeading() && 0 == i)
                            continue;
                    }
                    // A candidate after the cell passes leading as true, so the cell lands on that
                    // candidate's leading side; on success the cell is removed and no further
                    // candidates in that direction are tried.
                    if (!TryAttach(pDFText, nodePdfText, 1 == i, elements))
                        continue;
                    b2 = true;
                    node.SetElement(nodePdfText);
                    textLiteralNode.Remove();
                    break;
                }
            }
            enableMerge |= b2;
        }
        return enableMerge;
    }
    /// <summary>
    /// Requires an overall CanJoin first, then attaches the block at the first slot of the composed
    /// element that is both aligned and joinable with it; each item is cast to LayoutSlot.
    /// </summary>
    private static bool TryAttach(Block block, ComposedElement composed, bool leading, ElementList elements)
    {
        if (!LayoutMath.CanJoin(block, composed))
            return false;
        for (int index = 0; index < composed.Count(); index++)
        {
            LayoutSlot slot = (LayoutSlot)((Column)composed).ItemAt(index);
            if (!LayoutMath.AreAligned(slot, block))
                continue;
            if (!LayoutMath.CanJoin((Block)slot, block, elements))
                continue;
            if (leading)
                composed.AddToLeading(block);
            else
                composed.AddToTrailing(block);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Lists every cell, page by page, visiting pages in the reverse of the order SortIndexes
    /// returns. With an ascending sort, widths [300, 500, 400] give indexes [0, 2, 1], so pages 1,
    /// 2 and 0 are visited in that order, widest first.
    /// </summary>
    private static System.Collections.ArrayList CollectLinesByWidth(ElementList elements)
    {
        var lineNodeList = new ArrayList();
        var dWidths = new float[elements.PageCount()];
        int pageIndex = 0, maxWidthPageIndex = 0;
        for (; pageIndex < elements.PageCount(); pageIndex++)
        {
            dWidths[pageIndex] = elements.Page(pageIndex).Bounds().Width;
        }
        var indexes = ArrayUtil.SortIndexes(dWidths);
        for (int maxPageIndexOffset = 0; maxPageIndexOffset < elements.PageCount(); maxPageIndexOffset++)
        {
            maxWidthPageIndex = indexes[elements.PageCount() - 1 - maxPageIndexOffset];
            for (var lineIndex = 0; lineIndex < elements.Page(maxWidthPageIndex).Count(); lineIndex++)
            {
                lineNodeList.Add(elements.CellAt(maxWidthPageIndex, lineIndex));
            }
        }
        return lineNodeList;
    }
    /// <summary>
    /// For each cell, folds every aligned, joinable neighbour before it, and when forward merging
    /// is allowed every such neighbour after it, into the cell's element. Each absorbed neighbour
    /// is then removed, so the result always lives in the current cell.
    /// </summary>
    private static bool MergeNeighbours(ElementList elements)
    {
        bool enableMerge = false;

        foreach (Cell textLiteralNode in CollectLinesByWidth(elements))
        {
            foreach (Cell node in elements.NeighboursBefore(textLiteralNode, LayoutMath.Tolerance, LayoutMath.Tolerance))
            {
                if (!LayoutMath.AreAligned(textLiteralNode.Element(), node.Element()))
                    continue;
                if (!LayoutMath.CanJoin(textLiteralNode.Element(), node.Element(), elements))
                    continue;
                var nodePdfText = node.Element();
                if (nodePdfText is ComposedElement && ((ComposedElement)nodePdfText).HasLeading())
                    continue;
                // When the current cell is narrower, the neighbour's element becomes the target
                // and the current element is added to its trailing side, keeping the earlier
                // element first either way.
                var bNeedExchange = IsNarrower(textLiteralNode, node); // textLiteralNode宽度若小于node则 必需交换
                if (bNeedExchange)
                    textLiteralNode.SetElement(Compose(node.Element(), textLiteralNode.Element(), false));
                else
                    textLiteralNode.SetElement(Compose(textLiteralNode.Element(), node.Element(), true));
                node.Remove();
            }
            // Neighbours after the cell are merged only when the element list allows forward
            // merging.
            if (!elements.MergesForward())
                continue;
            foreach (Cell node in elements.NeighboursAfter(textLiteralNode, LayoutMath.Tolerance, LayoutMath.Tolerance))
            {
                if (!LayoutMath.AreAligned(textLiteralNode.Element(), node.Element()))
                    continue;
                if (!LayoutMath.CanJoin(textLiteralNode.Element(), node.Element(), elements))
                    continue;
                var nodePdfText = node.Element();
                if (nodePdfText is ComposedElement && ((ComposedElement)nodePdfText).HasTrailing())
                    continue;
                // After a swap the current element goes on the wider neighbour's leading side,
                // since it precedes that neighbour.
                var bNeedExchange = IsNarrower(textLiteralNode, node); // textLiteralNode宽度若小于node则 必需交换
                if (bNeedExchange)
                    textLiteralNode.SetElement(Compose(node.Element(), textLiteralNode.Element(), true));
                else
                    textLiteralNode.SetElement(Compose(textLiteralNode.Element(), node.Element(), false));
                node.Remove();
            }
        }
        return enableMerge;
    }
    /// <summary>
    /// The comparison is strict, so equal widths count as not narrower and the current cell stays
    /// the target.
    /// </summary>
    private static bool IsNarrower(Cell first, Cell second)
        {
            return first.Layout().Bounds().Width < second.Layout().Bounds().Width;
        }
    /// <summary>
    /// A composed target is extended in place and returned as is, while a LayoutSlot target is
    /// wrapped in a new ComposedElement before the addition.
    /// </summary>
    private static Block Compose(Block target, Block addition, bool leading)
    {
        Block pDFPrimitive = null;
        LayoutSlot text = null;
        ComposedElement pDFText = null;
        ComposedElement textWrapNode = target as ComposedElement;
        if (textWrapNode != null)
        {
            if (leading)
                textWrapNode.AddToLeading(addition);
            else
                textWrapNode.AddToTrailing(addition);
            pDFPrimitive = target;
            return pDFPrimitive;
        }
        text = target as LayoutSlot;
        if (text != null)
        {
            pDFText = new ComposedElement(text);
            if (leading)
                pDFText.AddToLeading(addition);
            else
                pDFText.AddToTrailing(addition);
            pDFPrimitive = pDFText;
            return pDFPrimitive;
        }
        // Targets that are neither composed elements nor layout slots are rejected.
        throw new InvalidOperationException();
    }
}
