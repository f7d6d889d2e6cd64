/*
 * Builds a text block from a main element list plus two optional side lists: a leading list, which
 * CollectFragments tags as superscript, and a trailing list, tagged as subscript. Elements enter
 * through the constructors, Accept, AppendToPrimary and AppendToSecondary, and each of these
 * refreshes the cached bounds so that they cover the side lists too. Render draws the main list,
 * then the trailing list, then the leading list. BreakIntoLines sorts all fragments and joins them
 * into text pieces, padding with gap strings. Style is worked out lazily from text-length shares,
 * and Location moves all three lists together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal class StyledTextBlock : PageElementList {
    /// <summary>
    /// A style counts as dominant only if its share of the block's total text length is strictly
    /// above this fraction.
    /// </summary>
    private static readonly float DominantShare = 0.7f;
    /// <summary>
    /// Sort order for the fragments and box elements that CollectFragments returns; BreakIntoLines
    /// depends on this order.
    /// </summary>
    private static readonly IComparer FragmentOrder = TextFragment.ᜀ();

    /// <summary>
    /// Stays null until the first AppendToPrimary call; code reads it only when hasLeading is set.
    /// </summary>
    private PageElementList leadingElements;
    private PageElementList trailingElements;
    /// <summary>
    /// These flags guard every read of the side lists, so each one must be true whenever its list
    /// is used.
    /// </summary>
    private bool hasLeading;
    private bool hasTrailing;
    /// <summary>
    /// Bounds of the main list widened by both side lists; the ᜇ override returns it and Render
    /// draws with it.
    /// </summary>
    private RectangleF bounds;
    private FontStyle style;

    internal StyledTextBlock(PageElementList elements) {
        // Bounds are refreshed after every single element rather than once after the loop.
        for (int i = 0; i < elements.ᜍ(); i++) {
            ((IElementSink)this).ᜀ(elements.ᜀ(i));
            RecalculateBounds();
        }
        // Each constructor ends by resetting the cached style, so Style works it out again from
        // the current elements.
        style = FontStyle.Undefined;
    }

    internal StyledTextBlock(ElementSet elements) {
        foreach (ElementWrapper wrapper in elements) {
            ((IElementSink)this).ᜀ(wrapper.ᜇ());
            wrapper.ᜆ();
            // The wrapper's ᜆ call comes after its element has been added to this block.
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal StyledTextBlock(ArrayList elements)
        : base(elements) {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    internal StyledTextBlock(TextRun run)
        : base(((PageElement2)run)) {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    internal override void Render(sprỌ context) {
        // The main list is drawn first; the trailing list and then the leading list are drawn over
        // it, each with its own RenderHelper constant.
        base.Render(context);
        RenderHelper.ᜀ(context, ᜇ(), RenderHelper.qhq);
        if (hasTrailing) {
            trailingElements.Render(context);
            RenderHelper.ᜀ(context, trailingElements.ᜇ(), RenderHelper.ᜁ);
        }
        if (hasLeading) {
            leadingElements.Render(context);
            RenderHelper.ᜀ(context, leadingElements.ᜇ(), RenderHelper.ᜂ);
        }
    }

    internal override bool Accept(PageElement2 element) {
        bool accepted = true;
        // Plain text runs and boxes go into the main list through the base implementation.
        if (element is TextRun || element is BoxElement) {
            base.Accept(element);
        } else {
            // This test must stay ahead of the PageElementList test, because StyledTextBlock
            // derives from PageElementList and would otherwise be flattened without its side
            // lists.
            StyledTextBlock block = element as StyledTextBlock;
            if (block != null) {
                for (int i = 0; i < block.ᜍ(); i++) {
                    ((IElementSink)this).ᜀ(block.ᜀ(i));
                }
                // The other block's trailing and leading lists go to the matching side lists here,
                // so superscript and subscript parts keep their role after the merge.
                if (block.hasTrailing) {
                    for (int i = 0; i < block.trailingElements.ᜍ(); i++) {
                        AppendToSecondary(block.trailingElements.ᜀ(i));
                    }
                }
                if (block.hasLeading) {
                    for (int i = 0; i < block.leadingElements.ᜍ(); i++) {
                        AppendToPrimary(block.leadingElements.ᜀ(i));
                    }
                }
            } else {
                PageElementList list = element as PageElementList;
                if (list != null) {
                    foreach (ElementWrapper wrapper in list) {
                        ((IElementSink)this).ᜀ(wrapper.ᜇ());
                    }
                } else {
                    IElementSource source = element as IElementSource;
                    if (source != null) {
                        foreach (ElementWrapper wrapper in source) {
                            ((IElementSink)this).ᜀ(wrapper.ᜇ());
                        }
                    } else {
                        // Any other element type is refused, and the bounds and style are left as
                        // they were.
                        accepted = false;
                    }
                }
            }
        }
        // Only an accepted element changes the geometry, so only then are the bounds refreshed and
        // the cached style cleared.
        if (accepted) {
            RecalculateBounds();
            style = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Adds to the leading list and creates it on first use. A text run goes in as it is. A
    /// StyledTextBlock is flattened: its main, trailing and leading elements all go into this
    /// leading list, so they lose their own side roles. Any other type throws.
    /// </summary>
    internal void AppendToPrimary(PageElement2 element) {
        hasLeading = true;
        if (leadingElements == null) {
            leadingElements = new PageElementList();
        }
        if (element is TextRun) {
            ((IElementSink)leadingElements).ᜀ(element);
        } else {
            if (!(element is StyledTextBlock)) {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 8));
            }
            StyledTextBlock block = (StyledTextBlock)element;
            for (int i = 0; i < block.ᜍ(); i++) {
                ((IElementSink)leadingElements).ᜀ(block.ᜀ(i));
            }
            if (block.hasTrailing) {
                for (int i = 0; i < block.trailingElements.ᜍ(); i++) {
                    ((IElementSink)leadingElements).ᜀ(block.trailingElements.ᜀ(i));
                }
            }
            if (block.hasLeading) {
                for (int i = 0; i < block.leadingElements.ᜍ(); i++) {
                    ((IElementSink)leadingElements).ᜀ(block.leadingElements.ᜀ(i));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// The same as AppendToPrimary, but everything goes into the trailing list, including a nested
    /// block's leading elements.
    /// </summary>
    internal void AppendToSecondary(PageElement2 element) {
        hasTrailing = true;
        if (trailingElements == null) {
            trailingElements = new PageElementList();
        }
        if (element is TextRun) {
            ((IElementSink)trailingElements).ᜀ(element);
        } else {
            if (!(element is StyledTextBlock)) {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
            }
            StyledTextBlock block = (StyledTextBlock)element;
            for (int i = 0; i < block.ᜍ(); i++) {
                ((IElementSink)trailingElements).ᜀ(block.ᜀ(i));
            }
            if (block.hasTrailing) {
                for (int i = 0; i < block.trailingElements.ᜍ(); i++) {
                    ((IElementSink)trailingElements).ᜀ(block.trailingElements.ᜀ(i));
                }
            }
            if (block.hasLeading) {
                for (int i = 0; i < block.leadingElements.ᜍ(); i++) {
                    ((IElementSink)trailingElements).ᜀ(block.leadingElements.ᜀ(i));
                }
            }
        }
        RecalculateBounds();
    }

    private void RecalculateBounds() {
        // Starts from the main list's refreshed bounds and then widens them. Leading rects can
        // move the top, left and right edges, but never the bottom. Trailing rects can move the
        // bottom, left and right edges, but never the top. For example, a bounds of X10 Y20 W50
        // H10 with a leading rect whose top is 15 becomes Y15 H15.
        base.__n8e460346e8391531988bbcb9();
        bounds = gnc.ᜌ();
        if (hasLeading) {
            for (int i = 0; i < leadingElements.ᜍ(); i++) {
                RectangleF rect = leadingElements.ᜀ(i).ᜇ();
                if (bounds.Top > rect.Top) {
                    bounds.Height += bounds.Top - rect.Top;
                    bounds.Y = rect.Y;
                }
                if (bounds.Left > rect.Left) {
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right) {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
        if (hasTrailing) {
            for (int i = 0; i < trailingElements.ᜍ(); i++) {
                RectangleF rect = trailingElements.ᜀ(i).ᜇ();
                if (bounds.Bottom < rect.Bottom) {
                    bounds.Height += rect.Bottom - bounds.Bottom;
                }
                if (bounds.Left > rect.Left) {
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right) {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Adds up each element's text length for each of the Regular, Bold and Italic flags, then
    /// divides by the total length. An element with several flags counts toward each of them. Every
    /// style share above 0.7 is ORed into the cached style. If no share is above 0.7, the style
    /// becomes Mixed. With a total length of zero, every division gives NaN, no share passes the
    /// test, and the result is Mixed.
    /// </summary>
    private void ComputeStyle() {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < ᜍ(); i++) {
            PageElement2 element = base.ᜀ(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular) {
                shares[0] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold) {
                shares[1] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic) {
                shares[2] += element.Text.Length;
            }
            totalLength += element.Text.Length;
        }
        for (int i = 0; i < 3; i++) {
            shares[i] /= totalLength;
        }
        bool dominant = false;
        for (int i = 0; i < 3; i++) {
            if (shares[i] > DominantShare) {
                switch (i) {
                case 0:
                    style |= FontStyle.Regular;
                    dominant = true;
                    break;
                case 1:
                    style |= FontStyle.Bold;
                    dominant = true;
                    break;
                case 2:
                    style |= FontStyle.Italic;
                    dominant = true;
                    break;
                }
            }
        }
        if (!dominant) {
            style = FontStyle.Mixed;
        }
    }

    internal override RectangleF ᜇ() {
        return bounds;
    }

    /// <summary>
    /// Walks the sorted fragments and gathers the text of fragments that join up into a pending
    /// buffer, adding the gap strings that TextFragment computes between them. When a fragment does
    /// not join onto the current one, the current fragment receives the buffered text and is
    /// emitted. The carry value is passed by reference, so each gap call can use what the previous
    /// call left in it.
    /// </summary>
    internal ArrayList BreakIntoLines(bool option, RecognitionMode mode, float startPosition, float threshold) {
        ArrayList result = new ArrayList();
        if (ᜡ()) {
            return result;
        }
        ArrayList fragments = CollectFragments(option);
        // Collects the text and gap strings for the run that is still open; it is cleared whenever
        // a fragment is emitted.
        StringBuilder pending = new StringBuilder(ᜍ());
        TextFragment current = null;
        TextFragment previous = null;
        // Counts the gap characters added since the last emit; they are added to the emitted
        // fragment's ᜅ value.
        int added = 0;
        float carry = 0f;
        for (int index = 0; index < fragments.Count; index++) {
            TextFragment fragment = fragments[index] as TextFragment;
            if (fragment != null) {
                if (index == 0) {
                    // Only the first fragment gets an indent, measured from startPosition rather
                    // than from a previous fragment.
                    string indent = fragment.ᜀ(startPosition, threshold, ref carry);
                    if (indent.Length > 0) {
                        fragment.ᜀ(indent + fragment.ᜊ());
                    }
                }
                if (current != null) {
                    pending.Append(current.ᜊ());
                    string gap = fragment.ᜀ(current.ᜌ() + current.ᜄ().Width, threshold, ref carry);
                    added += gap.Length;
                    if (gap.Length > 0) {
                        pending.Append(gap);
                    }
                    // A false result ends the run, and current is emitted with everything buffered
                    // so far. A true result keeps the buffer growing for the next fragment.
                    if (!fragment.ᜀ((object)current)) {
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜅ() + added);
                        pending.Length = 0;
                        added = 0;
                        if (current.ᜃ() != SuperscriptStateEnum.Regular) {
                            current.ᜀ(fragment.ᜁ());
                        }
                        result.Add(current);
                    }
                }
            } else {
                BoxElement box = fragments[index] as BoxElement;
                if (box != null) {
                    if (current != null) {
                        pending.Append(current.ᜊ());
                        // Space padding before a box is added only in the default recognition
                        // mode. The pad is the gap to the box's right edge divided by the
                        // character width, with a fraction above 0.6 rounded up. For example, a
                        // gap of 25 with a width of 10 gives 2.5, so 2 spaces; a gap of 27 gives
                        // 2.7, so 3 spaces; a ratio of 0.5 gives none.
                        if (mode == default(RecognitionMode)) {
                            StringBuilder padding = new StringBuilder();
                            float distance = box.ᜇ().Right - current.ᜋ().Right;
                            float charWidth = current.ᜆ();
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f) {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < count; k++) {
                                    padding.Append(' ');
                                }
                            }
                            pending.Append(padding.ToString());
                        }
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜅ() + added);
                        if (current.ᜃ() != SuperscriptStateEnum.Regular) {
                            current.ᜀ(fragment.ᜁ());
                        }
                        result.Add(current);
                    }
                    // A box always closes the open run. Afterwards all tracking state is reset, so
                    // text on either side of a box is never joined.
                    previous = null;
                    current = null;
                    result.Add(box);
                    pending.Length = 0;
                    added = 0;
                }
            }
            // previous keeps the fragment that came before current; the final gap is computed from
            // it after the loop.
            if (current != null) {
                previous = current;
            }
            current = fragment;
        }
        if (current == null) {
            return result;
        }
        // With nothing buffered, or with no earlier fragment, the last fragment is emitted
        // unchanged.
        if (pending.Length == 0 || previous == null) {
            result.Add(current);
            return result;
        }
        string lastGap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, threshold, ref carry);
        // The counter gets one more when the final gap equals the string that PdfNamedAction.b
        // returns for argument 8.
        if (lastGap == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
            added++;
        }
        current.ᜀ(current.ᜅ() + added);
        // The last fragment's text becomes the buffered text, then the final gap, then its own
        // text.
        current.ᜀ(string.Concat(pending.ToString(), lastGap, current.ᜊ()));
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps leading runs as Superscript, trailing runs as Subscript and main runs as Regular.
    /// Boxes from the main list are kept as they are; boxes in the side lists are dropped.
    /// Everything is then sorted with FragmentOrder, so the order in which the lists were read here
    /// does not decide the final order.
    /// </summary>
    private ArrayList CollectFragments(bool option) {
        ArrayList fragments = new ArrayList();
        if (hasLeading) {
            foreach (ElementWrapper wrapper in leadingElements) {
                TextRun run = wrapper.ᜇ() as TextRun;
                if (run != null) {
                    fragments.Add(new TextFragment(run, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasTrailing) {
            foreach (ElementWrapper wrapper in trailingElements) {
                TextRun run = wrapper.ᜇ() as TextRun;
                if (run != null) {
                    fragments.Add(new TextFragment(run, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementWrapper wrapper in this) {
            TextRun run = wrapper.ᜇ() as TextRun;
            if (run != null) {
                fragments.Add(new TextFragment(run, option, SuperscriptStateEnum.Regular));
            } else {
                BoxElement box = wrapper.ᜇ() as BoxElement;
                if (box != null) {
                    fragments.Add(box);
                }
            }
        }
        fragments.Sort(FragmentOrder);
        return fragments;
    }

    /// <summary>
    /// Holds only the trailing and then the leading wrappers; elements of the main list are not
    /// included.
    /// </summary>
    internal ElementSet ElementItems {
        get {
            ElementSet items = new ElementSet();
            if (hasTrailing) {
                foreach (ElementWrapper wrapper in trailingElements) {
                    items.ᜄ(wrapper);
                }
            }
            if (hasLeading) {
                foreach (ElementWrapper wrapper in leadingElements) {
                    items.ᜄ(wrapper);
                }
            }
            return items;
        }
    }

    internal override string Text {
        get {
            // With no side lists this gives the base text. Otherwise it gathers the main, trailing
            // and leading elements, passes the list to ElementUtils.ᜁ, joins the texts in the
            // resulting order, and appends a closing string.
            if (!(hasTrailing | hasLeading)) {
                return base.Text;
            }
            ArrayList elements = new ArrayList();
            for (int i = 0; i < ᜍ(); i++) {
                elements.Add(base.ᜀ(i));
            }
            if (hasTrailing) {
                for (int i = 0; i < trailingElements.ᜍ(); i++) {
                    elements.Add(trailingElements.ᜀ(i));
                }
            }
            if (hasLeading) {
                for (int i = 0; i < leadingElements.ᜍ(); i++) {
                    elements.Add(leadingElements.ᜀ(i));
                }
            }
            ElementUtils.ᜁ(elements);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < elements.Count; i++) {
                text.Append(((PageElement2)elements[i]).Text);
            }
            text.Append(LanvoDex.Actions.PdfNamedAction.b("", 0));
            return text.ToString();
        }
    }

    /// <summary>
    /// This comes from the base's ᜃ and is not the widened bounds field that ᜇ returns.
    /// </summary>
    internal RectangleF Bounds {
        get {
            return base.ᜃ();
        }
    }

    internal override FontStyle Style {
        get {
            // The style is computed only while the cached value equals the enum's default.
            // ComputeStyle ORs flags into that cached value.
            if (style == default(FontStyle)) {
                ComputeStyle();
            }
            return style;
        }
    }

    internal override PointF Location {
        get {
            // Falls back from the base location to the first trailing element, then to the first
            // leading element, and throws if none of these applies.
            if (ᜍ() != 0) {
                return base.Location;
            }
            if (hasTrailing) {
                return trailingElements.ᜀ(0).Location;
            }
            if (hasLeading) {
                return leadingElements.ᜀ(0).Location;
            }
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        set {
            // The offset is measured against the base location. For example, moving from (10,5) to
            // (12,8) gives an offset of (2,3), which shifts the main list and both side lists.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            ᜁ(offset);
            if (hasTrailing) {
                trailingElements.ᜁ(offset);
            }
            if (hasLeading) {
                leadingElements.ᜁ(offset);
            }
            // The cached bounds are shifted by the same offset rather than recomputed, which keeps
            // them in line with the moved elements.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasTrailing {
        get {
            return hasTrailing;
        }
    }

    internal bool HasLeading {
        get {
            return hasLeading;
        }
    }
}
