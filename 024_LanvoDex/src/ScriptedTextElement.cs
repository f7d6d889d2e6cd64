/*
 * Groups the text rows and table cells of one block with optional superscript and subscript rows,
 * and caches a bounding box over all three plus a dominant font style. The constructors and Add
 * flatten nested columns, groups and other scripted elements down to rows and cells, while
 * AddSuperscript and AddSubscript fill two separate script columns. Each change recomputes the box
 * through UpdateBounds, and Add clears the cached style so the Style getter rebuilds it on the
 * next read. BreakUp turns the whole block into line runs and cells ordered by a shared line
 * comparer, joining runs on the same line into one text with computed spacing.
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
/// Main children live in the base Column and hold only rows and cells; superscript and subscript
/// rows are kept apart in their own columns, each created on first use.
/// </summary>
internal class ScriptedTextElement : Column
{
    /// <summary>
    /// Share of characters a style must exceed for ComputeFontStyle to report it as the block's
    /// style.
    /// </summary>
    private static float ratioThreshold = 0.7f;
    /// <summary>
    /// One comparer for all instances, used by CollectRuns to put runs and cells into line order.
    /// </summary>
    private static IComparer lineComparer = ScriptRun.CreateLineComparer();

    /// <summary>
    /// Set by AddSuperscript and never cleared; while false, superscripts may be null and is not
    /// read.
    /// </summary>
    private bool isSuperscript;
    private bool isSubscript;
    /// <summary>
    /// Each holds only rows, because AddSuperscript and AddSubscript unpack scripted elements into
    /// their rows.
    /// </summary>
    private Column superscripts;
    private Column subscripts;
    /// <summary>
    /// Union of the main children's box and every script row's box, rebuilt by UpdateBounds and
    /// only shifted by the Location setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached result of ComputeFontStyle; Undefined means it must be computed again.
    /// </summary>
    private FontStyle fontStyle;

    internal ScriptedTextElement(Column column)
    {
        // Each child goes through this class's Add, so nested columns, groups and scripted
        // elements are unpacked rather than kept whole.
        for (int i = 0; i < column.ChildElementCount; i++)
        {
            Add(column.GetChildElement(i));
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal ScriptedTextElement(ElementBuffer buffer)
    {
        foreach (ElementItem item in buffer)
        {
            Add(item.GetElement());
            // The item is released only after its element has been taken and added.
            item.Release();
            UpdateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the children directly, so the box is built once afterwards.
    /// </summary>
    internal ScriptedTextElement(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal ScriptedTextElement(ContentRow row) : base((ContentElement)row)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Visits the main children, frames the full box including scripts, then visits each script
    /// column and frames it in its own colour.
    /// </summary>
    internal override void Accept(ElementVisitor visitor)
    {
        base.VisitChildren(visitor);
        ElementPainter.DrawFrame(visitor, Bounds, ElementPainter.TextFrameColor);

        if (isSubscript)
        {
            subscripts.Accept(visitor);
            ElementPainter.DrawFrame(visitor, subscripts.Bounds, ElementPainter.SubscriptFrameColor);
        }

        if (isSuperscript)
        {
            superscripts.Accept(visitor);
            ElementPainter.DrawFrame(visitor, superscripts.Bounds, ElementPainter.SuperscriptFrameColor);
        }
    }

    /// <summary>
    /// Rows and Cell2 go straight into the base column; columns, groups and scripted elements are
    /// unpacked recursively; any other type returns false and changes nothing.
    /// </summary>
    internal override bool Add(ContentElement element)
    {
        bool added = true;

        if (element is ContentRow || element is Cell2)
        {
            base.Add(element);
        }
        else
        {
            // A nested scripted element gives its main children to this object's main children and
            // its script rows to the matching script column here, so nesting never survives.
            ScriptedTextElement scripted = element as ScriptedTextElement;
            if (scripted != null)
            {
                for (int i = 0; i < scripted.ChildElementCount; i++)
                {
                    Add(scripted.GetChildElement(i));
                }

                if (scripted.isSubscript)
                {
                    for (int i = 0; i < scripted.subscripts.ChildElementCount; i++)
                    {
                        AddSubscript(scripted.subscripts.GetChildElement(i));
                    }
                }

                if (scripted.isSuperscript)
                {
                    for (int i = 0; i < scripted.superscripts.ChildElementCount; i++)
                    {
                        AddSuperscript(scripted.superscripts.GetChildElement(i));
                    }
                }
            }
            else
            {
                Column column = element as Column;
                if (column != null)
                {
                    foreach (ElementItem item in column)
                    {
                        Add(item.GetElement());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementItem item in group)
                        {
                            Add(item.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        // Adding a row changes the character counts, so the cached style is cleared for the Style
        // getter to recompute.
        if (added)
        {
            UpdateBounds();
            fontStyle = FontStyle.Undefined;
        }

        return added;
    }

    /// <summary>
    /// Accepts a row or a scripted element; for a scripted element every row it holds, main,
    /// subscript and superscript alike, ends up in the superscripts column. Any other type throws.
    /// </summary>
    internal void AddSuperscript(ContentElement element)
    {
        isSuperscript = true;
        if (superscripts == null)
        {
            superscripts = new Column();
        }

        if (element is ContentRow)
        {
            superscripts.Add(element);
        }
        else if (element is ScriptedTextElement)
        {
            ScriptedTextElement scripted = (ScriptedTextElement)element;
            for (int i = 0; i < scripted.ChildElementCount; i++)
            {
                superscripts.Add(scripted.GetChildElement(i));
            }

            if (scripted.isSubscript)
            {
                for (int i = 0; i < scripted.subscripts.ChildElementCount; i++)
                {
                    superscripts.Add(scripted.subscripts.GetChildElement(i));
                }
            }

            if (scripted.isSuperscript)
            {
                for (int i = 0; i < scripted.superscripts.ChildElementCount; i++)
                {
                    superscripts.Add(scripted.superscripts.GetChildElement(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 11));
        }

        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddSuperscript that fills the subscripts column, with the same flattening and the
    /// same exception for other types.
    /// </summary>
    internal void AddSubscript(ContentElement element)
    {
        isSubscript = true;
        if (subscripts == null)
        {
            subscripts = new Column();
        }

        if (element is ContentRow)
        {
            subscripts.Add(element);
        }
        else if (element is ScriptedTextElement)
        {
            ScriptedTextElement scripted = (ScriptedTextElement)element;
            for (int i = 0; i < scripted.ChildElementCount; i++)
            {
                subscripts.Add(scripted.GetChildElement(i));
            }

            if (scripted.isSubscript)
            {
                for (int i = 0; i < scripted.subscripts.ChildElementCount; i++)
                {
                    subscripts.Add(scripted.subscripts.GetChildElement(i));
                }
            }

            if (scripted.isSuperscript)
            {
                for (int i = 0; i < scripted.superscripts.ChildElementCount; i++)
                {
                    subscripts.Add(scripted.superscripts.GetChildElement(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 11));
        }

        UpdateBounds();
    }

    /// <summary>
    /// Starts from the main children's box and widens it by the script rows: superscripts may raise
    /// the top and widen left or right, subscripts may lower the bottom and widen left or right.
    /// </summary>
    private void UpdateBounds()
    {
        base.RefreshBounds();
        bounds = GeometryUtil.CreateBounds();

        if (isSuperscript)
        {
            for (int i = 0; i < superscripts.ChildElementCount; i++)
            {
                RectangleF itemBounds = superscripts.GetChildElement(i).Bounds;
                // Moving the top up keeps the bottom fixed: with top 100, height 20 and a
                // superscript top of 92, height becomes 28 and Y becomes 92, so the bottom stays
                // at 120.
                if (bounds.Top > itemBounds.Top)
                {
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }

        if (isSubscript)
        {
            for (int i = 0; i < subscripts.ChildElementCount; i++)
            {
                RectangleF itemBounds = subscripts.GetChildElement(i).Bounds;
                // Only height grows here, because subscripts sit below the line and leave the top
                // as it is.
                if (bounds.Bottom < itemBounds.Bottom)
                {
                    bounds.Height += itemBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters of the main children only; script rows do not affect the style. Flags that
    /// are not set accumulate on top of Undefined through the bitwise or.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] ratios = new float[3];
        int totalLength = 0;

        for (int i = 0; i < ChildElementCount; i++)
        {
            ContentElement child = base.GetChildElement(i);
            FontStyle style = child.Style;

            if ((style & FontStyle.Regular) == FontStyle.Regular)
            {
                // A child whose style carries several flags adds its length to each of them, so
                // more than one style can pass the threshold.
                ratios[0] += child.Text.Length;
            }
            if ((style & FontStyle.Bold) == FontStyle.Bold)
            {
                ratios[1] += child.Text.Length;
            }
            if ((style & FontStyle.Italic) == FontStyle.Italic)
            {
                ratios[2] += child.Text.Length;
            }

            totalLength += child.Text.Length;
        }

        for (int i = 0; i < 3; i++)
        {
            // With 10 characters of which 8 are bold, the bold share is 0.8 and passes 0.7. With
            // no characters, 0 divided by 0 gives NaN for floats, no comparison passes, and the
            // result is Mixed.
            ratios[i] /= totalLength;
        }

        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (ratios[i] > ratioThreshold)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }

        // No style reaching more than 70 percent of the characters means the block is treated as
        // Mixed.
        if (!found)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Returns line runs and cells in line order. Runs on the same line are joined into one text,
    /// which is assigned to the last run of that line before that run is emitted. The gap helpers
    /// share carry by reference across the whole pass.
    /// </summary>
    internal ArrayList BreakUp(bool lineBreak, RecognitionMode mode, float validationZoomOut, float validationLeftScale)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }

        ArrayList runs = CollectRuns(lineBreak);
        StringBuilder text = new StringBuilder(ChildElementCount);
        ScriptRun current = null;
        ScriptRun previous = null;
        int addedSpaces = 0;
        float carry = 0f;

        for (int i = 0; i < runs.Count; i++)
        {
            ScriptRun run = runs[i] as ScriptRun;
            if (run != null)
            {
                // Only a first entry that is a run gets a leading gap, measured with the zoom-out
                // value instead of a previous right edge.
                if (i == 0)
                {
                    string leading = run.GetGap(validationZoomOut, validationLeftScale, ref carry);
                    if (leading.Length > 0)
                    {
                        run.Text = string.Concat(leading, run.Text);
                    }
                }

                if (current != null)
                {
                    text.Append(current.Text);
                    // The gap is measured from the previous run's right edge, and its length is
                    // counted so the emitted run's SpaceCount includes the added spaces.
                    string gap = run.GetGap(current.Left + current.Bounds.Width, validationLeftScale, ref carry);
                    addedSpaces += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }

                    // When the new run starts another line, the accumulated text, ending with the
                    // gap just appended, becomes the previous run's text and that run is emitted.
                    if (!run.IsSameLine(current))
                    {
                        current.Text = text.ToString();
                        current.SpaceCount = current.SpaceCount + addedSpaces;
                        text.Length = 0;
                        addedSpaces = 0;
                        // A script run takes the baseline of the run that follows it.
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = run.Baseline;
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                Cell2 cell = runs[i] as Cell2;
                if (cell != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Text);
                        if (mode == RecognitionMode.Horizontal)
                        {
                            StringBuilder padding = new StringBuilder();
                            // Pads in space widths up to the cell's right edge, rounding up only
                            // when the fraction exceeds 0.6: 3.7 gives 4 spaces, 3.5 gives 3, and
                            // 0.8 gives 1.
                            double spaces = (cell.Bounds.Right - current.Bounds.Right) / current.SpaceWidth;
                            if (spaces > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaces);
                                int count = spaces - whole > 0.6f ? whole + 1 : whole;
                                for (int j = 0; j < count; j++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }

                        current.Text = text.ToString();
                        current.SpaceCount = current.SpaceCount + addedSpaces;
                        if (current.ScriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = run.Baseline;
                        }
                        result.Add(current);
                    }

                    // A cell closes the line: the pending run is emitted first, then the cell, and
                    // joining starts over with no current run.
                    previous = null;
                    current = null;
                    result.Add(cell);
                    text.Length = 0;
                    addedSpaces = 0;
                }
            }

            // Keeps the run before the current one, which the final step uses to measure the last
            // gap.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }

        if (current == null)
        {
            return result;
        }

        // The last run is not emitted inside the loop, so its line's accumulated text and one more
        // gap are placed in front of its own text here.
        if (text.Length != 0 && previous != null)
        {
            string gap = previous.GetGap(current.Left + current.Size.Width, validationLeftScale, ref carry);
            if (gap == PdfNamedAction.DecryptString("", 10))
            {
                addedSpaces++;
            }
            current.SpaceCount = current.SpaceCount + addedSpaces;
            current.Text = string.Concat(text.ToString(), gap, current.Text);
        }

        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps superscript rows, then subscript rows, then main rows as runs tagged with their state,
    /// and adds main cells as they are; the final order comes from lineComparer, not from the order
    /// of adding.
    /// </summary>
    private ArrayList CollectRuns(bool lineBreak)
    {
        ArrayList runs = new ArrayList();

        if (isSuperscript)
        {
            foreach (ElementItem item in superscripts)
            {
                ContentRow row = item.GetElement() as ContentRow;
                if (row != null)
                {
                    runs.Add(new ScriptRun(row, lineBreak, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (isSubscript)
        {
            foreach (ElementItem item in subscripts)
            {
                ContentRow row = item.GetElement() as ContentRow;
                if (row != null)
                {
                    runs.Add(new ScriptRun(row, lineBreak, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementItem item in this)
        {
            ContentRow row = item.GetElement() as ContentRow;
            if (row != null)
            {
                runs.Add(new ScriptRun(row, lineBreak, SuperscriptStateEnum.Regular));
            }
            else
            {
                Cell2 cell = item.GetElement() as Cell2;
                if (cell != null)
                {
                    runs.Add(cell);
                }
            }
        }

        runs.Sort(lineComparer);
        return runs;
    }

    /// <summary>
    /// Holds only the script rows, subscripts first, and leaves out the main children.
    /// </summary>
    internal ElementBuffer AllElements
    {
        get
        {
            ElementBuffer elements = new ElementBuffer();

            if (isSubscript)
            {
                foreach (ElementItem item in subscripts)
                {
                    elements.Add(item);
                }
            }

            if (isSuperscript)
            {
                foreach (ElementItem item in superscripts)
                {
                    elements.Add(item);
                }
            }

            return elements;
        }
    }

    /// <summary>
    /// Without script rows the base text is used as is; otherwise all rows are put into order by
    /// RunMerger.Arrange before their texts are joined and a closing string is appended.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(isSubscript || isSuperscript))
            {
                return base.Text;
            }

            ArrayList elements = new ArrayList();
            for (int i = 0; i < ChildElementCount; i++)
            {
                elements.Add(base.GetChildElement(i));
            }

            if (isSubscript)
            {
                for (int i = 0; i < subscripts.ChildElementCount; i++)
                {
                    elements.Add(subscripts.GetChildElement(i));
                }
            }

            if (isSuperscript)
            {
                for (int i = 0; i < superscripts.ChildElementCount; i++)
                {
                    elements.Add(superscripts.GetChildElement(i));
                }
            }

            RunMerger.Arrange(elements);

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                text.Append(((ContentElement)elements[i]).Text);
            }
            text.Append(PdfNamedAction.DecryptString("", 0));

            return text.ToString();
        }
    }

    internal RectangleF ContentBounds
    {
        get
        {
            return CalculateBounds();
        }
    }

    /// <summary>
    /// Computed on demand and cached until the next Add clears it.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
            {
                ComputeFontStyle();
            }
            return fontStyle;
        }
    }

    /// <summary>
    /// Uses the main children's top-left, or else the first subscript row, or else the first
    /// superscript row, and throws when there is nothing to place.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (ChildElementCount != 0)
            {
                return base.TopLeft;
            }
            if (isSubscript)
            {
                return subscripts.GetChildElement(0).TopLeft;
            }
            if (isSuperscript)
            {
                return superscripts.GetChildElement(0).TopLeft;
            }
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 1));
        }
        set
        {
            // The shift is measured from the main children's top-left and applied to the main
            // rows, both script columns and the cached box, so the layout inside the block keeps
            // its shape.
            PointF offset = new PointF(value.X - base.TopLeft.X, value.Y - base.TopLeft.Y);
            Offset(offset);

            if (isSubscript)
            {
                subscripts.Offset(offset);
            }

            if (isSuperscript)
            {
                superscripts.Offset(offset);
            }

            // The cached box is shifted rather than rebuilt, which keeps it equal to what
            // UpdateBounds would give after the move.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool IsSubscript
    {
        get
        {
            return isSubscript;
        }
    }

    internal bool IsSuperscript
    {
        get
        {
            return isSuperscript;
        }
    }
}
