using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

/// <summary>
/// Represents the child inline container.
/// </summary>
internal class FlowContainer : ElementGroup
{
    /// <summary>
    /// When true, children are ordered by their left edge and spaced horizontally; otherwise they
    /// are ordered by their top edge and spaced vertically.
    /// </summary>
    private bool isInline;
    private ElementCollection elementList;

    /// <summary>
    /// Initializes a new instance of the <see cref="T:FlowContainer"/> class.
    /// </summary>
    /// <param name="isInline">Indicates whether the children are laid out side by side.</param>
    internal FlowContainer(bool isInline) : base()
    {
        this.isInline = isInline;
    }

    /// <summary>
    /// Gets a value indicating whether the children are laid out side by side.
    /// </summary>
    internal bool IsInline
    {
        get { return this.isInline; }
    }

    /// <summary>
    /// Gets or sets the element collection of this container.
    /// </summary>
    internal ElementCollection Elements
    {
        get { return this.elementList; }
        set { this.elementList = value; }
    }

    /// <summary>
    /// Layouts this inline.
    /// </summary>
    /// <returns>The inline after performing layout</returns>
    internal LayoutNode LayoutLines()
    {
        LayoutNode thisChildInline;
        LayoutBox lastLine;
        ElementList orderedChildren;
        RectangleF boundsOfLastInlineWithinContainer = RectangleF.Empty;

        // Bounds are refreshed first because the outer line box and every spacer below are sized
        // from them.
        UpdateBounds();
        // The outer line takes the opposite orientation to the children it holds.
        lastLine = CreateBox(GetBounds(), !IsInline);
        thisChildInline = new LayoutNode(lastLine);

        // Grouping runs before sorting so that items merged into a neighbour's group are laid out
        // only through that group.
        this.GroupNeighbors();

        if (IsInline)
        {
            orderedChildren = base.GetSortedItems(PageElement.PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            orderedChildren = base.GetSortedItems(PageElement.PageElementSortDimensionEnum.Top, false);
        }

        foreach (ElementItem c in orderedChildren)
        {
            // No spacer goes before the first child, while this still holds the empty rectangle.
            if (boundsOfLastInlineWithinContainer != RectangleF.Empty)
            {
                RectangleF current = c.GetElement().GetBounds();
                float space = IsInline
                    ? current.Left - boundsOfLastInlineWithinContainer.Right
                    : current.Top - boundsOfLastInlineWithinContainer.Bottom;
                // Only a positive gap gets a spacer, so touching or overlapping children sit
                // directly next to each other. For example, a previous right edge of 40 and a left
                // edge of 52 give a spacer 12 wide that spans the full container height.
                if (space > 0f)
                {
                    RectangleF temp;
                    if (IsInline)
                    {
                        temp = new RectangleF(boundsOfLastInlineWithinContainer.Right, GetBounds().Top, space, GetBounds().Height);
                    }
                    else
                    {
                        temp = new RectangleF(GetBounds().Left, boundsOfLastInlineWithinContainer.Bottom, GetBounds().Width, space);
                    }
                    LayoutBox spacing = CreateBox(temp, IsInline);
                    spacing.SetSpacer(true);
                    spacing.SetPrimary(false);
                    LayoutNode spacingInline = new LayoutNode(spacing);

                    lastLine.AddChild(spacing);
                    thisChildInline.Add(spacingInline);
                }
            }
            // This tracks the previous child's bounds, not the furthest edge reached so far.
            boundsOfLastInlineWithinContainer = c.GetElement().GetBounds();

            if (!(c.GetElement() is LayoutNode))
            {
                this.LayoutChild(c, thisChildInline, lastLine);
            }
            else
            {
                LayoutNode previous = (LayoutNode)c.GetElement();
                // A node with the same orientation as the line is wrapped in its own box;
                // otherwise its box joins the line directly.
                if (lastLine.GetOrientation() == previous.GetBox().GetOrientation())
                {
                    thisChildInline.Add(this.WrapInLine(previous, lastLine));
                }
                else
                {
                    thisChildInline.Add(previous);
                    lastLine.AddChild(previous.GetBox());
                }
            }
        }

        thisChildInline.SetFormat(GetFormat());
        return thisChildInline;
    }

    /// <summary>
    /// Places the specified node inside a new line box.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="line">The line that receives the new box.</param>
    /// <returns>The node that wraps the specified node.</returns>
    private LayoutNode WrapInLine(LayoutNode node, LayoutBox line)
    {
        // The wrapper box takes the container's orientation, as the child boxes built in
        // LayoutChild do.
        LayoutBox box = CreateBox(node.GetBounds(), IsInline);
        box.SetPrimary(false);
        LayoutNode wrapper = new LayoutNode(box);
        line.AddChild(box);
        wrapper.Add(node);
        box.AddChild(node.GetBox());
        return wrapper;
    }

    /// <summary>
    /// Moves the neighbouring items covered by a child group into that group.
    /// </summary>
    private void GroupNeighbors()
    {
        ElementGroup subGroup;

        foreach (ElementItem child in this)
        {
            // Nodes that are already laid out neither gain neighbours nor are merged.
            if (child.GetElement() is LayoutNode)
            {
                continue;
            }

            ElementList tt = IsInline
                ? FindHorizontalNeighbors(child, 0.5f, 0f)
                : FindVerticalNeighbors(child, 0f, 0.5f);
            // Only the neighbours that MeasureUtil reports as contained along the layout axis are
            // kept.
            tt.RetainAll(SelectContained(child, IsInline, tt));
            if (tt.IsEmpty())
            {
                continue;
            }

            // Items that are not groups cannot absorb neighbours, so those neighbours stay where
            // they are.
            subGroup = child.GetElement() as ElementGroup;
            if (subGroup == null)
            {
                continue;
            }

            foreach (ElementItem pageElement in tt)
            {
                subGroup.Add(pageElement.GetElement());
                pageElement.Detach();
            }
        }
    }

    /// <summary>
    /// Gets the items that lie within the specified container.
    /// </summary>
    /// <param name="container">The container.</param>
    /// <param name="inline">if set to <c>true</c> the items are compared horizontally.</param>
    /// <param name="children">The children.</param>
    /// <returns></returns>
    private static ElementList SelectContained(ElementItem container, bool inline, ElementList children)
    {
        bool mayOnTop;
        ElementList neighborLine = new ElementList();
        foreach (ElementItem child in children)
        {
            mayOnTop = inline
                ? MeasureUtil.ContainsHorizontally(child.GetElement(), container.GetElement())
                : MeasureUtil.ContainsVertically(child.GetElement(), container.GetElement());
            if (!mayOnTop)
            {
                continue;
            }

            neighborLine.Add(child);
        }

        return neighborLine;
    }

    /// <summary>
    /// Normalizes the specified outer rectangle.
    /// </summary>
    /// <param name="outer">The outer.</param>
    /// <returns></returns>
    private RectangleF Normalize(RectangleF outer)
    {
        RectangleF first;
        PointF oriLocation;
        RectangleF last;
        PointF lastLocation;

        // Boxes span the container across the layout axis: inline children take its top and
        // height, and stacked ones take its left and width. With a container of (10,20,100,30), an
        // inline child at (40,25,15,10) becomes (40,20,15,30).
        if (IsInline)
        {
            first = GetBounds();
            outer.Height = first.Height;
            oriLocation = outer.Location;
            outer.Location = new PointF(oriLocation.X, GetBounds().Location.Y);
        }

        if (!IsInline)
        {
            last = GetBounds();
            outer.Width = last.Width;
            lastLocation = GetBounds().Location;
            outer.Location = new PointF(lastLocation.X, outer.Location.Y);
        }
        return outer;
    }

    /// <summary>
    /// Splits the content into ordered parts and adds them to the target group.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="target">The target group.</param>
    private void AddOrdered(ContentElement content, ElementGroup target)
    {
        // Parts are collected first, their items are rebuilt by the adapter and then sorted, so
        // the target receives them only in sorted order.
        ArrayList parts = ElementOrdering.SplitContent(content, false);
        ElementCollection collection = new ElementCollection();
        foreach (ContentElement part in parts)
        {
            ((ElementGroup)collection).Add(part);
        }

        ElementAdapter adapter = new ElementAdapter(collection);
        collection.SetItems(adapter.GetItems());
        ElementOrderer.Sort(collection);

        foreach (ElementItem item in collection)
        {
            target.Add(item.GetElement());
        }
    }

    /// <summary>
    /// Calculates the horizontal overlap of two bounds.
    /// </summary>
    /// <param name="first">The first bounds.</param>
    /// <param name="second">The second bounds.</param>
    /// <returns></returns>
    private static float GetHorizontalOverlap(RectangleF first, RectangleF second)
    {
        // The second rectangle is moved into the first one's vertical band so that only horizontal
        // extents count. For example, (0,0,10,5) and (8,100,6,2) overlap by 2. Disjoint extents
        // give 0 because Intersect returns an empty rectangle.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    /// <summary>
    /// Lays out the specified child within the current line.
    /// </summary>
    /// <param name="child">The child.</param>
    /// <param name="parent">The node that receives the laid out child.</param>
    /// <param name="line">The current line.</param>
    private void LayoutChild(ElementItem child, LayoutNode parent, LayoutBox line)
    {
        // Stage holds the line container made for the previous child.
        if (Stage != null && child.GetElement() is ContentElement)
        {
            float space = GetHorizontalOverlap(Stage.GetBounds(), child.GetElement().GetBounds());
            // Content that overlaps that container by more than one unit is merged into it instead
            // of starting a new box, and Stage stays unchanged.
            if (space > 1f)
            {
                foreach (ElementItem item in child.GetElement())
                {
                    Stage.Add(item.GetElement());
                }
                return;
            }
        }

        RectangleF area = Normalize(child.GetElement().GetBounds());
        LayoutBox box = CreateBox(area, this.IsInline);

        box.SetPrimary(false);
        LayoutNode lineContainer = new LayoutNode(box);

        line.AddChild(box);

        // Content is split and reordered. A nested container is rebuilt as an inline one whose
        // content parts are ordered the same way. Anything else is added unchanged.
        if (child.GetElement() is ContentElement)
        {
            ContentElement wordobj = (ContentElement)child.GetElement();
            this.AddOrdered(wordobj, lineContainer);
        }
        else if (child.GetElement() is FlowContainer)
        {
            FlowContainer childContainerWithBaselineAligment = new FlowContainer(true);
            childContainerWithBaselineAligment.SetFormat(child.GetElement().GetFormat());

            foreach (ElementItem baselineContainer in child.GetElement())
            {
                ContentElement content = baselineContainer.GetElement() as ContentElement;
                if (content != null)
                {
                    this.AddOrdered(content, childContainerWithBaselineAligment);
                }
                else
                {
                    childContainerWithBaselineAligment.Add(baselineContainer.GetElement());
                }
                lineContainer.Add(childContainerWithBaselineAligment);
            }
        }
        else
        {
            lineContainer.Add(child.GetElement());
        }

        parent.Add(lineContainer);
        // The next child is compared against this container.
        Stage = lineContainer;
    }

    /// <summary>
    /// Builds a layout box for the specified area.
    /// </summary>
    /// <returns></returns>
    private static LayoutBox CreateBox(RectangleF area, bool inline)
    {
        // The box constructor takes the fourth segment first and then the first three; keep this
        // order.
        LayoutSegment[] metrics = new RectangleSplitter(area).Split();
        return new LayoutBox(metrics[3], metrics[0], metrics[1], metrics[2], inline);
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        // The outline is drawn after the children so it stays visible on top of them.
        BoundsPainter.DrawBounds(context, GetBounds(), BoundsPainter.LinePen);
    }

    /// <summary>
    /// Returns true only for an inline container with at least one item whose width ratio is below
    /// 1.3; stacked and empty containers give false.
    /// </summary>
    internal bool HasNarrowSegment()
    {
        bool allMostOccupy = false;
        if (!IsInline)
        {
            return allMostOccupy;
        }

        foreach (ElementItem item in this)
        {
            if (!(MeasureUtil.GetWidthRatio(item.GetElement()) < 1.3f))
            {
                continue;
            }

            allMostOccupy = true;
            break;
        }
        return allMostOccupy;
    }

    /// <summary>
    /// Returns false for a stacked container. An inline one gives true unless some item's width
    /// ratio exceeds 1.3, so an empty inline container gives true. A ratio of exactly 1.3 counts in
    /// neither method.
    /// </summary>
    internal bool HasWideSegment()
    {
        bool allMostOccupy = true;
        if (!IsInline)
        {
            return false;
        }

        foreach (ElementItem item in this)
        {
            if (!(MeasureUtil.GetWidthRatio(item.GetElement()) > 1.3f))
            {
                continue;
            }

            allMostOccupy = false;

            break;
        }
        return allMostOccupy;
    }
}
