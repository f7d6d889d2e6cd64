/*
 * Lays out a table, including a table that acts as a text box, into the given bounds and returns
 * the table's page bounds. It applies the table style when cell widths are not yet computed and
 * resolves section margins. It can stop early with NotFitted when the first row cannot fit.
 * Otherwise it positions the table, either absolutely or below a preceding left-aligned table, and
 * then loops page by page over the visible rows until State leaves Unknown. For wrapping text
 * boxes, the page's wrap shapes and the ColumnBalancer wrap lists are stacked and swapped for
 * empty lists during the row loop, then restored. Afterward, text boxes and wrap-around tables
 * register shape regions on the current page.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class TableCellLayout : LayoutBase
{
    public override LayoutBlock Layout(RectangleF bounds)
    {
        // Starts true and is cleared only when the table is moved below a preceding table.
        // FitCellBounds receives it.
        bool keepPosition = true;
        // Setting IsHasCaculatedCellWidth to false in the first-row check makes the next call
        // apply the style again.
        if (LayoutEntity is Table && !(LayoutEntity as Table).IsHasCaculatedCellWidth)
        {
            (LayoutEntity as Table).ApplyStyle();
        }
        currentTable = LayoutEntity as Table;
        Section section = null;
        // The section variable is filled through the ref argument and is read right after, so the
        // helper has to assign it.
        MarginsF margins = ResolveSectionMargins(ref section);
        if (section.TextDirection == TextDirection.RightToLeft)
        {
            // For right-to-left sections, width and height swap and the location stays. For
            // example, 500 by 700 becomes 700 by 500.
            bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, bounds.Width));
        }
        // Keeps the bounds from before any repositioning. The wrap-around check later compares
        // this width with the adjusted bounds.
        availableBounds = bounds;

        // The first-row fit checks below are skipped inside headers and footers.
        if (!GetLayoutContext().IsHeaderFooter())
        {
            // For text boxes anchored to a paragraph or line, the vertical position shifts the top
            // down and shrinks the height by the same amount. For example, Y 100 and height 300
            // with VertPosition 40 give Y 140 and height 260.
            RectangleF textBoxBounds = bounds;
            if (currentTable.IsTextBox &&
                (currentTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || currentTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
            {
                textBoxBounds.Y += currentTable.TableFormat.Positioning.VertPosition;
                textBoxBounds.Height -= currentTable.TableFormat.Positioning.VertPosition;
            }

            // Covers an ordinary top-level table whose fixed first-row height exceeds the
            // remaining height, such as a 120-point row with 80 points left. Once IsSplitFirstRow
            // is set, a retry no longer takes this path.
            bool firstRowTooHigh = !currentTable.IsTextBox
                && currentTable.Rows[0].Height > 0f
                && bounds.Height < currentTable.Rows[0].Height
                && !currentTable.IsInCell
                && !currentTable.IsFrame
                && !currentTable.IsSplitFirstRow;

            // The text-box variant covers only wrapping text boxes outside shapes whose first cell
            // uses top-to-bottom text. The first row must fit on a page, meaning its height plus
            // VertPosition is within the client height, but not in the shifted bounds.
            bool textBoxRowTooHigh = currentTable.IsTextBox
                && !currentTable.TextBoxFormat.IsInShape
                && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && !textBoxBounds.IsEmpty
                && currentTable.Rows[0].Height > 0f
                && currentTable.Rows[0].Height + currentTable.TableFormat.Positioning.VertPosition <= section.PageSetup.ClientHeight
                && textBoxBounds.Height < currentTable.Rows[0].Height
                && currentTable.Rows[0].Cells.Count > 0
                && currentTable.Rows[0].Cells[0].CellFormat.TextDirection == TextDirection.TopToBottom
                && (currentTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph || currentTable.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line);

            // Returns null with a remainder at the current row cursor, offset 0. It also flags the
            // table so the next call splits the first row and recomputes widths.
            if (firstRowTooHigh || textBoxRowTooHigh)
            {
                currentTable.IsHasCaculatedCellWidth = false;
                currentTable.IsSplitFirstRow = true;
                Remainder = new LayoutCursor(GetRowCursor(), 0);
                State = LayoutState.NotFitted;
                return null;
            }
        }

        // Absolute positioning applies when the table has not been split yet, or when its widths
        // are already computed.
        if (GetTableLayoutInfo().UseAbsolutePosition && (!GetTableLayoutInfo().IsSplitted || currentTable.IsHasCaculatedCellWidth))
        {
            // For a table nested in a cell, the chain goes cell, row, table. Margins come from the
            // owning cell's paddings, then the outer table's paddings, then zero paddings.
            if (currentTable.Owner != null && currentTable.Owner.Owner != null && currentTable.Owner.Owner.Owner != null
                && currentTable.Owner.Owner.Owner is Table && !(currentTable.Owner.Owner.Owner as Table).IsSDTTable)
            {
                TableCell ownerCell = currentTable.Owner as TableCell;
                Table ownerTable = currentTable.Owner.Owner.Owner as Table;
                Paddings paddings;
                if (!ownerCell.CellFormat.Paddings.IsEmpty)
                    paddings = ownerCell.CellFormat.Paddings;
                else if (!ownerTable.TableFormat.Paddings.IsEmpty)
                    paddings = ownerTable.TableFormat.Paddings;
                else
                    paddings = new Paddings();
                margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
            }
            else if (currentTable.IsTextBox && currentTable.IsTextBoxInTable && currentTable.TextBoxFormat.IsAllowInCell
                && currentTable.Owner != null && currentTable.Owner.Owner != null && currentTable.Owner.Owner.Owner != null
                && currentTable.Owner.Owner.Owner.Owner != null && currentTable.Owner.Owner.Owner.Owner is Table
                && !(currentTable.Owner.Owner.Owner.Owner as Table).IsSDTTable)
            {
                TableCell outerCell = currentTable.Owner.Owner as TableCell;
                Table outerTable = currentTable.Owner.Owner.Owner.Owner as Table;
                Paddings paddings;
                if (!outerCell.CellFormat.Paddings.IsEmpty)
                    paddings = outerCell.CellFormat.Paddings;
                else if (!outerTable.TableFormat.Paddings.IsEmpty)
                    paddings = outerTable.TableFormat.Paddings;
                else
                    paddings = new Paddings();
                margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
            }
            // The margins chosen above, or the section margins, drive where the table is placed
            // inside bounds.
            PositionTableRelativeToTextBox(currentTable, margins, ref bounds);
        }
        else
        {
            // Walks back over empty paragraphs to find a table that directly precedes this one.
            IDocumentObject previous = currentTable.PreviousSibling;
            while (previous is Paragraph && (previous as Paragraph).Text == string.Empty)
            {
                previous = previous.PreviousSibling;
            }
            Table previousTable = previous as Table;
            // A left-aligned previous table on the same page whose bottom lies below this table's
            // top pushes this table 1 point under it, at the same X. For example, a previous
            // bottom of 300 with bounds.Y 250 gives Y 301.
            if (previousTable != null
                && previousTable.LastLayoutPage == GetLayoutContext().GetCurrentPage()
                && previousTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                && bounds.Y < previousTable.LayoutBounds.Bottom)
            {
                bounds.Y = previousTable.LayoutBounds.Bottom + 1f;
                bounds.X = previousTable.LayoutBounds.X;
                keepPosition = false;
            }
        }

        FitCellBounds(ref bounds, keepPosition);
        // On the last page state, the text box's first row switches to an at-least height instead
        // of its previous height rule.
        if (currentTable != null && currentTable.IsTextBox && GetLayoutContext().GetPageState().IsAtLast)
        {
            currentTable.Rows[0].HeightType = TableRowHeightType.AtLeast;
        }

        // The font comes from the first cell's last paragraph break format, or else the cell's
        // character format. The measured size has its width replaced by LayoutWidth before it is
        // used to avoid wrapped objects.
        var lastParagraph = currentTable.Rows[0].Cells[0].LastParagraph;
        Font font = lastParagraph != null
            ? lastParagraph.BreakCharacterFormat.Font
            : currentTable.Rows[0].Cells[0].CharacterFormat.Font;
        SizeF sizeF = GetLayoutContext().MeasureString("", font, null);
        sizeF.Width = currentTable.LayoutWidth;
        Section ownerSection = currentTable.GetOwnerSection();
        RectangleF tableBounds = currentTable.TableBounds;
        // A wrap-around table in a multi-column section that is being re-laid out reuses its
        // earlier TableBounds when the available width is smaller than the current bounds. Any
        // other table is moved around wrapped objects.
        if (!tableBounds.IsEmpty && currentTable.TableFormat.WrapTextAround
            && !currentTable.IsTextBox && !currentTable.IsSDTTable
            && availableBounds.Width < bounds.Width
            && ownerSection != null && ownerSection.Columns.Count > 1 && ownerSection.ReLayout)
        {
            bounds = currentTable.TableBounds;
            ApplyCellSpacingInset(ref bounds);
            UpdateLayoutBounds(bounds);
        }
        else
        {
            AvoidWrappedObjects(sizeF, ref bounds);
        }

        // Wrapping text boxes outside headers and footers are clamped to the page. An empty clamp
        // result leaves the bounds untouched.
        if (currentTable.IsTextBox && !GetLayoutContext().IsHeaderFooter()
            && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
            && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
            && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
        {
            RectangleF clampedBounds = ClampToPageBounds(currentTable.TextBox.Format, bounds);
            if (!clampedBounds.IsEmpty)
            {
                ApplyCellSpacingInset(ref bounds);
                UpdateLayoutBounds(clampedBounds);
            }
        }

        // The row arrays are sized to the cell count of the row at the cursor, not of every row.
        ComputeSpacingDeltas();
        this.SetLocation(bounds.Location);
        cellWidths = new double[currentTable.Rows[GetRowCursor().GetRowIndex()].Cells.Count];
        cellSpans = new int[currentTable.Rows[GetRowCursor().GetRowIndex()].Cells.Count];
        this.tableBounds = bounds;
        currentTable.TableBounds = bounds;

        // Saves the page's wrap shapes and the ColumnBalancer lists, then swaps in empty lists, so
        // rows inside the box are laid out without the outer wrap regions.
        if (currentTable.IsTextBox
            && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            shapeStack.Push(GetLayoutContext().GetCurrentPage().GetWrapShapes());
            wrapBoundsStack.Push(ColumnBalancer.WrapBounds);
            wrapStyleStack.Push(ColumnBalancer.WrapStyles);
            GetLayoutContext().GetCurrentPage().SetWrapShapes(new List<ShapeRegion>());
            ColumnBalancer.WrapBounds = new List<RectangleF>();
            ColumnBalancer.WrapStyles = new List<TextWrappingStyle>();
        }

        // A false MoveToNextPage ends the loop, marking Fitted only if layout completed. Hidden
        // rows are skipped by advancing rowIndex. Running past the last row means Fitted.
        // Otherwise the row grid is arranged and split across the page.
        do
        {
            if (!MoveToNextPage())
            {
                if (isLayoutCompleted)
                {
                    State = LayoutState.Fitted;
                }
                break;
            }
            while (GetCurrentRowIndex() < currentTable.Rows.Count && currentTable.Rows[GetCurrentRowIndex()].Hidden)
            {
                rowIndex++;
            }
            if (GetCurrentRowIndex() >= currentTable.Rows.Count)
            {
                State = LayoutState.Fitted;
            }
            else
            {
                ArrangeRowGrid();
                SplitRowsAcrossPage();
            }
        }
        while (State == LayoutState.Unknown);

        // LastLayoutPage is what the next table's same-page check compares against.
        ResolveCellBorders();
        AdjustTableBounds();
        currentTable.LastLayoutPage = GetLayoutContext().GetCurrentPage();

        // Restores in the same order the state was saved. The Count checks keep an empty stack
        // from being popped.
        if (currentTable.IsTextBox
            && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind)
        {
            if (shapeStack.Count > 0)
            {
                GetLayoutContext().GetCurrentPage().SetWrapShapes((List<ShapeRegion>)shapeStack.Pop());
            }
            if (wrapBoundsStack.Count > 0)
            {
                ColumnBalancer.WrapBounds = (List<RectangleF>)wrapBoundsStack.Pop();
            }
            if (wrapStyleStack.Count > 0)
            {
                ColumnBalancer.WrapStyles = (List<TextWrappingStyle>)wrapStyleStack.Pop();
            }
        }

        // Only the wrap-around table branch at the end reads this flag.
        bool inHeaderFooter = currentTable.Owner is HeaderFooter;
        if (currentTable.IsTextBox)
        {
            ShapeRegion textBoxRegion = new ShapeRegion();
            // The wrap region is the laid-out bounds grown by each wrap distance. For example, X
            // 100 with a left distance of 9 becomes 91, and the width grows by left plus right.
            RectangleF wrapBounds = PageBounds.Bounds();
            wrapBounds = new RectangleF(
                wrapBounds.X - currentTable.TextBoxFormat.WrapDistanceLeft,
                wrapBounds.Y - currentTable.TextBoxFormat.WrapDistanceTop,
                wrapBounds.Width + currentTable.TextBoxFormat.WrapDistanceRight + currentTable.TextBoxFormat.WrapDistanceLeft,
                wrapBounds.Height + currentTable.TextBoxFormat.WrapDistanceBottom + currentTable.TextBoxFormat.WrapDistanceTop);
            textBoxRegion.SetIsActive(currentTable.TextBoxFormat.IsAllowInCell);
            textBoxRegion.SetBounds(wrapBounds);
            textBoxRegion.GetStyle().SetWrapping(currentTable.TextBoxFormat.TextWrappingStyle);
            textBoxRegion.GetStyle().SetWrapping(currentTable.TextBoxFormat.TextWrappingType);
            textBoxRegion.SetFill(currentTable.TextBox as LayoutItem);

            // Only square-type wrapping text boxes that are not inside a shape join the page's
            // wrap shapes.
            TextWrappingStyle wrappingStyle = currentTable.TextBoxFormat.TextWrappingStyle;
            if (wrappingStyle != TextWrappingStyle.InFrontOfText
                && wrappingStyle != TextWrappingStyle.Behind
                && wrappingStyle != TextWrappingStyle.Inline
                && !currentTable.TextBox.Format.IsInShape)
            {
                GetLayoutContext().GetCurrentPage().AddWrapShape(textBoxRegion);
            }

            // The floating group carries no picture. InFrontOfText and positive OrderIndex go to
            // the front shapes, while Behind and negative OrderIndex go to the wrap shapes. Inline
            // or zero-order boxes are not registered.
            FloatingItemGroup shape = new FloatingItemGroup();
            shape.Set((DocPicture)null);
            shape.SetIsInline(false);
            shape.Set(PageBounds);
            shape.Set(GetLayoutContext().IsHeaderFooter());
            shape.Set(currentTable.TextBoxFormat.OrderIndex);

            if (currentTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                GetLayoutContext().GetCurrentPage().AddFrontShape(shape);
                shape.GetLayoutBlock().IsBreakable(true);
            }
            else if (currentTable.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                GetLayoutContext().GetCurrentPage().AddWrapShape(shape);
                shape.GetLayoutBlock().IsBreakable(true);
            }
            else if (currentTable.TextBoxFormat.OrderIndex > 0L && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                GetLayoutContext().GetCurrentPage().AddFrontShape(shape);
                shape.GetLayoutBlock().IsBreakable(true);
            }
            else if (currentTable.TextBoxFormat.OrderIndex < 0L && currentTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                GetLayoutContext().GetCurrentPage().AddWrapShape(shape);
                shape.GetLayoutBlock().IsBreakable(true);
            }
            // Text boxes return here, so the wrap-around table region below never applies to them.
            return PageBounds;
        }

        // A wrap-around table outside headers and footers gets a square, both-sides wrap region
        // grown by its positioning distances.
        if (currentTable.TableFormat.WrapTextAround && !inHeaderFooter)
        {
            ShapeRegion region = new ShapeRegion();
            var bund = PageBounds.Bounds();
            bund = new RectangleF(bund.X - currentTable.TableFormat.Positioning.DistanceFromLeft, bund.Y - currentTable.TableFormat.Positioning.DistanceFromTop, bund.Width + currentTable.TableFormat.Positioning.DistanceFromRight, bund.Height + currentTable.TableFormat.Positioning.DistanceFromBottom);
            region.SetBounds(bund);
            region.GetStyle().SetWrapping(TextWrappingStyle.Square);
            region.GetStyle().SetWrapping(TextWrappingType.Both);
            // The region is not added when the table sits in a cell of a table that is a text box.
            if (!(currentTable.Owner is TableCell && (currentTable.Owner.Owner.Owner as Table).IsTextBox))
            {
                GetLayoutContext().GetCurrentPage().AddWrapShape(region);
            }
        }
        return PageBounds;
    }
}
