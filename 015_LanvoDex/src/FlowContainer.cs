/// <summary>
/// Turns a run of page elements into a tree of layout regions along one flow direction, chosen at
/// construction: horizontal flow orders children by left edge, vertical flow by top edge.
/// RecalculateArea is the entry point. It first pulls aligned neighbours into element groups, then
/// walks the sorted children, inserting gap regions between separated ones and giving each child
/// its own sub-region through AddEntry or WrapElement. AddEntry keeps the lastWrapper field between
/// calls, so a container that overlaps the previous column is merged into it rather than getting a
/// new region. The other members answer orientation and shape queries and hold an attached text
/// layout.
/// </summary>
internal class FlowContainer : ElementGroup
{
    /// <summary>
    /// Flow direction fixed by the constructor; ResolveAnchor returns it, and every region
    /// orientation below is derived from it.
    /// </summary>
    private bool horizontal;
    private TextLayout document;
    /// <summary>
    /// Wrapper made by the latest AddEntry call that created a region; AddEntry checks it to merge
    /// horizontally overlapping containers. It is null until the first such call.
    /// </summary>
    private LayoutElementWrapper lastWrapper;

    internal FlowContainer(bool isHorizontal)
    {
        horizontal = isHorizontal;
    }

    /// <summary>
    /// Builds and returns the wrapper tree for this container. The root region gets the opposite
    /// orientation to the flow, while gap and child regions get the flow orientation.
    /// AbsorbNeighbors runs before sorting, so the neighbours it detaches are already moved when
    /// the children are ordered.
    /// </summary>
    internal LayoutElementWrapper RecalculateArea()
    {
        PruneEmptyGroups();
        LayoutRegion region = CreateRegion(Bounds(), !ResolveAnchor());
        LayoutElementWrapper wrapper = new LayoutElementWrapper(region);
        AbsorbNeighbors();
        System.Drawing.RectangleF previous = System.Drawing.RectangleF.Empty;
        LayoutEntryList sorted;
        if (ResolveAnchor())
        {
            sorted = SortSelection(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = SortSelection(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        }
        foreach (LayoutEntry entry in sorted)
        {
            // Empty marks the first entry, which has no predecessor and so no gap.
            if (previous != System.Drawing.RectangleF.Empty)
            {
                float gap;
                if (ResolveAnchor())
                {
                    gap = entry.Node().Bounds().Left - previous.Right;
                }
                else
                {
                    gap = entry.Node().Bounds().Top - previous.Bottom;
                }
                // The gap is measured along the flow axis. For example, a previous right edge of
                // 40 and a next left edge of 55 give a 15-wide gap region spanning the container's
                // full height. Touching or overlapping entries give zero or less and add nothing.
                if (gap > 0f)
                {
                    System.Drawing.RectangleF gapBounds;
                    if (ResolveAnchor())
                    {
                        gapBounds = new System.Drawing.RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height);
                    }
                    else
                    {
                        gapBounds = new System.Drawing.RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
                    }
                    LayoutRegion gapRegion = CreateRegion(gapBounds, ResolveAnchor());
                    gapRegion.SetIsGap(true);
                    gapRegion.SetIsRoot(false);
                    LayoutElementWrapper gapWrapper = new LayoutElementWrapper(gapRegion);
                    region.AddChild(gapRegion);
                    wrapper.AddElement(gapWrapper);
                }
            }
            previous = entry.Node().Bounds();
            LayoutElementWrapper child = entry.Node() as LayoutElementWrapper;
            // Plain entries get a fresh region from AddEntry. Existing wrappers are wrapped again
            // when their source shares the root region's orientation, and are otherwise attached
            // directly.
            if (child == null)
            {
                this.AddEntry(entry, wrapper, region);
            }
            else if (region.IsHorizontal() == child.Source().IsHorizontal())
            {
                wrapper.AddElement(this.WrapElement(child, region));
            }
            else
            {
                wrapper.AddElement(child);
                region.AddChild(child.Source());
            }
        }
        // The result takes this container's parent, not this container itself.
        wrapper.Parent(Parent());
        return wrapper;
    }

    /// <summary>
    /// Puts an existing wrapper inside a new non-root region of the flow orientation, sized to the
    /// wrapper's bounds. The new region is linked under parentRegion, and the wrapper's source
    /// region is linked under the new one.
    /// </summary>
    private LayoutElementWrapper WrapElement(LayoutElementWrapper element, LayoutRegion parentRegion)
    {
        LayoutRegion region = CreateRegion(element.Bounds(), ResolveAnchor());
        region.SetIsRoot(false);
        LayoutElementWrapper wrapper = new LayoutElementWrapper(region);
        parentRegion.AddChild(region);
        wrapper.AddElement(element);
        region.AddChild(element.Source());
        return wrapper;
    }

    /// <summary>
    /// Moves aligned neighbouring elements into each child that is an ElementGroup. Horizontal flow
    /// looks in columns around the entry and vertical flow looks to its right; FilterAligned then
    /// keeps only candidates that overlap on the matching axis. Wrappers and non-group children are
    /// skipped.
    /// </summary>
    private void AbsorbNeighbors()
    {
        foreach (LayoutEntry entry in this)
        {
            if (entry.Node() is LayoutElementWrapper)
            {
                continue;
            }
            LayoutEntryList neighbors;
            if (ResolveAnchor())
            {
                neighbors = SelectColumnsAround(entry, 0.5f, 0f);
            }
            else
            {
                neighbors = SelectRightOfCell(entry, 0f, 0.5f);
            }
            neighbors.ReplaceWith(FilterAligned(entry, ResolveAnchor(), neighbors));
            if (neighbors.IsEmpty())
            {
                continue;
            }
            ElementGroup group = entry.Node() as ElementGroup;
            if (group == null)
            {
                continue;
            }
            foreach (LayoutEntry neighbor in neighbors)
            {
                // Each neighbour is added to the group and then detached from where it was.
                group.AddElement(neighbor.Node());
                neighbor.Detach();
            }
        }
    }

    /// <summary>
    /// Returns a new list and leaves candidates unchanged; when no candidate overlaps, the list is
    /// empty.
    /// </summary>
    private static LayoutEntryList FilterAligned(LayoutEntry entry, bool isHorizontal, LayoutEntryList candidates)
    {
        LayoutEntryList result = new LayoutEntryList();
        foreach (LayoutEntry candidate in candidates)
        {
            bool aligned;
            if (isHorizontal)
            {
                aligned = Geometry2.OverlapsHorizontally(candidate.Node(), entry.Node());
            }
            else
            {
                aligned = Geometry2.OverlapsVertically(candidate.Node(), entry.Node());
            }
            if (aligned)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Extends rect across the container's cross axis. Example: with container (0,0,100,200) and
    /// rect (10,50,20,30), horizontal flow gives (10,0,20,200) and vertical flow gives
    /// (0,50,100,30). RectangleF is a struct, so the caller's value is not changed.
    /// </summary>
    private System.Drawing.RectangleF StretchToBounds(System.Drawing.RectangleF rect)
    {
        if (ResolveAnchor())
        {
            rect.Height = Bounds().Height;
            rect.Location = new System.Drawing.PointF(rect.Location.X, Bounds().Location.Y);
        }
        else
        {
            rect.Width = Bounds().Width;
            rect.Location = new System.Drawing.PointF(Bounds().Location.X, rect.Location.Y);
        }
        return rect;
    }

    /// <summary>
    /// Splits the container with Grouper.Split and builds tiles from the parts in a fresh
    /// TextLayout. It then replaces the layout's items with those tiles, arranges them, and adds
    /// each arranged node to target.
    /// </summary>
    private void RegroupColumns(ElementContainer2 container, ElementGroup target)
    {
        System.Collections.ArrayList parts = Grouper.Split(container, false);
        TextLayout layout = new TextLayout();
        foreach (ElementContainer2 part in parts)
        {
            layout.AddElement(part);
        }
        TileBuilder builder = new TileBuilder(layout);
        layout.CopyItemsFrom(builder.Tiles());
        LayoutUtil.Arrange(layout);
        foreach (LayoutEntry entry in layout)
        {
            target.AddElement(entry.Node());
        }
    }

    /// <summary>
    /// Horizontal overlap of the two rectangles, ignoring vertical position by moving second onto
    /// first's vertical span. Example: first spans x 0..50 and second spans x 40..100, giving 10;
    /// disjoint spans give 0.
    /// </summary>
    private static float OverlapWidth(System.Drawing.RectangleF first, System.Drawing.RectangleF second)
    {
        return System.Drawing.RectangleF.Intersect(first, new System.Drawing.RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddEntry(LayoutEntry entry, LayoutElementWrapper parentWrapper, LayoutRegion parentRegion)
    {
        // A container that overlaps the previous wrapper by more than one unit is treated as a
        // continuation: its children join that wrapper and no region is created.
        if (lastWrapper != null && entry.Node() is ElementContainer2)
        {
            float overlap = OverlapWidth(lastWrapper.Bounds(), entry.Node().Bounds());
            if (overlap > 1f)
            {
                foreach (LayoutEntry child in entry.Node())
                {
                    lastWrapper.AddElement(child.Node());
                }
                return;
            }
        }
        // New regions are stretched across the whole container, so sibling regions line up on the
        // cross axis.
        System.Drawing.RectangleF bounds = StretchToBounds(entry.Node().Bounds());
        LayoutRegion region = CreateRegion(bounds, ResolveAnchor());
        region.SetIsRoot(false);
        LayoutElementWrapper wrapper = new LayoutElementWrapper(region);
        parentRegion.AddChild(region);
        if (entry.Node() is ElementContainer2)
        {
            ElementContainer2 container = (ElementContainer2)entry.Node();
            this.RegroupColumns(container, wrapper);
        }
        else if (entry.Node() is FlowContainer)
        {
            // A nested flow container is rebuilt as a new horizontal flow with the same parent.
            // Its container children are regrouped into columns, and the rest are copied as they
            // are.
            FlowContainer flow = new FlowContainer(true);
            flow.Parent(entry.Node().Parent());
            foreach (LayoutEntry child in entry.Node())
            {
                ElementContainer2 container = child.Node() as ElementContainer2;
                if (container == null)
                {
                    flow.AddElement(child.Node());
                }
                else
                {
                    this.RegroupColumns(container, flow);
                }
                wrapper.AddElement(flow);
            }
        }
        else
        {
            wrapper.AddElement(entry.Node());
        }
        parentWrapper.AddElement(wrapper);
        lastWrapper = wrapper;
    }

    /// <summary>
    /// Passes the four corners from RectBoxBuilder to LayoutRegion with the last corner first,
    /// followed by the first three in order.
    /// </summary>
    private static LayoutRegion CreateRegion(System.Drawing.RectangleF bounds, bool isHorizontal)
    {
        LayoutContext[] corners = new RectBoxBuilder(bounds).Corners();
        return new LayoutRegion(corners[3], corners[0], corners[1], corners[2], isHorizontal);
    }

    internal bool ResolveAnchor()
    {
        return horizontal;
    }

    internal override void Attach(PageDocument target)
    {
        base.Attach(target);
        // After the base attach, the container's bounds are marked in the target as a flow region.
        RegionMarker.Mark(target, Bounds(), RegionMarker.Flow);
    }

    /// <summary>
    /// True only for horizontal flow when at least one child's aspect ratio is below 1.3. Vertical
    /// flow and empty containers give false.
    /// </summary>
    internal bool RecalculateCenter()
    {
        bool result = false;
        if (ResolveAnchor())
        {
            foreach (LayoutEntry entry in this)
            {
                if (Geometry2.AspectRatio(entry.Node()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True for horizontal flow when no child's aspect ratio exceeds 1.3, including an empty
    /// container. A single child at 1.5 makes it false, and vertical flow gives false.
    /// </summary>
    internal bool RecalculateHeight()
    {
        if (!ResolveAnchor())
        {
            return false;
        }
        bool result = true;
        foreach (LayoutEntry entry in this)
        {
            if (Geometry2.AspectRatio(entry.Node()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns whatever SetDocument last stored, or null if it was never called.
    /// </summary>
    internal TextLayout Recalculate()
    {
        return document;
    }

    internal void SetDocument(TextLayout value)
    {
        document = value;
    }
}
