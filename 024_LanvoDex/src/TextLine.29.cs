/*
 * Groups the layout elements of one text line and turns them into ordered text fragments. The main
 * run lives in the inherited list, and two side lists hold superscript items (filled by
 * AddLeading) and subscript items (filled by AddTrailing). Every way of adding elements (the
 * constructors, TryMerge, AddLeading, AddTrailing) ends by recomputing the cached bounds.
 * RecalculateBounds grows the main list's box upward and sideways for superscripts, and downward
 * and sideways for subscripts. FontStyle is worked out lazily from the main run's character counts
 * and cached until a constructor or a successful merge resets it to Undefined. BuildLines sorts
 * all particles and separators by position, then joins fragments that continue one another,
 * inserting gap text between them.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;

/// <summary>
/// Each side-list flag is set in the same method that creates its list, and every reader checks the
/// flag before touching the list, so a false flag means the list may still be null.
/// </summary>
internal class TextLine : ElementList
{
    #region Constructor.

    /// <summary>
    /// Copies the source items by index into the main run and recomputes bounds after each add;
    /// with an empty source RecalculateBounds never runs and bounds keeps its default empty
    /// rectangle.
    /// </summary>
    internal TextLine(ElementList elements)
    {
        for (int i = 0; i < elements.GetCount(); i++)
        {
            ((ElementSink)this).Add(elements.GetItem(i));
            RecalculateBounds();
        }

        // Undefined is the cache marker that makes the FontStyle getter run DetectFontStyle on its
        // first read.
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Unwraps each wrapper to its element before adding it to the main run; as with the list
    /// constructor, empty input leaves bounds at its default.
    /// </summary>
    internal TextLine(FlatElementList lines)
    {
        foreach (ElementWrapper line in lines)
        {
            ((ElementSink)this).Add(line.GetElement());
            line.GetBounds();
            RecalculateBounds();
        }

        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the main run, so bounds are recomputed once at the end.
    /// </summary>
    internal TextLine(ArrayList particles)
        : base(particles)
    {
        RecalculateBounds();

        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(TextParticle particle)
        : base((LayoutElement)particle)
    {
        RecalculateBounds();

        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    #endregion  //Constructor.

    #region Methods.

    /// <summary>
    /// The base call draws the main run first; the side lists are then rendered and outlined in
    /// their own colors on top of the whole-line outline.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);

        ElementRenderer.DrawBounds(context, Bounds, ElementRenderer.LineColor);

        if (hasSubscript)
        {
            ((LayoutElement)subscripts).Render(context);

            ElementRenderer.DrawBounds(context, subscripts.Bounds, ElementRenderer.SubscriptColor);
        }

        if (hasSuperscript)
        {
            ((LayoutElement)superscripts).Render(context);

            ElementRenderer.DrawBounds(context, superscripts.Bounds, ElementRenderer.SuperscriptColor);
        }
    }

    /// <summary>
    /// Returns false only when the element is none of the handled kinds; any accepted element
    /// invalidates the cached bounds and font style.
    /// </summary>
    internal override bool TryMerge(LayoutElement element)
    {
        bool merged = true;

        // Particles and separators go to the base merge, and this path reports true whatever the
        // base returns.
        if (element is TextParticle || element is SeparatorElement)
        {
            base.TryMerge(element);
        }
        else
        {
            // The TextLine test has to come before the ElementList test, because a TextLine is
            // also an ElementList and would otherwise be merged without its side lists.
            TextLine source = element as TextLine;
            if (source != null)
            {
                //Add lines.
                for (int i = 0; i < source.GetCount(); i++)
                {
                    ((ElementSink)this).Add(source.GetItem(i));
                }
                //Add subscript.
                if (source.hasSubscript)
                {
                    // Each source subscript goes through AddTrailing, which also recomputes the
                    // bounds for every item it adds.
                    for (int i = 0; i < source.subscripts.GetCount(); i++)
                    {
                        AddTrailing(source.subscripts.GetItem(i));
                    }
                }
                //Add superscript.
                if (source.hasSuperscript)
                {
                    for (int i = 0; i < source.superscripts.GetCount(); i++)
                    {
                        AddLeading(source.superscripts.GetItem(i));
                    }
                }
            }
            else
            {
                // Plain lists and enumerables add only their unwrapped elements to the main run.
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementWrapper line in list)
                    {
                        ((ElementSink)this).Add(line.GetElement());
                    }
                }
                else
                {
                    ElementEnumerable enumerable = element as ElementEnumerable;
                    if (enumerable == null)
                    {
                        // An unsupported element leaves the line, its bounds and its style cache
                        // unchanged.
                        merged = false;
                    }
                    else
                    {
                        foreach (ElementWrapper line in enumerable)
                        {
                            ((ElementSink)this).Add(line.GetElement());
                        }
                    }
                }
            }
        }

        if (merged)
        {
            RecalculateBounds();

            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        return merged;
    }


    /// <summary>
    /// Adds to the superscript list, flattening a TextLine so that its main items, subscripts and
    /// superscripts all become superscripts of this line.
    /// </summary>
    internal void AddLeading(LayoutElement element)
    {
        hasSuperscript = true;

        if (superscripts == null)
        {
            superscripts = new ElementList();
        }

        if (element is TextParticle)
        {
            ((ElementSink)superscripts).Add(element);
        }
        else if (element is TextLine)
        {
            TextLine source = (TextLine)element;

            for (int i = 0; i < source.GetCount(); i++)
            {
                ((ElementSink)superscripts).Add(source.GetItem(i));
            }

            if (source.hasSubscript)
            {
                for (int i = 0; i < source.subscripts.GetCount(); i++)
                {
                    ((ElementSink)superscripts).Add(source.subscripts.GetItem(i));
                }
            }

            if (source.hasSuperscript)
            {
                for (int i = 0; i < source.superscripts.GetCount(); i++)
                {
                    ((ElementSink)superscripts).Add(source.superscripts.GetItem(i));
                }
            }
        }
        else
        {
            // Only particles and text lines are accepted here.
            throw new InvalidOperationException("RenderError");
        }

        // Superscripts extend the bounds upward, so the bounds must be refreshed after every add.
        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors AddLeading for the subscript list: a TextLine source is flattened, with all three of
    /// its lists going into subscripts.
    /// </summary>
    internal void AddTrailing(LayoutElement element)
    {
        hasSubscript = true;

        if (subscripts == null)
        {
            subscripts = new ElementList();
        }

        if (element is TextParticle)
        {
            ((ElementSink)subscripts).Add(element);
        }
        else if (element is TextLine)
        {
            TextLine source = (TextLine)element;

            for (int i = 0; i < source.GetCount(); i++)
            {
                ((ElementSink)subscripts).Add(source.GetItem(i));
            }

            if (source.hasSubscript)
            {
                for (int i = 0; i < source.subscripts.GetCount(); i++)
                {
                    ((ElementSink)subscripts).Add(source.subscripts.GetItem(i));
                }
            }

            if (source.hasSuperscript)
            {
                for (int i = 0; i < source.superscripts.GetCount(); i++)
                {
                    ((ElementSink)subscripts).Add(source.superscripts.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("RenderError");
        }

        RecalculateBounds();
    }

    /// <summary>
    /// Starts from the main list's box and then widens it. Superscripts can move the top and the
    /// sides; subscripts can move the bottom and the sides. Example: main box X=10, Y=20, W=50,
    /// H=10 and a superscript spanning Top 15, Left 5, Right 40 give Y=15, H=15, X=5, W=55, and the
    /// right edge stays at 60.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        bounds = listBounds.ToRectangleF();

        if (hasSuperscript)
        {
            for (int i = 0; i < superscripts.GetCount(); i++)
            {
                RectangleF item = superscripts.GetItem(i).Bounds;

                // Moving Y up while adding the same amount to Height keeps the bottom edge fixed.
                if (bounds.Top > item.Top)
                {
                    bounds.Height += bounds.Top - item.Top;
                    bounds.Y = item.Y;
                }

                // Width grows by the same amount X moves left, so the right edge stays in place.
                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }

                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }

        if (hasSubscript)
        {
            for (int i = 0; i < subscripts.GetCount(); i++)
            {
                RectangleF item = subscripts.GetItem(i).Bounds;

                // Subscripts only push the bottom edge down; the top is never moved for them.
                if (bounds.Bottom < item.Bottom)
                {
                    bounds.Height += item.Bottom - bounds.Bottom;
                }

                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }

                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each style flag by the text length of the main-run items that carry it, then keeps
    /// every flag whose share exceeds styleThreshold. Example: a bold item of 5 characters and a
    /// regular item of 2 give Bold 5/7 ≈ 0.714, above 0.7, so Bold is set. Side lists are not
    /// counted.
    /// </summary>
    private void DetectFontStyle()
    {
        float[] avgSize = new float[3];

        int totalCout = 0;

        for (int index = 0; index < GetCount(); index++)
        {
            LayoutElement particle = GetItem(index);
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = particle.FontStyle;
            // Counting characters rather than items lets long runs outweigh short ones.
            int length = particle.Text.Length;

            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                avgSize[0] += length;
            }

            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                avgSize[1] += length;
            }

            if ((style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                avgSize[2] += length;
            }

            // An item that carries several flags counts toward each of them but only once toward
            // the total, so more than one share can pass the threshold.
            totalCout += length;
        }

        // With no characters at all, this is a float division of zero by zero, giving NaN; NaN
        // never exceeds the threshold, so the result falls through to Mixed.
        for (int j = 0; j < 3; j++)
        {
            avgSize[j] /= totalCout;
        }

        bool found = false;

        for (int j = 0; j < 3; j++)
        {
            if (avgSize[j] > styleThreshold)
            {
                switch (j)
                {
                    case 0:
                        fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        // Mixed replaces the value outright when no single style is dominant.
        if (!found)
        {
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    #endregion  //Methods.

    #region Properties.

    /// <summary>
    /// Returns the cache kept by RecalculateBounds and shifted by the Origin setter; it is not
    /// recomputed on read.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Produces TextFragments and SeparatorElements in position order. A fragment that continues
    /// the next one is not emitted; its text and gap are carried in the buffer into the following
    /// fragment. wMax is threaded by reference through every GetGapText call in this pass, starting
    /// at zero.
    /// </summary>
    internal ArrayList BuildLines(bool measureGlyphs, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float baseline)
    {
        ArrayList results = new ArrayList();

        if (IsEmpty())
            return results;

        // The fragments are already sorted, so the scan below sees superscripts, subscripts and
        // main items interleaved by position.
        ArrayList preResults = CreateFragments(measureGlyphs);

        StringBuilder text = new StringBuilder(GetCount());

        TextFragment current = null, last = null;
        int addition = 0;
        float wMax = 0.0f;

        for (int index = 0; index < preResults.Count; index++)
        {
            TextFragment next = preResults[index] as TextFragment;
            if (next != null)
            {
                // Only the first entry gets gap text measured from startX, which is prepended to
                // its own text.
                if (index == 0)
                {
                    string headString = next.GetGapText(startX, baseline, ref wMax);
                    if (headString.Length > 0)
                    {
                        next.SetText(headString + next.GetText());
                    }
                }

                if (current != null)
                {
                    text.Append(current.GetText());
                    // The gap is measured from the right end of the previous fragment (X plus
                    // width) to the next fragment.
                    string gapString = next.GetGapText(current.GetX() + current.GetSize().Width, baseline, ref wMax);
                    // addition counts inserted gap characters so that the char count of the
                    // finished fragment includes them.
                    addition += gapString.Length;
                    if (gapString.Length > 0)
                    {
                        text.Append(gapString);
                    }

                    // A break in continuity flushes the buffer into the previous fragment and
                    // starts a fresh buffer.
                    if (!next.Continues(current))
                    {
                        current.SetText(text.ToString());
                        current.SetCharCount(current.GetCharCount() + addition);

                        text.Length = 0;
                        addition = 0;

                        // Superscript and subscript fragments take the baseline of the fragment
                        // that follows them.
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(next.GetBaseline());
                        }

                        results.Add(current);
                    }
                }
            }
            else
            {
                SeparatorElement temp = preResults[index] as SeparatorElement;
                if (temp != null)
                {
                    if (current != null)
                    {
                        text.Append(current.GetText());

                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Layout)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // Pads with spaces in proportion to the distance to the separator's
                            // right edge. Example: a distance of 27 at char width 10 gives end
                            // 2.7, so count is 2, and the 0.7 fraction rounds it up to 3. An end
                            // of 0.5 gives no spaces.
                            double end = (temp.Bounds.Right - current.GetBounds().Right) / current.GetCharWidth();
                            if (end > 0.6f)
                            {
                                int count = (int)Math.Floor(end);
                                if (end - count > 0.6f)
                                {
                                    count++;
                                }

                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            text.Append(spaces.ToString());
                        }

                        current.SetText(text.ToString());
                        current.SetCharCount(current.GetCharCount() + addition);

                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(next.GetBaseline());
                        }

                        results.Add(current);
                    }

                    // Clearing both references means the next fragment after a separator starts a
                    // new run and gets no gap from anything before it.
                    last = null;
                    current = null;

                    // The separator itself is kept in the output, right after the fragment it
                    // closed.
                    results.Add(temp);

                    text.Length = 0;
                    addition = 0;
                }
            }

            if (current != null)
            {
                last = current;
            }

            current = next;
        }

        // Emits the last open fragment. When buffered text exists, the buffer, the tail gap from
        // last and the fragment's own text are joined, and one extra character is counted when the
        // tail gap is empty.
        if (current != null)
        {
            if (text.Length != 0 && last != null)
            {
                string tailString = last.GetGapText(current.GetX() + current.GetSize().Width, baseline, ref wMax);
                if (tailString == "")
                {
                    addition++;
                }

                current.SetCharCount(current.GetCharCount() + addition);
                current.SetText(text.ToString() + tailString + current.GetText());
            }

            results.Add(current);
        }

        return results;
    }

    /// <summary>
    /// Wraps superscripts, subscripts and main-run particles as TextFragments tagged with their
    /// script state; separators from the main run are kept as they are, and other element kinds are
    /// dropped. The final sort decides the order, not the order in which they were added.
    /// </summary>
    private ArrayList CreateFragments(bool measureGlyphs)
    {
        ArrayList results = new ArrayList();

        if (hasSuperscript)
        {
            foreach (ElementWrapper lineitem in superscripts)
            {
                TextParticle particle = lineitem.GetElement() as TextParticle;
                if (particle != null)
                    results.Add(new TextFragment(particle, measureGlyphs, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
            }
        }

        if (hasSubscript)
        {
            foreach (ElementWrapper lineitem in subscripts)
            {
                TextParticle particle = lineitem.GetElement() as TextParticle;
                if (particle != null)
                    results.Add(new TextFragment(particle, measureGlyphs, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
            }
        }

        foreach (ElementWrapper lineitem in this)
        {
            TextParticle particle = lineitem.GetElement() as TextParticle;
            if (particle != null)
            {
                results.Add(new TextFragment(particle, measureGlyphs, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                SeparatorElement separator = lineitem.GetElement() as SeparatorElement;
                if (separator != null)
                    results.Add(separator);
            }
        }

        results.Sort(fragmentComparer);

        return results;
    }

    /// <summary>
    /// Returns only the subscript and superscript wrappers, subscripts first; main-run items are
    /// not included.
    /// </summary>
    internal FlatElementList Leaves
    {
        get
        {
            FlatElementList lines = new FlatElementList();

            if (hasSubscript)
            {
                foreach (ElementWrapper line in subscripts)
                {
                    lines.Add(line);
                }
            }

            if (hasSuperscript)
            {
                foreach (ElementWrapper line in superscripts)
                {
                    lines.Add(line);
                }
            }

            return lines;
        }
    }

    /// <summary>
    /// Without side lists this defers to the base text. Otherwise it pools all three lists, sorts
    /// them by position and concatenates each item's text, so side-list text is interleaved where
    /// it appears on the page.
    /// </summary>
    internal override string Text
    {
        get
        {
            string text;

            if (!hasSubscript && !hasSuperscript)
                return base.Text;

            ArrayList partices = new ArrayList();
            for (int i = 0; i < GetCount(); i++)
            {
                partices.Add(GetItem(i));
            }

            if (hasSubscript)
            {
                for (int i = 0; i < subscripts.GetCount(); i++)
                {
                    partices.Add(subscripts.GetItem(i));
                }
            }

            if (hasSuperscript)
            {
                for (int i = 0; i < superscripts.GetCount(); i++)
                {
                    partices.Add(superscripts.GetItem(i));
                }
            }

            ElementSorter.SortByPosition(partices);

            StringBuilder texts = new StringBuilder();

            for (int i = 0; i < partices.Count; i++)
            {
                texts.Append(((LayoutElement)partices[i]).Text);
            }

            texts.Append("");

            text = texts.ToString();

            return text;
        }
    }

    /// <summary>
    /// Detection runs only while the cached value is Undefined; after that the stored flags are
    /// returned until a reset.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle
    {
        get
        {
            if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                DetectFontStyle();
            }

            return fontStyle;
        }
    }

    /// <summary>
    /// Takes the main run's origin when it has items, otherwise the first subscript's, then the
    /// first superscript's, and throws when all are empty.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            PointF offset = new PointF();

            if (GetCount() != 0)
            {
                offset = base.Origin;
            }
            else if (hasSubscript)
            {
                offset = subscripts.GetItem(0).Origin;
            }
            else if (hasSuperscript)
            {
                offset = superscripts.GetItem(0).Origin;
            }
            else
            {
                throw new InvalidOperationException("RenderError");
            }

            return offset;
        }
        set
        {
            // The delta is measured against the main run's origin and applied unchanged to every
            // list.
            PointF delta = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            Offset(delta);

            if (hasSubscript)
            {
                subscripts.Offset(delta);
            }

            if (hasSuperscript)
            {
                superscripts.Offset(delta);
            }

            // A uniform shift keeps the union intact, so the cached bounds are moved instead of
            // recomputed.
            bounds.X += delta.X;
            bounds.Y += delta.Y;
        }
    }

    internal bool HasLeading
    {
        get
        {
            return hasSubscript;
        }
    }

    internal bool HasTrailing
    {
        get
        {
            return hasSuperscript;
        }
    }

    #endregion  //Properties.

    #region Constants.

    private static readonly float styleThreshold;

    private static readonly IComparer fragmentComparer;

    /// <summary>
    /// Sets the 0.7 share a style must exceed in DetectFontStyle, and the one comparer shared by
    /// every CreateFragments sort.
    /// </summary>
    static TextLine()
    {
        styleThreshold = 0.7f;

        fragmentComparer = TextFragment.CreateComparer();
    }


    #endregion  //Constants.

    #region Fields.


    /// <summary>
    /// The union of the main run and side-list boxes; it must be refreshed after any change to
    /// membership.
    /// </summary>
    private RectangleF bounds;

    private bool hasSuperscript;

    private ElementList superscripts;

    private bool hasSubscript;

    private ElementList subscripts;

    /// <summary>
    /// Holds Undefined while the style needs detecting, and otherwise the detected flags or Mixed.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

    #endregion  //Fields.
}
