/*
 * Groups text elements into one run that keeps a main list plus two side lists: acba, which is
 * filled by AddBaseItem and tagged Superscript when lines are built, and acbb, which is filled by
 * AddScriptItem and tagged Subscript. Constructors and additions flatten nested runs, lists and
 * layouts into these lists. UpdateBounds then rebuilds the combined rectangle, and the cached
 * style is cleared so that Style recomputes it from character counts when next read. BuildLines
 * sorts every paragraph and text element from all three lists and joins neighbouring spans into
 * strings padded with spaces. Rendering, Text, Origin and Children each walk the main list and
 * whichever side lists are flagged.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Text;

internal partial class MixedStyleRun : ItemList
{

    /// <summary>
    /// Copies source one item at a time through the IItemSink add path and recomputes the bounds
    /// after each item, so acbc stays current; the style cache is cleared last so the first Style
    /// read recomputes it.
    /// </summary>
    internal MixedStyleRun(ItemList source)
    {
        var index = 0;
        while (index < source.qfo())
        {
            ((IItemSink)this).__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c(index));
            UpdateBounds();
            index++;
        }
        acbd = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Same as the list constructor, but for a sequence: each wrapper's element is added, then
    /// jga() is called on that wrapper before the bounds are refreshed.
    /// </summary>
    internal MixedStyleRun(ItemSequence sequence)
    {
        foreach (ItemWrapper s in sequence)
        {
            ((IItemSink)this).__n5feceb66ffc86f38d952786c(s.jge());
            s.jga();
            UpdateBounds();
        } acbd = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// The base constructor fills the main list, so UpdateBounds must run afterwards to set acbc,
    /// the rectangle that Bounds returns.
    /// </summary>
    internal MixedStyleRun(ArrayList items) : base(items)
    {
        UpdateBounds();
        acbd = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    internal MixedStyleRun(ParagraphElement paragraph): base(paragraph)
    {
        UpdateBounds();
        acbd = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Main content is drawn by the base first, then the run's whole rectangle is painted; each
    /// side list is drawn and has its own bounds painted only when its flag is set, and each
    /// painted rectangle uses a different PaintHelper value.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(RenderContext context)
    {
        base.__n5feceb66ffc86f38d952786c(context);
        PaintHelper.aavx(context, Bounds, PaintHelper.aavr);
        if (acaz)
        {
            acbb.__n5feceb66ffc86f38d952786c(context);
            PaintHelper.aavx(context, acbb.Bounds, PaintHelper.aavs);
        }
        if (acay)
        {
            acba.__n5feceb66ffc86f38d952786c(context);
            PaintHelper.aavx(context, acba.Bounds, PaintHelper.aavt);
        }
    }

    /// <summary>
    /// Routes an element by its type and reports whether it was taken; an unsupported type returns
    /// false and leaves the bounds and the style cache untouched.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c(ElementBase element)
    {
        bool added = true;

        if (element is ParagraphElement || element is TextElement2)
        {
            base.__n5feceb66ffc86f38d952786c(element);
        }
        else
        {
            // Nested runs are flattened: their main items join this main list, while their acbb
            // and acba entries go through AddScriptItem and AddBaseItem so they stay in the
            // matching side lists. Those methods throw InvalidOperationException for any entry
            // that is neither a ParagraphElement nor a MixedStyleRun.
            MixedStyleRun run = element as MixedStyleRun;
            if (run != null)
            {
                for (int i = 0; i < run.qfo(); i++)
                {
                    ((IItemSink)this).__n5feceb66ffc86f38d952786c(run.__n5feceb66ffc86f38d952786c(i));
                }
                if (run.acaz)
                {
                    for (int j = 0; j < run.acbb.qfo(); j++)
                    {
                        AddScriptItem(run.acbb.__n5feceb66ffc86f38d952786c(j));
                    }
                }
                if (run.acay)
                {
                    for (int k = 0; k < run.acba.qfo(); k++)
                    {
                        AddBaseItem(run.acba.__n5feceb66ffc86f38d952786c(k));
                    }
                }
            }
            else
            {
                // A plain ItemList and a TextLineLayout are both unpacked one wrapped element at a
                // time through the IItemSink add path.
                ItemList list = element as ItemList;
                if (list != null)
                {
                    foreach (ItemWrapper wrapper in list)
                    {
                        ((IItemSink)this).__n5feceb66ffc86f38d952786c(wrapper.jge());
                    }
                }
                else
                {
                    TextLineLayout layout = element as TextLineLayout;
                    if (layout != null)
                    {
                        foreach (ItemWrapper wrapper in layout)
                        {
                            ((IItemSink)this).__n5feceb66ffc86f38d952786c(wrapper.jge());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }

        // Only a successful add recomputes the bounds and resets the style cache, so that the next
        // Style read reflects the new content.
        if (added)
        {
            UpdateBounds();
            acbd = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds to acba, the list that CollectLines tags Superscript and that UpdateBounds lets stretch
    /// the bounds upward. A paragraph is stored as it is. A run is flattened completely, so its
    /// main, acbb and acba items all land in acba. Any other type throws InvalidOperationException,
    /// but only after the flag has been set and the list created. This method does not reset the
    /// cached style.
    /// </summary>
    internal void AddBaseItem(ElementBase element)
    {
        int i;
        MixedStyleRun run;
        int j;
        int k;

        acay = true;
        if (acba == null)
        {
            acba = new ItemList();
        }
        if (element is ParagraphElement)
        {
            ((IItemSink)acba).__n5feceb66ffc86f38d952786c(element);
           
        }
        else if (element is MixedStyleRun)
        {
            run = element as MixedStyleRun;
            for (i = 0; i < run.qfo(); i++)
            {
                ((IItemSink)acba).__n5feceb66ffc86f38d952786c(run.__n5feceb66ffc86f38d952786c(i));
            }
            if (run.acaz)
            {
                for (j = 0; j < run.acbb.qfo(); j++)
                {
                    ((IItemSink)acba).__n5feceb66ffc86f38d952786c(run.acbb.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (run.acay)
            {
                for (k = 0; k < run.acba.qfo(); k++)
                {
                    ((IItemSink)acba).__n5feceb66ffc86f38d952786c(run.acba.__n5feceb66ffc86f38d952786c(k));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException();
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddBaseItem for acbb, the list that CollectLines tags Subscript and that
    /// UpdateBounds lets stretch the bounds downward; every item of a nested run, from any of its
    /// lists, lands in acbb.
    /// </summary>
    internal void AddScriptItem(ElementBase element)
    {
        int i;
        MixedStyleRun run;
        int j;
        int k;

        acaz = true;
        if (acbb == null)
        {
            acbb = new ItemList();
        }
        if (element is ParagraphElement)
        {
            ((IItemSink)acbb).__n5feceb66ffc86f38d952786c(element);
           
        }
        else if (element is MixedStyleRun)
        {
            run = element as MixedStyleRun;
            for (i = 0; i < run.qfo(); i++)
            {
                ((IItemSink)acbb).__n5feceb66ffc86f38d952786c(run.__n5feceb66ffc86f38d952786c(i));
            }
            if (run.acaz)
            {
                for (j = 0; j < run.acbb.qfo(); j++)
                {
                    ((IItemSink)acbb).__n5feceb66ffc86f38d952786c(run.acbb.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (run.acay)
            {
                for (k = 0; k < run.acba.qfo(); k++)
                {
                    ((IItemSink)acbb).__n5feceb66ffc86f38d952786c(run.acba.__n5feceb66ffc86f38d952786c(k));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException();
        }
        UpdateBounds();
    }

    /// <summary>
    /// Rebuilds acbc from scratch each time: it starts from the rectangle returned by hec.afmi()
    /// and then widens it to cover the side lists. The main list contributes only through that
    /// starting rectangle.
    /// </summary>
    private void UpdateBounds()
    {
        int i, j;
        System.Drawing.RectangleF item;

        base.__n6f4b6612125fb3a0daecd279();
        acbc = hec.afmi();
        if (acay)
        {
            for (i = 0; i < acba.qfo(); i++)
            {
                item = acba.__n5feceb66ffc86f38d952786c(i).Bounds;
                // Items in acba can only raise the top. For example, bounds with top 10 and height
                // 20 (bottom 30) and an item with top 4 give height 26 and Y 4, so the bottom
                // stays at 30.
                if (acbc.Top > item.Top)
                {
                    acbc.Height += acbc.Top - item.Top;
                    acbc.Y = item.Y;
                }
                // Growing to the left keeps the right edge fixed: left 10 and width 50 with an
                // item at left 6 give width 54 and X 6, so the right edge stays at 60.
                if (acbc.Left > item.Left)
                {
                    acbc.Width += acbc.Left - item.Left;
                    acbc.X = item.X;
                }
                if (acbc.Right < item.Right)
                {
                    acbc.Width += item.Right - acbc.Right;
                }
            }
        }
        // Items in acbb can only lower the bottom and never move the top: with bottom 30 and an
        // item bottom of 35, the height grows by 5.
        if (acaz)
        {
            for (j = 0; j < acbb.qfo(); j++)
            {
                item = acbb.__n5feceb66ffc86f38d952786c(j).Bounds;
                if (acbc.Bottom < item.Bottom)
                {
                    acbc.Height += item.Bottom - acbc.Bottom;
                }
                if (acbc.Left > item.Left)
                {
                    acbc.Width += acbc.Left - item.Left;
                    acbc.X = item.X;
                }
                if (acbc.Right < item.Right)
                {
                    acbc.Width += item.Right - acbc.Right;
                }
            }
        }
    }

    /// <summary>
    /// Derives the run's style from the main list only. For each of Regular, Bold and Italic it
    /// takes the share of characters whose item carries that flag, and it sets the flag only when
    /// the share exceeds acbe (0.7). For example, items "abc" (Bold) and "abcdefg" (Regular and
    /// Bold) give Regular 7/10 = 0.7, which is not above the threshold, and Bold 10/10, so the
    /// result is Bold.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int total = 0;
        bool matched;
        int i, j;

        for (i = 0; i < qfo(); i++)
        {
            var item = base.__n5feceb66ffc86f38d952786c(i);
            if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += item.Text.Length;
            }
            if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += item.Text.Length;
            }
            total += item.Text.Length;
        }
        // When the total length is zero, each 0/0 float division gives NaN. NaN fails the
        // comparison below, so a run with no text ends up Mixed.
        for (j = 0; j < 3; j++)
        {
            array[j] /= total;
        }
        matched = false;
        for (j = 0; j < 3; j++)
        {
            if (!(array[j] > acbe))
            {
                continue;
            }
            switch (j)
            {
                case 0:
                    acbd |= FontStyle.Regular;
                    matched = true;
                    break;
                case 1:
                    acbd |= FontStyle.Bold;
                    matched = true;
                    break;
                case 2:
                    acbd |= FontStyle.Italic;
                    matched = true;
                    break;
            }
        }
        // If no flag passed the threshold, the result is Mixed rather than a combination of flags.
        if (!matched)
        {
            acbd = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the rectangle kept by UpdateBounds, which also covers both side lists; the Origin
    /// setter shifts it in place.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds => acbc;

    /// <summary>
    /// Returns an empty list when her() is true. Otherwise it walks the sorted entries from
    /// CollectLines and gathers the text of neighbouring spans in sb until span.lov(current)
    /// returns false. At that point the gathered string is written into the pending span, which is
    /// added to the result. TextElement2 entries end any pending span and are added unchanged.
    /// carry is passed by reference through every gap call.
    /// </summary>
    internal ArrayList BuildLines(bool option, RecognitionMode mode, float startX, float tolerance)
    {
        ArrayList result;
        ArrayList lines;
        StringBuilder sb;
        LineSpan current, previous, span;
        TextElement2 text;
        int extra, index;
        float carry;

        result = new ArrayList();
        if (her())
        {
            return result;
        }
        lines = CollectLines(option);
        sb = new StringBuilder(qfo());
        current = null;
        previous = null;
        extra = 0;
        carry = 0f;
        for (index = 0; index < lines.Count; index++)
        {
            span = lines[index] as LineSpan;
            if (span != null)
            {
                // Only the first sorted entry gets a lead string, computed from startX, which is
                // placed in front of its own text.
                if (index == 0)
                {
                    string lead = span.lov(startX, tolerance, ref carry);
                    if (lead.Length > 0)
                    {
                        span.lov(string.Concat(lead, span.loy()));
                    }
                }
                if (current != null)
                {
                    sb.Append(current.loy());
                    // The gap is measured from the end of the pending span, loz() plus
                    // lpg().Width. Its length is tallied in extra, which is later added to the
                    // span's lox() value.
                    string gap = span.lov(current.loz() + current.lpg().Width, tolerance, ref carry);
                    extra += gap.Length;
                    if (gap.Length > 0)
                    {
                        sb.Append(gap);
                    }
                    // When span.lov(current) is false, the pending span is finished and sb and
                    // extra restart. When it is true, sb keeps growing and the next span inherits
                    // the joined text.
                    if (!span.lov((object)current))
                    {
                        current.lov(sb.ToString());
                        current.lov(current.lox() + extra);
                        sb.Length = 0;
                        extra = 0;
                        if (current.lpa() != SuperscriptStateEnum.Regular)
                        {
                            current.lov(span.low());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                text = lines[index] as TextElement2;
                if (text != null)
                {
                    if (current != null)
                    {
                        sb.Append(current.loy());
                        // Padding is added only in the default mode. A distance of 25 with
                        // character width 10 gives ratio 2.5, so 2 spaces. A ratio of 2.7 gives
                        // floor 2 plus 1 for the 0.7 remainder, so 3 spaces. A ratio of 0.5 adds
                        // none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = text.Bounds.Right - current.lpe().Right;
                            float charWidth = current.lph();
                            double ratio = distance / charWidth;
                            if (ratio > 0.6f)
                            {
                                int count = (int)Math.Floor(ratio);
                                if (ratio - count > 0.6f)
                                {
                                    count = count + 1;
                                }
                                for (int k = 0; k < count; k++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            sb.Append(padding.ToString());
                        }
                        current.lov(sb.ToString());
                        current.lov(current.lox() + extra);
                        if (current.lpa() != SuperscriptStateEnum.Regular)
                        {
                            current.lov(span.low());
                        }
                        result.Add(current);
                    }
                    // After a text element no span is pending, so the next span starts a fresh
                    // string and is never joined with spans before the text element.
                    previous = null;
                    current = null;
                    result.Add(text);
                    sb.Length = 0;
                    extra = 0;
                }
            }
            // previous keeps the last pending span. current becomes span, which is null right
            // after a TextElement2 entry.
            if (current != null)
            {
                previous = current;
            }
            current = span;
        }
        // No span is pending when there were no entries or the last entry was a text element, so
        // the result is already complete.
        if (current == null)
        {
            return result;
        }
        // Leftover joined text is placed in front of the final span, with the gap measured from
        // previous; here only a gap of exactly one space adds to extra.
        if (sb.Length != 0 && previous != null)
        {
            string gap = previous.lov(current.loz() + current.lpg().Width, tolerance, ref carry);
            if (gap == " ")
            {
                extra++;
            }
            current.lov(current.lox() + extra);
            current.lov(string.Concat(sb.ToString(), gap, current.loy()));
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// acba paragraphs become Superscript spans, acbb paragraphs become Subscript spans and main
    /// paragraphs become Regular spans, while main TextElement2 items are kept as they are; other
    /// element types are left out. The shared comparer acbf sorts the result, so BuildLines does
    /// not depend on insertion order.
    /// </summary>
    private ArrayList CollectLines(bool option)
    {
        ArrayList result = new ArrayList();

        if (acay)
        {
            foreach (ItemWrapper wrapper in acba)
            {
                ParagraphElement paragraph = wrapper.jge() as ParagraphElement;
                if (paragraph != null)
                {
                    result.Add(new LineSpan(paragraph, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (acaz)
        {
            foreach (ItemWrapper wrapper in acbb)
            {
                ParagraphElement paragraph = wrapper.jge() as ParagraphElement;
                if (paragraph != null)
                {
                    result.Add(new LineSpan(paragraph, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ItemWrapper wrapper in this)
        {
            ParagraphElement paragraph = wrapper.jge() as ParagraphElement;
            if (paragraph != null)
            {
                result.Add(new LineSpan(paragraph, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextElement2 text = wrapper.jge() as TextElement2;
                if (text != null)
                {
                    result.Add(text);
                }
            }
        }
        result.Sort(acbf);
        return result;
    }

    /// <summary>
    /// Builds a new sequence holding the acbb wrappers first and then the acba wrappers; items in
    /// the main list are not included.
    /// </summary>
    internal ItemSequence Children
    {
        get
        {
            ItemSequence result = new ItemSequence();
            if (acaz)
            {
                foreach (ItemWrapper element in acbb)
                {
                    result.zac(element);
                }
            }
            if (acay)
            {
                foreach (ItemWrapper element in acba)
                {
                    result.zac(element);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Without side items this defers to base.Text. Otherwise it merges the main, acbb and acba
    /// elements into one list, passes that list through ItemOrdering.wff, joins their texts and
    /// appends a single trailing space.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(acaz | acay))
            {
                return base.Text;
            }
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            for (int i = 0; i < base.qfo(); i++)
            {
                arrayList.Add(base.__n5feceb66ffc86f38d952786c(i));
            }
            if (acaz)
            {
                for (int j = 0; j < acbb.qfo(); j++)
                {
                    arrayList.Add(acbb.__n5feceb66ffc86f38d952786c(j));
                }
            }
            if (acay)
            {
                for (int k = 0; k < acba.qfo(); k++)
                {
                    arrayList.Add(acba.__n5feceb66ffc86f38d952786c(k));
                }
            }
            ItemOrdering.wff(arrayList);
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            for (int j = 0; j < arrayList.Count; j++)
            {
                stringBuilder.Append(((ElementBase)arrayList[j]).Text);
            }
            stringBuilder.Append(" ");
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// The style is computed lazily: Undefined marks the cache as stale, and constructors and
    /// successful element adds set it back to Undefined.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (acbd == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return acbd;
        }
    }

    /// <summary>
    /// Takes the origin of the first item found, checking the main list first, then acbb, then
    /// acba; a run with all lists empty throws InvalidOperationException.
    /// </summary>
    internal override System.Drawing.PointF Origin
    {
        get
        {
            if (qfo() != 0)
            {
                return base.Origin;
            }
            if (acaz)
            {
                return acbb.__n5feceb66ffc86f38d952786c(0).Origin;
            }
            if (acay)
            {
                return acba.__n5feceb66ffc86f38d952786c(0).Origin;
            }
            throw new System.InvalidOperationException();
        }
        // Moves everything by the offset from the current base origin: going from (10,20) to
        // (15,18) gives (5,-2). The offset is applied to the main list, to each flagged side list
        // and to acbc directly, so no bounds recalculation is needed.
        set
        {
            System.Drawing.PointF src = new System.Drawing.PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            qfm(src);
            if (acaz)
            {
                acbb.qfm(src);
            }
            if (acay)
            {
                acba.qfm(src);
            }
            acbc.X += src.X;
            acbc.Y += src.Y;
        }
    }

    /// <summary>
    /// Becomes true once AddScriptItem has run, which guarantees acbb exists.
    /// </summary>
    internal bool HasScriptItems => acaz;

    /// <summary>
    /// Becomes true once AddBaseItem has run, which guarantees acba exists.
    /// </summary>
    internal bool HasBaseItems => acay;

    /// <summary>
    /// Sets the style threshold and the line comparer once; every instance shares them through
    /// ComputeStyle and CollectLines.
    /// </summary>
    static MixedStyleRun()
    {
        acbe = 0.7f;
        acbf = LineSpan.lov();
    }
}
