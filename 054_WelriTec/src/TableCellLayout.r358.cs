/*
 * Builds a cell grid for each row of a table and hands it to the table layout. For every row a new
 * CellGrid is made from tableLayout and filled left to right, with a running position that numbers
 * the slots. The slots are, in order, any grid-before cells, then each table cell followed by one
 * continuation cell for each extra column it spans, then any grid-after cells after the last cell.
 * Each content cell gets a width, padding, spacing and merge settings, plus widths measured
 * through eje() from its paragraphs and nested tables. A grid is passed to tableLayout.UpdateRow
 * only when grid.qfy() is positive.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class TableCellLayout : LayoutBase
{
    /// <summary>
    /// clientWidth is the base for percentage cell widths unless the table's preferred width is
    /// itself a percentage. It is also the fallback width for a nested table whose cell width comes
    /// to zero or less.
    /// </summary>
    private void LayoutTableCells(Table table, TableLayout2 tableLayout, float clientWidth)
    {
        // Both arguments are checked before any row is read, so a null one ends the layout with an
        // exception and no row is updated.
        if (table == null)
            throw new NullReferenceException("");
        if (tableLayout == null)
            throw new NullReferenceException("");

        int rowCount = table.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            // A new grid for each row means positions restart at zero and no cell carries over
            // from the row above.
            CellGrid grid = new CellGrid(tableLayout);
            TableRow tableRow = table.Rows[rowIndex];
            // GridBefore and GridAfter counts reach the grid only when they are positive.
            if (tableRow.RowFormat.GridBefore > 0)
                grid.qgb((int?)tableRow.RowFormat.GridBefore);
            if (tableRow.RowFormat.GridAfter > 0)
                grid.qgd((int?)tableRow.RowFormat.GridAfter);

            Paddings rowPaddings = tableRow.RowFormat.Paddings;
            short position = 0;
            // The row's own cell spacing wins unless it is -1, which means unset; negative results
            // clamp to 0. For example, a table of 2 with a row of -1 gives 2, a row of 3 gives 3,
            // and a table of -5 with a row of -1 gives 0.
            float spacing = table.TableFormat.CellSpacing;
            if (tableRow.RowFormat != null && tableRow.RowFormat.CellSpacing != -1f)
                spacing = tableRow.RowFormat.CellSpacing;
            spacing = spacing > 0f ? spacing : 0f;

            int cellCount = tableRow.Cells.Count;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                TableCell cell = tableRow.Cells[cellIndex];
                // Padding is taken from the first source that applies: the cell's own paddings if
                // it does not share the table's, then non-empty row paddings, then non-empty table
                // paddings, then 10.8 when both row and table paddings are default; otherwise it
                // stays 0.
                float padding = 0f;
                if (!cell.CellFormat.SamePaddingsAsTable)
                    padding = cell.CellFormat.Paddings.PaddingWidth;
                else if (!rowPaddings.IsEmpty)
                    padding = rowPaddings.PaddingWidth;
                else if (!table.TableFormat.Paddings.IsEmpty)
                    padding = table.TableFormat.Paddings.PaddingWidth;
                else if (rowPaddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                    padding = 10.8f;
                // Spacing counts on both sides, so a padding of 10.8 with a spacing of 2 becomes
                // 14.8.
                padding += spacing * 2f;

                // Grid-before slots are emitted once, ahead of the first cell, when the row's
                // GridBeforeWidth reports bix() or GridBefore is positive.
                if (cellIndex == 0 && (tableRow.RowFormat.GridBeforeWidth.bix() || tableRow.RowFormat.GridBefore > 0))
                {
                    Cell gridBeforeCell = new Cell(grid);
                    gridBeforeCell.qhq(position);
                    gridBeforeCell.qhs(tableRow.RowFormat.GridBefore);
                    // When bix() is true the width type comes from biy(), and only a Point type
                    // also reads a width from biz(). A positive count alone gives the Point type
                    // with no width set here.
                    if (tableRow.RowFormat.GridBeforeWidth.bix())
                    {
                        FtsWidth widthType = tableRow.RowFormat.GridBeforeWidth.biy();
                        gridBeforeCell.qhs(widthType);
                        if (widthType == FtsWidth.Point)
                            gridBeforeCell.qhm(tableRow.RowFormat.GridBeforeWidth.biz());
                    }
                    else if (tableRow.RowFormat.GridBefore > 0)
                    {
                        gridBeforeCell.qhs(FtsWidth.Point);
                    }
                    // The leading slot is added with -1 as its last argument, while continuations
                    // pass the position of their leading slot. With GridBefore 3 this fills
                    // positions 0, 1 and 2, and slots 1 and 2 point back to 0.
                    grid.qgd(position, gridBeforeCell, -1);
                    int gridBeforeIndex = position;
                    position++;
                    // Adds GridBefore minus one continuation slots, so a count of 0 or 1 adds
                    // none.
                    for (int i = 1; i < tableRow.RowFormat.GridBefore; i++)
                    {
                        Cell continuation = new Cell(grid);
                        continuation.qhq(CellMerge.Continue);
                        continuation.qhq(position);
                        grid.qgd(position, continuation, gridBeforeIndex);
                        position++;
                    }
                }

                Cell layoutCell = new Cell(grid);
                // A percentage width is base times Scaling / 100 and is written back to
                // cell.LayoutWidth. For example, a base of 500 with Scaling 40 gives 200.
                if (cell.WidthType == FtsWidth.Percentage)
                {
                    float baseWidth = clientWidth;
                    if (table.PreferredTableWidth.biy() == FtsWidth.Percentage)
                        baseWidth = table.bie();
                    layoutCell.qhm(baseWidth * cell.Scaling / 100f);
                    cell.LayoutWidth = layoutCell.qhl();
                }
                else if (cell.WidthType == FtsWidth.None || cell.WidthType == FtsWidth.Auto)
                {
                    // Auto or unset widths are 0 unless the table has fixed layout, in which case
                    // GetSpanWidth is asked for the width of this cell's span in the row from
                    // adh().
                    if (table.TableFormat.LayoutType != LayoutType.Fixed)
                        layoutCell.qhm(0f);
                    else
                        layoutCell.qhm(GetSpanWidth(table, tableRow.adh(), cell.GetCellIndex()));
                }
                else
                {
                    // Any other width type uses the cell's existing LayoutWidth unchanged.
                    layoutCell.qhm(cell.LayoutWidth);
                }

                layoutCell.qho(layoutCell.qhl());
                layoutCell.qhq(cell.CellFormat.HorizontalMerge);
                layoutCell.qhs(cell.CellFormat.VerticalMerge);
                layoutCell.qhs((int)cell.GridSpan);
                layoutCell.qhs(cell.WidthType);
                layoutCell.qhp(padding);
                layoutCell.qhs(spacing);
                layoutCell.qhq(cell.Tables.Count > 0);
                layoutCell.qhq(position);
                // Scaling is passed as a fraction, so 40 becomes 0.4, and only when it differs
                // from 100 or the width is a percentage.
                if (cell.Scaling != 100f || cell.WidthType == FtsWidth.Percentage)
                    layoutCell.qht(cell.Scaling / 100f);
                TextDirection direction = cell.CellFormat.TextDirection;

                // Only cells with items are measured; an empty cell keeps the values set above.
                if (cell.Items.Count > 0)
                {
                    // These accumulators are declared once per cell and shared by all of the
                    // cell's items.
                    float itemWidth = 0f;
                    float maxLineWidth = 0f;
                    float totalWidth = 0f;
                    float maxTextWidth = 0f;
                    foreach (BodyRegion item in cell.Items)
                    {
                        if (item is Paragraph)
                        {
                            Paragraph paragraph = item as Paragraph;
                            if (paragraph.Items.Count > 0)
                            {
                                // The first width comes from the paragraph's leading content. A
                                // text range from cat() counts only for top-to-bottom text
                                // directions. Otherwise the first widget decides, and pictures,
                                // drawings and shapes that float in front of or behind text are
                                // skipped, so they do not widen the cell.
                                TextRange textRange = paragraph.cat();
                                if (textRange != null)
                                {
                                    if (direction == TextDirection.TopToBottom || direction == TextDirection.TopToBottomRotated)
                                        itemWidth = ((LayoutElement)textRange).GetSize(eje()).Width;
                                }
                                else if (paragraph.WidgetCollection[0] is DocPicture)
                                {
                                    DocPicture picture = paragraph.WidgetCollection[0] as DocPicture;
                                    if (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                        && picture.TextWrappingStyle != TextWrappingStyle.Behind)
                                        itemWidth = eje().rrc(picture).Width;
                                }
                                else if (paragraph.WidgetCollection[0] is XmlParagraphItem2)
                                {
                                    XmlParagraphItem2 xmlItem = paragraph.WidgetCollection[0] as XmlParagraphItem2;
                                    // For an XmlParagraphItem2 the picture is checked first, and
                                    // the drawing is used only when there is no picture or the
                                    // picture floats.
                                    if (xmlItem.Picture() != null
                                        && xmlItem.Picture().TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                        && xmlItem.Picture().TextWrappingStyle != TextWrappingStyle.Behind)
                                    {
                                        itemWidth = eje().rrc(xmlItem.Picture()).Width;
                                    }
                                    else if (xmlItem.Drawing() != null
                                        && xmlItem.Drawing().ery() != TextWrappingStyle.Behind
                                        && xmlItem.Drawing().ery() != TextWrappingStyle.InFrontOfText)
                                    {
                                        itemWidth = eje().rqy(xmlItem.Drawing() as ShapeItem).Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is ShapeItem)
                                {
                                    ShapeItem shape = paragraph.WidgetCollection[0] as ShapeItem;
                                    if (shape.ery() != TextWrappingStyle.Behind && shape.ery() != TextWrappingStyle.InFrontOfText)
                                        itemWidth = eje().rqy(shape).Width;
                                }
                                else if (paragraph.WidgetCollection[0] is LayoutElement)
                                {
                                    itemWidth = (paragraph.WidgetCollection[0] as LayoutElement).GetSize(eje()).Width;
                                }

                                float linesWidth = 0f;
                                float extra;
                                // Within each line from GetAllTextAndImages, text range widths add
                                // up, while a picture, text box or shape replaces the line's
                                // running width with its own. maxTextWidth tracks the widest
                                // single text range measured by rqy with an empty string, whatever
                                // the direction.
                                List<List<DocumentObject>> lines = paragraph.GetAllTextAndImages(eje(), out extra);
                                foreach (List<DocumentObject> line in lines)
                                {
                                    float lineWidth = 0f;
                                    foreach (DocumentObject lineItem in line)
                                    {
                                        if (lineItem is TextRange)
                                        {
                                            lineWidth += (lineItem as LayoutElement).GetSize(eje()).Width;
                                            maxTextWidth = Math.Max(maxTextWidth, eje().rqy(lineItem as TextRange, "").Width);
                                        }
                                        else if (lineItem is DocPicture)
                                        {
                                            lineWidth = eje().rrc(lineItem as DocPicture).Width;
                                        }
                                        else if (lineItem is TextBox)
                                        {
                                            lineWidth = (lineItem as TextBox).Format.Width;
                                        }
                                        else if (lineItem is ShapeItem)
                                        {
                                            lineWidth = eje().rqy(lineItem as ShapeItem).Width;
                                        }
                                    }
                                    // Line widths are summed and maxed only for top-to-bottom
                                    // directions, so horizontal text leaves these at 0 for the
                                    // fallback below.
                                    if (direction == TextDirection.TopToBottom || direction == TextDirection.TopToBottomRotated)
                                    {
                                        maxLineWidth = Math.Max(maxLineWidth, lineWidth);
                                        linesWidth += lineWidth;
                                    }
                                }
                                if (lines != null && lines.Count > 0)
                                {
                                    lines.Clear();
                                    lines = null;
                                }

                                // Zero results fall back to itemWidth. For example, a horizontal
                                // paragraph led by a 120-wide picture gives 120 for both values.
                                // totalWidth keeps the widest paragraph seen so far.
                                linesWidth = linesWidth == 0f ? itemWidth : linesWidth;
                                maxLineWidth = maxLineWidth == 0f ? itemWidth : maxLineWidth;
                                totalWidth = Math.Max(totalWidth, linesWidth);
                            }
                        }
                        else if (item is Table)
                        {
                            Table nestedTable = item as Table;
                            nestedTable.bic();
                            float availableWidth = cell.LayoutWidth;
                            // When the cell starts a horizontal merge, the nested table may use
                            // the widths of the following Continue siblings too. For example, 100
                            // + 80 + 80 gives 260.
                            if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
                            {
                                TableCell next = cell.NextSibling as TableCell;
                                while (next != null && next.CellFormat.HorizontalMerge == CellMerge.Continue)
                                {
                                    availableWidth += next.LayoutWidth;
                                    next = next.NextSibling as TableCell;
                                }
                            }
                            // An available width of zero or less falls back to clientWidth before
                            // ResolveTableWidth sizes the nested table.
                            availableWidth = availableWidth > 0f ? availableWidth : clientWidth;
                            float tableWidth = ResolveTableWidth(nestedTable, availableWidth);
                            // The nested table's width raises all three accumulators, so a cell is
                            // never measured narrower than the tables it holds.
                            itemWidth = Math.Max(itemWidth, tableWidth);
                            maxLineWidth = Math.Max(maxLineWidth, tableWidth);
                            totalWidth = Math.Max(totalWidth, tableWidth);
                        }

                        // After each item the results are merged with the cell's current values by
                        // Math.Max, so they only grow across items. Padding is added to the item
                        // and line widths but not to the total and text widths. The item width is
                        // rounded to two decimals, while the max line width is rounded to a whole
                        // number.
                        layoutCell.qhq(Math.Max(layoutCell.qhp(), (float)Math.Round(itemWidth, 2) + padding));
                        layoutCell.qhy(Math.Max(layoutCell.qhx(), (float)Math.Round(maxLineWidth) + padding));
                        layoutCell.qib(Math.Max(layoutCell.qie(), (float)Math.Round(totalWidth, 2)));
                        layoutCell.qhr(Math.Max(layoutCell.qig(), (float)Math.Round(maxTextWidth, 2)));
                    }
                }

                // A cell spanning more than one column is also given CellMerge.Start, after the
                // HorizontalMerge value passed earlier.
                if (cell.GridSpan > 1)
                    layoutCell.qhq(CellMerge.Start);
                // The content cell is added without a leading-slot argument, and its GridSpan
                // minus one continuations point back to spanStart. For example, GridSpan 3 at
                // position 2 fills positions 2, 3 and 4.
                grid.qgd(position, layoutCell);
                int spanStart = position;
                position++;
                for (int i = 1; i < cell.GridSpan; i++)
                {
                    Cell continuation = new Cell(grid);
                    continuation.qhq(CellMerge.Continue);
                    continuation.qhq(position);
                    grid.qgd(position, continuation, spanStart);
                    position++;
                }

                // Grid-after slots follow only the last cell, under the same conditions and width
                // rules as the grid-before slots.
                if (cellIndex + 1 == cellCount && (tableRow.RowFormat.GridAfterWidth.bix() || tableRow.RowFormat.GridAfter > 0))
                {
                    Cell gridAfterCell = new Cell(grid);
                    gridAfterCell.qhs(tableRow.RowFormat.GridAfter);
                    gridAfterCell.qhq(position);
                    if (tableRow.RowFormat.GridAfterWidth.bix())
                    {
                        FtsWidth widthType = tableRow.RowFormat.GridAfterWidth.biy();
                        gridAfterCell.qhs(widthType);
                        if (widthType == FtsWidth.Point)
                            gridAfterCell.qhm(tableRow.RowFormat.GridAfterWidth.biz());
                    }
                    else if (tableRow.RowFormat.GridAfter > 0)
                    {
                        gridAfterCell.qhs(FtsWidth.Point);
                    }
                    grid.qgd(position, gridAfterCell, -1);
                    int gridAfterIndex = position;
                    position++;
                    for (int i = 1; i < tableRow.RowFormat.GridAfter; i++)
                    {
                        Cell continuation = new Cell(grid);
                        continuation.qhq(CellMerge.Continue);
                        continuation.qhq(position);
                        grid.qgd(position, continuation, gridAfterIndex);
                        position++;
                    }
                }
            }

            // A row whose grid reports qfy() of zero or less is never passed to UpdateRow.
            if (grid.qfy() > 0)
                tableLayout.UpdateRow(rowIndex, grid);
        }
    }
}
