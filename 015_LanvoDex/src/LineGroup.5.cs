/*
 * Groups layout elements into lines by vertical position and derives line spacing from the result.
 * Accept sends each script line or inline object either into an existing ScriptLine fragment at
 * the same height or adds it as a new fragment, and it unpacks line groups, source groups and
 * other composites back through itself. ComputeGaps measures the Y distances between consecutive
 * fragments, and AverageGap and ColumnWidth take their median. RenderEach feeds a list through
 * Accept.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;

internal class LineGroup : CompositeElement
{
    internal static float MinimumOverlap;
    internal static float PositionTolerance;

    /// <summary>
    /// Both thresholds are static and writable, so a change to them affects every LineGroup.
    /// </summary>
    static LineGroup()
    {
        MinimumOverlap = 0.75f;
        PositionTolerance = 1.5f;
    }

    public LineGroup()
    {
    }

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        Painter.DrawBounds(context, Bounds, Painter.GroupColor);
    }

    internal override bool Accept(LayoutElement element)
    {
        bool accepted = true;

        if (element is ScriptLine || element is InlineObject)
        {
            // VerticalOverlap is tested in both argument orders, and either result reaching
            // MinimumOverlap allows a merge attempt.
            if (FloatUtil.VerticalOverlap(element, this) >= MinimumOverlap
                || FloatUtil.VerticalOverlap(this, element) >= MinimumOverlap)
            {
                bool merged = false;
                // A merge target must match the element's Position.Y at the default tolerance and
                // its Bounds.Y within 1.5, and it must be a ScriptLine. The first such fragment
                // takes the element.
                foreach (Fragment fragment in this)
                {
                    PointF position = fragment.Element.Position;
                    if (!FloatUtil.AreClose(position.Y, element.Position.Y))
                        continue;

                    RectangleF bounds = fragment.Element.Bounds;
                    if (!FloatUtil.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                        continue;

                    if (!(fragment.Element is ScriptLine))
                        continue;

                    ((CompositeElement)fragment.Element).Accept(element);
                    merged = true;
                    break;
                }

                if (!merged)
                {
                    base.Accept(element);
                }
            }
            else
            {
                // Elements without enough overlap are still added as their own fragment, so the
                // overlap test only decides whether merging is tried.
                base.Accept(element);
            }
            // Returns true whatever base.Accept does with the element.
            return accepted;
        }

        // Nested groups are flattened: each fragment goes back through Accept, so its lines can
        // merge with lines already here.
        LineGroup group = element as LineGroup;
        if (group != null)
        {
            foreach (Fragment fragment in group)
            {
                Accept(fragment.Element);
            }
            return accepted;
        }

        SourceGroup source = element as SourceGroup;
        if (source != null)
        {
            // A source group is wrapped in a new ScriptLine and then follows the ScriptLine path.
            ScriptLine line = new ScriptLine(source);
            Accept(line);
            return accepted;
        }

        // This test must stay after the LineGroup and ScriptLine tests, because those types are
        // handled as CompositeElements too.
        CompositeElement composite = element as CompositeElement;
        if (composite != null)
        {
            foreach (Fragment fragment in composite)
            {
                Accept(fragment.Element);
            }
            return accepted;
        }

        // Only elements matching none of the cases above are rejected.
        accepted = false;
        return accepted;
    }

    internal override void RenderEach(ArrayList elements)
    {
        foreach (LayoutElement element in elements)
        {
            Accept(element);
        }
    }

    /// <summary>
    /// Median of the fragment gaps divided by LineHeight. For Y values 10, 22 and 34 the gaps are
    /// 12 and 12, so the median is 12. With two or fewer fragments the result is 0.
    /// </summary>
    internal float AverageGap
    {
        get
        {
            double gap;
            if (Count > 2)
            {
                gap = Statistics.Median(ComputeGaps());
                gap /= LineHeight;
            }
            else
            {
                gap = 0d;
            }
            return (float)gap;
        }
    }

    /// <summary>
    /// Returns end-start-1 consecutive Y differences over fragments start to end-1. For start=1 and
    /// end=4 it returns Y2-Y1 and Y3-Y2. If end equals start, the list is empty.
    /// </summary>
    internal ArrayList ComputeDifferences(int start, int end)
    {
        if (start < 0 || end > Count)
        {
            throw new ArgumentException(ToString());
        }

        ArrayList differences = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            PointF next = ItemAt(i + start + 1).Position;
            PointF previous = ItemAt(i + start).Position;
            double difference = next.Y - previous.Y;
            differences.Add(difference);
        }
        return differences;
    }

    /// <summary>
    /// Yields Count-1 doubles, and an empty list for zero or one fragment.
    /// </summary>
    internal ArrayList ComputeGaps()
    {
        ArrayList gaps = new ArrayList();
        if (Count > 1)
        {
            double previous = ItemAt(0).Position.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = ItemAt(i).Position.Y;
                gaps.Add(current - previous);
                previous = current;
            }
        }
        return gaps;
    }

    /// <summary>
    /// Compares Y exactly and starts at fragment 1. It returns the index of the ComputeGaps entry
    /// that ends at the matching fragment, so a match at fragment 3 returns 2 (Y3-Y2).
    /// </summary>
    internal int FindIndex(LayoutElement element)
    {
        for (int index = 1; index < Count; index++)
        {
            PointF position = ItemAt(index).Position;
            if (position.Y == element.Position.Y)
            {
                return index - 1;
            }
        }
        return -1;
    }

    internal float ColumnWidth
    {
        get
        {
            double width = 0d;

            if (Count > 1)
            {
                ArrayList gaps = ComputeGaps();
                width = Statistics.Median(gaps);
                // Rounds to the nearest half: 12.3 becomes 24.6, then 25, then 12.5. Math.Round
                // rounds 24.5 to even (24).
                width *= 2d;
                width = Math.Round(width);
                width /= 2d;
            }
            else if (Parent != null)
            {
                // A single-line group takes the parent's gap that ends at this group, or else the
                // parent's own ColumnWidth.
                LineGroup parent = Parent as LineGroup;
                if (parent != null)
                {
                    ArrayList parentGaps = parent.ComputeGaps();
                    int index = parent.FindIndex(this);
                    if (index > -1)
                    {
                        width = (double)parentGaps[index];
                    }
                    else
                    {
                        width = parent.ColumnWidth;
                    }

                    // A width under 6 is replaced by the group height when the height exceeds it
                    // by more than 1.
                    if (width < 6d && Bounds.Height - width > 1d)
                    {
                        width = Bounds.Height;
                    }
                }
            }

            if (width == 0d)
            {
                if (Count == 1)
                {
                    // Uses the tallest child height plus 0.5, counting inline objects as 1. If
                    // that is still 0, the default is 12.
                    for (int i = 0; i < ItemAt(0).Count; i++)
                    {
                        InlineObject inline = ItemAt(0).ItemAt(i) as InlineObject;
                        if (inline == null)
                        {
                            width = Math.Max(width, ItemAt(0).ItemAt(i).Bounds.Height + 0.5);
                        }
                        else
                        {
                            width = Math.Max(width, 1d);
                        }
                    }
                }

                if (width == 0d)
                {
                    width = 12d;
                }
            }

            if (width < 0d)
            {
                return 0;
            }
            // The cast truncates, so 12.5 returns 12.
            return (int)width;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return DetectAlignment();
        }
    }

    /// <summary>
    /// Always reports Left.
    /// </summary>
    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}
