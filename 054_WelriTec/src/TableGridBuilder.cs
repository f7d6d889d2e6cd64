/*
 * Builds a layout model of a document table: a grid of column offsets taken from the table's grid
 * column widths, plus one RowInfo per table row holding CellLayout entries whose formats receive
 * borders and paddings copied from the source cells. Merges are resolved while building: a
 * horizontal-merge start takes border key 3140 from the last continuing cell to its right, and a
 * vertical-merge start takes key 3130 from the last continuing cell below. Callers then walk the
 * result with a row and cell cursor, and the grid gives column widths as differences of
 * consecutive offsets. When outer cells were flagged, empty cells at the ends of each row borrow
 * borders from their neighbours and may receive a style-none border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class TableGridBuilder
{
	/// <summary>
	/// Lazily filled from the table by ColumnWidths() and reused afterwards, so later changes to
	/// the table's grid widths are not seen.
	/// </summary>
	private List<float> columnWidths;

	private readonly Table table;

	private readonly bool inheritBorders;

	private readonly bool useNoneBorders;

	private readonly bool inheritPaddings;

	private bool hasTableLeftBorder;

	private bool hasTableRightBorder;

	private bool hasTableTopBorder;

	private bool hasTableBottomBorder;

	private bool hasInsideHorizontalBorder;

	private bool hasInsideVerticalBorder;

	/// <summary>
	/// Replacement border of style None; stays null unless useNoneBorders is set and the first row
	/// carries at least one table-level border key, and null disables the replacement step.
	/// </summary>
	private Border noneBorder;

	private readonly GridOffsets grid = new GridOffsets();

	private readonly RowCollection2 rows = new RowCollection2();

	/// <summary>
	/// Cursor into rows, moved only by ResetRowIndex and AdvanceRowIndex.
	/// </summary>
	private int rowIndex;

	/// <summary>
	/// Cursor into the current row's cell list; ResetCellIndex leaves it on the first cell that is
	/// not a merge continuation.
	/// </summary>
	private int cellIndex;

	private bool hasMergedCells;

	/// <summary>
	/// Set only by FillOuterCells, and it decides whether the constructor runs
	/// ResolveEmptyCellBorders.
	/// </summary>
	private bool hasOuterCells;

	private bool isFinalized;

	internal TableGridBuilder(Table table, bool inheritBorders, bool useNoneBorders, bool inheritPaddings)
	{
		this.table = table;
		this.inheritBorders = inheritBorders;
		this.useNoneBorders = useNoneBorders;
		this.inheritPaddings = inheritPaddings;
		// The constructor's order matters, because ResolveEmptyCellBorders indexes the rows list
		// and so can only run after the rows exist.
		BuildGrid();
		BuildRows();
		if (hasOuterCells)
		{
			ResolveEmptyCellBorders();
		}
	}

	internal void ResetRowIndex()
	{
		rowIndex = 0;
	}

	internal void AdvanceRowIndex()
	{
		rowIndex++;
	}

	internal void ResetCellIndex()
	{
		// Starting at -1 lets AdvanceCellIndex's increment land on index 0 and apply the same
		// skipping to the first cell.
		cellIndex = -1;
		AdvanceCellIndex();
	}

	internal void AdvanceCellIndex()
	{
		// Steps at least once, then keeps going past cells whose horizontal or vertical merge is
		// Continue, so the cursor stops only on a merge start, an unmerged cell, or past the end
		// where CurrentCell is null.
		do
		{
			cellIndex++;
		}
		while (CurrentCell() != null && (CurrentCell().GetFormat().HorizontalMerge == CellMerge.Continue || CurrentCell().GetFormat().VerticalMerge == CellMerge.Continue));
	}

	internal int GetColumnWidth(int column)
	{
		return GetSpanWidth(column, 1);
	}

	private int GetSpanWidth(int column, int span)
	{
		// A span's width is the difference between the grid offsets at its two ends; for example,
		// if the offsets at columns 1 and 3 were 1440 and 4320, a span of 2 starting at column 1
		// would be 2880 wide.
		return GetColumnOffset(column + span) - GetColumnOffset(column);
	}

	internal int[] ComputeColumnWidths()
	{
		// The grid holds one more entry than there are columns, so the array gets GetCount() - 1
		// slots.
		int[] array = new int[grid.GetCount() - 1];
		for (int num = 0; num < array.Length; num++)
		{
			array[num] = GetColumnWidth(num);
		}
		return array;
	}

	internal int GetColumnOffset(int column)
	{
		return grid.GetOffset(column);
	}

	internal Table Table()
	{
		return table;
	}

	internal int ColumnCount()
	{
		return grid.GetCount() - 1;
	}

	internal int TotalWidth()
	{
		return GetSpanWidth(0, ColumnCount());
	}

	internal RowInfo CurrentRow()
	{
		if (rowIndex < rows.Count)
		{
			return rows.GetRow(rowIndex);
		}
		// Null marks the end of the rows, and CurrentCell relies on it.
		return null;
	}

	internal CellLayout CurrentCell()
	{
		if (CurrentRow() == null)
		{
			return null;
		}
		if (cellIndex < CurrentRow().GetCells().Count)
		{
			return CurrentRow().GetCells()[cellIndex];
		}
		return null;
	}

	internal List<float> ColumnWidths()
	{
		if (columnWidths == null)
		{
			columnWidths = table.GetGridColumnWidths();
		}
		return columnWidths;
	}

	private void BuildGrid()
	{
		// Clearing first means a repeated build replaces the entries instead of appending to them.
		grid.Clear();
		int num = 0;
		int count = ColumnWidths().Count;
		while (num < count)
		{
			// Each width is truncated to an int before it is stored.
			grid.Add((int)ColumnWidths()[num], null);
			num++;
		}
	}

	/// <summary>
	/// Grid-based counterpart of BuildRows: each row's cell slots are indexed by grid column, and
	/// cells are placed by matching their grid offset to a column index.
	/// </summary>
	private void BuildGridRows()
	{
		RowCollection tableRows = table.Rows;
		int rowCount = tableRows.Count;
		for (int rowPosition = 0; rowPosition < rowCount; rowPosition++)
		{
			RowInfo rowInfo = new RowInfo(ColumnCount(), tableRows[rowPosition]);
			rows.Add(rowInfo);
			// Runs before the row's cells are placed, so the empty layouts it puts in the leading
			// and trailing columns are later overwritten by any real cell that maps onto those
			// columns.
			FillOuterCells(rowInfo);
			CellCollection cells = rowInfo.GetRow().Cells;
			int cellCount = cells.Count;
			int gridPosition = 0;
			for (int i = 0; i < cellCount; i++, gridPosition++)
			{
				TableCell tableCell = cells[i];
				CellFormat cellFormat = tableCell.CellFormat;
				// A horizontal continuation with zero point width occupies no grid space, so it is
				// stored at its own cell position and takes part in no border or span work.
				if (cellFormat.HorizontalMerge == CellMerge.Continue && cellFormat.WidthUnit == FtsWidth.Point && cellFormat.CellWidth == 0f)
				{
					rowInfo.GetCells()[i] = CellLayout.Create(cellFormat, tableCell);
					continue;
				}
				CellLayout layout = CellLayout.Create(cellFormat, tableCell);
				int offset = grid.GetOffset(gridPosition);
				// Converts the cell's grid offset back to a grid column index, which can differ
				// from the cell's position in the row when columns are skipped or spanned.
				int startColumn = grid.GetIndex(offset);
				int extraSpan = 0;
				if (tableCell.GridSpanEx > 1)
				{
					extraSpan = tableCell.GridSpanEx - 1;
				}
				int endOffset = grid.GetOffset(startColumn + 1 + extraSpan);
				int endColumn = grid.GetIndex(endOffset);
				rowInfo.GetCells()[startColumn] = layout;
				TableCell rightCell = tableCell;
				TableCell bottomCell = tableCell;
				if (cellFormat.HorizontalMerge == CellMerge.Start)
				{
					for (int next = i + 1; next < cellCount; next++)
					{
						TableCell nextCell = cells[next];
						if (nextCell.CellFormat.HorizontalMerge != CellMerge.Continue)
						{
							break;
						}
						rightCell = nextCell;
					}
				}
				if (cellFormat.VerticalMerge == CellMerge.Start)
				{
					for (int below = rowPosition + 1; below < rowCount; below++)
					{
						// Matches the cell below by exact grid offset, so a row whose cells start
						// at other offsets ends the vertical merge.
						TableCell belowCell = FindCellAtOffset(tableRows[below], offset);
						if (belowCell == null || belowCell.CellFormat.VerticalMerge != CellMerge.Continue)
						{
							break;
						}
						bottomCell = belowCell;
					}
				}
				CellFormat layoutFormat = layout.GetFormat();
				CopyBorder(layoutFormat, tableCell, 3110);
				CopyBorder(layoutFormat, tableCell, 3120);
				CopyBorder(layoutFormat, bottomCell, 3130);
				CopyBorder(layoutFormat, rightCell, 3140);
				CopyBorder(layoutFormat, tableCell, 3150);
				CopyBorder(layoutFormat, tableCell, 3160);
				CopyPadding(layoutFormat, tableCell, 3070);
				CopyPadding(layoutFormat, tableCell, 3090);
				CopyPadding(layoutFormat, tableCell, 3080);
				CopyPadding(layoutFormat, tableCell, 3100);
				if (tableCell.GridSpanEx > 1)
				{
					int target = gridPosition + 1;
					for (int k = 0; k < tableCell.GridSpanEx - 1; k++)
					{
						// Fills every further column the span covers with a copy built from the
						// finished layout format, so those slots share its borders and paddings.
						rowInfo.GetCells()[target] = CellLayout.CreateCopy(layoutFormat, new TableCell(rowInfo.GetRow().Document));
						target++;
						gridPosition++;
					}
				}
				// Only a cell whose end index lies more than one grid column past its start marks
				// the table as having merged cells.
				if (endColumn - startColumn > 1)
				{
					hasMergedCells = true;
				}
			}
		}
	}

	private void BuildRows()
	{
		foreach (TableRow row in table.Rows)
		{
			// Cells are appended in document order, so the list is indexed by cell position, with
			// span placeholders inserted directly after their cell.
			RowInfo rowInfo = new RowInfo(row.Cells.Count, row);
			rows.Add(rowInfo);
			foreach (TableCell tableCell in row.Cells)
			{
				CellFormat cellFormat = tableCell.CellFormat;
				// Horizontal continuations with zero point width are left out entirely, so they
				// get no entry in the row's list.
				if (cellFormat.HorizontalMerge == CellMerge.Continue && cellFormat.WidthUnit == FtsWidth.Point && cellFormat.CellWidth == 0f)
				{
					continue;
				}
				CellLayout layout = CellLayout.Create(cellFormat, tableCell);
				rowInfo.GetCells().Add(layout);
				TableCell rightCell = tableCell;
				TableCell bottomCell = tableCell;
				if (cellFormat.HorizontalMerge == CellMerge.Start)
				{
					int columnSpan = 1;
					TableCell nextCell = (TableCell)tableCell.NextSibling;
					while (nextCell != null && nextCell.CellFormat.HorizontalMerge == CellMerge.Continue)
					{
						rightCell = nextCell;
						// A continuing cell counts as one column unless its GridSpan is above 1,
						// in which case its whole GridSpan is added; for example, a start cell
						// followed by continuations with GridSpan 1 and 2 gets a span of 4.
						if (nextCell.GridSpan <= 1)
						{
							columnSpan++;
						}
						else
						{
							columnSpan += nextCell.GridSpan;
						}
						nextCell = (TableCell)nextCell.NextSibling;
					}
					layout.SetColumnSpan(columnSpan);
				}
				if (cellFormat.VerticalMerge == CellMerge.Start)
				{
					int rowSpan = 1;
					// The vertical merge is followed by the cell's index in its row, so rows whose
					// cells do not line up by index end the merge early.
					int position = row.IndexOfCell(tableCell);
					TableRow nextRow = (TableRow)row.NextSibling;
					while (nextRow != null)
					{
						TableCell belowCell = nextRow.GetCellAt(position);
						if (belowCell == null || belowCell.CellFormat.VerticalMerge != CellMerge.Continue)
						{
							break;
						}
						bottomCell = belowCell;
						rowSpan++;
						nextRow = (TableRow)nextRow.NextSibling;
					}
					layout.SetRowSpan(rowSpan);
				}
				CellFormat layoutFormat = layout.GetFormat();
				CopyBorder(layoutFormat, tableCell, 3110);
				CopyBorder(layoutFormat, tableCell, 3120);
				// The border keyed 3130 is taken from the lowest merged cell and 3140 from the
				// rightmost one, so a merged block shows the outer edges of the whole group.
				CopyBorder(layoutFormat, bottomCell, 3130);
				CopyBorder(layoutFormat, rightCell, 3140);
				CopyBorder(layoutFormat, tableCell, 3150);
				CopyBorder(layoutFormat, tableCell, 3160);
				CopyPadding(layoutFormat, tableCell, 3070);
				CopyPadding(layoutFormat, tableCell, 3090);
				CopyPadding(layoutFormat, tableCell, 3080);
				CopyPadding(layoutFormat, tableCell, 3100);
				if (tableCell.GridSpanEx > 1)
				{
					for (int i = 0; i < tableCell.GridSpanEx - 1; i++)
					{
						rowInfo.GetCells().Add(CellLayout.CreateCopy(layoutFormat, new TableCell(tableCell.Document)));
					}
					// Overrides any span set by the horizontal-merge walk above; for example,
					// GridSpanEx 3 appends two placeholders and sets a span of 3.
					layout.SetColumnSpan((int)tableCell.GridSpanEx);
				}
			}
		}
	}

	private void CopyBorder(CellFormat target, TableCell source, int key)
	{
		CopyAttr(inheritBorders, target, source, key);
	}

	private void CopyPadding(CellFormat target, TableCell source, int key)
	{
		CopyAttr(inheritPaddings, target, source, key);
	}

	private static void CopyAttr(bool inherited, CellFormat target, TableCell source, int key)
	{
		// Inherited lookup takes values resolved from the cell's format chain, while direct lookup
		// takes only values set on the cell itself; a null result leaves the target unchanged.
		object value = inherited ? source.CellFormat.GetInheritedAttr(key) : source.CellFormat.GetDirectAttr(key);
		if (value != null)
		{
			target.SetAttr(key, value);
		}
	}

	/// <summary>
	/// Marks the grid columns before the first cell's column and from the last cell's column to the
	/// end as empty layouts, and raises both flags when any were filled.
	/// </summary>
	private void FillOuterCells(RowInfo row)
	{
		int firstOffset = grid.GetOffset(0);
		int firstColumn = grid.GetIndex(firstOffset);
		for (int i = 0; i < firstColumn; i++)
		{
			row.GetCells()[i] = CellLayout.CreateEmpty();
		}
		int lastOffset = grid.GetOffset(ColumnWidths().Count - 1);
		int lastColumn = grid.GetIndex(lastOffset);
		for (int i = lastColumn; i < ColumnCount(); i++)
		{
			row.GetCells()[i] = CellLayout.CreateEmpty();
		}
		if (firstColumn > 0 || lastColumn < ColumnCount())
		{
			hasMergedCells = true;
			hasOuterCells = true;
		}
	}

	/// <summary>
	/// Scans each row from right to left, counting Continue cells into the span of the Start or
	/// unmerged cell to their left; for example, Start, Continue, Continue gives the first cell a
	/// span of 3 and the width of all three columns, while a null slot resets the count.
	/// </summary>
	private void ApplyHorizontalSpans()
	{
		for (int rowPosition = 0; rowPosition < rows.Count; rowPosition++)
		{
			int span = 1;
			for (int column = ColumnCount() - 1; column >= 0; column--)
			{
				CellLayout cell = rows.GetRow(rowPosition).GetCells()[column];
				if (cell == null)
				{
					span = 1;
					continue;
				}
				switch (cell.GetFormat().HorizontalMerge)
				{
				case CellMerge.None:
				case CellMerge.Start:
					cell.GetFormat().TwipCellWidth = GetSpanWidth(column, span);
					cell.SetColumnSpan(span);
					span = 1;
					break;
				case CellMerge.Continue:
					span++;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Does the same per column from the bottom row up, turning runs of vertical Continue cells
	/// into the row span of the cell above them.
	/// </summary>
	private void ApplyVerticalSpans()
	{
		for (int column = 0; column < ColumnCount(); column++)
		{
			int span = 1;
			for (int rowPosition = rows.Count - 1; rowPosition >= 0; rowPosition--)
			{
				CellLayout cell = rows.GetRow(rowPosition).GetCells()[column];
				if (cell == null)
				{
					span = 1;
					continue;
				}
				switch (cell.GetFormat().VerticalMerge)
				{
				case CellMerge.None:
				case CellMerge.Start:
					cell.SetRowSpan(span);
					span = 1;
					break;
				case CellMerge.Continue:
					span++;
					break;
				}
			}
		}
	}

	private void ResolveEmptyCellBorders()
	{
		if (useNoneBorders)
		{
			// Table-level border keys are read only from the first row's format and stand for the
			// whole table.
			RowFormat rowFormat = table.FirstRow.RowFormat;
			hasTableLeftBorder = rowFormat.HasKey(4060);
			hasTableRightBorder = rowFormat.HasKey(4080);
			hasTableTopBorder = rowFormat.HasKey(4050);
			hasTableBottomBorder = rowFormat.HasKey(4070);
			hasInsideHorizontalBorder = rowFormat.HasKey(4090);
			hasInsideVerticalBorder = rowFormat.HasKey(4100);
			Border border = new Border();
			border.BorderType = BorderStyle.None;
			border.LineWidth = 0f;
			border.Color = Color.Empty;
			bool hasAnyBorder = hasTableLeftBorder || hasTableRightBorder || hasTableTopBorder || hasTableBottomBorder || hasInsideHorizontalBorder || hasInsideVerticalBorder;
			noneBorder = hasAnyBorder ? border : null;
		}
		// For each row, walks inward from both ends and stops at the first non-empty cell on each
		// side, so only leading and trailing empty cells are changed.
		for (int rowPosition = 0; rowPosition < rows.Count; rowPosition++)
		{
			RowInfo row = rows.GetRow(rowPosition);
			int column = 0;
			while (ApplyEmptyCellBorders(row.GetCells()[column], rowPosition, column))
			{
				column++;
			}
			column = ColumnCount() - 1;
			while (ApplyEmptyCellBorders(row.GetCells()[column], rowPosition, column))
			{
				column--;
			}
		}
	}

	private bool ApplyEmptyCellBorders(CellLayout cell, int row, int column)
	{
		bool isEmpty = cell.IsEmpty();
		if (!isEmpty)
		{
			return isEmpty;
		}
		CellFormat cellFormat = cell.GetFormat();
		bool isFirstRow = row == 0;
		bool isLastRow = row == rows.Count - 1;
		// The border copied from above is the previous row's 3130 value and the one from below is
		// the next row's 3110, using directly set values only.
		bool hasTop = !isFirstRow && CopyAdjacentBorder(cellFormat, 3110, rows.GetRow(row - 1).GetCells()[column].GetFormat(), 3130);
		bool hasBottom = !isLastRow && CopyAdjacentBorder(cellFormat, 3130, rows.GetRow(row + 1).GetCells()[column].GetFormat(), 3110);
		// Without a replacement border, only the vertical neighbour copies above take effect, and
		// the horizontal neighbour step below is skipped.
		if (noneBorder == null)
		{
			return isEmpty;
		}
		// On the first row the table's top key decides; on inner rows the none border is set only
		// when the inside-horizontal key exists and nothing was copied from above.
		if (isFirstRow ? hasTableTopBorder : (hasInsideHorizontalBorder && !hasTop))
		{
			cellFormat.SetAttr(3110, noneBorder);
		}
		if (isLastRow ? hasTableBottomBorder : (hasInsideHorizontalBorder && !hasBottom))
		{
			cellFormat.SetAttr(3130, noneBorder);
		}
		bool isFirstColumn = column == 0;
		bool isLastColumn = column == ColumnCount() - 1;
		// The left and right neighbours are copied the same way, pairing 3120 with the left cell's
		// 3140 and 3140 with the right cell's 3120.
		bool hasLeft = !isFirstColumn && CopyAdjacentBorder(cellFormat, 3120, rows.GetRow(row).GetCells()[column - 1].GetFormat(), 3140);
		bool hasRight = !isLastColumn && CopyAdjacentBorder(cellFormat, 3140, rows.GetRow(row).GetCells()[column + 1].GetFormat(), 3120);
		if (isFirstColumn ? hasTableLeftBorder : (hasInsideVerticalBorder && !hasLeft))
		{
			cellFormat.SetAttr(3120, noneBorder);
		}
		if (isLastColumn ? hasTableRightBorder : (hasInsideVerticalBorder && !hasRight))
		{
			cellFormat.SetAttr(3140, noneBorder);
		}
		// The return value tells ResolveEmptyCellBorders whether to keep walking inward.
		return isEmpty;
	}

	private static bool CopyAdjacentBorder(CellFormat target, int targetKey, CellFormat source, int sourceKey)
	{
		// Only directly set values are copied, so a border a neighbour merely inherits is not
		// passed on and the caller treats that edge as bare.
		object obj = source.GetDirectAttr(sourceKey);
		bool result = obj != null;
		if (result)
		{
			target.SetAttr(targetKey, obj);
		}
		return result;
	}

	internal bool HasMergedCells()
	{
		return hasMergedCells;
	}

	internal bool IsFinalized()
	{
		return isFinalized;
	}

	/// <summary>
	/// The builder only stores this flag; callers use it to mark the layout as done.
	/// </summary>
	internal void SetFinalized(bool value)
	{
		isFinalized = value;
	}

	private static int GetRowStartOffset(TableRow row)
	{
		RowFormat rowFormat = row.RowFormat;
		// The row starts at the table indent minus its left padding scaled by 20 (twips per
		// point), plus the row's GridBefore; for example, an indent of 100 with a padding of 5.4
		// gives 100 - 108 = -8, and GridBefore 2 makes it -6.
		return (int)(row.ParentTable.IndentFromLeft - row.ParentTable.TableFormat.Paddings.Left * 20f) + rowFormat.GridBefore;
	}

	/// <summary>
	/// Sums the widths of the first cellCount cells onto the row's start offset, giving where that
	/// cell begins.
	/// </summary>
	private static int GetCellOffset(TableRow row, int cellCount)
	{
		int offset = GetRowStartOffset(row);
		Section section = row.OwnerTable.GetOwnerSection();
		CellCollection cells = row.Cells;
		for (int i = 0; i < cellCount; i++)
		{
			TableCell cell = cells[i];
			CellFormat cellFormat = cell.CellFormat;
			// An auto-width cell counts as auto only when it is not a merge continuation;
			// otherwise, unless it is a percentage cell, its fixed CellWidthEx is used.
			bool isAutoCell = cell.CellWidthType == CellWidthType.Auto && cellFormat.HorizontalMerge != CellMerge.Continue && cellFormat.VerticalMerge != CellMerge.Continue;
			if (!isAutoCell && cell.CellWidthType != CellWidthType.Percentage)
			{
				offset += (int)(cellFormat.CellWidthEx * 20f);
				continue;
			}
			float available;
			// Picks the width that auto and percentage cells share out: a percentage of the page
			// client width, a fixed preferred width, the client width minus table padding, or, for
			// a table inside a cell, a width derived from that owner cell.
			FtsWidth widthType = row.OwnerTable.PreferredTableWidth.GetWidthType();
			if (widthType == FtsWidth.Percentage && !row.OwnerTable.IsInCell)
			{
				available = section.PageSetup.ClientWidth * row.OwnerTable.PreferredTableWidth.GetValue() / 100f;
			}
			else if (widthType != FtsWidth.Percentage && widthType != FtsWidth.Auto)
			{
				available = row.OwnerTable.PreferredTableWidth.GetValue();
			}
			else if (widthType == FtsWidth.Auto && !row.OwnerTable.IsInCell)
			{
				available = section.PageSetup.ClientWidth - row.OwnerTable.TableFormat.Paddings.PaddingWidth;
			}
			else
			{
				TableCell ownerCell = row.OwnerTable.Owner as TableCell;
				if (ownerCell.CellWidthType == CellWidthType.Percentage)
				{
					float paddingWidth = ownerCell.CellFormat.SamePaddingsAsTable ? ownerCell.OwnerRow.OwnerTable.TableFormat.Paddings.PaddingWidth : ownerCell.CellFormat.Paddings.PaddingWidth;
					available = ownerCell.Scaling / 100f * section.PageSetup.ClientWidth - paddingWidth;
				}
				else if (ownerCell.CellWidthType == CellWidthType.Auto)
				{
					available = section.PageSetup.ClientWidth - row.OwnerTable.TableFormat.Paddings.PaddingWidth;
				}
				else
				{
					available = ownerCell.Width;
				}
			}
			if (isAutoCell)
			{
				// Auto cells split the available width evenly over all the row's cells; for
				// example, 400 over 4 cells adds 100 * 20 = 2000.
				offset += (int)(available / cells.Count * 20f);
			}
			else
			{
				// Percentage cells take Scaling percent of the available width, scaled by 20.
				offset += (int)(cell.Scaling * available / 100f * 20f);
			}
		}
		return offset;
	}

	private static TableCell FindCellAtOffset(TableRow row, int targetOffset)
	{
		int offset = GetRowStartOffset(row);
		// A row that starts to the right of the target cannot contain it.
		if (offset > targetOffset)
		{
			return null;
		}
		foreach (TableCell tableCell in row.Cells)
		{
			// Only a cell starting exactly at the target offset matches, and each cell's CellWidth
			// is truncated to an int before it is added.
			if (offset == targetOffset)
			{
				return tableCell;
			}
			offset += (int)tableCell.CellFormat.CellWidth;
		}
		return null;
	}
}
