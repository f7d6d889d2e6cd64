/*
 * Groups one run of text lines and symbols with two optional side runs: a primary run placed above
 * it and a secondary run placed below it, which CollectSegments tags as superscript and subscript.
 * Elements enter through the constructors, AddElement, AddPrimary and AddSecondary, each of which
 * flattens nested composite runs and refreshes the cached bounds. GetTextSegments sorts all three
 * runs into one sequence of TextSegment and SymbolElement items and merges neighbouring segments,
 * adding spacing text between them. TextContent, DominantFontStyle, Location and SetLocation treat
 * the three runs as one element.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal class CompositeTextRun : ElementCollection2
{
    /// <summary>
    /// Share of characters, from 0 to 1, that one style must exceed before ComputeFontStyle gives
    /// the run that style.
    /// </summary>
    internal static float sizeRatio;

    /// <summary>
    /// Orders the mixed TextSegment and SymbolElement list in CollectSegments before
    /// GetTextSegments walks it.
    /// </summary>
    private static IComparer segmentComparer;

    /// <summary>
    /// Set by AddPrimary and never cleared; while true, primaryRun is non-null and is included in
    /// rendering, bounds, text and offsets.
    /// </summary>
    internal bool isLaidOut;
    /// <summary>
    /// Set by AddSecondary and never cleared; while true, secondaryRun is non-null.
    /// </summary>
    internal bool hasSecondaryRun;
    internal ElementCollection2 primaryRun;
    internal ElementCollection2 secondaryRun;
    /// <summary>
    /// Cached extent rebuilt by ComputeBounds after each add and shifted in place by SetLocation;
    /// Bounds returns it as is.
    /// </summary>
    internal RectangleF bounds;

    static CompositeTextRun()
    {
        sizeRatio = 0.7f;
        segmentComparer = TextSegment.CreateComparer();
    }

    /// <summary>
    /// Copies every element of the given collection through AddElement, so nested composites are
    /// flattened, and leaves the font style to be computed on first request.
    /// </summary>
    internal CompositeTextRun(ElementCollection2 listLine)
    {
        for (int i = 0; i < listLine.ElementCount(); i++)
        {
            this.AddElement(listLine.ElementAt(i));
            this.ComputeBounds();
        }
        base.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Each holder is detached after its element is taken, so the row gives up its items to this
    /// run.
    /// </summary>
    internal CompositeTextRun(ElementRow listParagraphItem)
    {
        foreach (ElementHolder paragraphItem in listParagraphItem)
        {
            this.AddElement(paragraphItem.GetElement());
            paragraphItem.Detach();
            this.ComputeBounds();
        }
        base.fontStyle = FontStyle.Undefined;
    }

    internal CompositeTextRun(ArrayList listLine) : base(listLine)
    {
        this.ComputeBounds();
        base.fontStyle = FontStyle.Undefined;
    }

    internal CompositeTextRun(TextLine line) : base((LayoutElement) line)
    {
        this.ComputeBounds();
        base.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements first, then each side run that exists, each with its own frame pen
    /// so the three parts can be told apart.
    /// </summary>
    internal override void RenderTo(Canvas context)
    {
        base.RenderTo(context);
        ElementPainter.DrawFrame(context, this.Bounds(), ElementPainter.CompositePen);
        if (this.hasSecondaryRun)
        {
            secondaryRun.RenderTo(context);
            ElementPainter.DrawFrame(context, secondaryRun.Bounds(), ElementPainter.SecondaryPen);
        }
        if (isLaidOut)
        {
            primaryRun.RenderTo(context);
            ElementPainter.DrawFrame(context, primaryRun.Bounds(), ElementPainter.PrimaryPen);
        }
    }

    /// <summary>
    /// Adds an element to the main run, or unpacks a container into its parts, and returns false
    /// without changing anything when the type is not handled. The CompositeTextRun test must come
    /// before the ElementCollection2 test, because a composite is also a collection; otherwise its
    /// side runs would be lost. For example, adding a composite whose secondary run holds two lines
    /// adds its main elements here and passes the two lines to AddSecondary.
    /// </summary>
    internal override bool AddElement(LayoutElement other)
    {
        bool added = true;
        if (other is TextLine || other is SymbolElement)
        {
            base.AddElement(other);
        }
        else
        {
            CompositeTextRun another = other as CompositeTextRun;
            if (another != null)
            {
                for (int i = 0; i < another.ElementCount(); i++)
                {
                    this.AddElement(another.ElementAt(i));
                }
                if (another.hasSecondaryRun)
                {
                    for (int j = 0; j < another.secondaryRun.ElementCount(); j++)
                    {
                        this.AddSecondary(another.secondaryRun.ElementAt(j));
                    }
                }
                if (another.isLaidOut)
                {
                    for (int k = 0; k < another.primaryRun.ElementCount(); k++)
                    {
                        this.AddPrimary(another.primaryRun.ElementAt(k));
                    }
                }
            }
            else
            {
                // Other collections and paragraph lines are unpacked one holder at a time, so each
                // item goes back through this method and nested containers are flattened too.
                ElementCollection2 list = other as ElementCollection2;
                if (list != null)
                {
                    foreach (ElementHolder paragraphItem in list)
                    {
                        this.AddElement(paragraphItem.GetElement());
                    }
                }
                else
                {
                    ParagraphLine paraline = other as ParagraphLine;
                    if (paraline != null)
                    {
                        foreach (ElementHolder paragraphItem in paraline)
                        {
                            this.AddElement(paragraphItem.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Resetting the style to Undefined makes DominantFontStyle count the styles again on its
        // next call.
        if (added)
        {
            this.ComputeBounds();
            base.fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds a line or a whole composite to the primary run, creating the run on first use. The
    /// levels of a composite are not kept: its main, secondary and primary elements all end up in
    /// primaryRun. Any other element type throws InvalidOperationException.
    /// </summary>
    internal void AddPrimary(LayoutElement line)
    {
        isLaidOut = true;
        if (this.primaryRun == null)
        {
            this.primaryRun = new ElementCollection2();
        }
        if (line is TextLine)
        {
            this.primaryRun.AddElement(line);
        }
        else
        {
            if (!(line is CompositeTextRun))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
            }
            CompositeTextRun box = (CompositeTextRun) line;
            for (int i = 0; i < box.ElementCount(); i++)
            {
                primaryRun.AddElement(box.ElementAt(i));
            }
            if (box.hasSecondaryRun)
            {
                for (int j = 0; j < box.secondaryRun.ElementCount(); j++)
                {
                    primaryRun.AddElement(box.secondaryRun.ElementAt(j));
                }
            }
            if (box.isLaidOut)
            {
                for (int k = 0; k < box.primaryRun.ElementCount(); k++)
                {
                    primaryRun.AddElement(box.primaryRun.ElementAt(k));
                }
            }
        }
        this.ComputeBounds();
    }

    /// <summary>
    /// Mirrors AddPrimary for the secondary run: a composite's main, secondary and primary elements
    /// all go into secondaryRun, and any other element type throws InvalidOperationException.
    /// </summary>
    internal void AddSecondary(LayoutElement line)
    {
        this.hasSecondaryRun = true;
        if (this.secondaryRun == null)
        {
            this.secondaryRun = new ElementCollection2();
        }
        if (line is TextLine)
        {
            this.secondaryRun.AddElement(line);
        }
        else
        {
            if (!(line is CompositeTextRun))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
            }
            CompositeTextRun box = (CompositeTextRun) line;
            for (int i = 0; i < box.ElementCount(); i++)
            {
                secondaryRun.AddElement(box.ElementAt(i));
            }
            if (box.hasSecondaryRun)
            {
                for (int j = 0; j < box.secondaryRun.ElementCount(); j++)
                {
                    secondaryRun.AddElement(box.secondaryRun.ElementAt(j));
                }
            }
            if (box.isLaidOut)
            {
                for (int k = 0; k < box.primaryRun.ElementCount(); k++)
                {
                    secondaryRun.AddElement(box.primaryRun.ElementAt(k));
                }
            }
        }
        this.ComputeBounds();
    }

    /// <summary>
    /// Starts from a fresh rectangle and widens it with the side runs. Primary elements can only
    /// move the top, left and right edges, and secondary elements only the bottom, left and right
    /// edges. For example, with Top 10 and Height 20 (Bottom 30), a primary line with Top 4 gives
    /// Height 26 and Y 4, so the bottom stays at 30.
    /// </summary>
    private void ComputeBounds()
    {
        int i;
        base.ResetState();
        bounds = BoundsFactory.Create();
        if (isLaidOut)
        {
            for (i = 0; i < primaryRun.ElementCount(); i++)
            {
                RectangleF upBound = primaryRun.ElementAt(i).Bounds();
                if (bounds.Top > upBound.Top)
                {
                    bounds.Height += bounds.Top - upBound.Top;
                    bounds.Y = upBound.Y;
                }
                if (bounds.Left > upBound.Left)
                {
                    bounds.Width += bounds.Left - upBound.Left;
                    bounds.X = upBound.X;
                }
                if (bounds.Right < upBound.Right)
                {
                    bounds.Width += upBound.Right - bounds.Right;
                }
            }
        }
        if (this.hasSecondaryRun)
        {
            for (i = 0; i < secondaryRun.ElementCount(); i++)
            {
                RectangleF downBound = secondaryRun.ElementAt(i).Bounds();
                if (bounds.Bottom < downBound.Bottom)
                {
                    bounds.Height += downBound.Bottom - bounds.Bottom;
                }
                if (bounds.Left > downBound.Left)
                {
                    bounds.Width += bounds.Left - downBound.Left;
                    bounds.X = downBound.X;
                }
                if (bounds.Right < downBound.Right)
                {
                    bounds.Width += downBound.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per style over the main elements only, so side runs never affect the
    /// result. An element whose style holds two flags counts toward both. Any share above sizeRatio
    /// sets that flag; when no share does, the style becomes Mixed. For example, 80 bold and 20
    /// regular characters give 0.8 and 0.2, so only Bold is set; 60 and 40 give Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        int totalLength = 0;
        float[] numArray = new float[3];
        for (int i = 0; i < this.ElementCount(); i++)
        {
            LayoutElement element = base.ElementAt(i);
            if ((element.DominantFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                numArray[0] += element.TextContent().Length;
            }
            if ((element.DominantFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                numArray[1] += element.TextContent().Length;
            }
            if ((element.DominantFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                numArray[2] += element.TextContent().Length;
            }
            totalLength += element.TextContent().Length;
        }
        for (int j = 0; j < 3; j++)
        {
            numArray[j] /= totalLength;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            if (numArray[k] > sizeRatio)
            {
                if (k == 0)
                {
                    base.fontStyle |= FontStyle.Regular;
                    flag = true;
                }
                else if (k == 1)
                {
                    base.fontStyle |= FontStyle.Bold;
                    flag = true;
                }
                else if (k == 2)
                {
                    base.fontStyle |= FontStyle.Italic;
                    flag = true;
                }
            }
        }
        if (!flag)
        {
            base.fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds()
    {
        return bounds;
    }

    /// <summary>
    /// Builds the output list in sorted order. A text segment is held back in drawingElement until
    /// the next item shows whether it continues it. reserveSpaceBuf gathers the text and spacing of
    /// a continuing chain, so the whole chain ends up as the text of its last segment. Symbols are
    /// passed through as they are and end any pending chain. preElement is the segment just before
    /// drawingElement in the chain.
    /// </summary>
    internal ArrayList GetTextSegments(bool displayAll, RecognitionMode recognitionMode, float emphasisOffset, float emphasisExtend)
    {
        ArrayList reList = new ArrayList();
        if (this.AllColumnsEmpty())
        {
            return reList;
        }
        ArrayList segmentList = this.CollectSegments(displayAll);
        StringBuilder reserveSpaceBuf = new StringBuilder(this.ElementCount());
        TextSegment drawingElement = null;
        TextSegment preElement = null;
        int elementSpaceWidth = 0;
        float judgeRatio = 0f;

        for (int index = 0; index < segmentList.Count; index++)
        {
            TextSegment processingElement = segmentList[index] as TextSegment;
            if (processingElement != null)
            {
                // Only the first segment gets leading spacing, measured from emphasisOffset
                // instead of from a previous segment.
                if (index == 0)
                {
                    string emphasisMarkText = processingElement.GetSpacing(emphasisOffset, emphasisExtend, ref judgeRatio);
                    if (emphasisMarkText.Length > 0)
                    {
                        processingElement.SetText(emphasisMarkText + processingElement.Text());
                    }
                }
                if (drawingElement != null)
                {
                    reserveSpaceBuf.Append(drawingElement.Text());
                    // Spacing is measured from the previous segment's right end (StartX plus
                    // width) to this segment, and its length is added to the space count that is
                    // stored when the chain is flushed.
                    string spaceText = processingElement.GetSpacing(drawingElement.StartX() + drawingElement.Size().Width, emphasisExtend, ref judgeRatio);
                    elementSpaceWidth += spaceText.Length;
                    if (spaceText.Length > 0)
                    {
                        reserveSpaceBuf.Append(spaceText);
                    }
                    // When this segment does not continue the chain, the gathered text, including
                    // the spacing just appended, becomes the previous segment's text. A
                    // superscript or subscript segment then takes the baseline of the segment that
                    // follows it.
                    if (!processingElement.IsContinuationOf(drawingElement))
                    {
                        drawingElement.SetText(reserveSpaceBuf.ToString());
                        drawingElement.SetSpaceCount(drawingElement.SpaceCount() + elementSpaceWidth);
                        reserveSpaceBuf.Length = 0;
                        elementSpaceWidth = 0;
                        if (drawingElement.SuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            drawingElement.SetBaseline(processingElement.Baseline());
                        }
                        reList.Add(drawingElement);
                    }
                }
            }
            else
            {
                SymbolElement symbolLine = segmentList[index] as SymbolElement;
                if (symbolLine != null)
                {
                    if (drawingElement != null)
                    {
                        reserveSpaceBuf.Append(drawingElement.Text());
                        // In Flow mode the gap up to the symbol becomes spaces. The gap is
                        // measured in space widths and rounded up only when the fraction is above
                        // 0.6. For example, a gap of 25 with space width 10 gives 2.5 and so 2
                        // spaces, 27 gives 3, and 5 gives 0.5 and so none.
                        if (recognitionMode == RecognitionMode.Flow)
                        {
                            StringBuilder space = new StringBuilder();
                            float distance = symbolLine.Bounds().Right - drawingElement.Bounds().Right;
                            double interval = distance / drawingElement.SpaceWidth();
                            if (interval > 0.6f)
                            {
                                int spaceLen = (int) Math.Floor(interval);
                                int spaceCount = interval - spaceLen > 0.6f ? spaceLen + 1 : spaceLen;
                                for (int i = 0; i < spaceCount; i++)
                                {
                                    space.Append(' ');
                                }
                            }
                            reserveSpaceBuf.Append(space.ToString());
                        }
                        drawingElement.SetText(reserveSpaceBuf.ToString());
                        drawingElement.SetSpaceCount(drawingElement.SpaceCount() + elementSpaceWidth);
                        if (drawingElement.SuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            drawingElement.SetBaseline(processingElement.Baseline());
                        }
                        reList.Add(drawingElement);
                    }
                    // After a symbol, both tracked segments are cleared, so the next text segment
                    // starts a new chain and gets no spacing from before the symbol.
                    preElement = null;
                    drawingElement = null;
                    reList.Add(symbolLine);
                    reserveSpaceBuf.Length = 0;
                    elementSpaceWidth = 0;
                }
            }
            // Moves the window on by one item; after a symbol, drawingElement becomes null because
            // the symbol is not a TextSegment.
            if (drawingElement != null)
            {
                preElement = drawingElement;
            }
            drawingElement = processingElement;
        }

        if (drawingElement == null)
        {
            return reList;
        }
        // A chain still open at the end is put into the last segment. The spacing from preElement
        // to the last segment's end goes between the gathered text and the last segment's own
        // text, and the space count is raised by one only when that spacing equals a fixed string
        // from DecryptString.
        if (reserveSpaceBuf.Length != 0 && preElement != null)
        {
            string tailSpace = preElement.GetSpacing(drawingElement.StartX() + drawingElement.Size().Width, emphasisExtend, ref judgeRatio);
            if (tailSpace == LanvoDex.Actions.PdfNamedAction.DecryptString("", 19))
            {
                elementSpaceWidth++;
            }
            drawingElement.SetSpaceCount(drawingElement.SpaceCount() + elementSpaceWidth);
            drawingElement.SetText(reserveSpaceBuf.ToString() + tailSpace + drawingElement.Text());
        }
        reList.Add(drawingElement);
        return reList;
    }

    /// <summary>
    /// Wraps primary lines as Superscript, secondary lines as Subscript and main lines as Regular,
    /// keeps main symbols unwrapped, skips other element types, and sorts the combined list with
    /// segmentComparer.
    /// </summary>
    private ArrayList CollectSegments(bool displayAll)
    {
        TextLine italicVerticalParagraphLine = null;
        TextLine upLine = null;
        SymbolElement symbolLine = null;
        ArrayList drawingElementList = new ArrayList();
        if (isLaidOut)
        {
            foreach (ElementHolder paragraphItem in primaryRun)
            {
                upLine = paragraphItem.GetElement() as TextLine;
                if (upLine != null)
                {
                    drawingElementList.Add(new TextSegment(upLine, displayAll, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSecondaryRun)
        {
            foreach (ElementHolder paragraphItem in this.secondaryRun)
            {
                italicVerticalParagraphLine = paragraphItem.GetElement() as TextLine;
                if (italicVerticalParagraphLine != null)
                {
                    drawingElementList.Add(new TextSegment(italicVerticalParagraphLine, displayAll, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementHolder paragraphItem in this)
        {
            TextLine line = paragraphItem.GetElement() as TextLine;
            if (line != null)
            {
                drawingElementList.Add(new TextSegment(line, displayAll, SuperscriptStateEnum.Regular));
            }
            else
            {
                symbolLine = paragraphItem.GetElement() as SymbolElement;
                if (symbolLine != null)
                {
                    drawingElementList.Add(symbolLine);
                }
            }
        }
        drawingElementList.Sort(segmentComparer);
        return drawingElementList;
    }

    /// <summary>
    /// Returns the holders of the secondary run followed by those of the primary run; main elements
    /// are not included.
    /// </summary>
    internal ElementRow GetRunItems()
    {
        ElementRow id = new ElementRow();
        if (this.hasSecondaryRun)
        {
            foreach (ElementHolder paragraphItem in this.secondaryRun)
            {
                id.AddItem(paragraphItem);
            }
        }
        if (isLaidOut)
        {
            foreach (ElementHolder paragraphItem in this.primaryRun)
            {
                id.AddItem(paragraphItem);
            }
        }
        return id;
    }

    /// <summary>
    /// With a side run present, merges all three runs, sorts them by position so the raised and
    /// lowered text falls into reading order, and ends the text with a carriage return; otherwise
    /// the base text is used unchanged.
    /// </summary>
    internal override string TextContent()
    {
        string returnText = null;
        if (this.hasSecondaryRun || isLaidOut)
        {
            ArrayList donList = new ArrayList();
            for (int i = 0; i < this.ElementCount(); i++)
            {
                donList.Add(base.ElementAt(i));
            }
            if (this.hasSecondaryRun)
            {
                for (int i = 0; i < this.secondaryRun.ElementCount(); i++)
                {
                    donList.Add(this.secondaryRun.ElementAt(i));
                }
            }
            if (isLaidOut)
            {
                for (int i = 0; i < this.primaryRun.ElementCount(); i++)
                {
                    donList.Add(this.primaryRun.ElementAt(i));
                }
            }
            ElementUtil.SortByPosition(donList);

            StringBuilder buf = new StringBuilder();
            for (int i = 0; i < donList.Count; i++)
            {
                buf.Append((donList[i] as LayoutElement).TextContent());
            }
            buf.Append('\r');
            returnText = buf.ToString();
            return returnText;
        }
        return base.TextContent();
    }

    /// <summary>
    /// Computed lazily: the style stays cached until AddElement resets it to Undefined. AddPrimary
    /// and AddSecondary do not reset it, since ComputeFontStyle ignores side runs.
    /// </summary>
    internal override FontStyle DominantFontStyle()
    {
        if (base.fontStyle == FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return base.fontStyle;
    }

    /// <summary>
    /// Uses the main run's location when it has elements, then the first secondary element, then
    /// the first primary element, and throws InvalidOperationException when none of the three runs
    /// exists.
    /// </summary>
    internal override PointF Location()
    {
        if (this.ElementCount() != 0)
        {
            return base.Location();
        }
        if (this.hasSecondaryRun)
        {
            return secondaryRun.ElementAt(0).Location();
        }
        if (!isLaidOut)
        {
            this.ElementCount();
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }
        return primaryRun.ElementAt(0).Location();
    }

    /// <summary>
    /// Moves all three runs by the same offset, taken from the main run's location, and shifts the
    /// cached bounds instead of rebuilding them. For example, moving from (10, 20) to (15, 18)
    /// applies the offset (5, -2) to every run and to bounds.
    /// </summary>
    internal override void SetLocation(PointF point)
    {
        PointF offset = new PointF(point.X - base.Location().X, point.Y - base.Location().Y);
        this.Offset(offset);
        if (this.hasSecondaryRun)
        {
            secondaryRun.Offset(offset);
        }
        if (isLaidOut)
        {
            primaryRun.Offset(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    internal bool HasSecondaryRun()
    {
        return this.hasSecondaryRun;
    }

    internal bool IsLaidOut()
    {
        return isLaidOut;
    }
}
