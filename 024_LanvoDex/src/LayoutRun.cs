/*
 * Groups layout elements into one run that also keeps separate superscript and subscript lists,
 * holds a cached bounding box over all three, and turns the contents into text lines. Elements
 * arrive through the constructors, TryAddElement or the two Merge methods, and each path that adds
 * something then calls RecalculateBounds so the cached box matches the contents. Font style is
 * worked out lazily by CurrentFontStyle and is set back to Undefined by every constructor and by
 * each successful TryAddElement. BuildLines depends on CollectRuns to flatten the three lists into
 * one sorted sequence before it joins neighbouring script runs and fills the gaps between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class LayoutRun : ElementList
{
    /// <summary>
    /// A style counts for the run only when its share of characters is strictly above this value,
    /// which the static constructor sets to 0.7.
    /// </summary>
    private static float styleShareThreshold;
    /// <summary>
    /// Orders the mixed list of ScriptRun and TextRunElement entries that CollectRuns builds, so it
    /// has to compare both kinds.
    /// </summary>
    private static IComparer runComparer;

    /// <summary>
    /// Both flags become true only inside MergeSubscript and MergeSuperscript, and they are checked
    /// before any use of the matching list, because each list stays null until its first merge.
    /// </summary>
    private bool hasSubscript;
    private bool hasSuperscript;
    private ElementList superscripts;
    private ElementList subscripts;
    /// <summary>
    /// Cached box covering the main elements plus every script element, rebuilt by
    /// RecalculateBounds and only shifted by MoveOrigin.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeFontStyle, where Undefined means it still has to be computed.
    /// </summary>
    private FontStyle fontStyle;

    internal LayoutRun(ElementList elements)
    {
        // Bounds are recalculated after each element rather than once at the end, so when the
        // source list is empty the field keeps its default empty rectangle.
        for (int i = 0; i < elements.ᜍ(); i++)
        {
            ((ElementBase)this).ᜀ(elements.ᜀ(i));
            this.RecalculateBounds();
        }
        // Setting Undefined makes the first CurrentFontStyle call compute the style from the final
        // contents.
        this.fontStyle = FontStyle.Undefined;
    }

    internal LayoutRun(ElementCollection wrappers)
    {
        foreach (ElementWrapper wrapper in wrappers)
        {
            ((ElementBase)this).ᜀ(wrapper.ᜇ());
            // The wrapper's ᜆ() is called only after its element has been taken into this run.
            wrapper.ᜆ();
            this.RecalculateBounds();
        }
        this.fontStyle = FontStyle.Undefined;
    }

    internal LayoutRun(ArrayList elements) : base(elements)
    {
        this.RecalculateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    internal LayoutRun(ScriptElement element) : base((LayoutElement)element)
    {
        this.RecalculateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    internal override void WriteTo(LayoutCanvas canvas)
    {
        // The main elements are written first, then this run's whole box is drawn, then each
        // script list and its own box, each box with a different DocumentWriter field.
        base.WriteTo(canvas);
        DocumentWriter.ᜀ(canvas, this.Bounds(), DocumentWriter.qgr);
        if (this.hasSuperscript)
        {
            ((LayoutElement)this.superscripts).WriteTo(canvas);
            DocumentWriter.ᜀ(canvas, this.superscripts.Bounds(), DocumentWriter.ᜁ);
        }
        if (this.hasSubscript)
        {
            ((LayoutElement)this.subscripts).WriteTo(canvas);
            DocumentWriter.ᜀ(canvas, this.subscripts.Bounds(), DocumentWriter.ᜂ);
        }
    }

    internal override bool TryAddElement(LayoutElement element)
    {
        bool added = true;
        // Script and text elements go to the base list, and the base result is ignored, so this
        // path always reports success.
        if ((element is ScriptElement) || (element is TextRunElement))
        {
            base.TryAddElement(element);
        }
        else
        {
            LayoutRun run = element as LayoutRun;
            if (run != null)
            {
                // The other run's main elements join this main list, and its script elements are
                // merged through the Merge methods so they keep their script role instead of
                // landing in the main list.
                for (int i = 0; i < run.ᜍ(); i++)
                {
                    ((ElementBase)this).ᜀ(((ElementList)run).ᜀ(i));
                }
                if (run.hasSuperscript)
                {
                    for (int i = 0; i < run.superscripts.ᜍ(); i++)
                    {
                        // MergeSuperscript accepts only ScriptElement or LayoutRun and throws
                        // otherwise, and it recalculates bounds on each call, before the final
                        // recalculation below.
                        this.MergeSuperscript(run.superscripts.ᜀ(i));
                    }
                }
                if (run.hasSubscript)
                {
                    for (int i = 0; i < run.subscripts.ᜍ(); i++)
                    {
                        this.MergeSubscript(run.subscripts.ᜀ(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementWrapper wrapper in list)
                    {
                        ((ElementBase)this).ᜀ(wrapper.ᜇ());
                    }
                }
                else
                {
                    ElementSequence sequence = element as ElementSequence;
                    if (sequence != null)
                    {
                        foreach (ElementWrapper wrapper in sequence)
                        {
                            ((ElementBase)this).ᜀ(wrapper.ᜇ());
                        }
                    }
                    else
                    {
                        // Any other element type is refused, and neither the bounds nor the cached
                        // style is touched.
                        added = false;
                    }
                }
            }
        }
        if (added)
        {
            this.RecalculateBounds();
            // New content can change the character shares, so the cached style is dropped and
            // recomputed on the next request.
            this.fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds an element to the subscript list: a ScriptElement goes in directly, while a LayoutRun
    /// is flattened so its main, superscript and subscript elements all end up in this one
    /// subscript list.
    /// </summary>
    internal void MergeSubscript(LayoutElement element)
    {
        this.hasSubscript = true;
        if (this.subscripts == null)
        {
            this.subscripts = new ElementList();
        }
        if (element is ScriptElement)
        {
            ((ElementBase)this.subscripts).ᜀ(element);
        }
        else
        {
            // Only ScriptElement and LayoutRun inputs are accepted, and anything else throws
            // before any element is added, although the flag and the list have already been set
            // up.
            if (!(element is LayoutRun))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 7));
            }
            LayoutRun run = (LayoutRun)element;
            for (int i = 0; i < run.ᜍ(); i++)
            {
                ((ElementBase)this.subscripts).ᜀ(((ElementList)run).ᜀ(i));
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscripts.ᜍ(); i++)
                {
                    ((ElementBase)this.subscripts).ᜀ(run.superscripts.ᜀ(i));
                }
            }
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscripts.ᜍ(); i++)
                {
                    ((ElementBase)this.subscripts).ᜀ(run.subscripts.ᜀ(i));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirrors MergeSubscript for the superscript list, and it also flattens all three lists of a
    /// LayoutRun into the superscript list.
    /// </summary>
    internal void MergeSuperscript(LayoutElement element)
    {
        this.hasSuperscript = true;
        if (this.superscripts == null)
        {
            this.superscripts = new ElementList();
        }
        if (element is ScriptElement)
        {
            ((ElementBase)this.superscripts).ᜀ(element);
        }
        else
        {
            if (!(element is LayoutRun))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 15));
            }
            LayoutRun run = (LayoutRun)element;
            for (int i = 0; i < run.ᜍ(); i++)
            {
                ((ElementBase)this.superscripts).ᜀ(((ElementList)run).ᜀ(i));
            }
            if (run.hasSuperscript)
            {
                for (int i = 0; i < run.superscripts.ᜍ(); i++)
                {
                    ((ElementBase)this.superscripts).ᜀ(run.superscripts.ᜀ(i));
                }
            }
            if (run.hasSubscript)
            {
                for (int i = 0; i < run.subscripts.ᜍ(); i++)
                {
                    ((ElementBase)this.superscripts).ᜀ(run.subscripts.ᜀ(i));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Begins from the rectangle that gmb.ᜌ() returns after the base call, then widens it to cover
    /// the script boxes.
    /// </summary>
    private void RecalculateBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        this.bounds = gmb.ᜌ();
        // Subscript boxes can push the top edge toward smaller Y and widen either side, but their
        // bottom edge is not checked. For example, bounds Y=10, Height=20 with a child Top=5
        // become Y=5, Height=25, so the box covers 5 to 30.
        if (this.hasSubscript)
        {
            for (int i = 0; i < this.subscripts.ᜍ(); i++)
            {
                RectangleF child = this.subscripts.ᜀ(i).Bounds();
                if (this.bounds.Top > child.Top)
                {
                    // Height is grown before Y moves, because the growth uses the old Top value.
                    this.bounds.Height += this.bounds.Top - child.Top;
                    this.bounds.Y = child.Y;
                }
                if (this.bounds.Left > child.Left)
                {
                    this.bounds.Width += this.bounds.Left - child.Left;
                    this.bounds.X = child.X;
                }
                if (this.bounds.Right < child.Right)
                {
                    this.bounds.Width += child.Right - this.bounds.Right;
                }
            }
        }
        // Superscript boxes can push the bottom edge toward larger Y and widen either side, but
        // their top edge is not checked. For example, a Bottom of 30 with a child Bottom of 34
        // gives a Height 4 larger.
        if (this.hasSuperscript)
        {
            for (int i = 0; i < this.superscripts.ᜍ(); i++)
            {
                RectangleF child = this.superscripts.ᜀ(i).Bounds();
                if (this.bounds.Bottom < child.Bottom)
                {
                    this.bounds.Height += child.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > child.Left)
                {
                    this.bounds.Width += this.bounds.Left - child.Left;
                    this.bounds.X = child.X;
                }
                if (this.bounds.Right < child.Right)
                {
                    this.bounds.Width += child.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per style flag across the main elements only, then turns each count into a
    /// share of the total length. For example, 3 bold and 7 regular characters give shares of 0.3
    /// and 0.7, neither strictly above 0.7, so the result is Mixed, while 8 regular out of 10 gives
    /// Regular.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.ᜍ(); i++)
        {
            // A single element can carry several flags, so its length can count toward more than
            // one share.
            if ((base.ᜀ(i).CurrentFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).CurrentFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).CurrentFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += base.ᜀ(i).Text().Length;
            }
            totalLength += base.ᜀ(i).Text().Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= totalLength;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            // Passing flags are ORed onto the current value, so more than one flag can end up set
            // when elements carry combined flags.
            if (shares[i] > styleShareThreshold)
            {
                switch (i)
                {
                    case 0:
                        this.fontStyle |= FontStyle.Regular;
                        found = true;
                        break;

                    case 1:
                        this.fontStyle |= FontStyle.Bold;
                        found = true;
                        break;

                    case 2:
                        this.fontStyle |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // When no share passes the threshold, Mixed replaces the value outright instead of being
        // ORed in.
        if (!found)
        {
            this.fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Returns the sorted runs as a list of entries, where consecutive script runs may be joined
    /// into one ScriptRun whose text gains inserted gap strings and each TextRunElement stands
    /// alone. The list is empty when this.ᜡ() is true.
    /// </summary>
    internal ArrayList BuildLines(bool separateScripts, RecognitionMode mode, float startX, float spaceWidth)
    {
        ArrayList lines = new ArrayList();
        if (this.ᜡ())
        {
            return lines;
        }
        ArrayList runs = this.CollectRuns(separateScripts);
        StringBuilder text = new StringBuilder(this.ᜍ());
        ScriptRun current = null;
        ScriptRun previous = null;
        int extraLength = 0;
        // Passed by ref to every gap computation in this call, so whatever one call leaves here
        // carries into the next.
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            ScriptRun run = runs[index] as ScriptRun;
            if (run != null)
            {
                // Only the first sorted run gets a leading string, computed from startX and
                // prepended to its own text.
                if (index == 0)
                {
                    string leading = run.ᜀ(startX, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        run.ᜀ(string.Concat(leading, run.ᜊ()));
                    }
                }
                if (current != null)
                {
                    text.Append(current.ᜊ());
                    // The gap is measured from the sum of current.ᜌ() and the width of
                    // current.ᜄ(), and extraLength counts the characters inserted so the length
                    // can be corrected later.
                    string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref carry);
                    extraLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    // When run.ᜀ(current) is true the buffer is kept, so the text flows into a
                    // later run. Otherwise the pending run is closed with the buffered text, its
                    // length is adjusted by extraLength, and the buffer is reset.
                    if (!run.ᜀ((object)current))
                    {
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + extraLength);
                        text.Length = 0;
                        extraLength = 0;
                        if (current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        lines.Add(current);
                    }
                }
            }
            else
            {
                TextRunElement element = runs[index] as TextRunElement;
                if (element != null)
                {
                    if (current != null)
                    {
                        text.Append(current.ᜊ());
                        // Here the gap is divided by current.ᜆ(). A ratio of 0.6 or less adds no
                        // spaces, a ratio of 2.7 gives floor 2 and then 3 spaces because 0.7 is
                        // above 0.6, and a ratio of 2.5 gives 2 spaces.
                        if (mode == RecognitionMode.IgnoreReturnLine)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = element.Bounds().Right - current.ᜋ().Right;
                            double ratio = gapWidth / current.ᜆ();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaceCount = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int i = 0; i < spaceCount; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + extraLength);
                        if (current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        lines.Add(current);
                    }
                    // A text element ends the current join: it goes into the list by itself and
                    // all join state is cleared.
                    previous = null;
                    current = null;
                    lines.Add(element);
                    text.Length = 0;
                    extraLength = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // The run variable is null for text elements, so after one of them current becomes
            // null and the next script run starts fresh.
            current = run;
        }
        if (current == null)
        {
            return lines;
        }
        // The last pending run takes the buffered text of earlier runs in front of its own, with a
        // tail gap measured from the previous run. When the tail equals the fixed string from
        // PdfNamedAction.b, one more character is counted.
        if ((text.Length != 0) && (previous != null))
        {
            string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref carry);
            if (tail == PdfNamedAction.b("", 11))
            {
                extraLength++;
            }
            current.ᜀ(current.ᜅ() + extraLength);
            current.ᜀ(string.Concat(text.ToString(), tail, current.ᜊ()));
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// ScriptElements from both script lists and from the main list are each wrapped in a ScriptRun
    /// with a state tag that BuildLines later compares with Regular. TextRunElements from the main
    /// list are added as they are, and any other element is skipped.
    /// </summary>
    private ArrayList CollectRuns(bool separateScripts)
    {
        ArrayList runs = new ArrayList();
        if (this.hasSubscript)
        {
            foreach (ElementWrapper wrapper in this.subscripts)
            {
                ScriptElement script = wrapper.ᜇ() as ScriptElement;
                if (script != null)
                {
                    runs.Add(new ScriptRun(script, separateScripts, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSuperscript)
        {
            foreach (ElementWrapper wrapper in this.superscripts)
            {
                ScriptElement script = wrapper.ᜇ() as ScriptElement;
                if (script != null)
                {
                    runs.Add(new ScriptRun(script, separateScripts, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementWrapper wrapper in this)
        {
            ScriptElement script = wrapper.ᜇ() as ScriptElement;
            if (script != null)
            {
                runs.Add(new ScriptRun(script, separateScripts, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextRunElement textRun = wrapper.ᜇ() as TextRunElement;
                if (textRun != null)
                {
                    runs.Add(textRun);
                }
            }
        }
        runs.Sort(runComparer);
        return runs;
    }

    /// <summary>
    /// Returns only the script wrappers, superscripts before subscripts, and leaves out the main
    /// elements.
    /// </summary>
    internal ElementCollection Children()
    {
        ElementCollection children = new ElementCollection();
        if (this.hasSuperscript)
        {
            foreach (ElementWrapper wrapper in this.superscripts)
            {
                children.ᜄ(wrapper);
            }
        }
        if (this.hasSubscript)
        {
            foreach (ElementWrapper wrapper in this.subscripts)
            {
                children.ᜄ(wrapper);
            }
        }
        return children;
    }

    internal override string Text()
    {
        string str;
        // Without scripts the base text is used unchanged. With scripts, the main, superscript and
        // subscript elements are put in one buffer and passed to ElementLayout.ᜁ before their
        // texts are joined.
        if (this.hasSuperscript | this.hasSubscript)
        {
            ArrayList buffer = new ArrayList();
            for (int i = 0; i < this.ᜍ(); i++)
            {
                buffer.Add(base.ᜀ(i));
            }
            if (this.hasSuperscript)
            {
                for (int i = 0; i < this.superscripts.ᜍ(); i++)
                {
                    buffer.Add(this.superscripts.ᜀ(i));
                }
            }
            if (this.hasSubscript)
            {
                for (int i = 0; i < this.subscripts.ᜍ(); i++)
                {
                    buffer.Add(this.subscripts.ᜀ(i));
                }
            }
            ElementLayout.ᜁ(buffer);
            StringBuilder builder = new StringBuilder();
            for (int j = 0; j < buffer.Count; j++)
            {
                builder.Append(((LayoutElement)buffer[j]).Text());
            }
            builder.Append(')');
            str = builder.ToString();
        }
        else
        {
            str = base.Text();
        }
        return str;
    }

    internal new RectangleF InnerBounds()
    {
        return base.InnerBounds();
    }

    internal override FontStyle CurrentFontStyle()
    {
        if (this.fontStyle == FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return this.fontStyle;
    }

    /// <summary>
    /// The origin comes from the main list when it has elements, then from the first superscript,
    /// then from the first subscript, and an empty run throws.
    /// </summary>
    internal override PointF Origin()
    {
        if (this.ᜍ() != 0)
        {
            return base.Origin();
        }
        if (this.hasSuperscript)
        {
            return this.superscripts.ᜀ(0).Origin();
        }
        if (this.hasSubscript)
        {
            return this.subscripts.ᜀ(0).Origin();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// The offset is the target minus the base origin, so a base origin of (5,5) and a target of
    /// (8,3) give (3,-2). The same offset moves all three lists and the cached box without a full
    /// recalculation.
    /// </summary>
    internal override void MoveOrigin(PointF origin)
    {
        PointF offset = new PointF(origin.X - base.Origin().X, origin.Y - base.Origin().Y);
        this.ᜁ(offset);
        if (this.hasSuperscript)
        {
            this.superscripts.ᜁ(offset);
        }
        if (this.hasSubscript)
        {
            this.subscripts.ᜁ(offset);
        }
        this.bounds.X += offset.X;
        this.bounds.Y += offset.Y;
    }

    internal bool HasSuperscript()
    {
        return this.hasSuperscript;
    }

    internal bool HasSubscript()
    {
        return this.hasSubscript;
    }

    /// <summary>
    /// The comparer is fetched once and shared by every run, and the threshold is used with a
    /// strict greater-than test.
    /// </summary>
    static LayoutRun()
    {
        styleShareThreshold = 0.7f;
        runComparer = ScriptRun.ᜀ();
    }
}
