/*
 * Builds per-row column-layout data for a table so that later width calculation has a grid of
 * entries for every row. For each row it creates a fresh CellGrid. Into that grid go placeholder
 * slots for the row's grid-before and grid-after columns, one entry per cell and one Continue slot
 * for each further column a cell spans. Each cell entry collects the cell's padding, spacing,
 * starting width, merge and span data, and content widths. Those widths come from measuring
 * paragraphs, pictures, shapes and nested tables through csn(), GetSpanWidth and
 * ResolveTableWidth. A finished grid is stored in the context under its row index, so entries
 * never carry over between rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : TableLayoutBase
{
    private void CalculateRowLayout(Table table, LayoutContext2 context, float availableWidth)
    {
        int stringKey = 14;
        // Both arguments are required: a null table or context throws before any row is visited.
        if (table == null)
        {
            throw new NullReferenceException(ColumnCollection.b("", stringKey));
        }
        if (context == null)
        {
            throw new NullReferenceException(ColumnCollection.b("", stringKey));
        }

        int rowCount = table.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            // A new grid per row keeps every entry of this row separate from earlier rows, and
            // gridIndex below restarts at 0 for the same reason.
            CellGrid grid = new CellGrid(context);
            TableRow row = table.Rows[rowIndex];
            if (row.RowFormat.GridBefore > 0)
            {
                // The grid-before and grid-after column counts are passed to the grid only when
                // positive, wrapped as nullable ints.
                grid.xhy(new int?(row.RowFormat.GridBefore));
            }
            if (row.RowFormat.GridAfter > 0)
            {
                grid.xia(new int?(row.RowFormat.GridAfter));
            }

            Paddings rowPaddings = row.RowFormat.Paddings;
            // gridIndex counts grid columns across grid-before placeholders, cells, span
            // continuations and grid-after placeholders, in that order.
            short gridIndex = 0;
            // The row's spacing overrides the table's unless the row holds -1. A negative result
            // is then clamped to 0, so it never shrinks the padding below.
            float cellSpacing = table.TableFormat.CellSpacingEx;
            if (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f)
            {
                cellSpacing = row.RowFormat.CellSpacingEx;
            }
            cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;

            TableCell mergeStartCell = null;
            int cellCount = row.Cells.Count;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                TableCell cell = row.Cells[cellIndex];
                bool isMergeStart = false;
                int gridSpan = cell.GridSpanEx;

                // A Continue cell whose width type differs from the merge-start cell gets no entry
                // of its own, because its columns are covered by the span recomputed for the start
                // cell.
                if (cell.CellFormat.HorizontalMerge == CellMerge.Continue && mergeStartCell != null && cell.WidthType != mergeStartCell.WidthType)
                {
                    continue;
                }

                // For an unmerged or start cell followed by a Continue cell of another width type,
                // the span comes from GetGridSpan instead of GridSpanEx. The cell is remembered so
                // the following Continue cells are skipped.
                if (cell.CellFormat.HorizontalMerge == CellMerge.None || cell.CellFormat.HorizontalMerge == CellMerge.Start)
                {
                    TableCell nextCell = cell.NextSibling as TableCell;
                    if (nextCell != null && nextCell.CellFormat.HorizontalMerge == CellMerge.Continue && nextCell.WidthType != cell.WidthType)
                    {
                        mergeStartCell = cell;
                        isMergeStart = true;
                        gridSpan = GetGridSpan(row, cellIndex);
                    }
                }

                // Padding falls through four sources in order: the cell's own paddings unless it
                // shares the table's, then non-empty row paddings, then non-empty table paddings,
                // then 10.8 when both row and table are default. Otherwise it stays 0.
                float padding = 0f;
                if (!cell.CellFormat.SamePaddingsAsTable)
                {
                    padding = cell.CellFormat.Paddings.PaddingWidth;
                }
                else if (!rowPaddings.IsEmpty)
                {
                    padding = rowPaddings.PaddingWidth;
                }
                else if (!table.TableFormat.Paddings.IsEmpty)
                {
                    padding = table.TableFormat.Paddings.PaddingWidth;
                }
                else if (rowPaddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                {
                    padding = 10.8f;
                }
                // Spacing counts on both sides of the cell. For example, default paddings with
                // spacing 1.5 give 10.8 + 3 = 13.8.
                padding += cellSpacing * 2f;

                // Before the first cell, one entry stands for the whole grid-before area. With
                // GridBefore 3 the entry sits at index 0, and Continue slots at 1 and 2 point back
                // to 0.
                if (cellIndex == 0 && (row.RowFormat.GridBeforeWidth.aewt() || row.RowFormat.GridBefore > 0))
                {
                    CellLayoutInfo2 gridBeforeInfo = new CellLayoutInfo2(grid);
                    gridBeforeInfo.xjl((int)gridIndex);
                    gridBeforeInfo.xjp(row.RowFormat.GridBefore);
                    if (row.RowFormat.GridBeforeWidth.aewt())
                    {
                        gridBeforeInfo.xjn(row.RowFormat.GridBeforeWidth.aewr());
                        // An explicit width value is copied only for point widths. Other width
                        // types keep just their type.
                        if (row.RowFormat.GridBeforeWidth.aewr() == FtsWidth.Point)
                        {
                            gridBeforeInfo.xjl(row.RowFormat.GridBeforeWidth.aewu());
                        }
                    }
                    else if (row.RowFormat.GridBefore > 0)
                    {
                        // A grid-before count with no width set is treated as a point width.
                        gridBeforeInfo.xjn(FtsWidth.Point);
                    }
                    grid.xhy((int)gridIndex, gridBeforeInfo, -1);
                    int gridBeforeIndex = gridIndex;
                    gridIndex++;
                    for (int n = 1; n < row.RowFormat.GridBefore; n++)
                    {
                        CellLayoutInfo2 beforeContinueInfo = new CellLayoutInfo2(grid);
                        beforeContinueInfo.xjn(CellMerge.Continue);
                        beforeContinueInfo.xjl((int)gridIndex);
                        grid.xhy((int)gridIndex, beforeContinueInfo, gridBeforeIndex);
                        gridIndex++;
                    }
                }

                CellLayoutInfo2 cellInfo = new CellLayoutInfo2(grid);
                if (cell.WidthType == FtsWidth.Percentage)
                {
                    // Percentages are taken of availableWidth, unless the table's preferred width
                    // is itself a percentage. In that case biy() supplies the base, falling back
                    // to availableWidth when it is 0 or less. For example, a base of 600 at
                    // scaling 50 gives 300, which is also written back to cell.LayoutWidth.
                    float percentBase = availableWidth;
                    if (table.PreferredTableWidth.aewr() == FtsWidth.Percentage)
                    {
                        percentBase = table.biy();
                        if (percentBase <= 0f)
                        {
                            percentBase = availableWidth;
                        }
                    }
                    cellInfo.xjl(percentBase * cell.Scaling / 100f);
                    cell.LayoutWidth = cellInfo.xjk();
                }
                else if (cell.WidthType == FtsWidth.None || cell.WidthType == FtsWidth.Auto)
                {
                    // Auto and unset widths are read from the table grid via GetSpanWidth only
                    // when the grid has more columns than the value this member returns. Otherwise
                    // they start at 0.
                    if (table.TableGrid.Count > ((PositionedElement)table).__n4b227777d4dd1fc61c6f884f())
                    {
                        int rowGridIndex = row.anm();
                        int cellGridPosition = cell.GetCellIndex();
                        cellInfo.xjl(GetSpanWidth(table, rowGridIndex, cellGridPosition));
                    }
                    else
                    {
                        cellInfo.xjl(0f);
                    }
                }
                else
                {
                    // Any other width type uses the width already stored on the cell.
                    cellInfo.xjl(cell.LayoutWidth);
                }

                cellInfo.xjn(cellInfo.xjk());
                cellInfo.xjn(cell.CellFormat.HorizontalMerge);
                cellInfo.xjp(cell.CellFormat.VerticalMerge);
                cellInfo.xjp(gridSpan);
                cellInfo.xjn((int)cell.GridSpanEx);
                cellInfo.xjn(cell.WidthType);
                cellInfo.xjt(padding);
                cellInfo.xjz(cellSpacing);
                cellInfo.xjl(cell.Tables.Count > 0);
                cellInfo.xjl((int)gridIndex);
                // The scaling factor is passed as a fraction whenever it is not 100 or the width
                // is a percentage. For example, 50 becomes 0.5.
                if (cell.Scaling != 100f || cell.WidthType == FtsWidth.Percentage)
                {
                    cellInfo.xkh(cell.Scaling / 100f);
                }

                TextDirection textDirection = cell.CellFormat.TextDirection;
                // The four width accumulators reset for every item. The cell entry keeps the
                // largest value seen so far through the Math.Max calls further down, so the widest
                // item decides.
                for (int itemIndex = 0; itemIndex < cell.Items.Count; itemIndex++)
                {
                    float itemWidth = 0f;
                    float lineWidth = 0f;
                    float maxLineWidth = 0f;
                    float maxTextWidth = 0f;
                    BodyRegion item = cell.Items[itemIndex];

                    if (item is Paragraph)
                    {
                        Paragraph paragraph = item as Paragraph;
                        if (paragraph.Items.Count > 0)
                        {
                            // A text range returned by wgc(true) is measured here only for
                            // vertical text directions. Horizontal text leaves itemWidth at 0 at
                            // this point.
                            TextRange textRange = paragraph.wgc(true);
                            if (textRange != null)
                            {
                                if (textDirection == TextDirection.TopToBottom || textDirection == TextDirection.TopToBottomRotated)
                                {
                                    SizeF textSize = ((IMeasurableShape)textRange).MeasureShape(csn());
                                    itemWidth = textSize.Width;
                                }
                            }
                            else if (paragraph.WidgetCollection[0] is DocPicture)
                            {
                                DocPicture picture = paragraph.WidgetCollection[0] as DocPicture;
                                if (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText && picture.TextWrappingStyle != TextWrappingStyle.Behind)
                                {
                                    SizeF pictureSize = csn().nvg(picture);
                                    itemWidth = pictureSize.Width;
                                }
                            }
                            else if (paragraph.WidgetCollection[0] is DocumentObjectWrapper)
                            {
                                // For a wrapper, the picture from oco() is tried first and the
                                // shape from ocq() second. Each is measured only when it is
                                // present and not floating in front of or behind text.
                                DocumentObjectWrapper wrapper = paragraph.WidgetCollection[0] as DocumentObjectWrapper;
                                if (wrapper.oco() != null && wrapper.oco().TextWrappingStyle != TextWrappingStyle.InFrontOfText && wrapper.oco().TextWrappingStyle != TextWrappingStyle.Behind)
                                {
                                    SizeF wrappedPictureSize = csn().nvg(wrapper.oco());
                                    itemWidth = wrappedPictureSize.Width;
                                }
                                else if (wrapper.ocq() != null && wrapper.ocq().TextWrappingStyle != TextWrappingStyle.Behind && wrapper.ocq().TextWrappingStyle != TextWrappingStyle.InFrontOfText)
                                {
                                    SizeF wrappedShapeSize = csn().nvo(wrapper.ocq() as ShapeObject);
                                    itemWidth = wrappedShapeSize.Width;
                                }
                            }
                            else if (paragraph.WidgetCollection[0] is ShapeObject)
                            {
                                ShapeObject shape = paragraph.WidgetCollection[0] as ShapeObject;
                                if (shape.TextWrappingStyle != TextWrappingStyle.Behind && shape.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
                                {
                                    SizeF shapeSize = csn().nvo(shape);
                                    itemWidth = shapeSize.Width;
                                }
                            }
                            else if (paragraph.WidgetCollection[0] is IMeasurableShape)
                            {
                                SizeF measuredSize = (paragraph.WidgetCollection[0] as IMeasurableShape).MeasureShape(csn());
                                itemWidth = measuredSize.Width;
                            }

                            float totalWidth = 0f;
                            float measuredHeight = 0f;
                            // Each line returned by wfe is walked item by item. Text range widths
                            // are summed into lineLength, and the widest measurement of the sample
                            // string across all text ranges is kept in maxTextWidth.
                            List<List<DocumentObject>> lines = paragraph.wfe(csn(), out measuredHeight);
                            foreach (List<DocumentObject> line in lines)
                            {
                                float lineLength = 0f;
                                foreach (DocumentObject lineItem in line)
                                {
                                    if (lineItem is TextRange)
                                    {
                                        SizeF rangeSize = (lineItem as IMeasurableShape).MeasureShape(csn());
                                        lineLength += rangeSize.Width;
                                        SizeF sampleSize = csn().nvg(lineItem as TextRange, ColumnCollection.b("", stringKey));
                                        maxTextWidth = Math.Max(maxTextWidth, sampleSize.Width);
                                    }
                                    else if (lineItem is DocPicture)
                                    {
                                        SizeF linePictureSize = csn().nvg(lineItem as DocPicture);
                                        lineLength = linePictureSize.Width;
                                    }
                                    else if (lineItem is TextBox)
                                    {
                                        lineLength = (lineItem as TextBox).Format.Width;
                                    }
                                    else if (lineItem is ShapeObject)
                                    {
                                        SizeF lineShapeSize = csn().nvo(lineItem as ShapeObject);
                                        lineLength = lineShapeSize.Width;
                                    }
                                }
                                // Line lengths feed lineWidth and totalWidth only for vertical
                                // text. For example, vertical lines of 30 and 40 give lineWidth 40
                                // and totalWidth 70.
                                if (textDirection == TextDirection.TopToBottom || textDirection == TextDirection.TopToBottomRotated)
                                {
                                    lineWidth = Math.Max(lineWidth, lineLength);
                                    totalWidth += lineLength;
                                }
                            }

                            // The line lists are emptied and released as soon as they have been
                            // measured.
                            if (lines != null && lines.Count > 0)
                            {
                                lines.Clear();
                                lines = null;
                            }

                            // When no vertical line contributed, both totals fall back to the
                            // single measured itemWidth. This is the usual path for horizontal
                            // text.
                            if (totalWidth == 0f)
                            {
                                totalWidth = itemWidth;
                            }
                            if (lineWidth == 0f)
                            {
                                lineWidth = itemWidth;
                            }
                            maxLineWidth = Math.Max(maxLineWidth, totalWidth);
                        }
                    }
                    else if (item is Table)
                    {
                        // The nested table has its style applied and is forced onto the outer
                        // table's layout type before it is sized.
                        Table nestedTable = item as Table;
                        nestedTable.ApplyStyle();
                        if (nestedTable.TableFormat.LayoutType != table.TableFormat.LayoutType)
                        {
                            nestedTable.TableFormat.LayoutType = table.TableFormat.LayoutType;
                        }

                        // A merge-start cell offers the nested table its own width plus the widths
                        // of all directly following Continue cells. For example, 100 + 80 + 80
                        // gives 260.
                        float nestedWidth = cell.LayoutWidth;
                        if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
                        {
                            TableCell followingCell = cell.NextSibling as TableCell;
                            while (followingCell != null && followingCell.CellFormat.HorizontalMerge == CellMerge.Continue)
                            {
                                nestedWidth += followingCell.LayoutWidth;
                                followingCell = followingCell.NextSibling as TableCell;
                            }
                        }
                        // The offered width falls back to availableWidth when it is 0 or less, or
                        // when the cell spans more than one grid column.
                        nestedWidth = (nestedWidth > 0f && cell.GridSpanEx == 1) ? nestedWidth : availableWidth;

                        // The resolved nested-table width raises all three item widths, so the
                        // cell is never narrower than its inner table.
                        float nestedTableWidth = ResolveTableWidth(nestedTable, nestedWidth);
                        itemWidth = Math.Max(itemWidth, nestedTableWidth);
                        lineWidth = Math.Max(lineWidth, nestedTableWidth);
                        maxLineWidth = Math.Max(maxLineWidth, nestedTableWidth);
                    }

                    // Each measured width is rounded to two decimals and added to a value read
                    // from the item's chain. The first two widths also include the padding, while
                    // the third leaves it out.
                    cellInfo.xjp(Math.Max(cellInfo.xjo(), (float)Math.Round((double)itemWidth, 2) + padding + (float)((LayoutItem)item).__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qed()));
                    cellInfo.xjy(Math.Max(cellInfo.xjx(), (float)Math.Round((double)lineWidth, 2) + padding + (float)((LayoutItem)item).__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qed()));
                    cellInfo.xjx(Math.Max(cellInfo.xke(), (float)Math.Round((double)maxLineWidth, 2) + (float)((LayoutItem)item).__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qed()));

                    // In an auto-fit table, a list paragraph in a cell whose width is still 0 also
                    // counts its current list level's left indent. A missing level counts as 0.
                    if (table.TableFormat.LayoutType == LayoutType.AutoFit && item is Paragraph
                        && (item as Paragraph).IsList && (item as Paragraph).ListFormat != null && cellInfo.xjk() == 0f)
                    {
                        Paragraph listParagraph = item as Paragraph;
                        float listIndent = listParagraph.ListFormat.CurrentListLevel != null
                            ? listParagraph.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent
                            : 0f;
                        cellInfo.xjy(Math.Max(cellInfo.xjx(), (float)Math.Round((double)lineWidth, 2) + padding + listIndent));
                        cellInfo.xjx(Math.Max(cellInfo.xke(), (float)Math.Round((double)maxLineWidth, 2) + listIndent));
                    }

                    // The widest sample-string measurement is kept per cell, rounded to two
                    // decimals.
                    cellInfo.xkf(Math.Max(cellInfo.xkh(), (float)Math.Round((double)maxTextWidth, 2)));
                }

                // Any cell spanning more than one column is marked as a horizontal merge start,
                // whatever its own merge setting.
                if (gridSpan > 1)
                {
                    cellInfo.xjn(CellMerge.Start);
                }
                // The cell entry goes at gridIndex, and one Continue slot follows for each extra
                // spanned column, pointing back to it. For example, a cell at 2 with span 3 fills
                // 2, 3 and 4, and the next cell starts at 5.
                grid.xhy((int)gridIndex, cellInfo);
                int cellGridIndex = gridIndex;
                gridIndex++;
                for (int k = 1; k < gridSpan; k++)
                {
                    CellLayoutInfo2 spanInfo = new CellLayoutInfo2(grid);
                    spanInfo.xjn(CellMerge.Continue);
                    spanInfo.xjl((int)gridIndex);
                    grid.xhy((int)gridIndex, spanInfo, cellGridIndex);
                    // For a merge start found earlier, each continuation slot copies the merge and
                    // span settings of the row cell at the same position as its grid index, when
                    // that position exists.
                    if (isMergeStart && gridIndex < row.Cells.Count)
                    {
                        spanInfo.xjn(false);
                        spanInfo.xjp(row.Cells[gridIndex].CellFormat.VerticalMerge);
                        spanInfo.xjn(row.Cells[gridIndex].CellFormat.HorizontalMerge);
                        spanInfo.xjn((int)row.Cells[gridIndex].GridSpanEx);
                    }
                    gridIndex++;
                }

                // After the last cell, one entry stands for the grid-after area, followed by
                // Continue slots for its remaining columns, built the same way as the grid-before
                // slots.
                if (cellIndex + 1 == cellCount && (row.RowFormat.GridAfterWidth.aewt() || row.RowFormat.GridAfter > 0))
                {
                    CellLayoutInfo2 gridAfterInfo = new CellLayoutInfo2(grid);
                    gridAfterInfo.xjp(row.RowFormat.GridAfter);
                    gridAfterInfo.xjl((int)gridIndex);
                    if (row.RowFormat.GridAfterWidth.aewt())
                    {
                        gridAfterInfo.xjn(row.RowFormat.GridAfterWidth.aewr());
                        if (row.RowFormat.GridAfterWidth.aewr() == FtsWidth.Point)
                        {
                            gridAfterInfo.xjl(row.RowFormat.GridAfterWidth.aewu());
                        }
                    }
                    else if (row.RowFormat.GridAfter > 0)
                    {
                        gridAfterInfo.xjn(FtsWidth.Point);
                    }
                    grid.xhy((int)gridIndex, gridAfterInfo, -1);
                    int gridAfterIndex = gridIndex;
                    gridIndex++;
                    for (int m = 1; m < row.RowFormat.GridAfter; m++)
                    {
                        CellLayoutInfo2 afterContinueInfo = new CellLayoutInfo2(grid);
                        afterContinueInfo.xjn(CellMerge.Continue);
                        afterContinueInfo.xjl((int)gridIndex);
                        grid.xhy((int)gridIndex, afterContinueInfo, gridAfterIndex);
                        gridIndex++;
                    }
                }
            }

            // The grid is handed to the context under the row index only when xhv() reports a
            // positive value.
            if (grid.xhv() > 0)
            {
                context.xgh(rowIndex, grid);
            }
        }
    }
}
