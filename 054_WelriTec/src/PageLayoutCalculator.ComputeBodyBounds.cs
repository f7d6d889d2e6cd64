/*
 * Computes the page rectangles that hold a section's body and footer content, using the margins,
 * page size, column widths and gutter from its page setup. It also walks the last header/footer
 * layout block down its last-child path to find an owning paragraph or section. GetColumnBounds
 * gets the body rectangle for one column from ComputeBodyBounds and then advances a shared
 * horizontal offset. Calling it for index 0, 1, 2 with the same offset variable therefore places
 * the columns side by side. ComputeBodyBounds enlarges the top and bottom reserves when header
 * block 0 or footer block 1 reaches past the margins. The three Find methods share one descent and
 * differ only in which owner stops it and what they return.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class PageLayoutCalculator : IDisposable
{
    /// <summary>
    /// Returns the body rectangle for a column at a horizontal offset from the left margin. A null
    /// column, when the section has several columns, gets the whole width between the margins.
    /// </summary>
    protected internal RectangleF ComputeBodyBounds(Column column, float offset)
    {
        MarginsF margins = this.pageSetup.Margins;
        float pageWidth = this.pageSetup.PageSize.Width;
        float pageHeight = this.pageSetup.PageSize.Height;
        float top;
        // A margin of exactly -0.05f counts as zero. Math.Abs then turns a negative top into a
        // positive reserve.
        if (margins.Top != -0.05f)
        {
            top = margins.Top;
        }
        else
        {
            top = 0f;
        }
        top = Math.Abs(top);
        float left;
        // When MirrorMargins is set and SectionIndex is odd, left and right swap. For example,
        // Left 72 and Right 36 give left 36 at index 1, but 72 at index 0 or 2.
        if ((this.SectionIndex % 2) == 1 && this.section.Document.Settings.MirrorMargins)
        {
            left = margins.Right != -0.05f ? margins.Right : 0f;
        }
        else
        {
            left = margins.Left != -0.05f ? margins.Left : 0f;
        }
        float right;
        if ((this.SectionIndex % 2) == 1 && this.section.Document.Settings.MirrorMargins)
        {
            right = margins.Left != -0.05f ? margins.Left : 0f;
        }
        else
        {
            right = margins.Right != -0.05f ? margins.Right : 0f;
        }
        float bottom;
        if (margins.Bottom != -0.05f)
        {
            bottom = margins.Bottom;
        }
        else
        {
            bottom = 0f;
        }
        bottom = Math.Abs(bottom);
        float gutter = margins.Gutter;

        float headerExtent;
        // headerExtent is how far down from the page top the header reaches. It is the height of
        // block 0 plus HeaderDistance, zero if block 0 has no children, or HeaderDistance alone
        // when key 2320 is present. It is also zero when the set is empty, unlinked, and its
        // distance lies inside the top margin.
        if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.HeaderDistance < top)
        {
            headerExtent = 0f;
        }
        else if ((this.HeaderFooters.Count > 0) && (this.HeaderFooters.GetItem(0).GetBounds().Height > 0f))
        {
            headerExtent = this.pageSetup.HeaderDistance + this.HeaderFooters.GetItem(0).GetBounds().Height;
        }
        else if ((this.HeaderFooters.Count > 0) && (this.HeaderFooters.GetItem(0).Children().Count == 0))
        {
            headerExtent = 0f;
        }
        else if (this.pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            headerExtent = this.pageSetup.HeaderDistance;
        }
        else
        {
            headerExtent = 0f;
        }

        float footerExtent;
        // Works like the header case, but uses item 1, FooterDistance and key 2330, and needs at
        // least two items.
        if (this.headersFooters.IsEmpty && !this.headersFooters.LinkToPrevious && this.pageSetup.FooterDistance < bottom)
        {
            footerExtent = 0f;
        }
        else if ((this.HeaderFooters.Count > 1) && (this.HeaderFooters.GetItem(1).GetBounds().Height > 0f))
        {
            footerExtent = this.pageSetup.FooterDistance + this.HeaderFooters.GetItem(1).GetBounds().Height;
        }
        else if ((this.HeaderFooters.Count > 1) && (this.HeaderFooters.GetItem(1).Children().Count == 0))
        {
            footerExtent = 0f;
        }
        else if (this.pageSetup.OwnerSection.SectPr.HasKey(2330))
        {
            footerExtent = this.pageSetup.FooterDistance;
        }
        else
        {
            footerExtent = 0f;
        }

        float width;
        // A single-column section takes ClientWidth from section.PageSetup rather than computing
        // the width from the margins.
        if (this.section.Columns.Count <= 1)
        {
            width = this.section.PageSetup.ClientWidth;
        }
        else if (column == null)
        {
            width = pageWidth - (left + right);
        }
        else
        {
            width = column.Width;
        }

        RectangleF bounds = RectangleF.Empty;
        // A negative top margin fixes the body's top at its absolute value and ignores the header.
        // Otherwise the top is the larger of top and headerExtent. Example: page height 792, top
        // 72, header 90, bottom 72, footer 50 gives Y 90 and height 792 - (90 + 72) = 630.
        if (margins.Top < 0f)
        {
            bounds = new RectangleF(left + offset, Math.Abs(margins.Top), width, pageHeight - (Math.Abs(margins.Top) + Math.Max(bottom, footerExtent)));
        }
        else
        {
            bounds = new RectangleF(left + offset, Math.Max(top, headerExtent), width, pageHeight - (Math.Max(top, headerExtent) + Math.Max(bottom, footerExtent)));
        }
        if (gutter > 0f)
        {
            if (this.pageSetup.GutterAtTop)
            {
                // A top gutter moves the body down and shortens it by the gutter amount.
                bounds = new RectangleF(bounds.Left, bounds.Top + gutter, bounds.Width, bounds.Height - gutter);
            }
            else
            {
                float gutterWidth;
                // A side gutter narrows the body only for single-column sections; with several
                // columns the width is unchanged.
                if (this.section.Columns.Count <= 1)
                {
                    gutterWidth = bounds.Width - gutter;
                }
                else
                {
                    gutterWidth = bounds.Width;
                }
                float gutterLeft;
                // The body shifts right by the gutter unless odd/even headers differ and
                // SectionIndex is odd. The test (SectionIndex + 1) % 2 == 1 holds for even
                // indexes.
                if (!this.pageSetup.DifferentOddAndEvenPagesHeaderFooter)
                {
                    gutterLeft = bounds.Left + gutter;
                }
                else if (((this.SectionIndex + 1) % 2) == 1)
                {
                    gutterLeft = bounds.Left + gutter;
                }
                else
                {
                    gutterLeft = bounds.Left;
                }
                bounds = new RectangleF(gutterLeft, bounds.Top, gutterWidth, bounds.Height);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Returns null unless there are more than two HeaderFooters items. It starts at the last item
    /// and follows the last child until it meets a block owned by a Paragraph. A childless block
    /// ends the walk before its owner is checked.
    /// </summary>
    internal Paragraph FindLastParagraph()
    {
        Paragraph paragraph = null;
        if (this.HeaderFooters.Count <= 2)
        {
            return paragraph;
        }
        LayoutBlock block = this.HeaderFooters.GetItem(this.HeaderFooters.Count - 1);
        while ((block != null) && (block.Children().Count > 0))
        {
            if (block.Owner() is Paragraph)
            {
                paragraph = block.Owner() as Paragraph;
                break;
            }
            block = block.Children().GetItem(block.Children().Count - 1);
        }
        return paragraph;
    }

    /// <summary>
    /// Uses the same descent as FindLastParagraph but returns the matching block itself rather than
    /// its owner paragraph.
    /// </summary>
    internal LayoutBlock FindLastNode()
    {
        LayoutBlock result = null;
        if (this.HeaderFooters.Count <= 2)
        {
            return result;
        }
        LayoutBlock block = this.HeaderFooters.GetItem(this.HeaderFooters.Count - 1);
        while ((block != null) && (block.Children().Count > 0))
        {
            if (block.Owner() is Paragraph)
            {
                result = block;
                break;
            }
            block = block.Children().GetItem(block.Children().Count - 1);
        }
        return result;
    }

    /// <summary>
    /// Returns the first block on the last-child path that is owned by a Section or by a ParagraphHolder
    /// whose cqq() is a Section.
    /// </summary>
    internal LayoutBlock FindEnclosingSection()
    {
        // Returns null when there are two or fewer items. A childless block ends the search even
        // if its owner would match.
        LayoutBlock result = null;
        if (this.HeaderFooters.Count <= 2)
        {
            return result;
        }
        LayoutBlock block = this.HeaderFooters.GetItem(this.HeaderFooters.Count - 1);
        while ((block != null) && (block.Children().Count > 0))
        {
            if (block.Owner() is Section)
            {
                result = block;
                break;
            }
            if ((block.Owner() is ParagraphHolder) && ((block.Owner() as ParagraphHolder).cqq() is Section))
            {
                result = block;
                break;
            }
            block = block.Children().GetItem(block.Children().Count - 1);
        }
        return result;
    }

    protected internal RectangleF GetColumnBounds(int index, ref float offset)
    {
        Column column;
        // An index beyond the column count gives a null column. The body then takes the full width
        // between the margins, and the offset is left unchanged.
        if (this.section.Columns.Count > index)
        {
            column = this.section.Columns[index];
        }
        else
        {
            column = null;
        }
        RectangleF bounds = this.ComputeBodyBounds(column, offset);
        if (column != null)
        {
            // Example: a column of width 200 with space 20, starting at offset 0, is placed at
            // left + 0 and leaves the offset at 220 for the next column.
            offset += column.Width + column.Space;
        }
        return bounds;
    }

    /// <summary>
    /// Uses the same margin, mirroring and width rules as the body, but ignores header and footer
    /// extents and reserves only the top and bottom margins. Margins come from section.PageSetup,
    /// while the gutter side is read from the pageSetup field.
    /// </summary>
    protected internal RectangleF ComputeFooterBounds(Column column, float offset)
    {
        MarginsF margins = this.section.PageSetup.Margins;
        float pageWidth = this.section.PageSetup.PageSize.Width;
        float pageHeight = this.section.PageSetup.PageSize.Height;
        float left;
        if ((this.SectionIndex % 2) == 1 && this.section.Document.Settings.MirrorMargins)
        {
            left = margins.Right != -0.05f ? margins.Right : 0f;
        }
        else
        {
            left = margins.Left != -0.05f ? margins.Left : 0f;
        }
        float right;
        if ((this.SectionIndex % 2) == 1 && this.section.Document.Settings.MirrorMargins)
        {
            right = margins.Left != -0.05f ? margins.Left : 0f;
        }
        else
        {
            right = margins.Right != -0.05f ? margins.Right : 0f;
        }
        float top;
        if (margins.Top != -0.05f)
        {
            top = margins.Top;
        }
        else
        {
            top = 0f;
        }
        top = Math.Abs(top);
        float bottom;
        if (margins.Bottom != -0.05f)
        {
            bottom = margins.Bottom;
        }
        else
        {
            bottom = 0f;
        }
        bottom = Math.Abs(bottom);
        float gutter = margins.Gutter;
        float width;
        if (this.section.Columns.Count <= 1)
        {
            width = this.section.PageSetup.ClientWidth;
        }
        else if (column == null)
        {
            width = pageWidth - (left + right);
        }
        else
        {
            width = column.Width;
        }
        RectangleF bounds = RectangleF.Empty;
        // Height is the page height minus both vertical margins. For example, 792 - (72 + 72) =
        // 648.
        bounds = new RectangleF(left + offset, top, width, pageHeight - (top + bottom));
        if (gutter > 0f)
        {
            if (this.pageSetup.GutterAtTop)
            {
                bounds = new RectangleF(bounds.Left, bounds.Top + gutter, bounds.Width, bounds.Height - gutter);
            }
            else if (offset == 0f)
            {
                bounds = new RectangleF(bounds.Left + gutter, bounds.Top, bounds.Width - gutter, bounds.Height);
            }
        }
        return bounds;
    }
}
