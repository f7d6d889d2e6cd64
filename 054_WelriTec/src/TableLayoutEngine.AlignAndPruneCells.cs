/*
 * Vertically positions cell content and drops merged-away cells in the laid-out table.
 * AlignAndPruneCells walks each row of DocumentLayout and visits cells from right to left.
 * Horizontal-merge continuations are removed from the row, and so are vertical-merge continuations
 * for which IsPrecededByHeaderRow holds. A horizontal continuation first hands a visible right
 * border to its left neighbour. Other vertical-merge continuations only lose their first child.
 * Remaining cells with content have their first child shifted down for Middle or Bottom alignment,
 * using GetCellExtentWithPictures for vertical-merge start cells so that floating pictures count
 * toward content height, while MeasureCellContent stacks paragraph heights the same picture-aware
 * way.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : LayoutBase
{
    /// <summary>
    /// Offsets come from the current bounds of each cell and its first child, so those bounds need
    /// to be laid out before this runs.
    /// </summary>
    private void AlignAndPruneCells()
    {
        LayoutElement row;
        int cellIndex;
        LayoutElement cell;
        CellLayout cellLayout;
        bool columnSpaningFlag;
        CellMerge cellMerge;
        IIndexable currentOwner, previousOwner;
        Borders currentBorders, previousBorders;
        RectangleF cellBounds;
        LayoutElement content;
        float offset;
        CellLayout contentLayout;
        TableCell tableCell;
        RectangleF contentBounds;
        VerticalAlignment alignment;
        int rowIndex, rowCount;
        // rowCount is read once; only cells are removed inside rows, never rows, so the count
        // stays valid.
        for (rowIndex = 0, rowCount = DocumentLayout.GetChildren().Count; rowIndex < rowCount; rowIndex++)
        {
            row = DocumentLayout.GetChildren()[rowIndex];
            // Cells are walked from last to first so RemoveAt(cellIndex) only shifts cells already
            // visited, and cellIndex - 1 still names the unvisited left neighbour.
            for (cellIndex = row.GetChildren().Count - 1; cellIndex >= 0; cellIndex--)
            {
                cell = row.GetChildren()[cellIndex];
                cellLayout = cell.GetOwner().GetLayoutInfo() as CellLayout;
                // A horizontal-merge continuation is always removed, whatever
                // IsPrecededByHeaderRow returns.
                columnSpaningFlag = cellLayout.IsHorizontalMergeContinue;
                // Stays None when the owner is not a TableCell, such as a LayoutSlice, so the
                // first-child removal below is only reachable for direct TableCell owners.
                cellMerge = CellMerge.None;
                if (cell.GetOwner() is TableCell)
                {
                    cellMerge = (cell.GetOwner() as TableCell).CellFormat.VerticalMerge;
                }
                if (cellLayout.IsVerticalMergeContinue || columnSpaningFlag)
                {
                    if (IsPrecededByHeaderRow(rowIndex, cellIndex) || columnSpaningFlag)
                    {
                        // The first cell in a row has no left neighbour, so it is removed without
                        // any border transfer.
                        if (cellIndex - 1 >= 0 && columnSpaningFlag)
                        {
                            currentOwner = DocumentLayout.GetChildren()[rowIndex].GetChildren()[cellIndex].GetOwner();
                            previousOwner = DocumentLayout.GetChildren()[rowIndex].GetChildren()[cellIndex - 1].GetOwner();
                            // A LayoutSlice owner is resolved through its Parent to the TableCell
                            // that carries the borders.
                            if (currentOwner is LayoutSlice)
                            {
                                currentBorders = ((currentOwner as LayoutSlice).Parent as TableCell).CellFormat.Borders;
                            }
                            else
                            {
                                currentBorders = (currentOwner as TableCell).CellFormat.Borders;
                            }
                            if (previousOwner is LayoutSlice)
                            {
                                previousBorders = ((previousOwner as LayoutSlice).Parent as TableCell).CellFormat.Borders;
                            }
                            else
                            {
                                previousBorders = (previousOwner as TableCell).CellFormat.Borders;
                            }
                            // The neighbour takes the removed cell's right border only when the
                            // removed cell has a visible, explicitly set right border and the
                            // neighbour's explicitly set right border is None or Cleared. Border
                            // type, color, width and spacing are copied.
                            if (!(currentBorders.IsDefault && currentBorders.NoBorder)
                                && !currentBorders.Right.IsDefault
                                && currentBorders.Right.BorderType != BorderStyle.None
                                && currentBorders.Right.BorderType != BorderStyle.Cleared
                                && !previousBorders.Right.IsDefault
                                && (previousBorders.Right.BorderType == BorderStyle.None || previousBorders.Right.BorderType == BorderStyle.Cleared))
                            {
                                // Example: the removed cell has a visible, explicitly set right
                                // border and its neighbour's right border is explicitly None;
                                // after these four assignments the neighbour carries that border
                                // where the merged span now ends.
                                previousBorders.Right.BorderType = currentBorders.Right.BorderType;
                                previousBorders.Right.Color = currentBorders.Right.Color;
                                previousBorders.Right.LineWidth = currentBorders.Right.LineWidth;
                                previousBorders.Right.Space = currentBorders.Right.Space;
                            }
                        }
                        DocumentLayout.GetChildren()[rowIndex].GetChildren().RemoveAt(cellIndex);
                    }
                    else if (cellMerge == CellMerge.Continue && DocumentLayout.GetChildren()[rowIndex].GetChildren()[cellIndex].GetChildren().Count > 0)
                    {
                        // The cell stays in the row but loses its first child, and it is not
                        // aligned because of the continue below.
                        DocumentLayout.GetChildren()[rowIndex].GetChildren()[cellIndex].GetChildren().RemoveAt(0);
                    }
                    continue;
                }
                // Cells without children have nothing to position.
                if (cell.GetChildren().Count <= 0)
                {
                    continue;
                }
                cellBounds = cell.GetBounds();
                // Only the first child is measured and moved; any later children keep their
                // positions.
                content = cell.GetChildren()[0];
                offset = 0f;
                contentLayout = content.GetOwner().GetLayoutInfo() as CellLayout;
                // tableCell stays null for other owners, and then plain content bounds are used.
                if (cell.GetOwner() is TableCell)
                {
                    tableCell = cell.GetOwner() as TableCell;
                }
                else if (cell.GetOwner() is LayoutSlice && (cell.GetOwner() as LayoutSlice).Parent is TableCell)
                {
                    tableCell = (cell.GetOwner() as LayoutSlice).Parent as TableCell;
                }
                else
                {
                    tableCell = null;
                }
                if (tableCell != null && tableCell.CellFormat.VerticalMerge == CellMerge.Start)
                {
                    // For the first cell of a vertical merge, floating pictures laid out in the
                    // cell add to the measured height, leaving less room for the offset.
                    contentBounds = this.GetCellExtentWithPictures(content);
                }
                else
                {
                    contentBounds = content.GetBounds();
                }
                alignment = contentLayout.CellVerticalAlignment();
                switch (alignment)
                {
                    case VerticalAlignment.Middle:
                        // Heights are rounded before comparing, so sub-unit differences cause no
                        // shift. Example: cell 100, content 40, vertical padding 10 gives 100 >
                        // 50, so offset = (100 - 40) / 2 = 30; padding takes part only in the
                        // test, not in the offset.
                        if (Math.Round((double)cellBounds.Height) > Math.Round(contentBounds.Height + contentLayout.GetPaddings().GetVerticalSpace()))
                        {
                            offset = (cellBounds.Height - contentBounds.Height) / 2f;
                            qbh = false;
                        }
                        break;

                    case VerticalAlignment.Bottom:
                        // Example with the same numbers: 100 - 10 - 40 = 50. If content plus
                        // padding is taller than the cell, the result is zero or negative and the
                        // move below is skipped.
                        offset = (float)(cellBounds.Height - contentLayout.GetPaddings().GetVerticalSpace() - contentBounds.Height);
                        qbh = false;
                        break;
                }
                if (offset > 0f)
                {
                    content.Move(0d, (double)offset, true);
                }
                // Bounds are recomputed for every cell that reaches this point, whether or not it
                // was moved.
                content.LayoutBounds(RectangleF.Empty);
            }
        }
    }

    /// <summary>
    /// Returns the element's bounds with the heights of floating in-cell pictures added, or an
    /// empty rectangle for null or for elements not owned by a TableCell or by a LayoutSlice of
    /// one.
    /// </summary>
    private RectangleF GetCellExtentWithPictures(LayoutElement element)
    {
        if (element == null)
        {
            return new RectangleF();
        }
        if (!(element.GetOwner() is TableCell)
            && !(element.GetOwner() is LayoutSlice && (element.GetOwner() as LayoutSlice).Parent is TableCell))
        {
            return new RectangleF();
        }
        RectangleF rect = element.GetBounds();
        for (int columnIndex = 0, columnCount = element.GetChildren().Count; columnIndex < columnCount; columnIndex++)
        {
            LayoutElement child = element.GetChildren()[columnIndex];
            // Only children owned by a Paragraph and having at least one child are examined.
            if (!(child.GetOwner() is Paragraph) || child.GetChildren().Count <= 0)
            {
                continue;
            }
            // When the first grandchild is itself owned by a Paragraph, its children are scanned;
            // otherwise the child's own children are. Later grandchildren are not looked at.
            LayoutElement lines = child.GetChildren()[0].GetOwner() is Paragraph ? child.GetChildren()[0] : child;
            for (int itemIndex = 0, itemCount = lines.GetChildren().Count; itemIndex < itemCount; itemIndex++)
            {
                DocPicture picture = lines.GetChildren()[itemIndex].GetOwner() as DocPicture;
                // Only pictures that are not inline and have LayoutInCell set are counted.
                if (picture == null || picture.TextWrappingStyle == TextWrappingStyle.Inline || !picture.LayoutInCell)
                {
                    continue;
                }
                // Location and width are kept and only height grows. Example: bounds height 50
                // with qualifying pictures of 20 and 15 gives 85.
                rect = new RectangleF(rect.Location, new SizeF(rect.Width, rect.Height + lines.GetChildren()[itemIndex].GetBounds().Height));
            }
        }
        return rect;
    }

    /// <summary>
    /// Measures cell content as the stacked size of its paragraphs, including floating in-cell
    /// pictures, and falls back to the element's own bounds.
    /// </summary>
    private RectangleF MeasureCellContent(LayoutElement element)
    {
        if (element == null)
        {
            return new RectangleF();
        }
        // A TableCell element whose first child is also owned by a TableCell is measured through
        // that child instead.
        if (element.GetOwner() is TableCell && element.GetChildren().Count > 0 && element.GetChildren()[0].GetOwner() is TableCell)
        {
            element = element.GetChildren()[0];
        }
        RectangleF rect = RectangleF.Empty;
        if (element.GetOwner() is TableCell
            || (element.GetOwner() is LayoutSlice && (element.GetOwner() as LayoutSlice).Parent is TableCell))
        {
            // Children of the cell element are walked as columns and their children as paragraphs.
            for (int columnIndex = 0, columnCount = element.GetChildren().Count; columnIndex < columnCount; columnIndex++)
            {
                for (int paraIndex = 0, paraCount = element.GetChildren()[columnIndex].GetChildren().Count; paraIndex < paraCount; paraIndex++)
                {
                    LayoutElement paragraph = element.GetChildren()[columnIndex].GetChildren()[paraIndex];
                    RectangleF paragraphBounds = paragraph.GetBounds();
                    for (int itemIndex = 0, itemCount = paragraph.GetChildren().Count; itemIndex < itemCount; itemIndex++)
                    {
                        DocPicture picture = paragraph.GetChildren()[itemIndex].GetOwner() as DocPicture;
                        if (picture == null || picture.TextWrappingStyle == TextWrappingStyle.Inline || !picture.LayoutInCell)
                        {
                            continue;
                        }
                        paragraphBounds = new RectangleF(paragraphBounds.Location, new SizeF(paragraphBounds.Width, paragraphBounds.Height + paragraph.GetChildren()[itemIndex].GetBounds().Height));
                    }
                    // RectangleF.IsEmpty is true when width or height is zero or less, so a
                    // leading zero-height paragraph is replaced by the next one instead of being
                    // stacked.
                    if (rect.IsEmpty)
                    {
                        rect = paragraphBounds;
                    }
                    else
                    {
                        // The first paragraph's location is kept, the widest width wins and
                        // heights add. Example: 100x20 then 80x30 gives 100x50.
                        rect = new RectangleF(rect.Location, new SizeF(Math.Max(rect.Width, paragraphBounds.Width), rect.Height + paragraphBounds.Height));
                    }
                }
            }
        }
        // With no measurable paragraphs, or an owner that is not a cell, the element's own bounds
        // are returned.
        if (rect.IsEmpty)
        {
            rect = element.GetBounds();
        }
        return rect;
    }
}
