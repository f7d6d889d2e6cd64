internal partial class TextBlock : ElementContainer {
    /// <summary>
    /// Copies every element of the source container into this block one at a time, recomputing the
    /// bounds after each addition so the block's rectangle grows with every element.
    /// </summary>
    internal TextBlock(ElementContainer source) {
        int index = 0;
        while (true) {
            if (index >= source.Count) {
                break;
            }
            Add(source.GetElement(index));
            RecalculateBounds();
            index++;
        }
        // Resetting to Undefined makes the FontStyle getter work out the style again from the
        // current elements the next time it is read.
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Builds the block from the entries of an EntryList, taking each entry's element and then
    /// calling Consume on that entry once it has been added.
    /// </summary>
    internal TextBlock(EntryList entries) {
        ElementEntry entry;
        // The loop is written out by hand so the enumerator is disposed in the finally block even
        // if Add or Consume throws, which is what a foreach loop would also do.
        System.Collections.IEnumerator enumerator = entries.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                entry = (ElementEntry)enumerator.Current;
                Add(entry.Element);
                entry.Consume();
                RecalculateBounds();
            }
        } finally {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// The base constructor takes in the list, so only the bounds and the cached font style need
    /// setting here.
    /// </summary>
    internal TextBlock(System.Collections.ArrayList elements) : base(elements) {
        RecalculateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    internal TextBlock(TextRun run) : base(run) {
        RecalculateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Draws the main elements first, then a frame around Bounds, which already takes in any script
    /// elements, then each script container with its own frame pen.
    /// </summary>
    internal override void Draw(RenderContext context) {
        base.Draw(context);
        ContentWriter.DrawFrame(context, Bounds, ContentWriter.BlockPen);
        if (hasSubscripts) {
            subscripts.Draw(context);
            ContentWriter.DrawFrame(context, subscripts.Bounds, ContentWriter.SubscriptPen);
        }
        if (hasSuperscripts) {
            superscripts.Draw(context);
            ContentWriter.DrawFrame(context, superscripts.Bounds, ContentWriter.SuperscriptPen);
        }
    }
    /// <summary>
    /// Merges a layout element into this block and returns false only when the element's type is
    /// none of the handled ones, in which case nothing is changed. A TextRun or InlineObject counts
    /// as appended whatever the base call does.
    /// </summary>
    internal override bool TryAppend(LayoutElement element) {
        bool appended = true;
        if (element is TextRun || element is InlineObject) {
            base.TryAppend(element);
        } else {
            // The other block's main elements join this block's main elements, its subscripts go
            // through FlattenScripts and its superscripts through Flatten, so each keeps its
            // script role.
            TextBlock block = element as TextBlock;
            if (block != null) {
                for (int index = 0; index < block.Count; index++) {
                    Add(block.GetElement(index));
                }
                if (block.hasSubscripts) {
                    for (int index = 0; index < block.subscripts.Count; index++) {
                        FlattenScripts(block.subscripts.GetElement(index));
                    }
                }
                if (block.hasSuperscripts) {
                    for (int index = 0; index < block.superscripts.Count; index++) {
                        Flatten(block.superscripts.GetElement(index));
                    }
                }
            } else {
                // For a plain container or group, every entry joins the main elements, and no
                // script role is kept.
                ElementContainer container = element as ElementContainer;
                if (container != null) {
                    foreach (ElementEntry entry in container) {
                        Add(entry.Element);
                    }
                } else {
                    ElementGroup group = element as ElementGroup;
                    if (group != null) {
                        foreach (ElementEntry entry in group) {
                            Add(entry.Element);
                        }
                    } else {
                        appended = false;
                    }
                }
            }
        }
        // Bounds and the cached font style are only refreshed when something was merged.
        if (appended) {
            RecalculateBounds();
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return appended;
    }
    /// <summary>
    /// Adds an element to the superscript container, creating the container on first use. A TextRun
    /// is added as is. A TextBlock is taken apart one level, so its main, subscript and superscript
    /// elements all become superscripts of this block. Any other type throws.
    /// </summary>
    internal void Flatten(LayoutElement element) {
        hasSuperscripts = true;
        if (superscripts == null) {
            superscripts = new ElementContainer();
        }
        if (element is TextRun) {
            superscripts.Add(element);
        } else {
            if (!(element is TextBlock)) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 11));
            }
            TextBlock block = (TextBlock)element;
            for (int index = 0; index < block.Count; index++) {
                superscripts.Add(block.GetElement(index));
            }
            if (block.hasSubscripts) {
                for (int index = 0; index < block.subscripts.Count; index++) {
                    superscripts.Add(block.subscripts.GetElement(index));
                }
            }
            if (block.hasSuperscripts) {
                for (int index = 0; index < block.superscripts.Count; index++) {
                    superscripts.Add(block.superscripts.GetElement(index));
                }
            }
        }
        RecalculateBounds();
    }
    /// <summary>
    /// Works like Flatten but fills the subscript container, so everything taken from a nested
    /// TextBlock, including its superscripts, becomes a subscript of this block.
    /// </summary>
    internal void FlattenScripts(LayoutElement element) {
        hasSubscripts = true;
        if (subscripts == null) {
            subscripts = new ElementContainer();
        }
        if (element is TextRun) {
            subscripts.Add(element);
        } else {
            if (!(element is TextBlock)) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
            }
            TextBlock block = (TextBlock)element;
            for (int index = 0; index < block.Count; index++) {
                subscripts.Add(block.GetElement(index));
            }
            if (block.hasSubscripts) {
                for (int index = 0; index < block.subscripts.Count; index++) {
                    subscripts.Add(block.subscripts.GetElement(index));
                }
            }
            if (block.hasSuperscripts) {
                for (int index = 0; index < block.superscripts.Count; index++) {
                    subscripts.Add(block.superscripts.GetElement(index));
                }
            }
        }
        RecalculateBounds();
    }
    /// <summary>
    /// Starts from the rectangle of the main elements and widens it to include the script elements.
    /// Superscripts can move the top, left and right edges, and subscripts the bottom, left and
    /// right edges.
    /// </summary>
    private void RecalculateBounds() {
        base.RefreshBounds();
        bounds = elementBounds.GetRectangle();
        if (hasSuperscripts) {
            for (int index = 0; index < superscripts.Count; index++) {
                // Example: if the bounds top is 100 with height 20 and a superscript's top is 95,
                // the height becomes 25 and Y becomes 95, so the bottom edge stays at 120.
                if (bounds.Top > superscripts.GetElement(index).Bounds.Top) {
                    bounds.Height += bounds.Top - superscripts.GetElement(index).Bounds.Top;
                    bounds.Y = superscripts.GetElement(index).Bounds.Y;
                }
                if (bounds.Left > superscripts.GetElement(index).Bounds.Left) {
                    bounds.Width += bounds.Left - superscripts.GetElement(index).Bounds.Left;
                    bounds.X = superscripts.GetElement(index).Bounds.X;
                }
                if (bounds.Right < superscripts.GetElement(index).Bounds.Right) {
                    bounds.Width += superscripts.GetElement(index).Bounds.Right - bounds.Right;
                }
            }
        }
        if (hasSubscripts) {
            for (int index = 0; index < subscripts.Count; index++) {
                // Only the bottom edge is pushed down here, so the height grows by exactly the
                // amount the subscript reaches below the current bottom.
                if (bounds.Bottom < subscripts.GetElement(index).Bounds.Bottom) {
                    bounds.Height += subscripts.GetElement(index).Bounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > subscripts.GetElement(index).Bounds.Left) {
                    bounds.Width += bounds.Left - subscripts.GetElement(index).Bounds.Left;
                    bounds.X = subscripts.GetElement(index).Bounds.X;
                }
                if (bounds.Right < subscripts.GetElement(index).Bounds.Right) {
                    bounds.Width += subscripts.GetElement(index).Bounds.Right - bounds.Right;
                }
            }
        }
    }
    /// <summary>
    /// Weighs each style flag by the text length of the main elements that carry it. A flag joins
    /// fontStyle only when its share of the total length is above fontStyleThreshold (0.7). If no
    /// flag passes, the style becomes Mixed.
    /// </summary>
    private void DetermineFontStyle() {
        float[] weights = new float[3];
        int totalLength = 0;
        for (int index = 0; index < Count; index++) {
            // The flags are tested on their own, so one element carrying both Bold and Italic adds
            // its length to both weights.
            if ((GetElement(index).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                weights[0] += GetElement(index).Text.Length;
            }
            if ((GetElement(index).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                weights[1] += GetElement(index).Text.Length;
            }
            if ((GetElement(index).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                weights[2] += GetElement(index).Text.Length;
            }
            totalLength += GetElement(index).Text.Length;
        }
        // Example: a bold run of 8 characters and a regular run of 2 give Bold 0.8 and Regular
        // 0.2, so only Bold passes the 0.7 threshold.
        for (int index = 0; index < 3; index++) {
            weights[index] /= totalLength;
        }
        bool found = false;
        for (int index = 0; index < 3; index++) {
            if (weights[index] > fontStyleThreshold) {
                switch (index) {
                case 0:
                    fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    found = true;
                    break;
                }
            }
        }
        if (!found) {
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }
    /// <summary>
    /// Returns the cached rectangle that RecalculateBounds keeps, which includes the script
    /// elements, rather than the base rectangle.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds {
        get {
            return bounds;
        }
    }
    /// <summary>
    /// Walks the sorted segments and joins neighbouring script segments into text entries,
    /// inserting padding for the horizontal gaps between them. It starts a new entry wherever
    /// CanMerge refuses and puts each inline object in the result list as its own entry. An empty
    /// block gives an empty list.
    /// </summary>
    internal System.Collections.ArrayList SplitIntoLines(bool segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spaceWidth) {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        if (IsEmpty()) {
            return lines;
        }
        System.Collections.ArrayList segments = BuildSegments(segmentFlag);
        System.Text.StringBuilder text = new System.Text.StringBuilder(Count);
        ScriptSegment current = null;
        ScriptSegment previous = null;
        int paddingLength = 0;
        float remainder = 0f;
        for (int index = 0; index < segments.Count; index++) {
            ScriptSegment segment = segments[index] as ScriptSegment;
            if (segment != null) {
                // Only the first segment gets leading padding, measured from lineStart, so that
                // its text lines up with the start of the line.
                if (index == 0) {
                    string leading = segment.BuildPadding(lineStart, spaceWidth, ref remainder);
                    if (leading.Length > 0) {
                        segment.Text = string.Concat(leading, segment.Text);
                    }
                }
                // The previous segment's text and the padding for the gap up to this segment are
                // collected in the builder. When CanMerge is true, nothing is emitted yet and the
                // builder keeps growing across segments.
                if (current != null) {
                    text.Append(current.Text);
                    string padding = segment.BuildPadding(current.X + current.Size.Width, spaceWidth, ref remainder);
                    paddingLength += padding.Length;
                    if (padding.Length > 0) {
                        text.Append(padding);
                    }
                    // The text collected so far is written into the previous segment, its padding
                    // count is updated, and the segment goes into the list. The builder and the
                    // count are then cleared for the next group.
                    if (!segment.CanMerge(current)) {
                        current.Text = text.ToString();
                        current.PaddingLength = current.PaddingLength + paddingLength;
                        text.Length = 0;
                        paddingLength = 0;
                        if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.Anchor = segment.Anchor;
                        }
                        lines.Add(current);
                    }
                }
            } else {
                InlineObject inline = segments[index] as InlineObject;
                if (inline != null) {
                    if (current != null) {
                        text.Append(current.Text);
                        // Spaces stand in for the gap only in the default recognition mode. The
                        // gap is measured in multiples of the font size, and a space is added only
                        // once the ratio reaches past 0.6.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)) {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            float gap = inline.Bounds.Right - current.Bounds.Right;
                            float height = current.FontSize;
                            double ratio = gap / height;
                            if (ratio > 0.6f) {
                                int whole = (int)System.Math.Floor(ratio);
                                // Example: a gap of 27 with font size 10 gives a ratio of 2.7, so
                                // 3 spaces. A gap of 25 gives 2.5, so 2 spaces. A gap of 5 gives
                                // 0.5, so none.
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++) {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.Text = text.ToString();
                        current.PaddingLength = current.PaddingLength + paddingLength;
                        if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.Anchor = segment.Anchor;
                        }
                        lines.Add(current);
                    }
                    // An inline object breaks the text flow, so the pending segment state is
                    // cleared and the object is added as its own entry in the list.
                    previous = null;
                    current = null;
                    lines.Add(inline);
                    text.Length = 0;
                    paddingLength = 0;
                }
            }
            if (current != null) {
                previous = current;
            }
            // Moves the window forward: current becomes this item, which is null when the item was
            // not a script segment.
            current = segment;
        }
        if (current == null) {
            return lines;
        }
        // Text that was still being merged is placed in front of the last segment's text, with
        // padding between them, so the last group is emitted as one entry.
        if (text.Length != 0 && previous != null) {
            string padding = previous.BuildPadding(current.X + current.Size.Width, spaceWidth, ref remainder);
            if (padding == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                paddingLength++;
            }
            current.PaddingLength = current.PaddingLength + paddingLength;
            current.Text = string.Concat(text.ToString(), padding, current.Text);
        }
        lines.Add(current);
        return lines;
    }
    /// <summary>
    /// Superscript runs come first, then subscript runs, each wrapped as a ScriptSegment marked
    /// with its script state. The main runs and inline objects follow. Script elements that are not
    /// TextRuns are dropped, and the final order comes from segmentComparer, not from the order of
    /// insertion.
    /// </summary>
    private System.Collections.ArrayList BuildSegments(bool segmentFlag) {
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        if (hasSuperscripts) {
            foreach (ElementEntry entry in superscripts) {
                TextRun run = entry.Element as TextRun;
                if (run != null) {
                    segments.Add(new ScriptSegment(run, segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscripts) {
            foreach (ElementEntry entry in subscripts) {
                TextRun run = entry.Element as TextRun;
                if (run != null) {
                    segments.Add(new ScriptSegment(run, segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementEntry entry in this) {
            TextRun run = entry.Element as TextRun;
            if (run != null) {
                segments.Add(new ScriptSegment(run, segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            } else {
                InlineObject inline = entry.Element as InlineObject;
                if (inline != null) {
                    segments.Add(inline);
                }
            }
        }
        segments.Sort(segmentComparer);
        return segments;
    }
    /// <summary>
    /// Returns a new list holding only the script entries, subscripts first and then superscripts.
    /// The main elements are not included.
    /// </summary>
    internal EntryList Entries {
        get {
            EntryList entries = new EntryList();
            if (hasSubscripts) {
                foreach (ElementEntry entry in subscripts) {
                    entries.Add(entry);
                }
            }
            if (hasSuperscripts) {
                foreach (ElementEntry entry in superscripts) {
                    entries.Add(entry);
                }
            }
            return entries;
        }
    }
    /// <summary>
    /// When scripts are present, the main, subscript and superscript elements are put into one
    /// list, ordered by ElementSorter, joined into one string, and a fixed suffix is added. Without
    /// scripts the base text is returned.
    /// </summary>
    internal override string Text {
        get {
            if (hasSubscripts | hasSuperscripts) {
                System.Collections.ArrayList elements = new System.Collections.ArrayList();
                for (int index = 0; index < Count; index++) {
                    elements.Add(GetElement(index));
                }
                if (hasSubscripts) {
                    for (int index = 0; index < subscripts.Count; index++) {
                        elements.Add(subscripts.GetElement(index));
                    }
                }
                if (hasSuperscripts) {
                    for (int index = 0; index < superscripts.Count; index++) {
                        elements.Add(superscripts.GetElement(index));
                    }
                }
                ElementSorter.Sort(elements);
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int index = 0; index < elements.Count; index++) {
                    builder.Append(((LayoutElement)elements[index]).Text);
                }
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
                return builder.ToString();
            }
            return base.Text;
        }
    }
    /// <summary>
    /// The style is worked out lazily and cached, and every constructor and every successful
    /// TryAppend resets it to Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle {
        get {
            if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
                DetermineFontStyle();
            }
            return fontStyle;
        }
    }
    /// <summary>
    /// An empty main container falls back to the first subscript, then to the first superscript,
    /// and throws when the block holds no elements at all.
    /// </summary>
    internal override System.Drawing.PointF Location {
        get {
            if (Count != 0) {
                return base.Location;
            }
            if (hasSubscripts) {
                return subscripts.GetElement(0).Location;
            }
            if (hasSuperscripts) {
                return superscripts.GetElement(0).Location;
            }
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        set {
            // The shift is measured from the base location, and the same offset moves the main
            // elements, both script containers and the cached bounds, so they all stay lined up.
            System.Drawing.PointF offset = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);
            if (hasSubscripts) {
                subscripts.Offset(offset);
            }
            if (hasSuperscripts) {
                superscripts.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }
    /// <summary>
    /// Reports only whether subscripts were added.
    /// </summary>
    internal bool IsFlattened {
        get {
            return hasSubscripts;
        }
    }
    /// <summary>
    /// Reports only whether superscripts were added.
    /// </summary>
    internal bool IsDirty {
        get {
            return hasSuperscripts;
        }
    }
    /// <summary>
    /// Sets the 0.7 share used by DetermineFontStyle and builds the single comparer that every
    /// BuildSegments call shares.
    /// </summary>
    static TextBlock() {
        fontStyleThreshold = 0.7f;
        segmentComparer = ScriptSegment.CreateComparer();
    }
}
