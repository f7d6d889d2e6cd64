/*
 * Turns a group of page elements into a LayoutNode tree along one axis, ordered by left edge when
 * flow is enabled and by top edge otherwise. BuildLayout first normalizes children and folds
 * aligned neighbours into group entries. It then walks the sorted entries and inserts invisible
 * gap boxes wherever the next item starts beyond the far edge of everything placed so far. Each
 * item either gets a box stretched across the column's cross axis or, if it is already a
 * LayoutNode, is wrapped or added directly. The lastNode field carries the previous item's node
 * between Calculate calls, so an overlapping PageLayouter can be merged into it instead of getting
 * its own box.
 */
using System.Collections;
using System.Drawing;

internal class ColumnLayout : ElementGroup
{
    /// <summary>
    /// keepFlow is set only here and read through IsFlowEnabled; it chooses the sort axis, the gap
    /// direction and which bound AlignToBounds stretches.
    /// </summary>
    internal ColumnLayout(bool keepFlow)
    {
        this.keepFlow = keepFlow;
    }

    internal LayoutNode BuildLayout()
    {
        NormalizeChildren();
        // The root box is vertical when flow is off, which is the opposite of the flag passed for
        // the gap and item boxes created below.
        BoxElement box = CreateBox(GetBounds(), !IsFlowEnabled);
        LayoutNode layout = new LayoutNode(box);
        // Runs before sorting, so entries it moves into a group are not sorted as separate items.
        GroupOverlapping();

        // Empty means nothing has been placed yet, so the first item never gets a gap in front of
        // it.
        RectangleF elementBoundsMax = RectangleF.Empty;
        float interval = 0;

        ElementList sorted;
        if (IsFlowEnabled)
        {
            sorted = SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        }

        foreach (ElementEntry pageElement in sorted)
        {
            if (RectangleF.Empty != elementBoundsMax)
            {
                RectangleF cur = pageElement.GetElement().GetBounds();
                // With flow on, a union whose right edge is 100 and an item starting at 120 give
                // an interval of 20; touching or overlapping items give zero or less and add no
                // gap.
                interval = (IsFlowEnabled ? cur.Left - elementBoundsMax.Right :
                    cur.Top - elementBoundsMax.Bottom);

                if (0 < interval)
                {
                    RectangleF newElementBounds;
                    if (IsFlowEnabled)
                    {
                        // The gap box starts at the far edge and spans the column's full cross
                        // extent, e.g. x 100 to 120 at the column's top and full height.
                        newElementBounds = new RectangleF(elementBoundsMax.Right, GetBounds().Top,
                            interval, GetBounds().Height);
                    }
                    else
                    {
                        newElementBounds = new RectangleF(GetBounds().Left, elementBoundsMax.Bottom,
                            GetBounds().Width, interval);
                    }

                    BoxElement element = CreateBox(newElementBounds, IsFlowEnabled);
                    // Gap boxes are marked and hidden, and they go into both the box tree and the
                    // layout, but they never become lastNode.
                    element.SetIsGap(true);
                    element.SetVisible(false);
                    LayoutNode p = new LayoutNode(element);

                    box.AddChild(element);
                    layout.AddElement((Element2)p);
                }
            }

            // The largest far edge seen so far is remembered, not only the item just placed.
            elementBoundsMax = RectangleF.Empty == elementBoundsMax ? pageElement.GetElement().GetBounds()
                : RectangleF.Union(elementBoundsMax, pageElement.GetElement().GetBounds());

            // A LayoutNode running in the same direction as the column box is wrapped in an
            // invisible box by CreateForXY; one running across it is added as is.
            if (pageElement.GetElement() is LayoutNode)
            {
                LayoutNode node = (LayoutNode)pageElement.GetElement();
                if (box.IsVertical() == node.GetBox().IsVertical())
                {
                    layout.AddElement((Element2)CreateForXY(node, box));
                }
                else
                {
                    layout.AddElement((Element2)node);
                    box.AddChild(node.GetBox());
                }
            }
            else
            {
                // Other elements go through Calculate, which may merge them into the previous
                // item's node.
                Calculate(pageElement, layout, box);
            }
        }

        layout.SetLevel(GetLevel());
        return layout;
    }

    /// <summary>
    /// Builds an invisible box over the node's bounds, hangs it under parentBox and nests the
    /// node's own box inside it, so the node sits one level deeper in both the box tree and the
    /// layout.
    /// </summary>
    private LayoutNode CreateForXY(LayoutNode node, BoxElement parentBox)
    {
        BoxElement box = CreateBox(node.GetBounds(), IsFlowEnabled);
        box.SetVisible(false);
        LayoutNode wrapper = new LayoutNode(box);
        parentBox.AddChild(box);
        wrapper.AddElement((Element2)node);
        box.AddChild(node.GetBox());
        return wrapper;
    }

    /// <summary>
    /// For each entry that is not already a LayoutNode, this collects candidates through
    /// LayoutColumns when flow is on or LayoutRight otherwise, and keeps only those aligned with
    /// the entry. It then moves them into the entry if that entry is an ElementGroup; entries of
    /// other kinds leave their neighbours in place.
    /// </summary>
    private void GroupOverlapping()
    {
        foreach (ElementEntry entry in this)
        {
            if (entry.GetElement() is LayoutNode)
            {
                continue;
            }

            ElementList neighbours;
            if (IsFlowEnabled)
            {
                neighbours = LayoutColumns(entry, 0.5f, 0f);
            }
            else
            {
                neighbours = LayoutRight(entry, 0f, 0.5f);
            }

            neighbours.Assign(FilterAligned(entry, IsFlowEnabled, neighbours));
            if (neighbours.IsEmpty())
            {
                continue;
            }

            ElementGroup group = entry.GetElement() as ElementGroup;
            if (group == null)
            {
                continue;
            }

            foreach (ElementEntry neighbour in neighbours)
            {
                group.AddElement(neighbour.GetElement());
                neighbour.RemoveFromParent();
            }
        }
    }

    /// <summary>
    /// Returns a new list of the candidates aligned with the entry, vertically when the flag is set
    /// and horizontally otherwise; the input list is not changed, and an empty input gives an empty
    /// result.
    /// </summary>
    private static ElementList FilterAligned(ElementEntry entry, bool vertical, ElementList candidates)
    {
        ElementList result = new ElementList();
        foreach (ElementEntry candidate in candidates)
        {
            bool aligned = vertical
                ? MeasureHelper.IsAlignedVertically(candidate.GetElement(), entry.GetElement())
                : MeasureHelper.IsAlignedHorizontally(candidate.GetElement(), entry.GetElement());
            if (aligned)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Stretches a copy of the rectangle across the column's cross axis. With flow off, unit
    /// (50,30,40,20) in a column at x 10 with width 200 becomes (10,30,200,20); with flow on, the
    /// height and top come from the column instead.
    /// </summary>
    private RectangleF AlignToBounds(RectangleF unit)
    {
        if (!IsFlowEnabled)
        {
            unit.Width = GetBounds().Width;
            unit.Location = new PointF(GetBounds().Location.X, unit.Location.Y);
        }
        else
        {
            unit.Height = GetBounds().Height;
            unit.Location = new PointF(unit.Location.X, GetBounds().Location.Y);
        }
        return unit;
    }

    /// <summary>
    /// Flattens the layouter into pieces, adds ChildMerger's merged results to the same collection,
    /// sorts it, and copies every resulting element into yBlock in that order.
    /// </summary>
    private void CreateBlock(PageLayouter kuang, ElementGroup yBlock)
    {
        ArrayList kuangYFillterList = ElementFlattener.Flatten(kuang, false);
        ChildCollection kuangXblovkList = new ChildCollection();

        foreach (PageLayouter yFillter in kuangYFillterList)
        {
            ((ElementGroup)kuangXblovkList).AddElement((Element2)yFillter);
        }

        ChildMerger tempList = new ChildMerger(kuangXblovkList);

        kuangXblovkList.AddRange(tempList.GetMerged());
        ChildSorter.Sort(kuangXblovkList);

        foreach (ElementEntry xFillter in kuangXblovkList)
        {
            yBlock.AddElement(xFillter.GetElement());
        }
    }

    /// <summary>
    /// Measures horizontal overlap by moving filterBlock into containsfilterBlock's vertical span
    /// before intersecting. For example, (0,0,100,50) and (80,200,40,10) give (80,0,40,50), an
    /// overlap width of 20; disjoint spans give an empty intersection and width 0.
    /// </summary>
    private static float Calculate(RectangleF containsfilterBlock, RectangleF filterBlock)
    {
        return RectangleF.Intersect(containsfilterBlock, new RectangleF(filterBlock.X, containsfilterBlock.Y,
            filterBlock.Width, containsfilterBlock.Height)).Width;
    }

    /// <summary>
    /// Places one entry that is not a LayoutNode: it either merges the entry into the previous
    /// node, or builds a new invisible node sized to the column's cross axis, fills it according to
    /// the entry's type and appends it to the layout.
    /// </summary>
    private void Calculate(ElementEntry inderickElement, LayoutNode layout, BoxElement parentBox)
    {
        // A PageLayouter whose horizontal overlap with the previous node is above 1 is folded in;
        // with the 20 from the example above it merges, and with 1 or less it gets its own node.
        if (lastNode != null && inderickElement.GetElement() is PageLayouter
            && Calculate(lastNode.GetBounds(), inderickElement.GetElement().GetBounds()) > 1f)
        {
            // Only the children move; the PageLayouter itself is dropped and lastNode is
            // unchanged, so a run of overlapping layouters all merge into one node.
            foreach (ElementEntry child in inderickElement.GetElement())
            {
                lastNode.AddElement(child.GetElement());
            }
            return;
        }

        RectangleF bounds = AlignToBounds(inderickElement.GetElement().GetBounds());
        BoxElement box = CreateBox(bounds, IsFlowEnabled);
        box.SetVisible(false);
        LayoutNode node = new LayoutNode(box);
        parentBox.AddChild(box);

        if (inderickElement.GetElement() is PageLayouter)
        {
            PageLayouter layouter = (PageLayouter)inderickElement.GetElement();
            CreateBlock(layouter, (ElementGroup)node);
        }
        else if (inderickElement.GetElement() is ColumnLayout)
        {
            // A nested column is rebuilt as a flow-enabled ColumnLayout at the original's level,
            // with its PageLayouter children expanded through CreateBlock.
            ColumnLayout column = new ColumnLayout(true);
            column.SetLevel(inderickElement.GetElement().GetLevel());

            foreach (ElementEntry child in inderickElement.GetElement())
            {
                PageLayouter inderickGroup = child.GetElement() as PageLayouter;
                if (inderickGroup != null)
                {
                    CreateBlock(inderickGroup, (ElementGroup)column);
                }
                else
                {
                    ((ElementGroup)column).AddElement(child.GetElement());
                }
            }
            // Added once, after every child has been placed in the column.
            node.AddElement((Element2)column);
        }
        else
        {
            node.AddElement(inderickElement.GetElement());
        }

        layout.AddElement((Element2)node);
        // Only nodes built here update lastNode, so the overlap test always compares against the
        // last item this method created, skipping any gap boxes or LayoutNode children placed in
        // between.
        lastNode = node;
    }

    /// <summary>
    /// Splits the bounds into four parts and passes them to BoxElement in the order 3, 0, 1, 2,
    /// together with the direction flag.
    /// </summary>
    private static BoxElement CreateBox(RectangleF bounds, bool vertical)
    {
        RectanglePart[] parts = new RectangleSplitter(bounds).Split();
        return new BoxElement(parts[3], parts[0], parts[1], parts[2], vertical);
    }

    internal bool IsFlowEnabled { get { return keepFlow; } }

    internal override void Draw(IPageCanvas canvas)
    {
        base.Draw(canvas);
        OutlinePainter.DrawOutline(canvas, GetBounds(), OutlinePainter.ColumnStyle);
    }

    /// <summary>
    /// Returns false when flow is off or there are no children; otherwise it returns true as soon
    /// as one child's aspect ratio is below 1.3.
    /// </summary>
    internal bool HasNarrowItem()
    {
        bool result = false;
        if (!IsFlowEnabled)
        {
            return result;
        }

        foreach (ElementEntry entry in this)
        {
            if (MeasureHelper.AspectRatio(entry.GetElement()) < 1.3f)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns false when flow is off; otherwise it returns true unless some child's aspect ratio
    /// exceeds 1.3, so an empty column, or one whose items all sit at or below 1.3, gives true.
    /// </summary>
    internal bool HasWideItem()
    {
        bool result = true;
        if (!IsFlowEnabled)
        {
            result = false;
            return result;
        }

        foreach (ElementEntry entry in this)
        {
            if (MeasureHelper.AspectRatio(entry.GetElement()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal ChildCollection Children
    {
        get { return children; }
        set { children = value; }
    }

    private bool keepFlow;
    private ChildCollection children;
    private LayoutNode lastNode;
}
