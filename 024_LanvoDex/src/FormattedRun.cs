/*
 * Groups text and box elements into one run that can also carry two attached element lists,
 * "primary" and "secondary", and turns the run into positioned text fragments for output. Adding
 * goes through Add, AddPrimary and AddSecondary, which flatten nested runs and lists, and then
 * AdjustDimension recomputes the cached bounds. The font style is cached in fontStyle, reset to
 * Undefined whenever main elements change and recomputed lazily by the FontStyle getter.
 * ToPageElement tags primary items as superscript and secondary items as subscript and sorts
 * everything. ToPageElementAdjusted then merges neighbouring fragments and pads text before boxes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class FormattedRun : ElementList
{
    /// <summary>
    /// Each element goes through the overriding Add, so nested runs, lists and sequences are
    /// flattened. Bounds are recomputed after every single addition.
    /// </summary>
    internal FormattedRun(ElementList elements)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            this.Add(elements[i]);

            AdjustDimension();
        }

        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Each item's Content is added before EndEdit is called on that item.
    /// </summary>
    internal FormattedRun(ElementCollection collection)
    {
        foreach (IElement item in collection)
        {
            this.Add(item.Content);

            item.EndEdit();

            AdjustDimension();
        }

        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements, so bounds are computed once afterwards.
    /// </summary>
    internal FormattedRun(ArrayList elements)
        : base(elements)
    {
        AdjustDimension();
        this.fontStyle = FontStyle.Undefined;
    }

    internal FormattedRun(TextElement element)
        : base(element)
    {
        AdjustDimension();
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the boxes of the main elements and outlines the run's own bounds. Each attached list
    /// that is present then draws its own boxes and gets an outline in its own style.
    /// </summary>
    internal override void AddBoxes(RenderContext context)
    {
        base.AddElementBoxes(context);
        ElementPainter.DrawRectangle(context, this.RectangleD, ElementPainter.MainStyle);

        if (this.hasSecondary)
        {
            this.secondaryElements.AddBoxes(context);
            ElementPainter.DrawRectangle(context, this.secondaryElements.RectangleD, ElementPainter.SecondaryStyle);
        }
        if (this.hasPrimary)
        {
            this.primaryElements.AddBoxes(context);
            ElementPainter.DrawRectangle(context, this.primaryElements.RectangleD, ElementPainter.PrimaryStyle);
        }
    }

    /// <summary>
    /// Returns false and changes nothing for element types it does not handle. FormattedRun is
    /// tested before ElementList because FormattedRun derives from ElementList and would otherwise
    /// be flattened without its attached lists.
    /// </summary>
    internal override bool Add(Element element)
    {
        bool added;
        FormattedRun run = null;
        ElementList list = null;
        ElementSequence sequence = null;

        added = true;

        if (element is TextElement || element is BoxElement)
            base.Add(element);
        else if (element is FormattedRun)
        {
            // A nested run is copied element by element, so the result holds no nested run. Its
            // attached lists are moved into this run's matching attached lists.
            run = element as FormattedRun;
            for (int i = 0; i < run.Count; i++)
                Add(run[i]);

            if (run.hasSecondary)
            {
                for (int i = 0; i < run.secondaryElements.Count; i++)
                    AddSecondary(run.secondaryElements[i]);
            }

            if (run.hasPrimary)
            {
                for (int i = 0; i < run.primaryElements.Count; i++)
                    AddPrimary(run.primaryElements[i]);
            }
        }
        else if (element is ElementList)
        {
            list = element as ElementList;
            // Lists and sequences are unwrapped through each item's Content, recursing so that
            // nested structures end up flat.
            foreach (IElement item in list)
                Add(item.Content);
        }
        else if (element is ElementSequence)
        {
            sequence = element as ElementSequence;
            foreach (IElement item in sequence)
                Add(item.Content);
        }
        else
        {
            added = false;
        }

        if (added)
        {
            // Resetting fontStyle makes the FontStyle getter recount styles over the new set of
            // main elements.
            AdjustDimension();
            this.fontStyle = FontStyle.Undefined;
        }

        return added;
    }

    /// <summary>
    /// Accepts only a TextElement or a FormattedRun and throws InvalidOperationException otherwise.
    /// hasPrimary is set before the type check, so it is already true when the throw happens. For a
    /// nested run, its main, secondary and primary elements are all added flat to this run's
    /// primary list. fontStyle is not reset here because DetermineFontStyle reads only the main
    /// elements.
    /// </summary>
    internal void AddPrimary(Element element)
    {
        FormattedRun run;

        this.hasPrimary = true;

        if (this.primaryElements == null)
            this.primaryElements = new ElementList();

        if (element is TextElement)
            this.primaryElements.Add(element);
        else if (element is FormattedRun)
        {
            run = (FormattedRun)element;

            for (int i = 0; i < run.Count; i++)
                this.primaryElements.Add(run[i]);

            if (run.hasSecondary)
            {
                for (int i = 0; i < run.secondaryElements.Count; i++)
                    this.primaryElements.Add(run.secondaryElements[i]);
            }

            if (run.hasPrimary)
            {
                for (int i = 0; i < run.primaryElements.Count; i++)
                    this.primaryElements.Add(run.primaryElements[i]);
            }
        }
        else { throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 9)); }

        AdjustDimension();
    }

    /// <summary>
    /// Mirrors AddPrimary but fills the secondary list. A nested run's main, secondary and primary
    /// elements all land in this run's secondary list.
    /// </summary>
    internal void AddSecondary(Element element)
    {
        FormattedRun run;

        this.hasSecondary = true;

        if (this.secondaryElements == null)
            this.secondaryElements = new ElementList();

        if (element is TextElement)
            this.secondaryElements.Add(element);
        else if (element is FormattedRun)
        {
            run = (FormattedRun)element;

            for (int i = 0; i < run.Count; i++)
                this.secondaryElements.Add(run[i]);

            if (run.hasSecondary)
            {
                for (int i = 0; i < run.secondaryElements.Count; i++)
                    this.secondaryElements.Add(run.secondaryElements[i]);
            }

            if (run.hasPrimary)
            {
                for (int i = 0; i < run.primaryElements.Count; i++)
                    this.secondaryElements.Add(run.primaryElements[i]);
            }
        }
        else { throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 1)); }

        AdjustDimension();
    }

    /// <summary>
    /// Recomputes the bounds field from a fresh rectangle. Primary elements can move its top, left
    /// and right edges, and secondary elements can move its bottom, left and right edges. For
    /// example, if a primary element's top is 3 units above bounds.Top, Y moves up to that top and
    /// Height grows by 3, so the bottom stays put.
    /// </summary>
    private void AdjustDimension()
    {
        base.UpdateBounds();

        this.bounds = GeometryHelper.NewRectangle();

        if (this.hasPrimary)
        {
            for (int i = 0; i < this.primaryElements.Count; i++)
            {
                if (this.bounds.Top > this.primaryElements[i].RectangleD.Top)
                {
                    this.bounds.Height += this.bounds.Top - this.primaryElements[i].RectangleD.Top;
                    this.bounds.Y = this.primaryElements[i].RectangleD.Y;
                }

                if (this.bounds.Left > this.primaryElements[i].RectangleD.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.primaryElements[i].RectangleD.Left;
                    this.bounds.X = this.primaryElements[i].RectangleD.X;
                }

                if (this.bounds.Right < this.primaryElements[i].RectangleD.Right)
                    this.bounds.Width += this.primaryElements[i].RectangleD.Right - this.bounds.Right;
            }
        }

        if (this.hasSecondary)
        {
            for (int i = 0; i < this.secondaryElements.Count; i++)
            {
                if (this.bounds.Bottom < this.secondaryElements[i].RectangleD.Bottom)
                    this.bounds.Height += this.secondaryElements[i].RectangleD.Bottom - this.bounds.Bottom;

                if (this.bounds.Left > this.secondaryElements[i].RectangleD.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.secondaryElements[i].RectangleD.Left;
                    this.bounds.X = this.secondaryElements[i].RectangleD.X;
                }

                if (this.bounds.Right < this.secondaryElements[i].RectangleD.Right)
                    this.bounds.Width += this.secondaryElements[i].RectangleD.Right - this.bounds.Right;
            }
        }
    }

    /// <summary>
    /// Adds up the text length of the main elements carrying each of Regular, Bold and Italic, then
    /// divides each sum by the total length. A style is OR-ed into fontStyle only if its share
    /// exceeds splitThreshold (0.7). For example, 8 bold and 2 regular characters give Bold at 0.8.
    /// Six bold and four italic characters give 0.6 and 0.4, so no style passes and the result is
    /// Mixed.
    /// </summary>
    private void DetermineFontStyle()
    {
        int i;
        float[] array;
        int count;
        bool hasStyle;

        array = new float[3];
        count = 0;

        for (i = 0; i < this.Count; i++)
        {
            if ((this[i].FontStyle & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += this[i].Text.Length;
            }
            if ((this[i].FontStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += this[i].Text.Length;
            }
            if ((this[i].FontStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += this[i].Text.Length;
            }
            count += this[i].Text.Length;
        }

        for (i = 0; i < 3; i++)
        {
            array[i] /= count;
        }

        hasStyle = false;

        for (i = 0; i < 3; i++)
        {
            if (array[i] > splitThreshold)
            {
                switch (i)
                {
                    case 0:
                        this.fontStyle |= FontStyle.Regular;
                        hasStyle = true;
                        break;
                    case 1:
                        this.fontStyle |= FontStyle.Bold;
                        hasStyle = true;
                        break;
                    case 2:
                        this.fontStyle |= FontStyle.Italic;
                        hasStyle = true;
                        break;
                }
            }
        }

        if (!hasStyle)
        {
            this.fontStyle = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached bounds from AdjustDimension or the Location setter; it is not recomputed
    /// on read.
    /// </summary>
    internal override RectangleF RectangleD
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Builds the run's line sections in sorted order. Mergeable neighbouring text fragments are
    /// joined into the last fragment of each group, and boxes are emitted as they are. An empty run
    /// yields an empty list.
    /// </summary>
    internal ArrayList ToPageElementAdjusted(bool getSoftHyphen, RecognitionMode recognitionMode, float restWidth, float standardHeight)
    {
        ArrayList lineSections;
        ArrayList pageElements;
        StringBuilder textBuilder;
        StringBuilder spaces;
        TextFragment textSection;
        TextFragment previousSection;
        TextFragment nextSection;
        BoxElement box;
        int position;
        float consumed;
        string text;
        double spaceCount;
        int count;

        lineSections = new ArrayList();

        if (this.IsEmpty())
        {
            return lineSections;
        }

        pageElements = this.ToPageElement(getSoftHyphen);

        // textBuilder holds the text of fragments already passed over but not yet emitted.
        // position counts how many characters GetCharacters inserted, so a fragment's Position can
        // be shifted by that amount. consumed is shared by reference across every GetCharacters
        // call.
        textBuilder = new StringBuilder(this.Count);

        textSection = null;
        previousSection = null;
        position = 0;
        consumed = 0f;

        for (int j = 0; j < pageElements.Count; j++)
        {
            nextSection = pageElements[j] as TextFragment;

            if (nextSection != null)
            {
                // Only the first element gets the characters returned for restWidth, and they are
                // prefixed to its own text.
                if (j == 0)
                {
                    text = nextSection.GetCharacters(restWidth, standardHeight, ref consumed);

                    if (text.Length > 0)
                        nextSection.Text = text + nextSection.Text;
                }

                // textSection is the previous fragment. Its text and the characters GetCharacters
                // returns for the space after its right edge are appended to the builder. The
                // builder is flushed into textSection only when the next fragment cannot merge
                // with it. Otherwise, the text keeps piling up and ends up prefixed to a later
                // fragment.
                if (textSection != null)
                {
                    textBuilder.Append(textSection.Text);
                    text = nextSection.GetCharacters(textSection.Left + textSection.Size.Width, standardHeight, ref consumed);
                    position += text.Length;

                    if (text.Length > 0)
                        textBuilder.Append(text);

                    if (!nextSection.CanMerge(textSection))
                    {
                        textSection.Text = textBuilder.ToString();
                        textSection.Position = textSection.Position + position;
                        textBuilder.Length = 0;
                        position = 0;

                        // A fragment that is not Regular takes the following fragment's Baseline
                        // when it is emitted.
                        if (textSection.Superscript != SuperscriptStateEnum.Regular)
                        {
                            textSection.Baseline = nextSection.Baseline;
                        }

                        lineSections.Add(textSection);
                    }
                }
            }
            else
            {
                box = pageElements[j] as BoxElement;

                if (box != null)
                {
                    // A box ends the pending text. The previous fragment is emitted with the
                    // builder's contents, then the box itself is added, and all merge state is
                    // cleared.
                    if (textSection != null)
                    {
                        textBuilder.Append(textSection.Text);

                        if (recognitionMode == RecognitionMode.Default)
                        {
                            spaces = new StringBuilder();
                            // In Default mode, the gap up to the box's right edge is filled with
                            // spaces. The gap is divided by the space width, and a remainder above
                            // 0.6 rounds up. For example, a gap of 27 with a space width of 10
                            // gives 2.7, so floor 2 plus 1 makes 3 spaces. A gap of 25 gives 2
                            // spaces, and a gap of 5 (0.5) gives none.
                            spaceCount = (box.RectangleD.Right - textSection.Bounds.Right) / textSection.SpaceWidth;

                            if (spaceCount > 0.6f)
                            {
                                count = (int)Math.Floor(spaceCount);

                                if (spaceCount - count > 0.6f)
                                    count = count + 1;

                                for (int k = 0; k < count; k++)
                                    spaces.Append(' ');
                            }

                            textBuilder.Append(spaces.ToString());
                        }

                        textSection.Text = textBuilder.ToString();
                        textSection.Position = textSection.Position + position;

                        if (textSection.Superscript != SuperscriptStateEnum.Regular && nextSection != null)
                        {
                            textSection.Baseline = nextSection.Baseline;
                        }

                        lineSections.Add(textSection);
                    }

                    previousSection = null;
                    textSection = null;
                    lineSections.Add(box);
                    textBuilder.Length = 0;
                    position = 0;
                }
            }

            // previousSection keeps the fragment before the current one; it is needed at the end
            // to fetch the characters between the last two fragments.
            if (textSection != null)
            {
                previousSection = textSection;
            }

            textSection = nextSection;
        }

        // The last fragment is never emitted inside the loop. If text is still pending, the
        // builder contents and the in-between characters are prefixed to it, and its Position is
        // shifted by the counted characters.
        if (textSection != null)
        {
            if (textBuilder.Length != 0 && previousSection != null)
            {
                text = previousSection.GetCharacters(textSection.Left + textSection.Size.Width, standardHeight, ref consumed);

                if (text == LanvoDex.Annotations.Pdf3DActivation.b("", 11))
                    position++;

                textSection.Position = textSection.Position + position;
                textSection.Text = textBuilder.ToString() + text + textSection.Text;
            }

            lineSections.Add(textSection);
        }

        return lineSections;
    }

    /// <summary>
    /// Turns the three lists into one sorted list. Primary text becomes Superscript fragments,
    /// secondary text becomes Subscript fragments, and main text becomes Regular fragments. Boxes
    /// are taken only from the main list, and other content is skipped. Sorting with
    /// segmentComparer decides the final order, not the order of the lists.
    /// </summary>
    private ArrayList ToPageElement(bool getSoftHyphen)
    {
        ArrayList sections;
        TextElement textElement;
        BoxElement box;

        sections = new ArrayList();

        if (this.hasPrimary)
        {
            foreach (IElement item in this.primaryElements)
            {
                textElement = item.Content as TextElement;

                if (textElement != null)
                    sections.Add(new TextFragment(textElement, getSoftHyphen,
                        SuperscriptStateEnum.Superscript));
            }
        }

        if (this.hasSecondary)
        {
            foreach (IElement item in this.secondaryElements)
            {
                textElement = item.Content as TextElement;

                if (textElement != null)
                    sections.Add(new TextFragment(textElement, getSoftHyphen,
                        SuperscriptStateEnum.Subscript));
            }
        }

        foreach (IElement item in this)
        {
            textElement = item.Content as TextElement;

            if (textElement != null)
            {
                sections.Add(new TextFragment(textElement, getSoftHyphen,
                    SuperscriptStateEnum.Regular));
            }
            else
            {
                box = item.Content as BoxElement;

                if (box != null)
                {
                    sections.Add(box);
                }
            }
        }

        sections.Sort(segmentComparer);

        return sections;
    }

    /// <summary>
    /// Builds a new collection on every call, with the secondary elements first and then the
    /// primary ones.
    /// </summary>
    internal ElementCollection AttachedElements
    {
        get
        {
            ElementCollection elements;

            elements = new ElementCollection();

            if (this.hasSecondary)
            {
                foreach (IElement item in this.secondaryElements)
                {
                    elements.Add(item);
                }
            }

            if (this.hasPrimary)
            {
                foreach (IElement item in this.primaryElements)
                {
                    elements.Add(item);
                }
            }

            return elements;
        }
    }

    /// <summary>
    /// Without attached lists this is the base text. Otherwise all main, secondary and primary
    /// elements are sorted together by ElementSorter, and their texts are joined and followed by a
    /// carriage return.
    /// </summary>
    internal override string Text
    {
        get
        {
            string text;
            ArrayList lineSections;
            StringBuilder textBuilder;

            if (!this.hasSecondary & !this.hasPrimary)
            {
                text = base.Text;
            }
            else
            {
                lineSections = new ArrayList();

                for (int i = 0; i < base.Count; i++)
                {
                    lineSections.Add(base[i]);
                }

                if (this.hasSecondary)
                {
                    for (int i = 0; i < this.secondaryElements.Count; i++)
                    {
                        lineSections.Add(this.secondaryElements[i]);
                    }
                }

                if (this.hasPrimary)
                {
                    for (int i = 0; i < this.primaryElements.Count; i++)
                    {
                        lineSections.Add(this.primaryElements[i]);
                    }
                }

                ElementSorter.Sort(lineSections);

                textBuilder = new StringBuilder();

                for (int i = 0; i < lineSections.Count; i++)
                {
                    textBuilder.Append(((Element)lineSections[i]).Text);
                }

                textBuilder.Append("\r");

                text = textBuilder.ToString();
            }

            return text;
        }
    }

    internal RectangleF BaseRectangle
    {
        get
        {
            return this.GetBaseRectangle();
        }
    }

    /// <summary>
    /// Computed only while fontStyle is Undefined, so the result is cached until the next Add.
    /// </summary>
    internal override FontStyle FontStyle
    {
        get
        {
            if (this.fontStyle == FontStyle.Undefined)
            {
                DetermineFontStyle();
            }

            return this.fontStyle;
        }
    }

    /// <summary>
    /// Falls back to the first secondary element, then the first primary element, when the run has
    /// no main elements. It throws InvalidOperationException when all three are empty.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (this.Count != 0)
            {
                return base.Location;
            }

            if (this.hasSecondary)
            {
                return this.secondaryElements[0].Location;
            }

            if (this.hasPrimary)
            {
                return this.primaryElements[0].Location;
            }

            throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DActivation.b("", 4));
        }

        // Computes one offset from the current base location and applies it to the main, secondary
        // and primary elements. Shifting bounds by the same offset keeps it valid without calling
        // AdjustDimension.
        set
        {
            float x;
            float y;
            PointF p;

            x = value.X - base.Location.X;
            y = value.Y - base.Location.Y;
            p = new PointF(x, y);

            this.Translate(p);

            if (this.hasSecondary)
            {
                this.secondaryElements.Translate(p);
            }

            if (this.hasPrimary)
            {
                this.primaryElements.Translate(p);
            }

            this.bounds.X += p.X;

            this.bounds.Y += p.Y;
        }
    }

    internal bool HasSecondary
    {
        get
        {
            return this.hasSecondary;
        }
    }

    internal bool HasPrimary
    {
        get
        {
            return this.hasPrimary;
        }
    }

    /// <summary>
    /// splitThreshold is the share of text length a style must exceed in DetermineFontStyle.
    /// segmentComparer orders the sections in ToPageElement.
    /// </summary>
    static FormattedRun()
    {
        splitThreshold = 0.7f;

        segmentComparer = TextFragment.CreateComparer();
    }
}
