/*
 * Builds a LayoutBox tree from this group's children, laid out left to right when the constructor
 * flag is true and top to bottom when it is false. BuildLayout calls CollapseNested, folds aligned
 * neighbours into their anchor groups, then sorts the children along the flow axis. It inserts a
 * gap box wherever two consecutive children leave positive space between them. Nested LayoutBoxes
 * are adopted or wrapped, and other children go to PlaceElement. The field ᜂ keeps the last child
 * layout that PlaceElement created, so that later overlapping content can be appended to it
 * instead of getting a new box.
 */
using System.Collections;
using System.Drawing;

internal partial class FlowLayout : ElementGroup
{
    internal FlowLayout(bool isInline)
    {
        hxt = isInline;
    }

    internal LayoutBox BuildLayout()
    {
        CollapseNested();
        // The outer box is created with the opposite orientation flag, while gap, wrapper and
        // child boxes all use IsInline().
        Box2 box = CreateBox(Bounds(), !IsInline());
        LayoutBox layout = new LayoutBox(box);
        // Merging before SelectByDimension means the ordering sees each anchor after its
        // neighbours have already been added to it.
        MergeAdjacent();
        // Empty marks that nothing has been placed yet, so no gap is measured before the first
        // child.
        RectangleF previous = RectangleF.Empty;
        sprὖ ordered;
        if (IsInline())
        {
            ordered = base.SelectByDimension(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            ordered = base.SelectByDimension(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        }
        foreach (ElementCursor cursor in ordered)
        {
            if (previous != RectangleF.Empty)
            {
                float gap;
                if (IsInline())
                {
                    // Example: the previous child ends at x=100 and this one starts at x=112, so
                    // gap is 12 and a gap box at x=100, 12 wide, spans the full height. Touching
                    // or overlapping children give a gap of zero or less, and no box is made.
                    gap = cursor.Current().ᜇ().Left - previous.Right;
                }
                else
                {
                    gap = cursor.Current().ᜇ().Top - previous.Bottom;
                }
                if (gap > 0f)
                {
                    RectangleF gapBounds;
                    if (IsInline())
                    {
                        gapBounds = new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height);
                    }
                    else
                    {
                        gapBounds = new RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
                    }
                    Box2 gapBox = CreateBox(gapBounds, IsInline());
                    gapBox.ᜁ(true);
                    gapBox.ᜀ(false);
                    LayoutBox gapLayout = new LayoutBox(gapBox);
                    box.ᜀ(gapBox);
                    layout.AddElement(gapLayout);
                }
            }
            previous = cursor.Current().ᜇ();
            LayoutBox nested = cursor.Current() as LayoutBox;
            if (nested != null)
            {
                // When both boxes report the same ᜁ() flag, the nested layout gets an extra
                // wrapper box. Otherwise it is added directly and its box is attached to this one.
                if (box.ᜁ() == nested.ᜀ().ᜁ())
                {
                    layout.AddElement(WrapBox(nested, box));
                }
                else
                {
                    layout.AddElement(nested);
                    box.ᜀ(nested.ᜀ());
                }
                // Skipping PlaceElement here means nested layouts never become ᜂ.
                continue;
            }
            PlaceElement(cursor, layout, box);
        }
        layout.ᜅ(ᜧ());
        return layout;
    }

    /// <summary>
    /// The wrapper box copies the inner layout's bounds and is registered on the parent before the
    /// inner box is attached beneath it.
    /// </summary>
    private LayoutBox WrapBox(LayoutBox inner, Box2 parent)
    {
        Box2 box = CreateBox(inner.Bounds(), IsInline());
        box.ᜀ(false);
        LayoutBox wrapper = new LayoutBox(box);
        parent.ᜀ(box);
        wrapper.AddElement(inner);
        box.ᜀ(inner.ᜀ());
        return wrapper;
    }

    /// <summary>
    /// For each child that is not a LayoutBox, gathers neighbours (a column when inline, those
    /// below otherwise) and keeps only the aligned ones. If the child is an ElementGroup, the kept
    /// neighbours are added into it and each is committed.
    /// </summary>
    private void MergeAdjacent()
    {
        foreach (ElementCursor cursor in this)
        {
            if (cursor.Current() is LayoutBox)
            {
                continue;
            }
            sprὖ neighbours;
            if (IsInline())
            {
                neighbours = SelectColumn(cursor, 0.5f, 0f);
            }
            else
            {
                neighbours = SelectBelow(cursor, 0f, 0.5f);
            }
            neighbours.ᜁ(FilterAligned(cursor, IsInline(), neighbours));
            if (neighbours.ᜇ())
            {
                continue;
            }
            ElementGroup target = cursor.Current() as ElementGroup;
            if (target == null)
            {
                continue;
            }
            foreach (ElementCursor neighbour in neighbours)
            {
                target.AddElement(neighbour.Current());
                neighbour.Commit();
            }
        }
    }

    /// <summary>
    /// Returns a new collection holding the candidates that pass ᜋ (inline) or ᜊ (block) against
    /// the anchor. The input collection is not changed.
    /// </summary>
    private static sprὖ FilterAligned(ElementCursor anchor, bool isInline, sprὖ candidates)
    {
        sprὖ result = new sprὖ();
        foreach (ElementCursor candidate in candidates)
        {
            bool aligned;
            if (isInline)
            {
                aligned = GeometryUtil.ᜋ(candidate.Current(), anchor.Current());
            }
            else
            {
                aligned = GeometryUtil.ᜊ(candidate.Current(), anchor.Current());
            }
            if (aligned)
            {
                result.ᜄ(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Example, inline with Bounds (0,0,500,40): rect (120,5,60,20) becomes (120,0,60,40). Block
    /// mode instead takes the group's X and Width. RectangleF is a struct, so the caller's value is
    /// not modified.
    /// </summary>
    private RectangleF StretchToBounds(RectangleF rect)
    {
        if (IsInline())
        {
            rect.Height = Bounds().Height;
            rect.Location = new PointF(rect.Location.X, Bounds().Location.Y);
        }
        else
        {
            rect.Width = Bounds().Width;
            rect.Location = new PointF(Bounds().Location.X, rect.Location.Y);
        }
        return rect;
    }

    private void AddContent(ContentElement content, ElementGroup target)
    {
        // The renderer's bounds are set before FlushSink.ᜂ runs. Whatever the renderer then holds
        // is moved into target.
        ArrayList items = ListBuilder.ᜀ(content, false);
        PageRenderer renderer = new PageRenderer();
        foreach (ContentElement item in items)
        {
            renderer.AddElement(item);
        }
        ChildWrapper wrapper = new ChildWrapper(renderer);
        renderer.Bounds(wrapper.ᜇ());
        FlushSink.ᜂ(renderer);
        foreach (ElementCursor cursor in renderer)
        {
            target.AddElement(cursor.Current());
        }
    }

    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        // Projects second onto first's vertical band, so only horizontal overlap counts. For
        // example, x 0–100 against x 80–150 gives 20, and disjoint spans give 0.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void PlaceElement(ElementCursor cursor, LayoutBox layout, Box2 box)
    {
        // Content overlapping the previously placed layout by more than 1 unit horizontally has
        // its children appended to that layout. No new box is made and ᜂ keeps its value.
        if (ᜂ != null && cursor.Current() is ContentElement
            && HorizontalOverlap(ᜂ.Bounds(), cursor.Current().ᜇ()) > 1f)
        {
            foreach (ElementCursor child in cursor.Current())
            {
                ᜂ.AddElement(child.Current());
            }
            return;
        }
        RectangleF bounds = StretchToBounds(cursor.Current().ᜇ());
        Box2 childBox = CreateBox(bounds, IsInline());
        childBox.ᜀ(false);
        LayoutBox childLayout = new LayoutBox(childBox);
        box.ᜀ(childBox);
        ContentElement content = cursor.Current() as ContentElement;
        if (content != null)
        {
            AddContent(content, childLayout);
        }
        else if (cursor.Current() is FlowLayout)
        {
            // The replacement group is always created inline and takes ᜧ() from the original.
            FlowLayout nested = new FlowLayout(true);
            nested.ᜅ(cursor.Current().ᜧ());
            foreach (ElementCursor child in cursor.Current())
            {
                ContentElement childContent = child.Current() as ContentElement;
                if (childContent != null)
                {
                    AddContent(childContent, nested);
                }
                else
                {
                    nested.AddElement(child.Current());
                }
                childLayout.AddElement(nested);
            }
        }
        else
        {
            childLayout.AddElement(cursor.Current());
        }
        layout.AddElement(childLayout);
        // Remembered so the next overlapping content element can be merged into this layout.
        ᜂ = childLayout;
    }

    private static Box2 CreateBox(RectangleF bounds, bool isInline)
    {
        Edge[] edges = new RectSplitter(bounds).ᜋ();
        // The four edges from RectSplitter are passed to Box2 in the order 3, 0, 1, 2.
        return new Box2(edges[3], edges[0], edges[1], edges[2], isInline);
    }

    internal bool IsInline()
    {
        return hxt;
    }

    internal override void Draw(Document2 document)
    {
        base.Draw(document);
        ElementPainter.ᜀ(document, Bounds(), ElementPainter.ᜄ);
    }

    /// <summary>
    /// Block groups always return false. An inline group returns true as soon as one child's ᜁ
    /// measure is below 1.3, and an empty group returns false.
    /// </summary>
    internal bool HasNarrowElements()
    {
        if (!IsInline())
        {
            return false;
        }
        bool result = false;
        foreach (ElementCursor cursor in this)
        {
            if (GeometryUtil.ᜁ(cursor.Current()) < 1.3f)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Block groups return false. An inline group returns true unless some child exceeds 1.3, so an
    /// empty inline group returns true and a value of exactly 1.3 counts as neither.
    /// </summary>
    internal bool HasWideElements()
    {
        if (!IsInline())
        {
            return false;
        }
        bool result = true;
        foreach (ElementCursor cursor in this)
        {
            if (GeometryUtil.ᜁ(cursor.Current()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal PageRenderer Items()
    {
        return ᜃ;
    }

    internal void Items(PageRenderer value)
    {
        ᜃ = value;
    }
}
