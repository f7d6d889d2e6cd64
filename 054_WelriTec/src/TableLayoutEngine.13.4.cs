/*
 * Turns each row of a table into a GridRow of CellBuilder entries, one entry per grid column, and
 * hands the finished rows to the LayoutStateScope. For every row a column counter runs from zero.
 * It first places entries for any grid-before columns, then an entry for each cell that is not a
 * horizontal continuation, with continuation entries for the extra columns it spans, and finally
 * any grid-after columns. While building a cell's entry it measures the cell's paragraphs and
 * nested tables and records rounded width figures on the builder. A row is passed to scope.sgq
 * only when gridRow.sid() is greater than zero.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;

internal partial class TableLayoutEngine : TableLayoutBase
{
    /// <summary>
    /// Both arguments are checked before any row is read; clientWidth is the width that percentage
    /// cells and nested tables fall back to.
    /// </summary>
    private void LayoutRows(Table table, LayoutStateScope scope, float clientWidth)
    {
        if (table == null)
            throw new NullReferenceException(ColumnCollection.ZString0);
        if (scope == null)
            throw new NullReferenceException(ColumnCollection.ZString0);

        int rowCount = table.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            // Each row gets a fresh GridRow bound to the same scope, so column positions restart
            // at zero for every row.
            GridRow gridRow = new GridRow(scope);
            TableRow row = table.Rows[rowIndex];
            // GridBefore and GridAfter counts are passed to the GridRow only when positive,
            // wrapped as nullable ints.
            if (row.RowFormat.GridBefore > 0)
                gridRow.sig(new int?(row.RowFormat.GridBefore));
            if (row.RowFormat.GridAfter > 0)
                gridRow.sii(new int?(row.RowFormat.GridAfter));

            Paddings rowPaddings = row.RowFormat.Paddings;
            // Running grid column index for this row, shared by the grid-before, cell,
            // continuation and grid-after entries; it is cast to int wherever it is passed.
            short column = 0;
            float cellSpacing = table.TableFormat.CellSpacing;
            // A row spacing of -1 means "not set", so the table's spacing is kept; any negative
            // result is then clamped to zero.
            if (row.RowFormat != null && row.RowFormat.CellSpacing != -1f)
                cellSpacing = row.RowFormat.CellSpacing;
            cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;

            int cellCount = row.Cells.Count;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                TableCell cell = row.Cells[cellIndex];
                bool mergedWithNext = false;
                int gridSpan = cell.GridSpan;
                // Cells continuing a horizontal merge get no entry here, because the entry loop of
                // the cell that starts the merge places builders for their columns.
                if (cell.CellFormat.HorizontalMerge == CellMerge.Continue)
                    continue;

                // A cell that is unmerged or starts a merge and is followed by a Continue sibling
                // takes its span from GetMergedGridSpan, and mergedWithNext makes the continuation
                // entries below copy format from the row's cells.
                if ((cell.CellFormat.HorizontalMerge == CellMerge.None || cell.CellFormat.HorizontalMerge == CellMerge.Start)
                    && cell.NextSibling is TableCell
                    && (cell.NextSibling as TableCell).CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    mergedWithNext = true;
                    gridSpan = GetMergedGridSpan(row, cellIndex);
                }

                // Padding is taken from the first source that applies: the cell's own paddings,
                // then non-empty row paddings, then non-empty table paddings, then the fixed 10.8
                // when both row and table paddings are default; otherwise it stays zero.
                float padding = 0f;
                if (!cell.CellFormat.SamePaddingsAsTable)
                    padding = cell.CellFormat.Paddings.PaddingWidth;
                else if (!rowPaddings.IsEmpty)
                    padding = rowPaddings.PaddingWidth;
                else if (!table.TableFormat.Paddings.IsEmpty)
                    padding = table.TableFormat.Paddings.PaddingWidth;
                else if (rowPaddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                    padding = 10.8f;
                // Spacing counts on both sides of the cell, so a spacing of 2 adds 4 to the
                // padding.
                padding += cellSpacing * 2f;

                // Grid-before entries are made only once per row, ahead of the first cell, and
                // also when only a grid-before width is present with a count of zero.
                if (cellIndex == 0 && (row.RowFormat.GridBeforeWidth.ccn() || row.RowFormat.GridBefore > 0))
                {
                    CellBuilder gridBefore = new CellBuilder(gridRow);
                    gridBefore.sjt((int)column);
                    gridBefore.sjx(row.RowFormat.GridBefore);
                    // A point width type also passes the width value through cco; a positive count
                    // with no width is given the Point type.
                    if (row.RowFormat.GridBeforeWidth.ccn())
                    {
                        gridBefore.sjv(row.RowFormat.GridBeforeWidth.ccm());
                        if (row.RowFormat.GridBeforeWidth.ccm() == FtsWidth.Point)
                            gridBefore.sjt(row.RowFormat.GridBeforeWidth.cco());
                    }
                    else if (row.RowFormat.GridBefore > 0)
                    {
                        gridBefore.sjv(FtsWidth.Point);
                    }
                    // The leading placeholder is added with -1 as its third argument, while its
                    // continuations pass the placeholder's column; with GridBefore 2 the entries
                    // sit at columns 0 and 1 and the cell starts at column 2.
                    gridRow.sig((int)column, gridBefore, -1);
                    int gridBeforeStart = column;
                    column++;
                    for (int i = 1; i < row.RowFormat.GridBefore; i++)
                    {
                        CellBuilder continued = new CellBuilder(gridRow);
                        continued.sjv(CellMerge.Continue);
                        continued.sjt((int)column);
                        gridRow.sig((int)column, continued, gridBeforeStart);
                        column++;
                    }
                }

                CellBuilder cellBuilder = new CellBuilder(gridRow);
                // Percentage widths scale a basis: with clientWidth 400 and Scaling 25 the width
                // is 400 * 25 / 100 = 100. The basis switches to table.cbt() when the table's
                // preferred width is itself a percentage, and the result is written back to
                // cell.LayoutWidth.
                if (cell.WidthType == FtsWidth.Percentage)
                {
                    float basis = clientWidth;
                    if (table.PreferredTableWidth.ccm() == FtsWidth.Percentage)
                        basis = table.cbt();
                    cellBuilder.sjt(basis * cell.Scaling / 100f);
                    cell.LayoutWidth = cellBuilder.sjs();
                }
                else if (cell.WidthType == FtsWidth.None || cell.WidthType == FtsWidth.Auto)
                {
                    // Auto or unset widths take the spanned column width only under fixed layout;
                    // under other layouts they start at zero and rely on the measured content
                    // widths below.
                    if (table.TableFormat.LayoutType == LayoutType.Fixed)
                        cellBuilder.sjt(GetSpannedColumnWidth(table, row.apu(), cell.GetCellIndex()));
                    else
                        cellBuilder.sjt(0f);
                }
                else
                {
                    cellBuilder.sjt(cell.LayoutWidth);
                }

                cellBuilder.sjv(cellBuilder.sjs());
                cellBuilder.sjv(cell.CellFormat.HorizontalMerge);
                cellBuilder.sjx(cell.CellFormat.VerticalMerge);
                // Both the possibly merged span and the cell's own GridSpan are handed to the
                // builder, since they differ when the cell is merged with following siblings.
                cellBuilder.sjx(gridSpan);
                cellBuilder.sjv((int)cell.GridSpan);
                cellBuilder.sjv(cell.WidthType);
                cellBuilder.skb(padding);
                cellBuilder.skh(cellSpacing);
                cellBuilder.sjt(cell.Tables.Count > 0);
                cellBuilder.sjt((int)column);
                // A scale factor is passed only when it differs from 100 percent or the width is a
                // percentage, so 50 becomes 0.5.
                if (cell.Scaling != 100f || cell.WidthType == FtsWidth.Percentage)
                    cellBuilder.skp(cell.Scaling / 100f);

                TextDirection textDirection = cell.CellFormat.TextDirection;
                // Text widths of paragraphs feed the line and paragraph totals only for the two
                // top-to-bottom directions; for other directions those totals fall back to the
                // first widget's width.
                bool measureText = textDirection == TextDirection.TopToBottom || textDirection == TextDirection.TopToBottomRotated;

                if (cell.Items.Count > 0)
                {
                    // These accumulators live outside the item loop, so an item that sets nothing
                    // keeps the values of the item before it when the builder is updated.
                    float width = 0f;
                    float maxLineWidth = 0f;
                    float maxUnbrokenWidth = 0f;
                    float maxTextWidth = 0f;
                    foreach (BodyRegion item in cell.Items)
                    {
                        if (item is Paragraph)
                        {
                            Paragraph paragraph = item as Paragraph;
                            if (paragraph.Items.Count > 0)
                            {
                                TextRange textRange = paragraph.rqv();
                                if (textRange != null)
                                {
                                    // Width comes from the paragraph's first element: a text range
                                    // (measured only for vertical text), an inline picture,
                                    // floating object or shape that does not sit in front of or
                                    // behind text, or any other DocumentElement.
                                    if (measureText)
                                        width = ((DocumentElement)textRange).__nd4735e3a265e16eee03f5971(ctm()).Width;
                                }
                                else if (paragraph.WidgetCollection[0] is DocPicture)
                                {
                                    DocPicture picture = paragraph.WidgetCollection[0] as DocPicture;
                                    if (picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                        && picture.TextWrappingStyle != TextWrappingStyle.Behind)
                                        width = ctm().lhn(picture).Width;
                                }
                                else if (paragraph.WidgetCollection[0] is FloatingObjectWrapper)
                                {
                                    FloatingObjectWrapper wrapper = paragraph.WidgetCollection[0] as FloatingObjectWrapper;
                                    // A wrapper is measured through lmi when lmi is present and
                                    // wraps with text, otherwise through lmk under the same
                                    // wrapping test.
                                    if (wrapper.lmi() != null
                                        && wrapper.lmi().TextWrappingStyle != TextWrappingStyle.InFrontOfText
                                        && wrapper.lmi().TextWrappingStyle != TextWrappingStyle.Behind)
                                    {
                                        width = ctm().lhn(wrapper.lmi()).Width;
                                    }
                                    else if (wrapper.lmk() != null
                                        && wrapper.lmk().WrapType != TextWrappingStyle.Behind
                                        && wrapper.lmk().WrapType != TextWrappingStyle.InFrontOfText)
                                    {
                                        width = ctm().lhe(wrapper.lmk() as ShapeObject).Width;
                                    }
                                }
                                else if (paragraph.WidgetCollection[0] is ShapeObject)
                                {
                                    ShapeObject shape = paragraph.WidgetCollection[0] as ShapeObject;
                                    if (shape.WrapType != TextWrappingStyle.Behind
                                        && shape.WrapType != TextWrappingStyle.InFrontOfText)
                                        width = ctm().lhe(shape).Width;
                                }
                                else if (paragraph.WidgetCollection[0] is DocumentElement)
                                {
                                    width = (paragraph.WidgetCollection[0] as DocumentElement).__nd4735e3a265e16eee03f5971(ctm()).Width;
                                }

                                float paragraphWidth = 0f;
                                float lineExtent = 0f;
                                // The paragraph is split into lines by rql through ctm(); each
                                // line's text ranges are summed, and the widest single text range
                                // is tracked for every direction.
                                List<List<DocumentObject>> lines = paragraph.rql(ctm(), out lineExtent);
                                foreach (List<DocumentObject> line in lines)
                                {
                                    float lineWidth = 0f;
                                    foreach (DocumentObject child in line)
                                    {
                                        if (child is TextRange)
                                        {
                                            lineWidth += (child as DocumentElement).__nd4735e3a265e16eee03f5971(ctm()).Width;
                                            maxTextWidth = Math.Max(maxTextWidth, ctm().lhe(child as TextRange, WelriTec.Collections.ColumnCollection.ZString0).Width);
                                        }
                                        else if (child is DocPicture)
                                        {
                                            lineWidth = ctm().lhn(child as DocPicture).Width;
                                        }
                                        else if (child is TextBox)
                                        {
                                            lineWidth = (child as TextBox).Format.Width;
                                        }
                                        else if (child is ShapeObject)
                                        {
                                            lineWidth = ctm().lhe(child as ShapeObject).Width;
                                        }
                                    }
                                    // Only vertical text adds lines up: two lines of 30 and 40
                                    // give a paragraph width of 70 and a widest line of 40.
                                    if (measureText)
                                    {
                                        maxLineWidth = Math.Max(maxLineWidth, lineWidth);
                                        paragraphWidth += lineWidth;
                                    }
                                }
                                if (lines != null && lines.Count > 0)
                                {
                                    lines.Clear();
                                    lines = null;
                                }
                                // When nothing was summed, the first element's width stands in for
                                // both the paragraph width and the widest line.
                                if (paragraphWidth == 0f)
                                    paragraphWidth = width;
                                if (maxLineWidth == 0f)
                                    maxLineWidth = width;
                                maxUnbrokenWidth = Math.Max(maxUnbrokenWidth, paragraphWidth);
                            }
                        }
                        else if (item is Table)
                        {
                            Table nestedTable = item as Table;
                            // A nested table is prepared with cbr and forced to the outer table's
                            // layout type before its width is calculated.
                            nestedTable.cbr();
                            if (nestedTable.TableFormat.LayoutType != table.TableFormat.LayoutType)
                                nestedTable.TableFormat.LayoutType = table.TableFormat.LayoutType;

                            float mergedWidth = cell.LayoutWidth;
                            // A merge-starting cell measures its nested table against the summed
                            // widths of its Continue siblings, for example 100 + 50 + 50 = 200; a
                            // total of zero falls back to clientWidth.
                            if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
                            {
                                TableCell nextCell = cell.NextSibling as TableCell;
                                while (nextCell != null && nextCell.CellFormat.HorizontalMerge == CellMerge.Continue)
                                {
                                    mergedWidth += nextCell.LayoutWidth;
                                    nextCell = nextCell.NextSibling as TableCell;
                                }
                            }
                            float nestedWidth = GetCalculatedTableWidth(nestedTable, mergedWidth > 0f ? mergedWidth : clientWidth);
                            width = Math.Max(width, nestedWidth);
                            maxLineWidth = Math.Max(maxLineWidth, nestedWidth);
                            maxUnbrokenWidth = Math.Max(maxUnbrokenWidth, nestedWidth);
                        }

                        // The builder's figures only grow across items because each is the maximum
                        // of its current value and the new one. Width is rounded to two places
                        // plus padding, for example 57.456 with padding 14.8 gives 72.26. The
                        // widest line is rounded to a whole number before padding, and the other
                        // two figures take no padding.
                        cellBuilder.sjx(Math.Max(cellBuilder.sjw(), (float)Math.Round((double)width, 2) + padding));
                        cellBuilder.skg(Math.Max(cellBuilder.skf(), (float)Math.Round((double)maxLineWidth) + padding));
                        cellBuilder.skf(Math.Max(cellBuilder.skm(), (float)Math.Round((double)maxUnbrokenWidth, 2)));
                        cellBuilder.skn(Math.Max(cellBuilder.skp(), (float)Math.Round((double)maxTextWidth, 2)));
                    }
                }

                // A builder covering more than one grid column is given CellMerge.Start after its
                // own merge value was passed.
                if (gridSpan > 1)
                    cellBuilder.sjv(CellMerge.Start);
                gridRow.sig((int)column, cellBuilder);
                int cellStart = column;
                column++;
                // Each extra spanned column gets a Continue entry pointing back to cellStart; a
                // span of 3 starting at column 2 fills columns 2, 3 and 4 and leaves the counter
                // at 5.
                for (int span = 1; span < gridSpan; span++)
                {
                    CellBuilder continued = new CellBuilder(gridRow);
                    continued.sjv(CellMerge.Continue);
                    continued.sjt((int)column);
                    gridRow.sig((int)column, continued, cellStart);
                    // For merged cells the continuation copies the vertical merge, horizontal
                    // merge and span of the row cell found at the current column index.
                    if (mergedWithNext)
                    {
                        continued.sjv(false);
                        continued.sjx(row.Cells[column].CellFormat.VerticalMerge);
                        continued.sjv(row.Cells[column].CellFormat.HorizontalMerge);
                        continued.sjv((int)row.Cells[column].GridSpan);
                    }
                    column++;
                }

                // Grid-after entries follow the row's last cell only, mirroring the grid-before
                // handling with -1 for the leading placeholder.
                if (cellIndex + 1 == cellCount && (row.RowFormat.GridAfterWidth.ccn() || row.RowFormat.GridAfter > 0))
                {
                    CellBuilder gridAfter = new CellBuilder(gridRow);
                    gridAfter.sjx(row.RowFormat.GridAfter);
                    gridAfter.sjt((int)column);
                    if (row.RowFormat.GridAfterWidth.ccn())
                    {
                        gridAfter.sjv(row.RowFormat.GridAfterWidth.ccm());
                        if (row.RowFormat.GridAfterWidth.ccm() == FtsWidth.Point)
                            gridAfter.sjt(row.RowFormat.GridAfterWidth.cco());
                    }
                    else if (row.RowFormat.GridAfter > 0)
                    {
                        gridAfter.sjv(FtsWidth.Point);
                    }
                    gridRow.sig((int)column, gridAfter, -1);
                    int gridAfterStart = column;
                    column++;
                    for (int i = 1; i < row.RowFormat.GridAfter; i++)
                    {
                        CellBuilder continued = new CellBuilder(gridRow);
                        continued.sjv(CellMerge.Continue);
                        continued.sjt((int)column);
                        gridRow.sig((int)column, continued, gridAfterStart);
                        column++;
                    }
                }
            }

            // Rows for which sid() returns zero or less are not passed to the scope.
            if (gridRow.sid() > 0)
                scope.sgq(rowIndex, gridRow);
        }
    }
}
