/*
 * Groups layout elements into a run that holds a main element list plus two optional extra lists:
 * words in ᜆ are tagged Superscript and words in ohs are tagged Subscript when segments are built.
 * Constructors and TryAppend fill the main list, while AddToPrimary and AddToSecondary fill the
 * extra lists. Each of these add paths calls UpdateBounds, so the cached rectangle oht covers all
 * three lists. FontStyle derives a dominant style from character counts and caches it in ohu,
 * which constructors and TryAppend reset to Undefined. BuildRuns sorts words and leaves into one
 * sequence and merges neighbouring segments into text runs with computed spacing.
 */
using System;
using System.Collections;
using System.Text;

internal partial class TextRun : ElementList
{
    /// <summary>
    /// Copies each element of A_0 by index into the main list and recomputes bounds after each one;
    /// with an empty A_0, UpdateBounds never runs and oht keeps its default value.
    /// </summary>
    internal TextRun(ElementList A_0)
    {
        for (int i = 0; i < A_0.ᜍ(); i++)
        {
            ((IElementContainer)this).ᜀ(A_0.ᜀ(i));
            this.UpdateBounds();
        }
        // Undefined marks the cached style as stale, so the next FontStyle call recomputes it.
        this.ohu = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Takes each wrapper's element into the main list, then calls ᜆ() on that wrapper before
    /// refreshing bounds.
    /// </summary>
    internal TextRun(sprₘ A_0)
    {
        foreach (IElementWrapper wrapper in A_0)
        {
            ((IElementContainer)this).ᜀ(wrapper.ᜇ());
            wrapper.ᜆ();
            this.UpdateBounds();
        }
        this.ohu = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextRun(ArrayList A_0)
    : base(A_0)
    {
        this.UpdateBounds();
        this.ohu = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextRun(WordElement A_0)
    : base((LayoutElement)A_0)
    {
        this.UpdateBounds();
        this.ohu = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main list first, then each extra list that has been used, passing each list's
    /// bounds to avf.ᜀ with a different avf value per list.
    /// </summary>
    internal override void Render(DrawContext A_0)
    {
        base.Render(A_0);
        avf.ᜀ(A_0, this.Bounds(), avf.ntg);
        if (this.ohr)
        {
            ((LayoutElement)this.ohs).Render(A_0);
            avf.ᜀ(A_0, this.ohs.Bounds(), avf.ᜁ);
        }
        if (this.ohq)
        {
            ((LayoutElement)this.ᜆ).Render(A_0);
            avf.ᜀ(A_0, this.ᜆ.Bounds(), avf.ᜂ);
        }
    }

    /// <summary>
    /// Returns false only when A_0 is none of WordElement, TextLeaf, TextRun, ElementList or
    /// ChildList, and in that case the bounds and cached style are left untouched.
    /// </summary>
    internal override bool TryAppend(LayoutElement A_0)
    {
        bool result = true;
        if (A_0 is WordElement || A_0 is TextLeaf)
        {
            base.TryAppend(A_0);
        }
        else
        {
            // TextRun is tested before ElementList because a TextRun is itself an ElementList; the
            // generic branch would copy only its main list and lose both extra lists.
            TextRun textRun = A_0 as TextRun;
            if (textRun != null)
            {
                for (int i = 0; i < textRun.ᜍ(); i++)
                {
                    ((IElementContainer)this).ᜀ(textRun.ᜀ(i));
                }
                // Extra lists keep their role: the other run's secondary words go through
                // AddToSecondary and its primary words through AddToPrimary.
                if (textRun.ohr)
                {
                    for (int j = 0; j < textRun.ohs.ᜍ(); j++)
                    {
                        this.AddToSecondary(textRun.ohs.ᜀ(j));
                    }
                }
                if (textRun.ohq)
                {
                    for (int k = 0; k < textRun.ᜆ.ᜍ(); k++)
                    {
                        this.AddToPrimary(textRun.ᜆ.ᜀ(k));
                    }
                }
            }
            else
            {
                ElementList elementList = A_0 as ElementList;
                if (elementList != null)
                {
                    foreach (IElementWrapper wrapper in elementList)
                    {
                        ((IElementContainer)this).ᜀ(wrapper.ᜇ());
                    }
                }
                else
                {
                    ChildList childList = A_0 as ChildList;
                    if (childList == null)
                    {
                        result = false;
                    }
                    else
                    {
                        foreach (IElementWrapper wrapper in childList)
                        {
                            ((IElementContainer)this).ᜀ(wrapper.ᜇ());
                        }
                    }
                }
            }
        }
        if (result)
        {
            this.UpdateBounds();
            this.ohu = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// The flag is set before anything is added, so UpdateBounds, Render and CollectSegments
    /// include this list from now on; nothing in this class clears it again.
    /// </summary>
    internal void AddToPrimary(LayoutElement A_0)
    {
        this.ohq = true;
        if (this.ᜆ == null)
        {
            this.ᜆ = new ElementList();
        }
        if (A_0 is WordElement)
        {
            ((IElementContainer)this.ᜆ).ᜀ(A_0);
        }
        else
        {
            // A TextRun is flattened, so its main, secondary and primary elements all land in this
            // run's primary list. Any other type throws, after the flag and list have already been
            // set.
            if (!(A_0 is TextRun))
            {
                throw new InvalidOperationException("");
            }
            TextRun textRun = (TextRun)A_0;
            for (int i = 0; i < textRun.ᜍ(); i++)
            {
                ((IElementContainer)this.ᜆ).ᜀ(textRun.ᜀ(i));
            }
            if (textRun.ohr)
            {
                for (int j = 0; j < textRun.ohs.ᜍ(); j++)
                {
                    ((IElementContainer)this.ᜆ).ᜀ(textRun.ohs.ᜀ(j));
                }
            }
            if (textRun.ohq)
            {
                for (int k = 0; k < textRun.ᜆ.ᜍ(); k++)
                {
                    ((IElementContainer)this.ᜆ).ᜀ(textRun.ᜆ.ᜀ(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddToPrimary for the secondary list ohs; a TextRun argument is flattened the same
    /// way, with all three of its lists going into ohs.
    /// </summary>
    internal void AddToSecondary(LayoutElement A_0)
    {
        this.ohr = true;
        if (this.ohs == null)
        {
            this.ohs = new ElementList();
        }
        if (A_0 is WordElement)
        {
            ((IElementContainer)this.ohs).ᜀ(A_0);
        }
        else
        {
            if (!(A_0 is TextRun))
            {
                throw new InvalidOperationException("");
            }
            TextRun textRun = (TextRun)A_0;
            for (int i = 0; i < textRun.ᜍ(); i++)
            {
                ((IElementContainer)this.ohs).ᜀ(textRun.ᜀ(i));
            }
            if (textRun.ohr)
            {
                for (int j = 0; j < textRun.ohs.ᜍ(); j++)
                {
                    ((IElementContainer)this.ohs).ᜀ(textRun.ohs.ᜀ(j));
                }
            }
            if (textRun.ohq)
            {
                for (int k = 0; k < textRun.ᜆ.ᜍ(); k++)
                {
                    ((IElementContainer)this.ohs).ᜀ(textRun.ᜆ.ᜀ(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Refreshes the base first, starts oht from GeometryHelper.ᜌ(), then widens it so that it
    /// covers the extra lists.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        this.oht = GeometryHelper.ᜌ();
        // Primary elements can move the top edge up and widen left or right, but they never extend
        // the bottom. Example: oht with Y 10 and Height 20 and an element whose top is 4 gives
        // Height 26 and Y 4, so the bottom stays at 30.
        if (this.ohq)
        {
            for (int i = 0; i < this.ᜆ.ᜍ(); i++)
            {
                if (this.oht.Top > this.ᜆ.ᜀ(i).Bounds().Top)
                {
                    this.oht.Height += this.oht.Top - this.ᜆ.ᜀ(i).Bounds().Top;
                    this.oht.Y = this.ᜆ.ᜀ(i).Bounds().Y;
                }
                if (this.oht.Left > this.ᜆ.ᜀ(i).Bounds().Left)
                {
                    // Width grows by the same amount that X moves left, so the right edge stays
                    // where it was.
                    this.oht.Width += this.oht.Left - this.ᜆ.ᜀ(i).Bounds().Left;
                    this.oht.X = this.ᜆ.ᜀ(i).Bounds().X;
                }
                if (this.oht.Right < this.ᜆ.ᜀ(i).Bounds().Right)
                {
                    this.oht.Width += this.ᜆ.ᜀ(i).Bounds().Right - this.oht.Right;
                }
            }
        }
        // Secondary elements extend only the bottom edge, plus left and right, and never the top.
        // For example, a bottom of 30 and an element bottom of 36 raise Height by 6.
        if (this.ohr)
        {
            for (int j = 0; j < this.ohs.ᜍ(); j++)
            {
                if (this.oht.Bottom < this.ohs.ᜀ(j).Bounds().Bottom)
                {
                    this.oht.Height += this.ohs.ᜀ(j).Bounds().Bottom - this.oht.Bottom;
                }
                if (this.oht.Left > this.ohs.ᜀ(j).Bounds().Left)
                {
                    this.oht.Width += this.oht.Left - this.ohs.ᜀ(j).Bounds().Left;
                    this.oht.X = this.ohs.ᜀ(j).Bounds().X;
                }
                if (this.oht.Right < this.ohs.ᜀ(j).Bounds().Right)
                {
                    this.oht.Width += this.ohs.ᜀ(j).Bounds().Right - this.oht.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each style by character count: every element adds its text length to each style flag
    /// it carries, so an element that is both bold and italic counts toward both.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] array = new float[3];
        int length = 0;
        for (int num = 0; num < this.ᜍ(); num++)
        {
            if ((base.ᜀ(num).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                array[0] += (float)base.ᜀ(num).Text().Length;
            }
            if ((base.ᜀ(num).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                array[1] += (float)base.ᜀ(num).Text().Length;
            }
            if ((base.ᜀ(num).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                array[2] += (float)base.ᜀ(num).Text().Length;
            }
            length += base.ᜀ(num).Text().Length;
        }
        // Totals become fractions of all characters. If the run has no characters, 0/0 gives NaN,
        // which fails every comparison below, so the style ends up Mixed.
        for (int i = 0; i < 3; i++)
        {
            array[i] /= (float)length;
        }
        bool flag = false;
        // A style is kept only when its share is above ᜊ (0.7). With 10 characters, 8 bold gives
        // 0.8 and sets Bold, while 6 bold and 4 italic set nothing and yield Mixed. Several styles
        // can pass when elements carry combined flags.
        for (int i = 0; i < 3; i++)
        {
            if (array[i] > ᜊ)
            {
                switch (i)
                {
                    case 0:
                        this.ohu |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.ohu |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.ohu |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.ohu = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override System.Drawing.RectangleF Bounds()
    {
        return this.oht;
    }

    /// <summary>
    /// Returns an empty list when ᜠ() is true. Otherwise it walks the sorted segments, collecting
    /// text in a builder until a segment refuses to merge or a TextLeaf appears, and emits the
    /// segment that closes each chain.
    /// </summary>
    internal ArrayList BuildRuns(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList result = new ArrayList();
        if (this.ᜠ())
        {
            return result;
        }
        ArrayList segments = this.CollectSegments(A_0);
        StringBuilder stringBuilder = new StringBuilder(this.ᜍ());
        TextSegment current = null;
        TextSegment previous = null;
        int offset = 0;
        float advance = 0f;
        for (int index = 0; index < segments.Count; index++)
        {
            TextSegment segment = segments[index] as TextSegment;
            if (segment != null)
            {
                // Only the first segment gets leading text, taken from its ᜀ(A_2, A_3, ref
                // advance) and prepended to its own text; advance is then threaded by ref through
                // every later spacing call.
                if (index == 0)
                {
                    string leading = segment.ᜀ(A_2, A_3, ref advance);
                    if (leading.Length > 0)
                    {
                        segment.ᜀ(leading + segment.ᜊ());
                    }
                }
                // The previous segment's text and the gap string enter the builder before the
                // merge test, so on a split the gap ends up trailing that previous segment.
                if (current != null)
                {
                    stringBuilder.Append(current.ᜊ());
                    string gap = segment.ᜀ(current.ᜌ() + current.ᜄ().Width, A_3, ref advance);
                    offset += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // When segment.ᜀ(current) is false the chain ends: current takes the whole
                    // builder text, its ᜅ value is raised by offset (the accumulated gap length),
                    // and it is emitted. Segments that merge are never emitted on their own; their
                    // text travels in the builder to the segment that closes the chain.
                    if (!segment.ᜀ((object)current))
                    {
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜅ() + offset);
                        stringBuilder.Length = 0;
                        offset = 0;
                        if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                TextLeaf leaf = segments[index] as TextLeaf;
                if (leaf != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.ᜊ());
                        // Spaces are inserted only in the default recognition mode, sized by the
                        // horizontal distance divided by current.ᜆ().
                        if (A_1 == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // 0.6000000238418579 is 0.6f widened to double.
                            double ratio = (leaf.Bounds().Right - current.ᜋ().Right) / current.ᜆ();
                            if (ratio > 0.6000000238418579)
                            {
                                int whole = (int)Math.Floor(ratio);
                                // Rounds up only when the fractional part exceeds 0.6. A ratio of
                                // 2.7 gives 3 spaces, 2.5 gives 2, 0.65 gives 1, and anything up
                                // to 0.6 gives none.
                                int count = (ratio - whole > 0.6000000238418579) ? whole + 1 : whole;
                                for (int j = 0; j < count; j++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜅ() + offset);
                        if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        result.Add(current);
                    }
                    // A leaf breaks every chain: the pending segment is flushed, the leaf is
                    // emitted unchanged, and all state resets so the next segment starts fresh.
                    previous = null;
                    current = null;
                    result.Add(leaf);
                    stringBuilder.Length = 0;
                    offset = 0;
                }
            }
            // After a leaf, segment is null here, so current becomes null as well.
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }
        // The last segment is always emitted. When text is still pending, it is prefixed with the
        // builder contents and a tail string computed by previous, and offset counts one extra
        // position when that tail is empty.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, A_3, ref advance);
                if (tail == "")
                {
                    offset++;
                }
                current.ᜀ(current.ᜅ() + offset);
                current.ᜀ(stringBuilder.ToString() + tail + current.ᜊ());
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Primary words become Superscript segments, secondary words become Subscript, main-list words
    /// become Regular, and TextLeaf items pass through unchanged; any other element type is
    /// dropped.
    /// </summary>
    private ArrayList CollectSegments(bool A_0)
    {
        ArrayList arrayList = new ArrayList();
        if (this.ohq)
        {
            foreach (IElementWrapper wrapper in this.ᜆ)
            {
                WordElement word = wrapper.ᜇ() as WordElement;
                if (word != null)
                {
                    arrayList.Add(new TextSegment(word, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.ohr)
        {
            foreach (IElementWrapper wrapper in this.ohs)
            {
                WordElement word = wrapper.ᜇ() as WordElement;
                if (word != null)
                {
                    arrayList.Add(new TextSegment(word, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IElementWrapper wrapper in this)
        {
            WordElement word = wrapper.ᜇ() as WordElement;
            if (word != null)
            {
                arrayList.Add(new TextSegment(word, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                TextLeaf leaf = wrapper.ᜇ() as TextLeaf;
                if (leaf != null)
                {
                    arrayList.Add(leaf);
                }
            }
        }
        // Sorting with the static comparer ᜋ makes the output order independent of which list an
        // item came from.
        arrayList.Sort(ᜋ);
        return arrayList;
    }

    /// <summary>
    /// Returns only the extra lists' wrappers, secondary first and then primary; main-list elements
    /// are not included.
    /// </summary>
    internal sprₘ Elements()
    {
        sprₘ result = new sprₘ();
        if (this.ohr)
        {
            foreach (IElementWrapper wrapper in this.ohs)
            {
                result.ᜄ(wrapper);
            }
        }
        if (this.ohq)
        {
            foreach (IElementWrapper wrapper in this.ᜆ)
            {
                result.ᜄ(wrapper);
            }
        }
        return result;
    }

    /// <summary>
    /// Without extra lists this is just the base text. Otherwise all three lists are combined,
    /// passed to spr᳚.ᜁ, concatenated, and marked with a trailing "...".
    /// </summary>
    internal override string Text()
    {
        string result;
        if (!(this.ohr | this.ohq))
        {
            result = base.Text();
        }
        else
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < this.ᜍ(); i++)
            {
                arrayList.Add(base.ᜀ(i));
            }
            if (this.ohr)
            {
                for (int j = 0; j < this.ohs.ᜍ(); j++)
                {
                    arrayList.Add(this.ohs.ᜀ(j));
                }
            }
            if (this.ohq)
            {
                for (int k = 0; k < this.ᜆ.ᜍ(); k++)
                {
                    arrayList.Add(this.ᜆ.ᜀ(k));
                }
            }
            spr᳚.ᜁ(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int n = 0; n < arrayList.Count; n++)
            {
                stringBuilder.Append(((LayoutElement)arrayList[n]).Text());
            }
            stringBuilder.Append("...");
            result = stringBuilder.ToString();
        }
        return result;
    }

    /// <summary>
    /// Returns base.ᜃ() rather than the cached oht that Bounds returns.
    /// </summary>
    internal System.Drawing.RectangleF LayoutBounds()
    {
        return base.ᜃ();
    }

    /// <summary>
    /// Computes the style only on first use after a reset; later calls return the cached ohu.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
    {
        if (this.ohu == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return this.ohu;
    }

    /// <summary>
    /// Prefers the main list's origin, then the first secondary element, then the first primary
    /// element, and throws when the main list is empty and neither extra list was ever added to.
    /// </summary>
    internal override System.Drawing.PointF Origin()
    {
        System.Drawing.PointF result;
        if (this.ᜍ() != 0)
        {
            result = base.Origin();
        }
        else if (this.ohr)
        {
            result = this.ohs.ᜀ(0).Origin();
        }
        else
        {
            if (!this.ohq)
            {
                throw new InvalidOperationException("");
            }
            result = this.ᜆ.ᜀ(0).Origin();
        }
        return result;
    }

    /// <summary>
    /// One delta, measured from base.Origin() to A_0, shifts all three lists. oht is translated by
    /// the same delta instead of being recomputed, which holds because every member moves equally.
    /// </summary>
    internal override void SetOrigin(System.Drawing.PointF A_0)
    {
        System.Drawing.PointF point = new System.Drawing.PointF(A_0.X - base.Origin().X, A_0.Y - base.Origin().Y);
        this.ᜁ(point);
        if (this.ohr)
        {
            this.ohs.ᜁ(point);
        }
        if (this.ohq)
        {
            this.ᜆ.ᜁ(point);
        }
        this.oht.X += point.X;
        this.oht.Y += point.Y;
    }

    /// <summary>
    /// True once AddToSecondary has run, including when it ran through TryAppend.
    /// </summary>
    internal bool HasSecondary()
    {
        return this.ohr;
    }

    internal bool HasPrimary()
    {
        return this.ohq;
    }

    /// <summary>
    /// ᜊ is the share threshold used by ComputeFontStyle, and ᜋ is the comparer CollectSegments
    /// sorts with.
    /// </summary>
    static TextRun()
    {
        ᜊ = 0.7f;
        ᜋ = TextSegment.ᜀ();
    }
}
