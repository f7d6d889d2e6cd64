/*
 * Computes the rectangles and widths used to lay out table cells. GetCellBounds places a cell
 * after the summed GetCellWidth of the cells before it, widens it across horizontal merges and
 * picks a height from the cell context. For four text directions it swaps or replaces width and
 * height with row heights. GetCellWidth, GetColumnOffset and GetSpanWidth read cell layout widths
 * or TableGrid spans, with grid differences divided by 20. The remaining methods resize the view
 * and footer rectangles and walk earlier rows to decide whether a cell repeats a header, all
 * sharing rgn, rge, rgc, rfz and the helper objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec.Fields;
using WelriTec.Bookmarks;
using WelriTec.Formatting;


internal partial class TableLayoutEngine : LayoutBase2
{
	private CellBounds GetCellBounds(bool applyMerge, int rowIndex, int cellIndex)
	{
		System.Drawing.RectangleF clientRect = LayoutHelper.tlv();
		float offset = 0f;
		float layoutWidth = rgn.LayoutWidth;
		double width = GetCellWidth(rowIndex, cellIndex);
		double x;
		for (int i = 0; i < cellIndex; i++)
		{
			offset += GetCellWidth(rowIndex, i);
		}

		// A zero offset, meaning the first cell or all preceding widths zero, takes x from rge
		// instead. Only the last cell of a row gets its width trimmed against the layout width.
		if (offset != 0f)
		{
			x = offset + clientRect.X;
			if (rgn.Rows[rowIndex].Cells.Count == cellIndex + 1)
			{
				if (rgn.LayoutWidth < System.Convert.ToSingle(x) + System.Convert.ToSingle(width))
				{
					// Example: layout width 100, offset 70, width 40 and client X 0 give 100 <
					// 110, so overflow is -10 and width becomes 30.
					float overflow = System.Convert.ToSingle(layoutWidth - (offset + width));
					if (overflow < 0f)
						width += overflow;
				}
				if (rgn.LayoutWidth > System.Convert.ToSingle(x) + System.Convert.ToSingle(width))
				{
					float remaining = System.Convert.ToSingle(layoutWidth - (offset + width));
					// Subtracting a negative remaining value grows the width by its magnitude.
					// Non-negative values leave it unchanged.
					if (width > remaining && remaining < 0f)
						width -= remaining;
				}
			}
		}
		else
		{
			x = clientRect.X + rge[cellIndex];
		}

		double y = clientRect.Y;
		double height = clientRect.Height;

		if (applyMerge)
		{
			if (rgn.Rows[rowIndex].Cells[cellIndex].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Start)
			{
				width = GetCellWidth(rowIndex, cellIndex);
			}
			else if (rgn.Rows[rowIndex].Cells.Count == cellIndex + 1)
			{
				float precedingWidth = 0f;
				for (int i = 0; i < cellIndex; i++)
				{
					precedingWidth += GetCellWidth(rowIndex, i);
				}
				System.Drawing.RectangleF bounds = LayoutHelper.tlv();
				// A last cell that starts a horizontal merge fills the rest of the client width
				// plus the row's left and right paddings. Storing it in LayoutWidth makes later
				// GetCellWidth calls return this value.
				width = bounds.Width - precedingWidth + rgn.Rows[rowIndex].RowFormat.Paddings.Left + rgn.Rows[rowIndex].RowFormat.Paddings.Right;
				rgn.Rows[rowIndex].Cells[cellIndex].LayoutWidth = System.Convert.ToSingle(width);
			}
			else if (rgn.Rows[rowIndex].Cells[cellIndex + 1].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
			{
				width = GetCellWidth(rowIndex, cellIndex);
			}
			else
			{
				// Example: cells Start, Continue, Continue, None with cellIndex 0. The loop adds
				// w0 and w1 and stops at index 2, and the check below adds w2 because cell 2
				// continues, giving w0+w1+w2.
				int index = cellIndex;
				float mergedWidth = 0f;
				while (index + 1 < rgn.Rows[rowIndex].Cells.Count
					&& rgn.Rows[rowIndex].Cells[index + 1].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
				{
					mergedWidth += GetCellWidth(rowIndex, index);
					index++;
				}
				if (rgn.Rows[rowIndex].Cells.Count > index
					&& rgn.Rows[rowIndex].Cells[index].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
				{
					mergedWidth += GetCellWidth(rowIndex, index);
				}
				width = mergedWidth;
			}
		}

		// When pdm() is set, height is always pea(). A client height below pea() takes pea() only
		// if the tlu and tlv heights match. Otherwise it drops to zero when the count from
		// GeometryHelper.itl() is zero or above rfz, and a null GeometryHelper counts as zero.
		CellContext context = LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellContext;
		if (context.pdm())
		{
			height = context.pea();
		}
		else if (height < context.pea())
		{
			System.Drawing.RectangleF pageBounds = LayoutHelper.tlu();
			if (pageBounds.Height == LayoutHelper.tlv().Height)
			{
				height = context.pea();
			}
			else
			{
				int rowCount = GeometryHelper != null ? GeometryHelper.itl().Count : 0;
				if (rowCount <= 0 || rowCount - rfz > 0)
					height = 0d;
			}
		}

		if (rgn.Rows[rowIndex].Cells[cellIndex] != null)
		{
			// All four listed directions share one branch that makes the width the height of row
			// rhh(), plus the heights of the rows below that continue a vertical merge in the same
			// column.
			switch (rgn.Rows[rowIndex].Cells[cellIndex].CellFormat.TextDirection)
			{
				case WelriTec.Documents.TextDirection.RightToLeft:
				case WelriTec.Documents.TextDirection.LeftToRightRotated:
				case WelriTec.Documents.TextDirection.LeftToRight:
				case WelriTec.Documents.TextDirection.RightToLeftRotated:
				{
					float verticalSize = rgn.Rows[rhh()].Height;
					if (rgn.Rows[rowIndex].Cells[cellIndex].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start)
					{
						for (int i = rowIndex + 1; i < rgn.Rows.Count; i++)
						{
							// The scan stops at the first row that is too short to have this
							// column or that does not continue the merge.
							if (cellIndex >= rgn.Rows[i].Cells.Count)
								break;
							if (rgn.Rows[i].Cells[cellIndex].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
								break;
							verticalSize += rgn.Rows[i].Height;
						}
					}
					// A near-zero summed height, within 0.005, or a width greater than the height
					// swaps width and height. Otherwise only the width is replaced by the summed
					// row height.
					if (FloatComparer.taldaren((double)verticalSize, 0d, 0.005) == 0 || FloatComparer.taldaren(width, height, 0.005) > 0)
					{
						verticalSize = (float)height;
						height = width;
					}
					width = verticalSize;
					break;
				}
			}
		}

		return new CellBounds(new System.Drawing.RectangleF((float)x, (float)y, (float)width, (float)height));
	}

	/// <summary>
	/// Caps the height only for an Exactly row in a frame table whose frame rule is also Exactly
	/// with a nonzero FrameHeight. Every other case returns row.Height unchanged, and a null row
	/// gives 0.
	/// </summary>
	private float GetRowHeight(WelriTec.TableRow row)
	{
		if (row == null)
			return 0f;

		float height = row.Height;

		if (row.HeightType != WelriTec.Documents.TableRowHeightType.Exactly)
			return height;

		if (!(row.Owner is WelriTec.Table))
			return height;

		WelriTec.Table table = row.Owner as WelriTec.Table;
		if (!table.IsFrame)
			return height;

		if (table.FrameFormat.FrameHeightRule != FrameHeightRule2.Exactly)
			return height;

		if (table.FrameFormat.FrameHeight == 0)
			return height;

		ushort frameHeight = (ushort)table.FrameFormat.FrameHeight;
		// The mask clears the top bit before dividing by 20. Example: FrameHeight 2000 gives 100,
		// so a 120 row is cut to 100.
		float maxHeight = (frameHeight & 0x7fff) / 20f;
		if (row.Height > maxHeight)
			height = maxHeight;

		return height;
	}

	private float GetCellWidth(int rowIndex, int cellIndex)
	{
		WelriTec.TableCell cell = rgn.Rows[rowIndex].Cells[cellIndex];
		bool mergedWithPrevious = false;

		// A horizontally continued cell whose left neighbour has any merge state skips the
		// fallback width below, so it keeps its own LayoutWidth even if that is 0.
		if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue && cellIndex > 0)
		{
			WelriTec.TableCell previousCell = rgn.Rows[rowIndex].Cells[cellIndex - 1];
			if (previousCell != null && previousCell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.None)
				mergedWithPrevious = true;
		}

		float width = cell.LayoutWidth;
		if (width == 0f && !mergedWithPrevious)
		{
			LayoutItem2 item = (LayoutItem2)rgn.Rows[rowIndex].Cells[cellIndex];
			// With no stored LayoutWidth, the width is the sum of ipa() and ipf() from two
			// sub-objects of the cell's layout item.
			width = (float)(item.__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipa()
				+ item.__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipf()
				+ item.__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipa()
				+ item.__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipf());
		}

		if (cell.CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue || width != 0f)
			return width;

		// A vertically continued cell of zero width looks upward for the nearest row with a Start
		// or None cell in this column and skips rows too short to have it. If that cell is Start,
		// its LayoutWidth is used.
		while (rowIndex >= 0)
		{
			if (rgn.Rows[rowIndex].Cells.Count > cellIndex)
			{
				cell = rgn.Rows[rowIndex].Cells[cellIndex];
				if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start
					|| cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.None)
					break;
			}
			rowIndex--;
		}

		if (cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start && cell.LayoutWidth != width)
			width = cell.LayoutWidth;

		return width;
	}

	private double GetColumnOffset(int rowIndex, int cellIndex)
	{
		double offset = 0d;
		// Returns 0 when the first row's awg() plus one exceeds the grid entry count.
		if (rgn.Rows[0].awg() + 1 > rgn.TableGrid.Count)
			return 0d;

		int gridStart = 0;
		// Only a positive rgc sums the grid spans of the preceding cells. Otherwise the start is
		// rgc itself, clamped to 0 below.
		if (rgc > 0)
		{
			for (int i = 0; i < cellIndex; i++)
			{
				gridStart += rgn.Rows[rowIndex].Cells[i].GridSpanEx;
			}
		}
		else
		{
			gridStart = rgc;
		}

		if (gridStart < 0)
			gridStart = 0;

		int gridEnd;
		// The end index is clamped to the last grid entry. Example: grid 0, 1440, 2880, 4320 with
		// start 1 and span 2 gives end 3 and offset (4320-1440)/20 = 144.
		if (gridStart + rgn.Rows[rowIndex].Cells[cellIndex].GridSpanEx >= rgn.TableGrid.Count)
			gridEnd = rgn.TableGrid.Count - 1;
		else
			gridEnd = gridStart + rgn.Rows[rowIndex].Cells[cellIndex].GridSpanEx;

		int first = gridStart - 1 < 0 ? 0 : gridStart;

		if (first <= gridEnd && gridEnd < rgn.TableGrid.Count)
			offset = (rgn.TableGrid[gridEnd] - rgn.TableGrid[first]) / 20f;
		return offset;
	}

	/// <summary>
	/// Works like GetColumnOffset but always sums the preceding spans of the given table, and
	/// returns 0 for a null table.
	/// </summary>
	private float GetSpanWidth(WelriTec.Table table, int rowIndex, int cellIndex)
	{
		if (table == null)
			return 0f;

		float width = 0f;
		int gridStart = 0;
		List<float> grid = table.TableGrid;

		for (int i = 0; i < cellIndex; i++)
		{
			gridStart += table.Rows[rowIndex].Cells[i].GridSpanEx;
		}

		int gridEnd;
		if (gridStart + table.Rows[rowIndex].Cells[cellIndex].GridSpanEx >= grid.Count)
			gridEnd = grid.Count - 1;
		else
			gridEnd = gridStart + table.Rows[rowIndex].Cells[cellIndex].GridSpanEx;

		int first = gridStart - 1 < 0 ? 0 : gridStart;

		if (gridEnd >= grid.Count)
			return width;

		width = (grid[gridEnd] - grid[first]) / 20f;
		return width;
	}

	private void UpdateViewBounds()
	{
		System.Drawing.RectangleF bounds = GeometryHelper.itg();
		System.Drawing.RectangleF size = LayoutContext.itg();
		// The width is the context width plus ipa() and ipf() of rhg()'s item. The height runs
		// from the current top to the context bottom plus iph(), and the result is written back
		// through irv.
		bounds.Width = size.Width + (float)(((LayoutItem2)rhg()).__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipa()
						 + ((LayoutItem2)rhg()).__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().ipf());
		bounds.Height = LayoutContext.itg().Bottom - bounds.Top + (float)((LayoutItem2)rhg()).__n6b86b273ff34fce19d6b804e().__neb1e33e8a81b697b75855af6().iph();
		GeometryHelper.irv(bounds);
	}

	private void AdjustFooterRect()
	{
		CellRunList runs = LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellRunList;
		// Only when eup() holds, the tlj rectangle keeps its location and width and loses eut()
		// from its height before being written back through tlk.
		if (runs.eup())
		{
			System.Drawing.RectangleF current = LayoutHelper.tlj();
			System.Drawing.RectangleF location = LayoutHelper.tlj();
			System.Drawing.RectangleF adjusted = new System.Drawing.RectangleF(current.Location,
				new System.Drawing.SizeF(location.Width, LayoutHelper.tlj().Height - runs.eut()));
			LayoutHelper.tlk(adjusted);
		}
	}

	/// <summary>
	/// Walks upward from rowIndex and finds the matching column in each earlier row by X position.
	/// Row 0 has no earlier row and always returns false.
	/// </summary>
	private bool IsRepeatedHeaderRow(int rowIndex, int cellIndex)
	{
		bool hasPrevious = rowIndex > 0;
		int row = rowIndex;
		LayoutItem currentRow = GeometryHelper.itl().iue(rowIndex);
		bool isHeader = (currentRow.itk() as WelriTec.TableRow).IsHeader;

		while (hasPrevious)
		{
			LayoutItem previousRow = GeometryHelper.itl().iue(row - 1);
			bool previousIsHeader = (previousRow.itk() as WelriTec.TableRow).IsHeader;
			int column = FindColumnIndex(rowIndex, cellIndex, row - 1);

			// When the earlier row has too few cells to reach the matching column, the row counts
			// as repeated.
			if (previousRow.itl().Count <= column)
				return true;

			// A match needs that cell's context to report pdq() and the earlier row to have the
			// same header flag as the current row.
			if ((previousRow.itl().iue(column).itk().__n6b86b273ff34fce19d6b804e() as CellContext).pdq()
				&& isHeader == previousIsHeader)
				return true;

			row--;
			hasPrevious = row > 0;
		}

		return false;
	}

	/// <summary>
	/// Returns the first cell in the target row whose X is at or right of the source cell's X, and
	/// falls back to cellIndex itself. Example: source X 50 and target Xs 0, 40, 90 give 2.
	/// </summary>
	private int FindColumnIndex(int rowIndex, int cellIndex, int targetRowIndex)
	{
		float x = GeometryHelper.itl().iue(rowIndex).itl().iue(cellIndex).itg().X;
		for (int i = 0; i < GeometryHelper.itl().iue(targetRowIndex).itl().Count; i++)
		{
			float targetX = GeometryHelper.itl().iue(targetRowIndex).itl().iue(i).itg().X;
			if (x <= targetX)
				return i;
		}
		return cellIndex;
	}
}
