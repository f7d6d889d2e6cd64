/// <summary>
/// Collects layout elements into a group of text lines and measures the vertical spacing between
/// them. Add sends each incoming element down a path chosen by its type. A text block or spacer
/// that overlaps the group enough is merged into an existing child text block at the same height,
/// and otherwise becomes a new child. Paragraphs are wrapped in a StyledTextBlock first, while
/// nested groups and other sinks are flattened by re-adding their children one by one. ComputeGaps,
/// GetGaps and AverageGap take differences between the Y positions of consecutive children, and
/// LineHeight builds on them, falling back to the parent group's gaps or to child heights when
/// there is too little data. The two thresholds are static fields set once in the static
/// constructor.
/// </summary>
internal class TextLineGroup : IElementSink {
    /// <summary>
    /// The minimum overlap ratio, tested in either direction, that a text block or spacer needs
    /// before Add tries to merge it into an existing child; set to 0.75.
    /// </summary>
    internal static float OverlapThreshold;
    internal static float LineTolerance;

    /// <summary>
    /// Draws the group as the base class does and then outlines the group's own bounds.
    /// </summary>
    internal override void Draw(LayoutContext context) {
        base.Draw(context);
        ElementPrinter.DrawOutline(context, this.Bounds(), ElementPrinter.DefaultOutline);
    }

    internal override bool Add(LayoutElement element) {
        bool flag = true;
        // Add returns false only when the element is none of the handled kinds; every other path
        // returns true.
        if (element is StyledTextBlock || element is SpacerElement)
        {
            // The ratio is tested both ways, so either a small element inside a large group or a
            // large element covering a small group qualifies.
            if (GeometryHelper.OverlapRatio(element, this) >= TextLineGroup.OverlapThreshold
                || GeometryHelper.OverlapRatio(this, element) >= TextLineGroup.OverlapThreshold)
            {
                bool merged = false;
                System.Collections.IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // The first child whose Y position nearly equals the element's, whose bounds
                    // top lies within 1.5, and which is a StyledTextBlock absorbs the element; no
                    // later children are examined.
                    while (enumerator.MoveNext())
                    {
                        ElementNode2 current = (ElementNode2)enumerator.Current;
                        System.Drawing.PointF pointF = current.Element().Position();
                        if (!GeometryHelper.NearlyEqual(pointF.Y, element.Position().Y))
                        {
                            continue;
                        }
                        System.Drawing.RectangleF item = current.Element().Bounds();
                        if (!GeometryHelper.NearlyEqual(item.Y, element.Bounds().Y, 1.5))
                        {
                            continue;
                        }
                        if (!(current.Element() is StyledTextBlock))
                        {
                            continue;
                        }
                        ((StyledTextBlock)current.Element()).Add(element);
                        merged = true;
                        break;
                    }
                }
                finally
                {
                    if (enumerator is System.IDisposable)
                    {
                        (enumerator as System.IDisposable).Dispose();
                    }
                }
                // No child matched, so the element becomes a separate child of the group.
                if (!merged)
                {
                    base.Add(element);
                }
            }
            else
            {
                // An element without enough overlap is appended directly, with no attempt to
                // merge.
                base.Add(element);
            }
        }
        else
        {
            // A nested group is flattened: each of its children is re-added through Add and so
            // passes the merge test on its own.
            TextLineGroup group = element as TextLineGroup;
            if (group == null)
            {
                Paragraph paragraph = element as Paragraph;
                if (paragraph == null)
                {
                    // Any other sink is flattened the same way; an element that is not a sink is
                    // rejected.
                    IElementSink sink = element as IElementSink;
                    if (sink == null)
                    {
                        flag = false;
                    }
                    else
                    {
                        System.Collections.IEnumerator enumerator1 = sink.GetEnumerator();
                        try
                        {
                            while (enumerator1.MoveNext())
                            {
                                ElementNode2 node = (ElementNode2)enumerator1.Current;
                                this.Add((LayoutElement)node.Element());
                            }
                        }
                        finally
                        {
                            if (enumerator1 is System.IDisposable)
                            {
                                (enumerator1 as System.IDisposable).Dispose();
                            }
                        }
                    }
                }
                else
                {
                    // The paragraph is wrapped and re-added, so it follows the text block path
                    // above.
                    StyledTextBlock block = new StyledTextBlock(paragraph);
                    this.Add(block);
                }
            }
            else
            {
                System.Collections.IEnumerator enumerator2 = group.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        ElementNode2 current1 = (ElementNode2)enumerator2.Current;
                        this.Add((LayoutElement)current1.Element());
                    }
                }
                finally
                {
                    if (enumerator2 is System.IDisposable)
                    {
                        (enumerator2 as System.IDisposable).Dispose();
                    }
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// Adds each element in list order; the order matters because merging depends on which children
    /// are already present.
    /// </summary>
    internal override void AddRange(System.Collections.ArrayList elements)
    {
        System.Collections.IEnumerator enumerator = elements.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutElement current = (LayoutElement)enumerator.Current;
                this.Add(current);
            }
        }
        finally
        {
            if (enumerator is System.IDisposable)
            {
                (enumerator as System.IDisposable).Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the mean gap between consecutive children divided by ReferenceSize; a group with two
    /// or fewer children returns 0.
    /// </summary>
    internal float AverageGap()
    {
        double num;
        if (this.Count() <= 2)
        {
            num = 0;
        }
        else
        {
            num = ListMath.Average(this.ComputeGaps());
            num /= this.ReferenceSize();
        }
        return (float)num;
    }

    /// <summary>
    /// Returns the Y differences between consecutive children from start up to end, with end
    /// exclusive. For example, start 1 and end 4 give child2 minus child1 and child3 minus child2.
    /// If start is greater than end, the loop count is negative and the list is empty.
    /// </summary>
    internal System.Collections.ArrayList GetGaps(int start, int end)
    {
        if (start < 0 || end > this.Count())
        {
            throw new System.ArgumentException("Invalid arguments." + this.ToString());
        }
        System.Collections.ArrayList arrayLists = new System.Collections.ArrayList();
        int num = end - start - 1;
        int num1 = 0;
        while (num1 < num)
        {
            double x = (double)(this.GetChild(num1 + start + 1).Position().Y - this.GetChild(num1 + start).Position().Y);
            arrayLists.Add(x);
            num1++;
        }
        return arrayLists;
    }

    /// <summary>
    /// Returns Count minus 1 differences between consecutive children's Y positions, and an empty
    /// list for zero or one child.
    /// </summary>
    internal System.Collections.ArrayList ComputeGaps()
    {
        double x;
        System.Collections.ArrayList arrayLists = new System.Collections.ArrayList();
        if (this.Count() <= 1)
        {
            x = 0;
        }
        else
        {
            x = (double)this.GetChild(0).Position().Y;
            int num = 1;
            while (num < this.Count())
            {
                double y = (double)this.GetChild(num).Position().Y;
                double num1 = y - x;
                arrayLists.Add(num1);
                x = y;
                num++;
            }
        }
        return arrayLists;
    }

    /// <summary>
    /// Searches from index 1 for a child whose Y exactly equals the element's and returns that
    /// index minus one, which is the position in the ComputeGaps list of the gap ending at that
    /// child. Returns -1 when no child from index 1 onward matches.
    /// </summary>
    internal int IndexOfElement(LayoutElement element)
    {
        int num = 1;
        while (num < this.Count())
        {
            if ((double)this.GetChild(num).Position().Y != (double)element.Position().Y)
            {
                num++;
            }
            else
            {
                return num - 1;
            }
        }
        return -1;
    }

    internal float LineHeight()
    {
        System.Collections.ArrayList arrayLists;
        int num;
        double num1 = 0;
        if (this.Count() <= 1)
        {
            // With at most one child, the group borrows from its parent the gap leading to it. If
            // the group is not found in the parent, it takes the parent's own line height.
            TextLineGroup parent = this.Parent() as TextLineGroup;
            if (parent != null)
            {
                arrayLists = parent.ComputeGaps();
                num = parent.IndexOfElement(this);
                if (num <= -1)
                {
                    num1 = parent.LineHeight();
                }
                else
                {
                    num1 = (double)arrayLists[num];
                }
                // A borrowed gap under 6 is replaced by this group's height when that height
                // exceeds the gap by more than 1.
                if (num1 < 6 && (double)this.Bounds().Height - num1 > 1)
                {
                    num1 = this.Bounds().Height;
                }
            }
        }
        else
        {
            // The average gap is rounded to the nearest 0.5, for example 12.3 becomes 24.6, then
            // 25, then 12.5. The final int cast then truncates 12.5 to 12.
            num1 = ListMath.Average(this.ComputeGaps());
            num1 *= 2;
            num1 = System.Math.Round(num1);
            num1 /= 2;
        }
        if (num1 == 0)
        {
            if (this.Count() == 1)
            {
                int num2 = 0;
                while (num2 < this.GetChild(0).ItemCount())
                {
                    if (this.GetChild(0).GetChild(num2) is SpacerElement)
                    {
                        num1 = System.Math.Max(num1, 1);
                    }
                    else
                    {
                        // With a single child, the tallest item height plus 0.5 is used, and
                        // spacers count as height 1.
                        num1 = System.Math.Max(num1, (double)this.GetChild(0).GetChild(num2).Bounds().Height + 0.5);
                    }
                    num2++;
                }
            }
            if (num1 == 0)
            {
                // A default of 12 applies when nothing else gave a non-zero value.
                num1 = 12;
            }
        }
        // The height can come out negative when the children's Y positions decrease, and is then
        // clamped to 0.
        if (num1 < 0)
        {
            return 0;
        }
        return (int)num1;
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        return this.GetAlignment();
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum GetAlignment()
    {
        // Every group reports left alignment.
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    static TextLineGroup()
    {
        TextLineGroup.OverlapThreshold = 0.75f;
        TextLineGroup.LineTolerance = 1.5f;
    }
}
