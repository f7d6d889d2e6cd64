// Written from its callers (TableXmlReader reads the table's style info and totals attributes, TableXmlWriter.2
// writes them): the table's show-* style flags and header/totals getters over the fields WorksheetTable.SetIndex holds; and
// from UpdateRange (rows or columns inserted into or removed from the sheet; option = rows, as in the twin
// XlsListObject.UpdateLocation): the table's place moves or grows/shrinks with them. Only the range changes: the
// column list is not grown or cut for columns inserted or removed inside the table.
using System;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetTable
{
	private void InsertRowsOrColumns(XlsWorksheet sheet, int index, int count, bool isRow)
	{
		int first = isRow ? tableLocation.Row : tableLocation.Column;
		int last = isRow ? tableLocation.LastRow : tableLocation.LastColumn;
		if (index > last)
		{
			return;
		}
		if (index <= first)
		{
			first += count;
		}
		last += count;
		MoveTo(sheet, isRow, first, last);
	}

	private void RemoveRowsOrColumns(XlsWorksheet sheet, int index, int count, bool isRow)
	{
		int first = isRow ? tableLocation.Row : tableLocation.Column;
		int last = isRow ? tableLocation.LastRow : tableLocation.LastColumn;
		int end = index + count - 1;
		if (index > last)
		{
			return;
		}
		int before = Math.Max(0, Math.Min(end, first - 1) - index + 1);
		int inside = Math.Max(0, Math.Min(end, last) - Math.Max(index, first) + 1);
		first -= before;
		last -= before + inside;
		if (last < first)
		{
			return;
		}
		MoveTo(sheet, isRow, first, last);
	}

	private void MoveTo(XlsWorksheet sheet, bool isRow, int first, int last)
	{
		if (isRow)
		{
			tableLocation = sheet[first, tableLocation.Column, last, tableLocation.LastColumn];
		}
		else
		{
			tableLocation = sheet[tableLocation.Row, first, tableLocation.LastRow, last];
		}
		cachedStream = null;
	}

	internal bool HasHeaderRow()
	{
		return displayHeaderRow;
	}

	internal int GetTotalsRowCount()
	{
		return totalsRowCount;
	}

	// No field of its own: the "totals row shown" flag is the one TableXmlWriter.2 writes from IsAutoFilterEnabled
	// (guess; see report).
	internal void SetTotalsRowShown(bool value)
	{
		autoFilterEnabled = value;
	}

	internal bool GetShowFirstColumn()
	{
		return displayFirstColumn;
	}

	internal void SetShowFirstColumn(bool value)
	{
		displayFirstColumn = value;
	}

	internal bool GetShowLastColumn()
	{
		return displayLastColumn;
	}

	internal void SetShowLastColumn(bool value)
	{
		displayLastColumn = value;
	}

	internal bool GetShowRowStripes()
	{
		return showRowStripes;
	}

	internal void SetShowRowStripes(bool value)
	{
		showRowStripes = value;
	}

	internal bool GetShowColumnStripes()
	{
		return showColumnStripes;
	}

	internal void SetShowColumnStripes(bool value)
	{
		showColumnStripes = value;
	}
}
