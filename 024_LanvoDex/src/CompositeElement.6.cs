/*
 * Groups page elements into one composite that holds a main list plus two optional side lists of
 * children, called primary and secondary, and keeps a cached bounding rectangle and a lazily
 * computed font style for the whole group. Adding elements flattens nested composites, lists and
 * groups into these three lists. After each change the bounds are recomputed and the cached font
 * style is reset. Text is rebuilt by sorting all children together, or by walking sorted spans
 * that carry superscript, subscript or regular state and inserting gap strings between neighbours
 * and spaces before images.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class CompositeElement : ElementList
{
    internal CompositeElement(ElementList elements)
    {
        // Each element read at index i goes through Add, so nested composites and lists are
        // flattened. The bounds are recomputed on every pass rather than once at the end.
        int i = 0;
        while (i < elements.wdo())
        {
            // Add's false result for an unsupported element type is ignored here, so such an
            // element is silently dropped.
            Add(elements.__n5feceb66ffc86f38d952786c(i));
            this.UpdateBounds();
            i++;
        }
        // Undefined marks the font style as not yet computed; GetFontStyle computes it on first
        // request.
        fontStyle = FontStyle.Undefined;
    }

    internal CompositeElement(ElementCollection elements)
    {
        // Each item is unwrapped with mto() before Add, and mtk() is called on the item only after
        // it has been added.
        foreach (IElement element in elements)
        {
            Add(element.mto());
            element.mtk();
            this.UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the list as given, so nothing is flattened on this path; only the
    /// bounds are derived from it.
    /// </summary>
    internal CompositeElement(ArrayList elements) : base(elements)
    {
        this.UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal CompositeElement(TextRun run) : base(run)
    {
        this.UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Visits the main elements first through the base call, then writes this composite's own
    /// bounds. After that come the secondary and then the primary children, each followed by its
    /// own bounds with a different ElementWriter constant. Changing this order changes what the
    /// visitor receives.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(IElementVisitor visitor)
    {
        base.kjo(visitor);
        ElementWriter.ajap(visitor, GetBounds(), ElementWriter.ajaj);
        if (this.hasSecondary)
        {
            this.secondaryChildren.__n5feceb66ffc86f38d952786c(visitor);
            ElementWriter.ajap(visitor, this.secondaryChildren.GetBounds(), ElementWriter.ajak);
        }
        if (this.hasPrimary)
        {
            this.primaryChildren.__n5feceb66ffc86f38d952786c(visitor);
            ElementWriter.ajap(visitor, this.primaryChildren.GetBounds(), ElementWriter.ajal);
        }
    }

    /// <summary>
    /// Returns false and changes nothing when the element is not a TextRun, ImageElement,
    /// CompositeElement, ElementList or ElementGroup.
    /// </summary>
    internal override bool Add(PageElement2 element)
    {
        bool result = true;
        // Only text runs and images are stored as they are; every other accepted type is taken
        // apart into these.
        if (element is TextRun || element is ImageElement)
        {
            base.Add(element);
        }
        else
        {
            // A nested composite is merged part by part: its main elements go back through Add,
            // its secondary children into this secondary list, and its primary children into this
            // primary list. Each part keeps its role.
            CompositeElement composite = element as CompositeElement;
            if (composite != null)
            {
                for (int i = 0; i < composite.wdo(); i++)
                {
                    Add(composite.__n5feceb66ffc86f38d952786c(i));
                }
                if (composite.hasSecondary)
                {
                    for (int j = 0; j < composite.secondaryChildren.wdo(); j++)
                    {
                        this.AddToSecondary(composite.secondaryChildren.__n5feceb66ffc86f38d952786c(j));
                    }
                }
                if (composite.hasPrimary)
                {
                    for (int k = 0; k < composite.primaryChildren.wdo(); k++)
                    {
                        this.AddToPrimary(composite.primaryChildren.__n5feceb66ffc86f38d952786c(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    // Every item is unwrapped with mto() and passed back through Add, so lists
                    // nested to any depth end up as text runs and images.
                    foreach (IElement item in list)
                    {
                        Add(item.mto());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group == null)
                    {
                        result = false;
                    }
                    else
                    {
                        foreach (IElement item in group)
                        {
                            Add(item.mto());
                        }
                    }
                }
            }
        }
        // Bounds and the cached font style are refreshed only on success, so a rejected element
        // leaves both as they were.
        if (result)
        {
            this.UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Accepts only a TextRun or a CompositeElement and throws for anything else. The flag and the
    /// list are set before that type check, so they stay set even when it throws.
    /// </summary>
    internal void AddToPrimary(PageElement2 element)
    {
        this.hasPrimary = true;
        if (this.primaryChildren == null)
        {
            this.primaryChildren = new ElementList();
        }
        if (element is TextRun)
        {
            this.primaryChildren.Add(element);
        }
        else
        {
            // All three parts of the nested composite, main, secondary and primary, go flat into
            // this primary list, so their separate roles are not kept.
            CompositeElement composite = element as CompositeElement;
            if (composite == null)
            {
                throw new InvalidOperationException("无效操作错误");
            }
            for (int i = 0; i < composite.wdo(); i++)
            {
                this.primaryChildren.Add(composite.__n5feceb66ffc86f38d952786c(i));
            }
            if (composite.hasSecondary)
            {
                for (int j = 0; j < composite.secondaryChildren.wdo(); j++)
                {
                    this.primaryChildren.Add(composite.secondaryChildren.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (composite.hasPrimary)
            {
                for (int k = 0; k < composite.primaryChildren.wdo(); k++)
                {
                    this.primaryChildren.Add(composite.primaryChildren.__n5feceb66ffc86f38d952786c(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Works like AddToPrimary but fills the secondary list: a TextRun is stored as it is, a
    /// composite's three parts are all flattened into it, and any other type throws.
    /// </summary>
    internal void AddToSecondary(PageElement2 element)
    {
        this.hasSecondary = true;
        if (this.secondaryChildren == null)
        {
            this.secondaryChildren = new ElementList();
        }
        if (element is TextRun)
        {
            this.secondaryChildren.Add(element);
        }
        else
        {
            CompositeElement composite = element as CompositeElement;
            if (composite == null)
            {
                throw new InvalidOperationException("无效操作错误");
            }
            for (int i = 0; i < composite.wdo(); i++)
            {
                this.secondaryChildren.Add(composite.__n5feceb66ffc86f38d952786c(i));
            }
            if (composite.hasSecondary)
            {
                for (int j = 0; j < composite.secondaryChildren.wdo(); j++)
                {
                    this.secondaryChildren.Add(composite.secondaryChildren.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (composite.hasPrimary)
            {
                for (int k = 0; k < composite.primaryChildren.wdo(); k++)
                {
                    this.secondaryChildren.Add(composite.primaryChildren.__n5feceb66ffc86f38d952786c(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// The base call runs first. The rectangle from RectangleFactory.aopo() is then widened by each
    /// side child.
    /// </summary>
    private void UpdateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        this.bounds = RectangleFactory.aopo();
        // Primary children may move the top edge up and widen left or right, but they never change
        // the bottom. For example, bounds with Top 100 and a child with Top 90 grow Height by 10
        // and set Y to 90, so the bottom stays where it was.
        if (this.hasPrimary)
        {
            for (int i = 0; i < this.primaryChildren.wdo(); i++)
            {
                RectangleF elementBounds = this.primaryChildren.__n5feceb66ffc86f38d952786c(i).GetBounds();
                if (this.bounds.Top > elementBounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - elementBounds.Top;
                    this.bounds.Y = elementBounds.Y;
                }
                if (this.bounds.Left > elementBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - elementBounds.Left;
                    this.bounds.X = elementBounds.X;
                }
                if (this.bounds.Right < elementBounds.Right)
                {
                    this.bounds.Width += elementBounds.Right - this.bounds.Right;
                }
            }
        }
        // Secondary children may push the bottom edge down and widen left or right, but they never
        // move the top edge.
        if (this.hasSecondary)
        {
            for (int j = 0; j < this.secondaryChildren.wdo(); j++)
            {
                RectangleF elementBounds = this.secondaryChildren.__n5feceb66ffc86f38d952786c(j).GetBounds();
                if (this.bounds.Bottom < elementBounds.Bottom)
                {
                    this.bounds.Height += elementBounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > elementBounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - elementBounds.Left;
                    this.bounds.X = elementBounds.X;
                }
                if (this.bounds.Right < elementBounds.Right)
                {
                    this.bounds.Width += elementBounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Measures each style's share of the main elements' text by character count. A style is set
    /// when its share exceeds scriptThreshold, and Mixed is used when no style does. For example, 8
    /// bold characters out of 10 give 0.8, which is above 0.7, so Bold is set. One element can
    /// count toward several styles.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] single = new float[3];
        int num = 0;
        for (int i = 0; i < this.wdo(); i++)
        {
            PageElement2 element = base.__n5feceb66ffc86f38d952786c(i);
            if ((element.GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                single[0] += element.GetText().Length;
            }
            if ((element.GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                single[1] += element.GetText().Length;
            }
            if ((element.GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                single[2] += element.GetText().Length;
            }
            num += element.GetText().Length;
        }
        // When the total length is zero, each share becomes 0/0, which is NaN in float arithmetic.
        // No comparison below then succeeds, so the result is Mixed.
        for (int j = 0; j < 3; j++)
        {
            single[j] /= num;
        }
        bool flag = false;
        for (int index = 0; index < 3; index++)
        {
            // Styles are ORed into the current fontStyle value. This method is reached from
            // GetFontStyle only while that value is Undefined.
            if (single[index] > scriptThreshold)
            {
                switch (index)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds() => 
        this.bounds;

    /// <summary>
    /// Returns an empty list when kkb() is true. Otherwise it walks the sorted span list while
    /// carrying text forward in builder. A pending span is emitted with the collected text when the
    /// next span's pjo(element) test returns false, or when an image follows. addedLength counts
    /// the characters of inserted gap strings, and that count is added to the emitted span's pjq()
    /// value.
    /// </summary>
    internal ArrayList __n5feceb66ffc86f38d952786c(bool flag, RecognitionMode mode, float startX, float spacing)
    {
        ArrayList list = new ArrayList();
        if (kkb())
        {
            return list;
        }
        ArrayList enumeratorList = this.BuildSpanList(flag);
        StringBuilder builder = new StringBuilder(this.wdo());
        TextSpan element = null;
        TextSpan prePackElement = null;
        int addedLength = 0;
        float position = 0f;
        for (int index = 0; index < enumeratorList.Count; index++)
        {
            TextSpan span = enumeratorList[index] as TextSpan;
            if (span != null)
            {
                // Only the first span gets a leading string, measured from startX. The shared
                // position is passed by ref through every pjo call in this loop.
                if (index == 0)
                {
                    string leading = span.pjo(startX, spacing, ref position);
                    if (leading.Length > 0)
                    {
                        span.pjo(leading + span.pjr());
                    }
                }
                if (element != null)
                {
                    builder.Append(element.pjr());
                    // The gap is measured from the previous span's end, which is its pjt() plus
                    // the width of pka().
                    string gap = span.pjo(element.pjt() + element.pka().Width, spacing, ref position);
                    addedLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        builder.Append(gap);
                    }
                    // When this test returns true, nothing is emitted yet and the collected text
                    // keeps growing, so several spans can end up in one output span.
                    if (!span.pjo((object)element))
                    {
                        element.pjo(builder.ToString());
                        element.pjo(element.pjq() + addedLength);
                        builder.Length = 0;
                        addedLength = 0;
                        // A previous span that is not Regular takes pjp() from the current span
                        // before it is emitted.
                        if (element.pju() != SuperscriptStateEnum.Regular)
                        {
                            element.pjo(span.pjp());
                        }
                        list.Add(element);
                    }
                }
            }
            else
            {
                ImageElement image = enumeratorList[index] as ImageElement;
                if (image != null)
                {
                    if (element != null)
                    {
                        builder.Append(element.pjr());
                        // Space padding before an image is added only when mode is the default
                        // RecognitionMode value.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The horizontal distance is divided by pkb() and rounded with a 0.6
                            // cut-off. For example, a ratio of 2.7 gives 3 spaces, 2.5 gives 2,
                            // and 0.5 gives none.
                            double ratio = (image.GetBounds().Right - element.pjy().Right) / element.pkb();
                            if (ratio > 0.6f)
                            {
                                int count = (int)Math.Floor(ratio);
                                if (ratio - count > 0.6f)
                                {
                                    count++;
                                }
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            builder.Append(spaces.ToString());
                        }
                        element.pjo(builder.ToString());
                        element.pjo(element.pjq() + addedLength);
                        list.Add(element);
                    }
                    // An image ends the current run of spans. The pending span is emitted first,
                    // then the image itself, and all carried state is cleared.
                    prePackElement = null;
                    element = null;
                    list.Add(image);
                    builder.Length = 0;
                    addedLength = 0;
                }
            }
            // prePackElement keeps the span before the current one. element becomes null after an
            // image, because span is null on that path.
            if (element != null)
            {
                prePackElement = element;
            }
            element = span;
        }
        if (element != null)
        {
            // The last span receives the carried text and a trailing string measured through
            // prePackElement. When that string equals the PdfNamedAction value, addedLength grows
            // by one.
            if (builder.Length != 0 && prePackElement != null)
            {
                string trailing = prePackElement.pjo(element.pjt() + element.pka().Width, spacing, ref position);
                if (trailing == PdfNamedAction.b("", 11))
                {
                    addedLength++;
                }
                element.pjo(element.pjq() + addedLength);
                element.pjo(builder.ToString() + trailing + element.pjr());
            }
            list.Add(element);
        }
        return list;
    }

    /// <summary>
    /// Primary children's text runs are wrapped as Superscript, secondary children's as Subscript,
    /// and main text runs as Regular. Images are kept only from the main list, and any other type
    /// is dropped. The list is then sorted with sortComparer.
    /// </summary>
    private ArrayList BuildSpanList(bool flag)
    {
        ArrayList list = new ArrayList();
        if (this.hasPrimary)
        {
            foreach (IElement element in this.primaryChildren)
            {
                TextRun run = element.mto() as TextRun;
                if (run != null)
                {
                    list.Add(new TextSpan(run, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSecondary)
        {
            foreach (IElement element2 in this.secondaryChildren)
            {
                TextRun run2 = element2.mto() as TextRun;
                if (run2 != null)
                {
                    list.Add(new TextSpan(run2, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IElement element3 in this)
        {
            TextRun run3 = element3.mto() as TextRun;
            if (run3 != null)
            {
                list.Add(new TextSpan(run3, flag, SuperscriptStateEnum.Regular));
                continue;
            }
            ImageElement image = element3.mto() as ImageElement;
            if (image != null)
            {
                list.Add(image);
            }
        }
        list.Sort(sortComparer);
        return list;
    }

    /// <summary>
    /// Returns only the side children, secondary first and then primary. Main elements are not
    /// included.
    /// </summary>
    internal ElementCollection GetAllElements()
    {
        ElementCollection hostElementList = new ElementCollection();
        if (this.hasSecondary)
        {
            foreach (IElement element2 in this.secondaryChildren)
            {
                hostElementList.Add(element2);
            }
        }
        if (this.hasPrimary)
        {
            foreach (IElement element in this.primaryChildren)
            {
                hostElementList.Add(element);
            }
        }
        return hostElementList;
    }

    /// <summary>
    /// With no side children the base text is used. Otherwise the main, secondary and primary
    /// children are sorted together by ElementSorter.adqy, their texts are joined in that order,
    /// and the PdfNamedAction string is appended at the end.
    /// </summary>
    internal override string GetText()
    {
        if (!this.hasSecondary && !this.hasPrimary)
        {
            return base.GetText();
        }
        ArrayList list = new ArrayList();
        for (int i = 0; i < this.wdo(); i++)
        {
            list.Add(base.__n5feceb66ffc86f38d952786c(i));
        }
        if (this.hasSecondary)
        {
            for (int j = 0; j < this.secondaryChildren.wdo(); j++)
            {
                list.Add(this.secondaryChildren.__n5feceb66ffc86f38d952786c(j));
            }
        }
        if (this.hasPrimary)
        {
            for (int k = 0; k < this.primaryChildren.wdo(); k++)
            {
                list.Add(this.primaryChildren.__n5feceb66ffc86f38d952786c(k));
            }
        }
        ElementSorter.adqy(list);
        StringBuilder builder = new StringBuilder();
        for (int m = 0; m < list.Count; m++)
        {
            builder.Append(((PageElement2) list[m]).GetText());
        }
        builder.Append(PdfNamedAction.b("", 4));
        return builder.ToString();
    }

    internal RectangleF GetBoundingBox() => 
        base.wdm();

    /// <summary>
    /// The style is cached. Add and the constructors reset it to Undefined, so it is computed again
    /// on the next call.
    /// </summary>
    internal override FontStyle GetFontStyle()
    {
        if (this.fontStyle == FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return fontStyle;
    }

    internal override PointF GetLocation()
    {
        // When base.wdo() returns 0, the location comes from the first secondary child, or else
        // from the first primary child. It throws when neither side list is present.
        if (base.wdo() == 0)
        {
            if (this.hasSecondary)
            {
                return this.secondaryChildren.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
            }
            if (this.hasPrimary)
            {
                return this.primaryChildren.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
            }
            throw new InvalidOperationException("无效操作错误");
        }
        return base.__nd4735e3a265e16eee03f5971();
    }

    /// <summary>
    /// Moves the whole composite by the offset from its current base location to the new one. For
    /// example, a move from (10, 20) to (15, 18) shifts every list and the cached bounds by (5,
    /// -2), so the bounds are not recomputed.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(PointF location)
    {
        PointF ef = new PointF(location.X - base.__nd4735e3a265e16eee03f5971().X, location.Y - base.__nd4735e3a265e16eee03f5971().Y);
        base.wdl(ef);
        if (this.hasSecondary)
        {
            this.secondaryChildren.wdl(ef);
        }
        if (this.hasPrimary)
        {
            this.primaryChildren.wdl(ef);
        }
        this.bounds.X += ef.X;
        this.bounds.Y += ef.Y;
    }

    internal bool HasSecondary() => 
        this.hasSecondary;

    internal bool HasPrimary() => 
        this.hasPrimary;

    static CompositeElement()
    {
        // A style must cover more than 70 percent of the text length to be reported; ties and
        // lower shares lead toward Mixed.
        scriptThreshold = 0.7f;
        sortComparer = TextSpan.pjo();
    }
}
