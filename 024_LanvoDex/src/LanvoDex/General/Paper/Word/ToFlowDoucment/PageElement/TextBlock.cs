/*
 * Groups text runs and line breaks into one block with a main list and separate superscript and
 * subscript lists, and keeps a cached bounding rectangle and a cached dominant font style for the
 * group. Add takes runs and line breaks directly and flattens nested blocks and lists into them;
 * each successful Add recomputes the bounds and clears the style cache, which GetFontStyle refills
 * lazily from character counts. Rendering, text extraction, origin lookup and moving all handle
 * the main list first and then the two script lists. The segment-building method sorts all runs
 * with one shared comparer and walks them in that order. It merges neighbouring TextSegments,
 * inserts gap and padding text, and splits the output at line breaks.
 */
using System;
using System.Text;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Collections;
using LanvoDex.Actions;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Main runs live in the base list, and script runs live in subscriptParts and
    /// superscriptParts. Those lists are created on first use, so code that reads them must check
    /// the matching has-flag first.
    /// </summary>
    internal class TextBlock : ElementList
    {
        /// <summary>
        /// Copies each element of list by index through the overridden Add, so nested blocks are
        /// flattened and element types that Add rejects are skipped without error.
        /// </summary>
        internal TextBlock(ElementList list)
            : base()
        {
            for (int i = 0; i < list.vqq(); i++)
            {
                this.Add(list.__n5feceb66ffc86f38d952786c(i));
                this.RecalculateBounds();
            }
            style = FontStyle.Undefined;
        }
        /// <summary>
        /// Adds the element each ContentItem yields through mnj(), calls mnf() on that item
        /// afterwards, and recomputes bounds after every item.
        /// </summary>
        internal TextBlock(ElementCollection items)
            : base()
        {
            foreach (ContentItem item in items)
            {
                this.Add(item.mnj());
                item.mnf();
                this.RecalculateBounds();
            }
            style = FontStyle.Undefined;
        }
        /// <summary>
        /// The base constructor receives the elements directly, so the bounds and the style cache
        /// are initialised here in the same way Add would do it.
        /// </summary>
        internal TextBlock(ArrayList elements)
            : base(elements)
        {
            this.RecalculateBounds();
            style = FontStyle.Undefined;
        }
        internal TextBlock(TextRun run)
            : base(run)
        {
            this.RecalculateBounds();
            style = FontStyle.Undefined;
        }

        /// <summary>
        /// Draws the main content through base.kdl, then passes the block's bounds to
        /// RenderHelper.aidq with aidk. Superscript parts and then subscript parts are drawn
        /// afterwards, each followed by aidq with its own bounds and with aidl or aidm.
        /// </summary>
        internal override void __n5feceb66ffc86f38d952786c(RenderContext3 context)
        {
            base.kdl(context);
            RenderHelper.aidq(context, this.GetBounds(), RenderHelper.aidk);
            if (this.hasSuperscript)
            {
                superscriptParts.__n5feceb66ffc86f38d952786c(context);
                RenderHelper.aidq(context, superscriptParts.GetBounds(), RenderHelper.aidl);
            }
            if (this.hasSubscript)
            {
                subscriptParts.__n5feceb66ffc86f38d952786c(context);
                RenderHelper.aidq(context, subscriptParts.GetBounds(), RenderHelper.aidm);
            }
        }

        internal override bool Add(BaseElement element)
        {
            bool result = true;
            if (element is TextRun)
            {
                base.Add(element);
            }
            else if (element is LineBreak)
            {
                base.Add(element);
            }
            else
            {
                // TextBlock must be tested before ElementList because TextBlock derives from
                // ElementList. Only this branch carries the nested block's superscript and
                // subscript lists over into this block.
                TextBlock block = element as TextBlock;
                if (block != null)
                {
                    for (int i = 0; i < block.vqq(); i++)
                    {
                        // Each child goes back through this Add, so deeper nesting is flattened
                        // recursively and bounds are recomputed for every child.
                        this.Add(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
                    }
                    if (block.hasSuperscript)
                    {
                        for (int i = 0; i < block.superscriptParts.vqq(); i++)
                        {
                            this.AddSuperscript(block.superscriptParts.__n5feceb66ffc86f38d952786c(i));
                        }
                    }
                    if (block.hasSubscript)
                    {
                        for (int i = 0; i < block.subscriptParts.vqq(); i++)
                        {
                            this.AddSubscript(block.subscriptParts.__n5feceb66ffc86f38d952786c(i));
                        }
                    }
                }
                else
                {
                    ElementList list = element as ElementList;
                    if (list != null)
                    {
                        foreach (ContentItem item in list)
                        {
                            this.Add(item.mnj());
                        }
                    }
                    else
                    {
                        SpanList spans = element as SpanList;
                        if (spans != null)
                        {
                            foreach (ContentItem item in spans)
                            {
                                this.Add(item.mnj());
                            }
                        }
                        else
                        {
                            // An unsupported element type leaves the block unchanged and returns
                            // false, and bounds and style are not touched.
                            result = false;
                        }
                    }
                }
            }
            if (result)
            {
                RecalculateBounds();
                style = FontStyle.Undefined;
            }
            return result;
        }

        /// <summary>
        /// Marks the block as having subscripts and creates the list on the first call. A TextRun
        /// is appended as it is. A TextBlock is flattened so that its main runs and both of its
        /// script lists all land in subscriptParts. Any other element throws
        /// InvalidOperationException, and the flag has already been set by then.
        /// </summary>
        internal void AddSubscript(BaseElement element)
        {
            this.hasSubscript = true;
            if (subscriptParts == null)
            {
                subscriptParts = new ElementList();
            }
            if (element is TextRun)
            {
                subscriptParts.Add(element);
            }
            else
            {
                if (!(element is TextBlock))
                {
                    throw new InvalidOperationException();
                }
                TextBlock block = (TextBlock)element;
                for (int i = 0; i < block.vqq(); i++)
                {
                    subscriptParts.Add(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
                }
                if (block.hasSuperscript)
                {
                    for (int i = 0; i < block.superscriptParts.vqq(); i++)
                    {
                        subscriptParts.Add(block.superscriptParts.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (block.hasSubscript)
                {
                    for (int i = 0; i < block.subscriptParts.vqq(); i++)
                    {
                        subscriptParts.Add(block.subscriptParts.__n5feceb66ffc86f38d952786c(i));
                    }
                }
            }
            // Bounds are recomputed here, but unlike Add this method does not reset the style
            // cache.
            RecalculateBounds();
        }

        /// <summary>
        /// Works like AddSubscript but for superscriptParts, with the same flattening and the same
        /// exception for elements that are neither a run nor a block.
        /// </summary>
        internal void AddSuperscript(BaseElement element)
        {
            this.hasSuperscript = true;
            if (superscriptParts == null)
            {
                superscriptParts = new ElementList();
            }
            if (element is TextRun)
            {
                superscriptParts.Add(element);
            }
            else
            {
                if (!(element is TextBlock))
                {
                    throw new InvalidOperationException();
                }
                TextBlock block = (TextBlock)element;
                for (int i = 0; i < block.vqq(); i++)
                {
                    superscriptParts.Add(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
                }
                if (block.hasSuperscript)
                {
                    for (int i = 0; i < block.superscriptParts.vqq(); i++)
                    {
                        superscriptParts.Add(block.superscriptParts.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (block.hasSubscript)
                {
                    for (int i = 0; i < block.subscriptParts.vqq(); i++)
                    {
                        superscriptParts.Add(block.subscriptParts.__n5feceb66ffc86f38d952786c(i));
                    }
                }
            }
            RecalculateBounds();
        }

        /// <summary>
        /// 这个方法的作用主要是 重新计算框架的边界值
        /// </summary>
        private void RecalculateBounds()
        {
            // Starts from the main content rectangle given by kdi.anoo() after the base call, then
            // grows it to cover the script parts. Subscript parts can extend it upward, left and
            // right; superscript parts can extend it downward, left and right.
            base.__neb1e33e8a81b697b75855af6();
            this.bounds = kdi.anoo();
            if (this.hasSubscript)
            {
                for (int i = 0; i < this.subscriptParts.vqq(); i++)
                {
                    if (this.bounds.Top > this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Top)
                    {
                        // Example: bounds with Y 10 and Height 20 (Bottom 30) and a part with Top
                        // 4 give Height 26 and Y 4, so Bottom stays at 30. Y must be assigned
                        // after Height because Top reads Y.
                        this.bounds.Height += this.bounds.Top - this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Top;
                        this.bounds.Y = this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Y;
                    }
                    if (this.bounds.Left > this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Left)
                    {
                        // Width grows by the left overhang before X moves, so Right stays fixed.
                        // Swapping these two lines would make the overhang zero.
                        this.bounds.Width += this.bounds.Left - this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Left;
                        this.bounds.X = this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().X;
                    }
                    if (this.bounds.Right < this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Right)
                    {
                        // The right edge is extended by increasing Width only, because X has
                        // already been settled by the check above.
                        this.bounds.Width += this.subscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Right - this.bounds.Right;
                    }
                }
            }
            if (this.hasSuperscript)
            {
                for (int i = 0; i < this.superscriptParts.vqq(); i++)
                {
                    // Superscript parts are compared on Bottom and never on Top, so they can only
                    // push the lower edge down.
                    if (this.bounds.Bottom < this.superscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Bottom)
                    {
                        this.bounds.Height += this.superscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Bottom - this.bounds.Bottom;
                    }
                    if (this.bounds.Left > this.superscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Left)
                    {
                        this.bounds.Width += this.bounds.Left - this.superscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Left;
                        this.bounds.X = this.superscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().X;
                    }
                    if (this.bounds.Right < this.superscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Right)
                    {
                        this.bounds.Width += this.superscriptParts.__n5feceb66ffc86f38d952786c(i).GetBounds().Right - this.bounds.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Counts characters per style over the main list, keeping separate totals for regular,
        /// bold and italic. One element can add to several totals because each flag is tested on
        /// its own. Each total is then divided by the count of all characters, and every share
        /// above scaleThreshold ORs its style into style; if no share qualifies, style becomes
        /// Mixed.
        /// </summary>
        private void ComputeFontStyle()
        {
            float[] length = new float[3];
            int totalLegth = 0;
            int i = 0;
            bool perpare = false;
            for (i = 0; i < vqq(); i++)
            {
                if ((base.__n5feceb66ffc86f38d952786c(i).GetFontStyle() & FontStyle.Regular) == FontStyle.Regular)
                {
                    length[0] += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
                }
                if ((base.__n5feceb66ffc86f38d952786c(i).GetFontStyle() & FontStyle.Bold) == FontStyle.Bold)
                {
                    length[1] += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
                }
                if ((base.__n5feceb66ffc86f38d952786c(i).GetFontStyle() & FontStyle.Italic) == FontStyle.Italic)
                {
                    length[2] += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
                }
                totalLegth += base.__n5feceb66ffc86f38d952786c(i).GetText().Length;
            }
            for (i = 0; i < 3; i++)
            {
                // With no characters at all, 0 divided by 0 gives NaN, which fails every
                // comparison below, so style ends up as Mixed.
                length[i] = length[i] / totalLegth;
            }
            perpare = false;
            for (i = 0; i < 3; i++)
            {
                // Example: 10 characters with 8 bold and 2 regular give shares of 0.2, 0.8 and 0,
                // so only Bold passes 0.7. With 6 bold and 4 italic, the shares are 0.6 and 0.4
                // and the result is Mixed.
                if (length[i] > scaleThreshold)
                {
                    switch (i)
                    {
                        case 0:
                            style |= FontStyle.Regular;
                            perpare = true;
                            break;
                        case 1:
                            style |= FontStyle.Bold;
                            perpare = true;
                            break;
                        case 2:
                            style |= FontStyle.Italic;
                            perpare = true;
                            break;
                    }
                }
            }
            if (!perpare)
            {
                style = FontStyle.Mixed;
            }
        }

        [SpecialName]
        internal override RectangleF GetBounds()
        {
            // Within this class, the cached rectangle changes only in RecalculateBounds and the
            // move method, so changes made directly to child runs show up only after the next
            // recompute.
            return this.bounds;
        }

        /// <summary>
        /// Returns an empty list when kdy() is true. Otherwise it sorts all runs and line breaks,
        /// walks them in order, and merges each segment into the next while
        /// next.pbn((object)current) returns true. Merged text and inserted gap strings collect in
        /// sb, and their added length collects in extraLength. width is passed by reference through
        /// every gap call, so the order of those calls affects each result.
        /// </summary>
        internal ArrayList __n5feceb66ffc86f38d952786c(bool flag, RecognitionMode mode, float offset, float limit)
        {
            ArrayList result = new ArrayList();
            if (kdy())
            {
                return result;
            }
            ArrayList list = this.CollectSegments(flag);
            StringBuilder sb = new StringBuilder(vqq());
            TextSegment current = null;
            TextSegment previous = null;
            // Counts the characters inserted between segments, so the emitted segment's pbp()
            // value can be raised by that amount.
            int extraLength = 0;
            float width = 0;
            int i = 0;
            TextSegment next;
            string prefix;
            string gap;
            string tail;
            LineBreak lineBreak;
            StringBuilder padding;
            double spaceCount;
            int fullSpaces;
            int spaceTotal;
            for (i = 0; i < list.Count; i++)
            {
                next = list[i] as TextSegment;
                if (next == null)
                {
                    lineBreak = list[i] as LineBreak;
                    if (lineBreak != null)
                    {
                        // A line break flushes the pending segment with all accumulated text, then
                        // appends the break itself and clears all merge state so the next line
                        // starts fresh.
                        if (current != null)
                        {
                            sb.Append(current.pbq());
                            if (mode == RecognitionMode.Mixed)
                            {
                                padding = new StringBuilder();
                                // Mixed mode pads the text out to the break's right edge: the gap
                                // divided by current.pca() gives a space count, rounded up only
                                // when its fraction exceeds 0.6. Example: 2.5 gives 2 spaces, 2.7
                                // gives 3 and 0.5 gives none.
                                spaceCount = (lineBreak.GetBounds().Right - current.pbx().Right) / current.pca();
                                if (spaceCount > 0.6f)
                                {
                                    fullSpaces = (int)Math.Floor(spaceCount);
                                    if (spaceCount - fullSpaces > 0.6f)
                                    {
                                        spaceTotal = fullSpaces + 1;
                                    }
                                    else
                                    {
                                        spaceTotal = fullSpaces;
                                    }
                                    for (int j = 0; j < spaceTotal; j++)
                                    {
                                        padding.Append(' ');
                                    }
                                }
                                sb.Append(padding.ToString());
                            }
                            current.pbn(sb.ToString());
                            current.pbn(current.pbp() + extraLength);
                            if (current.pbt() != SuperscriptStateEnum.Regular)
                            {
                                current.pbn(next.pbo());
                            }
                            result.Add(current);
                        }
                        previous = null;
                        current = null;
                        result.Add(lineBreak);
                        sb.Length = 0;
                        extraLength = 0;
                    }
                }
                else
                {
                    // Only the first list entry gets a leading prefix computed from offset and
                    // limit; if the list starts with a line break, no prefix is added.
                    if (i == 0)
                    {
                        prefix = next.pbn(offset, limit, ref width);
                        if (prefix.Length > 0)
                        {
                            next.pbn(string.Concat(prefix, next.pbq()));
                        }
                    }
                    if (current != null)
                    {
                        sb.Append(current.pbq());
                        // The gap is measured from the end of the previous segment, which is pbs()
                        // plus its pbz() width. It goes into sb even when the merge test below
                        // fails, so it ends up attached to the end of the flushed segment.
                        gap = next.pbn(current.pbs() + current.pbz().Width, limit, ref width);
                        extraLength += gap.Length;
                        if (gap.Length > 0)
                        {
                            sb.Append(gap);
                        }
                        // When the two segments cannot merge, the current segment is emitted with
                        // everything collected so far and the buffers restart. When they can
                        // merge, current's text stays in sb and current is not emitted on its own.
                        if (!next.pbn((object)current))
                        {
                            current.pbn(sb.ToString());
                            current.pbn(current.pbp() + extraLength);
                            sb.Length = 0;
                            extraLength = 0;
                            if (current.pbt() != SuperscriptStateEnum.Regular)
                            {
                                current.pbn(next.pbo());
                            }
                            result.Add(current);
                        }
                    }
                }
                // previous tracks the segment before current and is used only for the trailing gap
                // after the loop.
                if (current != null)
                {
                    previous = current;
                }
                current = next;
            }
            // If the list is empty or ends with a line break, there is no pending segment, so the
            // result is returned as built.
            if (current == null)
            {
                return result;
            }
            // Otherwise the last segment is emitted. When merged text is waiting in sb, that text
            // is put in front of the segment's own text together with a trailing gap string from
            // previous, and extraLength gains one more when that gap equals the string from
            // PdfNamedAction.b.
            if (sb.Length != 0 && previous != null)
            {
                tail = previous.pbn(current.pbs() + current.pbz().Width, limit, ref width);
                if (tail == PdfNamedAction.b("", 14))
                {
                    extraLength++;
                }
                current.pbn(current.pbp() + extraLength);
                current.pbn(string.Concat(sb.ToString(), tail, current.pbq()));
            }
            result.Add(current);
            return result;
        }

        /// <summary>
        /// Wraps every TextRun from both script lists and from the main list in a TextSegment
        /// tagged with a SuperscriptStateEnum value. Line breaks are kept as they are, and other
        /// element types are dropped. Everything is then sorted with the shared layoutComparer, so
        /// script runs and main runs are mixed in that comparer's order.
        /// </summary>
        private ArrayList CollectSegments(bool flag)
        {
            ArrayList result = new ArrayList();
            if (this.hasSubscript)
            {
                foreach (ContentItem item in subscriptParts)
                {
                    TextRun run = item.mnj() as TextRun;
                    if (run != null)
                    {
                        result.Add(new TextSegment(run, flag, SuperscriptStateEnum.Superscript));
                    }
                }
            }
            if (this.hasSuperscript)
            {
                foreach (ContentItem item in superscriptParts)
                {
                    TextRun run = item.mnj() as TextRun;
                    if (run != null)
                    {
                        result.Add(new TextSegment(run, flag, SuperscriptStateEnum.Subscript));
                    }
                }
            }
            foreach (ContentItem item in this)
            {
                TextRun run = item.mnj() as TextRun;
                if (run != null)
                {
                    result.Add(new TextSegment(run, flag, SuperscriptStateEnum.Regular));
                }
                else
                {
                    LineBreak lineBreak = item.mnj() as LineBreak;
                    if (lineBreak != null)
                    {
                        result.Add(lineBreak);
                    }
                }
            }
            result.Sort(layoutComparer);
            return result;
        }

        /// <summary>
        /// Returns only the script items, superscript ones first and then subscript ones. Main runs
        /// are not included, and the result is empty when neither flag is set.
        /// </summary>
        [SpecialName]
        internal ElementCollection EnumerateItems()
        {
            ElementCollection result = new ElementCollection();
            if (this.hasSuperscript)
            {
                foreach (ContentItem item in superscriptParts)
                {
                    result.Add(item);
                }
            }
            if (this.hasSubscript)
            {
                foreach (ContentItem item in subscriptParts)
                {
                    result.Add(item);
                }
            }
            return result;
        }


        /// <summary>
        /// When script parts exist, the main elements and both script lists are pooled and passed
        /// to ElementHelper.acwb. They are then concatenated in the list's resulting order,
        /// followed by a CRLF. Without script parts, the base text is used unchanged.
        /// </summary>
        [SpecialName]
        internal override string GetText()
        {
            string result;
            if (this.hasSuperscript | this.hasSubscript)
            {
                ArrayList list2 = new ArrayList();
                for (int i = 0; i < vqq(); i++)
                {
                    list2.Add(base.__n5feceb66ffc86f38d952786c(i));
                }
                if (this.hasSuperscript)
                {
                    for (int i = 0; i < superscriptParts.vqq(); i++)
                    {
                        list2.Add(superscriptParts.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                if (this.hasSubscript)
                {
                    for (int i = 0; i < subscriptParts.vqq(); i++)
                    {
                        list2.Add(subscriptParts.__n5feceb66ffc86f38d952786c(i));
                    }
                }
                ElementHelper.acwb(list2);
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < list2.Count; i++)
                {
                    stringBuilder.Append(((BaseElement)list2[i]).GetText());
                }
                stringBuilder.Append("\r\n");
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.GetText();
            }
            return result;
        }

        [SpecialName]
        internal RectangleF GetLayoutBounds()
        {
            return this.vqo();
        }

        /// <summary>
        /// Undefined marks the style as not yet computed. Add and the constructors reset it to
        /// Undefined, so the next call recomputes it from the current content.
        /// </summary>
        [SpecialName]
        internal override FontStyle GetFontStyle()
        {
            if (this.style != FontStyle.Undefined)
            {
                return style;
            }
            this.ComputeFontStyle();
            return style;
        }

        /// <summary>
        /// Takes the origin from the main list when it has entries, otherwise from the first
        /// superscript part and then from the first subscript part. A block with no content at all
        /// throws InvalidOperationException.
        /// </summary>
        [SpecialName]
        internal override System.Drawing.PointF GetOrigin()
        {
            PointF point;
            if (vqq() != 0)
            {
                point = base.__nd4735e3a265e16eee03f5971();
            }
            else if (this.hasSuperscript)
            {
                point = superscriptParts.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
            }
            else if (this.hasSubscript)
            {
                point = subscriptParts.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
            }
            else
            {
                throw new InvalidOperationException();
            }
            return point;
        }

        /// <summary>
        /// Moves the block so that its main origin lands on origin, applying the offset from the
        /// current base origin to the main list, both script lists and the cached bounds. Example:
        /// origin (100, 50) with a current origin of (90, 40) shifts everything by (10, 10).
        /// </summary>
        [SpecialName]
        internal override void __n5feceb66ffc86f38d952786c(PointF origin)
        {
            PointF point = new PointF(origin.X - base.__nd4735e3a265e16eee03f5971().X, origin.Y - base.__nd4735e3a265e16eee03f5971().Y);
            this.vqn(point);
            if (this.hasSuperscript)
            {
                this.superscriptParts.vqn(point);
            }
            if (this.hasSubscript)
            {
                this.subscriptParts.vqn(point);
            }
            bounds.X += point.X;
            bounds.Y += point.Y;
        }

        [SpecialName]
        internal bool IsSuperscriptEnabled()
        {
            return this.hasSuperscript;
        }

        [SpecialName]
        internal bool IsSubscriptEnabled()
        {
            return this.hasSubscript;
        }


        /// <summary>
        /// The flags are set by the first AddSubscript or AddSuperscript call and are never cleared
        /// in this class; the lists they guard stay null until then.
        /// </summary>
        internal bool hasSubscript;
        internal bool hasSuperscript;
        internal ElementList subscriptParts;
        internal ElementList superscriptParts;
        /// <summary>
        /// Cached outer rectangle of the main and script parts, kept current by RecalculateBounds
        /// and shifted by the move method.
        /// </summary>
        internal RectangleF bounds;
        /// <summary>
        /// Cached dominant font style; FontStyle.Undefined means it must be recomputed.
        /// </summary>
        internal FontStyle style;

        /// <summary>
        /// The share of characters a style must exceed, strictly, to count as dominant in
        /// ComputeFontStyle.
        /// </summary>
        internal static float scaleThreshold=0.7f;
        /// <summary>
        /// Shared comparer obtained from TextSegment.pbn(), used to order segments in
        /// CollectSegments.
        /// </summary>
        internal static IComparer layoutComparer = TextSegment.pbn();

    }
}
