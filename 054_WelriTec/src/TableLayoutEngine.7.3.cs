internal partial class TableLayoutEngine : TableLayoutBase {
    /// <summary>
    /// Decides from the first container of a row's items whether the row must stay with the next
    /// one. The first container must be owned by a table cell. If it has no content and a later
    /// item keeps with next, the cell's first paragraph decides. Otherwise only a level-0 container
    /// counts, and the result comes from its paragraph content, or from the paragraph that owns its
    /// nested container.
    /// </summary>
    private bool ShouldKeepWithNext(LayoutContainer[] items) {
        if (items == null || items.Length <= 0) {
            return false;
        }
        LayoutContainer first = items[0];
        if (first == null || !(first.GetOwner() is WelriTec.TableCell)) {
            return false;
        }
        // An empty first container falls back to the cell's own first paragraph, but only when
        // some other item in the row requests keep-with-next.
        if (first.GetContent() == null && ContainsKeepWithNextItem(items)) {
            WelriTec.TableCell cell = first.GetOwner() as WelriTec.TableCell;
            if (cell.Paragraphs.Count > 0 && cell.Paragraphs[0].Format.KeepFollow) {
                return true;
            }
        }
        // Containers at any level other than 0 are nested deeper and never trigger keep-with-next
        // here.
        if (first.GetLevel() != 0) {
            return false;
        }
        WelriTec.Documents.Paragraph paragraph = first.GetContent() as WelriTec.Documents.Paragraph;
        if (paragraph != null && paragraph.Format.KeepFollow) {
            return true;
        }
        LayoutContainer inner = first.GetContent() as LayoutContainer;
        if (inner == null) {
            return false;
        }
        WelriTec.Documents.Paragraph innerParagraph = inner.GetOwner() as WelriTec.Documents.Paragraph;
        return innerParagraph != null && innerParagraph.Format.KeepFollow;
    }

    /// <summary>
    /// Applies the same level-0 paragraph test as ShouldKeepWithNext to every item after the first.
    /// It returns true at the first match and false when the array has one element or none.
    /// </summary>
    private bool ContainsKeepWithNextItem(LayoutContainer[] items) {
        int count = items.Length;
        // The loop starts at 1 because the caller has already examined the first item.
        for (int i = 1; i < count; i++) {
            LayoutContainer item = items[i];
            if (item == null || !(item.GetOwner() is WelriTec.TableCell) || item.GetLevel() != 0) {
                continue;
            }
            WelriTec.Documents.Paragraph paragraph = item.GetContent() as WelriTec.Documents.Paragraph;
            if (paragraph != null && paragraph.Format.KeepFollow) {
                return true;
            }
            LayoutContainer inner = item.GetContent() as LayoutContainer;
            if (inner == null) {
                continue;
            }
            WelriTec.Documents.Paragraph innerParagraph = inner.GetOwner() as WelriTec.Documents.Paragraph;
            if (innerParagraph != null && innerParagraph.Format.KeepFollow) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shrinks rowCount past trailing rows whose first cell's first paragraph keeps with next, so
    /// those rows move along with the row that follows them. For example, with rowCount 5, where
    /// rows 4 and 3 keep with next and row 2 does not, rowCount ends at 3.
    /// </summary>
    private void TrimTableRows(WelriTec.Table table, ref int rowCount) {
        // A rowCount below 1, or one larger than the table's row count, leaves the value unchanged
        // and avoids indexing past the rows.
        if (rowCount < 1 || table.Rows.Count < rowCount) {
            return;
        }
        for (int i = rowCount - 1; i > -1; i--) {
            WelriTec.TableRow row = table.Rows[i];
            // The first row without a cell, without a paragraph, or without keep-with-next stops
            // the trimming.
            if (row.Cells.Count <= 0 || row.Cells[0].Paragraphs.Count <= 0 || !row.Cells[0].Paragraphs[0].Format.KeepFollow) {
                return;
            }
            rowCount = rowCount - 1;
        }
    }

    /// <summary>
    /// Descends through the last child at each level down to the deepest trailing box. Returns true
    /// only when that box's container is a Break of type PageBreak.
    /// </summary>
    private bool EndsWithPageBreak(LayoutBox3 box) {
        if (box == null) {
            return false;
        }
        LayoutBox3 last = box;
        while (last.Children().Count > 0) {
            last = last.Children()[last.Children().Count - 1];
        }
        if (last == null) {
            return false;
        }
        WelriTec.Break pageBreak = last.Container() as WelriTec.Break;
        return pageBreak != null && pageBreak.BreakType == WelriTec.Documents.BreakType.PageBreak;
    }

    /// <summary>
    /// Grows the current row box so that it covers the content box plus the cell's right and bottom
    /// spacing; it never shrinks the box. For example, with a row spanning Left 10 to Right 100 and
    /// Top 0 to Bottom 50, content Right 95 and Bottom 40, and spacing 8, the right edge becomes
    /// max(103, 100) = 103, giving width 93, and the bottom becomes max(48, 50) = 50, giving height
    /// 50.
    /// </summary>
    private void ArrangeCellBounds(TableLayoutBase cellLayout) {
        System.Drawing.RectangleF rowBounds = rowBox.Bounds();
        System.Drawing.RectangleF contentBounds = contentBox.Bounds();
        // When ignoreSpacing is set, both spacings count as zero, so only the content edge
        // competes with the row edge.
        double rightSpacing = ignoreSpacing ? 0d : cellLayout.GetRightSpacing();
        double bottomSpacing = ignoreSpacing ? 0d : cellLayout.GetBottomSpacing();
        double right = System.Math.Max(contentBounds.Right + rightSpacing, (double)rowBounds.Right);
        double bottom = System.Math.Max(contentBounds.Bottom + bottomSpacing, (double)rowBounds.Bottom);
        System.Drawing.SizeF size = new System.Drawing.SizeF((float)(right - rowBounds.Left), (float)(bottom - rowBounds.Top));
        rowBox.Bounds(new System.Drawing.RectangleF(rowBounds.Location, size));
    }

    /// <summary>
    /// Advances the row index when no header repeat is pending. Otherwise it lays out the table's
    /// leading header rows again, in order, counting each one in repeatedHeaderCount.
    /// </summary>
    private void ProcessHeaderRows() {
        if (!isRepeatingHeader) {
            currentRowIndex++;
            return;
        }
        WelriTec.Table hostTable = GetHost() as WelriTec.Table;
        WelriTec.TableRow currentRow = hostTable.Rows[currentRowIndex];
        // Reaching a row that is itself a header ends the repeat, because the header rows are
        // being laid out in their normal place.
        if (currentRow == null || currentRow.IsHeader) {
            isRepeatingHeader = false;
            return;
        }
        for (int i = 0; i < hostTable.Rows.Count; i++) {
            WelriTec.TableRow row = hostTable.Rows[i];
            // Header rows are taken from the start of the table, and the first non-header row ends
            // both the loop and the repeat.
            if (!row.IsHeader) {
                isRepeatingHeader = false;
                return;
            }
            SplitRowText(row);
            repeatedHeaderCount++;
        }
    }

    /// <summary>
    /// Lays out one header row again. When currentRowIndex equals the incremented headerRowCounter,
    /// the row is skipped by advancing the index instead. Otherwise a fresh row box is created at
    /// the page origin with zero size and then filled by LayoutRowCells and LayoutRows.
    /// </summary>
    private void SplitRowText(WelriTec.TableRow row) {
        if (!row.IsHeader) {
            return;
        }
        headerRowCounter++;
        if (currentRowIndex == headerRowCounter) {
            currentRowIndex++;
            return;
        }
        rowBox = new LayoutBox3(GetHost().GetChild(GetSelectedIndex()));
        LayoutBox3 box = rowBox;
        System.Drawing.RectangleF pageBounds = PageGeometry.GetBounds();
        box.Bounds(new System.Drawing.RectangleF(pageBounds.Location, default(System.Drawing.SizeF)));
        for (int cellIndex = 0; cellIndex < (rowBox.Container() as WelriTec.TableRow).Cells.Count; cellIndex++) {
            for (int itemIndex = 0; itemIndex < (rowBox.Container() as WelriTec.TableRow).Cells[cellIndex].Items.Count; itemIndex++) {
                WelriTec.Documents.Paragraph paragraph = (rowBox.Container() as WelriTec.TableRow).Cells[cellIndex].Items[itemIndex] as WelriTec.Documents.Paragraph;
                if (paragraph == null) {
                    continue;
                }
                // Every text range gets its full Text copied into TextToSplit, so the repeated
                // header is split starting from its complete text.
                for (int i = 0; i < paragraph.Items.Count; i++) {
                    WelriTec.Fields.TextRange textRange = paragraph.Items[i] as WelriTec.Fields.TextRange;
                    if (textRange != null) {
                        textRange.TextToSplit = textRange.Text;
                    }
                }
            }
        }
        LayoutRowCells();
        LayoutRows();
        // splitCellIndex is reset to -1 after the layout.
        splitCellIndex = -1;
        WelriTec.TableRow nextRow = row.NextSibling as WelriTec.TableRow;
        // The repeat continues only while the next sibling row is also a header.
        if (nextRow == null || !nextRow.IsHeader) {
            isRepeatingHeader = false;
        }
    }

    /// <summary>
    /// Computes the final bounds of the current row box. The first step merges each cell's settings
    /// into the row format and raises the height to the minimum height of each cell that starts or
    /// continues a vertical merge. The height is then chosen from the row format: an exact height,
    /// the flagged-format rules, or the tallest qualifying cell. The result is written back to
    /// rowBox.
    /// </summary>
    private void MeasureCellHeights() {
        int sampleTextKey = 6;
        System.Drawing.RectangleF bounds = rowBox.Bounds();
        double maxPadding = 0d;
        CellFormat3 rowFormat = rowBox.Container().GetFormat() as CellFormat3;
        for (int i = 0; i < rowBox.Children().Count; i++) {
            LayoutBox3 child = rowBox.Children()[i];
            CellFormat3 cellFormat = child.Container().GetFormat() as CellFormat3;
            // Each cell's settings are applied onto the row format in turn, so the later height
            // checks see the combined settings.
            rowFormat.Apply(cellFormat.GetSettings());
            bool merged = cellFormat.IsVerticalMerged();
            bool nextMerged = false;
            // maxPadding keeps the largest top-plus-bottom spacing among the cells. It is added to
            // a non-exact row height.
            maxPadding = System.Math.Max(maxPadding, child.Container().GetFormat().GetSpacing().Top() + child.Container().GetFormat().GetSpacing().Bottom());
            // Only a row that is not the last can have a vertically merged cell directly below,
            // found through the matching column.
            if (GetSelectedIndex() != GetHost().GetItemCount() - 1) {
                int column = FindMatchingCellIndex(GetSelectedIndex(), i);
                DocumentContext2 nextCell = GetHost().GetItem(GetSelectedIndex() + 1, column);
                if (nextCell != null) {
                    nextMerged = (((LayoutItem)nextCell).GetFormat() as CellFormat3).IsVerticalMerged();
                }
            }
            if (!merged && !cellFormat.IsMergeStart()) {
                continue;
            }
            // A cell whose merge continues into the next row is skipped unless the layout has been
            // split, so its minimum height is counted where the merge ends.
            if (nextMerged && layoutState != Spire.Layouting.LayoutState.Splitted) {
                continue;
            }
            int heightIndex = i;
            // After the first row, the minimum-height slot is located by the cell's X position
            // rather than its index, since merged columns can shift cell indexes.
            if (GetSelectedIndex() > 0 && GeometryHelper.GetItems().Count > 0) {
                System.Drawing.RectangleF childBounds = child.Bounds();
                heightIndex = FindCellIndexAtX(childBounds.X, i);
            }
            bounds.Height = (float)System.Math.Max(cellMinHeights[heightIndex], (double)bounds.Height);
        }

        double height = rowFormat.GetHeight();
        if (!rowFormat.IsHeightExact()) {
            height += (float)maxPadding;
        }
        System.Drawing.RectangleF pageBounds = PageGeometry.GetBounds();
        if (pageBounds.Width > 0f) {
            System.Drawing.RectangleF clientBounds = PageGeometry.GetBounds();
            bounds.Width = clientBounds.Width;
        }

        if (rowFormat.IsHeightExact() && height > 0d) {
            bounds.Height = (float)height;
        }
        else if (rowFormat.IsFlagSet()) {
            if (rowFormat.GetHeight() != 0d) {
                bounds.Height = (float)height;
            }
            else {
                System.Drawing.SizeF textSize;
                // When no row height is set, the height of a sample string in the first cell's
                // last paragraph break font is added. The font comes from the drawing context when
                // it resolves fonts, and otherwise directly from the format.
                if (GetDrawingContext().ResolvesFonts()) {
                    textSize = GetDrawingContext().MeasureString(WelriTec.Collections.ColumnCollection.b("", sampleTextKey), GetDrawingContext().GetFont(hostTable.Rows[GetSelectedIndex()].Cells[0].LastParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null);
                }
                else {
                    textSize = GetDrawingContext().MeasureString(WelriTec.Collections.ColumnCollection.b("", sampleTextKey), hostTable.Rows[GetSelectedIndex()].Cells[0].LastParagraph.BreakCharacterFormat.Font, (System.Drawing.StringFormat)null);
                }
                bounds.Height = (float)height + textSize.Height;
            }
        }
        else {
            bool hasFlaggedCell = false;
            for (int i = 0; i < rowBox.Children().Count; i++) {
                if (rowBox.Children()[i].Container().GetFormat().IsFlagSet()) {
                    hasFlaggedCell = true;
                    break;
                }
            }
            if (hasFlaggedCell) {
                float maxHeight = 0f;
                for (int i = 0; i < rowBox.Children().Count; i++) {
                    System.Drawing.RectangleF childBounds = rowBox.Children()[i].Bounds();
                    float childHeight = childBounds.Height;
                    LayoutItem item = rowBox.Children()[i].Container();
                    WelriTec.TableCell cell;
                    if (item is WelriTec.TableCell) {
                        cell = item as WelriTec.TableCell;
                    }
                    else if (item is LayoutContainer && ((LayoutContainer)item).GetOwner() is WelriTec.TableCell) {
                        cell = ((LayoutContainer)item).GetOwner() as WelriTec.TableCell;
                    }
                    else {
                        cell = null;
                    }
                    // Flagged cells, cells inside a vertical merge, non-cell items and children no
                    // taller than the current maximum do not raise maxHeight.
                    if (item.GetFormat().IsFlagSet() || !(maxHeight < childHeight) || cell == null) {
                        continue;
                    }
                    if (cell.CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.None) {
                        continue;
                    }
                    maxHeight = childHeight;
                }
                bounds.Height = (float)System.Math.Max((double)maxHeight, height);
            }
            else {
                bounds.Height = (float)System.Math.Max((double)bounds.Height, height);
            }
            // A text box that fits its shape to the text takes the content height plus the bottom
            // internal margin, replacing the value computed above.
            if (hostTable.TextBoxFormat != null && hostTable.TextBoxFormat.IsFitShapeToText) {
                System.Drawing.RectangleF contentBounds = contentBox.Bounds();
                bounds.Height = contentBounds.Height + hostTable.TextBoxFormat.InternalMargin.Bottom;
            }
        }
        rowBox.Bounds(bounds);
    }
}
