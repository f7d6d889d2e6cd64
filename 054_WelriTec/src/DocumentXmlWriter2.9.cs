/*
 * Resolves the borders a table cell shows when written out, putting the cell's own borders over
 * defaults from its row or table. ComputeMergedBorders picks the row-level source, then walks the
 * rows below to find where a vertical merge ends. It uses FindColumnIndexByWidth to match columns
 * by summed cell widths rather than by position, since rows may split columns differently. Each
 * side falls back in a fixed order, and only sides whose style is not None are copied into a new
 * Borders object.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter2
{
	/// <summary>
	/// Returns null for a null cell. Otherwise it returns a new Borders in which any side that
	/// resolves to None keeps the new object's default. The owning row and table are read without
	/// null checks.
	/// </summary>
	private WelriTec.Documents.Borders ComputeMergedBorders(WelriTec.TableCell cell)
	{
		if (cell == null)
		{
			return null;
		}
		WelriTec.Documents.Borders borders = new WelriTec.Documents.Borders();
		WelriTec.Documents.Borders cellBorders = cell.CellFormat.Borders;
		WelriTec.Formatting.RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		WelriTec.Documents.Borders rowBorders;
		// A row with its own table property exceptions supplies the fallback borders; otherwise
		// the table's format does.
		if (cell.OwnerRow.HasTblPrEx)
		{
			rowBorders = cell.OwnerRow.RowFormat.Borders;
		}
		else
		{
			rowBorders = tableFormat.Borders;
		}
		WelriTec.Formatting.Border mergedBottom = null;
		bool isVerticallyMerged = false;
		int cellIndex = cell.GetCellIndex();
		int rowIndex = cell.OwnerRow.GetRowIndex();
		int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
		int lastRowIndex = cell.OwnerRow.OwnerTable.Rows.Count - 1;

		// Walks down while the cell in the matching column continues the merge, so the merged
		// bottom comes from the last continuing cell. For example, a cell in row 0, with rows 1
		// and 2 set to Continue and row 3 not, ends with row 2's bottom. A row whose cells end
		// before this cell's left edge also stops the walk.
		for (int nextRowIndex = rowIndex + 1; nextRowIndex <= lastRowIndex; nextRowIndex++)
		{
			int columnIndex = FindColumnIndexByWidth(cell, cellIndex, nextRowIndex);
			WelriTec.TableRow nextRow = cell.OwnerRow.OwnerTable.Rows[nextRowIndex];
			if (columnIndex >= nextRow.Cells.Count)
			{
				break;
			}
			if (nextRow.Cells[columnIndex].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
			{
				break;
			}
			WelriTec.Formatting.Border bottomBorder = nextRow.Cells[columnIndex].CellFormat.Borders.Bottom;
			// A continuation in the table's last row with no bottom of its own takes the outer
			// bottom border. The later fallback tests only the starting row's index, so it would
			// not catch this case.
			if (bottomBorder.BorderType == WelriTec.Documents.BorderStyle.None && nextRowIndex == lastRowIndex)
			{
				bottomBorder = rowBorders.Bottom;
			}
			mergedBottom = bottomBorder;
			isVerticallyMerged = true;
		}

		WelriTec.Formatting.Border left;
		// Order: the cell's own side, then the row source's outer edge for the first cell, then
		// the cell's inner vertical line, then the row source's. Top and right follow the same
		// pattern.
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
		if (left.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			// Fields are copied into the new object's side instead of assigning the source Border
			// itself.
			borders.Left.BorderType = left.BorderType;
			borders.Left.Color = left.Color;
			borders.Left.LineWidth = left.LineWidth;
			borders.Left.Space = left.Space;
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
			borders.Top.BorderType = top.BorderType;
			borders.Top.Color = top.Color;
			borders.Top.LineWidth = top.LineWidth;
			borders.Top.Space = top.Space;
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
			borders.Right.BorderType = right.BorderType;
			borders.Right.Color = right.Color;
			borders.Right.LineWidth = right.LineWidth;
			borders.Right.Space = right.Space;
		}

		// A merged cell uses the bottom found below it. The fallback runs only when that is None,
		// in the same order as for the top.
		WelriTec.Formatting.Border bottom = isVerticallyMerged ? mergedBottom : cellBorders.Bottom;
		if (bottom.BorderType == WelriTec.Documents.BorderStyle.None)
		{
			if (rowIndex == lastRowIndex)
			{
				bottom = rowBorders.Bottom;
			}
			else if (cellBorders.Horizontal.BorderType != WelriTec.Documents.BorderStyle.None)
			{
				bottom = cellBorders.Horizontal;
			}
			else
			{
				bottom = rowBorders.Horizontal;
			}
		}
		if (bottom.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			borders.Bottom.BorderType = bottom.BorderType;
			borders.Bottom.Color = bottom.Color;
			borders.Bottom.LineWidth = bottom.LineWidth;
			borders.Bottom.Space = bottom.Space;
		}

		WelriTec.Formatting.Border diagonalDown;
		// Diagonals have no edge or inner-line step: the cell's own, else the row source's.
		if (cellBorders.DiagonalDown.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			diagonalDown = cellBorders.DiagonalDown;
		}
		else
		{
			diagonalDown = rowBorders.DiagonalDown;
		}
		if (diagonalDown.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			borders.DiagonalDown.BorderType = diagonalDown.BorderType;
			borders.DiagonalDown.Color = diagonalDown.Color;
			borders.DiagonalDown.LineWidth = diagonalDown.LineWidth;
			borders.DiagonalDown.Space = diagonalDown.Space;
		}

		WelriTec.Formatting.Border diagonalUp;
		if (cellBorders.DiagonalUp.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			diagonalUp = cellBorders.DiagonalUp;
		}
		else
		{
			diagonalUp = rowBorders.DiagonalUp;
		}
		if (diagonalUp.BorderType != WelriTec.Documents.BorderStyle.None)
		{
			borders.DiagonalUp.BorderType = diagonalUp.BorderType;
			borders.DiagonalUp.Color = diagonalUp.Color;
			borders.DiagonalUp.LineWidth = diagonalUp.LineWidth;
			borders.DiagonalUp.Space = diagonalUp.Space;
		}
		return borders;
	}

	/// <summary>
	/// Returns the index of the cell in the given row that covers this cell's left edge. For
	/// example, own widths 100,50 and cellIndex 1 give offset 100. Against widths 60,40,50 the
	/// running total hits 100 at index 1, so index 2 is returned. Widths are compared with exact
	/// float equality. An offset past the row's total width returns the row's cell count.
	/// </summary>
	private int FindColumnIndexByWidth(WelriTec.TableCell cell, int cellIndex, int rowIndex)
	{
		// Left edge of this cell, summed from the widths of the cells before it in its own row.
		float offset = 0f;
		for (int i = 0; i < cellIndex; i++)
		{
			offset += cell.OwnerRow.Cells[i].Width;
		}
		WelriTec.TableRow row = cell.OwnerRow.OwnerTable.Rows[rowIndex];
		float width = 0f;
		for (int j = 0; j < row.Cells.Count; j++)
		{
			width += row.Cells[j].Width;
			if (offset == width)
			{
				// On an exact boundary the cell starting there is wanted; after the last cell that
				// gives the row's cell count.
				return j + 1;
			}
			if (offset < width)
			{
				return j;
			}
		}
		return row.Cells.Count;
	}
}
