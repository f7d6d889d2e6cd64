/*
 * Sets the width and height of each cell node in a floating table's current row and keeps
 * vertically merged cells in step. Widths come from the column grid and are then clamped to each
 * cell's own layout width. A node that runs past the client area in a multi-column section is
 * moved to the next column. Heights come from the row height minus cell spacing. Cells that span
 * rows have an entry in pendingHeights that shrinks by each row's height; the search helpers walk
 * the rows already in layoutGrid from the last one upward to find the spanning cell at a given X
 * position.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class FloatingTableLayout : LayoutBase
{
	/// <summary>
	/// currentCellIndex keeps the index before cellIndexOffset is added, so GetCellWidth gets the
	/// unshifted index while the gridColumns check uses the shifted one.
	/// </summary>
	void LayoutRowCells(int index)
	{
		LayoutNode node = currentRow.GetChildren()[index];
		TableCell cell;
		// Works out the cell from a TableCell item, or from the owner cell of a ParagraphHolder;
		// any other item leaves cell null and skips the clamping below.
		if (node.GetItem() is TableCell)
			cell = node.GetItem() as TableCell;
		else if (node.GetItem() is ParagraphHolder)
			cell = (node.GetItem() as ParagraphHolder).GetOwnerCell() as TableCell;
		else
			cell = null;
		RectangleF bounds = node.GetBounds();

		currentCellIndex = index;
		if (cellIndexOffset > 0)
			index += cellIndexOffset;
		if (index < gridColumns.Length)
			bounds.Width = (float)(GetCellWidth(GetCurrentRowIndex(), currentCellIndex) + CalculateMergedWidth());
		else if (index - cellIndexOffset == gridColumns.Length - 1)
			bounds.Width = GetCellWidth(GetCurrentRowIndex(), currentCellIndex);

		if (cell != null)
		{
			float cellDefaultLength = cell.LayoutWidth;
			// Horizontal text is clamped to the cell's own width; vertical text is clamped only
			// when the excess is at most 0.5, e.g. 100.4 against 100 becomes 100 but 101 stays
			// 101.
			if (bounds.Width > cellDefaultLength)
			{
				if (cell.CellFormat.TextDirection != TextDirection.TopToBottom &&
					cell.CellFormat.TextDirection != TextDirection.TopToBottomRotated)
					bounds.Width = cellDefaultLength;
				else if (bounds.Width - cellDefaultLength <= 0.5)
					bounds.Width = cellDefaultLength;
			}

			// A cell spanning columns always takes its own layout width; a ParagraphHolder
			// narrower than its cell is widened to it.
			if (cell.Colspan > 1 && bounds.Width != cellDefaultLength)
				bounds.Width = cellDefaultLength;
			else if (node.GetItem() is ParagraphHolder)
			{
				if (bounds.Width < cellDefaultLength ||
					(bounds.Width > cellDefaultLength && cell.Colspan > 1))
					bounds.Width = cellDefaultLength;
			}
		}

		// A zero width falls back to the left and right margins plus paddings, so the node still
		// has some width.
		if (bounds.Width == 0f)
		{
			BoxSpacing spacing = (BoxSpacing)node.GetItem().GetLayoutInfo();
			bounds.Width = (float)(spacing.GetMargins().GetLeft() +
								   spacing.GetMargins().GetRight() +
								   spacing.GetPaddings().GetLeft() +
								   spacing.GetPaddings().GetRight());
		}

		// Spacing is removed once for each side: a spacing of 2 turns a width of 100 into 96.
		if (table.TableFormat.CellSpacing > 0f)
			bounds.Width -= (float)(table.TableFormat.CellSpacing * 2f);

		node.SetBounds(bounds);
		RectangleF pageTextArea = (layoutContext as LayoutContext).GetClientArea();
		// The next column's start is the client area's right edge plus the column space. The node
		// moves there only if its right edge passes that point, the table is not absolutely
		// positioned, and the table sits directly in a section body with more than one column.
		if (pageTextArea.Right < node.GetBounds().Right)
		{
			TableCell currentCell;
			if (node.GetItem() is TableCell)
				currentCell = node.GetItem() as TableCell;
			else
				currentCell = (node.GetItem() as ParagraphHolder).GetOwnerCell() as TableCell;

			if (!((FloatingObject)currentCell.OwnerRow.OwnerTable).GetPositionFormat().UseAbsolutePosition &&
				currentCell.OwnerRow.OwnerTable.OwnerTextBody != null &&
				currentCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is Section)
			{
				Section section = currentCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as Section;
				if (section.Columns.Count > 1)
				{
					int columnIndex = FindColumnIndex(section);
					RectangleF pageAreaWithinColumn = (layoutContext as LayoutContext).GetClientArea();
					if (pageAreaWithinColumn.Right + section.Columns[columnIndex].Space < node.GetBounds().Right)
					{
						node.SetStatus("");
						pageAreaWithinColumn = (layoutContext as LayoutContext).GetClientArea();
						node.SetX(pageAreaWithinColumn.Right + section.Columns[columnIndex].Space);
					}
				}
			}
		}

		if (node.GetStatus() == "")
		{
			BoxSpacing spacing = (BoxSpacing)node.GetItem().GetLayoutInfo();
			RectangleF nodeBounds = node.GetBounds();
			ApplyCellBookmarks(node, (float)(nodeBounds.Right -
				(spacing.GetPaddings().GetLeft() + spacing.GetPaddings().GetRight())));
		}
	}

	/// <summary>
	/// Adds each column's width plus its space to a running offset and returns the first column the
	/// page X fits in. For example, with page X minus left margin 250 and columns 200 wide with
	/// space 20: column 0 fails (250 &gt; 200), the offset becomes 220, and column 1 passes (30 ≤
	/// 200). Returns 0 if no column matches.
	/// </summary>
	int FindColumnIndex(Section section)
	{
		ColumnCollection columns = section.Columns;
		int columnIndex = 0;
		float offset = 0f;
		for (int i = 0; i < columns.Count; i++)
		{
			RectangleF pageArea = pageMetrics.GetPageBounds();
			if (pageArea.X - section.PageSetup.Margins.Left - offset <= columns[i].Width)
			{
				columnIndex = i;
				break;
			}
			offset += columns[i].Width + columns[i].Space;
		}
		return columnIndex;
	}

	void LayoutRowHeights(int index)
	{
		LayoutNode node = currentRow.GetChildren()[index];
		RectangleF bounds = node.GetBounds();
		RectangleF rowBounds = currentRow.GetBounds();
		bool continuesMerge = (node.GetItem().GetLayoutInfo() as CellLayout).ContinuesMerge();

		if (GetCurrentRowIndex() != GetCellGrid().GetRowCount() - 1)
		{
			ElementList nextCell = GetCellGrid().GetCellElements(GetCurrentRowIndex() + 1, index);
			if (nextCell != null)
				(((DocumentItem)nextCell).GetLayoutInfo() as CellLayout).ContinuesMerge();
		}

		// The first call after checkRowMerge is set treats the cell as not continuing a merge, so
		// row borders are skipped once; rowMergeHandled stops later calls from doing this again.
		if (checkRowMerge && !rowMergeHandled)
		{
			continuesMerge = false;
			rowMergeHandled = true;
		}

		if (continuesMerge)
			ApplyRowBorders(index);

		float cellSpacing = 0f;
		if (table.TableFormat.CellSpacing > 0f)
			cellSpacing = table.TableFormat.CellSpacing * 2f;

		bounds.Height = rowBounds.Height - cellSpacing;
		// Example: row 50 high with spacing 1 gives 48; on a row that is not the last, a bottom
		// padding of 3 then gives 48 - (3 - 2) = 47.
		if (GetCurrentRowIndex() != table.Rows.Count - 1)
			bounds.Height -= (float)(((BoxSpacing)node.GetItem().GetLayoutInfo()).GetPaddings().GetBottom() - cellSpacing);

		// With no cell spacing, a node shorter than its row is set back to the row height.
		if (bounds.Height < rowBounds.Height && table.TableFormat.CellSpacing <= 0f)
			bounds.Height = rowBounds.Height;

		node.SetBounds(bounds);

		// A cell that does not span rows subtracts the row height from the spanning cell above it
		// at the same X. A cell that spans rows subtracts it from its own pending height, clamped
		// at zero: pending 80 minus row 30 leaves 50; minus row 100 leaves 0.
		if (GetCurrentRowIndex() > 0 && layoutGrid.GetChildren().Count > 0 &&
			!(node.GetItem().GetLayoutInfo() as CellLayout).SpansRows())
		{
			RectangleF nodeBounds = node.GetBounds();
			UpdateRowOffsets(nodeBounds.X, rowBounds.Height);
		}
		else if ((node.GetItem().GetLayoutInfo() as CellLayout).SpansRows())
		{
			double remainingHeight = pendingHeights[currentCellIndex] - rowBounds.Height;
			pendingHeights[currentCellIndex] = remainingHeight > 0d ? remainingHeight : 0d;
		}

		// Trimming runs only when the cell has laid-out content and the row's layout reports
		// overflow.
		if (node.GetChildren()[0].GetChildren().Count > 0 &&
			(currentRow.GetItem().GetLayoutInfo() as CellLayout).HasOverflow())
			TrimOverflowRows(node);
	}

	/// <summary>
	/// Starts at the previous row and climbs while cells continue the merge. Each spanning node
	/// found in layoutGrid is shortened by this cell's height.
	/// </summary>
	void AdjustCellHeights(int index)
	{
		int rowIndex = GetCurrentRowIndex() - 1;
		LayoutNode node = currentRow.GetChildren()[index];
		RectangleF bounds = node.GetBounds();
		bool isMergeContinued = (node.GetItem().GetLayoutInfo() as CellLayout).ContinuesMerge();
		bool continuesMerge = false;
		bool spansRows = false;

		if (!isMergeContinued || rowIndex == GetCellGrid().GetRowCount() - 1)
			return;

		float height = bounds.Height;
		do
		{
			ElementList cellElements = GetCellGrid().GetCellElements(rowIndex, index);
			spansRows = (((DocumentItem)cellElements).GetLayoutInfo() as CellLayout).SpansRows();
			continuesMerge = (((DocumentItem)cellElements).GetLayoutInfo() as CellLayout).ContinuesMerge();
			if (continuesMerge)
				rowIndex--;

			if (spansRows && layoutGrid.GetChildren().Count > rowIndex)
			{
				LayoutNode mergedNode = layoutGrid.GetChildren()[rowIndex].GetChildren()[index];
				RectangleF mergedBounds = mergedNode.GetBounds();
				mergedNode.SetBounds(new RectangleF(mergedBounds.Location,
					new SizeF(mergedBounds.Width, mergedBounds.Height - height)));
			}
		} while (continuesMerge);
	}

	/// <summary>
	/// In each row, scanning from the last row, the first node at or right of position decides the
	/// result. A spanning cell returns its index only if cellRowIndices records that it starts in
	/// this row. An unmerged cell returns defaultIndex. A continued merge moves up one row.
	/// </summary>
	int FindCellIndex(float position, int defaultIndex)
	{
		for (int rowIndex = layoutGrid.GetChildren().Count - 1; rowIndex >= 0; rowIndex--)
		{
			for (int cellIndex = 0; cellIndex < layoutGrid.GetChildren()[rowIndex].GetChildren().Count; cellIndex++)
			{
				LayoutNode node = layoutGrid.GetChildren()[rowIndex].GetChildren()[cellIndex];
				RectangleF bounds = node.GetBounds();
				if (position <= bounds.X)
				{
					CellLayout cellLayout = node.GetItem().GetLayoutInfo() as CellLayout;
					if (cellLayout.SpansRows())
					{
						if (cellRowIndices[cellIndex] != rowIndex)
							return defaultIndex;
						return cellIndex;
					}
					if (!cellLayout.ContinuesMerge())
						return defaultIndex;
					break;
				}
			}
		}
		return defaultIndex;
	}

	/// <summary>
	/// Returns the index of the first earlier-row cell whose X offset equals offset exactly and
	/// that spans rows.
	/// </summary>
	int FindCellColumn(float offset, int defaultIndex)
	{
		for (int rowIndex = GetCurrentRowIndex() - 1; rowIndex >= 0; rowIndex--)
		{
			for (int cellIndex = 0; cellIndex < table.Rows[rowIndex].Cells.Count; cellIndex++)
			{
				CellLayout cellLayout = table.Rows[rowIndex].Cells[cellIndex].LayoutInfo as CellLayout;
				if (offset == cellLayout.GetOffsetX() && cellLayout.SpansRows())
					return cellIndex;
			}
		}
		return defaultIndex;
	}

	/// <summary>
	/// Walks up the same cell index until it finds a cell where a vertical merge starts, and
	/// returns that cell's layout width. The given width is kept if a row has too few cells or no
	/// start is found.
	/// </summary>
	float GetVerticalMergeWidth(int rowIndex, int cellIndex, float width)
	{
		for (int i = rowIndex - 1; i >= 0; i--)
		{
			TableRow row = table.Rows[i];
			if (cellIndex >= row.Cells.Count)
				break;
			TableCell cell = row.Cells[cellIndex];
			if (cell.CellFormat.VerticalMerge == CellMerge.Start)
			{
				width = cell.LayoutWidth;
				break;
			}
		}
		return width;
	}

	/// <summary>
	/// Searches like FindCellIndex, but subtracts height from the pending height of the spanning
	/// cell found, with zero as the floor.
	/// </summary>
	void UpdateRowOffsets(float position, float height)
	{
		for (int rowIndex = layoutGrid.GetChildren().Count - 1; rowIndex >= 0; rowIndex--)
		{
			for (int cellIndex = 0; cellIndex < layoutGrid.GetChildren()[rowIndex].GetChildren().Count; cellIndex++)
			{
				LayoutNode node = layoutGrid.GetChildren()[rowIndex].GetChildren()[cellIndex];
				RectangleF bounds = node.GetBounds();
				if (position <= bounds.X)
				{
					CellLayout cellLayout = node.GetItem().GetLayoutInfo() as CellLayout;
					if (cellLayout.SpansRows())
					{
						if (cellRowIndices[cellIndex] == rowIndex)
						{
							double remainingHeight = pendingHeights[cellIndex] - height;
							pendingHeights[cellIndex] = remainingHeight > 0d ? remainingHeight : 0d;
							return;
						}
						break;
					}
					if (!cellLayout.ContinuesMerge())
						return;
					break;
				}
			}
		}
	}
}
