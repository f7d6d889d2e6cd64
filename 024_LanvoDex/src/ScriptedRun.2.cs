/// <summary>
/// ScriptedRun groups page elements into a main run plus optional subscript and superscript
/// collections, and keeps a cached bounding rectangle and a lazily computed dominant font style.
/// Constructors and ProcessElement add elements to the main collection, while BuildSubscripts and
/// BuildSuperscripts flatten incoming content into the script collections. Each of these changes
/// rebuilds the bounds, and the constructors and a successful ProcessElement also reset the style
/// to Undefined so that Style() recomputes it. SplitLines wraps main and script content into
/// position-sorted TextSegment objects and TextElements, then joins segments that continue each
/// other into one text with generated spacing. Text, GetLocation and SetLocation treat the scripts
/// as part of the run.
/// </summary>
internal class ScriptedRun : ElementCollection {
    /// <summary>
    /// Share of the run's characters that a style must exceed before ComputeStyle reports it; the
    /// static constructor sets it to 0.7.
    /// </summary>
    private static float DominantStyleRatio;
    /// <summary>
    /// One comparer, built once by the static constructor, orders every list that CollectSegments
    /// returns.
    /// </summary>
    private static System.Collections.IComparer SegmentComparer;

    /// <summary>
    /// Cached result of ComputeStyle. Undefined marks it as stale, and the next Style() call
    /// recomputes it.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;
    /// <summary>
    /// These flags guard every use of subscripts and superscripts, which stay null until the first
    /// BuildSubscripts or BuildSuperscripts call creates them.
    /// </summary>
    private bool hasSubscripts;
    private bool hasSuperscripts;
    private ElementCollection subscripts;
    private ElementCollection superscripts;
    /// <summary>
    /// Union of the main items' bounds and the script items' bounds, rebuilt by RecalculateBounds
    /// and returned as is by Bounds().
    /// </summary>
    private System.Drawing.RectangleF bounds;

    internal ScriptedRun(ElementCollection source) {
        for (int i = 0; i < source.Count(); i++) {
            ((IElementContainer)this).Add(source.ItemAt(i));
            // Bounds are recomputed after each added item, so they are current at every step of
            // the loop.
            RecalculateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ScriptedRun(ItemSet items) {
        foreach (ElementItem item in items) {
            ((IElementContainer)this).Add(item.Element());
            // Each item is released right after its element has been added to this run.
            item.Release();
            RecalculateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ScriptedRun(System.Collections.ArrayList elements) : base(elements) {
        RecalculateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ScriptedRun(ContainerElement container) : base((ElementBase)container) {
        RecalculateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Renders the main items through the base class, then draws debug outlines around the whole
    /// run and around each script collection that exists.
    /// </summary>
    internal override void Render(RenderContext context) {
        base.Render(context);
        DebugDraw.DrawRectangle(context, Bounds(), DebugDraw.RunPen);
        if (hasSubscripts) {
            subscripts.Render(context);
            DebugDraw.DrawRectangle(context, subscripts.Bounds(), DebugDraw.SubscriptPen);
        }
        if (hasSuperscripts) {
            superscripts.Render(context);
            DebugDraw.DrawRectangle(context, superscripts.Bounds(), DebugDraw.SuperscriptPen);
        }
    }

    internal override bool ProcessElement(ElementBase element) {
        bool flag = true;
        // Plain containers and text elements go to the base handling; composite inputs are
        // unpacked below.
        if (element is ContainerElement || element is TextElement) {
            base.ProcessElement(element);
        }
        else {
            // This check must come before the ElementCollection check because a ScriptedRun is
            // itself an ElementCollection; in the other order only its main items would be copied
            // and its scripts would be lost.
            ScriptedRun run = element as ScriptedRun;
            if (run != null) {
                for (int i = 0; i < run.Count(); i++) {
                    ((IElementContainer)this).Add(run.ItemAt(i));
                }
                if (run.hasSubscripts) {
                    for (int j = 0; j < run.subscripts.Count(); j++) {
                        // Script items are routed through BuildSubscripts and BuildSuperscripts,
                        // which throw if an item is neither a ContainerElement nor a ScriptedRun.
                        BuildSubscripts(run.subscripts.ItemAt(j));
                    }
                }
                if (run.hasSuperscripts) {
                    for (int k = 0; k < run.superscripts.Count(); k++) {
                        BuildSuperscripts(run.superscripts.ItemAt(k));
                    }
                }
            }
            else {
                ElementCollection collection = element as ElementCollection;
                if (collection != null) {
                    foreach (ElementItem item in collection) {
                        ((IElementContainer)this).Add(item.Element());
                    }
                }
                else {
                    ElementGroup group = element as ElementGroup;
                    if (group != null) {
                        foreach (ElementItem item in group) {
                            ((IElementContainer)this).Add(item.Element());
                        }
                    }
                    else {
                        // For any other type nothing is added, the bounds and style stay as they
                        // were, and the caller receives false.
                        flag = false;
                    }
                }
            }
        }
        if (flag) {
            RecalculateBounds();
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return flag;
    }

    /// <summary>
    /// Adds a superscript. A ContainerElement goes in directly; a ScriptedRun is flattened so that
    /// its main items, subscripts and superscripts all become superscripts of this run. Any other
    /// type throws. The style cache is not reset here.
    /// </summary>
    internal void BuildSuperscripts(ElementBase element) {
        hasSuperscripts = true;
        if (superscripts == null) {
            superscripts = new ElementCollection();
        }
        if (element is ContainerElement) {
            ((IElementContainer)superscripts).Add(element);
        }
        else if (element is ScriptedRun) {
            ScriptedRun run = (ScriptedRun)element;
            for (int i = 0; i < run.Count(); i++) {
                ((IElementContainer)superscripts).Add(run.ItemAt(i));
            }
            // Nested subscripts also end up in this run's superscripts, because everything inside
            // an incoming run is treated as being at superscript level.
            if (run.hasSubscripts) {
                for (int j = 0; j < run.subscripts.Count(); j++) {
                    ((IElementContainer)superscripts).Add(run.subscripts.ItemAt(j));
                }
            }
            if (run.hasSuperscripts) {
                for (int k = 0; k < run.superscripts.Count(); k++) {
                    ((IElementContainer)superscripts).Add(run.superscripts.ItemAt(k));
                }
            }
        }
        else {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9));
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors BuildSuperscripts: all content of an incoming ScriptedRun, including its
    /// superscripts, becomes subscripts of this run.
    /// </summary>
    internal void BuildSubscripts(ElementBase element) {
        hasSubscripts = true;
        if (subscripts == null) {
            subscripts = new ElementCollection();
        }
        if (element is ContainerElement) {
            ((IElementContainer)subscripts).Add(element);
        }
        else if (element is ScriptedRun) {
            ScriptedRun run = (ScriptedRun)element;
            for (int i = 0; i < run.Count(); i++) {
                ((IElementContainer)subscripts).Add(run.ItemAt(i));
            }
            if (run.hasSubscripts) {
                for (int j = 0; j < run.subscripts.Count(); j++) {
                    ((IElementContainer)subscripts).Add(run.subscripts.ItemAt(j));
                }
            }
            if (run.hasSuperscripts) {
                for (int k = 0; k < run.superscripts.Count(); k++) {
                    ((IElementContainer)subscripts).Add(run.superscripts.ItemAt(k));
                }
            }
        }
        else {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Starts from the base bounds of the main items, then grows them to cover the scripts.
    /// Superscripts can extend the top, left and right edges; subscripts can extend the bottom,
    /// left and right edges.
    /// </summary>
    private void RecalculateBounds() {
        base.UpdateBounds();
        bounds = RectangleProvider.GetBounds();
        if (hasSuperscripts) {
            for (int i = 0; i < superscripts.Count(); i++) {
                System.Drawing.RectangleF itemBounds = superscripts.ItemAt(i).Bounds();
                // Example: base Y=100, Height=20, superscript Top=94 gives Height 26 and Y 94, so
                // the bottom edge stays at 120.
                if (bounds.Top > itemBounds.Top) {
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left) {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right) {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
        if (hasSubscripts) {
            for (int j = 0; j < subscripts.Count(); j++) {
                System.Drawing.RectangleF itemBounds = subscripts.ItemAt(j).Bounds();
                // Only the bottom is extended for subscripts; a subscript above the current top
                // does not move it.
                if (bounds.Bottom < itemBounds.Bottom) {
                    bounds.Height += itemBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > itemBounds.Left) {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right) {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts the characters of the main items carrying Regular, Bold and Italic, and divides each
    /// count by the total character count. Every style whose share exceeds DominantStyleRatio is
    /// OR-ed into style; if none does, style becomes Mixed. Example: 10 characters of which 8 are
    /// bold and 3 italic gives 0.8 and 0.3, so only Bold is added.
    /// </summary>
    private void ComputeStyle() {
        float[] array = new float[3];
        int num = 0;
        int num2 = 0;
        for (num = 0; num < Count(); num++) {
            ElementBase item = base.ItemAt(num);
            if ((item.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                array[0] += item.Text().Length;
            }
            if ((item.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                array[1] += item.Text().Length;
            }
            if ((item.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                array[2] += item.Text().Length;
            }
            num2 += item.Text().Length;
        }
        for (int i = 0; i < 3; i++) {
            // With no text num2 is 0, so each share is 0/0, which is NaN in float; no comparison
            // succeeds and the style ends as Mixed.
            array[i] /= num2;
        }
        bool flag = false;
        // Flags accumulate, so more than one style can be set, for example Bold and Italic when
        // both exceed 0.7.
        for (int i = 0; i < 3; i++) {
            if (array[i] > DominantStyleRatio) {
                int num3 = i;
                if (num3 == 0) {
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    flag = true;
                }
                else if (num3 == 1) {
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    flag = true;
                }
                else if (num3 == 2) {
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    flag = true;
                }
            }
        }
        if (!flag) {
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override System.Drawing.RectangleF Bounds() => bounds;

    /// <summary>
    /// Walks the sorted output of CollectSegments. Consecutive TextSegments are merged in
    /// stringBuilder with generated gap text until a segment is not a continuation of the previous
    /// one; then the merged text is written into the earlier segment and that segment is added. A
    /// TextElement ends the current chain and is added on its own. The result mixes TextSegment and
    /// TextElement items in sorted order.
    /// </summary>
    internal System.Collections.ArrayList SplitLines(bool useScripts, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float spaceWidth) {
        var list = new System.Collections.ArrayList();
        if (IsEmpty()) {
            return list;
        }
        System.Collections.ArrayList segments = CollectSegments(useScripts);
        var stringBuilder = new System.Text.StringBuilder(Count());
        TextSegment current = null;
        TextSegment previous = null;
        int gapCount = 0;
        float lastGap = 0f;
        for (int index = 0; index < segments.Count; index++) {
            TextSegment segment = segments[index] as TextSegment;
            if (segment != null) {
                // Only the first item, and only if it is a segment, gets leading gap text measured
                // from startX.
                if (index == 0) {
                    string leading = segment.GapText(startX, spaceWidth, ref lastGap);
                    if (leading.Length > 0) {
                        segment.SetText(string.Concat(leading, segment.Text()));
                    }
                }
                if (current != null) {
                    stringBuilder.Append(current.Text());
                    // The gap is measured from the right edge of the pending segment to the new
                    // one, and its characters are counted into gapCount.
                    string gap = segment.GapText(current.X() + current.Size().Width, spaceWidth, ref lastGap);
                    gapCount += gap.Length;
                    if (gap.Length > 0) {
                        stringBuilder.Append(gap);
                    }
                    // A break closes the chain: the accumulated text and gap count move into the
                    // pending segment and the builder restarts empty.
                    if (!segment.IsContinuationOf(current)) {
                        current.SetText(stringBuilder.ToString());
                        current.SetGapCount(current.GapCount() + gapCount);
                        stringBuilder.Length = 0;
                        gapCount = 0;
                        // Subscript and superscript segments take their baseline from the segment
                        // that follows them.
                        if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.AdjustBaseline(segment.Baseline());
                        }
                        list.Add(current);
                    }
                }
            }
            else {
                TextElement element = segments[index] as TextElement;
                if (element != null) {
                    if (current != null) {
                        stringBuilder.Append(current.Text());
                        // In the default mode, spaces are inserted for the gap up to the element,
                        // measured in character widths. Example: distance 2.7 gives whole 2 and
                        // remainder 0.7 > 0.6, so 3 spaces; 2.5 gives 2 spaces; 0.5 gives none.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)) {
                            var spaces = new System.Text.StringBuilder();
                            double distance = (element.Bounds().Right - current.Area().Right) / current.CharWidth();
                            if (distance > 0.6f) {
                                int whole = (int)System.Math.Floor(distance);
                                int count = (distance - whole > 0.6f) ? whole + 1 : whole;
                                for (int k = 0; k < count; k++) {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetGapCount(current.GapCount() + gapCount);
                        if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.AdjustBaseline(segment.Baseline());
                        }
                        list.Add(current);
                    }
                    // A TextElement breaks the chain, so no merging crosses it.
                    previous = null;
                    current = null;
                    list.Add(element);
                    stringBuilder.Length = 0;
                    gapCount = 0;
                }
            }
            if (current != null) {
                previous = current;
            }
            // After a TextElement or an unknown item, segment is null, so this clears current.
            current = segment;
        }
        if (current != null) {
            // A chain still open at the end is closed here: the gap between previous and current
            // goes between the buffered text and current's own text.
            if (stringBuilder.Length != 0 && previous != null) {
                string text = previous.GapText(current.X() + current.Size().Width, spaceWidth, ref lastGap);
                // A gap text of "-" adds one more to the gap count.
                if (text == "-") {
                    gapCount++;
                }
                current.SetGapCount(current.GapCount() + gapCount);
                current.SetText(string.Concat(stringBuilder.ToString(), text, current.Text()));
            }
            list.Add(current);
        }
        return list;
    }

    /// <summary>
    /// Wraps each ContainerElement of the superscripts, the subscripts and the main items in a
    /// TextSegment tagged with its script state. TextElements are kept only from the main items;
    /// non-container script items are dropped. The final order is set by SegmentComparer, not by
    /// the order of insertion.
    /// </summary>
    private System.Collections.ArrayList CollectSegments(bool useScripts) {
        var list = new System.Collections.ArrayList();
        if (hasSuperscripts) {
            foreach (ElementItem item in superscripts) {
                ContainerElement container = item.Element() as ContainerElement;
                if (container != null) {
                    list.Add(new TextSegment(container, useScripts, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscripts) {
            foreach (ElementItem item in subscripts) {
                ContainerElement container = item.Element() as ContainerElement;
                if (container != null) {
                    list.Add(new TextSegment(container, useScripts, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        using (System.IDisposable enumerator = GetEnumerator() as System.IDisposable) {
        }
        foreach (ElementItem item in this) {
            ContainerElement container = item.Element() as ContainerElement;
            if (container != null) {
                list.Add(new TextSegment(container, useScripts, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                continue;
            }
            TextElement element = item.Element() as TextElement;
            if (element != null) {
                list.Add(element);
            }
        }
        // Sorting here is what lets SplitLines treat neighbouring entries as spatial neighbours.
        list.Sort(SegmentComparer);
        return list;
    }

    /// <summary>
    /// Returns only the script items, subscripts first, then superscripts; the main items are not
    /// included.
    /// </summary>
    internal ItemSet Flatten() {
        ItemSet itemSet = new ItemSet();
        if (hasSubscripts) {
            foreach (ElementItem item in subscripts) {
                itemSet.Add(item);
            }
        }
        if (hasSuperscripts) {
            foreach (ElementItem item in superscripts) {
                itemSet.Add(item);
            }
        }
        return itemSet;
    }

    internal override string Text() {
        // With scripts present, main items and script items are combined and sorted by position,
        // so the scripts are placed in reading order and not appended at the end.
        if (hasSubscripts || hasSuperscripts) {
            var list = new System.Collections.ArrayList();
            for (int i = 0; i < Count(); i++) {
                list.Add(base.ItemAt(i));
            }
            if (hasSubscripts) {
                for (int j = 0; j < subscripts.Count(); j++) {
                    list.Add(subscripts.ItemAt(j));
                }
            }
            if (hasSuperscripts) {
                for (int j = 0; j < superscripts.Count(); j++) {
                    list.Add(superscripts.ItemAt(j));
                }
            }
            LineLayoutHelper.SortByPosition(list);
            var stringBuilder = new System.Text.StringBuilder();
            for (int k = 0; k < list.Count; k++) {
                stringBuilder.Append(((ElementBase)list[k]).Text());
            }
            // A fixed suffix from DecodeString is appended only in the scripted case; base.Text()
            // does not add it.
            stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
            return stringBuilder.ToString();
        }
        return base.Text();
    }

    /// <summary>
    /// Computed on first use and cached until a constructor or a successful ProcessElement resets
    /// it to Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style() {
        if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
            ComputeStyle();
        }
        return style;
    }

    internal override System.Drawing.PointF GetLocation() {
        // Falls back to the first subscript, then to the first superscript, when the main
        // collection is empty; a run with no items at all throws.
        if (Count() != 0) {
            return base.GetLocation();
        } else if (hasSubscripts) {
            return subscripts.ItemAt(0).GetLocation();
        } else if (hasSuperscripts) {
            return superscripts.ItemAt(0).GetLocation();
        }
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 0));
    }

    internal override void SetLocation(System.Drawing.PointF location) {
        // The offset is measured from the main items' location, and the main items, both script
        // collections and the cached bounds all move by it.
        var point = new System.Drawing.PointF(location.X - base.GetLocation().X, location.Y - base.GetLocation().Y);
        Translate(point);
        if (hasSubscripts) {
            subscripts.Translate(point);
        }
        if (hasSuperscripts) {
            superscripts.Translate(point);
        }
        // The cached bounds are shifted directly rather than rebuilt, which keeps them equal to
        // the translated union.
        bounds.X += point.X;
        bounds.Y += point.Y;
    }

    internal bool HasSubscripts() => hasSubscripts;

    internal bool HasSuperscripts() => hasSuperscripts;

    /// <summary>
    /// Sets the shared dominance threshold and the segment comparer once, before any instance of
    /// the class is used.
    /// </summary>
    static ScriptedRun() {
        DominantStyleRatio = 0.7f;
        SegmentComparer = TextSegment.CreateComparer();
    }
}
