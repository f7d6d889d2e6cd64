/*
 * Turns a section's child page elements into parallel trees of AreaBlock and LayoutArea objects,
 * laid out either left to right (split) or top to bottom. BuildLayout is the entry point: it first
 * moves unaligned neighbours into container children, then walks the children in order along the
 * main axis. On that walk it inserts borderless spacer areas for positive gaps, nests child
 * AreaBlocks and converts everything else through AddElement. Each new area goes into the parent
 * LayoutArea while its block goes into the parent AreaBlock, so both trees grow together. The
 * previousBlock field carries state between AddElement calls so that a text block horizontally
 * overlapping the last created block is merged into it.
 */
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class SplitSection : ContainerElement
{
    /// <summary>
    /// When true, children are ordered by Left and gaps are measured horizontally; when false, by
    /// Top and vertically.
    /// </summary>
    private readonly bool isSplit;
    private StyleGroup style;
    /// <summary>
    /// Only assigned in AddElement and not cleared by BuildLayout, so it persists across calls on
    /// the same instance.
    /// </summary>
    private AreaBlock previousBlock;

    internal SplitSection(bool split)
    {
        isSplit = split;
    }

    internal AreaBlock BuildLayout()
    {
        Prepare();
        // The outer area's orientation is the opposite of IsSplit, while areas created per child
        // use IsSplit itself.
        LayoutArea area = CreateArea(GetBounds(), !IsSplit);
        AreaBlock block = new AreaBlock(area);
        // Runs before sorting so that neighbours detached here are not laid out a second time.
        AbsorbNeighbours();
        RectangleF previous = RectangleF.Empty;
        ElementCollection sorted = IsSplit
            ? GetSorted(PageElementSortDimensionEnum.Left, false)
            : GetSorted(PageElementSortDimensionEnum.Top, false);
        foreach (ChildItem item in sorted)
        {
            // The first item has no predecessor to measure a gap against.
            if (previous != RectangleF.Empty)
            {
                RectangleF current = item.GetElement().GetBounds();
                // Example with IsSplit: previous right edge 40, current left edge 55 gives a gap
                // of 15, producing a spacer at x 40, width 15, spanning this section's full
                // height. Touching or overlapping elements give a gap of zero or less and no
                // spacer.
                float gap = IsSplit ? current.Left - previous.Right : current.Top - previous.Bottom;
                if (gap > 0f)
                {
                    RectangleF gapBounds;
                    if (IsSplit)
                    {
                        gapBounds = new RectangleF(previous.Right, GetBounds().Top, gap, GetBounds().Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(GetBounds().Left, previous.Bottom, GetBounds().Width, gap);
                    }
                    LayoutArea gapArea = CreateArea(gapBounds, IsSplit);
                    gapArea.SetIsSpacer(true);
                    gapArea.SetHasBorder(false);
                    AreaBlock gapBlock = new AreaBlock(gapArea);
                    // The spacer is registered in both the area tree and the block tree to keep
                    // them parallel.
                    area.Add(gapArea);
                    block.Add(gapBlock);
                }
            }
            previous = item.GetElement().GetBounds();
            if (item.GetElement() is AreaBlock)
            {
                AreaBlock child = (AreaBlock)item.GetElement();
                // A child area with the same orientation as this area is nested inside an extra
                // area of the other orientation via Wrap; a child that already differs is attached
                // directly.
                if (area.IsHorizontal() == child.GetArea().IsHorizontal())
                {
                    block.Add(Wrap(child, area));
                }
                else
                {
                    block.Add(child);
                    area.Add(child.GetArea());
                }
            }
            else
            {
                AddElement(item, block, area);
            }
        }
        block.Context = Context;
        return block;
    }

    /// <summary>
    /// Wraps the child in a borderless area matching the child's bounds, attaching the new area to
    /// parentArea and the child's area to the new area.
    /// </summary>
    private AreaBlock Wrap(AreaBlock child, LayoutArea parentArea)
    {
        LayoutArea area = CreateArea(child.GetBounds(), IsSplit);
        area.SetHasBorder(false);
        AreaBlock block = new AreaBlock(area);
        parentArea.Add(area);
        block.Add(child);
        area.Add(child.GetArea());
        return block;
    }

    private void AbsorbNeighbours()
    {
        foreach (ChildItem item in this)
        {
            if (item.GetElement() is AreaBlock)
            {
                continue;
            }
            ElementCollection neighbours = IsSplit
                ? FindVerticalNeighbours(item, 0.5f, 0f)
                : FindHorizontalNeighbours(item, 0f, 0.5f);
            // Removes the candidates that overlap the item along the cross axis, so only
            // non-overlapping neighbours remain to be absorbed.
            neighbours.RemoveItems(FilterAligned(item, IsSplit, neighbours));
            if (neighbours.IsEmpty())
            {
                continue;
            }
            ContainerElement container = item.GetElement() as ContainerElement;
            // Only container elements can absorb neighbours; for others, the neighbours stay where
            // they are.
            if (container == null)
            {
                continue;
            }
            foreach (ChildItem neighbour in neighbours)
            {
                container.Add(neighbour.GetElement());
                // Detached so the neighbour no longer appears among this section's own children.
                neighbour.Detach();
            }
        }
    }

    /// <summary>
    /// Collects the candidates that overlap the reference horizontally when split, or vertically
    /// otherwise.
    /// </summary>
    private static ElementCollection FilterAligned(ChildItem reference, bool split, ElementCollection candidates)
    {
        ElementCollection result = new ElementCollection();
        foreach (ChildItem candidate in candidates)
        {
            bool aligned = split
                ? FloatUtil.OverlapsHorizontally(candidate.GetElement(), reference.GetElement())
                : FloatUtil.OverlapsVertically(candidate.GetElement(), reference.GetElement());
            if (aligned)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Stretches bounds across this section's cross axis. Example: own bounds (0,0,100,200), split,
    /// input (10,50,30,20) becomes (10,0,30,200).
    /// </summary>
    private RectangleF FitToBounds(RectangleF bounds)
    {
        if (IsSplit)
        {
            RectangleF own = GetBounds();
            bounds.Height = own.Height;
            bounds.Location = new PointF(bounds.Location.X, GetBounds().Location.Y);
        }
        else
        {
            RectangleF own = GetBounds();
            bounds.Width = own.Width;
            bounds.Location = new PointF(GetBounds().Location.X, bounds.Location.Y);
        }
        return bounds;
    }

    /// <summary>
    /// Splits the text block into parts, groups and arranges them through a StyleGroup, then adds
    /// the arranged elements to target.
    /// </summary>
    private void AddTextBlock(TextBlock textBlock, ContainerElement target)
    {
        ArrayList parts = PageHelper.SplitBlock(textBlock, false);
        StyleGroup group = new StyleGroup();
        foreach (TextBlock part in parts)
        {
            group.Add(part);
        }
        ElementWrapper wrapper = new ElementWrapper(group);
        group.Apply(wrapper.GetElement());
        StyleHelper.Arrange(group);
        foreach (ChildItem item in group)
        {
            target.Add(item.GetElement());
        }
    }

    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        // Projects second onto first's vertical band so that only horizontal overlap counts.
        // Example: first (0,0,50,10), second (40,100,30,10) gives band (40,0,30,10) and a width of
        // 10; with no overlap, the intersection is empty and the width is 0.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddElement(ChildItem item, AreaBlock parentBlock, LayoutArea parentArea)
    {
        LayoutElement element = item.GetElement();
        if (previousBlock != null && element is TextBlock)
        {
            float overlap = HorizontalOverlap(previousBlock.GetBounds(), element.GetBounds());
            // Text overlapping the last block by more than one unit is merged into it instead of
            // getting its own area.
            if (overlap > 1f)
            {
                foreach (ChildItem child in element)
                {
                    previousBlock.Add(child.GetElement());
                }
                return;
            }
        }
        RectangleF bounds = FitToBounds(element.GetBounds());
        LayoutArea area = CreateArea(bounds, IsSplit);
        area.SetHasBorder(false);
        AreaBlock block = new AreaBlock(area);
        parentArea.Add(area);
        if (element is TextBlock)
        {
            AddTextBlock((TextBlock)element, block);
        }
        else if (element is SplitSection)
        {
            // The rebuilt nested section is always split, whatever the element's own flag; only
            // the Context is copied over.
            SplitSection section = new SplitSection(true);
            section.Context = element.Context;
            foreach (ChildItem child in element)
            {
                TextBlock text = child.GetElement() as TextBlock;
                if (text != null)
                {
                    AddTextBlock(text, section);
                }
                else
                {
                    section.Add(child.GetElement());
                }
                block.Add(section);
            }
        }
        else
        {
            block.Add(element);
        }
        parentBlock.Add(block);
        // Lets the next text element test for overlap against this block.
        previousBlock = block;
    }

    private static LayoutArea CreateArea(RectangleF bounds, bool horizontal)
    {
        // The converted corners are passed in the order 3, 0, 1, 2.
        Coordinate[] corners = new RectangleConverter(bounds).ToCoordinates();
        return new LayoutArea(corners[3], corners[0], corners[1], corners[2], horizontal);
    }

    internal bool IsSplit
    {
        get { return isSplit; }
    }

    internal override void Render(IRenderContext context)
    {
        base.Render(context);
        // Drawn after the children, so the frame lies over them.
        RenderContext.DrawFrame(context, GetBounds(), RenderContext.FramePen);
    }

    /// <summary>
    /// Non-split sections always return false; otherwise true as soon as any child's aspect ratio
    /// is below 1.3.
    /// </summary>
    internal bool HasNarrowElements()
    {
        if (!IsSplit)
        {
            return false;
        }
        foreach (ChildItem item in this)
        {
            if (FloatUtil.GetAspectRatio(item.GetElement()) < 1.3f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Non-split sections return false; otherwise true when no child's aspect ratio exceeds 1.3,
    /// including when there are no children.
    /// </summary>
    internal bool HasWideElements()
    {
        if (!IsSplit)
        {
            return false;
        }
        foreach (ChildItem item in this)
        {
            if (FloatUtil.GetAspectRatio(item.GetElement()) > 1.3f)
            {
                return false;
            }
        }
        return true;
    }

    internal StyleGroup Style
    {
        get { return style; }
        set { style = value; }
    }
}
