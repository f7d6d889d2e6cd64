/*
 * For each row of the table, builds a LayoutCellCollection that maps grid columns to
 * LayoutGridCell entries and passes it to scope.UpdateRow. A single gridColumn counter per row
 * places, in order, the optional GridBefore placeholder, each real cell followed by continuation
 * entries for its GridSpan, and the optional GridAfter placeholder after the last cell. Each real
 * cell's width comes from its width type (percentage, explicit, auto under an autofit layout, or
 * the spanned width under a fixed layout). Its paragraphs, pictures, shapes and nested tables are
 * then measured to record minimum, maximum, content and widest-word widths. Nested tables are
 * sized first through EnsureTableWidth so that their width feeds the outer cell.
 */
using System;
using System.Collections.Generic;

internal partial class TableLayoutEngine : LayoutBase
{
    /// <summary>
    /// Rows are processed independently, and each gets a fresh collection; rowIndex is the position
    /// passed back to scope.UpdateRow.
    /// </summary>
    private void ComputeCellWidths(WelriTec.Table table, TableLayout2 scope, float availableWidth)
    {
        if (table == null)
            throw new System.NullReferenceException(Spire.CompoundFile.Doc.ClipboardData.b("", 5));

        if (scope == null)
            throw new System.NullReferenceException(Spire.CompoundFile.Doc.ClipboardData.b("", 5));

        int rowCount = table.Rows.Count;

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            LayoutCellCollection cells = new LayoutCellCollection(scope);

            WelriTec.TableRow row = table.Rows[rowIndex];

            // GridBefore and GridAfter are counts of skipped grid columns, not widths; they also
            // drive the placeholder cells built for the first and last cell below.
            if (row.RowFormat.GridBefore > 0)
                cells.SetLeftIndent(new int?(row.RowFormat.GridBefore));

            if (row.RowFormat.GridAfter > 0)
                cells.SetRightIndent(new int?(row.RowFormat.GridAfter));

            WelriTec.Formatting.Paddings rowPaddings = row.RowFormat.Paddings;

            short gridColumn = 0;

            // A row CellSpacing of -1 means the row inherits the table's spacing; any negative
            // result is then clamped to 0.
            float spacing = table.TableFormat.CellSpacing;

            if (row.RowFormat != null && row.RowFormat.CellSpacing != -1f)
                spacing = row.RowFormat.CellSpacing;

            spacing = spacing > 0f ? spacing : 0f;

            int cellCount = row.Cells.Count;

            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                WelriTec.TableCell cell = row.Cells[cellIndex];
                // Padding falls back from the cell's own paddings, to the row's, to the table's;
                // the 10.8 value is used only when both row and table paddings are default,
                // otherwise paddingWidth stays 0.
                float paddingWidth = 0f;

                if (!cell.CellFormat.SamePaddingsAsTable)
                {
                    paddingWidth = cell.CellFormat.Paddings.PaddingWidth;
                }
                else if (!rowPaddings.IsEmpty)
                {
                    paddingWidth = rowPaddings.PaddingWidth;
                }
                else if (!table.TableFormat.Paddings.IsEmpty)
                {
                    paddingWidth = table.TableFormat.Paddings.PaddingWidth;
                }
                else if (rowPaddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                {
                    paddingWidth = 10.8f;
                }

                // Spacing is counted on both sides of the cell, e.g. a padding of 10.8 with 2
                // spacing gives 14.8, which is later added to the minimum and maximum widths.
                paddingWidth += spacing * 2f;

                // The placeholder for skipped leading columns is built only before the first real
                // cell, so the real cell's column index is shifted by GridBefore.
                if (cellIndex == 0 && (row.RowFormat.GridBeforeWidth.HasPreferredWidth || row.RowFormat.GridBefore > 0))
                {
                    LayoutGridCell gridBeforeCell = new LayoutGridCell(cells);

                    gridBeforeCell.SetColumnIndex(gridColumn);
                    gridBeforeCell.SetSpan(row.RowFormat.GridBefore);

                    if (row.RowFormat.GridBeforeWidth.HasPreferredWidth)
                    {
                        gridBeforeCell.SetWidthType(row.RowFormat.GridBeforeWidth.GetWidthType());

                        if (row.RowFormat.GridBeforeWidth.GetWidthType() == WelriTec.FtsWidth.Point)
                            gridBeforeCell.SetWidth(row.RowFormat.GridBeforeWidth.GetWidthValue());
                    }
                    else if (row.RowFormat.GridBefore > 0)
                    {
                        gridBeforeCell.SetWidthType(WelriTec.FtsWidth.Point);
                    }

                    // The -1 marks this entry as the start of its own merge group rather than a
                    // continuation of another column.
                    cells.AddMergedCell(gridColumn, gridBeforeCell, -1);

                    int gridBeforeIndex = gridColumn;
                    gridColumn++;

                    // With GridBefore 3, the start entry sits at column 0 and continuation entries
                    // at columns 1 and 2 point back to column 0; the first real cell then lands at
                    // column 3.
                    for (int fillIndex = 1; fillIndex < row.RowFormat.GridBefore; fillIndex++)
                    {
                        LayoutGridCell fillCell = new LayoutGridCell(cells);

                        fillCell.SetHorizontalMerge(WelriTec.Documents.CellMerge.Continue);
                        fillCell.SetColumnIndex(gridColumn);

                        cells.AddMergedCell(gridColumn, fillCell, gridBeforeIndex);
                        gridColumn++;
                    }
                }

                LayoutGridCell layoutCell = new LayoutGridCell(cells);

                // Percentage widths are resolved against availableWidth, or against the table's
                // own width when the table's preferred width is also a percentage, e.g. 500 wide
                // at scaling 40 gives 200.
                if (cell.WidthType == WelriTec.FtsWidth.Percentage)
                {
                    float tableWidth = availableWidth;

                    if (table.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Percentage)
                        tableWidth = table.GetTableWidth();

                    layoutCell.SetWidth(tableWidth * cell.Scaling / 100f);
                    // Writing the resolved width back to cell.LayoutWidth lets the nested-table
                    // sizing below, and neighbouring merged cells, use the absolute value.
                    cell.LayoutWidth = layoutCell.GetWidth();
                }
                else if (cell.WidthType != WelriTec.FtsWidth.None && cell.WidthType != WelriTec.FtsWidth.Auto)
                {
                    // Explicit widths, such as points, are taken from the LayoutWidth already
                    // stored on the cell.
                    layoutCell.SetWidth(cell.LayoutWidth);
                }
                else if (table.TableFormat.LayoutType != WelriTec.LayoutType.Fixed)
                {
                    // Auto or unset widths in a non-fixed layout start at 0 so that the measured
                    // content widths decide the column.
                    layoutCell.SetWidth(0f);
                }
                else
                {
                    // Only fixed layouts with auto or unset widths reach here; the width is looked
                    // up by the row's and cell's positions within the table.
                    int tableRowIndex = row.GetRowIndex();
                    int tableCellIndex = cell.GetCellIndex();

                    layoutCell.SetWidth(GetSpannedCellWidth(table, tableRowIndex, tableCellIndex));
                }

                // The resolved width is kept as the preferred width before the content
                // measurements below can raise the minimum and maximum.
                layoutCell.SetPreferredWidth(layoutCell.GetWidth());
                layoutCell.SetHorizontalMerge(cell.CellFormat.HorizontalMerge);
                layoutCell.SetVerticalMerge(cell.CellFormat.VerticalMerge);
                layoutCell.SetSpan(cell.GridSpan);
                layoutCell.SetWidthType(cell.WidthType);
                layoutCell.SetMargins(paddingWidth);
                layoutCell.SetSpacing(spacing);
                layoutCell.SetTopEdge(cell.Tables.Count > 0);
                layoutCell.SetColumnIndex(gridColumn);

                // A scale is recorded only when scaling differs from 100 or the width is a
                // percentage, e.g. scaling 40 gives 0.4.
                if (cell.Scaling != 100f || cell.WidthType == WelriTec.FtsWidth.Percentage)
                    layoutCell.SetScale(cell.Scaling / 100f);

                WelriTec.Documents.TextDirection textDirection = cell.CellFormat.TextDirection;
                bool isHorizontalText = textDirection == WelriTec.Documents.TextDirection.TopToBottom
                    || textDirection == WelriTec.Documents.TextDirection.TopToBottomRotated;

                // The four measures persist across all body items of the cell, so later items are
                // compared against values from earlier ones.
                if (cell.Items.Count > 0)
                {
                    float minWidth = 0f;
                    float maxLineWidth = 0f;
                    float totalWidth = 0f;
                    float maxWordWidth = 0f;

                    foreach (BodyRegion bodyItem in cell.Items)
                    {
                        if (bodyItem is WelriTec.Documents.Paragraph)
                        {
                            WelriTec.Documents.Paragraph paragraph = bodyItem as WelriTec.Documents.Paragraph;

                            if (paragraph.Items.Count > 0)
                            {
                                WelriTec.Fields.TextRange firstRange = paragraph.GetFirstTextRange();

                                // A leading text range sets minWidth only when isHorizontalText is
                                // true; otherwise the first widget is checked for a picture,
                                // picture wrapper, shape or other element.
                                if (firstRange != null)
                                {
                                    if (isHorizontalText)
                                        minWidth = ((ISplittable)firstRange).Measure(eiq()).Width;
                                }
                                else if (paragraph.WidgetCollection[0] is WelriTec.Fields.DocPicture)
                                {
                                    WelriTec.Fields.DocPicture picture = paragraph.WidgetCollection[0] as WelriTec.Fields.DocPicture;

                                    // Pictures that float in front of or behind text do not take
                                    // up line width, so they leave minWidth unchanged.
                                    if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                        && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                                    {
                                        minWidth = eiq().GetPictureSize(picture).Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is PictureParagraph)
                                {
                                    PictureParagraph wrapper = paragraph.WidgetCollection[0] as PictureParagraph;

                                    // For a wrapper, its picture is tried first; its shape is
                                    // measured only when the picture is absent or floats in front
                                    // of or behind text.
                                    if (wrapper.Picture != null
                                        && wrapper.Picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                        && wrapper.Picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                                    {
                                        minWidth = eiq().GetPictureSize(wrapper.Picture).Width;
                                    }
                                    else if (wrapper.Shape != null
                                        && wrapper.Shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                                        && wrapper.Shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                                    {
                                        minWidth = eiq().MeasureShape(wrapper.Shape as ShapeObject).Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is ShapeObject)
                                {
                                    ShapeObject shape = paragraph.WidgetCollection[0] as ShapeObject;

                                    if (shape.WrapType != WelriTec.Documents.TextWrappingStyle.Behind
                                        && shape.WrapType != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                                    {
                                        minWidth = eiq().MeasureShape(shape).Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is DocElement)
                                {
                                    minWidth = (paragraph.WidgetCollection[0] as DocElement).__nd4735e3a265e16eee03f5971(eiq()).Width;
                                }

                                float contentWidth = 0f;
                                float unusedWidth = 0f;

                                // The paragraph is split into lines of text and image objects; the
                                // widths of text ranges within a line are summed, while a picture,
                                // text box or shape assigns lineWidth directly.
                                List<List<WelriTec.DocumentObject>> lines = paragraph.GetAllTextAndImages(eiq(), out unusedWidth);

                                foreach (List<WelriTec.DocumentObject> line in lines)
                                {
                                    float lineWidth = 0f;

                                    foreach (WelriTec.DocumentObject lineItem in line)
                                    {
                                        if (lineItem is WelriTec.Fields.TextRange)
                                        {
                                            lineWidth += (lineItem as ISplittable).Measure(eiq()).Width;
                                            // maxWordWidth keeps the widest single text-range
                                            // measurement seen in any line of any paragraph in the
                                            // cell.
                                            maxWordWidth = System.Math.Max(maxWordWidth, eiq().MeasureText(lineItem as WelriTec.Fields.TextRange, Spire.CompoundFile.Doc.ClipboardData.b("", 5)).Width);
                                        }
                                        else if (lineItem is WelriTec.Fields.DocPicture)
                                        {
                                            lineWidth = eiq().GetPictureSize(lineItem as WelriTec.Fields.DocPicture).Width;
                                        }
                                        else if (lineItem is WelriTec.Fields.TextBox)
                                        {
                                            lineWidth = (lineItem as WelriTec.Fields.TextBox).Format.Width;
                                        }
                                        else if (lineItem is ShapeObject)
                                        {
                                            lineWidth = eiq().MeasureShape(lineItem as ShapeObject).Width;
                                        }
                                    }

                                    // Line widths contribute to maxLineWidth and contentWidth only
                                    // for isHorizontalText; for other directions both stay at
                                    // their earlier values.
                                    if (isHorizontalText)
                                    {
                                        maxLineWidth = System.Math.Max(maxLineWidth, lineWidth);
                                        contentWidth += lineWidth;
                                    }
                                }

                                // The line lists are emptied once measured, since only the
                                // accumulated widths are kept.
                                if (lines != null && lines.Count > 0)
                                    lines.Clear();

                                // When no lines contributed, both content and line width fall back
                                // to the first-element minWidth, so a paragraph holding only a
                                // picture still reports its width.
                                if (contentWidth == 0f)
                                    contentWidth = minWidth;

                                if (maxLineWidth == 0f)
                                    maxLineWidth = minWidth;

                                totalWidth = System.Math.Max(totalWidth, contentWidth);
                            }
                        }
                        else if (bodyItem is WelriTec.Table)
                        {
                            WelriTec.Table nestedTable = bodyItem as WelriTec.Table;

                            // The nested table's style is applied before measuring so that its
                            // formatting affects the width EnsureTableWidth returns.
                            nestedTable.ApplyStyle();

                            float nestedWidth = cell.LayoutWidth;

                            // For a horizontally merged start cell, the widths of all following
                            // Continue siblings are added, so the nested table may use the whole
                            // merged area.
                            if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
                            {
                                WelriTec.TableCell nextCell = cell.NextSibling as WelriTec.TableCell;

                                while (nextCell != null && nextCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                                {
                                    nestedWidth += nextCell.LayoutWidth;
                                    nextCell = nextCell.NextSibling as WelriTec.TableCell;
                                }
                            }

                            // A zero or negative available width, for example an auto cell with no
                            // LayoutWidth yet, falls back to the outer availableWidth.
                            if (nestedWidth <= 0f)
                                nestedWidth = availableWidth;

                            float nestedTableWidth = EnsureTableWidth(nestedTable, nestedWidth);

                            // The nested table's width sets a floor for all three measures, so an
                            // outer cell is never reported narrower than the table inside it.
                            minWidth = System.Math.Max(minWidth, nestedTableWidth);
                            maxLineWidth = System.Math.Max(maxLineWidth, nestedTableWidth);
                            totalWidth = System.Math.Max(totalWidth, nestedTableWidth);
                        }

                        // Each measure only grows across body items because of Max with the stored
                        // value. Padding and spacing are added to the minimum and maximum but not
                        // to the content or word widths. The maximum is rounded to a whole number
                        // (47.6 gives 48) and the others to two decimals.
                        layoutCell.SetMinimumWidth(System.Math.Max(layoutCell.GetMinimumWidth(), (float)System.Math.Round(minWidth, 2) + paddingWidth));
                        layoutCell.SetMaximumWidth(System.Math.Max(layoutCell.GetMaximumWidth(), (float)System.Math.Round(maxLineWidth) + paddingWidth));
                        layoutCell.SetContentWidth(System.Math.Max(layoutCell.GetContentWidth(), (float)System.Math.Round(totalWidth, 2)));
                        layoutCell.SetMaxWordWidth(System.Math.Max(layoutCell.GetMaxWordWidth(), (float)System.Math.Round(maxWordWidth, 2)));
                    }
                }

                // Any cell spanning more than one grid column is marked as a merge start, whatever
                // its document merge value was.
                if (cell.GridSpan > 1)
                    layoutCell.SetHorizontalMerge(WelriTec.Documents.CellMerge.Start);

                cells.AddCell(gridColumn, layoutCell);

                // As with GridBefore, continuation entries for columns 2..GridSpan point back to
                // spanStart, e.g. a span of 2 at column 3 adds a continuation at column 4.
                int spanStart = gridColumn;
                gridColumn++;

                for (int spanIndex = 1; spanIndex < cell.GridSpan; spanIndex++)
                {
                    LayoutGridCell spanCell = new LayoutGridCell(cells);

                    spanCell.SetHorizontalMerge(WelriTec.Documents.CellMerge.Continue);
                    spanCell.SetColumnIndex(gridColumn);

                    cells.AddMergedCell(gridColumn, spanCell, spanStart);
                    gridColumn++;
                }

                // The trailing placeholder is added only after the last real cell, so it takes the
                // columns that follow every real cell and its spans.
                if (cellIndex + 1 == cellCount && (row.RowFormat.GridAfterWidth.HasPreferredWidth || row.RowFormat.GridAfter > 0))
                {
                    LayoutGridCell gridAfterCell = new LayoutGridCell(cells);

                    gridAfterCell.SetSpan(row.RowFormat.GridAfter);
                    gridAfterCell.SetColumnIndex(gridColumn);

                    if (row.RowFormat.GridAfterWidth.HasPreferredWidth)
                    {
                        gridAfterCell.SetWidthType(row.RowFormat.GridAfterWidth.GetWidthType());

                        if (row.RowFormat.GridAfterWidth.GetWidthType() == WelriTec.FtsWidth.Point)
                            gridAfterCell.SetWidth(row.RowFormat.GridAfterWidth.GetWidthValue());
                    }
                    else if (row.RowFormat.GridAfter > 0)
                    {
                        gridAfterCell.SetWidthType(WelriTec.FtsWidth.Point);
                    }

                    // The trailing placeholder starts its own merge group; its continuation
                    // entries then refer to gridAfterIndex.
                    cells.AddMergedCell(gridColumn, gridAfterCell, -1);

                    int gridAfterIndex = gridColumn;
                    gridColumn++;

                    for (int fillIndex = 1; fillIndex < row.RowFormat.GridAfter; fillIndex++)
                    {
                        LayoutGridCell fillCell = new LayoutGridCell(cells);

                        fillCell.SetHorizontalMerge(WelriTec.Documents.CellMerge.Continue);
                        fillCell.SetColumnIndex(gridColumn);

                        cells.AddMergedCell(gridColumn, fillCell, gridAfterIndex);
                        gridColumn++;
                    }
                }
            }

            // A row with no cells leaves the collection empty, and UpdateRow is not called for it.
            if (cells.GetCount() > 0)
                scope.UpdateRow(rowIndex, cells);
        }
    }
}
