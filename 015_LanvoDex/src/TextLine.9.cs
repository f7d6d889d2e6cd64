/*
 * Represents one line of laid-out text as a collection of text runs and inline objects, plus two
 * optional side lists of extra runs: CollectFragments turns left-list runs into superscript
 * fragments and right-list runs into subscript fragments. Elements enter through the constructors,
 * Add, FillLeftList and FillRightList, and these paths call RecalculateBounds after adding, so the
 * cached rectangle follows the side lists. BreakIntoFragments is the main consumer: it gathers all
 * runs through CollectFragments and merges runs that continue one another into single fragments,
 * inserting spacing text for their gaps. The font style is computed lazily from the share of
 * characters in each style and is set back to Undefined whenever Add accepts an element.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextLine : PointCollection
{
    /// <summary>
    /// Share of a line's characters, between 0 and 1, that a style must exceed before
    /// DetermineFontStyle reports it; in a line of 10 characters a style needs at least 8, since 7
    /// gives exactly 0.7 and does not pass.
    /// </summary>
    private static readonly float StyleThreshold = 0.7f;
    /// <summary>
    /// Shared by every line; CollectFragments sorts its mixed list of TextFragment and InlineObject
    /// items with it, and BreakIntoFragments walks them in that order.
    /// </summary>
    private static readonly IComparer FragmentComparer = TextFragment.CreateComparer();

    /// <summary>
    /// Each flag becomes true on the first FillLeftList or FillRightList call, and the flags, not
    /// null checks on the lists, guard every use of the side lists.
    /// </summary>
    private bool leftSideSet;
    private bool rightSideSet;
    /// <summary>
    /// Created lazily on the first fill; they hold runs kept apart from the main elements.
    /// </summary>
    private PointCollection leftList;
    private PointCollection rightList;
    /// <summary>
    /// Cached rectangle returned by Bounds; rebuilt by RecalculateBounds and shifted directly by
    /// the FirstPoint setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed; DetermineFontStyle fills it in on demand.
    /// </summary>
    private PageElement.FontStyle fontStyle;

    /// <summary>
    /// Copies elements one at a time through the overridden Add, so nested lines and collections
    /// are flattened rather than stored whole; an empty source never reaches RecalculateBounds.
    /// </summary>
    internal TextLine(PointCollection A_0)
    {
        int a = 0;
        while (true)
        {
            if (a >= A_0.PointCount())
            {
                break;
            }
            this.Add(A_0.ElementAt(a));
            this.RecalculateBounds();
            a++;
        }
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the element behind each ContentItem, then calls Measure on the item, and recomputes
    /// bounds after every element.
    /// </summary>
    internal TextLine(ElementCollection A_0)
    {
        foreach (ContentItem a in A_0)
        {
            this.Add(a.GetElement());
            a.Measure();
            this.RecalculateBounds();
        }
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Hands the list to the base constructor instead of the overridden Add, so Add's type dispatch
    /// is not applied; bounds are rebuilt once afterwards.
    /// </summary>
    internal TextLine(ArrayList A_0) : base(A_0)
    {
        this.RecalculateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    internal TextLine(TextRun A_0) : base(A_0)
    {
        this.RecalculateBounds();
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements through the base and frames the whole line, then draws and frames
    /// each side list in its own color, right side before left.
    /// </summary>
    internal override void Draw(RenderContext A_0)
    {
        base.Draw(A_0);
        Painter.DrawFrame(A_0, this.Bounds, Painter.LineColor);
        if (this.rightSideSet)
        {
            rightList.Draw(A_0);
            Painter.DrawFrame(A_0, rightList.Bounds, Painter.RightSideColor);
        }
        if (leftSideSet)
        {
            leftList.Draw(A_0);
            Painter.DrawFrame(A_0, leftList.Bounds, Painter.LeftSideColor);
        }
    }

    /// <summary>
    /// Accepts runs and inline objects directly and unpacks containers into them; any other element
    /// type returns false and adds nothing. The TextLine test must come before the PointCollection
    /// test, because a TextLine is also a PointCollection and would otherwise lose its side lists.
    /// </summary>
    internal override bool Add(LayoutElement A_0)
    {
        if (A_0 is TextRun || A_0 is InlineObject)
        {
            base.Add(A_0);
            this.RecalculateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
            return true;
        }

        TextLine b = A_0 as TextLine;
        if (b != null)
        {
            int c = 0;
            while (true)
            {
                if (c >= b.PointCount())
                {
                    break;
                }
                this.Add(b.ElementAt(c));
                c++;
            }
            // Side runs keep their side: the source's right list goes into this line's right list
            // and its left list into this left list.
            if (b.rightSideSet)
            {
                int d = 0;
                while (true)
                {
                    if (d >= b.rightList.PointCount())
                    {
                        break;
                    }
                    this.FillRightList(b.rightList.ElementAt(d));
                    d++;
                }
            }
            if (b.leftSideSet)
            {
                int e = 0;
                while (true)
                {
                    if (e >= b.leftList.PointCount())
                    {
                        break;
                    }
                    this.FillLeftList(b.leftList.ElementAt(e));
                    e++;
                }
            }
            this.RecalculateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
            return true;
        }

        // Collections and text blocks are unpacked item by item through this same method, so
        // nested containers are flattened recursively.
        PointCollection f = A_0 as PointCollection;
        if (f != null)
        {
            foreach (ContentItem a in f)
            {
                this.Add(a.GetElement());
            }
            this.RecalculateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
            return true;
        }

        TextBlock h = A_0 as TextBlock;
        if (h != null)
        {
            foreach (ContentItem a in h)
            {
                this.Add(a.GetElement());
            }
            this.RecalculateBounds();
            this.fontStyle = PageElement.FontStyle.Undefined;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds a run, or every run of a line, to the left list. A TextLine argument is flattened: its
    /// main elements and both of its side lists all land in this left list, so the source's
    /// left/right distinction is lost. Any other type throws, but leftSideSet is already true and
    /// the list already exists by then.
    /// </summary>
    internal void FillLeftList(LayoutElement A_0)
    {
        leftSideSet = true;
        if (leftList == null)
        {
            leftList = new PointCollection();
        }

        if (A_0 is TextRun)
        {
            this.leftList.Add(A_0);
        }
        else if (A_0 is TextLine)
        {
            TextLine paragraphBlockEntry = (TextLine)A_0;

            int b = 0;
            while (true)
            {
                if (b >= paragraphBlockEntry.PointCount())
                {
                    break;
                }
                this.leftList.Add(paragraphBlockEntry.ElementAt(b));
                b++;
            }
            if (paragraphBlockEntry.rightSideSet)
            {
                int c = 0;
                while (true)
                {
                    if (c >= paragraphBlockEntry.rightList.PointCount())
                    {
                        break;
                    }
                    this.leftList.Add(paragraphBlockEntry.rightList.ElementAt(c));
                    c++;
                }
            }
            if (paragraphBlockEntry.leftSideSet)
            {
                int d = 0;
                while (true)
                {
                    if (d >= paragraphBlockEntry.leftList.PointCount())
                    {
                        break;
                    }
                    this.leftList.Add(paragraphBlockEntry.leftList.ElementAt(d));
                    d++;
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 10));
        }

        this.RecalculateBounds();
    }

    /// <summary>
    /// Same as FillLeftList, applied to the right list, with the same flattening and throwing
    /// rules.
    /// </summary>
    internal void FillRightList(LayoutElement A_0)
    {
        this.rightSideSet = true;
        if (this.rightList == null)
        {
            this.rightList = new PointCollection();
        }

        if (A_0 is TextRun)
        {
            this.rightList.Add(A_0);
        }
        else if (A_0 is TextLine)
        {
            TextLine paragraphBlockEntry = (TextLine)A_0;

            int b = 0;
            while (true)
            {
                if (b >= paragraphBlockEntry.PointCount())
                {
                    break;
                }
                this.rightList.Add(paragraphBlockEntry.ElementAt(b));
                b++;
            }
            if (paragraphBlockEntry.rightSideSet)
            {
                int c = 0;
                while (true)
                {
                    if (c >= paragraphBlockEntry.rightList.PointCount())
                    {
                        break;
                    }
                    this.rightList.Add(paragraphBlockEntry.rightList.ElementAt(c));
                    c++;
                }
            }
            if (paragraphBlockEntry.leftSideSet)
            {
                int d = 0;
                while (true)
                {
                    if (d >= paragraphBlockEntry.leftList.PointCount())
                    {
                        break;
                    }
                    this.rightList.Add(paragraphBlockEntry.leftList.ElementAt(d));
                    d++;
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 6));
        }

        this.RecalculateBounds();
    }

    /// <summary>
    /// Starts from a fresh empty rectangle and grows it only from the side lists; main elements are
    /// not read here. Left-list elements can move the top up and widen either side, right-list
    /// elements can move the bottom down and widen either side.
    /// </summary>
    private void RecalculateBounds()
    {
        base.ResetBounds();
        this.bounds = RectangleFactory.CreateEmpty();
        if (leftSideSet)
        {
            int a = 0;
            while (true)
            {
                if (a >= leftList.PointCount())
                {
                    break;
                }
                if (this.bounds.Top > this.leftList.ElementAt(a).Bounds.Top)
                {
                    // Height grows by how far the element rises above the current top before Y
                    // moves, so the bottom edge stays put: top 100, height 10 and an element top
                    // of 95 give Y 95 and height 15.
                    this.bounds.Height += this.bounds.Top - this.leftList.ElementAt(a).Bounds.Top;
                    this.bounds.Y = this.leftList.ElementAt(a).Bounds.Y;
                }
                if (this.bounds.Left > this.leftList.ElementAt(a).Bounds.Left)
                {
                    // Width grows by the same amount X moves left, keeping the right edge fixed,
                    // so the Right check below only ever needs to extend the width.
                    this.bounds.Width += this.bounds.Left - this.leftList.ElementAt(a).Bounds.Left;
                    this.bounds.X = this.leftList.ElementAt(a).Bounds.X;
                }
                if (this.bounds.Right < this.leftList.ElementAt(a).Bounds.Right)
                {
                    this.bounds.Width += this.leftList.ElementAt(a).Bounds.Right - this.bounds.Right;
                }
                a++;
            }
        }

        if (this.rightSideSet)
        {
            int b = 0;

            while (true)
            {
                if (b >= this.rightList.PointCount())
                {
                    break;
                }
                // Right-list elements only push the bottom down; the top is never moved for them.
                if (this.bounds.Bottom < this.rightList.ElementAt(b).Bounds.Bottom)
                {
                    this.bounds.Height += this.rightList.ElementAt(b).Bounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.rightList.ElementAt(b).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.rightList.ElementAt(b).Bounds.Left;
                    this.bounds.X = this.rightList.ElementAt(b).Bounds.X;
                }
                if (this.bounds.Right < this.rightList.ElementAt(b).Bounds.Right)
                {
                    this.bounds.Width += this.rightList.ElementAt(b).Bounds.Right - this.bounds.Right;
                }
                b++;
            }
        }
    }

    /// <summary>
    /// Adds each main element's text length to per-style totals (regular, bold, italic) and to an
    /// overall total, turns the totals into shares, and ORs in every style whose share exceeds
    /// StyleThreshold. A run carrying several style bits counts toward each of them; side-list runs
    /// are not counted. Example: 8 bold and 2 regular characters give shares 0.8 and 0.2, so only
    /// Bold is added.
    /// </summary>
    private void DetermineFontStyle()
    {
        float[] array = new float[3];
        int num = 0;
        int len = 0;
        while (true)
        {
            if (len >= this.PointCount())
            {
                break;
            }
            if ((base.ElementAt(len).Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                array[0] += base.ElementAt(len).Text.Length;
            }
            if ((base.ElementAt(len).Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                array[1] += base.ElementAt(len).Text.Length;
            }
            if ((base.ElementAt(len).Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                array[2] += base.ElementAt(len).Text.Length;
            }
            num += base.ElementAt(len).Text.Length;
            len++;
        }

        int num2 = 0;
        while (true)
        {
            if (num2 >= 3)
            {
                break;
            }
            // With no characters at all num is 0, so each float share becomes NaN, no comparison
            // below succeeds, and the style ends up Mixed.
            array[num2] /= num;
            num2++;
        }

        bool flag = false;
        int num3 = 0;
        while (true)
        {
            if (num3 >= 3)
            {
                break;
            }
            if (array[num3] > StyleThreshold)
            {
                switch (num3)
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
            num3++;
        }
        // Mixed replaces the value only when no single style passed the threshold.
        if (!flag)
        {
            this.fontStyle = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Turns the line into sorted merged text fragments and inline objects; an empty line yields an
    /// empty list. Consecutive fragments for which ContinuesFrom holds are joined with spacing text
    /// for their gaps, and the joined text is stored on the last fragment of the run, which is the
    /// one added. A_2 is the position used for the first fragment's leading spacing and A_3 is
    /// passed to every SpacingBefore call.
    /// </summary>
    internal ArrayList BreakIntoFragments(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList arrayList = new ArrayList();
        if (this.IsEmpty)
        {
            return arrayList;
        }
        ArrayList vs = this.CollectFragments(A_0);
        StringBuilder stringBuilder = new StringBuilder(this.PointCount());
        TextFragment current = null;
        TextFragment previous = null;
        // num counts spacing characters added to the text being built and is later added to the
        // emitted fragment's CharCount; num2 is threaded by reference through every SpacingBefore
        // call, so each call sees what the previous one left.
        int num = 0;
        float num2 = 0;
        int num3 = 0;
        while (true)
        {
            if (num3 >= vs.Count)
            {
                break;
            }
            TextFragment next = vs[num3] as TextFragment;
            if (next != null)
            {
                // Only the very first item gets leading spacing, measured from A_2 rather than
                // from a previous fragment.
                if (num3 == 0)
                {
                    string leading = next.SpacingBefore(A_2, A_3, ref num2);
                    if (leading.Length > 0)
                    {
                        next.Text = leading + next.Text;
                    }
                }

                // The gap runs from the right edge of the pending fragment (Left plus width) to
                // next, and its spacing is appended before the continuation test, so a fragment
                // that ends a run keeps the trailing spacing up to the following fragment.
                if (current != null)
                {
                    stringBuilder.Append(current.Text);
                    string a = next.SpacingBefore(current.Left + current.Size.Width, A_3, ref num2);
                    num += a.Length;
                    if (a.Length > 0)
                    {
                        stringBuilder.Append(a);
                    }

                    // Trace: for f1, f2, f3 where only f2 continues f1, when f3 arrives the
                    // builder holds f1's text, gap, f2's text and gap; that string becomes f2's
                    // Text and f2 is emitted, while f1 is never added on its own.
                    if (!next.ContinuesFrom(current))
                    {
                        current.Text = stringBuilder.ToString();
                        current.CharCount = current.CharCount + num;
                        stringBuilder.Length = 0;
                        num = 0;

                        // Superscript and subscript fragments take the baseline of the fragment
                        // that follows them.
                        if (current.SuperscriptState != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = next.Baseline;
                        }

                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                // An inline object closes any open run: the pending fragment is emitted first,
                // then the object itself, and current and previous are cleared so the next
                // fragment starts a new run.
                InlineObject vu = vs[num3] as InlineObject;
                if (vu != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Text);
                        if (A_1 == RecognitionMode.Line)
                        {
                            StringBuilder stringBuilder2 = new StringBuilder();
                            RectangleF s6 = vu.Bounds;
                            RectangleF s7 = current.Bounds;
                            // In line mode the distance from the fragment's right edge to the
                            // object's right edge is turned into spaces of the fragment's space
                            // width, rounding up when the fraction exceeds 0.6: gap 27 with width
                            // 10 gives ratio 2.7 and three spaces, 25 gives two, 5 gives none.
                            float num5 = s6.Right - s7.Right;
                            float num7 = current.SpaceWidth;
                            double ratio = num5 / num7;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int j = 0; j < count; j++)
                                {
                                    stringBuilder2.Append(' ');
                                }
                            }
                            stringBuilder.Append(stringBuilder2.ToString());
                        }

                        current.Text = stringBuilder.ToString();
                        // The padding spaces are not counted in num, so CharCount grows only by
                        // spacing that came from SpacingBefore.
                        current.CharCount = current.CharCount + num;
                        if (current.SuperscriptState != PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = next.Baseline;
                        }
                        arrayList.Add(current);
                    }

                    previous = null;
                    current = null;
                    arrayList.Add(vu);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }

            // previous keeps the fragment before current, which the final step needs to measure
            // the last gap.
            if (current != null)
            {
                previous = current;
            }
            current = next;
            num3++;
        }

        // The last fragment, if any, is emitted. If the builder still holds text, current
        // continues a run, so the accumulated text, a spacing string previous computes from
        // current's right edge, and current's own text are joined onto current; num gains one more
        // when that string equals a fixed value from PdfNamedAction.b.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string w = previous.SpacingBefore(current.Left + current.Size.Width, A_3, ref num2);
                if (w == PdfNamedAction.b("", 12))
                {
                    num++;
                }
                current.CharCount = current.CharCount + num;
                current.Text = stringBuilder.ToString() + w + current.Text;
            }
            arrayList.Add(current);
        }

        return arrayList;
    }

    /// <summary>
    /// Builds the input for BreakIntoFragments: left-list runs become superscript fragments,
    /// right-list runs subscript fragments, main runs regular fragments, and main-list inline
    /// objects go in as they are. Side-list items that are not TextRun are skipped, and A_0 is
    /// passed unchanged to every TextFragment. The final sort decides the order BreakIntoFragments
    /// sees.
    /// </summary>
    private ArrayList CollectFragments(bool A_0)
    {
        ArrayList arrayList = new ArrayList();
        if (leftSideSet)
        {
            foreach (ContentItem item in this.leftList)
            {
                TextRun bv = item.GetElement() as TextRun;
                if (bv != null)
                {
                    arrayList.Add(new TextFragment(bv, A_0, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.rightSideSet)
        {
            foreach (ContentItem item in this.rightList)
            {
                TextRun bv = item.GetElement() as TextRun;
                if (bv != null)
                {
                    arrayList.Add(new TextFragment(bv, A_0, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        TextRun bv2;
        InlineObject vu;
        foreach (ContentItem current in this)
        {
            bv2 = current.GetElement() as TextRun;
            if (bv2 != null)
            {
                arrayList.Add(new TextFragment(bv2, A_0, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                vu = current.GetElement() as InlineObject;
                if (vu != null)
                {
                    arrayList.Add(vu);
                }
            }
        }

        arrayList.Sort(FragmentComparer);
        return arrayList;
    }

    /// <summary>
    /// Collects the side-list items only, right list first then left; the main elements are not
    /// part of the result.
    /// </summary>
    internal ElementCollection AllElements
    {
        get
        {
            ElementCollection vs = new ElementCollection();
            if (this.rightSideSet)
            {
                foreach (ContentItem current in this.rightList)
                {
                    vs.Add(current);
                }
            }
            if (leftSideSet)
            {
                foreach (ContentItem current2 in this.leftList)
                {
                    vs.Add(current2);
                }
            }
            return vs;
        }
    }

    /// <summary>
    /// Without side runs the base text is used. With them, main, right and left elements are
    /// pooled, put in order by ElementPacker.Arrange, and each element's Label is concatenated,
    /// followed by a fixed string from PdfNamedAction.b.
    /// </summary>
    internal override string Text
    {
        get
        {
            string result;
            if (this.rightSideSet || leftSideSet)
            {
                ArrayList arrayList = new ArrayList();
                int num = 0;
                while (true)
                {
                    if (num >= this.PointCount())
                    {
                        break;
                    }
                    arrayList.Add(base.ElementAt(num));
                    num++;
                }
                if (this.rightSideSet)
                {
                    int num2 = 0;
                    while (true)
                    {
                        if (num2 >= this.rightList.PointCount())
                        {
                            break;
                        }
                        arrayList.Add(this.rightList.ElementAt(num2));
                        num2++;
                    }
                }
                if (leftSideSet)
                {
                    int num3 = 0;
                    while (true)
                    {
                        if (num3 >= leftList.PointCount())
                        {
                            break;
                        }
                        arrayList.Add(this.leftList.ElementAt(num3));
                        num3++;
                    }
                }
                ElementPacker.Arrange(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                int num4 = 0;
                while (true)
                {
                    if (num4 >= arrayList.Count)
                    {
                        break;
                    }
                    stringBuilder.Append(((LayoutElement)arrayList[num4]).Label());
                    num4++;
                }
                stringBuilder.Append(PdfNamedAction.b("", 12));
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text();
            }
            return result;
        }
    }

    /// <summary>
    /// Computes the style on the first read after a change; since Add resets fontStyle to
    /// Undefined, the next read recomputes it. FillLeftList and FillRightList leave it as it is.
    /// </summary>
    internal override PageElement.FontStyle EffectiveFontStyle
    {
        get
        {
            if (this.fontStyle == PageElement.FontStyle.Undefined)
            {
                this.DetermineFontStyle();
            }
            return this.fontStyle;
        }
    }

    /// <summary>
    /// For a line with no main elements the point comes from the first right-list element, else
    /// from the first left-list element; with neither side set the getter throws.
    /// </summary>
    internal override PointF FirstPoint
    {
        get
        {
            PointF result;
            if (this.PointCount() == 0)
            {
                if (this.rightSideSet)
                {
                    result = rightList.ElementAt(0).Location;
                }
                else if (leftSideSet)
                {
                    result = leftList.ElementAt(0).Location;
                }
                else
                {
                    throw new InvalidOperationException(PdfNamedAction.b("", 9));
                }
            }
            else
            {
                result = base.FirstPoint;
            }
            return result;
        }
        // Moves the whole line so its first main element lands on the given point: the offset from
        // base.FirstPoint is applied to the main elements, both side lists and the cached bounds.
        // Example: first point (10, 20) set to (15, 18) shifts everything by (5, -2). Unlike the
        // getter, this always reads base.FirstPoint, even when there are no main elements.
        set
        {
            PointF pointF;
            float num = value.X;
            pointF = base.FirstPoint;
            float x = num - pointF.X;
            float num2 = value.Y;
            pointF = base.FirstPoint;
            PointF a = new PointF(x, num2 - pointF.Y);
            this.Translate(a);
            if (this.rightSideSet)
            {
                this.rightList.Translate(a);
            }
            if (leftSideSet)
            {
                this.leftList.Translate(a);
            }

            this.bounds.X += a.X;
            this.bounds.Y += a.Y;
        }
    }

    /// <summary>
    /// Exposes whether FillRightList has been called, since rightList and its flag are private.
    /// </summary>
    internal bool IsRightSideSet
    {
        get
        {
            return this.rightSideSet;
        }
    }

    internal bool IsLeftSideSet
    {
        get
        {
            return leftSideSet;
        }
    }
}
