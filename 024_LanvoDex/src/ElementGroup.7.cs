/*
 * Converts a group of positioned page elements into a nested FlowBlock/Layout tree for a flow
 * document. BuildLayout measures the group, builds a root Layout, merges misaligned neighbours in
 * Normalize, then walks the children sorted along the group's axis. Blank gaps between children
 * become fixed spacer layouts, and each child is wrapped, attached directly, or converted by
 * AppendChild. Every FlowBlock added is paired with a Layout added to the parent Layout, so both
 * trees stay parallel. AppendChild keeps the last created block in lastBlock so later cache
 * elements can merge into it. IsEnabled picks the axis throughout: true sorts and measures gaps by
 * Left, false by Top.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementGroup : ElementContainer
{
    /// <summary>
    /// Fixed at construction; decides the arrangement axis for every method here.
    /// </summary>
    private bool enabled;

    // 上一个添加的子控件
    private FlowBlock lastBlock;

    private ElementBucket container;

    internal ElementGroup(bool enabled)
    {
        this.enabled = enabled;
    }

    ///
    /// 转换为 Pdf 流式文档对象
    ///
    /// <returns><see cref="FlowBlock"/></returns>
    internal FlowBlock BuildLayout()
    {
        // 赋值各元素大小
        Measure();

        // The root layout gets !IsEnabled as its horizontal flag, while spacers and wrappers below
        // get IsEnabled; Bounds must already be set by Measure.
        var p = CreateLayout(Bounds, !IsEnabled);
        var block = new FlowBlock(p);

        // 重新整理不符合规范的子控件
        this.Normalize();

        // 记录上一个控件布局
        var prevRect = RectangleF.Empty;

        // Normalize runs first so the sorted entries no longer contain the neighbours it moved
        // into other containers.
        EntryCollection entries;
        if (IsEnabled)
        {
            entries = base.GetSortedEntries(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            entries = base.GetSortedEntries(PageElementSortDimensionEnum.Top, false);
        }

        foreach (ElementEntry composite in entries)
        {
            // Empty prevRect means this is the first entry, so no spacer can go before it.
            if (prevRect != RectangleF.Empty)
            {
                var compositeDimension = composite.Element.Bounds;

                // 获取两者间距
                float linefeedBefore;
                if (IsEnabled)
                {
                    // For example, a previous Right of 100 and a current Left of 112 give a gap of
                    // 12, so the spacer starts at x 100, is 12 wide and spans the group's full
                    // height.
                    linefeedBefore = compositeDimension.Left - prevRect.Right;
                }
                else
                {
                    linefeedBefore = compositeDimension.Top - prevRect.Bottom;
                }

                // Touching or overlapping children (gap zero or less) get no spacer.
                if (linefeedBefore > 0f)
                {
                    // 将间距独立为一个布局
                    RectangleF linefeedRect;
                    if (IsEnabled)
                    {
                        linefeedRect = new RectangleF(prevRect.Right, Bounds.Top, linefeedBefore, Bounds.Height);
                    }
                    else
                    {
                        linefeedRect = new RectangleF(Bounds.Left, prevRect.Bottom, Bounds.Width, linefeedBefore);
                    }

                    var linefeedCanvas = CreateLayout(linefeedRect, IsEnabled);
                    // Marked as a spacer and kept from stretching so the gap keeps its measured
                    // size.
                    linefeedCanvas.IsSpacer = true;
                    linefeedCanvas.CanStretch = false;
                    var linefeedBlock = new FlowBlock(linefeedCanvas);
                    p.AddChild(linefeedCanvas);
                    block.Add(linefeedBlock);
                }
            }

            // 记录上一个控件布局
            prevRect = composite.Element.Bounds;

            if (composite.Element is FlowBlock)
            {
                var child = (FlowBlock)composite.Element;
                // A child flowing in the same direction is nested under an extra fixed layout; one
                // in the other direction has its own layout attached directly.
                if (p.Direction == child.Layout.Direction)
                {
                    block.Add(this.Wrap(child, p));
                }
                else
                {
                    block.Add(child);
                    p.AddChild(child.Layout);
                }
            }
            else
            {
                // 转换子控件
                this.AppendChild(composite, block, p);
            }
        }

        // Attributes are copied only after all children are added.
        block.Attributes = Attributes;
        return block;
    }

    /// <summary>
    /// 用新的布局包装子控件
    /// </summary>
    /// <param name="child"><see cref="FlowBlock"/></param>
    /// <param name="parentDimension"><see cref="Layout"/></param>
    private FlowBlock Wrap(FlowBlock child, Layout parentDimension)
    {
        // 构造一个布局
        var compositeDimension = CreateLayout(child.Bounds, IsEnabled);
        compositeDimension.CanStretch = false;

        var composite = new FlowBlock(compositeDimension);
        parentDimension.AddChild(compositeDimension);
        composite.Add(child);

        compositeDimension.AddChild(child.Layout);

        return composite;
    }

    ///
    /// 重新整理子控件
    ///
    private void Normalize()
    {
        // FlowBlock entries are already converted, so only plain elements try to absorb
        // neighbours.
        foreach (ElementEntry paragraphChild in this)
        {
            if (paragraphChild.Element is FlowBlock)
            {
                continue;
            }

            EntryCollection neighbours;
            if (IsEnabled)
            {
                // The two numeric arguments swap places between the row and column searches.
                neighbours = FindRowNeighbours(paragraphChild, 0.5f, 0f);
            }
            else
            {
                neighbours = FindColumnNeighbours(paragraphChild, 0f, 0.5f);
            }

            // Filter picks the neighbours aligned with this entry and those are passed to Exclude;
            // whatever remains is moved into the entry below.
            neighbours.Exclude(Filter(paragraphChild, IsEnabled, neighbours));
            if (neighbours.IsEmpty)
            {
                continue;
            }

            // An element that is not a container cannot hold neighbours, so it is left as is.
            var paragraphCanvas = paragraphChild.Element as ElementContainer;
            if (paragraphCanvas == null)
            {
                continue;
            }

            foreach (ElementEntry neighbour in neighbours)
            {
                paragraphCanvas.Add(neighbour.Element);
                // Detach follows Add so the neighbour ends up only inside the container.
                neighbour.Detach();
            }
        }
    }

    /// <summary>
    /// Returns the candidates aligned with the entry on the given axis; an empty candidate list
    /// gives an empty result.
    /// </summary>
    private static EntryCollection Filter(ElementEntry entry, bool horizontal, EntryCollection candidates)
    {
        var result = new EntryCollection();
        foreach (ElementEntry candidate in candidates)
        {
            bool matches;
            if (horizontal)
            {
                matches = ElementGeometry.IsAlignedHorizontally(candidate.Element, entry.Element);
            }
            else
            {
                matches = ElementGeometry.IsAlignedVertically(candidate.Element, entry.Element);
            }

            if (matches)
            {
                result.Add(candidate);
            }
        }

        return result;
    }

    /// <summary>
    /// Stretches a child's rectangle across the group on the cross axis. With IsEnabled, group
    /// bounds (0,10,200,50) and rect (30,20,40,15) give (30,10,40,50): X and width kept, Y and
    /// height taken from the group.
    /// </summary>
    private RectangleF AdjustBounds(RectangleF rect)
    {
        if (IsEnabled)
        {
            rect.Height = Bounds.Height;
            rect.Location = new PointF(rect.Location.X, Bounds.Location.Y);
        }
        else
        {
            rect.Width = Bounds.Width;
            rect.Location = new PointF(Bounds.Location.X, rect.Location.Y);
        }

        return rect;
    }

    private void AddSorted(PageCache cache, ElementContainer target)
    {
        // Each collected item is cast to both PageCache and Element, so an item of another type
        // throws InvalidCastException.
        ArrayList items = ElementCollector.Collect(cache, false);
        var bucket = new ElementBucket();
        foreach (PageCache item in items)
        {
            ((ElementContainer)bucket).Add((Element)item);
        }

        var wrapper = new ElementWrapper(bucket);
        // The bucket's bounds come from ElementWrapper before Arrange runs, and target receives
        // the items in the bucket's order afterwards.
        bucket.SetBounds(wrapper.Bounds);
        ElementOrdering.Arrange(bucket);

        foreach (ElementEntry entry in bucket)
        {
            target.Add(entry.Element);
        }
    }

    /// <summary>
    /// Moves rect into reference's vertical band so only X extents matter. Reference X 0–100 and
    /// rect X 80–150 give 20; disjoint rectangles give width 0.
    /// </summary>
    private static float HorizontalOverlap(RectangleF reference, RectangleF rect)
    {
        return RectangleF.Intersect(reference, new RectangleF(rect.X, reference.Y, rect.Width, reference.Height)).Width;
    }

    /// <summary>
    /// 转换子控件并添加到流式文档中
    /// </summary>
    /// <param name="child"><see cref="ElementEntry"/></param>
    /// <param name="parent"><see cref="FlowBlock"/></param>
    /// <param name="parentDimension"><see cref="Layout"/></param>
    private void AppendChild(ElementEntry child, FlowBlock parent, Layout parentDimension)
    {
        // A cache element that overlaps the previous block by more than one unit horizontally has
        // its items merged into that block and gets no layout of its own.
        if (lastBlock != null && child.Element is PageCache)
        {
            float overlap = HorizontalOverlap(lastBlock.Bounds, child.Element.Bounds);
            if (overlap > 1f)
            {
                // 与上一个控件重叠时合并到上一个控件中
                foreach (ElementEntry item in child.Element)
                {
                    lastBlock.Add(item.Element);
                }

                return;
            }
        }

        // The new block spans the whole group on the cross axis and does not stretch.
        var rect = AdjustBounds(child.Element.Bounds);
        var divRect = CreateLayout(rect, IsEnabled);
        divRect.CanStretch = false;
        var divBlock = new FlowBlock(divRect);
        parentDimension.AddChild(divRect);

        if (child.Element is PageCache)
        {
            this.AddSorted((PageCache)child.Element, divBlock);
        }
        else if (child.Element is ElementGroup)
        {
            // Group children are rebuilt as an enabled group whose cache items are sorted by
            // AddSorted and whose other items are added unchanged.
            var group = new ElementGroup(true);
            group.Attributes = child.Element.Attributes;
            foreach (ElementEntry item in child.Element)
            {
                var cache = item.Element as PageCache;
                if (cache != null)
                {
                    this.AddSorted(cache, group);
                }
                else
                {
                    group.Add(item.Element);
                }

                divBlock.Add(group);
            }
        }
        else
        {
            divBlock.Add(child.Element);
        }

        parent.Add(divBlock);
        // Recorded so the next cache element can be checked for overlap against this block.
        lastBlock = divBlock;
    }

    private static Layout CreateLayout(RectangleF rect, bool horizontal)
    {
        var points = new RectangleConverter(rect).GetCorners();
        // The converter's corners are passed to Layout in the order 3, 0, 1, 2.
        return new Layout(points[3], points[0], points[1], points[2], horizontal);
    }

    internal bool IsEnabled
    {
        get { return enabled; }
    }

    /// <summary>
    /// 将给定的渲染数据渲染到 PDF 画布中。
    /// </summary>
    /// <param name="canvas">用于保存渲染数据的 PDF 画布。</param>
    internal override void ApplyRendering(RenderCanvas canvas)
    {
        // The border is painted after the base rendering, so it lies on top of it.
        base.ApplyRendering(canvas);
        Painter.Paint(canvas, Bounds, Painter.Border);
    }

    /// <summary>
    /// False for a disabled group; true as soon as any item's ratio is under 1.3, so an empty group
    /// gives false.
    /// </summary>
    internal bool HasCompactItems()
    {
        if (!IsEnabled)
        {
            return false;
        }

        foreach (ElementEntry element in this)
        {
            if (ElementGeometry.GetRatio(element.Element) < 1.3f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// False for a disabled group; otherwise true only when no item's ratio exceeds 1.3, so an
    /// empty enabled group gives true.
    /// </summary>
    internal bool AllItemsWithinThreshold()
    {
        if (!IsEnabled)
        {
            return false;
        }

        foreach (ElementEntry element in this)
        {
            if (ElementGeometry.GetRatio(element.Element) > 1.3f)
            {
                return false;
            }
        }

        return true;
    }

    internal ElementBucket Container
    {
        get { return container; }
        set { container = value; }
    }
}
