/*
 * Groups layout elements into a vertical list and measures the vertical spacing between them. Add
 * merges overlapping lines and items into an existing TextLine on the same row or appends them. It
 * flattens nested lists, sequences and content nodes by re-adding their children. GetGaps supplies
 * the Y differences between consecutive items, which Reset2 and RowHeight average. RowHeight falls
 * back to the parent list's gap, then to child heights, then to 12.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class ElementList3 : ContentNode2
{
    /// <summary>
    /// Minimum overlap, checked in either direction, before an incoming line or item is considered
    /// for merging into a row.
    /// </summary>
    internal static float LineTolerance;
    internal static float ExtraSpacing;

    static ElementList3()
    {
        LineTolerance = 0.75f;
        ExtraSpacing = 1.5f;
    }

    public ElementList3()
    {
    }

    internal override void Render(SizedShape shape)
    {
        base.Render(shape);
        ColorPalette2.FillRectangle(shape, Bounds(), ColorPalette2.BlueFill);
    }

    internal override bool Add(LayoutElement element)
    {
        bool result = true;
        if (element is TextLine || element is LayoutItem2)
        {
            if (GeometryComparer.Overlap(element, this) >= LineTolerance
                || GeometryComparer.Overlap(this, element) >= LineTolerance)
            {
                bool added = false;
                // The element joins the first existing TextLine whose position Y and bounds Y both
                // match its own, the bounds Y within 1.5. Matching items that are not TextLines
                // are passed over.
                foreach (ItemLocation location in this)
                {
                    PointF position = location.get_Item().IsActive();
                    if (!GeometryComparer.AreClose(position.Y, element.IsActive().Y))
                    {
                        continue;
                    }
                    RectangleF bounds = location.get_Item().Bounds();
                    if (!GeometryComparer.AreClose(bounds.Y, element.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (location.get_Item() is TextLine)
                    {
                        ((TextLine)location.get_Item()).Add(element);
                        added = true;
                        break;
                    }
                }
                if (!added)
                {
                    base.Add(element);
                }
            }
            else
            {
                base.Add(element);
            }
            return result;
        }

        // Nested lists are flattened: each child re-enters Add and is merged or appended on its
        // own.
        ElementList3 list = element as ElementList3;
        if (list != null)
        {
            foreach (ItemLocation location in list)
            {
                Add(location.get_Item());
            }
            return result;
        }

        PageElementSequence sequence = element as PageElementSequence;
        if (sequence != null)
        {
            // Wrapping in a TextLine sends the sequence through the line branch above on the
            // recursive call.
            TextLine line = new TextLine(sequence);
            Add(line);
            return result;
        }

        ContentNode2 node = element as ContentNode2;
        if (node != null)
        {
            foreach (ItemLocation location in node)
            {
                Add(location.get_Item());
            }
        }
        else
        {
            // Any other element type is rejected. Every accepted path returns true.
            result = false;
        }
        return result;
    }

    internal override void SetItems(ArrayList items)
    {
        foreach (LayoutElement item in items)
        {
            Add(item);
        }
    }

    internal float Reset2()
    {
        double spacing;
        // Needs at least two gaps. The mean gap is then divided by Rotation(): item Ys 0, 12 and
        // 26 give gaps 12 and 14, a mean of 13.
        if (Count() > 2)
        {
            spacing = Statistics.Mean(GetGaps());
            spacing /= Rotation();
        }
        else
        {
            spacing = 0d;
        }
        return (float)spacing;
    }

    internal ArrayList GetGaps(int start, int end)
    {
        if (start < 0 || end > Count())
        {
            throw new ArgumentException(ToString());
        }
        ArrayList gaps = new ArrayList();
        // Gaps lie between consecutive items of [start, end), so start 1 and end 4 yield Y(2)-Y(1)
        // and Y(3)-Y(2). If start >= end, there are none.
        int gapCount = end - start - 1;
        for (int i = 0; i < gapCount; i++)
        {
            double gap = ItemAt(i + start + 1).IsActive().Y - ItemAt(i + start).IsActive().Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    internal ArrayList GetGaps()
    {
        ArrayList gaps = new ArrayList();
        if (Count() > 1)
        {
            double previous = ItemAt(0).IsActive().Y;
            for (int i = 1; i < Count(); i++)
            {
                double current = ItemAt(i).IsActive().Y;
                gaps.Add(current - previous);
                previous = current;
            }
        }
        return gaps;
    }

    internal int GapIndexOf(LayoutElement element)
    {
        // Starts at 1 so that i-1 indexes the GetGaps entry leading into the matched item. The
        // first item never matches, and Y is compared exactly.
        for (int i = 1; i < Count(); i++)
        {
            PointF position = ItemAt(i).IsActive();
            if (position.Y == element.IsActive().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float RowHeight()
    {
        double height = 0d;
        if (Count() > 1)
        {
            // Mean gap rounded to the nearest half: a mean of 12.3 becomes 24.6, rounds to 25,
            // then gives 12.5, which the final int cast truncates to 12.
            height = Statistics.Mean(GetGaps());
            height *= 2d;
            height = Math.Round(height);
            height /= 2d;
        }
        else if (Parent() != null)
        {
            ElementList3 parent = Parent() as ElementList3;
            if (parent != null)
            {
                ArrayList gaps = parent.GetGaps();
                // A single-item list takes the parent's gap leading into its own row. If its Y
                // matches none of the parent's items, it takes the parent's row height.
                int index = parent.GapIndexOf(this);
                if (index > -1)
                {
                    height = (double)gaps[index];
                }
                else
                {
                    height = parent.RowHeight();
                }
                // A parent gap under 6 that is more than 1 below this list's own height is
                // replaced by that height.
                if (height < 6d && Bounds().Height - height > 1d)
                {
                    height = Bounds().Height;
                }
            }
        }

        if (height == 0d && Count() == 1)
        {
            // Still zero with one item: use the tallest child height plus 0.5, where LayoutItem2
            // children count as 1.
            for (int i = 0; i < ItemAt(0).FlatCount(); i++)
            {
                LayoutItem2 item = ItemAt(0).ElementAt(i) as LayoutItem2;
                if (item == null)
                {
                    height = Math.Max(height, ItemAt(0).ElementAt(i).Bounds().Height + 0.5);
                }
                else
                {
                    height = Math.Max(height, 1d);
                }
            }
        }
        // Default when nothing else gave a height, such as an empty list without an ElementList3
        // parent.
        if (height == 0d)
        {
            height = 12d;
        }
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
}
