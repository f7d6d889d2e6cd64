/*
 * Builds and manages a text element made of a main list of children plus optional leading and
 * trailing element lists, which CollectParts tags as superscript and subscript. Constructors and
 * TryAppendChild take children from several container types, and each change recalculates the
 * combined bounds and clears the cached style. ComputeStyle finds the style lazily from
 * character-weighted shares when Style is read. SplitIntoRuns merges the sorted fragments into
 * text runs, filling horizontal gaps with generated spacing, while TextSpan children break the
 * runs apart. Render, Location and Text treat the main, leading and trailing lists as one unit.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal partial class CompositeTextElement : ElementList
{
    /// <summary>
    /// Copies each child of the given list into this element and recalculates the bounds after each
    /// addition. Style is reset to Undefined so that the first read of Style computes it.
    /// </summary>
    internal CompositeTextElement(ElementList A_0)
    {
        for (int i = 0; i < A_0.Count(); i++)
        {
            ((IElementSink)this).Add(A_0.ElementAt(i));
            this.UpdateBounds();
        }
        this.style = PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Takes the element of each run, then detaches that run from its sequence. The element is
    /// added before Detach is called, so it is already held by this list when the run lets go of
    /// it.
    /// </summary>
    internal CompositeTextElement(ElementSequence A_0)
    {
        foreach (ElementRun p in A_0)
        {
            ((IElementSink)this).Add(p.Element());
            p.Detach();
            this.UpdateBounds();
        }
        this.style = PageElement.FontStyle.Undefined;
    }
    internal CompositeTextElement(ArrayList A_0) : base(A_0)
    {
        this.UpdateBounds();
        this.style = PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Wraps a single TextChunk as the only main child, with no leading or trailing elements.
    /// </summary>
    internal CompositeTextElement(TextChunk A_0) : base((LayoutElement)A_0)
    {
        this.UpdateBounds();
        this.style = PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Draws the main children first, then the trailing and leading elements. Each group gets its
    /// own debug box style, so the three regions can be told apart on the overlay.
    /// </summary>
    internal override void Render(Painter A_0)
    {
        base.Render(A_0);
        DebugOverlay.DrawBox(A_0, this.Bounds, DebugOverlay.BodyStyle);
        if (this.hasTrailing)
        {
            ((LayoutElement)this.trailing).Render(A_0);
            DebugOverlay.DrawBox(A_0, this.trailing.Bounds, DebugOverlay.TrailingStyle);
        }
        if (this.hasLeading)
        {
            ((LayoutElement)this.leading).Render(A_0);
            DebugOverlay.DrawBox(A_0, this.leading.Bounds, DebugOverlay.LeadingStyle);
        }
    }
    /// <summary>
    /// Returns true when the child was absorbed and false only for types it does not handle. In the
    /// false case no children are added, and the bounds and style are left as they were.
    /// </summary>
    internal override bool TryAppendChild(LayoutElement A_0)
    {
        bool appended = true;
        // Text chunks and spans are stored as they are by the base list; whatever the base call
        // returns, appended stays true.
        if (A_0 is TextChunk || A_0 is TextSpan)
        {
            base.TryAppendChild(A_0);
        }
        else
        {
            // A composite child is flattened rather than nested. Its main children join this
            // element's main list, and its trailing and leading parts are folded in through
            // AddTrailing and AddLeading, which keeps their roles.
            CompositeTextElement composite = A_0 as CompositeTextElement;
            if (composite != null)
            {
                for (int i = 0; i < composite.Count(); i++)
                {
                    ((IElementSink)this).Add(composite.ElementAt(i));
                }
                if (composite.hasTrailing)
                {
                    for (int j = 0; j < composite.trailing.Count(); j++)
                    {
                        this.AddTrailing(composite.trailing.ElementAt(j));
                    }
                }
                if (composite.hasLeading)
                {
                    for (int k = 0; k < composite.leading.Count(); k++)
                    {
                        this.AddLeading(composite.leading.ElementAt(k));
                    }
                }
            }
            else
            {
                // For a plain list or group, only the element of each run is added; the runs stay
                // attached to the source container.
                ElementList elements = A_0 as ElementList;
                if (elements != null)
                {
                    foreach (ElementRun p in elements)
                    {
                        ((IElementSink)this).Add(p.Element());
                    }
                }
                else
                {
                    ElementGroup group = A_0 as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementRun p in group)
                        {
                            ((IElementSink)this).Add(p.Element());
                        }
                    }
                    else
                    {
                        appended = false;
                    }
                }
            }
        }
        // Any successful append moves the bounds and can change the dominant style, so both are
        // refreshed here.
        if (appended)
        {
            this.UpdateBounds();
            this.style = PageElement.FontStyle.Undefined;
        }
        return appended;
    }
    /// <summary>
    /// Accepts only a TextChunk or a CompositeTextElement and throws InvalidOperationException for
    /// anything else. The flag and the list are set before the type check, so a rejected argument
    /// still leaves hasLeading true.
    /// </summary>
    internal void AddLeading(LayoutElement A_0)
    {
        this.hasLeading = true;
        if (this.leading == null)
        {
            this.leading = new ElementList();
        }
        if (A_0 is TextChunk)
        {
            ((IElementSink)this.leading).Add(A_0);
        }
        else if (A_0 is CompositeTextElement)
        {
            // All parts of a composite argument, including its own trailing elements, are
            // flattened into this element's leading list, so their subscript role is not kept
            // here.
            CompositeTextElement composite = (CompositeTextElement)A_0;
            for (int i = 0; i < composite.Count(); i++)
            {
                ((IElementSink)this.leading).Add(composite.ElementAt(i));
            }
            if (composite.hasTrailing)
            {
                for (int j = 0; j < composite.trailing.Count(); j++)
                {
                    ((IElementSink)this.leading).Add(composite.trailing.ElementAt(j));
                }
            }
            if (composite.hasLeading)
            {
                for (int k = 0; k < composite.leading.Count(); k++)
                {
                    ((IElementSink)this.leading).Add(composite.leading.ElementAt(k));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        this.UpdateBounds();
    }
    /// <summary>
    /// Mirrors AddLeading for the trailing list, with the same accepted types, the same exception
    /// and the same flattening of a composite's main, trailing and leading parts.
    /// </summary>
    internal void AddTrailing(LayoutElement A_0)
    {
        this.hasTrailing = true;
        if (this.trailing == null)
        {
            this.trailing = new ElementList();
        }
        if (A_0 is TextChunk)
        {
            ((IElementSink)this.trailing).Add(A_0);
        }
        else if (A_0 is CompositeTextElement)
        {
            CompositeTextElement composite = (CompositeTextElement)A_0;
            for (int i = 0; i < composite.Count(); i++)
            {
                ((IElementSink)this.trailing).Add(composite.ElementAt(i));
            }
            if (composite.hasTrailing)
            {
                for (int j = 0; j < composite.trailing.Count(); j++)
                {
                    ((IElementSink)this.trailing).Add(composite.trailing.ElementAt(j));
                }
            }
            if (composite.hasLeading)
            {
                for (int k = 0; k < composite.leading.Count(); k++)
                {
                    ((IElementSink)this.trailing).Add(composite.leading.ElementAt(k));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        this.UpdateBounds();
    }
    /// <summary>
    /// Starts from the base bounds of the main children and then widens them. Leading elements can
    /// push the top up and the sides out; trailing elements can push the bottom down and the sides
    /// out. For example, base Y=10 and Height=20 with a leading top at 4 give Height 26 and Y 4.
    /// </summary>
    private void UpdateBounds()
    {
        base.RecalculateBounds();
        this.bounds = this.baseBounds.ToRectangleF();
        if (this.hasLeading)
        {
            for (int i = 0; i < this.leading.Count(); i++)
            {
                RectangleF item = this.leading.ElementAt(i).Bounds;
                if (this.bounds.Top > item.Top)
                {
                    // Height grows by the distance moved upward before Y changes, so the bottom
                    // edge stays fixed.
                    this.bounds.Height += this.bounds.Top - item.Top;
                    this.bounds.Y = item.Y;
                }
                item = this.leading.ElementAt(i).Bounds;
                if (this.bounds.Left > item.Left)
                {
                    this.bounds.Width += this.bounds.Left - item.Left;
                    this.bounds.X = item.X;
                }
                item = this.leading.ElementAt(i).Bounds;
                if (this.bounds.Right < item.Right)
                {
                    this.bounds.Width += item.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasTrailing)
        {
            for (int j = 0; j < this.trailing.Count(); j++)
            {
                RectangleF item = this.trailing.ElementAt(j).Bounds;
                if (this.bounds.Bottom < item.Bottom)
                {
                    // Only the bottom is extended for trailing elements; their top is never
                    // compared.
                    this.bounds.Height += item.Bottom - this.bounds.Bottom;
                }
                item = this.trailing.ElementAt(j).Bounds;
                if (this.bounds.Left > item.Left)
                {
                    this.bounds.Width += this.bounds.Left - item.Left;
                    this.bounds.X = item.X;
                }
                item = this.trailing.ElementAt(j).Bounds;
                if (this.bounds.Right < item.Right)
                {
                    this.bounds.Width += item.Right - this.bounds.Right;
                }
            }
        }
    }
    /// <summary>
    /// Sums the text lengths of children flagged Regular, Bold and Italic, then divides each sum by
    /// the total character count. One child can add to more than one sum, for example when it is
    /// both bold and italic.
    /// </summary>
    private void ComputeStyle()
    {
        float[] numArray = new float[3];
        int total = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            if ((base.ElementAt(i).Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                numArray[0] += base.ElementAt(i).Text.Length;
            }
            if ((base.ElementAt(i).Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                numArray[1] += base.ElementAt(i).Text.Length;
            }
            if ((base.ElementAt(i).Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                numArray[2] += base.ElementAt(i).Text.Length;
            }
            total += base.ElementAt(i).Text.Length;
        }
        for (int j = 0; j < 3; j++)
        {
            numArray[j] /= total;
        }
        bool found = false;
        for (int k = 0; k < 3; k++)
        {
            // A style bit is set only when its share is above DominantStyleRatio. For example, 8
            // bold characters out of 10 give 0.8 > 0.7, so Bold is set; at 7 out of 10 the share
            // is 0.7, which is not above the ratio, so Bold is not set.
            if (numArray[k] > DominantStyleRatio)
            {
                switch (k)
                {
                    case 0:
                        this.style = this.style | PageElement.FontStyle.Regular;
                        found = true;
                        break;

                    case 1:
                        this.style = this.style | PageElement.FontStyle.Bold;
                        found = true;
                        break;

                    case 2:
                        this.style = this.style | PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // When no share is above the ratio, the result is Mixed and replaces the style completely.
        if (!found)
        {
            this.style = PageElement.FontStyle.Mixed;
        }
    }
    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }
    /// <summary>
    /// Builds a list of merged WordFragment runs and TextSpan objects in sorted order. A_2 is the
    /// left reference for the first fragment's leading gap, A_3 is passed to every gap calculation,
    /// and remainder carries leftover spacing from one gap to the next. An empty element gives an
    /// empty list.
    /// </summary>
    internal ArrayList SplitIntoRuns(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList list = new ArrayList();
        if (this.IsEmpty())
        {
            return list;
        }
        ArrayList parts = this.CollectParts(A_0);
        StringBuilder builder = new StringBuilder(this.Count());
        WordFragment current = null;
        WordFragment previous = null;
        int addedChars = 0;
        float remainder = 0f;
        for (int index = 0; index < parts.Count; index++)
        {
            WordFragment fragment = parts[index] as WordFragment;
            if (fragment != null)
            {
                // Only the first sorted part gets a gap prefix measured from A_2, so text that
                // starts away from the line start keeps its indent.
                if (index == 0)
                {
                    string lineStartGap = fragment.GetGapText(A_2, A_3, ref remainder);
                    if (lineStartGap.Length > 0)
                    {
                        fragment.SetText(lineStartGap + fragment.GetText());
                    }
                }
                if (current != null)
                {
                    builder.Append(current.GetText());
                    // The gap is measured from the right edge of the previous fragment, its left
                    // plus its width. Its length is added to addedChars so the character count of
                    // the finished run includes the inserted spacing.
                    string gap = fragment.GetGapText(current.GetLeft() + current.GetSize().Width, A_3, ref remainder);
                    addedChars += gap.Length;
                    if (gap.Length > 0)
                    {
                        builder.Append(gap);
                    }
                    // While fragments can merge, their text keeps piling up in builder. When they
                    // cannot, the accumulated text is written into the previous fragment and that
                    // fragment is closed off as a run.
                    if (!fragment.CanMergeWith(current))
                    {
                        current.SetText(builder.ToString());
                        current.SetCharCount(current.GetCharCount() + addedChars);
                        builder.Length = 0;
                        addedChars = 0;
                        // A superscript or subscript run takes the baseline of the fragment that
                        // follows it.
                        if (current.GetSuperscriptState() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(fragment.GetBaseline());
                        }
                        list.Add(current);
                    }
                }
            }
            else
            {
                TextSpan span = parts[index] as TextSpan;
                if (span != null)
                {
                    if (current != null)
                    {
                        builder.Append(current.GetText());
                        if (A_1 == RecognitionMode.Normal)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The gap before a span is measured in space widths. For example,
                            // right edges of 120 and 100 with a space width of 5 give ratio 4.0,
                            // which means 4 spaces. A ratio of 4.7 rounds up to 5, because its
                            // fraction is above 0.6. A ratio of 0.5 adds no spaces.
                            double ratio = (span.Bounds.Right - current.GetBounds().Right) / current.GetSpaceWidth();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            builder.Append(spaces.ToString());
                        }
                        current.SetText(builder.ToString());
                        current.SetCharCount(current.GetCharCount() + addedChars);
                        list.Add(current);
                    }
                    // A span always ends the current run, and it is placed in the list by itself.
                    previous = null;
                    current = null;
                    list.Add(span);
                    builder.Length = 0;
                    addedChars = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // fragment is null when the part was a span, so current is cleared after a span and
            // the next fragment starts a new run.
            current = fragment;
        }
        if (current != null)
        {
            // Pending text in builder is put in front of the last fragment's own text, with a gap
            // measured from previous. An empty gap still adds one to the character count.
            if (builder.Length != 0 && previous != null)
            {
                string gap = previous.GetGapText(current.GetLeft() + current.GetSize().Width, A_3, ref remainder);
                if (gap == "")
                {
                    addedChars++;
                }
                current.SetCharCount(current.GetCharCount() + addedChars);
                current.SetText(builder.ToString() + gap + current.GetText());
            }
            list.Add(current);
        }
        return list;
    }
    /// <summary>
    /// Leading chunks are wrapped as superscript, trailing chunks as subscript and main chunks as
    /// regular. Main TextSpans are kept as they are, and elements of other types are dropped.
    /// Sorting with the shared comparer then sets the order that SplitIntoRuns walks.
    /// </summary>
    private ArrayList CollectParts(bool A_0)
    {
        ArrayList list = new ArrayList();
        if (this.hasLeading)
        {
            foreach (ElementRun p in this.leading)
            {
                TextChunk chunk = p.Element() as TextChunk;
                if (chunk != null)
                {
                    list.Add(new WordFragment(chunk, A_0, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasTrailing)
        {
            foreach (ElementRun p in this.trailing)
            {
                TextChunk chunk = p.Element() as TextChunk;
                if (chunk != null)
                {
                    list.Add(new WordFragment(chunk, A_0, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementRun p in this)
        {
            TextChunk chunk = p.Element() as TextChunk;
            if (chunk != null)
            {
                list.Add(new WordFragment(chunk, A_0, PageElement.SuperscriptStateEnum.Regular));
                continue;
            }
            TextSpan span = p.Element() as TextSpan;
            if (span != null)
            {
                list.Add(span);
            }
        }
        list.Sort(fragmentComparer);
        return list;
    }
    /// <summary>
    /// Returns a new sequence of the trailing runs followed by the leading runs; the main children
    /// are not included.
    /// </summary>
    internal ElementSequence FlatChildren
    {
        get
        {
            ElementSequence sequence = new ElementSequence();
            if (this.hasTrailing)
            {
                foreach (ElementRun p in this.trailing)
                {
                    sequence.AddRun(p);
                }
            }
            if (this.hasLeading)
            {
                foreach (ElementRun p in this.leading)
                {
                    sequence.AddRun(p);
                }
            }
            return sequence;
        }
    }
    /// <summary>
    /// Without leading or trailing parts, this returns the base text. Otherwise all three lists are
    /// merged and sorted by position, so the text follows the layout and not the order in which the
    /// lists are stored.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!this.hasTrailing && !this.hasLeading)
            {
                return base.Text;
            }
            ArrayList list = new ArrayList();
            for (int i = 0; i < this.Count(); i++)
            {
                list.Add(base.ElementAt(i));
            }
            if (this.hasTrailing)
            {
                for (int j = 0; j < this.trailing.Count(); j++)
                {
                    list.Add(this.trailing.ElementAt(j));
                }
            }
            if (this.hasLeading)
            {
                for (int k = 0; k < this.leading.Count(); k++)
                {
                    list.Add(this.leading.ElementAt(k));
                }
            }
            LayoutSorter.SortByPosition(list);
            StringBuilder builder = new StringBuilder();
            for (int m = 0; m < list.Count; m++)
            {
                builder.Append(((LayoutElement)list[m]).Text);
            }
            builder.Append("o");
            return builder.ToString();
        }
    }
    internal override PageElement.FontStyle Style
    {
        get
        {
            // Undefined marks the cached style as stale. Constructors and successful appends set
            // it, and the first read afterward recomputes it.
            if (this.style == PageElement.FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.style;
        }
    }
    internal override PointF Location
    {
        get
        {
            // With no main children, the location falls back to the first trailing element, then
            // to the first leading element. It throws when none of the lists is flagged.
            if (this.Count() != 0)
            {
                return base.Location;
            }
            if (this.hasTrailing)
            {
                return this.trailing.ElementAt(0).Location;
            }
            if (this.hasLeading)
            {
                return this.leading.ElementAt(0).Location;
            }
            throw new InvalidOperationException("");
        }
        set
        {
            // Moves everything by the difference from the current base location, so the main,
            // trailing and leading lists keep their positions relative to each other. The cached
            // bounds are shifted by the same amount rather than recalculated.
            PointF ef = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            base.Offset(ef);
            if (this.hasTrailing)
            {
                this.trailing.Offset(ef);
            }
            if (this.hasLeading)
            {
                this.leading.Offset(ef);
            }
            this.bounds.X += ef.X;
            this.bounds.Y += ef.Y;
        }
    }
    internal bool HasTrailing
    {
        get
        {
            return this.hasTrailing;
        }
    }
    internal bool HasLeading
    {
        get
        {
            return this.hasLeading;
        }
    }
    /// <summary>
    /// Sets the dominant-style threshold used by ComputeStyle and the comparer that CollectParts
    /// sorts with.
    /// </summary>
    static CompositeTextElement()
    {
        DominantStyleRatio = 0.7f;
        fragmentComparer = WordFragment.CreateComparer();
    }
}
