/*
 * Sizes the layout boxes of table rows and cells and lays out a table's header rows.
 * ApplyCellFrameLayout and ComputeRowHeight both read the rectangle held by qaw, change its size
 * and write it back through skf, using the extent of qax, the client bounds from eii.hvb() and the
 * row heights in qay. LayoutTableRows2 and LayoutRowParagraphs share the counters qas and qar and
 * the flag qaq, which stays true only while header rows remain to be laid out. FindSpanEndColumn
 * maps a cell to the column below it so that vertical merges can be detected.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : LayoutBase
{
    /// <summary>
    /// Grows qaw's rectangle to cover its content and keeps its top-left corner. Example: current
    /// (10, 20, 100, 50), content right 105, right spacing 3 gives right = max(108, 110) = 110, so
    /// the width stays 100.
    /// </summary>
    private void ApplyCellFrameLayout(LayoutBase layout)
    {
        RectangleF current = qaw.sli();
        RectangleF content = qax.sli();
        // Simple layout adds no spacing from the inner layout, so only qax's own extent counts.
        double rightSpacing = UseSimpleLayout ? 0 : layout.ContentWidth();
        double bottomSpacing = UseSimpleLayout ? 0 : layout.ContentHeight();
        SizeF size;
        double right = Math.Max(content.Right + rightSpacing, current.Right);
        TableCell cell = layout.jfg() as TableCell;
        if (cell != null
            && (cell.Owner.Owner as Table).IsFrame
            && (cell.Owner.Owner as Table).FrameFormat.FrameHeightRule != FrameSizeRule.Auto
            && (cell.Owner.Owner as Table).FrameFormat.FrameHeight != 0)
        {
            Table table = cell.Owner.Owner as Table;
            float frameHeight = table.FrameFormat.FrameHeightEx;
            double bottom;
            // AtLeast lets the content push the bottom down. Exact ignores the content: with Top
            // 20 and frame height 30 the height is 30 even if the text is taller.
            switch (table.FrameFormat.FrameHeightRule)
            {
                case FrameSizeRule.AtLeast:
                    bottom = Math.Max(content.Bottom + bottomSpacing, current.Bottom);
                    break;
                case FrameSizeRule.Exact:
                    bottom = current.Top + frameHeight;
                    break;
                default:
                    bottom = 0;
                    break;
            }
            size = new SizeF((float)(right - current.Left), (float)(bottom - current.Top));
        }
        else
        {
            double bottom = Math.Max(content.Bottom + bottomSpacing, current.Bottom);
            size = new SizeF((float)(right - current.Left), (float)(bottom - current.Top));
        }
        qaw.skf(new RectangleF(current.Location, size));
    }

    /// <summary>
    /// A false qaq just advances qas. Otherwise the loop lays out leading header rows from row 0
    /// and stops at the first non-header row, clearing qaq.
    /// </summary>
    private void LayoutTableRows2()
    {
        if (!qaq)
        {
            qas++;
            return;
        }
        Table table = qbs() as Table;
        TableRow row = table.Rows[qas];
        // If the row at qas is missing or is itself a header, header processing ends without
        // laying anything out.
        if (row == null || row.IsHeader)
        {
            qaq = false;
            return;
        }
        for (int i = 0; i < table.Rows.Count; i++)
        {
            TableRow r = table.Rows[i];
            if (!r.IsHeader)
            {
                qaq = false;
                return;
            }
            LayoutRowParagraphs(r);
        }
    }

    private void LayoutRowParagraphs(TableRow row)
    {
        // Only header rows are handled. qar counts the header rows seen, and the one whose count
        // equals qas is skipped by advancing qas.
        if (!row.IsHeader)
        {
            return;
        }
        qar++;
        if (qas == qar)
        {
            qas++;
            return;
        }
        // The new qaw starts at the client origin with zero size. Its size is filled in later.
        qaw = new LayoutElement(qbs().GetRow(qbt()));
        qaw.skf(new RectangleF(eii.hvb().Location, default(SizeF)));
        int cellNum = 0;
        while (cellNum < (qaw.skh() as TableRow).Cells.Count)
        {
            int itemIndex = 0;
            while (itemIndex < ((qaw.skh() as TableRow).Cells[cellNum].Items.Count))
            {
                if ((qaw.skh() as TableRow).Cells[cellNum].Items[itemIndex] is Paragraph)
                {
                    Paragraph paragraph = (qaw.skh() as TableRow).Cells[cellNum].Items[itemIndex] as Paragraph;
                    if (paragraph != null)
                    {
                        for (int i = 0; i < paragraph.Items.Count; i++)
                        {
                            if (paragraph.Items[i] is TextRange)
                            {
                                (paragraph.Items[i] as TextRange).TextToSplit =
                                    (paragraph.Items[i] as TextRange).Text;
                            }
                        }
                    }
                }
                itemIndex += 1;
            }
            cellNum++;
        }
        LayoutRowCells();
        LayoutTableRows();
        qat = -1;
        TableRow nextRow = row.NextSibling as TableRow;
        // qaq stays true only when the next sibling is another header row.
        if (nextRow != null && nextRow.IsHeader)
        {
            return;
        }
        qaq = false;
    }

    /// <summary>
    /// Works out qaw's final row height. Merged cells take their height from qay, then fixed,
    /// flagged or measured sizes override it.
    /// </summary>
    private void ComputeRowHeight()
    {
        RectangleF bounds = qaw.sli();
        qaw.skh();
        double maxPadding = 0;
        for (int cellIndex = 0; cellIndex < qaw.slk().Count; cellIndex++)
        {
            LayoutElement cellElement = qaw.slk()[cellIndex];
            CellLayout cellLayout = cellElement.skh().GetLayoutInfo() as CellLayout;
            bool cellSpans = cellLayout.IsVerticalMergeContinue;
            bool nextCellSpans = false;
            // maxPadding keeps the largest sum of the two values read from each cell, and it is
            // added to non-fixed row heights below.
            maxPadding = Math.Max(maxPadding, (cellElement.skh().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucs() + (cellElement.skh().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucr());
            // On the last row there is no row below, so nextCellSpans stays false.
            if (qbt() != qbs().RowCount() - 1)
            {
                int spanEnd = FindSpanEndColumn(qbt(), cellIndex);
                IIndexedCollection nextCell = qbs().GetCell(qbt() + 1, spanEnd);
                if (nextCell != null)
                {
                    nextCellSpans = (nextCell.GetLayoutInfo() as CellLayout).IsVerticalMergeContinue;
                }
            }
            // A vertical merge that ends in this row, because the cell below does not continue it,
            // brings the height stored in qay for that column.
            if ((cellSpans || cellLayout.IsVerticalMergeStart) && !nextCellSpans)
            {
                int heightIndex = cellIndex;
                // After the first row, and when eie has slots, the qay index comes from the cell's
                // X position rather than its slot index.
                if (qbt() > 0 && eie.slk().Count > 0)
                {
                    RectangleF cellBounds = cellElement.sli();
                    heightIndex = FindLayoutMergeColumn(cellBounds.X, cellIndex);
                }
                bounds.Height = (float)Math.Max(qay[heightIndex], (double)bounds.Height);
            }
        }

        CellLayoutInfo rowLayout = qaw.skh().GetLayoutInfo() as CellLayoutInfo;
        double rowHeight = rowLayout.Size();
        if (!rowLayout.IsFixedSize())
        {
            rowHeight += (float)maxPadding;
        }
        RectangleF clientBounds = eii.hvb();
        if (clientBounds.Width > 0f)
        {
            RectangleF end = eii.hvb();
            bounds.Width = end.Width;
        }
        // A fixed size that is greater than zero sets the height exactly and replaces any height
        // taken from merged cells.
        if (rowLayout.IsFixedSize() && rowHeight > 0)
        {
            bounds.Height = (float)rowHeight;
        }
        else if (rowLayout.__n2c624232cdd221771294dfbb())
        {
            // A zero size is made up by measuring a string in the break-character font of the
            // first cell's last paragraph.
            if (rowLayout.Size() != 0)
            {
                bounds.Height = (float)rowHeight;
            }
            else
            {
                SizeF textSize = eiq().MeasureString(Spire.CompoundFile.Doc.ClipboardData.b("", 11),
                    qbe.Rows[qbt()].Cells[0].LastParagraph.BreakCharacterFormat.Font, null);
                bounds.Height = (float)rowHeight + textSize.Height;
            }
        }
        else
        {
            bool hasFlaggedCell = false;
            for (int i = 0; i < qaw.slk().Count; i++)
            {
                if ((qaw.slk()[i].skh().GetLayoutInfo() as LayoutInfo).__n2c624232cdd221771294dfbb())
                {
                    hasFlaggedCell = true;
                    break;
                }
            }
            if (!hasFlaggedCell)
            {
                bounds.Height = (float)Math.Max((double)bounds.Height, rowHeight);
            }
            else
            {
                float tallest = 0f;
                for (int t = 0; t < qaw.slk().Count; t++)
                {
                    RectangleF slotBounds = qaw.slk()[t].sli();
                    float height = slotBounds.Height;
                    IIndexable slotContent = qaw.slk()[t].skh();
                    TableCell cell;
                    if (slotContent is TableCell)
                    {
                        cell = slotContent as TableCell;
                    }
                    else if (slotContent is LayoutSlice && (slotContent as LayoutSlice).Parent is TableCell)
                    {
                        cell = (slotContent as LayoutSlice).Parent as TableCell;
                    }
                    else
                    {
                        cell = null;
                    }
                    if (!(slotContent.GetLayoutInfo() as LayoutInfo).__n2c624232cdd221771294dfbb()
                        && tallest < height
                        && cell != null
                        && cell.CellFormat.VerticalMerge == CellMerge.None)
                    {
                        tallest = height;
                    }
                }
                bounds.Height = (float)Math.Max((double)tallest, rowHeight);
            }
            // Fit-shape-to-text replaces the height in this branch with qax's height plus
            // maxPadding.
            if (qbe.TextBoxFormat != null && qbe.TextBoxFormat.IsFitShapeToText)
            {
                RectangleF contentBounds = qax.sli();
                bounds.Height = contentBounds.Height + (float)maxPadding;
            }
        }
        qaw.skf(bounds);
    }

    /// <summary>
    /// Finds the cell in the next row that lies under the left edge of the given cell. Example:
    /// widths [30, 40, 30] and cellIndex 2 give an offset of 70. In a next row of [50, 50], the
    /// running total reaches 100 &gt; 70 at cell 1.
    /// </summary>
    private int FindSpanEndColumn(int rowIndex, int cellIndex)
    {
        float widthBefore = 0;
        for (int i = 0; i < cellIndex; i++)
        {
            widthBefore += (qbs() as Table).Rows[rowIndex].Cells[i].LayoutWidth;
        }
        float nextRowWidth = 0f;
        for (int cell = 0; cell < (qbs() as Table).Rows[rowIndex + 1].Cells.Count; cell++)
        {
            nextRowWidth += (qbs() as Table).Rows[rowIndex + 1].Cells[cell].LayoutWidth;
            if (widthBefore < nextRowWidth)
            {
                return cell;
            }
            // An offset that lands exactly on a boundary means the following cell, unless this is
            // the last cell. Example: offset 50 with [50, 50] returns 1.
            if (widthBefore == nextRowWidth)
            {
                if (cell == (qbs() as Table).Rows[rowIndex + 1].Cells.Count - 1)
                {
                    return cell;
                }
                return cell + 1;
            }
        }
        // When the next row is narrower than the offset, column 0 is returned.
        return 0;
    }

    private void LayoutRowsFrom(int index)
    {
        // An index past qaw's slots does nothing. Width is fitted before height.
        if (index < qaw.slk().Count)
        {
            FitCellWidth(index);
            FitCellHeight(index);
        }
    }
}
