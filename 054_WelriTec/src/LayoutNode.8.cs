/*
 * Measures laid-out nodes for a paragraph line: it computes a vertical offset for an inline item
 * from the paragraph's line spacing and alignment, spreads extra width over child nodes, and scans
 * a node's children for row heights, widths and the tallest text, symbol or rule. Children are
 * reached through ᜈ() and indexed with ᜀ(int), while each node gives its bounds through dpl() and
 * its document object through dpo(). MeasureContent also writes the instance fields layout and
 * currentIndex whenever it finds taller content, and ResetLayout clears the children and the
 * cell's layout info.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

    /// <summary>
    /// Contains block of formatting
    /// </summary>
    internal partial class LayoutNode : IDisposable
    {
        #region Metods

        #region Static

        /// <summary>
        /// Returns an offset rather than a height: a line height num2 is taken from psz, adjusted
        /// by the line spacing rule, and the node's height or run metrics are subtracted according
        /// to the alignment.
        /// </summary>
        private double ComputeParagraphHeight(Paragraph pgf, cp psz, sprᪿ pla, LayoutNode layoutInfo)
        {
            if (psz.ᜂ() <= 0.0)
            {
                return 0.0;
            }
            double num = 0.0;
            double nodeHeight = layoutInfo.dpl().Height;
            double parentWidth = layoutInfo.ᜃ().dpl().Width;
            double num2;
            if (psz.ᜊ())
            {
                num2 = psz.ᜄ();
            }
            else
            {
                num2 = psz.ᜆ();
            }
            LineSpacingRule lineSpacingRule = pgf.Format.LineSpacingRule;
            // Multiple leaves num2 as measured. Abs drops the sign of the stored spacing. With
            // num2 10 and spacing 14, AtLeast gives 14 and Exactly gives 14. With num2 18, AtLeast
            // keeps 18 and Exactly still gives 14.
            if (lineSpacingRule != LineSpacingRule.Multiple)
            {
                float spacing = System.Math.Abs(pgf.Format.LineSpacing);
                if (lineSpacingRule == LineSpacingRule.AtLeast)
                {
                    num2 = System.Math.Max(num2, (double)spacing);
                }
                else if (lineSpacingRule == LineSpacingRule.Exactly)
                {
                    num2 = spacing;
                }
            }
            if (lineSpacingRule == LineSpacingRule.AtLeast && t.ᜀ(parentWidth, 0.0, 0.005) <= 0)
            {
                return 0.0;
            }
            // runState stays default(cp) when the node's object is none of the four kinds tested
            // below. A Symbol only sets one value through ᜆ.
            cp runState = default(cp);
            if (layoutInfo.dpo() is TextRange)
            {
                runState = pla.ᜆ(layoutInfo.dpo() as TextRange);
            }
            else if (layoutInfo.dpo() is le)
            {
                runState = pla.ᜆ((layoutInfo.dpo() as le).ᜂ() as TextRange);
            }
            else if (layoutInfo.dpo() is Footnote)
            {
                runState = pla.ᜀ(layoutInfo.dpo() as Footnote);
            }
            else if (layoutInfo.dpo() is Symbol)
            {
                runState.ᜆ((double)pla.ᜀ(layoutInfo.dpo() as Symbol));
            }
            TextAlignment textAlignment = pgf.Format.TextAlignment;
            TextDirection textDirection = pgf.ᝎ().TextDirection;
            // Under these text directions, and only when pgf.ᜏ() is null, Auto alignment is
            // handled as Center.
            if (pgf.ᜏ() == null && (textDirection == TextDirection.RightToLeft || textDirection == TextDirection.TopToBottomRotated))
            {
                if (textAlignment == TextAlignment.Auto)
                {
                    textAlignment = TextAlignment.Center;
                }
            }
            // Alignments other than these four leave num at 0.0. Center example: num2 14, node
            // height 10, runState.ᜎ() 0 gives (14 - 10) / 2 = 2.
            switch (textAlignment)
            {
                case TextAlignment.Baseline:
                case TextAlignment.Auto:
                    {
                        double value = num2 * psz.ᜃ();
                        num = value - ((runState.ᜎ() == 0.0) ? nodeHeight + psz.ᜑ() : runState.ᜇ());
                        break;
                    }
                case TextAlignment.Center:
                    num = (num2 - ((runState.ᜎ() == 0.0) ? nodeHeight : runState.ᜎ())) / 2.0;
                    break;
                // Bottom uses the full gap, so the same numbers as above give 14 - 10 = 4.
                case TextAlignment.Bottom:
                    num = num2 - ((runState.ᜎ() == 0.0) ? nodeHeight : runState.ᜎ());
                    break;
            }
            // When ᜌ() is not positive and ᜎ() and ᜂ() differ beyond 0.005, half their difference
            // is taken off. With ᜂ() 12 and ᜎ() 10, num drops by 1.
            if (runState.ᜊ())
            {
                num += runState.ᜌ();
                if (runState.ᜌ() <= 0.0 && t.ᜀ(runState.ᜎ(), runState.ᜂ(), 0.005) != 0)
                {
                    double num4 = runState.ᜂ() - runState.ᜎ();
                    num -= num4 * 0.5;
                }
            }
            return num;
        }

        /// <summary>
        /// Splits extraWidth into equal shares of extraWidth / count, using 0 when count is 0.
        /// Every child from startIndex to the end gets the share and widths[i] times the share, so
        /// widths needs an entry for each child. For example, extraWidth 9 with count 3 gives 3 per
        /// child, and a width of 5 gives 15.
        /// </summary>
        private float DistributeExtraWidth(int count, double extraWidth, int[] widths, int startIndex)
        {
            float num;
            if (count != 0)
            {
                num = Convert.ToSingle(extraWidth) / count;
            }
            else
            {
                num = 0f;
            }
            ᜅ(Convert.ToSingle(extraWidth));
            int num2 = startIndex;
            while (num2 < ᜈ().Count)
            {
                // A share below 1 is passed negated, so 0.5 becomes -0.5 and 0 stays 0.
                if (num < 1f)
                {
                    ᜈ().ᜀ(num2).ᜁ(Convert.ToSingle(num) * -1f);
                }
                else
                {
                    ᜈ().ᜀ(num2).ᜁ(Convert.ToSingle(num));
                }
                ᜈ().ᜀ(num2).ᜅ((float)widths[num2] * num);
                num2++;
            }
            return num;
        }

        #endregion

        /// <summary>
        /// Reads the last child, so the node must have children. It then follows the last child
        /// down until it reaches a node with none, and tests only that deepest object.
        /// </summary>
        internal bool EndsWithColumnBreak()
        {
            LayoutNode lastChild = ᜈ().ᜀ(ᜈ().Count - 1);
            sprᯐ dpo = lastChild.dpo();
            while (lastChild != null && lastChild.ᜈ().Count > 0)
            {
                lastChild = lastChild.ᜈ().ᜀ(lastChild.ᜈ().Count - 1);
                dpo = lastChild.dpo();
            }
            if (!(dpo is Break))
            {
                return false;
            }
            BreakType breakType = (dpo as Break).BreakType;
            return breakType == BreakType.PageBreak || breakType == BreakType.ColumnBreak;
        }

        /// <summary>
        /// Clears the child list only when it holds entries. If the cell is a DocumentBase, its
        /// layout info is reset too.
        /// </summary>
        internal void ResetLayout()
        {
            if (children != null)
            {
                if (children.Count > 0)
                {
                    children.ᜁ();
                }
            }
            if (cell is DocumentBase)
            {
                (cell as DocumentBase).ResetLayoutInfo();
            }
        }

        /// <summary>
        /// Two nodes are equal when their bounds and their document objects both compare equal with
        /// ==. Any non-LayoutNode, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            LayoutNode other = obj as LayoutNode;
            if (other == null)
            {
                return false;
            }
            if (dpl() != other.dpl())
            {
                return false;
            }
            return dpo() == other.dpo();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Only applies to a TableRow. For each TableCell child whose first child is also a
        /// TableCell, it takes the height of that first child and returns the largest one. Anything
        /// else gives 0.
        /// </summary>
        internal float GetRowHeight()
        {
            float num = 0f;
            if (dpo() is TableRow)
            {
                int count = ᜈ().Count;
                for (int i = 0; i < count; i++)
                {
                    LayoutNode child = ᜈ().ᜀ(i);
                    if (child.dpo() is TableCell && child.ᜈ().Count > 0 && child.ᜈ().ᜀ(0).dpo() is TableCell)
                    {
                        num = System.Math.Max(num, child.ᜈ().ᜀ(0).dpl().Height);
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// The largest ᜠ() over the children, never below 0. An empty list gives 0.
        /// </summary>
        internal float GetMaxChildExtent()
        {
            float num = 0f;
            foreach (LayoutNode child in ᜈ())
            {
                num = System.Math.Max(num, child.ᜠ());
            }
            return num;
        }

        /// <summary>
        /// The widest child bounds, never below 0. An empty list gives 0.
        /// </summary>
        internal float GetMaxChildWidth()
        {
            float num = 0f;
            foreach (LayoutNode child in ᜈ())
            {
                num = System.Math.Max(num, child.dpl().Width);
            }
            return num;
        }

        /// <summary>
        /// Returns true only when every child's Top is strictly greater than this node's
        /// bounds.Top. It stops at the first child that fails, and an empty list gives true.
        /// </summary>
        internal bool AllChildrenAtOrAboveTop()
        {
            bool result = true;
            foreach (LayoutNode child in ᜈ())
            {
                RectangleF childBounds = child.dpl();
                if (childBounds.Top <= bounds.Top)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Makes one pass over the children. lineHeight is the tallest child box, textHeight the
        /// tallest text metric, and objectHeight the tallest object box. layout and currentIndex
        /// are not reset here, so earlier values still count when looking for taller content.
        /// </summary>
        private void MeasureContent(sprᪿ context, out double lineHeight, out double textHeight, out double objectHeight)
        {
            LayoutNode tb = null;

            lineHeight = 0.0;
            textHeight = 0.0;
            objectHeight = 0.0;
            for (int k = 0; k < ᜈ().Count; k++)
            {
                tb = ᜈ().ᜀ(k);
                // Children with no positive height are skipped, as are objects for which
                // dpo().ᜁ().ᜅ() holds.
                if (tb.dpl().Height <= 0f || tb == null || tb.dpo().ᜁ().ᜅ())
                {
                    continue;
                }
                lineHeight = System.Math.Max(lineHeight, (double)tb.dpl().Height);
                if (tb.dpo() is sprᷭ || tb.dpo() is le)
                {
                    sprᷭ textObject = null;
                    if (tb.dpo() is sprᷭ)
                    {
                        textObject = tb.dpo() as sprᷭ;
                    }
                    else
                    {
                        le run = tb.dpo() as le;
                        if (run != null)
                        {
                            textObject = run.ᜂ();
                        }
                    }
                    if (textObject == null)
                    {
                        continue;
                    }
                    cp textState = textObject.ᜀ(context, true);
                    double num2 = textState.ᜇ();
                    // An auto-sized checkbox uses the measured height of an empty string in its
                    // character format instead of the text metric. context.byh() chooses which of
                    // the two measuring calls is used.
                    if (tb.dpo() is CheckBoxFormField
                        && (tb.dpo() as CheckBoxFormField).SizeType == CheckBoxSizeType.Auto)
                    {
                        CheckBoxFormField checkBox = tb.dpo() as CheckBoxFormField;
                        SizeF size;
                        if (context.byh())
                        {
                            size = context.ᜀ("", context.ᜂ(checkBox.CharacterFormat), (StringFormat)null);
                        }
                        else
                        {
                            size = context.ᜁ("", checkBox.CharacterFormat.Font, (StringFormat)null);
                        }
                        num2 = size.Height;
                    }
                    textHeight = System.Math.Max(textHeight, num2);
                    // Taller content replaces the stored layout state and records its child index
                    // k.
                    if (layout.ᜇ() < num2)
                    {
                        layout = textState;
                        currentIndex = k;
                    }
                }
                else if (tb.dpo() is Symbol)
                {
                    cp symbolState = context.ᜁ(tb.dpo() as Symbol);
                    double symbolHeight = symbolState.ᜇ();
                    if (layout.ᜇ() < symbolHeight)
                    {
                        layout = symbolState;
                        currentIndex = k;
                    }
                }
                else if (!(tb.dpo() is BookmarkEnd)
                    && !(tb.dpo() is BookmarkStart)
                    && !(tb.dpo() is FieldMark))
                {
                    textHeight = lineHeight;
                    if (tb.dpo().ᜁ().ᜆ())
                    {
                        // Only horizontal-rule shapes can become the stored layout. Every object
                        // passing the check raises objectHeight by box height.
                        if (tb.dpo() is ShapeObject && (tb.dpo() as ShapeObject).IsHorizontalRule)
                        {
                            cp shapeState = context.ᜁ(tb.dpo() as ShapeObject);
                            double shapeHeight = shapeState.ᜇ();
                            if (layout.ᜇ() < shapeHeight)
                            {
                                layout = shapeState;
                                currentIndex = k;
                            }
                        }
                        objectHeight = System.Math.Max(objectHeight, (double)tb.dpl().Height);
                    }
                }
            }
        }
        #endregion
    }
