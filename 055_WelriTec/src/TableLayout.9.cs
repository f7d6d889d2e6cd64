/*
 * Computes cell, row and span geometry for table layout. BuildCellBounds places one cell by adding
 * up the widths GetCellWidth reports for the cells before it. It then clamps the last cell to the
 * table width, widens horizontal merge starts, and swaps axes for rotated text. GetGridOffset and
 * GetSpanWidth turn grid boundaries into point widths by dividing by 20, and GetRowHeight caps
 * exact row heights to an exact frame height. UpdateBodyBounds and the header-repeat check read
 * the laid-out boxes in BodyLayout, and every method relies on the partial class's shared table
 * and layout state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;

internal partial class TableLayout : LayoutBase
{
	/// <summary>
	/// Returns the rectangle for one cell: x and width come from the widths of the preceding cells,
	/// y and height from the current column bounds and content container, and the rotated text
	/// directions may replace the width and swap the axes.
	/// </summary>
	private spr᫉ BuildCellBounds(bool adjustMergedWidth, int rowIndex, int columnIndex)
	{
		RectangleF columnBounds = ColumnLayout.ᜆ();
		float precedingWidth = 0f;
		float tableWidth = table.LayoutWidth;
		double width = GetCellWidth(rowIndex, columnIndex);
		// Recomputes the sum on each call, so placing every cell of a row costs quadratic time in
		// its cell count.
		for (int i = 0; i < columnIndex; i++)
		{
			precedingWidth += GetCellWidth(rowIndex, i);
		}
		double x;
		// A zero sum means the first cell, or only zero-width predecessors, so the position falls
		// back to ColumnOffsets.
		if (precedingWidth != 0f)
		{
			x = precedingWidth + columnBounds.X;
			if (table.Rows[rowIndex].Cells.Count == columnIndex + 1)
			{
				// Example: table width 100, preceding 60, width 50, column X 0 gives overflow -10,
				// so the last cell shrinks to 40.
				if (table.LayoutWidth < Convert.ToSingle(x) + Convert.ToSingle(width))
				{
					float overflow = Convert.ToSingle(tableWidth - (precedingWidth + width));
					if (overflow < 0f)
					{
						width += overflow;
					}
				}
				if (table.LayoutWidth > Convert.ToSingle(x) + Convert.ToSingle(width))
				{
					float remaining = Convert.ToSingle(tableWidth - (precedingWidth + width));
					if (width > remaining && remaining < 0f)
					{
						width -= remaining;
					}
				}
			}
		}
		else
		{
			x = columnBounds.X + ColumnOffsets[columnIndex];
		}
		double y = columnBounds.Y;
		double height = columnBounds.Height;
		// Horizontal merge starts absorb the widths of the Continue cells that follow; a merge
		// start in the last cell instead takes the column width left after its predecessors, plus
		// the row's left and right padding, and stores it back into LayoutWidth.
		if (adjustMergedWidth)
		{
			if (table.Rows[rowIndex].Cells[columnIndex].CellFormat.HorizontalMerge == CellMerge.Start)
			{
				if (table.Rows[rowIndex].Cells.Count == columnIndex + 1)
				{
					float widthBefore = 0f;
					for (int i = 0; i < columnIndex; i++)
					{
						widthBefore += GetCellWidth(rowIndex, i);
					}
					RectangleF bounds = ColumnLayout.ᜆ();
					width = bounds.Width - widthBefore + table.Rows[rowIndex].RowFormat.Paddings.Left + table.Rows[rowIndex].RowFormat.Paddings.Right;
					table.Rows[rowIndex].Cells[columnIndex].LayoutWidth = Convert.ToSingle(width);
				}
				else if (table.Rows[rowIndex].Cells[columnIndex + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
				{
					int index = columnIndex;
					float mergedWidth = 0f;
					// Adds the start cell and each Continue cell except the last, stopping at the
					// row end or at the first non-Continue cell.
					while (index + 1 < table.Rows[rowIndex].Cells.Count && table.Rows[rowIndex].Cells[index + 1].CellFormat.HorizontalMerge == CellMerge.Continue)
					{
						mergedWidth += GetCellWidth(rowIndex, index);
						index++;
					}
					// Adds the final Continue cell that the loop stopped on.
					if (table.Rows[rowIndex].Cells.Count > index && table.Rows[rowIndex].Cells[index].CellFormat.HorizontalMerge == CellMerge.Continue)
					{
						mergedWidth += GetCellWidth(rowIndex, index);
					}
					width = mergedWidth;
				}
				else
				{
					width = GetCellWidth(rowIndex, columnIndex);
				}
			}
			else
			{
				width = GetCellWidth(rowIndex, columnIndex);
			}
		}
		sprṖ container = (object)ContentContainer.ᜑ().ᜀ() as sprṖ;
		if (container.axr())
		{
			height = container.axy();
		}
		else if (height < container.axy())
		{
			RectangleF contentBounds = ColumnLayout.ᜈ();
			float contentHeight = contentBounds.Height;
			RectangleF currentBounds = ColumnLayout.ᜆ();
			// Height becomes 0 when the two column rectangles differ in height, and the container
			// value only when they match.
			if (contentHeight != currentBounds.Height)
			{
				height = 0.0;
			}
			else
			{
				height = container.axy();
			}
		}
		if (table.Rows[rowIndex].Cells[columnIndex] != null)
		{
			switch (table.Rows[rowIndex].Cells[columnIndex].CellFormat.TextDirection)
			{
			case TextDirection.TopToBottom:
			case TextDirection.LeftToRightRotated:
			case TextDirection.RightToLeft:
			case TextDirection.RightToLeftRotated:
			{
				// The row height is taken at CellIndex, not at rowIndex; for a vertical merge
				// start it grows by each directly following row whose cell in this column is a
				// Continue.
				float rotatedHeight = table.Rows[CellIndex].Height;
				if (table.Rows[rowIndex].Cells[columnIndex].CellFormat.VerticalMerge == CellMerge.Start)
				{
					for (int i = rowIndex + 1; i < table.Rows.Count; i++)
					{
						if (columnIndex >= table.Rows[i].Cells.Count || table.Rows[i].Cells[columnIndex].CellFormat.VerticalMerge != CellMerge.Continue)
						{
							break;
						}
						rotatedHeight += table.Rows[i].Height;
					}
				}
				if (rotatedHeight != 0f)
				{
					width = rotatedHeight;
				}
				else
				{
					// With no row height to use, width and height are exchanged.
					double previousWidth = width;
					width = (float)height;
					height = previousWidth;
				}
				break;
			}
			}
		}
		RectangleF cellBounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		return new spr᫉(cellBounds);
	}

	/// <summary>
	/// Returns 0 for null; otherwise the row height, capped only for Exactly rows in a frame table
	/// whose frame height rule is Exact and nonzero.
	/// </summary>
	private float GetRowHeight(WelriTec.TableRow row)
	{
		if (row == null)
		{
			return 0f;
		}
		float height = row.Height;
		if (row.HeightType != TableRowHeightType.Exactly)
		{
			return height;
		}
		if (!((object)row.Owner is WelriTec.Table))
		{
			return height;
		}
		WelriTec.Table owner = (object)row.Owner as WelriTec.Table;
		if (!owner.IsFrame)
		{
			return height;
		}
		if (owner.FrameFormat.FrameHeightRule != WelriTec.FrameSizeRule.Exact)
		{
			return height;
		}
		if (owner.FrameFormat.FrameHeight == 0)
		{
			return height;
		}
		ushort frameHeight = (ushort)owner.FrameFormat.FrameHeight;
		// Clears the top bit and divides by 20: a value of 2880 gives 144, so a 200-point row is
		// capped to 144.
		float frameHeightPoints = (frameHeight & 0x7FFF) / 20f;
		if (row.Height > frameHeightPoints)
		{
			height = frameHeightPoints;
		}
		return height;
	}

	/// <summary>
	/// Prefers the stored LayoutWidth; when it is 0 the width is built from four values read
	/// through the cell's layout key, unless the cell continues a horizontal merge from a merged
	/// predecessor.
	/// </summary>
	private float GetCellWidth(int rowIndex, int columnIndex)
	{
		WelriTec.TableCell cell = table.Rows[rowIndex].Cells[columnIndex];
		bool previousMerged = false;
		if (cell.CellFormat.HorizontalMerge == CellMerge.Continue && columnIndex > 0)
		{
			WelriTec.TableCell previousCell = table.Rows[rowIndex].Cells[columnIndex - 1];
			if (previousCell != null && previousCell.CellFormat.HorizontalMerge != CellMerge.None)
			{
				previousMerged = true;
			}
		}
		float width = cell.LayoutWidth;
		if (width == 0f && !previousMerged)
		{
			LayoutKey layoutKey = (LayoutKey)table.Rows[rowIndex].Cells[columnIndex];
			width = (float)(((spr᷃)layoutKey.ᜀ()).ᜀ().ᜅ() + ((spr᷃)layoutKey.ᜀ()).ᜀ().ᜇ() + ((spr᷃)layoutKey.ᜀ()).ᜁ().ᜅ() + ((spr᷃)layoutKey.ᜀ()).ᜁ().ᜇ());
		}
		// A zero-width vertical Continue cell walks upward to the nearest Start or None cell in
		// that column and takes the Start cell's LayoutWidth; rows too short for the column are
		// skipped.
		if (cell.CellFormat.VerticalMerge == CellMerge.Continue && width == 0f)
		{
			while (rowIndex >= 0)
			{
				if (table.Rows[rowIndex].Cells.Count > columnIndex)
				{
					cell = table.Rows[rowIndex].Cells[columnIndex];
					if (cell.CellFormat.VerticalMerge == CellMerge.Start || cell.CellFormat.VerticalMerge == CellMerge.None)
					{
						break;
					}
				}
				rowIndex--;
			}
			if (cell.CellFormat.VerticalMerge == CellMerge.Start && cell.LayoutWidth != width)
			{
				width = cell.LayoutWidth;
			}
		}
		return width;
	}

	/// <summary>
	/// Returns the point width between two grid boundaries for the cell, or 0 when the first row's
	/// count plus one exceeds the grid size.
	/// </summary>
	private double GetGridOffset(int rowIndex, int columnIndex)
	{
		if (table.Rows[0].ᜉ() + 1 > table.TableGrid.Count)
		{
			return 0.0;
		}
		double result = 0.0;
		int gridIndex = 0;
		// Uses the cellIndex field here rather than the columnIndex argument to choose between a
		// direct index and summing GridSpans.
		if (cellIndex <= 0)
		{
			gridIndex = cellIndex;
		}
		else
		{
			for (int i = 0; i < columnIndex; i++)
			{
				gridIndex += table.Rows[rowIndex].Cells[i].GridSpan;
			}
		}
		gridIndex = gridIndex < 0 ? 0 : gridIndex;
		int endIndex;
		if (gridIndex + table.Rows[rowIndex].Cells[columnIndex].GridSpan >= table.TableGrid.Count)
		{
			endIndex = table.TableGrid.Count - 1;
		}
		else
		{
			endIndex = gridIndex + table.Rows[rowIndex].Cells[columnIndex].GridSpan;
		}
		// Since gridIndex is never negative here, startIndex always equals gridIndex.
		int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;
		if (startIndex > endIndex)
		{
			return result;
		}
		if (endIndex >= table.TableGrid.Count)
		{
			return result;
		}
		// Example: grid 0, 1440, 2880, 4320 with gridIndex 1 and span 1 gives (2880 - 1440) / 20 =
		// 72.
		result = (table.TableGrid[endIndex] - table.TableGrid[startIndex]) / 20f;
		return result;
	}

	/// <summary>
	/// Same span arithmetic as GetGridOffset but for any table and always summing GridSpans; a null
	/// table gives 0.
	/// </summary>
	private float GetSpanWidth(WelriTec.Table ownerTable, int rowIndex, int columnIndex)
	{
		if (ownerTable == null)
		{
			return 0f;
		}
		float result = 0f;
		int gridIndex = 0;
		List<float> grid = ownerTable.TableGrid;
		for (int i = 0; i < columnIndex; i++)
		{
			gridIndex += ownerTable.Rows[rowIndex].Cells[i].GridSpan;
		}
		int endIndex;
		if (gridIndex + ownerTable.Rows[rowIndex].Cells[columnIndex].GridSpan >= grid.Count)
		{
			endIndex = grid.Count - 1;
		}
		else
		{
			endIndex = gridIndex + ownerTable.Rows[rowIndex].Cells[columnIndex].GridSpan;
		}
		int startIndex = gridIndex - 1 < 0 ? 0 : gridIndex;
		if (startIndex > endIndex)
		{
			return result;
		}
		if (endIndex >= grid.Count)
		{
			return result;
		}
		result = (grid[endIndex] - grid[startIndex]) / 20f;
		return result;
	}

	private void UpdateBodyBounds()
	{
		RectangleF bodyBounds = BodyLayout.ᜐ();
		RectangleF containerBounds = ContentContainer.ᜐ();
		// Width adds two values from the parent context to the container width; height runs from
		// the body top to the container bottom plus a third value.
		bodyBounds.Width = containerBounds.Width + (float)(((spr᷃)((LayoutKey)ParentContext).ᜀ()).ᜀ().ᜅ() + ((spr᷃)((LayoutKey)ParentContext).ᜀ()).ᜀ().ᜇ());
		bodyBounds.Height = ContentContainer.ᜐ().Bottom - bodyBounds.Top + (float)((spr᷃)((LayoutKey)ParentContext).ᜀ()).ᜀ().ᜃ();
		BodyLayout.ᜀ(bodyBounds);
	}

	/// <summary>
	/// Walks upward from rowIndex, matching columns by X position; returns true when an earlier row
	/// lacks the matching box, or when that box's content reports axt() and the row shares the
	/// header flag of the starting row. Row 0 always gives false.
	/// </summary>
	private bool IsHeaderRepeatNeeded(int rowIndex, int columnIndex)
	{
		LayoutBox row = BodyLayout.ᜆ()[rowIndex];
		bool isHeader = ((object)row.ᜑ() as WelriTec.TableRow).IsHeader;
		for (int i = rowIndex; i > 0; i--)
		{
			LayoutBox previousRow = BodyLayout.ᜆ()[i - 1];
			bool previousIsHeader = ((object)previousRow.ᜑ() as WelriTec.TableRow).IsHeader;
			int column = FindGridColumn(rowIndex, columnIndex, i - 1);
			if (previousRow.ᜆ().Count <= column)
			{
				return true;
			}
			if (((object)previousRow.ᜆ()[column].ᜑ().ᜀ() as sprṖ).axt() && isHeader == previousIsHeader)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first box in the target row starting at or right of the cell's X, or columnIndex
	/// if none does.
	/// </summary>
	private int FindGridColumn(int rowIndex, int columnIndex, int targetRowIndex)
	{
		RectangleF cellBounds = BodyLayout.ᜆ()[rowIndex].ᜆ()[columnIndex].ᜐ();
		float x = cellBounds.X;
		for (int i = 0; i < BodyLayout.ᜆ()[targetRowIndex].ᜆ().Count; i++)
		{
			RectangleF targetBounds = BodyLayout.ᜆ()[targetRowIndex].ᜆ()[i].ᜐ();
			if (x <= targetBounds.X)
			{
				return i;
			}
		}
		return columnIndex;
	}
}
