/*
 * Turns a group's items into a tree of LayoutBlock2 blocks, each with a PageFrame, and lays them
 * out either left to right (inline flow) or top to bottom. BuildLayout prepares the items and
 * creates a root frame. It folds items that overlap in both directions into their containers, then
 * walks the remaining items in order along the flow axis, inserting borderless spacer frames for
 * positive gaps. AddItem stretches each item across the group's cross axis. It keeps lastBlock
 * between calls so that a following paragraph which overlaps it horizontally is merged into it.
 * HasOverflow and NeedsBreak classify inline groups by comparing item aspect ratios with 1.3.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayoutGroup : LayoutElement
{
    private bool isInlineFlow;
    private ContentGroup content;
    /// <summary>
    /// Set by AddItem to the block it created last; it is not cleared at the start of BuildLayout.
    /// </summary>
    private LayoutBlock2 lastBlock;

    internal LayoutGroup(bool isInlineFlow)
    {
        this.isInlineFlow = isInlineFlow;
    }

    /// <summary>
    /// Builds the block tree of this group, adding spacer frames for the gaps between items.
    /// </summary>
    internal LayoutBlock2 BuildLayout()
    {
        PrepareItems();
        // The root frame gets the negated flow flag, while spacer and item frames created below
        // get IsInlineFlow itself.
        PageFrame rootFrame = CreateFrame(Bounds, !IsInlineFlow);
        LayoutBlock2 result = new LayoutBlock2(rootFrame);
        // Runs before sorting, so the sorted pass sees the group after overlapping items were
        // moved into their containers and detached.
        MergeOverlappingItems();
        // An empty rectangle means no item has been seen yet, so no gap is measured before the
        // first item; an item whose bounds are themselves empty has the same effect on the next
        // one.
        RectangleF previous = RectangleF.Empty;

        LayoutItemCollection sorted;
        if (IsInlineFlow)
        {
            sorted = base.SortItems(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = base.SortItems(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        }

        foreach (LayoutItem item in sorted)
        {
            if (previous != RectangleF.Empty)
            {
                float gap;
                if (IsInlineFlow)
                {
                    // Example: the previous right edge is at 100 and this item's left edge is at
                    // 130, giving a gap of 30 and a spacer at (100, Bounds.Top, 30,
                    // Bounds.Height).
                    gap = item.Element.Bounds.Left - previous.Right;
                }
                else
                {
                    gap = item.Element.Bounds.Top - previous.Bottom;
                }

                // Touching or overlapping items give a gap of zero or less and get no spacer.
                if (gap > 0f)
                {
                    RectangleF gapRect;
                    if (IsInlineFlow)
                    {
                        gapRect = new RectangleF(previous.Right, Bounds.Top, gap, Bounds.Height);
                    }
                    else
                    {
                        gapRect = new RectangleF(Bounds.Left, previous.Bottom, Bounds.Width, gap);
                    }

                    PageFrame gapFrame = CreateFrame(gapRect, IsInlineFlow);
                    gapFrame.IsSpacer = true;
                    gapFrame.HasBorder = false;
                    LayoutBlock2 gapBlock = new LayoutBlock2(gapFrame);
                    rootFrame.AddChild(gapFrame);
                    result.Add(gapBlock);
                }
            }

            // Records the element's own bounds, not the frame stretched by AddItem, so the next
            // gap is measured between the items themselves.
            previous = item.Element.Bounds;

            LayoutBlock2 nested = item.Element as LayoutBlock2;
            // Plain items go through AddItem. A nested block whose spacer flag matches the root's
            // is wrapped in a new frame. Otherwise the nested block and its frame are attached
            // directly.
            if (nested == null)
            {
                AddItem(item, result, rootFrame);
            }
            else if (rootFrame.IsSpacer == nested.Frame.IsSpacer)
            {
                result.Add(WrapBlock(nested, rootFrame));
            }
            else
            {
                result.Add(nested);
                rootFrame.AddChild(nested.Frame);
            }
        }

        result.Format = Format;
        return result;
    }

    /// <summary>
    /// Creates a borderless frame over the block's bounds under parentFrame and hangs the block's
    /// frame beneath it, so the frame tree mirrors the block nesting.
    /// </summary>
    private LayoutBlock2 WrapBlock(LayoutBlock2 block, PageFrame parentFrame)
    {
        PageFrame frame = CreateFrame(block.Bounds, IsInlineFlow);
        frame.HasBorder = false;
        LayoutBlock2 wrapper = new LayoutBlock2(frame);
        parentFrame.AddChild(frame);
        wrapper.Add(block);
        frame.AddChild(block.Frame);
        return wrapper;
    }

    /// <summary>
    /// Moves items that overlap an element of this group into that element.
    /// </summary>
    private void MergeOverlappingItems()
    {
        foreach (LayoutItem item in this)
        {
            // Nested blocks are never merge targets.
            if (item.Element is LayoutBlock2)
            {
                continue;
            }

            LayoutItemCollection overlapping;
            if (IsInlineFlow)
            {
                overlapping = FindOverlappingHorizontally(item, 0.5f, 0f);
            }
            else
            {
                overlapping = FindOverlappingVertically(item, 0f, 0.5f);
            }
            // Keeps only candidates that also overlap on the cross axis, so the survivors overlap
            // the item in both directions.
            overlapping.Replace(FilterOverlapping(item, IsInlineFlow, overlapping));

            if (overlapping.IsEmpty)
            {
                continue;
            }

            LayoutElement container = item.Element as LayoutElement;
            // An element that is not a LayoutElement cannot take children, so its overlaps stay
            // where they are.
            if (container == null)
            {
                continue;
            }

            foreach (LayoutItem other in overlapping)
            {
                container.Add(other.Element);
                other.Detach();
            }
        }
    }

    private static LayoutItemCollection FilterOverlapping(LayoutItem item, bool inlineFlow, LayoutItemCollection candidates)
    {
        LayoutItemCollection result = new LayoutItemCollection();
        foreach (LayoutItem candidate in candidates)
        {
            bool overlaps;
            if (inlineFlow)
            {
                overlaps = Geometry.OverlapsVertically(candidate.Element, item.Element);
            }
            else
            {
                overlaps = Geometry.OverlapsHorizontally(candidate.Element, item.Element);
            }

            if (overlaps)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps the rectangle's position and size along the flow axis and stretches it to the group's
    /// full cross extent. Example: a stacked group at (10,0,200,500) turns (40,120,50,30) into
    /// (10,120,200,30). RectangleF is a struct, so the caller's value is untouched.
    /// </summary>
    private RectangleF ExtendAcrossGroup(RectangleF rect)
    {
        if (IsInlineFlow)
        {
            rect.Height = Bounds.Height;
            rect.Location = new PointF(rect.Location.X, Bounds.Location.Y);
        }
        else
        {
            rect.Width = Bounds.Width;
            rect.Location = new PointF(Bounds.Location.X, rect.Location.Y);
        }
        return rect;
    }

    /// <summary>
    /// Splits the paragraph into one paragraph per line and sizes a ContentGroup of them to the
    /// wrapper's bounds. Layouter arranges it, and the arranged elements are then moved into
    /// target.
    /// </summary>
    private void AddParagraphLines(ParagraphBlock paragraph, LayoutElement target)
    {
        ArrayList lines = SectionHelper.SplitLines(paragraph, false);
        ContentGroup group = new ContentGroup();
        foreach (ParagraphBlock line in lines)
        {
            group.Add(line);
        }

        ContentWrapper wrapper = new ContentWrapper(group);
        group.SetBounds(wrapper.Bounds);
        Layouter.Arrange(group);

        foreach (LayoutItem item in group)
        {
            target.Add(item.Element);
        }
    }

    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        // Moves second onto first's vertical span so only the X ranges count. Example: X 0..100
        // and 80..150 give 20, and disjoint ranges give 0.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddItem(LayoutItem item, LayoutBlock2 target, PageFrame parentFrame)
    {
        if (lastBlock != null && item.Element is ParagraphBlock)
        {
            float overlap = HorizontalOverlap(lastBlock.Bounds, item.Element.Bounds);
            // Overlapping by more than one unit merges the paragraph's children into the last
            // block, creates no frame and leaves lastBlock unchanged.
            if (overlap > 1f)
            {
                foreach (LayoutItem child in item.Element)
                {
                    lastBlock.Add(child.Element);
                }
                return;
            }
        }

        RectangleF rect = ExtendAcrossGroup(item.Element.Bounds);
        PageFrame frame = CreateFrame(rect, IsInlineFlow);
        frame.HasBorder = false;
        LayoutBlock2 block = new LayoutBlock2(frame);
        parentFrame.AddChild(frame);

        if (item.Element is ParagraphBlock)
        {
            AddParagraphLines((ParagraphBlock)item.Element, block);
        }
        else if (item.Element is LayoutGroup)
        {
            // A nested group is rebuilt as an inline group with the same format, with its
            // paragraph children split into lines.
            LayoutGroup group = new LayoutGroup(true);
            group.Format = item.Element.Format;
            foreach (LayoutItem child in item.Element)
            {
                ParagraphBlock paragraph = child.Element as ParagraphBlock;
                if (paragraph != null)
                {
                    AddParagraphLines(paragraph, group);
                }
                else
                {
                    group.Add(child.Element);
                }
                block.Add(group);
            }
        }
        else
        {
            block.Add(item.Element);
        }

        target.Add(block);
        // Remembered so the next paragraph can be merged into this block.
        lastBlock = block;
    }

    private static PageFrame CreateFrame(RectangleF rect, bool flag)
    {
        RectanglePoint[] corners = new RectangleCorners(rect).GetCorners();
        return new PageFrame(corners[3], corners[0], corners[1], corners[2], flag);
    }

    internal bool IsInlineFlow
    {
        get { return isInlineFlow; }
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        Painter.DrawOutline(context, Bounds, Painter.OutlinePen);
    }

    /// <summary>
    /// Only inline groups can report true, once any element's aspect ratio is below 1.3; stacked
    /// groups always give false.
    /// </summary>
    internal bool HasOverflow()
    {
        bool result = false;
        if (IsInlineFlow)
        {
            foreach (LayoutItem item in this)
            {
                if (Geometry.AspectRatio(item.Element) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// An inline group needs a break unless some element's ratio exceeds 1.3, so an empty inline
    /// group gives true, and a ratio of exactly 1.3 counts for neither method. Stacked groups give
    /// false.
    /// </summary>
    internal bool NeedsBreak()
    {
        bool result = true;
        if (IsInlineFlow)
        {
            foreach (LayoutItem item in this)
            {
                if (Geometry.AspectRatio(item.Element) > 1.3f)
                {
                    result = false;
                    break;
                }
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    internal ContentGroup Content
    {
        get { return content; }
    }

    /// <summary>
    /// Set-only writer for the same field that Content reads.
    /// </summary>
    internal ContentGroup Parts
    {
        set { content = value; }
    }
}
