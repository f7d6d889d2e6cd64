/*
 * Groups flow elements into rows and derives paragraph layout metrics from the rows' vertical
 * positions. Accept routes each incoming element: fragments are merged into an existing composite
 * row at the same height or added as new children, and nested containers and lines are unpacked
 * into fragments. Gaps, spacing, line height and indents all walk the children in their stored
 * order through GetChild and RowCount, so the results depend on the order in which rows were
 * accepted. LineHeight on a single-row block asks a parent LineBlock for the gap that leads to it.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LineBlock : Container
{
    /// <summary>
    /// 正在绘图到界面
    /// </summary>
    /// <param name="page"></param>
    internal override void Render(RenderContext page)
    {
        base.Render(page);
        DebugOverlay.DrawBounds(page, Bounds, DebugOverlay.BlockColor);
    }

    internal override bool Accept(FlowElement element)
    {
        bool flag = true;
        if (element is CompositeElement || element is TextFragment)
        {
            // The overlap is tested in both directions, so a small fragment inside a large block,
            // or the reverse, counts once either covers at least OverlapThreshold (0.75) of the
            // other.
            if (Geometry.OverlapRatio(element, this) >= OverlapThreshold || Geometry.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                foreach (Element item in this)
                {
                    // A fragment joins a row only when the row sits at nearly the same Y location
                    // and its top edge is within 1.5 units; the first composite row that qualifies
                    // takes it.
                    if (!Geometry.NearlyEqual(item.Cell.Location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    if (!Geometry.NearlyEqual(item.Cell.Bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (item.Cell is CompositeElement)
                    {
                        ((Container)item.Cell).Accept(element);
                        merged = true;
                        break;
                    }
                }
                if (!merged)
                {
                    base.Accept(element);
                }
            }
            else
            {
                base.Accept(element);
            }
            return flag;
        }
        // LineBlock is tested before the general Container branch; both unpack children and accept
        // each cell on its own, so nested blocks are flattened into this one.
        LineBlock block = element as LineBlock;
        if (block != null)
        {
            foreach (Element item in block)
            {
                Accept(item.Cell);
            }
            return flag;
        }
        TextLine line = element as TextLine;
        if (line != null)
        {
            // A bare text line is wrapped as a composite row so that it goes through the overlap
            // and merge test above.
            Accept(new CompositeElement(line));
            return flag;
        }
        Container container = element as Container;
        if (container != null)
        {
            foreach (Element item in container)
            {
                Accept(item.Cell);
            }
            return flag;
        }
        // Elements of any other kind are refused and are not added.
        return false;
    }

    internal override void AcceptAll(ArrayList elements)
    {
        foreach (FlowElement element in elements)
        {
            Accept(element);
        }
    }

    /// <summary>
    /// 获取相对行距
    /// </summary>
    internal float Spacing
    {
        get
        {
            double num = 0.0;
            // Fewer than three rows gives 0. Example: gaps 14, 14 and 16 average 14.67; divided by
            // FontSize 12 this gives about 1.22.
            if (RowCount > 2)
            {
                num = MathUtil.Average(ComputeGaps());
                num /= FontSize;
            }
            return (float)num;
        }
    }

    /// <summary>
    /// 获取行高
    /// </summary>
    /// <param name="rowIndexFrom">上边单元格的行下标</param>
    /// <param name="rowIndexTo">下边单元格的行下标</param>
    /// <returns></returns>
    internal ArrayList ComputeDeltas(int rowIndexFrom, int rowIndexTo)
    {
        // Only the outer bounds are checked. Example: from 1 to 4 gives 4 - 1 - 1 = 2 deltas, Y2 -
        // Y1 and Y3 - Y2. When to is at most from + 1, the list is empty.
        if (rowIndexFrom < 0 || rowIndexTo > RowCount)
        {
            throw new ArgumentException("Index " + rowIndexFrom + " is out of range [0-" + ToString() + "].");
        }
        ArrayList arrayList = new ArrayList();
        int num2 = rowIndexTo - rowIndexFrom - 1;
        for (int num3 = 0; num3 < num2; num3++)
        {
            float y = GetChild(num3 + rowIndexFrom + 1).Location.Y;
            PointF pointF2 = GetChild(num3 + rowIndexFrom).Location;
            double num4 = y - pointF2.Y;
            arrayList.Add(num4);
        }
        return arrayList;
    }

    /// <summary>
    /// 获取行距
    /// </summary>
    /// <returns></returns>
    internal ArrayList ComputeGaps()
    {
        ArrayList arrayList = new ArrayList();
        // Gives RowCount - 1 gaps between neighbouring rows. Example: rows at Y 100, 114 and 130
        // give [14, 16]. No rows or one row gives an empty list.
        if (RowCount > 1)
        {
            double num = GetChild(0).Location.Y;
            for (int i = 1; i < RowCount; i++)
            {
                double num2 = GetChild(i).Location.Y;
                double value = num2 - num;
                arrayList.Add(value);
                num = num2;
            }
        }
        return arrayList;
    }

    /// <summary>
    /// 寻找表格开始行下标
    /// </summary>
    /// <param name="cell"></param>
    /// <returns></returns>
    internal int IndexOf(FlowElement cell)
    {
        // The scan starts at row 1 and returns start - 1, the index of the gap that ends at the
        // matching row in ComputeGaps. A match with row 0 is never found, and the Y values must be
        // exactly equal.
        int start = 1;
        while (start < RowCount)
        {
            if (GetChild(start).Location.Y == cell.Location.Y)
            {
                return start - 1;
            }
            start++;
        }
        return -1;
    }

    /// <summary>
    /// 获取行高
    /// </summary>
    /// <returns></returns>
    internal float LineHeight
    {
        get
        {
            double num = 0.0;
            // A single-row block takes its spacing from the parent: the gap leading to it, or the
            // parent's own LineHeight when no row at that Y exists. Without a LineBlock parent,
            // num stays 0 and the fallback below applies.
            if (RowCount <= 1)
            {
                if (Parent != null)
                {
                    LineBlock parent = Parent as LineBlock;
                    if (parent != null)
                    {
                        ArrayList arrayList = parent.ComputeGaps();
                        int num2 = parent.IndexOf(this);
                        if (num2 > -1)
                        {
                            num = (double)arrayList[num2];
                        }
                        else
                        {
                            num = parent.LineHeight;
                        }
                        // A gap under 6 that is more than one unit shorter than this block's own
                        // height is taken as overlap, and the height is used instead.
                        if (num < 6.0 && Bounds.Height - num > 1.0)
                        {
                            num = Bounds.Height;
                        }
                    }
                }
            }
            else
            {
                ArrayList arrayList2 = ComputeGaps();
                num = MathUtil.Average(arrayList2);
                // Rounds the average gap to the nearest half unit: 13.3 becomes 26.6, then 27,
                // then 13.5. Math.Round rounds midpoints to even, so 13.25 becomes 13.
                num *= 2.0;
                num = Math.Round(num);
                num /= 2.0;
            }
            if (num == 0.0)
            {
                // When no spacing was found, a single row uses its tallest non-text item plus 0.5;
                // text fragments add only 1. An empty block, or one with no items, falls back to
                // 12.
                if (RowCount == 1)
                {
                    for (int num3 = 0; num3 < GetChild(0).ItemCount; num3++)
                    {
                        TextFragment obj = GetChild(0).GetChild(num3) as TextFragment;
                        if (obj == null)
                        {
                            num = Math.Max(num, GetChild(0).GetChild(num3).Bounds.Height + 0.5);
                        }
                        else
                        {
                            num = Math.Max(num, 1.0);
                        }
                    }
                }
                if (num == 0.0)
                {
                    num = 12.0;
                }
            }
            if (num < 0.0)
            {
                return 0f;
            }
            // The result is truncated to a whole number, so 13.5 is returned as 13.
            return (int)num;
        }
    }

    /// <summary>
    /// 获取对齐方式
    /// </summary>
    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return DefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// 计算各行相对块的左缩进、锚点偏移与右缩进
    /// </summary>
    private bool TryGetIndents(out ArrayList leftIndents, out ArrayList anchorOffsets, out ArrayList rightIndents)
    {
        bool result = true;
        leftIndents = new ArrayList();
        anchorOffsets = new ArrayList();
        rightIndents = new ArrayList();
        for (int num = 0; num < RowCount; num++)
        {
            for (int i = 0; i < GetChild(num).ItemCount; i++)
            {
                // Any text fragment in any row stops indent detection; the break only leaves the
                // inner loop, but result stays false.
                if (GetChild(num).GetChild(i) is TextFragment)
                {
                    result = false;
                    break;
                }
            }
        }
        if (!result)
        {
            return result;
        }
        result = false;
        for (int j = 0; j < RowCount; j++)
        {
            double left = GetChild(j).Bounds.Left;
            leftIndents.Add(Math.Abs(left - Bounds.Left));
            // The last row gets no right indent or anchor offset unless it is the only row, so
            // leftIndents has RowCount entries and the other two lists have one fewer. An empty
            // block returns false.
            if (j != RowCount - 1 || RowCount == 1)
            {
                double right = GetChild(j).Bounds.Right;
                rightIndents.Add(Math.Abs(right - Bounds.Right));
                double x = GetChild(j).Anchor.X;
                anchorOffsets.Add(Math.Abs(x - Anchor.X));
                result = true;
            }
        }
        return result;
    }

    static LineBlock()
    {
        // OverlapThreshold is the share of overlap that Accept needs before it tries to merge a
        // fragment into an existing row.
        OverlapThreshold = 0.75f;
        GapThreshold = 1.5f;
    }
}
