/*
 * Gathers layout items into a group, merging or flattening them as they arrive, and measures the
 * vertical spacing between the group's children. When a WordGroup or TextRun overlaps the group
 * strongly, Add tries to merge it into an existing WordGroup child on the same line; otherwise it
 * appends the item as a separate child. A StyledRun is wrapped in a WordGroup before it is added,
 * and nested groups and sinks are flattened one child at a time. ComputeGaps takes the Y
 * differences between consecutive children, and GapWidth and Spacing derive their figures from
 * those gaps. Spacing falls back to the parent's gaps, the child heights or 12.
 */
using System;
using LanvoDex;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : IElementSink
{
    /// <summary>
    /// The overlap ratio needed for a merge attempt, tested in both directions; the static
    /// constructor sets it to 0.75.
    /// </summary>
    internal static float OverlapThreshold;
    internal static float SpacingTolerance;

    internal override void Draw(DrawContext context)
    {
        base.Draw(context);
        Painter.DrawRectangle(context, Bounds, Painter.GroupColor);
    }

    /// <summary>
    /// Returns false only for items that are none of the handled kinds; every handled kind returns
    /// true.
    /// </summary>
    internal override bool Add(LayoutItem item)
    {
        if (item is WordGroup || item is TextRun)
        {
            // Testing both directions means a small run inside a large group also qualifies; a
            // ratio of 0.8 either way qualifies, while 0.7 both ways goes straight to base.Add.
            if (NumberUtil.OverlapRatio(item, this) >= OverlapThreshold || NumberUtil.OverlapRatio(this, item) >= OverlapThreshold)
            {
                bool merged = false;
                foreach (ElementWrapper wrapper in this)
                {
                    PointF location = wrapper.Element.Location;
                    // A merge target must match the item's location Y under AreClose's default
                    // tolerance and its bounds Y within 1.5, and must be a WordGroup; the first
                    // match wins.
                    if (!NumberUtil.AreClose(location.Y, item.Location.Y))
                    {
                        continue;
                    }
                    RectangleF bounds = wrapper.Element.Bounds;
                    if (!NumberUtil.AreClose(bounds.Y, item.Bounds.Y, 1.5))
                    {
                        continue;
                    }
                    if (!(wrapper.Element is WordGroup))
                    {
                        continue;
                    }
                    ((WordGroup)wrapper.Element).Add(item);
                    merged = true;
                    break;
                }
                if (!merged)
                {
                    base.Add(item);
                }
            }
            else
            {
                base.Add(item);
            }
            return true;
        }

        ElementGroup group = item as ElementGroup;
        if (group != null)
        {
            foreach (ElementWrapper wrapper in group)
            {
                Add(wrapper.Element);
            }
            return true;
        }

        StyledRun run = item as StyledRun;
        if (run != null)
        {
            // Wrapping the run and calling Add again sends it through the WordGroup merge path
            // above.
            WordGroup wordGroup = new WordGroup(run);
            Add(wordGroup);
            return true;
        }

        IElementSink sink = item as IElementSink;
        if (sink == null)
        {
            return false;
        }
        // Each child re-enters Add, so nested sinks are flattened recursively.
        foreach (ElementWrapper wrapper in sink)
        {
            Add(wrapper.Element);
        }
        return true;
    }

    internal override void AddRange(ArrayList items)
    {
        foreach (LayoutItem item in items)
        {
            Add(item);
        }
    }

    internal float GapWidth
    {
        get
        {
            double width;
            // Needs at least three children, that is two or more gaps, before it divides the mean
            // gap by Offset.
            if (Count > 2)
            {
                width = Statistics.Mean(ComputeGaps());
                width /= Offset;
            }
            else
            {
                width = 0d;
            }
            return (float)width;
        }
    }

    /// <summary>
    /// Returns the gaps between consecutive children in the range from (inclusive) to to
    /// (exclusive); from = 1 and to = 4 gives Y2−Y1 and Y3−Y2, and a range of one or no children
    /// gives an empty list.
    /// </summary>
    internal ArrayList ComputeGaps(int from, int to)
    {
        if (from < 0 || to > Count)
        {
            throw new ArgumentException("" + ToString());
        }
        ArrayList gaps = new ArrayList();
        int gapCount = to - from - 1;
        for (int i = 0; i < gapCount; i++)
        {
            double gap = GetItem(i + from + 1).Location.Y - GetItem(i + from).Location.Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    /// <summary>
    /// With n children this gives n−1 gaps; a gap is negative where Y decreases.
    /// </summary>
    internal ArrayList ComputeGaps()
    {
        ArrayList gaps = new ArrayList();
        if (Count > 1)
        {
            double previous = GetItem(0).Location.Y;
            for (int i = 1; i < Count; i++)
            {
                double current = GetItem(i).Location.Y;
                double gap = current - previous;
                gaps.Add(gap);
                previous = current;
            }
        }
        return gaps;
    }

    /// <summary>
    /// Returns the index of the gap that ends at the first child whose Y exactly equals the item's
    /// Y; a match at child 3 returns 2, which is Y3−Y2. A match on child 0 alone returns −1.
    /// </summary>
    internal int IndexOf(LayoutItem item)
    {
        for (int i = 1; i < Count; i++)
        {
            PointF location = GetItem(i).Location;
            if (location.Y == item.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float Spacing
    {
        get
        {
            double spacing = 0d;
            if (Count > 1)
            {
                ArrayList gaps = ComputeGaps();
                spacing = Statistics.Mean(gaps);
                // Rounds to the nearest half: a mean of 13.3 becomes 26.6, then 27, then 13.5, and
                // the final int cast turns that into 13.
                spacing *= 2d;
                spacing = Math.Round(spacing);
                spacing /= 2d;
            }
            else if (Parent != null)
            {
                // A group with a single child takes the parent's gap that ends at it, or the
                // parent's Spacing when it is not found. A small gap below its own height is
                // replaced by the height: a spacing of 4 with a height of 10 gives 10.
                ElementGroup parent = Parent as ElementGroup;
                if (parent != null)
                {
                    ArrayList gaps = parent.ComputeGaps();
                    int index = parent.IndexOf(this);
                    if (index <= -1)
                    {
                        spacing = parent.Spacing;
                    }
                    else
                    {
                        spacing = (double)gaps[index];
                    }
                    if (spacing < 6d && Bounds.Height - spacing > 1d)
                    {
                        spacing = Bounds.Height;
                    }
                }
            }

            if (spacing == 0d)
            {
                if (Count == 1)
                {
                    // TextRun children count as at least 1, and other children count as their
                    // height plus 0.5.
                    for (int i = 0; i < GetItem(0).Count; i++)
                    {
                        TextRun run = GetItem(0).GetItem(i) as TextRun;
                        if (run != null)
                        {
                            spacing = Math.Max(spacing, 1d);
                        }
                        else
                        {
                            spacing = Math.Max(spacing, GetItem(0).GetItem(i).Bounds.Height + 0.5);
                        }
                    }
                }
                if (spacing == 0d)
                {
                    spacing = 12d;
                }
            }

            // A negative spacing is clamped to 0, and anything else is truncated toward zero.
            if (spacing < 0d)
            {
                return 0;
            }
            return (int)spacing;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get { return GetAlignment(); }
    }

    private HorizontalAlignmentEnum GetAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    public ElementGroup()
    {
    }

    static ElementGroup()
    {
        OverlapThreshold = 0.75f;
        SpacingTolerance = 1.5f;
    }
}
