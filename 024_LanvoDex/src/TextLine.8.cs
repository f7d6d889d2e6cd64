/*
 * Builds one text line from page elements. The inherited main list holds the line's own elements,
 * and two side lists hold leading and trailing elements, which CollectPieces tags as superscript
 * and subscript pieces. Every way of adding content recomputes the cached bounds through
 * UpdateBounds, which grows the rectangle to cover the side lists. The constructors and the
 * ElementBase overload also reset the cached style to Undefined, so Style() recomputes it on
 * demand. BuildPieces merges all three lists into one sorted sequence and joins neighbouring text
 * pieces into runs, inserting gap strings between them, and moving the line shifts all three lists
 * and the cached bounds together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class TextLine : ElementList {
    /// <summary>
    /// Copies the source elements one by one through the IElementSink entry point, looping while
    /// the index is below elements.vpp(), and recomputes bounds after each addition.
    /// </summary>
    internal TextLine(ElementList elements) {
        for (int i = 0; i < elements.vpp(); i++) {
            ((IElementSink)this).__n5feceb66ffc86f38d952786c(elements.__n5feceb66ffc86f38d952786c(i));
            this.UpdateBounds();
        }

        // Undefined marks the style as not yet computed, so the first Style() call runs
        // ComputeStyle.
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(ElementCollection collection) {
        // Adds item.mnm() for each item, then calls item.mni() on that item, and recomputes bounds
        // after each one.
        foreach (IElement item in collection) {
            ((IElementSink)this).__n5feceb66ffc86f38d952786c(item.mnm());
            item.mni();
            this.UpdateBounds();
        }

        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Hands the list straight to the base constructor, then derives the cached bounds from it.
    /// </summary>
    internal TextLine(ArrayList elements) : base(elements) {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Starts the line from a single text element, then derives bounds and leaves the style
    /// uncomputed.
    /// </summary>
    internal TextLine(TextElement element) : base((ElementBase)element) {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Visits the main content and reports its bounds with ElementRenderer.aibv. When present, it
    /// then visits the trailing list (reported with aibw) and then the leading list (reported with
    /// aibx).
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(IElementVisitor visitor) {
        base.__n5feceb66ffc86f38d952786c(visitor);
        ElementRenderer.aicb(visitor, this.Bounds(), ElementRenderer.aibv);

        // The flag guards the list rather than a null check, because AddToTrailing sets the flag
        // and creates the list together.
        if (this.hasTrailing) {
            ((ElementBase)this.trailingElements).__n5feceb66ffc86f38d952786c(visitor);
            ElementRenderer.aicb(visitor, this.trailingElements.Bounds(), ElementRenderer.aibw);
        }

        if (this.hasLeading) {
            ((ElementBase)this.leadingElements).__n5feceb66ffc86f38d952786c(visitor);
            ElementRenderer.aicb(visitor, this.leadingElements.Bounds(), ElementRenderer.aibx);
        }
    }

    /// <summary>
    /// Dispatches on the element's kind. TextElement and WordSpan go straight to the base list. A
    /// TextLine is flattened so that its main, trailing and leading elements land in the matching
    /// lists here. Any other ElementList or ElementGroup is flattened into the main list through
    /// item.mnm(). Any other kind adds nothing and returns false.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c(ElementBase element) {
        bool result = true;

        if (element is TextElement || element is WordSpan) {
            base.__n5feceb66ffc86f38d952786c(element);
        } else {
            // TextLine is tested before ElementList because TextLine derives from ElementList. If
            // the order were reversed, a TextLine would fall into the generic branch and its side
            // lists would never reach AddToTrailing or AddToLeading.
            TextLine line = element as TextLine;
            if (line != null) {
                for (int i = 0; i < line.vpp(); i++) {
                    ((IElementSink)this).__n5feceb66ffc86f38d952786c(((ElementList)line).__n5feceb66ffc86f38d952786c(i));
                }

                if (line.hasTrailing) {
                    for (int i = 0; i < line.trailingElements.vpp(); i++) {
                        this.AddToTrailing(line.trailingElements.__n5feceb66ffc86f38d952786c(i));
                    }
                }

                if (line.hasLeading) {
                    for (int i = 0; i < line.leadingElements.vpp(); i++) {
                        this.AddToLeading(line.leadingElements.__n5feceb66ffc86f38d952786c(i));
                    }
                }
            } else {
                ElementList list = element as ElementList;
                if (list != null) {
                    foreach (IElement item in list) {
                        ((IElementSink)this).__n5feceb66ffc86f38d952786c(item.mnm());
                    }
                } else {
                    ElementGroup group = element as ElementGroup;
                    if (group != null) {
                        foreach (IElement item in group) {
                            ((IElementSink)this).__n5feceb66ffc86f38d952786c(item.mnm());
                        }
                    } else {
                        result = false;
                    }
                }
            }
        }

        // Bounds and style are touched only when something was accepted, so a rejected element
        // leaves the cached state as it was.
        if (result) {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        return result;
    }

    /// <summary>
    /// Creates the leading list on first use. A TextElement is appended as is. A TextLine is
    /// flattened, so its main, trailing and leading elements all go into this leading list without
    /// being kept apart. Any other type throws InvalidOperationException. hasLeading is set before
    /// the type check, so it is already true when the method throws.
    /// </summary>
    internal void AddToLeading(ElementBase element) {
        this.hasLeading = true;
        if (this.leadingElements == null) {
            this.leadingElements = new ElementList();
        }

        // Unlike the ElementBase overload, this method does not reset fontStyle, and ComputeStyle
        // counts only the main list anyway.
        if (element is TextElement) {
            ((IElementSink)this.leadingElements).__n5feceb66ffc86f38d952786c(element);
        } else {
            if (!(element is TextLine)) {
                throw new InvalidOperationException("The element into the data collection should be a PdfTextLine");
            }

            TextLine line = (TextLine)element;
            for (int i = 0; i < line.vpp(); i++) {
                ((IElementSink)this.leadingElements).__n5feceb66ffc86f38d952786c(((ElementList)line).__n5feceb66ffc86f38d952786c(i));
            }

            if (line.hasTrailing) {
                for (int i = 0; i < line.trailingElements.vpp(); i++) {
                    ((IElementSink)this.leadingElements).__n5feceb66ffc86f38d952786c(line.trailingElements.__n5feceb66ffc86f38d952786c(i));
                }
            }

            if (line.hasLeading) {
                for (int i = 0; i < line.leadingElements.vpp(); i++) {
                    ((IElementSink)this.leadingElements).__n5feceb66ffc86f38d952786c(line.leadingElements.__n5feceb66ffc86f38d952786c(i));
                }
            }
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddToLeading for the trailing list. A TextLine's main, trailing and leading elements
    /// are all appended here in that order, and any other non-text type throws after hasTrailing
    /// has been set.
    /// </summary>
    internal void AddToTrailing(ElementBase element) {
        this.hasTrailing = true;
        if (this.trailingElements == null) {
            this.trailingElements = new ElementList();
        }

        if (element is TextElement) {
            ((IElementSink)this.trailingElements).__n5feceb66ffc86f38d952786c(element);
        } else {
            if (!(element is TextLine)) {
                throw new InvalidOperationException("The element into the data collection should be a PdfTextLine");
            }

            TextLine line = (TextLine)element;
            for (int i = 0; i < line.vpp(); i++) {
                ((IElementSink)this.trailingElements).__n5feceb66ffc86f38d952786c(((ElementList)line).__n5feceb66ffc86f38d952786c(i));
            }

            if (line.hasTrailing) {
                for (int i = 0; i < line.trailingElements.vpp(); i++) {
                    ((IElementSink)this.trailingElements).__n5feceb66ffc86f38d952786c(line.trailingElements.__n5feceb66ffc86f38d952786c(i));
                }
            }

            if (line.hasLeading) {
                for (int i = 0; i < line.leadingElements.vpp(); i++) {
                    ((IElementSink)this.trailingElements).__n5feceb66ffc86f38d952786c(line.leadingElements.__n5feceb66ffc86f38d952786c(i));
                }
            }
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// Calls base.__n785f3ec7eb32f30b90cd0fcf(), resets bounds to RectangleUtil.anme(), and then
    /// widens that rectangle to cover the side lists. Leading items can push it up, left or right,
    /// and trailing items can push it down, left or right.
    /// </summary>
    private void UpdateBounds() {
        base.__n785f3ec7eb32f30b90cd0fcf();
        this.bounds = RectangleUtil.anme();

        if (this.hasLeading) {
            for (int i = 0; i < this.leadingElements.vpp(); i++) {
                RectangleF item = this.leadingElements.__n5feceb66ffc86f38d952786c(i).Bounds();
                // Moving Y up while adding the same amount to Height keeps Bottom fixed. For
                // example, with Top 100 and Height 20, a leading item at Top 92 gives Y 92 and
                // Height 28, so Bottom stays at 120.
                if (this.bounds.Top > item.Top) {
                    this.bounds.Height += this.bounds.Top - item.Top;
                    this.bounds.Y = item.Y;
                }

                // A left extension raises Width by exactly the amount X drops, so Right is
                // unchanged and the Right test below still compares against the earlier right
                // edge.
                if (this.bounds.Left > item.Left) {
                    this.bounds.Width += this.bounds.Left - item.Left;
                    this.bounds.X = item.X;
                }

                if (this.bounds.Right < item.Right) {
                    this.bounds.Width += item.Right - this.bounds.Right;
                }
            }
        }

        if (this.hasTrailing) {
            for (int i = 0; i < this.trailingElements.vpp(); i++) {
                RectangleF item = this.trailingElements.__n5feceb66ffc86f38d952786c(i).Bounds();
                // Only the bottom edge grows for trailing items. With Bottom 120 and an item whose
                // Bottom is 126, Height grows by 6 while Y stays put.
                if (this.bounds.Bottom < item.Bottom) {
                    this.bounds.Height += item.Bottom - this.bounds.Bottom;
                }

                if (this.bounds.Left > item.Left) {
                    this.bounds.Width += this.bounds.Left - item.Left;
                    this.bounds.X = item.X;
                }

                if (this.bounds.Right < item.Right) {
                    this.bounds.Width += item.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each main-list element by the length of its __n6b51d431df5d7f141cbececc() text. It
    /// sums those lengths per flag: Regular in slot 0, Bold in slot 1 and Italic in slot 2, and an
    /// element carrying several flags counts toward each. Side-list elements are not counted.
    /// </summary>
    private void ComputeStyle() {
        float[] shares = new float[3];
        int total = 0;

        for (int i = 0; i < this.vpp(); i++) {
            ElementBase element = base.__n5feceb66ffc86f38d952786c(i);
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = element.Style();
            int length = element.__n6b51d431df5d7f141cbececc().Length;

            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                shares[0] += length;
            }

            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                shares[1] += length;
            }

            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                shares[2] += length;
            }

            total += length;
        }

        // Turns the sums into shares of the total length. For example, 10 bold characters out of
        // 12 gives a Bold share of about 0.83 and a Regular share of about 0.17 when the other 2
        // are regular.
        for (int i = 0; i < 3; i++) {
            shares[i] /= total;
        }

        bool matched = false;
        for (int i = 0; i < 3; i++) {
            // The test is strict, so a share of exactly 0.7 does not set its flag. In the 10-of-12
            // example only Bold is ORed in.
            if (!(shares[i] > splitRatio)) {
                continue;
            }

            switch (i) {
                case 0:
                    this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    matched = true;
                    break;
                case 1:
                    this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    matched = true;
                    break;
                case 2:
                    this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    matched = true;
                    break;
            }
        }

        // Mixed replaces the value only when no share passed splitRatio, for instance when bold
        // and regular each hold half of the characters.
        if (!matched) {
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle kept up to date by UpdateBounds and the location setter, not a
    /// fresh computation.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds() {
        return this.bounds;
    }

    /// <summary>
    /// Returns an empty list when kec() is true. Otherwise it walks the sorted items from
    /// CollectPieces, with current as the text piece waiting to be emitted, text as the run built
    /// so far, and added as the count of gap characters inserted, which is later added to the
    /// emitted piece's pbh().
    /// </summary>
    internal ArrayList BuildPieces(bool option, RecognitionMode mode, float startPosition, float spacing) {
        ArrayList result = new ArrayList();
        if (this.kec()) {
            return result;
        }

        ArrayList pieces = this.CollectPieces(option);
        StringBuilder text = new StringBuilder(this.vpp());
        TextPiece current = null;
        TextPiece previous = null;
        int added = 0;
        float position = 0f;

        for (int index = 0; index < pieces.Count; index++) {
            TextPiece piece = pieces[index] as TextPiece;
            if (piece != null) {
                // Only the very first item gets an indent. The string derived from startPosition
                // and spacing is prefixed to that piece's own pbi() text when it is not empty.
                if (index == 0) {
                    string indent = piece.pbf(startPosition, spacing, ref position);
                    if (indent.Length > 0) {
                        piece.pbf(string.Concat(indent, piece.pbi()));
                    }
                }

                if (current != null) {
                    text.Append(current.pbi());
                    // The gap is computed from current.pbk() plus current.pbr().Width and advances
                    // position by reference, so each later gap depends on the ones before it.
                    string gap = piece.pbf(current.pbk() + current.pbr().Width, spacing, ref position);
                    added += gap.Length;
                    if (gap.Length > 0) {
                        text.Append(gap);
                    }

                    // When piece.pbf(current) returns false, the run closes: current takes the
                    // accumulated text and the raised pbh(), the buffers are cleared, and current
                    // is emitted.
                    if (!piece.pbf((object)current)) {
                        current.pbf(text.ToString());
                        current.pbf(current.pbh() + added);
                        text.Length = 0;
                        added = 0;
                        // Pieces tagged Superscript or Subscript in CollectPieces receive the next
                        // piece's pbg() before they are emitted.
                        if (current.pbl() != SuperscriptStateEnum.Regular) {
                            current.pbf(piece.pbg());
                        }
                        result.Add(current);
                    }
                }
            } else {
                WordSpan span = pieces[index] as WordSpan;
                if (span != null) {
                    if (current != null) {
                        text.Append(current.pbi());
                        // Padding spaces are added only in the default mode. For example, a
                        // 14-unit gap with a char width of 5 gives a count of 2.8, which floors to
                        // 2 and rounds up to 3 because the fraction exceeds 0.6. A 2-unit gap
                        // gives 0.4, which adds nothing.
                        if (mode == default(RecognitionMode)) {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = span.Bounds().Right - current.pbp().Right;
                            float charWidth = current.pbs();
                            double count = gapWidth / charWidth;
                            if (count > 0.6f) {
                                int whole = (int)Math.Floor(count);
                                int total = count - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < total; i++) {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }

                        current.pbf(text.ToString());
                        current.pbf(current.pbh() + added);
                        if (current.pbl() != SuperscriptStateEnum.Regular) {
                            current.pbf(piece.pbg());
                        }
                        result.Add(current);
                    }

                    // The span sits between two runs in the result, and clearing previous and
                    // current makes the next text piece start a fresh run.
                    previous = null;
                    current = null;
                    result.Add(span);
                    text.Length = 0;
                    added = 0;
                }
            }

            // previous keeps the last non-null current, and current becomes this item's TextPiece,
            // or null when the item is a span.
            if (current != null) {
                previous = current;
            }
            current = piece;
        }

        // Flushes the open run. If text was accumulated and a previous piece exists, the last
        // piece gets that text, a gap computed by previous.pbf, and its own pbi() text. added
        // grows by one when the gap equals PdfNamedAction.b("", 1). Otherwise the piece is emitted
        // unchanged.
        if (current != null) {
            if (text.Length != 0 && previous != null) {
                string gap = previous.pbf(current.pbk() + current.pbr().Width, spacing, ref position);
                if (gap == LanvoDex.Actions.PdfNamedAction.b("", 1)) {
                    added++;
                }
                current.pbf(current.pbh() + added);
                current.pbf(string.Concat(text.ToString(), gap, current.pbi()));
            }
            result.Add(current);
        }

        return result;
    }

    /// <summary>
    /// Wraps leading TextElements as Superscript pieces, trailing ones as Subscript, and main ones
    /// as Regular. WordSpans from the main list are kept as they are, and other element types are
    /// dropped.
    /// </summary>
    private ArrayList CollectPieces(bool option) {
        ArrayList pieces = new ArrayList();

        if (this.hasLeading) {
            foreach (IElement item in this.leadingElements) {
                TextElement element = item.mnm() as TextElement;
                if (element != null) {
                    pieces.Add(new TextPiece(element, option, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.hasTrailing) {
            foreach (IElement item in this.trailingElements) {
                TextElement element = item.mnm() as TextElement;
                if (element != null) {
                    pieces.Add(new TextPiece(element, option, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (IElement item in this) {
            TextElement element = item.mnm() as TextElement;
            if (element != null) {
                pieces.Add(new TextPiece(element, option, SuperscriptStateEnum.Regular));
            } else {
                WordSpan span = item.mnm() as WordSpan;
                if (span != null) {
                    pieces.Add(span);
                }
            }
        }

        // Output order comes from sortComparer, not from collection order, and ArrayList.Sort
        // gives no fixed order to items the comparer rates as equal.
        pieces.Sort(sortComparer);
        return pieces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementCollection AllChildren() {
        // Collects only the side-list elements, trailing first and then leading. The main list is
        // left out.
        ElementCollection children = new ElementCollection();

        if (this.hasTrailing) {
            foreach (IElement item in this.trailingElements) {
                children.agbh(item);
            }
        }

        if (this.hasLeading) {
            foreach (IElement item in this.leadingElements) {
                children.agbh(item);
            }
        }

        return children;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string __n6b51d431df5d7f141cbececc() {
        // Without side lists the base text is returned unchanged.
        if (!(this.hasTrailing | this.hasLeading)) {
            return base.__n6b51d431df5d7f141cbececc();
        }

        ArrayList elements = new ArrayList();
        for (int i = 0; i < this.vpp(); i++) {
            elements.Add(base.__n5feceb66ffc86f38d952786c(i));
        }

        if (this.hasTrailing) {
            for (int i = 0; i < this.trailingElements.vpp(); i++) {
                elements.Add(this.trailingElements.__n5feceb66ffc86f38d952786c(i));
            }
        }

        if (this.hasLeading) {
            for (int i = 0; i < this.leadingElements.vpp(); i++) {
                elements.Add(this.leadingElements.__n5feceb66ffc86f38d952786c(i));
            }
        }

        // Main, trailing and leading elements are gathered and passed to ListUtil.acup. Their
        // texts are then joined in the resulting order, followed by PdfNamedAction.b("", 5).
        ListUtil.acup(elements);
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < elements.Count; i++) {
            stringBuilder.Append(((ElementBase)elements[i]).__n6b51d431df5d7f141cbececc());
        }
        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 5));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns vpn() rather than the cached bounds field that Bounds() returns, so side-list growth
    /// from UpdateBounds is not part of this value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF LayoutBounds() {
        return this.vpn();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style() {
        // Recomputes only while the style is Undefined. The constructors and the ElementBase
        // overload set it back to Undefined, so the next call after them runs ComputeStyle again.
        if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
            this.ComputeStyle();
        }
        return this.fontStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Location() {
        // Uses the base location while vpp() is nonzero. Otherwise it falls back to the first
        // trailing element, then the first leading element, and throws InvalidOperationException
        // when neither flag is set.
        if (this.vpp() != 0) {
            return base.__nd4735e3a265e16eee03f5971();
        }

        if (this.hasTrailing) {
            return this.trailingElements.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }

        if (this.hasLeading) {
            return this.leadingElements.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }

        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(PointF location) {
        // Turns the requested location into an offset from the base location. For example, a base
        // at (10, 20) and a target of (15, 18) give an offset of (5, -2).
        float x = location.X - base.__nd4735e3a265e16eee03f5971().X;
        float y = location.Y - base.__nd4735e3a265e16eee03f5971().Y;
        PointF offset = new PointF(x, y);
        this.vpm(offset);

        if (this.hasTrailing) {
            this.trailingElements.vpm(offset);
        }

        if (this.hasLeading) {
            this.leadingElements.vpm(offset);
        }

        // The cached bounds are shifted by the same offset instead of being rebuilt, so they stay
        // aligned with the moved lists.
        this.bounds.X += offset.X;
        this.bounds.Y += offset.Y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasTrailing() {
        return this.hasTrailing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasLeading() {
        return this.hasLeading;
    }

    static TextLine()
    {
        // splitRatio is the share a style flag must exceed in ComputeStyle, and sortComparer,
        // obtained from TextPiece.pbf(), orders the pieces in CollectPieces.
        TextLine.splitRatio = 0.7f;
        TextLine.sortComparer = TextPiece.pbf();
    }
}
