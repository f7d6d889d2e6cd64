/*
 * Groups page text elements into one block, keeps superscript and subscript elements in two side
 * lists, and keeps a frame rectangle widened to cover those lists. Items arrive through the
 * constructors, TryAddChild, AddSuperscript and AddSubscript, and the frame is recomputed after
 * each change. TryAddChild and the constructors reset the cached font style, so Style recomputes
 * it on its next read. SplitLines sorts the fragments from all three lists and merges neighbouring
 * fragments into line entries, inserting spacing text between them. Any TextRun ends the current
 * merge. Text, Location and Offset also take the side lists into account.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : ElementList
{
    /// <summary>
    /// Used only as the share threshold in ValiedateAttribute: a style is adopted when more than 70
    /// percent of the block's characters carry it.
    /// </summary>
    private static float lineSpacingFactor = 0.7f;
    /// <summary>
    /// Shared by every instance; it must order both TextFragment and TextRun items, because
    /// CollectFragments sorts a list holding both.
    /// </summary>
    private static IComparer fragmentComparer = TextFragment.CreateComparer();

    /// <summary>
    /// The side-list flags are set on the first AddSuperscript or AddSubscript call and are never
    /// cleared. Each lookup of superscripts or subscripts is guarded by them, because both lists
    /// stay null until that call.
    /// </summary>
    private bool hasSuperscript;
    private bool hasSubscript;
    private ElementList superscripts;
    private ElementList subscripts;
    /// <summary>
    /// The block's own frame, returned by Bounds. It starts from RectFactory.Create() in
    /// RecuculatingFrame and is widened to cover the side lists.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means not yet computed; Style computes the value lazily from the main items.
    /// </summary>
    private FontStyle fontStyle;

    internal TextBlock(ElementList items)
    {
        // The frame is recomputed after each item, so for n items it is rebuilt n times.
        for (int i = 0; i < items.Count(); i++)
        {
            ((IElementSink)this).Add(items.GetAt(i));
            RecuculatingFrame();
        }
        this.fontStyle = FontStyle.Undefined;
    }
    internal TextBlock(ElementSequence lines)
    {
        foreach (IPdfItem line in lines)
        {
            ((IElementSink)this).Add(line.GetElement());
            RecuculatingFrame();
        }
        this.fontStyle = FontStyle.Undefined;
    }
    internal TextBlock(ArrayList group)
        : base(group)
    {
        RecuculatingFrame();
        this.fontStyle = FontStyle.Undefined;
    }
    internal TextBlock(TextSpan span)
        : base(span)
    {
        RecuculatingFrame();
        this.fontStyle = FontStyle.Undefined;
    }
    internal override void Render(RenderCanvas canvas)
    {
        base.Render(canvas);
        ElementRenderer.DrawFrame(canvas, Bounds, ElementRenderer.BlockColor);
        if (hasSubscript)
        {
            subscripts.Render(canvas);
            ElementRenderer.DrawFrame(canvas, subscripts.Bounds, ElementRenderer.SubscriptColor);
        }
        if (hasSuperscript)
        {
            superscripts.Render(canvas);
            ElementRenderer.DrawFrame(canvas, superscripts.Bounds, ElementRenderer.SuperscriptColor);
        }
    }

    /// <summary>
    /// Returns false and leaves the block unchanged for an unsupported child. Every accepted child
    /// triggers a frame rebuild and clears the cached style.
    /// </summary>
    internal override bool TryAddChild(Element child)
    {
        bool flag = true;
        if (child is TextSpan || child is TextRun)
        {
            // The result of the base call is ignored; a TextSpan or TextRun always makes this
            // method return true.
            base.TryAddChild(child);
        }
        else if (child is TextBlock)
        {
            // This branch must stay ahead of the ElementList branch. A TextBlock is itself an
            // ElementList, so swapping them would drop its superscripts and subscripts. Its main
            // items join this block's main list, and its side lists are routed through
            // AddSubscript and AddSuperscript, which each rebuild the frame per item.
            TextBlock other = child as TextBlock;
            for (int i = 0; i < other.Count(); i++)
            {
                ((IElementSink)this).Add(other.GetAt(i));
            }
            if (other.hasSubscript)
            {
                for (int i = 0; i < other.subscripts.Count(); i++)
                {
                    AddSubscript(other.subscripts.GetAt(i));
                }
            }
            if (other.hasSuperscript)
            {
                for (int i = 0; i < other.superscripts.Count(); i++)
                {
                    AddSuperscript(other.superscripts.GetAt(i));
                }
            }
        }
        else if (child is ElementList)
        {
            foreach (IPdfItem item in (ElementList)child)
            {
                ((IElementSink)this).Add(item.GetElement());
            }
        }
        else if (child is ElementGroup)
        {
            foreach (IPdfItem item in (ElementGroup)child)
            {
                ((IElementSink)this).Add(item.GetElement());
            }
        }
        else
        {
            flag = false;
        }
        if (flag)
        {
            RecuculatingFrame();
            this.fontStyle = FontStyle.Undefined;
        }
        return flag;
    }
    /// <summary>
    /// Accepts a TextSpan as is. A TextBlock is flattened: its main, subscript and superscript
    /// items all land in this block's superscript list. Any other type throws.
    /// </summary>
    internal void AddSuperscript(Element child)
    {
        hasSuperscript = true;
        if (superscripts == null)
        {
            superscripts = new ElementList();
        }
        if (child is TextSpan)
        {
            ((IElementSink)superscripts).Add(child);
        }
        else
        {
            if (!(child is TextBlock))
            {
                throw new InvalidOperationException("");
            }
            TextBlock other = (TextBlock)child;
            for (int i = 0; i < other.Count(); i++)
            {
                ((IElementSink)superscripts).Add(other.GetAt(i));
            }
            if (other.hasSubscript)
            {
                for (int i = 0; i < other.subscripts.Count(); i++)
                {
                    ((IElementSink)superscripts).Add(other.subscripts.GetAt(i));
                }
            }
            if (other.hasSuperscript)
            {
                for (int i = 0; i < other.superscripts.Count(); i++)
                {
                    ((IElementSink)superscripts).Add(other.superscripts.GetAt(i));
                }
            }
        }
        RecuculatingFrame();
    }
    /// <summary>
    /// Mirrors AddSuperscript for the subscript list. A nested block's main, subscript and
    /// superscript items all become subscripts here.
    /// </summary>
    internal void AddSubscript(Element child)
    {
        hasSubscript = true;
        if (subscripts == null)
        {
            subscripts = new ElementList();
        }
        if (child is TextSpan)
        {
            ((IElementSink)subscripts).Add(child);
        }
        else
        {
            if (!(child is TextBlock))
            {
                throw new InvalidOperationException("");
            }
            TextBlock other = (TextBlock)child;
            for (int i = 0; i < other.Count(); i++)
            {
                ((IElementSink)subscripts).Add(other.GetAt(i));
            }
            if (other.hasSubscript)
            {
                for (int i = 0; i < other.subscripts.Count(); i++)
                {
                    ((IElementSink)subscripts).Add(other.subscripts.GetAt(i));
                }
            }
            if (other.hasSuperscript)
            {
                for (int i = 0; i < other.superscripts.Count(); i++)
                {
                    ((IElementSink)subscripts).Add(other.superscripts.GetAt(i));
                }
            }
        }
        RecuculatingFrame();
    }
    /// <summary>
    /// 重算本段落的外框区域
    /// </summary>
    private void RecuculatingFrame()
    {
        // Superscripts may grow the frame upward, left and right, but never downward. Subscripts
        // may grow it downward, left and right, but never upward. For example, a frame at top 100
        // with height 20 and a superscript whose top is 92 becomes top 92 with height 28, and its
        // bottom stays at 120.
        base.UpdateFrame();
        this.bounds = RectFactory.Create();
        if (hasSuperscript)
        {
            for (int i = 0; i < superscripts.Count(); i++)
            {
                RectangleF frame = superscripts.GetAt(i).Bounds;
                if (this.bounds.Top > frame.Top)
                {
                    this.bounds.Height += this.bounds.Top - frame.Top;
                    this.bounds.Y = frame.Y;
                }
                if (this.bounds.Left > frame.Left)
                {
                    this.bounds.Width += this.bounds.Left - frame.Left;
                    this.bounds.X = frame.X;
                }
                if (this.bounds.Right < frame.Right)
                {
                    this.bounds.Width += frame.Right - this.bounds.Right;
                }
            }
        }
        if (hasSubscript)
        {
            for (int i = 0; i < subscripts.Count(); i++)
            {
                RectangleF frame = subscripts.GetAt(i).Bounds;
                if (this.bounds.Bottom < frame.Bottom)
                {
                    this.bounds.Height += frame.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > frame.Left)
                {
                    this.bounds.Width += this.bounds.Left - frame.Left;
                    this.bounds.X = frame.X;
                }
                if (this.bounds.Right < frame.Right)
                {
                    this.bounds.Width += frame.Right - this.bounds.Right;
                }
            }
        }
    }
    /// <summary>
    /// Counts characters per style flag among the main items only. Each share is divided by the
    /// total length, and every flag whose share exceeds lineSpacingFactor is OR-ed in. Example: 10
    /// characters with 8 bold and 2 regular gives 0.8 bold, so only Bold is set. An element
    /// carrying several flags counts toward each of them.
    /// </summary>
    private void ValiedateAttribute()
    {
        float[] totalSpace = new float[3];
        int totalLength = 0;
        bool flag = false;
        for (int i = 0; i < this.Count(); i++)
        {
            Element element = base.GetAt(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                totalSpace[0] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                totalSpace[1] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                totalSpace[2] += element.Text.Length;
            }
            totalLength += element.Text.Length;
        }
        //重新计算本段落各类样式的权值
        for (int i = 0; i < 3; i++)
        {
            // With no characters, 0/0 gives NaN in float division. NaN passes no comparison, so
            // the result falls through to Mixed.
            totalSpace[i] /= totalLength;
        }
        for (int i = 0; i < 3; i++)
        {
            if (totalSpace[i] > lineSpacingFactor)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        break;
                }
                flag = true;
            }
        }
        if (flag)
        {
            return;
        }
        // Reached only when no single style covered more than the threshold.
        fontStyle = FontStyle.Mixed;
    }
    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }
    /// <summary>
    /// Returns TextFragment and TextRun entries in sorted order. Fragments that continue one
    /// another are merged: the text of the whole chain is written into the last fragment of the
    /// chain, and that fragment is emitted. The carry value is passed by ref through every
    /// BuildSpacing call, so the order of those calls affects the spacing produced.
    /// </summary>
    internal ArrayList SplitLines(bool fragmentOption, RecognitionMode mode, float lineLeft, float spacing)
    {
        ArrayList lines = new ArrayList();
        if (IsEmpty())
        {
            return lines;
        }
        // The sorted list mixes fragments from all three lists, so superscripts and subscripts are
        // merged into the same entries as regular text.
        ArrayList fragments = CollectFragments(fragmentOption);
        StringBuilder text = new StringBuilder(Count());
        TextFragment current = null;
        TextFragment previous = null;
        int addedLength = 0;
        float carry = 0f;
        for (int index = 0; index < fragments.Count; index++)
        {
            TextFragment fragment = fragments[index] as TextFragment;
            if (fragment == null)
            {
                TextRun run = fragments[index] as TextRun;
                if (run != null)
                {
                    // A run closes the pending chain. The chain's fragment is emitted first, then
                    // the run itself, so the run keeps its sorted position between entries.
                    if (current != null)
                    {
                        text.Append(current.Text);
                        if (mode == RecognitionMode.Layout)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gap = run.Bounds.Right - current.Bounds.Right;
                            // In Layout mode, the distance between the right edges of the fragment
                            // and the run is measured in space widths. Fractions above 0.6 round
                            // up. For example, a gap of 14 with space width 4 gives 3.5, which
                            // yields 3 spaces; a gap of 15 gives 3.75, which yields 4 spaces.
                            double spaceCount = gap / current.SpaceWidth;
                            if (spaceCount > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaceCount);
                                int count = spaceCount - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.Text = text.ToString();
                        current.CharCount = current.CharCount + addedLength;
                        if (current.State != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        lines.Add(current);
                    }
                    previous = null;
                    current = null;
                    lines.Add(run);
                    text.Length = 0;
                    addedLength = 0;
                }
            }
            else
            {
                // The first sorted item gets leading spacing measured from lineLeft, so text that
                // starts in from the line's left edge keeps its indent.
                if (index == 0)
                {
                    string leading = fragment.BuildSpacing(lineLeft, spacing, ref carry);
                    if (leading.Length > 0)
                    {
                        fragment.Text = leading + fragment.Text;
                    }
                }
                if (current != null)
                {
                    text.Append(current.Text);
                    // The spacing is measured from the right end of the pending fragment to this
                    // one and is counted in addedLength, which is later added to CharCount.
                    string gapText = fragment.BuildSpacing(current.Left + current.Size.Width, spacing, ref carry);
                    addedLength += gapText.Length;
                    if (gapText.Length > 0)
                    {
                        text.Append(gapText);
                    }
                    // When the new fragment does not continue the chain, the pending fragment is
                    // emitted with the accumulated text, including the gap just appended. A
                    // superscript or subscript fragment takes the next fragment's baseline before
                    // it is added.
                    if (!fragment.IsContinuationOf(current))
                    {
                        current.Text = text.ToString();
                        current.CharCount = current.CharCount + addedLength;
                        text.Length = 0;
                        addedLength = 0;
                        if (current.State != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        lines.Add(current);
                    }
                }
            }
            // previous remembers the fragment just replaced; the tail step after the loop needs
            // it.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }
        if (current != null)
        {
            // Non-empty text here means the last fragment continued a chain that was never
            // emitted. The chain text, the tail spacing and the fragment's own text are joined
            // into one entry. When the tail is empty, one extra character is counted.
            if (text.Length != 0 && previous != null)
            {
                string tail = previous.BuildSpacing(current.Left + current.Size.Width, spacing, ref carry);
                if (tail == "")
                {
                    addedLength++;
                }
                current.CharCount = current.CharCount + addedLength;
                current.Text = text.ToString() + tail + current.Text;
            }
            lines.Add(current);
        }
        return lines;
    }
    /// <summary>
    /// Superscripts are added first, then subscripts, then the main items. Only TextSpans from the
    /// side lists are kept, while the main list also contributes TextRuns unchanged. ArrayList.Sort
    /// is not stable, so insertion order does not decide ties.
    /// </summary>
    private ArrayList CollectFragments(bool fragmentOption)
    {
        ArrayList fragments = new ArrayList();
        if (hasSuperscript)
        {
            foreach (IPdfItem item in superscripts)
            {
                TextSpan span = item.GetElement() as TextSpan;
                if (span != null)
                {
                    fragments.Add(new TextFragment(span, fragmentOption, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscript)
        {
            foreach (IPdfItem item in subscripts)
            {
                TextSpan span = item.GetElement() as TextSpan;
                if (span != null)
                {
                    fragments.Add(new TextFragment(span, fragmentOption, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IPdfItem item in this)
        {
            TextSpan span = item.GetElement() as TextSpan;
            if (span != null)
            {
                fragments.Add(new TextFragment(span, fragmentOption, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextRun run = item.GetElement() as TextRun;
                if (run != null)
                {
                    fragments.Add(run);
                }
            }
        }
        fragments.Sort(fragmentComparer);
        return fragments;
    }
    /// <summary>
    /// Holds only the subscript items followed by the superscript items. The main items are
    /// excluded, and the sequence is empty when neither side list was ever filled.
    /// </summary>
    internal ElementSequence GetChildSequence()
    {
        ElementSequence sequence = new ElementSequence();
        if (hasSubscript)
        {
            foreach (IPdfItem item in subscripts)
            {
                sequence.Append(item);
            }
        }
        if (hasSuperscript)
        {
            foreach (IPdfItem item in superscripts)
            {
                sequence.Append(item);
            }
        }
        return sequence;
    }
    internal override string Text
    {
        get
        {
            // Without side lists, the base text is used as is. Otherwise the items of all three
            // lists are sorted by position, so superscript and subscript text appears where it
            // sits on the page.
            if (!(hasSubscript | hasSuperscript))
            {
                return base.Text;
            }
            ArrayList childs = new ArrayList();
            for (int i = 0; i < this.Count(); i++)
            {
                childs.Add(base.GetAt(i));
            }
            if (hasSubscript)
            {
                for (int i = 0; i < subscripts.Count(); i++)
                {
                    childs.Add(subscripts.GetAt(i));
                }
            }
            if (hasSuperscript)
            {
                for (int i = 0; i < superscripts.Count(); i++)
                {
                    childs.Add(superscripts.GetAt(i));
                }
            }
            LineHelper.SortByPosition(childs);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < childs.Count; i++)
            {
                builder.Append(((Element)childs[i]).Text);
            }
            builder.Append("");
            return builder.ToString();
        }
    }
    internal override FontStyle Style
    {
        get
        {
            // Undefined triggers a recomputation. The constructors and TryAddChild reset the
            // cache, but AddSuperscript and AddSubscript do not, since the computation reads only
            // the main items.
            if (fontStyle == FontStyle.Undefined)
            {
                ValiedateAttribute();
            }
            return fontStyle;
        }
    }
    internal override PointF Location
    {
        get
        {
            // Falls back to the first subscript item, then the first superscript item, and throws
            // when the block holds nothing.
            if (this.Count() != 0)
            {
                return base.Location;
            }
            if (hasSubscript)
            {
                return subscripts.GetAt(0).Location;
            }
            if (hasSuperscript)
            {
                return superscripts.GetAt(0).Location;
            }
            throw new InvalidOperationException("");
        }
    }
    internal override void Offset(PointF location)
    {
        // The delta is taken from the base location of the main items. All three lists move by the
        // same delta, and the cached frame is shifted rather than rebuilt, so its size stays the
        // same.
        PointF delta = new PointF(location.X - base.Location.X, location.Y - base.Location.Y);
        Translate(delta);
        if (hasSubscript)
        {
            subscripts.Translate(delta);
        }
        if (hasSuperscript)
        {
            superscripts.Translate(delta);
        }
        this.bounds.X += delta.X;
        this.bounds.Y += delta.Y;
    }
    internal bool HasSubscriptFlag
    {
        get
        {
            return hasSubscript;
        }
    }
    internal bool HasSuperscriptFlag
    {
        get
        {
            return hasSuperscript;
        }
    }
}
