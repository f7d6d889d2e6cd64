/*
 * Gathers text and block elements into rows, flattening nested groups and wrapping lone lines in
 * TextBlocks. An element that overlaps the group enough is folded into an existing TextBlock at
 * the same height. The row methods take the Y difference between successive stored elements as row
 * spacing, so their results depend on insertion order. LineHeight builds on ComputeOffsets and
 * IndexOfRow and may fall back to the parent group.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Group of page elements arranged in rows.
/// </summary>
internal class ContentGroup : ElementGroup
{
    #region fields

    /// <summary>
    /// AddElement tries merging only when the overlap ratio, taken either way between element and
    /// group, reaches this value.
    /// </summary>
    internal static float MinFillRatio = 0.75f;
    internal static float Tolerance = 1.5f;

    #endregion

    #region override

    internal override void DrawUnderline(RenderContext context)
    {
        base.DrawUnderline(context);
        DrawingHelper.DrawRectangle(context, Bounds(), DrawingHelper.GroupColor);
    }

    /// <summary>
    /// Returns false only for element kinds none of the branches accept; nested groups are
    /// flattened by re-adding each child, so the merge rules apply to every child.
    /// </summary>
    internal override bool AddElement(ElementEnumerator element)
    {
        if (element is TextBlock || element is BlockElement)
        {
            if (GeometryHelper.OverlapRatio(element, this) >= MinFillRatio
                || GeometryHelper.OverlapRatio(this, element) >= MinFillRatio)
            {
                bool merged = false;
                foreach (ElementNode node in this)
                {
                    // The first TextBlock node whose offset Y is close to the element's and whose
                    // bounds top is within 1.5 of it absorbs the element.
                    if (GeometryHelper.AreClose(node.Element().Offset().Y, element.Offset().Y)
                        && GeometryHelper.AreClose(node.Element().Bounds().Y, element.Bounds().Y, 1.5)
                        && node.Element() is TextBlock)
                    {
                        ((TextBlock)node.Element()).AddElement(element);
                        merged = true;
                        break;
                    }
                }
                if (!merged)
                {
                    base.AddElement(element);
                }
            }
            else
            {
                base.AddElement(element);
            }
            return true;
        }

        ContentGroup group = element as ContentGroup;
        if (group != null)
        {
            foreach (ElementNode node in group)
            {
                AddElement(node.Element());
            }
            return true;
        }

        // A lone TextLine is wrapped and re-entered, so it takes the text/block branch above.
        TextLine line = element as TextLine;
        if (line != null)
        {
            TextBlock block = new TextBlock(line);
            AddElement(block);
            return true;
        }

        ElementGroup other = element as ElementGroup;
        if (other != null)
        {
            foreach (ElementNode node in other)
            {
                AddElement(node.Element());
            }
            return true;
        }
        return false;
    }

    internal override void AddRange(ArrayList elements)
    {
        foreach (ElementEnumerator element in elements)
        {
            AddElement(element);
        }
    }

    #endregion

    #region rows

    /// <summary>
    /// Mean row gap as a fraction of Height(), and 0 with two or fewer elements. Y offsets 0, 12,
    /// 24 with a height of 36 give gaps 12 and 12, so 12 / 36 ≈ 0.33.
    /// </summary>
    internal float AverageGap()
    {
        double gap;
        if (ElementCount() > 2)
        {
            gap = Statistics.Mean(ComputeOffsets());
            gap /= Height();
        }
        else
        {
            gap = 0d;
        }
        return (float)gap;
    }

    /// <summary>
    /// Gaps between neighbours from startIndex up to endIndex exclusive: start 1, end 4 gives Y2−Y1
    /// and Y3−Y2. A range of fewer than two elements gives an empty list.
    /// </summary>
    internal ArrayList ComputeGaps(int startIndex, int endIndex)
    {
        if (startIndex < 0 || endIndex > ElementCount())
        {
            throw new ArgumentException(string.Concat("", ToString()));
        }
        ArrayList gaps = new ArrayList();
        int count = endIndex - startIndex - 1;
        for (int i = 0; i < count; i++)
        {
            double gap = ElementAt(i + startIndex + 1).Offset().Y - ElementAt(i + startIndex).Offset().Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    internal ArrayList ComputeOffsets()
    {
        ArrayList offsets = new ArrayList();
        if (ElementCount() > 1)
        {
            double previous = ElementAt(0).Offset().Y;
            for (int i = 1; i < ElementCount(); i++)
            {
                double current = ElementAt(i).Offset().Y;
                offsets.Add(current - previous);
                previous = current;
            }
        }
        return offsets;
    }

    /// <summary>
    /// Returns i−1 for the first i from 1 whose Y exactly equals the element's, which is the
    /// ComputeOffsets index of the gap ending at that row. An element matching only index 0, or
    /// nothing, gives −1.
    /// </summary>
    internal int IndexOfRow(ElementEnumerator element)
    {
        for (int i = 1; i < ElementCount(); i++)
        {
            double y = ElementAt(i).Offset().Y;
            if (y == element.Offset().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// With several elements, the mean gap is rounded to the nearest half (11.7 → 23.4 → 23 →
    /// 11.5). Otherwise the height is this group's row gap in a ContentGroup parent, or the
    /// parent's LineHeight if the row is not found.
    /// </summary>
    internal float LineHeight()
    {
        double height = 0d;
        if (ElementCount() > 1)
        {
            height = Statistics.Mean(ComputeOffsets());
            height *= 2d;
            height = Math.Round(height);
            height /= 2d;
        }
        else if (Parent() != null)
        {
            ContentGroup parent = Parent() as ContentGroup;
            if (parent != null)
            {
                ArrayList offsets = parent.ComputeOffsets();
                int row = parent.IndexOfRow(this);
                if (row <= -1)
                {
                    height = parent.LineHeight();
                }
                else
                {
                    height = (double)offsets[row];
                }
                // A gap under 6 that is more than 1 below this group's own height is replaced by
                // that height.
                if (height < 6d && Bounds().Height - height > 1d)
                {
                    height = Bounds().Height;
                }
            }
        }

        // If still zero, a single element's tallest child plus 0.5 is used, with BlockElement
        // children counting as 1, and 12 is the last fallback.
        if (height == 0d)
        {
            if (ElementCount() == 1)
            {
                for (int i = 0; i < ElementAt(0).ChildCount(); i++)
                {
                    BlockElement block = ElementAt(0).ElementAt(i) as BlockElement;
                    if (block == null)
                    {
                        height = Math.Max(height, ElementAt(0).ElementAt(i).Bounds().Height + 0.5);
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

        // Negative values clamp to 0 and the rest are truncated, so 11.5 returns 11.
        if (height < 0d)
        {
            return 0;
        }
        return (int)height;
    }

    internal HorizontalAlignmentEnum Alignment()
    {
        return GetAlignment();
    }

    private HorizontalAlignmentEnum GetAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    #endregion
}
