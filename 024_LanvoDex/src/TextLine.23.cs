/*
 * Models one laid-out line of text as a list of main items plus two optional side lists: a left
 * list whose runs become superscript words and a right list whose runs become subscript words. The
 * constructors and Accept load main items, while FillLeft and FillRight flatten runs and whole
 * lines into the side lists. Every one of these paths that changes content ends in
 * RecalculateBounds, which stretches the cached rectangle to cover the side items. The
 * constructors and a successful Accept reset the cached style to Undefined, and CurrentStyle
 * recomputes it lazily from how much of the text each style covers. SplitIntoWords sorts the main
 * runs, side runs and layout blocks together, then merges continued runs into words and inserts
 * spacing text between them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : ElementList{
/// <summary>
/// Copies every item of source into the main list and recalculates bounds after each addition.
/// Style is left Undefined so CurrentStyle works it out on first use.
/// </summary>
internal TextLine(ElementList source)
    {
        for (int i = 0; i < source.Count(); i++)
        {
            ((IElementSink)this).Add(source.ItemAt(i));
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the element behind each flow item of the collection to the main list, recalculating
    /// bounds after each one.
    /// </summary>
    internal TextLine(ElementCollection source)
    {
        foreach (IFlowItem item in source)
        {
            ((IElementSink)this).Add(item.Element());
            item.Bounds();
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor loads the items, so bounds are computed just once afterwards.
    /// </summary>
    internal TextLine(System.Collections.ArrayList items)
        : base(items)
    {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    internal TextLine(TextRun run)
        : base(run)
    {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Main content is drawn first and framed with LinePen. Each side list is drawn and framed with
    /// its own pen only when its flag is set, so a line without side content draws a single frame.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        LayoutPainter.DrawFrame(context, Bounds(), LayoutPainter.LinePen);
        if (this.rightFilled)
        {
            this.rightList.Render(context);
            LayoutPainter.DrawFrame(context, this.rightList.Bounds(), LayoutPainter.RightPen);
        }
        if (this.leftFilled)
        {
            this.leftList.Render(context);
            LayoutPainter.DrawFrame(context, this.leftList.Bounds(), LayoutPainter.LeftPen);
        }
    }

    /// <summary>
    /// Merges a run, block, line, list or row group into this line and returns false for any other
    /// type. On success, bounds are recomputed and the cached style is cleared.
    /// </summary>
    internal override bool Accept(FlowElement element)
    {
        bool accepted = true;
        // The result of base.Accept is not checked, so these two types always count as accepted
        // here.
        if (element is TextRun || element is LayoutBlock)
        {
            base.Accept(element);
        }
        else
        {
            // TextLine must be tested before ElementList because it derives from it; the general
            // list branch would copy only main items and drop the side lists.
            TextLine line = element as TextLine;
            if (line != null)
            {
                for (int i = 0; i < line.Count(); i++)
                {
                    ((IElementSink)this).Add(line.ItemAt(i));
                }
                if (line.rightFilled)
                {
                    // Side items are routed through FillRight and FillLeft, which throw
                    // InvalidOperationException for anything other than a TextRun or a TextLine.
                    for (int j = 0; j < line.rightList.Count(); j++)
                    {
                        this.FillRight(line.rightList.ItemAt(j));
                    }
                }
                if (line.leftFilled)
                {
                    for (int k = 0; k < line.leftList.Count(); k++)
                    {
                        this.FillLeft(line.leftList.ItemAt(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (IFlowItem item in list)
                    {
                        ((IElementSink)this).Add(item.Element());
                    }
                }
                else
                {
                    RowGroup group = element as RowGroup;
                    if (group != null)
                    {
                        foreach (IFlowItem item in group)
                        {
                            ((IElementSink)this).Add(item.Element());
                        }
                    }
                    else
                    {
                        // A rejected element leaves the bounds and the cached style untouched.
                        accepted = false;
                    }
                }
            }
        }
        if (accepted)
        {
            this.RecalculateBounds();
            this.style = FontStyle.Undefined;
        }
        return accepted;
    }

    /// <summary>
    /// Puts content into the left side list, creating it on first use. A TextRun is added as is. A
    /// TextLine is flattened: its main, right and left items all go into leftList, so nesting is
    /// not kept. Any other type throws InvalidOperationException.
    /// </summary>
    internal void FillLeft(FlowElement element)
    {
        this.leftFilled = true;
        if (this.leftList == null)
        {
            this.leftList = new ElementList();
        }
        if (element is TextRun)
        {
            ((IElementSink)this.leftList).Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new System.InvalidOperationException();
            }
            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count(); i++)
            {
                ((IElementSink)this.leftList).Add(line.ItemAt(i));
            }
            if (line.rightFilled)
            {
                for (int j = 0; j < line.rightList.Count(); j++)
                {
                    ((IElementSink)this.leftList).Add(line.rightList.ItemAt(j));
                }
            }
            if (line.leftFilled)
            {
                for (int k = 0; k < line.leftList.Count(); k++)
                {
                    ((IElementSink)this.leftList).Add(line.leftList.ItemAt(k));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirror of FillLeft for the right side list: runs are added directly, a TextLine's main,
    /// right and left items are all flattened into rightList, and other types throw.
    /// </summary>
    internal void FillRight(FlowElement element)
    {
        this.rightFilled = true;
        if (this.rightList == null)
        {
            this.rightList = new ElementList();
        }
        if (element is TextRun)
        {
            ((IElementSink)this.rightList).Add(element);
        }
        else
        {
            if (!(element is TextLine))
            {
                throw new System.InvalidOperationException();
            }
            TextLine line = (TextLine)element;
            for (int i = 0; i < line.Count(); i++)
            {
                ((IElementSink)this.rightList).Add(line.ItemAt(i));
            }
            if (line.rightFilled)
            {
                for (int j = 0; j < line.rightList.Count(); j++)
                {
                    ((IElementSink)this.rightList).Add(line.rightList.ItemAt(j));
                }
            }
            if (line.leftFilled)
            {
                for (int k = 0; k < line.leftList.Count(); k++)
                {
                    ((IElementSink)this.rightList).Add(line.leftList.ItemAt(k));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Rebuilds the cached rectangle from the one RectFactory.Create returns, then stretches it
    /// over the side items. Left items can only extend it upward, leftward and rightward, and right
    /// items downward, leftward and rightward. A left item can therefore never lower the bottom,
    /// and a right item never raises the top.
    /// </summary>
    private void RecalculateBounds()
    {
        base.UpdateBounds();
        this.bounds = RectFactory.Create();
        if (this.leftFilled)
        {
            for (int i = 0; i < this.leftList.Count(); i++)
            {
                // Raising the top keeps the bottom fixed: Top 10 and Height 20 (Bottom 30) with an
                // item at Top 6 gives Height 24 and Y 6, and Bottom stays 30.
                if (this.bounds.Top > this.leftList.ItemAt(i).Bounds().Top)
                {
                    this.bounds.Height += this.bounds.Top - this.leftList.ItemAt(i).Bounds().Top;
                    this.bounds.Y = this.leftList.ItemAt(i).Bounds().Y;
                }
                // Moving the left edge keeps Right fixed: X 50 and Width 100 (Right 150) with an
                // item at Left 40 gives Width 110 and X 40, and Right stays 150.
                if (this.bounds.Left > this.leftList.ItemAt(i).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.leftList.ItemAt(i).Bounds().Left;
                    this.bounds.X = this.leftList.ItemAt(i).Bounds().X;
                }
                if (this.bounds.Right < this.leftList.ItemAt(i).Bounds().Right)
                {
                    this.bounds.Width += this.leftList.ItemAt(i).Bounds().Right - this.bounds.Right;
                }
            }
        }
        if (this.rightFilled)
        {
            for (int j = 0; j < this.rightList.Count(); j++)
            {
                // Only the height grows here, so Y stays put and the bottom moves down to the
                // item's bottom.
                if (this.bounds.Bottom < this.rightList.ItemAt(j).Bounds().Bottom)
                {
                    this.bounds.Height += this.rightList.ItemAt(j).Bounds().Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.rightList.ItemAt(j).Bounds().Left)
                {
                    this.bounds.Width += this.bounds.Left - this.rightList.ItemAt(j).Bounds().Left;
                    this.bounds.X = this.rightList.ItemAt(j).Bounds().X;
                }
                if (this.bounds.Right < this.rightList.ItemAt(j).Bounds().Right)
                {
                    this.bounds.Width += this.rightList.ItemAt(j).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Measures, over main items only, what fraction of all text length carries each style, and ORs
    /// in every style whose fraction exceeds StyleThreshold. If none does, the style becomes Mixed.
    /// </summary>
    private void DetermineStyle()
    {
        float[] array = new float[3];
        int num = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            // The flags are tested independently, so an item with combined flags counts toward
            // more than one share and the shares can add up to more than 1.
            if ((base.ItemAt(i).CurrentStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += (float)base.ItemAt(i).Text().Length;
            }
            if ((base.ItemAt(i).CurrentStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += (float)base.ItemAt(i).Text().Length;
            }
            if ((base.ItemAt(i).CurrentStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += (float)base.ItemAt(i).Text().Length;
            }
            num += base.ItemAt(i).Text().Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // With no text, num is 0 and every share becomes NaN (0/0 in float). No comparison
            // passes then, and the result is Mixed.
            array[j] /= (float)num;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            // Example: a 5-character bold run and a 2-character regular run give bold 5/7 ≈ 0.714,
            // which is above 0.7, so Bold is set; regular at 0.286 is not.
            if (array[k] > StyleThreshold)
            {
                switch (k)
                {
                    case 0:
                        this.style |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.style |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.style |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.style = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the rectangle kept by RecalculateBounds and SetLocation, which includes the side
    /// lists.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// Produces the line's words in sorted order, each WordInfo's text including the spacing
    /// computed up to the next word, with LayoutBlocks passed through as separators. Runs that
    /// continue the previous one are collected in stringBuilder and emitted as one word. added
    /// counts the spacing characters inserted so far, and that count is added to the emitted word's
    /// length.
    /// </summary>
    internal System.Collections.ArrayList SplitIntoWords(bool option, RecognitionMode mode, float startX, float spacing)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (this.IsEmpty())
        {
            return arrayList;
        }
        ArrayList words = this.CollectWords(option);
        StringBuilder stringBuilder = new StringBuilder(this.Count());
        WordInfo current = null;
        WordInfo previous = null;
        int added = 0;
        // carry is passed by reference to every GetSpacing call in the line, so whatever one call
        // leaves in it is seen by the next.
        float carry = 0f;
        for (int i = 0; i < words.Count; i++)
        {
            WordInfo word = words[i] as WordInfo;
            if (word != null)
            {
                // Only when the first sorted item is a word does spacing from startX get put in
                // front of its text; a leading block gets none.
                if (i == 0)
                {
                    string lead = word.GetSpacing(startX, spacing, ref carry);
                    if (lead.Length > 0)
                    {
                        word.SetText(lead + word.Text());
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.Text());
                    // The gap is measured from the right edge of the pending word (Left plus
                    // width) to the incoming word.
                    string gap = word.GetSpacing(current.Left() + current.Size().Width, spacing, ref carry);
                    added += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // A break ends the chain. The pending word takes the whole accumulated text,
                    // including the trailing gap, and is emitted. If it continues, the text stays
                    // in the builder and the next pending word inherits it.
                    if (!word.IsContinuationOf(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetLength(current.Length() + added);
                        stringBuilder.Length = 0;
                        added = 0;
                        // A superscript or subscript word takes the anchor of the word that
                        // follows it.
                        if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetAnchor(word.Anchor());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                LayoutBlock block = words[i] as LayoutBlock;
                if (block != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Text());
                        if (mode == RecognitionMode.Approximate)
                        {
                            StringBuilder padding = new StringBuilder();
                            // Approximate mode pads with spaces according to how many character
                            // widths fit between the word's right edge and the block's right edge.
                            // For example, a 30-unit gap with CharWidth 8 gives 3.75: whole is 3
                            // and the fraction 0.75 exceeds 0.6, so 4 spaces are added. A ratio of
                            // 0.5 adds none.
                            double gapCount = (block.Bounds().Right - current.Bounds().Right) / current.CharWidth();
                            if (gapCount > 0.6000000238418579)
                            {
                                int whole = (int)System.Math.Floor(gapCount);
                                int count = gapCount - whole > 0.6000000238418579 ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            stringBuilder.Append(padding.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetLength(current.Length() + added);
                        if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetAnchor(word.Anchor());
                        }
                        arrayList.Add(current);
                    }
                    // A block always ends the current chain, so nothing before it merges with
                    // words after it.
                    previous = null;
                    current = null;
                    arrayList.Add(block);
                    stringBuilder.Length = 0;
                    added = 0;
                }
            }
            // previous trails current by one word. For a block, word is null, so current is
            // cleared here as well.
            if (current != null)
            {
                previous = current;
            }
            current = word;
        }
        // Emits the last pending word. If it continued a chain, the builder's text, a gap computed
        // by previous and its own text are joined into it.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string gap = previous.GetSpacing(current.Left() + current.Size().Width, spacing, ref carry);
                // When no spacing text is produced, the length is still raised by one.
                if (gap == "")
                {
                    added++;
                }
                current.SetLength(current.Length() + added);
                current.SetText(stringBuilder.ToString() + gap + current.Text());
            }
            arrayList.Add(current);
        }
        return arrayList;
    }

    /// <summary>
    /// Gathers left-list runs as superscript words, right-list runs as subscript words, main runs
    /// as regular words and main LayoutBlocks as they are. Other elements are skipped.
    /// </summary>
    private System.Collections.ArrayList CollectWords(bool option)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (this.leftFilled)
        {
            foreach (IFlowItem item in this.leftList)
            {
                TextRun run = item.Element() as TextRun;
                if (run != null)
                {
                    arrayList.Add(new WordInfo(run, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.rightFilled)
        {
            foreach (IFlowItem item in this.rightList)
            {
                TextRun run = item.Element() as TextRun;
                if (run != null)
                {
                    arrayList.Add(new WordInfo(run, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IFlowItem item in this)
        {
            TextRun run = item.Element() as TextRun;
            if (run != null)
            {
                arrayList.Add(new WordInfo(run, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                LayoutBlock block = item.Element() as LayoutBlock;
                if (block != null)
                {
                    arrayList.Add(block);
                }
            }
        }
        // ArrayList.Sort passes both WordInfo and LayoutBlock to the shared comparer, so it has to
        // order the two types against each other. The sort is not stable, so items that compare
        // equal may come out in any order.
        arrayList.Sort(wordComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns only the side items, right list first and then left; main items are not included.
    /// </summary>
    internal ElementCollection Elements()
    {
        ElementCollection collection = new ElementCollection();
        if (this.rightFilled)
        {
            foreach (IFlowItem item in this.rightList)
            {
                collection.Add(item);
            }
        }
        if (this.leftFilled)
        {
            foreach (IFlowItem item in this.leftList)
            {
                collection.Add(item);
            }
        }
        return collection;
    }

    /// <summary>
    /// Without side content, this is the base text. Otherwise main, right and left items are
    /// merged, sorted by LayoutHelper.SortByPosition and their texts are concatenated with no
    /// separator, so side runs land at their position within the line.
    /// </summary>
    internal override string Text()
    {
        string result;
        if (!this.rightFilled && !this.leftFilled)
        {
            result = base.Text();
        }
        else
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            for (int i = 0; i < this.Count(); i++)
            {
                arrayList.Add(base.ItemAt(i));
            }
            if (this.rightFilled)
            {
                for (int j = 0; j < this.rightList.Count(); j++)
                {
                    arrayList.Add(this.rightList.ItemAt(j));
                }
            }
            if (this.leftFilled)
            {
                for (int k = 0; k < this.leftList.Count(); k++)
                {
                    arrayList.Add(this.leftList.ItemAt(k));
                }
            }
            LayoutHelper.SortByPosition(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int l = 0; l < arrayList.Count; l++)
            {
                stringBuilder.Append(((FlowElement)arrayList[l]).Text());
            }
            result = stringBuilder.ToString();
        }
        return result;
    }

    /// <summary>
    /// The style is cached until a constructor or a successful Accept resets it to Undefined.
    /// FillLeft and FillRight do not reset it, which matches DetermineStyle reading only main
    /// items.
    /// </summary>
    internal override FontStyle CurrentStyle()
    {
        if (this.style == FontStyle.Undefined)
        {
            this.DetermineStyle();
        }
        return this.style;
    }

    /// <summary>
    /// Uses the main items' location when there are any. Otherwise it takes the first right item,
    /// then the first left item, and with no content at all it throws InvalidOperationException.
    /// </summary>
    internal override PointF Location()
    {
        PointF pointF;
        if (this.Count() != 0)
        {
            pointF = base.Location();
        }
        else if (this.rightFilled)
        {
            pointF = this.rightList.ItemAt(0).Location();
        }
        else
        {
            if (!this.leftFilled)
            {
                throw new System.InvalidOperationException();
            }
            pointF = this.leftList.ItemAt(0).Location();
        }
        return pointF;
    }

    internal override void SetLocation(PointF location)
    {
        // The delta is measured from the main items' location, not from this Location, and the
        // same shift is applied to both side lists. For example, a location of (10,20) moved to
        // (15,18) gives a delta of (5,-2).
        PointF delta = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
        this.Offset(delta);
        if (this.rightFilled)
        {
            this.rightList.Offset(delta);
        }
        if (this.leftFilled)
        {
            this.leftList.Offset(delta);
        }
        // Shifting the cached rectangle by the same delta avoids a full RecalculateBounds, since
        // every item has moved by that amount.
        this.bounds.X += delta.X;
        this.bounds.Y += delta.Y;
    }

    internal bool RightFilled()
    {
        return this.rightFilled;
    }

    internal bool LeftFilled()
    {
        return this.leftFilled;
    }
    /// <summary>
    /// Sets the style share threshold to 0.7 and creates a single word comparer that every
    /// TextLine's CollectWords shares.
    /// </summary>
    static TextLine()
    {
        TextLine.StyleThreshold = 0.7f;
        TextLine.wordComparer = WordInfo.CreateComparer();
    }
}
