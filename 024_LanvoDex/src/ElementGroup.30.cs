/*
 * Gathers page elements into one composite element made of a main child list plus two optional
 * lists: primary (ᜆ) and secondary (secondaryChildren). CollectRuns tags primary runs as
 * Superscript and secondary runs as Subscript. The constructors, ᜀ(Element), AddPrimary and
 * AddSecondary flatten any nested ElementGroup into these lists, recompute the cached bounds, and
 * in most paths reset a cached font style that ᜉ recomputes lazily. BuildRuns sorts all runs and
 * separators together, then merges neighbouring runs into single SplitRuns, padding them with gap
 * strings. Painting, moving and text extraction each visit all three lists.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class ElementGroup : ElementList
{
    /// <summary>
    /// Copies each item of the given list into the main children and recomputes the bounds after
    /// every item; the original list is left as it was.
    /// </summary>
    internal ElementGroup(ElementList elements)
    {
        for (int index = 0; index < elements.ᜍ(); ++index)
        {
            ((ElementContainer) this).ᜀ(elements.ᜀ(index));
            this.UpdateBounds();
        }
        // Undefined marks the font style as not yet computed, so the first ᜉ call runs
        // ComputeFontStyle.
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes the element out of each wrapper into the main children, then calls ᜆ on that wrapper
    /// before the bounds are recomputed.
    /// </summary>
    internal ElementGroup(ElementCollection wrappers)
    {
        foreach (ElementWrapper wrapper in wrappers)
        {
            ((ElementContainer) this).ᜀ(wrapper.ᜇ());
            wrapper.ᜆ();
            this.UpdateBounds();
        }
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    internal ElementGroup(ArrayList items)
      : base(items)
    {
        // At this point no primary or secondary list exists, so UpdateBounds only applies the
        // result of gna.ᜌ().
        this.UpdateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    internal ElementGroup(TextRun run)
      : base((Element) run)
    {
        this.UpdateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base paint is followed by one Painter.ᜀ call per part, each with its own Painter member:
    /// qhk for the whole group, ᜁ for the secondary list and ᜂ for the primary list.
    /// </summary>
    internal override void ᜀ(sprỌ canvas)
    {
        base.ᜀ(canvas);
        Painter.ᜀ(canvas, this.ᜇ(), Painter.qhk);
        if (this.hasSecondary)
        {
            ((Element) this.secondaryChildren).ᜀ(canvas);
            Painter.ᜀ(canvas, this.secondaryChildren.ᜇ(), Painter.ᜁ);
        }
        // The primary list is painted last, after the secondary list.
        if (!this.hasPrimary)
            return;
        ((Element) this.ᜆ).ᜀ(canvas);
        Painter.ᜀ(canvas, this.ᜆ.ᜇ(), Painter.ᜂ);
    }

    /// <summary>
    /// Merges another element into this group and reports whether it was accepted; any element type
    /// not handled below leaves the group unchanged and returns false.
    /// </summary>
    internal override bool ᜀ(Element element)
    {
        bool added = true;
        // TextRun and abr are leaves and go straight to the base list.
        if (element is TextRun || element is abr)
        {
            base.ᜀ(element);
        }
        else
        {
            // ElementGroup derives from ElementList, so this test must come before the ElementList
            // test; otherwise a group's primary and secondary children would be dropped and only
            // its main children copied.
            ElementGroup group = element as ElementGroup;
            if (group != null)
            {
                for (int index = 0; index < group.ᜍ(); ++index)
                    ((ElementContainer) this).ᜀ(group.ᜀ(index));
                // The other group's attached children keep their role here, going through
                // AddSecondary and AddPrimary rather than into the main list.
                if (group.hasSecondary)
                {
                    for (int index = 0; index < group.secondaryChildren.ᜍ(); ++index)
                        this.AddSecondary(group.secondaryChildren.ᜀ(index));
                }
                if (group.hasPrimary)
                {
                    for (int index = 0; index < group.ᜆ.ᜍ(); ++index)
                        this.AddPrimary(group.ᜆ.ᜀ(index));
                }
            }
            else
            {
                // ElementList and ElementSequence are unwrapped one level: each wrapper's element
                // goes into the main children, with no further type check.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementWrapper wrapper in list)
                        ((ElementContainer) this).ᜀ(wrapper.ᜇ());
                }
                else
                {
                    ElementSequence sequence = element as ElementSequence;
                    if (sequence != null)
                    {
                        foreach (ElementWrapper wrapper in sequence)
                            ((ElementContainer) this).ᜀ(wrapper.ᜇ());
                    }
                    else
                        added = false;
                }
            }
        }
        // Only accepted changes recompute the bounds and clear the cached font style, so a
        // rejected element leaves both untouched.
        if (added)
        {
            this.UpdateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds to the primary list, which is created on first use; hasPrimary is set before that
    /// happens, so the flag is true even when the call then throws.
    /// </summary>
    internal void AddPrimary(Element element)
    {
        this.hasPrimary = true;
        if (this.ᜆ == null)
            this.ᜆ = new ElementList();
        // A nested group is flattened: its main, secondary and primary children all land in this
        // group's primary list, so their original roles are lost.
        if (element is ElementGroup)
        {
            ElementGroup group = (ElementGroup) element;
            for (int index = 0; index < group.ᜍ(); ++index)
                ((ElementContainer) this.ᜆ).ᜀ(group.ᜀ(index));
            if (group.hasSecondary)
            {
                for (int index = 0; index < group.secondaryChildren.ᜍ(); ++index)
                    ((ElementContainer) this.ᜆ).ᜀ(group.secondaryChildren.ᜀ(index));
            }
            if (group.hasPrimary)
            {
                for (int index = 0; index < group.ᜆ.ᜍ(); ++index)
                    ((ElementContainer) this.ᜆ).ᜀ(group.ᜆ.ᜀ(index));
            }
        }
        else
        {
            // Any other element must be a TextRun; anything else throws InvalidOperationException.
            if (!(element is TextRun))
                throw new InvalidOperationException(PdfNamedAction.b("\U00003F31\U000F96DB\U000C742C\U0006E09E薡⺳箵筷簹粻簽簿籽簿奓䯖䧌", 14));
            ((ElementContainer) this.ᜆ).ᜀ(element);
        }
        // The font style is not reset here, because ComputeFontStyle reads only the main children.
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddPrimary but fills the secondary list. A nested group's three lists all collapse
    /// into it, and any non-TextRun throws.
    /// </summary>
    internal void AddSecondary(Element element)
    {
        this.hasSecondary = true;
        if (this.secondaryChildren == null)
            this.secondaryChildren = new ElementList();
        if (element is ElementGroup)
        {
            ElementGroup group = (ElementGroup) element;
            for (int index = 0; index < group.ᜍ(); ++index)
                ((ElementContainer) this.secondaryChildren).ᜀ(group.ᜀ(index));
            if (group.hasSecondary)
            {
                for (int index = 0; index < group.secondaryChildren.ᜍ(); ++index)
                    ((ElementContainer) this.secondaryChildren).ᜀ(group.secondaryChildren.ᜀ(index));
            }
            if (group.hasPrimary)
            {
                for (int index = 0; index < group.ᜆ.ᜍ(); ++index)
                    ((ElementContainer) this.secondaryChildren).ᜀ(group.ᜆ.ᜀ(index));
            }
        }
        else
        {
            if (!(element is TextRun))
                throw new InvalidOperationException(PdfNamedAction.b("\U00003F31\U000F96DB\U000C742C\U0006E09E薡⺳箵筷簹粻簽簿籽簿奓䯖䧌", 19));
            ((ElementContainer) this.secondaryChildren).ᜀ(element);
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from gna.ᜌ() and grows that rectangle. Primary children can raise the top and widen
    /// either side; secondary children can lower the bottom and widen either side. Main children
    /// are not read here.
    /// </summary>
    private void UpdateBounds()
    {
        this.bounds = gna.ᜌ();
        if (this.hasPrimary)
        {
            for (int index = 0; index < this.ᜆ.ᜍ(); ++index)
            {
                // Raising the top keeps the bottom fixed. For example, top 100 and height 20 with
                // a primary child whose top is 90 gives height 30 and Y 90.
                if (this.bounds.Top > this.ᜆ.ᜀ(index).ᜇ().Top)
                {
                    this.bounds.Height += this.bounds.Top - this.ᜆ.ᜀ(index).ᜇ().Top;
                    this.bounds.Y = this.ᜆ.ᜀ(index).ᜇ().Y;
                }
                // Moving Left out by d also adds d to Width, so Right stays the same and the Right
                // check below still compares against the old edge.
                if (this.bounds.Left > this.ᜆ.ᜀ(index).ᜇ().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.ᜆ.ᜀ(index).ᜇ().Left;
                    this.bounds.X = this.ᜆ.ᜀ(index).ᜇ().X;
                }
                if (this.bounds.Right < this.ᜆ.ᜀ(index).ᜇ().Right)
                    this.bounds.Width += this.ᜆ.ᜀ(index).ᜇ().Right - this.bounds.Right;
            }
        }
        // Secondary children never move the top edge, only the bottom, left and right.
        if (!this.hasSecondary)
            return;
        for (int index = 0; index < this.secondaryChildren.ᜍ(); ++index)
        {
            // Growing Height from Bottom keeps Y fixed. For example, bottom 120 with a child
            // bottom of 130 adds 10 to the height.
            if (this.bounds.Bottom < this.secondaryChildren.ᜀ(index).ᜇ().Bottom)
                this.bounds.Height += this.secondaryChildren.ᜀ(index).ᜇ().Bottom - this.bounds.Bottom;
            if (this.bounds.Left > this.secondaryChildren.ᜀ(index).ᜇ().Left)
            {
                this.bounds.Width += this.bounds.Left - this.secondaryChildren.ᜀ(index).ᜇ().Left;
                this.bounds.X = this.secondaryChildren.ᜀ(index).ᜇ().X;
            }
            if (this.bounds.Right < this.secondaryChildren.ᜀ(index).ᜇ().Right)
                this.bounds.Width += this.secondaryChildren.ᜀ(index).ᜇ().Right - this.bounds.Right;
        }
    }

    /// <summary>
    /// Sets a style flag when the children carrying it hold more than KerningThreshold (0.7) of the
    /// total text length, weighting each child by the length of its ᜌ() string.
    /// </summary>
    private void ComputeFontStyle()
    {
        // The three slots are Regular, Bold and Italic. A child flagged Bold and Italic counts
        // toward both, so the shares can add up to more than 1.
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < this.ᜍ(); ++index)
        {
            if ((this.ᜀ(index).ᜉ() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
                shares[0] += this.ᜀ(index).ᜌ().Length;
            if ((this.ᜀ(index).ᜉ() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
                shares[1] += this.ᜀ(index).ᜌ().Length;
            if ((this.ᜀ(index).ᜉ() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
                shares[2] += this.ᜀ(index).ᜌ().Length;
            totalLength += this.ᜀ(index).ᜌ().Length;
        }
        // With no main children or only empty text, totalLength is 0 and each share becomes NaN
        // (0/0 in float). No comparison then passes, so the result is Mixed.
        for (int index = 0; index < 3; ++index)
            shares[index] /= totalLength;
        bool flag = false;
        for (int index = 0; index < 3; ++index)
        {
            // For example, bold children of length 8 and a regular child of length 2 give shares
            // 0.2 and 0.8, so only Bold is set.
            if (shares[index] > ElementGroup.KerningThreshold)
            {
                switch (index)
                {
                    case 0:
                        this.fontStyle |= PageElement.FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.fontStyle |= PageElement.FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.fontStyle |= PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        // When no single style dominates, the result is Mixed rather than a combination of flags.
        if (!flag)
            this.fontStyle = PageElement.FontStyle.Mixed;
    }

    /// <summary>
    /// Returns the cached rectangle kept by UpdateBounds and shifted by ᜀ(PointF); it is not
    /// recomputed here.
    /// </summary>
    internal override RectangleF ᜇ() => this.bounds;

    /// <summary>
    /// Turns the sorted runs into a list of merged SplitRuns, with abr separators kept in place
    /// between them. current holds the run from the previous step, and text accumulates the text
    /// still waiting to be written back into a run.
    /// </summary>
    internal ArrayList BuildRuns(bool keepLayout, RecognitionMode mode, float startOffset, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        // When ᜡ() is true the result is an empty list and no runs are collected.
        if (this.ᜡ())
            return result;
        ArrayList runs = this.CollectRuns(keepLayout);
        StringBuilder text = new StringBuilder(this.ᜍ());
        SplitRun current = null;
        SplitRun previous = null;
        int addedLength = 0;
        // position is passed by ref through every gap call, so each call sees the value left by
        // the one before it.
        float position = 0.0f;
        for (int index = 0; index < runs.Count; ++index)
        {
            SplitRun run = runs[index] as SplitRun;
            if (run != null)
            {
                // The leading string from startOffset is applied only when the first sorted item
                // is a SplitRun; it is prefixed to that run's text.
                if (index == 0)
                {
                    string leading = run.ᜀ(startOffset, spaceWidth, ref position);
                    if (leading.Length > 0)
                        run.ᜀ(leading + run.ᜊ());
                }
                if (current != null)
                {
                    text.Append(current.ᜊ());
                    // The gap is measured from current.ᜌ() plus current's width and is appended
                    // after current's text, so a flushed run keeps its trailing gap.
                    string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref position);
                    addedLength += gap.Length;
                    if (gap.Length > 0)
                        text.Append(gap);
                    // When run.ᜀ(current) is false, current is closed: it takes the buffered text,
                    // its ᜅ value grows by the characters added through gaps, and the buffer
                    // starts again. Otherwise the text stays buffered and is carried into the next
                    // run.
                    if (!run.ᜀ((object) current))
                    {
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + addedLength);
                        text.Length = 0;
                        addedLength = 0;
                        if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                            current.ᜀ(run.ᜁ());
                        result.Add(current);
                    }
                }
            }
            else
            {
                // A separator always closes the pending run, is appended after it, and clears all
                // merge state, so no run merges across it.
                abr separator = runs[index] as abr;
                if (separator != null)
                {
                    if (current != null)
                    {
                        text.Append(current.ᜊ());
                        // In OnlyIncludeText mode, the space up to the separator's right edge is
                        // filled with spaces measured in units of current.ᜆ().
                        if (mode == RecognitionMode.OnlyIncludeText)
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = separator.ᜇ().Right - current.ᜋ().Right;
                            float charWidth = current.ᜆ();
                            double ratio = distance / charWidth;
                            // 0.60000002384185791 is 0.6f widened to double. Rounding is up only
                            // when the fraction is above 0.6: a ratio of 2.5 gives 2 spaces, 2.7
                            // gives 3, and 0.5 gives none.
                            if (ratio > 0.60000002384185791)
                            {
                                int whole = (int) Math.Floor(ratio);
                                int count = ratio - whole > 0.60000002384185791 ? whole + 1 : whole;
                                for (int space = 0; space < count; ++space)
                                    padding.Append(' ');
                            }
                            text.Append(padding.ToString());
                        }
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + addedLength);
                        if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                            current.ᜀ(run.ᜁ());
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(separator);
                    text.Length = 0;
                    addedLength = 0;
                }
            }
            // After a separator both current and previous are already null, so previous is not
            // updated; current then becomes the new run or null.
            if (current != null)
                previous = current;
            current = run;
        }
        // An empty sorted list, or one that ends with a separator, returns here with nothing left
        // pending.
        if (current == null)
            return result;
        // Buffered text exists only when the last runs merged; it is then put in front of the
        // final run together with one more gap.
        if (text.Length != 0 && previous != null)
        {
            string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref position);
            if (gap == PdfNamedAction.b("", 8))
                ++addedLength;
            // addedLength grows by one only when the gap equals a fixed string from
            // PdfNamedAction.b.
            current.ᜀ(current.ᜅ() + addedLength);
            current.ᜀ(text.ToString() + gap + current.ᜊ());
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps each primary TextRun as Superscript, each secondary TextRun as Subscript and each main
    /// TextRun as Regular. Main-list abr separators are added as they are, and any other element is
    /// skipped.
    /// </summary>
    private ArrayList CollectRuns(bool keepLayout)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasPrimary)
        {
            foreach (ElementWrapper wrapper in this.ᜆ)
            {
                TextRun run = wrapper.ᜇ() as TextRun;
                if (run != null)
                    arrayList.Add((object) new SplitRun(run, keepLayout, PageElement.SuperscriptStateEnum.Superscript));
            }
        }
        if (this.hasSecondary)
        {
            foreach (ElementWrapper wrapper in this.secondaryChildren)
            {
                TextRun run = wrapper.ᜇ() as TextRun;
                if (run != null)
                    arrayList.Add((object) new SplitRun(run, keepLayout, PageElement.SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ElementWrapper wrapper in this)
        {
            TextRun run = wrapper.ᜇ() as TextRun;
            if (run != null)
            {
                arrayList.Add((object) new SplitRun(run, keepLayout, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                abr separator = wrapper.ᜇ() as abr;
                if (separator != null)
                    arrayList.Add((object) separator);
            }
        }
        // The RunOrder comparer orders SplitRun and abr items together in one sort. This order
        // decides which neighbours BuildRuns can merge.
        arrayList.Sort(ElementGroup.RunOrder);
        return arrayList;
    }

    /// <summary>
    /// Returns wrappers for secondary children first, then primary children; main children are not
    /// included.
    /// </summary>
    internal ElementCollection GetAttachedElements()
    {
        ElementCollection collection = new ElementCollection();
        if (this.hasSecondary)
        {
            foreach (ElementWrapper wrapper in this.secondaryChildren)
                collection.ᜄ(wrapper);
        }
        if (this.hasPrimary)
        {
            foreach (ElementWrapper wrapper in this.ᜆ)
                collection.ᜄ(wrapper);
        }
        return collection;
    }

    internal override string ᜌ()
    {
        string text;
        // Without attached children, the base text is returned unchanged.
        if (this.hasSecondary || this.hasPrimary)
        {
            ArrayList arrayList = new ArrayList();
            for (int index = 0; index < this.ᜍ(); ++index)
                arrayList.Add((object) this.ᜀ(index));
            if (this.hasSecondary)
            {
                for (int index = 0; index < this.secondaryChildren.ᜍ(); ++index)
                    arrayList.Add((object) this.secondaryChildren.ᜀ(index));
            }
            if (this.hasPrimary)
            {
                for (int index = 0; index < this.ᜆ.ᜍ(); ++index)
                    arrayList.Add((object) this.ᜆ.ᜀ(index));
            }
            // All three lists are pooled and handed to all.ᜁ before their ᜌ() strings are joined
            // in that list's resulting order.
            all.ᜁ(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int index = 0; index < arrayList.Count; ++index)
                stringBuilder.Append(((Element) arrayList[index]).ᜌ());
            // The joined text always ends with a fixed string from PdfNamedAction.b.
            stringBuilder.Append(PdfNamedAction.b("", 3));
            text = stringBuilder.ToString();
        }
        else
            text = base.ᜌ();
        return text;
    }

    internal RectangleF ᜃ()
    {
        return base.ᜃ();
    }

    /// <summary>
    /// Computes the style on first request and caches it; ᜀ(Element) and all constructors reset the
    /// cache to Undefined.
    /// </summary>
    internal override PageElement.FontStyle ᜉ()
    {
        if (this.fontStyle == PageElement.FontStyle.Undefined)
            this.ComputeFontStyle();
        return this.fontStyle;
    }

    /// <summary>
    /// Falls back to the first secondary child, then the first primary child, when there are no
    /// main children; with no children at all it throws InvalidOperationException.
    /// </summary>
    internal override PointF ᜂ()
    {
        if (this.ᜍ() != 0)
            return base.ᜂ();
        if (this.hasSecondary)
            return this.secondaryChildren.ᜀ(0).ᜂ();
        if (this.hasPrimary)
            return this.ᜆ.ᜀ(0).ᜂ();
        throw new InvalidOperationException(PdfNamedAction.b("\U00003F31\U000F96DB\U000C742C\U0006E09E薡⺳箵筷簹粻簽簿籽簿奓䯖䧌", 13));
    }

    /// <summary>
    /// Moves the whole group by one offset: location minus base.ᜂ(). For example, location (50,40)
    /// with base point (30,10) shifts every part by (20,30).
    /// </summary>
    internal override void ᜀ(PointF location)
    {
        PointF pointF = new PointF(location.X - base.ᜂ().X, location.Y - base.ᜂ().Y);
        this.ᜁ(pointF);
        if (this.hasSecondary)
            this.secondaryChildren.ᜁ(pointF);
        if (this.hasPrimary)
            this.ᜆ.ᜁ(pointF);
        // The cached bounds are shifted by the same offset instead of being recomputed, which
        // keeps them in line with the moved children.
        this.bounds.X += pointF.X;
        this.bounds.Y += pointF.Y;
    }

    internal bool HasSecondary() => this.hasSecondary;

    internal bool HasPrimary() => this.hasPrimary;

    /// <summary>
    /// KerningThreshold is the 0.7 share threshold used by ComputeFontStyle, and RunOrder is the
    /// comparer used by CollectRuns.
    /// </summary>
    static ElementGroup()
    {
        ElementGroup.KerningThreshold = 0.7f;
        ElementGroup.RunOrder = SplitRun.ᜀ();
    }
}
