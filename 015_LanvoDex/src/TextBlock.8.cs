/*
 * Groups layout elements into a text block that holds a main run of elements plus optional
 * superscript and subscript lists, and turns them into text. Constructors and TryMerge fill the
 * main list, while AddPrimary and AddSecondary fill the superscript and subscript lists. Each
 * successful change refreshes the cached bounds that Bounds and Render read. The style field is a
 * lazy cache: constructors and successful merges reset it to Undefined, and the Style getter
 * recomputes it from the main items' character counts. BuildLines and Text both gather the main
 * and script elements, sort them by position and join their text; BuildLines also joins runs of
 * adjacent fragments with computed gaps and padding.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TextBlock : ElementList
{
    /// <summary>
    /// Copies every item of source in order and recalculates bounds after each add, so an empty
    /// source leaves the bounds as the base constructor set them.
    /// </summary>
    internal TextBlock(ElementList source)
    {
        for (int i = 0; i < source.GetCount(); i++)
        {
            ((ElementContainer)this).Add(source.GetItem(i));
            RecalculateBounds();
        }
        // Undefined marks the style cache as stale, so the first Style read runs ComputeStyle;
        // every constructor and every successful TryMerge ends this way.
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Moves each cell's element into the block and detaches the cell from the sequence,
    /// recalculating bounds after each move.
    /// </summary>
    internal TextBlock(ElementSequence sequence)
    {
        foreach (LayoutCell cell in sequence)
        {
            ((ElementContainer)this).Add(cell.GetElement());
            cell.Detach();
            RecalculateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements, so bounds are calculated once afterwards rather
    /// than per item.
    /// </summary>
    internal TextBlock(System.Collections.ArrayList elements) : base(elements)
    {
        RecalculateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(TextElement element) : base((LayoutElement)element)
    {
        RecalculateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main content and a frame around the whole block, then each script list that is
    /// present with a frame in its own pen, subscripts before superscripts.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawFrame(context, Bounds, RenderHelper.BlockPen);
        if (hasSubscript)
        {
            ((LayoutElement)subscripts).Render(context);
            RenderHelper.DrawFrame(context, subscripts.Bounds, RenderHelper.SubscriptPen);
        }
        if (hasSuperscript)
        {
            ((LayoutElement)superscripts).Render(context);
            RenderHelper.DrawFrame(context, superscripts.Bounds, RenderHelper.SuperscriptPen);
        }
    }

    /// <summary>
    /// Absorbs element into this block and reports whether its type was accepted. TextElement and
    /// InlineObject go to the base merge, whose result is ignored, so these always report true.
    /// TextBlock is tested before ElementList because a TextBlock is also an ElementList and its
    /// script lists need to be carried over.
    /// </summary>
    internal override bool TryMerge(LayoutElement element)
    {
        bool merged = true;
        if (element is TextElement || element is InlineObject)
        {
            base.TryMerge(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block != null)
            {
                for (int i = 0; i < block.GetCount(); i++)
                {
                    ((ElementContainer)this).Add(block.GetItem(i));
                }
                // Script items keep their role: subscripts go through AddSecondary and
                // superscripts through AddPrimary. Each of these throws InvalidOperationException
                // for an item that is neither a TextElement nor a TextBlock.
                if (block.hasSubscript)
                {
                    for (int j = 0; j < block.subscripts.GetCount(); j++)
                    {
                        AddSecondary(block.subscripts.GetItem(j));
                    }
                }
                if (block.hasSuperscript)
                {
                    for (int k = 0; k < block.superscripts.GetCount(); k++)
                    {
                        AddPrimary(block.superscripts.GetItem(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (LayoutCell cell in list)
                    {
                        ((ElementContainer)this).Add(cell.GetElement());
                    }
                }
                else
                {
                    ElementColumn column = element as ElementColumn;
                    if (column != null)
                    {
                        foreach (LayoutCell cell in column)
                        {
                            ((ElementContainer)this).Add(cell.GetElement());
                        }
                    }
                    else
                    {
                        // Unsupported types leave the block untouched, because bounds and the
                        // style cache are refreshed only when something was merged.
                        merged = false;
                    }
                }
            }
        }
        if (merged)
        {
            RecalculateBounds();
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// Appends to the superscript list, creating it on first use. A TextBlock is flattened: its
    /// main items, subscripts and superscripts all become superscripts here, in that order, so
    /// nested script levels are not kept. Style is not reset because ComputeStyle counts only main
    /// items.
    /// </summary>
    internal void AddPrimary(LayoutElement element)
    {
        hasSuperscript = true;
        if (superscripts == null)
        {
            superscripts = new ElementList();
        }
        if (element is TextElement)
        {
            ((ElementContainer)superscripts).Add(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block == null)
            {
                // Only TextElement and TextBlock are accepted; on this throw, hasSuperscript and a
                // possibly empty list have already been set.
                throw new InvalidOperationException();
            }
            for (int i = 0; i < block.GetCount(); i++)
            {
                ((ElementContainer)superscripts).Add(block.GetItem(i));
            }
            if (block.hasSubscript)
            {
                for (int j = 0; j < block.subscripts.GetCount(); j++)
                {
                    ((ElementContainer)superscripts).Add(block.subscripts.GetItem(j));
                }
            }
            if (block.hasSuperscript)
            {
                for (int k = 0; k < block.superscripts.GetCount(); k++)
                {
                    ((ElementContainer)superscripts).Add(block.superscripts.GetItem(k));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Mirrors AddPrimary for the subscript list with the same flattening, so a nested block's
    /// superscripts end up as subscripts here.
    /// </summary>
    internal void AddSecondary(LayoutElement element)
    {
        hasSubscript = true;
        if (subscripts == null)
        {
            subscripts = new ElementList();
        }
        if (element is TextElement)
        {
            ((ElementContainer)subscripts).Add(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block == null)
            {
                throw new InvalidOperationException();
            }
            for (int i = 0; i < block.GetCount(); i++)
            {
                ((ElementContainer)subscripts).Add(block.GetItem(i));
            }
            if (block.hasSubscript)
            {
                for (int j = 0; j < block.subscripts.GetCount(); j++)
                {
                    ((ElementContainer)subscripts).Add(block.subscripts.GetItem(j));
                }
            }
            if (block.hasSuperscript)
            {
                for (int k = 0; k < block.superscripts.GetCount(); k++)
                {
                    ((ElementContainer)subscripts).Add(block.superscripts.GetItem(k));
                }
            }
        }
        RecalculateBounds();
    }

    /// <summary>
    /// Derives the block's dominant style from the character counts of the main items only. shares
    /// holds the counts for Regular, Bold and Italic, and each is then divided by total; a flag is
    /// kept when its fraction exceeds threshold (0.7). Example: a bold 'Hello' (5 chars) and a
    /// regular 'ab' (2 chars) give Bold 5/7 ≈ 0.71, so Bold is set and Regular (0.29) is not. An
    /// item with several flags counts toward each, so more than one flag can pass.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < GetCount(); i++)
        {
            LayoutElement item = base.GetItem(i);
            if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += item.Text.Length;
            }
            if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += item.Text.Length;
            }
            if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += item.Text.Length;
            }
            total += item.Text.Length;
        }
        // If every item's text is empty, total is zero and each 0/0 float division yields NaN. No
        // comparison below then succeeds, and the style becomes Mixed.
        for (int j = 0; j < 3; j++)
        {
            shares[j] /= total;
        }
        bool found = false;
        for (int k = 0; k < 3; k++)
        {
            if (shares[k] > threshold)
            {
                switch (k)
                {
                    case 0:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // When no flag passes the threshold, Mixed replaces whatever bits style held.
        if (!found)
        {
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle, which RecalculateBounds keeps current and the Position setter
    /// shifts; it is not recomputed on read.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Turns the block into a list of output items: text fragments whose text has been joined with
    /// their gaps, with inline objects kept as separate entries between them. Items are walked in
    /// comparer order. Runs of fragments that Continues links are accumulated in buffer, while
    /// added counts the gap characters to add to the fragment's length. carry is threaded through
    /// every BuildGap call, so its state passes from one gap to the next.
    /// </summary>
    internal System.Collections.ArrayList BuildLines(bool useFontInfo, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float spaceWidth)
    {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        if (IsEmpty())
        {
            return lines;
        }
        System.Collections.ArrayList items = CollectItems(useFontInfo);
        // The capacity is only an initial size hint; the builder grows as text is appended.
        System.Text.StringBuilder buffer = new System.Text.StringBuilder(GetCount());
        TextFragment current = null;
        TextFragment previous = null;
        int added = 0;
        float carry = 0f;
        for (int i = 0; i < items.Count; i++)
        {
            TextFragment fragment = items[i] as TextFragment;
            if (fragment == null)
            {
                InlineObject inline = items[i] as InlineObject;
                if (inline != null)
                {
                    // An inline object ends the current run, so the pending fragment is flushed
                    // with its accumulated text before the inline object is added, and output
                    // keeps the sorted order.
                    if (current != null)
                    {
                        buffer.Append(current.GetText());
                        // In Default mode, the distance from the fragment's right edge to the
                        // inline object's right edge is filled with spaces measured in the
                        // fragment's character width. The ratio must exceed 0.6 to add any spaces;
                        // the count is its floor, plus one when the fraction exceeds 0.6. Example:
                        // a ratio of 3.7 gives 4 spaces, 3.5 gives 3 and 0.5 gives none.
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Default)
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = inline.Bounds.Right - current.GetBounds().Right;
                            double ratio = distance / current.GetCharWidth();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaces = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < spaces; k++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            buffer.Append(padding.ToString());
                        }
                        current.SetText(buffer.ToString());
                        current.SetLength(current.GetLength() + added);
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetReference(fragment.GetReference());
                        }
                        lines.Add(current);
                    }
                    previous = null;
                    current = null;
                    lines.Add(inline);
                    // Clearing buffer and added starts a fresh run after the inline object.
                    buffer.Length = 0;
                    added = 0;
                }
            }
            else
            {
                // Only the very first item gets a leading gap measured from startX, and that gap
                // is prepended directly to its text.
                if (i == 0)
                {
                    string leading = fragment.BuildGap(startX, spaceWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        fragment.SetText(leading + fragment.GetText());
                    }
                }
                // The previous fragment's text and the gap from its right edge (left plus width)
                // to this fragment are added to the run. If this fragment does not continue the
                // previous one, the run is written into the previous fragment, so that text ends
                // with the gap, and the run is reset.
                if (current != null)
                {
                    buffer.Append(current.GetText());
                    string gap = fragment.BuildGap(current.GetLeft() + current.GetSize().Width, spaceWidth, ref carry);
                    added += gap.Length;
                    if (gap.Length > 0)
                    {
                        buffer.Append(gap);
                    }
                    if (!fragment.Continues(current))
                    {
                        current.SetText(buffer.ToString());
                        current.SetLength(current.GetLength() + added);
                        buffer.Length = 0;
                        added = 0;
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetReference(fragment.GetReference());
                        }
                        lines.Add(current);
                    }
                }
            }
            // current moves on to each item in turn; an inline object sets current to null, so the
            // next fragment starts without a predecessor.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }
        // The last fragment is still pending after the loop. When a run is open, its accumulated
        // text and a gap computed by previous are prefixed to it, and an empty gap still adds one
        // to the length.
        if (current != null)
        {
            if (buffer.Length != 0 && previous != null)
            {
                string gap = previous.BuildGap(current.GetLeft() + current.GetSize().Width, spaceWidth, ref carry);
                if (gap == "")
                {
                    added++;
                }
                current.SetLength(current.GetLength() + added);
                current.SetText(buffer.ToString() + gap + current.GetText());
            }
            lines.Add(current);
        }
        return lines;
    }

    /// <summary>
    /// Wraps script and main text elements as TextFragment objects tagged with their script state,
    /// and takes inline objects from the main list only; non-text entries of the script lists are
    /// dropped. ArrayList.Sort is not stable, so the order of these passes does not decide the
    /// order of items the comparer ranks equal.
    /// </summary>
    private System.Collections.ArrayList CollectItems(bool useFontInfo)
    {
        System.Collections.ArrayList items = new System.Collections.ArrayList();
        if (hasSuperscript)
        {
            foreach (LayoutCell cell in superscripts)
            {
                TextElement text = cell.GetElement() as TextElement;
                if (text != null)
                {
                    items.Add(new TextFragment(text, useFontInfo, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscript)
        {
            foreach (LayoutCell cell in subscripts)
            {
                TextElement text = cell.GetElement() as TextElement;
                if (text != null)
                {
                    items.Add(new TextFragment(text, useFontInfo, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (LayoutCell cell in this)
        {
            TextElement text = cell.GetElement() as TextElement;
            if (text != null)
            {
                items.Add(new TextFragment(text, useFontInfo, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                InlineObject inline = cell.GetElement() as InlineObject;
                if (inline != null)
                {
                    items.Add(inline);
                }
            }
        }
        items.Sort(comparer);
        return items;
    }

    /// <summary>
    /// Builds a sequence from the subscript cells followed by the superscript cells; the main items
    /// are not included.
    /// </summary>
    internal ElementSequence Flattened
    {
        get
        {
            ElementSequence sequence = new ElementSequence();
            if (hasSubscript)
            {
                foreach (LayoutCell cell in subscripts)
                {
                    sequence.Add(cell);
                }
            }
            if (hasSuperscript)
            {
                foreach (LayoutCell cell in superscripts)
                {
                    sequence.Add(cell);
                }
            }
            return sequence;
        }
    }

    /// <summary>
    /// Without scripts, the base text is used as is. With scripts, the main, subscript and
    /// superscript elements are merged, sorted by position with ElementHelper, concatenated without
    /// separators and ended with a newline.
    /// </summary>
    internal override string Text
    {
        get
        {
            string result;
            if (!hasSubscript && !hasSuperscript)
            {
                result = base.Text;
            }
            else
            {
                ArrayList elements = new ArrayList();
                for (int i = 0; i < GetCount(); i++)
                {
                    elements.Add(base.GetItem(i));
                }
                if (hasSubscript)
                {
                    for (int j = 0; j < subscripts.GetCount(); j++)
                    {
                        elements.Add(subscripts.GetItem(j));
                    }
                }
                if (hasSuperscript)
                {
                    for (int k = 0; k < superscripts.GetCount(); k++)
                    {
                        elements.Add(superscripts.GetItem(k));
                    }
                }
                ElementHelper.SortByPosition(elements);
                StringBuilder stringBuilder = new StringBuilder();
                for (int l = 0; l < elements.Count; l++)
                {
                    stringBuilder.Append(((LayoutElement)elements[l]).Text);
                }
                stringBuilder.Append(Environment.NewLine);
                result = stringBuilder.ToString();
            }
            return result;
        }
    }

    /// <summary>
    /// Reads the cached style and runs ComputeStyle only while the cache is Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    /// <summary>
    /// Falls back from the main items to the first subscript, then to the first superscript, and
    /// throws InvalidOperationException when the block holds none of them.
    /// </summary>
    internal override PointF Position
    {
        get
        {
            PointF result;
            if (GetCount() != 0)
            {
                result = base.Position;
            }
            else if (hasSubscript)
            {
                result = subscripts.GetItem(0).Position;
            }
            else
            {
                if (!hasSuperscript)
                {
                    throw new InvalidOperationException();
                }
                result = superscripts.GetItem(0).Position;
            }
            return result;
        }
        set
        {
            // The shift is taken from the main items' position, not from the getter's fallback,
            // and is applied to the main items, both script lists and the cached bounds. Example:
            // a base position of (10, 20) set to (15, 18) shifts everything by (5, -2).
            PointF offset = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
            Offset(offset);
            if (hasSubscript)
            {
                subscripts.Offset(offset);
            }
            if (hasSuperscript)
            {
                superscripts.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    /// <summary>
    /// Reports the subscript flag, which AddSecondary sets.
    /// </summary>
    internal bool SecondaryPresent
    {
        get
        {
            return hasSubscript;
        }
    }

    /// <summary>
    /// Reports the superscript flag, which AddPrimary sets.
    /// </summary>
    internal bool PrimaryPresent
    {
        get
        {
            return hasSuperscript;
        }
    }

    /// <summary>
    /// threshold is the share ComputeStyle requires before it sets a style flag; comparer orders
    /// the items that CollectItems builds.
    /// </summary>
    static TextBlock()
    {
        threshold = 0.7f;
        comparer = TextFragment.CreateComparer();
    }
}
