/*
 * Turns a group of page elements into a nested LayoutBlock tree, with BoxFrame borders laid along
 * one main axis chosen by isOk: left to right when it is true, top to bottom otherwise. BuildBlock
 * drives the work. It first folds neighbours that line up across the axis into existing groups. It
 * then walks the elements sorted along the axis, adds empty filler blocks for gaps, and hands each
 * element to PlaceSlot, to WrapBlock or to the outer block directly, depending on its type and
 * orientation. PlaceSlot stretches each cell across the line and keeps it in lastBlock, so a
 * following row that overlaps it horizontally joins that cell instead of opening a new one.
 * AnyItemSmall and AllItemsFit test item aspect ratios against 1.3.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// 行
/// </summary>
internal class Line : PageElementGroup
{
    /// <summary>
    /// 为true时元素按左侧横向排列，否则按顶部纵向排列
    /// </summary>
    private bool isOk;

    /// <summary>
    /// 行内的节点集合
    /// </summary>
    private ElementNodeGroup itemList;

    /// <summary>
    /// 最近一次写入的单元
    /// </summary>
    private LayoutBlock lastBlock;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="isOk">为true时元素横向排列，否则纵向排列</param>
    internal Line(bool isOk)
    {
        this.isOk = isOk;
    }

    /// <summary>
    /// 获取元素是否横向排列
    /// </summary>
    internal bool IsEnabled2
    {
        get { return isOk; }
    }

    /// <summary>
    /// 设置或是获取，行内的节点集合
    /// </summary>
    internal ElementNodeGroup ItemList
    {
        get { return itemList; }
        set { itemList = value; }
    }

    /// <summary>
    /// 将行内的元素组织为带层叠结构的单元，元素之间的空隙以空单元填充
    /// </summary>
    /// <returns>组织后的单元</returns>
    internal LayoutBlock BuildBlock()
    {
        // Runs before the merge and the sort, so whatever it removes takes no part in either.
        PruneEmptyGroups();

        // The outer frame takes the opposite of IsEnabled2 as its isVertical flag, while gap, cell
        // and wrapper frames take IsEnabled2 itself, so orientation alternates between nesting
        // levels.
        BoxFrame frame = CreateFrame(Bounds, !IsEnabled2);

        LayoutBlock block = new LayoutBlock(frame);

        // Merging comes before sorting, so the sort below sees the collection as it stands after
        // neighbours have been folded into groups.
        MergeOverlappingGroups();

        //前一个元素的边界，第一次读取前为Empty
        RectangleF previousRectangle = RectangleF.Empty;

        // Sorting follows the main axis, so previousRectangle always holds the element just before
        // the current one along that axis.
        ElementLine sorted = IsEnabled2
            ? BuildLines(PageElementSortDimensionEnum.Left, false)
            : BuildLines(PageElementSortDimensionEnum.Top, false);

        foreach (ElementSlot slot in sorted)
        {
            // The first element has no predecessor, so no filler is made before it; each gap is
            // measured from the previous element only, not from the farthest edge of all earlier
            // ones.
            if (previousRectangle != RectangleF.Empty)
            {
                //计算前后元素之间的空隙
                float gap = IsEnabled2
                    ? slot.Element.Bounds.Left - previousRectangle.Right
                    : slot.Element.Bounds.Top - previousRectangle.Bottom;

                // Horizontal example: previous Right 100 and next Left 130 give gap 30 and a
                // filler at X 100, width 30, covering the line's full Top and Height; touching or
                // overlapping elements give a gap of 0 or less and no filler.
                if (gap > 0f)
                {
                    RectangleF gapRectangle = IsEnabled2
                        ? new RectangleF(previousRectangle.Right, Bounds.Top, gap, Bounds.Height)
                        : new RectangleF(Bounds.Left, previousRectangle.Bottom, Bounds.Width, gap);

                    BoxFrame gapFrame = CreateFrame(gapRectangle, IsEnabled2);

                    // Each filler is flagged as a table row but not a table, and its frame and
                    // block are added to the outer frame and block together so both lists stay in
                    // step.
                    gapFrame.IsLayoutTableRow = true;

                    gapFrame.IsLayoutTable = false;

                    LayoutBlock gapBlock = new LayoutBlock(gapFrame);

                    frame.AddChild(gapFrame);

                    block.AddElement(gapBlock);
                }
            }

            previousRectangle = slot.Element.Bounds;

            LayoutBlock child = slot.Element as LayoutBlock;

            // Plain elements go through PlaceSlot; a LayoutBlock with the same orientation as the
            // outer frame gets a wrapping level of the other orientation; one with the other
            // orientation is added as is, its frame linked directly.
            if (child == null)
            {
                PlaceSlot(slot, block, frame);
            }
            else if (frame.IsVertical == child.Frame.IsVertical)
            {
                block.AddElement(WrapBlock(child, frame));
            }
            else
            {
                block.AddElement(child);

                frame.AddChild(child.Frame);
            }
        }

        block.Tag = Tag;

        return block;
    }

    /// <summary>
    /// 将一个单元包装到新的单元中
    /// </summary>
    private LayoutBlock WrapBlock(LayoutBlock child, BoxFrame parentFrame)
    {
        // The wrapper frame covers exactly the child's bounds and uses IsEnabled2, the opposite of
        // the outer frame built in BuildBlock.
        BoxFrame frame = CreateFrame(child.Bounds, IsEnabled2);

        frame.IsLayoutTable = false;

        LayoutBlock block = new LayoutBlock(frame);

        // The wrapper frame goes under the parent frame and the child frame under the wrapper,
        // matching the block nesting.
        parentFrame.AddChild(frame);

        block.AddElement(child);

        frame.AddChild(child.Frame);

        return block;
    }

    /// <summary>
    /// 将同当前元素在同一行或同一列的元素合并到该元素所在的集合中
    /// </summary>
    private void MergeOverlappingGroups()
    {
        foreach (ElementSlot slot in this)
        {
            if (slot.Element is LayoutBlock)
            {
                continue;
            }

            // The 0.5 argument goes to the position that matches the arrangement; the candidates
            // are then cut down to those that overlap the element across the main axis.
            ElementLine line = IsEnabled2
                ? LayoutWrapped(slot, 0.5f, 0f)
                : LayoutOutline(slot, 0f, 0.5f);

            line.ReplaceWith(SelectAligned(slot, IsEnabled2, line));

            if (line.IsEmpty)
            {
                continue;
            }

            // Only an element that is itself a group can absorb neighbours; each kept neighbour's
            // element moves into it and its slot is detached.
            PageElementGroup group = slot.Element as PageElementGroup;

            if (group == null)
            {
                continue;
            }

            foreach (ElementSlot item in line)
            {
                group.AddElement(item.Element);

                item.Detach();
            }
        }
    }

    /// <summary>
    /// 从集合中选出同当前元素对齐的元素
    /// </summary>
    private static ElementLine SelectAligned(ElementSlot slot, bool horizontal, ElementLine line)
    {
        ElementLine result = new ElementLine();

        foreach (ElementSlot item in line)
        {
            // When horizontal is true, two elements align if they share some vertical extent, as
            // in one row; otherwise they must share horizontal extent, as in one column.
            bool aligned = horizontal
                ? FloatMath.OverlapsVertically(item.Element, slot.Element)
                : FloatMath.OverlapsHorizontally(item.Element, slot.Element);

            if (aligned)
            {
                result.AddSlot(item);
            }
        }

        return result;
    }

    /// <summary>
    /// 将需要的坐标返回，将一个不能表达正确的坐标，写成能表达的资料
    /// </summary>
    /// <param name="sourceBound">源矩形</param>
    /// <returns>目的矩形</returns>
    private RectangleF ToRowMergeRectangle(RectangleF sourceBound)
    {
        // Example, horizontal: line (0, 50, 400, 30) and element (120, 55, 60, 20) give (120, 50,
        // 60, 30); the position along the axis is kept and the cross axis is taken from the line.
        if (IsEnabled2)
        {
            //横向排列时采用父版面的高度
            sourceBound.Height = this.Bounds.Height;

            sourceBound.Location = new PointF(sourceBound.Location.X, this.Bounds.Location.Y);
        }
        else
        {
            //获取父版面的宽度作为本身的宽度，这点理论上和浏览器的表格，行的宽度是不一致的，这里需要采用父版面宽度
            sourceBound.Width = this.Bounds.Width;

            sourceBound.Location = new PointF(this.Bounds.Location.X, sourceBound.Location.Y);
        }

        return sourceBound;
    }

    /// <summary>
    /// 将一行展开后排序，写入目标集合
    /// </summary>
    private void FlattenRow(ElementRow row, PageElementGroup target)
    {
        // Each flattened item is cast to ElementRow, so a non-row result would throw; nodes are
        // built before sorting and added to target in sorted order.
        ArrayList rows = NodeFlattener.Flatten(row, false);

        ElementNodeGroup nodes = new ElementNodeGroup();

        foreach (ElementRow item in rows)
        {
            nodes.AddElement(item);
        }

        NodeGroup group = new NodeGroup(nodes);

        nodes.AssignNodes(group.BuildNodes());

        NodeSorter.Sort(nodes);

        foreach (ElementSlot slot in nodes)
        {
            target.AddElement(slot.Element);
        }
    }

    /// <summary>
    /// 两个矩形在横向上重叠的宽度
    /// </summary>
    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        // Second is moved onto first's Y and Height, so only the X ranges count; X 0–100 and
        // 80–150 give 20, and disjoint ranges give width 0.
        return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    /// <summary>
    /// 将一个元素写入单元，同上一个单元横向重叠的行并入上一个单元
    /// </summary>
    private void PlaceSlot(ElementSlot slot, LayoutBlock block, BoxFrame frame)
    {
        // Only an ElementRow can join the previous cell, and only with more than 1 unit of X
        // overlap, whatever IsEnabled2 is; lastBlock is set only here and BuildBlock does not
        // clear it.
        if (lastBlock != null && slot.Element is ElementRow)
        {
            float overlap = HorizontalOverlap(lastBlock.Bounds, slot.Element.Bounds);

            if (overlap > 1f)
            {
                foreach (ElementSlot item in slot.Element)
                {
                    lastBlock.AddElement(item.Element);
                }

                // A merged row makes no cell and leaves lastBlock unchanged, so successive
                // overlapping rows all join the same cell.
                return;
            }
        }

        // Stretching first makes every cell span the line's full height when horizontal, or full
        // width when vertical.
        RectangleF rectangle = ToRowMergeRectangle(slot.Element.Bounds);

        BoxFrame cellFrame = CreateFrame(rectangle, IsEnabled2);

        cellFrame.IsLayoutTable = false;

        LayoutBlock cell = new LayoutBlock(cellFrame);

        frame.AddChild(cellFrame);

        if (slot.Element is ElementRow)
        {
            FlattenRow((ElementRow)slot.Element, cell);
        }
        else if (slot.Element is Line)
        {
            // A nested Line is rebuilt as a horizontal Line carrying the original Tag, with row
            // children flattened into it and other children added as they are.
            Line group = new Line(true);

            group.Tag = slot.Element.Tag;

            foreach (ElementSlot item in slot.Element)
            {
                ElementRow row = item.Element as ElementRow;

                if (row == null)
                {
                    group.AddElement(item.Element);
                }
                else
                {
                    FlattenRow(row, group);
                }

                cell.AddElement(group);
            }
        }
        else
        {
            cell.AddElement(slot.Element);
        }

        block.AddElement(cell);

        // Kept for the overlap check on the next row.
        lastBlock = cell;
    }

    /// <summary>
    /// 根据矩形的四条边创建边框
    /// </summary>
    private static BoxFrame CreateFrame(RectangleF rectangle, bool isVertical)
    {
        RectEdge[] edges = new RectEdgeSplitter(rectangle).Split();

        // The edge order from Split and the parameter order of BoxFrame must agree; changing
        // either one changes which side each frame edge becomes.
        return new BoxFrame(edges[3], edges[0], edges[1], edges[2], isVertical);
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);

        // Drawn after the base render, so the outline lies over the contents.
        LayoutRenderer.DrawBounds(context, Bounds, LayoutRenderer.BlockPen);
    }

    /// <summary>
    /// 横向排列时，检查是否有元素的比例小于1.3
    /// </summary>
    internal bool AnyItemSmall()
    {
        // Vertical and empty lines give false; the test is strict, so a ratio of exactly 1.3 is
        // not small.
        bool result = false;

        if (IsEnabled2)
        {
            foreach (ElementSlot slot in this)
            {
                if (FloatMath.GetAspectRatio(slot.Element) < 1.3f)
                {
                    result = true;

                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 横向排列时，检查是否所有元素的比例都不大于1.3
    /// </summary>
    internal bool AllItemsFit()
    {
        // Vertical lines give false and an empty horizontal line gives true; ratios 1.0 and 1.3
        // give true, while 1.31 gives false.
        bool result = true;

        if (!IsEnabled2)
        {
            result = false;
        }
        else
        {
            foreach (ElementSlot slot in this)
            {
                if (FloatMath.GetAspectRatio(slot.Element) > 1.3f)
                {
                    result = false;

                    break;
                }
            }
        }

        return result;
    }
}
