internal partial class FlowBlock : ElementGroup2 {
    /// <summary>
    /// A new block starts with an unset baseline, so the first image added through AddElement
    /// defines it.
    /// </summary>
    internal FlowBlock() {
        baseline = unsetBaseline;
    }

    internal FlowBlock(System.Collections.ArrayList rows) {
        baseline = unsetBaseline;
        // All the given rows go in as a single group, so ItemCount and the indexer take their
        // one-group paths.
        rowGroups.AddGroup(rows);
    }

    internal FlowBlock(LayoutElement element) {
        baseline = unsetBaseline;
        // When the element is itself a FlowBlock, its items are copied one by one through
        // AddElement so that each image is aligned to this block's baseline; any other element is
        // added whole.
        FlowBlock source = element as FlowBlock;
        if (source != null) {
            for (int i = 0; i < source.ItemCount(); i++) {
                AddElement(source[i]);
            }
        } else {
            AddElement(element);
        }
    }

    internal ElementLocation CreateRun(int index) { return new ElementLocation(0, index, rowGroups); }

    internal override bool AddElement(LayoutElement element) {
        // Images are aligned before they reach the base class, so every stored image anchor
        // already sits on the shared baseline.
        if (element is ImageElement image) {
            this.AlignToBaseline(image);
        }
        return base.AddElement(element);
    }

    private void AlignToBaseline(ImageElement image) {
        // The first image fixes the baseline at its anchor Y. Later images keep their X and have Y
        // moved onto it: with baseline 12, an image anchored at (5, 20) becomes (5, 12). An image
        // whose anchor Y is exactly -1 leaves the baseline unset, so the next image defines it.
        if (baseline == unsetBaseline) {
            System.Drawing.PointF anchor = image.AnchorPoint();
            this.baseline = anchor.Y;
        } else {
            System.Drawing.PointF current = image.AnchorPoint();
            if (current.Y != baseline) {
                System.Drawing.PointF point = image.AnchorPoint();
                image.SetAnchorPoint(new System.Drawing.PointF(point.X, baseline));
            }
        }
    }

    /// <summary>
    /// Every item's anchor is shifted by the same offset. The stored baseline is not changed, so
    /// images added afterwards align to the old value.
    /// </summary>
    internal void OffsetBy(System.Drawing.PointF offset) {
        for (int i = 0; i < ItemCount(); i++) {
            System.Drawing.PointF point = this[i].AnchorPoint();
            this[i].SetAnchorPoint(new System.Drawing.PointF(point.X + offset.X, point.Y + offset.Y));
        }
    }

    /// <summary>
    /// Averages n item ratios together with the n-1 distances between neighbours, dividing by 2n-1.
    /// For two items with ratios 2 and 4 that are 6 apart, f = 4 + 6 + 2 = 12 and the result is 12
    /// / 3 = 4. An empty block gives 0.
    /// </summary>
    internal override float AverageRatio() {
        float f = 0f;
        if (ItemCount() > 0) {
            // The loop covers only the first n-1 items, so the last item's ratio seeds the sum.
            f = this[ItemCount() - 1].AverageRatio();
            for (int i = 0; i < ItemCount() - 1; i++) {
                f = f + (float)GeometryUtil.Distance(this[i], this[i + 1]);
                f += this[i].AverageRatio();
            }

            return f / (2 * ItemCount() - 1);
        }

        return 0f;
    }

    internal System.Drawing.RectangleF FirstElementBounds() { return base.FirstElementBounds(); }

    internal LayoutElement this[int index] {
        get {
            // With exactly one row the index goes straight into group 0; with none it throws. With
            // more rows the groups are walked, subtracting each group's count: for group sizes 3
            // and 2, index 4 becomes index 1 of the second group.
            if (RowCount2() != 1) {
                if (RowCount2() <= 1)
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));

                for (int i = 0; i < rowGroups.GroupCount(); i++) {
                    // A negative index throws, and so does an index past the last group, which is
                    // the throw after the loop.
                    if (index < 0)
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));

                    if (index >= rowGroups.GroupAt(i).Count)
                        index -= rowGroups.GroupAt(i).Count;
                    else
                        return (LayoutElement)rowGroups.GroupAt(i)[index];
                }

                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }

            if (index >= 0) {
                if (index >= rowGroups.GroupAt(0).Count) {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
                }

                return (LayoutElement)rowGroups.GroupAt(0)[index];
            }

            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
    }

    /// <summary>
    /// Each element's magnitude is added to a running total, so the result is a sum rather than a
    /// largest value.
    /// </summary>
    internal override float MaximumMagnitude() {
        float num = 0f;
        System.Collections.IEnumerator enumerator = GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ElementLocation location = (ElementLocation)enumerator.Current;
                num += location.Element().MaximumMagnitude();
            }
        } finally {
            if (enumerator is System.IDisposable d)
                d.Dispose();
        }

        return num;
    }

    /// <summary>
    /// Both branches return RowCount(), so the result always equals it.
    /// </summary>
    internal int RowCount2() {
        if (RowCount() <= 1)
            return RowCount();
        return RowCount();
    }

    /// <summary>
    /// The block's anchor is its first item's anchor, which makes an empty block throw through the
    /// indexer.
    /// </summary>
    internal override System.Drawing.PointF AnchorPoint() { return this[0].AnchorPoint(); }

    internal override void SetAnchorPoint(System.Drawing.PointF point) { base.SetAnchorPoint(point); }

    /// <summary>
    /// Sums the sizes of all groups. With a single group, its count is read directly, and with no
    /// groups the result is 0.
    /// </summary>
    internal int ItemCount() {
        int result = 0;
        if (rowGroups.GroupCount() == 1) {
            result = rowGroups.GroupAt(0).Count;
        } else {
            for (int i = 0; i < rowGroups.GroupCount(); i++) {
                result += rowGroups.GroupAt(i).Count;
            }
        }

        return result;
    }

    /// <summary>
    /// Gives the tallest measured image height. Images placed directly in the block count, as do
    /// images inside a MergedRun, both in its own enumeration and in its flattened line. Other
    /// elements are ignored, and the result is 0 when there are no images.
    /// </summary>
    internal float MaxHeight() {
        float num = 0f;
        System.Collections.IEnumerator enumerator = GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ElementLocation location = (ElementLocation)enumerator.Current;
                if (location.Element() is ImageElement image) {
                    System.Drawing.SizeF sizeF = image.Measurer().Measure(image.DescribeElements());
                    num = System.Math.Max(num, sizeF.Height);
                } else {
                    MergedRun run = location.Element() as MergedRun;
                    if (run != null) {
                        System.Collections.IEnumerator enumerator3 = run.GetEnumerator();
                        try {
                            while (enumerator3.MoveNext()) {
                                ElementLocation runLocation = (ElementLocation)enumerator3.Current;
                                num = MaxImageHeight(num, runLocation);
                            }
                        } finally {
                            if (enumerator3 is System.IDisposable d3)
                                d3.Dispose();
                        }

                        // The flattened line is scanned as well as the run's own items. Because
                        // only the maximum is kept, an image seen in both scans does no harm.
                        ElementLine line = run.FlattenedElements();
                        System.Collections.IEnumerator enumerator2 = line.GetEnumerator();
                        try {
                            while (enumerator2.MoveNext()) {
                                ElementLocation lineLocation = (ElementLocation)enumerator2.Current;
                                num = MaxImageHeight(num, lineLocation);
                            }
                        } finally {
                            if (enumerator2 is System.IDisposable d2)
                                d2.Dispose();
                        }
                    }
                }
            }
        } finally {
            if (enumerator is System.IDisposable d4)
                d4.Dispose();
        }

        return num;
    }

    /// <summary>
    /// Returns the larger of the running height and this location's measured image height; for a
    /// non-image location the height passes through unchanged.
    /// </summary>
    private static float MaxImageHeight(float height, ElementLocation location) {
        if (location.Element() is ImageElement image) {
            System.Drawing.SizeF sizeF = image.Measurer().Measure(image.DescribeElements());
            height = System.Math.Max(height, sizeF.Height);
        }

        return height;
    }

    static FlowBlock() {
        // -1 is the marker that AlignToBaseline tests for "no baseline yet".
        unsetBaseline = -1f;
    }
}
