/*
 * Finishes an imported HTML table. First, cells covered by row and column spans get empty
 * placeholder cells marked as merge continuations. Then each cell gets a width from a per-column
 * list, nested tables are sized to their host cell, short rows are padded, and a caption row is
 * merged across every column. The ColumnWidths field is bound first to the list stored for the row
 * being scanned and later to the widths computed for the whole table. The pendingSpans queue
 * supplies one row span per merge-start cell. Small helpers grow the column list and pass span
 * records to cellStyle.
 */
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlDocumentImporter
{
    internal partial class ColumnWidthTracker
    {
        /// <summary>
        /// Fills in the cells covered by row and column spans, then sets the
        /// column widths of the table, of its nested tables and of its caption row.
        /// </summary>
        internal void ResolveNestedTable(Table table, Stack<Dictionary<int, ArrayList>> rowSpanMaps)
        {
            // The map pushed last is the one used here. An empty stack throws
            // InvalidOperationException, and the map needs an entry for each row index or the
            // indexer below throws KeyNotFoundException.
            rowSpanMapStore = rowSpanMaps.Pop();
            int rowIndex = 0;
            foreach (TableRow row in table.Rows)
            {
                // While spans are expanded, ColumnWidths points at the scanned row's own list, so
                // the entry added further down grows that list.
                ColumnWidths = rowSpanMapStore[rowIndex];
                int cellCount = row.Cells.Count;
                for (int cellPosition = 0; cellPosition < cellCount; cellPosition++)
                {
                    TableCell cell = row.Cells[cellPosition];
                    // Only merge-start cells carry a span to expand; continuation cells, including
                    // placeholders inserted for earlier rows, are skipped.
                    if (cell.CellFormat.VerticalMerge != CellMerge.Start)
                    {
                        continue;
                    }

                    int cellIndex = cell.GetCellIndex();
                    int targetRowIndex = cell.OwnerRow.GetRowIndex() + 1;
                    // One row span is dequeued per merge-start cell, so the queue must hold them
                    // in row order and left to right within a row. An empty queue throws
                    // InvalidOperationException.
                    int rowSpan = pendingSpans.Dequeue();
                    int colSpan = cell.HtmlColSpan;
                    // Covers the rowSpan - 1 rows below the cell. A span of 1 inserts nothing, and
                    // a span reaching past the last row stops there.
                    for (int spanRow = 1; spanRow < rowSpan; spanRow++, targetRowIndex++)
                    {
                        if (table.Rows.Count <= targetRowIndex)
                        {
                            break;
                        }

                        for (int spanColumn = 0; spanColumn < colSpan; spanColumn++)
                        {
                            int columnIndex = cellIndex + spanColumn;
                            // The clone keeps the cell's format, but its items are cleared, so the
                            // placeholder is empty.
                            TableCell placeholder = (TableCell)cell.Clone();
                            placeholder.Items.Clear();

                            int position = 0;
                            // Finds the first cell whose HTMLColIndex exceeds the target column.
                            // For example, target column 1 in a row whose cells have indices 0 and
                            // 3 gives position 1, between them.
                            while (position < table.Rows[targetRowIndex].Cells.Count
                                && columnIndex >= table.Rows[targetRowIndex].Cells[position].HTMLColIndex)
                            {
                                position++;
                            }

                            table.Rows[targetRowIndex].Cells.Insert(position, placeholder);
                            placeholder.CellFormat.VerticalMerge = CellMerge.Continue;
                            // With a column span, the first placeholder in each covered row starts
                            // a horizontal merge and the rest continue it; colspan 2 gives Start,
                            // then Continue.
                            if (colSpan > 1)
                            {
                                placeholder.CellFormat.HorizontalMerge = spanColumn == 0
                                    ? CellMerge.Start
                                    : CellMerge.Continue;
                            }

                            // When the target row now has more cells than the list has entries,
                            // one entry of 3 is added, the value later steps treat as an auto
                            // width.
                            if (table.Rows[targetRowIndex].Cells.Count > ColumnWidths.Count)
                            {
                                ColumnWidths.Add(3f);
                            }
                        }
                    }
                }
                rowIndex++;
            }

            // From here on, widths are indexed by cell position and computed over all rows.
            ColumnWidths = ComputeRowWidths(rowSpanMapStore, table);
            int rowCount = table.Rows.Count;
            for (int rowPosition = 0; rowPosition < rowCount; rowPosition++)
            {
                mergedColumns.Clear();
                int cellCount = table.Rows[rowPosition].Cells.Count;
                for (int column = 0; column < cellCount; column++)
                {
                    TableCell cell = table.Rows[rowPosition].Cells[column];
                    // Only unsized cells (0) and auto-marked cells (3) within the list's range are
                    // given a width; any other width stays.
                    if (cell.Width == 0f || (cell.Width == 3f && column < ColumnWidths.Count))
                    {
                        // An empty cell in a table of one row keeps the auto width of 3 and is
                        // recorded, so its unused width can go to the other cells.
                        if (CheckCellContent(cell)
                            && cell.OwnerRow.PreviousSibling == null
                            && cell.OwnerRow.NextSibling == null)
                        {
                            cell.Width = 3f;
                            mergedColumns.Add(column);
                        }
                        else
                        {
                            cell.Width = (float)ColumnWidths[column];
                        }
                    }

                    foreach (Table nestedTable in cell.Tables)
                    {
                        // Nested tables are sized from the width just assigned to their host cell.
                        ApplyColumnWidths(nestedTable, table.Rows[rowPosition].Cells[column].Width);
                    }
                }
                // mergedColumns is cleared for each row, so only this row's auto cells give up
                // width.
                DistributeExtraWidth(mergedColumns, table.Rows[rowPosition], ColumnWidths);
            }

            if (table.Rows.Count > 1)
            {
                foreach (TableRow row in table.Rows)
                {
                    // Acts only when the grid has more than ColumnWidths.Count + 1 entries: a grid
                    // of 5 entries with 3 widths proceeds, one of 4 does not. The test does not
                    // depend on the row, so it passes for all rows or for none.
                    if (table.TableGrid.Count - 1 <= ColumnWidths.Count)
                    {
                        continue;
                    }

                    int columnCount = ColumnWidths.Count;
                    for (int column = 0; column < columnCount; column++)
                    {
                        if (row.Cells.Count < column + 1)
                        {
                            // Short rows are padded so every column index below has a cell.
                            row.AddCell(true);
                        }

                        TableCell cell = row.Cells[column];
                        cell.Width = (float)ColumnWidths[column];
                        if (cell.Width == 3f)
                        {
                            // Any cell left at 3 is switched to an automatic width unit.
                            cell.CellFormat.WidthUnit = FtsWidth.Auto;
                        }
                    }
                }
            }

            // A caption row is merged across all columns: its first cell starts the merge and one
            // continuing cell is added per further column.
            if (table.Rows[0].IsHtmlCaption && ColumnWidths.Count > 1)
            {
                TableRow captionRow = table.Rows[0];
                TableCell firstCell = captionRow.Cells[0];
                captionRow.Cells[0].CellFormat.HorizontalMerge = CellMerge.Start;
                // With widths 120 and 80, the first cell gets 120 in points and one added cell
                // gets 80. A width of 0 or less leaves that cell's width unset.
                for (int column = 0; column < ColumnWidths.Count; column++)
                {
                    float width = (float)ColumnWidths[column];
                    if (column == 0)
                    {
                        if (width > 0f)
                        {
                            firstCell.Width = width;
                            firstCell.WidthType = FtsWidth.Point;
                        }
                    }
                    else
                    {
                        TableCell mergedCell = captionRow.AddCell();
                        mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
                        if (width > 0f)
                        {
                            mergedCell.Width = width;
                            mergedCell.WidthType = FtsWidth.Point;
                        }
                    }
                }
            }

            ResetTableLayout(table);
        }

        /// <summary>
        /// Tells whether a cell holds no visible content.
        /// </summary>
        private bool CheckCellContent(TableCell cell)
        {
            // A cell with no children, or only non-paragraph, non-table children, counts as empty.
            bool isEmpty = true;
            foreach (DocumentObject child in cell.ChildObjects)
            {
                if (child.DocumentObjectType == DocumentObjectType.Paragraph)
                {
                    foreach (ParagraphBase item in ((Paragraph)child).Items)
                    {
                        switch (item.DocumentObjectType)
                        {
                            case DocumentObjectType.TextRange:
                                // Any text in a text range is visible content and ends the check
                                // at once.
                                if (((TextRange)item).Text != "")
                                {
                                    return false;
                                }
                                break;
                            case DocumentObjectType.Picture:
                            case DocumentObjectType.Field:
                                return false;
                            case DocumentObjectType.Break:
                            case DocumentObjectType.CommentMark:
                            case DocumentObjectType.FieldMark:
                                // Break and mark items reset the flag, so among items that do not
                                // end the check early, the last one decides. An unknown item
                                // followed by a break still yields true.
                                isEmpty = true;
                                break;
                            default:
                                isEmpty = false;
                                break;
                        }
                    }
                }
                else if (child.DocumentObjectType == DocumentObjectType.Table)
                {
                    // A nested table always makes the cell count as non-empty.
                    return false;
                }
            }
            return isEmpty;
        }

        /// <summary>
        /// Spreads the width freed by the auto-sized columns over the other cells of the row.
        /// </summary>
        private void DistributeExtraWidth(ArrayList autoColumns, TableRow row, ArrayList widths)
        {
            float extraWidth = 0f;
            foreach (int column in autoColumns)
            {
                // Each auto column gives up its computed width minus 3. With widths 100, 50 and 50
                // and column 0 auto, 97 is freed.
                extraWidth += (float)ColumnWidths[column] - 3f;
            }

            int cellCount = row.Cells.Count;
            int sharingCells = cellCount - autoColumns.Count;
            // In that example, each of the two other cells gains 48.5. If every cell is auto, the
            // share is not a finite number, but the loop gives it to no cell.
            float share = extraWidth / sharingCells;
            for (int column = 0; column < row.Cells.Count; column++)
            {
                if (!autoColumns.Contains(column))
                {
                    row.Cells[column].Width += share;
                }
            }
        }

        /// <summary>
        /// Sizes the unsized cells of a nested table to fit the given width.
        /// </summary>
        private void ApplyColumnWidths(Table table, float width)
        {
            int maxCells = 0;
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                int cellCount = table.Rows[rowIndex].Cells.Count;
                if (maxCells < cellCount)
                {
                    maxCells = cellCount;
                }
            }

            // The host width is split evenly over the widest row. A host width of 0 gives 0, and
            // the check below then sizes nothing.
            float columnWidth = width / maxCells;
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                for (int column = 0; column < table.Rows[rowIndex].Cells.Count; column++)
                {
                    TableCell cell = table.Rows[rowIndex].Cells[column];
                    if (cell.Width != 0f && cell.Width != 3f)
                    {
                        continue;
                    }

                    // A cell is sized only when the grid has an entry after its column.
                    if (table.TableGrid.Count > column + 1 && columnWidth > 0f)
                    {
                        cell.Width = cell.HtmlColSpan * columnWidth;
                        // Grid entries are cumulative, with widths scaled by 20: host width 200
                        // over 4 cells gives 50 per column, and a colspan-2 cell gets 100, so
                        // grid[c+1] = grid[c] + 2000.
                        table.TableGrid[column + 1] = table.TableGrid[column] + cell.Width * 20f;
                    }
                }
            }

            // The layout is rebuilt once, after all grid entries are written.
            table.UpdateGridLayout();
        }

        private void ResetTableLayout(Table table)
        {
        }

        internal void AppendColumn()
        {
            // New columns start at width 0, which ResolveNestedTable treats as unsized.
            ColumnWidths.Add(0f);
            AdvanceCellIndex();
        }

        internal void EnsureColumnCount(int count)
        {
            // Pads the list to count entries; a list already that long is left unchanged.
            while (ColumnWidths.Count < count)
            {
                AppendColumn();
            }
        }

        internal void RecordCellSpan(int row, int column, int rowSpan, int columnSpan)
        {
            // Span records are passed on to cellStyle unchanged.
            cellStyle.PackRegion(row, column, rowSpan, columnSpan);
        }

        internal int GetCellSpan(int index)
        {
            // The result is whatever cellStyle.GetBitOffset returns for the index.
            return cellStyle.GetBitOffset(index);
        }

        internal partial class BitPacker
        {
            /// <summary>
            /// Rows of ushort entries.
            /// </summary>
            private List<List<ushort>> bitRows;
            private int bitWidth;

            public BitPacker()
            {
                bitRows = new List<List<ushort>>();
                // 16 matches the bit size of a ushort entry.
                bitWidth = 16;
            }
        }
    }
}
