internal partial class FloatingTableLayout : LayoutBase {
    /// <summary>
    /// Builds the page rectangle for one cell. X is the sum of the widths of the preceding cells,
    /// taken from GetCellWidth, plus the page left. Width starts as the cell's own width and is
    /// then changed by last-cell clamping, horizontal merging and rotated text. Height comes from
    /// the page height and the cell layout's tl() value.
    /// </summary>
    private CellBoundsResult BuildCellBounds(bool applyHorizontalMerge, int rowIndex, int cellIndex) {
        System.Drawing.RectangleF pageBounds = PageMetrics.mad();
        float offset = 0f;
        float tableWidth = kvd.LayoutWidth;
        double width = GetCellWidth(rowIndex, cellIndex);
        for (int i = 0; i < cellIndex; i++) {
            offset += GetCellWidth(rowIndex, i);
        }
        double x;
        // Offset is zero for the first cell, or when every preceding cell has zero width. In that
        // case the cell is placed at the kuu entry for its index instead.
        if (offset != 0f) {
            x = offset + pageBounds.X;
            // Only the last cell of the row is clamped to the table width.
            if (kvd.Rows[rowIndex].Cells.Count == cellIndex + 1) {
                // The trigger compares the absolute right edge (x + width), but the overflow is
                // measured from offset alone. For example, with tableWidth 100, offset 60 and
                // width 50, overflow is -10, so width shrinks to 40.
                if (kvd.LayoutWidth < System.Convert.ToSingle(x) + System.Convert.ToSingle(width)) {
                    float overflow = System.Convert.ToSingle(tableWidth - (offset + width));
                    if (overflow < 0f) {
                        width += overflow;
                    }
                }
                if (kvd.LayoutWidth > System.Convert.ToSingle(x) + System.Convert.ToSingle(width)) {
                    float remaining = System.Convert.ToSingle(tableWidth - (offset + width));
                    if (width > remaining && remaining < 0f) {
                        width -= remaining;
                    }
                }
            }
        } else {
            x = pageBounds.X + kuu[cellIndex];
        }
        double y = pageBounds.Y;
        double height = pageBounds.Height;
        if (applyHorizontalMerge) {
            // A cell that does not start a merge keeps its own width. A Continue cell is not
            // widened here.
            if (kvd.Rows[rowIndex].Cells[cellIndex].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Start) {
                width = GetCellWidth(rowIndex, cellIndex);
            } else if (kvd.Rows[rowIndex].Cells.Count == cellIndex + 1) {
                float precedingWidth = 0f;
                for (int i = 0; i < cellIndex; i++) {
                    precedingWidth += GetCellWidth(rowIndex, i);
                }
                System.Drawing.RectangleF available = PageMetrics.mad();
                width = available.Width - precedingWidth + kvd.Rows[rowIndex].RowFormat.Paddings.Left + kvd.Rows[rowIndex].RowFormat.Paddings.Right;
                kvd.Rows[rowIndex].Cells[cellIndex].LayoutWidth = System.Convert.ToSingle(width);
            } else if (kvd.Rows[rowIndex].Cells[cellIndex + 1].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue) {
                width = GetCellWidth(rowIndex, cellIndex);
            } else {
                // The loop adds the start cell and each Continue cell except the last, and the
                // check after it adds the last one. For example, with cells Start, Continue,
                // Continue, the loop adds w0 and w1 and stops at index 2; the check then adds w2.
                int index = cellIndex;
                float mergedWidth = 0f;
                while (index + 1 < kvd.Rows[rowIndex].Cells.Count && kvd.Rows[rowIndex].Cells[index + 1].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue) {
                    mergedWidth += GetCellWidth(rowIndex, index);
                    index++;
                }
                if (kvd.Rows[rowIndex].Cells.Count > index && kvd.Rows[rowIndex].Cells[index].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue) {
                    mergedWidth += GetCellWidth(rowIndex, index);
                }
                width = mergedWidth;
            }
        }
        CellLayout cellLayout = kuv.gbv().__n6b86b273ff34fce19d6b804e() as CellLayout;
        // When sx() is false and the page is shorter than tl(), the height collapses to 0 unless
        // the mac() rectangle is as tall as the mad() rectangle.
        if (cellLayout.sx()) {
            height = cellLayout.tl();
        } else if (height < cellLayout.tl()) {
            System.Drawing.RectangleF current = PageMetrics.mac();
            float currentHeight = current.Height;
            System.Drawing.RectangleF page = PageMetrics.mad();
            if (currentHeight != page.Height) {
                height = 0d;
            } else {
                height = cellLayout.tl();
            }
        }
        if (kvd.Rows[rowIndex].Cells[cellIndex] != null) {
            // In these directions the text runs across the row height, so the cell's width becomes
            // a row height.
            switch (kvd.Rows[rowIndex].Cells[cellIndex].CellFormat.TextDirection) {
            case WelriTec.Documents.TextDirection.TopToBottom:
            case WelriTec.Documents.TextDirection.LeftToRightRotated:
            case WelriTec.Documents.TextDirection.RightToLeft:
            case WelriTec.Documents.TextDirection.RightToLeftRotated: {
                float rotatedHeight = kvd.Rows[kvs()].Height;
                // A vertical merge start adds the height of each following row whose cell in the
                // same column is Continue. The walk stops at the first row that lacks that column
                // or breaks the merge.
                if (kvd.Rows[rowIndex].Cells[cellIndex].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start) {
                    for (int next = rowIndex + 1; next < kvd.Rows.Count; next++) {
                        if (cellIndex >= kvd.Rows[next].Cells.Count) {
                            break;
                        }
                        if (kvd.Rows[next].Cells[cellIndex].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue) {
                            break;
                        }
                        rotatedHeight += kvd.Rows[next].Height;
                    }
                }
                // When no row height is known, width and height are swapped instead.
                if (rotatedHeight == 0f) {
                    rotatedHeight = (float)height;
                    height = width;
                }
                width = rotatedHeight;
                break;
            }
            }
        }
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)x, (float)y, (float)width, (float)height);
        return new CellBoundsResult(bounds);
    }
    /// <summary>
    /// Returns the row's own height. It is capped by the frame height only when the row is
    /// Exactly-sized and its owner is a framed Table with an exact, non-zero frame height. A null
    /// row yields 0.
    /// </summary>
    private float GetRowHeight(WelriTec.TableRow row) {
        if (row == null) {
            return 0f;
        }
        float height = row.Height;
        if (row.HeightType != WelriTec.Documents.TableRowHeightType.Exactly) {
            return height;
        }
        if (!(row.Owner is WelriTec.Table)) {
            return height;
        }
        WelriTec.Table table = row.Owner as WelriTec.Table;
        if (!table.IsFrame) {
            return height;
        }
        if (table.FrameFormat.FrameHeightRule != WelriTec.FrameSizeRule.Exact) {
            return height;
        }
        if (table.FrameFormat.FrameHeight == 0) {
            return height;
        }
        ushort frameHeight = (ushort)table.FrameFormat.FrameHeight;
        // The top bit of the 16-bit value is masked off, and the rest is divided by 20. For
        // example, 4800 becomes 240, which caps a row of 300 down to 240.
        float frameHeightPoints = (frameHeight & 32767) / 20f;
        if (row.Height > frameHeightPoints) {
            height = frameHeightPoints;
        }
        return height;
    }
    /// <summary>
    /// Returns the cell's LayoutWidth. When that is 0, and the cell does not continue a horizontal
    /// merge, the sum of four spacing values is used instead. A vertical Continue cell takes the
    /// LayoutWidth of the Start cell above it.
    /// </summary>
    private float GetCellWidth(int rowIndex, int cellIndex) {
        WelriTec.TableCell cell = kvd.Rows[rowIndex].Cells[cellIndex];
        bool mergedWithPrevious = false;
        // A Continue cell counts as merged only if the cell to its left exists and has any merge
        // value other than None. Such a cell keeps a zero width rather than the spacing fallback.
        if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue && cellIndex > 0) {
            WelriTec.TableCell previous = kvd.Rows[rowIndex].Cells[cellIndex - 1];
            if (previous != null && previous.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.None) {
                mergedWithPrevious = true;
            }
        }
        float width = cell.LayoutWidth;
        if (width == 0f && !mergedWithPrevious) {
            width = (float)(((BoxSpacing)((DocumentItem)kvd.Rows[rowIndex].Cells[cellIndex]).__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c().fyu() + ((BoxSpacing)((DocumentItem)kvd.Rows[rowIndex].Cells[cellIndex]).__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c().fyv() + ((BoxSpacing)((DocumentItem)kvd.Rows[rowIndex].Cells[cellIndex]).__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyu() + ((BoxSpacing)((DocumentItem)kvd.Rows[rowIndex].Cells[cellIndex]).__n6b86b273ff34fce19d6b804e()).__n6b86b273ff34fce19d6b804e().fyv());
        }
        if (cell.CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue) {
            return width;
        }
        // The scan walks upward from the current row and skips rows too short to have this column.
        // If no Start is found, the width computed above is returned.
        while (rowIndex >= 0) {
            if (kvd.Rows[rowIndex].Cells.Count > cellIndex) {
                cell = kvd.Rows[rowIndex].Cells[cellIndex];
                if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start) {
                    break;
                }
            }
            rowIndex--;
        }
        if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start) {
            width = cell.LayoutWidth;
        }
        return width;
    }
    /// <summary>
    /// Converts a cell's span of grid columns into a width, dividing the difference between two
    /// grid entries by 20. It returns 0 when the first row's pq() reaches past the grid.
    /// </summary>
    private double GetGridWidth(int rowIndex, int cellIndex) {
        if (kvd.Rows[0].pq() + 1 > kvd.TableGrid.Count) {
            return 0d;
        }
        double width = 0d;
        int gridStart = 0;
        // When kus is zero or negative, the span is measured from grid entry 0, whatever the cell
        // index.
        if (kus <= 0) {
            gridStart = kus;
        } else {
            for (int i = 0; i < cellIndex; i++) {
                gridStart += kvd.Rows[rowIndex].Cells[i].GridSpan;
            }
        }
        gridStart = gridStart < 0 ? 0 : gridStart;
        // The end index is capped at the last grid entry. For example, with grid [0, 1440, 2880,
        // 4320], start 1 and span 2, the end is 3 and the width is (4320 - 1440) / 20 = 144.
        int gridEnd = gridStart + kvd.Rows[rowIndex].Cells[cellIndex].GridSpan >= kvd.TableGrid.Count ? kvd.TableGrid.Count - 1 : gridStart + kvd.Rows[rowIndex].Cells[cellIndex].GridSpan;
        int first = gridStart - 1 < 0 ? 0 : gridStart;
        if (first > gridEnd) {
            return width;
        }
        if (gridEnd >= kvd.TableGrid.Count) {
            return width;
        }
        width = (kvd.TableGrid[gridEnd] - kvd.TableGrid[first]) / 20f;
        return width;
    }
    /// <summary>
    /// Does the same grid arithmetic as GetGridWidth, but on a given table. The start is always the
    /// sum of the preceding cells' GridSpans, and a null table gives 0.
    /// </summary>
    private float GetSpannedCellWidth(WelriTec.Table table, int rowIndex, int cellIndex) {
        if (table == null) {
            return 0f;
        }
        float width = 0f;
        int gridStart = 0;
        System.Collections.Generic.List<float> grid = table.TableGrid;
        for (int i = 0; i < cellIndex; i++) {
            gridStart += table.Rows[rowIndex].Cells[i].GridSpan;
        }
        int gridEnd = gridStart + table.Rows[rowIndex].Cells[cellIndex].GridSpan >= grid.Count ? grid.Count - 1 : gridStart + table.Rows[rowIndex].Cells[cellIndex].GridSpan;
        int first = gridStart - 1 < 0 ? 0 : gridStart;
        if (gridEnd >= grid.Count) {
            return width;
        }
        width = (grid[gridEnd] - grid[first]) / 20f;
        return width;
    }
    /// <summary>
    /// Widens the frame to the owner's width plus two spacing values, and stretches it down to the
    /// owner's bottom plus one more spacing value. RectangleF is a value type, so the edits reach
    /// the layout only through the gbj call.
    /// </summary>
    private void ResizeNestedFrame() {
        System.Drawing.RectangleF frame = LayoutGeometry.gbu();
        System.Drawing.RectangleF owner = kuv.gbu();
        frame.Width = owner.Width + (float)(((BoxSpacing)((DocumentItem)kvr()).__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c().fyu() + ((BoxSpacing)((DocumentItem)kvr()).__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c().fyv());
        frame.Height = kuv.gbu().Bottom - frame.Top + (float)((BoxSpacing)((DocumentItem)kvr()).__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c().fyx();
        LayoutGeometry.gbj(frame);
    }
    /// <summary>
    /// Walks the laid-out rows above rowIndex, looking in each for the cell that lines up with this
    /// one. It reports true once a matching cell has tb() set and the same header flag as this row.
    /// Row 0 always returns false.
    /// </summary>
    private bool HasHeaderRowAbove(int rowIndex, int cellIndex) {
        bool hasPrevious = rowIndex > 0;
        int current = rowIndex;
        LayoutNode rowNode = LayoutGeometry.gba()[rowIndex];
        bool isHeader = (rowNode.gbv() as WelriTec.TableRow).IsHeader;
        while (hasPrevious) {
            LayoutNode previousRow = LayoutGeometry.gba()[current - 1];
            bool previousIsHeader = (previousRow.gbv() as WelriTec.TableRow).IsHeader;
            int column = FindColumnIndex(rowIndex, cellIndex, current - 1);
            // When the matching column is past the last cell of the previous row, a header is
            // treated as continuing above.
            if (previousRow.gba().Count <= column) {
                return true;
            }
            if ((previousRow.gba()[column].gbv().__n6b86b273ff34fce19d6b804e() as CellLayout).tb() && isHeader == previousIsHeader) {
                return true;
            }
            current--;
            hasPrevious = current > 0;
        }
        return false;
    }
    /// <summary>
    /// Picks the first cell in the target row whose left edge is at or right of this cell's left
    /// edge. For example, with left 100 and target lefts 0, 80 and 150, it returns 2. If no cell
    /// qualifies, it falls back to the caller's cellIndex.
    /// </summary>
    private int FindColumnIndex(int rowIndex, int cellIndex, int targetRowIndex) {
        System.Drawing.RectangleF cellBounds = LayoutGeometry.gba()[rowIndex].gba()[cellIndex].gbu();
        float left = cellBounds.X;
        for (int i = 0; i < LayoutGeometry.gba()[targetRowIndex].gba().Count; i++) {
            System.Drawing.RectangleF candidate = LayoutGeometry.gba()[targetRowIndex].gba()[i].gbu();
            if (left <= candidate.X) {
                return i;
            }
        }
        return cellIndex;
    }
}
