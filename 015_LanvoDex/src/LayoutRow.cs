/*
 * Groups layout elements into a row and measures how that row is spaced vertically. Incoming
 * elements go through HasOverlap, which flattens rows, groups and point shapes down to runs and
 * line breaks. Each run or line break goes either into a matching run already held here or to the
 * base group. GetGaps gives the origin Y differences between neighbouring items. MeanSpacing and
 * RowHeight build on those gaps, and IndexOf maps an element to a gap position. A row with one
 * item borrows its height from the previous row.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Blocks;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// 行
/// </summary>
internal class LayoutRow : ElementGroup
{
    /// <summary>
    /// Used in HasOverlap as the minimum overlap ratio, in either direction, for an element to
    /// count as overlapping this row.
    /// </summary>
    static float ThinLineWidth = 0.75f;
    static float ThickLineWidth = 1.5f;

    #region 方法

    /// <summary>
    /// Draws the base content first, then outlines this row's bounds in the row colour.
    /// </summary>
    internal override void Draw(RenderContext2 context)
    {
        base.Draw(context);
        RenderContext.DrawBounds(context, Bounds(), RenderContext.RowColor);
    }

    /// <summary>
    /// 添加元素
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal override bool HasOverlap(LayoutElement element)
    {
        if (element is CompositeRun || element is LineBreakElement)
        {
            // The ratio is checked both ways, so a small element mostly inside the row qualifies
            // even when it covers little of the row.
            if (GeometryHelper.OverlapRatio(element, this) >= ThinLineWidth || GeometryHelper.OverlapRatio(this, element) >= ThinLineWidth)
            {
                bool b = false;
                IEnumerator e1 = this.GetEnumerator();
                try
                {
                    while (e1.MoveNext())
                    {
                        // An item matches only if its origin Y and its bounds Y are both close to
                        // the element's, the bounds within a tolerance of 1.5. Only the first
                        // matching CompositeRun receives the element.
                        var box = (ElementHolder)e1.Current;

                        PointF p1 = box.Element().Origin();
                        PointF p2 = element.Origin();
                        if (!GeometryHelper.IsClose(p1.Y, p2.Y))
                            continue;

                        RectangleF r1 = box.Element().Bounds();
                        RectangleF r2 = element.Bounds();
                        if (!GeometryHelper.IsClose(r1.Y, r2.Y, 1.5))
                            continue;

                        //如果相交并且box为paragraph
                        if (box.Element() is CompositeRun)
                        {
                            ((ElementGroup)box.Element()).HasOverlap(element);
                            b = true;
                            break;
                        }
                    }
                }
                finally
                {
                    // Disposes the enumerator as a foreach would, because the loop is written by
                    // hand.
                    var disposable = e1 as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }

                // With no matching run, or no sufficient overlap, the element goes to the base
                // group. Runs and line breaks always report true.
                if (b == false)
                {
                    base.HasOverlap(element);
                }
            }
            else
            {
                base.HasOverlap(element);
            }
            return true;
        }

        // LayoutRow derives from ElementGroup, so this branch must come before the general group
        // branch. Both flatten their holders through this method one by one.
        LayoutRow row = element as LayoutRow;
        if (row != null)
        {
            foreach (ElementHolder box in row)
            {
                this.HasOverlap(box.Element());
            }
            return true;
        }

        PointShape point = element as PointShape;
        if (point != null)
        {
            // A point shape is wrapped in a new CompositeRun so that it takes the run path above.
            this.HasOverlap(new CompositeRun(point));
            return true;
        }

        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementHolder pair in group)
            {
                this.HasOverlap(pair.Element());
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// 添加Box集合
    /// </summary>
    /// <param name="elements"></param>
    internal override void VisitAll(ArrayList elements)
    {
        // Elements are offered in list order, and the results of HasOverlap are ignored. An entry
        // that is not a LayoutElement throws at the cast.
        foreach (LayoutElement A in elements)
        {
            HasOverlap(A);
        }
    }

    #endregion

    #region 属性

    /// <summary>
    /// 获取Box相对前一个box的平均间距
    /// </summary>
    internal float MeanSpacing()
    {
        // Returns 0 unless the row has more than two items. For example, gaps 12 and 14 with an
        // average height of 10 give 13 / 10 = 1.3.
        double A = 0;
        if (this.ItemCount() > 2)
        {
            ArrayList list = GetGaps();
            A = Statistics.Mean(list);
            A = A / this.AverageHeight();
        }
        return (float)A;
    }

    /// <summary>
    /// 获取行中相邻Box之间的纵向间距数组
    /// </summary>
    /// <param name="startIndex">参考行起始索引</param>
    /// <param name="endIndex">参考行终止索引</param>
    /// <returns></returns>
    internal ArrayList GetSpacings(int startIndex, int endIndex)
    {
        // The result holds endIndex - startIndex - 1 differences. For example, start 1 and end 4
        // give item2.Y - item1.Y and item3.Y - item2.Y, so item 4 is never read. An end no greater
        // than start + 1 yields an empty list.
        if (startIndex < 0 || endIndex > this.ItemCount())
        {
            throw new ArgumentException("起始索引错误 " + this.ToString());
        }

        ArrayList spacings = new ArrayList();
        int num2 = (endIndex - startIndex) - 1;
        for (int i = 0; i < num2; i++)
        {
            PointF ptR1 = this[(i + startIndex) + 1].Origin();
            PointF ptL1 = this[i + startIndex].Origin();
            double num5 = ptR1.Y - ptL1.Y;
            spacings.Add(num5);
        }
        return spacings;
    }

    /// <summary>
    /// 获取Box相对前一个box的间距
    /// </summary>
    /// <returns></returns>
    internal ArrayList GetGaps()
    {
        // For n items this returns n - 1 gaps, where gap k is item k+1's origin Y minus item k's.
        if (this.ItemCount() <= 1)
        {
            return new ArrayList();
        }
        ArrayList gaps = new ArrayList();
        double num3 = 0;
        num3 = this[0].Origin().Y;
        for (int j = 1; j < this.ItemCount(); j++)
        {
            PointF ptR1 = this[j].Origin();
            double num4 = ptR1.Y;
            double num5 = num4 - num3;
            gaps.Add(num5);
            num3 = num4;
        }
        return gaps;
    }

    /// <summary>
    /// 获取某一个Box在这个行中的索引
    /// </summary>
    /// <param name="element">一个Box</param>
    /// <returns></returns>
    internal int IndexOf(LayoutElement element)
    {
        // The search starts at 1 and returns i - 1, which is the position in GetGaps of the gap
        // ending at the matching item. Matching uses exact Y equality.
        for (int i = 1; i < this.ItemCount(); i++)
        {
            PointF p = this[i].Origin();
            if (p.Y == element.Origin().Y)
            {
                return (i - 1);
            }
        }
        return -1;
    }

    /// <summary>
    /// 获取行高
    /// </summary>
    internal float RowHeight()
    {
        double A = 0;
        if (this.ItemCount() <= 1)
        {
            // A single-item row takes its height from the previous row's gap that ends at its own
            // Y. If there is no such gap, it uses that row's RowHeight recursively.
            LayoutRow previous = PreviousRow() as LayoutRow;
            if (previous != null)
            {
                ArrayList gaps = previous.GetGaps();
                int index = previous.IndexOf(this);
                if (index <= -1)
                {
                    A = previous.RowHeight();
                }
                else
                {
                    A = (double)gaps[index];
                }
                // A borrowed height under 6 is replaced by this row's bounds height when the
                // bounds are taller by more than 1.
                if (A < 6 && Bounds().Height - A > 1)
                {
                    A = Bounds().Height;
                }
            }
        }
        else
        {
            ArrayList list = GetGaps();
            // The mean gap is rounded to the nearest 0.5. For example, 13.3 becomes 26.6, rounds
            // to 27 and gives 13.5. Math.Round rounds midpoints to even, so 13.25 becomes 26.5,
            // rounds to 26 and gives 13.
            A = Statistics.Mean(list);
            A *= 2;
            A = System.Math.Round(A);
            A = A / 2;
        }

        if (A == 0)
        {
            if (this.ItemCount() == 1)
            {
                // A zero height falls back to the tallest sub-element plus 0.5, with line breaks
                // counting as 1, and finally to 12.
                for (int i = 0; i < this[0].Count(); i++)
                {
                    if (this[0][i] is LineBreakElement)
                    {
                        A = System.Math.Max(A, 1.0);
                    }
                    else
                    {
                        A = System.Math.Max(A, this[0][i].Bounds().Height + 0.5);
                    }
                }
            }
            if (A == 0) A = 12;
        }

        if (A < 0)
        {
            return 0;
        }
        // A negative height becomes 0. The cast truncates, so 13.5 is returned as 13.
        return (int)A;
    }

    /// <summary>
    /// 获取行的对齐属性
    /// </summary>
    internal HorizontalAlignmentEnum Alignment()
    {
        return this.DetectAlignment();
    }
    #endregion

    #region 私有方法

    /// <summary>
    /// 根据内容获取行的对齐属性
    /// </summary>
    /// <returns></returns>
    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// 获得左右集合
    /// </summary>
    /// <param name="leftGaps">与左边界间距集合</param>
    /// <param name="cornerGaps">与右下角横坐标间距集合</param>
    /// <param name="rightGaps">与右边界间距集合</param>
    private bool CollectEdges(out ArrayList leftGaps, out ArrayList cornerGaps, out ArrayList rightGaps)
    {
        // Any line break in any item makes this return false with all three lists empty. The break
        // only ends the inner loop, so the remaining items are still scanned.
        leftGaps = new ArrayList();
        cornerGaps = new ArrayList();
        rightGaps = new ArrayList();
        bool result = true;
        for (int j = 0; j < this.ItemCount(); j++)
        {
            for (int i = 0; i < this[j].Count(); i++)
            {
                if (this[j][i] is LineBreakElement)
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
        for (int j = 0; j < this.ItemCount(); j++)
        {
            double left = this[j].Bounds().Left;
            leftGaps.Add(System.Math.Abs(left - this.Bounds().Left));
            // Left gaps are taken for every item. Right and corner gaps skip the last item unless
            // it is the only one. The result is true only when at least one right gap was added,
            // so an empty row returns false.
            if (j == this.ItemCount() - 1 && this.ItemCount() != 1)
            {
                continue;
            }
            double right = this[j].Bounds().Right;
            rightGaps.Add(System.Math.Abs(right - this.Bounds().Right));
            double cornerX = this[j].BottomRight().X;
            cornerGaps.Add(System.Math.Abs(cornerX - this.BottomRight().X));
            result = true;
        }
        return result;
    }

    #endregion
}
