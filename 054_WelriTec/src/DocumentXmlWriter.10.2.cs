internal partial class DocumentXmlWriter
{
	/// <summary>
	/// Resolves the borders to write for one cell. Each side uses the cell's own border first, then
	/// an outer border of the row's or table's set when the side is on the table's edge, then an
	/// inner Vertical or Horizontal border. A null cell returns null.
	/// </summary>
	private WelriTec.Documents.Borders GetCellBorders(WelriTec.TableCell cell)
	{
		if (cell == null)
		{
			return null;
		}
		WelriTec.Documents.Borders result = new WelriTec.Documents.Borders();
		WelriTec.Documents.Borders cellBorders = cell.CellFormat.Borders;
		WelriTec.Formatting.RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		// A row with HasTblPrEx supplies its own RowFormat borders as the fallback set; other rows
		// fall back to the table's borders.
		WelriTec.Documents.Borders rowBorders = cell.OwnerRow.HasTblPrEx ? cell.OwnerRow.RowFormat.Borders : tableFormat.Borders;
		WelriTec.Formatting.Border mergedBottom = null;
		bool isMergedDown = false;
		int cellIndex = cell.GetCellIndex();
		int rowIndex = cell.OwnerRow.GetRowIndex();
		int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
		int lastRowIndex = cell.OwnerRow.OwnerTable.Rows.Count - 1;

		// Walks down the rows while the cell at the same horizontal position continues a vertical
		// merge. mergedBottom ends as the bottom border of the lowest continuation cell, so a
		// merged block draws its bottom edge from its last cell.
		for (int row = rowIndex + 1; row <= lastRowIndex; row++)
		{
			WelriTec.TableRow nextRow = cell.OwnerRow.OwnerTable.Rows[row];
			int column = FindGridColumn(cell, cellIndex, row);
			// A column equal to the row's cell count means FindGridColumn found no cell at that
			// position, so the merge stops there.
			if (column >= nextRow.Cells.Count || nextRow.Cells[column].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
			{
				break;
			}
			WelriTec.Formatting.Border bottom = nextRow.Cells[column].CellFormat.Borders.Bottom;
			// A continuation cell in the table's last row with no bottom border takes the outer
			// bottom border. In any other row its None border is kept, and the bottom-border step
			// later picks a fallback.
			if (bottom.BorderType == WelriTec.Documents.BorderStyle.None && row == lastRowIndex)
			{
				mergedBottom = rowBorders.Bottom;
			}
			else
			{
				mergedBottom = bottom;
			}
			// Set only after at least one continuation row passed the check above.
			isMergedDown = true;
		}

		WelriTec.Formatting.Border left;
		// For a middle cell with no Left or Vertical border of its own, the row's Vertical border
		// is used. For example, cell 2 of 4 takes rowBorders.Vertical.
		if (cellBorders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			left = cellBorders.Left;
		}
		else if (cellIndex == 0)
		{
			left = rowBorders.Left;
		}
		else if (cellBorders.Vertical.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			left = cellBorders.Vertical;
		}
		else
		{
			left = rowBorders.Vertical;
		}
		// A side is copied only when it resolves to a visible style. A side that resolves to None
		// keeps the defaults of the new Borders object.
		if (left.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			result.Left.BorderType = left.BorderType;
			result.Left.Color = left.Color;
			result.Left.LineWidth = left.LineWidth;
			result.Left.Space = left.Space;
		}

		WelriTec.Formatting.Border top;
		if (cellBorders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			top = cellBorders.Top;
		}
		else if (rowIndex == 0)
		{
			top = rowBorders.Top;
		}
		else if (cellBorders.Horizontal.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			top = cellBorders.Horizontal;
		}
		else
		{
			top = rowBorders.Horizontal;
		}
		if (top.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			result.Top.BorderType = top.BorderType;
			result.Top.Color = top.Color;
			result.Top.LineWidth = top.LineWidth;
			result.Top.Space = top.Space;
		}

		WelriTec.Formatting.Border right;
		if (cellBorders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			right = cellBorders.Right;
		}
		else if (cellIndex == lastCellIndex)
		{
			right = rowBorders.Right;
		}
		else if (cellBorders.Vertical.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			right = cellBorders.Vertical;
		}
		else
		{
			right = rowBorders.Vertical;
		}
		if (right.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			result.Right.BorderType = right.BorderType;
			result.Right.Color = right.Color;
			result.Right.LineWidth = right.LineWidth;
			result.Right.Space = right.Space;
		}

		WelriTec.Formatting.Border bottomBorder = isMergedDown ? mergedBottom : cellBorders.Bottom;
		if (bottomBorder.BorderType == WelriTec.Documents.BorderStyle.None)
		{
			if (rowIndex == lastRowIndex)
			{
				bottomBorder = rowBorders.Bottom;
			}
			else if (cellBorders.Horizontal.BorderType != WelriTec.Documents.BorderStyle.None)
			{
				bottomBorder = cellBorders.Horizontal;
			}
			else
			{
				bottomBorder = rowBorders.Horizontal;
			}
		}
		if (bottomBorder.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			result.Bottom.BorderType = bottomBorder.BorderType;
			result.Bottom.Color = bottomBorder.Color;
			result.Bottom.LineWidth = bottomBorder.LineWidth;
			result.Bottom.Space = bottomBorder.Space;
		}

		// Diagonals have no edge cases: the cell's own diagonal wins, otherwise the row's or
		// table's.
		WelriTec.Formatting.Border diagonalDown = cellBorders.DiagonalDown.BorderType != WelriTec.Documents.BorderStyle.None ? cellBorders.DiagonalDown : rowBorders.DiagonalDown;
		if (diagonalDown.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			result.DiagonalDown.BorderType = diagonalDown.BorderType;
			result.DiagonalDown.Color = diagonalDown.Color;
			result.DiagonalDown.LineWidth = diagonalDown.LineWidth;
			result.DiagonalDown.Space = diagonalDown.Space;
		}

		WelriTec.Formatting.Border diagonalUp = cellBorders.DiagonalUp.BorderType != WelriTec.Documents.BorderStyle.None ? cellBorders.DiagonalUp : rowBorders.DiagonalUp;
		if (diagonalUp.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			result.DiagonalUp.BorderType = diagonalUp.BorderType;
			result.DiagonalUp.Color = diagonalUp.Color;
			result.DiagonalUp.LineWidth = diagonalUp.LineWidth;
			result.DiagonalUp.Space = diagonalUp.Space;
		}
		return result;
	}

	/// <summary>
	/// Maps this cell's horizontal start to a cell index in another row by summing widths, so
	/// merged cells are matched by position, not by index. Example: widths 100,50 before the cell
	/// give offset 150; in a row of 150,100 that is index 1. A row whose widths never reach the
	/// offset gives the row's cell count.
	/// </summary>
	private int FindGridColumn(WelriTec.TableCell cell, int cellIndex, int rowIndex)
	{
		// offset is the summed width of all cells to the left of this cell in its own row.
		float offset = 0f;
		for (int i = 0; i < cellIndex; i++)
		{
			offset += cell.OwnerRow.Cells[i].Width;
		}
		float width = 0f;
		WelriTec.TableRow row = cell.OwnerRow.OwnerTable.Rows[rowIndex];
		for (int i = 0; i < row.Cells.Count; i++)
		{
			width += row.Cells[i].Width;
			// Exact float equality: an offset that lands on a cell edge starts at the next cell,
			// and past the last cell that gives the row's cell count.
			if (offset == width)
			{
				return i + 1;
			}
			if (offset < width)
			{
				return i;
			}
		}
		// Reached when the row's total width is below the offset, or when the row has no cells.
		return row.Cells.Count;
	}
}
