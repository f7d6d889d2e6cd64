/// <summary>
/// Groups text lines and layout boxes into one block, and derives spacing and height figures from
/// the vertical start points of its lines. AddElement is the entry point. Boxes and lines that
/// overlap the block enough are merged into an existing text line on the same row. Nested groups
/// are flattened and loose text chunks are wrapped into lines, each by calling AddElement again.
/// ComputeGaps, MeanSpacing, ComputeSpacingDeltas and FindRowIndex all read the Y offsets between
/// consecutive lines, and PreferredHeight combines them, using the parent block's gaps when this
/// block has at most one line.
/// </summary>
internal class LayoutBlock : ElementGroup {
    internal static float LowTolerance = 0.75f;
    internal static float HighTolerance = 1.5f;

    internal override void Render(DrawingContext A_0) {
        base.Render(A_0);
        ContentRenderer.DrawFrame(A_0, Bounds(), ContentRenderer.BlockColor);
    }

    /// <summary>
    /// Returns false only for items that are neither lines, boxes, text chunks nor groups; every
    /// other case stores the item somewhere and returns true.
    /// </summary>
    internal override bool AddElement(ILayoutItem A_0) {
        bool a = true;
        if (A_0 is TextLine || A_0 is ILayoutBox) {
            // The overlap ratio is tested in both argument orders against LowTolerance; only when
            // both stay under it is the item appended directly as a separate child.
            if (GeometryHelper.OverlapRatio(A_0, this) >= LowTolerance || GeometryHelper.OverlapRatio(this, A_0) >= LowTolerance) {
                bool b = false;
                System.Collections.IEnumerator c = GetEnumerator();
                try {
                    while (c.MoveNext()) {
                        Element d = (Element)c.Current;
                        System.Drawing.PointF e = d.Item().StartPoint();
                        System.Drawing.PointF f = A_0.StartPoint();
                        // A child counts as the same row only if its start Y nearly equals the
                        // item's and its bounds top is within 1.5 of the item's; otherwise the
                        // scan moves on.
                        if (!GeometryHelper.NearlyEqual(e.Y, f.Y)) {
                            continue;
                        }
                        System.Drawing.RectangleF g = d.Item().Bounds();
                        System.Drawing.RectangleF h = A_0.Bounds();
                        if (!GeometryHelper.NearlyEqual(g.Y, h.Y, 1.5)) {
                            continue;
                        }
                        // Only a TextLine child can absorb the item, and the first matching line
                        // wins; matching children of other kinds are skipped and the scan
                        // continues.
                        if (d.Item() is TextLine) {
                            ((ElementGroup)(TextLine)d.Item()).AddElement(A_0);
                            b = true;
                            break;
                        }
                    }
                } finally {
                    // The enumerator is disposed when it supports it, even if a nested AddElement
                    // call throws.
                    System.IDisposable i = c as System.IDisposable;
                    if (i != null) {
                        i.Dispose();
                    }
                }
                // No same-row line was found, so the item becomes its own child of the block.
                if (!b) {
                    base.AddElement(A_0);
                }
            } else {
                base.AddElement(A_0);
            }
        } else {
            // A nested block is flattened: each of its items is re-added here, so they are merged
            // or appended by the rules above instead of kept as a sub-block.
            LayoutBlock d = A_0 as LayoutBlock;
            if (d != null) {
                System.Collections.IEnumerator n = d.GetEnumerator();
                try {
                    while (n.MoveNext()) {
                        Element m = (Element)n.Current;
                        this.AddElement(m.Item());
                    }
                } finally {
                    System.IDisposable o = n as System.IDisposable;
                    if (o != null) {
                        o.Dispose();
                    }
                }
            } else {
                TextChunk f = A_0 as TextChunk;
                if (f != null) {
                    // A bare chunk is wrapped in a new line and re-added, which sends it through
                    // the line branch above.
                    TextLine l = new TextLine(f);
                    this.AddElement(l);
                } else {
                    ElementGroup h = A_0 as ElementGroup;
                    if (h != null) {
                        System.Collections.IEnumerator i = h.GetEnumerator();
                        try {
                            while (i.MoveNext()) {
                                Element j = (Element)i.Current;
                                this.AddElement(j.Item());
                            }
                        } finally {
                            System.IDisposable k = i as System.IDisposable;
                            if (k != null) {
                                k.Dispose();
                            }
                        }
                    } else {
                        // Items of unrecognised kinds are not stored, and the call reports false.
                        a = false;
                    }
                }
            }
        }
        return a;
    }

    /// <summary>
    /// Adds each entry in order through AddElement, and false results are ignored; an entry that is
    /// not an ILayoutItem makes the cast throw.
    /// </summary>
    internal override void AddElements(System.Collections.ArrayList A_0) {
        System.Collections.IEnumerator b = A_0.GetEnumerator();
        try {
            while (b.MoveNext()) {
                ILayoutItem c = (ILayoutItem)b.Current;
                this.AddElement(c);
            }
        } finally {
            System.IDisposable d = b as System.IDisposable;
            if (d != null) {
                d.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the average line gap divided by the block height, as a ratio; blocks with two or
    /// fewer lines give 0.
    /// </summary>
    internal float MeanSpacing() {
        if (this.ChildCount() > 2) {
            double b = StatisticsHelper.Mean(this.ComputeGaps());
            return (float)(b / this.Height());
        }
        return 0;
    }

    internal System.Collections.ArrayList ComputeSpacingDeltas(int A_0, int A_1) {
        // A_1 is exclusive and may equal ChildCount. For example, (2,5) gives Y3−Y2 and Y4−Y3,
        // that is A_1−A_0−1 gaps, and the list is empty when A_1 ≤ A_0+1.
        if (A_0 < 0 || A_1 > this.ChildCount()) {
            throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DRendermode.DecodeString("", 6) + ToString());
        }
        System.Collections.ArrayList a = new System.Collections.ArrayList();
        int b = A_1 - A_0 - 1;
        for (int c = 0; c < b; c++) {
            double d = this.LineAt(c + A_0 + 1).StartPoint().Y - this.LineAt(c + A_0).StartPoint().Y;
            a.Add(d);
        }
        return a;
    }

    /// <summary>
    /// Entry i is the start Y of line i+1 minus that of line i, so n lines give n−1 gaps and fewer
    /// than two give an empty list; a gap is negative when a later line starts higher.
    /// </summary>
    internal System.Collections.ArrayList ComputeGaps() {
        System.Collections.ArrayList a = new System.Collections.ArrayList();
        if (this.ChildCount() > 1) {
            double b = this.LineAt(0).StartPoint().Y;
            for (int c = 1; c < this.ChildCount(); c++) {
                double d = this.LineAt(c).StartPoint().Y;
                double e = d - b;
                a.Add(e);
                b = d;
            }
        }
        return a;
    }

    /// <summary>
    /// Returns the ComputeGaps index of the gap ending at the first line whose start Y exactly
    /// equals the item's; the first line (index 0) is never tested, so a match only there gives −1.
    /// </summary>
    internal int FindRowIndex(ILayoutItem A_0) {
        int a = 1;
        for (a = 1; a < this.ChildCount(); a++) {
            if (this.LineAt(a).StartPoint().Y == A_0.StartPoint().Y) {
                return a - 1;
            }
        }
        return -1;
    }

    internal float PreferredHeight() {
        double a = 0;
        // With several lines the mean gap is rounded to the nearest half: a mean of 13.3 becomes
        // 26.6, then 27, then 13.5, and the final int cast truncates that to 13.
        if (this.ChildCount() > 1) {
            System.Collections.ArrayList g = this.ComputeGaps();
            a = StatisticsHelper.Mean(g);
            a *= 2;
            a = System.Math.Round(a);
            a /= 2;
        } else if (this.Parent() != null) {
            LayoutBlock c = this.Parent() as LayoutBlock;
            if (c != null) {
                System.Collections.ArrayList d = c.ComputeGaps();
                int e = c.FindRowIndex(this);
                if (e > -1) {
                    a = (double)d[e];
                } else {
                    a = c.PreferredHeight();
                }
                // A borrowed height under 6 is replaced by the block's own height when that is
                // more than 1 larger; for example, 4 against a block 10 high gives 10.
                if (a < 6) {
                    System.Drawing.RectangleF f = this.Bounds();
                    if (f.Height - a > 1) {
                        a = this.Bounds().Height;
                    }
                }
            }
        }
        // With no height yet, a single-line block takes its tallest non-box item height plus 0.5,
        // with box items counting as 1; a value still at 0 defaults to 12.
        if (a == 0) {
            if (this.ChildCount() == 1) {
                for (int b = 0; b < this.LineAt(0).ItemCount(); b++) {
                    ILayoutBox box = this.LineAt(0).ItemAt(b) as ILayoutBox;
                    if (box == null) {
                        a = System.Math.Max(a, this.LineAt(0).ItemAt(b).Bounds().Height + 0.5);
                    } else {
                        a = System.Math.Max(a, 1);
                    }
                }
            }
            if (a == 0) {
                a = 12;
            }
        }
        // Negative results, such as from lines ordered upward, are clamped to 0; all other results
        // are truncated to whole units.
        if (a < 0) {
            return 0;
        }
        return (int)a;
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum HorizontalAlignment() =>
        this.DefaultAlignment();

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum DefaultAlignment() => LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;

    internal float FirstLineHeight() {
        // An empty block has no first line, so it returns 0 before LineAt(0) is read.
        if (this.ChildCount() == 0) {
            return 0;
        }
        return this.LineAt(0).LineHeight();
    }
}
