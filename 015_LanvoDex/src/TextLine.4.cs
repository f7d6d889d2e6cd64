/*
 * Holds the layout items of one text line, plus two optional side lists: leftItems, filled by
 * AppendToLeft and flagged by isClosed, and rightItems, filled by AppendToRight and flagged by
 * isOpen. Add and Accept bring in new elements, and once a side list exists, Add copies every
 * later item into it too. WrapText gathers the main items and both side lists into TextFragments,
 * sorts them, and merges runs of them into fewer fragments with padded text. Style is worked out
 * on first read and cached in fontStyle; Accept clears that cache whenever it takes new content.
 * The Origin setter moves the main items, both side lists and the cached bounds by one shared
 * offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : ElementList
{
    /// <summary>
    /// A style is picked for the line only when its share of the line's characters is above this
    /// value, so 0.7 means more than 70 percent.
    /// </summary>
    private static float splitRatio;
    /// <summary>
    /// Comparer that CollectFragments uses to sort the fragments before WrapText walks them; set
    /// once in the static constructor.
    /// </summary>
    private static IComparer lineComparer;

    private bool isClosed;
    private bool isOpen;
    /// <summary>
    /// Created on the first AppendToLeft call; it is read only while isClosed is true, so it may be
    /// null before that.
    /// </summary>
    private ElementList leftItems;
    private ElementList rightItems;
    /// <summary>
    /// Cached rectangle returned by Bounds; it is only moved directly by the Origin setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means nothing is cached yet, so the next Style read runs ComputeStyle.
    /// </summary>
    private FontStyle fontStyle;

    static TextLine()
    {
        splitRatio = 0.7f;
        lineComparer = TextFragment.ᜀ();
    }

    internal TextLine(ElementList sup)
    {
        for (int i = 0; i < sup.ᜌ(); ++i)
        {
            ((IElementSink)this).ᜀ(sup.ᜀ(i));
            // UpdateBounds runs after each element is added, so the cached bounds match the line
            // at every step of the loop.
            UpdateBounds();
        }
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(ContentItemList sup)
    {
        foreach (ContentItem item in sup)
        {
            ((IElementSink)this).ᜀ(item.ᜇ());
            // ᜆ is called on each source item only after its element has been added to this line.
            item.ᜆ();
            UpdateBounds();
        }
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(ArrayList sup)
        : base(sup)
    {
        UpdateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextLine(Column sup)
        : base(sup)
    {
        UpdateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Adds to the main list first, then also to each side list that already exists. So once
    /// AppendToLeft or AppendToRight has run, every later item appears both in the main list and in
    /// that side list.
    /// </summary>
    internal override void Add(LayoutItem item)
    {
        base.Add(item);
        Painter.ᜀ(item, Bounds, Painter.ltl);
        if (isOpen)
        {
            ((sprḠ)rightItems).Add(item);
            Painter.ᜀ(item, rightItems.Bounds, Painter.ᜁ);
        }
        if (isClosed)
        {
            ((sprḠ)leftItems).Add(item);
            Painter.ᜀ(item, leftItems.Bounds, Painter.ᜂ);
        }
    }

    /// <summary>
    /// Returns false only when span is none of Column, sprḢ, TextLine, ElementList or sprḙ. A
    /// Column or sprḢ goes to the base class, and its return value is dropped, so result stays
    /// true. A TextLine is merged together with its right and left side lists.
    /// </summary>
    internal override bool Accept(sprḠ span)
    {
        var result = true;
        if (span is Column || span is sprḢ)
        {
            base.Accept(span);
        }
        else
        {
            var subscriptSpan = span as TextLine;
            if (subscriptSpan != null)
            {
                for (int i = 0; i < subscriptSpan.ᜌ(); ++i)
                {
                    ((IElementSink)this).ᜀ(subscriptSpan.ᜀ(i));
                }
                if (subscriptSpan.isOpen)
                {
                    for (int i = 0; i < subscriptSpan.rightItems.ᜌ(); ++i)
                    {
                        // Side items of the merged line go through AppendToRight and AppendToLeft,
                        // so they land in this line's side lists and set its flags, not in its
                        // main list.
                        AppendToRight(subscriptSpan.rightItems.ᜀ(i));
                    }
                }
                if (subscriptSpan.isClosed)
                {
                    for (int i = 0; i < subscriptSpan.leftItems.ᜌ(); ++i)
                    {
                        AppendToLeft(subscriptSpan.leftItems.ᜀ(i));
                    }
                }
            }
            else
            {
                // The TextLine check must come first: a TextLine is also an ElementList, and this
                // branch would copy only its main items and drop its side lists.
                var list = span as ElementList;
                if (list != null)
                {
                    foreach (ContentItem item in list)
                    {
                        ((IElementSink)this).ᜀ(item.ᜇ());
                    }
                }
                else
                {
                    sprḙ element = span as sprḙ;
                    if (element == null)
                    {
                        result = false;
                    }
                    else
                    {
                        foreach (ContentItem item in element)
                        {
                            ((IElementSink)this).ᜀ(item.ᜇ());
                        }
                    }
                }
            }
        }

        if (result)
        {
            UpdateBounds();
            // New content can change the character shares, so the cached style is cleared and
            // worked out again on the next Style read.
            fontStyle = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Sets isClosed and creates leftItems on first use. A Column is added as one element. A
    /// TextLine is flattened: its main items, then its right items, then its left items all go into
    /// leftItems. Any other type throws InvalidOperationException after the flag is set.
    /// </summary>
    internal void AppendToLeft(sprḠ superScript)
    {
        isClosed = true;
        if (leftItems == null)
            leftItems = new ElementList();

        if (superScript is Column)
        {
            ((IElementSink)leftItems).ᜀ(superScript);
        }
        else if (superScript is TextLine)
        {
            var line = (TextLine)superScript;
            for (int i = 0; i < line.ᜌ(); ++i)
                ((IElementSink)leftItems).ᜀ(line.ᜀ(i));
            if (line.isOpen)
            {
                for (int i = 0; i < line.rightItems.ᜌ(); ++i)
                    ((IElementSink)leftItems).ᜀ(line.rightItems.ᜀ(i));
            }
            if (line.isClosed)
            {
                for (int i = 0; i < line.leftItems.ᜌ(); ++i)
                    ((IElementSink)leftItems).ᜀ(line.leftItems.ᜀ(i));
            }
        }
        else
        {
            throw new InvalidOperationException("不支持的文法类！请使用无文法的文档");
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AppendToLeft for rightItems and isOpen. A nested TextLine's own left items also end
    /// up in this rightItems list.
    /// </summary>
    internal void AppendToRight(sprḠ superScript)
    {
        isOpen = true;
        if (rightItems == null)
            rightItems = new ElementList();

        if (superScript is Column)
        {
            ((IElementSink)rightItems).ᜀ(superScript);
        }
        else if (superScript is TextLine)
        {
            var line = (TextLine)superScript;
            for (int i = 0; i < line.ᜌ(); ++i)
                ((IElementSink)rightItems).ᜀ(line.ᜀ(i));
            if (line.isOpen)
            {
                for (int i = 0; i < line.rightItems.ᜌ(); ++i)
                    ((IElementSink)rightItems).ᜀ(line.rightItems.ᜀ(i));
            }
            if (line.isClosed)
            {
                for (int i = 0; i < line.leftItems.ᜌ(); ++i)
                    ((IElementSink)rightItems).ᜀ(line.leftItems.ᜀ(i));
            }
        }
        else
        {
            throw new InvalidOperationException("不支持的文法类！请使用无文法的文档");
        }
        UpdateBounds();
    }

    /// <summary>
    /// Sums the text length of the items per style flag and divides each sum by the total length.
    /// An item with both Bold and Italic counts toward both sums. Example: 10 characters, 8 of them
    /// bold, gives Bold a share of 0.8, which is above 0.7, so Bold is picked. A 6 to 4 split gives
    /// 0.6, so no style is picked and the result is Mixed.
    /// </summary>
    private void ComputeStyle()
    {
        float[] averageHeight = new float[3];
        int totalCount = 0;
        for (int currentIndex = 0; currentIndex < ᜌ(); currentIndex++)
        {
            if ((base.ᜀ(currentIndex).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                averageHeight[0] += base.ᜀ(currentIndex).Text.Length;
            }
            if ((base.ᜀ(currentIndex).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                averageHeight[1] += base.ᜀ(currentIndex).Text.Length;
            }
            if ((base.ᜀ(currentIndex).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                averageHeight[2] += base.ᜀ(currentIndex).Text.Length;
            }
            totalCount += base.ᜀ(currentIndex).Text.Length;
        }

        for (int j = 0; j < 3; j++)
        {
            // When every item has empty text, totalCount is zero and 0f/0 gives NaN. NaN is never
            // greater than splitRatio, so the result falls through to Mixed.
            averageHeight[j] /= totalCount;
        }

        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (averageHeight[i] > splitRatio)
            {
                switch (i)
                {
                    case 0:
                        // The flags are ORed, so several styles can be set at once when the items
                        // carry overlapping flags.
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

        if (!found)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    internal ArrayList WrapText(bool isSubScript, RecognitionMode recognizeMode, float lineLength, float clipLoactionX)
    {
        var newList = new ArrayList();
        // Returns an empty list right away when ᜠ() is true.
        if (ᜠ())
            return newList;

        ArrayList clipList = CollectFragments(isSubScript);
        var sb = new StringBuilder(ᜌ());
        TextFragment current = null, previous = null;
        int repeatCount = 0;
        float accumulateDeltaWidth = 0;

        // sb collects the text of a run of consecutive fragments, and repeatCount counts the
        // filler characters inserted between them. When the run ends, the whole text is written
        // into the last fragment of the run, and only that fragment is added to newList.
        for (int clipIndex = 0; clipIndex < clipList.Count; clipIndex++)
        {
            TextFragment next = clipList[clipIndex] as TextFragment;
            if (next == null)
            {
                // A sprḢ ends the current run: the pending fragment is flushed first, then the
                // sprḢ is added as is and all run state is reset.
                sprḢ other = clipList[clipIndex] as sprḢ;
                if (other != null)
                {
                    if (current != null)
                    {
                        sb.Append(current.ᜃ());
                        if (recognizeMode == default(RecognitionMode))
                        {
                            var spaces = new StringBuilder();
                            // The number of spaces inserted is the gap divided by current.ᜆ(),
                            // rounded up only when the fraction is above 0.6. Examples: gap 14 and
                            // width 4 give 3.5, so 3 spaces; 15/4 gives 3.75, so 4 spaces; 2/4
                            // gives 0.5, which is not above 0.6, so no spaces.
                            float gap = other.Bounds.Right - current.ᜉ().Right;
                            float spaceWidth = current.ᜆ();
                            double ratio = gap / spaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaceCount = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < spaceCount; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            sb.Append(spaces.ToString());
                        }
                        current.ᜀ(sb.ToString());
                        current.ᜀ(current.ᜈ() + repeatCount);
                        if (current.ᜊ() != SuperscriptStateEnum.Regular)
                            current.ᜀ(next.ᜁ());
                        newList.Add(current);
                    }

                    previous = null;
                    current = null;
                    newList.Add(other);
                    sb.Length = 0;
                    repeatCount = 0;
                }
            }
            else
            {
                if (clipIndex == 0)
                {
                    // Only the first fragment gets this leading string, put in front of its own
                    // text. The ref argument is passed to every later ᜀ call in this loop, so its
                    // value carries forward from here.
                    string leading = next.ᜀ(lineLength, clipLoactionX, ref accumulateDeltaWidth);
                    if (leading.Length > 0)
                        next.ᜀ(leading + next.ᜃ());
                }

                if (current != null)
                {
                    sb.Append(current.ᜃ());
                    // The filler string is counted in repeatCount and added to sb before the test
                    // below, so it stays in the run whether or not the run ends here.
                    string sRepeat = next.ᜀ(current.ᜌ() + current.ᜄ().Width, clipLoactionX, ref accumulateDeltaWidth);
                    repeatCount += sRepeat.Length;
                    if (sRepeat.Length > 0)
                        sb.Append(sRepeat);

                    // When the test fails, the run ends at current. The merged text is written
                    // into current and current is emitted; the next fragment then starts a new
                    // run.
                    if (!next.ᜀ((object)current))
                    {
                        current.ᜀ(sb.ToString());
                        current.ᜀ(current.ᜈ() + repeatCount);
                        sb.Length = 0;
                        repeatCount = 0;
                        if (current.ᜊ() != SuperscriptStateEnum.Regular)
                            current.ᜀ(next.ᜁ());
                        newList.Add(current);
                    }
                }
            }

            if (current != null)
                previous = current;
            // Whether or not a flush happened, next becomes current, so the last fragment is
            // always left over after the loop.
            current = next;
        }

        if (current != null)
        {
            // When a run is still open, the tail string comes from previous, and an empty tail
            // still adds one to the count. The final text is the run text, then the tail, then
            // current's own text.
            if (sb.Length != 0 && previous != null)
            {
                string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, clipLoactionX, ref accumulateDeltaWidth);
                if (tail == "")
                    repeatCount++;
                current.ᜀ(current.ᜈ() + repeatCount);
                current.ᜀ(sb.ToString() + tail + current.ᜃ());
            }
            newList.Add(current);
        }
        return newList;
    }

    /// <summary>
    /// Left items are tagged Superscript and right items Subscript, while main items are tagged
    /// Regular and any sprḢ is kept unwrapped. Everything is then sorted together with
    /// lineComparer, so the side items can land between main items. Items of any other kind are
    /// dropped.
    /// </summary>
    private ArrayList CollectFragments(bool isSuperscript)
    {
        ArrayList retList = new ArrayList();
        if (isClosed)
        {
            foreach (ContentItem element in leftItems)
            {
                Column loadedElement = element.ᜇ() as Column;
                if (loadedElement != null)
                    retList.Add(new TextFragment(loadedElement, isSuperscript,
                                                 SuperscriptStateEnum.Superscript));
            }
        }
        if (isOpen)
        {
            foreach (ContentItem element in rightItems)
            {
                Column loadedElement = element.ᜇ() as Column;
                if (loadedElement != null)
                    retList.Add(new TextFragment(loadedElement, isSuperscript,
                                                 SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ContentItem element in this)
        {
            Column loadedElement = element.ᜇ() as Column;
            if (loadedElement != null)
            {
                retList.Add(new TextFragment(loadedElement, isSuperscript,
                                             SuperscriptStateEnum.Regular));
            }
            else
            {
                sprḢ other = element.ᜇ() as sprḢ;
                if (other != null)
                    retList.Add(other);
            }
        }
        retList.Sort(lineComparer);
        return retList;
    }

    /// <summary>
    /// Returns only the side items, right ones first and then left ones; the main items are left
    /// out.
    /// </summary>
    internal ContentItemList Flatten
    {
        get
        {
            ContentItemList retList = new ContentItemList();

            if (isOpen)
            {
                foreach (ContentItem element in rightItems)
                    retList.ᜄ(element);
            }
            if (isClosed)
            {
                foreach (ContentItem element in leftItems)
                    retList.ᜄ(element);
            }

            return retList;
        }
    }

    internal override string Text
    {
        get
        {
            string strValue;
            // The bitwise OR of two bools evaluates both operands and gives the same result as a
            // logical OR here.
            if (isOpen | isClosed)
            {
                var bob = new ArrayList();
                for (int i = 0; i < ᜌ(); ++i)
                    bob.Add(base.ᜀ(i));
                if (isOpen)
                {
                    for (int i = 0; i < rightItems.ᜌ(); ++i)
                        bob.Add(rightItems.ᜀ(i));
                }
                if (isClosed)
                {
                    for (int i = 0; i < leftItems.ᜌ(); ++i)
                        bob.Add(leftItems.ᜀ(i));
                }
                // The combined list is passed to ElementUtil.ᜁ before its texts are joined, so the
                // order after that call decides the text order.
                ElementUtil.ᜁ(bob);
                var sb = new StringBuilder();
                for (int i = 0; i < bob.Count; i++)
                {
                    sb.Append(((sprḠ)bob[i]).Text);
                }
                // Appending an empty string does not change the result.
                sb.Append("");

                strValue = sb.ToString();
                return strValue;
            }
            return base.Text;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // Lazily computed once and then cached until Accept clears it.
            if (fontStyle == FontStyle.Undefined)
                ComputeStyle();
            return fontStyle;
        }
    }

    internal override PointF Origin
    {
        get
        {
            // Falls back to the first right item and then the first left item, so a line made only
            // of side items still has an origin. When all three lists are empty, it throws
            // InvalidOperationException.
            if (ᜌ() != 0)
            {
                return base.Origin;
            }
            else if (isOpen)
            {
                return rightItems.ᜀ(0).Origin;
            }
            else if (isClosed)
            {
                return leftItems.ᜀ(0).Origin;
            }
            else
            {
                throw new InvalidOperationException("不支持的文法类！请使用无文法的文档");
            }
        }
        set
        {
            // The offset is measured from base.Origin before anything moves, and then applied to
            // the main list, both side lists and the cached bounds. Example: base origin (10,5)
            // set to (12,5) shifts everything by (2,0).
            PointF offset = new PointF(value.X - base.Origin.X,
                                       value.Y - base.Origin.Y);
            ᜁ(offset);
            if (isOpen)
            {
                rightItems.ᜁ(offset);
            }
            if (isClosed)
            {
                leftItems.ᜁ(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    /// <summary>
    /// True once AppendToRight has run; it tells callers that rightItems holds content.
    /// </summary>
    internal bool IsOpen
    {
        get { return isOpen; }
    }

    internal bool IsClosed
    {
        get { return isClosed; }
    }
}
