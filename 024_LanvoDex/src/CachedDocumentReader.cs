internal partial class CachedDocumentReader : ElementFilter {
    /// <summary>
    /// Set by Process: true when the item was built into a list or renderer here, false when it
    /// went to the base filter. Matches reads it to decide whether to add the built list to the
    /// context style.
    /// </summary>
    private bool handled;
    /// <summary>
    /// Passed into every ElementRenderer that AddElement creates. It changes only through the
    /// IsNested setter, so it affects renderers built after it is set.
    /// </summary>
    private bool isNested;
    /// <summary>
    /// Holds the list from the latest Process call. AddSegments appends closed segment runs to this
    /// field directly, so Process must assign it before segments are added.
    /// </summary>
    private ElementList2 currentList;
    internal CachedDocumentReader(ElementFilter parent, PageContext pageContext) : base(parent, pageContext) {
    }
    internal CachedDocumentReader(PageContext pageContext) : this(null, pageContext) {
    }
    /// <summary>
    /// The out argument writes Process's result straight into currentList. The list is added to
    /// context.Style only when the item matched and was handled here. Items delegated to the base
    /// filter return the base result and add nothing.
    /// </summary>
    internal override bool Matches(LayoutItem item) {
        bool matched = this.Process(item, out currentList);
        if (!matched) {
            return matched;
        }
        if (!handled) {
            return matched;
        }
        context.Style.Add(currentList);
        return matched;
    }
    /// <summary>
    /// Dispatches by type. A LayoutBlockList gets block attributes, a BoundsElement and its
    /// segments. A StyledTextGroup is rewrapped as a block and processed again. A LayoutElement
    /// becomes a single renderer. Anything else goes to the base filter.
    /// </summary>
    internal bool Process(LayoutItem item, out ElementList2 result) {
        // Result starts null so that, for a lone LayoutElement, AddElement makes the renderer
        // itself the result instead of appending to a list.
        result = null;
        bool matched = true;
        if (IsBlock(item)) {
            StyledTextGroup group = item as StyledTextGroup;
            if (group == null) {
                LayoutBlockList block = (LayoutBlockList)item;
                block.Normalize();
                FormatAttributes attributes = this.GetBlockAttributes(block);
                result = new BoundsElement(attributes);
                // Here currentList and result refer to the same BoundsElement. That matters
                // because AddSegments adds some breaks through the field and some through the ref
                // parameter.
                currentList = result;
                System.Collections.ArrayList segments = this.CollectSegments(block);
                this.AddSegments(segments, ref result);
                handled = true;
                return matched;
            }
            // The wrapper takes the group's parent because GetBlockAttributes reads block.Parent()
            // for bounds, text and point transforms.
            LayoutBlockList wrapper = new LayoutBlockList();
            wrapper.SetParent(item.Parent());
            System.Collections.IEnumerator enumerator = group.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    ElementWrapper element = (ElementWrapper)enumerator.Current;
                    wrapper.Add(element.GetCurrent());
                }
                // The recursion stops after one level, since the wrapper is a LayoutBlockList and
                // takes the first branch.
                return this.Process(wrapper, out result);
            } finally {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }
        if (!IsLayoutElement(item)) {
            // handled is cleared so Matches does not add a stale currentList for an item the base
            // filter dealt with.
            matched = base.Matches(item);
            handled = false;
            return matched;
        }
        // result is still null here, so AddElement assigns the new renderer as the result.
        this.AddElement((LayoutElement)item, ref result);
        handled = true;
        return matched;
    }
    /// <summary>
    /// Picks the alignment by comparing the element with its anchor on three distances: left edges,
    /// right edges and X positions. The smallest distance wins, in that order Left, Right, Center.
    /// Example: distances 2, 40 and 15 give index 0, so Left.
    /// </summary>
    private static FormatAttributes GetAlignmentAttributes(LayoutElement element) {
        LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum? horizontalAlignmentEnum = null;
        double[] array = new double[3];
        bool flag = false;
        LayoutItem anchor = ElementFactory.FindAnchor(element, ref flag);
        array[0] = System.Math.Abs(element.Bounds().Left - anchor.Bounds().Left);
        array[1] = System.Math.Abs(element.Bounds().Right - anchor.Bounds().Right);
        array[2] = System.Math.Abs(element.Position().X - anchor.Position().X);
        int index;
        ArrayStatistics.FindMin(array, out index);
        switch (index) {
            case 0: {
                horizontalAlignmentEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
                break;
            }
            case 1: {
                horizontalAlignmentEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Right;
                break;
            }
            case 2: {
                horizontalAlignmentEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Center;
                break;
            }
            // Reached only if FindMin reports an index outside 0 to 2.
            default: {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
        }
        FormatAttributes attributes = new FormatAttributes();
        attributes.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment, horizontalAlignmentEnum);
        return attributes;
    }
    /// <summary>
    /// True only when the parent is a FlowContainer that is not in flow mode. Any other parent
    /// gives false. AddElement passes the negation to the renderer.
    /// </summary>
    private static bool IsFixedLayout(LayoutItem item) {
        if (item.Parent() is FlowContainer) {
            return !((FlowContainer)item.Parent()).IsFlowMode();
        }
        return false;
    }
    /// <summary>
    /// Walks a mixed list of text segments and layout elements. Consecutive segments that can merge
    /// are joined into one run, and each closed run becomes a section break. Example: A, B
    /// (mergeable), element E, then C produces break(A+B), renderer E, and finally break(C), which
    /// also sets the list bounds.
    /// </summary>
    private void AddSegments(System.Collections.ArrayList items, ref ElementList2 list) {
        TextSegment current = null;
        TextSegment previous = null;
        float offset = 0f;
        SectionBreak sectionBreak;
        for (int i = 0; i < items.Count; i++) {
            TextSegment segment = items[i] as TextSegment;
            if (segment == null) {
                // A pending run is flushed before an element so that reading order is kept.
                if (current != null) {
                    list.Add(this.CreateSectionBreak(current));
                    current = null;
                }
                LayoutElement element = items[i] as LayoutElement;
                if (element != null) {
                    this.AddElement(element, ref list);
                }
                continue;
            }
            if (current == null) {
                previous = current;
                current = segment;
                continue;
            }
            // Merging requires that the run's text lacks the given substring and that the new
            // segment can merge with it. The run keeps its object and part count, and only its
            // text grows.
            if (current.GetText().IndexOf(LanvoDex.Actions.PdfNamedAction.b("S0430", 0)) == -1 && segment.CanMerge(current)) {
                current.SetText(current.GetText() + segment.GetText());
                continue;
            }
            // Runs closed by a non-mergeable segment go to the currentList field. Flushed runs and
            // the final run go to the list parameter.
            sectionBreak = this.CreateSectionBreak(current);
            this.currentList.Add(sectionBreak);
            previous = current;
            current = segment;
        }
        // Nothing is pending when the input was empty or ended with an element.
        if (current == null) {
            return;
        }
        // previous is non-null only after a run was closed by a non-mergeable segment. Setting it
        // where current is null leaves it null.
        if (previous != null) {
            // The separator is measured from the previous run's right text edge. When it equals
            // the compared string, it is prepended and the part count grows by one.
            string separator = current.GetSeparator(previous.TextBounds().Right, -1f, ref offset);
            if (separator == LanvoDex.Actions.PdfNamedAction.b("", 0)) {
                current.SetText(separator + current.GetText());
                current.SetPartCount(current.GetPartCount() + 1);
            }
        }
        sectionBreak = this.CreateSectionBreak(current);
        // Only a BoundsElement takes its bounds from the last run's line bounds.
        if (list is BoundsElement) {
            ((BoundsElement)list).SetBounds(current.LineBounds());
        }
        list.Add(sectionBreak);
    }
    /// <summary>
    /// Builds a renderer that flows unless its layout is fixed, carrying the nested and marked
    /// flags and the alignment. It appends the renderer to the list, or the renderer becomes the
    /// list when the list is null. The element's bottom is then recorded as context.Bottom, from
    /// which the next block's gap is measured.
    /// </summary>
    private void AddElement(LayoutElement element, ref ElementList2 list) {
        ElementRenderer item = new ElementRenderer(element, !IsFixedLayout(element), isNested, element.IsMarked(), GetAlignmentAttributes(element));
        if (list != null) {
            list.Add(item);
        } else {
            list = item;
        }
        bool flag = false;
        LayoutItem anchor = ElementFactory.FindAnchor(element, ref flag);
        // The bottom-left corner is mapped through the anchor, and only its Y is kept.
        System.Drawing.PointF point = anchor.TransformPoint(new System.Drawing.PointF(element.Bounds().Left, element.Bounds().Bottom));
        context.Bottom = point.Y;
    }
    /// <summary>
    /// When context.IsLast is false, the font is stored as separate face, style and size; otherwise
    /// it is stored as one Font attribute. Colour, text, baseline and part count are carried in
    /// both cases.
    /// </summary>
    private SectionBreak CreateSectionBreak(TextSegment segment) {
        FormatAttributes propertyGroup = new FormatAttributes();
        if (!context.IsLast) {
            propertyGroup.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace, segment.FontFace());
            propertyGroup.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle, segment.FontStyle());
            propertyGroup.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize, segment.FontSize());
        } else {
            propertyGroup.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Font, segment.Font());
        }
        propertyGroup.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Color, segment.Color());
        return new SectionBreak(segment.GetText(), segment.Baseline(), propertyGroup, segment.GetPartCount());
    }
    private System.Collections.ArrayList CollectSegments(LayoutBlockList block) {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        for (int i = 0; i < block.LineCount(); i++) {
            ShapeGroup line = block.GetLine(i);
            if (line.ItemCount() > 1) {
                line.Sort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false);
            }
            int num = 0;
            while (num < line.ItemCount()) {
                StyledTextGroup group = line.ItemAt(num) as StyledTextGroup;
                if (group != null) {
                    bool isLast = context.IsLast;
                    LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode = context.Mode;
                    float left = block.Bounds().Left;
                    // In Default mode no right limit is passed (-1). Other modes pass the block's
                    // right edge.
                    float right = (context.Mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Default) ? -1f : block.Bounds().Right;
                    System.Collections.ArrayList segments = group.SplitSegments(isLast, mode, left, right);
                    if (segments.Count != 0) {
                        TextSegment lastSegment = segments[segments.Count - 1] as TextSegment;
                        // No separator is added when the line's last split item is not a
                        // TextSegment.
                        if (lastSegment != null && i != block.LineCount() - 1) {
                            char separator = context.IsFirst ? '\r' : ' ';
                            lastSegment.SetText(lastSegment.GetText() + separator);
                            lastSegment.SetPartCount(lastSegment.GetPartCount() + 1);
                        }
                        arrayList.AddRange(segments);
                    }
                } else {
                    LayoutElement element = line.ItemAt(num) as LayoutElement;
                    if (element != null) {
                        arrayList.Add(element);
                    }
                }
                num++;
            }
        }
        return arrayList;
    }
    /// <summary>
    /// Builds line interval, alignment, margins and position for a block. It also updates
    /// context.Element, Bottom, Indent and previousBlock, so calls must come in document order:
    /// each block is measured against the one before it.
    /// </summary>
    private FormatAttributes GetBlockAttributes(LayoutBlockList block) {
        FormatAttributes result = new FormatAttributes();
        float margin = block.Margin();
        bool flag = true;
        // flag turns false only when context.Element matches this block's parent by bounds and
        // text, meaning the previous block shares this parent. Otherwise previousBlock is
        // forgotten.
        if (context.Element == null || block.Parent() == null
            || !(context.Element.Bounds() == block.Parent().Bounds())
            || !(context.Element.Text() == block.Parent().Text())) {
            previousBlock = null;
        } else {
            flag = false;
        }
        LayoutItem container = block.Parent();
        // Climbs while the parent is a FlowCombinationList. The container ends at such a list when
        // one sits directly above.
        while (container != null && container.Parent() is FlowCombinationList) {
            container = container.Parent();
        }
        if (!flag || container is FlowCombinationList) {
            float lineInterval = block.LineHeight();
            // Uses the larger spacing of this block and the previous one, with a floor of 10.
            // Example: line height 14 and spacing 10 give 14 + 4/10 = 14.4.
            float spacing = System.Math.Max(block.Spacing(), (previousBlock == null) ? block.Spacing() : previousBlock.Spacing());
            if (spacing <= 10f) {
                spacing = 10f;
            }
            lineInterval += (lineInterval - spacing) / spacing;
            result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval, lineInterval);
        } else {
            result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval, (context.Mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Default) ? block.FirstItemWidth() : block.LineHeight());
        }
        result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment, block.Refresh());
        System.Drawing.PointF topLeft = block.Parent().TransformPoint(new System.Drawing.PointF(block.Bounds().Left, block.Bounds().Top));
        // The gap is the distance from the last recorded bottom to this block's transformed top.
        float gap = topLeft.Y - context.Bottom;
        if (flag) {
            FlowCombinationList combination = container as FlowCombinationList;
            if (combination != null && block.ItemCount() > 0) {
                float firstLineTop = block.GetLine(0).Bounds().Y;
                LayoutItem element = context.Element;
                while (element != null) {
                    if (element.Bounds() == container.Bounds() && element.Text() == container.Text()) {
                        break;
                    }
                    element = element.Parent();
                }
                float topMargin;
                // The gap is used only if it exceeds 1 and the container matches an ancestor of
                // context.Element. Otherwise the first line's offset inside the container is used,
                // for example 105.6 - 100 floors to 5.
                if (!(gap > 1f) || element == null) {
                    topMargin = (float)System.Math.Floor((double)(firstLineTop - container.Bounds().Y));
                } else {
                    topMargin = gap;
                }
                result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin, topMargin);
            } else {
                // A negative gap gives 0, and a positive one is floored, so 12.7 becomes 12.
                result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin, (gap < 0f) ? 0f : ((float)System.Math.Floor((double)gap)));
            }
        } else {
            // For blocks following one in the same parent, Default mode sets no top margin.
            if (context.Mode != LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Default) {
                result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin, (gap < 0f) ? 0f : ((float)System.Math.Floor((double)gap)));
            }
        }
        // This is updated only after the comparisons above, so the next block compares against
        // this block's parent.
        context.Element = block.Parent();
        // The left margin falls back to 0 when the block starts at or past the style's Width.
        if (context.Style.AttributeSet().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width) && topLeft.X >= (float)context.Style.AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width)) {
            topLeft.X = 0f;
        }
        result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin, topLeft.X);
        System.Drawing.PointF bottomRight = block.Parent().TransformPoint(new System.Drawing.PointF(block.Bounds().Right, block.Bounds().Bottom));
        // A right margin applies only to multi-line blocks, when IsFirst is not set and the parent
        // is narrower than the style Width. It is clamped at 0.
        if (block.LineCount() > 1 && !context.IsFirst && context.Style.AttributeSet().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width) && block.Parent().Bounds().Width < (float)context.Style.AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width)) {
            float rightMargin = block.Parent().Bounds().Right - margin - block.Bounds().X;
            result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin, (rightMargin < 0f) ? 0f : rightMargin);
        }
        // Example: width 300 and margin 100 give ratio 1 + 2/5 = 1.4. A height of 70 then adds 70
        // - 50 = 20 to Indent.
        float ratio = 1f + (block.Bounds().Width / margin - 1f) / 5f;
        context.Indent = context.Indent + (block.Bounds().Height - block.Bounds().Height / ratio);
        // Updated after the gap was taken, so the next block measures from this bottom.
        context.Bottom = bottomRight.Y;
        LayoutItem firstItem = block.GetCell(0, 0).GetCurrent();
        StyledTextGroup textGroup = firstItem as StyledTextGroup;
        if (textGroup != null) {
            System.Drawing.RectangleF rectangleF;
            // The first child's bounds are used when the group has a primary or secondary part,
            // otherwise the group's own bounds.
            if (textGroup.HasSecondary || textGroup.HasPrimary) {
                rectangleF = textGroup.GetChild(0).GetCurrent().Bounds();
            } else {
                rectangleF = textGroup.Bounds;
            }
            float offset = context.Bottom - rectangleF.Top;
            // The offset is kept only when it is strictly between 0 and the spacing. Example:
            // Bottom 120, top 118 and spacing 4 give offset 2, so Y is 120.
            if (!(offset > 0f && offset < block.Spacing())) {
                offset = 0f;
            }
            result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Y, rectangleF.Y + offset);
            result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.X, rectangleF.X);
            result.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height, rectangleF.Height + block.Spacing() * 1.5f);
        }
        // Kept for the next block's spacing comparison. It is cleared when the next block has a
        // different parent.
        previousBlock = block;
        return result;
    }
    private static bool IsBlock(LayoutItem item) {
        if (item is LayoutBlockList) {
            return true;
        }
        return item is StyledTextGroup;
    }
    private static bool IsLayoutElement(LayoutItem item) {
        return item is LayoutElement;
    }
    /// <summary>
    /// Write-only. It affects only renderers created after it is set.
    /// </summary>
    internal bool IsNested {
        set {
            isNested = value;
        }
    }
}
