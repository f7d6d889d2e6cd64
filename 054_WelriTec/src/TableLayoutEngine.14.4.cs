/// <summary>
/// Computes the LayoutWidth of each table cell from the column grid held in a LayoutStateScope.
/// ApplyTableWidths chooses a scale from the table's preferred width kind and the layout and client
/// widths. Before writing cell widths, it may call DistributeColumnWidths to rebalance wide
/// columns. LayoutRowCells is a simpler pass that scales only for point or percentage preferred
/// widths. Both passes call scope.shj(layoutWidth) before reading scope.sgs(), then walk the grid
/// rows and write into table.Rows by a cell counter that skips cells where ski() is true.
/// GetMergedGridSpan adds up the GridSpan of a cell and the horizontally merged cells that follow
/// it.
/// </summary>
internal class TableLayoutEngine : TableLayoutBase
{
	/// <summary>
	/// Starts from the cell's own GridSpan and adds the span of each following cell whose
	/// HorizontalMerge is Continue, stopping at the first cell that is not. For example, spans 2,
	/// 1, 1 with the last two marked Continue give 4.
	/// </summary>
	private int GetMergedGridSpan(WelriTec.TableRow row, int cellIndex)
	{
		int i = row.Cells[cellIndex].GridSpan;
		for (int j = cellIndex + 1; j < row.Cells.Count; j++)
		{
			if (row.Cells[j].CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
			{
				break;
			}
			i = i + row.Cells[j].GridSpan;
		}
		return i;
	}

	private void ApplyTableWidths(WelriTec.Table table, LayoutStateScope scope, float layoutWidth, float clientWidth)
	{
		if (table == null)
		{
			throw new System.NullReferenceException(WelriTec.Collections.ColumnCollection.b("", 6));
		}
		if (scope == null)
		{
			throw new System.NullReferenceException(WelriTec.Collections.ColumnCollection.b("", 6));
		}

		// Width kinds other than Point widen the client width by the table's horizontal padding,
		// rounded to two decimals.
		if (table.PreferredTableWidth.ccm() != WelriTec.FtsWidth.Point)
		{
			clientWidth = (float)System.Math.Round((double)(clientWidth + table.TableFormat.Paddings.PaddingWidth), 2);
		}
		layoutWidth = (float)System.Math.Round((double)layoutWidth, 2);

		// Both returns leave every cell width unchanged. The loops below index table.Rows by scope
		// row index, so the row counts must match.
		if (scope.sge() <= 0)
		{
			return;
		}
		if (scope.sge() != table.Rows.Count)
		{
			return;
		}

		if (scope.sgb() && !scope.sgo())
		{
			layoutWidth = (float)System.Math.Round((double)layoutWidth, 2);
			scope.sha();
			scope.shj(layoutWidth);
			float scale = 1f;
			float gridWidth = (float)System.Math.Round((double)scope.sgs(), 2);

			// For Auto, the width shrinks only when the layout is narrower than the grid or the
			// table is nested; layout 300 against grid 400 gives 0.75. For Point, a narrower
			// layout is first raised to the grid width, so the scale is never below 1. Other kinds
			// take the plain ratio either way.
			switch (table.PreferredTableWidth.ccm())
			{
				case WelriTec.FtsWidth.Auto:
					if (layoutWidth < gridWidth || table.IsInCell)
					{
						scale = layoutWidth / gridWidth;
					}
					break;
				case WelriTec.FtsWidth.Point:
					if (layoutWidth < gridWidth)
					{
						layoutWidth = gridWidth;
						table.LayoutWidth = layoutWidth;
					}
					scale = layoutWidth / gridWidth;
					break;
				default:
					scale = layoutWidth / gridWidth;
					break;
			}

			// When the layout width exceeds the client width by more than half a point, the scale
			// is replaced by client over layout; client 450 and layout 500 give 0.9.
			if (table.PreferredTableWidth.ccm() != WelriTec.FtsWidth.Point && !table.GrowAuotFit && layoutWidth - clientWidth > 0.5f)
			{
				scale = clientWidth / layoutWidth;
			}
			else if (table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit && table.IsInCell && layoutWidth - clientWidth > 0.5f)
			{
				scale = clientWidth / layoutWidth;
			}

			// This call only changes columns when the scale is below 1 and the table is not nested
			// in a cell.
			DistributeColumnWidths(scope, layoutWidth, scale, table.IsInCell);

			for (int rowIndex = 0; rowIndex < scope.sge(); rowIndex++)
			{
				GridRow row = scope.sgx(rowIndex);
				int gridIndex = 0;
				int cellIndex = 0;
				if (row.sif().HasValue)
				{
					gridIndex = row.sif().Value;
				}

				for (int i = 0; i < row.sid(); i++)
				{
					CellBuilder cell = row.sim(i);
					// Skipped cells do not advance cellIndex, so cellIndex counts only the cells
					// that are written.
					if (cell.ski())
					{
						continue;
					}

					float cellWidth = 0f;
					int columnCount = scope.sgi().Count;
					int lastColumn = scope.sgv();
					// When there is more than one column and sgv() is the last column index, the
					// width comes from sgq() and gridIndex jumps by sjy() - 1. Otherwise the width
					// sums shj() over sjz() columns starting at ska().
					if (columnCount > 1 && lastColumn == columnCount - 1)
					{
						cellWidth = scope.sgq(gridIndex + cellIndex, cell);
						gridIndex += cell.sjy() - 1;
					}
					else if (cell.sjz() > 1)
					{
						for (int column = cell.ska(); column < cell.sjz() + cell.ska(); column++)
						{
							cellWidth += scope.shj(column);
						}
					}
					else
					{
						cellWidth = scope.shj(cell.ska());
					}

					// The same condition that triggered DistributeColumnWidths writes unscaled
					// widths, because the columns are already rebalanced.
					if (scale < 1f && !table.IsInCell)
					{
						table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth;
					}
					else
					{
						table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * scale;
					}
					cellIndex++;
				}
			}
			return;
		}

		if (scope.sgc())
		{
			scope.sgx(layoutWidth);
		}
		else if (scope.sgg())
		{
			scope.sgw(layoutWidth);
		}
		else
		{
			scope.sha();
		}

		scope.shj(layoutWidth);
		float roundedGridWidth = (float)System.Math.Round((double)scope.sgs(), 2);

		// Non-Auto tables pass the layout width to sgy() when the rounded grid differs from it.
		// Auto tables pass the client width when the grid exceeds it by more than one point and
		// GrowAuotFit is off.
		if (table.PreferredTableWidth.ccm() != WelriTec.FtsWidth.Auto && layoutWidth > 0f && roundedGridWidth > 0f && layoutWidth != roundedGridWidth)
		{
			scope.sgy(layoutWidth);
		}
		else if (table.PreferredTableWidth.ccm() == WelriTec.FtsWidth.Auto && layoutWidth > 0f && roundedGridWidth > 0f && !table.GrowAuotFit && roundedGridWidth - clientWidth > 1f)
		{
			scope.sgy(clientWidth);
		}

		float widthScale = 1f;
		if (scope.sgd() && !scope.sgj() && scope.sgk())
		{
			scope.shk();
		}

		scope.shj(layoutWidth);
		float totalWidth = scope.sgs();
		// An Auto table adopts the grid total as its width when that total fits in the client
		// width.
		if (table.PreferredWidth.Type == WelriTec.WidthType.Auto && totalWidth != layoutWidth && totalWidth <= clientWidth)
		{
			table.LayoutWidth = totalWidth;
		}
		// The scale only ever shrinks and is rounded to two decimals; total 520 against
		// LayoutWidth 500 gives 0.96.
		if (totalWidth > table.LayoutWidth)
		{
			widthScale = (float)System.Math.Round((double)(table.LayoutWidth / totalWidth), 2);
		}

		for (int rowIndex = 0; rowIndex < scope.sge(); rowIndex++)
		{
			GridRow row = scope.sgx(rowIndex);
			int gridIndex = 0;
			int cellIndex = 0;
			if (row.sif().HasValue)
			{
				gridIndex = row.sif().Value;
			}

			for (int i = 0; i < row.sid(); i++)
			{
				CellBuilder cell = row.sim(i);
				if (cell.ski())
				{
					continue;
				}

				float cellWidth = 0f;
				int columnCount = scope.sgi().Count;
				int lastColumn = scope.sgv();
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = scope.sgq(gridIndex + cellIndex, cell);
					gridIndex += cell.sjy() - 1;
				}
				else if (cell.sjz() > 1)
				{
					for (int column = cell.ska(); column < cell.sjz() + cell.ska(); column++)
					{
						cellWidth += scope.shj(column);
					}
				}
				else
				{
					cellWidth = scope.shj(cell.ska());
				}

				table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * widthScale;
				cellIndex++;
			}
		}
	}

	private void DistributeColumnWidths(LayoutStateScope scope, float availableWidth, float scale, bool isInCell)
	{
		if (!(scale < 1f))
		{
			return;
		}
		if (isInCell)
		{
			return;
		}

		// Columns wider than a quarter of the available width count as wide. Narrow columns keep
		// their width, and the wide ones share what is left in proportion. For example, with 400
		// available and columns 50, 200, 300, the wide pair splits 350 into 140 and 210.
		float threshold = availableWidth / 4f;
		float wideWidth = 0f;
		float narrowWidth = 0f;
		System.Collections.Generic.List<ColumnLayout> wideColumns = new System.Collections.Generic.List<ColumnLayout>();

		foreach (ColumnLayout column in scope.sfz())
		{
			if (column.slq() > threshold)
			{
				wideColumns.Add(column);
				wideWidth += column.slq();
			}
			else
			{
				narrowWidth += column.slq();
			}
		}

		float remainingWidth = availableWidth - narrowWidth;
		foreach (ColumnLayout column in wideColumns)
		{
			column.slr(remainingWidth * (column.slq() / wideWidth));
		}
	}

	private void LayoutRowCells(WelriTec.Table table, LayoutStateScope scope, float layoutWidth, float clientWidth)
	{
		if (table == null)
		{
			throw new System.NullReferenceException(WelriTec.Collections.ColumnCollection.b("", 12));
		}
		if (scope == null)
		{
			throw new System.NullReferenceException(WelriTec.Collections.ColumnCollection.b("", 12));
		}

		layoutWidth = (float)System.Math.Round((double)layoutWidth, 2);

		if (scope.sge() <= 0)
		{
			return;
		}

		scope.shj(layoutWidth);
		float scale = 1f;

		// Only Point and Percentage tables scale, by layout width over grid width; layout 300
		// against grid 250 gives 1.2.
		if (table.PreferredTableWidth.ccm() == WelriTec.FtsWidth.Point || table.PreferredTableWidth.ccm() == WelriTec.FtsWidth.Percentage)
		{
			if (layoutWidth != scope.sgs())
			{
				scale = layoutWidth / scope.sgs();
			}
		}

		// A table with no preferred width type takes the grid total as its layout width.
		if (table.PreferredWidth.Type == WelriTec.WidthType.None && scope.sgs() != layoutWidth)
		{
			table.LayoutWidth = scope.sgs();
		}

		for (int rowIndex = 0; rowIndex < scope.sge(); rowIndex++)
		{
			GridRow row = scope.sgx(rowIndex);
			int gridIndex = 0;
			int cellIndex = 0;
			if (row.sif().HasValue)
			{
				gridIndex = row.sif().Value;
			}

			for (int i = 0; i < row.sid(); i++)
			{
				CellBuilder cell = row.sim(i);
				if (cell.ski())
				{
					continue;
				}

				float cellWidth = 0f;
				int columnCount = scope.sgi().Count;
				int lastColumn = scope.sgv();
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = scope.sgq(gridIndex + cellIndex, cell);
					gridIndex += cell.sjy() - 1;
				}
				else if (cell.sjz() > 1)
				{
					for (int column = cell.ska(); column < cell.sjz() + cell.ska(); column++)
					{
						cellWidth += scope.shj(column);
					}
				}
				else
				{
					cellWidth = scope.shj(cell.ska());
				}

				table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth * scale;
				cellIndex++;
			}
		}
	}
}
