/*
 * Gathers layout elements into rows: an incoming chunk or element collection that overlaps the
 * group enough is merged into the first existing collection whose Y location and bounds top are
 * close to its own, and otherwise appended as a new item. Nested groups, other element lists and
 * tables are flattened or wrapped and fed back through Add. Line spacing comes from the
 * differences between the Y locations of consecutive items in stored order. AverageSpacing and
 * RequiredHeight use the median of those differences, and RequiredHeight falls back to the parent
 * group, then to child heights, then to 12.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LayoutGroup : ElementList2
{
    /// <summary>
    /// Minimum overlap ratio, tested in either direction, for an incoming element to be considered
    /// for merging into an existing line.
    /// </summary>
    internal static float Tolerance = 0.75f;
    internal static float SnapThreshold = 1.5f;

    public LayoutGroup()
    {
    }

    /// <summary>
    /// Draws the items through the base class first, then outlines the group's Bounds.
    /// </summary>
    internal override void Draw(RenderContext2 context)
    {
        base.Draw(context);
        DrawingUtil.DrawFrame(context, Bounds, DrawingUtil.FrameColor);
    }

    /// <summary>
    /// Returns false only for element kinds not handled below; the nested and table branches
    /// recurse, so their elements end up in the first branch.
    /// </summary>
    internal override bool Add(Element element)
    {
        bool added = true;

        if (element is ElementCollection || element is Chunk)
        {
            // Overlap is checked both ways, so a small element inside the group qualifies, and so
            // does a group lying inside a larger element.
            if (MathHelper.OverlapRatio(element, this) >= Tolerance
                || MathHelper.OverlapRatio(this, element) >= Tolerance)
            {
                // Merge into an existing line at the same position.
                bool merged = false;
                foreach (ElementWrapper wrapper in this)
                {
                    PointF location = wrapper.GetElement().Location;
                    if (!MathHelper.AreClose(location.Y, element.Location.Y))
                    {
                        continue;
                    }

                    RectangleF bounds = wrapper.GetElement().Bounds;
                    if (!MathHelper.AreClose(bounds.Y, element.Bounds.Y, 1.5))
                    {
                        continue;
                    }

                    // Only ElementCollection items can absorb the element, and the break makes the
                    // first match win.
                    if (!(wrapper.GetElement() is ElementCollection))
                    {
                        continue;
                    }

                    ((ElementCollection)wrapper.GetElement()).Add(element);
                    merged = true;
                    break;
                }

                if (!merged)
                {
                    base.Add(element);
                }
            }
            else
            {
                // Elements with too little overlap always become separate items, without a merge
                // attempt.
                base.Add(element);
            }
            return added;
        }

        LayoutGroup group = element as LayoutGroup;
        if (group != null)
        {
            foreach (ElementWrapper wrapper in group)
            {
                Add(wrapper.GetElement());
            }
            return added;
        }

        TableBlock table = element as TableBlock;
        if (table != null)
        {
            // A table is wrapped in a new collection and re-added, which routes it through the
            // collection branch.
            ElementCollection collection = new ElementCollection(table);
            Add(collection);
            return added;
        }

        // This test must come after the LayoutGroup test, because LayoutGroup is itself an
        // ElementList2.
        ElementList2 list = element as ElementList2;
        if (list != null)
        {
            foreach (ElementWrapper wrapper in list)
            {
                Add(wrapper.GetElement());
            }
            return added;
        }

        added = false;
        return added;
    }

    internal override void AddRange(ArrayList elements)
    {
        // The result of each Add is ignored, so unsupported elements are skipped silently.
        foreach (Element element in elements)
        {
            Add(element);
        }
    }

    internal float AverageSpacing
    {
        get
        {
            double spacing;
            // Needs at least three items, which gives two or more deltas. For Y values 10, 22, 34
            // and 50, the deltas are 12, 12 and 16, and the median is 12 before scaling.
            if (ItemCount() > 2)
            {
                spacing = StatsHelper.Median(ComputeDeltas());
                spacing /= SpacingScale;
            }
            else
            {
                spacing = 0d;
            }
            return (float)spacing;
        }
    }

    /// <summary>
    /// End is exclusive and yields end-start-1 deltas; start 1 and end 4 give the deltas between
    /// items 1 and 2, and 2 and 3. An empty or inverted range returns an empty list.
    /// </summary>
    internal ArrayList ComputeDeltas(int start, int end)
    {
        if (start < 0 || end > ItemCount())
        {
            throw new ArgumentException("Range out of bounds: " + ToString());
        }

        ArrayList deltas = new ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            float next = GetItem(i + start + 1).Location.Y;
            double delta = next - GetItem(i + start).Location.Y;
            deltas.Add(delta);
        }
        return deltas;
    }

    internal ArrayList ComputeDeltas()
    {
        // n items give n-1 deltas; zero or one item gives an empty list.
        ArrayList deltas = new ArrayList();
        if (ItemCount() <= 1)
        {
            return deltas;
        }

        double previous = GetItem(0).Location.Y;
        for (int i = 1; i < ItemCount(); i++)
        {
            double current = GetItem(i).Location.Y;
            double delta = current - previous;
            deltas.Add(delta);
            previous = current;
        }
        return deltas;
    }

    internal int FindLineIndex(Element element)
    {
        // Matching starts at item 1 and uses exact Y equality. It returns the index of the delta
        // that ends at the matching item, or -1.
        for (int i = 1; i < ItemCount(); i++)
        {
            double y = GetItem(i).Location.Y;
            if (y == element.Location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float RequiredHeight
    {
        get
        {
            double height = 0d;

            if (ItemCount() > 1)
            {
                ArrayList deltas = ComputeDeltas();
                // The median is rounded to the nearest half: 12.3 becomes 24.6, then 25, then
                // 12.5, and the int cast at the end gives 12.
                height = StatsHelper.Median(deltas);
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (GetParent() != null)
            {
                // A group with at most one item uses the parent's delta leading to this group's
                // line. If this group is not found, it uses the parent's own RequiredHeight.
                LayoutGroup parent = GetParent() as LayoutGroup;
                if (parent != null)
                {
                    ArrayList parentDeltas = parent.ComputeDeltas();
                    int index = parent.FindLineIndex(this);
                    if (index <= -1)
                    {
                        height = parent.RequiredHeight;
                    }
                    else
                    {
                        height = (double)parentDeltas[index];
                    }

                    // A tiny spacing is replaced by the group's own height when that height is
                    // over 1 larger; a delta of 4 with a height of 10 gives 10.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            if (height == 0d)
            {
                if (ItemCount() == 1)
                {
                    // Non-chunk children contribute their height plus 0.5, while chunks contribute
                    // at least 1.
                    for (int i = 0; i < GetItem(0).ChildCount(); i++)
                    {
                        Chunk chunk = GetItem(0).GetChild(i) as Chunk;
                        if (chunk == null)
                        {
                            height = Math.Max(height, GetItem(0).GetChild(i).Bounds.Height + 0.5);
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

            // A negative spacing is clamped to 0; other values are truncated toward zero by the
            // cast.
            if (height < 0d)
            {
                return 0;
            }
            return (int)height;
        }
    }

    internal HorizontalAlignmentEnum HorizontalAlignment
    {
        get
        {
            // Always yields Left.
            return GetDefaultAlignment();
        }
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}
