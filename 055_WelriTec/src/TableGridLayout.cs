/*
 * Derives a table's column grid from its cell widths, then divides each row across that grid.
 * Construction walks the rows from the first, fills in each cell's TwipCellWidth when it is zero,
 * and records the running position at every cell edge; differences between consecutive recorded
 * positions become ColumnWidths. PrepareRow must be called for a row before NextCellSpan, which
 * then returns that row's spans in cell order. The GridBefore and GridAfter properties describe
 * the current row's leading and trailing columns.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class TableGridLayout
{
	private int[] columnWidths;

	private int rowCount;

	private int[] cellSpans;

	private int gridBeforeColumns;

	private int gridBeforeWidth;

	private int gridAfterColumns;

	private int gridAfterWidth;

	private int cellIndex;

	private readonly bool useRevisionFormat;

	internal TableGridLayout(Table table)
		: this(table, useRevisionFormat: false)
	{
	}

	internal TableGridLayout(Table table, bool useRevisionFormat)
	{
		this.useRevisionFormat = useRevisionFormat;
		BuildGrid(table);
	}

	private RowFormat GetRowFormat(TableRow row)
	{
		RowFormat rowFormat = row.RowFormat;
		if (this.useRevisionFormat && rowFormat.HasFormatRevision)
		{
			return (RowFormat)rowFormat.FormatRevision.ᜀ();
		}
		return rowFormat;
	}

	private CellFormat GetCellFormat(TableCell cell)
	{
		CellFormat cellFormat = cell.CellFormat;
		if (this.useRevisionFormat && cellFormat.HasFormatRevision)
		{
			return (CellFormat)cellFormat.FormatRevision.ᜀ();
		}
		return cellFormat;
	}

	private void BuildGrid(Table table)
	{
		mt positions = new mt();
		float tableWidth = table.GetTableWidth(table);
		// Scaled by 20 so the indent is in the same units as the cell widths added to it below.
		int leftIndent = (int)(GetRowFormat(table.FirstRow).LeftIndent * 20f);
		TableRow row = table.FirstRow;
		while (row != null)
		{
			CellCollection cells = row.Cells;
			int column = row.RowFormat.GridBefore;
			int position = (int)Math.Round((double)(leftIndent + GetRowFormat(row).GridBeforeWidth.ᜃ()));
			positions.ᜁ(position, null);
			foreach (TableCell cell in cells)
			{
				int lastColumn = column + cell.GridSpanEx;
				CellFormat cellFormat = GetCellFormat(cell);
				// A stored nonzero width wins; only the derived path lets GetCellWidth advance
				// column through its ref parameter.
				int width = ((cellFormat.TwipCellWidth != 0) ? cellFormat.TwipCellWidth : GetCellWidth(cell, tableWidth, table._ColumnWidths, ref column, lastColumn));
				if (cellFormat.TwipCellWidth != 0)
				{
					// GetCellWidth was skipped, so column has to be moved past the cell's span
					// here.
					column = lastColumn;
				}
				// Writes the width back into the cell format, so later passes see a nonzero
				// TwipCellWidth.
				cellFormat.TwipCellWidth = width;
				position += GetCellFormat(cell).TwipCellWidth;
				positions.ᜁ(position, null);
			}
			row = row.NextSibling as TableRow;
		}
		// Math.Max keeps the array length from going negative.
		columnWidths = new int[Math.Max(positions.ᜆ() - 1, 0)];
		for (int i = 0; i < columnWidths.Length; i++)
		{
			columnWidths[i] = positions.ᜅ(i + 1) - positions.ᜅ(i);
		}
	}

	internal int GetCellWidth(TableCell cell, float tableWidth, ArrayList gridColumnWidths, ref int column, int lastColumn)
	{
		if (cell == null)
		{
			return 0;
		}
		int result = 0;
		if (cell.WidthType == FtsWidth.Percentage)
		{
			return (int)(cell.CellFormat.CellWidth * 20f);
		}
		if (gridColumnWidths.Count <= 0)
		{
			return (int)Math.Round((double)(cell.Width * 20f));
		}
		// Only a zero-width auto or unset cell, or a cell spanning several columns, takes its
		// width from the grid columns it covers.
		bool useGridColumns = (cell.WidthType == FtsWidth.Auto || cell.WidthType == FtsWidth.None) && cell.Width == 0f;
		if (!useGridColumns && cell.GridSpanEx <= 1)
		{
			result = (int)Math.Round((double)(cell.Width * 20f));
			column += cell.GridSpanEx;
			return result;
		}
		// Clamped so a span reaching past the grid sums only the columns that exist.
		lastColumn = Math.Min(lastColumn, gridColumnWidths.Count);
		while (column < lastColumn)
		{
			result += (int)gridColumnWidths[column++];
		}
		return result;
	}

	internal void PrepareRow(TableRow row)
	{
		int column = 0;
		cellIndex = 0;
		gridBeforeWidth = (int)GetRowFormat(row).GridBeforeWidth.ᜃ();
		int width = 0;
		// Counts leading columns until their widths cover gridBeforeWidth.
		while (width < gridBeforeWidth && column < columnWidths.Length)
		{
			width += columnWidths[column];
			column++;
		}
		gridBeforeColumns = column;
		CellCollection cells = row.Cells;
		cellSpans = new int[cells.Count];
		for (int i = 0; i < cells.Count; i++)
		{
			int span = GetColumnSpan(column, GetCellFormat(cells[i]).TwipCellWidth);
			cellSpans[i] = span;
			column += span;
		}
		gridAfterWidth = (int)Math.Round((double)GetRowFormat(row).GridAfterWidth.ᜃ());
		gridAfterColumns = columnWidths.Length - column;
		rowCount++;
	}

	private int GetColumnSpan(int startColumn, int width)
	{
		int span = 0;
		// Subtracts columns until at most 1 remains: widths 1440 and 720 against 2160 leave 720
		// then 0, so span 2; 1441 against 1440 leaves 1, so span 1.
		while (width > 1 && startColumn < columnWidths.Length)
		{
			width -= columnWidths[startColumn];
			startColumn++;
			span++;
		}
		return span;
	}

	internal int[] ColumnWidths
	{
		get
		{
			return columnWidths;
		}
	}

	/// <summary>
	/// Uses the row last given to PrepareRow; calling it more times than that row has cells runs
	/// past the end of cellSpans.
	/// </summary>
	internal int NextCellSpan()
	{
		return cellSpans[cellIndex++];
	}

	internal int GridBeforeColumns
	{
		get
		{
			return gridBeforeColumns;
		}
	}

	internal int GridBeforeWidth
	{
		get
		{
			return gridBeforeWidth;
		}
	}

	internal int GridAfterColumns
	{
		get
		{
			return gridAfterColumns;
		}
	}

	internal int GridAfterWidth
	{
		get
		{
			return gridAfterWidth;
		}
	}
}
