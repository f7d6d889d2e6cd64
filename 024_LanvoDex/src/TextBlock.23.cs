/*
 * Builds a block of text runs with separate groups for superscript and subscript runs, and keeps a
 * combined bounding box, a majority font style and a plain-text view of the block. The
 * constructors and Merge fill the main group, and AddToLeading and AddToTrailing fill the
 * superscript and subscript groups. Each change reruns RecalculateBounds, and the constructors and
 * Merge also reset the cached style so that Style recomputes it on the next read. BreakIntoLines
 * sorts all runs and graphics into one sequence and joins runs that continue each other, inserting
 * computed spacing, so that each joined run's text ends up in its last segment.
 */
using System.CodeDom.Compiler;
using System.Collections;
using System.Drawing;
using System.Text;
using System;

internal partial class TextBlock : ElementGroup
{
    /// <summary>
    /// Adds the group's items one at a time and recomputes the bounds after each addition; the
    /// style is left Undefined so that the first Style read computes it.
    /// </summary>
    internal TextBlock(ElementGroup group)
    {
        for (int i = 0; i < group.Count(); i++)
        {
            ((IElementSink)this).Add(group.GetItem(i));
            this.RecalculateBounds();
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Moves each item's element into the block and then calls Detach on the item, so the item has
    /// been handed over by the time the loop moves on.
    /// </summary>
    internal TextBlock(LineItemCollection items)
    {
        foreach (LineItem item in items)
        {
            ((IElementSink)this).Add(item.GetElement());
            item.Detach();
            this.RecalculateBounds();
        }
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(ArrayList elements) : base(elements)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(TextElement element) : base(element)
    {
        this.RecalculateBounds();
        this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main content and its outline first, then each script group and its outline with
    /// its own pen, skipping any group whose flag is unset.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        BoundsPainter.Draw(context, this.Bounds, BoundsPainter.BlockPen);
        if (this.hasSubscript)
        {
            this.subscriptRuns.Render(context);
            BoundsPainter.Draw(context, this.subscriptRuns.Bounds, BoundsPainter.SubscriptPen);
        }
        if (this.hasSuperscript)
        {
            this.superscriptRuns.Render(context);
            BoundsPainter.Draw(context, this.superscriptRuns.Bounds, BoundsPainter.SuperscriptPen);
        }
    }

    /// <summary>
    /// Accepts single text or graphic elements, other text blocks, element groups and element
    /// lists; for any other type it returns false and changes nothing. TextBlock is itself an
    /// ElementGroup, so it has to be tested before the ElementGroup branch, which only adds the
    /// main items and would drop the other block's script runs.
    /// </summary>
    internal override bool Merge(LayoutElement element)
    {
        bool merged = true;
        if (element is TextElement || element is GraphicElement)
        {
            // The result of base.Merge is not used, so this path always reports success.
            base.Merge(element);
        }
        else
        {
            TextBlock textBlock = element as TextBlock;
            if (textBlock != null)
            {
                for (int i = 0; i < textBlock.Count(); i++)
                {
                    ((IElementSink)this).Add(textBlock.GetItem(i));
                }
                // The other block's subscript runs stay subscripts here (AddToTrailing fills
                // subscriptRuns), and its superscript runs stay superscripts (AddToLeading fills
                // superscriptRuns).
                if (textBlock.hasSubscript)
                {
                    for (int i = 0; i < textBlock.subscriptRuns.Count(); i++)
                    {
                        this.AddToTrailing(textBlock.subscriptRuns.GetItem(i));
                    }
                }
                if (textBlock.hasSuperscript)
                {
                    for (int i = 0; i < textBlock.superscriptRuns.Count(); i++)
                    {
                        this.AddToLeading(textBlock.superscriptRuns.GetItem(i));
                    }
                }
            }
            else
            {
                ElementGroup group = element as ElementGroup;
                if (group != null)
                {
                    foreach (LineItem item in group)
                    {
                        ((IElementSink)this).Add(item.GetElement());
                    }
                }
                else
                {
                    ElementList list = element as ElementList;
                    if (list != null)
                    {
                        foreach (LineItem item in list)
                        {
                            ((IElementSink)this).Add(item.GetElement());
                        }
                    }
                    else
                    {
                        merged = false;
                    }
                }
            }
        }
        // Bounds and the cached style are refreshed only after a successful merge; resetting the
        // style to Undefined makes the next Style read recompute it from the new content.
        if (merged)
        {
            this.RecalculateBounds();
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// Adds to the superscript group. A TextElement is added as it is; a TextBlock is flattened so
    /// that its main, subscript and superscript runs all land in this block's superscript group.
    /// Any other type throws, but the flag and the group have already been set by then.
    /// </summary>
    internal void AddToLeading(LayoutElement element)
    {
        this.hasSuperscript = true;
        if (this.superscriptRuns == null)
        {
            this.superscriptRuns = new ElementGroup();
        }
        if (element is TextElement)
        {
            ((IElementSink)this.superscriptRuns).Add(element);
        }
        else
        {
            TextBlock textBlock = element as TextBlock;
            if (textBlock == null)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
            }
            for (int i = 0; i < textBlock.Count(); i++)
            {
                ((IElementSink)this.superscriptRuns).Add(textBlock.GetItem(i));
            }
            if (textBlock.hasSubscript)
            {
                for (int i = 0; i < textBlock.subscriptRuns.Count(); i++)
                {
                    ((IElementSink)this.superscriptRuns).Add(textBlock.subscriptRuns.GetItem(i));
                }
            }
            if (textBlock.hasSuperscript)
            {
                for (int i = 0; i < textBlock.superscriptRuns.Count(); i++)
                {
                    ((IElementSink)this.superscriptRuns).Add(textBlock.superscriptRuns.GetItem(i));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirror of AddToLeading for the subscript group: a TextBlock's main, subscript and
    /// superscript runs all become subscript runs here, and any other type throws after the flag
    /// and the group have been set.
    /// </summary>
    internal void AddToTrailing(LayoutElement element)
    {
        this.hasSubscript = true;
        if (this.subscriptRuns == null)
        {
            this.subscriptRuns = new ElementGroup();
        }
        if (element is TextElement)
        {
            ((IElementSink)this.subscriptRuns).Add(element);
        }
        else
        {
            TextBlock textBlock = element as TextBlock;
            if (textBlock == null)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
            }
            for (int i = 0; i < textBlock.Count(); i++)
            {
                ((IElementSink)this.subscriptRuns).Add(textBlock.GetItem(i));
            }
            if (textBlock.hasSubscript)
            {
                for (int i = 0; i < textBlock.subscriptRuns.Count(); i++)
                {
                    ((IElementSink)this.subscriptRuns).Add(textBlock.subscriptRuns.GetItem(i));
                }
            }
            if (textBlock.hasSuperscript)
            {
                for (int i = 0; i < textBlock.superscriptRuns.Count(); i++)
                {
                    ((IElementSink)this.subscriptRuns).Add(textBlock.superscriptRuns.GetItem(i));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Starts from the rectangle given by RectangleHelper.Create and only ever grows it.
    /// Superscripts can raise the top and widen either side, and subscripts can lower the bottom
    /// and widen either side. Example: Y=10 and Height=20 with a superscript whose top is 6 give
    /// Height=24 and Y=6, so the bottom stays at 30.
    /// </summary>
    private void RecalculateBounds()
    {
        base.RefreshBounds();
        this.bounds = RectangleHelper.Create();
        if (this.hasSuperscript)
        {
            for (int i = 0; i < this.superscriptRuns.Count(); i++)
            {
                // Moving the top up has to add the difference to Height at the same time, or the
                // bottom edge would move up as well.
                if (this.bounds.Top > this.superscriptRuns.GetItem(i).Bounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - this.superscriptRuns.GetItem(i).Bounds.Top;
                    this.bounds.Y = this.superscriptRuns.GetItem(i).Bounds.Y;
                }
                if (this.bounds.Left > this.superscriptRuns.GetItem(i).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.superscriptRuns.GetItem(i).Bounds.Left;
                    this.bounds.X = this.superscriptRuns.GetItem(i).Bounds.X;
                }
                if (this.bounds.Right < this.superscriptRuns.GetItem(i).Bounds.Right)
                {
                    this.bounds.Width += this.superscriptRuns.GetItem(i).Bounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasSubscript)
        {
            for (int j = 0; j < this.subscriptRuns.Count(); j++)
            {
                // Subscripts only push the bottom down; their top is never compared, because they
                // are expected to sit below the main text.
                if (this.bounds.Bottom < this.subscriptRuns.GetItem(j).Bounds.Bottom)
                {
                    this.bounds.Height += this.subscriptRuns.GetItem(j).Bounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.subscriptRuns.GetItem(j).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.subscriptRuns.GetItem(j).Bounds.Left;
                    this.bounds.X = this.subscriptRuns.GetItem(j).Bounds.X;
                }
                if (this.bounds.Right < this.subscriptRuns.GetItem(j).Bounds.Right)
                {
                    this.bounds.Width += this.subscriptRuns.GetItem(j).Bounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each main-group item by its text length, counts that length once for each of the
    /// Regular, Bold and Italic flags the item carries, and divides by the total length. Each share
    /// above styleThreshold (0.7) is ORed into the style. Example: 10 characters with 8 bold and 2
    /// regular give a bold share of 0.8, so only Bold is added. If no share passes the threshold
    /// the style becomes Mixed. Script runs are not counted.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            if ((base.GetItem(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += base.GetItem(i).Text.Length;
            }
            if ((base.GetItem(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += base.GetItem(i).Text.Length;
            }
            if ((base.GetItem(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += base.GetItem(i).Text.Length;
            }
            totalLength += base.GetItem(i).Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= totalLength;
        }
        bool found = false;
        for (int j = 0; j < 3; j++)
        {
            if (shares[j] > styleThreshold)
            {
                switch (j)
                {
                    case 0:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached box from RecalculateBounds (moved by the Location setter), which includes
    /// the script runs, not just the base group's bounds.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Returns segments and graphics in sorted order. Consecutive segments for which
    /// IsContinuationOf holds are joined, and the joined text, with the spacing between segments,
    /// is stored in the last segment of the run, which is the one emitted. spacingState is passed
    /// by ref to every GetSpacingFrom call, so spacing decisions carry state from segment to
    /// segment through the whole block.
    /// </summary>
    internal ArrayList BreakIntoLines(bool useExactPositions, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spacingThreshold)
    {
        ArrayList result = new ArrayList();
        if (this.IsEmpty())
        {
            return result;
        }
        ArrayList segments = this.CollectSegments(useExactPositions);
        StringBuilder stringBuilder = new StringBuilder(this.Count());
        TextSegment current = null;
        TextSegment previous = null;
        // Counts the spacing characters added to the run being built; it is added to the emitting
        // segment's own inserted count and reset whenever a run is flushed.
        int insertedCount = 0;
        float spacingState = 0f;
        for (int i = 0; i < segments.Count; i++)
        {
            TextSegment segment = segments[i] as TextSegment;
            if (segment == null)
            {
                GraphicElement graphic = segments[i] as GraphicElement;
                if (graphic != null)
                {
                    // A graphic ends the pending run: the run is flushed into the current segment,
                    // then the graphic is emitted after it, and previous is cleared so that no
                    // spacing is computed across the graphic at the end.
                    if (current != null)
                    {
                        stringBuilder.Append(current.GetText());
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Normal)
                        {
                            // In Normal mode, trailing spaces are the gap divided by one space
                            // width, rounded up only when the fractional part exceeds 0.6.
                            // Example: a gap of 14 with a space width of 5 gives ratio 2.8, so 3
                            // spaces; a gap of 11 gives 2.2, so 2 spaces; a ratio of 0.5 gives
                            // none.
                            StringBuilder spaces = new StringBuilder();
                            float gap = graphic.Bounds.Right - current.GetBounds().Right;
                            float spaceWidth = current.GetSpaceWidth();
                            double ratio = gap / spaceWidth;
                            if (ratio > 0.6000000238418579)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaceCount = (ratio - whole > 0.6000000238418579) ? whole + 1 : whole;
                                for (int j = 0; j < spaceCount; j++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetInsertedCount(current.GetInsertedCount() + insertedCount);
                        // Segments that are not in the Regular script state take the reference of
                        // the segment that follows them.
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ApplyReference(segment.GetReference());
                        }
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(graphic);
                    stringBuilder.Length = 0;
                    insertedCount = 0;
                }
            }
            else
            {
                // Only the first item in sorted order gets leading spacing, measured from
                // lineStart, so the text starts at its indent; if that first item is a graphic,
                // this never runs.
                if (i == 0)
                {
                    string leading = segment.GetSpacingFrom(lineStart, spacingThreshold, ref spacingState);
                    if (leading.Length > 0)
                    {
                        segment.SetText(string.Concat(leading, segment.GetText()));
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.GetText());
                    // Spacing is measured from the right edge (X plus width) of the current
                    // segment to the next one and appended between their texts.
                    string spacing = segment.GetSpacingFrom(current.GetX() + current.GetSize().Width, spacingThreshold, ref spacingState);
                    insertedCount += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        stringBuilder.Append(spacing);
                    }
                    // When the new segment does not continue the current one, the current segment
                    // takes all accumulated text and is emitted; otherwise the text stays in the
                    // builder and moves on to the next segment.
                    if (!segment.IsContinuationOf(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetInsertedCount(current.GetInsertedCount() + insertedCount);
                        stringBuilder.Length = 0;
                        insertedCount = 0;
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ApplyReference(segment.GetReference());
                        }
                        result.Add(current);
                    }
                }
            }
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }
        // Flushes the last run. If the builder still holds earlier text, that text and one more
        // spacing string are put in front of the last segment's own text; if the builder is empty,
        // the last segment is emitted unchanged.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string spacing = previous.GetSpacingFrom(current.GetX() + current.GetSize().Width, spacingThreshold, ref spacingState);
                // When the spacing equals the fixed string from DecryptString, one more inserted
                // character is counted.
                if (spacing == LanvoDex.Actions.PdfNamedAction.DecryptString("", 18))
                {
                    insertedCount++;
                }
                current.SetInsertedCount(current.GetInsertedCount() + insertedCount);
                current.SetText(string.Concat(stringBuilder.ToString(), spacing, current.GetText()));
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Wraps each text element of the three groups in a TextSegment tagged Superscript, Subscript
    /// or Regular, keeps graphics from the main group as they are and drops other element types.
    /// The sort with segmentComparer puts them in one order, so the order they were added in does
    /// not matter.
    /// </summary>
    private ArrayList CollectSegments(bool useExactPositions)
    {
        ArrayList segments = new ArrayList();
        if (this.hasSuperscript)
        {
            foreach (LineItem item in this.superscriptRuns)
            {
                TextElement textElement = item.GetElement() as TextElement;
                if (textElement != null)
                {
                    segments.Add(new TextSegment(textElement, useExactPositions, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSubscript)
        {
            foreach (LineItem item in this.subscriptRuns)
            {
                TextElement textElement = item.GetElement() as TextElement;
                if (textElement != null)
                {
                    segments.Add(new TextSegment(textElement, useExactPositions, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (LineItem item in this)
        {
            TextElement textElement = item.GetElement() as TextElement;
            if (textElement != null)
            {
                segments.Add(new TextSegment(textElement, useExactPositions, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                GraphicElement graphic = item.GetElement() as GraphicElement;
                if (graphic != null)
                {
                    segments.Add(graphic);
                }
            }
        }
        segments.Sort(segmentComparer);
        return segments;
    }

    /// <summary>
    /// Holds only the subscript items followed by the superscript items; the main group's items are
    /// not included.
    /// </summary>
    internal LineItemCollection Flatten
    {
        get
        {
            LineItemCollection items = new LineItemCollection();
            if (this.hasSubscript)
            {
                foreach (LineItem item in this.subscriptRuns)
                {
                    items.Add(item);
                }
            }
            if (this.hasSuperscript)
            {
                foreach (LineItem item in this.superscriptRuns)
                {
                    items.Add(item);
                }
            }
            return items;
        }
    }

    /// <summary>
    /// Without script runs this is the base text. Otherwise the main, subscript and superscript
    /// elements are merged, sorted by position with ElementSorter, joined, and a fixed string from
    /// DecryptString is appended at the end.
    /// </summary>
    internal override string Text
    {
        get
        {
            string result;
            if (!this.hasSubscript && !this.hasSuperscript)
            {
                result = base.Text;
            }
            else
            {
                ArrayList elements = new ArrayList();
                for (int i = 0; i < this.Count(); i++)
                {
                    elements.Add(base.GetItem(i));
                }
                if (this.hasSubscript)
                {
                    for (int i = 0; i < this.subscriptRuns.Count(); i++)
                    {
                        elements.Add(this.subscriptRuns.GetItem(i));
                    }
                }
                if (this.hasSuperscript)
                {
                    for (int i = 0; i < this.superscriptRuns.Count(); i++)
                    {
                        elements.Add(this.superscriptRuns.GetItem(i));
                    }
                }
                ElementSorter.SortByPosition(elements);
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < elements.Count; i++)
                {
                    stringBuilder.Append(((LayoutElement)elements[i]).Text);
                }
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
                result = stringBuilder.ToString();
            }
            return result;
        }
    }

    /// <summary>
    /// Undefined marks the style as not yet computed, so ComputeStyle runs on the first read after
    /// construction or a merge and its result is cached.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.style;
        }
    }

    /// <summary>
    /// For an empty main group, the location falls back to the first subscript item, then to the
    /// first superscript item; it throws when there is none.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (this.Count() != 0)
            {
                return base.Location;
            }
            if (this.hasSubscript)
            {
                return this.subscriptRuns.GetItem(0).Location;
            }
            if (this.hasSuperscript)
            {
                return this.superscriptRuns.GetItem(0).Location;
            }
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
        }
        set
        {
            // The offset is taken from the main group's location, and that same offset moves the
            // main group, both script groups and the cached box, so they keep their relative
            // positions.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Translate(offset);
            if (this.hasSubscript)
            {
                this.subscriptRuns.Translate(offset);
            }
            if (this.hasSuperscript)
            {
                this.superscriptRuns.Translate(offset);
            }
            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }
    }

    /// <summary>
    /// Reports whether subscript runs exist, that is, the group that AddToTrailing fills.
    /// </summary>
    internal bool HasLeadingRuns
    {
        get
        {
            return this.hasSubscript;
        }
    }

    /// <summary>
    /// Reports whether superscript runs exist, that is, the group that AddToLeading fills.
    /// </summary>
    internal bool HasTrailingRuns
    {
        get
        {
            return this.hasSuperscript;
        }
    }

    /// <summary>
    /// Sets the 0.7 share that a font style needs in ComputeStyle and the shared comparer that
    /// orders segments in CollectSegments.
    /// </summary>
    static TextBlock()
    {
        styleThreshold = 0.7f;
        segmentComparer = TextSegment.CreateComparer();
    }
}
