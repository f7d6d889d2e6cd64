/*
 * Lays out a table of captions and data cells on a sheet and applies formats to cell positions
 * tracked by cursors. WriteSheetRecords places caption text in cells from the allocator,
 * positioned from the context's base row and column and its two anchor values. It then hands data
 * output to WriteSheetData, BuildCellText, WriteCellRow and BuildCellList. WriteAllRows passes
 * each context item to WriteRow, which restyles its collected cells according to the cursor state.
 * Both writers return at once when IsCompact is set.
 */
using System.Collections;

internal partial class SheetRecordWriter
{
	#region Methods

	/// <summary>
	/// Walks backward from the column before start and counts consecutive columns that have option
	/// 32 set and are frozen, stopping at the first that fails either test. For example, with start
	/// 3, columns 2 and 1 qualifying and column 0 not, the result is 2. With no columns, start
	/// becomes -1 and the result is 0.
	/// </summary>
	private int CountEmptyCells(int start)
	{
		int count = 0;
		if (start >= context.Columns().GetCount())
		{
			// Clamps start to the last column, so a count of 5 with start 9 begins checking at
			// index 3.
			start = context.Columns().GetCount() - 1;
		}
		int index = start - 1;
		while (index >= 0)
		{
			PivotField2 field = context.Columns().GetItem(index);
			if (!field.IsOption32Set())
			{
				break;
			}
			if (!field.GetIsFrozen())
			{
				break;
			}
			count++;
			index--;
		}
		return count;
	}

	/// <summary>
	/// Positions 0, 1 and 2 take formats[0..2] with codes 25, 26 and 27. Later positions alternate,
	/// so 5 gives formats[1] with 26 and 4 gives formats[2] with 27. A negative odd position has
	/// remainder -1 in C# and falls to formats[2] with 27.
	/// </summary>
	private object[] PickMergedOperands(int position, CellFormat7[] formats)
	{
		CellFormat7 format = null;
		int code = 0;
		if (position == 0)
		{
			format = formats[0];
			code = 25;
		}
		else if (position == 1)
		{
			format = formats[1];
			code = 26;
		}
		else if (position == 2)
		{
			format = formats[2];
			code = 27;
		}
		else if (position % 2 == 1)
		{
			format = formats[1];
			code = 26;
		}
		else
		{
			format = formats[2];
			code = 27;
		}
		return new object[2]
		{
			format,
			code
		};
	}

	/// <summary>
	/// Returns null, not an empty array, for null or empty input. int.Parse throws on a null,
	/// non-numeric or out-of-range element.
	/// </summary>
	private int[] ParseIntegers(string[] values)
	{
		if (values == null)
		{
			return null;
		}
		if (values.Length == 0)
		{
			return null;
		}
		int[] result = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = int.Parse(values[i]);
		}
		return result;
	}

	/// <summary>
	/// Clears four flags, then marks where index sits in first..last. A single item gets Option1
	/// and Option2, the first of several gets Option1 and Option6, and the last gets Option2 and
	/// Option5. Any other index, including one outside the range, gets Option5 and Option6.
	/// </summary>
	private void SetBorderFlags(RecordFlags flags, int index, int first, int last)
	{
		flags.Option1 = false;
		flags.Option2 = false;
		flags.Option5 = false;
		flags.Option6 = false;
		if (index == first)
		{
			flags.Option1 = true;
			if (index == last)
			{
				flags.Option2 = true;
			}
			else
			{
				flags.Option6 = true;
			}
		}
		else if (index == last)
		{
			flags.Option2 = true;
			flags.Option5 = true;
		}
		else
		{
			flags.Option6 = true;
			flags.Option5 = true;
		}
	}

	/// <summary>
	/// Uses the same first, last and middle mapping as SetBorderFlags on the other four flags: 3
	/// with 4, 3 with 8, 4 with 7, and 7 with 8.
	/// </summary>
	private void SetAlignmentFlags(RecordFlags flags, int index, int first, int last)
	{
		flags.Option3 = false;
		flags.Option4 = false;
		flags.Option7 = false;
		flags.Option8 = false;
		if (index == first)
		{
			flags.Option3 = true;
			if (index == last)
			{
				flags.Option4 = true;
			}
			else
			{
				flags.Option8 = true;
			}
		}
		else if (index == last)
		{
			flags.Option4 = true;
			flags.Option7 = true;
		}
		else
		{
			flags.Option7 = true;
			flags.Option8 = true;
		}
	}

	private void WriteSheetRecords()
	{
		int key = 8;
		if (IsCompact)
		{
			return;
		}
		int row = context.BaseIndex;
		int column = context.BaseColumn;
		int dataColumn = context.AnchorBottom;
		int dataRow = context.AnchorRight;
		if (IsMerged)
		{
			if (context.Values().GetCount() == 1)
			{
				if (context.Rows().GetCount() == 0)
				{
					allocator.GetCellFlagged(row, dataColumn, false).ParseAndSetText(context.Values().GetItem(0).GetText());
				}
				else
				{
					allocator.GetCellFlagged(row, column, false).ParseAndSetText(context.Values().GetItem(0).GetText());
				}
			}
			// With no row fields, the fixed caption goes on row or on row + 1, depending on
			// whether a current anchor exists.
			if (context.Rows().GetCount() == 0)
			{
				if (IsVisible && context.Values().GetCount() != 0)
				{
					if (context.CurrentAnchor() != null)
					{
						allocator.GetCellFlagged(row, dataColumn, false).ParseAndSetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					}
					else
					{
						allocator.GetCellFlagged(row + 1, dataColumn, false).ParseAndSetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					}
				}
			}
			else if (context.AllowEdit)
			{
				if (context.Rows().GetCount() != 1 || context.Values().GetCount() <= 1)
				{
					allocator.GetCellFlagged(row, dataColumn, false).ParseAndSetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				else
				{
					allocator.GetCellFlagged(row, dataColumn, false).ParseAndSetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
				if (IsVisible)
				{
					WriteSheetData(row + 1, dataColumn);
				}
			}
			else if (IsVisible)
			{
				WriteSheetData(row, dataColumn);
			}
		}
		else if (IsVisible)
		{
			WriteSheetData(row, dataColumn);
		}

		// With no column fields, writes one caption and the value entries, then returns, so no
		// column captions or binding rows are written.
		if (context.Columns().GetCount() == 0)
		{
			if (IsVisible && context.Values().GetCount() != 0)
			{
				allocator.GetCellFlagged(dataRow, column, false).ParseAndSetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				if (hasHeaderRow)
				{
					BuildCellList(dataRow, dataColumn, null, entries);
				}
				else
				{
					WriteCellRow(dataRow, dataColumn, null, entries);
				}
			}
			return;
		}

		bool frozen = false;
		int captionRow = 0;
		string caption = string.Empty;
		// Column captions move down one row when there is no current anchor and the context is
		// locked.
		if (context.CurrentAnchor() == null && context.IsLocked2())
		{
			captionRow = row + 1;
		}
		else
		{
			captionRow = row;
		}
		for (int i = 0; i < context.Columns().GetCount(); i++)
		{
			// Once a frozen column has been met, every later column is skipped. Column 0 always
			// uses the fixed caption text instead of its display name.
			if (frozen && i > 0)
			{
				continue;
			}
			frozen = context.Columns().GetItem(i).GetIsFrozen();
			if (i > 0)
			{
				caption = context.Columns().GetItem(i).GetDisplayName();
			}
			else
			{
				caption = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			if (context.Rows().GetCount() == 0)
			{
				allocator.GetCellFlagged(captionRow, column + i, false).ParseAndSetText(caption);
			}
			else if (context.Enabled)
			{
				if (context.Rows().GetCount() == 1 && context.Rows().GetItem(0).index == -2 && context.AllowCopy)
				{
					allocator.GetCellFlagged(row, column + i, false).ParseAndSetText(caption);
				}
				else
				{
					// Puts the caption below the row-field header rows, so row 4 with 3 rows gives
					// row 7.
					allocator.GetCellFlagged(row + 1 + context.Rows().GetCount() - 1, column + i, false).ParseAndSetText(caption);
				}
			}
		}

		if (IsVisible)
		{
			BuildCellText(dataRow, column);
		}

		// In this state each binding is only checked and activated, and the method returns without
		// writing any binding rows.
		if (isDirty & isRowOpen)
		{
			for (int i = 0; i < bindings.Count; i++)
			{
				BiffRecord2 binding = (BiffRecord2)bindings[i];
				if (binding.Kind == NumberFormatKind.Hidden || binding.IsCollapsed() || binding.IsLocked())
				{
					continue;
				}
				IsRangeEmpty(binding, context.Columns());
				binding.IsActive();
			}
			for (int i = 0; i < bindings.Count; i++)
			{
				BiffRecord2 binding = (BiffRecord2)bindings[i];
				if (!binding.IsLocked())
				{
					binding.IsActive();
				}
			}
			return;
		}

		// The row is dataRow + i, so a hidden binding leaves an empty row instead of shifting
		// later bindings up.
		for (int i = 0; i < bindings.Count; i++)
		{
			BiffRecord2 binding = (BiffRecord2)bindings[i];
			if (binding.Kind != NumberFormatKind.Hidden)
			{
				WriteCellRow(dataRow + i, dataColumn, binding, binding.Entries);
			}
		}
	}

	private void WriteAllRows()
	{
		if (IsCompact)
		{
			return;
		}
		for (int i = 0; i < context.Items.Count; i++)
		{
			SheetCursor cursor = context.Items[i];
			WriteRow(cursor);
		}
	}

	private void WriteRow(SheetCursor cursor)
	{
		// The source format is taken once and shared by every position of this cursor.
		CellFormat7 source = cursor.Next();
		int state = cursor.State;
		ArrayList positions = CollectIndexes(cursor.flags);
		for (int i = 0; i < positions.Count; i++)
		{
			Cell cell = context.Book.Parent.GetCells().GetCellFlagged(((int[])positions[i])[0], ((int[])positions[i])[1], false);
			// State 1 keeps the cell's current format and overlays the source styles. State 0
			// resets the cell to a new format. Any other state leaves the cell unchanged.
			if (state == 1)
			{
				CellFormat7 format = new CellFormat7(context.Book.Parent.GetWorkbook());
				format.CopyFrom(cell.CloneRange());
				if (source != null)
				{
					RecordCopier.CopyStyles(format, source);
				}
				cell.CompareKey(format);
			}
			else if (state == 0)
			{
				cell.CompareKey(new CellFormat7(context.Book.Parent.GetWorkbook()));
			}
		}
	}

	#endregion
}
