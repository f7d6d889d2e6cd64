using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// This class represent a line of text in the page
/// </summary>
internal class TextBlock : ElementList
{
    /// <summary>
    /// A minimum Text Coverage to identify the main FontStyle of the line.
    /// This value should be between 0 and 1. 
    /// </summary>
    private static float MinCoverage = (float)0.7;

    /// <summary>
    /// Comparer used to sort the runs of the line.
    /// </summary>
    private static IComparer runComparer = TextRun.CreateComparer();

    private FontStyle fontStyle;
    private bool hasLeft;
    private bool hasRight;
    private ElementList leftElements;
    private ElementList rightElements;
    private RectangleF bounds;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBlock"/> class.
    /// </summary>
    /// <param name="elements">The elements of the line.</param>
    internal TextBlock(ElementList elements) : base()
    {
        for (int i = 0; i < elements.Count(); i++)
        {
            base.Add(elements.ElementAt(i));
            this.UpdateBounds();

        }
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBlock"/> class.
    /// </summary>
    /// <param name="items">The items of the line.</param>
    internal TextBlock(ElementCollection items)
    {
        foreach (ElementItem line in items)
        {
            base.Add(line.GetElement());
            line.Detach();
            this.UpdateBounds();

        }
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBlock"/> class.
    /// </summary>
    /// <param name="elements">The elements of the line.</param>
    internal TextBlock(ArrayList elements)
        : base(elements)
    {
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextBlock"/> class.
    /// </summary>
    /// <param name="element">The first element of the line.</param>
    internal TextBlock(TextElement element)
        : base(element)
    {
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Renders the line and its merged parts.
    /// </summary>
    /// <param name="target">The render target.</param>
    internal override void RenderContent(IRenderTarget target)
    {
        base.RenderContent(target);
        Painter.DrawFrame(target, this.Bounds(), Painter.BlockPen);

        if (this.hasRight == true)
        {
            this.rightElements.RenderContent(target);
            Painter.DrawFrame(target, this.rightElements.Bounds(), Painter.RightPen);
        }

        if (this.hasLeft == true)
        {
            this.leftElements.RenderContent(target);
            Painter.DrawFrame(target, this.leftElements.Bounds(), Painter.LeftPen);
        }
    }

    /// <summary>
    /// Adds the specified element.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns><c>true</c> if the element was accepted; otherwise, <c>false</c>.</returns>
    internal override bool AcceptElement(LayoutElement element)
    {
        bool accepted = true;

        if (element is TextElement || element is SpecialElement)
        {
            base.AcceptElement(element);
        }
        else
        {
            TextBlock lineinfo = element as TextBlock;
            if (lineinfo != null)
            {
                for (int i = 0; i < lineinfo.Count(); i++)
                {
                    base.Add(lineinfo.ElementAt(i));
                }

                if (lineinfo.hasRight)
                {
                    for (int i = 0; i < lineinfo.rightElements.Count(); i++)
                    {
                        this.AddRight(lineinfo.rightElements.ElementAt(i));
                    }
                }

                if (lineinfo.hasLeft)
                {
                    for (int i = 0; i < lineinfo.leftElements.Count(); i++)
                    {
                        this.AddLeft(lineinfo.leftElements.ElementAt(i));
                    }
                }
            }
            else
            {
                ElementList wordInfo = element as ElementList;
                if (wordInfo != null)
                {
                    foreach (ElementItem wChild in wordInfo)
                    {
                        base.Add(wChild.GetElement());

                    }
                }
                else
                {
                    ParagraphBlock paragraph = element as ParagraphBlock;
                    if (paragraph != null)
                    {
                        foreach (ElementItem pChild in paragraph)
                        {
                            base.Add(pChild.GetElement());
                        }
                    }
                    else
                    {
                        accepted = false;
                    }
                }
            }
        }

        if (accepted)
        {
            this.UpdateBounds();

            this.fontStyle = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Merges the element into the left part of this line.
    /// </summary>
    /// <param name="element">The element.</param>
    internal void AddLeft(LayoutElement element)
    {
        this.hasLeft = true;

        if (this.leftElements == null)
        {
            this.leftElements = new ElementList();
        }

        if (element is TextElement)
        {
            this.leftElements.Add(element);
        }
        else if (element is TextBlock)
        {
            TextBlock lineinfo = (TextBlock)element;
            for (int i = 0; i < lineinfo.Count(); i++)
            {
                this.leftElements.Add(lineinfo.ElementAt(i));
            }

            if (lineinfo.hasRight)
            {
                for (int i = 0; i < lineinfo.rightElements.Count(); i++)
                {
                    this.leftElements.Add(lineinfo.rightElements.ElementAt(i));
                }
            }

            if (lineinfo.hasLeft)
            {
                for (int i = 0; i < lineinfo.leftElements.Count(); i++)
                {
                    this.leftElements.Add(lineinfo.leftElements.ElementAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        this.UpdateBounds();

    }

    /// <summary>
    /// Merges the element into the right part of this line.
    /// </summary>
    /// <param name="element">The element.</param>
    internal void AddRight(LayoutElement element)
    {
        this.hasRight = true;

        if (this.rightElements == null)
        {
            this.rightElements = new ElementList();
        }

        if (element is TextElement)
        {
            this.rightElements.Add(element);
        }
        else if (element is TextBlock)
        {
            TextBlock lineinfo = (TextBlock)element;
            for (int i = 0; i < lineinfo.Count(); i++)
            {
                this.rightElements.Add(lineinfo.ElementAt(i));
            }

            if (lineinfo.hasRight)
            {
                for (int i = 0; i < lineinfo.rightElements.Count(); i++)
                {
                    this.rightElements.Add(lineinfo.rightElements.ElementAt(i));
                }
            }

            if (lineinfo.hasLeft)
            {
                for (int i = 0; i < lineinfo.leftElements.Count(); i++)
                {
                    this.rightElements.Add(lineinfo.leftElements.ElementAt(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }

        this.UpdateBounds();

    }

    /// <summary>
    /// Updates the bounds of the line from its merged parts.
    /// </summary>
    private void UpdateBounds()
    {
        this.bounds = RectFactory.CreateEmpty();

        if (this.hasLeft)
        {
            for (int i = 0; i < this.leftElements.Count(); i++)
            {
                if (this.bounds.Top > this.leftElements.ElementAt(i).Bounds().Top)
                {
                    this.bounds.Height += this.bounds.Top - this.leftElements.ElementAt(i).Bounds().Top;
                    this.bounds.Y = this.leftElements.ElementAt(i).Bounds().Y;
                }
                if (this.bounds.Left > this.leftElements.ElementAt(i).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.leftElements.ElementAt(i).Bounds().Left;
                    this.bounds.X = this.leftElements.ElementAt(i).Bounds().X;
                }
                if (this.bounds.Right < this.leftElements.ElementAt(i).Bounds().Right)
                {

                    this.bounds.Width += this.leftElements.ElementAt(i).Bounds().Right - this.bounds.Right;
                }
            }
        }

        if (this.hasRight)
        {
            for (int i = 0; i < this.rightElements.Count(); i++)
            {
                if (this.bounds.Bottom < this.rightElements.ElementAt(i).Bounds().Bottom)
                {

                    this.bounds.Height += this.rightElements.ElementAt(i).Bounds().Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.rightElements.ElementAt(i).Bounds().Left)
                {

                    this.bounds.Width += this.bounds.Left - this.rightElements.ElementAt(i).Bounds().Left;
                    this.bounds.X = this.rightElements.ElementAt(i).Bounds().X;
                }
                if (this.bounds.Right < this.rightElements.ElementAt(i).Bounds().Right)
                {

                    this.bounds.Width += this.rightElements.ElementAt(i).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }


    /// <summary>
    /// Updates the FontStyle of the line.
    /// </summary>
    private void UpdateFontStyle()
    {
        float[] CoverageRate = new float[3];
        int totalSize = 0;

        for (int i = 0; i < this.Count(); i++)
        {
            if ((base.ElementAt(i).Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                CoverageRate[2] += base.ElementAt(i).Text().Length;
            }

            if ((base.ElementAt(i).Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                CoverageRate[1] += base.ElementAt(i).Text().Length;
            }

            if ((base.ElementAt(i).Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                CoverageRate[0] += base.ElementAt(i).Text().Length;
            }

            totalSize += base.ElementAt(i).Text().Length;
        }

        for (int i = 0; i < 3; i++)
        {
            CoverageRate[i] = CoverageRate[i] / totalSize;
        }

        ////Apply rule of a minimum Text Coverage to identify main FontStyle
        bool find = false;
        for (int i = 0; i < 3; i++)
        {
            if (CoverageRate[i] > MinCoverage)
            {
                switch (i)
                {
                    case 0:
                        this.fontStyle |= FontStyle.Regular;
                        find = true;
                        break;
                    case 1:
                        this.fontStyle |= FontStyle.Bold;
                        find = true;
                        break;
                    case 2:
                        this.fontStyle |= FontStyle.Italic;
                        find = true;
                        break;
                }
            }
        }

        if (find == false)
        {
            this.fontStyle = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Gets the bounds of this line.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Separates the line into text runs and special elements, filling the gaps with spaces.
    /// </summary>
    /// <param name="keepScripts">Passed to each created run.</param>
    /// <param name="mode">The recognition mode.</param>
    /// <param name="lineStart">The start position of the line.</param>
    /// <param name="spaceScale">The space scaling factor.</param>
    /// <returns>The runs and special elements of the line.</returns>
    internal ArrayList BreakIntoLines(
        bool keepScripts,
        RecognitionMode mode,
        float lineStart,
        float spaceScale)
    {
        ArrayList lineList = new ArrayList();

        if (this.IsEmpty())
        {
            return lineList;
        }

        ArrayList chaList = this.CollectRuns(keepScripts);
        StringBuilder lineText = new StringBuilder(this.Count());
        TextRun lastSpan = null;
        TextRun previousSpan = null;
        int spaceInteger = 0;
        float spaceLength = 0f;

        for (int i = 0; i < chaList.Count; i++)
        {
            TextRun lineSpan = chaList[i] as TextRun;

            if (lineSpan != null)
            {
                //// leading spaces of the first run.
                if (i == 0)
                {
                    string leading = lineSpan.BuildSpacing(lineStart, spaceScale, ref spaceLength);
                    if (leading.Length > 0)
                    {
                        lineSpan.SetText(string.Concat(leading, lineSpan.GetText()));
                    }
                }

                if (lastSpan != null)
                {
                    lineText.Append(lastSpan.GetText());
                    string spanScale = lineSpan.BuildSpacing(lastSpan.GetX() + lastSpan.GetSize().Width, spaceScale, ref spaceLength);
                    spaceInteger += spanScale.Length;
                    if (spanScale.Length > 0)
                    {
                        lineText.Append(spanScale);
                    }

                    //// if the format of the run changes, close the current run.
                    if (!lineSpan.HasSameFormat(lastSpan))
                    {
                        lastSpan.SetText(lineText.ToString());
                        lastSpan.SetSpaceCount(lastSpan.GetSpaceCount() + spaceInteger);
                        lineText.Length = 0;
                        spaceInteger = 0;

                        if (lastSpan.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            lastSpan.SetAnchor(lineSpan.GetAnchor());
                        }

                        lineList.Add(lastSpan);
                    }
                }
            }
            else
            {
                SpecialElement primitiveChar = chaList[i] as SpecialElement;

                if (primitiveChar != null)
                {
                    if (lastSpan != null)
                    {
                        lineText.Append(lastSpan.GetText());

                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder fakeChar = new StringBuilder();
                            double spaceNumber = (primitiveChar.Bounds().Right - lastSpan.GetBounds().Right) / lastSpan.GetSpaceWidth();

                            if (spaceNumber > 0.6f)
                            {
                                int floorNumber = (int)Math.Floor(spaceNumber);
                                int fakeCount = (spaceNumber - floorNumber > 0.6f) ? (floorNumber + 1) : floorNumber;

                                for (int j = 0; j < fakeCount; j++)
                                {
                                    fakeChar.Append(' ');
                                }
                            }

                            lineText.Append(fakeChar.ToString());
                        }

                        lastSpan.SetText(lineText.ToString());
                        lastSpan.SetSpaceCount(lastSpan.GetSpaceCount() + spaceInteger);

                        if (lastSpan.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            lastSpan.SetAnchor(lineSpan.GetAnchor());
                        }

                        lineList.Add(lastSpan);
                    }

                    previousSpan = null;
                    lastSpan = null;
                    lineList.Add(primitiveChar);
                    lineText.Length = 0;
                    spaceInteger = 0;
                }
            }

            if (lastSpan != null)
            {
                previousSpan = lastSpan;
            }
            lastSpan = lineSpan;
        }

        //// add last run.
        if (lastSpan != null)
        {
            if (lineText.Length != 0 && previousSpan != null)
            {
                string gap = previousSpan.BuildSpacing(lastSpan.GetX() + lastSpan.GetSize().Width, spaceScale, ref spaceLength);
                if (gap == "")
                {
                    spaceInteger++;
                }

                lastSpan.SetSpaceCount(lastSpan.GetSpaceCount() + spaceInteger);
                lastSpan.SetText(string.Concat(lineText.ToString(), gap, lastSpan.GetText()));
            }

            lineList.Add(lastSpan);
        }
        return lineList;
    }

    /// <summary>
    /// Separates the line to regular runs, subscripts and superscripts. 
    /// </summary>
    /// <param name="keepScripts">Passed to each created run.</param>
    /// <returns>The sorted runs and special elements.</returns>
    private ArrayList CollectRuns(bool keepScripts)
    {
        ArrayList result = new ArrayList();
        TextElement ss = null;

        //// separate superscripts
        if (this.hasLeft == true)
        {
            foreach (ElementItem LB in this.leftElements)
            {
                ss = LB.GetElement() as TextElement;

                if (ss != null)
                {
                    result.Add(new TextRun(ss, keepScripts, SuperscriptStateEnum.Superscript));
                }
            }
        }

        //// separate subscripts
        if (this.hasRight == true)
        {
            foreach (ElementItem WB in this.rightElements)
            {
                ss = WB.GetElement() as TextElement;

                if (ss != null)
                {
                    result.Add(new TextRun(ss, keepScripts, SuperscriptStateEnum.Subscript));
                }
            }
        }

        //// add the regular runs and the special structures.
        foreach (ElementItem CB in this)
        {
            ss = CB.GetElement() as TextElement;

            if (ss != null)
            {
                result.Add(new TextRun(ss, keepScripts, SuperscriptStateEnum.Regular));
                continue;
            }

            SpecialElement special = CB.GetElement() as SpecialElement;
            if (special != null)
            {
                result.Add(special);
            }
        }

        result.Sort(runComparer);

        return result;
    }

    /// <summary>
    /// Gets a value indicating whether this instance has merged parts on the right side.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance has merged parts on the right side; otherwise, <c>false</c>.
    /// </returns>
    internal bool HasRight()
    {
        return this.hasRight;
    }

    /// <summary>
    /// Gets a value indicating whether this instance has merged parts on the left side.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance has merged parts on the left side; otherwise, <c>false</c>.
    /// </returns>
    internal bool HasLeft()
    {
        return this.hasLeft;
    }

    /// <summary>
    /// Gets the merged children of this line.
    /// First, the children on the right side.
    /// Then, the children on the left side.
    /// </summary>
    /// <returns>The merged children.</returns>
    internal ElementCollection CollectElements()
    {
        ElementCollection children = new ElementCollection();

        if (this.hasRight)
        {
            foreach (ElementItem rightChild in this.rightElements)
            {
                children.Add(rightChild);
            }
        }

        if (this.hasLeft)
        {
            foreach (ElementItem leftChild in this.leftElements)
            {
                children.Add(leftChild);
            }
        }

        return children;
    }

    /// <summary>
    /// Gets the text of this line.
    /// </summary>
    internal override string Text()
    {
        string sttring = string.Empty;

        if (this.hasRight == true || this.hasLeft == true)
        {
            ArrayList temparr = new ArrayList();

            for (int i = 0; i < this.Count(); i++)
            {
                temparr.Add(base.ElementAt(i));
            }

            if (this.hasRight == true)
            {
                for (int i = 0; i < this.rightElements.Count(); i++)
                {
                    temparr.Add(this.rightElements.ElementAt(i));
                }
            }

            if (this.hasLeft == true)
            {
                for (int i = 0; i < this.leftElements.Count(); i++)
                {
                    temparr.Add(this.leftElements.ElementAt(i));
                }
            }

            LineLayout.SortByPosition(temparr);

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < temparr.Count; i++)
            {
                result.Append(((LayoutElement)temparr[i]).Text());
            }

            result.Append("\n");
            sttring = result.ToString();
        }
        else
        {
            sttring = base.Text();
        }
        return sttring;

    }

    /// <summary>
    /// Gets the FontStyle of this line.
    /// </summary>
    internal override FontStyle Style()
    {
        if (FontStyle.Undefined == this.fontStyle)
        {
            this.UpdateFontStyle();
        }

        return this.fontStyle;
    }

    /// <summary>
    /// Gets the location of the first character of this line.
    /// </summary>
    internal override PointF Origin()
    {
        PointF P;
        if (this.Count() > 0)
        {
            P = base.Origin();
        }
        else if (this.hasRight == true)
        {
            P = this.rightElements.ElementAt(0).Origin();
        }
        else if (this.hasLeft == true)
        {
            P = this.leftElements.ElementAt(0).Origin();
        }
        else
        {
            throw new InvalidOperationException("Word information is insufficient.");
        }

        return P;
    }

    /// <summary>
    /// Moves the line so that its first character is at the given location.
    /// </summary>
    /// <param name="location">The new location.</param>
    internal override void MoveBy(PointF location)
    {
        float xOffset;
        float yOffset;
        PointF offLocation = PointF.Empty;

        xOffset = location.X - base.Origin().X;
        yOffset = location.Y - base.Origin().Y;

        offLocation.X = xOffset;
        offLocation.Y = yOffset;

        this.Offset(offLocation);
        if (this.hasRight)
        {
            this.rightElements.Offset(offLocation);
        }
        if (this.hasLeft)
        {
            this.leftElements.Offset(offLocation);
        }

        this.bounds.X = this.bounds.X + offLocation.X;
        this.bounds.Y = this.bounds.Y + offLocation.Y;
    }


}
