/*
 * Walks every row of a table and turns its cells into a per-row map of grid columns, recording for
 * each cell the widths its content needs. For each row a CellMap is built over the shared
 * CellGrid. Entries are added in left-to-right order: the leading skipped grid columns, each real
 * cell, the placeholder columns covered by a cell's span, then the trailing skipped columns. A
 * running grid index gives each entry its column. Paragraph content is measured through
 * FormatHelper by its widest line, segment and word, and nested tables by calculating their own
 * width. The finished map is stored in the grid under the row's index only when it holds at least
 * one entry.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Builds the column map of every row of the table and measures the width requirements of its cells.
    /// </summary>
    /// <param name="table"></param>
    /// <param name="cellGrid"></param>
    /// <param name="availableWidth"></param>
    private void MeasureTable(WelriTec.Table table, CellGrid cellGrid, float availableWidth)
    {
        // Both arguments are required; a null table or grid is rejected with
        // NullReferenceException before any row is read.
        if (table == null)
            throw new NullReferenceException();
        if (cellGrid == null)
            throw new NullReferenceException();
        int end = table.Rows.Count;
        for (int rowIndex = 0; rowIndex < end; rowIndex++)
        {
            // A fresh map is created for each row and bound to the shared grid; it is handed to
            // the grid only after the whole row has been placed.
            CellMap columnPosition = new CellMap(cellGrid);
            WelriTec.TableRow row = table.Rows[rowIndex];
            // The counts of grid columns skipped before and after the row's cells are recorded on
            // the map only when positive; otherwise they are left unset.
            if (row.RowFormat.GridBefore > 0)
                columnPosition.TopPadding = new Nullable<int>(row.RowFormat.GridBefore);
            if (row.RowFormat.GridAfter > 0)
                columnPosition.BottomPadding = new Nullable<int>(row.RowFormat.GridAfter);
            WelriTec.Formatting.Paddings rowPaddings = row.RowFormat.Paddings;
            // Running grid column index for this row; every entry added to the map, whether a
            // skipped column, a real cell or a spanned placeholder, takes the current value and
            // then advances it by one.
            short simpleCellIndex = 0;
            // Row spacing overrides the table's unless it is the -1 marker, and negative results
            // are clamped to zero. Example: table 2 with row -1 gives 2; row -3 gives 0.
            float cellSpacing = table.TableFormat.CellSpacingEx;
            if (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f)
                cellSpacing = row.RowFormat.CellSpacingEx;
            cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;
            // Holds the last cell that opened a horizontal merge whose next cell has a different
            // width type; following Continue cells whose width type differs from it are skipped
            // entirely and get no entry of their own.
            WelriTec.TableCell mergeStartCell = null;
            int cellsCount = row.Cells.Count;
            for (int cellIndx = 0; cellIndx < cellsCount; cellIndx++)
            {
                WelriTec.TableCell cell = row.Cells[cellIndx];
                bool cellHMerged = false;
                // Number of grid columns this cell covers; replaced below by GetMergedCellSpan
                // when the cell opens a merge with a differently typed neighbour.
                int gridNumber = cell.GridSpanEx;

                if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue && mergeStartCell != null
                    && cell.WidthType != mergeStartCell.WidthType)
                    continue;

                // An unmerged or merge-start cell whose next sibling continues the merge with
                // another width type becomes the merge start; cellHMerged then lets the
                // placeholder loop below copy details from the real Continue cells.
                if ((cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.None
                    || cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
                    && cell.NextSibling is WelriTec.TableCell
                    && (cell.NextSibling as WelriTec.TableCell).CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
                    && (cell.NextSibling as WelriTec.TableCell).WidthType != cell.WidthType)
                {
                    mergeStartCell = cell;
                    cellHMerged = true;
                    gridNumber = GetMergedCellSpan(row, cellIndx);
                }

                // Horizontal padding comes from the first source that applies: the cell's own
                // paddings, then the row's, then the table's, then the fixed 10.8 when both row
                // and table report default paddings; otherwise 0. Twice the spacing is then added.
                // Example: table paddings 10 and spacing 1.5 give 13.
                float paddingWidth = 0f;
                if (!cell.CellFormat.SamePaddingsAsTable)
                    paddingWidth = cell.CellFormat.Paddings.PaddingWidth;
                else if (!rowPaddings.IsEmpty)
                    paddingWidth = rowPaddings.PaddingWidth;
                else if (!table.TableFormat.Paddings.IsEmpty)
                    paddingWidth = table.TableFormat.Paddings.PaddingWidth;
                else if (rowPaddings.IsDefault && table.TableFormat.Paddings.IsDefault)
                    paddingWidth = 10.8f;
                paddingWidth += cellSpacing * 2f;

                // Cells skipped at the start of the row.
                if (cellIndx == 0
                    && ((row.RowFormat.GridBeforeWidth.HasWidth() && row.RowFormat.GridBeforeWidth.GetWidthType() == WidthType2.Point)
                        || row.RowFormat.GridBefore > 0))
                {
                    // Before the first cell only, one entry with no parent (-1) stands for the
                    // leading skipped columns. It spans GridBefore columns, or 1 when only a point
                    // width is given, and gets a width only when that width is in points.
                    CellFormatBuilder gridBeforeCell = new CellFormatBuilder(columnPosition);
                    gridBeforeCell.GridIndex = simpleCellIndex;
                    gridBeforeCell.Span = row.RowFormat.GridBefore > 0 ? row.RowFormat.GridBefore : 1;
                    if (row.RowFormat.GridBeforeWidth.HasWidth())
                    {
                        gridBeforeCell.WidthType = row.RowFormat.GridBeforeWidth.GetWidthType();
                        WidthType2 gridBeforeType = row.RowFormat.GridBeforeWidth.GetWidthType();
                        if (gridBeforeType == WidthType2.Point)
                            gridBeforeCell.Width = row.RowFormat.GridBeforeWidth.GetValue();
                    }
                    else if (row.RowFormat.GridBefore > 0)
                    {
                        gridBeforeCell.WidthType = WidthType2.Point;
                    }
                    columnPosition.AddCellWithWidth(simpleCellIndex, gridBeforeCell, -1);
                    int gridBeforeIndex = simpleCellIndex;
                    simpleCellIndex++;
                    // The remaining skipped columns become Continue placeholders linked back to
                    // the first skipped entry. Example: GridBefore 3 starting at index 0 adds
                    // entries 0, 1 and 2, with 1 and 2 pointing at 0.
                    for (int i = 1; i < row.RowFormat.GridBefore; i++)
                    {
                        CellFormatBuilder mergedCell = new CellFormatBuilder(columnPosition);
                        mergedCell.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                        mergedCell.GridIndex = simpleCellIndex;
                        columnPosition.AddCellWithWidth(simpleCellIndex, mergedCell, gridBeforeIndex);
                        simpleCellIndex++;
                    }
                }

                // Percentage widths are resolved against the table's layout width when the table's
                // preferred width is also a percentage and that layout width is positive;
                // otherwise they use availableWidth. The result is written back to
                // cell.LayoutWidth. Example: 600 available and Scaling 25 give 150.
                CellFormatBuilder cellLayout = new CellFormatBuilder(columnPosition);
                if (cell.WidthType == WidthType2.Percentage)
                {
                    float cellAvailableWidth = availableWidth;
                    if (table.PreferredTableWidth.GetWidthType() == WidthType2.Percentage)
                    {
                        cellAvailableWidth = table.GetLayoutWidth();
                        cellAvailableWidth = cellAvailableWidth > 0f ? cellAvailableWidth : availableWidth;
                    }
                    cellLayout.Width = cellAvailableWidth * cell.Scaling / 100f;
                    cell.LayoutWidth = cellLayout.Width;
                }
                else if (cell.WidthType == WidthType2.None || cell.WidthType == WidthType2.Auto)
                {
                    // Auto or unset widths come from GetMergedCellWidth only when the table grid
                    // has more columns than the table's column count; otherwise the width is 0,
                    // which the list-indent step below tests for.
                    if (table.TableGrid.Count > ((PositionedObject)table).GetColumnCount())
                    {
                        int tableRowIndex = row.GetRowIndex();
                        int cellIndex = cell.GetCellIndex();
                        cellLayout.Width = GetMergedCellWidth(table, tableRowIndex, cellIndex);
                    }
                    else
                    {
                        cellLayout.Width = 0f;
                    }
                }
                else
                {
                    // Any other width type reuses the cell's existing layout width.
                    cellLayout.Width = cell.LayoutWidth;
                }

                // OriginalWidth keeps the width chosen above. Span is the possibly merged column
                // count, while GridSpan keeps the cell's own grid span.
                cellLayout.OriginalWidth = cellLayout.Width;
                cellLayout.HorizontalMerge = cell.CellFormat.HorizontalMerge;
                cellLayout.VerticalMerge = cell.CellFormat.VerticalMerge;
                cellLayout.Span = gridNumber;
                cellLayout.GridSpan = cell.GridSpanEx;
                cellLayout.WidthType = cell.WidthType;
                cellLayout.PaddingWidth = paddingWidth;
                cellLayout.CellSpacing = cellSpacing;
                cellLayout.HasNestedTable = cell.Tables.Count > 0;
                cellLayout.GridIndex = simpleCellIndex;
                // Scale is set only when scaling differs from 100 or the width is a percentage;
                // Scaling 50 gives 0.5.
                if (cell.Scaling != 100f || cell.WidthType == WidthType2.Percentage)
                    cellLayout.Scale = cell.Scaling / 100f;

                WelriTec.Documents.TextDirection textDirection = cell.CellFormat.TextDirection;
                // Text runs add to line widths only for these two directions. For other directions
                // the line and segment totals stay zero and fall back to itemWidth, while
                // pictures, shapes, nested tables and word widths are still measured.
                bool horizontalText = textDirection == WelriTec.Documents.TextDirection.TopToBottom
                    || textDirection == WelriTec.Documents.TextDirection.TopToBottomRotated;
                // Each content item yields four candidate widths: itemWidth, maxLineWidth,
                // maxSegmentWidth (widest stretch between line breaks) and maxWordWidth. Each is
                // folded into the cell layout's running maximums below.
                for (int item = 0; item < cell.Items.Count; item++)
                {
                    float itemWidth = 0f;
                    float maxLineWidth = 0f;
                    float maxSegmentWidth = 0f;
                    float maxWordWidth = 0f;
                    WelriTec.BodyRegion doc = cell.Items[item];
                    if (doc is WelriTec.Documents.Paragraph)
                    {
                        WelriTec.Documents.Paragraph para = doc as WelriTec.Documents.Paragraph;
                        if (para.Items.Count > 0)
                        {
                            // A paragraph made of one text run is measured as a whole. Otherwise
                            // the first widget decides, and pictures or shapes placed in front of
                            // or behind text contribute no width.
                            WelriTec.Fields.TextRange singleRange = para.GetSingleTextRange(true);
                            if (singleRange != null)
                            {
                                if (horizontalText)
                                    itemWidth = ((LayoutElement)singleRange).Measure(this.FormatHelper).Width;
                            }
                            else if (para.WidgetCollection[0] is WelriTec.Fields.DocPicture)
                            {
                                WelriTec.Fields.DocPicture picture = para.WidgetCollection[0] as WelriTec.Fields.DocPicture;
                                if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                    && picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                                    itemWidth = this.FormatHelper.GetImageSize(picture).Width;
                            }
                            else if (para.WidgetCollection[0] is ShapeWrapper)
                            {
                                // A wrapper may carry a picture or a shape. The picture is
                                // measured first; the shape is measured only when the picture is
                                // absent or sits in front of or behind text.
                                ShapeWrapper wrapper = para.WidgetCollection[0] as ShapeWrapper;
                                if (wrapper.GetPicture() != null
                                    && wrapper.GetPicture().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                                    && wrapper.GetPicture().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
                                {
                                    itemWidth = this.FormatHelper.GetImageSize(wrapper.GetPicture()).Width;
                                }
                                else if (wrapper.GetShape() != null
                                    && wrapper.GetShape().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                                    && wrapper.GetShape().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                                {
                                    itemWidth = this.FormatHelper.GetShapeSize(wrapper.GetShape() as WelriTec.Fields.ShapeObject).Width;
                                }
                            }
                            else if (para.WidgetCollection[0] is WelriTec.Fields.ShapeObject)
                            {
                                WelriTec.Fields.ShapeObject shape = para.WidgetCollection[0] as WelriTec.Fields.ShapeObject;
                                if (shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                                    && shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                                    itemWidth = this.FormatHelper.GetShapeSize(shape).Width;
                            }
                            else if (para.WidgetCollection[0] is LayoutElement)
                            {
                                itemWidth = (para.WidgetCollection[0] as LayoutElement).Measure(this.FormatHelper).Width;
                            }

                            float totalWidth = 0f;
                            float lineMaxWidth = 0f;
                            // The paragraph's content comes back as a list of lines, each a list
                            // of document objects, which the loop below measures one by one.
                            List<List<WelriTec.DocumentObject>> docLines = para.GetAllTextAndImages(this.FormatHelper, out lineMaxWidth);

                            foreach (List<WelriTec.DocumentObject> row1 in docLines)
                            {
                                // Text runs add to the line width and feed the widest-word
                                // measure. Pictures, text boxes and shapes set the line width to
                                // their own width. A line break records totalWidth into
                                // maxSegmentWidth and restarts both counters.
                                float rowWidth = 0f;
                                foreach (WelriTec.DocumentObject cell1 in row1)
                                {
                                    if (cell1 is WelriTec.Fields.TextRange)
                                    {
                                        rowWidth += (cell1 as LayoutElement).Measure(this.FormatHelper).Width;
                                        maxWordWidth = Math.Max(maxWordWidth, this.FormatHelper.GetStringSize(cell1 as WelriTec.Fields.TextRange, "").Width);
                                    }
                                    else if (cell1 is WelriTec.Fields.DocPicture)
                                    {
                                        rowWidth = this.FormatHelper.GetImageSize((cell1 as WelriTec.Fields.DocPicture)).Width;
                                    }
                                    else if (cell1 is WelriTec.Fields.TextBox)
                                    {
                                        rowWidth = ((WelriTec.Fields.TextBox)cell1).Format.Width;
                                    }
                                    else if (cell1 is WelriTec.Fields.ShapeObject)
                                    {
                                        rowWidth = this.FormatHelper.GetShapeSize((cell1 as WelriTec.Fields.ShapeObject)).Width;
                                    }
                                    else if (cell1 is WelriTec.Break
                                        && (cell1 as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
                                    {
                                        maxSegmentWidth = Math.Max(maxSegmentWidth, totalWidth);
                                        totalWidth = 0f;
                                        rowWidth = 0f;
                                    }
                                }

                                // For the two listed directions each line updates the widest line
                                // and is added to the running segment total, so lines with no
                                // break between them accumulate. Example: lines of 40 and 60 give
                                // maxLineWidth 60 and totalWidth 100.
                                if (horizontalText)
                                {
                                    maxLineWidth = Math.Max(maxLineWidth, rowWidth);
                                    totalWidth += rowWidth;
                                }
                            }
                            if (docLines != null && docLines.Count > 0)
                            {
                                docLines.Clear();
                            }

                            // When nothing accumulated, the single-item width stands in for the
                            // totals. The last open segment is then compared with earlier ones.
                            // Example: itemWidth 80 with no measured lines sets all three to 80.
                            totalWidth = totalWidth == 0f ? itemWidth : totalWidth;
                            maxLineWidth = maxLineWidth == 0f ? itemWidth : maxLineWidth;
                            maxSegmentWidth = Math.Max(maxSegmentWidth, totalWidth);
                        }
                    }
                    else if (doc is WelriTec.Table)
                    {
                        WelriTec.Table nestedTable = doc as WelriTec.Table;
                        // The nested table is given this table's layout type before it is
                        // measured.
                        nestedTable.UpdateTableLayoutWidth();
                        if (nestedTable.TableFormat.LayoutType != table.TableFormat.LayoutType)
                            nestedTable.TableFormat.LayoutType = table.TableFormat.LayoutType;
                        // Room for the nested table is the cell's layout width plus that of each
                        // Continue cell after a merge start. If the sum is not positive or the
                        // grid span is not exactly 1, availableWidth is used. Example: 100 plus
                        // two continues of 50 gives 200.
                        float nestedAvailableWidth = cell.LayoutWidth;
                        if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
                        {
                            WelriTec.TableCell nextCell = cell.NextSibling as WelriTec.TableCell;
                            while (nextCell != null && nextCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                            {
                                nestedAvailableWidth += nextCell.LayoutWidth;
                                nextCell = nextCell.NextSibling as WelriTec.TableCell;
                            }
                        }
                        if (!(nestedAvailableWidth > 0f) || cell.GridSpanEx != 1)
                            nestedAvailableWidth = availableWidth;
                        // The nested table's calculated width raises all three candidates, so none
                        // of the cell's width measures falls below it.
                        float nestedWidth = CalculateTableWidth(nestedTable, nestedAvailableWidth);
                        itemWidth = Math.Max(itemWidth, nestedWidth);
                        maxLineWidth = Math.Max(maxLineWidth, nestedWidth);
                        maxSegmentWidth = Math.Max(maxSegmentWidth, nestedWidth);
                    }

                    // Each candidate is rounded to two decimals and the owner format's horizontal
                    // margins are added. Padding is added to the full and line widths but not to
                    // the segment width. Example: itemWidth 80.456, padding 13 and margins 0 give
                    // a MaxWidth of at least 93.46.
                    cellLayout.MaxWidth = Math.Max(cellLayout.MaxWidth, (float)Math.Round(itemWidth, 2) + paddingWidth
                        + (float)((DocumentElement2)doc).GetOwnerFormat().GetMargins().GetHorizontal());
                    cellLayout.MaxLineWidth = Math.Max(cellLayout.MaxLineWidth, (float)Math.Round(maxLineWidth, 2) + paddingWidth
                        + (float)((DocumentElement2)doc).GetOwnerFormat().GetMargins().GetHorizontal());
                    cellLayout.MaxSegmentWidth = Math.Max(cellLayout.MaxSegmentWidth, (float)Math.Round(maxSegmentWidth, 2)
                        + (float)((DocumentElement2)doc).GetOwnerFormat().GetMargins().GetHorizontal());

                    // In auto-fit tables, a list paragraph in a cell whose width is 0 also counts
                    // its list level's left indent, which takes the place of the owner margins in
                    // these two candidates. With no current list level the indent is 0.
                    if (table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit
                        && doc is WelriTec.Documents.Paragraph
                        && (doc as WelriTec.Documents.Paragraph).IsList
                        && (doc as WelriTec.Documents.Paragraph).ListFormat != null
                        && cellLayout.Width == 0f)
                    {
                        WelriTec.Documents.Paragraph listPara = doc as WelriTec.Documents.Paragraph;
                        float listIndent = listPara.ListFormat.CurrentListLevel != null
                            ? listPara.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent
                            : 0f;
                        cellLayout.MaxLineWidth = Math.Max(cellLayout.MaxLineWidth, (float)Math.Round(maxLineWidth, 2) + paddingWidth + listIndent);
                        cellLayout.MaxSegmentWidth = Math.Max(cellLayout.MaxSegmentWidth, (float)Math.Round(maxSegmentWidth, 2) + listIndent);
                    }
                    // The widest word is kept without padding or margins.
                    cellLayout.MaxWordWidth = Math.Max(cellLayout.MaxWordWidth, (float)Math.Round(maxWordWidth, 2));
                }

                // A cell spanning several columns is marked as a merge start whatever its own
                // format says. Each further column gets a Continue placeholder linked to the
                // cell's index.
                if (gridNumber > 1)
                    cellLayout.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
                columnPosition.SetCell(simpleCellIndex, cellLayout);
                int cellPosition = simpleCellIndex;
                simpleCellIndex++;
                for (int span = 1; span < gridNumber; span++)
                {
                    CellFormatBuilder spannedCell = new CellFormatBuilder(columnPosition);
                    spannedCell.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                    spannedCell.GridIndex = simpleCellIndex;
                    columnPosition.AddCellWithWidth(simpleCellIndex, spannedCell, cellPosition);
                    // In a merged span, a placeholder takes its merge flags and grid span from the
                    // row cell at the same index when that cell continues the merge. The bounds
                    // check keeps this lookup inside the row's cells.
                    if (cellHMerged && simpleCellIndex < row.Cells.Count
                        && row.Cells[simpleCellIndex].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
                    {
                        spannedCell.IsPlaceholder = false;
                        spannedCell.VerticalMerge = row.Cells[simpleCellIndex].CellFormat.VerticalMerge;
                        spannedCell.HorizontalMerge = row.Cells[simpleCellIndex].CellFormat.HorizontalMerge;
                        spannedCell.GridSpan = row.Cells[simpleCellIndex].GridSpanEx;
                    }
                    simpleCellIndex++;
                }

                // Cells skipped at the end of the row.
                if (cellIndx + 1 == cellsCount
                    && ((row.RowFormat.GridAfterWidth.HasWidth() && row.RowFormat.GridAfterWidth.GetWidthType() == WidthType2.Point)
                        || row.RowFormat.GridAfter > 0))
                {
                    // After the last cell, the trailing skipped columns are added the same way as
                    // the leading ones. One unparented entry spans GridAfter columns, or 1 for a
                    // point width alone, and Continue placeholders linked to it follow.
                    CellFormatBuilder gridAfterCell = new CellFormatBuilder(columnPosition);
                    gridAfterCell.Span = row.RowFormat.GridAfter > 0 ? row.RowFormat.GridAfter : 1;
                    gridAfterCell.GridIndex = simpleCellIndex;
                    if (row.RowFormat.GridAfterWidth.HasWidth())
                    {
                        gridAfterCell.WidthType = row.RowFormat.GridAfterWidth.GetWidthType();
                        WidthType2 gridAfterType = row.RowFormat.GridAfterWidth.GetWidthType();
                        if (gridAfterType == WidthType2.Point)
                            gridAfterCell.Width = row.RowFormat.GridAfterWidth.GetValue();
                    }
                    else if (row.RowFormat.GridAfter > 0)
                    {
                        gridAfterCell.WidthType = WidthType2.Point;
                    }
                    columnPosition.AddCellWithWidth(simpleCellIndex, gridAfterCell, -1);
                    int gridAfterIndex = simpleCellIndex;
                    simpleCellIndex++;
                    for (int i = 1; i < row.RowFormat.GridAfter; i++)
                    {
                        CellFormatBuilder mergedCell = new CellFormatBuilder(columnPosition);
                        mergedCell.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                        mergedCell.GridIndex = simpleCellIndex;
                        columnPosition.AddCellWithWidth(simpleCellIndex, mergedCell, gridAfterIndex);
                        simpleCellIndex++;
                    }
                }
            }
            // A row that produced no entries is not added to the grid.
            if (columnPosition.Count > 0)
                cellGrid.AddRow(rowIndex, columnPosition);
        }
    }
}
