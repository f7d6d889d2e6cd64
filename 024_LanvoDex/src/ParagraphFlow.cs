/*
 * Holds a paragraph as a main element list plus two side lists, one filled by AddToBody and tagged
 * as superscript, one filled by AddToTail and tagged as subscript, and keeps a cached bounding
 * rectangle that covers all three. Every mutating path (constructors, AddElement, AddToBody,
 * AddToTail) ends in UpdateBounds, so Bounds() is only current because of that call order. Style()
 * derives a dominant font style lazily from the main list's text lengths. BuildLines turns the
 * runs and headers of all three lists into a single comparer-sorted sequence and merges
 * neighbouring segments into line entries, padding the gaps between them with strings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class ParagraphFlow : ElementList {
    /// <summary>
    /// A style counts as dominant only when its share of the main list's text length is strictly
    /// above this fraction.
    /// </summary>
    private static float dominantStyleThreshold = 0.7f;
    /// <summary>
    /// One comparer is shared by all instances and fixes the order CollectSegments returns.
    /// </summary>
    private static IComparer segmentComparer = TextSegment.ᜀ();

    private bool hasSuperscripts;
    private bool hasSubscripts;
    private ElementList superscripts;
    private ElementList subscripts;
    /// <summary>
    /// Cached result of UpdateBounds; Bounds() returns it without recomputing, and SetAnchor shifts
    /// it in place.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Reset by constructors and by AddElement; Style() recomputes it only while it equals the
    /// enum's default value.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

    internal ParagraphFlow(ElementList source) {
        // Copies the source by index, using njk() as the element count, and recomputes bounds
        // after each addition so the cache matches every intermediate state.
        for (int index = 0; index < source.njk(); index++) {
            ((ElementGroup)this).AddElement(source.ᜀ(index));
            UpdateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ParagraphFlow(sprὖ nodes) {
        foreach (IPageNode node in nodes) {
            ((ElementGroup)this).AddElement(node.ᜇ());
            node.ᜆ();
            UpdateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements, so bounds are computed once afterwards.
    /// </summary>
    internal ParagraphFlow(ArrayList elements) : base(elements) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ParagraphFlow(spr᜴ run) : base((spr⃖)run) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main list, then the subscript list, then the superscript list, each followed by an
    /// ElementRenderer.ᜀ call with that list's bounds and its own ElementRenderer value.
    /// </summary>
    internal override void Render(RenderContext context) {
        base.Render(context);
        ElementRenderer.ᜀ(context, Bounds(), ElementRenderer.tdz);
        if (hasSubscripts) {
            ((spr⃖)subscripts).Render(context);
            ElementRenderer.ᜀ(context, subscripts.Bounds(), ElementRenderer.ᜁ);
        }
        if (hasSuperscripts) {
            ((spr⃖)superscripts).Render(context);
            ElementRenderer.ᜀ(context, superscripts.Bounds(), ElementRenderer.ᜂ);
        }
    }

    /// <summary>
    /// Runs and headers go to the main list as they are; a nested ParagraphFlow is flattened, with
    /// its main elements going to this main list and its side lists routed through AddToTail and
    /// AddToBody; other lists and sequences are unpacked node by node. Any other type returns false
    /// and leaves bounds and style untouched.
    /// </summary>
    internal override bool AddElement(spr⃖ element) {
        bool added = true;
        if (element is spr᜴ || element is HeaderElement) {
            base.AddElement(element);
        } else {
            ParagraphFlow flow = element as ParagraphFlow;
            if (flow != null) {
                for (int index = 0; index < flow.njk(); index++) {
                    ((ElementGroup)this).AddElement(((ElementList)flow).ᜀ(index));
                }
                // Routing through AddToTail and AddToBody rather than the main list keeps the
                // nested flow's side elements in the matching side list here.
                if (flow.hasSubscripts) {
                    for (int index = 0; index < flow.subscripts.njk(); index++) {
                        AddToTail(flow.subscripts.ᜀ(index));
                    }
                }
                if (flow.hasSuperscripts) {
                    for (int index = 0; index < flow.superscripts.njk(); index++) {
                        AddToBody(flow.superscripts.ᜀ(index));
                    }
                }
            } else {
                ElementList list = element as ElementList;
                if (list != null) {
                    foreach (IPageNode node in list) {
                        ((ElementGroup)this).AddElement(node.ᜇ());
                    }
                } else {
                    ItemSequence sequence = (object)element as ItemSequence;
                    if (sequence != null) {
                        foreach (IPageNode node in sequence) {
                            ((ElementGroup)this).AddElement(node.ᜇ());
                        }
                    } else {
                        added = false;
                    }
                }
            }
        }
        // Adding changes text lengths, so the cached style is reset for Style() to recompute.
        if (added) {
            UpdateBounds();
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds to the superscript list, which is created on first use; a nested flow is flattened so
    /// that its main, subscript and superscript elements all land in the superscript list. Any type
    /// other than a run or a ParagraphFlow throws.
    /// </summary>
    internal void AddToBody(spr⃖ element) {
        hasSuperscripts = true;
        if (superscripts == null) {
            superscripts = new ElementList();
        }
        if (element is spr᜴) {
            ((ElementGroup)superscripts).AddElement(element);
        } else {
            ParagraphFlow flow = element as ParagraphFlow;
            if (flow == null) {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));
            }
            for (int index = 0; index < flow.njk(); index++) {
                ((ElementGroup)superscripts).AddElement(((ElementList)flow).ᜀ(index));
            }
            if (flow.hasSubscripts) {
                for (int index = 0; index < flow.subscripts.njk(); index++) {
                    ((ElementGroup)superscripts).AddElement(flow.subscripts.ᜀ(index));
                }
            }
            if (flow.hasSuperscripts) {
                for (int index = 0; index < flow.superscripts.njk(); index++) {
                    ((ElementGroup)superscripts).AddElement(flow.superscripts.ᜀ(index));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// The mirror of AddToBody for the subscript list: a nested flow's elements from all three of
    /// its lists end up as subscripts here, and unsupported types throw.
    /// </summary>
    internal void AddToTail(spr⃖ element) {
        hasSubscripts = true;
        if (subscripts == null) {
            subscripts = new ElementList();
        }
        if (element is spr᜴) {
            ((ElementGroup)subscripts).AddElement(element);
        } else {
            ParagraphFlow flow = element as ParagraphFlow;
            if (flow == null) {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
            }
            for (int index = 0; index < flow.njk(); index++) {
                ((ElementGroup)subscripts).AddElement(((ElementList)flow).ᜀ(index));
            }
            if (flow.hasSubscripts) {
                for (int index = 0; index < flow.subscripts.njk(); index++) {
                    ((ElementGroup)subscripts).AddElement(flow.subscripts.ᜀ(index));
                }
            }
            if (flow.hasSuperscripts) {
                for (int index = 0; index < flow.superscripts.njk(); index++) {
                    ((ElementGroup)subscripts).AddElement(flow.superscripts.ᜀ(index));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from RectangleHelper.ᜌ() and grows it to cover the side lists. Superscripts can
    /// extend the top, left and right edges, and subscripts the bottom, left and right edges. For
    /// example, with Y=10 and Height=20 (bottom 30), a superscript with top 6 gives Height 24 and Y
    /// 6, so the bottom stays 30.
    /// </summary>
    private void UpdateBounds() {
        base.Invalidate();
        bounds = RectangleHelper.ᜌ();
        if (hasSuperscripts) {
            for (int index = 0; index < superscripts.njk(); index++) {
                RectangleF elementBounds = superscripts.ᜀ(index).Bounds();
                if (bounds.Top > elementBounds.Top) {
                    // Height is increased before Y is moved so that the bottom edge stays fixed.
                    bounds.Height += bounds.Top - elementBounds.Top;
                    bounds.Y = elementBounds.Y;
                }
                if (bounds.Left > elementBounds.Left) {
                    bounds.Width += bounds.Left - elementBounds.Left;
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right) {
                    bounds.Width += elementBounds.Right - bounds.Right;
                }
            }
        }
        if (hasSubscripts) {
            for (int index = 0; index < subscripts.njk(); index++) {
                RectangleF elementBounds = subscripts.ᜀ(index).Bounds();
                if (bounds.Bottom < elementBounds.Bottom) {
                    bounds.Height += elementBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > elementBounds.Left) {
                    bounds.Width += bounds.Left - elementBounds.Left;
                    bounds.X = elementBounds.X;
                }
                if (bounds.Right < elementBounds.Right) {
                    bounds.Width += elementBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Adds up text length per flag over the main list only; side lists are ignored. An element
    /// with several flags counts toward each of them.
    /// </summary>
    private void ComputeStyle() {
        float[] ratios = new float[3];
        int totalLength = 0;
        for (int index = 0; index < njk(); index++) {
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle elementStyle = base.ᜀ(index).Style();
            int length = base.ᜀ(index).TextContent().Length;
            if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                ratios[0] += length;
            }
            if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                ratios[1] += length;
            }
            if ((elementStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                ratios[2] += length;
            }
            totalLength += length;
        }
        // Each sum becomes a share of the total length. For example, 80 bold characters out of 100
        // gives 0.8. With a total of zero every share is 0/0, which is NaN in float arithmetic and
        // fails the comparison, so the result falls through to Mixed.
        for (int index = 0; index < 3; index++) {
            ratios[index] /= totalLength;
        }
        bool matched = false;
        for (int index = 0; index < 3; index++) {
            // The shares are combined with OR onto the existing value, so two flags can both pass
            // if they overlap on the same text.
            if (!(ratios[index] > dominantStyleThreshold)) {
                continue;
            }
            switch (index) {
            case 0:
                style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                matched = true;
                break;
            case 1:
                style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                matched = true;
                break;
            case 2:
                style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                matched = true;
                break;
            }
        }
        // When no single flag passes the threshold, Mixed replaces whatever value style held
        // before.
        if (!matched) {
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds() {
        return bounds;
    }

    /// <summary>
    /// Returns an empty list for an empty paragraph. Otherwise it walks the sorted segments:
    /// pending collects each finished segment's text plus the gap string computed from its right
    /// edge, and addedLength counts the inserted gap characters. Whenever segment.ᜀ(current) is
    /// false, the accumulated text is written into current and current is emitted as a line.
    /// Headers flush current and are emitted as entries of their own.
    /// </summary>
    internal ArrayList BuildLines(bool segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float spacing) {
        ArrayList lines = new ArrayList();
        if (IsEmpty()) {
            return lines;
        }
        ArrayList segments = CollectSegments(segmentFlag);
        // The capacity is set from the element count only as an initial size; the builder grows as
        // needed.
        StringBuilder pending = new StringBuilder(njk());
        TextSegment current = null;
        TextSegment previous = null;
        int addedLength = 0;
        float position = 0f;
        for (int index = 0; index < segments.Count; index++) {
            TextSegment segment = segments[index] as TextSegment;
            if (segment != null) {
                // Only the first segment gets a leading string computed from startX, and it is
                // prefixed to that segment's own text.
                if (index == 0) {
                    string leading = segment.ᜀ(startX, spacing, ref position);
                    if (leading.Length > 0) {
                        segment.ᜀ(string.Concat(leading, segment.ᜊ()));
                    }
                }
                if (current != null) {
                    pending.Append(current.ᜊ());
                    string gap = segment.ᜀ(current.ᜌ() + current.ᜋ().Width, spacing, ref position);
                    addedLength += gap.Length;
                    if (gap.Length > 0) {
                        pending.Append(gap);
                    }
                    // When this test is true, current is not emitted and pending keeps growing, so
                    // its text is carried into a later segment.
                    if (!segment.ᜀ((object)current)) {
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜅ() + addedLength);
                        pending.Length = 0;
                        addedLength = 0;
                        if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.ᜀ(segment.ᜁ());
                        }
                        lines.Add(current);
                    }
                }
            } else {
                HeaderElement header = (object)segments[index] as HeaderElement;
                if (header != null) {
                    if (current != null) {
                        pending.Append(current.ᜊ());
                        // Padding is added only in the default recognition mode: the horizontal
                        // distance is divided by a per-character width and rounded. For example,
                        // 27/10 = 2.7 has a fraction of 0.7, which is above 0.6, so it gives 3
                        // spaces, while 25/10 = 2.5 gives 2. Gaps of 0.6 character widths or less
                        // get no padding.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)) {
                            StringBuilder padding = new StringBuilder();
                            float distance = header.Bounds().Right - current.ᜋ().Right;
                            float charWidth = current.ᜆ();
                            double gapInChars = distance / charWidth;
                            if (gapInChars > 0.6f) {
                                int whole = (int)Math.Floor(gapInChars);
                                int spaces = gapInChars - whole > 0.6f ? whole + 1 : whole;
                                for (int count = 0; count < spaces; count++) {
                                    padding.Append(' ');
                                }
                            }
                            pending.Append(padding.ToString());
                        }
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜅ() + addedLength);
                        if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.ᜀ(segment.ᜁ());
                        }
                        lines.Add(current);
                    }
                    // A header breaks the chain; clearing previous and current stops the next text
                    // segment from merging across it.
                    previous = null;
                    current = null;
                    lines.Add(header);
                    pending.Length = 0;
                    addedLength = 0;
                }
            }
            if (current != null) {
                previous = current;
            }
            // For a header entry segment is null, so current is cleared here as well.
            current = segment;
        }
        // The last segment is emitted here; if text is still pending, it is prefixed together with
        // a gap string computed by previous. When that gap equals the string returned by
        // PdfNamedAction.b("", 18), addedLength counts one more character.
        if (current != null) {
            if (pending.Length != 0 && previous != null) {
                string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref position);
                if (gap == LanvoDex.Actions.PdfNamedAction.b("", 18)) {
                    addedLength++;
                }
                current.ᜀ(current.ᜅ() + addedLength);
                current.ᜀ(string.Concat(pending.ToString(), gap, current.ᜊ()));
            }
            lines.Add(current);
        }
        return lines;
    }

    /// <summary>
    /// Superscript runs, then subscript runs, then main-list runs are wrapped as TextSegments with
    /// their matching SuperscriptStateEnum, and headers are kept unchanged. Nodes that are neither
    /// runs nor headers are dropped. The final order comes from segmentComparer, not from this
    /// insertion order.
    /// </summary>
    private ArrayList CollectSegments(bool segmentFlag) {
        ArrayList segments = new ArrayList();
        if (hasSuperscripts) {
            foreach (IPageNode node in superscripts) {
                spr᜴ run = node.ᜇ() as spr᜴;
                if (run != null) {
                    segments.Add(new TextSegment(run, segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscripts) {
            foreach (IPageNode node in subscripts) {
                spr᜴ run = node.ᜇ() as spr᜴;
                if (run != null) {
                    segments.Add(new TextSegment(run, segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IPageNode node in this) {
            spr᜴ run = node.ᜇ() as spr᜴;
            if (run != null) {
                segments.Add(new TextSegment(run, segmentFlag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            } else {
                HeaderElement header = (object)node.ᜇ() as HeaderElement;
                if (header != null) {
                    segments.Add(header);
                }
            }
        }
        segments.Sort(segmentComparer);
        return segments;
    }

    /// <summary>
    /// Returns only the side-list nodes, subscripts first, then superscripts; main-list elements
    /// are not included.
    /// </summary>
    internal sprὖ AllElements() {
        sprὖ nodes = new sprὖ();
        if (hasSubscripts) {
            foreach (IPageNode node in subscripts) {
                nodes.ᜄ(node);
            }
        }
        if (hasSuperscripts) {
            foreach (IPageNode node in superscripts) {
                nodes.ᜄ(node);
            }
        }
        return nodes;
    }

    /// <summary>
    /// Without side lists this defers to the base text. Otherwise the main, subscript and
    /// superscript elements are gathered and passed to ListUtil2.ᜁ before their text is
    /// concatenated, and a trailing string from PdfNamedAction.b is appended only in this branch.
    /// </summary>
    internal override string TextContent() {
        if (!(hasSubscripts || hasSuperscripts)) {
            return base.TextContent();
        }
        ArrayList elements = new ArrayList();
        for (int index = 0; index < njk(); index++) {
            elements.Add(base.ᜀ(index));
        }
        if (hasSubscripts) {
            for (int index = 0; index < subscripts.njk(); index++) {
                elements.Add(subscripts.ᜀ(index));
            }
        }
        if (hasSuperscripts) {
            for (int index = 0; index < superscripts.njk(); index++) {
                elements.Add(superscripts.ᜀ(index));
            }
        }
        ListUtil2.ᜁ(elements);
        StringBuilder text = new StringBuilder();
        for (int index = 0; index < elements.Count; index++) {
            text.Append(((spr⃖)elements[index]).TextContent());
        }
        text.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
        return text.ToString();
    }

    /// <summary>
    /// Hides rather than overrides the base member; it only forwards, so calls through a base-typed
    /// reference reach the base version directly.
    /// </summary>
    internal new RectangleF FirstBounds() {
        return base.FirstBounds();
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style() {
        // Computed lazily and cached until the next AddElement resets style.
        if (style == default(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)) {
            ComputeStyle();
        }
        return style;
    }

    /// <summary>
    /// Prefers the main list's anchor, then the first subscript's, then the first superscript's,
    /// and throws if all three are empty.
    /// </summary>
    internal override PointF Anchor() {
        if (njk() != 0) {
            return base.Anchor();
        }
        if (hasSubscripts) {
            return subscripts.ᜀ(0).Anchor();
        }
        if (hasSuperscripts) {
            return superscripts.ᜀ(0).Anchor();
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// The offset is measured from the main list's anchor via base.Anchor(), not from this class's
    /// Anchor() fallback. The same offset is applied to all three lists, and the cached bounds are
    /// shifted by it instead of being recomputed.
    /// </summary>
    internal override void SetAnchor(PointF anchor) {
        PointF current = base.Anchor();
        PointF offset = new PointF(anchor.X - current.X, anchor.Y - current.Y);
        ᜁ(offset);
        if (hasSubscripts) {
            subscripts.ᜁ(offset);
        }
        if (hasSuperscripts) {
            superscripts.ᜁ(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    /// <summary>
    /// True once AddToTail has run, including through AddElement merging a flow that had
    /// subscripts.
    /// </summary>
    internal bool HasFirstRun() {
        return hasSubscripts;
    }

    /// <summary>
    /// True once AddToBody has run, including through AddElement merging a flow that had
    /// superscripts.
    /// </summary>
    internal bool HasPrimaryRun() {
        return hasSuperscripts;
    }
}
