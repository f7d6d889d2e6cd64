/*
 * Lays out the container's children as a sequence of frames along one axis: left to right by Left
 * when flow is enabled, otherwise top to bottom by Top. LayoutLines calls Prepare, builds a root
 * frame, and lets MergeNeighbours fold overlapping neighbours into container elements before the
 * sorted pass. Each positive gap becomes an invisible spacer frame, nested FrameGroups are
 * attached directly or wrapped, and all other entries go through PlaceEntry. PlaceEntry stretches
 * each entry across the container and splits its paragraphs.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class LineLayouter : ElementContainer
{
    /// <summary>
    /// This is set once in the constructor. True lays lines out horizontally and false vertically,
    /// and both size checks examine items only when it is true.
    /// </summary>
    private bool isFlowEnabled;
    private ItemList collection;
    /// <summary>
    /// This holds the last group that PlaceEntry created. A later paragraph that overlaps it
    /// horizontally joins it instead of getting a frame of its own. It is not cleared when
    /// LayoutLines starts.
    /// </summary>
    private FrameGroup lastGroup;

    internal LineLayouter(bool isFlowEnabled)
    {
        this.isFlowEnabled = isFlowEnabled;
    }

    internal FrameGroup LayoutLines()
    {
        this.Prepare();
        // The root frame's orientation flag is the inverse of IsFlowEnabled, while child frames
        // receive IsFlowEnabled itself.
        Frame frame = CreateFrame(this.Bounds(), !this.IsFlowEnabled);
        FrameGroup result = new FrameGroup(frame);
        this.MergeNeighbours();
        RectangleF rect = RectangleF.Empty;
        EntryList lines;
        if (this.IsFlowEnabled)
        {
            lines = base.Sorted(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            lines = base.Sorted(PageElementSortDimensionEnum.Top, false);
        }
        foreach (LayoutEntry entry in lines)
        {
            if (rect != RectangleF.Empty)
            {
                float gap;
                if (this.IsFlowEnabled)
                {
                    gap = entry.Element().Bounds().Left - rect.Right;
                }
                else
                {
                    gap = entry.Element().Bounds().Top - rect.Bottom;
                }
                // Touching or overlapping entries, with a gap of zero or less, get no spacer. In
                // flow mode, a previous Right of 100 and a next Left of 130 give a gap of 30 and a
                // spacer at X 100, 30 wide, spanning the container's full height.
                if (gap > 0f)
                {
                    RectangleF space;
                    if (this.IsFlowEnabled)
                    {
                        RectangleF bounds = this.Bounds();
                        space = new RectangleF(rect.Right, bounds.Top, gap, bounds.Height);
                    }
                    else
                    {
                        RectangleF bounds = this.Bounds();
                        space = new RectangleF(bounds.Left, rect.Bottom, bounds.Width, gap);
                    }
                    Frame spacer = CreateFrame(space, this.IsFlowEnabled);
                    // The spacer is forced horizontal whatever CreateFrame gave it, and it is
                    // hidden so that it only reserves space.
                    spacer.SetHorizontal(true);
                    spacer.SetVisible(false);
                    FrameGroup spacerGroup = new FrameGroup(spacer);
                    frame.Add(spacer);
                    result.Add((ElementBase)spacerGroup);
                }
            }
            // The bounds are recorded before the type branches, so the next gap is measured from
            // this entry whatever its kind.
            rect = entry.Element().Bounds();
            if ((object)entry.Element() is FrameGroup)
            {
                FrameGroup group = (FrameGroup)(object)entry.Element();
                // A group with the root's orientation gets an extra invisible frame through
                // WrapGroup. A group of the other orientation is added as it is, and its frame is
                // attached straight to the root.
                if (frame.IsHorizontal() == group.Frame().IsHorizontal())
                {
                    result.Add((ElementBase)this.WrapGroup(group, frame));
                }
                else
                {
                    result.Add((ElementBase)group);
                    frame.Add(group.Frame());
                }
            }
            else
            {
                this.PlaceEntry(entry, result, frame);
            }
        }
        result.SetStyle(this.Style());
        return result;
    }

    /// <summary>
    /// Builds an invisible frame matching the group's bounds, hangs it under parent, and nests both
    /// the group and its frame inside it.
    /// </summary>
    private FrameGroup WrapGroup(FrameGroup group, Frame parent)
    {
        Frame frame = CreateFrame(group.Bounds(), this.IsFlowEnabled);
        frame.SetVisible(false);
        FrameGroup wrapper = new FrameGroup(frame);
        parent.Add(frame);
        wrapper.Add((ElementBase)group);
        frame.Add(group.Frame());
        return wrapper;
    }

    private void MergeNeighbours()
    {
        foreach (LayoutEntry entry in this)
        {
            if ((object)entry.Element() is FrameGroup)
            {
                continue;
            }
            EntryList neighbours;
            if (this.IsFlowEnabled)
            {
                neighbours = this.NeighboursAfter(entry, 0.5f, 0f);
            }
            else
            {
                neighbours = this.NeighboursBelow(entry, 0f, 0.5f);
            }
            // Only neighbours that overlap the entry on the cross axis are kept: vertically in
            // flow mode, horizontally otherwise.
            neighbours.SetItems(FilterAligned(entry, this.IsFlowEnabled, neighbours));
            if (neighbours.IsEmpty())
            {
                continue;
            }
            ElementContainer container = (object)entry.Element() as ElementContainer;
            if (container == null)
            {
                continue;
            }
            foreach (LayoutEntry neighbour in neighbours)
            {
                container.Add(neighbour.Element());
                // Each neighbour that is absorbed is detached, so it no longer stands as its own
                // entry here.
                neighbour.Detach();
            }
        }
    }

    private static EntryList FilterAligned(LayoutEntry entry, bool isFlow, EntryList candidates)
    {
        EntryList result = new EntryList();
        foreach (LayoutEntry candidate in candidates)
        {
            bool aligned;
            if (isFlow)
            {
                aligned = ElementMetrics.OverlapsVertically(candidate.Element(), entry.Element());
            }
            else
            {
                aligned = ElementMetrics.OverlapsHorizontally(candidate.Element(), entry.Element());
            }
            if (aligned)
            {
                result.Add(candidate);
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps the position and size along the layout axis but spans the container on the cross axis.
    /// For a container of (0,0,500,800) and a rect of (10,50,100,20), no flow gives (0,50,500,20)
    /// and flow gives (10,0,100,800).
    /// </summary>
    private RectangleF StretchToBounds(RectangleF rect)
    {
        if (this.IsFlowEnabled)
        {
            RectangleF bounds = this.Bounds();
            rect.Height = bounds.Height;
            rect.Location = new PointF(rect.Location.X, this.Bounds().Location.Y);
            return rect;
        }
        RectangleF max = this.Bounds();
        rect.Width = max.Width;
        rect.Location = new PointF(this.Bounds().Location.X, rect.Location.Y);
        return rect;
    }

    /// <summary>
    /// Splits the paragraph with ParagraphSplitter and arranges the parts with LayoutHelper2,
    /// inside bounds taken from a ContentWrapper over them. It then moves the arranged elements
    /// into target in order.
    /// </summary>
    private void SplitInto(ParagraphBlock paragraph, ElementContainer target)
    {
        ArrayList parts = ParagraphSplitter.Split(paragraph, false);
        ItemList items = new ItemList();
        foreach (ParagraphBlock part in parts)
        {
            ((ElementContainer)items).Add((ElementBase)part);
        }
        ContentWrapper wrapper = new ContentWrapper(items);
        items.SetBounds(wrapper.Bounds());
        LayoutHelper2.Arrange(items);
        foreach (LayoutEntry entry in items)
        {
            target.Add(entry.Element());
        }
    }

    private static float OverlapWidth(RectangleF rect, RectangleF other)
    {
        // Projects other onto rect's vertical span, so only horizontal overlap counts. For
        // example, X ranges of 0–100 and 80–200 give 20, and disjoint ranges give 0.
        return RectangleF.Intersect(rect, new RectangleF(other.X, rect.Y, other.Width, rect.Height)).Width;
    }

    private void PlaceEntry(LayoutEntry entry, FrameGroup target, Frame frame)
    {
        // Only a paragraph can merge into the previous group, and only with more than one unit of
        // horizontal overlap. This path returns early and leaves lastGroup unchanged.
        if (this.lastGroup != null && (object)entry.Element() is ParagraphBlock)
        {
            float overlap = OverlapWidth(this.lastGroup.Bounds(), entry.Element().Bounds());
            if (overlap > 1f)
            {
                foreach (LayoutEntry item in entry.Element())
                {
                    this.lastGroup.Add(item.Element());
                }
                return;
            }
        }
        RectangleF rect = this.StretchToBounds(entry.Element().Bounds());
        Frame child = CreateFrame(rect, this.IsFlowEnabled);
        child.SetVisible(false);
        FrameGroup group = new FrameGroup(child);
        frame.Add(child);
        if ((object)entry.Element() is ParagraphBlock)
        {
            ParagraphBlock paragraph = (ParagraphBlock)(object)entry.Element();
            this.SplitInto(paragraph, (ElementContainer)group);
        }
        else if ((object)entry.Element() is LineLayouter)
        {
            // A nested LineLayouter is rebuilt as a new flow-enabled layouter with the same style.
            // Its paragraphs are split into the new layouter, and its other items are added
            // unchanged.
            LineLayouter layouter = new LineLayouter(true);
            layouter.SetStyle(entry.Element().Style());
            foreach (LayoutEntry item in entry.Element())
            {
                ParagraphBlock paragraph = (object)item.Element() as ParagraphBlock;
                if (paragraph != null)
                {
                    this.SplitInto(paragraph, (ElementContainer)layouter);
                }
                else
                {
                    ((ElementContainer)layouter).Add(item.Element());
                }
                group.Add((ElementBase)layouter);
            }
        }
        else
        {
            group.Add(entry.Element());
        }
        target.Add((ElementBase)group);
        this.lastGroup = group;
    }

    /// <summary>
    /// The fourth corner part from RectangleSplitter is passed first, followed by the first three
    /// in order.
    /// </summary>
    private static Frame CreateFrame(RectangleF rect, bool isHorizontal)
    {
        RectPart[] parts = new RectangleSplitter(rect).Corners();
        return new Frame(parts[3], parts[0], parts[1], parts[2], isHorizontal);
    }

    internal bool IsFlowEnabled
    {
        get { return this.isFlowEnabled; }
    }

    internal override void ApplyTo(RenderContext context)
    {
        base.ApplyTo(context);
        LayoutHelper.Apply(context, this.Bounds(), LayoutHelper.Default);
    }

    internal bool HasNarrowItems()
    {
        // Returns false without looking at items when flow is disabled, and also for an empty
        // container. Otherwise it returns true as soon as one item's extent is below 1.3.
        bool result = false;
        if (!this.IsFlowEnabled)
        {
            return result;
        }
        foreach (LayoutEntry entry in this)
        {
            if (ElementMetrics.Extent(entry.Element()) < 1.3f)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    internal bool AllWithinLimit()
    {
        // Disabled flow gives false, while an empty flow container gives true. An extent of
        // exactly 1.3 passes here and is not counted as narrow by HasNarrowItems.
        bool result = true;
        if (!this.IsFlowEnabled)
        {
            result = false;
            return result;
        }
        foreach (LayoutEntry entry in this)
        {
            if (ElementMetrics.Extent(entry.Element()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal ItemList Collection
    {
        get { return this.collection; }
        set { this.collection = value; }
    }
}
