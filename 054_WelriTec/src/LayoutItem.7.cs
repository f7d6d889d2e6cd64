/*
 * Layout queries and adjustments for a LayoutItem, computed from its tree of child items. Most
 * methods walk Children() and fold a value from each child's Box(), Spacing() or Owner(), such as
 * a maximum width, a row height or whether the last leaf is a break. MeasureLineSpacing combines a
 * line's metrics, the paragraph's spacing rule and its alignment into a vertical offset for one
 * item. DistributeSpace writes Thickness and Scale onto children. MeasureExtents reports line,
 * text and object heights and also updates the shared anchor and currentIndex fields, which later
 * code can read.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

        /// <summary>
        /// Represent an entity that contains information of each line's layout.
        /// </summary>
    internal partial class LayoutItem : IDisposable
    {
        /// <summary>
        /// Descends from the last child through each last child until reaching a leaf, then tests
        /// that leaf's owner; a page break also counts as a column break here.
        /// </summary>
        internal bool EndsWithColumnBreak()
        {
            LayoutItem item = Children().ivk(Children().Count - 1);
            DocumentElement2 owner = item.Owner();
            while (item != null && item.Children().Count > 0)
            {
                item = item.Children().ivk(item.Children().Count - 1);
                owner = item.Owner();
            }
            // The owner is the one taken from the deepest item reached, not from this item's
            // direct last child.
            if (owner is Break && ((owner as Break).BreakType == BreakType.PageBreak || (owner as Break).BreakType == BreakType.ColumnBreak))
                return true;
            return false;
        }
        /// <summary>
        /// Clears the child items and resets the layout information of the element.
        /// </summary>
        internal void ResetLayout()
        {
            // ivl is called only when a child collection exists and holds at least one item; the
            // element's own layout info is reset either way.
            if(this.children != null)
            {
                if(this.children.Count > 0)
                {
                    children.ivl();
                }
            }
            if (this.currentElement is DocumentBase)
                (this.currentElement as DocumentBase).ResetLayoutInfo();
        }
        /// <summary>
        /// Inherited here from Object class, implements bool comparison
        /// </summary>
        /// <param name="obj">Object to be compared with this</param>
        /// <returns>Returns true if boxes and owners are equal</returns>
        public override bool Equals(object obj)
        {
            LayoutItem item = obj as LayoutItem;
            if (item == null)
                return false;

            // Both the box and the owner must match; a box match with a different owner returns
            // false.
            if (Box() == item.Box())
                return Owner() == item.Owner();

            return false;
        }
        /// <summary>
        /// Returns 0 unless this item's owner is a TableRow.
        /// </summary>
        internal float MeasureRowHeight()
        {
            float height = 0;
            if(this.Owner() is TableRow)
            {
                foreach(LayoutItem row in this.Children())
                {
                    // A child counts only if it and its first child are both owned by TableCell
                    // items; for first grandchildren of height 12 and 18 the result is 18.
                    if (row.Owner() is TableCell && row.Children().Count > 0 && row.Children().ivk(0).Owner() is TableCell)
                    {
                        height = Math.Max(height, row.Children().ivk(0).Box().Height);
                    }
                }
            }
            return height;
        }
        internal float MaxChildSpan()
        {
            // Starting at 0 means an empty child list, or spacings that are all negative, yields
            // 0.
            float height = 0f;
            foreach (LayoutItem j in Children())
            {
                height = Math.Max(height,j.Spacing());
            }
            return height;
        }
        /// <summary>
        /// Gets the largest width among the child items
        /// </summary>
        internal float MaxChildWidth()
        {
            // Returns 0 for an empty child list, since the running maximum starts at 0.
            float width = 0f;
            foreach (LayoutItem child in Children())
            {
                width = Math.Max(width, child.Box().Width);
            }
            return width;
        }
            /// <summary>
            /// Determines if every child item starts below the top of the bounds
            /// </summary>
        internal bool HasChildAboveBounds()
        {
            // Starts as true, so an empty child list returns true; it becomes false as soon as any
            // child's top is at or above bounds.Top.
            bool res = true;
            foreach (LayoutItem child in Children())
            {
                if (child.Box().Top <= bounds.Top)
                {
                    res = false;
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Calculates the vertical offset of an item within its line
        /// </summary>
        /// <param name="paragraph">Paragraph of the line</param>
        /// <param name="lineMetrics">Metrics of the line</param>
        /// <param name="resolver">Font resolver</param>
        /// <param name="item">Layout item to be placed</param>
        private double MeasureLineSpacing(Paragraph paragraph, LineMetrics lineMetrics, FontResolver resolver, LayoutItem item)
        {
            // A line whose eru value is not positive gets no offset at all.
            if (lineMetrics.eru() <= 0.0)
            {
                return 0.0;
            }
            double retVal = 0;
            float height = item.Box().Height;
            float width = item.Parent().Box().Width;
            // The base line height comes from esa when esf is set, otherwise from erx; the spacing
            // rule may then override or raise it.
            double maxHeight = lineMetrics.esf()? lineMetrics.esa():lineMetrics.erx();

            LineSpacingRule lsr = paragraph.Format.LineSpacingRule;
            switch (lsr)
            {
                case LineSpacingRule.Exactly:
                    // Exactly replaces the measured height with the absolute spacing value, while
                    // AtLeast keeps the larger one: measured 14 with AtLeast 18 gives 18, and
                    // Exactly 10 gives 10 regardless.
                    maxHeight = Math.Abs(paragraph.Format.LineSpacing);
                    break;
                case LineSpacingRule.AtLeast:
                    maxHeight = Math.Max(maxHeight, (double)Math.Abs(paragraph.Format.LineSpacing));
                    break;
            }
            // For AtLeast, a parent whose width gives a cnw result that is not positive at
            // tolerance 0.005 makes the method return 0 before any run is measured.
            if (lsr == LineSpacingRule.AtLeast && FloatComparer.cnw(width, 0d, 0.005) <= 0)
            {
                return 0.0;
            }
            // Owners other than text ranges, field results, footnotes and symbols leave these
            // metrics at their default, so the branches below fall back to the item's box height.
            LineMetrics metrics = default(LineMetrics);
            if (item.Owner() is TextRange || item.Owner() is FieldResult)
            {
                // A FieldResult is measured through the TextRange returned by its mmo.
                TextRange range = item.Owner() is TextRange ? item.Owner() as TextRange : (item.Owner() as FieldResult).mmo() as TextRange;
                metrics = resolver.LayoutRun(range);
            }
            else if (item.Owner() is Footnote)
            {
                metrics = resolver.MeasureFootnoteMarker(item.Owner() as Footnote);
            }
            else if (item.Owner() is Symbol)
            {
                metrics.erq((double)resolver.MeasureSymbolWidth(item.Owner() as Symbol));
            }
            TextAlignment tal = paragraph.Format.TextAlignment;
            TextDirection direction = paragraph.adpb().TextDirection;
            // Only when adpc is null and the alignment is Auto does a right-to-left or rotated
            // direction switch the alignment to Center.
            if (paragraph.adpc() == null && (direction == TextDirection.RightToLeft || direction == TextDirection.TopToBottomRotated) && tal == TextAlignment.Auto)
            {
                tal = TextAlignment.Center;//RTL should be default aligned as center in terms of line spacing.
            }
            TextAlignment txas = tal;
            switch (txas)
            {
                case TextAlignment.Baseline:
                case TextAlignment.Auto:
                    // Baseline and Auto place the item by scaling the line height with ers and
                    // subtracting either the run's erp or, when the run's erw is 0, the box height
                    // plus the line's erq.
                    retVal = maxHeight * lineMetrics.ers() - (metrics.erw() == 0 ? height + lineMetrics.erq() : metrics.erp());
                    break;
                case TextAlignment.Center:
                    // Center splits the free space evenly: a line height of 20 and an erw of 12
                    // gives 4, where Bottom below gives 8; Top and other values leave 0.
                    retVal = (maxHeight - (metrics.erw() == 0 ? height : metrics.erw())) / 2;
                    break;
                case TextAlignment.Bottom:
                    retVal = (maxHeight - (metrics.erw() == 0 ? height : metrics.erw()));
                    break;

            }
            // Calculates if you have superscript size.
            if (metrics.esf())
            {
                retVal += metrics.esh();
                // With no positive esh shift and erw differing from eru by more than 0.005, half
                // the gap is removed: eru 14 and erw 10 lower the result by 2.
                if (metrics.esh() <= 0 && FloatComparer.cnw(metrics.erw(), metrics.eru(), 0.005) != 0)//for normal subscript, need get middle value.
                {
                    double rem = metrics.eru() - metrics.erw();
                    retVal -= rem * 0.5;
                }
            }
            return retVal;
        }
        private float DistributeSpace(int count, double total, int[] weights, int startIndex)
        {
            // A count of 0 avoids division by zero and makes every share 0; count need not equal
            // the number of children.
            float cellLeft = count == 0 ? 0f : Convert.ToSingle(total) / count;
            // This item is scaled by the whole total before each child from startIndex on gets its
            // share.
            Scale(Convert.ToSingle(total));
            for (int k = startIndex; k < Children().Count; k++)
            {
                // Shares below 1 are written as negative thickness, so a share of 0.5 becomes
                // -0.5.
                if (cellLeft < 1f)
                    Children().ivk(k).Thickness(cellLeft * -1f);
                else
                    Children().ivk(k).Thickness(cellLeft);
                // weights is indexed by child position, so it must have an entry for every index
                // up to the last child; a total of 30 over count 3 with weight 2 scales that child
                // by 20.
                Children().ivk(k).Scale(weights[k] * cellLeft);
            }
            return cellLeft;
        }
        private void MeasureExtents(FontResolver resolver, out double lineHeight, out double textHeight, out double objectHeight)
        {
            // All outputs start at 0, so a line without measurable children reports zero heights.
            lineHeight = 0d;
            textHeight = 0d;
            objectHeight = 0d;
            for (int i = 0; i < Children().Count; i++)
            {
                LayoutItem child = Children().ivk(i);
                // Children with no positive height, or whose owner's flagged check is true, take
                // no part in any of the three heights.
                if (child.Box().Height <= 0f)
                    continue;
                if (child.Owner().__n6b86b273ff34fce19d6b804e().__nef2d127de37b942baad06145())
                    continue;
                // lineHeight is the tallest remaining child box, regardless of its type.
                lineHeight = Math.Max(lineHeight, (double)child.Box().Height);
                if (child.Owner() is DocumentNode2 || child.Owner() is FieldResult)
                {
                    DocumentNode2 node = null;
                    if (child.Owner() is DocumentNode2)
                    {
                        node = child.Owner() as DocumentNode2;
                    }
                    else
                    {
                        FieldResult result = child.Owner() as FieldResult;
                        if (result != null)
                            node = result.mmo();
                    }
                    // A FieldResult whose mmo gives no node is skipped entirely, after already
                    // counting toward lineHeight.
                    if (node == null)
                        continue;
                    LineMetrics metrics = node.__n5feceb66ffc86f38d952786c(resolver, true);
                    double height = metrics.erp();
                    // Auto-sized check boxes replace the node's erp height with the height of
                    // measured text, using the resolved format or the raw font depending on eic.
                    if (child.Owner() is CheckBoxFormField && (child.Owner() as CheckBoxFormField).SizeType == CheckBoxSizeType.Auto)
                    {
                        CheckBoxFormField checkBox = child.Owner() as CheckBoxFormField;
                        if (resolver.eic())
                            height = resolver.MeasureText(BookmarkStart.b("", 1), resolver.ResolveFormat(checkBox.CharacterFormat), (StringFormat)null).Height;
                        else
                            height = resolver.MeasureTextWithFont(BookmarkStart.b("", 1), checkBox.CharacterFormat.Font, (StringFormat)null).Height;
                    }
                    textHeight = Math.Max(textHeight, height);
                    // The anchor field is only replaced by taller metrics and is not cleared here,
                    // so across calls it keeps the tallest metrics seen and currentIndex the child
                    // that supplied them.
                    if (anchor.erp() < height)
                    {
                        anchor = metrics;
                        currentIndex = i;
                    }
                }
                else if (child.Owner() is Symbol)
                {
                    // Symbols may move the anchor but do not change textHeight.
                    LineMetrics metrics = resolver.emw(child.Owner() as Symbol);
                    if (anchor.erp() < metrics.erp())
                    {
                        anchor = metrics;
                        currentIndex = i;
                    }
                }
                else if (!(child.Owner() is BookmarkEnd) && !(child.Owner() is BookmarkStart) && !(child.Owner() is FieldMark))
                {
                    // Other visible owners set textHeight to the current lineHeight instead of
                    // taking a maximum; bookmarks and field marks are excluded from this.
                    textHeight = lineHeight;
                    if (child.Owner().__n6b86b273ff34fce19d6b804e().__ne7f6c011776e8db7cd330b54())
                    {
                        if (child.Owner() is ShapeObject && (child.Owner() as ShapeObject).IsHorizontalRule)
                        {
                            LineMetrics metrics = resolver.emq(child.Owner() as ShapeObject);
                            if (anchor.erp() < metrics.erp())
                            {
                                anchor = metrics;
                                currentIndex = i;
                            }
                        }
                        // Only owners passing the second flagged check add to objectHeight, and
                        // only horizontal-rule shapes among them can move the anchor.
                        objectHeight = Math.Max(objectHeight, (double)child.Box().Height);
                    }
                }
            }
        }

    }
