/*
 * Groups page text elements into one composite. Each group holds a main list of text and paragraph
 * elements, plus two optional side lists: blocks and inlines. Add merges nested groups, lists and
 * sources into the main list. AddBlock and AddInline fill the side lists, and every change
 * recomputes the cached bounds from the base and then widens them over the side lists. GetRuns and
 * CollectRuns turn all three lists into runs sorted by one comparer, and join neighbouring runs
 * into longer text. Font style is cached lazily, and Add resets it to Undefined.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ElementGroup : ElementList
{
    /// <summary>
    /// Each element is copied through Add, so nested groups, lists and sources are split up rather
    /// than stored whole. Font style is reset last so the first GetFontStyle call computes it.
    /// </summary>
    internal ElementGroup(ElementList elements)
    {
        // UpdateBounds runs once per element here, and Add has already run it too. Either way, the
        // bounds match the list after every step.
        for (int index = 0; index < elements.vri(); index++)
        {
            this.Add(elements.__n5feceb66ffc86f38d952786c(index));
            this.UpdateBounds();
        }
        this.fontStyle = FontStyle.Undefined;
    }

    internal ElementGroup(ElementSequence sequence)
    {
        foreach (IElement item in sequence)
        {
            // The result of moz() is added first, and only then is mov() called on the sequence
            // item. This order is kept for each item.
            this.Add(item.moz());
            item.mov();
            this.UpdateBounds();
        }
        this.fontStyle = FontStyle.Undefined;
    }

    internal ElementGroup(ArrayList items) : base(items)
    {
        // The base constructor has already filled the main list, so the bounds are computed once
        // over it.
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    internal ElementGroup(TextElement element) : base(element)
    {
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Drawing goes in layers. First the base element and the outline of the whole group (style
    /// aido). Then the block list and its outline (aidp), and then the inline list and its outline
    /// (aidq), each only when its flag is set.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(RenderContext2 context)
    {
        base.kfd(context);
        DrawHelper.aidu(context, this.GetBounds(), DrawHelper.aido);
        if (this.hasBlocks)
        {
            this.blocks.__n5feceb66ffc86f38d952786c(context);
            DrawHelper.aidu(context, this.blocks.GetBounds(), DrawHelper.aidp);
        }
        if (this.hasInlines)
        {
            this.inlines.__n5feceb66ffc86f38d952786c(context);
            DrawHelper.aidu(context, this.inlines.GetBounds(), DrawHelper.aidq);
        }
    }

    /// <summary>
    /// Text and paragraph elements go straight into the main list. A nested group is split up so
    /// each part keeps its role: main elements go back through Add, blocks through AddBlock and
    /// inlines through AddInline. Example: a group with two texts and one block costs two Add calls
    /// and one AddBlock. Other lists and sources are enumerated and each moz() result is added. Any
    /// other type returns false and changes nothing.
    /// </summary>
    internal override bool Add(Element element)
    {
        bool added = true;
        if (element is TextElement)
        {
            base.Add(element);
        }
        else if (element is ParagraphElement)
        {
            base.Add(element);
        }
        else
        {
            ElementGroup group = element as ElementGroup;
            if (group != null)
            {
                for (int index = 0; index < group.vri(); index++)
                {
                    this.Add(group.__n5feceb66ffc86f38d952786c(index));
                }
                if (group.hasBlocks)
                {
                    for (int index = 0; index < group.blocks.vri(); index++)
                    {
                        this.AddBlock(group.blocks.__n5feceb66ffc86f38d952786c(index));
                    }
                }
                if (group.hasInlines)
                {
                    for (int index = 0; index < group.inlines.vri(); index++)
                    {
                        this.AddInline(group.inlines.__n5feceb66ffc86f38d952786c(index));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (IElement item in list)
                    {
                        this.Add(item.moz());
                    }
                }
                else
                {
                    ElementSource source = element as ElementSource;
                    if (source != null)
                    {
                        foreach (IElement item in source)
                        {
                            this.Add(item.moz());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Only an accepted element refreshes the bounds and clears the cached font style. A
        // rejected one leaves both as they were.
        if (added)
        {
            this.UpdateBounds();
            this.fontStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// The flag and the list are set before the type check. So an element that is not text or a
    /// group throws, yet leaves hasInlines true. A group's main, block and inline elements all go
    /// flat into inlines and lose their separate roles.
    /// </summary>
    internal void AddInline(Element element)
    {
        this.hasInlines = true;
        if (this.inlines == null)
        {
            this.inlines = new ElementList();
        }
        if (element is TextElement)
        {
            this.inlines.Add(element);
        }
        else
        {
            if (!(element is ElementGroup))
            {
                throw new InvalidOperationException("");
            }
            ElementGroup group = (ElementGroup)element;
            for (int index = 0; index < group.vri(); index++)
            {
                this.inlines.Add(group.__n5feceb66ffc86f38d952786c(index));
            }
            if (group.hasBlocks)
            {
                for (int index = 0; index < group.blocks.vri(); index++)
                {
                    this.inlines.Add(group.blocks.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (group.hasInlines)
            {
                for (int index = 0; index < group.inlines.vri(); index++)
                {
                    this.inlines.Add(group.inlines.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// This mirrors AddInline for the block list. A group's main, block and inline elements all
    /// become blocks, and any other type throws after hasBlocks is already set.
    /// </summary>
    internal void AddBlock(Element element)
    {
        this.hasBlocks = true;
        if (this.blocks == null)
        {
            this.blocks = new ElementList();
        }
        if (element is TextElement)
        {
            this.blocks.Add(element);
        }
        else
        {
            if (!(element is ElementGroup))
            {
                throw new InvalidOperationException("");
            }
            ElementGroup group = (ElementGroup)element;
            for (int index = 0; index < group.vri(); index++)
            {
                this.blocks.Add(group.__n5feceb66ffc86f38d952786c(index));
            }
            if (group.hasBlocks)
            {
                for (int index = 0; index < group.blocks.vri(); index++)
                {
                    this.blocks.Add(group.blocks.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (group.hasInlines)
            {
                for (int index = 0; index < group.inlines.vri(); index++)
                {
                    this.blocks.Add(group.inlines.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// The bounds start from the base rectangle given by kfa.anor(). Inlines can only push the top,
    /// left and right edges out. Blocks can only push the bottom, left and right edges out.
    /// </summary>
    private void UpdateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        this.bounds = kfa.anor();
        if (this.hasInlines)
        {
            for (int index = 0; index < this.inlines.vri(); index++)
            {
                if (this.bounds.Top > this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().Top)
                {
                    // The height grows by the same amount the top moves up, so the bottom edge
                    // stays put. Example: Y=100 with Height=20, and an inline whose top is 90,
                    // gives Height=30 and Y=90. The bottom stays at 120.
                    this.bounds.Height = this.bounds.Height + (this.bounds.Top - this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().Top);
                    this.bounds.Y = this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().Y;
                }
                if (this.bounds.Left > this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().Left)
                {
                    // The width is widened before X moves, using the old left edge, so the right
                    // edge stays fixed.
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().Left);
                    this.bounds.X = this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().X;
                }
                if (this.bounds.Right < this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().Right)
                {
                    this.bounds.Width = this.bounds.Width + (this.inlines.__n5feceb66ffc86f38d952786c(index).GetBounds().Right - this.bounds.Right);
                }
            }
        }
        if (this.hasBlocks)
        {
            for (int index = 0; index < this.blocks.vri(); index++)
            {
                // Blocks extend only downward. Example: a bottom of 120 and a block bottom of 130
                // add 10 to Height, and Y is unchanged.
                if (this.bounds.Bottom < this.blocks.__n5feceb66ffc86f38d952786c(index).GetBounds().Bottom)
                {
                    this.bounds.Height = this.bounds.Height + (this.blocks.__n5feceb66ffc86f38d952786c(index).GetBounds().Bottom - this.bounds.Bottom);
                }
                if (this.bounds.Left > this.blocks.__n5feceb66ffc86f38d952786c(index).GetBounds().Left)
                {
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - this.blocks.__n5feceb66ffc86f38d952786c(index).GetBounds().Left);
                    this.bounds.X = this.blocks.__n5feceb66ffc86f38d952786c(index).GetBounds().X;
                }
                if (this.bounds.Right < this.blocks.__n5feceb66ffc86f38d952786c(index).GetBounds().Right)
                {
                    this.bounds.Width = this.bounds.Width + (this.blocks.__n5feceb66ffc86f38d952786c(index).GetBounds().Right - this.bounds.Right);
                }
            }
        }
    }

    /// <summary>
    /// Text lengths are summed per flag over the main list only. One element can count toward
    /// several of Regular, Bold and Italic. Each sum is divided by the total length, and any flag
    /// whose share is above splitRatio is OR'd into fontStyle. Example: 8 bold characters out of 10
    /// gives 0.8, so Bold is set. A split of 6 bold and 4 italic sets nothing, which gives Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] ratios = new float[3];
        int totalLength = 0;
        for (int index = 0; index < this.vri(); index++)
        {
            if ((base.__n5feceb66ffc86f38d952786c(index).GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                ratios[0] = ratios[0] + base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(index).GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                ratios[1] = ratios[1] + base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(index).GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                ratios[2] = ratios[2] + base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
            }
            totalLength = totalLength + base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
        }
        for (int index = 0; index < 3; index++)
        {
            ratios[index] = ratios[index] / totalLength;
        }
        bool found = false;
        for (int index = 0; index < 3; index++)
        {
            // The test is a strict greater-than, so a share of exactly 0.7 does not set the flag.
            if (ratios[index] > splitRatio)
            {
                switch (index)
                {
                    case 0:
                        this.fontStyle = this.fontStyle | FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.fontStyle = this.fontStyle | FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.fontStyle = this.fontStyle | FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            this.fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds()
    {
        return this.bounds;
    }

    /// <summary>
    /// If kfq() is true, an empty list comes back. Otherwise the sorted runs are walked while text
    /// builds up in a buffer. Each new run adds the previous run's text plus a gap string, and
    /// offset counts the gap characters. When run.pcr(current) returns false, the build-up is
    /// written into current and current goes into the result. A paragraph element closes off the
    /// build-up and is then added itself.
    /// </summary>
    internal ArrayList GetRuns(bool option, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        if (this.kfq())
        {
            return result;
        }
        ArrayList runs = this.CollectRuns(option);
        StringBuilder text = new StringBuilder(this.vri());
        TextRun current = null;
        TextRun previous = null;
        int offset = 0;
        float spacing = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            TextRun run = runs[index] as TextRun;
            if (run != null)
            {
                if (index == 0)
                {
                    // Only the first run gets a leading indent, taken from lineStart and
                    // spaceWidth. It is prepended to that run's own text.
                    string indent = run.pcr(lineStart, spaceWidth, ref spacing);
                    if (indent.Length > 0)
                    {
                        run.pcr(indent + run.pcv());
                    }
                }
                if (current != null)
                {
                    text.Append(current.pcv());
                    // The gap is measured from the end of current, which is pcx() plus the width
                    // of pde(). spacing is passed by ref, so its value carries from one gap call
                    // to the next.
                    string gap = run.pcr(current.pcx() + current.pde().Width, spaceWidth, ref spacing);
                    offset = offset + gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    // If this returns true, the buffer is kept and current moves on to run. The
                    // joined text then ends up on a later run.
                    if (!run.pcr((object)current))
                    {
                        current.pcr(text.ToString());
                        current.pcr(current.pcu() + offset);
                        text.Length = 0;
                        offset = 0;
                        if (current.pcy() != SuperscriptStateEnum.Regular)
                        {
                            current.pcr(run.pct());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                ParagraphElement paragraph = runs[index] as ParagraphElement;
                if (paragraph != null)
                {
                    if (current != null)
                    {
                        text.Append(current.pcv());
                        // Padding spaces are added only in the default RecognitionMode. Their
                        // count is the distance from current's pdc() right edge to the paragraph's
                        // right edge, divided by current.pdf().
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = paragraph.GetBounds().Right - current.pdc().Right;
                            float charWidth = current.pdf();
                            double count = distance / charWidth;
                            // A fraction above 0.6 rounds up. Example: a distance of 25 with pdf()
                            // 10 gives 2.5, so 2 spaces. A count of 2.7 gives 3 spaces, and 0.5
                            // gives none.
                            if (count > 0.6f)
                            {
                                int whole = (int)Math.Floor(count);
                                int spaces = count - whole > 0.6f ? whole + 1 : whole;
                                for (int space = 0; space < spaces; space++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }
                        current.pcr(text.ToString());
                        current.pcr(current.pcu() + offset);
                        if (current.pcy() != SuperscriptStateEnum.Regular)
                        {
                            current.pcr(run.pct());
                        }
                        result.Add(current);
                    }
                    // Clearing both runs starts a new join after the paragraph. run is null in
                    // this branch, so the assignment below also leaves current null.
                    previous = null;
                    current = null;
                    result.Add(paragraph);
                    text.Length = 0;
                    offset = 0;
                }
            }
            // previous always holds the run before current. The last flush uses it.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        // This last step sends out the run still pending. If text was built up, the gap comes from
        // previous and current's end. An empty gap adds one to offset. The final text is the
        // buffer, then the gap, then current's own text.
        if (current != null)
        {
            if (text.Length != 0 && previous != null)
            {
                string gap = previous.pcr(current.pcx() + current.pde().Width, spaceWidth, ref spacing);
                if (gap == "")
                {
                    offset++;
                }
                current.pcr(current.pcu() + offset);
                current.pcr(text.ToString() + gap + current.pcv());
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Inlines become Superscript runs, blocks become Subscript runs and main text becomes Regular
    /// runs. Paragraphs from the main list pass through as they are. Items in the side lists that
    /// are not text are left out. The final order comes from lineComparer, not from the order of
    /// these loops.
    /// </summary>
    private ArrayList CollectRuns(bool option)
    {
        ArrayList runs = new ArrayList();
        if (this.hasInlines)
        {
            foreach (IElement item in this.inlines)
            {
                TextElement textElement = item.moz() as TextElement;
                if (textElement != null)
                {
                    runs.Add(new TextRun(textElement, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasBlocks)
        {
            foreach (IElement item in this.blocks)
            {
                TextElement textElement = item.moz() as TextElement;
                if (textElement != null)
                {
                    runs.Add(new TextRun(textElement, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IElement item in this)
        {
            TextElement textElement = item.moz() as TextElement;
            if (textElement != null)
            {
                runs.Add(new TextRun(textElement, option, SuperscriptStateEnum.Regular));
                continue;
            }
            ParagraphElement paragraph = item.moz() as ParagraphElement;
            if (paragraph != null)
            {
                runs.Add(paragraph);
            }
        }
        runs.Sort(lineComparer);
        return runs;
    }

    /// <summary>
    /// The result holds blocks followed by inlines, as the same item references. Main list elements
    /// are not included.
    /// </summary>
    internal ElementSequence Flatten()
    {
        ElementSequence sequence = new ElementSequence();
        if (this.hasBlocks)
        {
            foreach (IElement item in this.blocks)
            {
                sequence.Add(item);
            }
        }
        if (this.hasInlines)
        {
            foreach (IElement item in this.inlines)
            {
                sequence.Add(item);
            }
        }
        return sequence;
    }

    /// <summary>
    /// A group with no side lists uses the base text. Otherwise elements from all three lists are
    /// sorted by SortHelper.acwb and their texts joined with no separator.
    /// </summary>
    internal override string GetText()
    {
        if (!(this.hasBlocks | this.hasInlines))
        {
            return base.GetText();
        }
        ArrayList items = new ArrayList();
        for (int index = 0; index < this.vri(); index++)
        {
            items.Add(base.__n5feceb66ffc86f38d952786c(index));
        }
        if (this.hasBlocks)
        {
            for (int index = 0; index < this.blocks.vri(); index++)
            {
                items.Add(this.blocks.__n5feceb66ffc86f38d952786c(index));
            }
        }
        if (this.hasInlines)
        {
            for (int index = 0; index < this.inlines.vri(); index++)
            {
                items.Add(this.inlines.__n5feceb66ffc86f38d952786c(index));
            }
        }
        SortHelper.acwb(items);
        StringBuilder builder = new StringBuilder();
        for (int index = 0; index < items.Count; index++)
        {
            builder.Append(((Element)items[index]).GetText());
        }
        builder.Append("");
        return builder.ToString();
    }

    internal RectangleF GetBoundsRect()
    {
        return this.vrg();
    }

    /// <summary>
    /// The style is computed once and then reused until Add resets it. AddBlock and AddInline leave
    /// it alone, since the computation reads only the main list.
    /// </summary>
    internal override FontStyle GetFontStyle()
    {
        if (this.fontStyle == FontStyle.Undefined)
        {
            this.ComputeFontStyle();
        }
        return this.fontStyle;
    }

    /// <summary>
    /// The offset comes from the main list when vri() is not zero, then from the first block, then
    /// from the first inline. A group with all three empty throws.
    /// </summary>
    internal override PointF GetOffset()
    {
        PointF offset = PointF.Empty;
        if (this.vri() != 0)
        {
            offset = base.__nd4735e3a265e16eee03f5971();
        }
        else if (this.hasBlocks)
        {
            offset = this.blocks.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        else if (this.hasInlines)
        {
            offset = this.inlines.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        else
        {
            throw new InvalidOperationException("");
        }
        return offset;
    }

    /// <summary>
    /// delta is the target position minus the base's current point. Example: a base at (10,20)
    /// moved to (15,18) gives (5,-2). All three lists shift by delta, and the cached bounds are
    /// moved by the same amount instead of being recomputed.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(PointF position)
    {
        PointF delta = new PointF(position.X - base.__nd4735e3a265e16eee03f5971().X, position.Y - base.__nd4735e3a265e16eee03f5971().Y);
        this.vrf(delta);
        if (this.hasBlocks)
        {
            this.blocks.vrf(delta);
        }
        if (this.hasInlines)
        {
            this.inlines.vrf(delta);
        }
        this.bounds.X = this.bounds.X + delta.X;
        this.bounds.Y = this.bounds.Y + delta.Y;
    }

    internal bool HasBlocks()
    {
        return this.hasBlocks;
    }

    internal bool HasInlines()
    {
        return this.hasInlines;
    }

    /// <summary>
    /// This sets the 0.7 threshold used by ComputeFontStyle and the comparer used to sort in
    /// CollectRuns.
    /// </summary>
    static ElementGroup()
    {
        splitRatio = 0.7f;
        lineComparer = TextRun.pcr();
    }
}
