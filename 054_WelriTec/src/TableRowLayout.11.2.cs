/*
 * Helpers for laying out a table row. GetCellRightEdges gathers the distinct running right edges
 * of the cells in every row. MeasureNestedTableWidth fills a CellGrid with one CellMap per row
 * and, when every row produced cells, writes the grid's column widths back into the cells as fixed
 * widths. FitRowBounds narrows the requested rectangle before handing it to oyn. LayoutCellArea
 * lays out one cell, or re-lays it out when floating content overlaps, and keeps the wrapping row
 * item in rib. ClipTableItems labels and narrows nested table items that extend past a given x
 * position.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2 {

    /// <summary>
    /// 得到表格中所有单元格右边的位置的集合。
    /// </summary>
    /// <param name="A_0">表格。</param>
    /// <returns>右边的位置集合。</returns>
    private System.Collections.ArrayList GetCellRightEdges(Table A_0) {
        // Holds boxed floats; Contains compares them with Equals, so an edge is skipped only when
        // it matches an existing one exactly.
        System.Collections.ArrayList rightEdges = new System.Collections.ArrayList();

        for (int i = 0; i < A_0.Rows.Count; i++) {
            TableRow row = A_0.Rows[i];
            // The running sum restarts for each row. For example, widths 100 and 50 give edges 100
            // and 150, and a later row of 150 adds nothing new.
            float right = 0;
            for (int j = 0; j < row.Cells.Count; j++) {
                TableCell cell = row.Cells[j];
                float cellWidth = cell.LayoutWidth;
                right += cellWidth;

                if (rightEdges.Contains(right) == false) {
                    rightEdges.Add(right);
                }
            }
        }

        // Sorts ascending with the default comparer. A table with no rows or cells returns an
        // empty list.
        rightEdges.Sort();

        return rightEdges;
    }

    /// <summary>
    /// 计算嵌套表格的宽度。
    /// </summary>
    /// <param name="A_0">表格。</param>
    /// <param name="A_1">左右边距的长度。</param>
    /// <returns>宽度。</returns>
    private float MeasureNestedTableWidth(Table A_0, float A_1) {
        // These locals can be replaced at 134–135, and the new values then apply to minWidth for
        // all later cells and rows.
        float leftPadding = A_0.TableFormat.Paddings.Left;
        float rightPadding = A_0.TableFormat.Paddings.Right;

        // Any table whose LayoutWidth exceeds 11 is not measured and contributes 0.
        if (A_0.LayoutWidth > 11) {
            return 0;
        }

        // Only the first cell of the first row is checked, so the table needs at least one row
        // with one cell. A percentage cell returns the caller's A_1 unchanged.
        if (A_0.Rows[0].Cells[0].WidthType == WidthType2.Percentage) {
            return A_1;
        }

        using (CellGrid grid = new CellGrid()) {
            for (int i = 0; i < A_0.Rows.Count; i++) {
                CellMap cellMap = new CellMap(grid);
                TableRow row = this.rii.Rows[i];

                // Grid column where the current cell starts, advanced at 143–146 by the spans of
                // the preceding cells.
                int columnIndex = 0;
                for (int j = 0; j < row.Cells.Count; j++) {
                    TableCell cell = row.Cells[j];

                    // minWidth is the larger of 10 and the combined paddings: 5.4 + 5.4 gives
                    // 10.8, while 2 + 3 gives 10.
                    float minWidth = rightPadding + leftPadding < 10 ? 10 : rightPadding + leftPadding;
                    CellFormatBuilder builder = new CellFormatBuilder(cellMap);

                    // A percentage width is the base width times Scaling / 100, so 400 × 25 / 100
                    // = 100. The base switches to bzj() when the table's preferred width is also a
                    // percentage.
                    if (cell.WidthType == WidthType2.Percentage) {
                        float tableWidth = A_0.LayoutWidth;

                        if (A_0.PreferredTableWidth.vqc() == WidthType2.Percentage) {
                            tableWidth = A_0.bzj();
                        }

                        builder.rop(tableWidth * cell.Scaling / 100);
                    } else {
                        builder.rop(cell.LayoutWidth);
                    }
                    builder.rot(cell.CellFormat.HorizontalMerge);
                    builder.rov((int)cell.GridSpanEx);

                    // Such cells keep the preset width and skip both the content measurement and
                    // the column-index steps below.
                    if (cell.LayoutWidth > minWidth || cell.Paragraphs.Count <= 0) {
                        cellMap.SetCell(j, builder);
                        continue;
                    }

                    float contentWidth = 0;
                    float maxWidth = 0;
                    float width = 0;

                    if (cell.Paragraphs[0].Items.Count > 0) {
                        // contentWidth is not reset between paragraphs, so it keeps growing across
                        // the cell. maxWidth records the largest value reached after each
                        // paragraph.
                        for (int paragraphIndex = 0; paragraphIndex < cell.Paragraphs.Count; paragraphIndex++) {
                            // Manual enumeration that disposes the enumerator when it is
                            // IDisposable, matching what foreach does.
                            System.Collections.IEnumerator enumerator = cell.Paragraphs[paragraphIndex].Items.GetEnumerator();
                            try {
                                while (enumerator.MoveNext()) {
                                    object o = enumerator.Current;

                                    if (o is WelriTec.Fields.TextRange) {
                                        SizeF textSize = new SizeF(0, 0);
                                        string text = (o as WelriTec.Fields.TextRange).Text;

                                        if (this.oyg().eic()) {
                                            FontHandle fontHandle = this.oyg().emq((o as WelriTec.Fields.TextRange).CharacterFormat);
                                            this.oyg().emn(text, fontHandle, null);
                                        } else {
                                            Font font = this.oyg().emj((o as WelriTec.Fields.TextRange).CharacterFormat);
                                            this.oyg().emw(text, font, null);
                                        }

                                        // Usable page width from the first section, for example
                                        // 612 − 72 − 72 = 468.
                                        float docWidth = (o as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.PageSize.Width - (o as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.Margins.Left - (o as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.Margins.Right;
                                        contentWidth += textSize.Width;
                                        // When the running total passes the usable width, it drops
                                        // to that width split evenly over the row's cells, for
                                        // example 468 / 4 = 117.
                                        if (contentWidth > docWidth) {
                                            contentWidth = docWidth / row.Cells.Count;
                                        }
                                    } else if (o is WelriTec.Fields.DocPicture) {
                                        contentWidth += (o as WelriTec.Fields.DocPicture).Width;
                                    } else if (o is WelriTec.Table) {
                                        // Recursion passes the same A_1, so a nested percentage
                                        // table adds A_1.
                                        contentWidth += this.MeasureNestedTableWidth(o as WelriTec.Table, A_1);
                                    } else if (o is WelriTec.Fields.TextBox) {
                                        contentWidth += (o as WelriTec.Fields.TextBox).Format.Width;
                                    }
                                }
                            } finally {
                                System.IDisposable disposable = enumerator as System.IDisposable;
                                if (disposable != null) {
                                    disposable.Dispose();
                                }
                            }

                            maxWidth = System.Math.Max(maxWidth, contentWidth);
                        }
                    }

                    // A cell with nothing measured gets width 2 and no padding.
                    width = maxWidth == 0 ? 2 : maxWidth;

                    if (maxWidth != 0) {
                        // Paddings of 1 or less become 5.5 each, so content of 80 becomes 80 + 5.5
                        // + 5.5 = 91.
                        leftPadding = leftPadding <= 1 ? 5.5f : leftPadding;
                        rightPadding = rightPadding <= 1 ? 5.5f : rightPadding;
                        width = maxWidth + leftPadding + rightPadding;
                    }

                    // Overrides the width set at 72 or 74 with the measured one.
                    builder.rop(width);
                    builder.rot(row.Cells[j].CellFormat.HorizontalMerge);
                    builder.rov((int)row.Cells[j].GridSpanEx);

                    // Cells with spans 2, 1, 1 get column indexes 0, 2 and 3.
                    if (j - 1 >= 0 && row.Cells[j - 1].GridSpanEx > 1) {
                        columnIndex += row.Cells[j - 1].GridSpanEx;
                    } else if (j != 0) {
                        columnIndex++;
                    }

                    builder.ros(columnIndex);
                    cellMap.SetCell(j, builder);
                }

                // Rows without cells are not added to the grid, which then blocks the write-back
                // at 158.
                if (cellMap.Count > 0) {
                    grid.rlj(i, cellMap);
                }
            }

            // Widths are written back only when the grid has exactly one entry per table row.
            if (grid.rkx() > 0 && grid.rkx() == A_0.Rows.Count) {
                for (int gridRow = 0; gridRow < grid.rkx(); gridRow++) {
                    CellMap rowMap = grid.rls(gridRow);
                    for (int gridColumn = 0; gridColumn < rowMap.Count; gridColumn++) {
                        CellFormatBuilder key = rowMap.FindCell(gridColumn);
                        float columnWidth = grid.rlv(key.roy());
                        // Each cell is marked Fixed with the grid width. CellsWidth is indexed by
                        // cell position, so the last row written decides each entry.
                        A_0.Rows[gridRow].Cells[gridColumn].LayoutWidth = columnWidth;
                        A_0.Rows[gridRow].Cells[gridColumn].WidthType = WidthType2.Fixed;
                        rja().CellsWidth[gridColumn] = columnWidth;
                    }
                }
            }

            // The result is read before the using block disposes the grid.
            return grid.rll();
        }
    }


    /// <summary>
    /// 调整期望的面积并应用到当前布局。
    /// </summary>
    /// <param name="A_0">期望的面积。</param>
    /// <param name="A_1">是否先应用行对齐。</param>
    private void FitRowBounds(ref RectangleF A_0, bool A_1) {
        RowBoundsInfo rowBounds = this.rja();

        // Cell widths are calculated at most once per table, from the requested width.
        if (this.rii.IsHasCaculatedCellWidth == false) {
            CalculateTableWidth(this.rii, A_0.Width);
        }

        WelriTec.Formatting.Paddings b = new WelriTec.Formatting.Paddings();

        // Alignment runs before the height clamp and the spacing, so both act on the aligned
        // rectangle.
        if (A_1) {
            ApplyRowAlignment(ref A_0);
        }

        // The height can only shrink, and only when the row already has a positive height smaller
        // than the request.
        if (this.rja().Height > 0 && rowBounds.Height < A_0.Height) {
            A_0.Height = rowBounds.Height;
        }

        // A_0 is passed by reference, so the caller receives the rectangle after spacing as well
        // as the clamp.
        ApplyCellSpacing(ref A_0);
        this.oyn(A_0, b);
    }

    /// <summary>
    /// 布局单元格并设置当前面积。
    /// </summary>
    /// <param name="A_0">布局对象。</param>
    /// <param name="A_1">期望面积。</param>
    private void LayoutCellArea(LayoutBase2 A_0, RectangleF A_1) {
        LayoutItem layoutItem = null;

        TableCell cell = null;
        // The element is either a TableCell or a wrapper whose crh() returns the cell.
        if (A_0.oyk() is TableCell) {
            cell = (object)A_0.oyk() as TableCell;
        } else {
            cell = ((object)A_0.oyk() as ElementWrapper).crh() as TableCell;
        }

        TableCell previousCell = null;
        // When rhx is positive, the cell at rhx − 1 in row rjc() serves as the previous cell.
        if (this.rhx > 0) {
            previousCell = this.rii.Rows[rjc()].Cells[this.rhx - 1];
        }

        // A continued horizontal merge after a merged cell is not laid out. It gets an empty item
        // that occupies A_1.
        if (cell != null && cell.CellFormat.HorizontalMerge == CellMerge.Continue
            && previousCell != null && previousCell.CellFormat.HorizontalMerge != CellMerge.None) {
            layoutItem = new LayoutItem(cell);
            layoutItem.Box = A_1;
        } else {
            ((object)A_0.oye() as CellLayout).pfi(((object)this.ria.Owner.__n6b86b273ff34fce19d6b804e() as CellLayout).pfh());
            ((object)A_0.oye() as CellLayout).pfq((float)(A_1.X + A_0.oye().__ne29c9c180c6279b0b02abd6a().iqg() + A_0.oye().__nc6f3ac57944a531490cd3990().iqg()));
            ((object)A_0.oye() as CellLayout).pfs((float)(A_1.Y + A_0.oye().__ne29c9c180c6279b0b02abd6a().iqj() + A_0.oye().__nc6f3ac57944a531490cd3990().iqj()));
            // The three calls above pass pfh() and a position offset from A_1 by iqg and iqj
            // values. oyn then lays the cell out in A_1.
            layoutItem = A_0.oyn(A_1);

            bool overlaps = false;
            // The search stops at the first child whose box lie reports for the owner.
            for (int p = 0; p < layoutItem.Children.Count; p++) {
                overlaps = oyg().eiz().lie(layoutItem.Children.ivk(p).Box, layoutItem.Owner, true);

                if (overlaps) {
                    break;
                }
            }

            // On overlap, floating wrap is reset and footnotes of the previous rib are processed.
            // The cell's floating objects are extracted, and the previous cell element, after
            // oyn(true), re-lays out in A_1.
            if (overlaps) {
                ResetFloatingWrap(layoutItem);
                ProcessFootnoteItems(this.rib);
                LayoutBase2 s = GetPreviousCellElement();
                s.oyn(true);
                ExtractCellFloatingObjects(cell);
                layoutItem = s.oyn(A_1);
            }
        }

        AdjustCellHeight(layoutItem);
        DocumentElement2 element = A_0.oyk();
        RectangleF bounds = layoutItem.Box;

        // Wraps the cell item as the only child of a row-level item, copying its split flag and
        // box.
        LayoutItem rowItem = new LayoutItem(element, bounds.Location);
        rowItem.Children.ivi(layoutItem);
        rowItem.IsSplit = layoutItem.IsSplit;
        rowItem.Box = layoutItem.Box;

        // rib is replaced on each call, and the overlap path above reads the previous value.
        this.rib = rowItem;

        RectangleF itemBounds = layoutItem.Box;
        // Both sides are rounded, so 100.4 against a limit of 100.6 compares 100 with 101 and sets
        // no label.
        if (System.Math.Round((double)itemBounds.Right) > System.Math.Round(A_1.Right + A_0.oye().__ne29c9c180c6279b0b02abd6a().iql())) {
            this.rib.Label = WelriTec.BookmarkStart.b("", 12);
        }
    }

    /// <summary>
    /// 裁剪超出可用宽度的表格元素。
    /// </summary>
    /// <param name="A_0">父元素。</param>
    /// <param name="A_1">可用的宽度。</param>
    private void ClipTableItems(LayoutItem A_0, float A_1) {
        // Only children of A_0's first child are scanned, so A_0 must have at least one child.
        for (int a = 0; a < A_0.Children.ivk(0).Children.Count; a++) {
            if (!(A_0.Children.ivk(0).Children.ivk(a).Owner is Table)) {
                continue;
            }

            RectangleF parentBounds = A_0.Box;
            // Only tables whose right edge passes the parent's right edge are clipped.
            if (!(parentBounds.Right < A_0.Children.ivk(0).Children.ivk(a).Box.Right)) {
                continue;
            }

            LayoutItem tableItem = A_0.Children.ivk(0).Children.ivk(a);
            Table table = tableItem.Owner as Table;

            // Floating text-box tables in front of or behind text are left untouched, and all
            // other tables are clipped.
            bool clip = !table.IsTextBox
                || (table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText
                && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind);

            if (!clip) {
                continue;
            }

            tableItem.Label = WelriTec.BookmarkStart.b("", 12);
            tableItem.LeftEdge = A_1;

            for (int c = 0; c < tableItem.Children.Count; c++) {
                LayoutItem rowItem = tableItem.Children.ivk(c);
                rowItem.Label = WelriTec.BookmarkStart.b("", 12);
                rowItem.LeftEdge = A_1;

                for (int e = 0; e < rowItem.Children.Count; e++) {
                    RectangleF cellBounds = rowItem.Children.ivk(e).Box;

                    // A cell straddling A_1 is labelled, and its row is resized by A_1 −
                    // A_0.Box.X, for example 500 − 72 = 428. A cell starting past A_1 gets an
                    // empty box. Cells ending at or before A_1, or starting exactly at it, are
                    // unchanged.
                    if (cellBounds.Right > A_1 && cellBounds.Left < A_1) {
                        rowItem.Children.ivk(e).Label = WelriTec.BookmarkStart.b("", 12);
                        rowItem.Children.ivk(e).LeftEdge = A_1;
                        rowItem.ResizeToFit(A_1 - A_0.Box.X, 0F, A_1 - A_0.Box.X, 0F);
                    } else if (cellBounds.Left > A_1) {
                        rowItem.Children.ivk(e).Box = new RectangleF();
                        rowItem.Children.ivk(e).Children.ivh(0);
                    }
                }
            }
        }
    }
}
