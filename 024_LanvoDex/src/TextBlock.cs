/*
 * Collects text elements into a block, merges pieces that share a line and measures the vertical
 * spacing between rows. AddElement flattens nested groups and wraps content groups, then either
 * appends an element or hands it to a TextElement already on the same line. Spacing comes from the
 * Y of each row's IsFinished point: GetLineGaps and ComputeGaps take differences between
 * consecutive rows, and IndexOf maps a Y to a gap index. CanMove and ContentHeight reduce those
 * gaps to a single number.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal class TextBlock : ElementGroup
{
    /// <summary>
    /// Overlap share, in either direction, at or above which AddElement tries to merge a new
    /// element into an existing line instead of appending it.
    /// </summary>
    internal static float OverlapThreshold = 0.75f;

    internal static float LineTolerance = 1.5f;

    internal override void Render(RenderContext A_0)
    {
        base.Render(A_0);
        DrawingHelper.DrawRectangle(A_0, Bounds(), DrawingHelper.BlockPen);
    }

    internal override bool AddElement(LayoutElement A_0)
    {
        bool result = true;
        // Only TextElement and BoxSequence are placed directly; nested blocks and groups are
        // unpacked child by child, content groups are wrapped, and anything else is rejected with
        // false.
        if (!(A_0 is TextElement) && !(A_0 is BoxSequence))
        {
            TextBlock block = A_0 as TextBlock;
            if (block != null)
            {
                foreach (IPageElement item in block)
                {
                    AddElement(item.GetElement());
                }
                return result;
            }
            ContentGroup content = A_0 as ContentGroup;
            if (content != null)
            {
                AddElement(new TextElement(content));
                return result;
            }
            ElementGroup group = A_0 as ElementGroup;
            if (group != null)
            {
                foreach (IPageElement item in group)
                {
                    AddElement(item.GetElement());
                }
                return result;
            }
            return false;
        }
        // When the overlap falls below the threshold both ways, for example ratios of 0.5 and 0.6,
        // the element is simply appended.
        if (!(GeometryHelper2.OverlapRatio(A_0, this) >= OverlapThreshold) && !(GeometryHelper2.OverlapRatio(this, A_0) >= OverlapThreshold))
        {
            base.AddElement(A_0);
            return result;
        }
        bool flag = false;
        // The first child that is a TextElement, whose location Y is close to the new element's
        // and whose bounds Y is within 1.5 of it, absorbs the element; a matching child of another
        // kind is passed over.
        foreach (IPageElement item in this)
        {
            PointF location = item.GetElement().Location();
            if (!GeometryHelper2.AreClose(location.Y, A_0.Location().Y))
            {
                continue;
            }
            RectangleF rectangleF = item.GetElement().Bounds();
            if (!GeometryHelper2.AreClose(rectangleF.Y, A_0.Bounds().Y, 1.5))
            {
                continue;
            }
            if (item.GetElement() is TextElement)
            {
                ((TextElement)item.GetElement()).AddElement(A_0);
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            base.AddElement(A_0);
        }
        return result;
    }

    internal override void AddElements(ArrayList A_0)
    {
        foreach (LayoutElement a in A_0)
        {
            AddElement(a);
        }
    }

    /// <summary>
    /// Returns zero for two rows or fewer; otherwise it returns the average row gap divided by the
    /// total width, so gaps averaging 14 over a width of 200 give 0.07.
    /// </summary>
    internal float CanMove()
    {
        double num2 = 0.0;
        if (RowCount() > 2)
        {
            num2 = ValueStatistics.Average(GetLineGaps());
            num2 /= TotalWidth();
        }
        return (float)num2;
    }

    /// <summary>
    /// Gives the gaps between consecutive rows from A_0 up to A_1 - 1: A_0 = 1 and A_1 = 4 give two
    /// gaps, and A_1 &lt;= A_0 + 1 gives an empty list. A negative A_0, or an A_1 beyond RowCount,
    /// throws ArgumentException.
    /// </summary>
    internal ArrayList ComputeGaps(int A_0, int A_1)
    {
        if (A_0 >= 0)
        {
            if (A_1 <= RowCount())
            {
                ArrayList arrayList = new ArrayList();
                int num = A_1 - A_0 - 1;
                int i = 0;
                while (i < num)
                {
                    PointF pointF = GetItem(i + A_0 + 1).IsFinished();
                    float y = pointF.Y;
                    PointF pointF2 = GetItem(i + A_0).IsFinished();
                    double value = (double)(y - pointF2.Y);
                    arrayList.Add(value);
                    i++;
                }
                return arrayList;
            }
        }
        throw new ArgumentException(PdfNamedAction.DecryptString("톐돒牆", 7) + ToString());
    }

    internal ArrayList GetLineGaps()
    {
        // Entry k holds row k+1's Y minus row k's Y, so n rows give n - 1 gaps.
        ArrayList arrayList = new ArrayList();
        if (RowCount() > 1)
        {
            double num2 = (double)GetItem(0).IsFinished().Y;
            for (int i = 1; i < RowCount(); i++)
            {
                double num3 = (double)GetItem(i).IsFinished().Y;
                double value = num3 - num2;
                arrayList.Add(value);
                num2 = num3;
            }
        }
        return arrayList;
    }

    internal int IndexOf(LayoutElement A_0)
    {
        // Row 0 is never matched, the Y values must be exactly equal, and num - 1 is the
        // GetLineGaps index of the gap ending at the matched row.
        int num = 1;
        while (num < RowCount())
        {
            PointF pointF = GetItem(num).IsFinished();
            if (pointF.Y == A_0.Location().Y)
            {
                return num - 1;
            }
            num++;
        }
        return -1;
    }

    internal float ContentHeight()
    {
        double num2 = 0.0;
        if (RowCount() > 1)
        {
            ArrayList gaps = GetLineGaps();
            num2 = ValueStatistics.Average(gaps);
            // Rounds to the nearest 0.5, with Math.Round sending halves to even: 13.3 becomes
            // 26.6, then 27, then 13.5, which the int cast at the end cuts to 13.
            num2 *= 2.0;
            num2 = Math.Round(num2);
            num2 /= 2.0;
        }
        else if (Parent() != null)
        {
            TextBlock parent = Parent() as TextBlock;
            if (parent != null)
            {
                ArrayList gaps = parent.GetLineGaps();
                // A single-row block takes the parent's gap at its own row, or the parent's
                // ContentHeight when no row matches.
                int num4 = parent.IndexOf(this);
                if (num4 <= -1)
                {
                    num2 = parent.ContentHeight();
                }
                else
                {
                    num2 = (double)gaps[num4];
                }
                // A gap under 6 that is more than 1 below the block's own height is replaced by
                // that height.
                if (num2 < 6.0)
                {
                    RectangleF rectangleF2 = Bounds();
                    if (rectangleF2.Height - num2 > 1.0)
                    {
                        num2 = Bounds().Height;
                    }
                }
            }
        }
        // If there is still no height, a single row uses its tallest item plus 0.5, counting each
        // BoxSequence as 1, and 12 is the last fallback.
        if (num2 == 0.0)
        {
            if (RowCount() == 1)
            {
                for (int i = 0; i < GetItem(0).GetTotalCount(); i++)
                {
                    BoxSequence box = GetItem(0).GetItem(i) as BoxSequence;
                    if (box == null)
                    {
                        RectangleF rectangleF = GetItem(0).GetItem(i).Bounds();
                        num2 = Math.Max(num2, rectangleF.Height + 0.5);
                    }
                    else
                    {
                        num2 = Math.Max(num2, 1.0);
                    }
                }
            }
            if (num2 == 0.0)
            {
                num2 = 12.0;
            }
        }
        if (num2 < 0.0)
        {
            return 0f;
        }
        return (int)num2;
    }

    internal HorizontalAlignmentEnum Alignment()
    {
        return DetectAlignment();
    }

    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    internal float FirstRowHeight()
    {
        if (RowCount() == 0)
        {
            return 0f;
        }
        LayoutGroup als = GetItem(0);
        return als.GetMaxHeight();
    }
}
