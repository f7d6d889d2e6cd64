/*
 * Lays out a converted HTML table in three steps: it turns vertical row spans into continuation
 * cells in the rows below, gives cells widths from column width lists, and scales nested tables to
 * fit their host cell. ApplyTableLayout runs the whole pass and calls the private helpers in
 * order. It pops a width map from the shared stack and reads one row-span count from the sim queue
 * for each vertically merged start cell. For tables with more than one row it then pads rows to
 * the full column count, and it spreads a caption row across every column. The value 3 is used
 * throughout as a placeholder width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;

internal partial class HtmlTableConverter : ConverterBase, IDisposable {
    internal partial class CellStyleContext {

        /// <summary>
        /// Each call takes the top map off widthStack, so calls must match pushes one for one; the
        /// map is keyed by row position (0, 1, 2...) in the order this loop counts rows.
        /// </summary>
        internal void ApplyTableLayout(WelriTec.Table table, Stack<Dictionary<int, ArrayList>> widthStack) {
            widthsByLevel = widthStack.Pop();
            int a = 0;
            foreach (WelriTec.TableRow i in table.Rows) {
                // ColumnWidths points at the current row's own list, so placeholder entries added
                // below extend that row's list.
                ColumnWidths = widthsByLevel[a];
                int cellCount = i.Cells.Count;
                for (int c = 0; c < cellCount; c++) {
                    TableCell cell = i.Cells[c];
                    // Only the start cell of a vertical merge creates continuation cells; the
                    // clones are marked Continue, so when their own row is scanned later they add
                    // nothing.
                    bool flag = cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start;
                    if (flag) {
                        int cellIndex = cell.GetCellIndex();
                        int targetRow = cell.OwnerRow.GetRowIndex() + 1;
                        // One count is dequeued per start cell, so the queue order must match this
                        // row-by-row, left-to-right scan.
                        int rowSpan = sim.Dequeue();
                        int colSpan = cell.axg;
                        // Continuation rows begin just below the start cell's row; a span of 3
                        // adds clones to the next two rows and stops early at the end of the
                        // table.
                        for (int spanned = 1; spanned < rowSpan; spanned++) {
                            bool flag2 = table.Rows.Count <= targetRow;
                            if (flag2) {
                                break;
                            }
                            for (int offset = 0; offset < colSpan; offset++) {
                                int colIndex = cellIndex + offset;
                                // The clone keeps the start cell's formatting but loses its
                                // content, so only the start cell shows anything.
                                TableCell mergedCell = (TableCell)cell.Clone();
                                mergedCell.Items.Clear();
                                int insertAt = 0;
                                // The clone goes before the first cell whose HTMLColIndex is
                                // greater than the target column; for example, a row with cells at
                                // HTML columns 0 and 3 takes a clone for column 1 at position 1.
                                while (insertAt < table.Rows[targetRow].Cells.Count && colIndex >= table.Rows[targetRow].Cells[insertAt].HTMLColIndex) {
                                    insertAt++;
                                }
                                table.Rows[targetRow].Cells.Insert(insertAt, mergedCell);
                                mergedCell.CellFormat.VerticalMerge = WelriTec.Documents.CellMerge.Continue;
                                // For a span two columns wide, the clone at offset 0 starts a
                                // horizontal merge and the clone at offset 1 continues it,
                                // matching the shape of the start cell.
                                if (colSpan > 1) {
                                    if (offset != 0) {
                                        mergedCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                                    }
                                    else {
                                        mergedCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
                                    }
                                }
                                // A row that now has more cells than recorded widths gets a
                                // placeholder entry for the extra column.
                                bool flag3 = table.Rows[targetRow].Cells.Count > ColumnWidths.Count;
                                if (flag3) {
                                    ColumnWidths.Add(3f);
                                }
                            }
                            targetRow++;
                        }
                    }
                }
                a++;
            }

            // From here on, one list returned by CollectColumnWidths replaces the per-row lists.
            ColumnWidths = CollectColumnWidths(widthsByLevel, table);
            int rowIndex = 0;
            int rowCount = table.Rows.Count;
            while (rowIndex < rowCount) {
                pendingColumns.Clear();
                int column = 0;
                int count = table.Rows[rowIndex].Cells.Count;
                while (column < count) {
                    TableCell tableCell = table.Rows[rowIndex].Cells[column];
                    // A cell with no width, or with the placeholder width inside the known
                    // columns, takes its width from the list.
                    bool flag5 = tableCell.Width == 0f || (tableCell.Width == 3f && column < ColumnWidths.Count);
                    if (flag5) {
                        // A blank cell keeps the placeholder only when its row has no sibling
                        // rows; content in the cell, or any other row, gives it the column width.
                        bool flag7 = !this.IsCellBlank(tableCell) || tableCell.OwnerRow.PreviousSibling != null || tableCell.OwnerRow.NextSibling != null;
                        if (flag7) {
                            tableCell.Width = (float)ColumnWidths[column];
                        }
                        else {
                            tableCell.Width = 3f;
                            pendingColumns.Add(column);
                        }
                    }
                    // Nested tables are resized only after this cell's width is settled, so they
                    // fit inside it.
                    foreach (WelriTec.Table nested in tableCell.Tables) {
                        this.ScaleColumnWidths(nested, tableCell.Width);
                    }
                    column++;
                }
                // The width that blank cells in this row did not use is handed to the row's other
                // cells.
                this.DistributeExtraWidth(pendingColumns, table.Rows[rowIndex], ColumnWidths);
                rowIndex++;
            }

            bool flag12 = table.Rows.Count > 1;
            if (flag12) {
                foreach (WelriTec.TableRow row in table.Rows) {
                    // This test does not depend on the row, so either every row is padded or none
                    // is. Padding happens only when the grid has more columns than the list; the
                    // grid holds one more boundary than it has columns.
                    bool flag13 = table.TableGrid.Count - 1 <= ColumnWidths.Count;
                    if (flag13) {
                        continue;
                    }
                    int j = 0;
                    int count2 = ColumnWidths.Count;
                    while (j < count2) {
                        bool flag14 = row.Cells.Count < j + 1;
                        if (flag14) {
                            // A short row gets cells added until it reaches the list's count;
                            // every cell in that range then takes its width from the list.
                            row.AddCell(true);
                        }
                        TableCell gridCell = row.Cells[j];
                        gridCell.Width = (float)ColumnWidths[j];
                        // A placeholder width becomes automatic width instead of a fixed width of
                        // 3.
                        if (gridCell.Width == 3f) {
                            gridCell.CellFormat.WidthUnit = ImageKind.Auto;
                        }
                        j++;
                    }
                }
            }

            // In a table with at least two columns, a caption row becomes one cell merged across
            // every column.
            bool flag15 = table.Rows.Count > 0 && table.Rows[0].IsHtmlCaption && ColumnWidths.Count > 1;
            if (flag15) {
                TableRow tableRow = table.Rows[0];
                TableCell tableCell2 = tableRow.Cells[0];
                tableRow.Cells[0].CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
                // For example, widths [100, 0, 80] set the first cell to 100 points and add two
                // Continue cells; only the last of these gets a fixed width of 80 points.
                for (int j = 0; j < ColumnWidths.Count; j++) {
                    float num = (float)ColumnWidths[j];
                    if (j == 0) {
                        if (num > 0f) {
                            tableCell2.Width = num;
                            tableCell2.WidthType = ImageKind.Point;
                        }
                    }
                    else {
                        TableCell tableCell3 = tableRow.AddCell();
                        tableCell3.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
                        if (num > 0f) {
                            tableCell3.Width = num;
                            tableCell3.WidthType = ImageKind.Point;
                        }
                    }
                }
            }
            ValidateTable(table);
        }

        /// <summary>
        /// A cell with no content counts as blank; a nested table, non-empty text, a picture or a
        /// field makes it non-blank at once. Other items change the result: a break, comment mark
        /// or field mark sets it to blank and anything else sets it to non-blank. The last such
        /// item across all paragraphs decides, and empty text ranges leave the result as it is.
        /// </summary>
        private bool IsCellBlank(WelriTec.TableCell cell) {
            bool result = true;
            foreach (WelriTec.DocumentObject documentObject in cell.ChildObjects) {
                // Child objects that are neither paragraphs nor tables are ignored.
                bool flag = documentObject.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Paragraph;
                if (flag) {
                    bool flag2 = documentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table;
                    if (flag2) {
                        return false;
                    }
                }
                else {
                    foreach (WelriTec.Fields.ParagraphBase paragraphBase in (documentObject as WelriTec.Documents.Paragraph).Items) {
                        bool flag5 = paragraphBase.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange;
                        if (flag5) {
                            if ((paragraphBase as WelriTec.Fields.TextRange).Text != "") {
                                return false;
                            }
                            continue;
                        }
                        bool flag3 = paragraphBase.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Picture || paragraphBase.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field;
                        if (flag3) {
                            return false;
                        }
                        bool flag4 = paragraphBase.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break || paragraphBase.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CommentMark || paragraphBase.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark;
                        if (flag4) {
                            result = true;
                        }
                        else {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds up how far each blank column's list width is above the placeholder and shares that
        /// total equally among the row's other cells. For example, list widths [100, 50, 80] with
        /// column 1 blank give 47 extra, so cells 0 and 2 each grow by 23.5. The sum reads the
        /// ColumnWidths field, and the widths argument is never read.
        /// </summary>
        private void DistributeExtraWidth(System.Collections.ArrayList blankColumns, WelriTec.TableRow row, System.Collections.ArrayList widths) {
            float num = 0f;
            foreach (int column in blankColumns) {
                num += (float)ColumnWidths[column] - 3f;
            }
            int count = row.Cells.Count;
            int num2 = count - blankColumns.Count;
            float num3 = num / num2;
            int index = 0;
            while (index < row.Cells.Count) {
                bool flag2 = !blankColumns.Contains(index);
                if (flag2) {
                    row.Cells[index].Width += num3;
                }
                index++;
            }
        }

        /// <summary>
        /// Divides availableWidth evenly by the cell count of the widest row; for example, 120 over
        /// 4 cells gives 30 per column. Only cells whose width is 0 or the placeholder are resized,
        /// to their axg value times that share. The grid boundary after column i is then set to
        /// boundary i plus the new width times 20. A cell with no grid boundary after it keeps its
        /// width.
        /// </summary>
        private void ScaleColumnWidths(WelriTec.Table table, float availableWidth) {
            int num = 0;
            for (int m = 0; m < table.Rows.Count; m++) {
                int count = table.Rows[m].Cells.Count;
                if (num < count) {
                    num = count;
                }
            }
            float width = availableWidth / num;
            for (int j = 0; j < table.Rows.Count; j++) {
                for (int i = 0; i < table.Rows[j].Cells.Count; i++) {
                    bool flag2 = table.Rows[j].Cells[i].Width == 0f || table.Rows[j].Cells[i].Width == 3f;
                    if (!flag2) {
                        continue;
                    }
                    bool flag = table.TableGrid.Count <= i + 1;
                    if (!flag && width > 0f) {
                        table.Rows[j].Cells[i].Width = table.Rows[j].Cells[i].axg * width;
                        table.TableGrid[i + 1] = table.TableGrid[i] + table.Rows[j].Cells[i].Width * 20f;
                    }
                }
            }
            table.cab();
        }

        private void ValidateTable(WelriTec.Table table) {
        }

        /// <summary>
        /// A new column starts at width 0, which the layout pass treats as not yet set;
        /// OnColumnAdded runs after each one is added.
        /// </summary>
        internal void AddColumnWidth() {
            this.ColumnWidths.Add(0f);
            this.OnColumnAdded();
        }

        /// <summary>
        /// Adds zero widths one at a time until the list holds count entries; if the list already
        /// has that many or more, it does nothing.
        /// </summary>
        internal void EnsureColumnCount(int count) {
            while (this.ColumnWidths.Count < count) {
                this.AddColumnWidth();
            }
        }

        /// <summary>
        /// Passes all four arguments unchanged to the span store.
        /// </summary>
        internal void SetSpanRange(int A_0, int A_1, int A_2, int A_3) {
            this.spanStore.SetSpan(A_0, A_1, A_2, A_3);
        }

        internal int GetSpanValue(int index) {
            return this.spanStore.GetSpan(index);
        }

        internal partial class SpanStore {
            private List<List<ushort>> spanRows;

            private int blockSize;

            /// <summary>
            /// Starts with an empty list of rows and a block size of 16.
            /// </summary>
            public SpanStore() {
                this.spanRows = new List<List<ushort>>();
                this.blockSize = 16;
            }
        }
    }
}
