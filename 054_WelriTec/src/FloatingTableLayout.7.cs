/*
 * Adjusts the layout nodes of tables that run past the bottom of their container or hold
 * vertically merged cells. TrimOverflowRows handles a table that is the last child inside a node's
 * first child: it removes row children that start at or below the node's bottom and passes an
 * offset to gbj for the rest. ApplyRowBorders walks upward from the row before kvs(), stretching
 * cells that are merged with the current row down to that row's bottom. FindColumnIndexByWidth
 * matches columns between rows by summed cell width. kvp() records stretched cells until
 * ResolveCellBounds lays out their content again and removes them.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FloatingTableLayout : LayoutBase
{
    private void TrimOverflowRows(LayoutNode node)
    {
        // Cells of a table that has a TextBoxFormat are left as they are.
        if (node.gbv() is TableCell && (node.gbv() as TableCell).OwnerRow.OwnerTable.TextBoxFormat != null)
        {
            return;
        }
        if (!(node.gba()[0].gba()[node.gba()[0].gba().Count - 1].gbv() is Table))
        {
            return;
        }
        LayoutNode tableNode = node.gba()[0].gba()[node.gba()[0].gba().Count - 1];
        RectangleF tableBounds = tableNode.gbu();
        // Nothing is trimmed unless the table's bottom reaches or passes the containing node's
        // bottom.
        if (!(tableBounds.Bottom >= node.gbu().Bottom))
        {
            return;
        }
        for( int i = 0; i < tableNode.gba().Count; i++)
        {
            LayoutNode rowNode = tableNode.gba()[i];
            for( int j = 0; j < rowNode.gba().Count; j++)
            {
                RectangleF rowBounds = rowNode.gbu();
                // The row's own bounds are checked on every pass, so a row that ends above the
                // node's bottom is skipped entirely.
                if (rowBounds.Bottom < node.gbu().Bottom)
                {
                    break;
                }
                if (rowNode.gbu().Top >= node.gbu().Bottom)
                {
                    // Children of a row that starts at or below the bottom are removed, and j is
                    // stepped back so the next child, now at index j, is not skipped.
                    rowNode.gba().RemoveAt(j);
                    j--;
                    continue;
                }
                (rowNode.gba()[j].gbv().__n6b86b273ff34fce19d6b804e() as TableCell.g).rq(true);
                // The limit is the node's bottom minus the fyx() and fyw() values of its
                // BoxSpacing.
                float bottom = (float)(node.gbu().Bottom - (((BoxSpacing)node.gbv().__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyx() + ((BoxSpacing)node.gbv().__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyw()));
                // For a limit of 500 and a child Y of 480, gbj receives 20 as both its second and
                // fourth argument.
                rowNode.gbj(0f, bottom - rowNode.gba()[j].gbu().Y, 0f, bottom - rowNode.gba()[j].gbu().Y);
            }
        }
    }

    private int FindColumnIndexByWidth(int rowIndex, int cellIndex)
    {
        float num = 0f;
        float targetWidth = 0f;
        if (cellIndex == 0)
        {
            return cellIndex;
        }
        // The target is the summed width of the cells before cellIndex in row kvs().
        for( int i = 0; i < cellIndex; i++)
        {
            targetWidth += kvd.Rows[kvs()].Cells[i].LayoutWidth;
        }
        for( int i = 0; i < kvd.Rows[rowIndex].Cells.Count; i++)
        {
            num += kvd.Rows[rowIndex].Cells[i].LayoutWidth;
            // Sums are compared at one decimal place, so widths of 100 and 50.04 match a target of
            // 150 and return column 2.
            if (Math.Round(num, 1) == Math.Round(targetWidth, 1))
            {
                return i + 1;
            }
            if (Math.Round(num, 1) > Math.Round(targetWidth, 1))
            {
                // If the sum overshoots, the next column is still chosen when both values share a
                // ceiling; otherwise it is column i. Widths of 60, 60 and 80 against a target of
                // 150 give 2. A row that is too narrow falls back to cellIndex.
                if (Math.Ceiling(num) == Math.Ceiling(targetWidth))
                {
                    return i + 1;
                }
                return i;
            }
        }
        return cellIndex;
    }

    private void ApplyRowBorders(int cellIndex)
    {
        int rowIndex = kvs() - 1;
        int rowOffset = 0;
        RectangleF rowBounds = kuv.gbu();
        bool isHeader = (kuv.gbv() as TableRow).IsHeader;
        while (rowIndex > -1)
        {
            int column = FindColumnIndexByWidth(rowIndex, cellIndex);
            CellLayout cellLayout = ((DocumentItem)kvr().__n5feceb66ffc86f38d952786c(rowIndex, column)).__n6b86b273ff34fce19d6b804e() as CellLayout;
            // The upward walk stops at the first cell whose layout has neither tb() nor td().
            if (!cellLayout.tb() && !cellLayout.td())
            {
                return;
            }
            if (rowIndex > 0 && cellLayout.td())
            {
                ElementList previous = kvr().__n5feceb66ffc86f38d952786c(rowIndex - 1, column);
                if (previous != null)
                {
                    CellLayout previousLayout = ((DocumentItem)previous).__n6b86b273ff34fce19d6b804e() as CellLayout;
                    if (!previousLayout.tb() && !previousLayout.td())
                    {
                        // A td() cell sitting under a cell with neither flag gets tc(true).
                        cellLayout.tc(true);
                    }
                }
            }
            if (kvi || (kvh == rowIndex && kvg))
            {
                if (cellLayout.td())
                {
                    cellLayout.tc(jer.gba().Count == kvs() - rowIndex);
                }
                // From this point on, rows in jer are indexed back from its end rather than
                // directly by rowIndex.
                rowOffset = kvs();
                kvh = rowIndex;
            }
            if (cellLayout.tb())
            {
                if (jer.gba().Count + rowOffset > rowIndex)
                {
                    if (jer.gba().Count == 0)
                    {
                        return;
                    }
                    LayoutNode cellNode;
                    if (rowOffset == 0)
                    {
                        cellNode = jer.gba()[rowIndex].gba()[column];
                    }
                    else
                    {
                        // With 3 rows in jer, kvs() at 5 and rowIndex at 4, this picks index 3 -
                        // (5 - 4) = 2, the last row.
                        cellNode = jer.gba()[jer.gba().Count - (kvs() - rowIndex)].gba()[column];
                    }
                    bool cellIsHeader = false;
                    if (cellNode.gbv() is TableCell)
                    {
                        cellIsHeader = ((cellNode.gbv() as TableCell).Owner as TableRow).IsHeader;
                    }
                    else if (cellNode.gbv() is ParagraphHolder && (cellNode.gbv() as ParagraphHolder).cdf() is TableCell)
                    {
                        cellIsHeader = (((cellNode.gbv() as ParagraphHolder).cdf() as TableCell).Owner as TableRow).IsHeader;
                    }
                    // A header row and a body row are never joined, so the walk stops when their
                    // header flags differ.
                    if (isHeader != cellIsHeader)
                    {
                        return;
                    }
                    RectangleF cellBounds = cellNode.gbu();
                    // The first time a cell is stretched, its original bounds are stored before
                    // the segment for the current row is appended.
                    if (cellNode.gbt().Count == 0)
                    {
                        cellNode.gbt().Add(cellNode.gbu());
                    }
                    // The height runs from the cell's own top to the current row's bottom.
                    cellBounds.Height = rowBounds.Bottom - cellNode.gbu().Top;
                    cellNode.gbt().Add(new RectangleF(cellBounds.X, rowBounds.Y, cellBounds.Width, rowBounds.Height));
                    cellNode.gbj(cellBounds);
                    // Each cell is registered in kvp() only once, however many rows stretch it.
                    if (!kvp().ContainsKey(cellNode.gbv()))
                    {
                        kvp().Add(cellNode.gbv(), cellNode);
                    }
                    if (!(kuv.gba()[cellIndex].gbv().__n6b86b273ff34fce19d6b804e() as CellLayout).td())
                    {
                        return;
                    }
                    // Content is laid out again only once the merge ends: either at the table's
                    // last row, or when the next row's cell at the span end is not a VerticalMerge
                    // Continue.
                    if (kvs() == kvd.Rows.Count - 1
                        || (kvs() < kvd.Rows.Count - 1 && kvd.Rows[kvs() + 1].Cells[FindMergedSpanEnd(kvs(), cellIndex)].CellFormat.VerticalMerge != CellMerge.Continue))
                    {
                        ResolveCellBounds(cellNode);
                    }
                    return;
                }
                if (jer.gba().Count <= rowIndex)
                {
                    LayoutNode newNode = new LayoutNode((DocumentItem)kvr().__n5feceb66ffc86f38d952786c(rowIndex, column));
                    bool newIsHeader = false;
                    if (newNode.gbv() is TableCell)
                    {
                        newIsHeader = ((newNode.gbv() as TableCell).Owner as TableRow).IsHeader;
                    }
                    else if (newNode.gbv() is ParagraphHolder && (newNode.gbv() as ParagraphHolder).cdf() is TableCell)
                    {
                        newIsHeader = (((newNode.gbv() as ParagraphHolder).cdf() as TableCell).Owner as TableRow).IsHeader;
                    }
                    if (isHeader != newIsHeader)
                    {
                        return;
                    }
                    RectangleF newBounds = newNode.gbu();
                    // For a row that has no node in jer, a fresh node is built and its height is
                    // set from its top to the current row's bottom, less its fyx() spacing.
                    newBounds.Height = rowBounds.Bottom - newNode.gbu().Top;
                    newBounds.Height -= (float)((BoxSpacing)newNode.gbv().__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyx();
                    newNode.gbj(newBounds);
                    return;
                }
            }
            rowIndex--;
        }
    }

    private void ResolveCellBounds(LayoutNode node)
    {
        RectangleF srcBounds = node.gbu();
        TableCell tableCell = null;
        if (node.gbv() is TableCell)
        {
            tableCell = node.gbv() as TableCell;
        }
        else if (node.gbv() is ParagraphHolder && (node.gbv() as ParagraphHolder).cdf() is TableCell)
        {
            tableCell = (node.gbv() as ParagraphHolder).cdf() as TableCell;
        }
        TextDirection textDirection = tableCell != null ? tableCell.CellFormat.TextDirection : TextDirection.LeftToRight;
        switch (textDirection)
        {
            // For vertical text directions, the old height becomes the width and the height
            // becomes the page's ClientHeight.
            case TextDirection.TopToBottom:
            case TextDirection.LeftToRightRotated:
            case TextDirection.RightToLeft:
            case TextDirection.RightToLeftRotated:
                float clientHeight = tableCell.jq().PageSetup.ClientHeight;
                srcBounds = new RectangleF(srcBounds.Location, new SizeF(srcBounds.Height, clientHeight));
                break;
        }
        if (tableCell != null && tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            // With cell spacing of 2, the bounds are widened by 4 and moved 4 to the left.
            srcBounds.Width += tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
            srcBounds.X -= tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }
        LayoutBase layout = LayoutBase.jfj(node.gbv(), jev, (float)jeu.lzt());
        LayoutNode collection = layout.jfj(srcBounds);
        // The newly laid-out content replaces the node's first child, and the cell is dropped from
        // kvp() because its stretch has now been resolved.
        node.gba()[0] = collection;
        kvp().Remove(node.gbv());
    }
}
