/*
 * Gathers a page's text elements into one run that has two side lists, one filled by
 * MergeIntoLeading and one by MergeIntoTrailing, and keeps one bounding rectangle over all three
 * lists. Add flattens nested groups, element lists and element groups into the main list, and
 * sends a nested group's side lists to the matching side lists here. Each successful change
 * rebuilds the rectangle in MergeTextPos and clears the cached font style, which Style then
 * recomputes on demand from character counts. GetContainer turns the three lists into sorted
 * TextSegment objects, joins chained segments into single strings and pads with spaces before row
 * elements, returning segments and rows in sorted order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextRunGroup : ElementList
{
    /// <summary>
    /// Fraction of the main list's characters that must carry a style flag before CalcProperties
    /// puts that flag in the summary style.
    /// </summary>
    private static readonly float StyleThreshold = 0.7f;
    /// <summary>
    /// Orders the mixed TextSegment and RowElement list built in GetVanishSuperText before
    /// GetContainer walks it.
    /// </summary>
    private static readonly IComparer SortComparer = TextSegment.psd();

    /// <summary>
    /// Set only by MergeIntoLeading, which also creates _aboveElements. That list stays null until
    /// then, so every read of _aboveElements is guarded by this flag.
    /// </summary>
    private bool _hasAbove;
    /// <summary>
    /// Set only by MergeIntoTrailing together with creating _belowElements, and it guards every
    /// read of that list in the same way.
    /// </summary>
    private bool _hasBelow;
    private ElementList _aboveElements;
    private ElementList _belowElements;
    /// <summary>
    /// Bounds of the main list grown to cover both side lists. It is rebuilt by MergeTextPos and
    /// shifted directly by the Origin setter.
    /// </summary>
    private RectangleF _area;
    /// <summary>
    /// Cached result of CalcProperties. Undefined means stale, and each constructor and each
    /// successful Add resets it to that value.
    /// </summary>
    private PageElement.FontStyle summaryFontStyle;

    internal TextRunGroup(ElementList list)
    {
        // Each element goes through this class's Add, so nested groups are flattened and their
        // side lists are routed, not copied as single entries.
        int count = 0;
        while (count < list.wyw())
        {
            this.Add(list.__n5feceb66ffc86f38d952786c(count));
            MergeTextPos();
            count++;
        }
        summaryFontStyle = PageElement.FontStyle.Undefined;
    }

    internal TextRunGroup(NodeList nodeList)
    {
        foreach (ElementItem word in nodeList)
        {
            // The element from myn() is added first, and myj() is called on the wrapper only after
            // that.
            this.Add(word.myn());
            word.myj();
            MergeTextPos();
        }
        summaryFontStyle = PageElement.FontStyle.Undefined;
    }

    internal TextRunGroup(ArrayList arrayList)
        : base(arrayList)
    {
        // The base constructor fills the main list directly, without Add, so the rectangle has to
        // be computed here once.
        MergeTextPos();
        summaryFontStyle = PageElement.FontStyle.Undefined;
    }

    internal TextRunGroup(ElementSource container)
        : base(container)
    {
        MergeTextPos();
        summaryFontStyle = PageElement.FontStyle.Undefined;
    }

    internal override void kll(LayoutContext2 context)
    {
        base.kll(context);
        // The whole group's Bounds are passed with DrawHelper.akxh. Each side list below is passed
        // with its own bounds and its own DrawHelper constant.
        DrawHelper.akxn(context, Bounds, DrawHelper.akxh);
        if (_hasBelow)
        {
            _belowElements.kll(context);
            DrawHelper.akxn(context, _belowElements.Bounds, DrawHelper.akxi);
        }
        if (_hasAbove)
        {
            _aboveElements.kll(context);
            DrawHelper.akxn(context, _aboveElements.Bounds, DrawHelper.akxj);
        }
    }

    internal override bool Add(ElementBase2 item)
    {
        bool added = true;

        // Leaf text sources and rows go straight into the main list and are not unpacked.
        if (item is ElementSource || item is RowElement)
        {
            base.Add(item);
        }
        else
        {
            // This test must come before the ElementList test. TextRunGroup derives from
            // ElementList, and that branch would add only the main items and drop the nested
            // group's side lists.
            TextRunGroup tr = item as TextRunGroup;

            if (tr != null)
            {
                for (int i = 0; i < tr.wyw(); i++)
                {
                    // Nested main items pass through Add again, so any depth of nesting ends up
                    // flattened here.
                    this.Add(tr.__n5feceb66ffc86f38d952786c(i));
                }
                if (tr._hasBelow)
                {
                    for (int i = 0; i < tr._belowElements.wyw(); i++)
                    {
                        MergeIntoTrailing(tr._belowElements.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (tr._hasAbove)
                {
                    for (int i = 0; i < tr._aboveElements.wyw(); i++)
                    {
                        MergeIntoLeading(tr._aboveElements.__n5feceb66ffc86f38d952786c(i));
                    }
                }
            }
            else if (item is ElementList)
            {
                foreach (ElementItem td in (item as ElementList))
                {
                    this.Add(td.myn());
                }
            }
            else if (item is ElementGroup)
            {
                foreach (ElementItem td in (item as ElementGroup))
                {
                    this.Add(td.myn());
                }
            }
            else
            {
                // Unsupported types are rejected silently, leaving the list, the bounds and the
                // cached style unchanged.
                added = false;
            }
        }

        if (added)
        {
            MergeTextPos();
            summaryFontStyle = PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Accepts only an ElementSource or a TextRunGroup; any other type throws. A group has its
    /// main, below and above elements all copied into _aboveElements with that list's own Add, so
    /// they are not unpacked further. The cached style is not reset, since CalcProperties reads
    /// only the main list.
    /// </summary>
    internal void MergeIntoLeading(ElementBase2 item)
    {
        _hasAbove = true;
        if (_aboveElements == null)
        {
            _aboveElements = new ElementList();
        }

        if (item is ElementSource)
        {
            _aboveElements.Add(item);
        }
        else if (item is TextRunGroup)
        {
            TextRunGroup group = (TextRunGroup)item;
            for (int i = 0; i < group.wyw(); i++)
            {
                _aboveElements.Add(group.__n5feceb66ffc86f38d952786c(i));
            }
            if (group._hasBelow)
            {
                for (int i = 0; i < group._belowElements.wyw(); i++)
                {
                    _aboveElements.Add(group._belowElements.__n5feceb66ffc86f38d952786c(i));
                }
            }
            if (group._hasAbove)
            {
                for (int i = 0; i < group._aboveElements.wyw(); i++)
                {
                    _aboveElements.Add(group._aboveElements.__n5feceb66ffc86f38d952786c(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("Wrong element type");
        }
        MergeTextPos();
    }

    /// <summary>
    /// Mirror of MergeIntoLeading for _belowElements: a group's main, below and above elements all
    /// go into the below list, and types other than ElementSource and TextRunGroup throw.
    /// </summary>
    internal void MergeIntoTrailing(ElementBase2 item)
    {
        _hasBelow = true;
        if (_belowElements == null)
        {
            _belowElements = new ElementList();
        }

        if (item is ElementSource)
        {
            _belowElements.Add(item);
        }
        else if (item is TextRunGroup)
        {
            TextRunGroup group = (TextRunGroup)item;
            for (int i = 0; i < group.wyw(); i++)
            {
                _belowElements.Add(group.__n5feceb66ffc86f38d952786c(i));
            }
            if (group._hasBelow)
            {
                for (int i = 0; i < group._belowElements.wyw(); i++)
                {
                    _belowElements.Add(group._belowElements.__n5feceb66ffc86f38d952786c(i));
                }
            }
            if (group._hasAbove)
            {
                for (int i = 0; i < group._aboveElements.wyw(); i++)
                {
                    _belowElements.Add(group._aboveElements.__n5feceb66ffc86f38d952786c(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("Wrong element type");
        }
        MergeTextPos();
    }

    /// <summary>
    /// Starts _area from GeometryHelper.aqxb() after the base call, then grows it. Above cells can
    /// extend the top, left and right edges, and below cells can extend the bottom, left and right
    /// edges. For example, with _area.Y=10 and Height=20 (bottom 30), an above cell with Top=4
    /// gives Height=26 and Y=4, so the bottom stays at 30.
    /// </summary>
    private void MergeTextPos()
    {
        base.__neb1e33e8a81b697b75855af6();
        _area = GeometryHelper.aqxb();
        if (_hasAbove)
        {
            for (int i = 0; i < _aboveElements.wyw(); i++)
            {
                RectangleF cell = _aboveElements.__n5feceb66ffc86f38d952786c(i).Bounds;
                if (_area.Top > cell.Top)
                {
                    // Height grows by the same amount that Y moves up, which keeps the bottom edge
                    // fixed.
                    _area.Height = _area.Height + (_area.Top - cell.Top);
                    _area.Y = cell.Y;
                }
                if (_area.Left > cell.Left)
                {
                    // Width grows by the same amount that X moves left, which keeps the right edge
                    // fixed.
                    _area.Width = _area.Width + (_area.Left - cell.Left);
                    _area.X = cell.X;
                }
                if (_area.Right < cell.Right)
                {
                    _area.Width = _area.Width + (cell.Right - _area.Right);
                }
            }
        }
        if (_hasBelow)
        {
            for (int i = 0; i < _belowElements.wyw(); i++)
            {
                RectangleF cell = _belowElements.__n5feceb66ffc86f38d952786c(i).Bounds;
                // Below cells never move the top edge; only the height grows, to reach the lowest
                // bottom.
                if (_area.Bottom < cell.Bottom)
                {
                    _area.Height = _area.Height + (cell.Bottom - _area.Bottom);
                }
                if (_area.Left > cell.Left)
                {
                    _area.Width = _area.Width + (_area.Left - cell.Left);
                    _area.X = cell.X;
                }
                if (_area.Right < cell.Right)
                {
                    _area.Width = _area.Width + (cell.Right - _area.Right);
                }
            }
        }
    }

    /// <summary>
    /// Counts the main list's characters under each of the Regular, Bold and Italic flags. A run
    /// carrying several flags counts toward each. A flag is ORed into the summary when its share is
    /// above StyleThreshold. For example, 8 bold characters out of 10 gives 0.8 and so Bold, while
    /// 6 of 10 gives no flag at all, which yields Mixed.
    /// </summary>
    private void CalcProperties()
    {
        float[] Count = new float[3];
        int charNum = 0;
        for (int c = 0; c < wyw(); c++)
        {
            ElementBase2 st = base.__n5feceb66ffc86f38d952786c(c);
            if ((st.Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                Count[0] += st.Text.Length;
            }
            if ((st.Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                Count[1] += st.Text.Length;
            }
            if ((st.Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                Count[2] += st.Text.Length;
            }
            charNum += st.Text.Length;
        }

        for (int i = 0; i < 3; i++)
        {
            // Turns each count into a share of all characters in the main list.
            Count[i] /= charNum;
        }

        bool hasFontStyle = false;
        for (int i = 0; i < 3; i++)
        {
            if (Count[i] > StyleThreshold)
            {
                switch (i)
                {
                    case 0:
                        // The cache is only rebuilt when it is Undefined, so flags are ORed onto
                        // that value.
                        summaryFontStyle |= PageElement.FontStyle.Regular;
                        hasFontStyle = true;
                        break;
                    case 1:
                        summaryFontStyle |= PageElement.FontStyle.Bold;
                        hasFontStyle = true;
                        break;
                    case 2:
                        summaryFontStyle |= PageElement.FontStyle.Italic;
                        hasFontStyle = true;
                        break;
                }
            }
        }
        if (!hasFontStyle)
        {
            summaryFontStyle = PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return _area;
        }
    }

    /// <summary>
    /// Returns an empty list when kly() is true. Otherwise it walks the sorted segments and rows
    /// and joins runs of consecutive segments. A chain continues while t.psd(lastSR) returns true,
    /// and its gathered text is written into the segment where the chain ends, so the segments that
    /// fed that text are not returned on their own.
    /// </summary>
    internal ArrayList GetContainer(bool isVanishSuperText, RecognitionMode mode, float minWidth, float maxWidth)
    {
        ArrayList result = new ArrayList();
        if (kly())
        {
            return result;
        }

        ArrayList IBB = GetVanishSuperText(isVanishSuperText);

        StringBuilder contentB = new StringBuilder(wyw());
        TextSegment lastSR = null;
        TextSegment linkRight = null;
        int diffWidth = 0;
        float whitSpace = 0;

        for (int i = 0; i < IBB.Count; i++)
        {
            TextSegment t = IBB[i] as TextSegment;
            if (t != null)
            {
                // Only the first segment gets the leading string measured from minWidth, put in
                // front of its own text.
                if (i == 0)
                {
                    string leading = t.psd(minWidth, maxWidth, ref whitSpace);
                    if (leading.Length > 0)
                    {
                        t.psd(string.Concat(leading, t.psh()));
                    }
                }
                if (lastSR != null)
                {
                    contentB.Append(lastSR.psh());
                    // Measures from the previous segment's psj() plus its pso() width, and adds
                    // the returned string's length to diffWidth, which is later added to psg() of
                    // the segment that receives the text.
                    string word = t.psd(lastSR.psj() + lastSR.pso().Width, maxWidth, ref whitSpace);
                    diffWidth += word.Length;
                    if (word.Length > 0)
                    {
                        contentB.Append(word);
                    }
                    // When the chain breaks, the buffer goes into lastSR, which is added to the
                    // result. The buffer and diffWidth are then cleared for the next chain.
                    if (!t.psd((object)lastSR))
                    {
                        lastSR.psd(contentB.ToString());
                        lastSR.psd(lastSR.psg() + diffWidth);
                        contentB.Length = 0;
                        diffWidth = 0;
                        if (lastSR.psk() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            lastSR.psd(t.pse());
                        }
                        result.Add(lastSR);
                    }
                }
            }
            else
            {
                RowElement row = IBB[i] as RowElement;
                if (row != null)
                {
                    if (lastSR != null)
                    {
                        contentB.Append(lastSR.psh());
                        // Padding is added only in the default (zero-valued) RecognitionMode.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = row.Bounds.Right - lastSR.pso().Right;
                            // The gap from the segment's pso() right edge to the row's right edge
                            // is divided by psr(). Gaps of 0.6 or less add no spaces. Otherwise
                            // the whole part is used, plus one when the fraction is above 0.6: 2.7
                            // gives 3 spaces, 2.5 gives 2, and 0.5 gives none.
                            double gap = gapWidth / lastSR.psr();
                            if (gap > 0.6f)
                            {
                                int whole = (int)Math.Floor(gap);
                                int spaceCount = gap - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < spaceCount; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            contentB.Append(spaces.ToString());
                        }
                        lastSR.psd(contentB.ToString());
                        lastSR.psd(lastSR.psg() + diffWidth);
                        if (lastSR.psk() != PageElement.SuperscriptStateEnum.Regular)
                        {
                            lastSR.psd(t.pse());
                        }
                        result.Add(lastSR);
                    }
                    linkRight = null;
                    // A row always ends the current chain. Because t is null for a row, the
                    // assignment after this block also leaves lastSR null, so the next segment
                    // starts a new chain.
                    lastSR = null;
                    result.Add(row);
                    contentB.Length = 0;
                    diffWidth = 0;
                }
            }

            // linkRight keeps the segment just before lastSR, which is needed for the tail
            // measurement after the loop.
            if (lastSR != null)
            {
                linkRight = lastSR;
            }
            lastSR = t;
        }

        // A chain still open at the end goes into the last segment: the buffer, then the tail
        // string from linkRight, then that segment's own psh(). An empty tail adds one more to
        // diffWidth. A segment with no pending text is added unchanged.
        if (lastSR != null)
        {
            if (contentB.Length != 0 && linkRight != null)
            {
                string tail = linkRight.psd(lastSR.psj() + lastSR.psq().Width, maxWidth, ref whitSpace);
                if (tail == "")
                {
                    diffWidth++;
                }
                lastSR.psd(lastSR.psg() + diffWidth);
                lastSR.psd(string.Concat(contentB.ToString(), tail, lastSR.psh()));
            }
            result.Add(lastSR);
        }
        return result;
    }

    /// <summary>
    /// Wraps above elements as Superscript, below elements as Subscript and main elements as
    /// Regular TextSegment objects, and keeps main-list rows as they are. Side-list entries that
    /// are not ElementSource are skipped. The order of adding does not matter, since the list is
    /// sorted with SortComparer before it is returned.
    /// </summary>
    private ArrayList GetVanishSuperText(bool isVanishSuperText)
    {
        ArrayList result = new ArrayList();

        if (_hasAbove)
        {
            foreach (ElementItem st in _aboveElements)
            {
                ElementSource content = st.myn() as ElementSource;
                if (content != null)
                {
                    result.Add(new TextSegment(content, isVanishSuperText, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (_hasBelow)
        {
            foreach (ElementItem st in _belowElements)
            {
                ElementSource content = st.myn() as ElementSource;
                if (content != null)
                {
                    result.Add(new TextSegment(content, isVanishSuperText, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementItem st in this)
        {
            ElementSource content = st.myn() as ElementSource;
            if (content != null)
            {
                result.Add(new TextSegment(content, isVanishSuperText, PageElement.SuperscriptStateEnum.Regular));
                continue;
            }
            RowElement row = st.myn() as RowElement;
            if (row != null)
            {
                result.Add(row);
            }
        }

        result.Sort(SortComparer);
        return result;
    }

    /// <summary>
    /// Holds only side-list items, below first and then above; main-list elements are not included.
    /// A new NodeList is built on each read.
    /// </summary>
    internal NodeList Children
    {
        get
        {
            NodeList children = new NodeList();
            if (_hasBelow)
            {
                foreach (ElementItem item in _belowElements)
                {
                    children.Add(item);
                }
            }
            if (_hasAbove)
            {
                foreach (ElementItem item in _aboveElements)
                {
                    children.Add(item);
                }
            }
            return children;
        }
    }

    internal override string Text
    {
        get
        {
            // With no side elements this falls through to base.Text. Otherwise the main, below and
            // above elements are passed together through ListUtil.afdt and their texts are joined
            // in the resulting order.
            if (_hasBelow | _hasAbove)
            {
                ArrayList parts = new ArrayList();
                for (int i = 0; i < wyw(); i++)
                {
                    parts.Add(base.__n5feceb66ffc86f38d952786c(i));
                }
                if (_hasBelow)
                {
                    for (int i = 0; i < _belowElements.wyw(); i++)
                    {
                        parts.Add(_belowElements.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (_hasAbove)
                {
                    for (int i = 0; i < _aboveElements.wyw(); i++)
                    {
                        parts.Add(_aboveElements.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                ListUtil.afdt(parts);
                StringBuilder text = new StringBuilder();
                for (int i = 0; i < parts.Count; i++)
                {
                    text.Append(((ElementBase2)parts[i]).Text);
                }
                text.Append("");
                return text.ToString();
            }
            return base.Text;
        }
    }

    /// <summary>
    /// Comes from the base wyu(), not from _area, so it does not include side-list growth.
    /// </summary>
    internal RectangleF LayoutBounds
    {
        get
        {
            return wyu();
        }
    }

    internal override PageElement.FontStyle Style
    {
        get
        {
            if (summaryFontStyle == PageElement.FontStyle.Undefined)
            {
                CalcProperties();
            }
            return summaryFontStyle;
        }
    }

    /// <summary>
    /// Uses the main list when it has elements. Otherwise it falls back to the first below element,
    /// then the first above element, and throws when all three lists are empty.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (wyw() != 0)
            {
                return base.Origin;
            }
            if (_hasBelow)
            {
                return _belowElements.__n5feceb66ffc86f38d952786c(0).Origin;
            }
            if (_hasAbove)
            {
                return _aboveElements.__n5feceb66ffc86f38d952786c(0).Origin;
            }
            throw new InvalidOperationException("");
        }
        set
        {
            // The offset is taken from base.Origin, not from this getter's fallback, and the same
            // offset moves all three lists. _area is shifted rather than recomputed, so it stays
            // in line with the moved elements.
            PointF offset = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            wyt(offset);
            if (_hasBelow)
            {
                _belowElements.wyt(offset);
            }
            if (_hasAbove)
            {
                _aboveElements.wyt(offset);
            }
            _area.X += offset.X;
            _area.Y += offset.Y;
        }
    }

    /// <summary>
    /// Reports _hasBelow, which is set by MergeIntoTrailing.
    /// </summary>
    internal bool HasLeading
    {
        get
        {
            return _hasBelow;
        }
    }

    /// <summary>
    /// Reports _hasAbove, which is set by MergeIntoLeading.
    /// </summary>
    internal bool HasTrailing
    {
        get
        {
            return _hasAbove;
        }
    }
}
