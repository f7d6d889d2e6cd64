/*
 * Builds a layout for a group of cells arranged along one axis: by left edge when the continuation
 * flag is set, otherwise by top edge. CreateLayout first flattens the group and merges aligned
 * neighbours into group cells. It then walks the sorted cells and inserts a spacer frame for each
 * positive gap between consecutive cells. Nested layouts are attached directly or inside an extra
 * frame, and other cells go to PlaceCell.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class ElementFlowGroup : ElementGroup
{
    internal ElementFlowGroup(bool isContinuation)
    {
        iad = isContinuation;
    }

    internal LayoutWrapper CreateLayout()
    {
        Flatten2();
        // The outer frame gets the negated flag, while the gap and wrapper frames created below
        // get the flag itself.
        LayoutFrame frame = CreateFrame(Bounds, !IsContinuation);
        LayoutWrapper layout = new LayoutWrapper(frame);
        MergeAlignedCells();
        RectangleF previous = RectangleF.Empty;
        float gap = 0f;
        sprὗ cells;
        if (IsContinuation)
        {
            cells = base.LayoutBySortDimension(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            cells = base.LayoutBySortDimension(PageElementSortDimensionEnum.Top, false);
        }
        foreach (ElementCell item in cells)
        {
            // previous stays empty for the first cell, so a spacer is never placed before it.
            if (previous != RectangleF.Empty)
            {
                RectangleF current = item.ᜇ().ᜇ();
                if (IsContinuation)
                {
                    gap = current.Left - previous.Right;
                }
                else
                {
                    gap = current.Top - previous.Bottom;
                }
                // For example, in vertical flow a previous bottom of 100 and a current top of 120
                // give a gap of 20 and a spacer spanning the full width from y 100 to 120.
                // Touching or overlapping cells give a gap of zero or less, so no spacer is added.
                if (gap > 0f)
                {
                    RectangleF gapBounds;
                    if (IsContinuation)
                    {
                        gapBounds = new RectangleF(previous.Right, Bounds.Top, gap, Bounds.Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(Bounds.Left, previous.Bottom, Bounds.Width, gap);
                    }
                    LayoutFrame gapFrame = CreateFrame(gapBounds, IsContinuation);
                    gapFrame.ᜁ(true);
                    gapFrame.ᜀ(false);
                    LayoutWrapper spacer = new LayoutWrapper(gapFrame);
                    frame.ᜀ(gapFrame);
                    layout.ᜀ((spr⃖)spacer);
                }
            }
            previous = item.ᜇ().ᜇ();
            LayoutWrapper nested = item.ᜇ() as LayoutWrapper;
            if (nested != null)
            {
                // When the nested layout's frame matches the outer frame on ᜁ(), the nested layout
                // is wrapped in a fresh frame instead of being attached directly.
                if (frame.ᜁ() == nested.ᜀ().ᜁ())
                {
                    layout.ᜀ((spr⃖)WrapInFrame(nested, frame));
                }
                else
                {
                    layout.ᜀ((spr⃖)nested);
                    frame.ᜀ(nested.ᜀ());
                }
            }
            else
            {
                PlaceCell(item, layout, frame);
            }
        }
        layout.ᜅ(ᜧ());
        return layout;
    }

    /// <summary>
    /// Sizes a new frame from the inner layout's ᜇ() rectangle and registers it under the parent
    /// frame. It then places the inner layout and its frame inside that new frame.
    /// </summary>
    private LayoutWrapper WrapInFrame(LayoutWrapper inner, LayoutFrame parentFrame)
    {
        LayoutFrame frame = CreateFrame(inner.ᜇ(), IsContinuation);
        frame.ᜀ(false);
        LayoutWrapper wrapper = new LayoutWrapper(frame);
        parentFrame.ᜀ(frame);
        wrapper.ᜀ((spr⃖)inner);
        frame.ᜀ(inner.ᜀ());
        return wrapper;
    }

    /// <summary>
    /// Cells already holding a LayoutWrapper are skipped. For each other cell, neighbours are
    /// gathered along the flow axis and filtered by SelectAligned. When the cell's content is an
    /// ElementGroup, each neighbour's content is added to it and the neighbour then receives ᜆ().
    /// </summary>
    private void MergeAlignedCells()
    {
        foreach (ElementCell item in this)
        {
            if (item.ᜇ() is LayoutWrapper)
            {
                continue;
            }
            sprὗ neighbours;
            if (IsContinuation)
            {
                neighbours = SplitCells(item, 0.5f, 0f);
            }
            else
            {
                neighbours = LayoutWide(item, 0f, 0.5f);
            }
            neighbours.ᜁ(SelectAligned(item, IsContinuation, neighbours));
            if (neighbours.ᜇ())
            {
                continue;
            }
            ElementGroup group = item.ᜇ() as ElementGroup;
            if (group == null)
            {
                continue;
            }
            foreach (ElementCell neighbour in neighbours)
            {
                group.AddChild(neighbour.ᜇ());
                neighbour.ᜆ();
            }
        }
    }

    private static sprὗ SelectAligned(ElementCell cell, bool isContinuation, sprᵗ_placeholder_unused_guard dummy)
    {
        return null;
    }
}
