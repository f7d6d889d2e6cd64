/*
 * Measures and lays out a table inside a floating layout area. MeasureTableWidth estimates each
 * cell's width from its stated width or, for narrow cells, from measured text, pictures, nested
 * tables and text boxes; it collects these into a TableGrid2 and writes the resolved column widths
 * back onto the table's cells. LayoutTableBounds prepares the table's rectangle and hands it to
 * Layout. LayoutTableRows lays out one cell, retrying with the previous layout item when a child
 * overlaps the layout area, and stores the wrapped result in resultNode. ApplyCellBookmarks clips
 * nested tables that run past a right-hand limit.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;

#nullable disable
internal partial class FloatingTableLayout : LayoutBase
  {
    /// <summary>
    /// Returns the grid's total width. As a side effect it rewrites cell LayoutWidth, WidthType and
    /// the layout box's CellsWidth when every row produced a grid row.
    /// </summary>
    private float MeasureTableWidth(Table table, float availableWidth)
    {
      float left = table.TableFormat.Paddings.Left;
      float right = table.TableFormat.Paddings.Right;
      if ((double) table.LayoutWidth > 11.0)
        return 0.0f;
      // Only the first cell of the first row is checked; if it is percentage-based, the available
      // width is returned and no grid is built.
      if (table.Rows[0].Cells[0].WidthType == FtsWidth.Percentage)
        return availableWidth;
      using (TableGrid2 grid = new TableGrid2())
      {
        int rowIndex = 0;
        int rowCount = table.Rows.Count;
        while (rowIndex < rowCount)
        {
          GridCellList cellList = new GridCellList(grid);
          TableRow row = table.Rows[rowIndex];
          int columnIndex = 0;
          int cellIndex = 0;
          int cellCount = row.Cells.Count;
          while (cellIndex < cellCount)
          {
            TableCell cell = row.Cells[cellIndex];
            // The sum of the table paddings, but never below 10: paddings 3 and 4 give 10, while 6
            // and 6 give 12.
            float minWidth = (double) right + (double) left < 10.0 ? 10f : right + left;
            CellFormatter cellWidthOptions = new CellFormatter(cellList);
            if (cell.WidthType != FtsWidth.Percentage)
            {
              cellWidthOptions.SetWidth(cell.LayoutWidth);
            }
            else
            {
              float baseWidth = table.LayoutWidth;
              if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
                baseWidth = table.GetTableWidth();
              // A percentage cell takes its share of the table width: a base of 400 with Scaling
              // 25 gives 100.
              cellWidthOptions.SetWidth(baseWidth * cell.Scaling / 100f);
            }
            cellWidthOptions.SetSpan(cell.CellFormat.HorizontalMerge);
            cellWidthOptions.SetSpan((int) cell.GridSpan);
            // Cells wider than minWidth, or with no paragraphs, keep their own width. Only narrow
            // cells that have content are measured.
            if ((double) cell.LayoutWidth > (double) minWidth || cell.Paragraphs.Count <= 0)
            {
              cellList.SetCell(cellIndex, cellWidthOptions);
            }
            else
            {
              // contentWidth is not reset between paragraphs, so it keeps adding up across all
              // paragraphs of the cell.
              float contentWidth = 0.0f;
              float maxContentWidth = 0.0f;
              if (cell.Paragraphs[0].Items.Count > 0)
              {
                int paragraphIndex = 0;
                while (paragraphIndex < cell.Paragraphs.Count)
                {
                  foreach (object item in cell.Paragraphs[paragraphIndex].Items)
                  {
                    if (item is TextRange)
                    {
                      TextRange textRange = item as TextRange;
                      Font font = this.GetMeasurer().GetFont(textRange.CharacterFormat);
                      string text = textRange.Text;
                      SizeF textSize = this.GetMeasurer().MeasureString(text, font, (StringFormat) null);
                      SizeF size = textRange.Document.Sections[0].PageSetup.PageSize;
                      // The usable width is the first section's page width minus its left and
                      // right margins.
                      float maxWidth = size.Width - textRange.Document.Sections[0].PageSetup.Margins.Left - textRange.Document.Sections[0].PageSetup.Margins.Right;
                      contentWidth += textSize.Width;
                      // Once the running width passes the usable width, it drops to an even share:
                      // with a usable width of 468 and 4 cells it becomes 117.
                      if ((double) contentWidth > (double) maxWidth)
                        contentWidth = maxWidth / row.Cells.Count;
                    }
                    else if (item is DocPicture)
                      contentWidth += (item as DocPicture).Width;
                    else if (item is Table)
                      contentWidth += this.MeasureTableWidth(item as Table, availableWidth);
                    else if (item is TextBox)
                      contentWidth += (item as TextBox).Format.Width;
                  }
                  maxContentWidth = Math.Max(maxContentWidth, contentWidth);
                  ++paragraphIndex;
                }
              }
              // A cell with no measurable content gets a width of 2 points.
              float cellWidth = (double) maxContentWidth == 0.0 ? 2f : maxContentWidth;
              if ((double) maxContentWidth != 0.0)
              {
                // Paddings of 1 or less are raised to 5.5. The new values stay in left and right
                // for later cells, which also raises minWidth: paddings 0 and 0 with content 40
                // give 51.
                left = (double) left <= 1.0 ? 5.5f : left;
                right = (double) right <= 1.0 ? 5.5f : right;
                cellWidth = maxContentWidth + left + right;
              }
              cellWidthOptions.SetWidth(cellWidth);
              cellWidthOptions.SetSpan(row.Cells[cellIndex].CellFormat.HorizontalMerge);
              cellWidthOptions.SetSpan((int) row.Cells[cellIndex].GridSpan);
              // columnIndex moves past the whole span of the previous cell. If that cell spans 2,
              // the column goes up by 2; otherwise it goes up by 1. It only advances on this
              // measured path.
              if (cellIndex - 1 >= 0 && row.Cells[cellIndex - 1].GridSpan > 1)
                columnIndex += row.Cells[cellIndex - 1].GridSpan;
              else if (cellIndex != 0)
                ++columnIndex;
              cellWidthOptions.SetStartColumn(columnIndex);
              cellList.SetCell(cellIndex, cellWidthOptions);
            }
            ++cellIndex;
          }
          if (cellList.GetCount() > 0)
            grid.SetRow(rowIndex, cellList);
          ++rowIndex;
        }
        // Widths are written back only when the grid has one row for every table row.
        if (grid.GetRowCount() > 0 && grid.GetRowCount() == table.Rows.Count)
        {
          int index1 = 0;
          while (index1 < grid.GetRowCount())
          {
            GridCellList gridRow = grid.GetRow(index1);
            int index2 = 0;
            while (index2 < gridRow.GetCount())
            {
              CellFormatter cellFormatter = gridRow.GetCell(index2);
              float width = grid.GetColumnWidth(cellFormatter.GetStartColumn());
              table.Rows[index1].Cells[index2].LayoutWidth = width;
              table.Rows[index1].Cells[index2].WidthType = FtsWidth.Point;
              // CellsWidth is indexed by the cell position, so a later row overwrites the widths
              // that earlier rows stored there.
              this.GetLayoutBox().CellsWidth[index2] = width;
              ++index2;
            }
            ++index1;
          }
        }
        return grid.GetTotalWidth();
      }
    }

    /// <summary>
    /// Resolves cell widths first unless they are already calculated. It then repositions if asked,
    /// limits the height to a positive layout-box height, applies cell spacing, and lays out with
    /// zero paddings.
    /// </summary>
    private void LayoutTableBounds(ref RectangleF bounds, bool reposition)
    {
      LayoutBox layoutBox = this.GetLayoutBox();
      if (!this.layoutTable.IsHasCaculatedCellWidth)
        this.ResolveTableLayoutWidth(this.layoutTable, bounds.Width);
      Paddings paddings = new Paddings();
      if (reposition)
        this.PositionTableRectangle(ref bounds);
      if ((double) this.GetLayoutBox().Height > 0.0 && (double) layoutBox.Height < (double) bounds.Height)
        bounds.Height = layoutBox.Height;
      this.InflateByCellSpacing(ref bounds);
      this.Layout(bounds, paddings);
    }

    private void LayoutTableRows(LayoutBase layout, RectangleF bounds)
    {
      LayoutNode layoutNode = (LayoutNode) null;
      // The cell is either the layout's entity itself or the owner of its paragraph holder.
      TableCell currentCell = !(layout.GetEntity() is TableCell) ? (layout.GetEntity() as ParagraphHolder).GetOwner() as TableCell : layout.GetEntity() as TableCell;
      TableCell previousCell = this.currentCellIndex > 0 ? this.layoutTable.Rows[this.GetCurrentRowIndex()].Cells[this.currentCellIndex - 1] : (TableCell) null;
      // A horizontally merged continuation cell that follows a merged cell is not laid out. It
      // gets a bare node with the given bounds.
      if (currentCell != null && currentCell.CellFormat.HorizontalMerge == CellMerge.Continue && previousCell != null && previousCell.CellFormat.HorizontalMerge != CellMerge.None)
      {
        layoutNode = new LayoutNode((DocumentItem) currentCell);
        layoutNode.SetBounds(bounds);
      }
      else
      {
        ((CellLayout) layout.GetLayoutInfo()).SetState(((CellLayout) this.parentNode.GetEntity().GetLayoutState()).GetState());
        ((CellLayout) layout.GetLayoutInfo()).SetLeftOffset(bounds.X + ((BoxSpacing) layout.GetLayoutInfo()).GetMargins().GetLeft() + ((BoxSpacing) layout.GetLayoutInfo()).GetPaddings().GetLeft());
        ((CellLayout) layout.GetLayoutInfo()).SetTopOffset(bounds.Y + ((BoxSpacing) layout.GetLayoutInfo()).GetMargins().GetTop() + ((BoxSpacing) layout.GetLayoutInfo()).GetPaddings().GetTop());
        layoutNode = layout.Layout(bounds);
        LayoutNode firstResult = layoutNode;
        bool needsRelayout = false;
        int index = 0;
        while (index < firstResult.GetChildren().Count)
        {
          // Each child's bounds are checked against the layout area, and the loop stops at the
          // first overlap.
          needsRelayout = this.GetMeasurer().GetLayoutArea().CheckOverlap(firstResult.GetChildren()[index].GetBounds(), true);
          if (needsRelayout)
            break;
          ++index;
        }
        if (needsRelayout)
        {
          // When a child overlaps, the previous layout item is forced to lay out again in the same
          // bounds, and its result replaces this one.
          LayoutBase previousLayout = this.PreviousLayoutItem();
          previousLayout.SetForceLayout(true);
          layoutNode = previousLayout.Layout(bounds);
        }
      }
      this.LayoutCellContent(layoutNode);
      DocumentItem entity = layout.GetEntity();
      RectangleF nodeBounds = layoutNode.GetBounds();
      // The result is wrapped in a node for the entity, with the same location, spacing and
      // bounds, and kept in resultNode.
      LayoutNode wrapperNode = new LayoutNode(entity, nodeBounds.Location);
      wrapperNode.GetChildren().AddNode(layoutNode);
      wrapperNode.SetSpacing(layoutNode.GetSpacing());
      wrapperNode.SetBounds(layoutNode.GetBounds());
      this.resultNode = wrapperNode;
      RectangleF resultBounds = layoutNode.GetBounds();
      // Both edges are rounded before comparing, so a sub-point overshoot past the right edge plus
      // the right margin is ignored.
      if (Math.Round((double) resultBounds.Right) > Math.Round((double) (bounds.Right + ((BoxSpacing) layout.GetLayoutInfo()).GetMargins().GetRight())))
        this.resultNode.SetBounds(BookmarkStart.b("", 0));
    }

    /// <summary>
    /// Only children of the node's first child are examined.
    /// </summary>
    private void ApplyCellBookmarks(LayoutNode node, float limit)
    {
      int index = 0;
      while (index < node.GetChildren()[0].GetChildren().Count)
      {
        LayoutNode child = node.GetChildren()[0].GetChildren()[index];
        if (child.GetEntity() is Table && (double) node.GetBounds().Right < (double) child.GetBounds().Right)
        {
          Table childTable = child.GetEntity() as Table;
          // && binds tighter than ||, so the limit applies to any ordinary table and to text-box
          // tables whose wrapping is neither InFrontOfText nor Behind.
          bool applyLimit = !childTable.IsTextBox || childTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.InFrontOfText && childTable.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;
          if (applyLimit)
          {
            child.SetBounds(BookmarkStart.b("", 15));
            child.SetLimit(limit);
            int rowIndex = 0;
            while (rowIndex < child.GetChildren().Count)
            {
              LayoutNode rowNode = child.GetChildren()[rowIndex];
              rowNode.SetBounds(BookmarkStart.b("", 15));
              rowNode.SetLimit(limit);
              int cellIndex = 0;
              while (cellIndex < rowNode.GetChildren().Count)
              {
                RectangleF cellBounds = rowNode.GetChildren()[cellIndex].GetBounds();
                // A cell that straddles the limit is clipped to it.
                if ((double) cellBounds.Right > (double) limit && (double) cellBounds.Left < (double) limit)
                {
                  rowNode.GetChildren()[cellIndex].SetBounds(BookmarkStart.b("", 15));
                  rowNode.GetChildren()[cellIndex].SetLimit(limit);
                  float offset = limit - node.GetBounds().X;
                  // The row is resized to the width left of the limit: with a limit of 300 and
                  // node X of 100, this gives 200.
                  rowNode.SetBounds(offset, 0.0f, limit - node.GetBounds().X, 0.0f);
                }
                else if ((double) cellBounds.Left > (double) limit)
                {
                  // A cell that starts past the limit gets an empty rectangle and loses its first
                  // child node.
                  rowNode.GetChildren()[cellIndex].SetBounds(new RectangleF());
                  rowNode.GetChildren()[cellIndex].GetChildren().RemoveAt(0);
                }
                ++cellIndex;
              }
              ++rowIndex;
            }
          }
        }
        ++index;
      }
    }
  }
