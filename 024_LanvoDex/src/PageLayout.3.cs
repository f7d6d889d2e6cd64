/*
 * Arranges child elements along one axis into a tree of frames and LayoutBlock2 blocks. The axis
 * is horizontal when enabled, with cells sorted by Left, and vertical otherwise, with cells sorted
 * by Top. BuildElements drives the work: it makes the root frame, lets GroupCells move aligned
 * neighbours into their container cells, then walks the sorted cells. Along the way it inserts
 * spacer frames for gaps and places each cell through PlaceCell or WrapBlock. lastBlock carries
 * state between PlaceCell calls, so a cell that overlaps the previous block horizontally is merged
 * into it.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// 按横向或纵向排列页面元素，并生成带框架的布局块
/// </summary>
internal class PageLayout : ElementCollection
{
    private bool enabled;
    private ElementCollection3 items;
    /// <summary>
    /// Set by PlaceCell whenever it creates a block, and read by the next PlaceCell call to decide
    /// on merging.
    /// </summary>
    private LayoutBlock2 lastBlock;

    internal PageLayout(bool isEnabled)
    {
        enabled = isEnabled;
    }

    /// <summary>
    /// 基于当前对象，生成其下所有元素的布局块
    /// </summary>
    internal LayoutBlock2 BuildElements()
    {
        CommitLayout();
        // The root frame gets the opposite flag from the child frames, which are created with
        // IsEnabled.
        Frame rootFrame = CreateFrame(Bounds, !IsEnabled);
        LayoutBlock2 result = new LayoutBlock2(rootFrame);
        GroupCells();
        // Empty marks the first cell, so no gap is measured before it.
        RectangleF previous = RectangleF.Empty;
        sprὓ sorted = IsEnabled
            ? base.SortElements(PageElementSortDimensionEnum.Left, false)
            : base.SortElements(PageElementSortDimensionEnum.Top, false);
        foreach (ElementCell cell in sorted)
        {
            if (previous != RectangleF.Empty)
            {
                // Horizontal example: previous.Right 100 and next Left 120 give a gap of 20. That
                // produces a spacer at x 100, 20 wide, spanning the full layout height. Touching
                // or overlapping cells give a gap of zero or less and no spacer.
                float gap = IsEnabled
                    ? cell.ᜇ().ᜇ().Left - previous.Right
                    : cell.ᜇ().ᜇ().Top - previous.Bottom;
                if (gap > 0f)
                {
                    RectangleF spacing = IsEnabled
                        ? new RectangleF(previous.Right, Bounds.Top, gap, Bounds.Height)
                        : new RectangleF(Bounds.Left, previous.Bottom, Bounds.Width, gap);
                    Frame spacerFrame = CreateFrame(spacing, IsEnabled);
                    spacerFrame.ᜁ(true);
                    spacerFrame.ᜀ(false);
                    LayoutBlock2 spacer = new LayoutBlock2(spacerFrame);
                    rootFrame.ᜀ(spacerFrame);
                    result.AddElement(spacer);
                }
            }
            previous = cell.ᜇ().ᜇ();
            // Cells that are already LayoutBlock2 keep their block; all other cells go through
            // PlaceCell.
            LayoutBlock2 block = cell.ᜇ() as LayoutBlock2;
            if (block == null)
            {
                PlaceCell(cell, result, rootFrame);
            }
            else if (rootFrame.ᜁ() == block.ᜀ().ᜁ())
            {
                result.AddElement(WrapBlock(block, rootFrame));
            }
            else
            {
                result.AddElement(block);
                rootFrame.ᜀ(block.ᜀ());
            }
        }
        result.ᜅ(ᜧ());
        return result;
    }

    /// <summary>
    /// Builds a frame over the block's bounds, attaches it to the parent, and nests the block's own
    /// frame inside it.
    /// </summary>
    private LayoutBlock2 WrapBlock(LayoutBlock2 block, Frame parentFrame)
    {
        Frame frame = CreateFrame(block.Bounds, IsEnabled);
        frame.ᜀ(false);
        LayoutBlock2 wrapper = new LayoutBlock2(frame);
        parentFrame.ᜀ(frame);
        wrapper.AddElement(block);
        frame.ᜀ(block.ᜀ());
        return wrapper;
    }

    private void GroupCells()
    {
        foreach (ElementCell cell in this)
        {
            if (cell.ᜇ() is LayoutBlock2)
                continue;
            // Neighbours are gathered with a 0.5 factor on the layout axis only, then narrowed to
            // those Geometry reports as aligned with the cell.
            sprὓ group = IsEnabled ? LayoutColumns(cell, 0.5f, 0f) : LayoutRight(cell, 0f, 0.5f);
            group.ᜁ(SelectAligned(cell, IsEnabled, group));
            if (group.ᜇ())
                continue;
            // Members move only when the cell's element is an ElementCollection; ᜆ() is called on
            // each member after it is copied.
            ElementCollection target = cell.ᜇ() as ElementCollection;
            if (target == null)
                continue;
            foreach (ElementCell member in group)
            {
                target.AddElement(member.ᜇ());
                member.ᜆ();
            }
        }
    }

    /// <summary>
    /// Returns a new collection and leaves candidates as they are; the horizontal check uses
    /// Geometry.ᜋ and the vertical one uses Geometry.ᜊ.
    /// </summary>
    private static sprὓ SelectAligned(ElementCell reference, bool horizontal, sprὓ candidates)
    {
        sprὓ result = new sprὓ();
        foreach (ElementCell cell in candidates)
        {
            bool aligned = horizontal
                ? Geometry.ᜋ(cell.ᜇ(), reference.ᜇ())
                : Geometry.ᜊ(cell.ᜇ(), reference.ᜇ());
            if (aligned)
                result.ᜄ(cell);
        }
        return result;
    }

    /// <summary>
    /// Spans the area across the whole cross axis. Horizontal example: area (10,40,30,20) inside
    /// Bounds (0,0,200,100) becomes (10,0,30,100). Since RectangleF is a struct, the caller's value
    /// is unchanged.
    /// </summary>
    private RectangleF StretchToBounds(RectangleF area)
    {
        if (IsEnabled)
        {
            area.Height = Bounds.Height;
            area.Location = new PointF(area.Location.X, Bounds.Location.Y);
        }
        else
        {
            area.Width = Bounds.Width;
            area.Location = new PointF(Bounds.Location.X, area.Location.Y);
        }
        return area;
    }

    /// <summary>
    /// Flattens the block, sorts the pieces inside a temporary collection whose bounds come from
    /// ElementWrapper, and then copies them into target in that sorted order.
    /// </summary>
    private void AddFlattened(LayoutBlock block, ElementCollection target)
    {
        ArrayList flattened = ElementFlattener.ᜀ(block, false);
        ElementCollection3 collection = new ElementCollection3();
        foreach (LayoutBlock part in flattened)
        {
            ((ElementCollection)collection).AddElement(part);
        }
        ElementWrapper wrapper = new ElementWrapper(collection);
        collection.Bounds = wrapper.ᜇ();
        ElementSorter.ᜂ(collection);
        foreach (ElementCell cell in collection)
        {
            target.AddElement(cell.ᜇ());
        }
    }

    /// <summary>
    /// Projects other onto area's vertical span so only the x ranges count. Area x 0–100 against
    /// other x 80–150 gives 20, and disjoint ranges give 0.
    /// </summary>
    private static float HorizontalOverlap(RectangleF area, RectangleF other)
    {
        return RectangleF.Intersect(area, new RectangleF(other.X, area.Y, other.Width, area.Height)).Width;
    }

    private void PlaceCell(ElementCell cell, LayoutBlock2 target, Frame parentFrame)
    {
        if (lastBlock != null && cell.ᜇ() is LayoutBlock)
        {
            float overlap = HorizontalOverlap(lastBlock.Bounds, cell.ᜇ().ᜇ());
            // An overlap above one unit merges the cell's children into the last block, and no new
            // frame is created; lastBlock stays the same.
            if (overlap > 1f)
            {
                foreach (ElementCell child in (LayoutBlock)cell.ᜇ())
                {
                    lastBlock.AddElement(child.ᜇ());
                }
                return;
            }
        }
        RectangleF area = StretchToBounds(cell.ᜇ().ᜇ());
        Frame frame = CreateFrame(area, IsEnabled);
        frame.ᜀ(false);
        LayoutBlock2 block = new LayoutBlock2(frame);
        parentFrame.ᜀ(frame);
        if (cell.ᜇ() is LayoutBlock)
        {
            AddFlattened((LayoutBlock)cell.ᜇ(), block);
        }
        else if (cell.ᜇ() is PageLayout)
        {
            PageLayout source = (PageLayout)cell.ᜇ();
            // The rebuilt layout is always horizontal, whatever the source's mode, and copies the
            // source's ᜧ() value.
            PageLayout nested = new PageLayout(true);
            nested.ᜅ(source.ᜧ());
            foreach (ElementCell child in source)
            {
                LayoutBlock childBlock = child.ᜇ() as LayoutBlock;
                if (childBlock != null)
                    AddFlattened(childBlock, nested);
                else
                    nested.AddElement(child.ᜇ());
                block.AddElement(nested);
            }
        }
        else
        {
            block.AddElement(cell.ᜇ());
        }
        target.AddElement(block);
        // Updated only when a new block is built, so merges keep adding to the same block.
        lastBlock = block;
    }

    /// <summary>
    /// Builds a frame from the four edges of RectangleSplitter, passed in the order 3, 0, 1, 2,
    /// together with the flag.
    /// </summary>
    private static Frame CreateFrame(RectangleF area, bool flag)
    {
        RectangleEdge[] edges = new RectangleSplitter(area).ᜋ();
        return new Frame(edges[3], edges[0], edges[1], edges[2], flag);
    }

    internal bool IsEnabled
    {
        get { return enabled; }
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.ᜀ(context, Bounds, RenderHelper.ᜄ);
    }

    /// <summary>
    /// True only in horizontal mode when some cell's Geometry.ᜁ value is below 1.3. Vertical mode
    /// and an empty collection give false.
    /// </summary>
    internal bool IsCompact()
    {
        bool result = false;
        if (IsEnabled)
        {
            foreach (ElementCell cell in this)
            {
                if (Geometry.ᜁ(cell.ᜇ()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True only in horizontal mode when no cell's Geometry.ᜁ value exceeds 1.3, which includes an
    /// empty collection. Vertical mode always gives false.
    /// </summary>
    internal bool HasWideElements()
    {
        bool result = true;
        if (IsEnabled)
        {
            foreach (ElementCell cell in this)
            {
                if (Geometry.ᜁ(cell.ᜇ()) > 1.3f)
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

    internal ElementCollection3 Items
    {
        get { return items; }
        set { items = value; }
    }
}
