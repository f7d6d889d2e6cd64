/*
 * Works out cell widths for a table and places laid-out cells inside their bounds.
 * ComputeTableWidth measures narrow cells' content (text, pictures, nested tables, text boxes) and
 * gives each cell's width, merge and span to a GridRow. The rows are collected in a
 * LayoutStateScope; when every table row produced one, the resolved widths are written back onto
 * the cells. LayoutCellBounds prepares bounds before laying out, LayoutTableCells lays out one
 * cell and wraps the result in sdq, and LayoutColumns cuts table, row and cell elements back to a
 * split position.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Returns 0 unless LayoutWidth is at most 11, and returns availableWidth when the first cell's
    /// width is a percentage. Otherwise it builds a grid of per-cell widths, may write them back to
    /// the cells, and returns the scope's result.
    /// </summary>
    private float ComputeTableWidth(Table table, float availableWidth)
    {
        float leftPadding = table.TableFormat.Paddings.Left;
        float rightPadding = table.TableFormat.Paddings.Right;
        // The comparison is negated, so a NaN LayoutWidth also returns 0; for example, a
        // LayoutWidth of 12 returns 0.
        if (!(table.LayoutWidth <= 11f))
        {
            return 0f;
        }
        // Index 0 is read with no check, so the table must have at least one row with one cell.
        if (table.Rows[0].Cells[0].WidthType == FtsWidth.Percentage)
        {
            return availableWidth;
        }
        using (LayoutStateScope scope = new LayoutStateScope())
        {
            // pageClientWidth is shared by all rows and items, and each text range recomputes it
            // from the first section's page size minus the left and right margins.
            float pageClientWidth = 0f;
            int rowCount = table.Rows.Count;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                GridRow gridRow = new GridRow(scope);
                TableRow row = sdx.Rows[rowIndex];
                int columnIndex = 0;
                int cellCount = row.Cells.Count;
                for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
                {
                    TableCell cell = row.Cells[cellIndex];
                    // The smallest width is the sum of the horizontal paddings, but never below
                    // 10: paddings 3 and 4 give 10, while 6 and 8 give 14.
                    float minWidth = (rightPadding + leftPadding < 10f) ? 10f : rightPadding + leftPadding;
                    CellBuilder builder = new CellBuilder(gridRow);
                    // A percentage cell takes that share of the table width; for example, 400 * 25
                    // / 100 = 100.
                    if (cell.WidthType == FtsWidth.Percentage)
                    {
                        float tableWidth = table.LayoutWidth;
                        if (table.PreferredTableWidth.ccm() == FtsWidth.Percentage)
                        {
                            tableWidth = table.cbt();
                        }
                        builder.sjt(tableWidth * cell.Scaling / 100f);
                    }
                    else
                    {
                        builder.sjt(cell.LayoutWidth);
                    }
                    builder.sjv(cell.CellFormat.HorizontalMerge);
                    builder.sjx(cell.GridSpan);
                    // Cells wider than minWidth, or with no paragraphs, keep the width they were
                    // given; only narrow cells with content are measured below.
                    if (!(cell.LayoutWidth <= minWidth) || cell.Paragraphs.Count <= 0)
                    {
                        gridRow.sig(cellIndex, builder);
                        continue;
                    }

                    // contentWidth is declared once per cell, so it carries over from one
                    // paragraph to the next rather than starting again at 0.
                    float contentWidth = 0f;
                    float maxContentWidth = 0f;
                    float cellWidth;
                    // Content is measured only when the first paragraph has items; otherwise
                    // maxContentWidth stays 0 and the cell gets width 2.
                    if (cell.Paragraphs[0].Items.Count > 0)
                    {
                        for (int paragraphIndex = 0; paragraphIndex < cell.Paragraphs.Count; paragraphIndex++)
                        {
                            foreach (object item in cell.Paragraphs[paragraphIndex].Items)
                            {
                                if (item is TextRange)
                                {
                                    TextRange textRange = item as TextRange;
                                    Font font = ctm().lhi(textRange.CharacterFormat);
                                    string text = textRange.Text;
                                    SizeF textSize = ctm().lhn(text, font, (StringFormat)null);
                                    SizeF pageSize = textRange.Document.Sections[0].PageSetup.PageSize;
                                    pageClientWidth = pageSize.Width - textRange.Document.Sections[0].PageSetup.Margins.Left - textRange.Document.Sections[0].PageSetup.Margins.Right;
                                    contentWidth += textSize.Width;
                                    // When the running width goes past the page's client width, it
                                    // becomes an equal share instead: a client width of 450 across
                                    // 3 cells gives 150.
                                    if (contentWidth > pageClientWidth)
                                    {
                                        contentWidth = pageClientWidth / row.Cells.Count;
                                    }
                                }
                                else if (item is DocPicture)
                                {
                                    contentWidth += (item as DocPicture).Width;
                                }
                                else if (item is Table)
                                {
                                    // A nested table is measured by a recursive call that passes
                                    // the same availableWidth.
                                    contentWidth += ComputeTableWidth(item as Table, availableWidth);
                                }
                                else if (item is TextBox)
                                {
                                    contentWidth += (item as TextBox).Format.Width;
                                }
                            }
                            maxContentWidth = Math.Max(maxContentWidth, contentWidth);
                        }
                    }

                    if (maxContentWidth == 0f)
                    {
                        cellWidth = 2f;
                    }
                    else
                    {
                        // Paddings of 1 or less become 5.5. This changes the outer padding
                        // variables, so minWidth for later cells changes too. Content of 80 with
                        // zero paddings gives 80 + 5.5 + 5.5 = 91.
                        leftPadding = (leftPadding <= 1f) ? 5.5f : leftPadding;
                        rightPadding = (rightPadding <= 1f) ? 5.5f : rightPadding;
                        cellWidth = maxContentWidth + leftPadding + rightPadding;
                    }
                    builder.sjt(cellWidth);
                    builder.sjv(row.Cells[cellIndex].CellFormat.HorizontalMerge);
                    builder.sjx(row.Cells[cellIndex].GridSpan);
                    // If the previous cell spans more than one column, the column index moves on
                    // by that span; otherwise it moves on by 1 for every cell but the first. With
                    // spans 2 and 1, the second cell gets column 2.
                    if (cellIndex - 1 >= 0 && row.Cells[cellIndex - 1].GridSpan > 1)
                    {
                        columnIndex += row.Cells[cellIndex - 1].GridSpan;
                    }
                    else if (cellIndex != 0)
                    {
                        columnIndex++;
                    }
                    builder.sjt(columnIndex);
                    gridRow.sig(cellIndex, builder);
                }
                // Grid rows are stored only if they have cells. If any row is skipped, the
                // write-back below does not run.
                if (gridRow.sid() > 0)
                {
                    scope.sgq(rowIndex, gridRow);
                }
            }

            // Widths are written back only when every table row has a grid row. Each cell's width
            // is looked up through the scope from its builder and becomes a point width.
            // CellsWidth is indexed by cell position, so later rows overwrite the values set by
            // earlier rows.
            if (scope.sge() > 0 && scope.sge() == table.Rows.Count)
            {
                for (int scopeRowIndex = 0; scopeRowIndex < scope.sge(); scopeRowIndex++)
                {
                    GridRow scopeRow = scope.sgx(scopeRowIndex);
                    for (int cellIndex = 0; cellIndex < scopeRow.sid(); cellIndex++)
                    {
                        CellBuilder cellBuilder = scopeRow.sim(cellIndex);
                        float width = scope.shj(cellBuilder.ska());
                        table.Rows[scopeRowIndex].Cells[cellIndex].LayoutWidth = width;
                        table.Rows[scopeRowIndex].Cells[cellIndex].WidthType = FtsWidth.Point;
                        sek().CellsWidth[cellIndex] = width;
                    }
                }
            }
            return scope.sgs();
        }
    }

    /// <summary>
    /// Prepares the bounds of the current row before laying out. Widths are computed first if they
    /// have not been yet, the table is positioned if asked, the height is clamped, and cell spacing
    /// is applied.
    /// </summary>
    private void LayoutCellBounds(ref RectangleF bounds, bool positionTable)
    {
        RowBounds rowBounds = sek();
        // The flag makes sure cell widths are worked out before any bounds depend on them.
        if (!sdx.IsHasCaculatedCellWidth)
        {
            GetCalculatedTableWidth(sdx, bounds.Width);
        }
        Paddings paddings = new Paddings();
        if (positionTable)
        {
            PositionTableRect(ref bounds);
        }
        // Bounds are cut to the row's height only when that height is positive and smaller than
        // the bounds.
        if (sek().Height > 0f && rowBounds.Height < bounds.Height)
        {
            bounds.Height = rowBounds.Height;
        }
        InflateForCellSpacing(ref bounds);
        this.ctt(bounds, paddings);
    }

    /// <summary>
    /// Lays out one cell and stores the wrapped result in sdq; it retries through the previous cell
    /// when the content runs into floating objects.
    /// </summary>
    private void LayoutTableCells(TableLayoutBase layout, RectangleF bounds)
    {
        LayoutElement element = null;
        TableCell currentCell;
        // The cell is either the layout item itself or is taken out of a CellWrapper.
        if (layout.ctq() is TableCell)
        {
            currentCell = layout.ctq() as TableCell;
        }
        else
        {
            currentCell = (layout.ctq() as CellWrapper).lzc() as TableCell;
        }
        // The previous cell is the one to the left in the same row, or null for the first cell.
        TableCell previousCell = (sdm > 0) ? sdx.Rows[sem()].Cells[sdm - 1] : null;

        // A cell that continues a horizontal merge gets an empty element with the given bounds,
        // and its content is not laid out.
        if (currentCell != null
            && currentCell.CellFormat.HorizontalMerge == CellMerge.Continue
            && previousCell != null
            && previousCell.CellFormat.HorizontalMerge != CellMerge.None)
        {
            element = new LayoutElement((LayoutItem2)currentCell);
            element.cwj(bounds);
        }
        else
        {
            (layout.ctk() as CellLayoutInfo2).bki((sdp.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkh());
            (layout.ctk() as CellLayoutInfo2).bkq((float)(bounds.X + layout.ctk().__n4a44dc15364204a80fe80e90().mvd() + layout.ctk().__n4fc82b26aecb47d2868c4efb().mvd()));
            (layout.ctk() as CellLayoutInfo2).bks((float)(bounds.Y + layout.ctk().__n4a44dc15364204a80fe80e90().mvg() + layout.ctk().__n4fc82b26aecb47d2868c4efb().mvg()));
            element = layout.ctt(bounds);
            LayoutElement laidOut = element;
            bool overlapsFloating = false;
            // The loop stops at the first child whose bounds the floating-object check reports as
            // hit.
            for (int index = 0; index < laidOut.cvr().Count; index++)
            {
                overlapsFloating = ctm().lei().ogs(laidOut.cvr()[index].cwu(), true);
                if (overlapsFloating)
                {
                    break;
                }
            }
            // On overlap, the floating objects from the last stored element are placed, and the
            // previous cell's layout is reset and run again.
            if (overlapsFloating)
            {
                PlaceFloatingObjects(sdq);
                TableLayoutBase previousLayout = FindPreviousCell();
                previousLayout.ctt(true);
                element = previousLayout.ctt(bounds);
            }
        }

        LayoutFittedCell(element);
        LayoutItem2 item = layout.ctq();
        RectangleF elementBounds = element.cwu();
        // The result is wrapped in a new element at the same location, carrying the laid-out
        // element as its child along with its other value and its bounds.
        LayoutElement cellElement = new LayoutElement(item, elementBounds.Location);
        cellElement.cvr().cxf(element);
        cellElement.cvx(element.cwe());
        cellElement.cwj(element.cwu());
        sdq = cellElement;
        RectangleF finalBounds = element.cwu();
        // Both right edges are rounded before they are compared, and the layout info adds a margin
        // to the allowed right edge.
        if (Math.Round(finalBounds.Right) > Math.Round(bounds.Right + layout.ctk().__n4a44dc15364204a80fe80e90().mvi()))
        {
            sdq.cwj(ColumnCollection.b("", 11));
        }
    }

    /// <summary>
    /// Only table children of the first child are handled here, and only those whose right edge
    /// goes past the element's right edge.
    /// </summary>
    private void LayoutColumns(LayoutElement element, float splitPosition)
    {
        for (int index = 0; index < element.cvr()[0].cvr().Count; index++)
        {
            if (!(element.cvr()[0].cvr()[index].cwv() is Table))
            {
                continue;
            }
            if (!(element.cwu().Right < element.cvr()[0].cvr()[index].cwu().Right))
            {
                continue;
            }
            LayoutElement tableElement = element.cvr()[0].cvr()[index];
            bool canSplit;
            // Text-box tables set in front of or behind text are left unchanged; all other tables
            // can be split.
            if ((tableElement.cwv() as Table).IsTextBox)
            {
                if ((tableElement.cwv() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                {
                    canSplit = false;
                }
                else
                {
                    canSplit = !((tableElement.cwv() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind);
                }
            }
            else
            {
                canSplit = true;
            }
            if (!canSplit)
            {
                continue;
            }

            tableElement.cwj(ColumnCollection.b("", 14));
            tableElement.cvz(splitPosition);
            // Each row is cut back to splitPosition. A cell that crosses the split is cut too, and
            // a cell that starts after it is cleared and loses its first child.
            for (int rowIndex = 0; rowIndex < tableElement.cvr().Count; rowIndex++)
            {
                LayoutElement rowElement = tableElement.cvr()[rowIndex];
                rowElement.cwj(ColumnCollection.b("", 14));
                rowElement.cvz(splitPosition);
                for (int cellIndex = 0; cellIndex < rowElement.cvr().Count; cellIndex++)
                {
                    RectangleF cellBounds = rowElement.cvr()[cellIndex].cwu();
                    if (cellBounds.Right > splitPosition && rowElement.cvr()[cellIndex].cwu().Left < splitPosition)
                    {
                        rowElement.cvr()[cellIndex].cwj(ColumnCollection.b("", 14));
                        rowElement.cvr()[cellIndex].cvz(splitPosition);
                        rowElement.cwj(splitPosition - element.cwu().X, 0f, splitPosition - element.cwu().X, 0f);
                    }
                    else if (rowElement.cvr()[cellIndex].cwu().Left > splitPosition)
                    {
                        rowElement.cvr()[cellIndex].cwj(default(RectangleF));
                        // RemoveAt(0) needs the cleared cell to have at least one child.
                        rowElement.cvr()[cellIndex].cvr().RemoveAt(0);
                    }
                }
            }
        }
    }
}
