/// <summary>
/// Collects page elements into a flat list of child boxes. Text and image elements that overlap
/// this layout enough are merged into an existing image block on the same line. Nested page layouts
/// and other containers are flattened by feeding their children back through ProcessElement, and
/// bare images are wrapped in an ImageBlock first. The vertical positions of the children then
/// drive the spacing measures: ComputeDeltas yields the gaps between consecutive children, which
/// AverageSpacing, IndexOfElement and ContentWidth build on. The static thresholds are shared by
/// all instances.
/// </summary>
internal class PageLayout : LayoutContainer {
    /// <summary>
    /// Minimum overlap ratio, 0.75, in either direction between an element and this layout for the
    /// merge search to run; set in the static constructor.
    /// </summary>
    internal static float MinSpacing;
    internal static float LineSpacing;

    /// <summary>
    /// Children are visited first, then the border of this layout's bounds is drawn over them.
    /// </summary>
    internal override void Accept(LayoutVisitor visitor) {
        base.Accept(visitor);
        BoundsRenderer.Draw(visitor, Bounds, BoundsRenderer.BorderPen);
    }

    internal override bool ProcessElement(LayoutElement element) {
        // Must stay ahead of the LayoutContainer test below: ImageBlock is cast to LayoutContainer
        // further down, so testing the container case first would flatten blocks instead of
        // placing them.
        if (element is ImageBlock || element is TextElement) {
            if (LayoutMath.OverlapRatio(element, this) >= MinSpacing || LayoutMath.OverlapRatio(this, element) >= MinSpacing) {
                bool merged = false;
                // Looks for a child image block whose location and top edge both lie close to the
                // new element; the first match absorbs it and the search stops.
                foreach (ContentBox box in this) {
                    System.Drawing.PointF location = box.GetElement().Location;
                    if (!LayoutMath.AreClose(location.Y, element.Location.Y)) {
                        continue;
                    }
                    System.Drawing.RectangleF bounds = box.GetElement().Bounds;
                    if (!LayoutMath.AreClose(bounds.Y, element.Bounds.Y, 1.5)) {
                        continue;
                    }
                    if (!(box.GetElement() is ImageBlock)) {
                        continue;
                    }
                    ((LayoutContainer)box.GetElement()).ProcessElement(element);
                    merged = true;
                    break;
                }
                // With no matching block, the element becomes a child of this layout itself.
                if (!merged) {
                    base.ProcessElement(element);
                }
                return true;
            }
            // Too little overlap: the element is added directly without looking for a block to
            // merge into.
            base.ProcessElement(element);
            return true;
        }
        // Tested before the general container case because a PageLayout is itself a
        // LayoutContainer; its children are re-processed one by one rather than nesting the
        // layout.
        PageLayout layout = element as PageLayout;
        if (layout != null) {
            foreach (ContentBox box in layout) {
                ProcessElement(box.GetElement());
            }
            return true;
        }
        ImageElement image = element as ImageElement;
        if (image != null) {
            // The new block re-enters ProcessElement and so takes the ImageBlock branch above.
            ImageBlock block = new ImageBlock(image);
            ProcessElement(block);
            return true;
        }
        LayoutContainer container = element as LayoutContainer;
        if (container != null) {
            foreach (ContentBox box in container) {
                ProcessElement(box.GetElement());
            }
            return true;
        }
        // Any other element type is rejected and left to the caller.
        return false;
    }

    internal override void ProcessEach(System.Collections.ArrayList elements) {
        foreach (LayoutElement element in elements) {
            ProcessElement(element);
        }
    }

    internal float AverageSpacing {
        get {
            double spacing;
            // Needs at least three children, so at least two gaps. Children at Y 100, 112 and 124
            // give gaps of 12 and 12, a mean of 12, and with FontSize 12 the result is 1.
            if (GetChildCount() > 2) {
                spacing = MathHelper.Mean(ComputeDeltas());
                spacing /= FontSize;
            } else {
                spacing = 0d;
            }
            return (float)spacing;
        }
    }

    internal System.Collections.ArrayList ComputeDifferences(int start, int end) {
        // end may equal the child count but not exceed it. start is not checked against end, and
        // any end at most start+1 gives an empty list.
        if (start < 0 || end > GetChildCount()) {
            throw new System.ArgumentException(string.Concat(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12), ToString()));
        }
        System.Collections.ArrayList differences = new System.Collections.ArrayList();
        // One gap fewer than the children in range: start 1 and end 4 give two values, child 2
        // minus child 1 and child 3 minus child 2.
        int count = end - start - 1;
        for (int i = 0; i < count; i++) {
            double difference = GetChild(i + start + 1).Location.Y - GetChild(i + start).Location.Y;
            differences.Add(difference);
        }
        return differences;
    }

    internal System.Collections.ArrayList ComputeDeltas() {
        System.Collections.ArrayList deltas = new System.Collections.ArrayList();
        // Zero or one child gives an empty list, and n children give n-1 gaps. Each gap is
        // measured from the child before, so a decreasing Y gives a negative value.
        if (GetChildCount() > 1) {
            double previous = GetChild(0).Location.Y;
            for (int i = 1; i < GetChildCount(); i++) {
                double current = GetChild(i).Location.Y;
                double delta = current - previous;
                deltas.Add(delta);
                previous = current;
            }
        }
        return deltas;
    }

    internal int IndexOfElement(LayoutElement element) {
        // Starts at 1 and returns i-1 so the result indexes the ComputeDeltas list: it picks the
        // gap leading into the first child whose Y exactly equals the element's Y. Child 0 is
        // never matched.
        for (int i = 1; i < GetChildCount(); i++) {
            System.Drawing.PointF location = GetChild(i).Location;
            if (location.Y == element.Location.Y) {
                return i - 1;
            }
        }
        return -1;
    }

    internal float ContentWidth {
        get {
            double width = 0d;
            // Mean gap rounded to the nearest half. A mean of 12.3 doubles to 24.6, rounds to 25
            // and halves to 12.5. Math.Round rounds halves to even, so 12.25 becomes 12. The int
            // cast at the end then drops any half.
            if (GetChildCount() > 1) {
                System.Collections.ArrayList deltas = ComputeDeltas();
                width = MathHelper.Mean(deltas);
                width *= 2d;
                width = System.Math.Round(width);
                width /= 2d;
            } else if (GetParent() != null) {
                PageLayout parent = GetParent() as PageLayout;
                if (parent != null) {
                    System.Collections.ArrayList parentDeltas = parent.ComputeDeltas();
                    int index = parent.IndexOfElement(this);
                    if (index <= -1) {
                        width = parent.ContentWidth;
                    } else {
                        width = (double)parentDeltas[index];
                    }
                    // A borrowed gap under 6 that is more than 1 below this layout's height is
                    // replaced by the height.
                    if (width < 6d && Bounds.Height - width > 1d) {
                        width = Bounds.Height;
                    }
                }
            }
            // Still zero: a single child supplies the tallest of its non-text items plus 0.5, with
            // text items counting as at least 1. Otherwise 12 is the default.
            if (width == 0d) {
                if (GetChildCount() == 1) {
                    for (int i = 0; i < GetChild(0).GetItemCount(); i++) {
                        TextElement text = GetChild(0).GetItem(i) as TextElement;
                        if (text == null) {
                            width = System.Math.Max(width, GetChild(0).GetItem(i).Bounds.Height + 0.5);
                        } else {
                            width = System.Math.Max(width, 1d);
                        }
                    }
                }
                if (width == 0d) {
                    width = 12d;
                }
            }
            // Negative widths clamp to 0, and all others are truncated to whole numbers.
            if (width < 0d) {
                return 0;
            }
            return (int)width;
        }
    }

    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum Alignment {
        get {
            return ComputeAlignment();
        }
    }

    /// <summary>
    /// Always Left; no child data is examined.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum ComputeAlignment() {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    public PageLayout() {
    }

    /// <summary>
    /// Sets the shared thresholds once, before the type is first used.
    /// </summary>
    static PageLayout() {
        MinSpacing = 0.75f;
        LineSpacing = 1.5f;
    }
}
