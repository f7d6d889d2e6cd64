/*
 * Groups page text and block elements into one unit that keeps superscript and subscript elements
 * in their own groups beside the main ones. Every add path recomputes a cached rectangle that
 * widens the main layout rectangle to take in both side groups. Bounds2, Draw and Location use
 * that rectangle. Text output and run building merge all three groups by position. Adding main
 * elements resets the cached font style, which is then rebuilt lazily on the next read of Style.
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
/// A group of page elements together with their superscript and subscript parts.
/// </summary>
internal class PageCache : ShapeGroup
{
    /// <summary>
    /// Set to true by the first AddSuperscripts call. Every reader checks it before touching
    /// superscriptItems, which stays null until then.
    /// </summary>
    private bool superscriptFlag;
    private bool subscriptFlag;
    /// <summary>
    /// Created on first use by AddSuperscripts. Holds only text leaves, because nested caches are
    /// flattened into it.
    /// </summary>
    private ShapeGroup superscriptItems;
    private ShapeGroup subscriptItems;
    /// <summary>
    /// The main layout rectangle widened by UpdateBounds to cover the side groups; the Location
    /// setter shifts it without recomputing it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means the style must be recomputed; each successful Add resets it to that value.
    /// </summary>
    private FontStyle currentStyle;
    /// <summary>
    /// Share of characters, 0.7, that one style must exceed in ComputeStyle to count as dominant.
    /// </summary>
    private static float sizeThreshold;
    private static IComparer positionComparer;

    static PageCache()
    {
        sizeThreshold = 0.7f;
        positionComparer = TextRun.CreateComparer();
    }

    internal PageCache(ShapeGroup group)
    {
        // Bounds are recomputed after each item, so the cached rectangle is current even while the
        // loop runs.
        for (int i = 0; i < group.LeafCount; i++)
        {
            Add(group.GetItem(i));
            UpdateBounds();
        }
        currentStyle = FontStyle.Undefined;
    }

    internal PageCache(ElementSequence2 elements)
    {
        foreach (ElementHolder holder in elements)
        {
            Add(holder.GetElement());
            // Each holder is released once its element has been taken into this group.
            holder.Release();
            UpdateBounds();
        }
        currentStyle = FontStyle.Undefined;
    }

    internal PageCache(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        currentStyle = FontStyle.Undefined;
    }

    internal PageCache(TextElement element) : base((ElementBase3)element)
    {
        UpdateBounds();
        currentStyle = FontStyle.Undefined;
    }

    internal override void Draw(RenderContext2 context)
    {
        base.DrawItems(context);
        // Fills the whole widened rectangle over the main items, then each side group is drawn and
        // filled in its own colour over that.
        DrawingColors.FillRectangle(context, Bounds2, DrawingColors.LightSkyBlue);
        if (subscriptFlag)
        {
            subscriptItems.Draw(context);
            DrawingColors.FillRectangle(context, subscriptItems.Bounds2, DrawingColors.LightSalmon);
        }
        if (superscriptFlag)
        {
            superscriptItems.Draw(context);
            DrawingColors.FillRectangle(context, superscriptItems.Bounds2, DrawingColors.LightSeaGreen);
        }
    }

    /// <summary>
    /// Flattens containers into single elements. It returns false and leaves bounds and style alone
    /// for any type it does not handle.
    /// </summary>
    internal override bool Add(ElementBase3 element)
    {
        bool added = true;
        if (element is TextElement || element is BlockElement)
        {
            base.Add(element);
        }
        else
        {
            // This test must come before the ShapeGroup test, since a PageCache is also a
            // ShapeGroup; otherwise its superscript and subscript items would be lost.
            PageCache cache = element as PageCache;
            if (cache != null)
            {
                // The nested cache's main items become main items here, and its side items keep
                // their role through AddSubscripts and AddSuperscripts.
                for (int i = 0; i < cache.LeafCount; i++)
                {
                    Add(cache.GetItem(i));
                }
                if (cache.subscriptFlag)
                {
                    for (int i = 0; i < cache.subscriptItems.LeafCount; i++)
                    {
                        AddSubscripts(cache.subscriptItems.GetItem(i));
                    }
                }
                if (cache.superscriptFlag)
                {
                    for (int i = 0; i < cache.superscriptItems.LeafCount; i++)
                    {
                        AddSuperscripts(cache.superscriptItems.GetItem(i));
                    }
                }
            }
            else
            {
                // Plain groups are walked recursively, so their nested containers are flattened
                // too.
                ShapeGroup group = element as ShapeGroup;
                if (group != null)
                {
                    foreach (ElementHolder holder in group)
                    {
                        Add(holder.GetElement());
                    }
                }
                else
                {
                    ElementGroup elementGroup = element as ElementGroup;
                    if (elementGroup != null)
                    {
                        foreach (ElementHolder holder in elementGroup)
                        {
                            Add(holder.GetElement());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        if (added)
        {
            UpdateBounds();
            currentStyle = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Accepts a text element or a PageCache and throws for any other type. A PageCache's main,
    /// subscript and superscript items all land in the superscript group, because superscript is
    /// their role relative to this cache. Style is not reset here, since ComputeStyle reads only
    /// the main items.
    /// </summary>
    internal void AddSuperscripts(ElementBase3 element)
    {
        superscriptFlag = true;
        if (superscriptItems == null)
        {
            superscriptItems = new ShapeGroup();
        }
        if (element is TextElement)
        {
            superscriptItems.Add(element);
        }
        else if (element is PageCache)
        {
            PageCache cache = (PageCache)element;
            for (int i = 0; i < cache.LeafCount; i++)
            {
                superscriptItems.Add(cache.GetItem(i));
            }
            if (cache.subscriptFlag)
            {
                for (int i = 0; i < cache.subscriptItems.LeafCount; i++)
                {
                    superscriptItems.Add(cache.subscriptItems.GetItem(i));
                }
            }
            if (cache.superscriptFlag)
            {
                for (int i = 0; i < cache.superscriptItems.LeafCount; i++)
                {
                    superscriptItems.Add(cache.superscriptItems.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscripts: every item of a nested PageCache, whatever its role there, becomes
    /// a subscript here, and other non-text types throw.
    /// </summary>
    internal void AddSubscripts(ElementBase3 element)
    {
        subscriptFlag = true;
        if (subscriptItems == null)
        {
            subscriptItems = new ShapeGroup();
        }
        if (element is TextElement)
        {
            subscriptItems.Add(element);
        }
        else if (element is PageCache)
        {
            PageCache cache = (PageCache)element;
            for (int i = 0; i < cache.LeafCount; i++)
            {
                subscriptItems.Add(cache.GetItem(i));
            }
            if (cache.subscriptFlag)
            {
                for (int i = 0; i < cache.subscriptItems.LeafCount; i++)
                {
                    subscriptItems.Add(cache.subscriptItems.GetItem(i));
                }
            }
            if (cache.superscriptFlag)
            {
                for (int i = 0; i < cache.superscriptItems.LeafCount; i++)
                {
                    subscriptItems.Add(cache.superscriptItems.GetItem(i));
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 14));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Recalculates the bounds so that they enclose the superscript and subscript parts.
    /// </summary>
    private void UpdateBounds()
    {
        // Starts from the main items' rectangle each time, so nothing from earlier calls is kept.
        base.RecalculateBounds();
        bounds = Layout.GetRectangle();
        // Superscripts may only raise the top and widen left or right. Example: bounds Y=10,
        // Height=20 and an item with Top=6 give Height 24 and Y 6, so the bottom stays at 30.
        if (superscriptFlag)
        {
            for (int i = 0; i < superscriptItems.LeafCount; i++)
            {
                RectangleF itemBounds = superscriptItems.GetItem(i).Bounds2;
                if (bounds.Top > itemBounds.Top)
                {
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    // Width grows by the same amount X moves left, so Right stays fixed.
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
        // Subscripts may only lower the bottom and widen left or right; their tops never move the
        // rectangle up.
        if (subscriptFlag)
        {
            for (int i = 0; i < subscriptItems.LeafCount; i++)
            {
                RectangleF itemBounds = subscriptItems.GetItem(i).Bounds2;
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
    /// Determines the font style that covers most of the text.
    /// </summary>
    private void ComputeStyle()
    {
        // Slots 0, 1 and 2 hold the characters of regular, bold and italic text. A flags value can
        // add the same characters to several slots.
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < LeafCount; i++)
        {
            ElementBase3 item = base.GetItem(i);
            if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += item.Text.Length;
            }
            totalLength += item.Text.Length;
        }
        // Turns counts into fractions of all characters. Example: 10 characters with 8 bold gives
        // 0.8 for bold. With no characters at all, 0/0 gives NaN, no comparison below holds, and
        // the result is Mixed.
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= totalLength;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            // Only shares strictly above 0.7 count, and more than one style can be combined into
            // the result by OR.
            if (shares[i] > sizeThreshold)
            {
                switch (i)
                {
                    case 0:
                        currentStyle |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        currentStyle |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        currentStyle |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            currentStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds2
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Builds the text runs of the group, merging runs of the same format.
    /// </summary>
    internal ArrayList GetTextRuns(bool flag, RecognitionMode mode, float start, float limit)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }
        ArrayList runs = GetRuns(flag);
        StringBuilder text = new StringBuilder(LeafCount);
        TextRun current = null;
        TextRun previous = null;
        int addedLength = 0;
        float position = 0f;
        for (int index = 0; index < runs.Count; index++)
        {
            TextRun run = runs[index] as TextRun;
            if (run == null)
            {
                BlockElement block = runs[index] as BlockElement;
                if (block != null)
                {
                    // A block ends the pending run, which gets the builder's text before it is
                    // emitted.
                    if (current != null)
                    {
                        text.Append(current.Text);
                        // In Layout mode, the space between the run's right edge and the block's
                        // right edge becomes spaces, sized by the run's measured width. Example:
                        // gap 25 and width 10 give ratio 2.5 and 2 spaces. Gap 27 gives ratio 2.7
                        // and 3 spaces, because the fractional part exceeds 0.6. A ratio of 0.6 or
                        // less adds none.
                        if (mode == RecognitionMode.Layout)
                        {
                            StringBuilder padding = new StringBuilder();
                            float gap = block.Bounds2.Right - current.Frame.Right;
                            float width = current.MeasureWidth();
                            double ratio = gap / width;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }
                        current.Text = text.ToString();
                        current.Index = current.Index + addedLength;
                        if (current.Superscript != SuperscriptStateEnum.Regular)
                        {
                            current.Descent = run.Descent;
                        }
                        result.Add(current);
                    }
                    // Clearing current and previous means the run after a block starts a fresh
                    // group with an empty builder.
                    previous = null;
                    current = null;
                    result.Add(block);
                    text.Length = 0;
                    addedLength = 0;
                }
            }
            else
            {
                // Leading text is computed only when the first sorted entry is a run, from the
                // caller's start and limit.
                if (index == 0)
                {
                    string leading = run.WrapText(start, limit, ref position);
                    if (leading.Length > 0)
                    {
                        run.Text = string.Concat(leading, run.Text);
                    }
                }
                if (current != null)
                {
                    text.Append(current.Text);
                    // Gap text is measured from the previous run's right edge to this run, and its
                    // length is counted in addedLength.
                    string gap = run.WrapText(current.X + current.Frame.Width, limit, ref position);
                    addedLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    // A matching run keeps accumulating; the builder is cleared only when a group
                    // is emitted.
                    if (!run.MatchesObject(current))
                    {
                        current.Text = text.ToString();
                        current.Index = current.Index + addedLength;
                        text.Length = 0;
                        addedLength = 0;
                        if (current.Superscript != SuperscriptStateEnum.Regular)
                        {
                            current.Descent = run.Descent;
                        }
                        result.Add(current);
                    }
                }
            }
            // After a block, run is null, so current becomes null and the next iteration starts
            // fresh.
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
        // A non-empty builder means the final group was never emitted. Its collected text and the
        // trailing gap are placed before the last run's own text.
        if (text.Length != 0 && previous != null)
        {
            string tail = previous.WrapText(current.X + current.Size.Width, limit, ref position);
            // When the tail gap equals a fixed string from PdfNamedAction.b, addedLength grows by
            // one more before Index is shifted.
            if (tail == PdfNamedAction.b("", 10))
            {
                addedLength++;
            }
            current.Index = current.Index + addedLength;
            current.Text = string.Concat(text.ToString(), tail, current.Text);
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Collects the text runs and block elements of the group, sorted by position.
    /// </summary>
    private ArrayList GetRuns(bool flag)
    {
        ArrayList result = new ArrayList();
        if (superscriptFlag)
        {
            foreach (ElementHolder holder in superscriptItems)
            {
                TextElement textElement = holder.GetElement() as TextElement;
                if (textElement != null)
                {
                    result.Add(new TextRun(textElement, flag, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (subscriptFlag)
        {
            foreach (ElementHolder holder in subscriptItems)
            {
                TextElement textElement = holder.GetElement() as TextElement;
                if (textElement != null)
                {
                    result.Add(new TextRun(textElement, flag, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementHolder holder in this)
        {
            TextElement textElement = holder.GetElement() as TextElement;
            if (textElement != null)
            {
                result.Add(new TextRun(textElement, flag, SuperscriptStateEnum.Regular));
            }
            else
            {
                BlockElement block = holder.GetElement() as BlockElement;
                if (block != null)
                {
                    result.Add(block);
                }
            }
        }
        result.Sort(positionComparer);
        return result;
    }

    /// <summary>
    /// Holds only the subscript holders followed by the superscript holders; main items are not
    /// included.
    /// </summary>
    internal ElementSequence2 FlatElements
    {
        get
        {
            ElementSequence2 result = new ElementSequence2();
            if (subscriptFlag)
            {
                foreach (ElementHolder holder in subscriptItems)
                {
                    result.Add(holder);
                }
            }
            if (superscriptFlag)
            {
                foreach (ElementHolder holder in superscriptItems)
                {
                    result.Add(holder);
                }
            }
            return result;
        }
    }

    internal override string Text
    {
        get
        {
            // Without side groups, the base text is returned unchanged. Otherwise all three groups
            // are merged by position, and a fixed string from PdfNamedAction.b is appended.
            if (!(subscriptFlag | superscriptFlag))
            {
                return base.Text;
            }
            ArrayList items = new ArrayList();
            for (int i = 0; i < LeafCount; i++)
            {
                items.Add(base.GetItem(i));
            }
            if (subscriptFlag)
            {
                for (int i = 0; i < subscriptItems.LeafCount; i++)
                {
                    items.Add(subscriptItems.GetItem(i));
                }
            }
            if (superscriptFlag)
            {
                for (int i = 0; i < superscriptItems.LeafCount; i++)
                {
                    items.Add(superscriptItems.GetItem(i));
                }
            }
            ElementUtil.SortByPosition(items);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                builder.Append(((ElementBase3)items[i]).Text);
            }
            builder.Append(PdfNamedAction.b("", 0));
            return builder.ToString();
        }
    }

    internal RectangleF Extent
    {
        get
        {
            // Returns the base Bounds property, not the widened rectangle that Bounds2 returns.
            return Bounds;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // Computed once and reused until an Add resets it to Undefined.
            if (currentStyle == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return currentStyle;
        }
    }

    internal override PointF Location
    {
        get
        {
            // The location comes from the main items if there are any, then from the first
            // subscript, then from the first superscript. With none of these it throws.
            if (LeafCount != 0)
            {
                return base.Location;
            }
            if (subscriptFlag)
            {
                return subscriptItems.GetItem(0).Location;
            }
            if (superscriptFlag)
            {
                return superscriptItems.GetItem(0).Location;
            }
            throw new InvalidOperationException(PdfNamedAction.b("", 1));
        }
        set
        {
            // The offset is taken from the main items' location and applied to all three groups.
            // The cached rectangle is shifted by the same amount, so no recalculation is needed.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);
            if (subscriptFlag)
            {
                subscriptItems.Offset(offset);
            }
            if (superscriptFlag)
            {
                superscriptItems.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasSubscripts
    {
        get
        {
            return subscriptFlag;
        }
    }

    internal bool HasSuperscripts
    {
        get
        {
            return superscriptFlag;
        }
    }
}
