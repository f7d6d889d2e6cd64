/*
 * Decides whether the current picture or text run can be placed in the current layout bounds.
 * CheckFloatingPlacement uses FindLayoutAnchor to find the section, table or frame paragraph that
 * bounds a picture, then compares the picture size against that anchor's space. ShouldWrapText
 * tries FitsTextRangeWidth first, then CanFitInFrame on the full size, and then CanFitInFrame
 * again on a size re-measured with trailing whitespace trimmed. IsPastRightBoundary compares the
 * current layout position with the cell or bounds edge.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Contains layout helper methods.
/// </summary>
internal partial class DocumentLayoutHelper : LayoutBase
{
    /// <summary>
    /// Checks the placement of the current picture against the layout area.
    /// </summary>
    /// <param name="size">Passed size.</param>
    /// <returns>True, if the picture has to be moved or wrapped; otherwise False.</returns>
    private bool CheckFloatingPlacement(SizeF size)
    {
        // An OLE object is checked through its OlePicture, so both kinds of owner go through the
        // same checks below.
        DocPicture picture;

        if (this.GetOwner() is DocOleObject)
            picture = (this.GetOwner() as DocOleObject).OlePicture;
        else
            picture = this.GetOwner() as DocPicture;

        // The kind of anchor found here selects which of the section, table or frame-paragraph
        // branches applies.
        DocumentObject owner = this.FindLayoutAnchor(picture);

        // Non-inline pictures take this shortcut when they are in front of or behind text, not
        // positioned relative to the paragraph, or anchored to a table. Any wrapping style except
        // TopAndBottom returns true, and TopAndBottom returns true only when the height fits the
        // hvb() height.
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline &&
            (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText ||
             picture.TextWrappingStyle == TextWrappingStyle.Behind ||
             picture.VerticalOrigin != VerticalOrigin.Paragraph ||
             owner is Table))
        {
            if (picture.TextWrappingStyle != TextWrappingStyle.TopAndBottom)
                return true;

            return size.Height <= this.LayoutMetrics.hvb().Height;
        }

        // These stay 0 unless the section branch sets them.
        float pageHeight = 0, pageWidth = 0, areaHeight = 0, areaWidth = 0;

        Paragraph paragraph = picture.OwnerParagraph;
        // For a picture inside an SDTInlineContent, the paragraph is taken three owner levels up.
        if (picture.Owner is SDTInlineContent)
            paragraph = picture.Owner.Owner.Owner as Paragraph;

        // If no paragraph is found yet, the owner chain is walked upward to the nearest Paragraph.
        if (paragraph == null)
        {
            DocumentObject parent = picture.Owner;
            while (parent != null && !(parent is Paragraph))
                parent = parent.Owner;
            paragraph = parent as Paragraph;
        }

        CellContentMetrics metrics = ((IIndexable)paragraph).GetLayoutInfo() as CellContentMetrics;
        metrics.__n4fc82b26aecb47d2868c4efb().ucr();
        metrics.__n4a44dc15364204a80fe80e90().ucr();

        if (owner is Section)
        {
            float sectionHeight = (owner as Section).PageSetup.ClientHeight;
            pageHeight = (owner as Section).PageSetup.PageSize.Height;
            pageWidth = (owner as Section).PageSetup.PageSize.Width;
            areaHeight = ((this.LayoutContext as SectionLayouter).LastBounds).Height;
            areaWidth = ((this.LayoutContext as SectionLayouter).LastBounds).Width;

            // When metrics.cdw() is true, the width is the last bounds width minus four metric
            // values. Otherwise multi-column sections take their client width from eiq(), and
            // single-column sections take it from the page setup.
            if (metrics.cdw())
                areaWidth = (this.LayoutContext as SectionLayouter).LastBounds.Width - (float)(
                    metrics.__n4fc82b26aecb47d2868c4efb().ucp() + metrics.__n4fc82b26aecb47d2868c4efb().ucq() +
                    metrics.ccq() + metrics.ccy());
            else if ((owner as Section).Columns.Count != 1)
                areaWidth = this.eiq().GetClientWidth(owner as Section);
            else
                areaWidth = (owner as Section).PageSetup.ClientWidth;

            // With at least two vjn() entries on the active item, vko() replaces the last bounds
            // height.
            if (this.eiq().GetActiveItem().vjn().Count >= 2)
                areaHeight = this.eiq().GetActiveItem().vko();

            // Example: hvb().Y 100, VerticalPosition 50, height 200 gives a bottom of 350.0, which
            // returns true against a 792 page height. A VerticalPosition beyond the section client
            // height counts as 0, and the bottom is rounded to one decimal before comparing.
            if (picture.VerticalOrigin == VerticalOrigin.Paragraph &&
                picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                // calculated vertical position of bottom border of the object
                float verticalOffset = picture.VerticalPosition > sectionHeight ? 0f : picture.VerticalPosition;
                float bottom = (float)Math.Round(this.LayoutMetrics.hvb().Y + verticalOffset + size.Height, 1);

                if (bottom <= this.LayoutMetrics.hvb().Bottom || bottom <= pageHeight)
                    return true;

                // Otherwise this is true only when the object is taller than the page and its
                // bottom is below the page.
                return size.Height > pageHeight && bottom > pageHeight;
            }

            // The method continues when the height fits the hvb() height or exceeds the section
            // client height. Otherwise it continues only when the hvb() height equals the area
            // height and the picture is still taller than that; in every other case it returns
            // false.
            if (!(size.Height <= this.LayoutMetrics.hvb().Height) && !(size.Height > sectionHeight))
            {
                if (!(size.Height > this.LayoutMetrics.hvb().Height) ||
                    this.LayoutMetrics.hvb().Height != areaHeight ||
                    !(size.Height > areaHeight))
                    return false;
            }

            // These width tests return true on the first match. Example: hvb() width 300, X 72,
            // areaWidth 468, size width 350 fails the first test, but 72 + 350 = 422 <= 468
            // returns true. For ordinary values, false is reached when the width fits the area but
            // X + width reaches the page width, or when the width exceeds the area and X + width
            // equals the page width.
            if (size.Width <= this.LayoutMetrics.hvb().Width)
                return true;
            if (size.Width > this.LayoutMetrics.hvb().Width && this.LayoutMetrics.hvb().X + size.Width <= areaWidth)
                return true;
            if (size.Width > pageWidth)
                return true;
            if (size.Width > areaWidth && this.LayoutMetrics.hvb().X + size.Width > pageWidth)
                return true;
            if (size.Width <= areaWidth && this.LayoutMetrics.hvb().X + size.Width < areaWidth)
                return true;
            if (size.Width <= areaWidth && this.LayoutMetrics.hvb().X + size.Width < pageWidth)
                return true;
            if (size.Width > areaWidth && this.LayoutMetrics.hvb().X + size.Width < pageWidth)
                return true;

            return false;
        }
        else if (owner is Table)
        {
            Table table = owner as Table;
            TableCell cellOwner = picture.Owner.Owner as TableCell;

            // This test only applies when the picture's paragraph sits directly in a table cell.
            if (cellOwner != null)
            {
                float indent = 0f;
                Paragraph paraOwner = picture.Owner as Paragraph;
                if (paraOwner != null)
                    indent = paraOwner.Format.LeftIndent + paraOwner.Format.FirstLineIndent;

                float cellWidth = cellOwner.LayoutWidth;
                float cellPadding;
                if (cellOwner.CellFormat.SamePaddingsAsTable)
                    cellPadding = table.TableFormat.Paddings.PaddingWidth;
                else
                    cellPadding = cellOwner.CellFormat.Paddings.PaddingWidth;

                // Returns false when the height fits but the width exceeds the hvb() width, while
                // still fitting the cell. Example: cell width 200, padding 10 and indent 15 allow
                // widths up to 175.
                if (size.Height <= this.LayoutMetrics.hvb().Height &&
                    size.Width > this.LayoutMetrics.hvb().Width &&
                    size.Width <= cellWidth - (cellPadding + indent))
                    return false;
            }

            float remainingHeight = this.eiq().GetActiveItem().GetPageSetup().ClientHeight;
            // When eiq() is not running, the heights of the first two vjn() rectangles are
            // subtracted, so at least two entries must exist.
            if (!this.eiq().IsRunning)
            {
                RectangleF firstRect = this.eiq().GetActiveItem().vjn()[0].sli();
                RectangleF secondRect = this.eiq().GetActiveItem().vjn()[1].sli();
                remainingHeight = remainingHeight - firstRect.Height - secondRect.Height;
            }

            if (size.Height <= this.LayoutMetrics.hvb().Height)
                return true;

            // A table nested in a cell whose row height is Exactly always returns true.
            if (table.IsInCell && (table.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly)
                return true;

            return size.Height > remainingHeight;
        }
        else if (owner is Paragraph)
        {
            ParagraphFormat frameProps = (owner as Paragraph).Format;

            // A paragraph that is not a frame gives false.
            if (frameProps == null || !frameProps.IsFrame)
                return false;

            // Only an inline picture in an exact-width frame that is wider than hus() goes on to
            // the FrameWidthEx comparison.
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline ||
                frameProps.FrameWidthRule != FrameSizeRule.Exact ||
                !(size.Width > this.LayoutMetrics.hus()))
                return true;

            return !(size.Width <= frameProps.FrameWidthEx);
        }

        // An anchor that is none of the handled kinds, such as a topmost owner outside any
        // section, gives false.
        return false;
    }

    /// <summary>
    /// Finds the object that defines the layout area of the passed object.
    /// </summary>
    /// <param name="docOb">Passed object.</param>
    /// <returns>The section, frame paragraph, table or topmost owner of the passed object.</returns>
    private DocumentObject FindLayoutAnchor(DocumentObject docOb)
    {
        DocPicture picture = docOb as DocPicture;
        DocumentObject owner = docOb;

        // Walks up the owners and stops at the first Section. A frame paragraph stops the walk
        // only for an inline picture, and a table stops it when the picture is laid out in the
        // cell or is inline. If the chain ends without a section, the topmost object is returned.
        while (!(owner is Section))
        {
            if (owner is Paragraph &&
                (owner as Paragraph).Format != null &&
                (owner as Paragraph).Format.IsFrame &&
                picture != null &&
                picture.TextWrappingStyle == TextWrappingStyle.Inline)
                return owner;

            if (owner is Table &&
                (picture.LayoutInCell || picture.TextWrappingStyle == TextWrappingStyle.Inline))
                return owner;

            if (owner.Owner == null)
                return owner;

            owner = owner.Owner;
        }

        return owner;
    }

    /// <summary>
    /// Gets whether the current text range lies in a text box table and fits the layout width.
    /// </summary>
    /// <param name="size">Passed size.</param>
    /// <returns>True, if the text range is in a text box table cell and its width fits; otherwise False.</returns>
    bool FitsTextRangeWidth(SizeF size)
    {
        Paragraph paragraph;
        TextRange text = null;

        // A TextSegment is used only when its Source is a TextRange; any other owner gives false.
        if (this.GetOwner() is TextRange)
            text = this.GetOwner() as TextRange;
        else if (this.GetOwner() is TextSegment && (this.GetOwner() as TextSegment).Source is TextRange)
            text = (this.GetOwner() as TextSegment).Source as TextRange;

        if (text == null)
            return false;

        // If the range has no owner paragraph, its OwnerEmptyParagraph is used instead.
        if (text.OwnerParagraph != null)
            paragraph = text.OwnerParagraph;
        else
            paragraph = text.OwnerEmptyParagraph;

        if (paragraph == null || !(paragraph.Owner is TableCell))
            return false;

        TableCell cell = paragraph.Owner as TableCell;

        // The cell's table must have a TextBoxFormat or lie inside a text box. The width then fits
        // when LayoutMath.pdm of the width and the hvb() width is not positive.
        if ((cell.OwnerRow != null &&
             cell.OwnerRow.OwnerTable != null &&
             cell.OwnerRow.OwnerTable.TextBoxFormat != null) ||
            this.IsInsideTextBox(cell.OwnerRow.OwnerTable))
        {
            return LayoutMath.pdm(size.Width, this.LayoutMetrics.hvb().Width) <= 0;
        }

        return false;
    }

    /// <summary>
    /// Gets whether the current element has to be wrapped.
    /// </summary>
    /// <param name="size">Size of element.</param>
    /// <returns>True, if the element has to be wrapped.</returns>
    bool ShouldWrapText(SizeF size)
    {
        bool result = false;
        TextRange text = null;
        string tempStr = null;
        string tempTrim = null;
        SizeF textSize;

        // Each early test that succeeds returns true, so the trimmed re-measure below runs only
        // when both fail.
        if (this.FitsTextRangeWidth(size))
            return true;

        result = this.CanFitInFrame(size);
        if (result)
            return result;

        if (this.GetOwner() is TextRange)
        {
            text = this.GetOwner() as TextRange;
            tempStr = text.Text;
        }
        else if (this.GetOwner() is TextSegment &&
            ((this.GetOwner() as TextSegment).Source is TextRange))
        {
            text = (this.GetOwner() as TextSegment).Source as TextRange;
            tempStr = (this.GetOwner() as TextSegment).Text;
        }

        // At this point result is false, so any owner without text gives false.
        if (text == null || tempStr == null)
            return result;

        tempTrim = tempStr.TrimEnd();
        textSize = size;

        // Example: "word  " is re-measured as "word". A run that is all whitespace trims to empty
        // and keeps the passed size.
        if (tempStr != tempTrim && !string.IsNullOrEmpty(tempTrim))
            textSize = this.eiq().MeasureText(text, tempTrim);

        // When the trimmed text does not match udd, the width is reduced by the ucq() value of the
        // paragraph's layout info before the final fit test.
        if (!udd.IsMatch(tempTrim))
        {
            IIndexable ownerParagraph = (IIndexable)text.OwnerParagraph;
            if (ownerParagraph is Paragraph)
                textSize.Width = (float)(textSize.Width - ownerParagraph.GetLayoutInfo().__n4a44dc15364204a80fe80e90().ucq());
        }

        return this.CanFitInFrame(textSize);
    }

    private bool IsPastRightBoundary()
    {
        // Inside a table cell, the position is compared with the cell content left plus the value
        // from eiq().GetAvailableHeight. Otherwise, and whenever that test fails, the position is
        // compared with the right edge of the hvb() bounds.
        if (this.IsInTableCell())
        {
            if ((this.LayoutContext as SectionLayouter).Options.GetPosition() >= (((this.GetOwner() as TextRange).OwnerParagraph.OwnerTextBody as TableCell).aec as CellLayout).GetContentLeft() + this.eiq().GetAvailableHeight(this.GetOwner() as DocumentObject))
                return true;
        }

        return (this.LayoutContext as SectionLayouter).Options.GetPosition() >= this.LayoutMetrics.hvb().Right;
    }
}
