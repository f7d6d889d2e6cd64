/*
 * Groups text and paragraph elements into one span with two extra lists: the primary list, which
 * is drawn and run-tagged as superscript, and the secondary list, drawn and tagged as subscript.
 * Add flattens nested spans, lists and sources into these lists, and after each change
 * UpdateBounds widens the cached rectangle to cover both extra lists. The font style is computed
 * lazily from character counts and is reset to Undefined whenever Add succeeds. BuildRuns sorts
 * all pieces by position and joins neighbouring runs into TextRun objects, filling gaps between
 * them with spaces derived from their geometry.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class RichTextSpan : ElementList {
    /// <summary>
    /// Copies the elements by index; each Add already refreshes the bounds, so the extra
    /// UpdateBounds call here only repeats that work.
    /// </summary>
    internal RichTextSpan(ElementList source) {
        for (int i = 0; i < source.ElementCount(); i++) {
            Add(source.GetElement(i));
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }
    internal RichTextSpan(ElementCollection source) {
        foreach (ElementNode node in source) {
            Add(node.Value());
            // Each node is released right after its value has been added to this span.
            node.Release();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }
    internal RichTextSpan(ArrayList elements) : base(elements) {
        UpdateBounds();
        style = FontStyle.Undefined;
    }
    internal RichTextSpan(TextElement2 element) : base((Element)element) {
        UpdateBounds();
        style = FontStyle.Undefined;
    }
    /// <summary>
    /// Draws the main elements and then the extra lists, each framed with its own pen so
    /// superscript and subscript areas can be told apart.
    /// </summary>
    internal override void Draw(DrawContext context) {
        base.Draw(context);
        Renderer.DrawFrame(context, Bounds, Renderer.MainPen);
        if (hasSecondary) {
            secondary.Draw(context);
            Renderer.DrawFrame(context, secondary.Bounds, Renderer.SubscriptPen);
        }
        if (hasPrimary) {
            primary.Draw(context);
            Renderer.DrawFrame(context, primary.Bounds, Renderer.SuperscriptPen);
        }
    }
    /// <summary>
    /// Flattens the input instead of nesting it. Text and paragraph elements are stored directly,
    /// and anything else that is neither a span, a list nor a source is rejected with false. On
    /// success the bounds are refreshed and the cached style is cleared.
    /// </summary>
    internal override bool Add(Element element) {
        bool added = true;
        if (element is TextElement2 || element is ParagraphElement) {
            base.Add(element);
        } else {
            // Spans must be tested before the general ElementList case because a RichTextSpan is
            // itself an ElementList. Otherwise its superscript and subscript parts would be merged
            // into the main list.
            RichTextSpan span = element as RichTextSpan;
            if (span != null) {
                for (int i = 0; i < span.ElementCount(); i++) {
                    // Each main element goes back through Add, so nested lists inside the span are
                    // flattened as well.
                    Add(((ElementList)span).GetElement(i));
                }
                if (span.hasSecondary) {
                    for (int i = 0; i < span.secondary.ElementCount(); i++) {
                        AddToSecondary(span.secondary.GetElement(i));
                    }
                }
                if (span.hasPrimary) {
                    for (int i = 0; i < span.primary.ElementCount(); i++) {
                        AddToPrimary(span.primary.GetElement(i));
                    }
                }
            } else {
                ElementList list = element as ElementList;
                if (list != null) {
                    // Each child passes through Add again, so any depth of nesting ends up as
                    // direct text or paragraph elements.
                    foreach (ElementNode node in list) {
                        Add(node.Value());
                    }
                } else {
                    ElementSource source = element as ElementSource;
                    if (source != null) {
                        foreach (ElementNode node in source) {
                            Add(node.Value());
                        }
                    } else {
                        added = false;
                    }
                }
            }
        }
        if (added) {
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return added;
    }
    /// <summary>
    /// The flag is set and the list created before the type check, so even an element that throws
    /// leaves hasPrimary true, possibly with an empty list.
    /// </summary>
    internal void AddToPrimary(Element element) {
        hasPrimary = true;
        if (primary == null) {
            primary = new ElementList();
        }
        if (element is TextElement2) {
            primary.Add(element);
            UpdateBounds();
            return;
        }
        // Only text elements and spans are accepted; any other element type throws.
        if (!(element is RichTextSpan)) {
            throw new InvalidOperationException(PdfNamedAction.b("", 15));
        }
        // Every part of the incoming span, including its main, subscript and superscript elements,
        // lands in this span's primary list, so its own sub/superscript split is lost.
        RichTextSpan span = (RichTextSpan)element;
        for (int i = 0; i < span.ElementCount(); i++) {
            primary.Add(((ElementList)span).GetElement(i));
        }
        if (span.hasSecondary) {
            for (int i = 0; i < span.secondary.ElementCount(); i++) {
                primary.Add(span.secondary.GetElement(i));
            }
        }
        if (span.hasPrimary) {
            for (int i = 0; i < span.primary.ElementCount(); i++) {
                primary.Add(span.primary.GetElement(i));
            }
        }
        UpdateBounds();
    }
    /// <summary>
    /// Mirrors AddToPrimary but fills the secondary list, with the same order of flag, list
    /// creation and type check.
    /// </summary>
    internal void AddToSecondary(Element element) {
        hasSecondary = true;
        if (secondary == null) {
            secondary = new ElementList();
        }
        if (element is TextElement2) {
            secondary.Add(element);
            UpdateBounds();
            return;
        }
        if (!(element is RichTextSpan)) {
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }
        RichTextSpan span = (RichTextSpan)element;
        for (int i = 0; i < span.ElementCount(); i++) {
            secondary.Add(((ElementList)span).GetElement(i));
        }
        if (span.hasSecondary) {
            for (int i = 0; i < span.secondary.ElementCount(); i++) {
                secondary.Add(span.secondary.GetElement(i));
            }
        }
        if (span.hasPrimary) {
            for (int i = 0; i < span.primary.ElementCount(); i++) {
                secondary.Add(span.primary.GetElement(i));
            }
        }
        UpdateBounds();
    }
    /// <summary>
    /// Starts from the rectangle of the main elements and grows it to cover the extra lists.
    /// Superscript elements may extend the top, left and right edges, and subscript elements the
    /// bottom, left and right edges. Example: bounds with Y 10 and Height 20 (top 10, bottom 30)
    /// and a superscript top at 6 give Height 24 and Y 6, so the bottom stays at 30.
    /// </summary>
    private void UpdateBounds() {
        base.RecalculateBounds();
        bounds = BoundingBox.ToRectangle();
        if (hasPrimary) {
            for (int i = 0; i < primary.ElementCount(); i++) {
                if (bounds.Top > primary.GetElement(i).Bounds.Top) {
                    bounds.Height += (bounds.Top - primary.GetElement(i).Bounds.Top);
                    bounds.Y = primary.GetElement(i).Bounds.Y;
                }
                // Width grows by the overhang and X moves left, so the right edge keeps its place.
                if (bounds.Left > primary.GetElement(i).Bounds.Left) {
                    bounds.Width += (bounds.Left - primary.GetElement(i).Bounds.Left);
                    bounds.X = primary.GetElement(i).Bounds.X;
                }
                if (bounds.Right < primary.GetElement(i).Bounds.Right) {
                    bounds.Width += (primary.GetElement(i).Bounds.Right - bounds.Right);
                }
            }
        }
        if (hasSecondary) {
            for (int i = 0; i < secondary.ElementCount(); i++) {
                // Only the height changes here; the top edge stays fixed while the bottom moves
                // down.
                if (bounds.Bottom < secondary.GetElement(i).Bounds.Bottom) {
                    bounds.Height += (secondary.GetElement(i).Bounds.Bottom - bounds.Bottom);
                }
                if (bounds.Left > secondary.GetElement(i).Bounds.Left) {
                    bounds.Width += (bounds.Left - secondary.GetElement(i).Bounds.Left);
                    bounds.X = secondary.GetElement(i).Bounds.X;
                }
                if (bounds.Right < secondary.GetElement(i).Bounds.Right) {
                    bounds.Width += (secondary.GetElement(i).Bounds.Right - bounds.Right);
                }
            }
        }
    }
    /// <summary>
    /// Measures what share of the main elements' characters carry each style and ORs into style
    /// every flag whose share exceeds MixedThreshold. Example: of 10 characters, 8 bold and 2
    /// regular give 0.8 bold and 0.2 regular, so only Bold is set. If no share passes the
    /// threshold, the result is Mixed.
    /// </summary>
    private void ComputeStyle() {
        float[] ratios = new float[3];
        int totalLength = 0;
        for (int i = 0; i < ElementCount(); i++) {
            // One element can count towards several styles, so the three shares may add up to more
            // than 1.
            if ((base.GetElement(i).Style & FontStyle.Regular) == FontStyle.Regular) {
                ratios[0] += base.GetElement(i).Text.Length;
            }
            if ((base.GetElement(i).Style & FontStyle.Bold) == FontStyle.Bold) {
                ratios[1] += base.GetElement(i).Text.Length;
            }
            if ((base.GetElement(i).Style & FontStyle.Italic) == FontStyle.Italic) {
                ratios[2] += base.GetElement(i).Text.Length;
            }
            totalLength += base.GetElement(i).Text.Length;
        }
        for (int i = 0; i < 3; i++) {
            ratios[i] /= totalLength;
        }
        bool matched = false;
        for (int i = 0; i < 3; i++) {
            if (!(ratios[i] > MixedThreshold)) {
                continue;
            }
            switch (i) {
                case 0:
                    style |= FontStyle.Regular;
                    matched = true;
                    break;
                case 1:
                    style |= FontStyle.Bold;
                    matched = true;
                    break;
                case 2:
                    style |= FontStyle.Italic;
                    matched = true;
                    break;
            }
        }
        if (!matched) {
            style = FontStyle.Mixed;
        }
    }
    internal override RectangleF Bounds {
        get {
            return bounds;
        }
    }
    /// <summary>
    /// Each entry of the returned list is a TextRun or a ParagraphElement, in sorted position
    /// order. Runs that CanMergeWith joins are gathered in pending, and the last run of each group
    /// receives the whole text. Spaces for the horizontal gaps come from GetLeadingSpaces, with
    /// tolerance setting how a gap turns into spaces; gap is passed by ref through all these calls.
    /// </summary>
    internal ArrayList BuildRuns(bool preserveSpaces, RecognitionMode mode, float left, float tolerance) {
        ArrayList result = new ArrayList();
        if (IsEmpty()) {
            return result;
        }
        ArrayList runs = CollectRuns(preserveSpaces);
        StringBuilder pending = new StringBuilder(ElementCount());
        TextRun current = null;
        TextRun previous = null;
        int addedChars = 0;
        float gap = 0f;
        for (int index = 0; index < runs.Count; index++) {
            TextRun run = runs[index] as TextRun;
            if (run != null) {
                // The first run gets leading spaces for its distance from the given left margin.
                if (index == 0) {
                    string leading = run.GetLeadingSpaces(left, tolerance, ref gap);
                    if (leading.Length > 0) {
                        run.SetText(leading + run.GetText());
                    }
                }
                if (current != null) {
                    pending.Append(current.GetText());
                    // The gap is measured from the right edge of the run before this one to the
                    // start of this run.
                    string spaces = run.GetLeadingSpaces(current.GetLeft() + current.GetBounds().Width, tolerance, ref gap);
                    addedChars += spaces.Length;
                    if (spaces.Length > 0) {
                        pending.Append(spaces);
                    }
                    // When the runs can't be joined, the group closes: the run before receives all
                    // pending text plus the count of added spaces, and it is emitted.
                    if (!run.CanMergeWith(current)) {
                        current.SetText(pending.ToString());
                        current.SetSpaceCount(current.GetSpaceCount() + addedChars);
                        pending.Length = 0;
                        addedChars = 0;
                        // A superscript or subscript run being emitted takes the font of the run
                        // that follows it.
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular) {
                            current.SetFont(run.GetFont());
                        }
                        result.Add(current);
                    }
                }
            } else {
                ParagraphElement paragraph = runs[index] as ParagraphElement;
                if (paragraph != null) {
                    if (current != null) {
                        pending.Append(current.GetText());
                        if (mode == RecognitionMode.Default) {
                            StringBuilder padding = new StringBuilder();
                            // In Default mode the line is padded with spaces up to the paragraph's
                            // right edge. Example: a gap of 3.7 space widths gives floor 3, and
                            // since the fraction 0.7 exceeds 0.6 the count is 4. A gap of 3.5
                            // gives 3, and a gap of 0.5 gives no padding.
                            double spaceCount = (paragraph.Bounds.Right - current.GetBounds().Right) / current.GetSpaceWidth();
                            if (spaceCount > 0.6f) {
                                int whole = (int)Math.Floor(spaceCount);
                                int count = spaceCount - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++) {
                                    padding.Append(' ');
                                }
                            }
                            pending.Append(padding.ToString());
                        }
                        current.SetText(pending.ToString());
                        current.SetSpaceCount(current.GetSpaceCount() + addedChars);
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular) {
                            current.SetFont(run.GetFont());
                        }
                        result.Add(current);
                    }
                    // A paragraph ends the line, so all merge state is cleared before the
                    // paragraph itself is added.
                    previous = null;
                    current = null;
                    result.Add(paragraph);
                    pending.Length = 0;
                    addedChars = 0;
                }
            }
            if (current != null) {
                previous = current;
            }
            current = run;
        }
        if (current == null) {
            return result;
        }
        // Text still pending belongs in front of the last run. When the gap text equals the fixed
        // string from PdfNamedAction.b, one more added space is counted.
        if (pending.Length != 0 && previous != null) {
            string gapText = previous.GetLeadingSpaces(current.GetLeft() + current.GetSize().Width, tolerance, ref gap);
            if (gapText == PdfNamedAction.b("", 4)) {
                addedChars++;
            }
            current.SetSpaceCount(current.GetSpaceCount() + addedChars);
            current.SetText(pending.ToString() + gapText + current.GetText());
        }
        result.Add(current);
        return result;
    }
    /// <summary>
    /// Wraps text elements in TextRun objects tagged by the list they came from and keeps paragraph
    /// elements as they are; other element types are dropped. The adding order doesn't matter
    /// because the list is sorted with RunComparer at the end.
    /// </summary>
    private ArrayList CollectRuns(bool preserveSpaces) {
        ArrayList arrayList = new ArrayList();
        if (hasPrimary) {
            foreach (ElementNode node in primary) {
                TextElement2 text = node.Value() as TextElement2;
                if (text != null) {
                    arrayList.Add(new TextRun(text, preserveSpaces, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSecondary) {
            foreach (ElementNode node in secondary) {
                TextElement2 text = node.Value() as TextElement2;
                if (text != null) {
                    arrayList.Add(new TextRun(text, preserveSpaces, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementNode node in this) {
            TextElement2 text = node.Value() as TextElement2;
            if (text != null) {
                arrayList.Add(new TextRun(text, preserveSpaces, SuperscriptStateEnum.Regular));
            } else {
                ParagraphElement paragraph = node.Value() as ParagraphElement;
                if (paragraph != null) {
                    arrayList.Add(paragraph);
                }
            }
        }
        arrayList.Sort(RunComparer);
        return arrayList;
    }
    /// <summary>
    /// Builds a new collection with the subscript nodes first and then the superscript nodes. The
    /// main elements aren't included.
    /// </summary>
    internal ElementCollection Nodes {
        get {
            ElementCollection nodes = new ElementCollection();
            if (hasSecondary) {
                foreach (ElementNode node in secondary) {
                    nodes.Add(node);
                }
            }
            if (hasPrimary) {
                foreach (ElementNode node in primary) {
                    nodes.Add(node);
                }
            }
            return nodes;
        }
    }
    /// <summary>
    /// When superscript or subscript parts exist, all elements are sorted together with NodeSorter
    /// and their texts are joined, followed by a fixed suffix from PdfNamedAction.b. Otherwise the
    /// base text is used.
    /// </summary>
    internal override string Text {
        get {
            if (hasSecondary || hasPrimary) {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < ElementCount(); i++) {
                    arrayList.Add(base.GetElement(i));
                }
                if (hasSecondary) {
                    for (int i = 0; i < secondary.ElementCount(); i++) {
                        arrayList.Add(secondary.GetElement(i));
                    }
                }
                if (hasPrimary) {
                    for (int i = 0; i < primary.ElementCount(); i++) {
                        arrayList.Add(primary.GetElement(i));
                    }
                }
                NodeSorter.Sort(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < arrayList.Count; i++) {
                    stringBuilder.Append(((Element)arrayList[i]).Text);
                }
                stringBuilder.Append(PdfNamedAction.b("", 18));
                string text = stringBuilder.ToString();
                return text;
            }
            return base.Text;
        }
    }
    internal RectangleF ContentBounds {
        get {
            return GetContentBounds();
        }
    }
    /// <summary>
    /// The style is computed on first read and kept until the next successful Add resets it to
    /// Undefined.
    /// </summary>
    internal override FontStyle Style {
        get {
            if (style == FontStyle.Undefined) {
                ComputeStyle();
            }
            return style;
        }
    }
    /// <summary>
    /// Falls back to the first subscript element, then to the first superscript element, and throws
    /// when all three lists are empty.
    /// </summary>
    internal override PointF Location {
        get {
            if (ElementCount() != 0) {
                return base.Location;
            }
            if (hasSecondary) {
                return secondary.GetElement(0).Location;
            }
            if (hasPrimary) {
                return primary.GetElement(0).Location;
            }
            throw new InvalidOperationException(PdfNamedAction.b("", 16));
        }
        set {
            // The offset is taken from the main elements' location and applied to all three lists.
            // The cached bounds are moved by the same amount instead of being recomputed.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);
            if (hasSecondary) {
                secondary.Offset(offset);
            }
            if (hasPrimary) {
                primary.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }
    internal bool HasSecondary {
        get {
            return hasSecondary;
        }
    }
    internal bool HasPrimary {
        get {
            return hasPrimary;
        }
    }
    /// <summary>
    /// Sets the share a style must exceed to count in ComputeStyle, and the comparer that orders
    /// runs in CollectRuns.
    /// </summary>
    static RichTextSpan() {
        MixedThreshold = 0.7f;
        RunComparer = TextRun.CreateComparer();
    }
}
