/*
 * Builds a tree of box layout elements from this group's children, stacking them top to bottom or,
 * when IsReverse is set, left to right. Layout first arranges the children and lets GroupElements
 * move related neighbours into a child's own group. It then walks the children in axis order and
 * inserts an empty spacer box wherever two successive children leave a positive gap. Plain
 * children become blocks through AddBlock, which can fold a child into the previous block, while
 * children that are already boxes are either wrapped or adopted as they are. The lastBlock field
 * carries the most recent block from one AddBlock call to the next.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class LayoutBuilder : ElementGroup
{
    /// <summary>
    /// Chooses the axis: true lays children out along X by left and right edges, false along Y by
    /// top and bottom; it is fixed at construction.
    /// </summary>
    private bool isReverse;
    private FlowElementGroup container;
    /// <summary>
    /// Most recent box made by AddBlock; a later LayoutBlock child whose horizontal overlap with it
    /// exceeds one unit is merged into it instead of getting a box of its own.
    /// </summary>
    private BoxLayoutElement lastBlock;

    internal bool IsReverse
    {
        get { return this.isReverse; }
    }

    internal LayoutBuilder(bool isReverse)
    {
        this.isReverse = isReverse;
    }

    internal BoxLayoutElement Layout()
    {
        this.Arrange();
        // The root box takes the inverted flag, while the spacer, wrapper and block boxes made
        // below use IsReverse itself.
        BoxDescriptor context = CreateBox(this.Bounds, !this.IsReverse);
        BoxLayoutElement result = new BoxLayoutElement(context);
        // Grouping runs before the sort, so the sorted sequence is taken from the children as they
        // stand after merging.
        this.GroupElements();
        // Empty stands for "no previous child", so no gap is measured before the first element.
        RectangleF previous = RectangleF.Empty;
        sprᤥ sorted;
        // Sorting along the layout axis (Left for horizontal, Top for vertical) makes each gap the
        // distance between true neighbours.
        if (this.IsReverse)
        {
            sorted = base.SortElements(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = base.SortElements(PageElementSortDimensionEnum.Top, false);
        }
        foreach (Element element in sorted)
        {
            if (previous != RectangleF.Empty)
            {
                float gap;
                if (this.IsReverse)
                {
                    gap = element.ᜇ().ᜇ().Left - previous.Right;
                }
                else
                {
                    gap = element.ᜇ().ᜇ().Top - previous.Bottom;
                }
                // Only positive gaps get a spacer; touching or overlapping children get none.
                // Example: a previous bottom of 100 and a next top of 112 give a spacer 12 high
                // that spans the builder's full width.
                if (gap > 0f)
                {
                    RectangleF gapBounds;
                    if (this.IsReverse)
                    {
                        // A horizontal spacer starts at the previous right edge and spans the
                        // builder's full height.
                        gapBounds = new RectangleF(previous.Right, this.Bounds.Top, gap, this.Bounds.Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(this.Bounds.Left, previous.Bottom, this.Bounds.Width, gap);
                    }
                    BoxDescriptor gapBox = CreateBox(gapBounds, this.IsReverse);
                    gapBox.ᜁ(true);
                    gapBox.ᜀ(false);
                    BoxLayoutElement gapElement = new BoxLayoutElement(gapBox);
                    context.ᜀ(gapBox);
                    result.AddElement((ILayoutItem)gapElement);
                }
            }
            // The bounds are recorded before the child is handled, so the next iteration measures
            // its gap from this child's far edge.
            previous = element.ᜇ().ᜇ();
            BoxLayoutElement box = element.ᜇ() as BoxLayoutElement;
            // There are three cases: a child that is not a box becomes a block through AddBlock; a
            // box whose ᜁ value equals the root's is wrapped in a new box; any other box is added
            // directly and its descriptor is registered with the root.
            if (box == null)
            {
                this.AddBlock(element, result, context);
            }
            else if (context.ᜁ() == box.Context.ᜁ())
            {
                result.AddElement((ILayoutItem)this.WrapBox(box, context));
            }
            else
            {
                result.AddElement((ILayoutItem)box);
                context.ᜀ(box.Context);
            }
        }
        result.ᜅ(this.ᜧ());
        return result;
    }

    /// <summary>
    /// Makes a box with the same bounds as box and registers it with context. It places box inside
    /// the new box and links box's descriptor under the new descriptor, adding one nesting level.
    /// </summary>
    private BoxLayoutElement WrapBox(BoxLayoutElement box, BoxDescriptor context)
    {
        BoxDescriptor descriptor = CreateBox(box.Bounds, this.IsReverse);
        descriptor.ᜀ(false);
        BoxLayoutElement wrapper = new BoxLayoutElement(descriptor);
        context.ᜀ(descriptor);
        wrapper.AddElement((ILayoutItem)box);
        descriptor.ᜀ(box.Context);
        return wrapper;
    }

    /// <summary>
    /// For each child that is not a box, selects neighbours by columns, with the 0.5 tolerance in
    /// the first slot for reverse mode and the second slot otherwise. It keeps only the neighbours
    /// that FilterMatches accepts and moves them into the child when the child is an ElementGroup,
    /// calling ᜆ on each moved item. Nothing moves when related.ᜇ() is true or when the child is
    /// not a group.
    /// </summary>
    private void GroupElements()
    {
        foreach (Element element in this)
        {
            if (element.ᜇ() is BoxLayoutElement)
            {
                continue;
            }
            sprᤥ related;
            if (this.IsReverse)
            {
                related = this.SelectByColumns(element, 0.5f, 0f);
            }
            else
            {
                related = this.SelectColumnsStrict(element, 0f, 0.5f);
            }
            related.ᜁ(FilterMatches(element, this.IsReverse, related));
            if (related.ᜇ())
            {
                continue;
            }
            ElementGroup group = element.ᜇ() as ElementGroup;
            if (group == null)
            {
                continue;
            }
            foreach (Element item in related)
            {
                group.AddElement(item.ᜇ());
                item.ᜆ();
            }
        }
    }

    /// <summary>
    /// Returns a new collection and leaves candidates untouched. It keeps each candidate that the
    /// sprៃ test (ᜋ in reverse mode, ᜊ otherwise) accepts, with the candidate passed first and
    /// element second.
    /// </summary>
    private static sprᤥ FilterMatches(Element element, bool reverse, sprᤥ candidates)
    {
        sprᤥ matches = new sprᤥ();
        foreach (Element candidate in candidates)
        {
            bool matched;
            if (reverse)
            {
                matched = sprៃ.ᜋ(candidate.ᜇ(), element.ᜇ());
            }
            else
            {
                matched = sprៃ.ᜊ(candidate.ᜇ(), element.ᜇ());
            }
            if (matched)
            {
                matches.ᜄ(candidate);
            }
        }
        return matches;
    }

    /// <summary>
    /// Stretches rect across the builder's cross axis. Reverse mode keeps X and width and takes the
    /// builder's Y and height; otherwise it keeps Y and height and takes the builder's X and width.
    /// Example: a builder at (0,0,500,800) turns a vertical-mode rect (40,120,200,30) into
    /// (0,120,500,30). RectangleF is a struct, so the caller's value is unchanged.
    /// </summary>
    private RectangleF StretchToBounds(RectangleF rect)
    {
        if (this.IsReverse)
        {
            rect.Height = this.Bounds.Height;
            PointF location = rect.Location;
            rect.Location = new PointF(location.X, this.Bounds.Location.Y);
            return rect;
        }
        rect.Width = this.Bounds.Width;
        rect.Location = new PointF(this.Bounds.Location.X, rect.Location.Y);
        return rect;
    }

    /// <summary>
    /// Splits block with sprṈ.ᜀ and gathers the pieces in a temporary flow group. It applies the
    /// Collector's result and Normalizer to that group, then moves the resulting items into target;
    /// the temporary group itself is not kept.
    /// </summary>
    private void NormalizeBlock(LayoutBlock block, ElementGroup target)
    {
        ArrayList blocks = sprṈ.ᜀ(block, false);
        FlowElementGroup group = new FlowElementGroup();
        foreach (LayoutBlock item in blocks)
        {
            ((ElementGroup)group).AddElement((ILayoutItem)item);
        }
        Collector collector = new Collector(group);
        group.ᜀ(collector.ᜇ());
        Normalizer.ᜂ(group);
        foreach (Element item in group)
        {
            target.AddElement(item.ᜇ());
        }
    }

    /// <summary>
    /// Measures horizontal overlap only, because second is projected onto first's vertical span.
    /// Example: x spans 0..100 and 80..200 give 20; disjoint spans give 0.
    /// </summary>
    private static float OverlapWidth(RectangleF first, RectangleF second)
    {
        RectangleF overlap = RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height));
        return overlap.Width;
    }

    private void AddBlock(Element element, BoxLayoutElement target, BoxDescriptor context)
    {
        // Merging appends the child's items to the last block and returns early, so no new box or
        // descriptor is created or registered.
        if (this.lastBlock != null && element.ᜇ() is LayoutBlock)
        {
            float overlap = OverlapWidth(this.lastBlock.Bounds, element.ᜇ().ᜇ());
            if (overlap > 1f)
            {
                foreach (Element child in element.ᜇ())
                {
                    this.lastBlock.AddElement(child.ᜇ());
                }
                return;
            }
        }
        // New blocks are stretched across the builder's full cross axis before their box is made.
        RectangleF bounds = this.StretchToBounds(element.ᜇ().ᜇ());
        BoxDescriptor descriptor = CreateBox(bounds, this.IsReverse);
        descriptor.ᜀ(false);
        BoxLayoutElement block = new BoxLayoutElement(descriptor);
        context.ᜀ(descriptor);
        if (element.ᜇ() is LayoutBlock)
        {
            this.NormalizeBlock((LayoutBlock)element.ᜇ(), (ElementGroup)block);
        }
        else if (element.ᜇ() is LayoutBuilder)
        {
            // A LayoutBuilder child is rebuilt as a new reverse-mode builder that copies its ᜧ
            // value. Its LayoutBlock children are normalized into that builder, and its other
            // children are added as they are.
            LayoutBuilder nested = new LayoutBuilder(true);
            nested.ᜅ(element.ᜇ().ᜧ());
            foreach (Element child in element.ᜇ())
            {
                LayoutBlock childBlock = child.ᜇ() as LayoutBlock;
                if (childBlock != null)
                {
                    this.NormalizeBlock(childBlock, (ElementGroup)nested);
                }
                else
                {
                    ((ElementGroup)nested).AddElement(child.ᜇ());
                }
                block.AddElement((ILayoutItem)nested);
            }
        }
        else
        {
            block.AddElement(element.ᜇ());
        }
        target.AddElement((ILayoutItem)block);
        // Remembering the block here lets the next overlapping LayoutBlock be merged into it.
        this.lastBlock = block;
    }

    /// <summary>
    /// Takes the four values from RectArrayBuilder and passes them to BoxDescriptor in index order
    /// 3, 0, 1, 2.
    /// </summary>
    private static BoxDescriptor CreateBox(RectangleF bounds, bool reverse)
    {
        RectValue[] values = new RectArrayBuilder(bounds).ᜋ();
        return new BoxDescriptor(values[3], values[0], values[1], values[2], reverse);
    }

    internal override void Render(DrawingContext context)
    {
        base.Render(context);
        ContentRenderer.ᜀ(context, this.Bounds, ContentRenderer.ᜄ);
    }

    /// <summary>
    /// Only a reverse builder can return true, and only once some child's sprៃ.ᜁ value is below
    /// 1.3. Vertical builders and empty builders return false.
    /// </summary>
    internal bool FitsWithinLimit()
    {
        bool found = false;
        if (!this.IsReverse)
        {
            return found;
        }
        foreach (Element element in this)
        {
            if (sprៃ.ᜁ(element.ᜇ()) < 1.3f)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// A reverse builder returns true unless some child's value exceeds 1.3, so an empty reverse
    /// builder returns true and a value of exactly 1.3 does not count. Vertical builders always
    /// return false.
    /// </summary>
    internal bool ExceedsLimit()
    {
        bool result = true;
        if (!this.IsReverse)
        {
            return false;
        }
        foreach (Element element in this)
        {
            if (sprៃ.ᜁ(element.ᜇ()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Stored and returned as given; Layout does not read it.
    /// </summary>
    internal FlowElementGroup Container
    {
        get { return this.container; }
        set { this.container = value; }
    }
}
