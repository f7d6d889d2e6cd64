/*
 * Stretches vertically merged table cells so that each one reaches the bottom of the row being
 * laid out, then lays their content out again in the enlarged area. LayoutRow starts from the row
 * just above the selected row and walks upward until it finds a cell that neither continues a
 * merge nor is split. It keeps the cell's fragment list up to date through MergeRectangle and
 * temporarily registers the cell in Lookup. ArrangeCellBounds rebuilds the cell's content and
 * removes that Lookup entry. Split bookkeeping is shared across calls through lastSplitRow and
 * splitPending.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// The argument is the column position in the selected row. Inside the loop cellIndex is
    /// remapped per row by CalculateRowSpan, so column keeps the original position.
    /// </summary>
    private void LayoutRow(int cellIndex)
    {
        int column = cellIndex;
        // Starts one row above the selected row, because merges only extend downward.
        int rowIndex = SelectedIndex() - 1;
        int splitRow = 0;
        RectangleF rowBounds = rowNode.Bounds();
        float spannedHeight = 0f;
        bool isHeaderRow = (rowNode.Entity() as TableRow).IsHeader;
        // Counts the rows after the leading header rows. The count stops at the first non-header
        // child, so header rows further down are still counted.
        int bodyRowCount = tableNode.Children().Count;
        foreach (LayoutNode node in tableNode.Children())
        {
            if (!(node.Entity() is TableRow) || !(node.Entity() as TableRow).IsHeader)
            {
                break;
            }
            bodyRowCount--;
        }

        while (rowIndex > -1)
        {
            cellIndex = CalculateRowSpan(rowIndex, column);
            CellLayout2 cellLayout = ((IHasIdentity)ParentControl().GetCell(rowIndex, cellIndex)).Identity() as CellLayout2;
            // The walk ends at the first cell that takes no part in a merge or split.
            if (!cellLayout.IsContinued() && !cellLayout.IsSplit())
            {
                return;
            }
            if (rowIndex > 0 && cellLayout.IsSplit())
            {
                cellIndex = CalculateRowSpan(rowIndex - 1, column);
                IIndexedCollection previousCell = ParentControl().GetCell(rowIndex - 1, cellIndex);
                if (previousCell != null)
                {
                    CellLayout2 previousLayout = ((IHasIdentity)previousCell).Identity() as CellLayout2;
                    if (!previousLayout.IsContinued() && !previousLayout.IsSplit())
                    {
                        cellLayout.SetSplit(true);
                    }
                }
            }
            // When a split is forced or pending for this row, the split flag stays set only if the
            // distance back to this row equals the body row count. Recording splitRow switches the
            // row-to-node mapping below.
            if (forceSplit || (lastSplitRow == rowIndex && splitPending))
            {
                if (cellLayout.IsSplit())
                {
                    cellLayout.SetSplit(bodyRowCount == SelectedIndex() - rowIndex);
                }
                splitRow = SelectedIndex();
                lastSplitRow = rowIndex;
            }
            // After a split, rows are counted back from the end of the table node's children. For
            // example, with 5 children and selected index 7, row 6 maps to node 4 and row 5 maps
            // to node 3.
            int nodeIndex = splitRow != 0 ? tableNode.Children().Count - (SelectedIndex() - rowIndex) : rowIndex;
            if (nodeIndex >= 0 && nodeIndex < tableNode.Children().Count)
            {
                spannedHeight += tableNode.Children().Get(nodeIndex).Bounds().Height;
            }

            // The cell already has a layout node here, at rowIndex or at the split-adjusted index.
            // The next branch handles a cell whose row has no node yet.
            if (cellLayout.IsContinued() && tableNode.Children().Count + splitRow > rowIndex)
            {
                int splitIndex = tableNode.Children().Count - (SelectedIndex() - rowIndex);
                if (tableNode.Children().Count == 0)
                {
                    return;
                }
                if (splitRow != 0)
                {
                    // The guards return rather than throw when the split-adjusted node or cell
                    // index is out of range.
                    if (splitIndex < 0 || splitIndex > tableNode.Children().Count)
                    {
                        return;
                    }
                    if (cellIndex >= tableNode.Children().Get(splitIndex).Children().Count)
                    {
                        return;
                    }
                }
                LayoutNode cellNode = splitRow == 0
                    ? tableNode.Children().Get(rowIndex).Children().Get(cellIndex)
                    : tableNode.Children().Get(splitIndex).Children().Get(cellIndex);

                bool isHeaderCell = false;
                if (cellNode.Entity() is TableCell)
                {
                    isHeaderCell = ((cellNode.Entity() as TableCell).Owner as TableRow).IsHeader;
                }
                else if (cellNode.Entity() is ParagraphHolder && (cellNode.Entity() as ParagraphHolder).GetOwner() is TableCell)
                {
                    isHeaderCell = (((cellNode.Entity() as ParagraphHolder).GetOwner() as TableCell).Owner as TableRow).IsHeader;
                }
                // A header cell is never stretched into a body row, and a body cell never into a
                // header row.
                if (isHeaderRow != isHeaderCell)
                {
                    return;
                }

                RectangleF cellBounds = cellNode.Bounds();
                // Seeds the fragment list with the cell's original extent so the merge below has
                // it to combine with.
                if (cellNode.Fragments().Count == 0)
                {
                    cellNode.Fragments().Add(cellNode.Bounds());
                }
                // Extends the cell from its own top down to the bottom of the current row.
                cellBounds.Height = rowBounds.Bottom - cellNode.Bounds().Top;
                MergeRectangle(cellNode.Fragments(), new RectangleF(cellBounds.X, rowBounds.Y, cellBounds.Width, rowBounds.Height));
                cellNode.SetBounds(cellBounds);
                if (!Lookup().ContainsKey(cellNode.Entity()))
                {
                    Lookup().Add(cellNode.Entity(), cellNode);
                }

                // The remaining height fix-up runs only when the selected row's cell at this
                // column is itself split.
                if (!(rowNode.Children().Get(column).Entity().Identity() as CellLayout2).IsSplit())
                {
                    return;
                }
                // If the merge continues into the next row, resizing is left for a later row. The
                // last row always goes on.
                if (SelectedIndex() != grid.Rows.Count - 1)
                {
                    if (SelectedIndex() >= grid.Rows.Count - 1)
                    {
                        return;
                    }
                    if (grid.Rows[SelectedIndex() + 1].Cells[FindSpanEnd(SelectedIndex(), column)].CellFormat.VerticalMerge == CellMerge.Continue)
                    {
                        return;
                    }
                }

                // Rows with an exact height are not resized. The cell's first child must also have
                // children, meaning the cell has laid-out content.
                if (grid.Rows[SelectedIndex()].HeightType != TableRowHeightType.Exactly
                    && cellNode.Children().Get(0).Children().Count > 0)
                {
                    TableCell cell = null;
                    if (cellNode.Entity() is TableCell)
                    {
                        cell = cellNode.Entity() as TableCell;
                    }
                    else if (cellNode.Entity() is ParagraphHolder && (cellNode.Entity() as ParagraphHolder).GetOwner() is TableCell)
                    {
                        cell = (cellNode.Entity() as ParagraphHolder).GetOwner() as TableCell;
                    }

                    if (cell != null && cell.CellFormat.VerticalMerge != CellMerge.Continue)
                    {
                        if (cell.CellFormat.TextDirection == TextDirection.TopToBottom)
                        {
                            RectangleF currentBounds = cellNode.Bounds();
                            // The cell only grows, within a 0.5 tolerance, when its content is
                            // taller. The row grows to match, and the columns to the left are
                            // reapplied to the new row height.
                            if (FloatComparer.Compare(currentBounds.Height, cellNode.Children().Get(0).Bounds().Height, 0.5f) < 0)
                            {
                                cellNode.SetBounds(new RectangleF(cellNode.Bounds().Location,
                                    new SizeF(cellNode.Bounds().Width, cellNode.Children().Get(0).Bounds().Height)));
                                rowNode.SetBounds(new RectangleF(rowNode.Bounds().Location,
                                    new SizeF(rowNode.Bounds().Width, cellNode.Bounds().Bottom - rowNode.Bounds().Top)));
                                for (int i = 0; i < column; i++)
                                {
                                    ApplyRowHeight(i);
                                }
                            }
                        }
                        else
                        {
                            float maxCellHeight = rowNode.GetMaxCellHeight();
                            // The row height is the larger of the grid's row height and the
                            // tallest cell. That height is added to the heights collected from the
                            // rows above, giving the merged cell's total height.
                            float rowHeight = Math.Max(grid.Rows[SelectedIndex()].Height, maxCellHeight);
                            spannedHeight += rowHeight;
                            cellNode.SetBounds(new RectangleF(cellNode.Bounds().Location,
                                new SizeF(cellNode.Bounds().Width, spannedHeight)));
                            rowNode.SetBounds(new RectangleF(rowNode.Bounds().Location,
                                new SizeF(rowNode.Bounds().Width, rowHeight)));
                            for (int i = 0; i < column; i++)
                            {
                                ApplyRowHeight(i);
                            }
                        }
                    }
                }

                // Content is rebuilt only after the bounds are final. Footnotes are removed before
                // the new layout pass, which runs between BeginCellLayout and EndCellLayout.
                UpdateCell(cellNode);
                RemoveFootnotesRecursive(cellNode);
                BeginCellLayout();
                ArrangeCellBounds(cellNode);
                EndCellLayout();
                return;
            }

            if (cellLayout.IsContinued() && tableNode.Children().Count <= rowIndex)
            {
                // The row has no node yet, so a fresh node is built straight from the grid cell.
                LayoutNode spanNode = new LayoutNode((IHasIdentity)ParentControl().GetCell(rowIndex, cellIndex));
                bool isHeaderSpan = false;
                if (spanNode.Entity() is TableCell)
                {
                    isHeaderSpan = ((spanNode.Entity() as TableCell).Owner as TableRow).IsHeader;
                }
                else if (spanNode.Entity() is ParagraphHolder && (spanNode.Entity() as ParagraphHolder).GetOwner() is TableCell)
                {
                    isHeaderSpan = (((spanNode.Entity() as ParagraphHolder).GetOwner() as TableCell).Owner as TableRow).IsHeader;
                }
                if (isHeaderRow != isHeaderSpan)
                {
                    return;
                }
                RectangleF spanBounds = spanNode.Bounds();
                spanBounds.Height = rowBounds.Bottom - spanNode.Bounds().Top;
                // The cell's spacing total is subtracted so the stretched height ends inside the
                // row.
                spanBounds.Height -= (float)spanNode.Entity().Identity().GetSpacing().Total();
                spanNode.SetBounds(spanBounds);
                return;
            }

            // Not part of the merge yet, so the walk moves one row up.
            rowIndex--;
        }
    }

    /// <summary>
    /// Collapses every rectangle whose top matches the new one within 0.005 into a single entry
    /// with the lowest bottom. For example, an existing entry from 10 to 40 merged with a new one
    /// from 10 to 30 leaves one entry from 10 to 40 at the end of the list.
    /// </summary>
    private void MergeRectangle(List<RectangleF> rectangles, RectangleF rectangle)
    {
        float bottom = rectangle.Bottom;
        for (int i = 0; i < rectangles.Count; i++)
        {
            RectangleF existing = rectangles[i];
            if (FloatComparer.Compare(rectangle.Top, existing.Top, 0.005) == 0)
            {
                bottom = Math.Max(bottom, existing.Bottom);
                rectangles.Remove(existing);
                // Steps back so the element that shifted into the removed slot is still checked.
                i--;
            }
        }
        rectangle.Height = bottom - rectangle.Top;
        rectangles.Add(rectangle);
    }

    /// <summary>
    /// Lays the cell's content out again inside the cell's current bounds and places the result as
    /// its first child.
    /// </summary>
    private void ArrangeCellBounds(LayoutNode cellNode)
    {
        RectangleF bounds = cellNode.Bounds();
        TableCell cell = null;
        if (cellNode.Entity() is TableCell)
        {
            cell = cellNode.Entity() as TableCell;
        }
        else if (cellNode.Entity() is ParagraphHolder && (cellNode.Entity() as ParagraphHolder).GetOwner() is TableCell)
        {
            cell = (cellNode.Entity() as ParagraphHolder).GetOwner() as TableCell;
        }

        // Without an owning cell, TopToBottom is used, so the rotated cases below always have a
        // cell.
        TextDirection direction = cell != null ? cell.CellFormat.TextDirection : TextDirection.TopToBottom;
        switch (direction)
        {
            case TextDirection.RightToLeft:
            case TextDirection.LeftToRightRotated:
            case TextDirection.LeftToRight:
            case TextDirection.RightToLeftRotated:
                float clientHeight = cell.OwnerSection().PageSetup.ClientHeight;
                // For these directions the cell's height becomes the layout width, and the
                // section's client height becomes the available length.
                bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, clientHeight));
                break;
        }

        if (cell != null && cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            // Width and height grow by twice the spacing, and the origin moves back by the same
            // amount. For example, a spacing of 1.5 adds 3 to the width and subtracts 3 from X.
            bounds.Width += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
            bounds.X -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
            bounds.Height += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
            bounds.Y -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }

        UpdateCell(cellNode);
        LayoutBase2 layout = LayoutBase2.Create(cellNode.Entity(), context, (float)geometry.ClientWidth());
        LayoutNode content = layout.Layout(bounds);
        cellNode.Children().Insert(0, content);
        // Drops the entry LayoutRow added to Lookup before this call.
        Lookup().Remove(cellNode.Entity());
    }
}
