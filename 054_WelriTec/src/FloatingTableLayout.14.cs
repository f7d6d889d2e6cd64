/*
 * Builds, for each row of a table, a list of CellFormatter entries that describes the row's grid
 * columns and hands that list to the TableGrid2 under the row's index. Each row is walked left to
 * right with one running grid column counter: leading grid-before slots come first, then each real
 * cell and its span fillers, then trailing grid-after slots. For every real cell the code fixes a
 * starting width from its width type, resolves padding and spacing, and measures its paragraphs,
 * pictures, shapes and nested tables to get width figures. Nested tables are sized recursively
 * through ResolveTableLayoutWidth before their width is folded into the owning cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class FloatingTableLayout : LayoutBase
{
    /// <summary>
    /// Both arguments are checked before any row is read; clientWidth is the available width used
    /// for percentage cells and as the fallback size for nested tables.
    /// </summary>
    private void LayoutTableCells(Table ownerTable, TableGrid2 grid, float clientWidth)
    {
        if (ownerTable == null)
            throw new NullReferenceException(BookmarkStart.b("", 11));
        if (grid == null)
            throw new NullReferenceException(BookmarkStart.b("", 11));

        // Each row gets a fresh GridCellList, so column indexes restart at zero per row.
        int rowCount = ownerTable.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            GridCellList cells = new GridCellList(grid);
            TableRow row = ownerTable.Rows[rowIndex];
            // Row-level GridBefore and GridAfter counts are passed to the list before any cell is
            // added.
            if (row.RowFormat.GridBefore > 0)
                cells.kzl(new int?(row.RowFormat.GridBefore));
            if (row.RowFormat.GridAfter > 0)
                cells.kzn(new int?(row.RowFormat.GridAfter));

            Paddings rwp = row.RowFormat.Paddings;
            // gridColumnIndex counts grid columns, not cells: a cell spanning three columns
            // advances it by three, and grid-before or grid-after slots advance it too.
            short gridColumnIndex = 0;
            //取得单元格间距
            float cellSpacing = ownerTable.TableFormat.CellSpacing;
            // A row spacing of -1 means the row inherits the table spacing; any other row value
            // overrides it.
            if (row.RowFormat != null && row.RowFormat.CellSpacing != -1f)
                cellSpacing = row.RowFormat.CellSpacing;
            // Negative spacing is clamped, so a table spacing of -3 with an inheriting row ends up
            // as 0.
            cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;

            int cellCount = row.Cells.Count;
            //开始按单元格计算
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                TableCell cell = row.Cells[cellIndex];
                float paddingWidth = 0f;
                // Padding is taken from the first source that applies: the cell's own paddings,
                // then non-empty row paddings, then non-empty table paddings, then 10.8 when row
                // and table paddings are both default; otherwise it stays 0.
                if (!cell.CellFormat.SamePaddingsAsTable)
                    paddingWidth = cell.CellFormat.Paddings.PaddingWidth;
                else if (!rwp.IsEmpty)
                    paddingWidth = rwp.PaddingWidth;
                else if (!ownerTable.TableFormat.Paddings.IsEmpty)
                    paddingWidth = ownerTable.TableFormat.Paddings.PaddingWidth;
                else if (rwp.IsDefault && ownerTable.TableFormat.Paddings.IsDefault)
                    paddingWidth = 10.8f;
                // Spacing is counted on both sides, so default padding 10.8 with spacing 2 gives
                // 14.8.
                paddingWidth += cellSpacing * 2f;

                // Leading grid-before slots are emitted only once, before the first cell, when the
                // row has a grid-before width or a positive grid-before count.
                if (cellIndex == 0 && (row.RowFormat.GridBeforeWidth.asm() || row.RowFormat.GridBefore > 0))
                {
                    CellFormatter beforeCell = new CellFormatter(cells);
                    beforeCell.lba((int)gridColumnIndex);
                    beforeCell.lay(row.RowFormat.GridBefore);
                    if (row.RowFormat.GridBeforeWidth.asm())
                    {
                        beforeCell.lay(row.RowFormat.GridBeforeWidth.asn());
                        FtsWidth beforeWidthType = row.RowFormat.GridBeforeWidth.asn();
                        // An explicit width from aso() is passed only for Point widths; other
                        // width types pass just the type.
                        if (beforeWidthType == FtsWidth.Point)
                            beforeCell.law(row.RowFormat.GridBeforeWidth.aso());
                    }
                    else if (row.RowFormat.GridBefore > 0)
                    {
                        // With a count but no grid-before width, the slot is marked as Point with
                        // no width set here.
                        beforeCell.lay(FtsWidth.Point);
                    }
                    // The leading slot is registered with -1 as its reference index, unlike its
                    // fillers, which point back at it.
                    cells.kzl((int)gridColumnIndex, beforeCell, -1);
                    int beforeIndex = gridColumnIndex;
                    gridColumnIndex++;
                    // With GridBefore 3, the leading slot sits at column 0, fillers marked
                    // CellMerge.Continue sit at columns 1 and 2 referring to column 0, and the
                    // first real cell starts at column 3.
                    for (int gbi = 1; gbi < row.RowFormat.GridBefore; gbi++)
                    {
                        CellFormatter beforeFiller = new CellFormatter(cells);
                        beforeFiller.lay(CellMerge.Continue);
                        beforeFiller.lba((int)gridColumnIndex);
                        cells.kzl((int)gridColumnIndex, beforeFiller, beforeIndex);
                        gridColumnIndex++;
                    }
                }

                CellFormatter calculator = new CellFormatter(cells);
                // The starting width depends on the width type: percentage cells scale against a
                // table width, other explicit types keep LayoutWidth, fixed-layout tables with
                // auto or no width ask GetSpannedCellWidth, and everything else starts at 0.
                if (cell.WidthType == FtsWidth.Percentage)
                {
                    float tableWidth = clientWidth;
                    // Percentage cells normally measure against clientWidth, but when the table's
                    // own preferred width is a percentage, ownerTable.arw() is used instead.
                    if (ownerTable.PreferredTableWidth.asn() == FtsWidth.Percentage)
                        tableWidth = ownerTable.arw();
                    // With a table width of 400 and Scaling 25, the cell gets 400 * 25 / 100 =
                    // 100.
                    calculator.law(tableWidth * cell.Scaling / 100f);
                    // The percentage result is written back to cell.LayoutWidth, so the
                    // nested-table sizing below reads it for this cell.
                    cell.LayoutWidth = calculator.lav();
                }
                else if (cell.WidthType != FtsWidth.None && cell.WidthType != FtsWidth.Auto)
                {
                    calculator.law(cell.LayoutWidth);
                }
                else if (ownerTable.TableFormat.LayoutType == LayoutType.Fixed)
                {
                    // Fixed layout looks the width up by the row's position and the cell's index
                    // within its row.
                    int rowPosition = row.ju();
                    int cellPosition = cell.GetCellIndex();
                    calculator.law(GetSpannedCellWidth(ownerTable, rowPosition, cellPosition));
                }
                else
                {
                    calculator.law(0f);
                }

                calculator.lay(calculator.lav());
                calculator.lay(cell.CellFormat.HorizontalMerge);
                calculator.lba(cell.CellFormat.VerticalMerge);
                calculator.lay((int)cell.GridSpan);
                calculator.lay(cell.WidthType);
                calculator.lbd(paddingWidth);
                calculator.lbj(cellSpacing);
                calculator.lba(cell.Tables.Count > 0);
                calculator.lba((int)gridColumnIndex);
                // A scale factor is passed only when the cell is scaled away from 100 or is a
                // percentage cell, as a fraction, so Scaling 50 gives 0.5.
                if (cell.Scaling != 100f || cell.WidthType == FtsWidth.Percentage)
                    calculator.lbq(cell.Scaling / 100f);

                TextDirection textDirection = cell.CellFormat.TextDirection;
                // Empty cells skip measurement and keep only the width, merge, span and padding
                // settings above.
                if (cell.Items.Count > 0)
                {
                    // These four figures accumulate across all regions of the cell, so the largest
                    // value found in any paragraph or nested table wins.
                    float contentWidth = 0f;
                    float lineWidth = 0f;
                    float totalWidth = 0f;
                    float textWidth = 0f;
                    foreach (BodyRegion region in cell.Items)
                    {
                        if (region is Paragraph)
                        {
                            Paragraph paragraph = region as Paragraph;
                            if (paragraph.Items.Count > 0)
                            {
                                TextRange firstRange = paragraph.vfj();
                                if (firstRange != null)
                                {
                                    // Only vertical text directions use the first text range's
                                    // measured width; for horizontal text a paragraph whose first
                                    // item is text leaves contentWidth as it was.
                                    if (textDirection == TextDirection.TopToBottom || textDirection == TextDirection.TopToBottomRotated)
                                    {
                                        SizeF rangeSize = ((LayoutElement)firstRange).__nd4735e3a265e16eee03f5971(jfc());
                                        contentWidth = rangeSize.Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is DocPicture)
                                {
                                    DocPicture picture = paragraph.WidgetCollection[0] as DocPicture;
                                    // Pictures that float in front of or behind text take no room
                                    // in the cell, so their width is not counted.
                                    if (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                        && picture.TextWrappingStyle != TextWrappingStyle.Behind)
                                    {
                                        SizeF pictureSize = jfc().cvl(picture);
                                        contentWidth = pictureSize.Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is AnchoredShape)
                                {
                                    AnchoredShape anchoredShape = paragraph.WidgetCollection[0] as AnchoredShape;
                                    // An anchored shape is measured through its ozu() picture when
                                    // that is present and flows with text; otherwise through its
                                    // ozw() shape under the same wrapping rule.
                                    if (anchoredShape.ozu() != null
                                        && anchoredShape.ozu().TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                        && anchoredShape.ozu().TextWrappingStyle != TextWrappingStyle.Behind)
                                    {
                                        SizeF pictureSize = jfc().cvl(anchoredShape.ozu());
                                        contentWidth = pictureSize.Width;
                                    }
                                    else if (anchoredShape.ozw() != null
                                        && anchoredShape.ozw().hsi() != TextWrappingStyle.Behind
                                        && anchoredShape.ozw().hsi() != TextWrappingStyle.InFrontOfText)
                                    {
                                        SizeF shapeSize = jfc().cvd(anchoredShape.ozw() as ShapeObject2);
                                        contentWidth = shapeSize.Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is ShapeObject2)
                                {
                                    ShapeObject2 shape = paragraph.WidgetCollection[0] as ShapeObject2;
                                    if (shape.hsi() != TextWrappingStyle.Behind && shape.hsi() != TextWrappingStyle.InFrontOfText)
                                    {
                                        SizeF shapeSize = jfc().cvd(shape);
                                        contentWidth = shapeSize.Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is LayoutElement)
                                {
                                    SizeF elementSize = (paragraph.WidgetCollection[0] as LayoutElement).__nd4735e3a265e16eee03f5971(jfc());
                                    contentWidth = elementSize.Width;
                                }

                                float paragraphWidth = 0f;
                                float lineOffset = 0f;
                                // The paragraph is split into lines by vey, and each line is
                                // measured item by item.
                                List<List<DocumentObject>> lines = paragraph.vey(jfc(), out lineOffset);
                                foreach (List<DocumentObject> line in lines)
                                {
                                    float itemWidth = 0f;
                                    foreach (DocumentObject item in line)
                                    {
                                        if (item is TextRange)
                                        {
                                            SizeF rangeSize = ((LayoutElement)item).__nd4735e3a265e16eee03f5971(jfc());
                                            // Text range widths are added along a line, while a
                                            // picture, text box or shape sets itemWidth to its own
                                            // width rather than adding to it.
                                            itemWidth = itemWidth + rangeSize.Width;
                                            SizeF wordSize = jfc().cvd(item as TextRange, BookmarkStart.b("", 11));
                                            // textWidth keeps the widest second measurement of any
                                            // text range in the cell, whatever the text direction.
                                            textWidth = Math.Max(textWidth, wordSize.Width);
                                        }
                                        else if (item is DocPicture)
                                        {
                                            SizeF pictureSize = jfc().cvl(item as DocPicture);
                                            itemWidth = pictureSize.Width;
                                        }
                                        else if (item is TextBox)
                                        {
                                            itemWidth = (item as TextBox).Format.Width;
                                        }
                                        else if (item is ShapeObject2)
                                        {
                                            SizeF shapeSize = jfc().cvd(item as ShapeObject2);
                                            itemWidth = shapeSize.Width;
                                        }
                                    }
                                    // Line and paragraph widths accumulate only for vertical text,
                                    // where lines are stacked across the cell's width.
                                    if (textDirection == TextDirection.TopToBottom || textDirection == TextDirection.TopToBottomRotated)
                                    {
                                        lineWidth = Math.Max(lineWidth, itemWidth);
                                        paragraphWidth += itemWidth;
                                    }
                                }
                                if (lines != null && lines.Count > 0)
                                {
                                    lines.Clear();
                                    lines = null;
                                }

                                // When no vertical line width was gathered, both figures fall back
                                // to contentWidth.
                                paragraphWidth = paragraphWidth == 0f ? contentWidth : paragraphWidth;
                                lineWidth = lineWidth == 0f ? contentWidth : lineWidth;
                                totalWidth = Math.Max(totalWidth, paragraphWidth);
                            }
                        }
                        else if (region is Table)
                        {
                            (region as Table).ApplyStyle();
                            // A nested table gets the cell's width plus the widths of the
                            // following sibling cells marked CellMerge.Continue, so a started
                            // merge across cells of 100 and 50 gives it 150.
                            float nestedWidth = cell.LayoutWidth;
                            if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
                            {
                                TableCell nextCell = cell.NextSibling as TableCell;
                                while (nextCell != null && nextCell.CellFormat.HorizontalMerge == CellMerge.Continue)
                                {
                                    nestedWidth += nextCell.LayoutWidth;
                                    nextCell = nextCell.NextSibling as TableCell;
                                }
                            }
                            // A zero or negative merged width falls back to the whole client
                            // width.
                            nestedWidth = nestedWidth > 0f ? nestedWidth : clientWidth;
                            // The nested table's style is applied first, then its width is
                            // resolved recursively, and that width raises all three of the cell's
                            // figures.
                            float nestedTableWidth = ResolveTableLayoutWidth(region as Table, nestedWidth);
                            contentWidth = Math.Max(contentWidth, nestedTableWidth);
                            lineWidth = Math.Max(lineWidth, nestedTableWidth);
                            totalWidth = Math.Max(totalWidth, nestedTableWidth);
                        }

                        // Each region can only raise the stored values because each is combined
                        // with Math.Max; contentWidth keeps two decimals, while lineWidth is
                        // rounded to a whole number before padding is added, so 42.6 with padding
                        // 14.8 gives 57.8.
                        calculator.lba(Math.Max(calculator.laz(), (float)Math.Round((double)contentWidth, 2) + paddingWidth));
                        calculator.lbi(Math.Max(calculator.lbh(), (float)Math.Round((double)lineWidth) + paddingWidth));
                        calculator.lbh(Math.Max(calculator.lbn(), (float)Math.Round((double)totalWidth, 2)));
                        calculator.lbo(Math.Max(calculator.lbq(), (float)Math.Round((double)textWidth, 2)));
                    }
                }

                //计算水平合并
                if (cell.GridSpan > 1)
                    calculator.lay(CellMerge.Start);
                // The real cell is stored at its starting grid column and, for GridSpan above one,
                // is marked CellMerge.Start.
                cells.kzl((int)gridColumnIndex, calculator);
                int spanStartIndex = gridColumnIndex;
                gridColumnIndex++;
                // Span fillers marked CellMerge.Continue take the remaining columns and refer back
                // to the start column, so GridSpan 2 at column 3 fills columns 3 and 4, leaving
                // the counter at 5.
                for (int gsi = 1; gsi < cell.GridSpan; gsi++)
                {
                    CellFormatter spanFiller = new CellFormatter(cells);
                    spanFiller.lay(CellMerge.Continue);
                    spanFiller.lba((int)gridColumnIndex);
                    cells.kzl((int)gridColumnIndex, spanFiller, spanStartIndex);
                    gridColumnIndex++;
                }

                // Trailing grid-after slots follow the last cell only, and are built the same way
                // as the leading slots, including the Point-only explicit width.
                if (cellIndex + 1 == cellCount && (row.RowFormat.GridAfterWidth.asm() || row.RowFormat.GridAfter > 0))
                {
                    CellFormatter afterCell = new CellFormatter(cells);
                    afterCell.lay(row.RowFormat.GridAfter);
                    afterCell.lba((int)gridColumnIndex);
                    if (row.RowFormat.GridAfterWidth.asm())
                    {
                        afterCell.lay(row.RowFormat.GridAfterWidth.asn());
                        FtsWidth afterWidthType = row.RowFormat.GridAfterWidth.asn();
                        if (afterWidthType == FtsWidth.Point)
                            afterCell.law(row.RowFormat.GridAfterWidth.aso());
                    }
                    else if (row.RowFormat.GridAfter > 0)
                    {
                        afterCell.lay(FtsWidth.Point);
                    }
                    cells.kzl((int)gridColumnIndex, afterCell, -1);
                    int afterIndex = gridColumnIndex;
                    gridColumnIndex++;
                    // With GridAfter 2, one trailing slot plus one filler referring to it are
                    // appended after the last cell's columns.
                    for (int gai = 1; gai < row.RowFormat.GridAfter; gai++)
                    {
                        CellFormatter afterFiller = new CellFormatter(cells);
                        afterFiller.lay(CellMerge.Continue);
                        afterFiller.lba((int)gridColumnIndex);
                        cells.kzl((int)gridColumnIndex, afterFiller, afterIndex);
                        gridColumnIndex++;
                    }
                }
            }

            // A row's list is handed to the grid only when cells.kzi() is positive, under the same
            // index as the row in ownerTable.Rows.
            if (cells.kzi() > 0)
                grid.kxv(rowIndex, cells);
        }
    }
}
