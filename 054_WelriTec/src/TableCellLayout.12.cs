/*
 * Turns a resolved table grid into per-cell layout widths on the table's rows. ApplyColumnWidths
 * first settles the grid's column widths in one of two ways. If the grid already has widths it
 * keeps them and computes one ratio; otherwise it runs an arrangement pass and rescales the
 * columns. It then writes each cell's width times a factor. ApplyCellWidths takes the grid's
 * widths as they stand and scales them only for point or percentage table widths. Both methods
 * walk rows and cells with the same loop, and both may change table.LayoutWidth.
 */
using System;
using WelriTec;

internal class TableCellLayout : LayoutBase
{
	private void ApplyColumnWidths(WelriTec.Table table, TableLayout2 tableGridLayoutInfo, float minCellPosition, float maxCellPosition)
	{
		float layoutWidth = 0, tableWidth = 0, cellWidth = 0;
		float density = 1;
		float ratio = 1;
		float maxCellWidth = 0;
		int rowIndex = 0, cellIndex = 0, cellIndexPlus = 0, targetIndex = 0;
		int columnCount = 0, maxRowCells = 0;
		CellGrid tableRowLayoutInfo;
		Cell tableCell;
		FtsWidth ceilWidthType;
		// Both inputs are required; a null in either stops the method before any width is changed.
		if (table == null)
			throw new NullReferenceException();
		if (tableGridLayoutInfo == null)
			throw new NullReferenceException();

		// For any preferred width type other than Point, the maximum is widened by the table
		// format's padding width and rounded to two decimals.
		if (table.PreferredTableWidth.GetFtsWidth() != FtsWidth.Point)
			maxCellPosition = (float)Math.Round(maxCellPosition + table.TableFormat.Paddings.PaddingWidth, 2);
		minCellPosition = (float)Math.Round(minCellPosition, 2);
		// Widths are written by row index into table.Rows, so the grid must hold at least one row
		// and exactly as many rows as the table; otherwise nothing is changed.
		if (tableGridLayoutInfo.RowCount() <= 0 || tableGridLayoutInfo.RowCount() != table.Rows.Count)
			return;

		// The grid already carries specified widths that may still be adjusted, so its columns are
		// kept and one ratio rescales every cell.
		if (tableGridLayoutInfo.WidthSpecified() && !tableGridLayoutInfo.IsSealed())
		{
			minCellPosition = (float)Math.Round(minCellPosition, 2);
			tableGridLayoutInfo.LayoutWidth(minCellPosition);
			ratio = 1f;
			maxCellWidth = (float)Math.Round(tableGridLayoutInfo.TotalWidth(), 2);
			ceilWidthType = table.PreferredTableWidth.GetFtsWidth();
			// Example with minCellPosition 400 and grid total 500: Auto gives ratio 0.8 but never
			// enlarges, so a 600 target keeps ratio 1. Point widens the target and
			// table.LayoutWidth to 500, giving ratio 1, and scales only when the target is wider.
			// Percentage and any other type scale either way, giving 0.8.
			switch (ceilWidthType)
			{
				case FtsWidth.Auto:
					if (minCellPosition < maxCellWidth)
						ratio = minCellPosition / maxCellWidth;
					break;
				case FtsWidth.Point:
					if (minCellPosition < maxCellWidth)
					{
						minCellPosition = maxCellWidth;
						table.LayoutWidth = minCellPosition;
					}
					ratio = minCellPosition / maxCellWidth;
					break;
				case FtsWidth.Percentage:
				default:
					ratio = minCellPosition / maxCellWidth;
					break;
			}

			// When the target exceeds the maximum, the ratio becomes maximum over target and
			// replaces the one chosen above. This holds for a non-Point table that may not grow,
			// or for an AutoFit table nested in a cell. For example, target 600 and maximum 480
			// give 0.8.
			if ((table.PreferredTableWidth.GetFtsWidth() != FtsWidth.Point && !table.GrowAuotFit && minCellPosition > maxCellPosition)
				|| (table.TableFormat.LayoutType == LayoutType.AutoFit && table.IsInCell && minCellPosition > maxCellPosition))
			{
				ratio = maxCellPosition / minCellPosition;
			}

			for (rowIndex = 0; rowIndex < tableGridLayoutInfo.RowCount(); rowIndex++)
			{
				tableRowLayoutInfo = tableGridLayoutInfo.RowAt(rowIndex);
				// cellIndex starts at the row's grid-before offset, and targetIndex counts only
				// the non-merged cells written so far.
				cellIndex = 0;
				targetIndex = 0;
				int? gridBeforeWidth = tableRowLayoutInfo.GridBefore();
				if (gridBeforeWidth.HasValue)
					cellIndex = gridBeforeWidth.Value;
				for (cellIndexPlus = 0; cellIndexPlus < tableRowLayoutInfo.CellCount(); cellIndexPlus++)
				{
					tableCell = tableRowLayoutInfo.CellAt(cellIndexPlus);
					// Merged cells get no width and do not advance targetIndex, so the next
					// written cell takes their slot in table.Rows[rowIndex].Cells.
					if (tableCell.IsMerged())
						continue;
					cellWidth = 0;
					columnCount = tableGridLayoutInfo.ColumnBoundaries().Count;
					maxRowCells = tableGridLayoutInfo.MaxRowCells();
					// When the grid has exactly one more column boundary than its widest row has
					// cells, GetSpanWidth supplies the width at the offset position and cellIndex
					// moves past the extra spanned columns. Otherwise widths are read per column
					// from StartColumn and summed across a span: StartColumn 2 with span 3 adds
					// columns 2, 3 and 4.
					if (columnCount > 1 && maxRowCells == columnCount - 1)
					{
						cellWidth = tableGridLayoutInfo.GetSpanWidth(cellIndex + targetIndex, tableCell);
						cellIndex += tableCell.ColumnSpan() - 1;
					}
					else if (tableCell.ColumnSpan() <= 1)
					{
						cellWidth = tableGridLayoutInfo.GetColumnWidth(tableCell.StartColumn());
					}
					else
					{
						for (int p = tableCell.StartColumn(); p < tableCell.ColumnSpan() + tableCell.StartColumn(); p++)
							cellWidth += tableGridLayoutInfo.GetColumnWidth(p);
					}
					table.Rows[rowIndex].Cells[targetIndex].LayoutWidth = cellWidth * ratio;
					targetIndex++;
				}
			}
			return;
		}
		else
		{
			// Grid widths are not fixed yet, so one arrangement pass is picked in priority order:
			// merge-aware arrangement, then full layout when a column is unresolved, then autofit.
			if (tableGridLayoutInfo.MergeAllowed())
				tableGridLayoutInfo.ArrangeWidths(minCellPosition);
			else if (tableGridLayoutInfo.HasUnresolvedColumn())
				tableGridLayoutInfo.LayoutTable(minCellPosition);
			else
				tableGridLayoutInfo.AutoFitColumns();

			tableGridLayoutInfo.LayoutWidth(minCellPosition);
			layoutWidth = (float)Math.Round(tableGridLayoutInfo.TotalWidth(), 2);
			// A non-Auto table is rescaled to exactly the target whenever the rounded total
			// differs from it. An Auto table is rescaled to the maximum only when it may not grow
			// and overshoots by more than 1, so small overshoots are tolerated.
			if (table.PreferredTableWidth.GetFtsWidth() != FtsWidth.Auto
				&& minCellPosition > 0 && layoutWidth > 0 && minCellPosition != layoutWidth)
			{
				tableGridLayoutInfo.ScaleColumns(minCellPosition);
			}
			else if (table.PreferredTableWidth.GetFtsWidth() == FtsWidth.Auto
				&& minCellPosition > 0 && layoutWidth > 0 && !table.GrowAuotFit && layoutWidth - maxCellPosition > 1f)
			{
				tableGridLayoutInfo.ScaleColumns(maxCellPosition);
			}

			density = 1f;
			// ApplyRowSpans runs after scaling, and the grid is laid out again so the total read
			// next reflects both steps.
			if (tableGridLayoutInfo.SplitAllowed() && !tableGridLayoutInfo.ConsistentCellCount() && tableGridLayoutInfo.UniformRowWidth())
				tableGridLayoutInfo.ApplyRowSpans();

			tableGridLayoutInfo.LayoutWidth(minCellPosition);
			tableWidth = tableGridLayoutInfo.TotalWidth();
			// An Auto-width table takes the grid's total as its own width when that total differs
			// from the target and fits within the maximum.
			if (table.PreferredWidth.Type == WidthType.Auto && tableWidth != minCellPosition && tableWidth <= maxCellPosition)
				table.LayoutWidth = tableWidth;
			// If the grid still exceeds table.LayoutWidth, every cell is shrunk by the rounded
			// ratio; for example, 450 over 500 gives 0.9. Otherwise density stays 1.
			if (tableWidth > table.LayoutWidth)
				density = (float)Math.Round(table.LayoutWidth / tableWidth, 2);

			for (rowIndex = 0; rowIndex < tableGridLayoutInfo.RowCount(); rowIndex++)
			{
				tableRowLayoutInfo = tableGridLayoutInfo.RowAt(rowIndex);
				cellIndex = 0;
				targetIndex = 0;
				int? gridBeforeWidth = tableRowLayoutInfo.GridBefore();
				if (gridBeforeWidth.HasValue)
					cellIndex = gridBeforeWidth.Value;
				for (cellIndexPlus = 0; cellIndexPlus < tableRowLayoutInfo.CellCount(); cellIndexPlus++)
				{
					tableCell = tableRowLayoutInfo.CellAt(cellIndexPlus);
					if (tableCell.IsMerged())
						continue;
					cellWidth = 0;
					columnCount = tableGridLayoutInfo.ColumnBoundaries().Count;
					maxRowCells = tableGridLayoutInfo.MaxRowCells();
					if (columnCount > 1 && maxRowCells == columnCount - 1)
					{
						cellWidth = tableGridLayoutInfo.GetSpanWidth(cellIndex + targetIndex, tableCell);
						cellIndex += tableCell.ColumnSpan() - 1;
					}
					else if (tableCell.ColumnSpan() <= 1)
					{
						cellWidth = tableGridLayoutInfo.GetColumnWidth(tableCell.StartColumn());
					}
					else
					{
						for (int p = tableCell.StartColumn(); p < tableCell.ColumnSpan() + tableCell.StartColumn(); p++)
							cellWidth += tableGridLayoutInfo.GetColumnWidth(p);
					}
					table.Rows[rowIndex].Cells[targetIndex].LayoutWidth = cellWidth * density;
					targetIndex++;
				}
			}
			return;
		}
	}

	private void ApplyCellWidths(WelriTec.Table table, TableLayout2 tableGridLayoutInfo, float minCellPosition, float maxCellWidth)
	{
		float cellWidth = 0;
		float density = 1;
		int rowIndex = 0, cellIndex = 0, cellIndexPlus = 0, targetIndex = 0;
		int columnCount = 0, maxRowCells = 0;
		CellGrid tableRowLayoutInfo;
		Cell tableCell;
		if (table == null)
			throw new NullReferenceException();
		if (tableGridLayoutInfo == null)
			throw new NullReferenceException();

		// Unlike ApplyColumnWidths, this method does not compare the row count with table.Rows and
		// runs no arrangement pass; the grid is only laid out at the rounded target.
		minCellPosition = (float)Math.Round(minCellPosition, 2);
		if (tableGridLayoutInfo.RowCount() <= 0)
			return;

		tableGridLayoutInfo.LayoutWidth(minCellPosition);
		density = 1f;
		// Only Point and Percentage tables are stretched or shrunk to the target; for example,
		// target 300 over grid total 400 gives density 0.75. Other types keep the grid widths.
		if ((table.PreferredTableWidth.GetFtsWidth() == FtsWidth.Point || table.PreferredTableWidth.GetFtsWidth() == FtsWidth.Percentage)
			&& minCellPosition != tableGridLayoutInfo.TotalWidth())
		{
			density = minCellPosition / tableGridLayoutInfo.TotalWidth();
		}
		// A table with no preferred width adopts the grid total as its layout width.
		if (table.PreferredWidth.Type == WidthType.None && tableGridLayoutInfo.TotalWidth() != minCellPosition)
			table.LayoutWidth = tableGridLayoutInfo.TotalWidth();

		// The row walk matches ApplyColumnWidths: merged cells are skipped and each written cell
		// is scaled by density.
		for (rowIndex = 0; rowIndex < tableGridLayoutInfo.RowCount(); rowIndex++)
		{
			tableRowLayoutInfo = tableGridLayoutInfo.RowAt(rowIndex);
			cellIndex = 0;
			targetIndex = 0;
			int? gridBeforeWidth = tableRowLayoutInfo.GridBefore();
			if (gridBeforeWidth.HasValue)
				cellIndex = gridBeforeWidth.Value;
			for (cellIndexPlus = 0; cellIndexPlus < tableRowLayoutInfo.CellCount(); cellIndexPlus++)
			{
				tableCell = tableRowLayoutInfo.CellAt(cellIndexPlus);
				if (tableCell.IsMerged())
					continue;
				cellWidth = 0;
				columnCount = tableGridLayoutInfo.ColumnBoundaries().Count;
				maxRowCells = tableGridLayoutInfo.MaxRowCells();
				if (columnCount > 1 && maxRowCells == columnCount - 1)
				{
					cellWidth = tableGridLayoutInfo.GetSpanWidth(cellIndex + targetIndex, tableCell);
					cellIndex += tableCell.ColumnSpan() - 1;
				}
				else if (tableCell.ColumnSpan() <= 1)
				{
					cellWidth = tableGridLayoutInfo.GetColumnWidth(tableCell.StartColumn());
				}
				else
				{
					for (int p = tableCell.StartColumn(); p < tableCell.ColumnSpan() + tableCell.StartColumn(); p++)
						cellWidth += tableGridLayoutInfo.GetColumnWidth(p);
				}
				table.Rows[rowIndex].Cells[targetIndex].LayoutWidth = cellWidth * density;
				targetIndex++;
			}
		}
	}
}
