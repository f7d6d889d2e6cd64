/*
 * Groups layout elements into a list-like container and derives spacing, line height and edge
 * offsets from the vertical positions of its items. IsAlignedWith is the entry point for adding:
 * text and inline elements either merge into an existing styled text child on the same line or go
 * to the base add, while groups, containers and content items are flattened or wrapped and fed
 * back through the same method. ProcessItems calls it for each list entry. ComputeVerticalGaps
 * produces the top-to-top distances that AverageSpacing and ComputedHeight reduce to one value,
 * and IndexOfItem maps an item to its gap in a parent group.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;


namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Element
{
    internal class ElementGroup: IElementContainer
    {
        /// <summary>
        /// An incoming text or inline element counts as overlapping the group when the overlap
        /// ratio, measured in either direction, is at least this fraction.
        /// </summary>
        private static float MinOverlapRatio = 0.75f;
        private static float LineTolerance = 1.5f;

        #region 辅助方法


        /// <summary>
        /// 绘制元素及其边框
        /// </summary>
        /// <param name="context"></param>
        internal override void Render(RenderContext context)
        {
            base.Render(context);
            ElementRenderer.DrawBounds(context, this.Bounds, ElementRenderer.GroupColor);
            return;
        }

        /// <summary>
        /// 向列表添加元素
        /// 与列表重叠的文本元素合并到同一行的子元素中
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        internal override bool IsAlignedWith(LayoutElement element)
        {
            // Returns true for every text or inline element, whether it was merged into a child or
            // passed to the base add.
            if (element is StyledTextElement || element is InlineElement)
            {
                if (LayoutMath.OverlapRatio(element, this) >= MinOverlapRatio
                    || LayoutMath.OverlapRatio(this, element) >= MinOverlapRatio)
                {
                    bool merged = false;
                    // Takes the first child whose element is styled text and whose location and
                    // bounds tops are both close to the new element's (bounds within 1.5); that
                    // child absorbs the element and the search stops.
                    foreach (ElementWrapper wrapper in this)
                    {
                        if (!LayoutMath.AreClose(wrapper.Element().Location.Y, element.Location.Y))
                            continue;
                        if (!LayoutMath.AreClose(wrapper.Element().Bounds.Y, element.Bounds.Y, 1.5))
                            continue;
                        if (!(wrapper.Element() is StyledTextElement))
                            continue;

                        ((IElementContainer)(StyledTextElement)wrapper.Element()).IsAlignedWith(element);
                        merged = true;
                        break;
                    }
                    // No same-line text child was found, so the element becomes a separate item
                    // through the base implementation.
                    if (!merged)
                        base.IsAlignedWith(element);
                }
                else
                {
                    // Too little overlap: the element is added as its own item without searching
                    // for a line to merge with.
                    base.IsAlignedWith(element);
                }
                return true;
            }

            // 添加的序列是列表
            ElementGroup group = element as ElementGroup;
            if (group != null)
            {
                // Flattens a nested group: each child is re-added on its own and goes through the
                // text, group and container checks again, so the group is never kept as one item.
                foreach (ElementWrapper wrapper in group)
                    this.IsAlignedWith(wrapper.Element());
                return true;
            }

            // 添加的文档序列
            ContentItem item = element as ContentItem;
            if (item != null)
            {
                // Wraps the content item in a StyledTextElement and re-adds it, which sends it
                // down the text branch above.
                StyledTextElement text = new StyledTextElement(item);
                this.IsAlignedWith((LayoutElement)text);
                return true;
            }

            IElementContainer container = element as IElementContainer;
            // 添加的序列是非列表文档序列组成
            if ((object)container != null)
            {
                foreach (ElementWrapper wrapper in container)
                {
                    this.IsAlignedWith(wrapper.Element());
                }
                return true;
            }
            // Any other element type is not added, and the caller gets false.
            return false;
        }
        #endregion

        #region 添加元素

        /// <summary>
        /// 逐个添加列表中的元素
        /// </summary>
        internal override void ProcessItems(ArrayList list)
        {
            // foreach casts each entry to LayoutElement, so an entry of another type throws
            // InvalidCastException; entries are added in list order, which decides which text
            // child a later element merges into.
            foreach (LayoutElement value in list)
            {
                this.IsAlignedWith(value);
            }
            return;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 行间距，由列表各项之间的距离计算
        /// </summary>
        internal float AverageSpacing
        {
            get
            {
                //列表项个数小于3时所用的方法
                if (this.Count() <= 2)
                    return 0;

                // One representative value is taken from the Count - 1 top-to-top gaps and divided
                // by Margin; with Margin 0 the double division gives infinity or NaN instead of
                // throwing.
                double spacing = ListMath.Representative(this.ComputeVerticalGaps());

                spacing /= this.Margin;

                return (float)spacing;
            }
        }
        #endregion
        #region 公用方法

        /// <summary>
        /// 获取从起始项到结束项之间相邻子元素上边的距离
        /// 返回列表的大小为 结束项 - 起始项 - 1
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        internal ArrayList ComputeWindowGaps(int start, int end)
        {
            if (start < 0)
                throw new ArgumentException("表行数不符合要求！" + this.ToString());

            if (end > this.Count())
                throw new ArgumentException("表行数不符合要求！" + this.ToString());

            ArrayList gaps = new ArrayList();

            // Gives end - start - 1 gaps: for start 1 and end 4 the list holds Y[2] - Y[1] and
            // Y[3] - Y[2], and when end - start is 1 or less the loop never runs and the list is
            // empty.
            int gapCount = end - start - 1;

            for (int index = 0; index < gapCount; index++)
            {
                double distance = this.ElementAt(index + start + 1).Location.Y - this.ElementAt(index + start).Location.Y;
                gaps.Add(distance);
            }
            return gaps;
        }

        internal ArrayList ComputeVerticalGaps()
        {
            ArrayList arrayList = new ArrayList();

            if (this.Count() <= 1)
                return arrayList;

            double left = this.ElementAt(0).Location.Y;

            for (int index = 1; index < this.Count(); index ++)
            {
                // Each gap is the current item's Location.Y minus the previous item's, so Ys of
                // 10, 24 and 38 give [14, 14]; an item placed above its predecessor gives a
                // negative gap.
                double num = this.ElementAt(index).Location.Y - left;
                arrayList.Add(num);
                left = this.ElementAt(index).Location.Y;
            }

            return arrayList;
        }

        /// <summary>
        /// 求与给出的行同一高度的项在列表中的序列号减一（从第二项开始查找）
        /// 
        /// 如不存在给出的行，返回-1
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        internal int IndexOfItem(LayoutElement element)
        {
            // Compares Location.Y exactly, so a slightly shifted item is not found; the returned i
            // - 1 is the index in ComputeVerticalGaps of the gap that ends at item i.
            for (int i = 1; i < this.Count(); i++)
            {
                if (this.ElementAt(i).Location.Y == element.Location.Y)
                {
                    return i - 1;
                }
            }
            return -1;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 行高
        /// 
        /// 多项时由各项间距计算，单项时取父列表中的间距或子元素的高度
        /// </summary>
        internal float ComputedHeight
        {
            get
            {
                double height = 0;
                if (this.Count() > 1)
                {
                    ArrayList gaps = this.ComputeVerticalGaps();
                    // Rounds the representative gap to the nearest 0.5 by doubling, rounding and
                    // halving: 13.7 becomes 27.4, then 27, then 13.5; Math.Round sends midpoints
                    // to even, so 13.75 gives 14.
                    height = ListMath.Representative(gaps);
                    height *= 2;
                    height = System.Math.Round(height);
                    height /= 2;
                }
                else if (this.Parent() != null)
                {
                    ElementGroup parent = this.Parent() as ElementGroup;

                    if (parent != null)
                    {
                        ArrayList gaps = parent.ComputeVerticalGaps();
                        // For a single item the gap above this group in the parent is used; if
                        // this is the parent's first item or no item shares its Y, the parent's
                        // own height is computed instead, which can recurse up through nested
                        // groups.
                        int index = parent.IndexOfItem(this);
                        if (index > -1)
                        {
                            height = (double)gaps[index];
                        }
                        else
                        {
                            height = parent.ComputedHeight;
                        }

                        // A height under 6 is replaced by this group's bounds height when that is
                        // more than 1 larger, e.g. a gap of 4 with bounds height 10 gives 10.
                        if (height < 6)
                        {
                            RectangleF rect = this.Bounds;

                            if (rect.Height - height > 1)
                            {
                                height = this.Bounds.Height;
                            }
                        }
                    }
                }

                if (height == 0)
                {
                    // Fallback for exactly one item: the tallest child height plus 0.5, with any
                    // inline child counting as at least 1; when that still gives 0, or with no
                    // items or several items, 12 is used.
                    if (this.Count() == 1)
                    {
                        for (int i = 0; i < this.ElementAt(0).ChildCount(); i++)
                        {
                            InlineElement inline = this.ElementAt(0).ElementAt(i) as InlineElement;

                            if (inline != null)
                            {
                                height = System.Math.Max(height, 1);
                            }
                            else
                            {
                                height = System.Math.Max(height, this.ElementAt(0).ElementAt(i).Bounds.Height + 0.5);
                            }
                        }
                    }

                    if (height == 0)
                    {
                        height = 12;
                    }
                }

                // Negative heights become 0; otherwise the value is truncated, not rounded, so
                // 13.5 from the rounding above is returned as 13.
                if (height < 0)
                    return 0;

                return (int)height;
            }
        }
        #endregion
        #region 属性

        /// <summary>
        /// 列表的对齐方式
        /// </summary>
        internal new HorizontalAlignmentEnum Alignment
        {
            // Always left; because the property is declared with new, code that reads Alignment
            // through the base type gets the base value instead of this one.
            get
            {
                return this.DefaultAlignment();
            }
        }

        /// <summary>
        /// 获取列表的默认对齐方式
        /// 
        /// 列表默认为左对齐
        /// </summary>
        /// <returns></returns>
        HorizontalAlignmentEnum DefaultAlignment()
        {
            return HorizontalAlignmentEnum.Left;
        }

        /// <summary>
        /// 计算列表的左偏移距离，中心偏移距离，右偏移距离
        /// 
        /// 主要用于非对齐的表列表，居中，居左，居右
        /// </summary>
        /// <param name="leftOffsets"></param>
        /// <param name="centerOffsets"></param>
        /// <param name="rightOffsets"></param>
        /// <returns>子元素中含有内联元素时返回false，否则在添加了右偏移和中心偏移时返回true</returns>
        bool ComputeOffsets(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
        {
            bool result = true;

            leftOffsets = new ArrayList();
            centerOffsets = new ArrayList();
            rightOffsets = new ArrayList();

            // Any inline child in any item makes the method return false with all three lists
            // empty; the break leaves only the inner loop, but result stays false.
            for (int i = 0; i < this.Count(); i++)
            {
                for (int j = 0; j < this.ElementAt(i).ChildCount(); j++)
                {
                    if (this.ElementAt(i).ElementAt(j) is InlineElement)
                    {
                        result = false;
                        break;
                    }
                }
            }

            if (!result)
                return result;

            result = false;
            for (int i = 0; i < this.Count(); i++)
            {
                leftOffsets.Add(System.Math.Abs((double)this.ElementAt(i).Bounds.Left - this.Bounds.Left));
                // Left offsets are kept for every item, right and centre offsets for every item
                // but the last unless the group has just one; three items give three left entries
                // and two each of right and centre, and an empty group returns false.
                if (i != this.Count() - 1 || this.Count() == 1)
                {
                    rightOffsets.Add(System.Math.Abs((double)this.ElementAt(i).Bounds.Right - this.Bounds.Right));
                    centerOffsets.Add(System.Math.Abs((double)this.ElementAt(i).MidPoint().X - this.MidPoint().X));
                    result = true;
                }
            }
            return result;
        }
        #endregion
    }
}
