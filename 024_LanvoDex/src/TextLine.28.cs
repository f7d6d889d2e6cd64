/*
 * Groups positioned text and graphic elements into one line, keeping raised (superscript) and
 * lowered (subscript) pieces in two separate composites beside the main items. Each constructor,
 * merge and add call recomputes the cached bounds so that they cover all three groups, and each
 * resets the font style so that Style works it out again on next read. Wrap turns the line into an
 * ordered list of text fragments and graphics, and fills horizontal gaps with padding text from
 * each fragment's GetPadding. The running position is passed by reference through every GetPadding
 * call in one Wrap pass.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

internal partial class TextLine : CompositeElement
{
    /// <summary>
    /// Recomputes bounds after each added item, so the cached bounds are current even partway
    /// through the copy.
    /// </summary>
    internal TextLine(CompositeElement A_0)
    {
        for (int index = 0; index < A_0.Count; index++)
        {
            Add(A_0[index]);
            CalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Refreshes each item after adding its element, then grows the bounds to include it.
    /// </summary>
    internal TextLine(ElementCollection A_0)
    {
        foreach (IFlowItem element in A_0)
        {
            Add(element.Element);
            element.Refresh();
            CalculateBounds();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextLine(ArrayList A_0)
        : base(A_0)
    {
        CalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    internal TextLine(TextElement A_0)
        : base(A_0)
    {
        CalculateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// A style counts as dominant only when its share of characters is strictly above 0.7, the
    /// value CalculateStyle compares against.
    /// </summary>
    static TextLine()
    {
        dominantShare = 0.7f;
        fragmentComparer = TextFragment.CreateComparer();
    }

    /// <summary>
    /// Draws the main items first, then writes the full line bounds (which include sub- and
    /// superscripts), then draws each side group and writes its own bounds.
    /// </summary>
    internal override void Draw(IRenderTarget A_0)
    {
        base.Draw(A_0);

        PropertyWriter.Write(A_0, Bounds, PropertyWriter.LineBounds);

        if (hasSubscripts)
        {
            subscripts.Draw(A_0);
            PropertyWriter.Write(A_0, subscripts.Bounds, PropertyWriter.SubscriptBounds);
        }

        if (hasSuperscripts)
        {
            superscripts.Draw(A_0);
            PropertyWriter.Write(A_0, superscripts.Bounds, PropertyWriter.SuperscriptBounds);
        }
    }

    /// <summary>
    /// Text and graphic elements go to the base merge. A whole TextLine is taken apart: its main
    /// items join this line's main items, and its side groups are routed through AddTrailing and
    /// AddLeading. Plain composites and groups are flattened into main items. Any other type leaves
    /// the line unchanged and returns false.
    /// </summary>
    internal override bool TryMerge(FlowElement A_0)
    {
        bool merged = true;

        if (A_0 is TextElement || A_0 is GraphicElement)
        {
            base.TryMerge(A_0);
        }
        else
        {
            TextLine line = A_0 as TextLine;

            if (line != null)
            {
                for (int i = 0; i < line.Count; i++)
                {
                    Add(line[i]);
                }

                if (line.hasSubscripts)
                {
                    for (int i = 0; i < line.subscripts.Count; i++)
                    {
                        AddTrailing(line.subscripts[i]);
                    }
                }

                if (line.hasSuperscripts)
                {
                    for (int i = 0; i < line.superscripts.Count; i++)
                    {
                        AddLeading(line.superscripts[i]);
                    }
                }
            }
            else
            {
                CompositeElement composite = A_0 as CompositeElement;

                if (composite != null)
                {
                    foreach (IFlowItem geom in composite)
                    {
                        Add(geom.Element);
                    }
                }
                else
                {
                    ElementGroup group = A_0 as ElementGroup;

                    if (group != null)
                    {
                        foreach (IFlowItem geom in group)
                        {
                            Add(geom.Element);
                        }
                    }
                    else
                    {
                        merged = false;
                    }
                }
            }
        }

        // Only a successful merge recomputes bounds and clears the cached style.
        if (merged)
        {
            CalculateBounds();
            fontStyle = FontStyle.Undefined;
        }

        return merged;
    }

    /// <summary>
    /// Puts an element into the superscript group, creating the group on first use. A TextLine
    /// argument is flattened, and all of its main, subscript and superscript items land in this one
    /// group. Any other non-text type throws after the flag has been set.
    /// </summary>
    internal void AddLeading(FlowElement A_0)
    {
        hasSuperscripts = true;

        if (superscripts == null)
            superscripts = new CompositeElement();

        if (A_0 is TextElement)
        {
            superscripts.Add(A_0);
        }
        else
        {
            TextLine line = A_0 as TextLine;

            if (line == null)
                throw new InvalidOperationException(PdfNamedAction.GetString("", 5));

            for (int index = 0; index < line.Count; index++)
            {
                superscripts.Add(line[index]);
            }

            if (line.hasSubscripts)
            {
                for (int index = 0; index < line.subscripts.Count; index++)
                {
                    superscripts.Add(line.subscripts[index]);
                }
            }

            if (line.hasSuperscripts)
            {
                for (int index = 0; index < line.superscripts.Count; index++)
                {
                    superscripts.Add(line.superscripts[index]);
                }
            }
        }

        CalculateBounds();
    }

    /// <summary>
    /// Mirror of AddLeading for the subscript group. A TextLine argument is flattened the same way,
    /// so its superscripts also become subscripts here.
    /// </summary>
    internal void AddTrailing(FlowElement A_0)
    {
        hasSubscripts = true;

        if (subscripts == null)
            subscripts = new CompositeElement();

        if (A_0 is TextElement)
        {
            subscripts.Add(A_0);
        }
        else
        {
            TextLine line = A_0 as TextLine;

            if (line == null)
                throw new InvalidOperationException(PdfNamedAction.GetString("", 7));

            for (int index = 0; index < line.Count; index++)
            {
                subscripts.Add(line[index]);
            }

            if (line.hasSubscripts)
            {
                for (int index = 0; index < line.subscripts.Count; index++)
                {
                    subscripts.Add(line.subscripts[index]);
                }
            }

            if (line.hasSuperscripts)
            {
                for (int index = 0; index < line.superscripts.Count; index++)
                {
                    subscripts.Add(line.superscripts[index]);
                }
            }
        }

        CalculateBounds();
    }

    /// <summary>
    /// Starts from the base bounds of the main items and then widens the rectangle. Superscripts
    /// can push the top up and the left and right edges out. Subscripts can push the bottom down
    /// and the left and right edges out. Example: a top of 100 with a height of 20 and a
    /// superscript top of 92 gives Y 92 and a height of 28, so the bottom stays at 120.
    /// </summary>
    private void CalculateBounds()
    {
        base.CalculateBounds();
        m_bounds = bounds.RectangleF();

        if (hasSuperscripts)
        {
            for (int i = 0; i < superscripts.Count; i++)
            {
                if (m_bounds.Top > superscripts[i].Bounds.Top)
                {
                    m_bounds.Height += m_bounds.Top - superscripts[i].Bounds.Top;
                    m_bounds.Y = superscripts[i].Bounds.Y;
                }

                if (m_bounds.Left > superscripts[i].Bounds.Left)
                {
                    m_bounds.Width += m_bounds.Left - superscripts[i].Bounds.Left;
                    m_bounds.X = superscripts[i].Bounds.X;
                }

                if (m_bounds.Right < superscripts[i].Bounds.Right)
                    m_bounds.Width += superscripts[i].Bounds.Right - m_bounds.Right;
            }
        }

        if (hasSubscripts)
        {
            for (int j = 0; j < subscripts.Count; j++)
            {
                if (m_bounds.Bottom < subscripts[j].Bounds.Bottom)
                    m_bounds.Height += subscripts[j].Bounds.Bottom - m_bounds.Bottom;

                if (m_bounds.Left > subscripts[j].Bounds.Left)
                {
                    m_bounds.Width += m_bounds.Left - subscripts[j].Bounds.Left;
                    m_bounds.X = subscripts[j].Bounds.X;
                }

                if (m_bounds.Right < subscripts[j].Bounds.Right)
                    m_bounds.Width += subscripts[j].Bounds.Right - m_bounds.Right;
            }
        }
    }

    /// <summary>
    /// Counts characters per style flag. An item carrying several flags counts toward each of them,
    /// so the shares can sum to more than 1.
    /// </summary>
    private void CalculateStyle()
    {
        float[] ratio = new float[3];
        int textCount = 0;

        for (int index = 0; index < Count; index++)
        {
            if ((this[index].Style & FontStyle.Regular) == FontStyle.Regular)
            {
                ratio[0] += this[index].Text.Length;
            }

            if ((this[index].Style & FontStyle.Bold) == FontStyle.Bold)
            {
                ratio[1] += this[index].Text.Length;
            }

            if ((this[index].Style & FontStyle.Italic) == FontStyle.Italic)
            {
                ratio[2] += this[index].Text.Length;
            }

            textCount += this[index].Text.Length;
        }

        // Turns each count into a share of all characters. Example: 10 characters, 8 of them bold,
        // gives a bold share of 0.8.
        for (int index = 0; index < 3; index++)
        {
            ratio[index] /= textCount;
        }

        bool hasStyle = false;

        // Each share above dominantShare ORs its flag into fontStyle, so 0.8 bold sets Bold. If no
        // share qualifies, the style becomes Mixed.
        for (int index = 0; index < 3; index++)
        {
            if (!(ratio[index] > dominantShare))
                continue;

            switch (index)
            {
                case 0:
                    fontStyle |= FontStyle.Regular;
                    hasStyle = true;
                    break;
                case 1:
                    fontStyle |= FontStyle.Bold;
                    hasStyle = true;
                    break;
                case 2:
                    fontStyle |= FontStyle.Italic;
                    hasStyle = true;
                    break;
            }
        }

        if (!hasStyle)
            fontStyle = FontStyle.Mixed;
    }

    /// <summary>
    /// Returns the cached rectangle from CalculateBounds, which includes the sub- and superscript
    /// groups.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            return m_bounds;
        }
    }

    /// <summary>
    /// Returns an empty list for an empty line. Otherwise it walks the sorted fragments and
    /// graphics and builds merged text fragments padded with gap text, with each graphic placed
    /// between them in order.
    /// </summary>
    internal ArrayList Wrap(bool hasLineEntry, RecognitionMode recognitionMode, float lineLeft, float lineRight)
    {
        ArrayList arrayList = new ArrayList();

        if (IsEmpty())
            return arrayList;

        ArrayList innerList = GetFragments(hasLineEntry);
        StringBuilder lineText = new StringBuilder(Count);

        TextFragment current = null;
        TextFragment previous = null;
        int added = 0;
        float position = 0f;

        for (int i = 0; i < innerList.Count; i++)
        {
            TextFragment fragment = innerList[i] as TextFragment;

            if (fragment != null)
            {
                if (i == 0)
                {
                    // Only the first item gets leading padding measured from lineLeft. That
                    // padding becomes part of its own text.
                    string padding = fragment.GetPadding(lineLeft, lineRight, ref position);

                    if (padding.Length > 0)
                        fragment.Text = string.Concat(padding, fragment.Text);
                }

                // Adds the pending fragment's text and the padding for the gap from its right edge
                // to this fragment. The count of padding characters is kept in added.
                if (current != null)
                {
                    lineText.Append(current.Text);

                    string gap = fragment.GetPadding(current.Left + current.Size.Width, lineRight, ref position);
                    added += gap.Length;

                    if (gap.Length > 0)
                        lineText.Append(gap);

                    // When the two fragments cannot merge, the pending fragment takes all
                    // accumulated text and the extra space count, and is emitted. The buffers are
                    // then cleared for the next run.
                    if (!fragment.MergeWith(current))
                    {
                        current.Text = lineText.ToString();
                        current.SpaceCount = current.SpaceCount + added;
                        lineText.Length = 0;
                        added = 0;

                        // Super- and subscript fragments take the baseline of the fragment that
                        // follows them.
                        if (current.State != SuperscriptStateEnum.Regular)
                            current.Baseline = fragment.Baseline;

                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                // A graphic breaks the text run. Any pending fragment is flushed first, then the
                // graphic is emitted and all run state is reset.
                GraphicElement firstGeom = innerList[i] as GraphicElement;

                if (firstGeom != null)
                {
                    if (current != null)
                    {
                        lineText.Append(current.Text);

                        // In Flow mode the gap up to the graphic becomes spaces. Example: a
                        // distance of 25 with a character width of 10 gives a rate of 2.5, so 2
                        // spaces. A distance of 27 gives 2.7, and since 0.7 is over 0.6 that
                        // becomes 3. Any rate of 0.6 or less adds none.
                        if (recognitionMode == RecognitionMode.Flow)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float distance = firstGeom.Bounds.Right - current.Bounds.Right;
                            float charWidth = current.CharWidth;
                            double rate = distance / charWidth;

                            if (rate > 0.6000000238418579)
                            {
                                int whole = (int)Math.Floor(rate);
                                int spaceCount = rate - whole > 0.6000000238418579 ? whole + 1 : whole;

                                for (int counter = 0; counter < spaceCount; counter++)
                                {
                                    spaces.Append(' ');
                                }
                            }

                            lineText.Append(spaces.ToString());
                        }

                        current.Text = lineText.ToString();
                        current.SpaceCount = current.SpaceCount + added;

                        if (current.State != SuperscriptStateEnum.Regular)
                            current.Baseline = fragment.Baseline;

                        arrayList.Add(current);
                    }

                    previous = null;
                    current = null;
                    arrayList.Add(firstGeom);
                    lineText.Length = 0;
                    added = 0;
                }
            }

            // previous keeps the fragment before current. The final padding step after the loop
            // depends on it.
            if (current != null)
                previous = current;

            current = fragment;
        }

        // The list ends with a graphic, or every fragment has already been emitted, so there is no
        // trailing fragment to add.
        if (current == null)
            return arrayList;

        // When text has been accumulated for the last fragment, the padding between it and the
        // fragment before it is placed between the accumulated text and its own text.
        if (lineText.Length != 0 && previous != null)
        {
            string tail = previous.GetPadding(current.Left + current.Size.Width, lineRight, ref position);

            // When the tail matches the resource string at index 3, added grows by one more.
            if (tail == PdfNamedAction.GetString("", 3))
                added++;

            current.SpaceCount = current.SpaceCount + added;
            current.Text = string.Concat(lineText.ToString(), tail, current.Text);
        }

        arrayList.Add(current);

        return arrayList;
    }

    /// <summary>
    /// Wraps superscripts, then subscripts, then main text items as fragments tagged with their
    /// state. Graphics are kept only from the main items. Side-group items that are not text are
    /// dropped. The list is then sorted by fragmentComparer, so the insertion order only sets the
    /// order of input to the sort.
    /// </summary>
    private ArrayList GetFragments(bool A_0)
    {
        ArrayList targetList = new ArrayList();

        if (hasSuperscripts)
        {
            foreach (IFlowItem text in superscripts)
            {
                TextElement superscript = text.Element as TextElement;

                if (superscript != null)
                {
                    targetList.Add(new TextFragment(superscript, A_0, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasSubscripts)
        {
            foreach (IFlowItem text in subscripts)
            {
                TextElement subscript = text.Element as TextElement;

                if (subscript != null)
                {
                    targetList.Add(new TextFragment(subscript, A_0, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (IFlowItem text in this)
        {
            TextElement regular = text.Element as TextElement;

            if (regular != null)
            {
                targetList.Add(new TextFragment(regular, A_0, SuperscriptStateEnum.Regular));
            }
            else
            {
                GraphicElement geometry = text.Element as GraphicElement;

                if (geometry != null)
                {
                    targetList.Add(geometry);
                }
            }
        }

        targetList.Sort(fragmentComparer);
        return targetList;
    }

    /// <summary>
    /// Yields the subscript items followed by the superscript items. Main items are not included.
    /// </summary>
    internal ElementCollection Elements
    {
        get
        {
            ElementCollection list = new ElementCollection();

            if (hasSubscripts)
            {
                foreach (IFlowItem element in subscripts)
                    list.Add(element);
            }

            if (hasSuperscripts)
            {
                foreach (IFlowItem text in superscripts)
                    list.Add(text);
            }

            return list;
        }
    }

    /// <summary>
    /// With no side groups this is the base text. Otherwise all items from the three groups are
    /// sorted together by ElementSorter, their text is concatenated, and the resource string at
    /// index 7 is appended.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasSubscripts || hasSuperscripts))
                return base.Text;

            ArrayList list = new ArrayList();

            for (int index = 0; index < Count; index++)
            {
                list.Add(this[index]);
            }

            if (hasSubscripts)
            {
                for (int index = 0; index < subscripts.Count; index++)
                {
                    list.Add(subscripts[index]);
                }
            }

            if (hasSuperscripts)
            {
                for (int index = 0; index < superscripts.Count; index++)
                {
                    list.Add(superscripts[index]);
                }
            }

            ElementSorter.Sort(list);
            StringBuilder sb = new StringBuilder();

            for (int index = 0; index < list.Count; index++)
            {
                sb.Append(((FlowElement)list[index]).Text);
            }

            sb.Append(PdfNamedAction.GetString("", 7));

            return sb.ToString();
        }
    }

    /// <summary>
    /// The style is computed lazily and cached. Every constructor, successful merge and AddLeading
    /// or AddTrailing call resets it to Undefined.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (fontStyle == FontStyle.Undefined)
                CalculateStyle();

            return fontStyle;
        }
    }

    /// <summary>
    /// Uses the first main item's location. If there are no main items, it falls back to the first
    /// subscript, then the first superscript. If all groups are empty it throws.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (Count != 0)
                return base.Location;

            if (hasSubscripts)
                return subscripts[0].Location;

            if (hasSuperscripts)
                return superscripts[0].Location;

            throw new InvalidOperationException(PdfNamedAction.GetString("", 8));
        }
        set
        {
            // The offset is taken from the main items' location before anything moves. Example: a
            // current location of (10,20) and a value of (15,18) give a shift of (5,-2).
            PointF point = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);

            // The same shift is applied to the main items, both side groups and the cached bounds,
            // so they stay aligned without a full recalculation.
            Offset(point);

            if (hasSubscripts)
            {
                subscripts.Offset(point);
            }

            if (hasSuperscripts)
            {
                superscripts.Offset(point);
            }

            m_bounds.X += point.X;
            m_bounds.Y += point.Y;
        }
    }

    internal bool HasLeading
    {
        get
        {
            return hasSubscripts;
        }
    }

    internal bool HasTrailing
    {
        get
        {
            return hasSuperscripts;
        }
    }
}
