/*
 * Answers yes/no layout questions about a floating picture, OLE object or text range against the
 * current layout area, using the shared Owner, LayoutContext (used as a SectionLayouter) and
 * PageMetrics.GetBounds() state. ExceedsLayoutBounds first finds an anchor with FindLayoutAnchor,
 * then compares the given size with the section page, client area, table cell or frame that anchor
 * implies. ShouldSkipTextRange tries RangeFitsWidth and IsFrameFit, then re-measures the text
 * without trailing whitespace before trying IsFrameFit again. IsPastRightEdge compares the
 * layouter's current position with a cell's content edge or the right edge of the bounds.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class FloatingLayoutChecker : LayoutBase
{
    /// <summary>
    /// Resolves the picture (an OLE object's embedded picture, otherwise the owner as a picture),
    /// then picks the anchor. The anchor's kind (section, table or framed paragraph) chooses which
    /// size checks decide the result.
    /// </summary>
    private bool ExceedsLayoutBounds(SizeF size)
    {
        DocPicture picture;
        if (Owner is DocOleObject)
        {
            picture = (Owner as DocOleObject).OlePicture;
        }
        else
        {
            picture = Owner as DocPicture;
        }
        DocumentObject anchor = FindLayoutAnchor(picture);

        // Any non-inline picture that is in front of text or behind it, is not paragraph-relative
        // vertically, or is anchored to a table takes this early exit. Here only TopAndBottom
        // wrapping checks height: a height of 300 against a bounds height of 250 gives false, and
        // every other style gives true.
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline
            && (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                || picture.TextWrappingStyle == TextWrappingStyle.Behind
                || picture.VerticalOrigin != VerticalOrigin.Paragraph
                || anchor is Table))
        {
            if (picture.TextWrappingStyle != TextWrappingStyle.TopAndBottom)
            {
                return true;
            }
            return size.Height <= PageMetrics.GetBounds().Height;
        }

        float pageHeight = 0f;
        float pageWidth = 0f;
        float areaHeight = 0f;
        float areaWidth = 0f;
        // For content inside inline SDT content, the paragraph sits three owners up. If none is
        // found, the owner chain is walked upward to the nearest paragraph.
        Paragraph paragraph = picture.OwnerParagraph;
        if (picture.Owner is SDTInlineContent)
        {
            paragraph = picture.Owner.Owner.Owner as Paragraph;
        }
        if (paragraph == null)
        {
            DocumentObject current = picture.Owner;
            while (current != null && !(current is Paragraph))
            {
                current = current.Owner;
            }
            paragraph = current as Paragraph;
        }
        ParagraphLayoutInfo layoutInfo = ((DocumentItem)paragraph).Identity() as ParagraphLayoutInfo;
        layoutInfo.GetMargins().GetTop();
        layoutInfo.GetPaddings().GetTop();

        // Page size and the layouter's last bounds are read first. Area width is then replaced by
        // the last width minus the split paragraph's margins and indents, by the measured column
        // width, or by the single-column client width.
        if (anchor is Section)
        {
            Section section = anchor as Section;
            float clientHeight = section.PageSetup.ClientHeight;
            pageHeight = section.PageSetup.PageSize.Height;
            pageWidth = section.PageSetup.PageSize.Width;
            areaHeight = (LayoutContext as SectionLayouter).LastBounds.Height;
            areaWidth = (LayoutContext as SectionLayouter).LastBounds.Width;
            if (layoutInfo.IsSplit())
            {
                // Example: a last width of 400, left and right margins of 10 each, an indent
                // offset of 20 and a first-line indent of 15 give 345.
                areaWidth = (LayoutContext as SectionLayouter).LastBounds.Width - (float)(layoutInfo.GetMargins().GetLeft() + layoutInfo.GetMargins().GetRight() + layoutInfo.IndentOffset + layoutInfo.GetFirstLineIndent());
            }
            else if (section.Columns.Count != 1)
            {
                areaWidth = GetLayouter().Measure(section);
            }
            else
            {
                areaWidth = section.PageSetup.ClientWidth;
            }
            // With two or more header/footer areas, area height comes from the page layout's
            // client height instead of the last bounds.
            if (GetLayouter().GetPageLayout().GetHeaderFooterAreas().Count >= 2)
            {
                areaHeight = GetLayouter().GetPageLayout().GetClientHeight();
            }

            if (picture.VerticalOrigin == VerticalOrigin.Paragraph && picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // A vertical offset larger than the client height is treated as 0. The bottom edge
                // is rounded to one decimal, so 100 + 50 + 200 gives 350, which is within a page
                // height of 792 and returns true.
                float offset = picture.VerticalPosition > clientHeight ? 0f : picture.VerticalPosition;
                float bottom = (float)Math.Round((double)(PageMetrics.GetBounds().Y + offset + size.Height), 1);
                if (bottom <= PageMetrics.GetBounds().Bottom || bottom <= pageHeight)
                {
                    return true;
                }
                // Past both limits, the result is true only if the picture itself is taller than
                // the page.
                return size.Height > pageHeight && bottom > pageHeight;
            }

            RectangleF bounds = PageMetrics.GetBounds();
            // Returns false only when the height exceeds the bounds height but not the client
            // height, unless the bounds height equals the area height and is exceeded. Example:
            // bounds 300, client 600, height 400 gives false.
            if (!(size.Height <= bounds.Height
                || size.Height > clientHeight
                || (bounds.Height == areaHeight && size.Height > areaHeight)))
            {
                return false;
            }
            if (size.Width <= bounds.Width)
            {
                return true;
            }
            if (bounds.X + size.Width <= areaWidth)
            {
                return true;
            }
            if (size.Width > pageWidth)
            {
                return true;
            }
            if (size.Width > areaWidth && bounds.X + size.Width > pageWidth)
            {
                return true;
            }
            if (size.Width <= areaWidth && bounds.X + size.Width < areaWidth)
            {
                return true;
            }
            if (size.Width <= areaWidth && bounds.X + size.Width < pageWidth)
            {
                return true;
            }
            return size.Width > areaWidth && bounds.X + size.Width < pageWidth;
        }

        if (anchor is Table)
        {
            Table table = anchor as Table;
            // A cell is found only when the picture's paragraph sits directly in a table cell.
            TableCell cell = picture.Owner.Owner as TableCell;
            if (cell != null)
            {
                float indent = 0f;
                Paragraph ownerParagraph = picture.Owner as Paragraph;
                if (ownerParagraph != null)
                {
                    indent = ownerParagraph.Format.LeftIndent + ownerParagraph.Format.FirstLineIndent;
                }
                float cellWidth = cell.LayoutWidth;
                float padding = cell.CellFormat.SamePaddingsAsTable
                    ? table.TableFormat.Paddings.PaddingWidth
                    : cell.CellFormat.Paddings.PaddingWidth;
                RectangleF cellBounds = PageMetrics.GetBounds();
                // A picture that fits the bounds' height and overflows their width, but still fits
                // the cell width less padding and indent, gives false. Example: a cell width of
                // 200, padding of 10 and indent of 15 allow 175, so a width of 170 against a
                // bounds width of 150 gives false.
                if (size.Height <= cellBounds.Height && size.Width > cellBounds.Width && size.Width <= cellWidth - (padding + indent))
                {
                    return false;
                }
            }
            // Unless headers and footers are ignored, the heights of header/footer areas 0 and 1
            // are subtracted from the client height.
            float availableHeight = GetLayouter().GetPageLayout().GetPageSetup().ClientHeight;
            if (!GetLayouter().IsHeaderFooterIgnored())
            {
                float headerHeight = GetLayouter().GetPageLayout().GetHeaderFooterAreas()[0].GetBounds().Height;
                float footerHeight = GetLayouter().GetPageLayout().GetHeaderFooterAreas()[1].GetBounds().Height;
                availableHeight = availableHeight - headerHeight - footerHeight;
            }
            if (size.Height <= PageMetrics.GetBounds().Height)
            {
                return true;
            }
            // A table nested in a cell whose row has an exact height always gives true here.
            if (table.IsInCell && (table.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly)
            {
                return true;
            }
            return size.Height > availableHeight;
        }

        // Only a paragraph anchor formatted as a frame gives true. Every other anchor falls
        // through to false.
        if (anchor is Paragraph)
        {
            Paragraph frame = anchor as Paragraph;
            if (frame.Format != null && frame.Format.IsFrame)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks up the owner chain. It stops at a section, at a framed paragraph when the item is an
    /// inline picture, or at a table when the picture lays out in cell or is inline. Otherwise it
    /// returns the topmost owner when no section is reached.
    /// </summary>
    private DocumentObject FindLayoutAnchor(DocumentObject item)
    {
        DocumentObject current = item;
        DocPicture picture = item as DocPicture;
        while (!(current is Section))
        {
            if (current is Paragraph)
            {
                Paragraph paragraph = current as Paragraph;
                if (paragraph.Format != null && paragraph.Format.IsFrame
                    && picture != null && picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return current;
                }
            }
            if (current is Table)
            {
                if (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline)
                {
                    return current;
                }
            }
            if (current.Owner == null)
            {
                return current;
            }
            current = current.Owner;
        }
        return current;
    }

    /// <summary>
    /// The text range is taken from the owner directly or from a container's inner item. A fit is
    /// reported only for a range whose paragraph (or empty paragraph) lies in a table cell of a
    /// table with a text box format, and only when its width is at most the bounds width.
    /// </summary>
    private bool RangeFitsWidth(SizeF size)
    {
        TextRange textRange = null;
        if (Owner is TextRange)
        {
            textRange = Owner as TextRange;
        }
        else if (Owner is ContainerItem && (Owner as ContainerItem).GetInnerItem() is TextRange)
        {
            textRange = (Owner as ContainerItem).GetInnerItem() as TextRange;
        }
        if (textRange == null)
        {
            return false;
        }
        Paragraph paragraph = textRange.OwnerParagraph != null ? textRange.OwnerParagraph : textRange.OwnerEmptyParagraph;
        if (paragraph == null)
        {
            return false;
        }
        if (!(paragraph.Owner is TableCell))
        {
            return false;
        }
        TableCell cell = paragraph.Owner as TableCell;
        if (cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null || cell.OwnerRow.OwnerTable.TextBoxFormat == null)
        {
            return false;
        }
        return FloatComparer.Compare(size.Width, PageMetrics.GetBounds().Width) <= 0;
    }

    private bool ShouldSkipTextRange(SizeF size)
    {
        if (RangeFitsWidth(size))
        {
            return true;
        }
        if (IsFrameFit(size))
        {
            return true;
        }
        TextRange textRange = null;
        string text = null;
        if (Owner is TextRange)
        {
            textRange = Owner as TextRange;
            text = textRange.Text;
        }
        else if (Owner is ContainerItem && (Owner as ContainerItem).GetInnerItem() is TextRange)
        {
            textRange = (Owner as ContainerItem).GetInnerItem() as TextRange;
            text = (Owner as ContainerItem).GetText();
        }
        if (textRange == null || text == null)
        {
            return false;
        }
        // The text is re-measured only when trailing whitespace was actually removed and some text
        // remains, so all-whitespace text keeps the original size.
        string trimmed = text.TrimEnd();
        SizeF measured = size;
        if (text != trimmed && !string.IsNullOrEmpty(trimmed))
        {
            measured = GetLayouter().Measure(textRange, trimmed);
        }
        // When the trimmed text does not match IgnoredTextPattern, the paragraph's right padding
        // is taken off the width. Example: a measured width of 120 with a right padding of 6
        // becomes 114.
        if (!IgnoredTextPattern.IsMatch(trimmed))
        {
            DocumentItem item = textRange.OwnerParagraph;
            if (item is Paragraph)
            {
                measured.Width = (float)(measured.Width - ((BoxSpacing)item.Identity()).GetPaddings().GetRight());
            }
        }
        return IsFrameFit(measured);
    }

    /// <summary>
    /// Reads the current position from the section layouter's options. Inside a table cell it first
    /// compares that position with the cell's content right plus the owner's indent, and it always
    /// falls back to the right edge of the bounds.
    /// </summary>
    private bool IsPastRightEdge()
    {
        if (IsInTableCell())
        {
            TableCell cell = (Owner as TextRange).OwnerParagraph.OwnerTextBody as TableCell;
            float cellRight = (cell.LayoutData as CellLayout).GetContentRight() + GetLayouter().GetIndent(Owner as DocumentObject);
            if ((LayoutContext as SectionLayouter).Options.GetPosition() >= cellRight)
            {
                return true;
            }
        }
        return (LayoutContext as SectionLayouter).Options.GetPosition() >= PageMetrics.GetBounds().Right;
    }
}
