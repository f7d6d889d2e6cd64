/*
 * Applies border formats to the cells of a pivot-style grid. Each cell is written by calling
 * RecordCopier.CopyWithIndex with a CellFormat7, a RecordFlags value and a format index. The flags
 * come from SetBorderFlags or SetAlignmentFlags, or are set directly. DrawCellBorders does two
 * passes: it walks the column fields to border blocks of rows, then it revisits marked rows to
 * draw start, span, end and total formats. FindSegmentEnd and HasNextSegment turn field positions
 * into grid columns. The other Draw methods each cover one rectangular band with a single format.
 * All of them share context, mode, rowLabels, cellTables, columnCount (the row bound) and
 * columnCount2 (the column bound).
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordWriter
{
	private void DrawCellBorders(CellFormat7 startFormat, CellFormat7 spanFormat, CellFormat7 endFormat,
		CellFormat7 startFormat2, CellFormat7 spanFormat2, CellFormat7 endFormat2,
		CellFormat7 startFormat3, CellFormat7 spanFormat3, CellFormat7 endFormat3,
		CellFormat7 totalStartFormat, CellFormat7 totalEndFormat)
	{
		if (!context.Visible())
		{
			return;
		}

		// Stops unless there are at least two column fields, since the field loop below runs to
		// anyp() - 1.
		if (context.Columns().anyp() <= 1)
		{
			return;
		}

		int firstRow = context.AnchorRight - context.BaseIndex;
		int lastRow = columnCount - 1;

		// Trims the bottom of the row range, by one row outside Horizontal mode or by
		// Values().anyp() rows in it. For example, with columnCount 12 and 2 values in Horizontal
		// mode, lastRow becomes 9.
		if (context.IsOptionOneSet())
		{
			if (mode != MellaRio.AxisTypes.Horizontal)
			{
				lastRow--;
			}
			else if (context.Columns().anyp() > 1)
			{
				lastRow -= context.Values().anyp();
			}
		}

		// column advances once per field that gets drawn, and once per Option32 field that is not
		// frozen, so it tracks the grid column of the current field.
		int column = 0;
		int startRow = firstRow;

		for (int field = 0; field < context.Columns().anyp() - 1; field++)
		{
			PivotField2 pivotField = context.Columns().anyq(field);

			// Option32 fields get no block borders here; they are handled by the marked-row pass
			// below.
			if (pivotField.IsOption32Set())
			{
				startRow++;
				if (!pivotField.GetIsFrozen())
				{
					column++;
				}
				continue;
			}

			CellFormat7 format = null;
			int formatIndex = 0;
			object[] values = PickMergedOperands(field, new CellFormat7[] { startFormat, startFormat2, startFormat3 });
			if (values != null)
			{
				format = (CellFormat7)values[0];
				formatIndex = (int)values[1];
			}

			if (format == null)
			{
				continue;
			}

			int nextStart = -1;
			bool skipNext = false;
			int blockStart = startRow;
			int blockEnd = lastRow;

			// Splits the rows into blocks at marker rows whose level is at most field + 1. For
			// field 0 with rows 3..8 and a level-1 marker at row 5, row 4 sees the marker ahead
			// and becomes blockEnd, row 5 is skipped, and the next block starts at row 6.
			for (int row = startRow; row <= lastRow; row++)
			{
				if (skipNext)
				{
					skipNext = false;
					continue;
				}

				// Opens the next block once the row after a marker is reached.
				if (nextStart != -1)
				{
					blockStart = nextStart;
					blockEnd = lastRow;
					nextStart = -1;
				}

				string label = (string)rowLabels[row - firstRow];
				if (label != null)
				{
					if (label.StartsWith(RecordTableEnumerator.b("", 19)))
					{
						int level = int.Parse(label.Substring(RecordTableEnumerator.b("", 19).Length));
						if (level <= field + 1)
						{
							nextStart = row + 1;
							continue;
						}
					}
					else if (label.StartsWith(RecordTableEnumerator.b("", 19)))
					{
						nextStart = row + 1;
						continue;
					}
				}

				// Looks one row ahead so the last row before a marker is passed to SetBorderFlags
				// as the block end.
				if (row < lastRow)
				{
					string nextLabel = (string)rowLabels[row + 1 - firstRow];
					if (nextLabel != null)
					{
						if (nextLabel.StartsWith(RecordTableEnumerator.b("", 19)))
						{
							int nextLevel = int.Parse(nextLabel.Substring(RecordTableEnumerator.b("", 19).Length));
							if (nextLevel <= field + 1)
							{
								skipNext = true;
								nextStart = row + 2;
								blockEnd = row;
							}
						}
						else if (nextLabel.StartsWith(RecordTableEnumerator.b("", 19)))
						{
							skipNext = true;
							nextStart = row + 2;
							blockEnd = row;
						}
					}
				}

				RecordFlags flags = new RecordFlags();
				SetBorderFlags(flags, row, blockStart, blockEnd);
				flags.Option3 = true;
				flags.Option4 = true;
				RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, formatIndex, cellTables[row, column]);
			}

			column++;
		}

		// Second pass: a marker label carries '+'-separated field numbers, and each number is
		// 1-based, hence the repeated indexes[id] - 1.
		for (int row = firstRow; row <= lastRow; row++)
		{
			string label = (string)rowLabels[row - firstRow];
			if (label == null)
			{
				continue;
			}

			if (!label.StartsWith(RecordTableEnumerator.b("", 19)))
			{
				continue;
			}

			string indexText = label.Substring(RecordTableEnumerator.b("", 19).Length);
			int[] indexes = ParseIntegers(indexText.Split(new char[] { '+' }));

			for (int id = 0; id < indexes.Length; id++)
			{
				// Converts the field number into the grid column where that field's cells start.
				int segmentEnd = FindSegmentEnd(indexes[id] - 1);

				// A number equal to the field count marks the grand total, drawn at its start
				// column and at the last column with format index 27.
				if (indexes[id] == context.Columns().anyp())
				{
					if (totalStartFormat != null)
					{
						RecordFlags totalFlags = new RecordFlags();
						totalFlags.Option1 = true;
						totalFlags.Option2 = true;
						totalFlags.Option3 = true;
						totalFlags.Option4 = true;
						RecordCopier.CopyWithIndex(context.Grid[row, segmentEnd], totalStartFormat, totalFlags, 27, cellTables[row, segmentEnd]);
					}

					if (totalEndFormat != null)
					{
						RecordFlags totalEndFlags = new RecordFlags();
						totalEndFlags.Option1 = true;
						totalEndFlags.Option2 = true;
						totalEndFlags.Option3 = true;
						totalEndFlags.Option4 = true;
						RecordCopier.CopyWithIndex(context.Grid[row, columnCount2 - 1], totalEndFormat, totalEndFlags, 27, cellTables[row, columnCount2 - 1]);
					}

					continue;
				}

				PivotField2 pivotField = context.Columns().anyq(indexes[id] - 1);
				// Only Option32 fields are drawn from marker rows.
				if (!pivotField.IsOption32Set())
				{
					continue;
				}

				CellFormat7 format = null;
				int formatIndex = 0;
				object[] values;

				// Every number except the last in the list gets only the start format at its own
				// column.
				if (id != indexes.Length - 1)
				{
					values = PickMergedOperands(indexes[id] - 1, new CellFormat7[] { startFormat, startFormat2, startFormat3 });
					if (values != null)
					{
						format = (CellFormat7)values[0];
						formatIndex = (int)values[1];
					}

					if (format != null)
					{
						RecordFlags startFlags = new RecordFlags();
						startFlags.Option1 = true;
						startFlags.Option2 = true;
						startFlags.Option3 = true;
						startFlags.Option4 = true;
						RecordCopier.CopyWithIndex(context.Grid[row, segmentEnd], format, startFlags, formatIndex, cellTables[row, segmentEnd]);
					}

					continue;
				}

				values = PickMergedOperands(indexes[id] - 1, new CellFormat7[] { spanFormat, spanFormat2, spanFormat3 });
				if (values != null)
				{
					format = (CellFormat7)values[0];
					formatIndex = (int)values[1];
				}

				// The span runs to the last column, or it stops at AnchorBottom - 1 - BaseColumn
				// when HasNextSegment returns true.
				if (format != null)
				{
					int spanEnd = columnCount2 - 1;
					if (HasNextSegment(indexes[id] - 1))
					{
						spanEnd = context.AnchorBottom - 1 - context.BaseColumn;
					}

					for (int spanColumn = segmentEnd; spanColumn <= spanEnd; spanColumn++)
					{
						RecordFlags spanFlags = new RecordFlags();
						SetAlignmentFlags(spanFlags, spanColumn, segmentEnd, spanEnd);
						spanFlags.Option1 = true;
						spanFlags.Option2 = true;
						RecordCopier.CopyWithIndex(context.Grid[row, spanColumn], format, spanFlags, formatIndex, cellTables[row, spanColumn]);
					}

					format = null;
				}

				// The start and end formats are written after the span, so at segmentEnd and at
				// the last column these calls come last.
				values = PickMergedOperands(indexes[id] - 1, new CellFormat7[] { startFormat, startFormat2, startFormat3 });
				if (values != null)
				{
					format = (CellFormat7)values[0];
					formatIndex = (int)values[1];
				}

				if (format != null)
				{
					RecordFlags segmentFlags = new RecordFlags();
					segmentFlags.Option1 = true;
					segmentFlags.Option2 = true;
					segmentFlags.Option3 = true;
					segmentFlags.Option4 = true;
					RecordCopier.CopyWithIndex(context.Grid[row, segmentEnd], format, segmentFlags, formatIndex, cellTables[row, segmentEnd]);
				}

				format = null;
				values = PickMergedOperands(indexes[id] - 1, new CellFormat7[] { endFormat, endFormat2, endFormat3 });
				if (values != null)
				{
					format = (CellFormat7)values[0];
					formatIndex = (int)values[1];
				}

				if (format != null)
				{
					RecordFlags endFlags = new RecordFlags();
					endFlags.Option1 = true;
					endFlags.Option2 = true;
					endFlags.Option3 = true;
					endFlags.Option4 = true;
					RecordCopier.CopyWithIndex(context.Grid[row, columnCount2 - 1], format, endFlags, formatIndex, cellTables[row, columnCount2 - 1]);
				}
			}
		}
	}

	/// <summary>
	/// Borders the block of value columns across every data row, with format index 28.
	/// </summary>
	private void DrawColumnBorders(CellFormat7 format)
	{
		if (!context.IsOptionTwoSet())
		{
			return;
		}

		if (context.Rows().anyp() == 1 && context.Rows().anyq(0).IsPlaceholder())
		{
			return;
		}

		// Row 0 is left out unless there are no row fields.
		int firstRow = 1;
		if (context.Rows().anyp() == 0)
		{
			firstRow = 0;
		}

		int lastRow = columnCount - 1;
		int lastColumn = columnCount2 - 1;
		int firstColumn = lastColumn;

		// In Vertical mode with more than one row field, the band widens to one column per value.
		// For example, with columnCount2 10 and 3 values it covers columns 7..9.
		if (mode == MellaRio.AxisTypes.Vertical && context.Rows().anyp() > 1)
		{
			firstColumn = firstColumn - context.Values().anyp() + 1;
		}

		for (int row = firstRow; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				RecordFlags flags = new RecordFlags();
				SetBorderFlags(flags, row, firstRow, lastRow);
				SetAlignmentFlags(flags, column, firstColumn, lastColumn);
				RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, 28, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Same column band as DrawColumnBorders, but only for its first row, with Option1 and Option2
	/// set on each cell.
	/// </summary>
	private void DrawRowBorders(CellFormat7 format)
	{
		if (!context.IsOptionTwoSet())
		{
			return;
		}

		if (context.Rows().anyp() == 1 && context.Rows().anyq(0).IsPlaceholder())
		{
			return;
		}

		int row = 1;
		if (context.Rows().anyp() == 0)
		{
			row = 0;
		}

		int lastColumn = columnCount2 - 1;
		int firstColumn = lastColumn;

		if (mode == MellaRio.AxisTypes.Vertical && context.Rows().anyp() > 1)
		{
			firstColumn = firstColumn - context.Values().anyp() + 1;
		}

		for (int column = firstColumn; column <= lastColumn; column++)
		{
			RecordFlags flags = new RecordFlags();
			SetAlignmentFlags(flags, column, firstColumn, lastColumn);
			flags.Option1 = true;
			flags.Option2 = true;
			RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, 28, cellTables[row, column]);
		}
	}

	/// <summary>
	/// Borders column 0 over the bottom row, or over the bottom Values().anyp() rows in Horizontal
	/// mode with more than one row field, using format index 29.
	/// </summary>
	private void DrawVerticalBorders(CellFormat7 format)
	{
		if (!context.IsOptionOneSet())
		{
			return;
		}

		if (context.Columns().anyp() == 1 && context.Columns().anyq(0).IsPlaceholder())
		{
			return;
		}

		if (context.Columns().anyp() == 0 && context.Values().anyp() > 1)
		{
			return;
		}

		int lastRow = columnCount - 1;
		int firstRow = lastRow;

		if (mode == MellaRio.AxisTypes.Horizontal && context.Rows().anyp() > 1)
		{
			firstRow = firstRow - context.Values().anyp() + 1;
		}

		for (int row = firstRow; row <= lastRow; row++)
		{
			RecordFlags flags = new RecordFlags();
			SetBorderFlags(flags, row, firstRow, lastRow);
			flags.Option3 = true;
			flags.Option4 = true;
			RecordCopier.CopyWithIndex(context.Grid[row, 0], format, flags, 29, cellTables[row, 0]);
		}
	}

	/// <summary>
	/// Same row band as DrawVerticalBorders, but across every column from 0 to columnCount2 - 1.
	/// </summary>
	private void DrawRangeBorders(CellFormat7 format)
	{
		if (!context.IsOptionOneSet())
		{
			return;
		}

		if (context.Columns().anyp() == 1 && context.Columns().anyq(0).IsPlaceholder())
		{
			return;
		}

		if (context.Columns().anyp() == 0 && context.Values().anyp() > 1)
		{
			return;
		}

		int firstColumn = 0;
		int lastColumn = columnCount2 - 1;
		int lastRow = columnCount - 1;
		int firstRow = lastRow;

		if (mode == MellaRio.AxisTypes.Horizontal && context.Rows().anyp() > 1)
		{
			firstRow = firstRow - context.Values().anyp() + 1;
		}

		for (int column = firstColumn; column <= lastColumn; column++)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				RecordFlags flags = new RecordFlags();
				SetAlignmentFlags(flags, column, firstColumn, lastColumn);
				SetBorderFlags(flags, row, firstRow, lastRow);
				RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, 29, cellTables[row, column]);
			}
		}
	}

	/// <summary>
	/// Returns true only when no field from index through anyp() - 2 has Option32 set.
	/// </summary>
	private bool HasNextSegment(int index)
	{
		for (int i = index; i < context.Columns().anyp() - 1; i++)
		{
			PivotField2 pivotField = context.Columns().anyq(i);
			if (pivotField.IsOption32Set())
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Counts the fields before index that are not both Option32 and frozen, with index clamped to
	/// the last field. For example, with index 3 and field 1 both Option32 and frozen, the result
	/// is 2.
	/// </summary>
	private int FindSegmentEnd(int index)
	{
		int count = 0;

		if (index >= context.Columns().anyp())
		{
			index = context.Columns().anyp() - 1;
		}

		for (int i = 0; i < index; i++)
		{
			PivotField2 pivotField = context.Columns().anyq(i);
			if (!pivotField.IsOption32Set() || !pivotField.GetIsFrozen())
			{
				count++;
			}
		}

		return count;
	}
}
