/*
 * Keeps a main list of text runs plus optional superscript and subscript run lists, and one
 * bounding rectangle that covers all three. Runs come in through the constructors, Merge,
 * AddSuperscripts and AddSubscripts, and these paths call UpdateBounds after adding runs so the
 * rectangle grows to take in the script runs. Merge also resets the cached font style, and Style()
 * then recomputes it from character counts the next time it is asked for. BuildLines wraps the
 * paragraph runs of all three lists into sprḜ items and sorts them by position. It then joins
 * neighbouring items' text, with gap text between them, into a list of sprḜ and sprἎ entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class ScriptedText : RunList
{
    /// <summary>
    /// Share of characters one style must exceed to count as dominant in DetermineStyle; set to 0.7
    /// in the static constructor.
    /// </summary>
    private static float dominantStyleRatio;
    /// <summary>
    /// Orders the sprḜ and sprἎ items in CollectItems; taken from sprḜ.ᜀ() in the static
    /// constructor.
    /// </summary>
    private static IComparer positionComparer;

    /// <summary>
    /// Stays null until the first AddSuperscripts call, so every read is guarded by hasSuperscript.
    /// </summary>
    private RunList superscripts;
    /// <summary>
    /// Stays null until the first AddSubscripts call, so every read is guarded by hasSubscript.
    /// </summary>
    private RunList subscripts;
    private bool hasSuperscript;
    private bool hasSubscript;
    /// <summary>
    /// Cached union of the main runs' rectangle and the script runs; rebuilt by UpdateBounds and
    /// shifted by the Location setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Lazily computed style cache; Undefined marks it stale so Style() runs DetermineStyle.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

    /// <summary>
    /// Copies each entry of the source list and recomputes the bounds after every addition; an
    /// empty source leaves bounds at its default.
    /// </summary>
    internal ScriptedText(RunList source)
    {
        for (int i = 0; i < source.ᜍ(); i++)
        {
            ((ElementBase)this).ᜀ(source.ᜀ(i));
            this.UpdateBounds();
        }
        
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Appends the element each ColorEntry yields through ᜇ() and calls ᜆ() on that entry before
    /// recomputing the bounds.
    /// </summary>
    internal ScriptedText(RunCollection entries)
    {
        foreach (ColorEntry current in entries)
        {
            ((ElementBase)this).ᜀ(current.ᜇ());
            current.ᜆ();
            this.UpdateBounds();
        }

        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;

    }

    internal ScriptedText(System.Collections.ArrayList items):base(items)
    {
        this.UpdateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ScriptedText(ParagraphElement paragraph):base((LayoutVisitor)paragraph)
    {
        this.UpdateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main runs first, then the subscript and superscript lists. After each draw it
    /// passes that part's rectangle, with its own LayoutWriter value, to LayoutWriter.ᜀ.
    /// </summary>
    internal override void Draw(RenderContext context)
    {
        base.Draw(context);
        LayoutWriter.ᜀ(context, this.Bounds(), LayoutWriter.hst);
        if (this.hasSubscript)
        {
            this.subscripts.Draw(context);
            LayoutWriter.ᜀ(context, this.subscripts.Bounds(), LayoutWriter.ᜁ);
        }

        if (this.hasSuperscript)
        {
            this.superscripts.Draw(context);
            LayoutWriter.ᜀ(context, this.superscripts.Bounds(), LayoutWriter.ᜂ);
        }

    }

    /// <summary>
    /// Returns false and leaves all state untouched only when element is none of ParagraphElement,
    /// sprἎ, ScriptedText, RunList or sprᷳ. Every accepted type sets merged to true, including the
    /// base.Merge path, whose own result is not used.
    /// </summary>
    internal override bool Merge(LayoutVisitor element)
    {
        bool merged = true;
        if (element is ParagraphElement || element is sprἎ)
        {
            base.Merge(element);
        }
        else
        {
            // ScriptedText derives from RunList, so it must be tested before the RunList branch;
            // otherwise its script lists would be dropped and only its main runs copied.
            ScriptedText other = element as ScriptedText;
            if (other != null)
            {
                for (int i = 0; i < other.ᜍ(); i++)
                {
                    ((ElementBase)this).ᜀ(other.ᜀ(i));
                }

                // Script runs from the other element keep their role here by going through
                // AddSubscripts and AddSuperscripts one run at a time, which recomputes bounds
                // after each run.
                if (other.hasSubscript)
                {
                    for (int j = 0; j < other.subscripts.ᜍ(); j++)
                    {
                        this.AddSubscripts(other.subscripts.ᜀ(j));
                    }
                }

                if (other.hasSuperscript)
                {
                    for (int k = 0; k < other.superscripts.ᜍ(); k++)
                    {
                        this.AddSuperscripts(other.superscripts.ᜀ(k));
                    }
                }

            }
            else
            {
                RunList list = element as RunList;
                if (list != null)
                {
                    foreach (ColorEntry entry in list)
                    {
                        ((ElementBase)this).ᜀ(entry.ᜇ());
                    }

                }
                else
                {
                    sprᷳ group = element as sprᷳ;
                    if (group == null)
                    {
                        merged = false;
                    }
                    else
                    {
                        foreach (ColorEntry entry in group)
                        {
                            ((ElementBase)this).ᜀ(entry.ᜇ());
                        }

                    }

                }
            }
        }

        // Resetting style to Undefined makes the next Style() call recount characters over the
        // enlarged run list.
        if (merged)
        {
            this.UpdateBounds();
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        return merged;
    }

    /// <summary>
    /// Flattens everything into the superscript list. A ScriptedText argument contributes its main,
    /// subscript and superscript runs alike. Any type other than ParagraphElement or ScriptedText
    /// throws InvalidOperationException.
    /// </summary>
    internal void AddSuperscripts(LayoutVisitor element)
    {
        this.hasSuperscript = true;
        if (this.superscripts == null)
        {
            this.superscripts = new RunList();
        }

        if (element is ParagraphElement)
        {
            ((ElementBase)this.superscripts).ᜀ(element);
        }
        else
        {
            ScriptedText other = element as ScriptedText;
            if (other != null)
            {
                for (int j = 0; j < other.ᜍ(); j++)
                {
                    ((ElementBase)this.superscripts).ᜀ(other.ᜀ(j));
                }

                if (other.hasSubscript)
                {
                    for (int k = 0; k < other.subscripts.ᜍ(); k++)
                    {
                        ((ElementBase)this.superscripts).ᜀ(other.subscripts.ᜀ(k));
                    }
                }

                if (other.hasSuperscript)
                {
                    for (int l = 0; l < other.superscripts.ᜍ(); l++)
                    {
                        ((ElementBase)this.superscripts).ᜀ(other.superscripts.ᜀ(l));
                    }
                }

            }
            else
            {
                throw new InvalidOperationException("Type Not Allowed Exception.");
            }
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddSuperscripts for the subscript list; a ScriptedText argument's main, subscript
    /// and superscript runs all become subscripts here.
    /// </summary>
    internal void AddSubscripts(LayoutVisitor element)
    {
        this.hasSubscript = true;
        if (this.subscripts == null)
        {
            this.subscripts = new RunList();
        }

        if (element is ParagraphElement)
        {
            ((ElementBase)this.subscripts).ᜀ(element);
        }
        else
        {
            ScriptedText other = element as ScriptedText;
            if (other != null)
            {
                for (int j = 0; j < other.ᜍ(); j++)
                {
                    ((ElementBase)this.subscripts).ᜀ(other.ᜀ(j));
                }

                if (other.hasSubscript)
                {
                    for (int k = 0; k < other.subscripts.ᜍ(); k++)
                    {
                        ((ElementBase)this.subscripts).ᜀ(other.subscripts.ᜀ(k));
                    }
                }

                if (other.hasSuperscript)
                {
                    for (int l = 0; l < other.superscripts.ᜍ(); l++)
                    {
                        ((ElementBase)this.subscripts).ᜀ(other.superscripts.ᜀ(l));
                    }
                }

            }
            else
            {
                throw new InvalidOperationException("Type Not Allowed Exception.");
            }
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle returned by BoundsFactory.ᜌ() after the base call. Superscripts
    /// can raise the top and widen either side, and subscripts can lower the bottom and widen
    /// either side. A superscript therefore never moves the bottom edge, and a subscript never
    /// moves the top edge.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        this.bounds = BoundsFactory.ᜌ();
        if (this.hasSuperscript)
        {
            for (int i = 0; i < this.superscripts.ᜍ(); i++)
            {
                RectangleF superscriptBounds = this.superscripts.ᜀ(i).Bounds();
                // Raising the top keeps the bottom fixed: with Y=100, Height=20 and a superscript
                // at Top=92, Height becomes 28 and Y becomes 92, so Bottom stays 120.
                if (this.bounds.Top > superscriptBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - superscriptBounds.Top;
                    this.bounds.Y = superscriptBounds.Y;
                }

                // Moving Left outward adds the difference to Width, so Right stays where it was.
                if (this.bounds.Left > superscriptBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - superscriptBounds.Left;
                    this.bounds.X = superscriptBounds.X;
                }

                if (this.bounds.Right < superscriptBounds.Right)
                {
                    this.bounds.Width += superscriptBounds.Right - this.bounds.Right;
                }

            }

        }

        if (this.hasSubscript)
        {
            for (int k = 0; k < this.subscripts.ᜍ(); k++)
            {
                RectangleF subscriptBounds = this.subscripts.ᜀ(k).Bounds();
                // Only Height grows here, because Y stays put and Bottom equals Y plus Height.
                if (this.bounds.Bottom < subscriptBounds.Bottom)
                {
                    this.bounds.Height += subscriptBounds.Bottom - this.bounds.Bottom;
                }

                if (this.bounds.Left > subscriptBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - subscriptBounds.Left;
                    this.bounds.X = subscriptBounds.X;
                }

                if (this.bounds.Right < subscriptBounds.Right)
                {
                    this.bounds.Width += subscriptBounds.Right - this.bounds.Right;
                }

            }

        }

    }

    /// <summary>
    /// Sums text length per style flag over the main runs, divides each sum by the total length,
    /// and ORs in every flag whose share exceeds dominantStyleRatio. For example, 10 regular and 2
    /// bold characters give shares of about 0.83 and 0.17, so only Regular is set. If no share
    /// passes 0.7, the style becomes Mixed.
    /// </summary>
    private void DetermineStyle()
    {
        float[] ratios = new float[3];
        int total = 0;
        for (int i = 0; i < base.ᜍ(); i++)
        {
            // A run carrying both flags, such as Bold and Italic, counts toward both sums, so the
            // shares can add up to more than 1.
            if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                ratios[0] += base.ᜀ(i).Text().Length;
            }

            if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                ratios[1] += base.ᜀ(i).Text().Length;
            }

            if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                ratios[2] += base.ᜀ(i).Text().Length;
            }

            total += base.ᜀ(i).Text().Length;
        }

        for (int j = 0; j < 3; j++)
        {
            ratios[j] /= total;
        }

        bool found = false;
        for (int k = 0; k < 3; k++)
        {
            if (ratios[k] > dominantStyleRatio)
            {
                switch (k)
                {
                    case 0:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        if (!found)
        {
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }

    }

    /// <summary>
    /// Returns the cached rectangle, which includes the script runs; LayoutBounds gives the base
    /// value without them.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Returns an empty list when ᜡ() is true. Otherwise it walks the position-sorted items and
    /// keeps one held item in current. Text that cannot be emitted yet builds up in pending. The
    /// variable position is passed by ref to every gap-text call, so each call picks up from the
    /// previous one.
    /// </summary>
    internal ArrayList BuildLines(bool forceSplit, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float charWidth)
    {
        ArrayList result = new ArrayList();
        if (this.ᜡ())
        {
            return result;
        }

        ArrayList items = this.CollectItems(forceSplit);
        StringBuilder pending = new StringBuilder(this.ᜍ());
        sprḜ current = null;
        sprḜ previous = null;
        int pendingLength = 0;
        float position = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            sprḜ next = items[index] as sprḜ;
            if (next == null)
            {
                sprἎ separator = items[index] as sprἎ;
                if (separator != null)
                {
                    // A separator flushes the held item: its text goes after any pending text.
                    // When mode is None, spaces are added for the gap up to the separator,
                    // measured in multiples of current.ᜆ().
                    if (current != null)
                    {
                        pending.Append(current.ᜊ());
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.None)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gap = separator.ᜇ().Right - current.ᜋ().Right;
                            float width = current.ᜆ();
                            double ratio = gap / width;
                            // The 0.6 threshold applies twice. A ratio of 0.5 adds no spaces, 3.0
                            // adds 3, and 2.7 adds 3 because its fraction 0.7 exceeds 0.6, while
                            // 2.4 adds 2.
                            if (ratio > 0.6000000238418579)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6000000238418579 ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            pending.Append(spaces.ToString());
                        }

                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜅ() + pendingLength);
                        if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(next.ᜁ());
                        }

                        result.Add(current);
                    }

                    // Once a separator has been added, the held and previous items are cleared, so
                    // the next sprḜ starts a fresh run of text.
                    previous = null;
                    current = null;
                    result.Add(separator);
                    pending.Length = 0;
                    pendingLength = 0;
                }
            }
            else
            {
                // Only the first item in sorted order gets the leading text for the line start,
                // computed from lineStart and charWidth.
                if (index == 0)
                {
                    string leading = next.ᜀ(lineStart, charWidth, ref position);
                    if (leading.Length > 0)
                    {
                        next.ᜀ(string.Concat(leading, next.ᜊ()));
                    }
                }

                if (current != null)
                {
                    pending.Append(current.ᜊ());
                    // The gap text is measured from the held item's ᜌ() plus its ᜄ() width up to
                    // the next item.
                    string gapText = next.ᜀ(current.ᜌ() + current.ᜄ().Width, charWidth, ref position);
                    pendingLength += gapText.Length;
                    if (gapText.Length > 0)
                    {
                        pending.Append(gapText);
                    }

                    // When next.ᜀ(current) returns true, current is not added to the result. Its
                    // text and the gap text stay in pending and end up at the front of whichever
                    // later item is flushed.
                    if (!next.ᜀ((object)current))
                    {
                        current.ᜀ(pending.ToString());
                        // pendingLength counts only the inserted gap characters, not the
                        // carried-over run text, and it is added to the value from ᜅ().
                        current.ᜀ(current.ᜅ() + pendingLength);
                        pending.Length = 0;
                        pendingLength = 0;
                        if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(next.ᜁ());
                        }

                        result.Add(current);
                    }
                }
            }

            if (current != null)
            {
                previous = current;
            }

            current = next;
        }

        // The last held item is never flushed inside the loop, so it is emitted here. Any pending
        // text and the tail gap text come before its own text.
        if (current != null)
        {
            if (pending.Length != 0 && previous != null)
            {
                string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, charWidth, ref position);
                if (tail == LanvoDex.Annotations.Pdf3DAnnotation.b("", 3))
                {
                    pendingLength++;
                }

                current.ᜀ(current.ᜅ() + pendingLength);
                current.ᜀ(string.Concat(pending.ToString(), tail, current.ᜊ()));
            }

            result.Add(current);
        }

        return result;
    }

    /// <summary>
    /// Paragraph runs from the superscript, subscript and main lists are wrapped as sprḜ items
    /// tagged with their SuperscriptStateEnum. Separators come only from the main list, and entries
    /// of other types are skipped. The final sort by positionComparer decides the output order, not
    /// the order in which the items were added here.
    /// </summary>
    private ArrayList CollectItems(bool forceSplit)
    {
        ArrayList items = new ArrayList();
        if (this.hasSuperscript)
        {
            foreach (ColorEntry entry in this.superscripts)
            {
                ParagraphElement paragraph = entry.ᜇ() as ParagraphElement;
                if (paragraph != null)
                {
                    items.Add(new sprḜ(paragraph, forceSplit, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }

            }

        }

        if (this.hasSubscript)
        {
            foreach (ColorEntry entry in this.subscripts)
            {
                ParagraphElement paragraph = entry.ᜇ() as ParagraphElement;
                if (paragraph != null)
                {
                    items.Add(new sprḜ(paragraph, forceSplit, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }

            }

        }

        foreach (ColorEntry entry in this)
        {
            ParagraphElement paragraph = entry.ᜇ() as ParagraphElement;
            if (paragraph != null)
            {
                items.Add(new sprḜ(paragraph, forceSplit, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                sprἎ separator = entry.ᜇ() as sprἎ;
                if (separator != null)
                {
                    items.Add(separator);
                }
            }
        }

        items.Sort(positionComparer);
        return items;
    }


    /// <summary>
    /// Returns the subscript entries followed by the superscript entries; the main runs are not
    /// included.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal RunCollection Children()
    {
        RunCollection children = new RunCollection();
        if (this.hasSubscript)
        {
            foreach (ColorEntry entry in this.subscripts)
            {
                children.ᜄ(entry);
            }

        }

        if (this.hasSuperscript)
        {
            foreach (ColorEntry entry in this.superscripts)
            {
                children.ᜄ(entry);
            }

        }

        return children;
    }

    /// <summary>
    /// Without script runs this is just the base text. Otherwise main, subscript and superscript
    /// runs are gathered into one list and passed to sprẰ.ᜁ. Their Text() values are joined in the
    /// list's resulting order, with a trailing string from Pdf3DAnnotation.b added at the end.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override string Text()
    {
        if (!this.hasSubscript && !this.hasSuperscript)
        {
            return base.Text();
        }

        ArrayList parts = new ArrayList();
        for (int j = 0; j < this.ᜍ(); j++)
        {
            parts.Add(base.ᜀ(j));
        }

        if (this.hasSubscript)
        {
            for (int k = 0; k < this.subscripts.ᜍ(); k++)
            {
                parts.Add(this.subscripts.ᜀ(k));
            }
        }

        if (this.hasSuperscript)
        {
            for (int i = 0; i < this.superscripts.ᜍ(); i++)
            {
                parts.Add(this.superscripts.ᜀ(i));
            }
        }

        sprẰ.ᜁ(parts);
        StringBuilder builder = new StringBuilder();
        for (int l = 0; l < parts.Count; l++)
        {
            builder.Append(((LayoutVisitor)parts[l]).Text());
        }

        builder.Append(LanvoDex.Annotations.Pdf3DAnnotation.b("", 11));
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF LayoutBounds()
    {
        return base.ᜃ();
    }

    /// <summary>
    /// The computed style is cached until the next successful Merge resets it to Undefined.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.DetermineStyle();
        }

        return this.style;
    }

    /// <summary>
    /// When ᜍ() returns 0, the location comes from the first subscript run, or else from the first
    /// superscript run. If neither list is in use, it throws InvalidOperationException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Location()
    {
        PointF pointF;
        if (this.ᜍ() == 0)
        {
            if (this.hasSubscript)
            {
                pointF = this.subscripts.ᜀ(0).Location();
            }
            else if (this.hasSuperscript)
            {
                pointF = this.superscripts.ᜀ(0).Location();
            }
            else
            {
                throw new InvalidOperationException("Container is empty.");
            }
        }
        else
        {
            pointF = base.Location();
        }

        return pointF;
    }

    /// <summary>
    /// Turns the target point into an offset from the current base location: from (10,20) to
    /// (15,18) the offset is (5,-2). That same offset is passed to the main runs and both script
    /// lists, and added to the cached bounds, so everything moves together without calling
    /// UpdateBounds.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void Location(PointF value)
    {
        float x = value.X;
        PointF point = base.Location();
        float num = x - point.X;
        float y = value.Y;
        PointF point2 = base.Location();
        PointF pointF = new PointF(num, y - point2.Y);
        this.ᜁ(pointF);
        if (this.hasSubscript)
        {
            this.subscripts.ᜁ(pointF);
        }

        if (this.hasSuperscript)
        {
            this.superscripts.ᜁ(pointF);
        }

        this.bounds.X += pointF.X;
        this.bounds.Y += pointF.Y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSubscript()
    {
        return this.hasSubscript;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSuperscript()
    {
        return this.hasSuperscript;
    }

    /// <summary>
    /// Sets the dominant-style threshold and the comparer before any instance can call
    /// DetermineStyle or CollectItems.
    /// </summary>
    static ScriptedText()
    {
        dominantStyleRatio = 0.7f;
        positionComparer = sprḜ.ᜀ();
    }
}
