/*
 * Holds a block of text and break elements plus two optional side lists: one filled by
 * AppendElement and tagged Superscript, and one filled by AppendSecondaryElement and tagged
 * Subscript. Every constructor and every Add or append recomputes the cached bounds, which start
 * from the main items and are widened by the side lists. Style is computed lazily from character
 * counts and cached. Each constructor and each successful Add reset the cache to Undefined.
 * BuildTextParts sorts all parts together and merges neighbouring parts into text parts, with
 * break elements between them, for output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class StyledTextBlock : ElementList
{
    internal StyledTextBlock(ElementList A_0)
    {
        // Copies items one at a time through Add, so nested blocks and lists are flattened the
        // same way as in any other insert.
        int a;
        for (a = 0; a < A_0.TotalItemCount(); a++)
        {
            Add(A_0.__n5feceb66ffc86f38d952786c(a));
            this.UpdateBounds();
        }
        this.amlo = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal StyledTextBlock(ElementCollection A_0)
    {
        foreach (IElementHolder current in A_0)
        {
            // Takes the element out of each holder and then calls mxz on that holder before the
            // bounds are refreshed.
            Add(current.myd());
            current.mxz();
            this.UpdateBounds();
        }

        // Every constructor resets the cached style, so the first Style call recomputes it from
        // the copied items.
        this.amlo = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal StyledTextBlock(ArrayList A_0) : base(A_0)
    {
        this.UpdateBounds();
        this.amlo = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal StyledTextBlock(TextElement A_0) : base((ElementBase2)A_0)
    {
        this.UpdateBounds();
        this.amlo = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override void __n5feceb66ffc86f38d952786c(RenderContext A_0)
    {
        // Draws the main items, then outlines the whole widened rectangle. Each side list is drawn
        // and outlined with its own RenderUtil value, so the three areas can be told apart.
        base.klb(A_0);
        RenderUtil.akxd(A_0, this.Bounds2(), RenderUtil.akwx);
        if (this.amlk)
        {
            this.amlm.__n5feceb66ffc86f38d952786c(A_0);
            RenderUtil.akxd(A_0, this.amlm.Bounds2(), RenderUtil.akwy);
        }

        if (this.amlj)
        {
            this.amll.__n5feceb66ffc86f38d952786c(A_0);
            RenderUtil.akxd(A_0, this.amll.Bounds2(), RenderUtil.akwz);
        }
    }

    internal override bool Add(ElementBase2 A_0)
    {
        bool flag = true;
        // Text and break elements are stored directly. The other accepted types are unpacked
        // recursively so the block never holds nested containers.
        if (A_0 is TextElement || A_0 is BreakElement)
        {
            base.Add(A_0);
        }
        else
        {
            // This case must come before the ElementList case because StyledTextBlock is itself an
            // ElementList. The generic branch would only enumerate main items and would not visit
            // the side lists.
            StyledTextBlock block = A_0 as StyledTextBlock;
            if (block != null)
            {
                // Main items go through Add again, while each side list is moved into the matching
                // side list of this block, so superscripts stay superscripts.
                for (int i = 0; i < block.TotalItemCount(); i++)
                    this.Add(block.__n5feceb66ffc86f38d952786c(i));
                if (block.amlk)
                {
                    for (int j = 0; j < block.amlm.TotalItemCount(); j++)
                        this.AppendSecondaryElement(block.amlm.__n5feceb66ffc86f38d952786c(j));
                }

                if (block.amlj)
                {
                    for (int k = 0; k < block.amll.TotalItemCount(); k++)
                        this.AppendElement(block.amll.__n5feceb66ffc86f38d952786c(k));
                }
            }
            else
            {
                ElementList list = A_0 as ElementList;
                if (list != null)
                {
                    foreach (IElementHolder current in list)
                        this.Add(current.myd());
                }
                else
                {
                    ElementSequence sequence = A_0 as ElementSequence;
                    if (sequence != null)
                    {
                        foreach (IElementHolder current in sequence)
                            this.Add(current.myd());
                    }
                    else
                    {
                        // Unsupported element types are rejected: false is returned and neither
                        // the bounds nor the style cache change.
                        flag = false;
                    }
                }
            }
        }

        if (flag)
        {
            this.UpdateBounds();
            this.amlo = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        return flag;
    }

    internal void AppendElement(ElementBase2 A_0)
    {
        // The flag and the lazily created list are set together, which lets UpdateBounds and the
        // other readers treat the flag as proof that the list exists.
        this.amlj = true;
        if (this.amll == null)
            this.amll = new ElementList();
        if (A_0 is TextElement)
        {
            this.amll.Add(A_0);
        }
        else if (A_0 is StyledTextBlock)
        {
            StyledTextBlock block = (StyledTextBlock)A_0;
            for (int i = 0; i < block.TotalItemCount(); i++)
                this.amll.Add(block.__n5feceb66ffc86f38d952786c(i));
            if (block.amlk)
            {
                for (int j = 0; j < block.amlm.TotalItemCount(); j++)
                    this.amll.Add(block.amlm.__n5feceb66ffc86f38d952786c(j));
            }

            if (block.amlj)
            {
                for (int k = 0; k < block.amll.TotalItemCount(); k++)
                    this.amll.Add(block.amll.__n5feceb66ffc86f38d952786c(k));
            }
        }
        else
        {
            // Break elements and every type other than text or a block are refused here, unlike
            // Add.
            throw new InvalidOperationException();
        }

        // The style cache is not reset here because ComputeStyle reads only main items.
        this.UpdateBounds();
    }

    internal void AppendSecondaryElement(ElementBase2 A_0)
    {
        // Mirrors AppendElement for the other side list. A nested block contributes all three of
        // its lists.
        this.amlk = true;
        if (this.amlm == null)
            this.amlm = new ElementList();
        if (A_0 is TextElement)
        {
            this.amlm.Add(A_0);
        }
        else if (A_0 is StyledTextBlock)
        {
            StyledTextBlock block = (StyledTextBlock)A_0;
            for (int i = 0; i < block.TotalItemCount(); i++)
                this.amlm.Add(block.__n5feceb66ffc86f38d952786c(i));
            if (block.amlk)
            {
                for (int j = 0; j < block.amlm.TotalItemCount(); j++)
                    this.amlm.Add(block.amlm.__n5feceb66ffc86f38d952786c(j));
            }

            if (block.amlj)
            {
                for (int k = 0; k < block.amll.TotalItemCount(); k++)
                    this.amlm.Add(block.amll.__n5feceb66ffc86f38d952786c(k));
            }
        }
        else
        {
            throw new InvalidOperationException();
        }

        this.UpdateBounds();
    }

    private void UpdateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        // The widened rectangle is rebuilt from scratch on each call, so removing side content and
        // calling this again shrinks it.
        this.amln = RectangleFactory.aqwr();
        // Entries in the superscript list may only push the top edge up and the left and right
        // edges out, never the bottom. For example, a rectangle at Y=100 with Height=20 and an
        // entry whose top is 92 becomes Y=92 with Height=28.
        if (this.amlj)
        {
            for (int i = 0; i < this.amll.TotalItemCount(); i++)
            {
                RectangleF bounds = this.amll.__n5feceb66ffc86f38d952786c(i).Bounds2();
                if (this.amln.Top > bounds.Top)
                {
                    this.amln.Height += this.amln.Top - bounds.Top;
                    this.amln.Y = bounds.Y;
                }

                if (this.amln.Left > bounds.Left)
                {
                    this.amln.Width += this.amln.Left - bounds.Left;
                    this.amln.X = bounds.X;
                }

                if (this.amln.Right < bounds.Right)
                    this.amln.Width += bounds.Right - this.amln.Right;
            }
        }

        // Entries in the subscript list may only push the bottom edge down and the sides out. For
        // example, a bottom of 120 against an entry bottom of 126 adds 6 to Height, and Y is left
        // unchanged.
        if (this.amlk)
        {
            for (int j = 0; j < this.amlm.TotalItemCount(); j++)
            {
                RectangleF bounds = this.amlm.__n5feceb66ffc86f38d952786c(j).Bounds2();
                if (this.amln.Bottom < bounds.Bottom)
                    this.amln.Height += bounds.Bottom - this.amln.Bottom;

                if (this.amln.Left > bounds.Left)
                {
                    this.amln.Width += this.amln.Left - bounds.Left;
                    this.amln.X = bounds.X;
                }

                if (this.amln.Right < bounds.Right)
                    this.amln.Width += bounds.Right - this.amln.Right;
            }
        }
    }

    private void ComputeStyle()
    {
        // The slots count characters carrying Regular, Bold and Italic in that order. One item can
        // count toward several slots because each flag is tested separately.
        float[] numArray = new float[3];
        int total = 0;
        for (int i = 0; i < this.TotalItemCount(); i++)
        {
            if ((base.__n5feceb66ffc86f38d952786c(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
                numArray[0] += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
            if ((base.__n5feceb66ffc86f38d952786c(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
                numArray[1] += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
            if ((base.__n5feceb66ffc86f38d952786c(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
                numArray[2] += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
            total += base.__n5feceb66ffc86f38d952786c(i).Text().Length;
        }

        // The slots become fractions of all characters. With no text, total is zero, every
        // fraction becomes NaN, no comparison passes, and the result is Mixed.
        for (int i = 0; i < 3; i++)
            numArray[i] /= total;

        bool flag = false;
        for (int j = 0; j < 3; j++)
        {
            // A style is adopted only if it covers more than the static threshold of 0.7. For
            // example, 8 bold characters out of 10 gives 0.8, so Bold is set, while the 2 regular
            // characters give 0.2 and Regular is not set.
            if (!(numArray[j] > StyledTextBlock.amlp))
                continue;
            switch (j)
            {
                case 0:
                    this.amlo |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    flag = true;
                    break;
                case 1:
                    this.amlo |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    flag = true;
                    break;
                case 2:
                    this.amlo |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    flag = true;
                    break;
            }
        }

        // If no single flag dominates, Mixed replaces whatever was accumulated.
        if (!flag)
            this.amlo = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override RectangleF Bounds2()
    {
        // Returns the rectangle widened by the side lists, unlike LayoutBounds, which returns the
        // base bounds.
        return this.amln;
    }

    internal ArrayList BuildTextParts(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList result = new ArrayList();
        // When klo reports true, no parts are built and the empty list is returned.
        if (this.klo())
            return result;

        ArrayList parts = this.CollectParts(A_0);
        StringBuilder stringBuilder = new StringBuilder(this.TotalItemCount());
        TextPart current = null;
        TextPart previous = null;
        int added = 0;
        float offset = 0f;
        for (int h = 0; h < parts.Count; h++)
        {
            TextPart part = parts[h] as TextPart;
            if (part != null)
            {
                // Only the first part receives leading text, computed from A_2 and A_3. The
                // running offset is shared by reference with every later gap computation.
                if (h == 0)
                {
                    string leading = part.prt(A_2, A_3, ref offset);
                    if (leading.Length > 0)
                        part.prt(string.Concat(leading, part.prw()));
                }

                // Text accumulates across consecutive parts. When the new part is not accepted as
                // a continuation of current, current is emitted carrying the builder's text and
                // the gap before the new part, and its value read by prv grows by the number of
                // inserted gap characters.
                if (current != null)
                {
                    stringBuilder.Append(current.prw());
                    string gap = part.prt(current.pry() + current.psd().Width, A_3, ref offset);
                    added += gap.Length;
                    if (gap.Length > 0)
                        stringBuilder.Append(gap);
                    if (!part.prt((object)current))
                    {
                        current.prt(stringBuilder.ToString());
                        current.prt(current.prv() + added);
                        stringBuilder.Length = 0;
                        added = 0;
                        // Superscript and subscript parts take a value from the following part
                        // before they are emitted.
                        if (current.prz() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            current.prt(part.pru());
                        result.Add(current);
                    }
                }
            }
            else
            {
                BreakElement lineBreak = parts[h] as BreakElement;
                if (lineBreak != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.prw());
                        // Trailing spaces up to the break are added only in the default
                        // recognition mode.
                        if (A_1 == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = lineBreak.Bounds2().Right - current.psd().Right;
                            float charWidth = current.psh();
                            // The gap to the break, measured in character widths, decides the
                            // space count. For example, 25 over a width of 10 gives 2.5, which
                            // yields 2 spaces because the fraction 0.5 is not above 0.6, while 2.7
                            // yields 3 spaces. A ratio of 0.6 or less yields none.
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int v = 0; v < count; v++)
                                    padding.Append(' ');
                            }

                            stringBuilder.Append(padding.ToString());
                        }

                        current.prt(stringBuilder.ToString());
                        current.prt(current.prv() + added);
                        if (current.prz() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            current.prt(part.pru());
                        result.Add(current);
                    }

                    // A break ends the current run: pending text is flushed, the break is emitted
                    // itself, and the merge state is cleared.
                    previous = null;
                    current = null;
                    result.Add(lineBreak);
                    stringBuilder.Length = 0;
                    added = 0;
                }
            }

            if (current != null)
                previous = current;
            // For a break element, part is null, so current becomes null and the next text part
            // starts a new run. The previous variable keeps the last non-null run.
            current = part;
        }

        if (current == null)
            return result;

        // The final run is not emitted inside the loop. Any text still buffered is prepended to
        // the last part, with a gap computed from previous.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string gap = previous.prt(current.pry() + current.psg().Width, A_3, ref offset);
            if (gap == LanvoDex.Actions.PdfNamedAction.b("", 10))
                added++;
            current.prt(current.prv() + added);
            current.prt(string.Concat(stringBuilder.ToString(), gap, current.prw()));
        }

        result.Add(current);
        return result;
    }

    private ArrayList CollectParts(bool A_0)
    {
        ArrayList arrayList = new ArrayList();
        // Side-list parts are tagged by their origin. Afterwards, all parts are ordered together
        // by the comparer from the static constructor, so insertion order here does not decide the
        // output order.
        if (this.amlj)
        {
            foreach (IElementHolder current in this.amll)
            {
                TextElement text = current.myd() as TextElement;
                if (text != null)
                    arrayList.Add(new TextPart(text, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
            }
        }

        if (this.amlk)
        {
            foreach (IElementHolder current in this.amlm)
            {
                TextElement text = current.myd() as TextElement;
                if (text != null)
                    arrayList.Add(new TextPart(text, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
            }
        }

        foreach (IElementHolder current in this)
        {
            TextElement text = current.myd() as TextElement;
            if (text != null)
            {
                arrayList.Add(new TextPart(text, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                BreakElement lineBreak = current.myd() as BreakElement;
                // Only text and break elements are kept. Any other element in the main list is
                // skipped.
                if (lineBreak != null)
                    arrayList.Add(lineBreak);
            }
        }

        arrayList.Sort(StyledTextBlock.amlq);
        return arrayList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementCollection Elements()
    {
        // Returns only the side-list holders, subscript list first, and never the main items.
        var result = new ElementCollection();
        if (this.amlk)
        {
            foreach (IElementHolder current in this.amlm)
                result.Add(current);
        }

        if (this.amlj)
        {
            foreach (IElementHolder current in this.amll)
                result.Add(current);
        }

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string Text()
    {
        // With no side lists, the base text is used unchanged. Otherwise all three lists are
        // merged and passed to ElementUtil.afdg before being concatenated, and a CRLF is appended.
        if ((this.amlk ? 1 : 0) + (this.amlj ? 1 : 0) != 0)
        {
            var arrayList = new ArrayList();
            for (int i = 0; i < this.TotalItemCount(); i++)
                arrayList.Add(base.__n5feceb66ffc86f38d952786c(i));
            if (this.amlk)
            {
                for (int i = 0; i < this.amlm.TotalItemCount(); i++)
                    arrayList.Add(this.amlm.__n5feceb66ffc86f38d952786c(i));
            }

            if (this.amlj)
            {
                for (int i = 0; i < this.amll.TotalItemCount(); i++)
                    arrayList.Add(this.amll.__n5feceb66ffc86f38d952786c(i));
            }

            ElementUtil.afdg(arrayList);
            var stringBuilder = new StringBuilder();
            for (int i = 0; i < arrayList.Count; i++)
                stringBuilder.Append(((ElementBase2)arrayList[i]).Text());
            stringBuilder.Append("\r\n");
            return stringBuilder.ToString();
        }

        return base.Text();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF LayoutBounds()
    {
        // These are the base bounds, which exclude the widening done by UpdateBounds.
        return this.Bounds();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        // Undefined marks a stale cache. Every constructor and every successful Add set it, so the
        // computation runs once per change.
        if (this.amlo == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            this.ComputeStyle();
        return this.amlo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PointF Origin()
    {
        // The origin prefers the main items, then the first subscript entry, then the first
        // superscript entry. A block with no items in any list throws.
        if (this.TotalItemCount() != 0)
            return base.Location();
        if (this.amlk)
            return this.amlm.__n5feceb66ffc86f38d952786c(0).Location();
        if (this.amlj)
            return this.amll.__n5feceb66ffc86f38d952786c(0).Location();
        throw new InvalidOperationException();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(PointF A_0)
    {
        // Moves the block so that the base location lands on A_0. The same delta is applied to
        // both side lists and to the cached rectangle, so no bounds recompute is needed. For
        // example, a location of (10,20) and a target of (15,18) shift everything by (5,-2).
        PointF a = new PointF(A_0.X - base.Location().X, A_0.Y - base.Location().Y);
        this.Translate(a);
        if (this.amlk)
            this.amlm.Translate(a);
        if (this.amlj)
            this.amll.Translate(a);
        this.amln.X = this.amln.X + a.X;
        this.amln.Y = this.amln.Y + a.Y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasRuns()
    {
        // Reports whether AppendSecondaryElement has populated the subscript list.
        return this.amlk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasChildren()
    {
        // Reports whether AppendElement has populated the superscript list.
        return this.amlj;
    }

    static StyledTextBlock()
    {
        // This is the share of characters a style must exceed to count as the block's style, and
        // the comparer that CollectParts uses to order parts.
        StyledTextBlock.amlp = 0.7f;
        StyledTextBlock.amlq = TextPart.prt();
    }
}
