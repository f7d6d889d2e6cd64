/*
 * Builds a tree of LayoutBlock and LayoutRegion objects from this block's children, laid out along
 * one axis: left to right when the block is continuous, top to bottom otherwise. BuildLayout runs
 * Prepare and then GroupItems, which folds aligned neighbours into container children. It then
 * walks the sorted items, inserts a fixed gap region wherever the spacing along the axis is
 * positive, and hands each item to PlaceItem or Wrap. PlaceItem records its block in lastBlock, so
 * a following composite that overlaps that block horizontally is merged into it instead of getting
 * its own block.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowBlock : ContainerElement
{
    /// <summary>
    /// Chooses the layout axis: true sorts and measures gaps horizontally, false vertically.
    /// </summary>
    private bool isContinuous;
    private ElementCollection items;
    /// <summary>
    /// Set by PlaceItem after each block it creates and read by the next PlaceItem call, so
    /// composites can be merged into the preceding block.
    /// </summary>
    private LayoutBlock lastBlock;

    internal FlowBlock(bool isContinuous)
    {
        this.isContinuous = isContinuous;
    }

    internal LayoutBlock BuildLayout()
    {
        Prepare();
        // The root region gets the negated axis flag, while gap, wrapper and item regions all
        // receive IsContinuous() directly.
        LayoutRegion region = CreateRegion(Bounds(), !IsContinuous());
        LayoutBlock root = new LayoutBlock(region);
        GroupItems();
        RectangleF previous = RectangleF.Empty;
        CellCollection sorted = IsContinuous()
            ? SortItems(PageElementSortDimensionEnum.Left, false)
            : SortItems(PageElementSortDimensionEnum.Top, false);
        foreach (ContentItem item in sorted)
        {
            // Previous stays empty until the first item is placed, so no gap region is ever added
            // before it.
            if (previous != RectangleF.Empty)
            {
                RectangleF current = item.Element().Bounds();
                // Example for a continuous block: previous.Right 40 and current.Left 55 give a gap
                // of 15, which becomes a region at x 40, 15 wide, spanning the block's full
                // height. Touching or overlapping items give a gap of zero or less, and no region
                // is added.
                float gap = IsContinuous() ? (current.Left - previous.Right) : (current.Top - previous.Bottom);
                if (gap > 0f)
                {
                    RectangleF bounds = Bounds();
                    RectangleF gapBounds = IsContinuous()
                        ? new RectangleF(previous.Right, bounds.Top, gap, bounds.Height)
                        : new RectangleF(bounds.Left, previous.Bottom, bounds.Width, gap);
                    LayoutRegion gapRegion = CreateRegion(gapBounds, IsContinuous());
                    gapRegion.SetGap(true);
                    gapRegion.SetFlexible(false);
                    LayoutBlock gapBlock = new LayoutBlock(gapRegion);
                    region.AddChild(gapRegion);
                    root.Add(gapBlock);
                }
            }
            previous = item.Element().Bounds();
            // Plain elements go through PlaceItem. A nested LayoutBlock is wrapped when its gap
            // flag matches the root region's; otherwise it is added as is and its region is
            // attached directly.
            LayoutBlock block = item.Element() as LayoutBlock;
            if (block == null)
            {
                PlaceItem(item, root, region);
            }
            else if (region.IsGap() == block.Region().IsGap())
            {
                root.Add(Wrap(block, region));
            }
            else
            {
                root.Add(block);
                region.AddChild(block.Region());
            }
        }
        root.SetSource(GetSource());
        return root;
    }

    /// <summary>
    /// Adds a fixed region with the block's bounds under the parent region, then nests both the
    /// block and its region one level below that new region.
    /// </summary>
    private LayoutBlock Wrap(LayoutBlock block, LayoutRegion parentRegion)
    {
        LayoutRegion region = CreateRegion(block.Bounds(), IsContinuous());
        region.SetFlexible(false);
        LayoutBlock wrapper = new LayoutBlock(region);
        parentRegion.AddChild(region);
        wrapper.Add(block);
        region.AddChild(block.Region());
        return wrapper;
    }

    private void GroupItems()
    {
        foreach (ContentItem item in this)
        {
            if (item.Element() is LayoutBlock)
            {
                continue;
            }
            // The 0.5 tolerance applies along the layout axis: the horizontal argument when
            // continuous, the vertical one otherwise.
            CellCollection neighbors = IsContinuous()
                ? FindHorizontalNeighbors(item, 0.5f, 0f)
                : FindVerticalNeighbors(item, 0f, 0.5f);
            neighbors.ReplaceWith(FilterAligned(item, IsContinuous(), neighbors));
            if (neighbors.IsEmpty())
            {
                continue;
            }
            // Neighbours are merged only into items that are ContainerElements; other items with
            // aligned neighbours are left unchanged.
            ContainerElement container = item.Element() as ContainerElement;
            if (container == null)
            {
                continue;
            }
            foreach (ContentItem neighbor in neighbors)
            {
                container.Add(neighbor.Element());
                neighbor.Bounds();
            }
        }
    }

    /// <summary>
    /// Keeps candidates in their original order, accepting those in the same row for a continuous
    /// block and those in the same column otherwise.
    /// </summary>
    private static CellCollection FilterAligned(ContentItem item, bool continuous, CellCollection candidates)
    {
        CellCollection result = new CellCollection();
        foreach (ContentItem candidate in candidates)
        {
            bool aligned = continuous
                ? Geometry.IsInSameRow(candidate.Element(), item.Element())
                : Geometry.IsInSameColumn(candidate.Element(), item.Element());
            if (aligned)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Example, continuous: block bounds y 10, height 200, and rectangle (30, 50, 20, 40) give (30,
    /// 10, 20, 200). Vertical blocks keep y and height and take the block's x and width.
    /// </summary>
    private RectangleF StretchToBounds(RectangleF rectangle)
    {
        if (IsContinuous())
        {
            RectangleF bounds = Bounds();
            rectangle.Height = bounds.Height;
            rectangle.Location = new PointF(rectangle.Location.X, bounds.Location.Y);
        }
        else
        {
            RectangleF bounds = Bounds();
            rectangle.Width = bounds.Width;
            rectangle.Location = new PointF(bounds.Location.X, rectangle.Location.Y);
        }
        return rectangle;
    }

    private void MergeFlattened(CompositeElement composite, ContainerElement target)
    {
        // Flattens the composite, rewraps the pieces through ItemWrapper, arranges them with
        // LayoutHelper, and appends the resulting elements to target in arranged order.
        ArrayList flattened = ElementFlattener.Flatten(composite, false);
        ElementCollection elements = new ElementCollection();
        foreach (CompositeElement element in flattened)
        {
            elements.Add(element);
        }
        ItemWrapper wrapper = new ItemWrapper(elements);
        elements.ReplaceItems(wrapper.GetItems());
        LayoutHelper.Arrange(elements);
        foreach (ContentItem item in elements)
        {
            target.Add(item.Element());
        }
    }

    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        // Projects second onto first's vertical span, so only the x extents count. Example: x
        // 0–100 and x 80–150 give 20; disjoint extents give 0.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void PlaceItem(ContentItem item, LayoutBlock parent, LayoutRegion parentRegion)
    {
        LayoutElement element = item.Element();
        // An overlap above one unit moves the composite's children into the previous block, and no
        // new block or region is created.
        if (lastBlock != null && element is CompositeElement && HorizontalOverlap(lastBlock.Bounds(), element.Bounds()) > 1f)
        {
            foreach (ContentItem child in element)
            {
                lastBlock.Add(child.Element());
            }
            return;
        }
        RectangleF bounds = StretchToBounds(element.Bounds());
        LayoutRegion region = CreateRegion(bounds, IsContinuous());
        region.SetFlexible(false);
        LayoutBlock block = new LayoutBlock(region);
        parentRegion.AddChild(region);
        if (element is CompositeElement)
        {
            MergeFlattened((CompositeElement)element, block);
        }
        else if (element is FlowBlock)
        {
            // A nested FlowBlock is rebuilt as a continuous copy that keeps its source, with
            // composite children flattened into it.
            FlowBlock flow = new FlowBlock(true);
            flow.SetSource(element.GetSource());
            foreach (ContentItem child in element)
            {
                CompositeElement composite = child.Element() as CompositeElement;
                if (composite == null)
                {
                    flow.Add(child.Element());
                }
                else
                {
                    MergeFlattened(composite, flow);
                }
                block.Add(flow);
            }
        }
        else
        {
            block.Add(element);
        }
        parent.Add(block);
        lastBlock = block;
    }

    private static LayoutRegion CreateRegion(RectangleF bounds, bool horizontal)
    {
        // The four sides from RectangleSplitter are passed to the region in the order 3, 0, 1, 2.
        RectangleSide[] sides = new RectangleSplitter(bounds).GetSides();
        return new LayoutRegion(sides[3], sides[0], sides[1], sides[2], horizontal);
    }

    internal bool IsContinuous()
    {
        return isContinuous;
    }

    internal override void Render(RenderContext context)
    {
        // The border is drawn after the base content, so it appears on top of the children.
        base.Render(context);
        RenderHelper.DrawBorder(context, Bounds(), RenderHelper.DefaultPen);
    }

    internal bool IsCompact()
    {
        // True only for a continuous block with at least one item whose aspect ratio is below 1.3.
        // An empty or vertical block gives false.
        bool result = false;
        if (IsContinuous())
        {
            foreach (ContentItem item in this)
            {
                if (Geometry.AspectRatio(item.Element()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    internal bool IsSpacious()
    {
        if (!IsContinuous())
        {
            return false;
        }
        // A continuous block with no items stays true. An item at exactly 1.3 neither makes
        // IsCompact true nor makes this false.
        bool result = true;
        foreach (ContentItem item in this)
        {
            if (Geometry.AspectRatio(item.Element()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal ElementCollection Items()
    {
        // Returns the stored collection reference, which stays null until the setter is called.
        return items;
    }

    internal void Items(ElementCollection value)
    {
        items = value;
    }
}
