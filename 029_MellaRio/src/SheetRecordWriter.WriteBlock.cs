/*
 * Copies three supplied cell formats onto the label area of a sheet grid, choosing one format per
 * nesting level and writing it into each target cell with RecordCopier.CopyWithIndex and border or
 * alignment flags. WriteBlock formats the column-label area, first as vertical runs under labelled
 * columns and then as horizontal spans along each row. WriteSpan does the same for the row-label
 * area, walking the column fields and then handling labels that start with "+2+". Both methods
 * read the shared context, the columnLabels and rowLabels arrays, cellTables and the column
 * counts, and neither changes them.
 */
#pragma warning disable 1591

#region Imports


#endregion

internal partial class SheetRecordWriter
{
	#region Methods

	private void WriteBlock(CellFormat7 first, CellFormat7 second, CellFormat7 third)
	{
		// Nothing is written unless context.Locked2() is true and at least one row field exists.
		if (!context.Locked2())
			return;
		if (context.Rows().Count() <= 0)
			return;

		// labelStart turns a grid column into an index into columnLabels, which is read as
		// columnLabels[col - labelStart].
		int labelStart = context.AnchorBottom - context.BaseColumn;
		CellFormat7 format = null;
		int formatIndex = 0;
		for (int col = labelStart; col < columnCount2; col++)
		{
			formatIndex = 0;
			string label = (string)columnLabels[col - labelStart];
			if (label == null || !label.StartsWith(""))
				continue;
			// The parsed level is used both to pick the format and as the first row of the
			// vertical run for this column.
			int level = int.Parse(label.Substring("".Length));
			object[] resolved = ResolveSegment(level, new CellFormat7[] { first, second, third });
			if (resolved != null)
			{
				format = (CellFormat7)resolved[0];
				formatIndex = (int)resolved[1];
			}
			if (format == null)
				continue;
			int rowFirst = level;
			int rowLast = context.AnchorRight - 1 - context.BaseIndex;
			for (int row = rowFirst; row <= rowLast; row++)
			{
				RecordFlags flags = new RecordFlags();
				// Border flags are set from this row's place in the run rowFirst..rowLast, so the
				// run is bounded by those two rows.
				SetBorderFlags(flags, row, rowFirst, rowLast);
				flags.Option3 = true;
				flags.Option4 = true;
				RecordCopier.CopyWithIndex(context.Grid[row, col], format, flags, formatIndex, cellTables[row, col]);
			}
		}

		// Second pass: each row from 1 down to the same last row gets horizontal spans across the
		// labelled columns.
		int firstRow = 1;
		int lastRow = context.AnchorRight - 1 - context.BaseIndex;
		format = null;
		formatIndex = 0;
		int lastCol = columnCount2 - 1;
		// With IsOptionTwoSet, trailing columns are left out: one column unless mode is Row, and
		// in Row mode, when there is more than one row field, as many columns as Values().Count().
		if (context.IsOptionTwoSet())
		{
			if (mode != MellaRio.AxisTypes.Row)
				lastCol--;
			else if (context.Rows().Count() > 1)
				lastCol -= context.Values().Count();
		}

		for (int row = firstRow; row <= lastRow; row++)
		{
			object[] resolved = ResolveSegment(row, new CellFormat7[] { first, second, third });
			if (resolved != null)
			{
				format = (CellFormat7)resolved[0];
				formatIndex = (int)resolved[1];
			}
			if (format == null)
				continue;

			// A column whose label level is at or below the current row ends a span and is not
			// written, and nextStart marks where the next span begins. Example: labelStart 2,
			// lastCol 6, and column 4 qualifies. At column 3 the look-ahead sets spanEnd to 3,
			// skipNext and nextStart to 5, so columns 2–3 form one span, column 4 is skipped and
			// columns 5–6 form another.
			int nextStart = -1;
			int spanStart = labelStart;
			int spanEnd = lastCol;
			bool skipNext = false;
			for (int col = labelStart; col <= lastCol; col++)
			{
				if (skipNext)
				{
					skipNext = false;
					continue;
				}
				if (nextStart != -1)
				{
					spanStart = nextStart;
					spanEnd = lastCol;
					nextStart = -1;
				}
				string label = (string)columnLabels[col - labelStart];
				if (label != null && label.StartsWith("") && int.Parse(label.Substring("".Length)) <= row)
				{
					nextStart = col + 1;
					continue;
				}
				if (col < lastCol)
				{
					string nextLabel = (string)columnLabels[col + 1 - labelStart];
					if (nextLabel != null && nextLabel.StartsWith("") && int.Parse(nextLabel.Substring("".Length)) <= row)
					{
						skipNext = true;
						nextStart = col + 2;
						spanEnd = col;
					}
				}
				RecordFlags flags = new RecordFlags();
				SetAlignmentFlags(flags, col, spanStart, spanEnd);
				flags.Option1 = true;
				flags.Option2 = true;
				RecordCopier.CopyWithIndex(context.Grid[row, col], format, flags, formatIndex, cellTables[row, col]);
			}
		}
	}

	/// <summary>
	/// Maps a level to a format and its index: 1 gives the first format with 22, 2 gives the second
	/// with 23, 3 gives the third with 24. Above 3, odd levels reuse the third format and even
	/// levels the second, so 5 gives 24 and 4 gives 23. Zero or negative levels leave the format
	/// null.
	/// </summary>
	private object[] ResolveSegment(int level, CellFormat7[] formats)
	{
		CellFormat7 format = null;
		int formatIndex = 0;
		if (level == 1)
		{
			format = formats[0];
			formatIndex = 22;
		}
		else if (level == 2)
		{
			format = formats[1];
			formatIndex = 23;
		}
		else if (level == 3)
		{
			format = formats[2];
			formatIndex = 24;
		}
		else if (level > 0)
		{
			if (level % 2 != 0)
			{
				format = formats[2];
				formatIndex = 24;
			}
			else
			{
				format = formats[1];
				formatIndex = 23;
			}
		}
		// Slot 0 holds the format and slot 1 its index, and callers unpack them by position.
		object[] result = new object[2];
		result[0] = format;
		result[1] = formatIndex;
		return result;
	}

	private void WriteSpan(CellFormat7 first, CellFormat7 second, CellFormat7 third)
	{
		// Nothing is written unless the context is visible and there are at least two column
		// fields.
		if (!context.Visible())
			return;
		if (context.Columns().Count() <= 1)
			return;

		int labelStart = context.AnchorRight - context.BaseIndex;
		int lastRow = columnCount - 1;
		if (context.IsOptionOneSet())
		{
			if (mode != MellaRio.AxisTypes.Column)
				lastRow--;
			else if (context.Columns().Count() > 1)
				lastRow -= context.Values().Count();
		}

		// col is the grid column for the current field. Fields with IsOption32Set get no format of
		// their own but push rowStart down a row, and they advance col only when they are not
		// frozen.
		int col = 0;
		int rowStart = labelStart;
		for (int field = 0; field < context.Columns().Count() - 1; field++)
		{
			PivotField2 pivotField = context.Columns().GetItem(field);
			if (pivotField.IsOption32Set())
			{
				rowStart++;
				if (!pivotField.GetIsFrozen())
					col++;
				continue;
			}

			CellFormat7 format = null;
			int formatIndex = 0;
			object[] resolved = PickMergedOperands(field, new CellFormat7[] { first, second, third });
			if (resolved != null)
			{
				format = (CellFormat7)resolved[0];
				formatIndex = (int)resolved[1];
			}
			if (format == null)
				continue;

			int nextStart = -1;
			bool skipNext = false;
			int spanStart = rowStart;
			int spanEnd = lastRow;
			for (int row = rowStart; row <= lastRow; row++)
			{
				if (skipNext)
				{
					skipNext = false;
					continue;
				}
				if (nextStart != -1)
				{
					spanStart = nextStart;
					spanEnd = lastRow;
					nextStart = -1;
				}
				// Row spans break like the column spans in WriteBlock, except that a level is
				// compared with field + 1, the 1-based position of the field.
				string label = (string)rowLabels[row - labelStart];
				if (label != null)
				{
					if (label.StartsWith(""))
					{
						if (int.Parse(label.Substring("".Length)) <= field + 1)
						{
							nextStart = row + 1;
							continue;
						}
					}
					else if (label.StartsWith(""))
					{
						nextStart = row + 1;
						continue;
					}
				}
				if (row < lastRow)
				{
					string nextLabel = (string)rowLabels[row + 1 - labelStart];
					if (nextLabel != null)
					{
						if (nextLabel.StartsWith(""))
						{
							if (int.Parse(nextLabel.Substring("".Length)) <= field + 1)
							{
								skipNext = true;
								nextStart = row + 2;
								spanEnd = row;
							}
						}
						else if (nextLabel.StartsWith(""))
						{
							skipNext = true;
							nextStart = row + 2;
							spanEnd = row;
						}
						else if (nextLabel.StartsWith("+2+"))
						{
							// For a "+2+" label the '+'-separated levels are checked, and if any
							// is at or below field + 1 the span ends at this row. The next row is
							// not skipped and starts a new span.
							int[] levels = ParseIntegers(nextLabel.Substring("+2+".Length).Split(new char[] { '+' }));
							if (levels != null)
							{
								for (int k = 0; k < levels.Length; k++)
								{
									if (levels[k] <= field + 1)
									{
										nextStart = row + 1;
										spanEnd = row;
										break;
									}
								}
							}
						}
					}
				}
				RecordFlags flags = new RecordFlags();
				SetBorderFlags(flags, row, spanStart, spanEnd);
				flags.Option3 = true;
				flags.Option4 = true;
				RecordCopier.CopyWithIndex(context.Grid[row, col], format, flags, formatIndex, cellTables[row, col]);
			}
			col++;
		}

		// Second pass over the "+2+" rows only, formatting the fields listed in each label that
		// have IsOption32Set.
		for (int row = labelStart; row <= lastRow; row++)
		{
			string label = (string)rowLabels[row - labelStart];
			if (label == null || !label.StartsWith("+2+"))
				continue;
			int[] levels = ParseIntegers(label.Substring("+2+".Length).Split(new char[] { '+' }));
			if (levels == null)
				continue;
			// A label listing only the last column field is skipped.
			if (levels.Length == 1 && levels[levels.Length - 1] == context.Columns().Count())
				continue;

			for (int k = 0; k < levels.Length; k++)
			{
				// Levels in the label are 1-based, while GetItem takes a 0-based index.
				int fieldIndex = levels[k] - 1;
				PivotField2 pivotField = context.Columns().GetItem(fieldIndex);
				if (!pivotField.IsOption32Set())
					continue;

				CellFormat7 format = null;
				int formatIndex = 0;
				object[] resolved = PickMergedOperands(fieldIndex, new CellFormat7[] { first, second, third });
				if (resolved != null)
				{
					format = (CellFormat7)resolved[0];
					formatIndex = (int)resolved[1];
				}
				if (format == null)
					continue;

				int spanFirst = FindSegmentEnd(fieldIndex);
				// Every level except the last gets a single cell at spanFirst with all four
				// options set.
				if (k != levels.Length - 1)
				{
					RecordFlags flags = new RecordFlags();
					flags.Option1 = true;
					flags.Option2 = true;
					flags.Option3 = true;
					flags.Option4 = true;
					RecordCopier.CopyWithIndex(context.Grid[row, spanFirst], format, flags, formatIndex, cellTables[row, spanFirst]);
					continue;
				}
				if (levels[k] == context.Columns().Count())
					continue;

				// The last level is written across a horizontal span, ending at the last column
				// unless HasNextSegment reports a following segment, in which case it ends before
				// AnchorBottom - BaseColumn.
				int spanLast = columnCount2 - 1;
				if (HasNextSegment(fieldIndex))
					spanLast = context.AnchorBottom - 1 - context.BaseColumn;
				for (int column = spanFirst; column <= spanLast; column++)
				{
					RecordFlags flags = new RecordFlags();
					SetAlignmentFlags(flags, column, spanFirst, spanLast);
					flags.Option1 = true;
					flags.Option2 = true;
					RecordCopier.CopyWithIndex(context.Grid[row, column], format, flags, formatIndex, cellTables[row, column]);
				}
			}
		}
	}

	#endregion
}

#pragma warning restore 1591
