internal partial class TableRowLayout : LayoutBase2
{
    /// <summary>
    /// Collects the distinct right-edge offsets of cells across all rows and returns them sorted
    /// ascending. Each row's offsets are a running sum of its cells' LayoutWidth values, starting
    /// at zero. For example, a row of widths 100 and 50 plus a row of 150 gives 100, 150, 150; the
    /// second 150 is skipped, so the result is 100, 150.
    /// </summary>
    private System.Collections.ArrayList GetCellEdgePositions(WelriTec.Table table)
    {
        System.Collections.ArrayList positions = new System.Collections.ArrayList();
        int rowCount = table.Rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            WelriTec.TableRow row = table.Rows[rowIndex];
            float right = 0f;
            int cellCount = row.Cells.Count;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
                WelriTec.TableCell cell = row.Cells[cellIndex];
                right += cell.LayoutWidth;
                // Contains compares the boxed floats by exact equality, so edges that differ only
                // by rounding both stay in the list.
                if (!positions.Contains(right))
                {
                    positions.Add(right);
                }
            }
        }

        positions.Sort();
        return positions;
    }

    /// <summary>
    /// Computes a table's width and, when every row yields measured columns, writes resolved point
    /// widths back into each cell and into the renderer's CellsWidth. It calls itself for tables
    /// nested inside cells. It assumes the table has at least one row whose first row has at least
    /// one cell.
    /// </summary>
    private float MeasureTableWidth(WelriTec.Table table, float availableWidth)
    {
        float leftPadding = table.TableFormat.Paddings.Left;
        float rightPadding = table.TableFormat.Paddings.Right;
        // Only tables whose LayoutWidth is at most 11 are measured; any wider table returns 0
        // here.
        if (!(table.LayoutWidth <= 11f))
        {
            return 0f;
        }

        // The first cell of the first row alone decides the auto case: the whole available width
        // is returned unmeasured.
        if (table.Rows[0].Cells[0].WidthType == ImageKind.Auto)
        {
            return availableWidth;
        }

        using (ColumnTracker tracker = new ColumnTracker())
        {
            int rowCount = table.Rows.Count;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                ColumnCollection2 columns = new ColumnCollection2(tracker);
                WelriTec.TableRow row = grid.Rows[rowIndex];
                int gridIndex = 0;
                int cellCount = row.Cells.Count;
                for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
                {
                    WelriTec.TableCell cell = row.Cells[cellIndex];
                    // The floor for a "narrow" cell is the sum of table paddings, never below 10.
                    // Paddings 3 and 3 give 10; 5.4 and 5.4 give 10.8.
                    float minWidth = rightPadding + leftPadding < 10f ? 10f : rightPadding + leftPadding;
                    CellFormatter formatter = new CellFormatter(columns);
                    // Fixed-width cells use their own width; auto cells take Scaling percent of
                    // the table width, e.g. 400 wide at 25 gives 100.
                    if (cell.WidthType != ImageKind.Auto)
                    {
                        formatter.SetWidth(cell.LayoutWidth);
                    }
                    else
                    {
                        float tableWidth = table.LayoutWidth;
                        if (table.PreferredTableWidth.GetWidthType() == ImageKind.Auto)
                        {
                            tableWidth = table.GetAutoWidth();
                        }

                        formatter.SetWidth(tableWidth * cell.Scaling / 100f);
                    }

                    formatter.SetHorizontalMerge(cell.CellFormat.HorizontalMerge);
                    formatter.SetGridSpan((int)cell.GridSpanEx);
                    // Cells wider than the floor, or with no paragraphs, are added with that width
                    // and skip content measuring and the grid-index update below.
                    if (!(cell.LayoutWidth <= minWidth) || cell.Paragraphs.Count <= 0)
                    {
                        columns.AddColumn(cellIndex, formatter);
                        continue;
                    }

                    // contentWidth is not reset between paragraphs, so it runs across the whole
                    // cell, and maxWidth keeps the largest value reached.
                    float contentWidth = 0f;
                    float maxWidth = 0f;
                    float width;
                    if (cell.Paragraphs[0].Items.Count > 0)
                    {
                        for (int paragraphIndex = 0; paragraphIndex < cell.Paragraphs.Count; paragraphIndex++)
                        {
                            foreach (object item in cell.Paragraphs[paragraphIndex].Items)
                            {
                                if (item is WelriTec.Fields.TextRange)
                                {
                                    System.Drawing.SizeF textSize = default(System.Drawing.SizeF);
                                    string text = (item as WelriTec.Fields.TextRange).Text;
                                    if (!GetRenderContext().UsesResolvedFonts())
                                    {
                                        System.Drawing.Font font = GetRenderContext().GetFont((item as WelriTec.Fields.TextRange).CharacterFormat);
                                        GetRenderContext().MeasureString(text, font, null);
                                    }
                                    else
                                    {
                                        ResolvedFont resolvedFont = GetRenderContext().ResolveFont((item as WelriTec.Fields.TextRange).CharacterFormat);
                                        GetRenderContext().MeasureText(text, resolvedFont, null);
                                    }

                                    // The text-width limit is the first section's page width minus
                                    // its left and right margins.
                                    System.Drawing.SizeF pageSize = (item as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.PageSize;
                                    float pageWidth = pageSize.Width - (item as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.Margins.Left - (item as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.Margins.Right;
                                    contentWidth += textSize.Width;
                                    // When the running total passes the text width it drops to an
                                    // equal share per cell, e.g. 468 over 4 cells gives 117.
                                    if (contentWidth > pageWidth)
                                    {
                                        contentWidth = pageWidth / row.Cells.Count;
                                    }
                                }
                                else if (item is WelriTec.Fields.DocPicture)
                                {
                                    contentWidth += (item as WelriTec.Fields.DocPicture).Width;
                                }
                                else if (item is WelriTec.Table)
                                {
                                    // Nested tables are measured by the same method with the same
                                    // available width.
                                    contentWidth += MeasureTableWidth(item as WelriTec.Table, availableWidth);
                                }
                                else if (item is WelriTec.Fields.TextBox)
                                {
                                    contentWidth += (item as WelriTec.Fields.TextBox).Format.Width;
                                }
                            }

                            maxWidth = System.Math.Max(maxWidth, contentWidth);
                        }
                    }

                    // An empty measurement gives a width of 2. Otherwise paddings of 1 or less
                    // become 5.5, so content 40 with zero paddings gives 51.
                    width = maxWidth == 0f ? 2f : maxWidth;
                    if (maxWidth != 0f)
                    {
                        // These assignments replace the method-level padding values, so later
                        // cells in every later row compute their floor from the updated paddings.
                        leftPadding = leftPadding <= 1f ? 5.5f : leftPadding;
                        rightPadding = rightPadding <= 1f ? 5.5f : rightPadding;
                        width = maxWidth + leftPadding + rightPadding;
                    }

                    formatter.SetWidth(width);
                    formatter.SetHorizontalMerge(row.Cells[cellIndex].CellFormat.HorizontalMerge);
                    formatter.SetGridSpan((int)row.Cells[cellIndex].GridSpanEx);
                    // The grid index advances by the previous cell's span when that span exceeds
                    // 1, otherwise by 1 except for the first cell. For spans 2, 1, 1 the indexes
                    // are 0, 2, 3. It only advances for cells that reach this point.
                    if (cellIndex - 1 >= 0 && row.Cells[cellIndex - 1].GridSpanEx > 1)
                    {
                        gridIndex += row.Cells[cellIndex - 1].GridSpanEx;
                    }
                    else if (cellIndex != 0)
                    {
                        gridIndex++;
                    }

                    formatter.SetGridIndex(gridIndex);
                    columns.AddColumn(cellIndex, formatter);
                }

                // Rows with no columns are not recorded, and that blocks the write-back below.
                if (columns.GetCount() > 0)
                {
                    tracker.AddRow(rowIndex, columns);
                }
            }

            // Widths are written back only when every row produced a column collection.
            if (tracker.GetRowCount() > 0 && tracker.GetRowCount() == table.Rows.Count)
            {
                for (int rowIndex = 0; rowIndex < tracker.GetRowCount(); rowIndex++)
                {
                    ColumnCollection2 columns = tracker.GetRow(rowIndex);
                    for (int columnIndex = 0; columnIndex < columns.GetCount(); columnIndex++)
                    {
                        CellFormatter column = columns.GetColumn(columnIndex);
                        float width = tracker.ResolveWidth(column.GetWidth());
                        table.Rows[rowIndex].Cells[columnIndex].LayoutWidth = width;
                        table.Rows[rowIndex].Cells[columnIndex].WidthType = ImageKind.Point;
                        // CellsWidth is indexed by column position alone, so a later row
                        // overwrites an earlier row's value for the same index.
                        Renderer().CellsWidth[columnIndex] = width;
                    }
                }
            }

            // The total comes from the tracker before the using block disposes it.
            return tracker.GetTotalWidth();
        }
    }

    /// <summary>
    /// Prepares the bounds a cell is laid out in and applies them with an empty Paddings object.
    /// Table width is resolved first when cell widths have not been calculated.
    /// </summary>
    private void ApplyCellBounds(ref System.Drawing.RectangleF rect, bool align)
    {
        ITableLayout layout = Renderer();
        if (!grid.IsHasCaculatedCellWidth)
        {
            ResolveTableWidth(grid, rect.Width);
        }

        WelriTec.Formatting.Paddings paddings = new WelriTec.Formatting.Paddings();
        if (align)
        {
            // Alignment runs before the height clamp and cell spacing, so both act on the aligned
            // rectangle.
            AlignRectangleToCell(ref rect);
        }

        // A positive renderer height limits the rectangle; zero or negative leaves its height
        // unchanged.
        if (Renderer().Height > 0f && layout.Height < rect.Height)
        {
            rect.Height = layout.Height;
        }

        ApplyCellSpacing(ref rect);
        this.SetLayoutBounds(rect, paddings);
    }

    /// <summary>
    /// Lays out one cell element inside the given bounds, wraps the result in a new node and stores
    /// it as currentNode.
    /// </summary>
    private void LayoutRowCells(LayoutBase2 element, System.Drawing.RectangleF bounds)
    {
        LayoutNode node = null;
        WelriTec.TableCell cell;
        // The cell is found either as the element's owner or as the owner of its ParagraphHolder;
        // otherwise it stays null.
        if (element.GetOwner() is WelriTec.TableCell)
        {
            cell = element.GetOwner() as WelriTec.TableCell;
        }
        else
        {
            cell = (element.GetOwner() as ParagraphHolder).GetOwner() as WelriTec.TableCell;
        }

        WelriTec.TableCell previousCell = hoverIndex > 0 ? grid.Rows[SelectedIndex()].Cells[hoverIndex - 1] : null;
        // A cell continuing a horizontal merge after a merged neighbour gets an empty node with
        // the bounds and no layout. Otherwise the element receives the row node's cell width and a
        // position offset by its margins and paddings, then is laid out.
        if (cell != null && cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue && previousCell != null && previousCell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.None)
        {
            node = new LayoutNode((IHasIdentity)cell);
            node.SetBounds(bounds);
        }
        else
        {
            (element.GetFormat() as CellLayout2).SetCellWidth((rowNode.Owner().Identity() as CellLayout2).GetCellWidth());
            (element.GetFormat() as CellLayout2).SetLeft((float)(bounds.X + element.GetFormat().GetMargins().Left() + element.GetFormat().GetPaddings().Left()));
            (element.GetFormat() as CellLayout2).SetTop((float)(bounds.Y + element.GetFormat().GetMargins().Top() + element.GetFormat().GetPaddings().Top()));
            node = element.Layout(bounds);
            LayoutNode layout = node;
            bool outOfBounds = false;
            // The scan stops at the first child the page layout reports as out of bounds.
            for (int i = 0; i < layout.Children().Count; i++)
            {
                outOfBounds = GetRenderContext().GetPageLayout().IsOutOfBounds(layout.Children().GetItem(i).Bounds(), layout.Owner(), true);
                if (outOfBounds)
                {
                    break;
                }
            }

            // On overflow the new node is released, and footnotes under the current node are
            // removed. The previous cell element is then marked continued and laid out again in
            // the same bounds in place of this one.
            if (outOfBounds)
            {
                ReleaseNode(node);
                RemoveFootnotesRecursive(currentNode);
                LayoutBase2 previous = GetPreviousCellElement();
                previous.SetContinued(true);
                RemoveStaleCellEntries(cell);
                node = previous.Layout(bounds);
            }
        }

        // Height adjustment runs on whichever node was kept, before wrapping.
        AdjustCellHeight(node);
        IHasIdentity owner = element.GetOwner();
        System.Drawing.RectangleF nodeBounds = node.Bounds();
        // The wrapper copies the node's state and bounds so callers see the same extent through
        // currentNode.
        LayoutNode wrapper = new LayoutNode(owner, nodeBounds.Location);
        wrapper.Children().Add(node);
        wrapper.SetState(node.GetState());
        wrapper.SetBounds(node.Bounds());
        currentNode = wrapper;
        System.Drawing.RectangleF finalBounds = node.Bounds();
        // Both edges are rounded before comparing, so a right edge of 200.6 against a limit of
        // 199.8 rounds to 201 versus 200 and is marked.
        if (System.Math.Round(finalBounds.Right) > System.Math.Round(bounds.Right + element.GetFormat().GetMargins().Right()))
        {
            currentNode.SetMarker(WelriTec.BookmarkStart.b("", 1));
        }
    }

    /// <summary>
    /// Pulls nested tables that stick out past the node's right edge back to x. The node must have
    /// at least one child, whose children are scanned.
    /// </summary>
    private void AlignCellContents(LayoutNode node, float x)
    {
        int markerKey = 14;
        for (int i = 0; i < node.Children().GetItem(0).Children().Count; i++)
        {
            LayoutNode child = node.Children().GetItem(0).Children().GetItem(i);
            if (!(child.Owner() is WelriTec.Table))
            {
                continue;
            }

            System.Drawing.RectangleF nodeBounds = node.Bounds();
            float nodeRight = nodeBounds.Right;
            System.Drawing.RectangleF childBounds = child.Bounds();
            if (!(nodeRight < childBounds.Right))
            {
                continue;
            }

            WelriTec.Table table = child.Owner() as WelriTec.Table;
            bool movable;
            // Text-box tables wrapped in front of or behind text are left where they are; all
            // other tables move.
            if (table.IsTextBox)
            {
                if (table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                {
                    movable = false;
                }
                else
                {
                    movable = !(table.TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind);
                }
            }
            else
            {
                movable = true;
            }

            if (!movable)
            {
                continue;
            }

            // The table, each of its lines, and items straddling x are marked with key 14 and
            // given left x.
            child.SetMarker(WelriTec.BookmarkStart.b("", markerKey));
            child.SetLeft(x);
            for (int j = 0; j < child.Children().Count; j++)
            {
                LayoutNode line = child.Children().GetItem(j);
                line.SetMarker(WelriTec.BookmarkStart.b("", markerKey));
                line.SetLeft(x);
                for (int k = 0; k < line.Children().Count; k++)
                {
                    System.Drawing.RectangleF itemBounds = line.Children().GetItem(k).Bounds();
                    // A straddling item makes the line fit its content with offset x minus the
                    // node's left. For example, x 150 and node left 100 give 50.
                    if (itemBounds.Right > x && itemBounds.Left < x)
                    {
                        line.Children().GetItem(k).SetMarker(WelriTec.BookmarkStart.b("", markerKey));
                        line.Children().GetItem(k).SetLeft(x);
                        float offset = x - node.Bounds().X;
                        line.FitCellContent(offset, 0f, x - node.Bounds().X, 0f);
                    }
                    else if (itemBounds.Left > x)
                    {
                        line.Children().GetItem(k).SetBounds(default(System.Drawing.RectangleF));
                        line.Children().GetItem(k).Children().RemoveFrom(0);
                    }
                }
            }
        }
    }
}
