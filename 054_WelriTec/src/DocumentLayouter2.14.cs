internal partial class DocumentLayouter2 : TableLayoutBase {
    /// <summary>
    /// Returns how many rows of the table in layout.cso() stay in place. The start value is crt()
    /// of a SplitPoint held in jtr when it is below that point's crs() limit, or else the child
    /// count of cso(). For a Table it may then be lowered by keep-with-next rules. When it is
    /// lowered, trailing children are removed to match.
    /// </summary>
    private int FindSplitRowCount(TableLayoutBase layout) {
        int rowCount;
        SplitPoint splitPoint = jtr as SplitPoint;
        if (splitPoint != null && splitPoint.crt() < splitPoint.crs().__n4e07408562bedb8b60ce05c1()) {
            rowCount = splitPoint.crt();
        }
        else {
            rowCount = layout.cso().Children.Count;
        }
        if (!(layout.csr() is WelriTec.Table)) {
            return rowCount;
        }
        // The count before the keep-with-next pass is kept so the number of rows to drop can be
        // measured afterwards.
        int originalCount = rowCount;
        // Keep-with-next is skipped when layout resumes from a SplitPoint, so in that case
        // originalCount equals rowCount and nothing is removed.
        if (!(jtr is SplitPoint)) {
            ApplyRowKeepWithNext(layout.csr() as WelriTec.Table, ref rowCount);
        }
        // No children are removed when the count did not drop, or when it dropped to zero or
        // below; the caller treats zero and negative results as separate cases.
        if (originalCount <= rowCount || rowCount <= 0) {
            return rowCount;
        }
        // For example, 5 rows lowered to 3 gives an excess of 2, so the last child is removed
        // twice and 3 children remain.
        int excess = originalCount - rowCount;
        while (excess > 0) {
            layout.cso().Children.cxg(layout.cso().Children.Count - 1);
            excess--;
        }
        return rowCount;
    }

    /// <summary>
    /// Tries to end the current page at a table or row boundary and pick the item that layout
    /// resumes from. Most true paths also set crw to Splitted; the false paths leave it unchanged.
    /// </summary>
    private bool TrySplitTable(TableLayoutBase layout) {
        // This is true when cso() holds a Table, and either crz is the first in its section, has
        // no children and scm() has exactly two entries, or crz sits inside a TableCell. The whole
        // block is then reflowed and restarted from csj().
        if (layout.cso() != null && layout.cso().Container is WelriTec.Table
            && ((IsFirstInSection() && crz.Children.Count == 0 && csn().nrt().scm().Count == 2)
                || crz.Container is WelriTec.TableCell)) {
            ReflowLines(layout);
            BeginParagraphLayout(layout.csj());
            crw = global::LayoutState.Splitted;
            return true;
        }
        // With no children in crz, there is no row or line to move to the next page.
        if (crz.Children.Count <= 0) {
            return false;
        }
        if (__nef2d127de37b942baad06145() && csn().nrt().scm().Count <= 2
            && (jts == null || !(jts.Container is WelriTec.Table))) {
            return false;
        }
        // The last child of crz is the split candidate. box is null when its
        // __n6b86b273ff34fce19d6b804e() result is not a LayoutBox, and that null case is handled
        // further down.
        LayoutItem item = crz.Children[crz.Children.Count - 1].Container;
        LayoutBox box = item.__n6b86b273ff34fce19d6b804e() as LayoutBox;
        if (jts != null && jts.Container is WelriTec.Table && jts.Children.Count > 0 && IsFirstInSection()) {
            WelriTec.Table table = jts.Container as WelriTec.Table;
            if (table.TableFormat != null) {
                // A table with text wrapped around it is not split by row; it is handled like the
                // first case.
                if (table.TableFormat.WrapTextAround) {
                    ReflowLines(layout);
                    BeginParagraphLayout(layout.csj());
                    crw = global::LayoutState.Splitted;
                    return true;
                }
                // The row count is read before FindSplitRowCount, because that call may remove
                // trailing children of cso().
                int rowCount = layout.cso().Children.Count;
                int splitCount = FindSplitRowCount(layout);
                if (splitCount > 0) {
                    ReflowLines(layout);
                    // When every row stays, layout continues from csj(). Otherwise a SplitPoint
                    // starts at the next row; for example, 6 rows with 4 kept resume at row 5.
                    if (splitCount == rowCount) {
                        BeginParagraphLayout(layout.csj());
                    }
                    else {
                        LayoutItem splitPoint = new SplitPoint((PositionedElement)table, splitCount + 1);
                        BeginParagraphLayout(splitPoint);
                    }
                    crw = global::LayoutState.Splitted;
                    return true;
                }
                // Only a negative count reaches this point. It returns true without reflowing and
                // without setting crw.
                if (splitCount != 0) {
                    return true;
                }
                // The child count is taken first so the code can tell whether SplitRowFrom removed
                // a child of crz.
                int childCount = crz.Children.Count;
                item = SplitRowFrom(item, crz, crz.Children.Count - 1);
                if (crz.Children.Count == childCount && !(item is SplitPoint)) {
                    BeginParagraphLayout(jty());
                }
                else {
                    BeginParagraphLayout(item);
                }
                crw = global::LayoutState.Splitted;
                return true;
            }
        }
        // Without a LayoutBox, only a Table that is first in its section can be split, and then
        // only when bha() holds for its last row.
        if (box == null) {
            if (!(item is WelriTec.Table) || !IsFirstInSection()) {
                return false;
            }
            WelriTec.Table lastTable = item as WelriTec.Table;
            if (!lastTable.bha(lastTable.Rows.Count - 1)) {
                return false;
            }
            if (lastTable.DontBreakWrappedTables
                && (lastTable.TableFormat == null || lastTable.TableFormat.WrapTextAround)) {
                return false;
            }
            item = SplitRowFrom(item, crz, crz.Children.Count - 1);
            BeginParagraphLayout(item);
            crw = global::LayoutState.Splitted;
            return true;
        }
        // When item is the first child's container, layout restarts from the last child instead.
        // The result is true only if a SplitPoint came back, even though crw is set in every case.
        if (box.ipe() && IsFirstInSection()) {
            item = SplitRowFrom(item, crz, crz.Children.Count - 1);
            if (crz.Children.Count <= 0) {
                BeginParagraphLayout(item);
            }
            else if ((object)item == (object)crz.Children[0].Container) {
                BeginParagraphLayout(crz.Children[crz.Children.Count - 1].Container);
            }
            else {
                BeginParagraphLayout(item);
            }
            crw = global::LayoutState.Splitted;
            return item is SplitPoint;
        }
        // The last child of crz is dropped and jtq is lowered with it, the same pairing
        // SplitRowFrom uses when it removes a child.
        if (box.ipi() && !jtt) {
            crz.Children.cxg(crz.Children.Count - 1);
            jtq--;
            // A negative ioo() value is passed through irg() before the item is laid out again.
            if (box.ioo() < 0f) {
                box.irg();
            }
            BeginParagraphLayout(item);
            crw = global::LayoutState.Splitted;
            return true;
        }
        // The remaining path needs all three: ipe() on the box, jtt set, and
        // ShouldKeepTableWithNext.
        if (!box.ipe() || !jtt || !ShouldKeepTableWithNext()) {
            return false;
        }
        if (crz.Children.Count > 0) {
            item = SplitRowFrom(item, crz, crz.Children.Count - 1);
        }
        // A non-null jty() result that differs from item takes precedence as the restart point.
        LayoutItem current = jty();
        if (current != null && (object)current != (object)item) {
            item = current;
        }
        if (box.ioo() < 0f) {
            box.irg();
        }
        BeginParagraphLayout(item);
        crw = global::LayoutState.Splitted;
        return true;
    }

    /// <summary>
    /// Walks back from index through the children of container while each item's box reports ipe().
    /// It stops at the first earlier box without it, or at a table that can be split by row, and
    /// returns the item layout should restart from. When SplitAtRow runs, it returns crx instead.
    /// </summary>
    private LayoutItem SplitRowFrom(LayoutItem item, LayoutBox3 container, int index) {
        // The bounds and start index of the original child are captured once, and every FitSection
        // call uses them whatever index the loop has reached.
        System.Drawing.RectangleF bounds = container.Children[index].Bounds;
        int startIndex = index;
        LayoutBox box = item.__n6b86b273ff34fce19d6b804e() as LayoutBox;
        // At index 0, when scm() has more than two entries and its first entry ends above the top
        // of cxf(), the first child is removed, text wrapping is applied to it and jtq is lowered.
        if (index == 0 && box != null && box.ipe() && csn().nrt() != null && csn().nrt().scm().Count > 2
            && csn().nrt().scm()[0].Bounds.Bottom < container.Children.cxf().Bounds.Top) {
            LayoutBox3 first = container.Children[0];
            container.Children.cxg(0);
            ApplyTextWrapping(first, true);
            jtq--;
            return item;
        }
        // A box without ipe() needs no backward search, so the item is returned unchanged.
        if (box != null) {
            if (!box.ipe()) {
                return item;
            }
        }
        else if (item is WelriTec.Table) {
            WelriTec.Table table = item as WelriTec.Table;
            if (table.TableFormat != null && !table.TableFormat.WrapTextAround) {
                // keepCount and initialCount both start at zero, and the path taken depends only
                // on what ApplyRowKeepWithNext leaves in keepCount.
                int keepCount = 0;
                int initialCount = keepCount;
                ApplyRowKeepWithNext(table, ref keepCount);
                if (keepCount != 0 && initialCount > keepCount) {
                    SplitAtRow(bounds, container, container.Children.cxf(), index, startIndex, initialCount, keepCount);
                    return crx;
                }
                if (keepCount == 0) {
                    // With a later child present, a last child whose box lacks ipe() is fitted
                    // right away. Otherwise, a first-row, first-cell paragraph marked KeepFollow
                    // supplies the box that drives the loop below.
                    if (index > 0) {
                        box = container.Children[container.Children.Count - 1].Container.__n6b86b273ff34fce19d6b804e() as LayoutBox;
                        if (box != null && !box.ipe()) {
                            FitSection(bounds, container, container.Children.Count - 1, startIndex);
                            return item;
                        }
                        item = container.Children[index].Container;
                        if (item is WelriTec.Table) {
                            WelriTec.Table firstTable = item as WelriTec.Table;
                            WelriTec.TableRow firstRow = firstTable.Rows[0];
                            if (firstRow.Cells.Count > 0 && firstRow.Cells[0].Paragraphs.Count > 0
                                && firstRow.Cells[0].Paragraphs[0].Format.KeepFollow) {
                                box = ((LayoutItem)firstRow.Cells[0].Paragraphs[0]).__n6b86b273ff34fce19d6b804e() as LayoutBox;
                            }
                        }
                    }
                    else if (index == 0 && csn().nrt() != null && csn().nrt().scm().Count > 2
                        && csn().nrt().scm()[0].Bounds.Bottom < container.Children.cxf().Bounds.Top) {
                        item = container.Children[index].Container;
                        FitSectionContent(bounds, container, index, startIndex, true);
                        ApplyTextWrapping(jts, true);
                    }
                }
            }
        }
        // Each pass moves one child back, and a null box or index 0 ends the walk.
        while (box != null && index > 0 && box.ipe()) {
            int previousIndex = index - 1;
            LayoutBox3 previousBox = container.Children[previousIndex];
            System.Drawing.RectangleF previousBounds = previousBox.Bounds;
            LayoutItem previousItem = previousBox.Container;
            box = previousItem.__n6b86b273ff34fce19d6b804e() as LayoutBox;
            if (box != null && !box.ipe()) {
                FitSection(bounds, container, previousIndex, startIndex);
                return item;
            }
            if (box == null && previousItem is WelriTec.Table) {
                WelriTec.Table previousTable = previousItem as WelriTec.Table;
                // Tables with no format, or with text wrapped around them, are fitted on crz only
                // when they are not the first child.
                if (previousTable.TableFormat == null || previousTable.TableFormat.WrapTextAround) {
                    if (previousIndex > 0) {
                        FitSection(bounds, crz, previousIndex, startIndex);
                    }
                }
                else {
                    // keepCount starts at the child count of that box and may be lowered. For
                    // example, 5 lowered to 3 calls SplitAtRow with 5 and 3, provided scm() has
                    // more than two entries or the table is not first.
                    int keepCount = previousBox.Children.Count;
                    int rowCount = keepCount;
                    ApplyRowKeepWithNext(previousTable, ref keepCount);
                    if (keepCount != 0 && rowCount > keepCount
                        && (csn().nrt().scm().Count > 2 || previousIndex > 0)) {
                        SplitAtRow(bounds, container, previousBox, previousIndex, startIndex, rowCount, keepCount);
                        return crx;
                    }
                    // When no row can stay, the child before the table is checked, and it is
                    // fitted if its box lacks ipe().
                    if (keepCount == 0 && previousIndex > 0) {
                        box = container.Children[previousIndex - 1].Container.__n6b86b273ff34fce19d6b804e() as LayoutBox;
                        if (box != null && !box.ipe()) {
                            FitSection(bounds, container, previousIndex - 1, startIndex);
                            return item;
                        }
                    }
                    else if (previousIndex != 0) {
                        // If every row stays, the section is fitted at the table itself.
                        if (keepCount == rowCount) {
                            FitSection(bounds, container, previousIndex, startIndex);
                            return item;
                        }
                    }
                    else if (csn().nrt() != null && csn().nrt().scm().Count > 2
                        && csn().nrt().scm()[0].Bounds.Bottom < previousBounds.Top) {
                        FitSectionContent(bounds, container, previousIndex, startIndex, true);
                    }
                }
                // The walk continues past the table only when a box with ipe() was found before
                // it; otherwise box is null and the loop ends.
                item = previousItem;
            }
            else {
                item = previousItem;
                if (previousIndex == 0 && box != null && box.ipe() && csn().nrt() != null
                    && csn().nrt().scm().Count > 2
                    && csn().nrt().scm()[0].Bounds.Bottom < previousBounds.Top) {
                    FitSectionContent(bounds, container, previousIndex, startIndex, true);
                }
            }
            index--;
        }
        // This is the last item visited, which is the restart point when no FitSection or
        // SplitAtRow call returned earlier.
        return item;
    }
}
