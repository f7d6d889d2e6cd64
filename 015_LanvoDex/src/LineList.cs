/*
 * Groups page text into lines and measures them. Accept flattens incoming lists and wraps raw text
 * elements into ScriptedRun objects, then either appends a run or folds it into an existing run on
 * the same row. The numeric members work from the Location.Y of consecutive children.
 * ComputeDeltas feeds AverageSpacing and TotalHeight, and IndexOfLine returns an index into that
 * same delta list, so a nested LineList can look up the gap leading to it in its parent.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class LineList:ElementList
{
    static LineList()
    {
        // Gap threshold for Accept: when the gap is 0.75 or more, a run is first offered to an
        // existing run on the same row instead of being appended.
        MAX_SPACE = 0.75f;
        MAX_HEIGHT = 0.5f * 3;
    }

    #region
    //最大字符间距
    public readonly static float MAX_SPACE;
    public readonly static float MAX_HEIGHT;

    internal override void Draw(IRenderContext context)
    {
        base.Draw(context);
        // Outlines the line's Bounds with the default pen after the base class has drawn the
        // children.
        RenderContext.DrawRectangle(context, Bounds, RenderContext.DefaultPen);
    }

    /// <summary>
    /// 合并行
    /// </summary>
    internal override bool Accept(Element element)
    {
        bool accepted = true;
        // Only runs and groups are stored directly; other accepted types are unpacked or converted
        // below and re-enter Accept.
        if (element is ScriptedRun || element is ElementGroup)
        {
            // The gap is measured with the arguments in both orders, so an element on either side
            // of the line is caught.
            if (FloatUtil.HorizontalGap(element, this) >= MAX_SPACE || FloatUtil.HorizontalGap(this, element) >= MAX_SPACE)
            {
                bool merged = false;
                foreach (ChildItem item in this)
                {
                    // A target must share the element's Y location, have a bounds top within 1.5
                    // of it and be a ScriptedRun; the first match takes the element through its
                    // own Accept.
                    if (!FloatUtil.AreClose(item.Content.Location.Y, element.Location.Y))
                        continue;
                    if (!FloatUtil.AreClose(item.Content.Bounds.Y, element.Bounds.Y, 1.5))
                        continue;
                    if (!(item.Content is ScriptedRun))
                        continue;
                    ((ElementList)(ScriptedRun)item.Content).Accept(element);
                    merged = true;
                    break;
                }
                // No run on the same row, so the element becomes a new child of this line.
                if (!merged)
                    base.Accept(element);
            }
            else
            {
                base.Accept(element);
            }
        }
        else
        {
            LineList lines = element as LineList;
            if (lines != null)
            {
                foreach (ChildItem item in lines)
                    Accept(item.Content);
            }
            else
            {
                PageTextElement text = element as PageTextElement;
                if (text != null)
                {
                    // Raw text is wrapped in a run and re-accepted, so it goes through the run
                    // branch above.
                    ScriptedRun run = new ScriptedRun(text);
                    Accept((Element)run);
                }
                else
                {
                    ElementList list = element as ElementList;
                    if (list != null)
                    {
                        foreach (ChildItem item in list)
                            Accept(item.Content);
                    }
                    else
                    {
                        // Only this case yields false; results of the recursive calls are ignored,
                        // so a list argument reports true even if some contents were refused.
                        accepted = false;
                    }
                }
            }
        }
        return accepted;
    }

    internal override void ApplyToAll(ArrayList elements)
    {
        foreach (Element element in elements)
            Accept(element);
    }

    internal float AverageSpacing
    {
        get
        {
            double spacing;
            // Needs at least three children (two deltas); children at Y 10, 22 and 34 give deltas
            // 12 and 12, so the result is 12 divided by Padding.
            if (Count > 2)
            {
                spacing = MathUtil.GetModeValueSmaller(ComputeDeltas());
                spacing /= Padding;
            }
            else
            {
                spacing = 0;
            }
            return (float)spacing;
        }
    }

    internal ArrayList ComputeGaps(int start, int end)
    {
        // start is inclusive and end exclusive; when end is no greater than start + 1, the result
        // is an empty list rather than an error.
        if (start < 0 || end > Count)
            throw new ArgumentException("" + ToString());

        ArrayList gaps = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            // For example, start 1 and end 4 give two gaps: Y[2]-Y[1] and Y[3]-Y[2].
            double gap = this[i + start + 1].Location.Y - this[i + start].Location.Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    internal ArrayList ComputeDeltas()
    {
        ArrayList deltas = new ArrayList();
        // Returns Count - 1 boxed doubles, each being a child's Y minus the previous child's Y;
        // fewer than two children give an empty list.
        if (Count > 1)
        {
            double previous = this[0].Location.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = this[i].Location.Y;
                deltas.Add(current - previous);
                previous = current;
            }
        }
        return deltas;
    }

    internal int IndexOfLine(Element ele)
    {
        // Starts at 1 and returns i - 1, so the result indexes ComputeDeltas, where delta i - 1 is
        // the gap ending at child i. The first child never matches, and Y values are compared
        // exactly.
        for (int i = 1; i < Count; i++)
        {
            if (this[i].Location.Y == ele.Location.Y)
                return i - 1;
        }
        return -1;
    }

    internal float TotalHeight
    {
        get
        {
            double height = 0;
            if (Count > 1)
            {
                ArrayList YDistances = ComputeDeltas();
                height = MathUtil.GetModeValueSmaller(YDistances);
                // Rounds to the nearest half: 12.3 becomes 24.6, rounds to 25, then 12.5; the
                // final int cast still truncates this to 12.
                height *= 2;
                height = Math.Round(height);
                height /= 2;
            }
            else if (Parent != null)
            {
                LineList ls = Parent as LineList;
                if (ls != null)
                {
                    // A single-line list takes the parent's gap leading to it, or the parent's own
                    // TotalHeight when it is not found there.
                    ArrayList deltas = ls.ComputeDeltas();
                    int index = ls.IndexOfLine(this);
                    if (index > -1)
                        height = (double)deltas[index];
                    else
                        height = ls.TotalHeight;

                    // A height under 6 is replaced by the list's own bounds height when that is
                    // more than one unit taller.
                    if (height < 6 && Bounds.Height - height > 1)
                        height = Bounds.Height;
                }
            }

            // Still zero: use the tallest item of the only child plus 0.5, counting each group as
            // height 1.
            if (height == 0 && Count == 1)
            {
                for (int i = 0; i < this[0].ItemCount; i++)
                {
                    ElementGroup group = this[0][i] as ElementGroup;
                    if (group != null)
                        height = Math.Max(height, 1);
                    else
                        height = Math.Max(height, this[0][i].Bounds.Height + 0.5);
                }
            }

            // Fallback when nothing else gave a height, including an empty list with no parent
            // line.
            if (height == 0)
                height = 12;

            if (height < 0)
                return 0;
            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetDefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    private bool GetLeftRightDisCorrect(out ArrayList X_Left_dis, out ArrayList X_Point_dis, out ArrayList X_Right_dis)
    {
        bool corre = true;

        X_Left_dis = new ArrayList();
        X_Point_dis = new ArrayList();
        X_Right_dis = new ArrayList();

        for (int f = 0; f < Count; f++)
        {
            for (int k = 0; k < this[f].ItemCount; k++)
            {
                // Any group inside any child makes the method return false with all three lists
                // empty; break only leaves the inner loop.
                if (this[f][k] is ElementGroup)
                {
                    corre = false;
                    break;
                }
            }
        }

        if (!corre)
            return corre;

        corre = false;
        for (int f = 0; f < Count; f++)
        {
            X_Left_dis.Add(Math.Abs((double)this[f].Bounds.Left - Bounds.Left));
            // The last child is left out of the right-edge and end-point lists unless it is the
            // only child, so three children give three left entries and two of each other kind.
            if (f == Count - 1 && Count != 1)
                continue;
            X_Right_dis.Add(Math.Abs((double)this[f].Bounds.Right - Bounds.Right));
            X_Point_dis.Add(Math.Abs((double)this[f].EndPoint.X - EndPoint.X));
            // The result ends up true exactly when the list has at least one child.
            corre = true;
        }

        return corre;
    }
    #endregion
}
