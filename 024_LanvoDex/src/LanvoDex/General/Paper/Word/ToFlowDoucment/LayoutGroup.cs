using System.Drawing;
using LanvoDex.General.Paper.Word.ImageToWord;
using System.Collections;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    /// <summary>
    /// Groups page elements along one axis, either a row (horizontal) or a column, and turns them
    /// into a flowing paragraph element.
    /// </summary>
    internal class LayoutGroup : sprᴉ
    {
        internal bool IsHorizontal()
        {
            return horizontal;
        }

        internal LayoutGroup(bool horizontal)
        {
            this.horizontal = horizontal;
        }

        /// <summary>
        /// The paragraph border is built with the flag opposite to the group direction, while gap
        /// spacers and child borders use the group direction itself.
        /// </summary>
        internal sprᡬ ToFlowElement()
        {
            this.ᜤ();
            ov paragraphBorder = CreateBorder(ᜇ(), !IsHorizontal());

            sprᡬ paragraphElement = new sprᡬ(paragraphBorder);
            // Overlapping elements are merged before the sorted walk, so that items that were
            // absorbed into a neighbour do not produce spacers or duplicate output.
            this.MergeOverlappingElements();

            System.Drawing.RectangleF previous = RectangleF.Empty;
            PageElement.PageElementSortDimensionEnum dimension = this.IsHorizontal()
                ? PageElement.PageElementSortDimensionEnum.Left
                : PageElement.PageElementSortDimensionEnum.Top;
            // Elements are visited in reading order: by left edge for a row, by top edge for a
            // column.
            foreach (spr᫂ element in base.ᜀ(dimension, false))
            {
                // The first element has no predecessor, so no spacer is made before it.
                if (previous != RectangleF.Empty)
                {
                    RectangleF current = element.ᜇ().ᜇ();
                    float width = this.IsHorizontal()
                        ? current.Left - previous.Right
                        : current.Top - previous.Bottom;
                    // A spacer is only made for a positive gap. For example, previous.Right 100
                    // and current.Left 130 give a 30-wide spacer spanning the full group height.
                    // Touching or overlapping elements get none.
                    if (width > 0f)
                    {
                        RectangleF lhist = this.ᜇ();
                        RectangleF d = this.IsHorizontal()
                            ? new RectangleF(previous.Right, lhist.Top, width, lhist.Height)
                            : new RectangleF(lhist.Left, previous.Bottom, lhist.Width, width);
                        ov paragraphBorder2 = CreateBorder(d, this.IsHorizontal());
                        paragraphBorder2.ᜁ(true);
                        paragraphBorder2.ᜀ(false);
                        sprᡬ imageParagraphElement = new sprᡬ(paragraphBorder2);
                        paragraphBorder.ᜀ(paragraphBorder2);
                        paragraphElement.ᜀ((ev)imageParagraphElement);
                    }
                }
                previous = element.ᜇ().ᜇ();

                object content = element.ᜇ();
                if (content is sprᡬ)
                {
                    sprᡬ flowElement = (sprᡬ)content;
                    // When the nested flow element has the same flag as this border, it is wrapped
                    // through MergeText. Otherwise it is added as it stands and its border is
                    // attached directly.
                    if (paragraphBorder.ᜁ() == flowElement.ᜀ().ᜁ())
                    {
                        paragraphElement.ᜀ((ev)MergeText(flowElement, paragraphBorder));
                    }
                    else
                    {
                        paragraphElement.ᜀ((ev)flowElement);
                        paragraphBorder.ᜀ(flowElement.ᜀ());
                    }
                    continue;
                }

                this.AddElement(element, paragraphElement, paragraphBorder);
            }

            paragraphElement.ᜅ(this.ᜧ());
            return paragraphElement;
        }

        /// <summary>
        /// Wraps an existing flow element in a new border built from its bounds, with the flag set
        /// to false, and attaches that border under the paragraph border.
        /// </summary>
        private sprᡬ MergeText(sprᡬ flowElement, ov paragraphBorder)
        {
            ov ov = CreateBorder(flowElement.ᜇ(), this.IsHorizontal());
            ov.ᜀ(false);
            sprᡬ targetParagraphElement = new sprᡬ(ov);
            paragraphBorder.ᜀ(ov);
            targetParagraphElement.ᜀ((ev)flowElement);
            ov.ᜀ(flowElement.ᜀ());
            return targetParagraphElement;
        }

        private void MergeOverlappingElements()
        {
            foreach (spr᫂ element in this)
            {
                object content = element.ᜇ();
                if (content is sprᡬ)
                    continue;

                // The thresholds 0.5 and 0 apply along the group axis in a row and swap roles in a
                // column.
                adn overlapping = this.IsHorizontal()
                    ? this.ᜅ(element, 0.5f, 0f)
                    : this.ᜆ(element, 0f, 0.5f);
                // Only candidates that the alignment test accepts for this axis are kept.
                overlapping.ᜁ(FilterAligned(element, this.IsHorizontal(), overlapping));
                if (overlapping.ᜇ())
                    continue;

                // Only a group element can absorb others. Any other content keeps its overlaps
                // unmerged.
                sprᴉ group = content as sprᴉ;
                if (group == null)
                    continue;

                foreach (spr᫂ item in overlapping)
                {
                    group.ᜀ(item.ᜇ());
                    // Each absorbed item is detached after its content is copied into the group.
                    item.ᜆ();
                }
            }
        }

        private static adn FilterAligned(spr᫂ targetSpan, bool horizontal, adn candidates)
        {
            adn adn = new adn();
            foreach (spr᫂ item in candidates)
            {
                if (horizontal && sprិ.ᜋ(item.ᜇ(), targetSpan.ᜇ()) || !horizontal && sprិ.ᜊ(item.ᜇ(), targetSpan.ᜇ()))
                {
                    adn.ᜄ(item);
                }
            }
            return adn;
        }

        /// <summary>
        /// Extends the bounds across the whole group on the cross axis: full height in a row, full
        /// width in a column. The position along the axis is kept.
        /// </summary>
        private RectangleF StretchToGroup(RectangleF bounds)
        {
            if (this.IsHorizontal())
            {
                bounds.Height = this.ᜇ().Height;
                bounds.Location = new PointF(bounds.Location.X, this.ᜇ().Location.Y);
            }
            else
            {
                bounds.Width = this.ᜇ().Width;
                bounds.Location = new PointF(this.ᜇ().Location.X, bounds.Location.Y);
            }
            return bounds;
        }

        /// <summary>
        /// Splits the text into words, rebuilds them as one line, and then copies the resulting
        /// items into the paragraph.
        /// </summary>
        private void AddText(ew warpTextElement, sprᴉ paragraphElement)
        {
            ArrayList arrayList = sprᶇ.ᜀ(warpTextElement, false);
            vv line = new vv();
            foreach (object obj in arrayList)
            {
                ew word = (ew)obj;
                ((sprᴉ)line).ᜀ((ev)word);
            }
            agy analyzer = new agy(line);
            line.ᜀ(analyzer.ᜇ());

            sprᢉ.ᜂ(line);

            foreach (spr᫂ item in line)
            {
                paragraphElement.ᜀ(item.ᜇ());
            }
        }

        /// <summary>
        /// Returns the horizontal overlap only; second is projected onto the vertical extent of
        /// first. Returns 0 when they do not overlap.
        /// </summary>
        private static float HorizontalOverlap(RectangleF first, RectangleF second)
        {
            return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
        }

        private void AddElement(spr᫂ span, sprᡬ target, ov parentOV)
        {
            object content = span.ᜇ();
            // Text that overlaps the previous flow element horizontally by more than 1 unit is
            // appended to that element instead of starting a new one.
            if (previousFlowElement != null && content is ew)
            {
                float width = HorizontalOverlap(previousFlowElement.ᜇ(), span.ᜇ().ᜇ());
                if (width > 1f)
                {
                    foreach (spr᫂ item in span.ᜇ())
                    {
                        previousFlowElement.ᜀ(item.ᜇ());
                    }
                    return;
                }
            }

            System.Drawing.RectangleF rang3 = StretchToGroup(span.ᜇ().ᜇ());
            ov ov = CreateBorder(rang3, this.IsHorizontal());
            ov.ᜀ(false);
            sprᡬ flowElement = new sprᡬ(ov);
            parentOV.ᜀ(ov);

            if (content is ew)
            {
                this.AddText((ew)content, flowElement);
            }
            else if (content is LayoutGroup)
            {
                // Nested groups are always rebuilt as horizontal.
                LayoutGroup nested = new LayoutGroup(true);
                nested.ᜅ(span.ᜇ().ᜧ());
                foreach (spr᫂ item in span.ᜇ())
                {
                    ew text = item.ᜇ() as ew;
                    if (text != null)
                        this.AddText(text, nested);
                    else
                        ((sprᴉ)nested).ᜀ(item.ᜇ());
                    // This runs inside the loop, so the nested element is added once per item.
                    flowElement.ᜀ((ev)nested);
                }
            }
            else
            {
                flowElement.ᜀ(span.ᜇ());
            }

            target.ᜀ((ev)flowElement);
            // Remembered so that the next overlapping text can be merged into it.
            previousFlowElement = flowElement;
        }

        private static ov CreateBorder(RectangleF rang, bool boolean_1)
        {
            // The corner values of the bounds are passed in the order 3, 0, 1, 2.
            return new ov(new bl(rang).ᜋ()[3], new bl(rang).ᜋ()[0], new bl(rang).ᜋ()[1], new bl(rang).ᜋ()[2], boolean_1);
        }

        internal override void ᜀ(sprṨ sprṨ_1)
        {
            base.ᜀ(sprṨ_1);
            sprᰈ.ᜀ(sprṨ_1, this.ᜇ(), sprᰈ.ᜄ);
        }

        internal bool HasCompactElement()
        {
            if (!this.IsHorizontal())
            {
                return false;
            }
            bool result = false;
            foreach (spr᫂ item in this)
            {
                // A single item with a value under 1.3 is enough. Columns always report false.
                if (sprិ.ᜁ(item.ᜇ()) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        internal bool AllElementsCompact()
        {
            if (!this.IsHorizontal())
            {
                return false;
            }
            bool result = true;
            foreach (spr᫂ item in this)
            {
                // Items exactly at 1.3 still count as compact. Columns always report false.
                if (sprិ.ᜁ(item.ᜇ()) > 1.3f)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        internal vv GetLineItems()
        {
            return this.lineItems;
        }

        internal void SetLineItems(vv lineItems)
        {
            this.lineItems = lineItems;
        }

        private bool horizontal;

        private sprᡬ previousFlowElement;

        private vv lineItems;
    }
}
