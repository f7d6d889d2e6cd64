/// <summary>
/// Turns a block's child elements into a tree of LayoutResult and LayoutFrame objects along one
/// axis. When IsEnabled() is true the children are ordered and spaced left to right, otherwise top
/// to bottom. BuildLayout merges aligned neighbors, sorts the children along the axis, inserts
/// spacer frames for gaps, and either wraps nested results, attaches them directly, or passes the
/// child to AddItem. AddItem remembers its last result in lastResult, so a later composite that
/// overlaps it horizontally is folded into that result rather than given its own frame.
/// </summary>
internal class FlowBlock : ContainerElement {
    private bool isEnabled;
    private ContentFlow elements;
    private LayoutResult lastResult;

    internal FlowBlock(bool A_0) {
        isEnabled = A_0;
    }

    internal LayoutResult BuildLayout() {
        Normalize();
        // The root frame gets the opposite orientation flag from the gap and item frames created
        // below, which use IsEnabled() directly.
        LayoutFrame frame = CreateFrame(Bounds(), !IsEnabled());
        LayoutResult result = new LayoutResult(frame);
        this.MergeNeighbors();
        // Holds the bounds of the previous child; Empty marks the first iteration, so no spacer is
        // added before the first child.
        System.Drawing.RectangleF empty = System.Drawing.RectangleF.Empty;
        ElementGroup2 sorted = IsEnabled()
            ? base.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
            : base.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
        foreach (ElementItem current in sorted)
        {
            if (empty != System.Drawing.RectangleF.Empty)
            {
                float gap = IsEnabled()
                    ? current.Element().Bounds().Left - empty.Right
                    : current.Element().Bounds().Top - empty.Bottom;
                // Touching or overlapping children produce no spacer. Example along the horizontal
                // axis: previous Right 100, current Left 130 gives a gap of 30, so a spacer spans
                // x 100 to 130 across the block's full height.
                if (gap > 0f)
                {
                    System.Drawing.RectangleF rectangleF;
                    if (IsEnabled())
                    {
                        rectangleF = new System.Drawing.RectangleF(empty.Right, Bounds().Top, gap, Bounds().Height);
                    }
                    else
                    {
                        rectangleF = new System.Drawing.RectangleF(Bounds().Left, empty.Bottom, Bounds().Width, gap);
                    }
                    LayoutFrame gapFrame = CreateFrame(rectangleF, IsEnabled());
                    gapFrame.SetSpacer(true);
                    gapFrame.SetBordered(false);
                    LayoutResult gapResult = new LayoutResult(gapFrame);
                    frame.AddChild(gapFrame);
                    result.Add(gapResult);
                }
            }
            empty = current.Element().Bounds();
            if (current.Element() is LayoutResult)
            {
                LayoutResult nested = (LayoutResult)current.Element();
                // Nested results with the same orientation as the root frame get an extra
                // unbordered wrapper frame; results with the other orientation are attached as
                // they are.
                if (frame.IsVertical() == nested.Frame().IsVertical())
                {
                    result.Add(this.WrapResult(nested, frame));
                }
                else
                {
                    result.Add(nested);
                    frame.AddChild(nested.Frame());
                }
            }
            else
            {
                this.AddItem(current, result, frame);
            }
        }
        // Padding is applied only after every child and spacer has been added.
        result.Spacing(Padding());
        return result;
    }

    /// <summary>
    /// Creates a frame over the nested result's bounds and attaches it to the parent frame. The
    /// nested frame then becomes its child, giving parent, wrapper, nested.
    /// </summary>
    private LayoutResult WrapResult(LayoutResult A_0, LayoutFrame A_1) {
        LayoutFrame frame = CreateFrame(A_0.Bounds(), IsEnabled());
        frame.SetBordered(false);
        LayoutResult result = new LayoutResult(frame);
        A_1.AddChild(frame);
        result.Add(A_0);
        frame.AddChild(A_0.Frame());
        return result;
    }

    /// <summary>
    /// Only children that are ContainerElements absorb their neighbors. Each absorbed neighbor is
    /// detached from this block, so it is not laid out a second time.
    /// </summary>
    private void MergeNeighbors()
    {
        foreach (ElementItem item in this)
        {
            if (item.Element() is LayoutResult)
            {
                continue;
            }
            // Neighbors are looked up along the block's axis, then narrowed by FilterAligned to
            // those sharing the item's column or row.
            ElementGroup2 group = IsEnabled() ? ColumnNeighbors(item, 0.5f, 0f) : RowNeighbors(item, 0f, 0.5f);
            group.ReplaceWith(FilterAligned(item, IsEnabled(), group));
            if (group.IsEmpty())
            {
                continue;
            }
            ContainerElement container = item.Element() as ContainerElement;
            if (container == null)
            {
                continue;
            }
            foreach (ElementItem neighbor in group)
            {
                container.Add(neighbor.Element());
                neighbor.Detach();
            }
        }
    }

    private static ElementGroup2 FilterAligned(ElementItem A_0, bool A_1, ElementGroup2 A_2)
    {
        ElementGroup2 group = new ElementGroup2();
        foreach (ElementItem candidate in A_2)
        {
            bool aligned = A_1
                ? ElementMetrics.SharesColumn(candidate.Element(), A_0.Element())
                : ElementMetrics.SharesRow(candidate.Element(), A_0.Element());
            if (aligned)
            {
                group.Add(candidate);
            }
        }
        return group;
    }

    /// <summary>
    /// Keeps the position and size along the flow axis and takes the other axis from the block.
    /// Example: block Y 10 and height 200, input (5, 50, 40, 20) with IsEnabled() true gives (5,
    /// 10, 40, 200).
    /// </summary>
    private System.Drawing.RectangleF StretchToBlock(System.Drawing.RectangleF A_0)
    {
        if (IsEnabled())
        {
            A_0.Height = Bounds().Height;
            A_0.Location = new System.Drawing.PointF(A_0.Location.X, Bounds().Location.Y);
        }
        else
        {
            A_0.Width = Bounds().Width;
            A_0.Location = new System.Drawing.PointF(Bounds().Location.X, A_0.Location.Y);
        }
        return A_0;
    }

    /// <summary>
    /// Flattens the composite's children into a temporary flow, detects that flow's setting, sorts
    /// it, and copies the elements into the target in sorted order.
    /// </summary>
    private void AddFlattened(CompositeElement A_0, ContainerElement A_1)
    {
        ContentFlow flow = new ContentFlow();
        foreach (CompositeElement child in ChildFlattener.Flatten(A_0, false))
        {
            flow.Add(child);
        }
        flow.Enabled(new CollectionAdapter(flow).DetectEnabled());
        ElementSorter.Sort(flow);
        foreach (ElementItem item in flow)
        {
            A_1.Add(item.Element());
        }
    }

    /// <summary>
    /// Moves the second rectangle onto the first one's vertical span, so only the horizontal
    /// extents count. Example: X 0 with width 100 against X 80 with width 50 gives an overlap of
    /// 20.
    /// </summary>
    private static float HorizontalOverlap(System.Drawing.RectangleF A_0, System.Drawing.RectangleF A_1)
    {
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(A_1.X, A_0.Y, A_1.Width, A_0.Height);
        return System.Drawing.RectangleF.Intersect(A_0, rectangle).Width;
    }

    private void AddItem(ElementItem A_0, LayoutResult A_1, LayoutFrame A_2)
    {
        // lastResult is kept across calls, including across separate BuildLayout runs. An overlap
        // above one unit merges the composite's children into the previous result, and no new
        // frame is created.
        if (lastResult != null && A_0.Element() is CompositeElement)
        {
            float num = HorizontalOverlap(lastResult.Bounds(), A_0.Element().Bounds());
            if (num > 1f)
            {
                foreach (ElementItem child in A_0.Element())
                {
                    lastResult.Add(child.Element());
                }
                return;
            }
        }
        // Every new item frame is stretched across the block and has no border.
        System.Drawing.RectangleF rectangleF = this.StretchToBlock(A_0.Element().Bounds());
        LayoutFrame frame = CreateFrame(rectangleF, IsEnabled());
        frame.SetBordered(false);
        LayoutResult result = new LayoutResult(frame);
        A_2.AddChild(frame);
        if (A_0.Element() is CompositeElement)
        {
            CompositeElement composite = (CompositeElement)A_0.Element();
            this.AddFlattened(composite, result);
        }
        else if (A_0.Element() is FlowBlock)
        {
            FlowBlock block = new FlowBlock(true);
            block.Spacing(A_0.Element().Padding());
            foreach (ElementItem child in A_0.Element())
            {
                CompositeElement composite = child.Element() as CompositeElement;
                if (composite != null)
                {
                    this.AddFlattened(composite, block);
                }
                else
                {
                    block.Add(child.Element());
                }
                result.Add(block);
            }
        }
        else
        {
            result.Add(A_0.Element());
        }
        A_1.Add(result);
        lastResult = result;
    }

    private static LayoutFrame CreateFrame(System.Drawing.RectangleF A_0, bool A_1)
    {
        // The splitter's edges are passed to LayoutFrame in the order 3, 0, 1, 2.
        FrameEdge[] array = new RectangleSplitter(A_0).Edges();
        return new LayoutFrame(array[3], array[0], array[1], array[2], A_1);
    }

    internal bool IsEnabled() {
        return isEnabled;
    }

    internal override void Render(RenderContext A_0)
    {
        base.Render(A_0);
        RenderHelper.DrawBounds(A_0, Bounds(), RenderHelper.BlockColor);
    }

    /// <summary>
    /// True only when the flow is left to right and at least one child has an aspect ratio below
    /// 1.3. It is false for an empty block.
    /// </summary>
    internal bool HasCompactItem()
    {
        bool result = false;
        if (IsEnabled())
        {
            foreach (ElementItem item in this)
            {
                if (ElementMetrics.AspectRatio(item.Element()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true when the flow is left to right and no child's aspect ratio is above 1.3, so an
    /// empty block gives true. A ratio of exactly 1.3 does not count as above.
    /// </summary>
    internal bool AllExceedThreshold()
    {
        if (!IsEnabled())
        {
            return false;
        }
        bool result = true;
        foreach (ElementItem item in this)
        {
            if (ElementMetrics.AspectRatio(item.Element()) > 1.3f)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Holds a separate ContentFlow that layout never reads. It stays null until SetElements is
    /// called.
    /// </summary>
    internal ContentFlow GetElements()
    {
        return elements;
    }

    internal void SetElements(ContentFlow A_0)
    {
        elements = A_0;
    }
}
