/*
 * Groups a line of text elements with two optional side groups of script runs: a leading group
 * that CollectRuns tags as superscript and a trailing group it tags as subscript. Constructors and
 * TryAppend fill the main elements, while AppendLeading and AppendTrailing fill the side groups.
 * Each change recomputes a cached rectangle in UpdateBounds, and the constructors and TryAppend
 * also reset a lazily computed font style. SplitIntoRuns sorts all three groups together by
 * position and merges neighbouring runs of the same style into text chunks with gap text between
 * them, splitting wherever a blank element occurs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TextLine : ElementGroup
{
    /// <summary>
    /// Copies every element of the given group into this line and grows the bounds after each one;
    /// the source group keeps its nodes.
    /// </summary>
    internal TextLine(ElementGroup A_0)
    {
        for (int i = 0; i < A_0.ElementCount(); i++)
        {
            this.AddElement(A_0.ElementAt(i));
            this.UpdateBounds();
        }
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Unlike the group constructor, this one detaches each node from its collection after taking
    /// its element.
    /// </summary>
    internal TextLine(NodeCollection A_0)
    {
        foreach (ElementNode node in A_0)
        {
            this.AddElement(node.GetElement());
            node.Detach();
            this.UpdateBounds();
        }
        // Undefined marks the font style as not yet computed, so the first FontStyle call runs
        // ComputeFontStyle.
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(ArrayList A_0) : base(A_0)
    {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(TextElement A_0) : base(A_0)
    {
        this.UpdateBounds();
        this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Visits the main elements first, then reports the whole-line bounds, then the trailing and
    /// leading groups with their own kinds, so a visitor sees them in that order.
    /// </summary>
    internal override void Accept(IElementVisitor A_0)
    {
        base.Accept(A_0);
        BoundsReporter.Report(A_0, this.Bounds(), BoundsReporter.LineKind);
        if (this.hasTrailingRun)
        {
            this.trailingRuns.Accept(A_0);
            BoundsReporter.Report(A_0, this.trailingRuns.Bounds(), BoundsReporter.TrailingKind);
        }
        if (this.hasLeadingRun)
        {
            this.leadingRuns.Accept(A_0);
            BoundsReporter.Report(A_0, this.leadingRuns.Bounds(), BoundsReporter.LeadingKind);
        }
    }

    /// <summary>
    /// Returns false only for element kinds it cannot take; on success the bounds are rebuilt and
    /// the cached font style is cleared. The TextLine test must come before the ElementGroup test,
    /// because a TextLine is itself an ElementGroup and would otherwise lose its script runs.
    /// </summary>
    internal override bool TryAppend(Element A_0)
    {
        bool result = true;
        if ((A_0 is TextElement) || (A_0 is BlankElement))
        {
            // The result of the base call is not used, so text and blank elements always count as
            // appended here.
            base.TryAppend(A_0);
        }
        else
        {
            TextLine line = A_0 as TextLine;
            if (line != null)
            {
                // Each part of the other line goes into the matching part of this one: main to
                // main, trailing to trailing, leading to leading.
                for (int i = 0; i < line.ElementCount(); i++)
                {
                    this.AddElement(line.ElementAt(i));
                }
                if (line.hasTrailingRun)
                {
                    for (int j = 0; j < line.trailingRuns.ElementCount(); j++)
                    {
                        this.AppendTrailing(line.trailingRuns.ElementAt(j));
                    }
                }
                if (line.hasLeadingRun)
                {
                    for (int k = 0; k < line.leadingRuns.ElementCount(); k++)
                    {
                        this.AppendLeading(line.leadingRuns.ElementAt(k));
                    }
                }
            }
            else
            {
                ElementGroup group = A_0 as ElementGroup;
                if (group != null)
                {
                    foreach (ElementNode node in group)
                    {
                        this.AddElement(node.GetElement());
                    }
                }
                else
                {
                    TextColumn column = A_0 as TextColumn;
                    if (column != null)
                    {
                        foreach (ElementNode node in column)
                        {
                            this.AddElement(node.GetElement());
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        if (result)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Flattens its input into the leading group: a text element is added as is, while a TextLine
    /// contributes its main, trailing and leading elements, all as leading runs. The flag is set
    /// and the group created before the type check.
    /// </summary>
    internal void AppendLeading(Element A_0)
    {
        this.hasLeadingRun = true;
        if (this.leadingRuns == null)
        {
            this.leadingRuns = new ElementGroup();
        }
        if (A_0 is TextElement)
        {
            this.leadingRuns.AddElement(A_0);
        }
        else if (A_0 is TextLine)
        {
            TextLine line = (TextLine) A_0;
            for (int i = 0; i < line.ElementCount(); i++)
            {
                this.leadingRuns.AddElement(line.ElementAt(i));
            }
            if (line.hasTrailingRun)
            {
                for (int j = 0; j < line.trailingRuns.ElementCount(); j++)
                {
                    this.leadingRuns.AddElement(line.trailingRuns.ElementAt(j));
                }
            }
            if (line.hasLeadingRun)
            {
                for (int k = 0; k < line.leadingRuns.ElementCount(); k++)
                {
                    this.leadingRuns.AddElement(line.leadingRuns.ElementAt(k));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeText("Hز۞K×ؘԯ؞ӴؓқםғմؖФۈХ׆؛ԁ3癚癖癘癩癟爣爡爟爤父牐牎牒牖牔牊睄睆瞪磘磞磜磓磕磙䂎䂄䂆䂐䂖䂌䖄", 0));
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendLeading for the trailing group, with the same flattening of a TextLine into
    /// trailing runs. It does not reset the font style, since ComputeFontStyle reads only the main
    /// elements.
    /// </summary>
    internal void AppendTrailing(Element A_0)
    {
        this.hasTrailingRun = true;
        if (this.trailingRuns == null)
        {
            this.trailingRuns = new ElementGroup();
        }
        if (A_0 is TextElement)
        {
            this.trailingRuns.AddElement(A_0);
        }
        else if (A_0 is TextLine)
        {
            TextLine line = (TextLine) A_0;
            for (int i = 0; i < line.ElementCount(); i++)
            {
                this.trailingRuns.AddElement(line.ElementAt(i));
            }
            if (line.hasTrailingRun)
            {
                for (int j = 0; j < line.trailingRuns.ElementCount(); j++)
                {
                    this.trailingRuns.AddElement(line.trailingRuns.ElementAt(j));
                }
            }
            if (line.hasLeadingRun)
            {
                for (int k = 0; k < line.leadingRuns.ElementCount(); k++)
                {
                    this.trailingRuns.AddElement(line.leadingRuns.ElementAt(k));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeText("сѕРшуѓуяѰѶѼєѨ㐤㐖㐟㐙㐓", 9));
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle RectangleFactory.Create returns and widens it to take in the
    /// script runs. Leading runs can raise the top and widen either side; trailing runs can lower
    /// the bottom and widen either side.
    /// </summary>
    private void UpdateBounds()
    {
        base.OnChanged();
        this.bounds = RectangleFactory.Create();
        if (this.hasLeadingRun)
        {
            for (int i = 0; i < this.leadingRuns.ElementCount(); i++)
            {
                if (this.leadingRuns.ElementAt(i).Bounds().Top < this.bounds.Top)
                {
                    // Raising the top keeps the bottom fixed: with Y=100, Height=20 and a run
                    // whose top is 95, Height becomes 25 and Y becomes 95, so the bottom stays at
                    // 120.
                    this.bounds.Height += this.bounds.Top - this.leadingRuns.ElementAt(i).Bounds().Top;
                    this.bounds.Y = this.leadingRuns.ElementAt(i).Bounds().Y;
                }
                if (this.leadingRuns.ElementAt(i).Bounds().Left < this.bounds.Left)
                {
                    // Moving the left edge keeps the right edge fixed by adding the shift to the
                    // width before moving X.
                    this.bounds.Width += this.bounds.Left - this.leadingRuns.ElementAt(i).Bounds().Left;
                    this.bounds.X = this.leadingRuns.ElementAt(i).Bounds().X;
                }
                if (this.leadingRuns.ElementAt(i).Bounds().Right > this.bounds.Right)
                {
                    this.bounds.Width += this.leadingRuns.ElementAt(i).Bounds().Right - this.bounds.Right;
                }
            }
        }
        if (this.hasTrailingRun)
        {
            for (int j = 0; j < this.trailingRuns.ElementCount(); j++)
            {
                // Trailing runs never move the top; only the bottom is pushed down, by growing the
                // height.
                if (this.trailingRuns.ElementAt(j).Bounds().Bottom > this.bounds.Bottom)
                {
                    this.bounds.Height += this.trailingRuns.ElementAt(j).Bounds().Bottom - this.bounds.Bottom;
                }
                if (this.trailingRuns.ElementAt(j).Bounds().Left < this.bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.trailingRuns.ElementAt(j).Bounds().Left;
                    this.bounds.X = this.trailingRuns.ElementAt(j).Bounds().X;
                }
                if (this.trailingRuns.ElementAt(j).Bounds().Right > this.bounds.Right)
                {
                    this.bounds.Width += this.trailingRuns.ElementAt(j).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each style flag of the main elements by text length and ORs in every flag whose
    /// share is strictly above mergeThreshold. Example: 3 bold characters and 7 regular ones give
    /// shares 0.3 and 0.7, and neither exceeds 0.7, so the result is Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] fArray = new float[] { 0f, 0f, 0f };
        int num2 = 0;
        for (int i = 0; i < this.ElementCount(); i++)
        {
            if ((this.ElementAt(i).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                fArray[0] += this.ElementAt(i).Text().Length;
            }
            if ((this.ElementAt(i).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                fArray[1] += this.ElementAt(i).Text().Length;
            }
            if ((this.ElementAt(i).FontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                fArray[2] += this.ElementAt(i).Text().Length;
            }
            // The total counts every character, including text whose flags match none of the three
            // styles.
            num2 += this.ElementAt(i).Text().Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // With no characters the total is 0, so each share becomes 0/0, which is NaN; NaN
            // fails every comparison below, so the style falls through to Mixed.
            fArray[j] /= (float) num2;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            if (fArray[k] > mergeThreshold)
            {
                switch (k)
                {
                    case 0:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        flag = true;
                        break;

                    case 1:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        flag = true;
                        break;

                    case 2:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle, which includes the script runs and is kept current by
    /// UpdateBounds and the Origin setter.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Returns an empty list when AllSized is true. Otherwise it walks the sorted runs and blanks,
    /// appends each run's text to the builder while the style stays the same, and writes the merged
    /// text into the last run of a chunk when the style changes or a blank is reached. The float
    /// num2 is passed by reference through every GapText call, so each call can read and update it.
    /// </summary>
    internal ArrayList SplitIntoRuns(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList children = new ArrayList();
        if (this.AllSized())
        {
            return children;
        }
        ArrayList list = this.CollectRuns(A_0);
        StringBuilder builder = new StringBuilder(this.ElementCount());
        ScriptRun current = null;
        ScriptRun previous = null;
        // num counts the gap characters inserted into the current chunk and is added to the run's
        // text length when the chunk is written out.
        int num = 0;
        float num2 = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            ScriptRun run = list[i] as ScriptRun;
            if (run != null)
            {
                // Only the first sorted item gets gap text measured from the position A_2, and
                // only if it is a run; that text is put in front of its own text.
                if (i == 0)
                {
                    string leading = run.GapText(A_2, A_3, ref num2);
                    if (leading.Length > 0)
                    {
                        run.SetText(string.Concat(leading, run.GetText()));
                    }
                }
                if (current != null)
                {
                    builder.Append(current.GetText());
                    // The gap is measured from the right end of the previous run, which is its
                    // start X plus its width.
                    string gap = run.GapText(current.StartX() + current.Size().Width, A_3, ref num2);
                    num += gap.Length;
                    if (gap.Length > 0)
                    {
                        builder.Append(gap);
                    }
                    // A style change closes the chunk: the merged text goes into the previous run,
                    // and a script run takes the baseline offset of the run that follows it.
                    if (!run.IsSameStyle(current))
                    {
                        current.SetText(builder.ToString());
                        current.SetTextLength(current.TextLength() + num);
                        builder.Length = 0;
                        num = 0;
                        if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaselineOffset(run.BaselineOffset());
                        }
                        children.Add(current);
                    }
                }
            }
            else
            {
                BlankElement blank = list[i] as BlankElement;
                if (blank != null)
                {
                    if (current != null)
                    {
                        builder.Append(current.GetText());
                        // Only the default recognition mode pads toward the blank with spaces, one
                        // per character width between the run's text end and the blank's right
                        // edge. Example: 25 units at width 10 gives 2.5, which becomes 2 spaces;
                        // 27 units gives 2.7, which rounds up to 3; 5 units gives 0.5, which is
                        // not above 0.6, so no spaces.
                        if (A_1 == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder builder2 = new StringBuilder();
                            float num5 = blank.Bounds().Right - current.TextBounds().Right;
                            float num7 = current.CharWidth();
                            double num4 = num5 / num7;
                            if (num4 > 0.6f)
                            {
                                int num3 = (int) Math.Floor(num4);
                                int count = ((num4 - num3) > 0.6f) ? (num3 + 1) : num3;
                                for (int k = 0; k < count; k++)
                                {
                                    builder2.Append(' ');
                                }
                            }
                            builder.Append(builder2.ToString());
                        }
                        current.SetText(builder.ToString());
                        current.SetTextLength(current.TextLength() + num);
                        if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaselineOffset(run.BaselineOffset());
                        }
                        children.Add(current);
                    }
                    // A blank always ends the chunk and is added as an item of its own, so runs on
                    // either side of it are never merged.
                    previous = null;
                    current = null;
                    children.Add(blank);
                    builder.Length = 0;
                    num = 0;
                }
            }
            // previous keeps the run before current. Because current is null after a blank,
            // previous stays null until two runs follow one another again.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        // A null here means the list was empty or ended with a blank, which was already added.
        if (current == null)
        {
            return children;
        }
        // Text still in the builder is put in front of the last run, with gap text between them,
        // so the last chunk is written out too.
        if ((builder.Length != 0) && (previous != null))
        {
            string text = previous.GapText(current.StartX() + current.Size().Width, A_3, ref num2);
            if (text == LanvoDex.Actions.PdfNamedAction.DecodeText("", 0))
            {
                num++;
            }
            current.SetTextLength(current.TextLength() + num);
            current.SetText(string.Concat(builder.ToString(), text, current.GetText()));
        }
        children.Add(current);
        return children;
    }

    /// <summary>
    /// Wraps leading text elements as superscript runs, trailing ones as subscript and main ones as
    /// regular, and keeps blank elements as they are. Other element kinds are dropped. The sort
    /// comparer has to order both ScriptRun and BlankElement items, because the list holds both.
    /// </summary>
    private ArrayList CollectRuns(bool A_0)
    {
        ArrayList list = new ArrayList();
        if (this.hasLeadingRun)
        {
            foreach (ElementNode node in this.leadingRuns)
            {
                TextElement element = node.GetElement() as TextElement;
                if (element != null)
                {
                    list.Add(new ScriptRun(element, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasTrailingRun)
        {
            foreach (ElementNode node in this.trailingRuns)
            {
                TextElement element = node.GetElement() as TextElement;
                if (element != null)
                {
                    list.Add(new ScriptRun(element, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementNode node in this)
        {
            TextElement element = node.GetElement() as TextElement;
            if (element != null)
            {
                list.Add(new ScriptRun(element, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                BlankElement blank = node.GetElement() as BlankElement;
                if (blank != null)
                {
                    list.Add(blank);
                }
            }
        }
        list.Sort(sortComparer);
        return list;
    }

    /// <summary>
    /// Gathers only the script-run nodes, trailing first and then leading; the main elements are
    /// not included.
    /// </summary>
    internal NodeCollection Nodes()
    {
        NodeCollection collection = new NodeCollection();
        if (this.hasTrailingRun)
        {
            foreach (ElementNode node in this.trailingRuns)
            {
                collection.AddNode(node);
            }
        }
        if (this.hasLeadingRun)
        {
            foreach (ElementNode node in this.leadingRuns)
            {
                collection.AddNode(node);
            }
        }
        return collection;
    }

    /// <summary>
    /// With no script runs the base text is returned unchanged. Otherwise all three groups are
    /// sorted together by position, so the script text falls in reading order, and a fixed decoded
    /// suffix is appended.
    /// </summary>
    internal override string Text()
    {
        if (!this.hasTrailingRun && !this.hasLeadingRun)
        {
            return base.Text();
        }
        ArrayList array = new ArrayList();
        for (int i = 0; i < this.ElementCount(); i++)
        {
            array.Add(this.ElementAt(i));
        }
        if (this.hasTrailingRun)
        {
            for (int k = 0; k < this.trailingRuns.ElementCount(); k++)
            {
                array.Add(this.trailingRuns.ElementAt(k));
            }
        }
        if (this.hasLeadingRun)
        {
            for (int m = 0; m < this.leadingRuns.ElementCount(); m++)
            {
                array.Add(this.leadingRuns.ElementAt(m));
            }
        }
        ElementSorter.SortByPosition(array);
        StringBuilder builder = new StringBuilder();
        for (int j = 0; j < array.Count; j++)
        {
            builder.Append(((Element) array[j]).Text());
        }
        builder.Append(LanvoDex.Actions.PdfNamedAction.DecodeText("9ݢݲݦݴݡ", 14));
        return builder.ToString();
    }

    /// <summary>
    /// Uses the base FirstBounds instead of the cached rectangle, which has been widened by the
    /// script runs.
    /// </summary>
    internal RectangleF LayoutBounds()
    {
        return base.FirstBounds();
    }

    /// <summary>
    /// The style is computed once and reused until a constructor or TryAppend resets it to
    /// Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
    {
        if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return this.fontStyle;
    }

    /// <summary>
    /// Prefers the main elements' origin, then the first trailing run, then the first leading run,
    /// and throws when the line holds none of them.
    /// </summary>
    internal override PointF Origin()
    {
        PointF pf;
        if (this.ElementCount() != 0)
        {
            pf = base.Origin();
        }
        else if (this.hasTrailingRun)
        {
            pf = this.trailingRuns.ElementAt(0).Origin();
        }
        else if (this.hasLeadingRun)
        {
            pf = this.leadingRuns.ElementAt(0).Origin();
        }
        else
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeText("ҨսҥҫԱҡӨҶӳԪ@昁晳晜昗晚曙晆晜晝昅昘晌暯", 1));
        }
        return pf;
    }

    /// <summary>
    /// Moves every part by the difference between the target and the main elements' origin.
    /// Example: origin (10,20) and target (15,18) give an offset of (5,-2). The cached bounds are
    /// shifted by the same amount instead of being rebuilt.
    /// </summary>
    internal override void Origin(PointF A_0)
    {
        PointF ef2 = new PointF(A_0.X - base.Origin().X, A_0.Y - base.Origin().Y);
        this.Offset(ef2);
        if (this.hasTrailingRun)
        {
            this.trailingRuns.Offset(ef2);
        }
        if (this.hasLeadingRun)
        {
            this.leadingRuns.Offset(ef2);
        }
        this.bounds.X += ef2.X;
        this.bounds.Y += ef2.Y;
    }

    internal bool HasTrailingRun()
    {
        return this.hasTrailingRun;
    }

    internal bool HasLeadingRun()
    {
        return this.hasLeadingRun;
    }

    /// <summary>
    /// mergeThreshold is the share a style must strictly exceed in ComputeFontStyle; sortComparer
    /// orders the items in CollectRuns.
    /// </summary>
    static TextLine()
    {
        TextLine.mergeThreshold = 0.7f;
        TextLine.sortComparer = ScriptRun.CreateComparer();
    }
}
