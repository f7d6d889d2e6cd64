/*
 * Turns a group of placed page elements into a tree of LayoutBlock objects, each tied to a
 * CellBounds, running left to right when IsRoot is set and top to bottom otherwise. BuildLayout
 * drives the pass: it arranges the group, moves matching candidate slots into group slots, sorts
 * the slots along the flow axis, adds gap cells where slots are apart, and hands each slot to
 * WrapBlock or PlaceSlot. PlaceSlot stores the last block it made in lastBlock, so a later
 * paragraph overlapping it horizontally is merged into that block and gets no new cell.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageFlowBuilder : ElementGroup
{
    /// <summary>
    /// Chooses the flow axis everywhere in this class: true sorts and measures along X, false along
    /// Y.
    /// </summary>
    private bool isRoot;

    private spr᳷ outputBuffer;

    /// <summary>
    /// Set only by PlaceSlot and never cleared, so it carries over past LayoutBlock slots and into
    /// later BuildLayout calls on the same instance.
    /// </summary>
    private LayoutBlock lastBlock;

    internal PageFlowBuilder(bool isRoot)
    {
        this.isRoot = isRoot;
    }

    internal bool IsRoot
    {
        get
        {
            return this.isRoot;
        }
    }

    internal spr᳷ OutputBuffer
    {
        get
        {
            return this.outputBuffer;
        }
        set
        {
            this.outputBuffer = value;
        }
    }

    internal LayoutBlock BuildLayout()
    {
        this.Arrange();
        // The root cell takes !IsRoot as its flag, while the gap and child cells below take
        // IsRoot, so parent and children always get opposite values.
        CellBounds rootCell = CreateCell(this.Bounds, !this.IsRoot);
        LayoutBlock result = new LayoutBlock(rootCell);
        // Runs after Arrange and before sorting, so any slots merged into groups here are handled
        // as part of their group and not as separate slots.
        this.AbsorbContainedSlots();
        RectangleF previousBounds = RectangleF.Empty;

        // The sort key matches the flow axis, which the gap maths below needs: a slot that starts
        // before the previous one ends gives a negative gap.
        ElementList slots;
        if (this.IsRoot)
        {
            slots = base.ᜀ(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            slots = base.ᜀ(PageElementSortDimensionEnum.Top, false);
        }

        foreach (ElementSlot slot in slots)
        {
            // previousBounds is still Empty for the first slot, so no gap cell is made before it.
            if (previousBounds != RectangleF.Empty)
            {
                float gap;
                if (this.IsRoot)
                {
                    RectangleF slotBounds = slot.ᜇ().ᜇ();
                    gap = slotBounds.Left - previousBounds.Right;
                }
                else
                {
                    RectangleF slotBounds = slot.ᜇ().ᜇ();
                    gap = slotBounds.Top - previousBounds.Bottom;
                }

                // Example with IsRoot set: the previous slot ends at Right 100 and the next starts
                // at Left 130, so gap is 30 and the gap cell spans X 100 to 130 at the full height
                // of Bounds. Touching or overlapping slots give a gap of zero or less and get no
                // cell.
                if (gap > 0f)
                {
                    RectangleF gapBounds;
                    if (this.IsRoot)
                    {
                        gapBounds = new RectangleF(previousBounds.Right, this.Bounds.Top, gap, this.Bounds.Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(this.Bounds.Left, previousBounds.Bottom, this.Bounds.Width, gap);
                    }

                    CellBounds gapCell = CreateCell(gapBounds, this.IsRoot);
                    gapCell.ᜁ(true);
                    gapCell.ᜀ(false);
                    LayoutBlock gapBlock = new LayoutBlock(gapCell);
                    rootCell.ᜀ(gapCell);
                    result.AddElement(gapBlock);
                }
            }

            // Taken before the branch below, so the next gap is measured from this slot whatever
            // kind of element it holds.
            previousBounds = slot.ᜇ().ᜇ();
            if (slot.ᜇ() is LayoutBlock)
            {
                LayoutBlock block = (LayoutBlock)slot.ᜇ();
                // A block is wrapped in a new cell only when its cell's ᜁ() value equals the root
                // cell's; otherwise its own cell is attached straight to the root cell.
                if (rootCell.ᜁ() == block.ᜀ().ᜁ())
                {
                    result.AddElement(this.WrapBlock(block, rootCell));
                }
                else
                {
                    result.AddElement(block);
                    rootCell.ᜀ(block.ᜀ());
                }
            }
            else
            {
                this.PlaceSlot(slot, result, rootCell);
            }
        }

        // Gives the result the same ᜧ() value as this builder.
        result.ᜅ(this.ᜧ());
        return result;
    }

    /// <summary>
    /// Puts an existing block inside a new cell sized to the block's bounds, links that cell under
    /// parentCell and the block's own cell under the new cell, which adds one nesting level.
    /// </summary>
    private LayoutBlock WrapBlock(LayoutBlock block, CellBounds parentCell)
    {
        CellBounds cell = CreateCell(block.Bounds, this.IsRoot);
        cell.ᜀ(false);
        LayoutBlock wrapper = new LayoutBlock(cell);
        parentCell.ᜀ(cell);
        wrapper.AddElement(block);
        cell.ᜀ(block.ᜀ());
        return wrapper;
    }

    /// <summary>
    /// For each slot that is not a LayoutBlock, gathers nearby slots (columns when IsRoot, blocks
    /// otherwise, with the 0.5 factor on the matching axis) and keeps those that SelectMatching
    /// accepts. If the slot's element is an ElementGroup, each kept candidate's element is added to
    /// it and ᜆ() is called on the candidate.
    /// </summary>
    private void AbsorbContainedSlots()
    {
        foreach (ElementSlot slot in this)
        {
            if (slot.ᜇ() is LayoutBlock)
            {
                continue;
            }

            ElementList candidates;
            if (this.IsRoot)
            {
                candidates = this.ArrangeColumnAdjacent(slot, 0.5f, 0f);
            }
            else
            {
                candidates = this.ArrangeBlock(slot, 0f, 0.5f);
            }
            candidates.ᜁ(SelectMatching(slot, this.IsRoot, candidates));

            // Skips the slot when ᜇ() is true for the filtered list.
            if (candidates.ᜇ())
            {
                continue;
            }

            // Only slots whose element is an ElementGroup can take in other elements, so slots of
            // any other kind are left as they are.
            ElementGroup group = slot.ᜇ() as ElementGroup;
            if (null == group)
            {
                continue;
            }

            foreach (ElementSlot candidate in candidates)
            {
                group.AddElement(candidate.ᜇ());
                candidate.ᜆ();
            }
        }
    }

    /// <summary>
    /// Returns a new list built from candidates that pass GeometryHelper.ᜋ against the slot when
    /// horizontal is true, or GeometryHelper.ᜊ when it is false; candidates itself is not changed.
    /// </summary>
    private static ElementList SelectMatching(ElementSlot slot, bool horizontal, ElementList candidates)
    {
        ElementList matches = new ElementList();
        foreach (ElementSlot candidate in candidates)
        {
            bool isMatch;
            if (horizontal)
            {
                isMatch = GeometryHelper.ᜋ(candidate.ᜇ(), slot.ᜇ());
            }
            else
            {
                isMatch = GeometryHelper.ᜊ(candidate.ᜇ(), slot.ᜇ());
            }

            if (isMatch)
            {
                matches.ᜄ(candidate);
            }
        }
        return matches;
    }

    /// <summary>
    /// rect is a struct passed by value, so the caller's copy stays as it was. Example with IsRoot
    /// false: Bounds (10,20,300,400) and rect (50,60,40,30) give (10,60,300,30), with width and X
    /// taken from Bounds and Y and height kept.
    /// </summary>
    private RectangleF StretchToBounds(RectangleF rect)
    {
        if (!this.IsRoot)
        {
            rect.Width = this.Bounds.Width;
            rect.Location = new PointF(this.Bounds.Location.X, rect.Location.Y);
        }
        else
        {
            rect.Height = this.Bounds.Height;
            rect.Location = new PointF(rect.Location.X, this.Bounds.Location.Y);
        }
        return rect;
    }

    /// <summary>
    /// Splits the paragraph into its parts, collects them in a temporary buffer, runs
    /// ContentWrapper and ContentSorter over that buffer, then copies the elements into target in
    /// the buffer's order. The foreach cast means ContentQuery.ᜀ must return only ParagraphLayout
    /// items, or an InvalidCastException is thrown.
    /// </summary>
    private void AppendParagraphs(ParagraphLayout paragraph, ElementGroup target)
    {
        ArrayList parts = ContentQuery.ᜀ(paragraph, false);
        spr᳷ buffer = new spr᳷();
        foreach (ParagraphLayout part in parts)
        {
            ((ElementGroup)buffer).AddElement(part);
        }

        ContentWrapper wrapper = new ContentWrapper(buffer);
        buffer.ᜀ(wrapper.ᜇ());
        ContentSorter.ᜂ(buffer);

        foreach (ElementSlot slot in buffer)
        {
            target.AddElement(slot.ᜇ());
        }
    }

    /// <summary>
    /// Stretches second to first's Y and height so that only the horizontal spans count. Example:
    /// first spans X 0 to 100 and second spans X 80 to 150, so the result is 20. With no overlap,
    /// Intersect gives an empty rectangle and the result is 0.
    /// </summary>
    private static float OverlapWidth(RectangleF first, RectangleF second)
    {
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void PlaceSlot(ElementSlot slot, LayoutBlock parentBlock, CellBounds parentCell)
    {
        // A paragraph that overlaps the previously placed block horizontally by more than 1 unit
        // has its children moved into that block and gets no cell of its own, whatever its
        // vertical position.
        if (null != this.lastBlock && slot.ᜇ() is ParagraphLayout)
        {
            float overlap = OverlapWidth(this.lastBlock.Bounds, slot.ᜇ().ᜇ());
            if (overlap > 1f)
            {
                foreach (ElementSlot item in slot.ᜇ())
                {
                    this.lastBlock.AddElement(item.ᜇ());
                }
                return;
            }
        }

        // New cells are stretched across the whole group on the cross axis, so a narrow paragraph
        // still takes the full width (or full height at the root).
        RectangleF bounds = this.StretchToBounds(slot.ᜇ().ᜇ());
        CellBounds cell = CreateCell(bounds, this.IsRoot);
        cell.ᜀ(false);
        LayoutBlock target = new LayoutBlock(cell);
        parentCell.ᜀ(cell);

        if (slot.ᜇ() is ParagraphLayout)
        {
            ParagraphLayout paragraph = (ParagraphLayout)slot.ᜇ();
            this.AppendParagraphs(paragraph, target);
        }
        else if (slot.ᜇ() is PageFlowBuilder)
        {
            // A nested builder becomes a fresh root builder with the nested element's ᜧ() value.
            // Its paragraphs are expanded through AppendParagraphs and its other children are
            // added as they are.
            PageFlowBuilder nested = new PageFlowBuilder(true);
            nested.ᜅ(slot.ᜇ().ᜧ());
            foreach (ElementSlot item in slot.ᜇ())
            {
                ParagraphLayout paragraph = item.ᜇ() as ParagraphLayout;
                if (null != paragraph)
                {
                    this.AppendParagraphs(paragraph, nested);
                }
                else
                {
                    nested.AddElement(item.ᜇ());
                }
                target.AddElement(nested);
            }
        }
        else
        {
            target.AddElement(slot.ᜇ());
        }

        parentBlock.AddElement(target);
        // Remembered so that an overlapping paragraph in a later slot can be merged into this
        // block.
        this.lastBlock = target;
    }

    /// <summary>
    /// Passes the rectangle's corners to CellBounds in the order index 3, 0, 1, 2, after the order
    /// that RectangleCorners.ᜋ returns them.
    /// </summary>
    private static CellBounds CreateCell(RectangleF bounds, bool horizontal)
    {
        CornerPoint[] corners = new RectangleCorners(bounds).ᜋ();
        return new CellBounds(corners[3], corners[0], corners[1], corners[2], horizontal);
    }

    /// <summary>
    /// Draws the group's contents first and then calls PaintHelper.ᜀ over Bounds, so that output is
    /// laid on top of the children.
    /// </summary>
    internal override void RenderTo(IRenderContext2 context)
    {
        base.RenderTo(context);
        PaintHelper.ᜀ(context, this.Bounds, PaintHelper.ᜄ);
    }

    /// <summary>
    /// Always false unless IsRoot is set; for a root, true as soon as any slot's GeometryHelper.ᜁ
    /// value is below 1.3.
    /// </summary>
    internal bool HasNarrowElements()
    {
        bool found = false;
        if (this.IsRoot)
        {
            foreach (ElementSlot slot in this)
            {
                if (GeometryHelper.ᜁ(slot.ᜇ()) < 1.3f)
                {
                    found = true;
                    break;
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Always false unless IsRoot is set; for a root, true unless some slot's GeometryHelper.ᜁ
    /// value is above 1.3, so an empty root returns true. A value of exactly 1.3 counts in neither
    /// this method nor HasNarrowElements.
    /// </summary>
    internal bool HasWideElements()
    {
        bool result = true;
        if (!this.IsRoot)
        {
            result = false;
            return result;
        }

        foreach (ElementSlot slot in this)
        {
            if (GeometryHelper.ᜁ(slot.ᜇ()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
