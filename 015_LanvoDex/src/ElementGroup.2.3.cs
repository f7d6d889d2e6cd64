/*
 * Collects paragraphs and spacers that sit on shared lines into one group and measures the
 * vertical gaps between its children. AddElement is the entry point: nested groups and collections
 * are flattened into their children, a ContentBlock is wrapped in a FlowParagraph, and a paragraph
 * or spacer is merged into an existing FlowParagraph on the same line when one exists. AverageGap,
 * GetGapRange, GetLineGaps, IndexOf and ContentHeight all read the children's Location.Y values in
 * stored order. ContentHeight also looks at the parent group's gaps when this group has a single
 * child.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementGroup : ElementCollection
{
    internal static readonly float minimumGap = 0.75f;

    internal static readonly float tolerance = 1.5f;

    public ElementGroup()
    {
    }

    internal override void EmitTo(RenderContext context)
    {
        // Children are emitted first, so the group outline is drawn over them.
        base.EmitTo(context);
        RenderHelper.DrawBounds(context, Bounds, RenderHelper.GroupColor);
    }

    internal override bool AddElement(IElementVisitor element)
    {
        // This branch comes first because a FlowParagraph is also an ElementCollection, as the
        // cast below shows. Tested later, a paragraph would be flattened into its children.
        if (element is FlowParagraph || element is SpacerElement)
        {
            // Overlap is checked in both directions, so a small element inside a large group
            // qualifies as well. Example: if 80% of the element lies inside the group, 0.8 >= 0.75
            // and a merge is tried.
            if (GeometryHelper.OverlapRatio(element, this) >= minimumGap
                || GeometryHelper.OverlapRatio(this, element) >= minimumGap)
            {
                bool added = false;
                foreach (ElementSlot slot in this)
                {
                    PointF location = slot.Element.Location;
                    // Merging needs matching locations and bounds tops, the second within 1.5, and
                    // only a FlowParagraph child can take the element. The loop stops at the first
                    // match.
                    if (!GeometryHelper.AreClose(location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = slot.Element.Bounds;
                    if (!GeometryHelper.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (!(slot.Element is FlowParagraph))
                    {
                        continue;
                    }
                    ((ElementCollection)slot.Element).AddElement(element);
                    added = true;
                    break;
                }
                if (!added)
                {
                    base.AddElement(element);
                }
            }
            else
            {
                base.AddElement(element);
            }
            // Paragraphs and spacers are always accepted, either merged or added as a new child.
            return true;
        }

        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementSlot slot in group)
            {
                // Recursing through AddElement sends each nested child through the same merge
                // rules, not straight into the base list.
                AddElement(slot.Element);
            }
            return true;
        }

        ContentBlock block = element as ContentBlock;
        if (block != null)
        {
            FlowParagraph paragraph = new FlowParagraph(block);
            // The new paragraph goes back through AddElement and enters the first branch.
            AddElement(paragraph);
            return true;
        }

        ElementCollection collection = element as ElementCollection;
        if (collection != null)
        {
            foreach (ElementSlot slot in collection)
            {
                AddElement(slot.Element);
            }
            return true;
        }

        // Only types outside every branch above are rejected.
        return false;
    }

    internal override void AddRange(ArrayList elements)
    {
        foreach (IElementVisitor element in elements)
        {
            // Elements are added one at a time, in list order, so later ones can merge into
            // paragraphs created by earlier ones.
            AddElement(element);
        }
    }

    internal float AverageGap
    {
        get
        {
            double gap;
            // With two children there is only one gap, so any group of two or fewer children
            // reports 0. Larger groups report the mean gap divided by Spacing.
            if (ElementCount > 2)
            {
                gap = Statistics.Average(GetLineGaps());
                gap /= Spacing;
            }
            else
            {
                gap = 0d;
            }
            return (float)gap;
        }
    }

    internal ArrayList GetGapRange(int start, int end)
    {
        // Only the outer limits are checked. A range where end <= start + 1 returns an empty list.
        if (start < 0 || end > ElementCount)
        {
            throw new ArgumentException("Invalid gap range for " + ToString());
        }
        ArrayList gaps = new ArrayList();
        // The list holds one gap per adjacent pair in [start, end). Example: start 2, end 5 gives
        // child3.Y - child2.Y and child4.Y - child3.Y.
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            PointF next = GetChild(i + start + 1).Location;
            PointF current = GetChild(i + start).Location;
            double gap = next.Y - current.Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    internal ArrayList GetLineGaps()
    {
        ArrayList gaps = new ArrayList();
        if (ElementCount <= 1)
        {
            return gaps;
        }
        double previous = GetChild(0).Location.Y;
        // Gaps are differences in Y between consecutive children in stored order, so unsorted
        // children can give negative values.
        for (int i = 1; i < ElementCount; i++)
        {
            double current = GetChild(i).Location.Y;
            double gap = current - previous;
            gaps.Add(gap);
            previous = current;
        }
        return gaps;
    }

    internal int IndexOf(IElementVisitor element)
    {
        // The search starts at child 1 and returns i - 1, which is the index in GetLineGaps of the
        // gap ending at the matching child. A match on child 0 is never found.
        for (int i = 1; i < ElementCount; i++)
        {
            PointF location = GetChild(i).Location;
            if (location.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float ContentHeight
    {
        get
        {
            double height = 0d;
            if (ElementCount > 1)
            {
                ArrayList gaps = GetLineGaps();
                // The average gap is rounded to the nearest half: 13.3 becomes 26.6, then 27, then
                // 13.5. The int cast at the end turns this into 13.
                height = Statistics.Average(gaps);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                ElementGroup parent = Parent as ElementGroup;
                if (parent != null)
                {
                    ArrayList gaps = parent.GetLineGaps();
                    int index = parent.IndexOf(this);
                    if (index > -1)
                    {
                        // The parent's gap ending at this group's Y is used as this group's line
                        // height.
                        height = (double)gaps[index];
                    }
                    else
                    {
                        height = parent.ContentHeight;
                    }
                    // A gap under 6 that is more than 1 smaller than the group's own height is
                    // replaced by that height.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            if (height == 0d)
            {
                if (ElementCount == 1)
                {
                    // When there is still no height, the single child's tallest non-spacer item
                    // plus 0.5 is used. Spacers count as 1.
                    for (int i = 0; i < GetChild(0).ChildCount; i++)
                    {
                        SpacerElement spacer = GetChild(0).GetChild(i) as SpacerElement;
                        if (spacer == null)
                        {
                            height = Math.Max(height, GetChild(0).GetChild(i).Bounds.Height + 0.5);
                        }
                        else
                        {
                            height = Math.Max(height, 1d);
                        }
                    }
                }
                if (height == 0d)
                {
                    // If nothing else gives a height, 12 is used.
                    height = 12d;
                }
            }

            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
    {
        get
        {
            return ResolveAlignment();
        }
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum ResolveAlignment()
    {
        // Every group reports Left.
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }
}
