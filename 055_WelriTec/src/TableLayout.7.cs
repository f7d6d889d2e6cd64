/*
 * Finishes a laid-out table by walking every row's cell boxes from last to first. It removes the
 * boxes of cells that continue a horizontal merge, and of vertical-merge continuations when
 * IsHeaderRepeatNeeded agrees, and shifts the first content box of each remaining cell down for
 * middle or bottom vertical alignment. GetCellBounds measures a vertical-merge start cell's
 * content, including floating pictures laid out in the cell, and GetRowBounds stacks line heights
 * in the same way. The shared state is tableBox and allowAutoFit, and allowAutoFit is cleared
 * whenever an alignment shift is computed.
 */
using System;
using System.Drawing;

internal partial class TableLayout : LayoutBase
{
    /// <summary>
    /// Removes the layout boxes of merged cells and aligns the content of the remaining cells vertically.
    /// </summary>
    private void ApplyVerticalBorders()
    {
        // The row count is read once; the loop only removes cell boxes, never rows, so it stays
        // valid.
        int rowCount = tableBox.GetChildBoxes().Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            LayoutBox rowWidget = tableBox.GetChildBoxes()[rowIndex];
            // Cells are visited from right to left so that RemoveAt(cellIndex) only shifts cells
            // that have already been processed.
            for (int cellIndex = rowWidget.GetChildBoxes().Count - 1; cellIndex > -1; cellIndex--)
            {
                LayoutBox cellWidget = rowWidget.GetChildBoxes()[cellIndex];
                CellLayoutFormat cellFormat = cellWidget.GetKey().GetFormat() as CellLayoutFormat;
                bool hasHorizontalMerge = cellFormat.IsHorizontalMergeContinue();
                // vMerge is read only when the key is the model cell itself; a CellLayout key
                // gives None, so the trimming branch below never runs for such cells.
                WelriTec.Documents.CellMerge vMerge = (cellWidget.GetKey() is WelriTec.TableCell) ? (cellWidget.GetKey() as WelriTec.TableCell).CellFormat.VerticalMerge : WelriTec.Documents.CellMerge.None;

                if (cellFormat.IsVerticalMergeContinue() || hasHorizontalMerge)
                {
                    // Cells continuing a horizontal merge are always dropped; vertical
                    // continuations are dropped only when IsHeaderRepeatNeeded returns true for
                    // this row and cell.
                    if (IsHeaderRepeatNeeded(rowIndex, cellIndex) || hasHorizontalMerge)
                    {
                        // The first cell of a row has no left neighbour, so the border hand-over
                        // is skipped, but the box is still removed below.
                        if (cellIndex - 1 >= 0 && hasHorizontalMerge)
                        {
                            LayoutKey cell = tableBox.GetChildBoxes()[rowIndex].GetChildBoxes()[cellIndex].GetKey();
                            LayoutKey prevCell = tableBox.GetChildBoxes()[rowIndex].GetChildBoxes()[cellIndex - 1].GetKey();
                            WelriTec.Documents.Borders borders;
                            if (cell is CellLayout)
                                borders = ((cell as CellLayout).GetOwner() as WelriTec.TableCell).CellFormat.Borders;
                            else
                                borders = (cell as WelriTec.TableCell).CellFormat.Borders;
                            WelriTec.Documents.Borders prevBorders;
                            if (prevCell is CellLayout)
                                prevBorders = ((prevCell as CellLayout).GetOwner() as WelriTec.TableCell).CellFormat.Borders;
                            else
                                prevBorders = (prevCell as WelriTec.TableCell).CellFormat.Borders;

                            // The hand-over happens only when this cell has an explicit visible
                            // right border and the neighbour's right border is explicitly None or
                            // Cleared, so the border survives the removal of this cell.
                            if (!(borders.IsDefault && borders.NoBorder)
                                && !borders.Right.IsDefault
                                && borders.Right.BorderType != WelriTec.Documents.BorderStyle.None
                                && borders.Right.BorderType != WelriTec.Documents.BorderStyle.Cleared
                                && !prevBorders.Right.IsDefault
                                && (prevBorders.Right.BorderType == WelriTec.Documents.BorderStyle.None || prevBorders.Right.BorderType == WelriTec.Documents.BorderStyle.Cleared))
                            {
                                // Border type, colour, width and spacing are copied to the
                                // neighbour.
                                prevBorders.Right.BorderType = borders.Right.BorderType;
                                prevBorders.Right.Color = borders.Right.Color;
                                prevBorders.Right.LineWidth = borders.Right.LineWidth;
                                prevBorders.Right.Space = borders.Right.Space;
                            }
                        }
                        // Removing the box from the row means later passes no longer see this
                        // cell.
                        tableBox.GetChildBoxes()[rowIndex].GetChildBoxes().RemoveAt(cellIndex);
                    }
                    else if (vMerge == WelriTec.Documents.CellMerge.Continue && tableBox.GetChildBoxes()[rowIndex].GetChildBoxes()[cellIndex].GetChildBoxes().Count > 0)
                    {
                        // A vertical continuation that is not removed keeps its box but loses its
                        // first content box.
                        tableBox.GetChildBoxes()[rowIndex].GetChildBoxes()[cellIndex].GetChildBoxes().RemoveAt(0);
                    }
                    // Merged cells skip vertical alignment entirely.
                    continue;
                }

                // An empty cell has no content box to align.
                if (cellWidget.GetChildBoxes().Count <= 0)
                    continue;

                RectangleF cellBounds = cellWidget.GetBounds();
                // Only the first child box is measured and shifted.
                LayoutBox contentWidget = cellWidget.GetChildBoxes()[0];
                float yPos = 0f;
                CellLayoutFormat contentFormat = contentWidget.GetKey().GetFormat() as CellLayoutFormat;
                WelriTec.TableCell tableCell;
                if (cellWidget.GetKey() is WelriTec.TableCell)
                    tableCell = cellWidget.GetKey() as WelriTec.TableCell;
                else if (cellWidget.GetKey() is CellLayout && (cellWidget.GetKey() as CellLayout).GetOwner() is WelriTec.TableCell)
                    tableCell = (cellWidget.GetKey() as CellLayout).GetOwner() as WelriTec.TableCell;
                else
                    tableCell = null;

                RectangleF childBounds;
                // For a vertical-merge start cell, the content height includes floating in-cell
                // pictures; GetCellBounds returns an empty rectangle, and so a height of 0, if the
                // content box is not keyed by a cell.
                if (tableCell != null && tableCell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)
                    childBounds = GetCellBounds(contentWidget);
                else
                    childBounds = contentWidget.GetBounds();

                switch (contentFormat.GetVerticalAlignment())
                {
                    case WelriTec.Documents.VerticalAlignment.Middle:
                        // Heights are rounded before comparing, so sub-pixel differences do not
                        // trigger centring. Example: cell 100, content 60, bottom padding 5 gives
                        // 100 > 65. Horizontal text then gets yPos = (100 - left padding 5 - 60) /
                        // 2 = 17.5, while top-to-bottom text gets (100 - 60) / 2 = 20.
                        if (Math.Round((double)cellBounds.Height) > Math.Round(childBounds.Height + contentFormat.GetPaddings().GetBottom()))
                        {
                            if (tableCell.CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottom || tableCell.CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottomRotated)
                                yPos = (cellBounds.Height - childBounds.Height) / 2f;
                            else
                                yPos = (float)(cellBounds.Height - contentFormat.GetPaddings().GetLeft() - childBounds.Height) / 2f;
                            allowAutoFit = false;
                        }
                        break;
                    case WelriTec.Documents.VerticalAlignment.Bottom:
                        // Bottom alignment has no fit check. With cell 100, content 60 and padding
                        // 5 it gives 35; vertical text subtracts the bottom padding and horizontal
                        // text the left padding.
                        if (tableCell.CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottom || tableCell.CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottomRotated)
                            yPos = (float)(cellBounds.Height - contentFormat.GetPaddings().GetBottom() - childBounds.Height);
                        else
                            yPos = (float)(cellBounds.Height - contentFormat.GetPaddings().GetLeft() - childBounds.Height);
                        allowAutoFit = false;
                        break;
                }

                // A zero or negative offset means the content already fills the cell, so it is
                // never pulled upward.
                if (yPos > 0f)
                    contentWidget.ShiftBy(0d, yPos, true);
                // The cached bounds are reset after the possible shift so that they are not reused
                // with the old position.
                contentWidget.SetCachedBounds(RectangleF.Empty);
            }
        }
    }

    /// <summary>
    /// Gets the bounds of the cell box, extended by the pictures laid out in the cell.
    /// </summary>
    /// <param name="mainChild">The cell box.</param>
    /// <returns>The extended bounds, or an empty rectangle if the box is not a table cell.</returns>
    private RectangleF GetCellBounds(LayoutBox mainChild)
    {
        // A null box yields an empty rectangle rather than an exception.
        if (mainChild == null)
            return default(RectangleF);
        // Only boxes keyed by a table cell, directly or through a CellLayout it owns, are
        // measured.
        if (!(mainChild.GetKey() is WelriTec.TableCell) && !(mainChild.GetKey() is CellLayout && (mainChild.GetKey() as CellLayout).GetOwner() is WelriTec.TableCell))
            return default(RectangleF);

        RectangleF rect = mainChild.GetBounds();
        int childCount = mainChild.GetChildBoxes().Count;
        for (int ii = 0; ii < childCount; ii++)
        {
            LayoutBox child = mainChild.GetChildBoxes()[ii];
            // Only paragraph boxes that have children can hold the pictures being searched for.
            if (!(child.GetKey() is WelriTec.Documents.Paragraph) || child.GetChildBoxes().Count <= 0)
                continue;

            // If the paragraph's first child is itself a paragraph box, its children are scanned
            // as the line items; otherwise the paragraph's own children are.
            LayoutBox lineWidget = (child.GetChildBoxes()[0].GetKey() is WelriTec.Documents.Paragraph) ? child.GetChildBoxes()[0] : child;
            int itemCount = lineWidget.GetChildBoxes().Count;
            for (int childWidgetIndex = 0; childWidgetIndex < itemCount; childWidgetIndex++)
            {
                WelriTec.Fields.DocPicture picture = lineWidget.GetChildBoxes()[childWidgetIndex].GetKey() as WelriTec.Fields.DocPicture;
                // Non-picture items and inline pictures are already part of the line height.
                if (picture == null || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                    continue;

                // Pictures with LayoutInCell must be considered.
                if (!picture.LayoutInCell)
                    continue;

                LayoutBox childChild1 = lineWidget.GetChildBoxes()[childWidgetIndex];
                RectangleF childRect = childChild1.GetBounds();
                // Only the height grows and the location is kept. A picture starting at or below
                // the top adds its full height: top 10, height 50, picture height 20 gives 70. A
                // picture starting above adds only its overhang: bottom 60, picture bottom 75 adds
                // 15.
                if (childRect.Top >= rect.Top)
                {
                    rect = new RectangleF(rect.Location, new SizeF(rect.Width, rect.Height + lineWidget.GetChildBoxes()[childWidgetIndex].GetBounds().Height));
                }
                else if (childChild1.GetBounds().Bottom >= rect.Bottom)
                {
                    rect = new RectangleF(rect.Location, new SizeF(rect.Width, rect.Height + childChild1.GetBounds().Bottom - rect.Bottom));
                }
            }
        }
        // When no qualifying picture is found, this is simply the box's own bounds.
        return rect;
    }

    /// <summary>
    /// Gets the bounds of the lines of the cell box, extended by the pictures laid out in the cell.
    /// </summary>
    /// <param name="mainChild">The cell box.</param>
    /// <returns>The combined bounds of the lines, or the box bounds if there are none.</returns>
    private RectangleF GetRowBounds(LayoutBox mainChild)
    {
        if (mainChild == null)
            return default(RectangleF);

        // A cell box wrapping another cell-keyed box is unwrapped so that its content levels are
        // read.
        if (mainChild.GetKey() is WelriTec.TableCell && mainChild.GetChildBoxes().Count > 0 && mainChild.GetChildBoxes()[0].GetKey() is WelriTec.TableCell)
            mainChild = mainChild.GetChildBoxes()[0];

        RectangleF rect = default(RectangleF);
        // Three levels are walked: the cell's children, their lines, and each line's items.
        if (mainChild.GetKey() is WelriTec.TableCell || mainChild.GetKey() is CellLayout && (mainChild.GetKey() as CellLayout).GetOwner() is WelriTec.TableCell)
        {
            int childCount = mainChild.GetChildBoxes().Count;
            for (int ii = 0; ii < childCount; ii++)
            {
                int lineCount = mainChild.GetChildBoxes()[ii].GetChildBoxes().Count;
                for (int j = 0; j < lineCount; j++)
                {
                    LayoutBox child = mainChild.GetChildBoxes()[ii].GetChildBoxes()[j];
                    RectangleF childRect = child.GetBounds();
                    int itemCount = child.GetChildBoxes().Count;
                    for (int k = 0; k < itemCount; k++)
                    {
                        WelriTec.Fields.DocPicture picture = child.GetChildBoxes()[k].GetKey() as WelriTec.Fields.DocPicture;
                        if (picture == null || picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                            continue;

                        // Pictures with LayoutInCell must be considered.
                        if (!picture.LayoutInCell)
                            continue;

                        // Each floating in-cell picture adds its full height to the height of its
                        // line.
                        childRect = new RectangleF(childRect.Location, new SizeF(childRect.Width, childRect.Height + child.GetChildBoxes()[k].GetBounds().Height));
                    }

                    // The first line sets the rectangle; later lines add their heights and keep
                    // the widest width. Example: lines of height 20 and 30 with widths 80 and 100
                    // give height 50 and width 100.
                    if (rect.IsEmpty)
                        rect = childRect;
                    else
                        rect = new RectangleF(rect.Location, new SizeF(Math.Max(rect.Width, childRect.Width), rect.Height + childRect.Height));
                }
            }
        }

        // With no lines, or a key that is not a cell, the box's own bounds are returned.
        if (rect.IsEmpty)
            rect = mainChild.GetBounds();
        return rect;
    }
}
