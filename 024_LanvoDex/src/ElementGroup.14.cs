/*
 * Collects page elements into rows and derives line spacing from their vertical positions. Add
 * routes each element by type: text is wrapped in a new PageCache, groups and other containers are
 * flattened child by child, and PageCache or BlockElement items either merge into an existing
 * PageCache at the same height or become new children. The gap and height queries subtract the Y
 * of consecutive children in stored order, so gaps are negative when children are not in ascending
 * Y order.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : ElementContainer
{
    /// <summary>
    /// Add tries to merge an element into an existing row only when the overlap ratio, in either
    /// argument order, reaches this value.
    /// </summary>
    internal static float OverlapThreshold;
    internal static float LineTolerance;

    /// <summary>
    /// The fields are shared by every instance and are not readonly, so changing them affects all
    /// groups.
    /// </summary>
    static ElementGroup()
    {
        OverlapThreshold = 0.75f;
        LineTolerance = 1.5f;
    }

    public ElementGroup()
    {
    }

    #region methods

    internal override void Draw(RenderContext2 context)
    {
        // Children are drawn first, so the group rectangle is painted over them.
        base.DrawChildren(context);
        DrawingColors.FillRectangle(context, GetBounds(), DrawingColors.GroupColor);
    }

    internal override bool Add(ElementBase3 element)
    {
        if (element is PageCache || element is BlockElement)
        {
            if (GeometryHelper.VerticalOverlapRatio(element, this) >= OverlapThreshold
                || GeometryHelper.VerticalOverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                foreach (ElementHolder holder in this)
                {
                    PointF location = holder.GetElement().GetLocation();
                    if (!GeometryHelper.AlmostEqual(location.Y, element.GetLocation().Y))
                    {
                        continue;
                    }

                    RectangleF bounds = holder.GetElement().GetBounds();
                    // The location Y must match first, then the top edges of the bounds must agree
                    // within 1.5.
                    if (!GeometryHelper.AlmostEqual(bounds.Y, element.GetBounds().Y, 1.5))
                    {
                        continue;
                    }

                    // Only a PageCache child can absorb the element; a matching BlockElement child
                    // is skipped and the search goes on.
                    if (holder.GetElement() is PageCache)
                    {
                        ((PageCache)holder.GetElement()).Add(element);
                        merged = true;
                        break;
                    }
                }

                if (!merged)
                {
                    base.Add(element);
                }
            }
            else
            {
                base.Add(element);
            }

            return true;
        }

        // Each child of a nested group goes back through Add, so it can merge into rows here.
        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementHolder holder in group)
            {
                Add(holder.GetElement());
            }

            return true;
        }

        TextElement text = element as TextElement;
        if (text != null)
        {
            // On the recursive call the wrapped text takes the PageCache branch.
            PageCache cache = new PageCache(text);
            Add(cache);
            return true;
        }

        ElementContainer container = element as ElementContainer;
        if (container != null)
        {
            foreach (ElementHolder holder in container)
            {
                Add(holder.GetElement());
            }

            return true;
        }

        return false;
    }

    internal override void AddRange(ArrayList elements)
    {
        foreach (ElementBase3 element in elements)
        {
            Add(element);
        }
    }

    /// <summary>
    /// With fewer than three children the result is 0. Rows at Y 0, 10 and 22 give gaps of 10 and
    /// 12 and an average of 11, which is then divided by GetIndent.
    /// </summary>
    internal float GetAverageGap()
    {
        double gap = 0d;
        if (GetCount() > 2)
        {
            gap = SeriesMath.Average(GetGaps());
            gap /= GetIndent();
        }

        return (float)gap;
    }

    /// <summary>
    /// The range is half-open, so start 1 and end 4 give the gaps from item 1 to 2 and from item 2
    /// to 3.
    /// </summary>
    internal ArrayList GetGaps(int start, int end)
    {
        if (start < 0 || end > GetCount())
        {
            throw new ArgumentException("Invalid row range: " + ToString());
        }

        ArrayList gaps = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            float next = GetItem(i + start + 1).GetLocation().Y;
            double gap = next - GetItem(i + start).GetLocation().Y;
            gaps.Add(gap);
        }

        return gaps;
    }

    /// <summary>
    /// Each gap is boxed as a double, and ComputeHeight depends on that when it unboxes an entry.
    /// </summary>
    internal ArrayList GetGaps()
    {
        ArrayList gaps = new ArrayList();
        if (GetCount() > 1)
        {
            double previous = GetItem(0).GetLocation().Y;
            for (int i = 1; i < GetCount(); i++)
            {
                double current = GetItem(i).GetLocation().Y;
                gaps.Add(current - previous);
                previous = current;
            }
        }

        return gaps;
    }

    /// <summary>
    /// The returned index is the gap leading into the first later child whose Y matches exactly.
    /// Item 0 never matches, and -1 means no match.
    /// </summary>
    internal int GetGapIndex(ElementBase3 element)
    {
        for (int i = 1; i < GetCount(); i++)
        {
            PointF location = GetItem(i).GetLocation();
            if (location.Y == element.GetLocation().Y)
            {
                return i - 1;
            }
        }

        return -1;
    }

    internal float ComputeHeight()
    {
        double height = 0d;

        // The average gap is rounded to the nearest half: 12.3 becomes 24.6, rounds to 25 and
        // halves to 12.5. The final int cast then truncates this to 12.
        if (GetCount() > 1)
        {
            ArrayList gaps = GetGaps();
            height = SeriesMath.Average(gaps);
            height *= 2d;
            height = Math.Round(height);
            height /= 2d;
        }
        else if (GetParent() != null)
        {
            // A single-row group takes the gap before it in its parent, or the parent's own height
            // when no gap is found.
            ElementGroup parent = GetParent() as ElementGroup;
            if (parent != null)
            {
                ArrayList parentGaps = parent.GetGaps();
                int index = parent.GetGapIndex(this);
                if (index > -1)
                {
                    height = (double)parentGaps[index];
                }
                else
                {
                    height = parent.ComputeHeight();
                }

                // A height under 6 gives way to the group's bounds height when that is more than
                // one unit taller.
                if (height < 6d && GetBounds().Height - height > 1d)
                {
                    height = GetBounds().Height;
                }
            }
        }

        // For one row, the fallback is the tallest non-block leaf plus 0.5, with each block leaf
        // counting as 1. If the height is still zero, it becomes 12.
        if (height == 0d)
        {
            if (GetCount() == 1)
            {
                for (int i = 0; i < GetItem(0).LeafCount(); i++)
                {
                    BlockElement block = GetItem(0).GetLeaf(i) as BlockElement;
                    if (block == null)
                    {
                        height = Math.Max(height, GetItem(0).GetLeaf(i).GetBounds().Height + 0.5);
                    }
                    else
                    {
                        height = Math.Max(height, 1d);
                    }
                }
            }

            if (height == 0d)
            {
                height = 12d;
            }
        }

        if (height < 0d)
        {
            return 0;
        }

        return (int)height;
    }

    internal HorizontalAlignmentEnum HorizontalAlignment()
    {
        return GetDefaultAlignment();
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// An empty group gives 0; otherwise only the first child is measured.
    /// </summary>
    internal float GetFirstItemHeight()
    {
        if (GetCount() == 0)
        {
            return 0f;
        }

        ShapeGroup first = GetItem(0);
        return first.ContentHeight();
    }

    #endregion
}
