/*
 * Groups text layout elements with the superscript and subscript elements attached to them. The
 * main elements stay in the inherited list, and the scripts go into two separate ElementLists that
 * are read only while hasSuperscripts or hasSubscripts is set. Elements arrive through the
 * constructors, Accepts, CollectChildren (superscripts) and CollectSubscripts (subscripts), and
 * each of these recomputes the cached rectangle through UpdateBounds. The constructors and a
 * successful Accepts reset the cached style to Undefined so that Style recomputes it on demand.
 * BreakIntoLines turns the group into ScriptRun and Glyph items sorted by position, merging runs
 * and inserting spaces for the gaps between them.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ScriptedElementGroup : ElementList
{
    /// <summary>
    /// Copies the source's elements one index at a time and recomputes bounds after each addition,
    /// so the rectangle is current after every step.
    /// </summary>
    internal ScriptedElementGroup(ElementList source)
    {
        int num = 0;
        while (num < source.Count())
        {
            base.Add(source.GetAt(num));
            this.UpdateBounds();
            num++;
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Takes each entry's element and calls Consume on the entry after the element is added to this
    /// group.
    /// </summary>
    internal ScriptedElementGroup(ElementEntryCollection entries)
    {
        IEnumerator enumerator = entries.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ElementEntry current = (ElementEntry) enumerator.Current;
                base.Add(current.Element());
                current.Consume();
                this.UpdateBounds();
            }
        }
        finally
        {
            // Disposes the enumerator when it supports IDisposable, matching what a foreach loop
            // would do.
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Builds from an ArrayList through the base constructor, then computes bounds once for the
    /// whole set.
    /// </summary>
    internal ScriptedElementGroup(ArrayList elements) : base(elements)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    internal ScriptedElementGroup(TextElement element) : base((LayoutElement) element)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements and the group outline first, then each script list with its own pen
    /// on top.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawBounds(context, this.Bounds(), RenderHelper.GroupPen);
        if (this.hasSubscripts)
        {
            ((LayoutElement) this.subscripts).Render(context);
            RenderHelper.DrawBounds(context, this.subscripts.Bounds(), RenderHelper.SubscriptPen);
        }
        if (this.hasSuperscripts)
        {
            ((LayoutElement) this.superscripts).Render(context);
            RenderHelper.DrawBounds(context, this.superscripts.Bounds(), RenderHelper.SuperscriptPen);
        }
    }

    /// <summary>
    /// Returns true after taking in any supported element type and false for any other, leaving the
    /// group unchanged when it returns false.
    /// </summary>
    internal override bool Accepts(LayoutElement element)
    {
        bool flag = true;
        // Text elements and glyphs are handed to the base list's Accepts, and flag stays true in
        // this branch.
        if ((element is TextElement) || (element is Glyph))
        {
            base.Accepts(element);
        }
        else
        {
            // A nested scripted group is flattened: its main elements join this list, and its
            // subscripts and superscripts are routed through CollectSubscripts and
            // CollectChildren.
            ScriptedElementGroup group = element as ScriptedElementGroup;
            if (group != null)
            {
                for (int i = 0; i < group.Count(); i++)
                {
                    base.Add(group.GetAt(i));
                }
                if (group.hasSubscripts)
                {
                    for (int i = 0; i < group.subscripts.Count(); i++)
                    {
                        this.CollectSubscripts(group.subscripts.GetAt(i));
                    }
                }
                if (group.hasSuperscripts)
                {
                    for (int i = 0; i < group.superscripts.Count(); i++)
                    {
                        this.CollectChildren(group.superscripts.GetAt(i));
                    }
                }
            }
            else
            {
                // Plain element lists and fragment collections contribute the elements of their
                // entries directly.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementEntry entry in list)
                    {
                        base.Add(entry.Element());
                    }
                }
                else
                {
                    Fragments fragments = element as Fragments;
                    if (fragments != null)
                    {
                        foreach (ElementEntry entry in fragments)
                        {
                            base.Add(entry.Element());
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
        }
        // Only an accepted element triggers a bounds recomputation and invalidates the cached
        // style.
        if (flag)
        {
            this.UpdateBounds();
            this.style = FontStyle.Undefined;
        }
        return flag;
    }

    /// <summary>
    /// Adds the element to the superscript list, creating the list on first use.
    /// </summary>
    internal void CollectChildren(LayoutElement element)
    {
        // The flag and the list are set before the type check, so both stay set even when the
        // check throws.
        this.hasSuperscripts = true;
        if (this.superscripts == null)
        {
            this.superscripts = new ElementList();
        }
        if (element is TextElement)
        {
            this.superscripts.Add(element);
        }
        else
        {
            // Any element that is neither a TextElement nor a ScriptedElementGroup throws.
            if (!(element is ScriptedElementGroup))
            {
                throw new InvalidOperationException(PdfDocumentActions.ResolveString("", 13));
            }
            // A nested group's main elements, subscripts and superscripts all become superscripts
            // of this group, so the nesting is lost.
            ScriptedElementGroup group = (ScriptedElementGroup) element;
            for (int i = 0; i < group.Count(); i++)
            {
                this.superscripts.Add(group.GetAt(i));
            }
            if (group.hasSubscripts)
            {
                for (int i = 0; i < group.subscripts.Count(); i++)
                {
                    this.superscripts.Add(group.subscripts.GetAt(i));
                }
            }
            if (group.hasSuperscripts)
            {
                for (int i = 0; i < group.superscripts.Count(); i++)
                {
                    this.superscripts.Add(group.superscripts.GetAt(i));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of CollectChildren for the subscript list: text elements are added directly, and a
    /// nested group's main, subscript and superscript elements are all added as subscripts.
    /// </summary>
    internal void CollectSubscripts(LayoutElement element)
    {
        this.hasSubscripts = true;
        if (this.subscripts == null)
        {
            this.subscripts = new ElementList();
        }
        if (element is TextElement)
        {
            this.subscripts.Add(element);
        }
        else
        {
            if (!(element is ScriptedElementGroup))
            {
                throw new InvalidOperationException(PdfDocumentActions.ResolveString("", 2));
            }
            ScriptedElementGroup group = (ScriptedElementGroup) element;
            for (int i = 0; i < group.Count(); i++)
            {
                this.subscripts.Add(group.GetAt(i));
            }
            if (group.hasSubscripts)
            {
                for (int i = 0; i < group.subscripts.Count(); i++)
                {
                    this.subscripts.Add(group.subscripts.GetAt(i));
                }
            }
            if (group.hasSuperscripts)
            {
                for (int i = 0; i < group.superscripts.Count(); i++)
                {
                    this.subscripts.Add(group.superscripts.GetAt(i));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Rebuilds the rectangle from the starting value that LayoutEngine.InitialBounds returns and
    /// widens it only by the script elements. Superscripts can raise the top, and subscripts can
    /// lower the bottom, while both can widen the left and right edges. For example, a top of 10
    /// and a superscript top of 6 add 4 to the height and move Y to 6.
    /// </summary>
    private void UpdateBounds()
    {
        // Invalidates the base list before the rectangle is rebuilt.
        base.Invalidate();
        this.rectangle = LayoutEngine.InitialBounds();
        if (this.hasSuperscripts)
        {
            for (int i = 0; i < this.superscripts.Count(); i++)
            {
                RectangleF bounds = this.superscripts.GetAt(i).Bounds();
                if (this.rectangle.Top > bounds.Top)
                {
                    // Height grows by the distance moved upward, so the bottom edge stays where it
                    // was.
                    this.rectangle.Height += this.rectangle.Top - bounds.Top;
                    this.rectangle.Y = bounds.Y;
                }
                if (this.rectangle.Left > bounds.Left)
                {
                    // Width grows by the distance moved left, so the right edge stays fixed while
                    // X moves.
                    this.rectangle.Width += this.rectangle.Left - bounds.Left;
                    this.rectangle.X = bounds.X;
                }
                if (this.rectangle.Right < bounds.Right)
                {
                    this.rectangle.Width += bounds.Right - this.rectangle.Right;
                }
            }
        }
        if (this.hasSubscripts)
        {
            for (int i = 0; i < this.subscripts.Count(); i++)
            {
                RectangleF bounds = this.subscripts.GetAt(i).Bounds();
                if (this.rectangle.Bottom < bounds.Bottom)
                {
                    this.rectangle.Height += bounds.Bottom - this.rectangle.Bottom;
                }
                if (this.rectangle.Left > bounds.Left)
                {
                    this.rectangle.Width += this.rectangle.Left - bounds.Left;
                    this.rectangle.X = bounds.X;
                }
                if (this.rectangle.Right < bounds.Right)
                {
                    this.rectangle.Width += bounds.Right - this.rectangle.Right;
                }
            }
        }
    }

    /// <summary>
    /// Measures, by character count, the share of the main elements' text in each of regular, bold
    /// and italic styles. Each style whose share exceeds threshold is ORed into the style, and if
    /// none exceeds it the style becomes Mixed. For example, with 10 characters of which 8 are
    /// bold, the bold share is 0.8, which exceeds 0.7, so Bold is set.
    /// </summary>
    private void ComputeStyle()
    {
        float[] numArray = new float[3];
        int num = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            LayoutElement element = base.GetAt(i);
            // An element that carries several style bits is counted under each of them, so the
            // shares can add up to more than 1.
            if ((element.Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                numArray[0] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                numArray[1] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                numArray[2] += element.Text().Length;
            }
            // The total counts every character once, whatever style bits it carries.
            num += element.Text().Length;
        }
        for (int i = 0; i < 3; i++)
        {
            numArray[i] /= num;
        }
        bool flag = false;
        for (int i = 0; i < 3; i++)
        {
            if (numArray[i] > threshold)
            {
                switch (i)
                {
                    case 0:
                        this.style |= FontStyle.Regular;
                        flag = true;
                        break;

                    case 1:
                        this.style |= FontStyle.Bold;
                        flag = true;
                        break;

                    case 2:
                        this.style |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.style = FontStyle.Mixed;
        }
    }

    [SpecialName]
    internal override RectangleF Bounds()
    {
        return this.rectangle;
    }

    /// <summary>
    /// Returns an empty list for an empty group. Otherwise it walks the position-sorted runs and
    /// glyphs and returns merged ScriptRun items with glyphs in between, using space characters to
    /// stand for horizontal gaps.
    /// </summary>
    internal ArrayList BreakIntoLines(bool option, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList list = new ArrayList();
        if (this.IsEmpty())
        {
            return list;
        }
        // Runs are sorted by positionComparer, so adjacent items in the list are neighbours on the
        // page.
        ArrayList runs = this.CollectRuns(option);
        // Accumulates the text of runs that merge, together with the spaces between them, until a
        // run that cannot merge closes the group.
        StringBuilder builder = new StringBuilder(this.Count());
        ScriptRun current = null;
        ScriptRun previous = null;
        int added = 0;
        // Passed by reference to every SpacesFrom call, so whatever state SpacesFrom keeps in it
        // carries from one gap to the next.
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            ScriptRun run = runs[index] as ScriptRun;
            if (run != null)
            {
                if (index == 0)
                {
                    // Only the first run is prefixed with spaces for the distance from lineStart.
                    string leading = run.SpacesFrom(lineStart, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        run.Content(leading + run.Content());
                    }
                }
                if (current != null)
                {
                    builder.Append(current.Content());
                    // Gap spaces are measured from the right edge of the current run, found as its
                    // X plus its width.
                    string gap = run.SpacesFrom(current.X() + current.Size().Width, spaceWidth, ref carry);
                    added += gap.Length;
                    if (gap.Length > 0)
                    {
                        builder.Append(gap);
                    }
                    // When the runs cannot merge, the accumulated text becomes the closed run's
                    // content and its ExtraChars grows by the spaces counted. The builder and
                    // counter are then reset for the next group.
                    if (!run.CanMerge(current))
                    {
                        current.Content(builder.ToString());
                        current.ExtraChars(current.ExtraChars() + added);
                        builder.Length = 0;
                        added = 0;
                        // A script run closed here takes the anchor of the run that follows it.
                        if (current.State() != SuperscriptStateEnum.Regular)
                        {
                            current.Anchor(run.Anchor());
                        }
                        list.Add(current);
                    }
                }
            }
            else
            {
                Glyph glyph = runs[index] as Glyph;
                if (glyph != null)
                {
                    if (current != null)
                    {
                        builder.Append(current.Content());
                        // In Exact mode, the gap before a glyph is filled with spaces measured in
                        // character widths. A ratio of 0.6 or less adds nothing, and otherwise the
                        // floor is used, plus one more when the fraction exceeds 0.6. For example,
                        // 3.4 gives 3 spaces and 3.7 gives 4.
                        if (mode == RecognitionMode.Exact)
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = glyph.Bounds().Right - current.Area().Right;
                            float width = current.CharWidth();
                            double ratio = distance / width;
                            if (ratio > 0.6f)
                            {
                                int whole = (int) Math.Floor(ratio);
                                int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            builder.Append(padding.ToString());
                        }
                        current.Content(builder.ToString());
                        current.ExtraChars(current.ExtraChars() + added);
                        if (current.State() != SuperscriptStateEnum.Regular)
                        {
                            current.Anchor(run.Anchor());
                        }
                        list.Add(current);
                    }
                    // A glyph always ends the current merge: it is placed in the list by itself
                    // and clears both run references and the builder.
                    previous = null;
                    current = null;
                    list.Add(glyph);
                    builder.Length = 0;
                    added = 0;
                }
            }
            // Moves the window forward: the run just handled becomes previous, and the new item
            // becomes current, which is null when the item is a glyph.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        if (current == null)
        {
            return list;
        }
        // Any text still in the builder is prepended to the last run, together with spaces for the
        // gap measured from the last run's right edge.
        if ((builder.Length != 0) && (previous != null))
        {
            string tail = previous.SpacesFrom(current.X() + current.Size().Width, spaceWidth, ref carry);
            if (tail == PdfDocumentActions.ResolveString("", 17))
            {
                added++;
            }
            current.ExtraChars(current.ExtraChars() + added);
            current.Content(builder.ToString() + tail + current.Content());
        }
        list.Add(current);
        return list;
    }

    /// <summary>
    /// Turns superscript and subscript text elements into runs tagged with their state, and main
    /// text elements into Regular runs. Main glyphs are kept as they are, while script entries that
    /// are not text are dropped.
    /// </summary>
    private ArrayList CollectRuns(bool option)
    {
        ArrayList list = new ArrayList();
        if (this.hasSuperscripts)
        {
            foreach (ElementEntry entry in this.superscripts)
            {
                TextElement text = entry.Element() as TextElement;
                if (text != null)
                {
                    list.Add(new ScriptRun(text, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSubscripts)
        {
            foreach (ElementEntry entry in this.subscripts)
            {
                TextElement text = entry.Element() as TextElement;
                if (text != null)
                {
                    list.Add(new ScriptRun(text, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementEntry entry in this)
        {
            TextElement text = entry.Element() as TextElement;
            if (text != null)
            {
                list.Add(new ScriptRun(text, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                Glyph glyph = entry.Element() as Glyph;
                if (glyph != null)
                {
                    list.Add(glyph);
                }
            }
        }
        list.Sort(positionComparer);
        return list;
    }

    [SpecialName]
    internal ElementEntryCollection Elements()
    {
        ElementEntryCollection list = new ElementEntryCollection();
        if (this.hasSubscripts)
        {
            foreach (ElementEntry entry in this.subscripts)
            {
                list.Add(entry);
            }
        }
        if (this.hasSuperscripts)
        {
            foreach (ElementEntry entry in this.superscripts)
            {
                list.Add(entry);
            }
        }
        return list;
    }

    [SpecialName]
    internal override string Text()
    {
        if (!(this.hasSubscripts | this.hasSuperscripts))
        {
            return base.Text();
        }
        ArrayList list = new ArrayList();
        for (int i = 0; i < this.Count(); i++)
        {
            list.Add(base.GetAt(i));
        }
        if (this.hasSubscripts)
        {
            for (int i = 0; i < this.subscripts.Count(); i++)
            {
                list.Add(this.subscripts.GetAt(i));
            }
        }
        if (this.hasSuperscripts)
        {
            for (int i = 0; i < this.superscripts.Count(); i++)
            {
                list.Add(this.superscripts.GetAt(i));
            }
        }
        ElementSorter.Sort(list);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            builder.Append(((LayoutElement) list[i]).Text());
        }
        builder.Append(PdfDocumentActions.ResolveString("", 11));
        return builder.ToString();
    }

    [SpecialName]
    internal RectangleF ContentBounds()
    {
        return base.ContentBounds();
    }

    [SpecialName]
    internal override FontStyle Style()
    {
        if (this.style == FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.style;
    }

    [SpecialName]
    internal override PointF Offset()
    {
        if (this.Count() != 0)
        {
            return base.Offset();
        }
        if (this.hasSubscripts)
        {
            return this.subscripts.GetAt(0).Offset();
        }
        if (this.hasSuperscripts)
        {
            return this.superscripts.GetAt(0).Offset();
        }
        throw new InvalidOperationException(PdfDocumentActions.ResolveString("", 6));
    }

    [SpecialName]
    internal override void Offset(PointF target)
    {
        PointF delta = new PointF(target.X - base.Offset().X, target.Y - base.Offset().Y);
        this.MoveBy(delta);
        if (this.hasSubscripts)
        {
            this.subscripts.MoveBy(delta);
        }
        if (this.hasSuperscripts)
        {
            this.superscripts.MoveBy(delta);
        }
        // The cached rectangle is shifted directly rather than recomputed, which keeps it in step
        // with the moved scripts.
        this.rectangle.X += delta.X;
        this.rectangle.Y += delta.Y;
    }

    [SpecialName]
    internal bool HasSubscripts()
    {
        return this.hasSubscripts;
    }

    [SpecialName]
    internal bool HasSuperscripts()
    {
        return this.hasSuperscripts;
    }

    static ScriptedElementGroup()
    {
        // Sets the share of characters that one style must exceed to be reported in Style, and
        // creates the comparer that CollectRuns uses to sort by position.
        threshold = 0.7f;
        positionComparer = ScriptRun.CreateComparer();
    }
}
