/// <summary>
/// Groups text runs and images into rows and derives vertical layout metrics from them. AddElement
/// routes each incoming item by its type. Runs and images that overlap the walker enough are merged
/// into an existing run on the same line. Other walkers and groups are flattened by re-adding their
/// entries, and containers are first wrapped in a new ScriptRun. The gap helpers read the Y origins
/// of consecutive entries in stored order, and ContentHeight and AverageSpacing are built on them,
/// with ContentHeight falling back to the parent walker's gaps when this walker has a single entry.
/// </summary>
internal class ContentWalker : ElementGroup
{
    /// <summary>
    /// Minimum overlap ratio, checked in either direction, at which a run or image is merged into
    /// an existing row instead of being appended as a new entry.
    /// </summary>
    internal static float OverlapThreshold;
    internal static float LineTolerance;

    static ContentWalker()
    {
        OverlapThreshold = 0.75f;
        LineTolerance = 1.5f;
    }

    public ContentWalker()
    {
    }

    internal override void Accept(ILayoutSink sink)
    {
        base.Accept(sink);
        // The frame is emitted after the base visit and uses the walker's current bounds.
        FrameDrawer.Draw(sink, this.Bounds(), FrameDrawer.WalkerStyle);
    }

    internal override bool AddElement(LayoutItem element)
    {
        if (element is ScriptRun || element is ImageElement)
        {
            // Either direction is enough: for example, ratios of 0.5 and 0.8 pass because 0.8 >=
            // 0.75.
            if (GeometryUtil.OverlapRatio(element, this) >= OverlapThreshold || GeometryUtil.OverlapRatio(this, element) >= OverlapThreshold)
            {
                bool added = false;
                foreach (ElementEntry entry in this)
                {
                    System.Drawing.PointF origin = entry.Item().Origin();
                    // An entry matches only when both its origin Y and its bounds top agree with
                    // the element's within the NearlyEqual tolerances, and only a ScriptRun entry
                    // can absorb the element. The first such entry wins.
                    if (!GeometryUtil.NearlyEqual(origin.Y, element.Origin().Y))
                    {
                        continue;
                    }
                    System.Drawing.RectangleF entryBounds = entry.Item().Bounds();
                    if (!GeometryUtil.NearlyEqual(entryBounds.Y, element.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (!(entry.Item() is ScriptRun))
                    {
                        continue;
                    }
                    ((ElementGroup)entry.Item()).AddElement(element);
                    added = true;
                    break;
                }
                if (!added)
                {
                    // No existing run on that line took the element, so it becomes a new entry of
                    // its own.
                    base.AddElement(element);
                }
            }
            else
            {
                base.AddElement(element);
            }
            // Runs and images are always accepted, whether they were merged or appended.
            return true;
        }

        ContentWalker walker = element as ContentWalker;
        if (walker != null)
        {
            // Another walker is flattened: its entries are re-added one at a time, so they go
            // through the same row-merging rules instead of being nested.
            foreach (ElementEntry entry in walker)
            {
                this.AddElement(entry.Item());
            }
            return true;
        }

        Container container = element as Container;
        if (container != null)
        {
            // Wrapping the container sends it through the ScriptRun branch above.
            ScriptRun run = new ScriptRun(container);
            this.AddElement(run);
            return true;
        }

        ElementGroup group = element as ElementGroup;
        if (group == null)
        {
            // Any other item type is rejected, and false tells the caller that nothing was added.
            return false;
        }
        foreach (ElementEntry entry in group)
        {
            this.AddElement(entry.Item());
        }
        return true;
    }

    internal override void AddRange(System.Collections.ArrayList elements)
    {
        foreach (LayoutItem item in elements)
        {
            // Each item is routed and merged individually through AddElement, and the return
            // values are discarded.
            this.AddElement(item);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float AverageSpacing()
    {
        double spacing = 0d;
        // Needs at least three entries, which gives two gaps; with fewer the spacing is 0. For
        // example, origins at Y 0, 12 and 24 give gaps of 12 and 12, an average of 12, which is
        // then divided by AverageSpan.
        if (this.ElementCount() > 2)
        {
            spacing = Statistics.Average(this.ComputeVerticalGaps());
            spacing /= this.AverageSpan();
        }
        return (float)spacing;
    }

    internal System.Collections.ArrayList ComputeGaps(int start, int end)
    {
        // Only start and end are range-checked, and end is exclusive. The loop yields end - start
        // - 1 gaps, so start 1 and end 4 give the gaps from entry 1 to 2 and from 2 to 3.
        if (start < 0 || end > this.ElementCount())
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 10) + this.ToString());
        }
        System.Collections.ArrayList gaps = new System.Collections.ArrayList();
        int count = end - start - 1;
        for (int i = 0; i < count; i++)
        {
            float next = this.ElementAt(i + start + 1).Origin().Y;
            double gap = next - this.ElementAt(i + start).Origin().Y;
            gaps.Add(gap);
        }
        return gaps;
    }

    internal System.Collections.ArrayList ComputeVerticalGaps()
    {
        System.Collections.ArrayList gaps = new System.Collections.ArrayList();
        // Gaps follow stored order, not sorted order, so they are negative where a later entry
        // sits higher. With fewer than two entries the list is empty.
        if (this.ElementCount() > 1)
        {
            double previous = this.ElementAt(0).Origin().Y;
            for (int i = 1; i < this.ElementCount(); i++)
            {
                double current = this.ElementAt(i).Origin().Y;
                gaps.Add(current - previous);
                previous = current;
            }
        }
        return gaps;
    }

    internal int FindMatchingRow(LayoutItem element)
    {
        // The loop starts at index 1 and returns i - 1, which is the index in ComputeVerticalGaps
        // of the gap ending at the matching entry. The comparison is exact float equality, and -1
        // means no entry after the first matches.
        for (int i = 1; i < this.ElementCount(); i++)
        {
            if (this.ElementAt(i).Origin().Y == element.Origin().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float ContentHeight()
    {
        double height = 0d;
        if (this.ElementCount() > 1)
        {
            System.Collections.ArrayList gaps = this.ComputeVerticalGaps();
            // The average gap is rounded to the nearest half: 12.3 becomes 24.6, then 25, then
            // 12.5, and the int cast at the end gives 12.
            height = Statistics.Average(gaps);
            height *= 2d;
            height = System.Math.Round(height);
            height /= 2d;
        }
        else if (this.Parent() != null)
        {
            ContentWalker parent = this.Parent() as ContentWalker;
            if (parent != null)
            {
                System.Collections.ArrayList parentGaps = parent.ComputeVerticalGaps();
                int row = parent.FindMatchingRow(this);
                if (row <= -1)
                {
                    // With no matching row the parent's own height is used, which can walk further
                    // up the chain of parent walkers.
                    height = parent.ContentHeight();
                }
                else
                {
                    height = (double)parentGaps[row];
                }
                // A gap under 6 that is more than 1 below this walker's own height is replaced by
                // that height; for example, a gap of 4 with a height of 10 gives 10.
                if (height < 6d && this.Bounds().Height - height > 1d)
                {
                    height = this.Bounds().Height;
                }
            }
        }

        // Fallback when the gaps gave nothing. For a single entry it takes the tallest non-image
        // child plus 0.5, with images counting as 1, and it uses 12 if the result is still zero.
        if (height == 0d)
        {
            if (this.ElementCount() == 1)
            {
                for (int i = 0; i < this.ElementAt(0).ItemCount(); i++)
                {
                    ImageElement image = this.ElementAt(0).ElementAt(i) as ImageElement;
                    if (image == null)
                    {
                        height = System.Math.Max(height, this.ElementAt(0).ElementAt(i).Bounds().Height + 0.5);
                    }
                    else
                    {
                        height = System.Math.Max(height, 1d);
                    }
                }
            }
            if (height == 0d)
            {
                height = 12d;
            }
        }

        // A negative height, such as one from entries stored bottom-to-top, is clamped to 0.
        if (height < 0d)
        {
            return 0;
        }
        return (int)height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment()
    {
        // Always Left, since DefaultAlignment returns a fixed value.
        return this.DefaultAlignment();
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DefaultAlignment()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }
}
