/*
 * Gathers the text pieces of one line into a run that holds a main collection plus two side
 * collections, one filled by AppendLeading and one by AppendTrailing; GetFragments later treats
 * the leading pieces as superscript and the trailing pieces as subscript. The run keeps its own
 * bounds rectangle, which RecalculateBounds rebuilds after each change from the base bounds
 * widened by the side pieces. The font style is computed lazily from character shares and reset to
 * Undefined whenever AcceptElement takes in new elements. BreakIntoLines sorts all pieces into
 * fragments, joins fragments that continue one another using computed gap text, and splits at
 * special elements.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledTextRun : ElementCollection
{
    /// <summary>
    /// A style counts for the run only when its characters make up more than this fraction of the
    /// total, e.g. 8 bold characters out of 10 give 0.8 &gt; 0.7, so Bold is set.
    /// </summary>
    internal static float StyleShareThreshold = 0.7f;
    /// <summary>
    /// Shared comparer that GetFragments uses to put fragments in the order BreakIntoLines walks
    /// them.
    /// </summary>
    internal static IComparer FragmentComparer = TextFragment.CreateComparer();

    /// <summary>
    /// The two flags are set by AppendLeading and AppendTrailing and are never cleared here; every
    /// reader checks the flag before touching firstPart or secondPart.
    /// </summary>
    private bool hasFirstPart;
    private bool hasSecondPart;
    private ElementCollection firstPart;
    private ElementCollection secondPart;
    /// <summary>
    /// Cached outer rectangle returned by Bounds; it includes the side pieces, so it is kept apart
    /// from the base bounds.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached style; Undefined means the Style getter must run ComputeStyle first.
    /// </summary>
    private FontStyle style;

    internal StyledTextRun(ElementCollection line)
    {
        // Bounds are recomputed after each add, so they always match the elements copied so far.
        for (int i = 0; i < line.ElementCount(); i++)
        {
            ((IElementSink)this).Add(line.ElementAt(i));
            this.RecalculateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    internal StyledTextRun(ContentItemList elements)
    {
        foreach (ContentItem pageElement in elements)
        {
            ((IElementSink)this).Add(pageElement.GetElement());
            // Each item is detached only after its element has been added to this run.
            pageElement.Detach();
            this.RecalculateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the collection, so the bounds are computed once, after all
    /// elements are in.
    /// </summary>
    internal StyledTextRun(ArrayList elements) : base(elements)
    {
        this.RecalculateBounds();
        this.style = FontStyle.Undefined;
    }

    internal StyledTextRun(TextPart text) : base((LayoutElement)text)
    {
        this.RecalculateBounds();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main pieces and the outer outline, then the trailing and the leading collections,
    /// each outlined in its own colour.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawBounds(context, this.Bounds, RenderHelper.RunColor);
        if (this.hasSecondPart)
        {
            ((LayoutElement)this.secondPart).Render(context);
            RenderHelper.DrawBounds(context, this.secondPart.Bounds, RenderHelper.SecondPartColor);
        }
        if (!this.hasFirstPart)
            return;
        ((LayoutElement)this.firstPart).Render(context);
        RenderHelper.DrawBounds(context, this.firstPart.Bounds, RenderHelper.FirstPartColor);
    }

    /// <summary>
    /// Another run is merged role by role: its main pieces go to the main collection, its trailing
    /// pieces to this trailing part and its leading pieces to this leading part. Plain collections
    /// and groups are unpacked item by item. Any other element type returns false and leaves the
    /// bounds and cached style untouched.
    /// </summary>
    internal override bool AcceptElement(LayoutElement element)
    {
        bool accepted = true;
        if (element is TextPart || element is SpecialElement)
        {
            // Text parts and special elements go to the base; accepted stays true whatever the
            // base returns.
            base.AcceptElement(element);
        }
        else
        {
            StyledTextRun run = element as StyledTextRun;
            if (run != null)
            {
                for (int index = 0; index < run.ElementCount(); ++index)
                    ((IElementSink)this).Add(((ElementCollection)run).ElementAt(index));
                if (run.hasSecondPart)
                {
                    for (int index = 0; index < run.secondPart.ElementCount(); ++index)
                        this.AppendTrailing(run.secondPart.ElementAt(index));
                }
                if (run.hasFirstPart)
                {
                    for (int index = 0; index < run.firstPart.ElementCount(); ++index)
                        this.AppendLeading(run.firstPart.ElementAt(index));
                }
            }
            else
            {
                ElementCollection collection = element as ElementCollection;
                if (collection != null)
                {
                    foreach (ContentItem pageElement in collection)
                        ((IElementSink)this).Add(pageElement.GetElement());
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ContentItem pageElement in group)
                            ((IElementSink)this).Add(pageElement.GetElement());
                    }
                    else
                        accepted = false;
                }
            }
        }
        // The cached bounds and style are invalidated only when something was merged.
        if (accepted)
        {
            this.RecalculateBounds();
            this.style = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// A text part is added directly. A whole run is flattened: its main, trailing and leading
    /// pieces all land in this leading part and lose their roles. Any other type throws
    /// InvalidOperationException, but by then hasFirstPart is already true and firstPart exists.
    /// </summary>
    internal void AppendLeading(LayoutElement textOrLine)
    {
        this.hasFirstPart = true;
        if (this.firstPart == null)
            this.firstPart = new ElementCollection();
        if (textOrLine is TextPart)
        {
            ((IElementSink)this.firstPart).Add(textOrLine);
        }
        else
        {
            if (!(textOrLine is StyledTextRun))
                throw new InvalidOperationException();
            StyledTextRun run = (StyledTextRun)textOrLine;
            for (int index = 0; index < run.ElementCount(); ++index)
                ((IElementSink)this.firstPart).Add(((ElementCollection)run).ElementAt(index));
            if (run.hasSecondPart)
            {
                for (int index = 0; index < run.secondPart.ElementCount(); ++index)
                    ((IElementSink)this.firstPart).Add(run.secondPart.ElementAt(index));
            }
            if (run.hasFirstPart)
            {
                for (int index = 0; index < run.firstPart.ElementCount(); ++index)
                    ((IElementSink)this.firstPart).Add(run.firstPart.ElementAt(index));
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirror of AppendLeading for the trailing part: text parts are added directly, runs are
    /// flattened into it, and other types throw after hasSecondPart has been set.
    /// </summary>
    internal void AppendTrailing(LayoutElement textOrLine)
    {
        this.hasSecondPart = true;
        if (this.secondPart == null)
            this.secondPart = new ElementCollection();
        if (textOrLine is TextPart)
        {
            ((IElementSink)this.secondPart).Add(textOrLine);
        }
        else
        {
            if (!(textOrLine is StyledTextRun))
                throw new InvalidOperationException();
            StyledTextRun run = (StyledTextRun)textOrLine;
            for (int index = 0; index < run.ElementCount(); ++index)
                ((IElementSink)this.secondPart).Add(((ElementCollection)run).ElementAt(index));
            if (run.hasSecondPart)
            {
                for (int index = 0; index < run.secondPart.ElementCount(); ++index)
                    ((IElementSink)this.secondPart).Add(run.secondPart.ElementAt(index));
            }
            if (run.hasFirstPart)
            {
                for (int index = 0; index < run.firstPart.ElementCount(); ++index)
                    ((IElementSink)this.secondPart).Add(run.firstPart.ElementAt(index));
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Starts from the base bounds and widens them with the side pieces. Leading pieces may raise
    /// the top and move the left and right edges; trailing pieces may lower the bottom and move the
    /// left and right edges. A leading piece therefore never moves the bottom, and a trailing piece
    /// never moves the top.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        this.bounds = RectangleFactory.Create();
        if (this.hasFirstPart)
        {
            for (int index = 0; index < this.firstPart.ElementCount(); ++index)
            {
                // Height grows before Y moves because Top is read from the current Y. Example: top
                // 10 and height 12 (bottom 22) with a leading piece at top 6 gives height 16 and Y
                // 6, so the bottom stays at 22.
                if ((double) this.bounds.Top > (double) this.firstPart.ElementAt(index).Bounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - this.firstPart.ElementAt(index).Bounds.Top;
                    this.bounds.Y = this.firstPart.ElementAt(index).Bounds.Y;
                }
                if ((double) this.bounds.Left > (double) this.firstPart.ElementAt(index).Bounds.Left)
                {
                    // Width grows before X moves for the same reason, so the right edge stays in
                    // place.
                    this.bounds.Width += this.bounds.Left - this.firstPart.ElementAt(index).Bounds.Left;
                    this.bounds.X = this.firstPart.ElementAt(index).Bounds.X;
                }
                if ((double) this.bounds.Right < (double) this.firstPart.ElementAt(index).Bounds.Right)
                    this.bounds.Width += this.firstPart.ElementAt(index).Bounds.Right - this.bounds.Right;
            }
        }
        if (!this.hasSecondPart)
            return;
        for (int index = 0; index < this.secondPart.ElementCount(); ++index)
        {
            if ((double) this.bounds.Left > (double) this.secondPart.ElementAt(index).Bounds.Left)
            {
                this.bounds.Width += this.bounds.Left - this.secondPart.ElementAt(index).Bounds.Left;
                this.bounds.X = this.secondPart.ElementAt(index).Bounds.X;
            }
            // Example: bounds bottom at 22 and a trailing piece bottom at 25 add 3 to the height.
            if ((double) this.bounds.Bottom < (double) this.secondPart.ElementAt(index).Bounds.Bottom)
                this.bounds.Height += this.secondPart.ElementAt(index).Bounds.Bottom - this.bounds.Bottom;
            if ((double) this.bounds.Right < (double) this.secondPart.ElementAt(index).Bounds.Right)
                this.bounds.Width += this.secondPart.ElementAt(index).Bounds.Right - this.bounds.Right;
        }
    }

    /// <summary>
    /// Sums the text length of the main pieces for each style flag; a piece with several flags
    /// counts toward each of them, and side pieces are not counted. Each share is divided by the
    /// total length, every flag above StyleShareThreshold is ORed into style, and Mixed is used
    /// when none qualifies. Example: 6 regular and 4 bold characters give 0.6 and 0.4, so the
    /// result is Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < this.ElementCount(); ++index)
        {
            if ((base.ElementAt(index).Style & FontStyle.Regular) == FontStyle.Regular)
                shares[0] += base.ElementAt(index).Text.Length;
            if ((base.ElementAt(index).Style & FontStyle.Bold) == FontStyle.Bold)
                shares[1] += base.ElementAt(index).Text.Length;
            if ((base.ElementAt(index).Style & FontStyle.Italic) == FontStyle.Italic)
                shares[2] += base.ElementAt(index).Text.Length;
            totalLength += base.ElementAt(index).Text.Length;
        }
        for (int index = 0; index < 3; ++index)
            shares[index] /= totalLength;
        bool found = false;
        for (int index = 0; index < 3; ++index)
        {
            if (!(shares[index] > StyleShareThreshold))
                continue;
            switch (index)
            {
                case 0:
                    this.style |= FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    this.style |= FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    this.style |= FontStyle.Italic;
                    found = true;
                    break;
            }
        }
        if (!found)
            this.style = FontStyle.Mixed;
    }

    /// <summary>
    /// Returns only the side pieces, trailing first and then leading; the main pieces are not
    /// included.
    /// </summary>
    internal ContentItemList Flatten
    {
        get
        {
            ContentItemList items = new ContentItemList();
            if (this.hasSecondPart)
                foreach (ContentItem some in this.secondPart)
                    items.Add(some);
            if (this.hasFirstPart)
                foreach (ContentItem some in this.firstPart)
                    items.Add(some);
            return items;
        }
    }

    /// <summary>
    /// With no side pieces this is the base text. Otherwise all three collections are pooled and
    /// sorted with ElementOrdering.Sort, so side pieces fall between main pieces by position. Their
    /// labels are then joined and a fixed suffix string is appended.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!this.hasFirstPart && !this.hasSecondPart)
                return base.Text();
            ArrayList list = new ArrayList();
            for (int index = 0; index < this.ElementCount(); ++index)
                list.Add((object) base.ElementAt(index));
            if (this.hasSecondPart)
            {
                for (int index = 0; index < this.secondPart.ElementCount(); ++index)
                    list.Add((object) this.secondPart.ElementAt(index));
            }
            if (this.hasFirstPart)
            {
                for (int index = 0; index < this.firstPart.ElementCount(); ++index)
                    list.Add((object) this.firstPart.ElementAt(index));
            }
            ElementOrdering.Sort(list);
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < list.Count; ++index)
                stringBuilder.Append(((LayoutElement) list[index]).Label());
            stringBuilder.Append(PdfNamedAction.DecryptString("", 11));
            return stringBuilder.ToString();
        }
    }

    internal override RectangleF Bounds
    {
        get { return this.bounds; }
    }

    /// <summary>
    /// Returns the base value, unlike Bounds, which also covers the side pieces.
    /// </summary>
    internal new RectangleF ContentBounds
    {
        get { return base.ContentBounds; }
    }

    /// <summary>
    /// Walks the sorted fragments and builds the output list. pending collects the text of
    /// fragments that continue one another. When a fragment does not continue from current, current
    /// takes the pending text and is emitted. A special element closes the current fragment and is
    /// emitted itself. An empty run returns an empty list.
    /// </summary>
    internal ArrayList BreakIntoLines(bool first, RecognitionMode mode, float editorWidth, float maxFontWidth)
    {
        ArrayList lines = new ArrayList();
        if (this.IsEmpty())
            return lines;
        ArrayList fragments = this.GetFragments(first);
        StringBuilder pending = new StringBuilder(this.ElementCount());
        TextFragment current = null;
        TextFragment previous = null;
        int extraLength = 0;
        float indent = 0f;
        for (int index = 0; index < fragments.Count; ++index)
        {
            TextFragment fragment = fragments[index] as TextFragment;
            if (fragment == null)
            {
                SpecialElement special = fragments[index] as SpecialElement;
                if (special != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        if (mode == RecognitionMode.Default)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // In Default mode, the gap from the current text's right edge to the
                            // special element's right edge becomes spaces. Example: gap 25 and
                            // space width 10 give 2.5, and 0.5 is not above 0.6, so 2 spaces; a
                            // gap of 27 gives 3 spaces; a ratio of 0.6 or less gives none.
                            float gapWidth = special.Bounds.Right - current.TextBounds().Right;
                            float spaceWidth = current.SpaceWidth();
                            double spaceCount = gapWidth / spaceWidth;
                            if (spaceCount > 0.6f)
                            {
                                int whole = (int) Math.Floor(spaceCount);
                                int count = spaceCount - whole > 0.6f ? whole + 1 : whole;
                                for (int spaceIndex = 0; spaceIndex < count; ++spaceIndex)
                                    spaces.Append(' ');
                                pending.Append(spaces.ToString());
                            }
                        }
                        current.SetText(pending.ToString());
                        current.SetCharCount(current.GetCharCount() + extraLength);
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                            current.AlignTo(fragment.Anchor());
                        lines.Add(current);
                    }
                    // Resetting the state makes text after the special element start a fresh line.
                    previous = null;
                    current = null;
                    lines.Add(special);
                    pending.Length = 0;
                    extraLength = 0;
                }
            }
            else
            {
                // Only the first fragment gets lead text measured against editorWidth; indent is
                // passed by ref and shared by every GetGap call in this walk.
                if (index == 0)
                {
                    string lead = fragment.GetGap(editorWidth, maxFontWidth, ref indent);
                    if (lead.Length > 0)
                        fragment.SetText(lead + fragment.GetText());
                }
                if (current != null)
                {
                    pending.Append(current.GetText());
                    // The gap is measured from the right edge of current (X plus width), and its
                    // length is also added to the character count.
                    string gap = fragment.GetGap(current.GetX() + current.GetSize().Width, maxFontWidth, ref indent);
                    extraLength += gap.Length;
                    if (gap.Length > 0)
                        pending.Append(gap);
                    // When the fragment continues from current, current's text stays in pending,
                    // and the fragment becomes current below, so a chain of continuing fragments
                    // builds up in pending until a break.
                    if (!fragment.ContinuesFrom(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetCharCount(current.GetCharCount() + extraLength);
                        pending.Length = 0;
                        extraLength = 0;
                        // Non-regular (superscript or subscript) fragments are aligned to the next
                        // fragment's anchor before they are emitted.
                        if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                            current.AlignTo(fragment.Anchor());
                        lines.Add(current);
                    }
                }
            }
            // previous holds the fragment before current and is only read in the final step.
            if (current != null)
                previous = current;
            current = fragment;
        }
        // The last fragment is always emitted. If a chain is pending, its text and a gap computed
        // from previous are put before the last fragment's text, and extraLength gains one when
        // that gap equals a fixed string.
        if (current != null)
        {
            if (pending.Length != 0 && previous != null)
            {
                string gap = previous.GetGap(current.GetX() + current.GetSize().Width, maxFontWidth, ref indent);
                if (gap == PdfNamedAction.DecryptString("", 7))
                    ++extraLength;
                current.SetCharCount(current.GetCharCount() + extraLength);
                current.SetText(pending.ToString() + gap + current.GetText());
            }
            lines.Add(current);
        }
        return lines;
    }

    /// <summary>
    /// Leading pieces become Superscript fragments, trailing pieces Subscript, and main text parts
    /// Regular. Special elements are kept as they are, and other element types are dropped. The
    /// sort makes the result independent of which collection a piece came from.
    /// </summary>
    private ArrayList GetFragments(bool first)
    {
        ArrayList fragments = new ArrayList();
        if (this.hasFirstPart)
        {
            foreach (ContentItem item in this.firstPart)
            {
                TextPart part = item.GetElement() as TextPart;
                if (part != null)
                    fragments.Add((object) new TextFragment(part, first, SuperscriptStateEnum.Superscript));
            }
        }
        if (this.hasSecondPart)
        {
            foreach (ContentItem item in this.secondPart)
            {
                TextPart part = item.GetElement() as TextPart;
                if (part != null)
                    fragments.Add((object) new TextFragment(part, first, SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ContentItem item in this)
        {
            TextPart part = item.GetElement() as TextPart;
            if (part != null)
            {
                fragments.Add((object) new TextFragment(part, first, SuperscriptStateEnum.Regular));
            }
            else
            {
                SpecialElement special = item.GetElement() as SpecialElement;
                if (special != null)
                    fragments.Add((object) special);
            }
        }
        fragments.Sort(FragmentComparer);
        return fragments;
    }

    /// <summary>
    /// Computed only once until AcceptElement resets the cache to Undefined.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (this.style == FontStyle.Undefined)
                this.ComputeStyle();
            return this.style;
        }
    }

    /// <summary>
    /// Uses the first main element when there is one, otherwise the first trailing piece, then the
    /// first leading piece; a run with nothing in it throws.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (this.ElementCount() != 0)
                return base.Location();
            if (this.hasSecondPart)
                return this.secondPart.ElementAt(0).Location;
            if (this.hasFirstPart)
                return this.firstPart.ElementAt(0).Location;
            throw new InvalidOperationException();
        }
        // Moves the main, trailing and leading pieces and the cached bounds by the same offset, so
        // no recalculation is needed. Example: base location (10,20) moved to (15,18) gives an
        // offset of (5,-2).
        set
        {
            PointF offset = new PointF(value.X - base.Location().X, value.Y - base.Location().Y);
            this.Translate(offset);
            if (this.hasSecondPart)
                this.secondPart.Translate(offset);
            if (this.hasFirstPart)
                this.firstPart.Translate(offset);
            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }
    }

    internal bool HasSecondPart
    {
        get { return this.hasSecondPart; }
    }

    internal bool HasFirstPart
    {
        get { return this.hasFirstPart; }
    }
}
