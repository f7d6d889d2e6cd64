/*
 * Turns an imported HTML table into the document model's merged-cell layout and then assigns cell
 * widths. NormalizeTable is the entry point. It pops this table's width lists and adds
 * vertical-merge continuation cells, using row spans taken from pendingSpans. It then resolves
 * column widths, sets each cell's width and scales nested tables to their host cell. Finally it
 * spreads leftover width over a row, pads rows to the grid and stretches a caption row across
 * every column. The shared fields ColumnWidths, nestedWidths, pendingSpans and mergedColumns carry
 * state between these steps.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    #region class TableLayoutState

    internal partial class TableLayoutState
    {
        #region internal methods ...

        /// <summary>
        /// Preconditions: the dictionary on top of widthStack must have a key for every row index,
        /// because the dictionary indexer throws on a missing key. pendingSpans must also hold one
        /// span for each vertical-merge start cell, in row-major order. Each call pops exactly one
        /// entry from widthStack.
        /// </summary>
        internal void NormalizeTable(Table table, Stack<Dictionary<int, ArrayList>> widthStack)
        {
            int rowIndex;
            int cellIndex, cellCount;
            TableCell cell;
            int columnIndex, targetRow, columnSpan, spanRow, rowSpan, spanColumn, htmlColumn;
            TableCell mergedCell;
            int insertIndex, row, rowCount, column, columnCount;
            TableCell current;
            int gridIndex, gridCount;
            TableCell gridCell;
            TableRow captionRow;
            TableCell firstCell;
            int widthIndex;
            float width;
            TableCell addedCell;

            nestedWidths = widthStack.Pop();
            rowIndex = 0;
            foreach (TableRow tableRow in table.Rows)
            {
                // ColumnWidths is switched to this row's own list, so the padding added further
                // down grows only that row's list.
                ColumnWidths = nestedWidths[rowIndex];
                for (cellIndex = 0, cellCount = tableRow.Cells.Count; cellIndex < cellCount; cellIndex++)
                {
                    cell = tableRow.Cells[cellIndex];
                    // Clones inserted into later rows are marked Continue, so they are skipped
                    // here when the loop reaches their row.
                    if (cell.CellFormat.VerticalMerge != CellMerge.Start)
                    {
                        continue;
                    }
                    columnIndex = cell.GetCellIndex();
                    //
                    // Start from the next row.
                    //
                    targetRow = cell.OwnerRow.GetRowIndex() + 1;
                    // One dequeue per start cell, in the order the cells are met, which is why the
                    // queue order must match row-major order.
                    rowSpan = pendingSpans.Dequeue();
                    columnSpan = cell.axr;
                    // Example: a start cell with rowSpan 3 and column span 2 gets two clones in
                    // each of the next two rows. A span that runs past the last row is cut short
                    // by the break below.
                    for (spanRow = 1; spanRow < rowSpan; spanRow++, targetRow++)
                    {
                        if (table.Rows.Count <= targetRow)
                        {
                            break;
                        }
                        for (spanColumn = 0; spanColumn < columnSpan; spanColumn++)
                        {
                            htmlColumn = columnIndex + spanColumn;
                            // The clone keeps the cell's formatting, but its content is cleared so
                            // that only the start cell carries the content.
                            mergedCell = (TableCell)cell.Clone();
                            mergedCell.Items.Clear();
                            // The clone goes before the first cell whose HTMLColIndex is greater
                            // than htmlColumn, or at the end if there is none. Example: with
                            // indexes 0 and 3 and htmlColumn 1, it is inserted at position 1.
                            for (insertIndex = 0; insertIndex < table.Rows[targetRow].Cells.Count; insertIndex++)
                            {
                                if (htmlColumn < table.Rows[targetRow].Cells[insertIndex].HTMLColIndex)
                                {
                                    break;
                                }
                            }
                            table.Rows[targetRow].Cells.Insert(insertIndex, mergedCell);
                            // Continue merging vertically.
                            mergedCell.CellFormat.VerticalMerge = CellMerge.Continue;
                            if (columnSpan > 1)
                            {
                                if (spanColumn != 0)
                                {
                                    mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                                }
                                else
                                {
                                    // Each vertical series of cells must begin with a horizontal start.
                                    mergedCell.CellFormat.HorizontalMerge = CellMerge.Start;
                                }
                            }
                            // A row that has grown past its width list gets a 3; later code treats
                            // 3 the same as 0, as a width not yet assigned.
                            if (table.Rows[targetRow].Cells.Count > ColumnWidths.Count)
                            {
                                ColumnWidths.Add(3f);
                            }
                        }
                    }
                }
                rowIndex++;
            }

            // The per-row lists are replaced by one resolved list, which is used for every row
            // from here on.
            ColumnWidths = sjo(nestedWidths, table);
            for (row = 0, rowCount = table.Rows.Count; row < rowCount; row++)
            {
                mergedColumns.Clear();
                for (column = 0, columnCount = table.Rows[row].Cells.Count; column < columnCount; column++)
                {
                    // Only cells with width 0 or 3 are filled, and only when a resolved width
                    // exists for their position. Cells past the list keep their width.
                    if ((table.Rows[row].Cells[column].Width == 0
                        || table.Rows[row].Cells[column].Width == 3) && column < ColumnWidths.Count)
                    {
                        current = table.Rows[row].Cells[column];
                        // CellHasContent returns true for a cell with no text, picture, field or
                        // table, so its negation means the cell holds something. Only a cell that
                        // fails that test and sits in a one-row table stays at 3 and is recorded
                        // for redistribution.
                        if (!CellHasContent(current)
                            || current.OwnerRow.PreviousSibling != null
                            || current.OwnerRow.NextSibling != null)
                        {
                            current.Width = (float)ColumnWidths[column];
                        }
                        else
                        {
                            table.Rows[row].Cells[column].Width = 3;
                            mergedColumns.Add(column);
                        }
                    }
                    // Nested tables are scaled only after this cell's width is final.
                    foreach (Table nested in table.Rows[row].Cells[column].Tables)
                    {
                        ScaleColumnWidths(nested, table.Rows[row].Cells[column].Width);
                    }
                }
                ApplyMergedWidths(mergedColumns, table.Rows[row], ColumnWidths);
            }

            if (table.Rows.Count > 1)
            {
                foreach (TableRow gridRow in table.Rows)
                {
                    // This test does not depend on gridRow, so either every row is padded or none
                    // is. Padding needs the grid to have at least two more entries than
                    // ColumnWidths.
                    if (table.TableGrid.Count - 1 <= ColumnWidths.Count)
                    {
                        continue;
                    }
                    for (gridIndex = 0, gridCount = ColumnWidths.Count; gridIndex < gridCount; gridIndex++)
                    {
                        if (gridRow.Cells.Count < gridIndex + 1)
                        {
                            // The row is padded with new cells until it has one cell per resolved
                            // column.
                            gridRow.AddCell(true);
                        }
                        gridCell = gridRow.Cells[gridIndex];
                        gridCell.Width = (float)ColumnWidths[gridIndex];
                        if (gridCell.Width == 3)
                        {
                            gridCell.CellFormat.WidthUnit = WidthType2.Auto;
                        }
                    }
                }
            }

            // A caption row is stretched over all columns. It must already have at least one cell.
            if (table.Rows.Count > 0 && table.Rows[0].IsHtmlCaption && ColumnWidths.Count > 1)
            {
                captionRow = table.Rows[0];
                firstCell = captionRow.Cells[0];
                captionRow.Cells[0].CellFormat.HorizontalMerge = CellMerge.Start;
                for (widthIndex = 0; widthIndex < ColumnWidths.Count; widthIndex++)
                {
                    width = (float)ColumnWidths[widthIndex];
                    if (widthIndex == 0)
                    {
                        if (width > 0)
                        {
                            firstCell.Width = width;
                            firstCell.WidthType = WidthType2.Point;
                        }
                        continue;
                    }
                    // Each added cell continues the merge started by the first cell, so the row
                    // ends up with one merged span per column. A width of 0 or less leaves the
                    // cell's default width.
                    addedCell = captionRow.AddCell();
                    addedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                    if (width > 0)
                    {
                        addedCell.Width = width;
                        addedCell.WidthType = WidthType2.Point;
                    }
                }
            }

            ValidateTable(table);
        }

        /// <summary>
        /// Returns true when no child has visible content. Non-empty text, a picture, a field or a
        /// nested table returns false at once. An empty cell returns true.
        /// </summary>
        private bool CellHasContent(TableCell cell)
        {
            bool result;

            result = true;
            foreach (DocumentObject child in cell.ChildObjects)
            {
                if (child.DocumentObjectType == DocumentObjectType.Paragraph)
                {
                    foreach (ParagraphBase item in (child as Paragraph).Items)
                    {
                        if (item.DocumentObjectType == DocumentObjectType.TextRange)
                        {
                            var text = (item as TextRange).Text;
                            if (text != "")
                            {
                                return false;
                            }
                        }
                        else if ((item.DocumentObjectType == DocumentObjectType.Picture)
                            || (item.DocumentObjectType == DocumentObjectType.Field)
                            )
                        {
                            return false;
                        }
                        else if ((item.DocumentObjectType == DocumentObjectType.Break)
                            || (item.DocumentObjectType == DocumentObjectType.CommentMark)
                            || (item.DocumentObjectType == DocumentObjectType.FieldMark)
                            )
                        {
                            // Breaks and marks leave result true. Any other item sets it false
                            // without returning, so among items that do not return, the last one
                            // decides.
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    continue;
                }
                if (child.DocumentObjectType == DocumentObjectType.Table)
                {
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Spreads the width freed by the held columns over the other cells. Example: widths 100
        /// and 50 with column 0 held give a total of 97, and the one remaining cell gains 97.
        /// </summary>
        private void ApplyMergedWidths(ArrayList merged, TableRow row, ArrayList widths)
        {
            float total = 0f;
            foreach (int column in merged)
            {
                total += (float)ColumnWidths[column] - 3f;
            }

            int cellCount = row.Cells.Count;
            int remaining = cellCount - merged.Count;
            // If every cell is held, remaining is 0 and float division yields infinity or NaN, but
            // no cell receives it.
            float share = total / remaining;

            for (int index = 0; index < row.Cells.Count; index++)
            {
                if (!merged.Contains(index))
                {
                    row.Cells[index].Width += share;
                }
            }
        }

        /// <summary>
        /// Gives cells of a nested table whose width is 0 or 3 a share of the host width, and keeps
        /// TableGrid in step with those widths.
        /// </summary>
        private void ScaleColumnWidths(Table table, float width)
        {
            int maxCells = 0;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (maxCells < table.Rows[i].Cells.Count)
                {
                    maxCells = table.Rows[i].Cells.Count;
                }
            }

            // Example: a host width of 300 and at most 3 cells per row give a unit of 100.
            float unit = width / maxCells;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                var cells = table.Rows[i].Cells;
                for (int j = 0; j < cells.Count; j++)
                {
                    var cell = cells[j];

                    if (cell.Width != 0 && cell.Width != 3)
                        continue;

                    if (table.TableGrid.Count <= j + 1)
                        continue;

                    // This also rejects NaN, which results when both the width and maxCells are 0.
                    if (!(unit > 0))
                        continue;

                    // Example: with a unit of 100, a cell whose axr is 2 gets a width of 200, and
                    // the next grid entry becomes the previous entry plus 4000.
                    cell.Width = cell.axr * unit;
                    table.TableGrid[j + 1] = table.TableGrid[j] + cell.Width * 20;
                }
            }
            table.bzq();
        }

        private void ValidateTable(Table table)
        {

        }

        internal void AddColumn()
        {
            // The new column starts at width 0, which the width pass treats as unassigned.
            ColumnWidths.Add(0f);
            sjo();
        }

        /// <summary>
        /// Adds columns one at a time until the count is reached, and does nothing if the list is
        /// already that long.
        /// </summary>
        internal void EnsureColumnCount(int count)
        {
            while (ColumnWidths.Count < count)
                AddColumn();
        }

        /// <summary>
        /// Passes the four values to spans unchanged.
        /// </summary>
        internal void SetSpanRange(int first, int second, int third, int fourth)
        {
            spans.sjt(first, second, third, fourth);
        }

        internal int GetSpan(int index)
        {
            return spans.sjt(index);
        }

        #endregion

        #region internal classes ...

        internal partial class SpanGrid
        {
            #region private fields ...

            /// <summary>
            /// Each inner list holds ushort entries, so each stored value must lie between 0 and
            /// 65535.
            /// </summary>
            private List<List<ushort>> spanRows;
            private int defaultSpan;

            #endregion

            #region internal methods ...

            /// <summary>
            /// Starts with no rows and a default span of 16.
            /// </summary>
            public SpanGrid()
            {
                spanRows = new List<List<ushort>>();
                defaultSpan = 16;
            }

            #endregion
        }

        #endregion
    }

    #endregion
}
