/*
 * Lays out a floating table or text-box table. The sequence is: fit checks, positioning, and then
 * a page-by-page row loop. After layout, the result is registered with the current page so
 * surrounding text can wrap around it or stack in front of or behind it. Layout first resolves the
 * margins. These come from the section, or from the cell and table paddings when the table is
 * nested in another table. It then positions the table, either absolutely or below an earlier
 * left-aligned table on the same page. For wrapped text boxes, the page's floating-item list and
 * the body layouter's wrap lists are swapped for empty ones during the row loop and restored
 * afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class FloatingTableLayout : LayoutBase
{
    public override LayoutNode Layout(RectangleF rect)
    {
        bool keepPosition = true;

        // Cell widths are computed by applying the table style whenever they have not been
        // calculated yet; the not-fitted path below clears the flag, so a retry recomputes them.
        if (layoutItem is Table && !(layoutItem as Table).IsHasCaculatedCellWidth)
        {
            (layoutItem as Table).ApplyStyle();
        }

        table = layoutItem as Table;
        Section section = null;
        MarginsF margins = FindSectionMargins(ref section);
        // This relies on FindSectionMargins setting section through the ref argument. For
        // right-to-left text the width and height of the area are swapped, so a 400 by 600 area
        // becomes 600 by 400.
        if (section.TextDirection == TextDirection.RightToLeft)
        {
            rect = new RectangleF(rect.Location, new SizeF(rect.Height, rect.Width));
        }
        clientBounds = rect;

        if (!GetLayoutContext().IsHeaderFooterLayout())
        {
            RectangleF availableBounds = rect;
            if (table.IsTextBox
                && (table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph
                    || table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line))
            {
                // A text box anchored to a paragraph or line starts VertPosition lower, so it has
                // that much less height. For example, Y 100 and height 500 with VertPosition 50
                // give Y 150 and height 450.
                availableBounds.Y += table.TableFormat.Positioning.VertPosition;
                availableBounds.Height -= table.TableFormat.Positioning.VertPosition;
            }

            // This applies to an ordinary table (not a text box, not in a cell, not a frame) whose
            // first row has a positive height larger than the area. For example, a 200-point row
            // in a 150-point area cannot start here.
            bool tableTooHigh = !table.IsTextBox
                && table.Rows[0].Height > 0f
                && rect.Height < table.Rows[0].Height
                && !table.IsInCell
                && !table.IsFrame;

            // A text box anchored to a paragraph or line, with top-to-bottom text in its first
            // cell, is rejected only when its first row would fit on the page client height but
            // not in the space left below the anchor.
            bool textBoxTooHigh = !tableTooHigh
                && table.IsTextBox
                && !table.TextBoxFormat.IsInShape
                && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && !availableBounds.IsEmpty
                && table.Rows[0].Height > 0f
                && table.Rows[0].Height + table.TableFormat.Positioning.VertPosition <= section.PageSetup.ClientHeight
                && availableBounds.Height < table.Rows[0].Height
                && table.Rows[0].Cells.Count > 0
                && table.Rows[0].Cells[0].CellFormat.TextDirection == TextDirection.TopToBottom
                && (table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Paragraph | table.TextBoxFormat.VerticalOrigin == VerticalOrigin.Line);

            if (tableTooHigh || textBoxTooHigh)
            {
                // The layout reports not fitted with zero progress from the start position and
                // yields no node, so the caller can retry elsewhere.
                table.IsHasCaculatedCellWidth = false;
                layoutResult = new LayoutResult(GetStartPosition(), 0);
                layoutState = LayoutState.NotFitted;
                return null;
            }
        }

        // Absolute positioning is used unless this is a continuation of a split table whose cell
        // widths were reset.
        if (GetTableLayoutInfo().UseAbsolutePosition
            && (!GetTableLayoutInfo().IsSplitted || table.IsHasCaculatedCellWidth))
        {
            TableCell ownerCell = null;
            Table ownerTable = null;
            bool inOwnerTable = false;

            // In this branch the table's third ancestor is a non-SDT table, with table.Owner taken
            // as the owning cell. The text-box branch looks one level higher.
            if (table.Owner != null
                && table.Owner.Owner != null
                && table.Owner.Owner.Owner is Table
                && !(table.Owner.Owner.Owner as Table).IsSDTTable)
            {
                ownerCell = table.Owner as TableCell;
                ownerTable = table.Owner.Owner.Owner as Table;
                inOwnerTable = true;
            }
            else if (table.IsTextBox
                && table.IsTextBoxInTable
                && table.TextBoxFormat.IsAllowInCell
                && table.Owner != null
                && table.Owner.Owner != null
                && table.Owner.Owner.Owner != null
                && table.Owner.Owner.Owner.Owner is Table
                && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
            {
                ownerCell = table.Owner.Owner as TableCell;
                ownerTable = table.Owner.Owner.Owner.Owner as Table;
                inOwnerTable = true;
            }

            if (inOwnerTable)
            {
                Paddings paddings;
                // Padding precedence is the cell's own paddings, then the owning table's, then a
                // default Paddings instance. The chosen paddings replace the section margins for
                // ArrangeFloatingTable.
                if (!ownerCell.CellFormat.Paddings.IsEmpty)
                {
                    paddings = ownerCell.CellFormat.Paddings;
                }
                else if (!ownerTable.TableFormat.Paddings.IsEmpty)
                {
                    paddings = ownerTable.TableFormat.Paddings;
                }
                else
                {
                    paddings = new Paddings();
                }
                margins = new MarginsF(paddings.Left, paddings.Top, paddings.Right, paddings.Bottom);
            }

            ArrangeFloatingTable(table, margins, ref rect);
        }
        else
        {
            // This walks back over preceding paragraphs with no text to the nearest earlier table;
            // any other sibling ends the search.
            IDocumentObject previous = table.PreviousSibling;
            while (previous != null)
            {
                Table previousTable = previous as Table;
                if (previousTable != null)
                {
                    // If that table was last laid out on this page, is left-aligned and reaches
                    // below the current top, this table moves 1 point under it and takes its X.
                    // For example, a bottom of 300 gives Y 301.
                    if (object.ReferenceEquals(previousTable.LastLayoutPage, GetLayoutContext().GetCurrentPage())
                        && previousTable.TableFormat.HorizontalAlignment == RowAlignment.Left
                        && rect.Y < previousTable.LastLayoutBounds.Bottom)
                    {
                        rect.Y = previousTable.LastLayoutBounds.Bottom + 1f;
                        rect.X = previousTable.LastLayoutBounds.X;
                        keepPosition = false;
                    }
                    break;
                }

                Paragraph paragraph = previous as Paragraph;
                if (paragraph == null || paragraph.Text != string.Empty)
                {
                    break;
                }
                previous = previous.PreviousSibling;
            }
        }

        // LayoutTableBounds receives false when the table was just moved under an earlier table.
        LayoutTableBounds(ref rect, keepPosition);

        if (table != null && table.IsTextBox && GetLayoutContext().GetLayoutArea().IsAtLast)
        {
            // On the last layout area a text box's first row becomes at-least height so it can
            // grow instead of being clipped.
            table.Rows[0].HeightType = TableRowHeightType.AtLeast;
        }

        Font font;
        // The font comes from the break character of the first cell's last paragraph, or from the
        // cell's character format when there is no paragraph.
        if (table.Rows[0].Cells[0].LastParagraph != null)
        {
            font = table.Rows[0].Cells[0].LastParagraph.BreakCharacterFormat.Font;
        }
        else
        {
            font = table.Rows[0].Cells[0].CharacterFormat.Font;
        }

        SizeF textSize = GetLayoutContext().MeasureString(BookmarkStart.b("", 3), font, (StringFormat)null);
        // Only the measured height is kept; the width is replaced by the table's layout width
        // before wrapping is adjusted.
        textSize.Width = table.LayoutWidth;
        Section ownerSection = table.GetOwnerSection();
        RectangleF previousBounds = table.TableBounds;

        // When a wrapped table is re-laid out in a multi-column section and its earlier bounds are
        // wider than the client area, those earlier bounds are reused instead of recomputing
        // wrapping.
        if (!previousBounds.IsEmpty
            && table.TableFormat.WrapTextAround
            && !table.IsTextBox
            && !table.IsSDTTable
            && clientBounds.Width < rect.Width
            && ownerSection != null
            && ownerSection.Columns.Count > 1
            && ownerSection.ReLayout)
        {
            rect = table.TableBounds;
            InflateByCellSpacing(ref rect);
            SetClientArea(rect);
        }
        else
        {
            AdjustForWrapping(textSize, ref rect);
        }

        if (table.IsTextBox
            && !GetLayoutContext().IsHeaderFooterLayout()
            && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
            && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
            && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
        {
            // The client area for a wrapped text box is clamped to the page; an empty clamp result
            // leaves the current area unchanged.
            RectangleF pageBounds = ClampToPage(table.TextBox.Format, rect);
            if (!pageBounds.IsEmpty)
            {
                InflateByCellSpacing(ref rect);
                SetClientArea(pageBounds);
            }
        }

        ComputeRowDifferences();
        this.SetLocation(rect.Location);
        // Both arrays get one slot per cell of the row where this layout starts, not of the first
        // row.
        rowCellOffsets = new double[table.Rows[GetStartPosition().GetIndex()].Cells.Count];
        rowCellIndexes = new int[table.Rows[GetStartPosition().GetIndex()].Cells.Count];
        layoutBounds = rect;
        table.TableBounds = rect;

        bool isWrappedTextBox = table.IsTextBox
            && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
            && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;

        if (isWrappedTextBox)
        {
            // The page's floating items and the wrap lists are saved and replaced with empty
            // lists, so content inside the text box does not wrap around the page's other floating
            // items. They are restored after the row loop.
            floatingInfoStack.Push((object)GetLayoutContext().GetCurrentPage().GetFloatingItemInfos());
            wrapBoundsStack.Push((object)BodyLayouter.WrapBounds);
            wrapStylesStack.Push((object)BodyLayouter.WrapStyles);
            GetLayoutContext().GetCurrentPage().SetFloatingItemInfos(new List<FloatingItemInfo>());
            BodyLayouter.WrapBounds = new List<RectangleF>();
            BodyLayouter.WrapStyles = new List<TextWrappingStyle>();
        }

        while (true)
        {
            // Each pass moves to the next page when needed, skips hidden rows, arranges one row's
            // cells and splits across pages. The loop ends once layoutState leaves Unknown or no
            // page move is possible. In the latter case it reports Fitted only if layoutCompleted
            // is set.
            if (!TryMoveToNextPage())
            {
                if (layoutCompleted)
                {
                    layoutState = LayoutState.Fitted;
                }
                break;
            }

            while (GetCurrentRowIndex() < table.Rows.Count && table.Rows[GetCurrentRowIndex()].Hidden)
            {
                skippedRows++;
            }

            if (GetCurrentRowIndex() >= table.Rows.Count)
            {
                layoutState = LayoutState.Fitted;
            }
            else
            {
                ArrangeRowCells();
                SplitTableAcrossPages();
            }

            if (layoutState != LayoutState.Unknown)
            {
                break;
            }
        }

        FinishTableLayout();
        UpdateTableBounds();
        // Recording the page lets a later sibling table detect an overlap on the same page and
        // move under this one.
        table.LastLayoutPage = GetLayoutContext().GetCurrentPage();

        if (isWrappedTextBox)
        {
            if (floatingInfoStack.Count > 0)
            {
                GetLayoutContext().GetCurrentPage().SetFloatingItemInfos((List<FloatingItemInfo>)floatingInfoStack.Pop());
            }
            if (wrapBoundsStack.Count > 0)
            {
                BodyLayouter.WrapBounds = (List<RectangleF>)wrapBoundsStack.Pop();
            }
            if (wrapStylesStack.Count > 0)
            {
                BodyLayouter.WrapStyles = (List<TextWrappingStyle>)wrapStylesStack.Pop();
            }
        }

        bool inHeaderFooter = table.Owner is HeaderFooter;

        if (table.IsTextBox)
        {
            FloatingItemInfo textBoxInfo = new FloatingItemInfo();
            RectangleF textBoxBounds = layoutNode.GetBounds();
            // Wrap bounds grow by the wrap distances on each side. For example, X 100 and width
            // 200 with left 10 and right 5 give X 90 and width 215.
            textBoxBounds = new RectangleF(
                textBoxBounds.X - table.TextBoxFormat.WrapDistanceLeft,
                textBoxBounds.Y - table.TextBoxFormat.WrapDistanceTop,
                textBoxBounds.Width + table.TextBoxFormat.WrapDistanceRight + table.TextBoxFormat.WrapDistanceLeft,
                textBoxBounds.Height + table.TextBoxFormat.WrapDistanceBottom + table.TextBoxFormat.WrapDistanceTop);
            textBoxInfo.SetAllowInCell(table.TextBoxFormat.IsAllowInCell);
            textBoxInfo.SetBounds(textBoxBounds);
            textBoxInfo.GetWrapFormat().SetWrappingStyle(table.TextBoxFormat.TextWrappingStyle);
            textBoxInfo.GetWrapFormat().SetWrappingType(table.TextBoxFormat.TextWrappingType);
            textBoxInfo.SetItem((object)table.TextBox as DocumentItem);

            // Only text boxes whose text wraps, and that are not inside a shape, add a wrap area
            // that page text flows around.
            if (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind
                && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline
                && !table.TextBox.Format.IsInShape)
            {
                GetLayoutContext().GetCurrentPage().AddFloatingItemInfo(textBoxInfo);
            }

            FloatingItem floatingItem = new FloatingItem();
            floatingItem.SetPicture((DocPicture)null);
            floatingItem.SetIsPicture(false);
            floatingItem.SetLayoutNode(layoutNode);
            floatingItem.SetInHeaderFooter(GetLayoutContext().IsHeaderFooterLayout());
            floatingItem.SetOrderIndex(table.TextBoxFormat.OrderIndex);

            // Stacking follows the wrapping style first and then the sign of OrderIndex. A zero
            // index, or inline style, adds the item to neither the front nor the back list.
            if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                GetLayoutContext().GetCurrentPage().AddFloatingItemInFront(floatingItem);
                floatingItem.GetLayoutNode().SetFloating(true);
            }
            else if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                GetLayoutContext().GetCurrentPage().AddFloatingItemBehind(floatingItem);
                floatingItem.GetLayoutNode().SetFloating(true);
            }
            else if (table.TextBoxFormat.OrderIndex > 0L && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                GetLayoutContext().GetCurrentPage().AddFloatingItemInFront(floatingItem);
                floatingItem.GetLayoutNode().SetFloating(true);
            }
            else if (table.TextBoxFormat.OrderIndex < 0L && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                GetLayoutContext().GetCurrentPage().AddFloatingItemBehind(floatingItem);
                floatingItem.GetLayoutNode().SetFloating(true);
            }
            return layoutNode;
        }

        // A table without wrap-around, or one owned by a header or footer, adds no wrap area.
        if (!table.TableFormat.WrapTextAround || inHeaderFooter)
        {
            return layoutNode;
        }

        FloatingItemInfo tableInfo = new FloatingItemInfo();
        RectangleF wrapBounds = layoutNode.GetBounds();
        // The table's wrap area is its bounds extended by the four positioning distances,
        // registered as square wrapping on both sides.
        wrapBounds = new RectangleF(
            wrapBounds.X - table.TableFormat.Positioning.DistanceFromLeft,
            wrapBounds.Y - table.TableFormat.Positioning.DistanceFromTop,
            wrapBounds.Width + table.TableFormat.Positioning.DistanceFromRight + table.TableFormat.Positioning.DistanceFromLeft,
            wrapBounds.Height + table.TableFormat.Positioning.DistanceFromBottom + table.TableFormat.Positioning.DistanceFromTop);
        tableInfo.SetBounds(wrapBounds);
        tableInfo.GetWrapFormat().SetWrappingStyle(TextWrappingStyle.Square);
        tableInfo.GetWrapFormat().SetWrappingType(TextWrappingType.Both);

        // A table sitting in a cell of a text-box table does not add its wrap area to the page.
        if (!(table.Owner is TableCell && (table.Owner.Owner.Owner as Table).IsTextBox))
        {
            GetLayoutContext().GetCurrentPage().AddFloatingItemInfo(tableInfo);
        }
        return layoutNode;
    }
}
