internal partial class TableRowLayout : LayoutBase2 {
    /// <summary>
    /// Walks the layout tree depth-first, taking text-box tables and pictures that float in front
    /// of or behind text out of text wrapping and registering them as overlays instead. Such a
    /// child is handled whole: the continue skips the recursive call, so nothing inside it is
    /// visited. Other children are searched recursively. A null item does nothing.
    /// </summary>
    private void ResetFloatingWrap(LayoutItem item) {
        if (item != null) {
            foreach (LayoutItem child in item.Children()) {
                if (child.Owner() as WelriTec.Table != null && (child.Owner() as WelriTec.Table).IsTextBox) {
                    if ((child.Owner() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (child.Owner() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind) {
                        // Wrapping is removed before the overlay is added, so surrounding text no
                        // longer flows around an object drawn over or under it.
                        GetLayoutContext().GetFloatingManager().RemoveWrapping(child);
                        GetLayoutContext().GetFloatingManager().AddOverlay(child);
                        continue;
                    }
                }
                if (child.Owner() is WelriTec.Fields.DocPicture) {
                    if ((child.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || (child.Owner() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind) {
                        GetLayoutContext().GetFloatingManager().RemoveWrapping(child);
                        GetLayoutContext().GetFloatingManager().AddOverlay(child);
                        continue;
                    }
                }
                ResetFloatingWrap(child);
            }
        }
    }
    /// <summary>
    /// Registers each footnote found under the item with the floating manager. A footnote's own
    /// subtree is not searched further, so footnotes nested inside it are not registered
    /// separately.
    /// </summary>
    private void ProcessFootnoteItems(LayoutItem item) {
        if (item != null) {
            foreach (LayoutItem child in item.Children()) {
                if (child.Owner() is WelriTec.Fields.Footnote) {
                    GetLayoutContext().GetFloatingManager().AddFootnote(child);
                } else {
                    ProcessFootnoteItems(child);
                }
            }
        }
    }
    /// <summary>
    /// Climbs the owner chain and returns the nearest TableCell above the object. The object itself
    /// is never tested, only its owners. Returns null when the chain ends without a cell or when
    /// the argument is null.
    /// </summary>
    private WelriTec.TableCell FindOwningCell(WelriTec.DocumentObject documentObject) {
        WelriTec.DocumentObject current = documentObject;
        while (current != null) {
            if (current.Owner is WelriTec.TableCell) {
                return current.Owner as WelriTec.TableCell;
            }
            current = current.Owner;
        }
        return null;
    }
    /// <summary>
    /// Removes from the floating manager every floating text box or table whose nearest owning cell
    /// is the given cell and whose bounds match an entry in FloatingObjectLayouter's recorded
    /// bounds. That entry is removed from the pending list too, and the parallel FloatingBounds and
    /// FloatingEntries lists lose the same index so they stay aligned.
    /// </summary>
    private void ExtractCellFloatingObjects(WelriTec.TableCell cell) {
        int i = 0;
        // The count is re-read on every pass because items are removed from this list inside the
        // loop.
        while (i < GetLayoutContext().GetFloatingManager().FloatingItems().Count) {
            FloatingItem floatingItem = GetLayoutContext().GetFloatingManager().FloatingItems()[i];
            if (floatingItem.Entity() != null) {
                WelriTec.TableCell owner = FindOwningCell(floatingItem.Entity() as WelriTec.DocumentObject);
                if (owner == cell) {
                    if (floatingItem.Entity() is WelriTec.Fields.TextBox) {
                        // Text boxes are matched by exact equality of the recorded bounds with the
                        // item's bounds.
                        int j = 0, count = FloatingObjectLayouter.FloatingBounds.Count;
                        while (j < count) {
                            if (FloatingObjectLayouter.FloatingBounds[j] == floatingItem.Bounds()) {
                                FloatingItem removedItem = GetLayoutContext().GetFloatingManager().FloatingItems()[i];
                                GetLayoutContext().GetFloatingManager().FloatingItems().Remove(removedItem);
                                if (GetLayoutContext().GetFloatingManager().PendingItems().Contains(removedItem)) {
                                    GetLayoutContext().GetFloatingManager().PendingItems().Remove(removedItem);
                                }
                                FloatingObjectLayouter.FloatingBounds.RemoveAt(j);
                                FloatingObjectLayouter.FloatingEntries.RemoveAt(j);
                                // Offsets the i++ below, so the item that shifted into slot i
                                // after the removal is examined next instead of being skipped.
                                i--;
                                break;
                            }
                            j++;
                        }
                    } else if (floatingItem.Entity() is WelriTec.Table) {
                        // The table's distance-from-text margins are needed because its floating
                        // item bounds include that padding.
                        WelriTec.Formatting.RowFormat.TablePositioning position = (floatingItem.Entity() as PositionedObject).GetRowFormat().TablePosition;
                        int j = 0, count = FloatingObjectLayouter.FloatingBounds.Count;
                        while (j < count) {
                            System.Drawing.RectangleF bounds = FloatingObjectLayouter.FloatingBounds[j];
                            // Grows the recorded bounds by the margins on each side. Example:
                            // X=100, Width=200, DistanceFromLeft=5, DistanceFromRight=5 gives X=95
                            // and Width=210.
                            System.Drawing.RectangleF paddedBounds = new System.Drawing.RectangleF(bounds.X - position.DistanceFromLeft, bounds.Y - position.DistanceFromTop, bounds.Width + position.DistanceFromRight + position.DistanceFromLeft, bounds.Height + position.DistanceFromBottom + position.DistanceFromTop);
                            if (paddedBounds == floatingItem.Bounds()) {
                                // A matched table positioned above its paragraph (negative
                                // VertPositionEx with a Paragraph vertical relation) is left in
                                // place. The loop still breaks, so no further bounds are checked
                                // for it.
                                if (position.VertPositionEx >= 0f || (position.VertPositionEx < 0f && position.VertRelationTo != WelriTec.VerticalRelation.Paragraph)) {
                                    FloatingItem removedItem = GetLayoutContext().GetFloatingManager().FloatingItems()[i];
                                    GetLayoutContext().GetFloatingManager().FloatingItems().Remove(removedItem);
                                    if (GetLayoutContext().GetFloatingManager().PendingItems().Contains(removedItem)) {
                                        GetLayoutContext().GetFloatingManager().PendingItems().Remove(removedItem);
                                    }
                                    FloatingObjectLayouter.FloatingBounds.RemoveAt(j);
                                    FloatingObjectLayouter.FloatingEntries.RemoveAt(j);
                                    i--;
                                }
                                break;
                            }
                            j++;
                        }
                    }
                }
            }
            i++;
        }
    }
    /// <summary>
    /// Decides whether a row split starting at these wrappers must stay with what follows. The
    /// first wrapper must wrap a TableCell.
    /// </summary>
    private bool ShouldKeepWithNext(ElementWrapper[] wrappers) {
        if (wrappers == null || wrappers.Length <= 0) {
            return false;
        }
        ElementWrapper first = wrappers[0];
        if (first == null || !(first.Element() is WelriTec.TableCell)) {
            return false;
        }
        // Without a parent, the row is kept with the next only if a later cell starts in a
        // keep-with-next paragraph and this cell's first paragraph also has KeepFollow.
        if (first.Parent() == null && HasKeepWithNextParagraph(wrappers)) {
            if ((first.Element() as WelriTec.TableCell).Paragraphs.Count > 0 && (first.Element() as WelriTec.TableCell).Paragraphs[0].Format.KeepFollow) {
                return true;
            }
        }
        // Otherwise the cell must start at its beginning, and its parent must be a keep-with-next
        // paragraph, held either directly or through a wrapper.
        if (first.StartIndex() != 0) {
            return false;
        }
        if (first.Parent() is WelriTec.Documents.Paragraph && (first.Parent() as WelriTec.Documents.Paragraph).Format.KeepFollow) {
            return true;
        } else if (first.Parent() is ElementWrapper && (first.Parent() as ElementWrapper).Element() is WelriTec.Documents.Paragraph && ((first.Parent() as ElementWrapper).Element() as WelriTec.Documents.Paragraph).Format.KeepFollow) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scans the wrappers from index 1 for a cell that starts at index 0 inside a KeepFollow
    /// paragraph. The first wrapper is skipped because the caller tests it separately.
    /// </summary>
    private bool HasKeepWithNextParagraph(ElementWrapper[] wrappers) {
        for (int i = 1; i < wrappers.Length; i++) {
            ElementWrapper wrapper = wrappers[i];
            if (wrapper == null || !(wrapper.Element() is WelriTec.TableCell) || wrapper.StartIndex() != 0) {
                continue;
            }
            if (wrapper.Parent() is WelriTec.Documents.Paragraph && (wrapper.Parent() as WelriTec.Documents.Paragraph).Format.KeepFollow) {
                return true;
            } else if (wrapper.Parent() is ElementWrapper && (wrapper.Parent() as ElementWrapper).Element() is WelriTec.Documents.Paragraph && ((wrapper.Parent() as ElementWrapper).Element() as WelriTec.Documents.Paragraph).Format.KeepFollow) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Shrinks rowCount past trailing rows whose first cell begins with a keep-with-next paragraph.
    /// Example: rowCount=3, with rows 2 and 1 flagged and row 0 not, gives rowCount=1. If all rows
    /// are flagged, it reaches 0. The count is unchanged when it is below 1 or exceeds the table's
    /// rows.
    /// </summary>
    private void TrimTableRows(WelriTec.Table table, ref int rowCount) {
        if (rowCount >= 1) {
            if (table.Rows.Count < rowCount) {
                return;
            }
            int i = rowCount - 1;
            while (i > -1) {
                WelriTec.TableRow row = table.Rows[i];
                if (row.Cells.Count > 0 && row.Cells[0].Paragraphs.Count > 0 && row.Cells[0].Paragraphs[0].Format.KeepFollow) {
                    rowCount = rowCount - 1;
                    i--;
                    continue;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Follows the last child at each level down to the deepest trailing leaf. The result is true
    /// only when that leaf is owned by a page break.
    /// </summary>
    private bool EndsWithPageBreak(LayoutItem item) {
        LayoutItem current = item;
        while (current != null) {
            if (current.Children().Count > 0)
                current = current.Children().ItemAt(current.Children().Count - 1);
            else if (current.Owner() is WelriTec.Break && (current.Owner() as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.PageBreak)
                return true;
            else
                break;
        }
        return false;
    }
    /// <summary>
    /// Extends the frame box so that it covers the content box plus the layout's spacing. Spacing
    /// is zero when ignoreSpacing is set. Location is kept and the box never shrinks. Example:
    /// frame Bottom 480, content Bottom 500, spacing 10 gives bottom 510, so the height becomes 510
    /// minus Top.
    /// </summary>
    private void LayoutFloatingFrames(LayoutBase2 layout) {
        System.Drawing.RectangleF frameBounds, contentBounds;
        frameBounds = frameItem.Box();
        contentBounds = contentItem.Box();
        double horizontalSpacing;
        double verticalSpacing;
        if (ignoreSpacing) {
            horizontalSpacing = 0d;
            verticalSpacing = 0d;
        }
        else {
            horizontalSpacing = layout.HorizontalSpacing();
            verticalSpacing = layout.VerticalSpacing();
        }
        double right = System.Math.Max(contentBounds.Right + horizontalSpacing, frameBounds.Right);
        double bottom = System.Math.Max(contentBounds.Bottom + verticalSpacing, frameBounds.Bottom);
        System.Drawing.SizeF size = new System.Drawing.SizeF((float)(right - frameBounds.Left), (float)(bottom - frameBounds.Top));
        frameItem.Box(new System.Drawing.RectangleF(frameBounds.Location, size));
    }
    /// <summary>
    /// With no header pending, this only advances rowIndex. Otherwise rowIndex is left alone, and
    /// the pending flag clears once the current row is missing or is itself a header.
    /// </summary>
    private void UpdateTableHeaders() {
        if (!headerPending) {
            rowIndex++;
            return;
        }
        WelriTec.Table table = GetLayoutedObject() as WelriTec.Table;
        WelriTec.TableRow row = table.Rows[rowIndex];
        if (row == null || row.IsHeader) {
            headerPending = false;
            return;
        }
        // Header rows are checked from the top of the table, and processedRowCount counts each
        // one. The loop stops and clears the flag at the first non-header row, or when the layout
        // state marks headers invalid.
        for (int i = 0; i < table.Rows.Count; i++) {
            WelriTec.TableRow headerRow = table.Rows[i];
            if (!headerRow.IsHeader || !GetLayoutState().IsHeaderValid) {
                headerPending = false;
                return;
            }
            CheckHeaderRows(headerRow);
            processedRowCount++;
        }
    }
}
