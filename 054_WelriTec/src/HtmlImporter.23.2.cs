/*
 * Lays out an HTML-imported table once its rows and cells exist. It turns row spans into
 * vertically merged placeholder cells, assigns column widths, and hands the width left over by
 * narrowed empty cells to the rest of each row. It also sizes nested tables and spreads caption
 * rows across all columns. ApplyNestedTableLayout drives the work: it pops one width map from a
 * stack and dequeues one row span per span-start cell, so both must have been filled in the order
 * rows and cells are visited here. ColumnWidths and FixedWidthColumns are shared instance state,
 * overwritten on each call and reused row by row, and the width 3 marks a cell whose width is not
 * yet set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlImporter : ConverterBase, System.IDisposable
{
    internal partial class BitTables
    {
        internal void ApplyNestedTableLayout(WelriTec.Table table, System.Collections.Generic.Stack<System.Collections.Generic.Dictionary<int, System.Collections.ArrayList>> layouts)
        {
            // The popped map is read by row index for every row below, so it needs an entry for
            // each row of the table.
            this.NestedColumnWidths = layouts.Pop();
            int rowIndex = 0;
            foreach (WelriTec.TableRow tableRow in table.Rows)
            {
                // Each row reads its own width list, so placeholder widths added during span
                // expansion go into the list of the row that holds the span start.
                this.ColumnWidths = this.NestedColumnWidths[rowIndex];
                int cellPosition = 0;
                int cellCount = tableRow.Cells.Count;
                while (cellPosition < cellCount)
                {
                    WelriTec.TableCell tableCell = tableRow.Cells[cellPosition];
                    // Only span starts are expanded. The clones inserted into later rows are set
                    // to Continue before those rows are reached, so they are skipped there.
                    if (tableCell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)
                    {
                        int cellIndex = tableCell.GetCellIndex();
                        int targetRow = tableCell.OwnerRow.GetRowIndex() + 1;
                        // One count is taken per start cell, in row-then-cell order. If the queue
                        // was filled in a different order, the spans land on the wrong cells.
                        int rowSpan = this.PendingMergeCounts.Dequeue();
                        int columnSpan = tableCell.bmb;
                        int spannedRow = 1;
                        // Expansion stops at the last row even when the span is larger. For
                        // example, rowspan 4 on the second-to-last row adds a cell to one row
                        // only.
                        while (spannedRow < rowSpan && targetRow < table.Rows.Count)
                        {
                            int offset = 0;
                            // One empty clone is added per spanned column, so a start cell
                            // spanning two columns and two rows adds two cells to the next row.
                            while (offset < columnSpan)
                            {
                                int columnIndex = cellIndex + offset;
                                WelriTec.TableCell mergedCell = (WelriTec.TableCell)tableCell.Clone();
                                mergedCell.Items.Clear();
                                int insertAt = 0;
                                // The clone goes after every cell whose HTMLColIndex is at or
                                // below the target column. With indices 0, 2, 3 and columnIndex 1,
                                // insertAt ends at 1; with columnIndex 2 the clone lands after the
                                // existing cell at 2.
                                while (insertAt < table.Rows[targetRow].Cells.Count && columnIndex >= table.Rows[targetRow].Cells[insertAt].HTMLColIndex)
                                {
                                    insertAt++;
                                }
                                table.Rows[targetRow].Cells.Insert(insertAt, mergedCell);
                                mergedCell.CellFormat.VerticalMerge = WelriTec.Documents.CellMerge.Continue;
                                // For multi-column spans the first clone starts a horizontal merge
                                // and the rest continue it, matching the start cell's own row.
                                if (columnSpan > 1)
                                {
                                    if (offset == 0)
                                    {
                                        mergedCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
                                    }
                                    else
                                    {
                                        mergedCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                                    }
                                }
                                // When the row now has more cells than widths, the row's list gets
                                // the placeholder 3, which later passes treat as an unset width.
                                if (table.Rows[targetRow].Cells.Count > this.ColumnWidths.Count)
                                {
                                    this.ColumnWidths.Add(3f);
                                }
                                offset++;
                            }
                            targetRow++;
                            spannedRow++;
                        }
                    }
                    cellPosition++;
                }
                rowIndex++;
            }
            // From here ColumnWidths is read by column position for every row.
            this.ColumnWidths = this.BuildRowWidths(this.NestedColumnWidths, table);
            int row = 0;
            int rowCount = table.Rows.Count;
            while (row < rowCount)
            {
                // Fixed columns are tracked per row, so the set is emptied before each row.
                this.FixedWidthColumns.Clear();
                int column = 0;
                int columnCount = table.Rows[row].Cells.Count;
                while (column < columnCount)
                {
                    float width = table.Rows[row].Cells[column].Width;
                    // Only cells with width 0 or the placeholder 3 are resized; cells with any
                    // other width keep it.
                    if (width == 0.0 || (width == 3f && column < this.ColumnWidths.Count))
                    {
                        WelriTec.TableCell cell = table.Rows[row].Cells[column];
                        // CellHasText returns true when the cell holds nothing counted as content.
                        // Such an empty cell keeps the narrow width 3 only when its row is the
                        // table's only row, and its share is given to the other cells below.
                        if (this.CellHasText(cell) && cell.OwnerRow.PreviousSibling == null && cell.OwnerRow.NextSibling == null)
                        {
                            table.Rows[row].Cells[column].Width = 3f;
                            this.FixedWidthColumns.Add(column);
                        }
                        else
                        {
                            cell.Width = (float)this.ColumnWidths[column];
                        }
                    }
                    // Nested tables are sized after this cell's width is settled, so they split
                    // the resolved width.
                    foreach (WelriTec.Table nestedTable in table.Rows[row].Cells[column].Tables)
                    {
                        this.DistributeTableWidth(nestedTable, table.Rows[row].Cells[column].Width);
                    }
                    column++;
                }
                this.AccumulateRowWidths(this.FixedWidthColumns, table.Rows[row], this.ColumnWidths);
                row++;
            }
            if (table.Rows.Count > 1)
            {
                foreach (WelriTec.TableRow tableRow in table.Rows)
                {
                    // Rows are padded and resized only when the grid has more than one entry
                    // beyond the number of column widths.
                    if (table.TableGrid.Count - 1 <= this.ColumnWidths.Count)
                    {
                        continue;
                    }
                    int index = 0;
                    int widthCount = this.ColumnWidths.Count;
                    while (index < widthCount)
                    {
                        // Cells are added until the row has one per width entry. A width of 3 is
                        // switched to Auto so the placeholder is not kept as a measured width.
                        if (tableRow.Cells.Count < index + 1)
                        {
                            tableRow.AddCell(true);
                        }
                        WelriTec.TableCell cell = tableRow.Cells[index];
                        cell.Width = (float)this.ColumnWidths[index];
                        if (cell.Width == 3f)
                        {
                            cell.CellFormat.WidthUnit = WelriTec.FtsWidth.Auto;
                        }
                        index++;
                    }
                }
            }
            // The caption row is stretched across every column. With three widths, the original
            // first cell starts the merge and two added cells continue it; a width of 0 leaves
            // that cell's width type unchanged.
            if (table.Rows[0].IsHtmlCaption && this.ColumnWidths.Count > 1)
            {
                WelriTec.TableRow captionRow = table.Rows[0];
                WelriTec.TableCell firstCell = captionRow.Cells[0];
                captionRow.Cells[0].CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
                int index = 0;
                while (index < this.ColumnWidths.Count)
                {
                    float width = (float)this.ColumnWidths[index];
                    if (index == 0)
                    {
                        if (width > 0f)
                        {
                            firstCell.Width = width;
                            firstCell.WidthType = WelriTec.FtsWidth.Point;
                        }
                    }
                    else
                    {
                        WelriTec.TableCell addedCell = captionRow.AddCell();
                        addedCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                        if (width > 0f)
                        {
                            addedCell.Width = width;
                            addedCell.WidthType = WelriTec.FtsWidth.Point;
                        }
                    }
                    index++;
                }
            }
            this.ResetTableWidths(table);
        }
        /// <summary>
        /// Returns false at the first item counted as content: a non-empty text range, a picture, a
        /// field, any other paragraph item outside the listed marks, or a nested table. Children
        /// that are neither paragraphs nor tables are not examined, and an empty cell returns true.
        /// </summary>
        private bool CellHasText(WelriTec.TableCell cell)
        {
            bool result = true;
            foreach (WelriTec.DocumentObject documentObject in cell.ChildObjects)
            {
                if (documentObject.DocumentObjectType == DocumentObjectType.Paragraph)
                {
                    foreach (WelriTec.Fields.ParagraphBase paragraphBase in ((Paragraph)documentObject).Items)
                    {
                        if (paragraphBase.DocumentObjectType == DocumentObjectType.TextRange)
                        {
                            if (((WelriTec.Fields.TextRange)paragraphBase).Text != "")
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (paragraphBase.DocumentObjectType == DocumentObjectType.Picture || paragraphBase.DocumentObjectType == DocumentObjectType.Field)
                            {
                                return false;
                            }
                            // Breaks and comment or field marks do not count as content; any
                            // other item does.
                            if (paragraphBase.DocumentObjectType == DocumentObjectType.Break || paragraphBase.DocumentObjectType == DocumentObjectType.CommentMark || paragraphBase.DocumentObjectType == DocumentObjectType.FieldMark)
                            {
                                result = true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (documentObject.DocumentObjectType == DocumentObjectType.Table)
                {
                    return false;
                }
            }
            return result;
        }
        /// <summary>
        /// Each fixed column frees its ColumnWidths entry minus 3, and the total is split evenly
        /// over the row's other cells. With widths 100, 50, 50 and column 0 fixed, 97 is freed and
        /// the other two cells gain 48.5 each. With no fixed columns, nothing changes.
        /// </summary>
        private void AccumulateRowWidths(System.Collections.ArrayList fixedColumns, WelriTec.TableRow row, System.Collections.ArrayList columnWidths)
        {
            float extra = 0f;
            foreach (int column in fixedColumns)
            {
                extra += (float)this.ColumnWidths[column] - 3f;
            }
            int count = row.Cells.Count;
            int remaining = count - fixedColumns.Count;
            float share = extra / remaining;
            int i = 0;
            while (i < row.Cells.Count)
            {
                if (!fixedColumns.Contains(i))
                {
                    row.Cells[i].Width += share;
                }
                i++;
            }
        }
        /// <summary>
        /// Divides the parent cell's width by the widest row's cell count and gives each unset cell
        /// bmb units. For example, width 300 with three cells at most gives 100 per unit, so a cell
        /// with bmb 2 becomes 200. Only cells whose column has a following grid entry are changed,
        /// and bjd runs on the table afterwards.
        /// </summary>
        private void DistributeTableWidth(WelriTec.Table table, float width)
        {
            int maxCells = 0;
            int rowIndex = 0;
            while (rowIndex < table.Rows.Count)
            {
                int count = table.Rows[rowIndex].Cells.Count;
                if (maxCells < count)
                {
                    maxCells = count;
                }
                rowIndex++;
            }
            float unit = width / maxCells;
            int row = 0;
            while (row < table.Rows.Count)
            {
                int column = 0;
                while (column < table.Rows[row].Cells.Count)
                {
                    WelriTec.TableCell cell = table.Rows[row].Cells[column];
                    if ((cell.Width == 0.0 || cell.Width == 3f) && table.TableGrid.Count > column + 1 && unit > 0f)
                    {
                        cell.Width = cell.bmb * unit;
                        // Grid entries hold running boundaries: the next entry becomes this entry
                        // plus the new cell width times 20.
                        table.TableGrid[column + 1] = table.TableGrid[column] + cell.Width * 20f;
                    }
                    column++;
                }
                row++;
            }
            table.bjd();
        }
        private void ResetTableWidths(WelriTec.Table table)
        {
        }
        internal void AppendZeroColumnWidth()
        {
            this.ColumnWidths.Add(0f);
            this.IncrementRowIndex();
        }
        /// <summary>
        /// Each appended column also calls IncrementRowIndex. Starting from three widths, a count
        /// of 5 appends two zeros and increments twice, while a count at or below the current size
        /// does nothing.
        /// </summary>
        internal void EnsureColumnCount(int count)
        {
            while (this.ColumnWidths.Count < count)
            {
                this.AppendZeroColumnWidth();
            }
        }
        /// <summary>
        /// Both grid helpers pass their arguments unchanged to GridStore.
        /// </summary>
        internal void SetGridValue(int row, int column, int rowSpan, int columnSpan)
        {
            this.GridStore.MarkRange(row, column, rowSpan, columnSpan);
        }
        internal int GetGridValue(int row)
        {
            return this.GridStore.FindFreeBit(row);
        }
        internal partial class BitTable
        {
            /// <summary>
            /// Starts empty and holds one list of ushort values per row.
            /// </summary>
            private System.Collections.Generic.List<System.Collections.Generic.List<ushort>> GridRows;
            private int RowCapacity;
            public BitTable()
            {
                this.GridRows = new System.Collections.Generic.List<System.Collections.Generic.List<ushort>>();
                // 16 equals the bit count of one ushort element.
                this.RowCapacity = 16;
            }
        }
    }
}
