/*
 * Holds the elements of one text line (runs and images) together with separate superscript and
 * subscript lists, and keeps one rectangle that also covers those side lists. Elements come in
 * through TryAddElement, which unpacks nested lines, lists and groups, while AppendRegular and
 * AppendSubscript fill the two side lists. Each change calls Calculate to rebuild the rectangle,
 * and TryAddElement also resets the cached style so that Style computes it again through
 * ComputeStyle. SplitIntoLines uses CreateRuns to wrap the runs as ScriptRun objects tagged with
 * their script level, sorts them by position, and merges neighbours into word runs, inserting
 * spaces based on the measured gaps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// A text line together with its superscript and subscript elements
/// </summary>
internal class TextLine : ElementList
{
    /// <summary>
    /// Fraction of the line's characters that a style must exceed to count as dominant in
    /// ComputeStyle; with 0.7, a style needs more than 70 percent.
    /// </summary>
    private static readonly float StyleThreshold;
    /// <summary>
    /// Orders the mixed list of ScriptRun and ImageElement objects that CreateRuns builds.
    /// </summary>
    private static readonly IComparer RunComparer;

    /// <summary>
    /// Both flags are set the first time an element is appended to a side list and are never
    /// cleared here; the lists stay null until then, so every reader checks the flag first.
    /// </summary>
    private bool hasSuperscript;
    private bool hasSubscript;
    private ElementList superscripts;
    private ElementList subscripts;
    /// <summary>
    /// Combined rectangle returned by GetBounds, widened by the side lists in Calculate; Bounds
    /// returns only the main line's rectangle.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeStyle; Undefined means it must be computed again on the next Style
    /// call.
    /// </summary>
    private FontStyle style;

    static TextLine()
    {
        StyleThreshold = 0.7f;
        RunComparer = ScriptRun.CreateComparer();
    }

    /// <summary>
    ///  Constructor
    /// </summary>
    /// <param name="elements"></param>
    internal TextLine(ElementList elements)
    {
        // Each element goes through the interface's TryAddElement, so nested lines, lists and
        // groups are unpacked rather than stored whole.
        for (int i = 0; i < elements.Count(); i++)
        {
            ((IElementSink)this).TryAddElement(elements.ItemAt(i));

            // The bounds are rebuilt after every element, so they are current even while the loop
            // is still running.
            this.Calculate();
        }

        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="items"></param>
    internal TextLine(ElementCollection items)
    {
        foreach (ElementItem item in items)
        {
            ((IElementSink)this).TryAddElement(item.GetElement());
            // The item is released only after its element has been handed to TryAddElement.
            item.Release();
            this.Calculate();
        }
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="lines"></param>
    internal TextLine(ArrayList lines)
        : base(lines)
    {
        // The base constructor has already taken the list; the side lists are still empty, so
        // Calculate only adds the base bounds.
        this.Calculate();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="run"></param>
    internal TextLine(TextRun run)
        : base((TextElement)run)
    {
        this.Calculate();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// draws the line and the frames of its subscript and superscript parts
    /// </summary>
    /// <param name="context"></param>
    internal override void Render(RenderContext context)
    {
        // The main elements are drawn by the base first, then a frame is drawn around the combined
        // rectangle, then each side list is drawn with its own frame colour.
        base.Render(context);
        RenderHelper.DrawFrame(context, this.GetBounds(), RenderHelper.LineFrameColor);

        if (this.hasSubscript)
        {
            ((TextElement)this.subscripts).Render(context);
            RenderHelper.DrawFrame(context, this.subscripts.GetBounds(), RenderHelper.SubscriptFrameColor);
        }

        if (this.hasSuperscript)
        {
            ((TextElement)this.superscripts).Render(context);
            RenderHelper.DrawFrame(context, this.superscripts.GetBounds(), RenderHelper.SuperscriptFrameColor);
        }
    }

    /// <summary>
    /// the function be invoked to limit the operation of Add
    /// </summary>
    /// <param name="element">the elements of the page can be Add</param>
    /// <returns>whether the element was taken</returns>
    internal override bool TryAddElement(TextElement element)
    {
        // Runs and images go straight to the base list. A TextLine is merged: its main items are
        // added recursively, its subscripts through AppendSubscript and its superscripts through
        // AppendRegular. Lists and groups are unpacked item by item. Any other type returns false
        // and leaves bounds and style unchanged.
        bool added = true;

        if (element is TextRun || element is ImageElement)
        {
            // This branch reports true whatever the base call returns.
            base.TryAddElement(element);
        }
        else
        {
            TextLine line = element as TextLine;
            if (line != null)
            {
                for (int i = 0; i < line.Count(); i++)
                {
                    ((IElementSink)this).TryAddElement(line.ItemAt(i));
                }

                // The other line's side lists keep their level here, unlike in AppendRegular and
                // AppendSubscript, which flatten everything into one list.
                if (line.hasSubscript)
                {
                    for (int i = 0; i < line.subscripts.Count(); i++)
                    {
                        this.AppendSubscript(line.subscripts.ItemAt(i));
                    }
                }

                if (line.hasSuperscript)
                {
                    for (int i = 0; i < line.superscripts.Count(); i++)
                    {
                        this.AppendRegular(line.superscripts.ItemAt(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementItem item in list)
                    {
                        ((IElementSink)this).TryAddElement(item.GetElement());
                    }
                }
                else
                {
                    // Groups are enumerated like lists, one ElementItem at a time.
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementItem item in group)
                        {
                            ((IElementSink)this).TryAddElement(item.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        // Rebuilding the bounds and resetting the style to Undefined makes the next Style call
        // count the new characters.
        if (added)
        {
            this.Calculate();
            this.style = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// adds an element to the superscript part of the line
    /// </summary>
    /// <param name="element"></param>
    internal void AppendRegular(TextElement element)
    {
        // The flag and the list are set up before the type check, so an element that throws below
        // still leaves hasSuperscript true.
        this.hasSuperscript = true;
        if (this.superscripts == null)
        {
            this.superscripts = new ElementList();
        }

        // A TextRun is added as it is. A TextLine is flattened: its main, subscript and
        // superscript items all land in this superscript list. Any other type throws.
        if (element is TextRun)
        {
            ((IElementSink)this.superscripts).TryAddElement(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 13));
            }

            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count(); i++)
            {
                ((IElementSink)this.superscripts).TryAddElement(line.ItemAt(i));
            }

            if (line.hasSubscript)
            {
                for (int i = 0; i < line.subscripts.Count(); i++)
                {
                    ((IElementSink)this.superscripts).TryAddElement(line.subscripts.ItemAt(i));
                }
            }

            if (line.hasSuperscript)
            {
                for (int i = 0; i < line.superscripts.Count(); i++)
                {
                    ((IElementSink)this.superscripts).TryAddElement(line.superscripts.ItemAt(i));
                }
            }
        }

        // Widens the combined rectangle by the new superscript items.
        this.Calculate();
    }

    /// <summary>
    /// adds an element to the subscript part of the line
    /// </summary>
    /// <param name="element"></param>
    internal void AppendSubscript(TextElement element)
    {
        // As in AppendRegular, the flag and the list exist even when the element is rejected
        // below.
        this.hasSubscript = true;
        if (this.subscripts == null)
        {
            this.subscripts = new ElementList();
        }

        // A TextLine is flattened in the same way, so even its superscripts become subscripts of
        // this line.
        if (element is TextRun)
        {
            ((IElementSink)this.subscripts).TryAddElement(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 12));
            }

            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count(); i++)
            {
                ((IElementSink)this.subscripts).TryAddElement(line.ItemAt(i));
            }

            if (line.hasSubscript)
            {
                for (int i = 0; i < line.subscripts.Count(); i++)
                {
                    ((IElementSink)this.subscripts).TryAddElement(line.subscripts.ItemAt(i));
                }
            }

            if (line.hasSuperscript)
            {
                for (int i = 0; i < line.superscripts.Count(); i++)
                {
                    ((IElementSink)this.subscripts).TryAddElement(line.superscripts.ItemAt(i));
                }
            }
        }

        // Widens the combined rectangle by the new subscript items.
        this.Calculate();
    }

    /// <summary>
    /// recalculates the bound area including superscript and subscript elements
    /// </summary>
    private void Calculate()
    {
        // The main line's bounds are refreshed first, then the combined rectangle is rebuilt from
        // RectangleFactory.Create and grown by each side item.
        base.UpdateBounds();
        this.bounds = RectangleFactory.Create();

        // Superscripts may push the top, left and right edges outward but never the bottom;
        // subscripts may push the bottom, left and right edges but never the top.
        if (this.hasSuperscript)
        {
            for (int i = 0; i < this.superscripts.Count(); i++)
            {
                if (this.bounds.Top > this.superscripts.ItemAt(i).GetBounds().Top)
                {
                    // Height grows before Y moves, so the bottom stays fixed. For example, Y=10
                    // and Height=20 (bottom 30) with a superscript top of 6 gives Height 24 and Y
                    // 6, and the bottom is still 30.
                    this.bounds.Height += this.bounds.Top - this.superscripts.ItemAt(i).GetBounds().Top;
                    this.bounds.Y = this.superscripts.ItemAt(i).GetBounds().Y;
                }

                if (this.bounds.Left > this.superscripts.ItemAt(i).GetBounds().Left)
                {
                    // Width grows by the overhang before X moves, which keeps the right edge where
                    // it was.
                    this.bounds.Width += this.bounds.Left - this.superscripts.ItemAt(i).GetBounds().Left;
                    this.bounds.X = this.superscripts.ItemAt(i).GetBounds().X;
                }

                if (this.bounds.Right < this.superscripts.ItemAt(i).GetBounds().Right)
                {
                    // Only the width changes here; X stays, so the left edge is unchanged.
                    this.bounds.Width += this.superscripts.ItemAt(i).GetBounds().Right - this.bounds.Right;
                }
            }
        }

        if (this.hasSubscript)
        {
            for (int i = 0; i < this.subscripts.Count(); i++)
            {
                if (this.bounds.Bottom < this.subscripts.ItemAt(i).GetBounds().Bottom)
                {
                    // Y is not touched, so the top stays fixed. For example, bottom 30 and a
                    // subscript bottom of 34 adds 4 to Height.
                    this.bounds.Height += this.subscripts.ItemAt(i).GetBounds().Bottom - this.bounds.Bottom;
                }

                if (this.bounds.Left > this.subscripts.ItemAt(i).GetBounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.subscripts.ItemAt(i).GetBounds().Left;
                    this.bounds.X = this.subscripts.ItemAt(i).GetBounds().X;
                }

                if (this.bounds.Right < this.subscripts.ItemAt(i).GetBounds().Right)
                {
                    this.bounds.Width += this.subscripts.ItemAt(i).GetBounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// determines the dominant font style of the line
    /// </summary>
    private void ComputeStyle()
    {
        // Slots 0, 1 and 2 hold the character counts for regular, bold and italic. An element that
        // carries two flags counts in both slots, so the slots can add up to more than the total.
        float[] styleLength = new float[3];
        int styleTotalLength = 0;

        // Only main-line elements are counted; superscripts and subscripts do not affect the
        // style.
        for (int i = 0; i < this.Count(); i++)
        {
            TextElement element = base.ItemAt(i);
            if ((element.Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                styleLength[0] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                styleLength[1] += element.Text().Length;
            }
            if ((element.Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                styleLength[2] += element.Text().Length;
            }
            styleTotalLength += element.Text().Length;
        }

        for (int i = 0; i < 3; i++)
        {
            // Each count becomes a fraction of all characters. For example, 10 bold characters out
            // of 12 gives about 0.83.
            styleLength[i] /= styleTotalLength;
        }

        bool isStyleFound = false;
        for (int i = 0; i < 3; i++)
        {
            // Every style above the threshold is ORed in, so regular, bold and italic can combine.
            // For example, 0.83 bold passes, while 8 of 12 (0.67) does not.
            if (styleLength[i] > StyleThreshold)
            {
                switch (i)
                {
                    case 0:
                        this.style |= FontStyle.Regular;
                        isStyleFound = true;
                        break;
                    case 1:
                        this.style |= FontStyle.Bold;
                        isStyleFound = true;
                        break;
                    case 2:
                        this.style |= FontStyle.Italic;
                        isStyleFound = true;
                        break;
                }
            }
        }

        // If no style passes the threshold, the line is marked Mixed.
        if (!isStyleFound)
        {
            this.style = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// the bound area of the innerelement
    /// </summary>
    internal override RectangleF GetBounds()
    {
        return this.bounds;
    }

    /// <summary>
    ///  Split superscript and subscript info
    /// </summary>
    /// <returns>the runs and images of the line</returns>
    internal ArrayList SplitIntoLines(bool isSplitStyle, RecognitionMode recMode, float minMatchStyle, float minMatchFontSize)
    {
        ArrayList elements = new ArrayList();
        // A line with no main elements returns an empty list, even when it has superscripts or
        // subscripts.
        if (this.IsEmpty())
        {
            return elements;
        }

        // Runs from all three levels are merged into one list sorted by position; wordLine is the
        // run before the current one, and preWordLine is the run before that.
        ArrayList innerElements = this.CreateRuns(isSplitStyle);
        StringBuilder wordText = new StringBuilder(this.Count());
        ScriptRun wordLine = null;
        ScriptRun preWordLine = null;
        int spaceCount = 0;
        // The offset is passed by reference to every GetSpacing call, so the spacing state carries
        // from one run to the next.
        float offset = 0f;

        for (int i = 0; i < innerElements.Count; ++i)
        {
            ScriptRun currentWordLine = innerElements[i] as ScriptRun;
            if (currentWordLine != null)
            {
                if (i == 0)
                {
                    // For the first run only, leading spacing measured with minMatchStyle is put
                    // before its text as indentation.
                    string indentation = currentWordLine.GetSpacing(minMatchStyle, minMatchFontSize, ref offset);
                    if (indentation.Length > 0)
                    {
                        currentWordLine.SetText(indentation + currentWordLine.GetText());
                    }
                }

                if (wordLine != null)
                {
                    wordText.Append(wordLine.GetText());
                    // The gap is measured from the previous run's right edge (Left plus width);
                    // the spaces it yields are added to wordText and to spaceCount.
                    string space = currentWordLine.GetSpacing(wordLine.Left() + wordLine.Size().Width, minMatchFontSize, ref offset);
                    spaceCount += space.Length;
                    if (space.Length > 0)
                    {
                        wordText.Append(space);
                    }

                    // While runs can merge, their text keeps accumulating and nothing is emitted.
                    // When they cannot, the previous run takes all the accumulated text and
                    // padding and is emitted.
                    if (!currentWordLine.CanMerge(wordLine))
                    {
                        wordLine.SetText(wordText.ToString());
                        wordLine.SetPaddingCount(wordLine.PaddingCount() + spaceCount);
                        wordText.Length = 0;
                        spaceCount = 0;
                        // Superscript and subscript runs are stretched to the extent of the run
                        // that follows them.
                        if (wordLine.State() != SuperscriptStateEnum.Regular)
                        {
                            wordLine.ExtendTo(currentWordLine.Extent());
                        }
                        elements.Add(wordLine);
                    }
                }
            }
            else
            {
                ImageElement normalLine = innerElements[i] as ImageElement;
                if (normalLine != null)
                {
                    // Before an image, any pending word run is flushed so that the image keeps its
                    // place in the output order.
                    if (wordLine != null)
                    {
                        wordText.Append(wordLine.GetText());
                        if (recMode == RecognitionMode.Default)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The gap runs from the word's right edge to the image's right edge
                            // and is measured in character widths, rounded up only when the
                            // fraction is above 0.6. For example, 25/10 = 2.5 gives 2 spaces and
                            // 27/10 = 2.7 gives 3; a rate of 0.6 or less adds none.
                            float gap = normalLine.GetBounds().Right - wordLine.GetRectangle().Right;
                            float charWidth = wordLine.CharWidth();
                            double rate = gap / charWidth;
                            if (rate > 0.6f)
                            {
                                int startPos = (int)Math.Floor(rate);
                                int count = rate - startPos > 0.6f ? startPos + 1 : startPos;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            wordText.Append(spaces.ToString());
                        }

                        wordLine.SetText(wordText.ToString());
                        wordLine.SetPaddingCount(wordLine.PaddingCount() + spaceCount);
                        if (wordLine.State() != SuperscriptStateEnum.Regular)
                        {
                            wordLine.ExtendTo(currentWordLine.Extent());
                        }
                        elements.Add(wordLine);
                    }

                    // After an image, all word state is cleared, so the next run starts a new
                    // word.
                    preWordLine = null;
                    wordLine = null;
                    elements.Add(normalLine);
                    wordText.Length = 0;
                    spaceCount = 0;
                }
            }

            if (wordLine != null)
            {
                preWordLine = wordLine;
            }
            // After an image, currentWordLine is null, so wordLine also becomes null here.
            wordLine = currentWordLine;
        }

        // The last run is never emitted inside the loop; if merged text is waiting, it is joined
        // to the last run's text with the spacing measured from preWordLine.
        if (wordLine != null)
        {
            if (wordText.Length != 0 && preWordLine != null)
            {
                string space = preWordLine.GetSpacing(wordLine.Left() + wordLine.Size().Width, minMatchFontSize, ref offset);
                // Only a spacing equal to this particular string adds to the padding count.
                if (space == PdfNamedAction.b("", 18))
                {
                    spaceCount++;
                }
                wordLine.SetPaddingCount(wordLine.PaddingCount() + spaceCount);
                wordLine.SetText(wordText.ToString() + space + wordLine.GetText());
            }
            elements.Add(wordLine);
        }

        return elements;
    }

    /// <summary>
    /// creates the runs of the line, its superscripts and subscripts
    /// </summary>
    /// <param name="isSplitStyle">split with style or easy</param>
    /// <returns>sorted run collection</returns>
    private ArrayList CreateRuns(bool isSplitStyle)
    {
        ArrayList runs = new ArrayList();

        // Only TextRun items of the side lists are taken; images among them are left out.
        // Main-line images are kept as they are.
        if (this.hasSuperscript)
        {
            foreach (ElementItem item in this.superscripts)
            {
                TextRun run = item.GetElement() as TextRun;
                if (run != null)
                {
                    runs.Add(new ScriptRun(run, isSplitStyle, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.hasSubscript)
        {
            foreach (ElementItem item in this.subscripts)
            {
                TextRun run = item.GetElement() as TextRun;
                if (run != null)
                {
                    runs.Add(new ScriptRun(run, isSplitStyle, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementItem item in this)
        {
            TextRun run = item.GetElement() as TextRun;
            if (run != null)
            {
                runs.Add(new ScriptRun(run, isSplitStyle, SuperscriptStateEnum.Regular));
            }
            else
            {
                ImageElement image = item.GetElement() as ImageElement;
                if (image != null)
                {
                    runs.Add(image);
                }
            }
        }

        // Sorting by RunComparer decides the order in the output, not the order in which the three
        // levels were added.
        runs.Sort(RunComparer);
        return runs;
    }

    /// <summary>
    /// the subscript and superscript items of the line
    /// </summary>
    /// <returns></returns>
    internal ElementCollection Clone()
    {
        // Only subscript items and then superscript items are collected; main-line items are not
        // included.
        ElementCollection items = new ElementCollection();

        if (this.hasSubscript)
        {
            foreach (ElementItem item in this.subscripts)
            {
                items.AddItem(item);
            }
        }

        if (this.hasSuperscript)
        {
            foreach (ElementItem item in this.superscripts)
            {
                items.AddItem(item);
            }
        }

        return items;
    }

    /// <summary>
    /// the text of the line including superscripts and subscripts in position order
    /// </summary>
    /// <returns></returns>
    internal override string Text()
    {
        string result;

        // With side lists present, all elements from the three levels are ordered by
        // TextLayoutUtility.SortByPosition before being joined, so scripts appear where they sit
        // in the line.
        if (this.hasSubscript || this.hasSuperscript)
        {
            ArrayList innerLines = new ArrayList();
            for (int i = 0; i < this.Count(); i++)
            {
                innerLines.Add(base.ItemAt(i));
            }

            if (this.hasSubscript)
            {
                for (int i = 0; i < this.subscripts.Count(); i++)
                {
                    innerLines.Add(this.subscripts.ItemAt(i));
                }
            }

            if (this.hasSuperscript)
            {
                for (int i = 0; i < this.superscripts.Count(); i++)
                {
                    innerLines.Add(this.superscripts.ItemAt(i));
                }
            }

            TextLayoutUtility.SortByPosition(innerLines);
            StringBuilder stringPageLine = new StringBuilder();
            for (int i = 0; i < innerLines.Count; i++)
            {
                stringPageLine.Append(((TextElement)innerLines[i]).Text());
            }
            // A fixed string from PdfNamedAction.b is appended only on this path; the plain case
            // relies on base.Text.
            stringPageLine.Append(PdfNamedAction.b("", 12));
            result = stringPageLine.ToString();
        }
        else
        {
            result = base.Text();
        }
        return result;
    }

    /// <summary>
    /// the bound area of the main line
    /// </summary>
    internal new RectangleF Bounds()
    {
        // Unlike GetBounds, this returns only the main line's rectangle, without the side lists.
        return base.Bounds();
    }

    /// <summary>
    /// the font style of the line
    /// </summary>
    internal override FontStyle Style()
    {
        // The style is computed lazily and cached until TryAddElement resets it.
        if (this.style == FontStyle.Undefined)
        {
            this.ComputeStyle();
        }
        return this.style;
    }

    /// <summary>
    /// the location of the line
    /// </summary>
    internal override PointF Location()
    {
        // Falls back to the first subscript, then to the first superscript, when the main line is
        // empty, and throws when all of them are empty.
        if (this.Count() != 0)
        {
            return base.Location();
        }

        if (this.hasSubscript)
        {
            return this.subscripts.ItemAt(0).Location();
        }

        if (this.hasSuperscript)
        {
            return this.superscripts.ItemAt(0).Location();
        }

        throw new InvalidOperationException(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// moves the line with its superscripts and subscripts to the given location
    /// </summary>
    /// <param name="location"></param>
    internal override void SetLocation(PointF location)
    {
        // The shift is measured against the main line's location. For example, moving from (10,20)
        // to (15,18) gives an offset of (5,-2), which is applied to all three parts.
        PointF offset = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
        this.Offset(offset);

        if (this.hasSubscript)
        {
            this.subscripts.Offset(offset);
        }

        if (this.hasSuperscript)
        {
            this.superscripts.Offset(offset);
        }

        // The combined rectangle is shifted by the same offset instead of being rebuilt with
        // Calculate.
        this.bounds.X += offset.X;
        this.bounds.Y += offset.Y;
    }

    /// <summary>
    /// whether the line has subscript elements
    /// </summary>
    internal bool HasSubscript()
    {
        return this.hasSubscript;
    }

    /// <summary>
    /// whether the line has superscript elements
    /// </summary>
    internal bool HasSuperscript()
    {
        return this.hasSuperscript;
    }
}
