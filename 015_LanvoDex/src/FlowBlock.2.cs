/*
 * Groups page elements into a block of lines and measures the block's line spacing. Incoming
 * elements go through ApplyLayout. It unwraps blocks and containers and wraps bare text runs into
 * text blocks. A text block or frame is either merged into an overlapping text cell on the same
 * line or handed to the base class. The spacing helpers use the Y of each child's Location, so the
 * gaps are positive only when children are ordered top to bottom. ContentHeight builds on
 * ComputeVerticalSpacings and, for a single-line block, on its parent's spacings and IndexOfLine.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class FlowBlock : PageElementPrototype
{
    /// <summary>
    /// Threshold that Geometry.OverlapRatio must reach, in either direction, before ApplyLayout
    /// tries to merge a text block or frame into an existing cell.
    /// </summary>
    internal static readonly float MinOverlapRatio = 0.75f;
    internal static readonly float LineSpacingTolerance = 1.5f;

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        // The outline is drawn after the base rendering.
        BoundsPainter.Draw(context, Bounds, BoundsPainter.BlockOutline);
    }

    internal override bool ApplyLayout(FlowElement element)
    {
        if (element is TextBlock || element is Frame)
        {
            // Overlap is tested both ways, so either a small element inside this block or a large
            // element around it can qualify.
            if (Geometry.OverlapRatio(element, this) >= MinOverlapRatio
                || Geometry.OverlapRatio(this, element) >= MinOverlapRatio)
            {
                bool merged = false;
                // Takes the first cell that meets three tests: its content starts at the element's
                // Y, its bounds top is within 1.5 of the element's, and it holds a TextBlock. The
                // element is handed to that text block and the search stops.
                foreach (Cell cell in this)
                {
                    PointF location = cell.Content.Location;
                    if (!Geometry.IsClose(location.Y, element.Location.Y))
                    {
                        continue;
                    }

                    RectangleF bounds = cell.Content.Bounds;
                    if (!Geometry.IsClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }

                    if (!(cell.Content is TextBlock))
                    {
                        continue;
                    }

                    ((PageElementPrototype)cell.Content).ApplyLayout(element);
                    merged = true;
                    break;
                }

                // No line matched, so the element is added through the base class, as in the
                // non-overlapping case.
                if (!merged)
                {
                    base.ApplyLayout(element);
                }
            }
            else
            {
                base.ApplyLayout(element);
            }
            // Text blocks and frames are reported as handled whether they were merged or not.
            return true;
        }

        // Blocks are flattened. Each cell's content is laid out on its own, so nested blocks are
        // unwrapped recursively.
        FlowBlock block = element as FlowBlock;
        if (block != null)
        {
            foreach (Cell cell in block)
            {
                ApplyLayout(cell.Content);
            }
            return true;
        }

        TextRun run = element as TextRun;
        if (run != null)
        {
            // A bare run is wrapped into a TextBlock and passed back in, so it follows the
            // TextBlock path above.
            TextBlock textBlock = new TextBlock(run);
            ApplyLayout(textBlock);
            return true;
        }

        PageElementPrototype container = element as PageElementPrototype;
        // Elements that are none of the handled types and not containers are rejected with false.
        if (container == null)
        {
            return false;
        }

        foreach (Cell cell in container)
        {
            ApplyLayout(cell.Content);
        }
        return true;
    }

    /// <summary>
    /// Items are laid out in list order, and the boolean results are discarded.
    /// </summary>
    internal override void ApplyToItems(ArrayList items)
    {
        foreach (FlowElement item in items)
        {
            ApplyLayout(item);
        }
    }

    /// <summary>
    /// Smallest gap between consecutive child lines divided by the block's Height. Blocks with two
    /// or fewer children give 0. Example: line Ys 0, 14, 26 with Height 40 give spacings 14 and 12,
    /// so the result is 12/40 = 0.3.
    /// </summary>
    internal float AverageGapSize
    {
        get
        {
            double gap;
            if (Count > 2)
            {
                gap = MathUtil.Min(ComputeVerticalSpacings());
                gap /= Height;
            }
            else
            {
                gap = 0.0;
            }
            return (float)gap;
        }
    }

    /// <summary>
    /// Gaps between consecutive child Ys for children start to end-1, giving end-start-1 values.
    /// Example: start 1, end 4 reads children 1, 2, 3 and returns Y2-Y1 and Y3-Y2. When end &lt;=
    /// start+1 the list is empty.
    /// </summary>
    internal ArrayList ComputeRowGaps(int start, int end)
    {
        if (start < 0 || end > Count)
        {
            throw new ArgumentException(ToString());
        }

        ArrayList dList = new ArrayList();
        int j = end - start - 1;
        int i = 0;
        while (i < j)
        {
            PointF p2 = GetChild(i + start + 1).Location;
            PointF p1 = GetChild(i + start).Location;
            double dis = p2.Y - p1.Y;
            dList.Add(dis);
            i = i + 1;
        }
        return dList;
    }

    /// <summary>
    /// 返回行距集合
    /// </summary>
    /// <returns></returns>
    internal ArrayList ComputeVerticalSpacings()
    {
        // One entry per adjacent pair, where entry k is Y(k+1) - Y(k). Fewer than two children
        // yield an empty list. Example: Ys 10, 24, 38 give 14, 14.
        ArrayList dList = new ArrayList();
        if (Count > 1)
        {
            double previous = GetChild(0).Location.Y;
            int i = 1;
            while (i < Count)
            {
                double current = GetChild(i).Location.Y;
                dList.Add(current - previous);
                previous = current;
                i = i + 1;
            }
        }
        return dList;
    }

    /// <summary>
    /// Returns i-1 for the first child i (counting from 1) whose Y exactly equals pe's Y. That is
    /// the index in ComputeVerticalSpacings of the gap ending at that line. Child 0 is never
    /// matched, and no match gives -1.
    /// </summary>
    internal int IndexOfLine(FlowElement pe)
    {
        int i = 1;

        while (i < Count)
        {
            PointF pa;
            PointF pb;
            pa = GetChild(i).Location;
            pb = pe.Location;
            if (pa.Y == pb.Y)
            {
                return i - 1;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// 行距的实际高度
    /// </summary>
    internal float ContentHeight
    {
        get
        {
            double h = 0;
            // With several lines, the smallest spacing is rounded to the nearest half by doubling,
            // rounding and halving, and the final int cast then truncates it. Example: 13.3
            // becomes 26.6, then 27, then 13.5, and is returned as 13.
            if (Count > 1)
            {
                ArrayList list = ComputeVerticalSpacings();
                h = MathUtil.Min(list);
                h *= 2;
                h = Math.Round(h);
                h /= 2;
            }
            else if (Parent != null)
            {
                // A single-line block borrows the parent's spacing for its own line. When its Y
                // matches no child of the parent, it uses the parent's ContentHeight instead.
                FlowBlock parent = Parent as FlowBlock;
                if (parent != null)
                {
                    ArrayList spacings = parent.ComputeVerticalSpacings();
                    int index = parent.IndexOfLine(this);
                    if (index <= -1)
                    {
                        h = parent.ContentHeight;
                    }
                    else
                    {
                        h = (double)spacings[index];
                    }

                    // A spacing under 6 that is more than 1 below the block's own height is
                    // replaced by that height.
                    if (h < 6 && Bounds.Height - h > 1)
                    {
                        h = Bounds.Height;
                    }
                }
            }

            // If the height is still zero and the block has one child, it becomes the tallest
            // grandchild plus 0.5, with frames counting as at least 1. If nothing gives a height,
            // it falls back to 12.
            if (h == 0)
            {
                if (Count == 1)
                {
                    int i = 0;
                    while (i < GetChild(0).ChildCount)
                    {
                        Frame frame = GetChild(0).GetChild(i) as Frame;
                        if (frame == null)
                        {
                            h = Math.Max(h, GetChild(0).GetChild(i).Bounds.Height + 0.5);
                        }
                        else
                        {
                            h = Math.Max(h, 1);
                        }
                        i++;
                    }
                }

                if (h == 0)
                {
                    h = 12;
                }
            }

            // A negative height, as from children ordered bottom to top, returns 0.
            if (h < 0)
            {
                return 0;
            }
            return (int)h;
        }
    }

    /// <summary>
    /// 得到对齐方式
    /// </summary>
    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetPar();
        }
    }

    /// <summary>
    /// Returns Left regardless of the block's contents.
    /// </summary>
    private HorizontalAlignmentEnum GetPar()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Collects each child's absolute offset from the block's left edge, right edge and word
    /// centre. If any grandchild is a Frame, it returns false with empty lists. Right and centre
    /// offsets skip the last line unless it is the only one. The result becomes true once any right
    /// or centre entry is added, so an empty block returns false.
    /// </summary>
    private bool GetLeftRightCenter(out ArrayList leftList, out ArrayList wordCenterList, out ArrayList rightList)
    {
        bool result = true;

        leftList = new ArrayList();
        wordCenterList = new ArrayList();
        rightList = new ArrayList();

        int i = 0;
        while (i < Count)
        {
            int j = 0;
            while (j < GetChild(i).ChildCount)
            {
                if (GetChild(i).GetChild(j) is Frame)
                {
                    result = false;
                    // The break only leaves the inner loop. The outer loop keeps scanning, but
                    // result stays false.
                    break;
                }
                j++;
            }
            i++;
        }

        if (!result)
        {
            return result;
        }

        result = false;
        i = 0;
        while (i < Count)
        {
            //获得行左距
            leftList.Add(Math.Abs((double)GetChild(i).Bounds.Left - Bounds.Left));
            if (i != Count - 1 || Count == 1)
            {
                rightList.Add(Math.Abs((double)GetChild(i).Bounds.Right - Bounds.Right));
                wordCenterList.Add(Math.Abs((double)GetChild(i).WordCenter.X - WordCenter.X));
                result = true;
            }
            i++;
        }

        return result;
    }
}
