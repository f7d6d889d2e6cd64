/*
 * Shifts cells on a sheet, reads rectangular blocks of values or types from it, removes duplicate
 * rows and builds cell formats. A shift moves the cell blocks first and then the formats,
 * hyperlinks, conditional formats, validations, names, drawings, merged cells and filters by the
 * same range, count and direction, so they stay aligned with the moved cells. Reads return arrays
 * indexed from the requested origin, with missing rows or cells left null or reported as blank.
 * Duplicate removal marks rows in one pass and deletes runs of them in a second, and a new format
 * takes unset border edges from neighbouring cells.
 */
using System.Collections;

internal partial class SheetDataWriter : IEnumerable
{
	public void WriteRecord(CellRange7 range, int count, Anchor4 direction)
	{
		// The change tracker is reset before anything else, including the direction check that may
		// throw.
		Workbook.GetChangeTracker().Reset();
		// Only ShiftDown, ShiftRight and any other direction outside these three reach the cell
		// shift below.
		if (direction == Anchor4.ShiftLeft || direction == Anchor4.ShiftUp || direction == Anchor4.None)
		{
			throw new RecordException(ErrorCode.NotSupported, "");
		}
		// The cells themselves move first, and every dependent collection is then shifted by the
		// same arguments in WriteRecordCells.
		cellBlocks.ShiftCells(range, count, direction, document, true);
		WriteRecordCells(range, count, direction);
	}

	private void WriteRecordCells(CellRange7 range, int count, Anchor4 direction)
	{
		switch (direction)
		{
			case Anchor4.ShiftDown:
				// For a downward shift the row extent runs from the range's start row to its end
				// row, bounded by its end column.
				ApplyCells(range.StartRow, count, range.EndRow, range.EndColumn);
				formatWriter.ShiftDown(range, count);
				break;
			case Anchor4.ShiftLeft:
				formatWriter.ShiftLeft(range, count);
				break;
			case Anchor4.None:
				break;
			case Anchor4.ShiftRight:
				// For a rightward shift the arguments are ordered with the end row first, then the
				// start row and start column.
				CollectRows(range.EndRow, count, range.StartRow, range.StartColumn);
				formatWriter.ShiftRight(range, count);
				break;
			case Anchor4.ShiftUp:
				formatWriter.ShiftUp(range, count);
				break;
		}
		// Hyperlinks and conditional formats are shifted only when the sheet already has them.
		// Validations, names, drawings, merged cells and filters below are shifted every time.
		if (document.FindHyperlinks() != null)
		{
			document.GetHyperlinks().ShiftCells(range, count, direction, document, true);
		}
		if (document.conditionalFormats != null)
		{
			document.GetConditionalFormats().ShiftCells(range, count, direction, document, true);
		}
		document.GetDataValidations().ShiftCells(range, count, direction, document, true);
		Workbook.GetNames().ShiftCells(document, range, count, direction);
		drawingItems.ShiftCells(range, count, direction);
		document.GetMergedCells().ShiftCells(range, count, direction);
		document.GetAutoFilters().ShiftCells(range, count, direction);
	}

	public object[,] ReadValues(int row, int column, int rowCount, int columnCount)
	{
		// A zero count in either dimension returns null instead of an empty array, before any
		// bounds check.
		if (rowCount == 0 || columnCount == 0)
		{
			return null;
		}
		// The last row and column are inclusive: row 2 with rowCount 3 checks rows 2 through 4.
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
		object[,] values = new object[rowCount, columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			Track cells = cellBlocks.GetRow(row + i, true, false);
			// Missing or empty rows leave their whole array row null.
			if (cells == null || cells.Count() == 0)
			{
				continue;
			}
			for (int j = 0; j < columnCount; j++)
			{
				Cell3 cell = cells.FindAt(column + j);
				if (cell == null)
				{
					continue;
				}
				// Date cells are returned through AsDateTime. Every other type is returned as its
				// Value2 result.
				if (cell.ValueType() == CellType2.DateTime)
				{
					values[i, j] = cell.AsDateTime();
				}
				else
				{
					values[i, j] = cell.Value2();
				}
			}
		}
		return values;
	}

	public CellType2[,] ReadCellTypes(int row, int column, int rowCount, int columnCount)
	{
		if (rowCount == 0 || columnCount == 0)
		{
			return null;
		}
		// Unlike ReadValues, missing rows and cells are reported as Blank here, never left at the
		// enum default.
		SpreadsheetUtilities.ValidateRangeBounds(row, column, row + rowCount - 1, column + columnCount - 1);
		CellType2[,] types = new CellType2[rowCount, columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			Track cells = cellBlocks.GetRow(row + i, true, false);
			if (cells == null || cells.Count() == 0)
			{
				for (int j = 0; j < columnCount; j++)
				{
					types[i, j] = CellType2.Blank;
				}
				continue;
			}
			for (int j = 0; j < columnCount; j++)
			{
				Cell3 cell = cells.FindAt(j + column);
				if (cell == null)
				{
					types[i, j] = CellType2.Blank;
				}
				else
				{
					types[i, j] = cell.ValueType();
				}
			}
		}
		return types;
	}

	public void WriteRows(CellRange7 range, int count, ErrorCode2 code, int[] rows)
	{
		// The public entry always passes the flags true, false, true.
		WriteRowsCore(range, count, code, rows, true, false, true);
	}

	public void WriteRowsCore(CellRange7 range, int count, ErrorCode2 code, int[] rows, bool first, bool second, bool third)
	{
		if (rows == null)
		{
			return;
		}
		// While change tracking is on, the write goes through a RowWriteCommand. Otherwise
		// SheetRangeWriter writes it directly. Both get identical arguments.
		if (Workbook.GetChangeTracker().IsTracking())
		{
			RowWriteCommand command = new RowWriteCommand(this);
			command.Execute(range, count, code, rows, first, second, third);
			return;
		}
		SheetRangeWriter writer = new SheetRangeWriter(this);
		writer.WriteRange(range, count, code, rows, first, second, third);
	}

	public void NormalizeCells()
	{
		for (int i = 0; i < GetCellStore().Count; i++)
		{
			Track cells = GetCellStore().GetRowAt(i);
			int count = cells.Count();
			for (int j = 0; j < count; j++)
			{
				Cell3 cell = cells.GetItem(j);
				// Each formula cell is replaced by its current Value2 result through SetObject.
				if (cell.HasFormula())
				{
					cell.SetObject(cell.Value2());
				}
			}
		}
	}

	public void CopyRangeFlags(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// lastRow is clamped to the row count of block 0, and -1 from there means there are no
		// rows to scan.
		if (lastRow > GetBlockRowCount(0))
		{
			lastRow = GetBlockRowCount(0);
		}
		if (lastRow == -1)
		{
			return;
		}
		// One flag per row in the range, at offset row - firstRow. Marked rows are skipped both as
		// originals and as candidates, so the first row of each equal group is kept.
		bool[] duplicates = new bool[lastRow - firstRow + 1];
		for (int row = firstRow; row <= lastRow; row++)
		{
			if (duplicates[row - firstRow])
			{
				continue;
			}
			Track current = GetRowByIndex(row);
			for (int other = row + 1; other <= lastRow; other++)
			{
				if (duplicates[other - firstRow])
				{
					continue;
				}
				bool equal = true;
				Track candidate = GetRowByIndex(other);
				// Two rows that are both absent count as duplicates without any column comparison.
				if (current == null && candidate == null)
				{
					duplicates[other - firstRow] = true;
					continue;
				}
				// Only columns firstColumn through lastColumn are compared. A missing cell and a
				// Blank cell match each other.
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					Cell3 left = current != null ? current.FindAt(column) : null;
					Cell3 right = candidate != null ? candidate.FindAt(column) : null;
					if (left == null || left.ValueType() == CellType2.Blank)
					{
						if (right == null || right.ValueType() == CellType2.Blank)
						{
							continue;
						}
						equal = false;
						break;
					}
					if (right == null)
					{
						equal = false;
						break;
					}
					CellType2 type = left.ValueType();
					if (type != right.ValueType())
					{
						equal = false;
						break;
					}
					// If Value2 compares equal the column matches at once. Otherwise equality is
					// decided per type, and types outside the listed ones never match.
					if (left.Value2() == right.Value2())
					{
						continue;
					}
					bool same;
					switch (type)
					{
						case CellType2.Boolean:
							same = left.ResolveBool() == right.ResolveBool();
							break;
						case CellType2.DateTime:
							same = left.AsDateTime() == right.AsDateTime();
							break;
						case CellType2.Error:
						case CellType2.String:
							same = left.GetDisplayText() == right.GetDisplayText();
							break;
						case CellType2.Blank:
							same = true;
							break;
						case CellType2.Number:
							same = left.ConvertToDouble() == right.ConvertToDouble();
							break;
						default:
							same = false;
							break;
					}
					if (!same)
					{
						equal = false;
						break;
					}
				}
				if (equal)
				{
					duplicates[other - firstRow] = true;
				}
			}
		}
		int removed = 0;
		int index = 0;
		// Consecutive marked rows are removed as one block. removed corrects for rows already
		// shifted up: with firstRow 10 and offsets 1, 2 and 5 marked, rows 11 to 12 go first, and
		// the third run then starts at 10 + 5 - 2 = 13, which was row 15.
		while (index < duplicates.Length)
		{
			if (!duplicates[index])
			{
				index++;
				continue;
			}
			int count = 1;
			int start = index;
			index++;
			while (index < duplicates.Length && duplicates[index])
			{
				count++;
				index++;
			}
			int first = firstRow + start - removed;
			int last = first + count - 1;
			// Only the compared columns are removed, and cells below move up to fill the gap.
			RemoveCells(first, firstColumn, last, lastColumn, Anchor4.ShiftUp);
			removed += count;
		}
	}

	public void ApplyStringCells()
	{
		for (int i = 0; i < GetCellStore().Count; i++)
		{
			Track cells = GetCellStore().GetRowAt(i);
			for (int j = 0; j < cells.Count(); j++)
			{
				Cell3 cell = cells.GetItem(j);
				// Only FormulaText cells with non-empty display text are rewritten, with that text
				// and the flag true.
				if (cell.ValueKind() != CellKind6.FormulaText)
				{
					continue;
				}
				string text = cell.GetDisplayText();
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				cell.SetTextWithFlag(text, true);
			}
		}
	}

	private void ApplyNeighborSlots(SheetShape format, int row, int column)
	{
		// An edge counts as unset when ExistingTextFrame returns null or its line style is 0. It
		// then takes the facing edge's style and colour from the neighbour, if that neighbour has
		// a frame and a non-zero style there.
		if (format.ExistingTextFrame() == null || format.TextBody()[BorderEdge.Top].GetLineStyle() == 0)
		{
			// The cells above and below are consulted only when HasRow returns false for their
			// row. Left and right neighbours have no such condition.
			if (!HasRow(row - 1))
			{
				Cell3 above = GetCellAt(row - 1, column);
				if (above != null)
				{
					SheetShape aboveFormat = above.NewNode();
					if (aboveFormat.ExistingTextFrame() != null && aboveFormat.TextBody()[BorderEdge.Bottom].GetLineStyle() != 0)
					{
						format.TextBody()[BorderEdge.Top].SetLineStyle(aboveFormat.TextBody()[BorderEdge.Bottom].GetLineStyle());
						format.TextBody()[BorderEdge.Top].lineColor.CopyFrom(aboveFormat.TextBody()[BorderEdge.Bottom].lineColor);
					}
				}
			}
		}
		if (format.ExistingTextFrame() == null || format.TextBody()[BorderEdge.Bottom].GetLineStyle() == 0)
		{
			if (!HasRow(row + 1))
			{
				Cell3 below = GetCellAt(row + 1, column);
				if (below != null)
				{
					SheetShape belowFormat = below.NewNode();
					if (belowFormat.ExistingTextFrame() != null && belowFormat.TextBody()[BorderEdge.Top].GetLineStyle() != 0)
					{
						format.TextBody()[BorderEdge.Bottom].SetLineStyle(belowFormat.TextBody()[BorderEdge.Top].GetLineStyle());
						format.TextBody()[BorderEdge.Bottom].lineColor.CopyFrom(belowFormat.TextBody()[BorderEdge.Top].lineColor);
					}
				}
			}
		}
		if (format.ExistingTextFrame() == null || format.TextBody()[BorderEdge.Left].GetLineStyle() == 0)
		{
			Cell3 leftCell = GetCellAt(row, column - 1);
			if (leftCell != null)
			{
				SheetShape leftFormat = leftCell.NewNode();
				if (leftFormat.ExistingTextFrame() != null && leftFormat.TextBody()[BorderEdge.Right].GetLineStyle() != 0)
				{
					format.TextBody()[BorderEdge.Left].SetLineStyle(leftFormat.TextBody()[BorderEdge.Right].GetLineStyle());
					format.TextBody()[BorderEdge.Left].lineColor.CopyFrom(leftFormat.TextBody()[BorderEdge.Right].lineColor);
				}
			}
		}
		if (format.ExistingTextFrame() == null || format.TextBody()[BorderEdge.Right].GetLineStyle() == 0)
		{
			Cell3 rightCell = GetCellAt(row, column + 1);
			if (rightCell != null)
			{
				SheetShape rightFormat = rightCell.NewNode();
				if (rightFormat.ExistingTextFrame() != null && rightFormat.TextBody()[BorderEdge.Left].GetLineStyle() != 0)
				{
					format.TextBody()[BorderEdge.Right].SetLineStyle(rightFormat.TextBody()[BorderEdge.Left].GetLineStyle());
					format.TextBody()[BorderEdge.Right].lineColor.CopyFrom(rightFormat.TextBody()[BorderEdge.Left].lineColor);
				}
			}
		}
	}

	public SheetShape CreateSlotNode(int row, int column)
	{
		// A result of -1 from FindSlot falls back to index 15 before the format is attached.
		int index = ResolveRowCount(row, column);
		if (index == -1)
		{
			index = 15;
		}
		SheetShape format = new SheetShape(Workbook);
		format.Attach(Workbook, index);
		// Neighbour borders are applied after Attach, so they override the unset edges of the
		// attached format.
		ApplyNeighborSlots(format, row, column);
		return format;
	}

	internal int ResolveRowCount(int row, int column)
	{
		// The cell is fetched with the flags true, false, false and passed, with its coordinates,
		// to FindSlot.
		Cell3 cell = cellBlocks.GetCell(row, column, true, false, false);
		return FindSlot(cell, row, column);
	}
}
