/*
 * Groups document elements into one block of main text plus optional superscript and subscript
 * lists, and keeps a combined bounding rectangle over them. Elements arrive through the
 * constructors, Apply, AddSuperscript and AddSubscript, and each path ends in UpdateBounds so the
 * stored rectangle follows the contents. BuildLines turns the block back into text lines:
 * CollectRuns wraps every run in a ScriptRun tagged with its script state, sorts them, and
 * BuildLines joins runs on the same line with gap text. The Style getter computes the dominant
 * font style lazily, and every successful Apply resets it so it is computed again.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

class StyledTextBlock : ElementList
{
    /// <summary>
    /// Created on the first AddSuperscript call; only read while custard is true.
    /// </summary>
    private ElementList superscripts;
    /// <summary>
    /// Created on the first AddSubscript call; only read while neutral is true.
    /// </summary>
    private ElementList subscripts;
    /// <summary>
    /// Set true by AddSuperscript and never cleared; guards every access to superscripts.
    /// </summary>
    private bool custard;
    /// <summary>
    /// Set true by AddSubscript and never cleared; guards every access to subscripts.
    /// </summary>
    private bool neutral;
    /// <summary>
    /// Cached rectangle returned by Bounds; rebuilt by UpdateBounds and shifted by the Location
    /// setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means the style has not been computed yet, so the Style getter runs ComputeStyle.
    /// </summary>
    private FontStyle style;

    internal StyledTextBlock(ElementList col)
    {
        // Bounds are rebuilt after each added element; if col is empty the loop body never runs
        // and bounds keeps its default value.
        for (int i = 0; i < col.ElementCount(); i++)
        {
            ((IElementSink)this).Add(col.GetElement(i));

            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }
    internal StyledTextBlock(FlatList arg0)
    {
        foreach (ElementItem item in arg0)
        {
            ((IElementSink)this).Add(item.Content());
            // Detach is called only after the item's content has been added to this block.
            item.Detach();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }
    internal StyledTextBlock(ArrayList arg0)
        : base(arg0)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }
    internal StyledTextBlock(TextRun arg0)
        : base(arg0)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal override void Write(ElementWriter graphics)
    {
        base.Write(graphics);
        RenderHelper.DrawFrame(graphics, Bounds, RenderHelper.BlockPen);
        if (neutral)
        {
            subscripts.Write(graphics);
            RenderHelper.DrawFrame(graphics, subscripts.Bounds, RenderHelper.SubscriptPen);
        }
        if (custard)
        {
            superscripts.Write(graphics);
            RenderHelper.DrawFrame(graphics, superscripts.Bounds, RenderHelper.SuperscriptPen);
        }
    }

    internal override bool Apply(DocumentElement element)
    {
        bool applied = true;
        // Plain runs and breaks go to the base list; the base result is ignored, so these cases
        // always count as applied.
        if (element is TextRun || element is BreakElement)
        {
            base.Apply(element);
        }
        else
        {
            // This case must be tested before the ElementList case below, because a
            // StyledTextBlock is also an ElementList and that branch would copy only its main
            // elements and drop its scripts.
            StyledTextBlock biggish = element as StyledTextBlock;
            if (biggish != null)
            {
                for (int i = 0; i < biggish.ElementCount(); i++)
                {
                    ((IElementSink)this).Add(biggish.GetElement(i));
                }
                if (biggish.neutral)
                {
                    for (int i = 0; i < biggish.subscripts.ElementCount(); i++)
                    {
                        // Going through AddSubscript sets neutral and creates the list on this
                        // block as needed.
                        AddSubscript(biggish.subscripts.GetElement(i));
                    }
                }
                if (biggish.custard)
                {
                    for (int i = 0; i < biggish.superscripts.ElementCount(); i++)
                    {
                        AddSuperscript(biggish.superscripts.GetElement(i));
                    }
                }
            }
            else
            {
                ElementList elementList = element as ElementList;
                if (elementList != null)
                {
                    foreach (ElementItem item in elementList)
                    {
                        ((IElementSink)this).Add(item.Content());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementItem item in group)
                        {
                            ((IElementSink)this).Add(item.Content());
                        }
                    }
                    else
                    {
                        // Any other element type leaves the block unchanged, and the caller gets
                        // false.
                        applied = false;
                    }
                }
            }
        }
        if (applied)
        {
            // The cached style is reset so the next Style read recounts over the new contents.
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return applied;
    }

    internal void AddSuperscript(DocumentElement element)
    {
        // The flag is set before the type check, so it is already true if the element type is
        // rejected below.
        custard = true;
        if (superscripts == null)
        {
            superscripts = new ElementList();
        }
        if (element is TextRun)
        {
            ((IElementSink)superscripts).Add(element);
        }
        else if (element is StyledTextBlock)
        {
            // A nested block is flattened: its main, subscript and superscript elements all land
            // in this block's superscript list, so their own script roles are lost.
            StyledTextBlock tempC = (StyledTextBlock)element;
            for (int i = 0; i < tempC.ElementCount(); i++)
            {
                ((IElementSink)superscripts).Add(tempC.GetElement(i));
            }
            if (tempC.neutral)
            {
                for (int i = 0; i < tempC.subscripts.ElementCount(); i++)
                {
                    ((IElementSink)superscripts).Add(tempC.subscripts.GetElement(i));
                }
            }
            if (tempC.custard)
            {
                for (int i = 0; i < tempC.superscripts.ElementCount(); i++)
                {
                    ((IElementSink)superscripts).Add(tempC.superscripts.GetElement(i));
                }
            }
        }
        else
        {
            // Only TextRun and StyledTextBlock are accepted here.
            throw new InvalidOperationException("Error Sorting Collection Structure");
        }
        UpdateBounds();
    }

    internal void AddSubscript(DocumentElement element)
    {
        neutral = true;
        if (subscripts == null)
        {
            subscripts = new ElementList();
        }
        if (element is TextRun)
        {
            ((IElementSink)subscripts).Add(element);
        }
        else if (element is StyledTextBlock)
        {
            // As in AddSuperscript, every element of the nested block goes into this block's
            // subscript list whatever its role there.
            StyledTextBlock tempC = (StyledTextBlock)element;
            for (int i = 0; i < tempC.ElementCount(); i++)
            {
                ((IElementSink)subscripts).Add(tempC.GetElement(i));
            }
            if (tempC.neutral)
            {
                for (int i = 0; i < tempC.subscripts.ElementCount(); i++)
                {
                    ((IElementSink)subscripts).Add(tempC.subscripts.GetElement(i));
                }
            }
            if (tempC.custard)
            {
                for (int i = 0; i < tempC.superscripts.ElementCount(); i++)
                {
                    ((IElementSink)subscripts).Add(tempC.superscripts.GetElement(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("Error Sorting Collection Structure");
        }
        UpdateBounds();
    }

    private void UpdateBounds()
    {
        // The base layout is refreshed first, then the rectangle restarts from
        // GeometryUtils.InitialBounds and is grown by the script lists.
        base.RefreshLayout();
        bounds = GeometryUtils.InitialBounds();
        // Superscripts can push the top edge up and the sides out. With Top 10 and Height 20
        // (bottom 30), a superscript at top 4 gives Height 26 and Y 4, so the bottom stays at 30.
        if (custard)
        {
            for (int i = 0; i < superscripts.ElementCount(); i++)
            {
                if (bounds.Top > superscripts.GetElement(i).Bounds.Top)
                {
                    bounds.Height += (bounds.Top - superscripts.GetElement(i).Bounds.Top);
                    bounds.Y = superscripts.GetElement(i).Bounds.Y;
                }
                if (bounds.Left > superscripts.GetElement(i).Bounds.Left)
                {
                    bounds.Width += (bounds.Left - superscripts.GetElement(i).Bounds.Left);
                    bounds.X = superscripts.GetElement(i).Bounds.X;
                }
                if (bounds.Right < superscripts.GetElement(i).Bounds.Right)
                {
                    bounds.Width += (superscripts.GetElement(i).Bounds.Right - bounds.Right);
                }
            }
        }
        // Subscripts can push the bottom edge down and the sides out, but never the top.
        if (neutral)
        {
            for (int i = 0; i < subscripts.ElementCount(); i++)
            {
                if (bounds.Bottom < subscripts.GetElement(i).Bounds.Bottom)
                {
                    bounds.Height += (subscripts.GetElement(i).Bounds.Bottom - bounds.Bottom);
                }
                if (bounds.Left > subscripts.GetElement(i).Bounds.Left)
                {
                    bounds.Width += (bounds.Left - subscripts.GetElement(i).Bounds.Left);
                    bounds.X = subscripts.GetElement(i).Bounds.X;
                }
                if (bounds.Right < subscripts.GetElement(i).Bounds.Right)
                {
                    bounds.Width += (subscripts.GetElement(i).Bounds.Right - bounds.Right);
                }
            }
        }
    }

    private void ComputeStyle()
    {
        // Slots 0, 1 and 2 hold character counts for Regular, Bold and Italic; one element can add
        // to several slots because the flags are tested separately.
        float[] cBoldness = new float[3];
        int fLength = 0;
        for (int i = 0; i < ElementCount(); i++)
        {
            DocumentElement element = base.GetElement(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                cBoldness[0] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                cBoldness[1] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                cBoldness[2] += element.Text.Length;
            }
            fLength += element.Text.Length;
        }
        // Counts become shares of all characters. Example: 10 characters, 8 bold and 2 regular
        // give 0.2, 0.8 and 0.
        for (int i = 0; i < 3; i++)
        {
            cBoldness[i] /= fLength;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            // A style is kept only when its share is above xSuperscriptIntentBorder (0.7), so in
            // the example only Bold is ORed in.
            if (!(cBoldness[i] > xSuperscriptIntentBorder))
            {
                continue;
            }
            switch (i)
            {
                case 0:
                    style |= FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    style |= FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    style |= FontStyle.Italic;
                    found = true;
                    break;
            }
        }
        // If no style passes the threshold, the result is Mixed and replaces any earlier value.
        if (!found)
        {
            style = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    internal ArrayList BuildLines(bool keepspace, RecognitionMode ocrMode, float basele, float baset)
    {
        ArrayList list = new ArrayList();
        if (IsEmpty())
        {
            return list;
        }
        // Runs from all three lists come back sorted by cCompare, with break elements kept in
        // place among them.
        ArrayList runs = CollectRuns(keepspace);
        StringBuilder stringBuilder = new StringBuilder(ElementCount());
        // texT is the previous run seen and baoBu the one before it; stringBuilder gathers the
        // text of the current line and countChild the length of gap text added to it.
        ScriptRun texT = null;
        ScriptRun baoBu = null;
        int countChild = 0;
        // width is passed by ref to every GapText call, so all calls share and update it.
        float width = 0f;

        for (int i = 0; i < runs.Count; i++)
        {
            ScriptRun bao = runs[i] as ScriptRun;
            if (bao != null)
            {
                if (i == 0)
                {
                    // The first run gets leading gap text measured from the basele/baset origin,
                    // written straight into its own text.
                    string pretext = bao.GapText(basele, baset, ref width);
                    if (pretext.Length > 0)
                    {
                        bao.SetText(string.Concat(pretext, bao.GetText()));
                    }
                }
                if (texT != null)
                {
                    stringBuilder.Append(texT.GetText());
                    // Gap text covers the space between the previous run's right edge and this
                    // run.
                    string text = bao.GapText(texT.Left() + texT.Size().Width, baset, ref width);
                    countChild += text.Length;
                    if (text.Length > 0)
                    {
                        stringBuilder.Append(text);
                    }
                    // While runs stay on one line their text keeps building up; when the line
                    // changes, the run that ended it gets the whole joined line as its text and is
                    // the only run of that line added to the result.
                    if (!bao.IsSameLine(texT))
                    {
                        texT.SetText(stringBuilder.ToString());
                        texT.SetExtraLength(texT.ExtraLength() + countChild);
                        stringBuilder.Length = 0;
                        countChild = 0;
                        // A superscript or subscript run that ends a line takes the baseline of
                        // the run after it.
                        if (texT.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            texT.SetBaseline(bao.Baseline());
                        }
                        list.Add(texT);
                    }
                }
            }
            else
            {
                BreakElement lineBreak = runs[i] as BreakElement;
                if (lineBreak != null)
                {
                    if (texT != null)
                    {
                        stringBuilder.Append(texT.GetText());
                        // In Normal mode, spaces fill the gap up to the break's right edge.
                        // Example: gap 27 and space width 10 give 2.7, so 2 plus 1 for the
                        // fraction above 0.6 makes 3 spaces; gap 25 gives 2; gap 5 gives 0.5,
                        // which adds none.
                        if (ocrMode == RecognitionMode.Normal)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gap = lineBreak.Bounds.Right - texT.GetBounds().Right;
                            float spaceWidth = texT.SpaceWidth();
                            double count = gap / spaceWidth;
                            if (count > 0.6f)
                            {
                                int whole = (int)Math.Floor(count);
                                int length = count - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < length; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        texT.SetText(stringBuilder.ToString());
                        texT.SetExtraLength(texT.ExtraLength() + countChild);
                        if (texT.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            texT.SetBaseline(bao.Baseline());
                        }
                        list.Add(texT);
                    }
                    // A break ends the line: the pending run and the break are added, and all line
                    // state is cleared.
                    baoBu = null;
                    texT = null;
                    list.Add(lineBreak);
                    stringBuilder.Length = 0;
                    countChild = 0;
                }
            }
            if (texT != null)
            {
                baoBu = texT;
            }
            texT = bao;
        }
        // The last run is added after the loop, taking any pending line text and the gap text
        // computed by baoBu in front of its own text.
        if (texT != null)
        {
            if (stringBuilder.Length != 0 && baoBu != null)
            {
                string text = baoBu.GapText(texT.Left() + texT.Size().Width, baset, ref width);
                // When GapText returns this exact marker, one more character is counted in the
                // extra length.
                if (text == "[line-join]")
                {
                    countChild++;
                }
                texT.SetExtraLength(texT.ExtraLength() + countChild);
                texT.SetText(string.Concat(stringBuilder.ToString(), text, texT.GetText()));
            }
            list.Add(texT);
        }
        return list;
    }

    /// <summary>
    /// The parameter named ocrMode receives BuildLines' keepspace flag and is passed to every
    /// ScriptRun.
    /// </summary>
    private ArrayList CollectRuns(bool ocrMode)
    {
        ArrayList list = new ArrayList();
        if (custard)
        {
            // Only TextRun items from the script lists become runs; other items there are skipped.
            foreach (ElementItem item in superscripts)
            {
                TextRun run = item.Content() as TextRun;
                if (run != null)
                {
                    list.Add(new ScriptRun(run, ocrMode, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (neutral)
        {
            foreach (ElementItem item in subscripts)
            {
                TextRun run = item.Content() as TextRun;
                if (run != null)
                {
                    list.Add(new ScriptRun(run, ocrMode, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementItem item in this)
        {
            TextRun run = item.Content() as TextRun;
            if (run != null)
            {
                list.Add(new ScriptRun(run, ocrMode, SuperscriptStateEnum.Regular));
            }
            else
            {
                // Break elements are kept only from the main list, so they can mark line ends in
                // BuildLines.
                BreakElement bao1 = item.Content() as BreakElement;
                if (bao1 != null)
                {
                    list.Add(bao1);
                }
            }
        }
        // Sorting mixes superscript, subscript and main runs into one position order.
        list.Sort(cCompare);
        return list;
    }

    internal FlatList Flatten
    {
        get
        {
            // Only subscript and then superscript items are gathered here; the main elements are
            // not included.
            FlatList bao = new FlatList();

            if (neutral)
            {
                foreach (ElementItem element in subscripts)
                {
                    bao.Append(element);
                }
            }
            if (custard)
            {
                foreach (ElementItem element in superscripts)
                {
                    bao.Append(element);
                }
            }

            return bao;
        }
    }

    internal override string Text
    {
        get
        {
            string text;
            // With scripts present, main, subscript and superscript elements are merged, sorted by
            // LineLayout.SortByPosition, joined, and given the "[text-suffix]" literal at the end.
            if (custard || neutral)
            {
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < ElementCount(); i++)
                {
                    arrayList.Add(base.GetElement(i));
                }
                if (neutral)
                {
                    for (int j = 0; j < subscripts.ElementCount(); j++)
                    {
                        arrayList.Add(subscripts.GetElement(j));
                    }
                }
                if (custard)
                {
                    for (int k = 0; k < superscripts.ElementCount(); k++)
                    {
                        arrayList.Add(superscripts.GetElement(k));
                    }
                }
                LineLayout.SortByPosition(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                int i2 = 0;
                while (i2 < arrayList.Count)
                {
                    stringBuilder.Append(((DocumentElement)arrayList[i2]).Text);
                    i2++;
                }
                stringBuilder.Append("[text-suffix]");
                text = stringBuilder.ToString();
            }
            else
            {
                // Without scripts the base text is used unchanged and gets no suffix.
                text = base.Text;
            }
            return text;
        }
    }

    internal RectangleF Region
    {
        get
        {
            // This hides the base member instead of overriding it and returns the base region,
            // which leaves the scripts out.
            return base.Region;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (style == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    internal override PointF Location
    {
        get
        {
            // Main elements come first; an empty main list falls back to the first subscript, then
            // the first superscript, and with none of these it throws.
            if (this.ElementCount() != 0)
            {
                return base.Location;
            }
            if (neutral)
            {
                return subscripts.GetElement(0).Location;
            }
            if (custard)
            {
                return superscripts.GetElement(0).Location;
            }
            throw new InvalidOperationException("Error Element Style Format");
        }
        set
        {
            // The shift is measured from the base location, and the same offset moves main,
            // subscript and superscript elements and the cached bounds. Example: from (10, 20) to
            // (15, 18) the offset is (5, -2).
            float diffX = value.X - base.Location.X;
            float diffY = value.Y - base.Location.Y;
            PointF offset = new PointF(diffX, diffY);
            Offset(offset);
            if (neutral)
            {
                subscripts.Offset(offset);
            }
            if (custard)
            {
                superscripts.Offset(offset);
            }
            // The cached rectangle is shifted directly instead of being rebuilt by UpdateBounds.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasSubscript
    {
        get
        {
            return neutral;
        }
    }

    internal bool HasSuperscript
    {
        get
        {
            return custard;
        }
    }
    /// <summary>
    /// Share of characters a style must exceed in ComputeStyle to count.
    /// </summary>
    private readonly static float xSuperscriptIntentBorder;

    /// <summary>
    /// Comparer from ScriptRun.CreateComparer, used by CollectRuns to sort runs.
    /// </summary>
    private readonly static IComparer cCompare;
    static StyledTextBlock()
    {
        cCompare = ScriptRun.CreateComparer();
        xSuperscriptIntentBorder = 0.7f;
    }
}
