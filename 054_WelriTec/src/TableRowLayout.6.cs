/*
 * Helpers for laying out table rows. They find the table cell that holds a document object, drop a
 * cell's floating text boxes and tables from the shared floating state, and test keep-with-next
 * formatting across holders and rows. They also check whether a laid-out subtree ends in a page
 * break, grow the row's bounds, and lay out repeated header rows. The header methods share the
 * fields useIndex, selectedColumn, selectedRow and headerRowCount, and ProcessHeaderRows drives
 * ProcessRowParagraphs.
 */
using System;

partial class TableRowLayout : LayoutBase2 {
    /// <summary>
    /// Checks each Owner up the chain, not the start object, so a cell passed in is only found if
    /// it is itself owned by a cell. Returns null when no owner is a TableCell.
    /// </summary>
    WelriTec.TableCell FindContainingCell(WelriTec.DocumentObject A_0) {
        WelriTec.DocumentObject a = A_0;
        while (a != null) {
            if (a.Owner is WelriTec.TableCell) {
                return a.Owner as WelriTec.TableCell;
            }
            a = a.Owner;
        }
        return null;
    }

    /// <summary>
    /// Removes pending floating items whose owner lies in the given cell, together with their
    /// placed entries. BodyLayoutPass.floatingBounds and floatingOwners are parallel lists, so both
    /// lose the same index.
    /// </summary>
    void RemoveStaleCellEntries(WelriTec.TableCell A_0) {
        for (int a = 0; a < LayoutContext().FloatingState().PendingItems().Count; a++) {
            CellLayout b = LayoutContext().FloatingState().PendingItems()[a];
            if (b.Owner() == null) {
                continue;
            }
            WelriTec.TableCell c = FindContainingCell(b.Owner() as WelriTec.DocumentObject);
            if (c != A_0) {
                continue;
            }
            if (b.Owner() is WelriTec.Fields.TextBox) {
                int e = BodyLayoutPass.floatingBounds.Count;
                for (int d = 0; d < e; d++) {
                    if (BodyLayoutPass.floatingBounds[d] == b.Bounds()) {
                        CellLayout p = LayoutContext().FloatingState().PendingItems()[a];
                        LayoutContext().FloatingState().PendingItems().Remove(p);
                        if (LayoutContext().FloatingState().PlacedItems().Contains(p)) {
                            LayoutContext().FloatingState().PlacedItems().Remove(p);
                        }
                        BodyLayoutPass.floatingBounds.RemoveAt(d);
                        BodyLayoutPass.floatingOwners.RemoveAt(d);
                        // Steps the index back so the item that moved into this slot is still
                        // visited.
                        a--;
                        break;
                    }
                }
            } else if (b.Owner() is WelriTec.Table) {
                WelriTec.Formatting.RowFormat.TablePositioning s = (b.Owner() as TableModel).TableFormat().TablePosition;
                int by = BodyLayoutPass.floatingBounds.Count;
                for (int @as = 0; @as < by; @as++) {
                    System.Drawing.RectangleF dc = BodyLayoutPass.floatingBounds[@as];
                    // Widens the stored rectangle by the table's wrap distances before comparing.
                    // For example (10,20,100,50) with left 2, top 3, right 4, bottom 5 becomes
                    // (8,17,106,58).
                    System.Drawing.RectangleF @do = new System.Drawing.RectangleF(dc.X - s.DistanceFromLeft, dc.Y - s.DistanceFromTop, dc.Width + s.DistanceFromRight + s.DistanceFromLeft, dc.Height + s.DistanceFromBottom + s.DistanceFromTop);
                    if (@do == b.Bounds()) {
                        // Only a match with a non-negative vertical position, or one not placed
                        // relative to a paragraph, is removed. Any match still ends the search.
                        if (s.VertPositionEx >= 0f || s.VertRelationTo != WelriTec.VerticalRelation.Paragraph) {
                            CellLayout id = LayoutContext().FloatingState().PendingItems()[a];
                            LayoutContext().FloatingState().PendingItems().Remove(id);
                            if (LayoutContext().FloatingState().PlacedItems().Contains(id)) {
                                LayoutContext().FloatingState().PlacedItems().Remove(id);
                            }
                            BodyLayoutPass.floatingBounds.RemoveAt(@as);
                            BodyLayoutPass.floatingOwners.RemoveAt(@as);
                            a--;
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when the first holder sits in a table cell and its first element has KeepFollow. When
    /// that first element is null, the cell's first paragraph decides, provided a later holder also
    /// keeps with next. An empty or null array gives false.
    /// </summary>
    bool HasKeepWithNextRun(ParagraphHolder[] A_0) {
        if (A_0 == null || A_0.Length <= 0) {
            return false;
        }
        ParagraphHolder a = A_0[0];
        if (a == null || !(a.Container() is WelriTec.TableCell)) {
            return false;
        }
        if (a.Element() == null && HasKeepFollowParagraph(A_0)) {
            WelriTec.TableCell cell = a.Container() as WelriTec.TableCell;
            if (cell.Paragraphs.Count > 0 && cell.Paragraphs[0].Format.KeepFollow) {
                return true;
            }
        }
        if (a.Index() != 0) {
            return false;
        }
        if (a.Element() is WelriTec.Documents.Paragraph && (a.Element() as WelriTec.Documents.Paragraph).Format.KeepFollow) {
            return true;
        }
        ParagraphHolder nested = a.Element() as ParagraphHolder;
        if (nested == null) {
            return false;
        }
        // A nested holder counts through the paragraph that contains it.
        WelriTec.Documents.Paragraph paragraph = nested.Container() as WelriTec.Documents.Paragraph;
        return paragraph != null && paragraph.Format.KeepFollow;
    }

    /// <summary>
    /// Skips index 0, because the caller tests the first holder itself. A_0 must not be null, as it
    /// is not checked here.
    /// </summary>
    bool HasKeepFollowParagraph(ParagraphHolder[] A_0) {
        int b = A_0.Length;
        for (int a = 1; a < b; a++) {
            ParagraphHolder c = A_0[a];
            if (c == null || !(c.Container() is WelriTec.TableCell) || c.Index() != 0) {
                continue;
            }
            if (c.Element() is WelriTec.Documents.Paragraph && (c.Element() as WelriTec.Documents.Paragraph).Format.KeepFollow) {
                return true;
            }
            ParagraphHolder nested = c.Element() as ParagraphHolder;
            if (nested == null) {
                continue;
            }
            WelriTec.Documents.Paragraph paragraph = nested.Container() as WelriTec.Documents.Paragraph;
            if (paragraph != null && paragraph.Format.KeepFollow) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lowers the row count A_1 past trailing rows whose first cell's first paragraph has
    /// KeepFollow, stopping at the first row without it. For example A_1 = 3, with rows 2 and 1
    /// keeping and row 0 not, leaves 1. If every row keeps, the count becomes 0.
    /// </summary>
    void TrimExcessRows(WelriTec.Table A_0, ref int A_1) {
        if (A_1 < 1) {
            return;
        }
        if (A_0.Rows.Count < A_1) {
            return;
        }
        for (int a = A_1 - 1; a > -1; a--) {
            WelriTec.TableRow b = A_0.Rows[a];
            if (b.Cells.Count <= 0 || b.Cells[0].Paragraphs.Count <= 0 || !b.Cells[0].Paragraphs[0].Format.KeepFollow) {
                return;
            }
            A_1 = A_1 - 1;
        }
    }

    bool EndsWithPageBreak(LayoutNode A_0) {
        if (A_0 == null) {
            return false;
        }
        LayoutNode a = A_0;
        // Descends through last children to the deepest trailing leaf.
        while (a.Children().Count > 0) {
            a = a.Children().ItemAt(a.Children().Count - 1);
        }
        if (a == null) {
            return false;
        }
        if (!(a.Entity() is WelriTec.Break)) {
            return false;
        }
        return (a.Entity() as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.PageBreak;
    }

    /// <summary>
    /// Grows the row's bounds to cover the last cell plus A_0's right and bottom padding, which is
    /// zero when ignoreExtent is set. It never shrinks them and keeps the location. For example a
    /// row (0,0,100,20) and a cell ending at 110,25 with padding 5 give size 115×30.
    /// </summary>
    void UpdateCellBounds(LayoutBase2 A_0) {
        System.Drawing.RectangleF a = rowNode.GetBounds();
        System.Drawing.RectangleF b = lastCellNode.GetBounds();
        double c = ignoreExtent ? 0d : A_0.RightPadding();
        double d = ignoreExtent ? 0d : A_0.BottomPadding();
        double p = System.Math.Max(b.Right + c, (double) a.Right);
        double s = System.Math.Max(b.Bottom + d, (double) a.Bottom);
        System.Drawing.SizeF e = new System.Drawing.SizeF((float) (p - a.Left), (float) (s - a.Top));
        rowNode.SetBounds(new System.Drawing.RectangleF(a.Location, e));
    }

    /// <summary>
    /// When useIndex is off, this only advances selectedColumn. Otherwise the row at selectedColumn
    /// must exist and not be a header. Then the table's rows are laid out from the top while they
    /// are headers and the renderer accepts headers, and headerRowCount counts them.
    /// </summary>
    void ProcessHeaderRows() {
        if (!useIndex) {
            selectedColumn++;
            return;
        }
        WelriTec.Table a = ParentControl() as WelriTec.Table;
        WelriTec.TableRow b = a.Rows[selectedColumn];
        if (b == null || b.IsHeader) {
            useIndex = false;
            return;
        }
        for (int c = 0; c < a.Rows.Count; c++) {
            WelriTec.TableRow d = a.Rows[c];
            if (!d.IsHeader || !Renderer().IsHeaderValid) {
                useIndex = false;
                return;
            }
            ProcessRowParagraphs(d);
            headerRowCount++;
        }
    }

    /// <summary>
    /// Skips non-header rows and, via the selectedRow counter, the row equal to selectedColumn,
    /// advancing selectedColumn past it.
    /// </summary>
    void ProcessRowParagraphs(WelriTec.TableRow A_0) {
        if (!A_0.IsHeader || !Renderer().IsHeaderValid) {
            return;
        }
        selectedRow++;
        if (selectedColumn == selectedRow) {
            selectedColumn++;
            return;
        }
        rowNode = new LayoutNode(ParentControl().GetChild(SelectedIndex()));
        System.Drawing.RectangleF e = PageGeometry.ContentBounds();
        // The new row node starts at the content origin with zero size, and later layout grows it.
        rowNode.SetBounds(new System.Drawing.RectangleF(e.Location, default(System.Drawing.SizeF)));
        WelriTec.TableRow row = rowNode.Entity() as WelriTec.TableRow;
        for (int a = 0; a < row.Cells.Count; a++) {
            for (int b = 0; b < row.Cells[a].Items.Count; b++) {
                WelriTec.Documents.Paragraph c = row.Cells[a].Items[b] as WelriTec.Documents.Paragraph;
                if (c == null) {
                    continue;
                }
                for (int d = 0; d < c.Items.Count; d++) {
                    // Resets each text range's split text to its full text, so the repeated header
                    // lays out from whole text.
                    if (c.Items[d] is WelriTec.Fields.TextRange) {
                        ((WelriTec.Fields.TextRange) c.Items[d]).TextToSplit = ((WelriTec.Fields.TextRange) c.Items[d]).Text;
                    }
                }
            }
        }

        LayoutRowCells();
        LayoutRowsAcrossPages();
        hoverIndex = -1;
        WelriTec.TableRow next = A_0.NextSibling as WelriTec.TableRow;
        // Header repetition stops once the next row is missing or is not a header.
        if (next == null || !next.IsHeader) {
            useIndex = false;
        }
    }
}
