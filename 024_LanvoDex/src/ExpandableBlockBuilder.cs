/*
 * Builds a nested BlockBox layout from this group's elements, arranged left to right when the
 * builder is expanded and top to bottom otherwise. BuildPageLayout is the entry point. It creates
 * a root box over the group bounds and folds aligned neighbours into their groups. It then walks
 * the elements in sorted order, inserting a gap box wherever two consecutive elements are apart.
 * Each element is placed through AppendItem or WrapBlock, or added directly. AppendItem reads and
 * sets LastBlock, so a text sequence that horizontally overlaps the block placed just before it is
 * merged into that block instead of getting its own box.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ExpandableBlockBuilder : ElementGroup
{
    private bool expanded;
    private ElementCollector context;

    internal ExpandableBlockBuilder(bool expanded)
    {
        this.expanded = expanded;
    }

    internal bool IsExpanded
    {
        get { return expanded; }
    }

    internal ElementCollector Context
    {
        get { return context; }
        set { context = value; }
    }

    /// <summary>
    /// Order matters: neighbours are merged before sorting, so absorbed items are detached and no
    /// longer appear in the sorted walk.
    /// </summary>
    internal BlockBox BuildPageLayout()
    {
        PrepareChildren();
        Box rootBox = CreateBox(GetBounds(), !IsExpanded);
        BlockBox result = new BlockBox(rootBox);
        MergeNeighbours();
        RectangleF previous = RectangleF.Empty;

        PageElementList sorted;
        if (IsExpanded)
        {
            sorted = GetSorted(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = GetSorted(PageElementSortDimensionEnum.Top, false);
        }

        foreach (LayoutItem item in sorted)
        {
            FlowElement element = item.GetElement();
            // The first element has no predecessor, so no gap box is created before it.
            if (previous != RectangleF.Empty)
            {
                RectangleF bounds = element.GetBounds();
                // A gap is the empty distance along the arrangement axis. For example, in vertical
                // mode a previous bottom of 100 and a next top of 120 give a gap of 20. That
                // becomes a box at the group's left edge and y 100, with the group's full width
                // and height 20. Touching or overlapping elements give zero or less and add
                // nothing.
                float gap = IsExpanded ? bounds.Left - previous.Right : bounds.Top - previous.Bottom;
                if (gap > 0f)
                {
                    RectangleF gapRect;
                    if (IsExpanded)
                    {
                        RectangleF own = GetBounds();
                        gapRect = new RectangleF(previous.Right, own.Top, gap, own.Height);
                    }
                    else
                    {
                        RectangleF own = GetBounds();
                        gapRect = new RectangleF(own.Left, previous.Bottom, own.Width, gap);
                    }
                    Box gapBox = CreateBox(gapRect, IsExpanded);
                    gapBox.SetFixed(true);
                    gapBox.SetExpandable(false);
                    BlockBox gapBlock = new BlockBox(gapBox);
                    rootBox.AddChild(gapBox);
                    result.Add(gapBlock);
                }
            }

            previous = element.GetBounds();
            BlockBox block = element as BlockBox;
            if (block == null)
            {
                AppendItem(item, result, rootBox);
            }
            else if (rootBox.IsFixed() == block.GetBox().IsFixed())
            {
                result.Add(WrapBlock(block, rootBox));
            }
            else
            {
                result.Add(block);
                rootBox.AddChild(block.GetBox());
            }
        }

        result.SetProperties(GetProperties());
        return result;
    }

    private BlockBox WrapBlock(BlockBox block, Box parentBox)
    {
        Box box = CreateBox(block.GetBounds(), IsExpanded);
        box.SetExpandable(false);
        BlockBox wrapper = new BlockBox(box);
        parentBox.AddChild(box);
        wrapper.Add(block);
        box.AddChild(block.GetBox());
        return wrapper;
    }

    /// <summary>
    /// For each non-block item, gathers neighbours along the arrangement axis and keeps only the
    /// aligned ones. If the item's element is an ElementGroup, it moves their elements into that
    /// group and detaches them. Items that are not groups keep their neighbours.
    /// </summary>
    private void MergeNeighbours()
    {
        foreach (LayoutItem item in this)
        {
            if (item.GetElement() is BlockBox)
            {
                continue;
            }

            PageElementList neighbours;
            if (IsExpanded)
            {
                neighbours = CollectHorizontal(item, 0.5f, 0f);
            }
            else
            {
                neighbours = CollectVertical(item, 0f, 0.5f);
            }
            neighbours.ReplaceWith(FilterAligned(item, IsExpanded, neighbours));
            if (neighbours.IsEmpty())
            {
                continue;
            }

            ElementGroup group = item.GetElement() as ElementGroup;
            if (group == null)
            {
                continue;
            }

            foreach (LayoutItem neighbour in neighbours)
            {
                group.Add(neighbour.GetElement());
                neighbour.Detach();
            }
        }
    }

    /// <summary>
    /// Returns the candidates aligned with the item, using horizontal alignment in expanded mode
    /// and vertical alignment otherwise, and keeps their original order.
    /// </summary>
    private static PageElementList FilterAligned(LayoutItem item, bool horizontal, PageElementList candidates)
    {
        PageElementList result = new PageElementList();
        foreach (LayoutItem candidate in candidates)
        {
            bool aligned;
            if (horizontal)
            {
                aligned = RectMath.IsAlignedHorizontally(candidate.GetElement(), item.GetElement());
            }
            else
            {
                aligned = RectMath.IsAlignedVertically(candidate.GetElement(), item.GetElement());
            }
            if (aligned)
            {
                result.Append(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Stretches the rectangle across the group on the cross axis while keeping its position and
    /// size on the arrangement axis. For example, with expanded group bounds (0,0,200,50), the rect
    /// (10,5,30,20) becomes (10,0,30,50).
    /// </summary>
    private RectangleF FitToBounds(RectangleF rect)
    {
        if (IsExpanded)
        {
            rect.Height = GetBounds().Height;
            rect.Location = new PointF(rect.Location.X, GetBounds().Location.Y);
        }
        else
        {
            rect.Width = GetBounds().Width;
            rect.Location = new PointF(GetBounds().Location.X, rect.Location.Y);
        }
        return rect;
    }

    /// <summary>
    /// Splits the sequence into parts, wraps and sorts them through a temporary collector, then
    /// adds the sorted elements to the target in that order.
    /// </summary>
    private void CollectSequence(ElementSequence sequence, ElementGroup target)
    {
        ArrayList parts = SequenceSplitter.Split(sequence, false);
        ElementCollector collector = new ElementCollector();
        foreach (ElementSequence part in parts)
        {
            collector.Add(part);
        }

        ItemWrapper wrapper = new ItemWrapper(collector);
        collector.Attach(wrapper.GetElement());
        ElementSorter.Sort(collector);
        foreach (LayoutItem item in collector)
        {
            target.Add(item.GetElement());
        }
    }

    /// <summary>
    /// Moves b onto a's vertical band and returns how wide the two overlap horizontally. For
    /// example, a spanning x 0 to 100 and b spanning x 80 to 150 give 20; no overlap gives 0.
    /// </summary>
    private static float GetOverlapWidth(RectangleF a, RectangleF b)
    {
        return RectangleF.Intersect(a, new RectangleF(b.X, a.Y, b.Width, a.Height)).Width;
    }

    private void AppendItem(LayoutItem item, BlockBox parentBlock, Box parentBox)
    {
        FlowElement element = item.GetElement();
        if (LastBlock != null && element is ElementSequence)
        {
            float overlap = GetOverlapWidth(LastBlock.GetBounds(), element.GetBounds());
            // An overlap of more than one unit means the sequence lies under the last placed
            // block, so its parts join that block and no new box is made.
            if (overlap > 1f)
            {
                foreach (LayoutItem part in (ElementSequence)element)
                {
                    LastBlock.Add(part.GetElement());
                }
                return;
            }
        }

        RectangleF bounds = FitToBounds(element.GetBounds());
        Box box = CreateBox(bounds, IsExpanded);
        box.SetExpandable(false);
        BlockBox block = new BlockBox(box);
        parentBox.AddChild(box);

        if (element is ElementSequence)
        {
            CollectSequence((ElementSequence)element, block);
        }
        else if (element is ExpandableBlockBuilder)
        {
            ExpandableBlockBuilder nested = new ExpandableBlockBuilder(true);
            nested.SetProperties(element.GetProperties());
            foreach (LayoutItem child in (ExpandableBlockBuilder)element)
            {
                ElementSequence sequence = child.GetElement() as ElementSequence;
                if (sequence != null)
                {
                    CollectSequence(sequence, nested);
                }
                else
                {
                    nested.Add(child.GetElement());
                }
                block.Add(nested);
            }
        }
        else
        {
            block.Add(element);
        }

        parentBlock.Add(block);
        LastBlock = block;
    }

    /// <summary>
    /// Splits the rectangle into edges and passes them to Box in the order 3, 0, 1, 2, together
    /// with the flag.
    /// </summary>
    private static Box CreateBox(RectangleF rect, bool flag)
    {
        Edge[] edges = new RectSplitter(rect).GetEdges();
        return new Box(edges[3], edges[0], edges[1], edges[2], flag);
    }

    internal override void ApplyTo(LayoutTarget target)
    {
        base.ApplyTo(target);
        BoundsRecorder.Record(target, GetBounds(), BoundsRecorder.BlockKind);
    }

    /// <summary>
    /// Returns true only in expanded mode when at least one item has an aspect ratio below 1.3. It
    /// returns false in vertical mode or when there are no items.
    /// </summary>
    internal bool HasOnlySmallItems()
    {
        bool result = false;
        if (IsExpanded)
        {
            foreach (LayoutItem item in this)
            {
                if (RectMath.GetAspectRatio(item.GetElement()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns false in vertical mode. In expanded mode it returns true unless some item's aspect
    /// ratio exceeds 1.3, so an empty expanded group gives true.
    /// </summary>
    internal bool HasOnlyLargeItems()
    {
        bool result = true;
        if (!IsExpanded)
        {
            result = false;
        }
        else
        {
            foreach (LayoutItem item in this)
            {
                if (RectMath.GetAspectRatio(item.GetElement()) > 1.3f)
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }
}
