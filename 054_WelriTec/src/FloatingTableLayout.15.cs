/*
 * Sets each table cell's LayoutWidth from a column grid. Both methods first size the grid for the
 * requested width through grid.kyo(width) and derive a scale factor. Then they walk every grid row
 * and cell, summing column widths for each cell and multiplying by that scale. LayoutTableCells
 * picks one of several grid preparations and can cap the result at maxWidth; ApplyCellWidths
 * scales only for point or percentage widths. Both rely on non-skipped grid cells lining up, in
 * order, with table.Rows[row].Cells.
 */
using System;
using WelriTec;

internal class FloatingTableLayout : LayoutBase
{
	private void LayoutTableCells(Table table, TableGrid2 grid, float width, float maxWidth)
	{
		if (table == null)
		{
			throw new NullReferenceException("");
		}
		if (grid == null)
		{
			throw new NullReferenceException("");
		}
		if (table.PreferredTableWidth.asn() != FtsWidth.Point)
		{
			// Unless the preferred width is Point, the cap is widened by the padding width and
			// rounded to two decimals.
			maxWidth = (float)Math.Round((double)(maxWidth + table.TableFormat.Paddings.PaddingWidth), 2);
		}
		width = (float)Math.Round((double)width, 2);
		// Returning early when the grid has no rows or a different row count keeps table.Rows[row]
		// below in range; no cell widths change.
		if (grid.kxj() <= 0 || grid.kxj() != table.Rows.Count)
		{
			return;
		}
		float scale = 1f;
		// This reduces to kxg() true and kxt() false.
		if (grid.kxg() && !(grid.kxg() && grid.kxt()))
		{
			width = (float)Math.Round((double)width, 2);
			grid.kyo(width);
			float gridWidth = (float)Math.Round((double)grid.kxx(), 2);
			switch (table.PreferredTableWidth.asn())
			{
				case FtsWidth.Auto:
					if (width < gridWidth)
					{
						// Example: width 400 and gridWidth 500 give scale 0.8.
						scale = width / gridWidth;
					}
					break;
				case FtsWidth.Point:
					if (width < gridWidth)
					{
						// Example: width 300 against gridWidth 320 grows the table to 320, so
						// scale becomes 1.
						width = gridWidth;
						table.LayoutWidth = width;
					}
					scale = width / gridWidth;
					break;
				default:
					scale = width / gridWidth;
					break;
			}
			if ((table.PreferredTableWidth.asn() != FtsWidth.Point && !table.GrowAuotFit && width > maxWidth)
				|| (table.TableFormat.LayoutType == LayoutType.AutoFit && table.IsInCell && width > maxWidth))
			{
				// Example: maxWidth 450 and width 500 give scale 0.9, overriding the earlier
				// scale.
				scale = maxWidth / width;
			}
		}
		else
		{
			// Exactly one preparation runs: kyc, else kyb, else kyf.
			if (grid.kxh())
			{
				grid.kyc(width);
			}
			else if (grid.kxl())
			{
				grid.kyb(width);
			}
			else
			{
				grid.kyf();
			}
			grid.kyo(width);
			float gridWidth = (float)Math.Round((double)grid.kxx(), 2);
			// Auto tables are only refitted when the grid exceeds maxWidth by more than 1.
			if (table.PreferredTableWidth.asn() != FtsWidth.Auto && width > 0f && gridWidth > 0f && width != gridWidth)
			{
				grid.kyd(width);
			}
			else if (table.PreferredTableWidth.asn() == FtsWidth.Auto && width > 0f && gridWidth > 0f
				&& !table.GrowAuotFit && gridWidth - maxWidth > 1f)
			{
				grid.kyd(maxWidth);
			}
			scale = 1f;
			if (grid.kxi() && !grid.kxo() && grid.kxp())
			{
				grid.kyp();
			}
			// The grid is sized again after any kyd or kyp call, so kxx() reflects those changes.
			grid.kyo(width);
			float actualWidth = grid.kxx();
			if (table.PreferredWidth.Type == WidthType.Auto && actualWidth != width && actualWidth <= maxWidth)
			{
				table.LayoutWidth = actualWidth;
			}
			if (actualWidth > table.LayoutWidth)
			{
				// Example: LayoutWidth 300 and actual width 400 give scale 0.75.
				scale = (float)Math.Round((double)(table.LayoutWidth / actualWidth), 2);
			}
		}
		for (int row = 0; row < grid.kxj(); row++)
		{
			GridCellList cells = grid.kyc(row);
			int gridColumn = 0;
			int cellIndex = 0;
			if (cells.kzk().HasValue)
			{
				gridColumn = cells.kzk().Value;
			}
			for (int i = 0; i < cells.kzi(); i++)
			{
				CellFormatter cell = cells.kzr(i);
				// Skipped cells don't advance cellIndex, so it counts only cells present in the
				// table row.
				if (cell.lay())
				{
					continue;
				}
				float cellWidth = 0f;
				int columnCount = grid.kxn().Count;
				int lastColumn = grid.kya();
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = grid.kxv(gridColumn + cellIndex, cell);
					gridColumn += cell.lbb() - 1;
				}
				else if (cell.lbb() <= 1)
				{
					cellWidth = grid.kyo(cell.lbc());
				}
				else
				{
					// Example: lbc() 2 and lbb() 3 sum columns 2, 3 and 4.
					for (int column = cell.lbc(); column < cell.lbb() + cell.lbc(); column++)
					{
						cellWidth += grid.kyo(column);
					}
				}
				table.Rows[row].Cells[cellIndex].LayoutWidth = cellWidth * scale;
				cellIndex++;
			}
		}
	}

	private void ApplyCellWidths(Table table, TableGrid2 grid, float width, float maxWidth)
	{
		if (table == null)
		{
			throw new NullReferenceException("");
		}
		if (grid == null)
		{
			throw new NullReferenceException("");
		}
		if (table.PreferredTableWidth.asn() != FtsWidth.Point)
		{
			maxWidth = (float)Math.Round((double)(maxWidth + table.TableFormat.Paddings.PaddingWidth), 2);
		}
		width = (float)Math.Round((double)width, 2);
		// Only an empty grid stops here; the row count is not compared with table.Rows.
		if (grid.kxj() <= 0)
		{
			return;
		}
		grid.kyo(width);
		float scale = 1f;
		if (table.PreferredTableWidth.asn() == FtsWidth.Point || table.PreferredTableWidth.asn() == FtsWidth.Percentage)
		{
			if (width != grid.kxx())
			{
				// Example: width 600 and grid width 500 give scale 1.2; other width kinds keep 1.
				scale = width / grid.kxx();
			}
		}
		if (table.PreferredWidth.Type == WidthType.None && grid.kxx() != width)
		{
			// With no preferred width type the table takes the grid's own width.
			table.LayoutWidth = grid.kxx();
		}
		for (int row = 0; row < grid.kxj(); row++)
		{
			GridCellList cells = grid.kyc(row);
			int gridColumn = 0;
			int cellIndex = 0;
			if (cells.kzk().HasValue)
			{
				gridColumn = cells.kzk().Value;
			}
			for (int i = 0; i < cells.kzi(); i++)
			{
				CellFormatter cell = cells.kzr(i);
				if (cell.lay())
				{
					continue;
				}
				float cellWidth = 0f;
				int columnCount = grid.kxn().Count;
				int lastColumn = grid.kya();
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = grid.kxv(gridColumn + cellIndex, cell);
					gridColumn += cell.lbb() - 1;
				}
				else if (cell.lbb() <= 1)
				{
					cellWidth = grid.kyo(cell.lbc());
				}
				else
				{
					for (int column = cell.lbc(); column < cell.lbb() + cell.lbc(); column++)
					{
						cellWidth += grid.kyo(column);
					}
				}
				table.Rows[row].Cells[cellIndex].LayoutWidth = cellWidth * scale;
				cellIndex++;
			}
		}
	}
}
