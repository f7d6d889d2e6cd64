/*
 * Builds a TableGrid2 layout for a table by turning each table row into a GridRow of sprᴅ entries,
 * one entry for each grid column the row occupies. For each cell it works out padding and spacing,
 * adds leading entries for GridBefore on the first cell and trailing entries for GridAfter on the
 * last, picks a width from the cell's width type, and measures paragraphs and nested tables to
 * record content widths. Cells that continue a horizontal merge add nothing, and a spanning cell
 * is followed by Continue entries that point back to its starting column. Nested tables are sized
 * through ResolveLayoutWidth before the outer cell records their width, and a row reaches the grid
 * only when its ᜍ() is positive.
 */
using System;
using System.Collections.Generic;

internal partial class sprḮ : LayoutBase
{
    /// <summary>
    /// clientWidth is the base for percentage widths and the fallback width for nested tables whose
    /// cell has no positive width. Both table and grid must be non-null, or a
    /// NullReferenceException is thrown before any row is read.
    /// </summary>
    private void LayoutTableCells(WelriTec.Table table, TableGrid2 grid, float clientWidth)
    {
        // The same key goes to ColumnCollection.b for the exception messages and for the string
        // used in text measurement further down.
        int stringKey = 19;
        if (table == null)
        {
            throw new NullReferenceException(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        if (grid == null)
        {
            throw new NullReferenceException(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        // The row count is read once, so rows added to the table during layout are not visited.
        int rowCount = table.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            // Each table row gets a fresh GridRow bound to the grid. It is stored only at the end
            // of the row, if it gained entries.
            GridRow gridRow = new GridRow(grid);
            WelriTec.TableRow tableRow = table.Rows[rowIndex];
            // GridBefore and GridAfter are passed on only when positive, so zero or negative
            // counts leave the GridRow's values unset.
            if (tableRow.RowFormat.GridBefore > 0)
            {
                gridRow.ᜀ(new int?(tableRow.RowFormat.GridBefore));
            }
            if (tableRow.RowFormat.GridAfter > 0)
            {
                gridRow.ᜁ(new int?(tableRow.RowFormat.GridAfter));
            }
            WelriTec.Formatting.Paddings paddings = tableRow.RowFormat.Paddings;
            // column is the next free grid column in this row and advances once for every entry
            // added, including filler and span entries. For example, with GridBefore 2 and cells
            // spanning 1 and 3, the entries fill columns 0–1, 2 and 3–5, and column ends at 6.
            int column = 0;
            // A row spacing overrides the table spacing unless it is -1, and negative results
            // clamp to 0. With table spacing 2, a row value of -1 gives 2 and a row value of -3
            // gives 0.
            float cellSpacing = table.TableFormat.CellSpacing;
            if (tableRow.RowFormat != null && tableRow.RowFormat.CellSpacing != -1f)
            {
                cellSpacing = tableRow.RowFormat.CellSpacing;
            }
            cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;
            int cellCount = tableRow.Cells.Count;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                WelriTec.TableCell tableCell = tableRow.Cells[cellIndex];
                bool mergedWithNext = false;
                int gridSpan = tableCell.GridSpan;
                // Continue cells are covered by the entries of the cell that starts the merge, so
                // they add no entry and do not advance column.
                if (tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                {
                    continue;
                }
                // When the next sibling continues this merge, the span comes from
                // GetMergedGridSpan instead of the cell's own GridSpan. mergedWithNext then makes
                // the span entries copy formats from the row's cells.
                if (tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.None
                    || tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
                {
                    WelriTec.TableCell nextCell = tableCell.NextSibling as WelriTec.TableCell;
                    if (nextCell != null && nextCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                    {
                        mergedWithNext = true;
                        gridSpan = GetMergedGridSpan(tableRow, cellIndex);
                    }
                }

                // Padding is taken from the first match in this order: the cell's own paddings
                // when it does not share the table's, then row paddings if not empty, then table
                // paddings if not empty, then 10.8 when both row and table paddings are default.
                // Otherwise it stays 0.
                float padding = 0f;
                if (!tableCell.CellFormat.SamePaddingsAsTable)
                {
                    padding = tableCell.CellFormat.Paddings.PaddingWidth;
                }
                else if (!paddings.IsEmpty)
                {
                    padding = paddings.PaddingWidth;
                }
                else if (!table.TableFormat.Paddings.IsEmpty)
                {
                    padding = table.TableFormat.Paddings.PaddingWidth;
                }
                else if (paddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                {
                    padding = 10.8f;
                }
                // Spacing is added twice, so a row padding width of 5 with spacing 1.5 gives 8.
                padding += cellSpacing * 2f;

                // Leading entries appear only at cell index 0. A row whose first cell is Continue
                // leaves the loop earlier and so gets no leading entries.
                if (cellIndex == 0 && (tableRow.RowFormat.GridBeforeWidth.ᜂ() || tableRow.RowFormat.GridBefore > 0))
                {
                    sprᴅ beforeCell = new sprᴅ(gridRow);
                    beforeCell.ᜂ(column);
                    beforeCell.ᜁ(tableRow.RowFormat.GridBefore);
                    // When GridBeforeWidth.ᜂ() holds, its width type is copied and its value is
                    // applied only for the Point type. When it does not hold, the type is set to
                    // Point and no value is applied.
                    if (tableRow.RowFormat.GridBeforeWidth.ᜂ())
                    {
                        beforeCell.ᜀ(tableRow.RowFormat.GridBeforeWidth.ᜀ());
                        if (tableRow.RowFormat.GridBeforeWidth.ᜀ() == WelriTec.FtsWidth.Point)
                        {
                            beforeCell.ᜂ(tableRow.RowFormat.GridBeforeWidth.ᜃ());
                        }
                    }
                    else if (tableRow.RowFormat.GridBefore > 0)
                    {
                        beforeCell.ᜀ(WelriTec.FtsWidth.Point);
                    }
                    // The first leading entry gets -1 as its link column, and the remaining
                    // GridBefore columns become Continue entries linked to it. With GridBefore 3,
                    // column 0 gets -1 and columns 1 and 2 link to column 0. A width given with
                    // GridBefore 0 yields a single entry.
                    gridRow.ᜀ(column, beforeCell, -1);
                    int beforeColumn = column;
                    column++;
                    for (int fillIndex = 1; fillIndex < tableRow.RowFormat.GridBefore; fillIndex++)
                    {
                        sprᴅ fillCell = new sprᴅ(gridRow);
                        fillCell.ᜀ(WelriTec.Documents.CellMerge.Continue);
                        fillCell.ᜂ(column);
                        gridRow.ᜀ(column, fillCell, beforeColumn);
                        column++;
                    }
                }

                sprᴅ gridCell = new sprᴅ(gridRow);
                // For a percentage width the result is base × Scaling / 100. The base is
                // clientWidth, or table.ᜣ() when the table's preferred width is also a percentage,
                // so clientWidth 500 with Scaling 40 gives 200. The result is written back to the
                // cell's LayoutWidth, which the nested-table branch below reads.
                if (tableCell.WidthType == WelriTec.FtsWidth.Percentage)
                {
                    float baseWidth = clientWidth;
                    if (table.PreferredTableWidth.ᜀ() == WelriTec.FtsWidth.Percentage)
                    {
                        baseWidth = table.ᜣ();
                    }
                    gridCell.ᜂ(baseWidth * tableCell.Scaling / 100f);
                    tableCell.LayoutWidth = gridCell.ile();
                }
                else if (tableCell.WidthType == WelriTec.FtsWidth.None || tableCell.WidthType == WelriTec.FtsWidth.Auto)
                {
                    // In fixed layout, None and Auto widths come from GetSpanWidth for this row
                    // and cell number; in any other layout they start at 0.
                    if (table.TableFormat.LayoutType == WelriTec.LayoutType.Fixed)
                    {
                        int rowNumber = tableRow.ស();
                        int cellNumber = tableCell.GetCellIndex();
                        gridCell.ᜂ(GetSpanWidth(table, rowNumber, cellNumber));
                    }
                    else
                    {
                        gridCell.ᜂ(0f);
                    }
                }
                else
                {
                    // Every other width type keeps the cell's existing LayoutWidth.
                    gridCell.ᜂ(tableCell.LayoutWidth);
                }
                // The value from ile() is passed on through ᜀ, and the merge states, both spans,
                // width type, padding, spacing, nested-table flag and column are then copied onto
                // the entry. gridSpan may be the merged span, while the cell's own GridSpan is
                // stored separately.
                gridCell.ᜀ(gridCell.ile());
                gridCell.ᜀ(tableCell.CellFormat.HorizontalMerge);
                gridCell.ᜁ(tableCell.CellFormat.VerticalMerge);
                gridCell.ᜁ(gridSpan);
                gridCell.ᜀ((int)tableCell.GridSpan);
                gridCell.ᜀ(tableCell.WidthType);
                gridCell.ᜅ(padding);
                gridCell.ᜇ(cellSpacing);
                gridCell.ᜂ(tableCell.Tables.Count > 0);
                gridCell.ᜂ(column);
                // A scale factor is stored only when Scaling is not 100 or the width is a
                // percentage.
                if (tableCell.Scaling != 100f || tableCell.WidthType == WelriTec.FtsWidth.Percentage)
                {
                    gridCell.ᜈ(tableCell.Scaling / 100f);
                }

                // Only TopToBottom and TopToBottomRotated count as horizontal text. Only these let
                // a leading text range and the measured lines affect the widths.
                WelriTec.Documents.TextDirection textDirection = tableCell.CellFormat.TextDirection;
                bool horizontalText = textDirection == WelriTec.Documents.TextDirection.TopToBottom
                    || textDirection == WelriTec.Documents.TextDirection.TopToBottomRotated;
                // The four widths are gathered over every region of the cell. widgetWidth is
                // reassigned by each paragraph's first widget, and nested tables raise it by
                // taking the maximum.
                if (tableCell.Items.Count > 0)
                {
                    float widgetWidth = 0f;
                    float maxLineWidth = 0f;
                    float maxParagraphWidth = 0f;
                    float maxTextWidth = 0f;
                    foreach (WelriTec.BodyRegion region in tableCell.Items)
                    {
                        WelriTec.Documents.Paragraph paragraph = region as WelriTec.Documents.Paragraph;
                        if (paragraph != null)
                        {
                            if (paragraph.Items.Count > 0)
                            {
                                // The first widget is measured when it is a text range (horizontal
                                // text only), a picture, floating object or shape not wrapped
                                // InFrontOfText or Behind, or any other MeasurableWidget. If none
                                // of these applies, widgetWidth keeps its earlier value.
                                WelriTec.Fields.TextRange firstRange = paragraph.ich();
                                object firstWidget = paragraph.WidgetCollection[0];
                                if (firstRange != null)
                                {
                                    if (horizontalText)
                                    {
                                        widgetWidth = ((MeasurableWidget)firstRange).ᜀ(bon()).Width;
                                    }
                                }
                                else if (firstWidget is WelriTec.Fields.DocPicture)
                                {
                                    WelriTec.Fields.DocPicture picture = firstWidget as WelriTec.Fields.DocPicture;
                                    if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                        && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                                    {
                                        widgetWidth = bon().ᜁ(picture).Width;
                                    }
                                }
                                else if (firstWidget is FloatingObject)
                                {
                                    FloatingObject floatingObject = firstWidget as FloatingObject;
                                    // A floating object is measured through ᜄ() when that is
                                    // non-null and wrapped suitably. ᜂ() is tried only otherwise,
                                    // and is measured as a ShapeObject.
                                    if (floatingObject.ᜄ() != null
                                        && floatingObject.ᜄ().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                        && floatingObject.ᜄ().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                                    {
                                        widgetWidth = bon().ᜁ(floatingObject.ᜄ()).Width;
                                    }
                                    else if (floatingObject.ᜂ() != null
                                        && floatingObject.ᜂ().WrapType != WelriTec.Documents.TextWrappingStyle.Behind
                                        && floatingObject.ᜂ().WrapType != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                                    {
                                        widgetWidth = bon().ᜀ(floatingObject.ᜂ() as global::ShapeObject).Width;
                                    }
                                }
                                else if (firstWidget is global::ShapeObject)
                                {
                                    global::ShapeObject shape = firstWidget as global::ShapeObject;
                                    if (shape.WrapType != WelriTec.Documents.TextWrappingStyle.Behind
                                        && shape.WrapType != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                                    {
                                        widgetWidth = bon().ᜀ(shape).Width;
                                    }
                                }
                                else if (firstWidget is MeasurableWidget)
                                {
                                    widgetWidth = (firstWidget as MeasurableWidget).ᜀ(bon()).Width;
                                }

                                float paragraphWidth = 0f;
                                float firstLineOffset = 0f;
                                // A text range adds its width to lineWidth and also raises
                                // maxTextWidth through a separate measurement with the
                                // ColumnCollection.b string. Pictures, text boxes and shapes
                                // replace lineWidth with their own width.
                                List<List<WelriTec.DocumentObject>> lines = paragraph.ᜀ(bon(), out firstLineOffset);
                                foreach (List<WelriTec.DocumentObject> line in lines)
                                {
                                    float lineWidth = 0f;
                                    foreach (WelriTec.DocumentObject item in line)
                                    {
                                        if (item is WelriTec.Fields.TextRange)
                                        {
                                            lineWidth += (item as MeasurableWidget).ᜀ(bon()).Width;
                                            maxTextWidth = Math.Max(maxTextWidth, bon().ᜀ(item as WelriTec.Fields.TextRange, WelriTec.Collections.ColumnCollection.b("", stringKey)).Width);
                                        }
                                        else if (item is WelriTec.Fields.DocPicture)
                                        {
                                            lineWidth = bon().ᜁ(item as WelriTec.Fields.DocPicture).Width;
                                        }
                                        else if (item is WelriTec.Fields.TextBox)
                                        {
                                            lineWidth = (item as WelriTec.Fields.TextBox).Format.Width;
                                        }
                                        else if (item is global::ShapeObject)
                                        {
                                            lineWidth = bon().ᜀ(item as global::ShapeObject).Width;
                                        }
                                    }
                                    // For horizontal text, paragraphWidth sums the line widths and
                                    // maxLineWidth keeps the widest line. Lines of 40 and 60 give
                                    // paragraphWidth 100 and maxLineWidth 60.
                                    if (horizontalText)
                                    {
                                        maxLineWidth = Math.Max(maxLineWidth, lineWidth);
                                        paragraphWidth += lineWidth;
                                    }
                                }
                                if (lines != null && lines.Count > 0)
                                {
                                    lines.Clear();
                                }
                                // If no line added width, the paragraph falls back to its first
                                // widget's width. maxLineWidth falls back only while it is still 0
                                // from all earlier paragraphs.
                                if (paragraphWidth == 0f)
                                {
                                    paragraphWidth = widgetWidth;
                                }
                                if (maxLineWidth == 0f)
                                {
                                    maxLineWidth = widgetWidth;
                                }
                                maxParagraphWidth = Math.Max(maxParagraphWidth, paragraphWidth);
                            }
                        }
                        else if (region is WelriTec.Table)
                        {
                            // A nested table runs bgp() and takes on the outer table's layout type
                            // before it is sized. Its available width is this cell's LayoutWidth
                            // plus the LayoutWidth of each following Continue sibling when this
                            // cell starts a merge, so 120 plus 80 gives 200. The clientWidth
                            // fallback applies when the total is not positive.
                            WelriTec.Table nestedTable = region as WelriTec.Table;
                            nestedTable.bgp();
                            if (nestedTable.TableFormat.LayoutType != table.TableFormat.LayoutType)
                            {
                                nestedTable.TableFormat.LayoutType = table.TableFormat.LayoutType;
                            }
                            float availableWidth = tableCell.LayoutWidth;
                            if (tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
                            {
                                WelriTec.TableCell mergedCell = tableCell.NextSibling as WelriTec.TableCell;
                                while (mergedCell != null && mergedCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                                {
                                    availableWidth += mergedCell.LayoutWidth;
                                    mergedCell = mergedCell.NextSibling as WelriTec.TableCell;
                                }
                            }
                            availableWidth = availableWidth > 0f ? availableWidth : clientWidth;
                            float nestedWidth = ResolveLayoutWidth(nestedTable, availableWidth);
                            widgetWidth = Math.Max(widgetWidth, nestedWidth);
                            maxLineWidth = Math.Max(maxLineWidth, nestedWidth);
                            maxParagraphWidth = Math.Max(maxParagraphWidth, nestedWidth);
                        }
                        // After each region the entry's stored values can only grow. Widget width
                        // is rounded to two decimals plus padding, the widest line is rounded to a
                        // whole number plus padding, and paragraph and text widths are rounded to
                        // two decimals without padding. A widget of 73.456 with padding 8 stores
                        // 81.46 unless a larger value is already held.
                        gridCell.ᜁ(Math.Max(gridCell.ilf(), (float)Math.Round(widgetWidth, 2) + padding));
                        gridCell.ᜆ(Math.Max(gridCell.ᜃ(), (float)Math.Round(maxLineWidth) + padding));
                        gridCell.ᜃ(Math.Max(gridCell.ilj(), (float)Math.Round(maxParagraphWidth, 2)));
                        gridCell.ᜄ(Math.Max(gridCell.ᜈ(), (float)Math.Round(maxTextWidth, 2)));
                    }
                }

                // Any span above 1 marks the entry as a merge Start, even when the cell's own
                // merge is None.
                if (gridSpan > 1)
                {
                    gridCell.ᜀ(WelriTec.Documents.CellMerge.Start);
                }
                gridRow.ᜀ(column, gridCell);
                int startColumn = column;
                column++;
                // The remaining span columns become Continue entries linked to startColumn. When
                // mergedWithNext is set, each one also calls ᜀ(false) and copies the merge states
                // and GridSpan from tableRow.Cells at the current grid column index.
                for (int spanIndex = 1; spanIndex < gridSpan; spanIndex++)
                {
                    sprᴅ spanCell = new sprᴅ(gridRow);
                    spanCell.ᜀ(WelriTec.Documents.CellMerge.Continue);
                    spanCell.ᜂ(column);
                    gridRow.ᜀ(column, spanCell, startColumn);
                    if (mergedWithNext)
                    {
                        spanCell.ᜀ(false);
                        spanCell.ᜁ(tableRow.Cells[column].CellFormat.VerticalMerge);
                        spanCell.ᜀ(tableRow.Cells[column].CellFormat.HorizontalMerge);
                        spanCell.ᜀ((int)tableRow.Cells[column].GridSpan);
                    }
                    column++;
                }

                // Trailing entries follow only the last cell index, so a row ending in a Continue
                // cell gets none. Otherwise they are built like the leading entries, starting at
                // the current column.
                if (cellIndex + 1 == cellCount && (tableRow.RowFormat.GridAfterWidth.ᜂ() || tableRow.RowFormat.GridAfter > 0))
                {
                    sprᴅ afterCell = new sprᴅ(gridRow);
                    afterCell.ᜁ(tableRow.RowFormat.GridAfter);
                    afterCell.ᜂ(column);
                    if (tableRow.RowFormat.GridAfterWidth.ᜂ())
                    {
                        afterCell.ᜀ(tableRow.RowFormat.GridAfterWidth.ᜀ());
                        if (tableRow.RowFormat.GridAfterWidth.ᜀ() == WelriTec.FtsWidth.Point)
                        {
                            afterCell.ᜂ(tableRow.RowFormat.GridAfterWidth.ᜃ());
                        }
                    }
                    else if (tableRow.RowFormat.GridAfter > 0)
                    {
                        afterCell.ᜀ(WelriTec.FtsWidth.Point);
                    }
                    gridRow.ᜀ(column, afterCell, -1);
                    int afterColumn = column;
                    column++;
                    for (int fillIndex = 1; fillIndex < tableRow.RowFormat.GridAfter; fillIndex++)
                    {
                        sprᴅ fillCell = new sprᴅ(gridRow);
                        fillCell.ᜀ(WelriTec.Documents.CellMerge.Continue);
                        fillCell.ᜂ(column);
                        gridRow.ᜀ(column, fillCell, afterColumn);
                        column++;
                    }
                }
            }
            // Rows are stored under the table row index, not under a running count of stored rows.
            if (gridRow.ᜍ() > 0)
            {
                grid.ᜀ(rowIndex, gridRow);
            }
        }
    }
}
