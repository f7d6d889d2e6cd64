/*
 * Collects flow items into a vertical list of rows, flattening nested layouts, containers and
 * other groups so that what this class adds as slots are text runs and images. A text run or image
 * that overlaps the layout closely enough is merged into an existing text-run slot on the same
 * row, or else appended as a new slot. The vertical gaps between consecutive slot locations feed
 * Spacing and LineHeight. When a layout has too few slots for gaps, LineHeight falls back to its
 * parent layout's gaps, then to the heights of its first slot's children, then to 12.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class AlignmentLayout : ElementGroup
{
    /// <summary>
    /// A text run or image counts as inside this layout when the overlap ratio in either direction
    /// is at least this value.
    /// </summary>
    private static float OverlapThreshold = 0.75f;

    internal override void Draw(RenderContext2 context)
    {
        base.Draw(context);
        // Draws the layout's bounds after the children, in the layout debug colour.
        DebugDrawing.DrawBounds(context, Bounds, DebugDrawing.LayoutColor);
    }

    /// <summary>
    /// Returns true for text runs, images, nested layouts, containers and other groups, all
    /// absorbed recursively, and false for any other item type, which is not added.
    /// </summary>
    internal override bool AddElement(IFlowItem element)
    {
        bool added = true;
        if (element is FlowTextRun || element is ImageElement)
        {
            // Either direction is enough, so a small element inside a large layout and a large
            // element around a small layout both qualify.
            if (GeometryHelper.OverlapRatio(element, this) >= OverlapThreshold
                || GeometryHelper.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                // A slot takes the element only if its location Y is close to the element's, its
                // bounds Y is within 1.5, and it is a text run; the first such slot wins and the
                // search stops.
                foreach (ElementSlot slot in this)
                {
                    PointF location = slot.Element.Location;
                    if (!GeometryHelper.AreClose(location.Y, element.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = slot.Element.Bounds;
                    if (!GeometryHelper.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (!(slot.Element is FlowTextRun))
                    {
                        continue;
                    }
                    ((ElementGroup)slot.Element).AddElement(element);
                    merged = true;
                    break;
                }
                if (!merged)
                {
                    base.AddElement(element);
                }
            }
            else
            {
                // Elements without enough overlap skip row matching and become their own slot.
                base.AddElement(element);
            }
            return added;
        }

        // Each slot of a nested layout goes back through this method, so it is merged or appended
        // exactly as a direct addition would be.
        AlignmentLayout layout = element as AlignmentLayout;
        if (layout != null)
        {
            foreach (ElementSlot slot in layout)
            {
                AddElement(slot.Element);
            }
            return added;
        }

        ContainerElement container = element as ContainerElement;
        if (container != null)
        {
            // The container is wrapped in a new text run, which then takes the text-run branch
            // above.
            FlowTextRun run = new FlowTextRun(container);
            AddElement(run);
            return added;
        }

        // Tested after AlignmentLayout so that nested layouts take the earlier branch; any other
        // group is flattened slot by slot.
        ElementGroup group = element as ElementGroup;
        if (group != null)
        {
            foreach (ElementSlot slot in group)
            {
                AddElement(slot.Element);
            }
            return added;
        }

        added = false;
        return added;
    }

    internal override void AddRange(ArrayList elements)
    {
        foreach (IFlowItem element in elements)
        {
            AddElement(element);
        }
    }

    /// <summary>
    /// Average gap between consecutive slot Y values divided by Padding, or 0 with two or fewer
    /// slots; for example Y 0, 10, 24 give gaps 10 and 14, average 12, and with Padding 2 the
    /// result is 6.
    /// </summary>
    internal float Spacing
    {
        get
        {
            double spacing;
            if (GetElementCount() > 2)
            {
                spacing = Statistics.Average(CollectGaps());
                spacing /= Padding;
            }
            else
            {
                spacing = 0d;
            }
            return (float)spacing;
        }
    }

    /// <summary>
    /// Gaps between slots start to end-1, with end exclusive, so the list holds end-start-1 values;
    /// it throws ArgumentException when start is negative or end exceeds the slot count.
    /// </summary>
    internal ArrayList ComputeGaps(int start, int end)
    {
        if (start < 0 || end > GetElementCount())
        {
            throw new ArgumentException(string.Concat(PdfNamedAction.b("", 6), ToString()));
        }
        ArrayList gaps = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            double gap = GetElement(i + start + 1).Location.Y - GetElement(i + start).Location.Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    /// <summary>
    /// One gap per adjacent pair of slots, in slot order, as next Y minus previous Y; slots not
    /// ordered top to bottom give negative gaps, and fewer than two slots give an empty list.
    /// </summary>
    internal ArrayList CollectGaps()
    {
        ArrayList gaps = new ArrayList();
        if (GetElementCount() > 1)
        {
            double previous = GetElement(0).Location.Y;
            for (int i = 1; i < GetElementCount(); i++)
            {
                double current = GetElement(i).Location.Y;
                gaps.Add(current - previous);
                previous = current;
            }
        }
        return gaps;
    }

    /// <summary>
    /// Scans from the second slot for an exact Y match and returns i-1, the CollectGaps index of
    /// the gap that ends at that slot; returns -1 if no slot matches, including when only the first
    /// slot matches.
    /// </summary>
    internal int FindIndex(IFlowItem element)
    {
        for (int i = 1; i < GetElementCount(); i++)
        {
            PointF location = GetElement(i).Location;
            if ((double)location.Y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// With two or more slots this is the average gap rounded to the nearest half: gaps 11 and 12.4
    /// average 11.7, doubled 23.4, rounded 23, halved 11.5, and the final int cast returns 11.
    /// </summary>
    internal float LineHeight
    {
        get
        {
            double height = 0d;
            if (GetElementCount() > 1)
            {
                ArrayList gaps = CollectGaps();
                height = Statistics.Average(gaps);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent != null)
            {
                // A layout with at most one slot uses the gap ending at its own row in the parent,
                // or the parent's whole LineHeight when its Y is not found there.
                AlignmentLayout parent = Parent as AlignmentLayout;
                if (parent != null)
                {
                    ArrayList gaps = parent.CollectGaps();
                    int index = parent.FindIndex(this);
                    if (index > -1)
                    {
                        height = (double)gaps[index];
                    }
                    else
                    {
                        height = parent.LineHeight;
                    }
                    // A gap under 6 that is more than 1 below this layout's height is replaced by
                    // the height; for example gap 4 with height 14 gives 14.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            // If no height has been found yet, a lone slot's children decide: each image counts as
            // 1 and each other child as its height plus 0.5, and the largest value is kept; 12 is
            // the last default.
            if (height == 0d)
            {
                if (GetElementCount() == 1)
                {
                    for (int i = 0; i < GetElement(0).ElementCount; i++)
                    {
                        ImageElement image = GetElement(0).GetElement(i) as ImageElement;
                        if (image != null)
                        {
                            height = Math.Max(height, 1d);
                        }
                        else
                        {
                            height = Math.Max(height, GetElement(0).GetElement(i).Bounds.Height + 0.5);
                        }
                    }
                }
                if (height == 0d)
                {
                    height = 12d;
                }
            }

            // Negative heights clamp to 0, and the int cast drops any half step.
            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return GetAlignment();
        }
    }

    /// <summary>
    /// Always reports left alignment, whatever the slots contain.
    /// </summary>
    private HorizontalAlignmentEnum GetAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    public AlignmentLayout()
    {
    }
}
