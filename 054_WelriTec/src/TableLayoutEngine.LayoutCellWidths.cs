/*
 * Computes each cell's LayoutWidth in a table from a TableLayout2 grid. LayoutCellWidths rounds
 * width to two decimals and, unless the preferred width is in points, adds padding to
 * availableWidth. When a width is specified and the state is not sealed, it derives a scale factor
 * from the preferred width type. Otherwise the layout state arranges, fits or scales its columns,
 * and the scale comes from table.LayoutWidth. Both methods then walk every grid row, skip
 * continued cells, total the column widths for each cell and write the scaled value to the table
 * cell at the same running index. LayoutRowWidths follows the same walk with a simpler scale rule
 * and no column arrangement.
 */
using System;

using WelriTec;

internal partial class TableLayoutEngine : LayoutBase
{
	private void LayoutCellWidths(Table table, TableLayout2 layoutState, float width, float availableWidth)
	{
		if (table == null)
		{
			// Both arguments are required; a null one is rejected before any width is touched.
			throw new NullReferenceException();
		}
		if (layoutState == null)
		{
			throw new NullReferenceException();
		}

		if (table.PreferredTableWidth.GetWidthType() != FtsWidth.Point)
		{
			// Non-point tables may also use the padding width, rounded to two decimals; for
			// example, 400 available plus 7.25 padding gives 407.25.
			availableWidth = (float)Math.Round(availableWidth + table.TableFormat.Paddings.PaddingWidth, 2);
		}
		width = (float)Math.Round(width, 2);

		// Returns without setting any cell width when the grid is empty or its row count differs
		// from the table's, because the loop below indexes table.Rows by grid row.
		if (layoutState.RowCount() <= 0 || layoutState.RowCount() != table.Rows.Count)
			return;

		// Every cell width is multiplied by this factor at the end; 1 leaves the widths unchanged.
		float scale = 1;
		if (layoutState.WidthSpecified() && !layoutState.IsSealed())
		{
			width = (float)Math.Round(width, 2);
			layoutState.LayoutWidth(width);
			float maxLayoutWidthOfTable = (float)Math.Round(layoutState.TotalWidth(), 2);
			FtsWidth t = table.PreferredTableWidth.GetWidthType();
			switch (t)
			{
				case FtsWidth.Auto:
					{
						// Auto only shrinks: width 300 against a grid total of 400 gives scale
						// 0.75, while a wider width keeps scale 1.
						if (width < maxLayoutWidthOfTable)
						{
							scale = width / maxLayoutWidthOfTable;
						}
					}
					break;
				case FtsWidth.Point:
					{
						// Point never shrinks: a narrower width is raised to the total and stored
						// on the table, giving scale 1, while a wider width stretches, so 500 over
						// 400 gives 1.25.
						if (width < maxLayoutWidthOfTable)
						{
							width = maxLayoutWidthOfTable;
							table.LayoutWidth = width;
						}
						scale = width / maxLayoutWidthOfTable;
					}
					break;
				case FtsWidth.Percentage:
				default:
					{
						// Percentage and every other type scale to width in both directions.
						scale = width / maxLayoutWidthOfTable;
					}
					break;
			}

			// Replaces the scale when the table overflows. This applies to a non-point table that
			// cannot grow with autofit, or an autofit table nested in a cell; width 500 against
			// 400 available gives scale 0.8.
			if ((table.PreferredTableWidth.GetWidthType() != FtsWidth.Point && !table.GrowAuotFit && width > availableWidth)
				|| (table.TableFormat.LayoutType == LayoutType.AutoFit && table.IsInCell && width > availableWidth))
			{
				scale = availableWidth / width;
			}
		}
		else
		{
			// Only one of the three column-fitting calls runs, chosen in this order of precedence.
			if (layoutState.MergeAllowed())
			{
				layoutState.ArrangeWidths(width);
			}
			else if (layoutState.HasUnresolvedColumn())
			{
				layoutState.LayoutTable(width);
			}
			else
			{
				layoutState.AutoFitColumns();
			}

			layoutState.LayoutWidth(width);
			float maxLayoutWidthOfTable = (float)Math.Round(layoutState.TotalWidth(), 2);
			// Non-auto tables are scaled to match width exactly; an auto table that cannot grow is
			// scaled down to availableWidth only when it overshoots by more than 1.
			if (table.PreferredTableWidth.GetWidthType() != FtsWidth.Auto && width > 0 && maxLayoutWidthOfTable > 0 && width != maxLayoutWidthOfTable)
			{
				layoutState.ScaleColumns(width);
			}
			else if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Auto && width > 0 && maxLayoutWidthOfTable > 0
				&& !table.GrowAuotFit && maxLayoutWidthOfTable - availableWidth > 1)
			{
				layoutState.ScaleColumns(availableWidth);
			}

			// The columns now carry the fitted widths, so scale returns to 1 and changes only if
			// the grid total still exceeds table.LayoutWidth.
			scale = 1;
			if (layoutState.SplitAllowed() && !layoutState.ConsistentCellCount() && layoutState.UniformRowWidth())
			{
				layoutState.ApplyRowSpans();
			}

			// Called again so that TotalWidth is read after the scaling and row-span steps above.
			layoutState.LayoutWidth(width);
			float currentWidth = layoutState.TotalWidth();
			// An auto table that fits in the available space takes the grid total as its layout
			// width.
			if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Auto && currentWidth != width && currentWidth <= availableWidth)
			{
				table.LayoutWidth = currentWidth;
			}
			if (currentWidth > table.LayoutWidth)
			{
				// Rounded to two decimals: a total of 520 against a LayoutWidth of 500 gives 0.96.
				scale = (float)Math.Round(table.LayoutWidth / currentWidth, 2);
			}
		}

		for (int r = 0; r < layoutState.RowCount(); r++)
		{
			LayoutCellCollection cells = layoutState.RowAt(r);
			int startCol = 0;
			int cellIndex = 0;
			int? leftIndent = cells.GetLeftIndent();
			if (leftIndent.HasValue)
			{
				// Column positions for this row start after its left indent when one is set.
				startCol = leftIndent.Value;
			}

			for (int i = 0; i < cells.GetCount(); i++)
			{
				LayoutGridCell cell = cells.FindCell(i);
				// Continued cells are skipped without advancing cellIndex, so cellIndex pairs only
				// non-continued grid cells, in order, with table.Rows[r].Cells.
				if (cell.IsContinued())
				{
					continue;
				}

				float cellWidth = 0;
				int columnCount = layoutState.ColumnBoundaries().Count;
				int lastColumn = layoutState.MaxRowCells();
				// With at least two boundaries and MaxRowCells equal to the last boundary index,
				// the width comes from GetSpanWidth, and startCol moves past the extra spanned
				// columns; a span of 3 adds 2.
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = layoutState.GetSpanWidth(startCol + cellIndex, cell);
					startCol += cell.GetSpan() - 1;
				}
				else if (cell.GetSpan() <= 1)
				{
					cellWidth = layoutState.GetColumnWidth(cell.GetColumnIndex());
				}
				else
				{
					// A spanning cell adds up its columns: column 2 with span 3 sums columns 2, 3
					// and 4.
					for (int col = cell.GetColumnIndex(); col < cell.GetSpan() + cell.GetColumnIndex(); col++)
					{
						cellWidth += layoutState.GetColumnWidth(col);
					}
				}

				table.Rows[r].Cells[cellIndex].LayoutWidth = cellWidth * scale;
				cellIndex++;
			}
		}
	}

	private void LayoutRowWidths(Table table, TableLayout2 layoutState, float width, float availableWidth)
	{
		if (table == null)
		{
			throw new NullReferenceException();
		}
		if (layoutState == null)
		{
			throw new NullReferenceException();
		}

		if (table.PreferredTableWidth.GetWidthType() != FtsWidth.Point)
		{
			availableWidth = (float)Math.Round(availableWidth + table.TableFormat.Paddings.PaddingWidth, 2);
		}
		width = (float)Math.Round(width, 2);

		// Unlike LayoutCellWidths, only an empty grid stops here; the row count is not compared
		// with table.Rows.
		if (layoutState.RowCount() <= 0)
			return;

		layoutState.LayoutWidth(width);
		float scale = 1;
		// Point and percentage widths scale the grid total to width in either direction; for
		// example, width 450 over a total of 300 gives 1.5.
		if ((table.PreferredTableWidth.GetWidthType() == FtsWidth.Point || table.PreferredTableWidth.GetWidthType() == FtsWidth.Percentage)
			&& width != layoutState.TotalWidth())
		{
			scale = width / layoutState.TotalWidth();
		}

		if (table.PreferredTableWidth.GetWidthType() == FtsWidth.Auto && layoutState.TotalWidth() != width)
		{
			// An auto table instead adopts the grid total as its layout width, and the scale stays
			// at 1.
			table.LayoutWidth = layoutState.TotalWidth();
		}

		// Same per-cell walk as in LayoutCellWidths, using this method's scale.
		for (int r = 0; r < layoutState.RowCount(); r++)
		{
			LayoutCellCollection cells = layoutState.RowAt(r);
			int startCol = 0;
			int cellIndex = 0;
			int? leftIndent = cells.GetLeftIndent();
			if (leftIndent.HasValue)
			{
				startCol = leftIndent.Value;
			}

			for (int i = 0; i < cells.GetCount(); i++)
			{
				LayoutGridCell cell = cells.FindCell(i);
				if (cell.IsContinued())
				{
					continue;
				}

				float cellWidth = 0;
				int columnCount = layoutState.ColumnBoundaries().Count;
				int lastColumn = layoutState.MaxRowCells();
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = layoutState.GetSpanWidth(startCol + cellIndex, cell);
					startCol += cell.GetSpan() - 1;
				}
				else if (cell.GetSpan() <= 1)
				{
					cellWidth = layoutState.GetColumnWidth(cell.GetColumnIndex());
				}
				else
				{
					for (int col = cell.GetColumnIndex(); col < cell.GetSpan() + cell.GetColumnIndex(); col++)
					{
						cellWidth += layoutState.GetColumnWidth(col);
					}
				}

				table.Rows[r].Cells[cellIndex].LayoutWidth = cellWidth * scale;
				cellIndex++;
			}
		}
	}
}
