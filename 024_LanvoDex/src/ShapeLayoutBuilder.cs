/*
 * Turns a flat set of page elements into a tree of layout groups and regions along one axis: left
 * to right when wrapping, top to bottom otherwise. BuildLayout first folds overlapped elements
 * into containers. It then sorts along the axis and walks the elements, inserting a non-splitting
 * separator region into each positive gap. Each element becomes its own group stretched across the
 * builder, and GapCalculator elements are split into parts. The lastGroup field lets a later
 * GapCalculator that overlaps horizontally join the previous group instead of starting a new one.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ShapeLayoutBuilder : ElementContainer
{
    /// <summary>
    /// Chooses the flow axis: when true, elements are sorted by Left and gaps are measured
    /// horizontally; otherwise they are sorted by Top and gaps are vertical.
    /// </summary>
    private readonly bool isWrapping;
    /// <summary>
    /// Most recent group made by AddElement; it persists across elements and across BuildLayout
    /// calls, and separator groups or nested LayoutGroups never replace it.
    /// </summary>
    private LayoutGroup lastGroup;

    internal ShapeLayoutBuilder(bool wrapping)
    {
        isWrapping = wrapping;
    }

    internal LayoutGroup BuildLayout()
    {
        this.Normalize();
        // The root gets the opposite orientation flag to every region made below it, which all
        // receive IsWrapping.
        LayoutRegion root = CreateRegion(this.Bounds, !this.IsWrapping);
        LayoutGroup layout = new LayoutGroup(root);
        // Merging runs before sorting so that elements moved into containers are no longer visited
        // or spaced as separate entries.
        this.MergeNestedElements();
        RectangleF previous = RectangleF.Empty;

        ElementList sorted;

        if (this.IsWrapping)
        {
            sorted = base.Sort(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = base.Sort(PageElementSortDimensionEnum.Top, false);
        }

        IEnumerator enumerator = sorted.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementEntry entry = (ElementEntry)enumerator.Current;

                if (previous != RectangleF.Empty)
                {
                    RectangleF current = entry.Element.Bounds;
                    float gap;

                    if (this.IsWrapping)
                    {
                        // Example: previous Right 100 and current Left 130 give a gap of 30;
                        // overlapping or touching elements give zero or less, so no separator is
                        // added.
                        gap = current.Left - previous.Right;
                    }
                    else
                    {
                        gap = current.Top - previous.Bottom;
                    }

                    if (gap > 0)
                    {
                        RectangleF gapBounds;

                        // The separator spans the builder's whole cross dimension: when not
                        // wrapping, previous Bottom 100 and gap 20 give a band at Y 100, 20 high,
                        // as wide as Bounds.
                        if (!this.IsWrapping)
                        {
                            gapBounds = new RectangleF(this.Bounds.Left, previous.Bottom, this.Bounds.Width, gap);
                        }
                        else
                        {
                            gapBounds = new RectangleF(previous.Right, this.Bounds.Top, gap, this.Bounds.Height);
                        }

                        LayoutRegion gapRegion = CreateRegion(gapBounds, this.IsWrapping);
                        gapRegion.IsSeparator = true;
                        gapRegion.CanSplit = false;
                        LayoutGroup gapGroup = new LayoutGroup(gapRegion);
                        root.AddChild(gapRegion);
                        layout.Add(gapGroup);
                    }
                }

                previous = entry.Element.Bounds;

                if (entry.Element is LayoutGroup)
                {
                    LayoutGroup group = (LayoutGroup)entry.Element;

                    // A nested group whose separator flag matches the root's is wrapped in a fresh
                    // non-splitting region; otherwise its own region is attached to the root
                    // directly.
                    if (root.IsSeparator == group.Region.IsSeparator)
                    {
                        layout.Add(this.WrapGroup(group, root));
                    }
                    else
                    {
                        layout.Add(group);
                        root.AddChild(group.Region);
                    }
                }
                else
                {
                    this.AddElement(entry, layout, root);
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                ((IDisposable)enumerator).Dispose();
            }
        }

        layout.Style = this.Style;
        return layout;
    }

    /// <summary>
    /// Builds a region over the group's bounds and hangs it under parent, then places the group and
    /// its region inside it, adding one level between parent and group.
    /// </summary>
    private LayoutGroup WrapGroup(LayoutGroup group, LayoutRegion parent)
    {
        LayoutRegion region = CreateRegion(group.Bounds, this.IsWrapping);
        region.CanSplit = false;
        LayoutGroup wrapper = new LayoutGroup(region);
        parent.AddChild(region);
        wrapper.Add(group);
        region.AddChild(group.Region);
        return wrapper;
    }

    /// <summary>
    /// Moves elements that overlap an entry along the flow axis into that entry when it is a
    /// container, and removes them from this builder; groups are skipped.
    /// </summary>
    private void MergeNestedElements()
    {
        IEnumerator enumerator = this.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementEntry entry = (ElementEntry)enumerator.Current;

                if (entry.Element is LayoutGroup)
                {
                    continue;
                }

                ElementList overlaps;

                if (this.IsWrapping)
                {
                    overlaps = this.FindHorizontalOverlaps(entry, 0.5f, 0f);
                }
                else
                {
                    overlaps = this.FindVerticalOverlaps(entry, 0f, 0.5f);
                }

                // Only overlaps that pass the containment test remain; an entry with none, or one
                // that is not a container, keeps its neighbours in place.
                overlaps.SetItems(FilterContained(entry, this.IsWrapping, overlaps));

                if (overlaps.IsEmpty)
                {
                    continue;
                }

                ElementContainer container = entry.Element as ElementContainer;

                if (container == null)
                {
                    continue;
                }

                IEnumerator inner = overlaps.GetEnumerator();

                try
                {
                    while (inner.MoveNext())
                    {
                        ElementEntry child = (ElementEntry)inner.Current;
                        container.Add(child.Element);
                        child.Remove();
                    }
                }
                finally
                {
                    if (inner is IDisposable)
                    {
                        ((IDisposable)inner).Dispose();
                    }
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                ((IDisposable)enumerator).Dispose();
            }
        }
    }

    /// <summary>
    /// Returns, in the candidates' order, those for which GeometryHelper's containment test on the
    /// chosen axis holds, with the candidate as the first argument and the target as the second.
    /// </summary>
    private static ElementList FilterContained(ElementEntry target, bool horizontal, ElementList candidates)
    {
        ElementList result = new ElementList();
        IEnumerator enumerator = candidates.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementEntry candidate = (ElementEntry)enumerator.Current;
                bool contained;

                if (horizontal)
                {
                    contained = GeometryHelper.ContainsHorizontally(candidate.Element, target.Element);
                }
                else
                {
                    contained = GeometryHelper.ContainsVertically(candidate.Element, target.Element);
                }

                if (contained)
                {
                    result.Add(candidate);
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                ((IDisposable)enumerator).Dispose();
            }
        }

        return result;
    }

    /// <summary>
    /// Stretches a rectangle across the builder's cross dimension and keeps its position and size
    /// along the flow. Example: builder bounds (0, 0, 500, 800) and element (40, 100, 200, 30), not
    /// wrapping, give (0, 100, 500, 30).
    /// </summary>
    private RectangleF StretchToBounds(RectangleF bounds)
    {
        if (this.IsWrapping)
        {
            bounds.Height = this.Bounds.Height;
            bounds.Location = new PointF(bounds.Location.X, this.Bounds.Location.Y);
        }
        else
        {
            bounds.Width = this.Bounds.Width;
            bounds.Location = new PointF(this.Bounds.Location.X, bounds.Location.Y);
        }

        return bounds;
    }

    /// <summary>
    /// Splits source into GapCalculator parts and gathers them in a fresh bucket whose bounds come
    /// from a BufferedItem over it, then sorts that bucket by position and adds the parts to target
    /// in that order.
    /// </summary>
    private void SplitInto(GapCalculator source, ElementContainer target)
    {
        System.Collections.ArrayList parts = ElementSplitter.Split(source, false);
        ElementBucket bucket = new ElementBucket();
        IEnumerator partEnumerator = parts.GetEnumerator();

        try
        {
            while (partEnumerator.MoveNext())
            {
                GapCalculator part = (GapCalculator)partEnumerator.Current;
                ((ElementContainer)bucket).Add(part);
            }
        }
        finally
        {
            if (partEnumerator is IDisposable)
            {
                ((IDisposable)partEnumerator).Dispose();
            }
        }

        BufferedItem buffered = new BufferedItem(bucket);
        bucket.SetBounds(buffered.Bounds);
        ElementSorter.SortByPosition(bucket);
        IEnumerator entryEnumerator = bucket.GetEnumerator();

        try
        {
            while (entryEnumerator.MoveNext())
            {
                ElementEntry entry = (ElementEntry)entryEnumerator.Current;
                target.Add(entry.Element);
            }
        }
        finally
        {
            if (entryEnumerator is IDisposable)
            {
                ((IDisposable)entryEnumerator).Dispose();
            }
        }
    }

    /// <summary>
    /// Projects second onto first's vertical span so the intersection width is only their
    /// horizontal overlap. Example: first (0, 0, 100, 20) and second (80, 50, 60, 10) give 20;
    /// disjoint spans give 0 because Intersect returns an empty rectangle.
    /// </summary>
    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        return RectangleF.Intersect(first,
            new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    /// <summary>
    /// Adds one non-group element to target as its own non-splitting group stretched across the
    /// builder, unless it can be merged into lastGroup.
    /// </summary>
    private void AddElement(ElementEntry entry, LayoutGroup target, LayoutRegion parent)
    {
        if (lastGroup != null && entry.Element is GapCalculator)
        {
            float overlap = HorizontalOverlap(lastGroup.Bounds, entry.Element.Bounds);

            // More than one unit of horizontal overlap with the last group appends the
            // GapCalculator's children to that group; no region is made and lastGroup stays the
            // same.
            if (overlap > 1)
            {
                IEnumerator children = entry.Element.GetEnumerator();

                try
                {
                    while (children.MoveNext())
                    {
                        ElementEntry child = (ElementEntry)children.Current;
                        lastGroup.Add(child.Element);
                    }
                }
                finally
                {
                    if (children is IDisposable)
                    {
                        ((IDisposable)children).Dispose();
                    }
                }

                return;
            }
        }

        RectangleF bounds = StretchToBounds(entry.Element.Bounds);
        LayoutRegion region = CreateRegion(bounds, this.IsWrapping);
        region.CanSplit = false;
        LayoutGroup group = new LayoutGroup(region);
        parent.AddChild(region);

        if (entry.Element is GapCalculator)
        {
            this.SplitInto((GapCalculator)entry.Element, group);
        }
        else if (entry.Element is ShapeLayoutBuilder)
        {
            // A nested builder is rebuilt as a wrapping one with the same style: its GapCalculator
            // children are split and its other children are copied as they are.
            ShapeLayoutBuilder nested = new ShapeLayoutBuilder(true);
            nested.Style = entry.Element.Style;
            IEnumerator children = entry.Element.GetEnumerator();

            try
            {
                while (children.MoveNext())
                {
                    ElementEntry child = (ElementEntry)children.Current;
                    GapCalculator calculator = child.Element as GapCalculator;

                    if (calculator == null)
                    {
                        nested.Add(child.Element);
                    }
                    else
                    {
                        this.SplitInto(calculator, nested);
                    }

                    group.Add(nested);
                }
            }
            finally
            {
                if (children is IDisposable)
                {
                    ((IDisposable)children).Dispose();
                }
            }
        }
        else
        {
            group.Add(entry.Element);
        }

        target.Add(group);
        lastGroup = group;
    }

    /// <summary>
    /// Converts the rectangle to four corners and passes them to LayoutRegion rotated by one,
    /// starting from the fourth, together with the orientation flag.
    /// </summary>
    private static LayoutRegion CreateRegion(RectangleF bounds, bool vertical)
    {
        Coordinate[] corners = new RectangleConverter(bounds).ToCoordinates();
        return new LayoutRegion(corners[3], corners[0], corners[1], corners[2], vertical);
    }

    internal bool IsWrapping
    {
        get { return isWrapping; }
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawBounds(context, this.Bounds, RenderHelper.ContainerColor);
    }

    /// <summary>
    /// False when not wrapping; otherwise true as soon as any child's aspect ratio from
    /// GeometryHelper is below 1.3, and false for an empty builder.
    /// </summary>
    internal bool HasMoreContent()
    {
        bool found = false;

        if (!this.IsWrapping)
        {
            return found;
        }

        IEnumerator enumerator = this.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementEntry entry = (ElementEntry)enumerator.Current;

                if (GeometryHelper.GetAspectRatio(entry.Element) < 1.3f)
                {
                    found = true;
                    break;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                ((IDisposable)enumerator).Dispose();
            }
        }

        return found;
    }

    /// <summary>
    /// False when not wrapping; otherwise true unless a child's aspect ratio exceeds 1.3, so an
    /// empty wrapping builder gives true. A ratio of exactly 1.3 neither fails this test nor counts
    /// for HasMoreContent.
    /// </summary>
    internal bool HasRemainingLines()
    {
        bool result = true;

        if (!this.IsWrapping)
        {
            result = false;
            return result;
        }

        IEnumerator enumerator = this.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ElementEntry entry = (ElementEntry)enumerator.Current;

                if (GeometryHelper.GetAspectRatio(entry.Element) > 1.3f)
                {
                    result = false;
                    break;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                ((IDisposable)enumerator).Dispose();
            }
        }

        return result;
    }

    internal ElementBucket Buffer { get; set; }
}
