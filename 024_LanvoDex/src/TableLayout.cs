/*
 * Turns this container's page elements into a tree of LayoutGroup and LayoutFrame objects laid out
 * along one axis: left to right when Enabled, top to bottom otherwise. BuildLayout first folds
 * overlapping neighbours into their container elements. It then walks the remaining entries in
 * axis order, adds unbordered spacer frames for gaps, and attaches each entry through AddElement,
 * WrapGroup or directly, depending on whether it is already a group and how its frame is oriented.
 * AddElement keeps lastGroup between calls, so an overlapping ColumnLayout can join the previous
 * group.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class TableLayout : ContainerElement
{
    internal TableLayout(bool enabled)
    {
        this.enabled = enabled;
    }

    internal bool Enabled
    {
        get { return enabled; }
    }

    internal ElementCollection Elements
    {
        get { return elementStore; }
        set { elementStore = value; }
    }

    internal LayoutGroup BuildLayout()
    {
        PrepareLayout();
        // The outer frame gets the inverted flag, while child, spacer and wrapper frames made
        // below pass Enabled as it is.
        LayoutFrame frame = CreateFrame(GetBounds(), !Enabled);
        LayoutGroup group = new LayoutGroup(frame);
        // Merging runs before sorting, so the sort sees the collection after overlapping entries
        // have been moved into their containers and detached.
        MergeOverlapping();
        // Empty stands for "no previous element", so the first entry never produces a spacer.
        RectangleF previous = RectangleF.Empty;

        ElementCollection2 sorted = Enabled
            ? SortBy(PageElementSortDimensionEnum.Left, false)
            : SortBy(PageElementSortDimensionEnum.Top, false);

        foreach (ElementEntry entry in sorted)
        {
            if (previous != RectangleF.Empty)
            {
                // Example for a horizontal table: previous.Right = 100 and next Left = 130 give
                // gap 30, so the spacer spans x 100..130 over the table's full height. Touching or
                // overlapping elements (gap ≤ 0) get no spacer.
                float gap = Enabled
                    ? entry.GetElement().GetBounds().Left - previous.Right
                    : entry.GetElement().GetBounds().Top - previous.Bottom;

                if (gap > 0f)
                {
                    RectangleF bounds = GetBounds();
                    RectangleF spacerBounds = Enabled
                        ? new RectangleF(previous.Right, bounds.Top, gap, bounds.Height)
                        : new RectangleF(bounds.Left, previous.Bottom, bounds.Width, gap);

                    LayoutFrame spacerFrame = CreateFrame(spacerBounds, Enabled);
                    spacerFrame.SetSpacer(true);
                    spacerFrame.SetBordered(false);
                    LayoutGroup spacer = new LayoutGroup(spacerFrame);
                    frame.AddChild(spacerFrame);
                    group.Add(spacer);
                }
            }

            // The gap is measured from the last entry in sort order, not from the farthest edge
            // seen so far.
            previous = entry.GetElement().GetBounds();

            LayoutGroup child = entry.GetElement() as LayoutGroup;
            if (child == null)
            {
                AddElement(entry, group, frame);
            }
            else if (frame.IsHorizontal() == child.GetFrame().IsHorizontal())
            {
                // A group with the same orientation as this frame is nested inside an unbordered
                // wrapper frame.
                group.Add(WrapGroup(child, frame));
            }
            else
            {
                // A group with the other orientation keeps its own frame, which is attached
                // directly.
                group.Add(child);
                frame.AddChild(child.GetFrame());
            }
        }

        group.SetStyle(GetStyle());
        return group;
    }

    private LayoutGroup WrapGroup(LayoutGroup inner, LayoutFrame parentFrame)
    {
        // The wrapper frame covers exactly the inner group's bounds and is registered with the
        // parent frame before the inner frame is added to it.
        LayoutFrame frame = CreateFrame(inner.GetBounds(), Enabled);
        frame.SetBordered(false);
        LayoutGroup wrapper = new LayoutGroup(frame);
        parentFrame.AddChild(frame);
        wrapper.Add(inner);
        frame.AddChild(inner.GetFrame());
        return wrapper;
    }

    private void MergeOverlapping()
    {
        foreach (ElementEntry entry in this)
        {
            if (entry.GetElement() is LayoutGroup)
            {
                continue;
            }

            // The overlap search runs along the layout axis; groups are skipped and never absorb
            // neighbours.
            ElementCollection2 overlapping = Enabled
                ? CollectHorizontalOverlaps(entry, 0.5f, 0f)
                : CollectVerticalOverlaps(entry, 0f, 0.5f);
            // Only candidates right of (horizontal) or below (vertical) the entry survive, so each
            // pair merges into the earlier element only.
            overlapping.ReplaceWith(Filter(entry, Enabled, overlapping));

            if (overlapping.IsEmpty())
            {
                continue;
            }

            ContainerElement container = entry.GetElement() as ContainerElement;
            // An entry that is not a container leaves its overlapping neighbours in place.
            if (container == null)
            {
                continue;
            }

            foreach (ElementEntry item in overlapping)
            {
                container.Add(item.GetElement());
                // Each absorbed element is detached from this table once it has been added to the
                // container.
                item.Detach();
            }
        }
    }

    private static ElementCollection2 Filter(ElementEntry target, bool horizontal, ElementCollection2 candidates)
    {
        ElementCollection2 result = new ElementCollection2();
        foreach (ElementEntry candidate in candidates)
        {
            bool matches = horizontal
                ? GeometryHelper.IsRightOf(candidate.GetElement(), target.GetElement())
                : GeometryHelper.IsBelow(candidate.GetElement(), target.GetElement());
            if (matches)
            {
                result.Add(candidate);
            }
        }

        return result;
    }

    private RectangleF StretchToBounds(RectangleF bounds)
    {
        // Keeps the element's extent along the axis and stretches it across the table, e.g. table
        // top 50 and height 400 turn (10,80,30,20) into (10,50,30,400).
        if (Enabled)
        {
            bounds.Height = GetBounds().Height;
            bounds.Location = new PointF(bounds.Location.X, GetBounds().Location.Y);
        }
        else
        {
            bounds.Width = GetBounds().Width;
            bounds.Location = new PointF(GetBounds().Location.X, bounds.Location.Y);
        }

        return bounds;
    }

    private void CollectColumns(ColumnLayout column, ContainerElement target)
    {
        // The collected columns are sorted and normalized as a temporary collection, and only then
        // copied into target in that order.
        ArrayList columns = ElementCollector.Collect(column, false);
        ElementCollection collection = new ElementCollection();
        foreach (ColumnLayout item in columns)
        {
            ((ContainerElement)collection).Add(item);
        }

        ElementSorter sorter = new ElementSorter(collection);
        collection.ApplyOrder(sorter.GetOrder());
        LayoutNormalizer.Normalize(collection);

        foreach (ElementEntry entry in collection)
        {
            target.Add(entry.GetElement());
        }
    }

    private static float OverlapWidth(RectangleF first, RectangleF second)
    {
        // Moves second into first's vertical band so that only horizontal overlap counts, e.g. x
        // 0..100 and x 80..150 give 20. Disjoint ranges give width 0.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void AddElement(ElementEntry entry, LayoutGroup parent, LayoutFrame parentFrame)
    {
        // lastGroup carries over from the previous call; a column overlapping it by more than 1
        // unit donates its children to that group instead of getting a frame.
        if (lastGroup != null && entry.GetElement() is ColumnLayout)
        {
            float overlap = OverlapWidth(lastGroup.GetBounds(), entry.GetElement().GetBounds());
            if (overlap > 1f)
            {
                foreach (ElementEntry item in entry.GetElement())
                {
                    lastGroup.Add(item.GetElement());
                }

                return;
            }
        }

        // Each new group's frame spans the table's full cross dimension.
        RectangleF bounds = StretchToBounds(entry.GetElement().GetBounds());
        LayoutFrame frame = CreateFrame(bounds, Enabled);
        frame.SetBordered(false);
        LayoutGroup group = new LayoutGroup(frame);
        parentFrame.AddChild(frame);

        if (entry.GetElement() is ColumnLayout)
        {
            ColumnLayout column = (ColumnLayout)entry.GetElement();
            CollectColumns(column, group);
        }
        else if (entry.GetElement() is TableLayout)
        {
            // A nested table is rebuilt as a horizontal table with the same style, and its columns
            // are flattened through CollectColumns.
            TableLayout table = new TableLayout(true);
            table.SetStyle(entry.GetElement().GetStyle());
            foreach (ElementEntry item in entry.GetElement())
            {
                ColumnLayout column = item.GetElement() as ColumnLayout;
                if (column != null)
                {
                    CollectColumns(column, table);
                }
                else
                {
                    table.Add(item.GetElement());
                }

                group.Add(table);
            }
        }
        else
        {
            group.Add(entry.GetElement());
        }

        parent.Add(group);
        // lastGroup changes only when a new group is created; merged columns leave it as it was.
        lastGroup = group;
    }

    private static LayoutFrame CreateFrame(RectangleF bounds, bool horizontal)
    {
        OutlineEdge[] edges = new RectangleOutline(bounds).GetEdges();
        // The outline's last edge is passed first, followed by the other three in order.
        return new LayoutFrame(edges[3], edges[0], edges[1], edges[2], horizontal);
    }

    internal override void ApplyLayout(GraphicsState graphics)
    {
        // The table outline is drawn after the base layout, so it appears on top.
        base.ApplyLayout(graphics);
        BoundsRenderer.DrawBounds(graphics, GetBounds(), BoundsRenderer.TableColor);
    }

    internal bool IsCompact()
    {
        // True only when Enabled and at least one child's aspect ratio is below 1.3. An empty
        // table gives false.
        bool result = false;
        if (Enabled)
        {
            foreach (ElementEntry entry in this)
            {
                if (GeometryHelper.GetAspectRatio(entry.GetElement()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    internal bool IsExpanded()
    {
        // An Enabled table with no children gives true. A ratio of exactly 1.3 neither makes a
        // table compact nor blocks expansion.
        bool result = true;
        if (!Enabled)
        {
            return false;
        }

        foreach (ElementEntry entry in this)
        {
            if (GeometryHelper.GetAspectRatio(entry.GetElement()) > 1.3f)
            {
                result = false;
                break;
            }
        }

        return result;
    }
}
