/*
 * Writes header label text into cells taken from allocator, anchored at a given top row and left
 * column. BuildCellText puts each record of bindings on its own row and spreads its items to the
 * right. WriteSheetData either writes the captions of context.Values() across one row, or puts
 * each record of cellObjects in its own column and spreads its items downward. Both read
 * record.Payload from record.Row up to record.Column and compare positions with the shared
 * recordIndex.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio;

internal partial class SheetRecordWriter {

	/// <summary>
	/// Record i of bindings is written on row A_0 + i, so a skipped GrandTotal record leaves its
	/// row blank.
	/// </summary>
	private void BuildCellText(int A_0, int A_1) {
		int num = 3;
		BiffRecord2 record;
		int column;
		CellRecord4 item;
		// Declared outside the record loop, so a run of redirected cells can carry over from one
		// record into the next.
		int mergedColumn = -1;
		int index = 0;

		while (index < bindings.Count)
		{
			record = (BiffRecord2)bindings[index];
			if (record.Kind == NumberFormatKind.GrandTotal)
			{
				index++;
				continue;
			}
			// record.Row serves as the record's first item offset, and record.Column as the
			// exclusive end of its items.
			column = record.Row;
			if (record.IsPrinted())
			{
				if (record.IsActive())
				{
					item = context.Columns().anyq(column).GetItems().oqu(record.Payload[column]);
					// Items at or past recordIndex get the value plus the type name. Earlier items
					// get the value, a fixed text from RecordTableEnumerator.b, and the caption of
					// the value entry at GroupLevel.
					if (record.Row >= recordIndex)
					{
						allocator.GetCellFlagged(A_0 + index, A_1 + column, false).ParseAndSetText(string.Concat(NullToDefault(item.GetValue()), record.TypeName()));
					}
					else
					{
						allocator.GetCellFlagged(A_0 + index, A_1 + column, false).ParseAndSetText(string.Concat(NullToDefault(item.GetValue()), RecordTableEnumerator.b("", num), context.Values().anyq(record.GroupLevel()).GetText()));
					}
				}
				else if (record.IsLocked())
				{
					// Unlike the other branches, this writes at A_1 itself rather than at A_1 +
					// column.
					allocator.GetCellFlagged(A_0 + index, A_1, false).ParseAndSetText(context.GetStoredName());
				}
				else
				{
					while (column < record.Column)
					{
						// At the recordIndex position, the value caption is written instead of the
						// item value.
						if (column == recordIndex)
						{
							allocator.GetCellFlagged(A_0 + index, A_1 + column, false).ParseAndSetText(context.Values().anyq(record.GroupLevel()).GetText());
						}
						else
						{
							item = context.Columns().anyq(column).GetItems().oqu(record.Payload[column]);
							allocator.GetCellFlagged(A_0 + index, A_1 + column, false).SetObject(NullToDefault(item.GetValue()));
						}
						column++;
					}
				}
			}
			else if (record.IsActive())
			{
				item = context.Columns().anyq(column).GetItems().oqu(record.Payload[column]);
				allocator.GetCellFlagged(A_0 + index, A_1 + column, false).ParseAndSetText(string.Concat(NullToDefault(item.GetValue()), record.TypeName()));
			}
			else if (record.IsLocked())
			{
				allocator.GetCellFlagged(A_0 + index, A_1 + column, false).ParseAndSetText(context.GetStoredName());
			}
			else
			{
				while (column < record.Column)
				{
					item = context.Columns().anyq(column).GetItems().oqu(record.Payload[column]);
					// For example, with A_1 = 2 and column 2 flagged, column 3 sets mergedColumn
					// to 2 + 3 - 1 = 4. Later items keep writing to cell 4, each overwriting the
					// last, until a column follows an unflagged one.
					if (column > 0 && context.Columns().anyq(column - 1).IsOption32Set() && context.Columns().anyq(column - 1).GetIsFrozen())
					{
						if (mergedColumn == -1)
						{
							mergedColumn = A_1 + column - 1;
						}
						allocator.GetCellFlagged(A_0 + index, mergedColumn, false).SetObject(NullToDefault(item.GetValue()));
					}
					else
					{
						if (mergedColumn > -1)
						{
							mergedColumn = -1;
						}
						allocator.GetCellFlagged(A_0 + index, A_1 + column, false).SetObject(NullToDefault(item.GetValue()));
					}
					column++;
				}
			}
			index++;
		}
	}

	private void WriteSheetData(int A_0, int A_1) {
		int num = 8;
		string text = RecordTableEnumerator.b("", num);

		// Without IsMerged, the value captions are written one per column in row A_0. With no
		// captions, the fixed text is written alone.
		if (!IsMerged)
		{
			if (context.Values().Count() == 0)
			{
				allocator.GetCellFlagged(A_0, A_1, false).ParseAndSetText(text);
				return;
			}
			int count = context.Values().Count();
			for (int i = 0; i < count; i++)
			{
				allocator.GetCellFlagged(A_0, A_1 + i, false).ParseAndSetText(context.Values().anyq(i).GetText());
			}
			return;
		}

		// Record x owns column A_1 + x, and its items run down rows A_0 + y. Items are read from
		// context.Rows() instead of Columns().
		for (int x = 0; x < cellObjects.Count; x++)
		{
			BiffRecord2 record = (BiffRecord2)cellObjects[x];
			int y = record.Row;
			if (record.IsPrinted())
			{
				if (record.IsActive())
				{
					CellRecord4 item = context.Rows().anyq(y).GetItems().oqu(record.Payload[y]);
					if (record.Row >= recordIndex)
					{
						allocator.GetCellFlagged(A_0 + y, A_1 + x, false).ParseAndSetText(string.Concat(NullToDefault(item.GetValue()), record.TypeName()));
					}
					else
					{
						allocator.GetCellFlagged(A_0 + y, A_1 + x, false).ParseAndSetText(string.Concat(NullToDefault(item.GetValue()), text, context.Values().anyq(record.GroupLevel()).GetText()));
					}
				}
				else if (record.IsLocked())
				{
					// These records write into the top row A_0. When an anchor exists, the fixed
					// text is prefixed to the value caption.
					if (context.CurrentAnchor() != null)
					{
						allocator.GetCellFlagged(A_0, A_1 + x, false).ParseAndSetText(text + context.Values().anyq(record.GroupLevel()).GetText());
					}
					else
					{
						allocator.GetCellFlagged(A_0, A_1 + x, false).ParseAndSetText(context.GetStoredName());
					}
				}
				else
				{
					for (; y < record.Column; y++)
					{
						if (y == recordIndex)
						{
							allocator.GetCellFlagged(A_0 + y, A_1 + x, false).ParseAndSetText(context.Values().anyq(record.GroupLevel()).GetText());
						}
						else
						{
							CellRecord4 item = context.Rows().anyq(y).GetItems().oqu(record.Payload[y]);
							allocator.GetCellFlagged(A_0 + y, A_1 + x, false).SetObject(NullToDefault(item.GetValue()));
						}
					}
				}
			}
			else if (record.IsActive())
			{
				CellRecord4 item = context.Rows().anyq(y).GetItems().oqu(record.Payload[y]);
				allocator.GetCellFlagged(A_0 + y, A_1 + x, false).ParseAndSetText(string.Concat(NullToDefault(item.GetValue()), record.TypeName()));
			}
			else if (record.IsLocked())
			{
				allocator.GetCellFlagged(A_0 + y, A_1 + x, false).ParseAndSetText(context.GetStoredName());
			}
			else
			{
				for (; y < record.Column; y++)
				{
					CellRecord4 item = context.Rows().anyq(y).GetItems().oqu(record.Payload[y]);
					allocator.GetCellFlagged(A_0 + y, A_1 + x, false).SetObject(NullToDefault(item.GetValue()));
				}
			}
		}
	}

	private bool IsRangeEmpty(BiffRecord2 A_0, RecordList2 A_1) {
		// Returns true as soon as any covered item reports IsCalculated. Failing that, Data
		// records return false.
		for (int i = A_0.Row; i < A_0.Column; i++)
		{
			CellRecord4 spr = A_1.anyq(i).GetItems().oqu(A_0.Payload[i]);
			if (spr.IsCalculated())
			{
				return true;
			}
		}
		if (A_0.Kind == NumberFormatKind.Data)
		{
			return false;
		}
		// Otherwise the skip flags are scanned from index Row + Column onward: columnSkipped when
		// A_1 is not Solid, rowSkipped when it is. For example, Row 1 and Column 3 start the scan
		// at 4.
		if (A_1.Kind() != MellaRio.AxisTypes.Solid)
		{
			for (int num = A_0.Row + A_0.Column; num < columnSkipped.Length; num++)
			{
				if (columnSkipped[num])
				{
					return true;
				}
			}
			return false;
		}
		for (int num2 = A_0.Row + A_0.Column; num2 < rowSkipped.Length; num2++)
		{
			if (rowSkipped[num2])
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns null when Values() is null or empty. Otherwise it uses the GroupLevel of the first
	/// printed record, checking A_0 before A_1, and falls back to entry 0.
	/// </summary>
	private PivotField2 FindMatchingCell(BiffRecord2 A_0, BiffRecord2 A_1) {
		if (context.Values() == null)
		{
			return null;
		}
		if (context.Values().Count() == 0)
		{
			return null;
		}
		if (A_0 != null && A_0.IsPrinted())
		{
			return context.Values().anyq(A_0.GroupLevel());
		}
		if (A_1 != null && A_1.IsPrinted())
		{
			return context.Values().anyq(A_1.GroupLevel());
		}
		return context.Values().anyq(0);
	}
}
