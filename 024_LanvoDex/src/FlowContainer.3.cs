/*
 * Gathers layout elements into rows of text. ProcessChildren sends each incoming element by type:
 * text lines and inline graphics join an existing line on the same row or become items, fragments
 * are wrapped into new lines, and containers are flattened by recursion. The vertical gaps between
 * item Y positions then give Spacing and PreferredHeight, and a single-item container can borrow
 * its gap from a parent FlowContainer.
 */
using System;
using System.Collections;

internal class FlowContainer : ElementContainer
{
    /// <summary>
    /// Fraction of overlap, in either direction, at which a line or graphic is checked for merging
    /// into a row; set to 0.75 in the static constructor.
    /// </summary>
    internal static float OverlapThreshold;
    internal static float LineTolerance;

    internal override void ApplyTo(RenderTarget target)
    {
        base.ApplyTo(target);
        // The base output is written first, then this container's bounds are written as a flow
        // region.
        ContentWriter.WriteRegion(target, Bounds, ContentWriter.FlowRegion);
        return;
    }

    internal override bool ProcessChildren(LayoutElement element)
    {
        // Stays true for every handled type; only an element of no handled type yields false.
        bool result = true;
        if (element is ScriptedTextLine || element is InlineGraphic)
        {
            // For example, an element whose overlap ratio with this container is 0.8 passes, and
            // so does one where only the reverse ratio reaches 0.75.
            if (GeometryHelper.OverlapRatio(element, this) >= OverlapThreshold || GeometryHelper.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool merged = false;
                IEnumerator items = GetEnumerator();
                try
                {
                    while (items.MoveNext())
                    {
                        LayoutItem item = (LayoutItem)items.Current;
                        // A row match needs both Location.Y nearly equal and Bounds.Y within 1.5.
                        // The element merges into the first such item that is a ScriptedTextLine;
                        // matching items of other types are passed over.
                        if (GeometryHelper.NearlyEqual(item.GetElement().Location.Y, element.Location.Y))
                        {
                            if (GeometryHelper.NearlyEqual(item.GetElement().Bounds.Y, element.Bounds.Y, 1.5))
                            {
                                if (item.GetElement() is ScriptedTextLine)
                                {
                                    ScriptedTextLine line = (ScriptedTextLine)item.GetElement();
                                    line.ProcessChildren(element);
                                    merged = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Disposes the enumerator if it supports it, as foreach would.
                    IDisposable disposable = items as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }

                if (!merged)
                {
                    base.ProcessChildren(element);
                }

                return result;
            }
            else
            {
                base.ProcessChildren(element);
                return result;
            }
        }

        // FlowContainer is tested before ElementContainer so that its items go back through this
        // method's row matching.
        FlowContainer container = element as FlowContainer;
        if (container != null)
        {
            IEnumerator containerItems = container.GetEnumerator();
            try
            {
                while (containerItems.MoveNext())
                {
                    LayoutItem containerItem = (LayoutItem)containerItems.Current;
                    ProcessChildren(containerItem.GetElement());
                }
            }
            finally
            {
                IDisposable containerDisposable = containerItems as IDisposable;
                if (containerDisposable != null)
                    containerDisposable.Dispose();
            }

            return result;
        }

        TextFragment fragment = element as TextFragment;
        if (fragment != null)
        {
            // The fragment is wrapped in a line and run through the line branch, so it can merge
            // into an existing row.
            ScriptedTextLine newLine = new ScriptedTextLine(fragment);
            ProcessChildren(newLine);
            return result;
        }

        ElementContainer group = element as ElementContainer;
        if (group != null)
        {
            IEnumerator groupItems = group.GetEnumerator();
            try
            {
                while (groupItems.MoveNext())
                {
                    LayoutItem groupItem = (LayoutItem)groupItems.Current;
                    ProcessChildren(groupItem.GetElement());
                }
            }
            finally
            {
                IDisposable groupDisposable = groupItems as IDisposable;
                if (groupDisposable != null)
                    groupDisposable.Dispose();
            }

            return result;
        }

        result = false;
        return result;
    }

    /// <summary>
    /// Elements are handled in list order, which decides which row a later element merges into.
    /// </summary>
    internal override void VisitAll(ArrayList elements)
    {
        foreach (LayoutElement element in elements)
            ProcessChildren(element);
    }

    internal float Spacing
    {
        get
        {
            double spacing;
            // With two or fewer items there is too little data, so spacing is 0. Otherwise the
            // median gap is divided by GapCount().
            if (ItemCount() > 2)
            {
                spacing = MathUtil.Median(ComputeVerticalDeltas());
                spacing /= GapCount();
            }
            else
            {
                spacing = 0d;
            }

            return (float)spacing;
        }
    }

    internal ArrayList ComputeDeltas(int start, int end)
    {
        // For example, start 1 and end 4 give two deltas, Y(2)−Y(1) and Y(3)−Y(2). When end ≤
        // start + 1 the list is empty.
        if (start < 0 || end > ItemCount())
            throw new ArgumentException(LanvoDex.Actions.PdfResetAction.b("伯仡ɤ坣伥亷亡䠫䔭倯", 11) + ToString());
        ArrayList deltas = new ArrayList();
        int count = end - start - 1;
        int index = 0;
        while (index < count)
        {
            double delta = ItemAt(index + start + 1).Location.Y - ItemAt(index + start).Location.Y;
            deltas.Add(delta);
            index++;
        }

        return deltas;
    }

    /// <summary>
    /// Yields ItemCount()−1 consecutive Y differences, or an empty list for zero or one item.
    /// </summary>
    internal ArrayList ComputeVerticalDeltas()
    {
        ArrayList deltas = new ArrayList();
        if (ItemCount() > 1)
        {
            double previous = ItemAt(0).Location.Y;
            int index = 1;
            while (index < ItemCount())
            {
                double current = ItemAt(index).Location.Y;
                double delta = current - previous;
                deltas.Add(delta);
                previous = current;
                index++;
            }
        }

        return deltas;
    }

    internal int FindIndex(LayoutElement element)
    {
        // The scan starts at 1 and returns index−1, so the result is the ComputeVerticalDeltas
        // slot for the gap ending at the matched item. Item 0 is never matched, and Y must be
        // exactly equal.
        int index = 1;
        while (index < ItemCount())
        {
            double y = ItemAt(index).Location.Y;
            if (y == element.Location.Y)
                return index - 1;
            ++index;
        }

        return -1;
    }

    internal float PreferredHeight
    {
        get
        {
            double height = 0d;
            if (ItemCount() > 1)
            {
                ArrayList deltas = ComputeVerticalDeltas();
                height = MathUtil.Median(deltas);
                // Rounds the median to the nearest 0.5, for example 13.3 → 26.6 → 27 → 13.5. The
                // final int cast then truncates this to 13. Math.Round sends exact halves to even,
                // so 26.5 becomes 26.
                height *= 2d;
                height = Math.Round(height);
                height /= 2d;
            }
            else if (Parent() != null)
            {
                FlowContainer parent = Parent() as FlowContainer;
                if (parent != null)
                {
                    ArrayList parentDeltas = parent.ComputeVerticalDeltas();
                    int index = parent.FindIndex(this);
                    if (index > -1)
                    {
                        height = (double)parentDeltas[index];
                    }
                    else
                    {
                        // If this container is not found in the parent, the parent's own height is
                        // used, which may recurse further up the parents.
                        height = parent.PreferredHeight;
                    }

                    // A gap under 6 that is more than 1 below the bounds height gives way to the
                    // bounds. For example, a gap of 4 with bounds height 10 becomes 10.
                    if (height < 6d && Bounds.Height - height > 1d)
                    {
                        height = Bounds.Height;
                    }
                }
            }

            if (height == 0d)
            {
                // As a fallback for one item, each inline graphic counts as 1, and every other
                // element counts as its bounds height plus 0.5. The largest value wins.
                if (ItemCount() == 1)
                {
                    int position = 0;
                    while (position < ItemAt(0).ElementCount())
                    {
                        if (ItemAt(0).ElementAt(position) is InlineGraphic)
                        {
                            height = Math.Max(height, 1d);
                        }
                        else
                        {
                            height = Math.Max(height, ItemAt(0).ElementAt(position).Bounds.Height + 0.5);
                        }

                        ++position;
                    }
                }

                if (height == 0d)
                {
                    // Default height when no other source gives a value.
                    height = 12d;
                }
            }

            // Negative gaps, from items whose Y decreases, are clamped to 0.
            if (height < 0d)
                return 0;
            return (int)height;
        }
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment
    {
        get
        {
            // Always Left, whatever the content.
            return DefaultAlignment();
        }
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    static FlowContainer()
    {
        OverlapThreshold = 0.75f;
        LineTolerance = 1.5f;
        return;
    }
}
