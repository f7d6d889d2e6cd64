/*
 * Groups text elements with optional superscript and subscript lists, and keeps one bounding
 * rectangle that grows to cover the raised and lowered parts. Add, AddSuperscript and AddSubscript
 * flatten nested groups and lists into single elements, and each refreshes the cached bounds.
 * BuildSegments wraps the pages of all three lists in TextSegment objects and sorts them with any
 * Cell items. It then joins neighbouring segments, inserting gap text measured from their
 * horizontal positions. The visitor, GetText and the move override all walk the main, subscript
 * and superscript lists, so the three stay in step. The main font style is worked out lazily from
 * each style's share of the characters, and every successful Add clears it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ScriptGroup : ElementList2
{
    /// <summary>
    /// A style must cover more than this fraction of the main text to count in ComputeFontStyle.
    /// For example, 8 bold characters out of 10 gives 0.8, which passes.
    /// </summary>
    private static readonly float SizeRatioThreshold = 0.7f;
    /// <summary>
    /// Orders the mixed TextSegment and Cell items in CollectSegments before BuildSegments joins
    /// them.
    /// </summary>
    private static readonly IComparer SegmentComparer = TextSegment.pdu();

    /// <summary>
    /// Once set, these flags are never cleared. The matching list is created in the same call, so a
    /// true flag always has a non-null list behind it.
    /// </summary>
    private bool HasSuperscript;
    private bool HasSubscript;
    private ElementList2 superscriptElements;
    private ElementList2 subscriptElements;
    /// <summary>
    /// Cached rectangle over the main children and both script lists. UpdateBounds rebuilds it, and
    /// the move override shifts it without rebuilding it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cache for ComputeFontStyle. The constructors and every accepted Add reset it.
    /// </summary>
    private FontStyle fontStyles;

    /// <summary>
    /// Each indexed child goes through Add, so nested groups and lists are flattened rather than
    /// stored whole.
    /// </summary>
    internal ScriptGroup(ElementList2 list)
    {
        for (int index = 0; index < list.vsw(); index++)
        {
            Add(list.__n5feceb66ffc86f38d952786c(index));
            UpdateBounds();
        }
        fontStyles = FontStyle.Undefined;
    }

    internal ScriptGroup(ElementSequence sequence)
    {
        foreach (IElement item in sequence)
        {
            // The element from mpo() is added before mpk() is called on the item.
            Add(item.mpo());
            item.mpk();
            UpdateBounds();
        }
        fontStyles = FontStyle.Undefined;
    }

    internal ScriptGroup(ArrayList list) : base(list)
    {
        // The base constructor has already stored the elements, so the bounds are computed once
        // afterwards.
        UpdateBounds();
        fontStyles = FontStyle.Undefined;
    }

    internal ScriptGroup(Page2 page) : base((Element)page)
    {
        UpdateBounds();
        fontStyles = FontStyle.Undefined;
    }

    internal override void __n5feceb66ffc86f38d952786c(IVisitor visitor)
    {
        // Visits the main children first, then reports the whole group's bounds. After that it
        // visits and reports the subscript list and then the superscript list, each tagged with
        // its own LayoutHelper value.
        base.kfr(visitor);
        LayoutHelper.aift(visitor, GetBounds(), LayoutHelper.aifn);
        if (HasSubscript)
        {
            subscriptElements.__n5feceb66ffc86f38d952786c(visitor);
            LayoutHelper.aift(visitor, subscriptElements.GetBounds(), LayoutHelper.aifo);
        }
        if (HasSuperscript)
        {
            superscriptElements.__n5feceb66ffc86f38d952786c(visitor);
            LayoutHelper.aift(visitor, superscriptElements.GetBounds(), LayoutHelper.aifp);
        }
    }

    internal override bool Add(Element element)
    {
        bool added = true;
        // Page2 and Cell are stored as they are. Every other accepted type is unpacked into them,
        // and anything else returns false with no change to the group.
        if (element is Page2 || element is Cell)
        {
            base.Add(element);
        }
        else
        {
            // ScriptGroup is tested before ElementList2 because it derives from it. Otherwise it
            // would be unpacked as a plain list and its script children would be dropped. Its
            // subscript and superscript children are sent to AddSubscript and AddSuperscript, so
            // their roles survive the merge.
            ScriptGroup group = element as ScriptGroup;
            if (group != null)
            {
                for (int index = 0; index < group.vsw(); index++)
                {
                    Add(group.__n5feceb66ffc86f38d952786c(index));
                }
                if (group.HasSubscript)
                {
                    for (int index = 0; index < group.subscriptElements.vsw(); index++)
                    {
                        AddSubscript(group.subscriptElements.__n5feceb66ffc86f38d952786c(index));
                    }
                }
                if (group.HasSuperscript)
                {
                    for (int index = 0; index < group.superscriptElements.vsw(); index++)
                    {
                        AddSuperscript(group.superscriptElements.__n5feceb66ffc86f38d952786c(index));
                    }
                }
            }
            else
            {
                ElementList2 list = element as ElementList2;
                if (list != null)
                {
                    foreach (IElement item in list)
                    {
                        Add(item.mpo());
                    }
                }
                else
                {
                    ElementList elementList = element as ElementList;
                    if (elementList != null)
                    {
                        foreach (IElement item in elementList)
                        {
                            Add(item.mpo());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Bounds and the cached style are refreshed only on success, so a rejected element leaves
        // the group as it was.
        if (added)
        {
            UpdateBounds();
            fontStyles = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Takes Page2 or ScriptGroup; Cell and other types throw. A group's main, subscript and
    /// superscript children all become superscript children here, so nested script levels collapse
    /// into one.
    /// </summary>
    internal void AddSuperscript(Element element)
    {
        HasSuperscript = true;
        if (superscriptElements == null)
        {
            superscriptElements = new ElementList2();
        }
        if (element is Page2)
        {
            superscriptElements.Add(element);
        }
        else if (element is ScriptGroup)
        {
            ScriptGroup group = (ScriptGroup)element;
            for (int index = 0; index < group.vsw(); index++)
            {
                superscriptElements.Add(group.__n5feceb66ffc86f38d952786c(index));
            }
            if (group.HasSubscript)
            {
                for (int index = 0; index < group.subscriptElements.vsw(); index++)
                {
                    superscriptElements.Add(group.subscriptElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (group.HasSuperscript)
            {
                for (int index = 0; index < group.superscriptElements.vsw(); index++)
                {
                    superscriptElements.Add(group.superscriptElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 3));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscript, but every child of a group, including its superscripts, lands in the
    /// subscript list.
    /// </summary>
    internal void AddSubscript(Element element)
    {
        HasSubscript = true;
        if (subscriptElements == null)
        {
            subscriptElements = new ElementList2();
        }
        if (element is Page2)
        {
            subscriptElements.Add(element);
        }
        else if (element is ScriptGroup)
        {
            ScriptGroup group = (ScriptGroup)element;
            for (int index = 0; index < group.vsw(); index++)
            {
                subscriptElements.Add(group.__n5feceb66ffc86f38d952786c(index));
            }
            if (group.HasSubscript)
            {
                for (int index = 0; index < group.subscriptElements.vsw(); index++)
                {
                    subscriptElements.Add(group.subscriptElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (group.HasSuperscript)
            {
                for (int index = 0; index < group.superscriptElements.vsw(); index++)
                {
                    subscriptElements.Add(group.superscriptElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 8));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the base recalculation and the rectangle from GeometryHelper.anqr().
    /// Superscripts may extend it up, left or right, and subscripts may extend it down, left or
    /// right. Example: bounds Y=20, H=12 and a superscript with Top 15 gives H=17, Y=15. A
    /// subscript with Bottom 36 then adds 36-32=4, so H=21.
    /// </summary>
    private void UpdateBounds()
    {
        base.__neb1e33e8a81b697b75855af6();
        bounds = GeometryHelper.anqr();
        if (HasSuperscript)
        {
            for (int index = 0; index < superscriptElements.vsw(); index++)
            {
                RectangleF rect = superscriptElements.__n5feceb66ffc86f38d952786c(index).GetBounds();
                if (bounds.Top > rect.Top)
                {
                    // Height is grown before Y moves, because the difference uses the old Top.
                    // Moving Y first would make the difference zero.
                    bounds.Height += bounds.Top - rect.Top;
                    bounds.Y = rect.Y;
                }
                if (bounds.Left > rect.Left)
                {
                    // The same order applies here: Width grows while Left still holds the old
                    // edge.
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right)
                {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
        if (HasSubscript)
        {
            for (int index = 0; index < subscriptElements.vsw(); index++)
            {
                RectangleF rect = subscriptElements.__n5feceb66ffc86f38d952786c(index).GetBounds();
                if (bounds.Bottom < rect.Bottom)
                {
                    bounds.Height += rect.Bottom - bounds.Bottom;
                }
                if (bounds.Left > rect.Left)
                {
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right)
                {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of the main children under each style flag; subscript and superscript
    /// children are not counted. An element that carries several flags counts toward each of them.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < vsw(); index++)
        {
            var element = base.__n5feceb66ffc86f38d952786c(index);
            if ((element.GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += element.GetText().Length;
            }
            if ((element.GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += element.GetText().Length;
            }
            if ((element.GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += element.GetText().Length;
            }
            totalLength += element.GetText().Length;
        }
        for (int index = 0; index < 3; index++)
        {
            // Turns the sums into shares. Example: "ab" Bold plus "cdefghij" Bold|Italic gives
            // Bold 10/10=1.0 and Italic 8/10=0.8, so both flags are ORed in.
            shares[index] /= totalLength;
        }
        bool found = false;
        for (int index = 0; index < 3; index++)
        {
            if (shares[index] > SizeRatioThreshold)
            {
                switch (index)
                {
                    case 0:
                        fontStyles |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        fontStyles |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        fontStyles |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // If no single style passes the threshold, Mixed replaces whatever was ORed in.
        if (!found)
        {
            fontStyles = FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds()
    {
        return bounds;
    }

    /// <summary>
    /// Returns TextSegment and Cell items in sorted order, with neighbouring segments joined. The
    /// gap text inserted between them is derived from positions and charWidth. The carry value
    /// passes by ref through every gap calculation, so earlier rounding affects later gaps.
    /// </summary>
    internal ArrayList BuildSegments(bool textOption, RecognitionMode mode, float startPosition, float charWidth)
    {
        ArrayList result = new ArrayList();
        if (kge())
        {
            return result;
        }
        ArrayList items = CollectSegments(textOption);
        StringBuilder pending = new StringBuilder(vsw());
        TextSegment current = null;
        TextSegment previous = null;
        int addedLength = 0;
        float carry = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            TextSegment segment = items[index] as TextSegment;
            if (segment != null)
            {
                // Only the first sorted item gets leading text, measured from startPosition to the
                // segment.
                if (index == 0)
                {
                    string leading = segment.pdu(startPosition, charWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        segment.pdu(string.Concat(leading, segment.pdx()));
                    }
                }
                if (current != null)
                {
                    pending.Append(current.pdx());
                    // The gap is measured from the end of current (pdz() plus its width) to this
                    // segment. addedLength counts the inserted characters, and that count is later
                    // added to pdw().
                    string gap = segment.pdu(current.pdz() + current.peg().Width, charWidth, ref carry);
                    addedLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    // When segment.pdu(current) returns false, the run ends. The pending text is
                    // written into current and current is emitted, and the buffers reset for the
                    // next run.
                    if (!segment.pdu(current))
                    {
                        current.pdu(pending.ToString());
                        current.pdu(current.pdw() + addedLength);
                        pending.Length = 0;
                        addedLength = 0;
                        if (current.pea() != SuperscriptStateEnum.Regular)
                        {
                            current.pdu(segment.pdv());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                Cell cell = items[index] as Cell;
                if (cell != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.pdx());
                        // In the default mode, the space up to the cell is filled with spaces,
                        // sized by dividing by current.peh(). Example: ratio 2.5 gives 2 spaces,
                        // since the fraction 0.5 is not above 0.6. Ratio 2.7 gives 3, and 0.5
                        // gives none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            double ratio = (cell.GetBounds().Right - current.pee().Right) / current.peh();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int space = 0; space < count; space++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.pdu(pending.ToString());
                        current.pdu(current.pdw() + addedLength);
                        if (current.pea() != SuperscriptStateEnum.Regular)
                        {
                            current.pdu(segment.pdv());
                        }
                        result.Add(current);
                    }
                    // After a cell, both trackers clear, so no gap is ever measured across a cell.
                    previous = null;
                    current = null;
                    result.Add(cell);
                    pending.Length = 0;
                    addedLength = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For a Cell item, segment is null here, so current becomes null until the next
            // TextSegment.
            current = segment;
        }
        // The sequence ended on a Cell, or no segment was found, so nothing is left to flush.
        if (current == null)
        {
            return result;
        }
        // Trailing flush: the pending text and a final gap, computed from previous, are put in
        // front of the last segment's text. addedLength gains one only when the gap equals the
        // fixed string from PdfNamedAction.b.
        if (pending.Length != 0 && previous != null)
        {
            string gap = previous.pdu(current.pdz() + current.peg().Width, charWidth, ref carry);
            if (gap == PdfNamedAction.b("", 11))
            {
                addedLength++;
            }
            current.pdu(current.pdw() + addedLength);
            current.pdu(string.Concat(pending.ToString(), gap, current.pdx()));
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Superscript pages come first, then subscript pages, then the main pages and cells. Non-Page2
    /// items in the script lists are skipped. The sort then fixes the final order, so insertion
    /// order does not decide it.
    /// </summary>
    private ArrayList CollectSegments(bool textOption)
    {
        ArrayList result = new ArrayList();
        if (HasSuperscript)
        {
            foreach (IElement item in superscriptElements)
            {
                Page2 page = item.mpo() as Page2;
                if (page != null)
                {
                    result.Add(new TextSegment(page, textOption, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (HasSubscript)
        {
            foreach (IElement item in subscriptElements)
            {
                Page2 page = item.mpo() as Page2;
                if (page != null)
                {
                    result.Add(new TextSegment(page, textOption, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IElement item in this)
        {
            Page2 page = item.mpo() as Page2;
            if (page != null)
            {
                result.Add(new TextSegment(page, textOption, SuperscriptStateEnum.Regular));
            }
            else
            {
                Cell cell = item.mpo() as Cell;
                if (cell != null)
                {
                    result.Add(cell);
                }
            }
        }
        result.Sort(SegmentComparer);
        return result;
    }

    /// <summary>
    /// Returns only the subscript children and then the superscript children. Main children are not
    /// included.
    /// </summary>
    internal ElementSequence GetChildren()
    {
        ElementSequence children = new ElementSequence();
        if (HasSubscript)
        {
            foreach (IElement item in subscriptElements)
            {
                children.Add(item);
            }
        }
        if (HasSuperscript)
        {
            foreach (IElement item in superscriptElements)
            {
                children.Add(item);
            }
        }
        return children;
    }

    internal override string GetText()
    {
        // Without script parts, this is plain base text with no reordering or suffix.
        if (!(HasSubscript | HasSuperscript))
        {
            return base.GetText();
        }
        ArrayList elements = new ArrayList();
        for (int index = 0; index < vsw(); index++)
        {
            elements.Add(base.__n5feceb66ffc86f38d952786c(index));
        }
        if (HasSubscript)
        {
            for (int index = 0; index < subscriptElements.vsw(); index++)
            {
                elements.Add(subscriptElements.__n5feceb66ffc86f38d952786c(index));
            }
        }
        if (HasSuperscript)
        {
            for (int index = 0; index < superscriptElements.vsw(); index++)
            {
                elements.Add(superscriptElements.__n5feceb66ffc86f38d952786c(index));
            }
        }
        // The combined list is passed to SegmentUtil.acyf before joining, so the text follows the
        // list as that call leaves it.
        SegmentUtil.acyf(elements);
        StringBuilder text = new StringBuilder();
        for (int index = 0; index < elements.Count; index++)
        {
            text.Append(((Element)elements[index]).GetText());
        }
        text.Append(PdfNamedAction.b("", 17));
        return text.ToString();
    }

    internal RectangleF GetLayoutBounds()
    {
        // Unlike GetBounds, this returns the base rectangle from vsu() rather than the cached
        // bounds that include the script parts.
        return vsu();
    }

    internal override FontStyle GetFontStyle()
    {
        // Computed only when the cache holds the enum's default value. Every accepted Add resets
        // the cache, so the style is recomputed after each change.
        if (fontStyles == default(FontStyle))
        {
            ComputeFontStyle();
        }
        return fontStyles;
    }

    /// <summary>
    /// Falls back from the main list to the first subscript and then the first superscript. It
    /// throws only when all three are empty.
    /// </summary>
    internal override PointF GetFirstOffset()
    {
        if (vsw() != 0)
        {
            return base.__nd4735e3a265e16eee03f5971();
        }
        if (HasSubscript)
        {
            return subscriptElements.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        if (HasSuperscript)
        {
            return superscriptElements.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 18));
    }

    internal override void __n5feceb66ffc86f38d952786c(PointF position)
    {
        // The delta is measured from the base first offset to the target. Example: origin (10,20)
        // and target (15,18) gives (5,-2). That one delta moves the main list, both script lists
        // and the cached bounds, so their relative layout is kept.
        PointF origin = base.__nd4735e3a265e16eee03f5971();
        PointF delta = new PointF(position.X - origin.X, position.Y - origin.Y);
        vst(delta);
        if (HasSubscript)
        {
            subscriptElements.vst(delta);
        }
        if (HasSuperscript)
        {
            superscriptElements.vst(delta);
        }
        bounds.X += delta.X;
        bounds.Y += delta.Y;
    }

    /// <summary>
    /// Read-only views of the flags, which stay true once any script element has been added.
    /// </summary>
    internal bool GetHasSubscript()
    {
        return HasSubscript;
    }

    internal bool GetHasSuperscript()
    {
        return HasSuperscript;
    }
}
