/*
 * Represents one text line built from layout elements, keeping body elements apart from
 * superscript ("leading") and subscript ("trailing") lists that are filled on demand.
 * Constructors, Matches and the Append methods add elements, then call UpdateBounds to refresh the
 * cached rectangle and reset the cached style so Style() recomputes it on next read.
 * SplitIntoLines and CollectSegments turn the body and both script lists into position-sorted
 * segments and join them into text pieces with computed gap spaces. Location, Text and Write treat
 * the body and both script lists as one unit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;


    /// <summary>
    /// 文本行，包含正文元素以及上标、下标元素
    /// </summary>
    internal class TextLine : ElementList
    {
        /// <summary>
        /// Fraction of a line's characters, from 0 to 1, that one style must exceed before
        /// ComputeStyle records it for the whole line; it is set to 0.7 in the static constructor.
        /// </summary>
        private static readonly float styleThreshold;
        /// <summary>
        /// Orders the mixed TextSegment and InlineElement entries in CollectSegments; it is created
        /// once by TextSegment.CreateComparer in the static constructor.
        /// </summary>
        private static readonly IComparer segmentComparer;

        /// <summary>
        /// Set to true on the first AppendLeading call and never cleared; every read of leading is
        /// guarded by this flag, because the list stays null until that first call.
        /// </summary>
        private bool hasLeading;
        /// <summary>
        /// Same role as hasLeading, but for the trailing list, which is also created lazily on the
        /// first AppendTrailing call.
        /// </summary>
        private bool hasTrailing;
        private ElementList leading;
        private ElementList trailing;
        /// <summary>
        /// Cached rectangle returned by Bounds(); UpdateBounds rebuilds it and the Location setter
        /// shifts it in place.
        /// </summary>
        private RectangleF bounds;
        /// <summary>
        /// Cached result of ComputeStyle; FontStyle.Undefined means it must be computed again, so
        /// every mutating path sets it back to that value.
        /// </summary>
        private FontStyle style;

        /// <summary>
        /// 通过元素列表创建文本行
        /// </summary>
        /// <param name="objects">元素列表</param>
        internal TextLine(ElementList objects)
        {
            // UpdateBounds runs after each single Add here, so the cached rectangle is rebuilt
            // once per element rather than once at the end.
            for (int i = 0; i < objects.Count(); ++i)
            {
                Add(objects.ElementAt(i));
                UpdateBounds();
            }
            // Style is left Undefined so the first Style() call computes it from the elements that
            // are now present.
            style = FontStyle.Undefined;
        }

        /// <summary>
        /// 通过内容项列表创建文本行
        /// </summary>
        /// <param name="objects">内容项列表</param>
        internal TextLine(ContentItemList objects)
        {
            foreach (ContentItem syntax in objects)
            {
                // Only the element of each content item goes into the line; the item itself is not
                // kept.
                Add(syntax.Element());
                syntax.Bounds();
                UpdateBounds();
            }
            style = FontStyle.Undefined;
        }

        /// <summary>
        /// 通过动态数组对象来创建文本行
        /// </summary>
        /// <param name="list">对象数组</param>
        internal TextLine(ArrayList list)
            : base(list)
        {
            // The base constructor has already taken the list's items, so only the cached
            // rectangle and style remain to set up.
            UpdateBounds();
            style = FontStyle.Undefined;
        }

        /// <summary>
        /// 通过单个文本块创建文本行
        /// </summary>
        /// <param name="layer">文本块</param>
        internal TextLine(TextRun layer)
            : base((LayoutElement)layer)
        {
            UpdateBounds();
            style = FontStyle.Undefined;
        }

        /// <summary>
        /// Draws the body, then its bounding box, then each script list with its own pen, so the
        /// boxes of the body, subscripts and superscripts can be told apart when drawn.
        /// </summary>
        internal override void Write(BackgroundItem canvas)
        {
            base.Write(canvas);
            BoundsPainter.DrawBounds(canvas, Bounds(), BoundsPainter.LinePen);

            // 下标
            if (hasTrailing)
            {
                trailing.Write(canvas);
                BoundsPainter.DrawBounds(canvas, trailing.Bounds(), BoundsPainter.TrailingPen);
            }

            // 上标
            if (hasLeading)
            {
                leading.Write(canvas);
                BoundsPainter.DrawBounds(canvas, leading.Bounds(), BoundsPainter.LeadingPen);
            }
        }

        /// <summary>
        /// Tries to absorb another element into this line and returns whether it could; on false,
        /// no element has been added and the cached bounds and style are left as they were.
        /// </summary>
        internal override bool Matches(LayoutElement element)
        {
            bool merged = true;

            // Plain runs and inline elements go straight into the body list through base.Add.
            if (element is TextRun || element is InlineElement)
            {
                base.Add(element);
            }
            else
            {
                // A whole TextLine is merged part for part: its body joins this body, its
                // subscripts go through AppendTrailing and its superscripts through AppendLeading.
                TextLine block = element as TextLine;
                if (block != null)
                {
                    for (int i = 0; i < block.Count(); ++i)
                    {
                        Add(block.ElementAt(i));
                    }

                    if (block.hasTrailing)
                    {
                        for (int i = 0; i < block.trailing.Count(); ++i)
                        {
                            AppendTrailing(block.trailing.ElementAt(i));
                        }
                    }

                    if (block.hasLeading)
                    {
                        for (int i = 0; i < block.leading.Count(); ++i)
                        {
                            AppendLeading(block.leading.ElementAt(i));
                        }
                    }
                }
                else
                {
                    // Any other element list or a LineBlock is flattened, with each item's element
                    // added to the body.
                    ElementList list = element as ElementList;
                    if (list != null)
                    {
                        foreach (ContentItem item in list)
                        {
                            Add(item.Element());
                        }
                    }
                    else
                    {
                        LineBlock lineBlock = element as LineBlock;
                        if (lineBlock != null)
                        {
                            foreach (ContentItem item in lineBlock)
                            {
                                Add(item.Element());
                            }
                        }
                        else
                        {
                            // An element of any other type is not merged, and the method returns
                            // before touching bounds or style.
                            merged = false;
                        }
                    }
                }
            }

            if (!merged)
            {
                return false;
            }

            // Reached only after something was merged; the bounds are refreshed and the style is
            // reset so both reflect the new content.
            UpdateBounds();
            style = FontStyle.Undefined;
            return true;
        }

        /// <summary>
        /// 追加上标对象
        /// </summary>
        /// <param name="element">追加的对象</param>
        internal void AppendLeading(LayoutElement element)
        {
            hasLeading = true;
            if (leading == null)
            {
                leading = new ElementList();
            }

            if (element is TextRun)
            {
                leading.Add(element);
            }
            else
            {
                // Plain runs are the only non-TextLine element accepted; anything else reaches the
                // throw below.
                TextLine block = element as TextLine;

                // 类型不匹配
                if (block == null)
                {
                    throw new InvalidOperationException("");
                }

                for (int i = 0; i < block.Count(); ++i)
                {
                    leading.Add(block.ElementAt(i));
                }

                if (block.hasTrailing)
                {
                    for (int i = 0; i < block.trailing.Count(); ++i)
                    {
                        leading.Add(block.trailing.ElementAt(i));
                    }
                }

                if (block.hasLeading)
                {
                    for (int i = 0; i < block.leading.Count(); ++i)
                    {
                        leading.Add(block.leading.ElementAt(i));
                    }
                }
            }

            UpdateBounds();
        }

        /// <summary>
        /// 追加下标对象
        /// </summary>
        /// <param name="element">追加的对象</param>
        internal void AppendTrailing(LayoutElement element)
        {
            // Mirror of AppendLeading for the subscript list: a TextLine's body and both of its
            // script lists are all moved into this subscript list, and any element type other than
            // TextRun or TextLine throws.
            hasTrailing = true;
            if (trailing == null)
            {
                trailing = new ElementList();
            }

            if (element is TextRun)
            {
                trailing.Add(element);
            }
            else
            {
                TextLine block = element as TextLine;

                // 类型不匹配
                if (block == null)
                {
                    throw new InvalidOperationException("");
                }

                for (int i = 0; i < block.Count(); ++i)
                {
                    trailing.Add(block.ElementAt(i));
                }

                if (block.hasTrailing)
                {
                    for (int i = 0; i < block.trailing.Count(); ++i)
                    {
                        trailing.Add(block.trailing.ElementAt(i));
                    }
                }

                if (block.hasLeading)
                {
                    for (int i = 0; i < block.leading.Count(); ++i)
                    {
                        trailing.Add(block.leading.ElementAt(i));
                    }
                }
            }

            UpdateBounds();
        }

        /// <summary>
        /// 更新文本行矩形
        /// </summary>
        private void UpdateBounds()
        {
            // 更新矩形
            base.MarkDirty();

            // 初始化新矩形
            bounds = ElementWriter.EmptyBounds();

            // The hasLeading test in the loop condition stops leading being read while it is still
            // null. Example: with bounds at Y=10 and Height=20, a superscript whose top is 4 adds
            // 10-4=6 to the height, making 26, and moves Y to 4, so the bottom stays at 30.
            for (int i = 0; hasLeading && i < leading.Count(); ++i)
            {
                if (bounds.Top > leading.ElementAt(i).Bounds().Top)
                {
                    bounds.Height += bounds.Top - leading.ElementAt(i).Bounds().Top;
                    bounds.Y = leading.ElementAt(i).Bounds().Y;
                }

                if (bounds.Left > leading.ElementAt(i).Bounds().Left)
                {
                    bounds.Width += bounds.Left - leading.ElementAt(i).Bounds().Left;
                    bounds.X = leading.ElementAt(i).Bounds().X;
                }

                // Growing past the right edge only adds width, because X, the left edge, stays
                // where it is.
                if (bounds.Right < leading.ElementAt(i).Bounds().Right)
                {
                    bounds.Width += leading.ElementAt(i).Bounds().Right - bounds.Right;
                }
            }

            for (int i = 0; hasTrailing && i < trailing.Count(); ++i)
            {
                // Subscripts extend only the bottom edge; the top is never raised here, because
                // subscripts sit below the body.
                if (bounds.Bottom < trailing.ElementAt(i).Bounds().Bottom)
                {
                    bounds.Height += trailing.ElementAt(i).Bounds().Bottom - bounds.Bottom;
                }

                if (bounds.Left > trailing.ElementAt(i).Bounds().Left)
                {
                    bounds.Width += bounds.Left - trailing.ElementAt(i).Bounds().Left;
                    bounds.X = trailing.ElementAt(i).Bounds().X;
                }

                if (bounds.Right < trailing.ElementAt(i).Bounds().Right)
                {
                    bounds.Width += trailing.ElementAt(i).Bounds().Right - bounds.Right;
                }
            }
        }

        /// <summary>
        /// 更新文本行中的对象样式
        /// </summary>
        private void ComputeStyle()
        {
            // Index 0 counts regular characters, 1 bold and 2 italic.
            float[] styleCounter = new float[3];
            int totalLength = 0;

            for (int i = 0; i < Count(); ++i)
            {
                // 常规字符
                if ((ElementAt(i).Style() & FontStyle.Regular) == FontStyle.Regular)
                {
                    styleCounter[0] += ElementAt(i).Text().Length;
                }

                // 加粗字符
                if ((ElementAt(i).Style() & FontStyle.Bold) == FontStyle.Bold)
                {
                    styleCounter[1] += ElementAt(i).Text().Length;
                }

                // 斜体字符
                if ((ElementAt(i).Style() & FontStyle.Italic) == FontStyle.Italic)
                {
                    styleCounter[2] += ElementAt(i).Text().Length;
                }

                // 走过的字符数
                totalLength += ElementAt(i).Text().Length;
            }

            for (int i = 0; i < 3; ++i)
            {
                styleCounter[i] /= totalLength;
            }

            bool bUpdate = false;
            for (int index = 0; index < 3; ++index)
            {
                // 超过阈值的字符都是相同的样式
                if (styleCounter[index] > styleThreshold)
                {
                    if (index == 0)
                    {
                        // 常规字符
                        style |= FontStyle.Regular;
                        bUpdate = true;
                    }
                    else if (index == 1)
                    {
                        // 加粗字符
                        style |= FontStyle.Bold;
                        bUpdate = true;
                    }
                    else if (index == 2)
                    {
                        // 斜体字符
                        style |= FontStyle.Italic;
                        bUpdate = true;
                    }
                }
            }

            // When no style passes the threshold, the line is marked Mixed.
            if (!bUpdate)
            {
                style = FontStyle.Mixed;
            }
        }

        internal override RectangleF Bounds()
        {
            return bounds;
        }

        /// <summary>
        /// 将文本行拆分为文本片段，按间距补充空格
        /// </summary>
        internal ArrayList SplitIntoLines(bool flag, RecognitionMode mode, float startX, float tolerance)
        {
            ArrayList lines = new ArrayList();
            // A line with an empty child yields an empty result.
            if (HasEmptyChild())
            {
                return lines;
            }

            ArrayList segments = CollectSegments(flag);
            StringBuilder buffer = new StringBuilder(Count());
            TextSegment current = null;
            TextSegment previous = null;
            // Counts the gap characters inserted into the current buffer; each piece's index is
            // shifted by this count when the piece is finished.
            int inserted = 0;
            // Passed by ref to every GapText call, so any remainder one gap measurement leaves is
            // carried into the next one.
            float carry = 0f;

            for (int index = 0; index < segments.Count; ++index)
            {
                TextSegment segment = segments[index] as TextSegment;
                if (segment == null)
                {
                    InlineElement inline = segments[index] as InlineElement;
                    if (inline != null)
                    {
                        if (current != null)
                        {
                            buffer.Append(current.Text());
                            // In Layout mode the horizontal gap before the inline element is
                            // turned into spaces at the text's space width. Example: a gap of 14
                            // with a space width of 5 gives ratio 2.8, floor 2, fraction 0.8 >
                            // 0.6, so 3 spaces; a gap of 11 gives 2.2, which is 2 spaces; a ratio
                            // of 0.6 or less gives none.
                            if (mode == RecognitionMode.Layout)
                            {
                                StringBuilder spaces = new StringBuilder();
                                float gap = inline.Bounds().Right - current.Bounds().Right;
                                double ratio = gap / current.SpaceWidth();
                                if (ratio > 0.6f)
                                {
                                    int whole = (int)Math.Floor(ratio);
                                    int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                    for (int k = 0; k < count; ++k)
                                    {
                                        spaces.Append(' ');
                                    }
                                }
                                buffer.Append(spaces.ToString());
                            }

                            current.SetText(buffer.ToString());
                            current.SetIndex(current.Index() + inserted);
                            if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                            {
                                current.SetIndex(segment.StartIndex());
                            }
                            lines.Add(current);
                        }

                        // After the inline element, no segment is pending, so the buffer and
                        // inserted count start fresh.
                        previous = null;
                        current = null;
                        lines.Add(inline);
                        buffer.Length = 0;
                        inserted = 0;
                    }
                }
                else
                {
                    if (index == 0)
                    {
                        // Only the first entry gets leading gap text measured from startX; the
                        // first entry is skipped here when it is an inline element.
                        string lead = segment.GapText(startX, tolerance, ref carry);
                        if (lead.Length > 0)
                        {
                            segment.SetText(string.Concat(lead, segment.Text()));
                        }
                    }

                    if (current != null)
                    {
                        buffer.Append(current.Text());
                        // The gap to this segment is measured from the right edge of the previous
                        // segment, which is its Left plus its width.
                        string gapText = segment.GapText(current.Left() + current.Size().Width, tolerance, ref carry);
                        inserted += gapText.Length;
                        if (gapText.Length > 0)
                        {
                            buffer.Append(gapText);
                        }

                        // When this segment does not continue the previous one, the buffered text
                        // is stored on the previous segment and that segment is added to the
                        // result. When it does continue, the buffer keeps growing and the text
                        // goes onto a later segment.
                        if (!segment.ContinuesFrom(current))
                        {
                            current.SetText(buffer.ToString());
                            current.SetIndex(current.Index() + inserted);
                            buffer.Length = 0;
                            inserted = 0;
                            if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                            {
                                current.SetIndex(segment.StartIndex());
                            }
                            lines.Add(current);
                        }
                    }
                }

                if (current != null)
                {
                    previous = current;
                }
                // The segment just seen becomes the pending segment; previous keeps the one before
                // it, which the tail step below needs.
                current = segment;
            }

            if (current == null)
            {
                return lines;
            }

            // Text still in the buffer belongs before the last segment: it is joined as buffer,
            // gap text from previous, then the last segment's own text. When that gap text is
            // empty, the index is shifted by one more place.
            if (buffer.Length != 0 && previous != null)
            {
                string tail = previous.GapText(current.Left() + current.Size().Width, tolerance, ref carry);
                if (tail == "")
                {
                    inserted++;
                }
                current.SetIndex(current.Index() + inserted);
                current.SetText(string.Concat(buffer.ToString(), tail, current.Text()));
            }

            lines.Add(current);
            return lines;
        }

        /// <summary>
        /// 收集上标、下标和正文的文本片段并排序
        /// </summary>
        private ArrayList CollectSegments(bool flag)
        {
            ArrayList segments = new ArrayList();

            if (hasLeading)
            {
                foreach (ContentItem item in leading)
                {
                    TextRun run = item.Element() as TextRun;
                    if (run != null)
                    {
                        segments.Add(new TextSegment(run, flag, SuperscriptStateEnum.Superscript));
                    }
                }
            }

            if (hasTrailing)
            {
                foreach (ContentItem item in trailing)
                {
                    TextRun run = item.Element() as TextRun;
                    if (run != null)
                    {
                        segments.Add(new TextSegment(run, flag, SuperscriptStateEnum.Subscript));
                    }
                }
            }

            foreach (ContentItem item in this)
            {
                TextRun run = item.Element() as TextRun;
                if (run != null)
                {
                    segments.Add(new TextSegment(run, flag, SuperscriptStateEnum.Regular));
                }
                else
                {
                    InlineElement inline = item.Element() as InlineElement;
                    if (inline != null)
                    {
                        segments.Add(inline);
                    }
                }
            }

            segments.Sort(segmentComparer);
            return segments;
        }

        /// <summary>
        /// 获取下标和上标的内容项
        /// </summary>
        internal ContentItemList Elements()
        {
            ContentItemList items = new ContentItemList();

            if (hasTrailing)
            {
                foreach (ContentItem item in trailing)
                {
                    items.Add(item);
                }
            }

            if (hasLeading)
            {
                foreach (ContentItem item in leading)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// With no scripts, the base text is returned unchanged. Otherwise body, subscript and
        /// superscript elements are pooled, sorted by position with ElementSorter, and their texts
        /// joined in that order.
        /// </summary>
        internal override string Text()
        {
            if (!(hasTrailing || hasLeading))
            {
                return base.Text();
            }

            ArrayList all = new ArrayList();
            for (int i = 0; i < Count(); ++i)
            {
                all.Add(base.ElementAt(i));
            }

            if (hasTrailing)
            {
                for (int i = 0; i < trailing.Count(); ++i)
                {
                    all.Add(trailing.ElementAt(i));
                }
            }

            if (hasLeading)
            {
                for (int i = 0; i < leading.Count(); ++i)
                {
                    all.Add(leading.ElementAt(i));
                }
            }

            ElementSorter.SortByPosition(all);

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < all.Count; ++i)
            {
                text.Append(((LayoutElement)all[i]).Text());
            }
            text.Append("");
            return text.ToString();
        }

        /// <summary>
        /// Computes the style lazily and caches it until a mutating call resets it to Undefined.
        /// </summary>
        internal override FontStyle Style()
        {
            if (style == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }

        /// <summary>
        /// Uses the body's location when the body has elements, otherwise the first subscript, then
        /// the first superscript; a line with no elements in any list throws.
        /// </summary>
        internal override PointF Location()
        {
            if (Count() != 0)
            {
                return base.Location();
            }

            if (hasTrailing)
            {
                return trailing.ElementAt(0).Location();
            }

            if (hasLeading)
            {
                return leading.ElementAt(0).Location();
            }

            throw new InvalidOperationException("");
        }

        /// <summary>
        /// Moves the whole line so that the body location becomes value: the same offset shifts the
        /// body, both script lists and the cached rectangle. The rectangle is shifted in place
        /// instead of being rebuilt through UpdateBounds.
        /// </summary>
        internal override void Location(PointF value)
        {
            PointF offset = new PointF(value.X - base.Location().X, value.Y - base.Location().Y);
            Offset(offset);

            if (hasTrailing)
            {
                trailing.Offset(offset);
            }

            if (hasLeading)
            {
                leading.Offset(offset);
            }

            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }

        internal bool HasTrailing()
        {
            return hasTrailing;
        }

        internal bool HasLeading()
        {
            return hasLeading;
        }

        /// <summary>
        /// Sets the 0.7 style threshold and builds the shared segment comparer once for all
        /// instances.
        /// </summary>
        static TextLine()
        {
            styleThreshold = 0.7f;
            segmentComparer = TextSegment.CreateComparer();
        }
    }
