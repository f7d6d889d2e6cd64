/*
 * Adjusts the rectangle a layout item will be placed in so that text flows around floating objects
 * recorded in ColumnBalancer's static lists. AdjustBoundsForFloats resolves the item's paragraph
 * and exits early for frame paragraphs, header or footer layout, or when no floats are recorded.
 * Otherwise it walks every float, then narrows, shifts or lowers the bounds, passing each changed
 * rectangle to ejc. ApplyCellPadding widens the bounds of text in table cells by the table's right
 * padding when the item does not fit. PrepareLayoutState hands DocumentLayout to the layout
 * context once the cursor has a position.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentLayoutHelper : LayoutBase
{
    /// <summary>
    /// Narrows or moves the line area in bounds so text flows around each floating rectangle in
    /// ColumnBalancer.floatingBounds, whose wrapping style sits at the same index in ColumnBalancer.floatingWrapStyles.
    /// Several floats can act on bounds in turn, each seeing the earlier changes.
    /// </summary>
    internal void AdjustBoundsForFloats(LayoutItem item, SizeF size, ref RectangleF bounds)
    {
        // A TextRange, whether direct or the source of a TextSegment, takes its OwnerParagraph and
        // falls back to OwnerEmptyParagraph; any other ParagraphBase takes its OwnerParagraph.
        Paragraph paragraph = null;
        TextRange textRange = null;
        if (item is TextRange)
        {
            textRange = item as TextRange;
        }
        else if (item is TextSegment && (item as TextSegment).Source() is TextRange)
        {
            textRange = (item as TextSegment).Source() as TextRange;
        }
        if (textRange != null)
        {
            if (textRange.OwnerParagraph != null)
            {
                paragraph = textRange.OwnerParagraph;
            }
            else
            {
                paragraph = textRange.OwnerEmptyParagraph;
            }
        }
        else if (item is ParagraphBase)
        {
            paragraph = (item as ParagraphBase).OwnerParagraph;
        }

        // Paragraphs whose format has FrameVerticalPos other than 2 are never wrapped; a paragraph
        // with no Format passes on to the later checks.
        if (paragraph != null && paragraph.Format != null && paragraph.Format.FrameVerticalPos != 2)
        {
            return;
        }
        if (paragraph == null && item is TextRange && (item as TextRange).OwnerEmptyParagraph != null)
        {
            Section section = this.FindOwnerSection((item as TextRange).OwnerEmptyParagraph);
            if (section.ReLayout)
            {
                return;
            }
        }
        if (ColumnBalancer.floatingBounds.Count <= 0)
        {
            return;
        }
        if ((this.LayoutContext as SectionLayouter).IsHeaderFooter)
        {
            return;
        }
        if (paragraph != null && paragraph.Format.IsFrame)
        {
            return;
        }

        // The layouter's LastBounds is used only for a horizontal test: a float lying more than 16
        // units beyond its left or right edge cannot affect this line.
        RectangleF area = (this.LayoutContext as SectionLayouter).LastBounds;
        for (int i = 0; i < ColumnBalancer.floatingBounds.Count; i++)
        {
            RectangleF floating = ColumnBalancer.floatingBounds[i];
            if (area.X > floating.Right + 16f || area.Right < floating.X - 16f)
            {
                continue;
            }

            // A line overlaps when its top or its bottom (top plus item height) lies in the
            // float's half-open vertical span. With a float from 100 to 200, a line at Y 90 with
            // height 20 ends at 110 and overlaps.
            bool overlaps = (bounds.Y >= floating.Y && bounds.Y < floating.Bottom)
                || (bounds.Y + size.Height >= floating.Y && bounds.Y + size.Height < floating.Bottom);
            TextWrappingStyle wrapping = ColumnBalancer.floatingWrapStyles[i];
            if (!overlaps
                || wrapping == TextWrappingStyle.Inline
                || wrapping == TextWrappingStyle.TopAndBottom
                || wrapping == TextWrappingStyle.InFrontOfText
                || wrapping == TextWrappingStyle.Behind)
            {
                // The line drops to the float's bottom and loses the height it moved past: Y 120
                // with height 500 and a float bottom of 200 gives Y 200 and height 420.
                if (overlaps && wrapping == TextWrappingStyle.TopAndBottom)
                {
                    bounds.Height = bounds.Height - (floating.Bottom - bounds.Y);
                    bounds.Y = floating.Bottom;
                    this.ejc(bounds);
                }
                continue;
            }

            // Climbs the owner chain to the nearest Paragraph; it stays null if there is none.
            DocumentObject owner = item as DocumentObject;
            while (owner != null && !(owner is Paragraph))
            {
                owner = owner.Owner;
            }

            // Only a negative value from the paragraph's layout info counts, as its absolute
            // value, so -18 gives an indent of 18 and any positive value gives 0.
            float indent = 0f;
            if (item is ParagraphBase)
            {
                Paragraph indentParagraph = (item as ParagraphBase).OwnerParagraph;
                if (indentParagraph == null && item is TextRange)
                {
                    indentParagraph = (item as TextRange).CharacterFormat.BaseFormat.OwnerBase as Paragraph;
                }
                if (indentParagraph != null)
                {
                    indent = (float)(((IIndexable)indentParagraph).GetLayoutInfo() as CellContentMetrics).__n4fc82b26aecb47d2868c4efb().ucq();
                }
                indent = indent < 0f ? Math.Abs(indent) : 0f;
            }

            // A paragraph that is not left aligned is not split around a float; an item crossing
            // the float's left edge moves below the float instead.
            if (owner is Paragraph
                && (owner as Paragraph).Format.HorizontalAlignment != HorizontalAlignment.Left
                && bounds.X < floating.X
                && bounds.X + size.Width > floating.X)
            {
                bounds.Height = bounds.Height - (floating.Bottom - bounds.Y);
                bounds.Y = floating.Bottom;
                this.ejc(bounds);
                continue;
            }

            // The line starts inside the float, so the covered part is removed and the line starts
            // at the float's right edge. For example, X 50, width 400 and a float from 40 to 150
            // give width 300 and X 150. If under 16 remain, the width is taken from the float's
            // right edge to hvb().Right. If that is still under 16, the line moves below the float
            // with the width of hva().
            if (bounds.X >= floating.X && bounds.X < floating.Right)
            {
                bounds.Width = bounds.Width - (floating.Right - bounds.X) - indent;
                if (bounds.Width < 16f)
                {
                    bounds.Width = this.LayoutMetrics.hvb().Right - floating.Right - indent;
                    if (bounds.Width < 16f)
                    {
                        float drop = floating.Bottom - bounds.Y;
                        bounds.Y = floating.Bottom;
                        bounds.Width = this.LayoutMetrics.hva().Width;
                        bounds.Height = bounds.Height - drop;
                        this.ejc(bounds);
                        continue;
                    }
                }
                bounds.X = floating.Right;
                this.ejc(bounds);
                continue;
            }

            // The float starts inside the line, so the width ends at the float's left edge: X 50
            // and a float at 300 give width 250, less the indent.
            if (floating.X > bounds.X && bounds.Right > floating.X)
            {
                bounds.Width = floating.X - bounds.X - indent;
                // When the width left of the float is too small, the width right of the float is
                // tried, from the float's right edge.
                if (bounds.Width < 16f)
                {
                    bounds.Width = this.LayoutMetrics.hvb().Right - floating.Right - indent;
                    if (bounds.Width < 16f)
                    {
                        bounds.Height = bounds.Height - (floating.Bottom - bounds.Y);
                        bounds.Y = floating.Bottom;
                    }
                    else
                    {
                        bounds.X = floating.Right;
                    }
                    this.ejc(bounds);
                    continue;
                }
                this.ejc(bounds);
                continue;
            }

            // The line lies wholly right of the float, so it gets the width up to the client
            // area's right edge, less the indent.
            if (bounds.X > floating.X && bounds.X > floating.Right)
            {
                bounds.Width = this.LayoutMetrics.hvb().Right - bounds.X - indent;
                this.ejc(bounds);
            }
        }
    }

    protected override void PrepareLayoutState()
    {
        LayoutCursor cursor = this.eio() as LayoutCursor;
        // A cursor counts as having a position only when huk() returns 0 or more.
        bool hasPosition = cursor != null ? cursor.huk() > -1 : false;
        if (hasPosition && this.DocumentLayout != null)
        {
            this.LayoutContext.__n5feceb66ffc86f38d952786c(this.DocumentLayout);
        }
    }

    private void ApplyCellPadding(LayoutItem item, SizeF size, ref RectangleF bounds)
    {
        // Padding is added only when the item is wider than the bounds, is a TextRange, and its
        // paragraph sits directly in a TableCell.
        if (!(size.Width > bounds.Width))
        {
            return;
        }
        TextRange textRange = item as TextRange;
        if (!(item is TextRange))
        {
            return;
        }
        if (textRange.OwnerParagraph == null)
        {
            return;
        }
        Paragraph ownerParagraph = textRange.OwnerParagraph;
        if (!ownerParagraph.IsInCell || !(ownerParagraph.Owner is TableCell))
        {
            return;
        }
        // The cell's owner's owner is cast to Table, and its right padding widens the bounds. A
        // width of 100 with padding 5 becomes 105, which may still be narrower than the item.
        float right = (ownerParagraph.Owner.Owner.Owner as Table).TableFormat.Paddings.Right;
        bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width + right, bounds.Height);
        this.ejc(bounds);
    }
}
