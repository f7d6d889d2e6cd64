/*
 * Places content inside table cells during layout. Two methods compute where a floating picture
 * sits, measuring from the owning cell's content edges and clamping the result. Two others limit
 * tab widths so a tab does not run past the available bounds. LayoutTab splits a block at a tab
 * position, measures the first part and places it. It records the outcome in eib (NotFitted,
 * Splitted or Fitted), keeps any remainder in eic, and sets eik when the height overflows.
 */
using System.Drawing;

internal partial class DocumentLayoutHelper : LayoutBase
{
    private double GetPictureVerticalPosition(WelriTec.Fields.DocPicture picture)
    {
        double position = 0.0;
        double cellTop = ((picture.OwnerParagraph.OwnerTextBody as WelriTec.TableCell).aec as CellLayout).GetContentTop();
        // Picks a base, adds VerticalPosition, then clamps. For example, with cellTop 100, Page
        // origin and VerticalPosition -20, the result is 80, which is raised to 100.
        switch (picture.VerticalOrigin)
        {
            case WelriTec.Documents.VerticalOrigin.Margin:
            case WelriTec.Documents.VerticalOrigin.Page:
                position = cellTop + picture.VerticalPosition;
                break;
            case WelriTec.Documents.VerticalOrigin.Paragraph:
                WelriTec.Documents.Paragraph paragraph = picture.OwnerParagraph;
                if (paragraph == null)
                {
                    WelriTec.DocumentObject owner = picture.Owner;
                    // Climbs the owner chain to the nearest Paragraph; if none is found, the top
                    // of the current bounds is used instead.
                    while (owner != null && !(owner is WelriTec.Documents.Paragraph))
                    {
                        owner = owner.Owner;
                    }
                    paragraph = owner as WelriTec.Documents.Paragraph;
                }
                if (paragraph == null)
                {
                    position = this.LayoutMetrics.hva().Y + picture.VerticalPosition;
                }
                else
                {
                    position = (((IIndexable)paragraph).GetLayoutInfo() as CellContentMetrics).cdc() + picture.VerticalPosition;
                }
                break;
            default:
                position = this.LayoutMetrics.hva().Y + picture.VerticalPosition;
                break;
        }
        // Keeps the picture from starting above the cell's content top.
        if (position < cellTop)
        {
            return cellTop;
        }
        return position;
    }

    private double GetPictureHorizontalPosition(WelriTec.Fields.DocPicture picture)
    {
        double position = 0.0;
        BoxSpacing spacing = (picture.OwnerParagraph.OwnerTextBody as WelriTec.TableCell).aec;
        // contentWidth is the available extent plus the left (ucp) and right (ucq) spacing, and
        // cellLeft is the content left minus ucp. Margin and Column origins add ucp back, while
        // Page origin measures from cellLeft directly.
        double contentWidth = this.eiq().GetAvailableHeight((WelriTec.DocumentObject)picture) + spacing.__n4a44dc15364204a80fe80e90().ucp() + spacing.__n4a44dc15364204a80fe80e90().ucq();
        double cellLeft = ((picture.OwnerParagraph.OwnerTextBody as WelriTec.TableCell).aec as CellLayout).GetContentLeft() - spacing.__n4a44dc15364204a80fe80e90().ucp();
        switch (picture.HorizontalOrigin)
        {
            case WelriTec.Documents.HorizontalOrigin.Margin:
            case WelriTec.Documents.HorizontalOrigin.Column:
                switch (picture.HorizontalAlignment)
                {
                    case WelriTec.ShapeHorizontalAlignment.None:
                        position = cellLeft + spacing.__n4a44dc15364204a80fe80e90().ucp() + picture.HorizontalPosition;
                        break;
                    case WelriTec.ShapeHorizontalAlignment.Left:
                        position = cellLeft + spacing.__n4a44dc15364204a80fe80e90().ucp();
                        break;
                    case WelriTec.ShapeHorizontalAlignment.Center:
                        // Centers within contentWidth less both spacings. For example, cellLeft
                        // 50, ucp 5, ucq 5, contentWidth 210 and Width 100 give 55 + (200 - 100) /
                        // 2 = 105.
                        position = cellLeft + spacing.__n4a44dc15364204a80fe80e90().ucp() + (contentWidth - spacing.__n4a44dc15364204a80fe80e90().ucp() - spacing.__n4a44dc15364204a80fe80e90().ucq() - picture.Width) / 2.0;
                        break;
                    case WelriTec.ShapeHorizontalAlignment.Right:
                        position = cellLeft + spacing.__n4a44dc15364204a80fe80e90().ucp() + (contentWidth - spacing.__n4a44dc15364204a80fe80e90().ucp() - spacing.__n4a44dc15364204a80fe80e90().ucq() - picture.Width);
                        break;
                }
                break;
            case WelriTec.Documents.HorizontalOrigin.Page:
                // Every listed alignment overwrites this value, so only unlisted alignments keep
                // the raw HorizontalPosition. Under Margin or Column, unlisted alignments leave
                // the position at 0.
                position = picture.HorizontalPosition;
                switch (picture.HorizontalAlignment)
                {
                    case WelriTec.ShapeHorizontalAlignment.None:
                        position = cellLeft + picture.HorizontalPosition;
                        break;
                    case WelriTec.ShapeHorizontalAlignment.Left:
                        position = cellLeft;
                        break;
                    case WelriTec.ShapeHorizontalAlignment.Center:
                        position = cellLeft + (contentWidth - picture.Width) / 2.0;
                        break;
                    case WelriTec.ShapeHorizontalAlignment.Right:
                        position = cellLeft + (contentWidth - picture.Width);
                        break;
                }
                break;
            default:
                position = cellLeft + spacing.__n4a44dc15364204a80fe80e90().ucp() + picture.HorizontalPosition;
                break;
        }
        // Only Column-origin pictures that flow with the text are clamped to cellLeft; pictures
        // behind or in front of the text may extend further left.
        if (picture.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column
            && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
            && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
            && position < cellLeft)
        {
            position = cellLeft;
        }
        return position;
    }

    private void AdjustTabWidthInCell()
    {
        // Acts only when the current element is a TextRange in a paragraph inside a cell and its
        // bounds start left of the cell's content left.
        if (!(this.DocumentLayout.skh() is WelriTec.Fields.TextRange))
        {
            return;
        }
        if ((this.DocumentLayout.skh() as WelriTec.Fields.TextRange).OwnerParagraph == null)
        {
            return;
        }
        if (!(this.DocumentLayout.skh() as WelriTec.Fields.TextRange).OwnerParagraph.IsInCell)
        {
            return;
        }
        WelriTec.TableCell cell = (this.eiu() as WelriTec.Fields.TextRange).OwnerParagraph.Owner as WelriTec.TableCell;
        CellLayoutContext cellContext = ((IIndexable)cell).GetLayoutInfo();
        RectangleF bounds = this.DocumentLayout.sli();
        if (!(bounds.X < (cellContext as CellLayout).GetContentLeft()))
        {
            return;
        }
        float cellSpacing = 0f;
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            // A positive CellSpacing counts twice, once for each side of the cell.
            cellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }
        // For example, ucp values 5 and 3 with CellSpacing 1 give a padding of 8 - 2 = 6. Content
        // left 100 and X 80 then set the width to 100 - 80 - 6 = 14.
        float padding = (float)(cellContext.__n4a44dc15364204a80fe80e90().ucp() + cellContext.__n4fc82b26aecb47d2868c4efb().ucp() - cellSpacing);
        LayoutElement layout = this.DocumentLayout;
        float cellRight = (cellContext as CellLayout).GetContentLeft();
        layout.skq(cellRight - this.DocumentLayout.sli().X - padding);
    }

    private double GetTabWidthInCell(double width, IIndexable item)
    {
        WelriTec.Fields.ParagraphBase paragraphItem = item as WelriTec.Fields.ParagraphBase;
        if (item is TextSegment)
        {
            // A TextSegment is resolved to its source item. Content inside an SDTInlineContent
            // belongs to the paragraph three owners up.
            paragraphItem = (item as TextSegment).Source as WelriTec.Fields.ParagraphBase;
        }
        WelriTec.Documents.Paragraph paragraph = paragraphItem.OwnerParagraph;
        if (paragraphItem.Owner is WelriTec.Documents.SDTInlineContent)
        {
            paragraph = paragraphItem.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
        }
        // A non-picture width beyond the current bounds is capped to the bounds width unless the
        // tab is Right or Centered. A Right tab inside a table cell is capped anyway. For example,
        // width 300 with bounds width 200 and Left justification returns 200. Zero-width bounds
        // skip the cap.
        if (!(item is WelriTec.Fields.DocPicture) && width > this.LayoutMetrics.hva().Width)
        {
            RectangleF bounds = this.LayoutMetrics.hva();
            if (bounds.Width > 0f)
            {
                if (((SectionLayouter)this.LayoutContext).Options.GetJustification() != WelriTec.Documents.TabJustification.Right
                    && ((SectionLayouter)this.LayoutContext).Options.GetJustification() != WelriTec.Documents.TabJustification.Centered)
                {
                    return this.LayoutMetrics.hva().Width;
                }
                if (this.IsInTableCell() && ((SectionLayouter)this.LayoutContext).Options.GetJustification() == WelriTec.Documents.TabJustification.Right)
                {
                    return this.LayoutMetrics.hva().Width;
                }
            }
        }
        WelriTec.Fields.DocPicture picture = item as WelriTec.Fields.DocPicture;
        // Pictures laid out in the cell are limited by the right spacing (ucq) for horizontal
        // text, or by ucs and the height for vertical text. The test uses hvb but the returned
        // value uses hva.
        if (picture != null && picture.LayoutInCell && this.eio().__n5feceb66ffc86f38d952786c()
            && width > this.LayoutMetrics.hvb().Width + (paragraph.Owner as WelriTec.TableCell).aec.__n4a44dc15364204a80fe80e90().ucq()
            && !this.eio().verticalParagraphText)
        {
            return this.LayoutMetrics.hva().Width + (paragraph.Owner as WelriTec.TableCell).aec.__n4a44dc15364204a80fe80e90().ucq();
        }
        if (picture != null && picture.LayoutInCell && this.eio().__n5feceb66ffc86f38d952786c()
            && width > this.LayoutMetrics.hvb().Height + (paragraph.Owner as WelriTec.TableCell).aec.__n4a44dc15364204a80fe80e90().ucs()
            && this.eio().verticalParagraphText)
        {
            return this.LayoutMetrics.hva().Height + (paragraph.Owner as WelriTec.TableCell).aec.__n4a44dc15364204a80fe80e90().ucs();
        }
        return width;
    }

    private void LayoutTab(BlockLayout block, float tabPosition)
    {
        BlockLayout[] parts = null;
        // For a TabLayout both entries hold the block itself, so a non-null block always ends as
        // Splitted.
        if (this.eio() is TabLayout)
        {
            parts = new BlockLayout[2];
            parts[0] = block;
            parts[1] = block;
        }
        else
        {
            parts = block.Split(this.eiq(), this.LayoutMetrics.hva().Size, ((SectionLayouter)this.LayoutContext).LastBounds.Width, tabPosition);
        }
        // Set first so the early return on null parts leaves the block NotFitted.
        this.eib = global::LayoutState.NotFitted;
        if (parts == null)
        {
            return;
        }
        string text;
        if (parts[0] is TextSegment)
        {
            text = (parts[0] as TextSegment).Text;
        }
        else if (parts[0] is WelriTec.Fields.TextRange)
        {
            text = (parts[0] as WelriTec.Fields.TextRange).TextToSplit;
        }
        else
        {
            text = null;
        }
        SizeF size;
        if (!string.IsNullOrEmpty(text))
        {
            size = parts[0].Measure(this.eiq());
        }
        else
        {
            // With no text, a fixed string is measured using the TextRange's formatting and the
            // width is zeroed, so only the line height counts.
            WelriTec.Fields.TextRange textRange;
            if (block is WelriTec.Fields.TextRange)
            {
                textRange = block as WelriTec.Fields.TextRange;
            }
            else if (block is TextSegment && (block as TextSegment).Source is WelriTec.Fields.TextRange)
            {
                textRange = (block as TextSegment).Source as WelriTec.Fields.TextRange;
            }
            else
            {
                textRange = null;
            }
            size = this.eiq().MeasureText(textRange, Spire.CompoundFile.Doc.ClipboardData.b("0f0102070b0200", 5));
            size.Width = 0f;
        }
        // When the size does not fit and udj() holds, the block stays NotFitted, and eik records
        // whether the height alone overflows. Otherwise an empty segment takes the full bounds
        // width.
        if (!this.LayoutMetrics.hur(size))
        {
            if (this.udj())
            {
                this.eib = global::LayoutState.NotFitted;
                this.eik = size.Height > this.LayoutMetrics.hva().Height;
                return;
            }
            if (parts[0] is TextSegment && string.IsNullOrEmpty((parts[0] as TextSegment).Text))
            {
                size.Width = this.LayoutMetrics.hva().Width;
            }
        }
        this.LayoutFloatingPicture(size, (IIndexable)parts[0]);
        // A second part, or the eio() flag, leaves the remainder in eic for the next pass;
        // otherwise the whole block fitted.
        if (this.eio().__ne7f6c011776e8db7cd330b54() || parts[1] != null)
        {
            this.eic = parts[1];
            this.eib = global::LayoutState.Splitted;
            return;
        }
        this.eib = global::LayoutState.Fitted;
    }
}
