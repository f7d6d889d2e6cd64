/*
 * Keeps a list of column entries, each a column number with a first and last row, and finds them
 * by column or by a cell address parsed through DateConverter. FindOrAddIndex is the shared insert
 * path: every add method except AddEntry goes through it, reusing an entry whose row span covers
 * the new first row or appending a new entry. ShiftColumns moves or drops entries when columns are
 * inserted or removed.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.XLS.FileFormat;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Converter.Office.DrawingML;
using MellaRio.Core.Converter.Spreadsheet.XLS.FileFormat.Enums;
using MellaRio.Core.Converter.Official;
using MellaRio.Core.Converter.Office.OMath;
using MellaRio.Core.Converter.Spreadsheet.XLS;
using MellaRio.Core.Converter.Office.Chart;
using MellaRio.Core.Converter.Office.Common;
using MellaRio.Core.Converter.Spreadsheet.XLS.Record;
using MellaRio.Core.Converter.Office.CtrlProp;
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Office.Security;
using MellaRio.Core.Converter.Office.DrawingML.Diagram;
using System.Runtime.InteropServices;
using MellaRio.Core.Converter.Spreadsheet.NonStandard;
using System.Collections;

internal class ColumnCollection : CollectionBase
{
	internal ColumnCollection()
	{
	}

	public ValueRange this[int index]
	{
		get
		{
			return (ValueRange)InnerList[index];
		}
	}

	/// <summary>
	/// Returns the first entry, in list order, whose column matches and whose row span includes the
	/// address's row, or null if none does.
	/// </summary>
	public ValueRange FindByAddress(string address)
	{
		int column;
		int row;
		DateConverter.ParseCellAddress(address, out column, out row);
		for (int i = 0; i < InnerList.Count; i++)
		{
			ValueRange range = this[i];
			if (range.GetColumn() == column && range.GetFirstRow() <= row && range.GetLastRow() >= row)
			{
				return range;
			}
		}
		return null;
	}

	public int FindOrAddIndex(int column, int firstRow, int lastRow)
	{
		// The count limit is checked before the search, so with 1024 entries even a call that
		// would only update an existing entry throws.
		if (InnerList.Count >= 1024)
		{
			throw new FormulaException3(ErrorCode.TooManyColumns, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
		}
		for (int i = 0; i < InnerList.Count; i++)
		{
			ValueRange range = this[i];
			// A match only needs the new first row to fall inside the old span, and the entry then
			// takes the new bounds. For an entry on column 3 with rows 0 to 100, a call with 3,
			// 50, 200 changes it to rows 50 to 200 and returns its index.
			if (range.GetColumn() == column && range.GetFirstRow() <= firstRow && range.GetLastRow() >= firstRow)
			{
				range.SetFirstRow(firstRow);
				range.SetLastRow(lastRow);
				return i;
			}
		}
		ValueRange added = new ValueRange(column);
		added.SetFirstRow(firstRow);
		added.SetLastRow(lastRow);
		InnerList.Add((object)added);
		return InnerList.Count - 1;
	}

	/// <summary>
	/// Appends without looking for an existing entry or checking the count limit, so the list can
	/// hold duplicates.
	/// </summary>
	internal void AddEntry(int column, int firstRow, int lastRow)
	{
		ValueRange range = new ValueRange(column);
		range.SetFirstRow(firstRow);
		range.SetLastRow(lastRow);
		InnerList.Add((object)range);
	}

	public int FindOrAddColumn(int column)
	{
		return FindOrAddIndex(column, 0, 16383);
	}

	public int FindOrAddAt(int column, int row)
	{
		return FindOrAddIndex(column, 0, 16383);
	}

	public int FindOrAddByName(string address)
	{
		int column = 0;
		int row = 0;
		DateConverter.ParseCellAddress(address, out column, out row);
		return FindOrAddIndex(column, 0, 255);
	}

	/// <summary>
	/// Each entry of the other collection is merged through FindOrAddIndex, so matching and the
	/// count limit apply to it.
	/// </summary>
	internal void AppendAll(ColumnCollection other)
	{
		for (int i = 0; i < other.InnerList.Count; i++)
		{
			ValueRange range = other[i];
			FindOrAddIndex(range.GetColumn(), range.GetFirstRow(), range.GetLastRow());
		}
	}

	public void RemoveEntryAt(int index)
	{
		_ = (ValueRange)InnerList[index];
		RemoveAt(index);
	}

	internal int IndexOfColumn(int column)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			ValueRange range = (ValueRange)InnerList[i];
			if (range.GetColumn() == column)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Entries left of start are not changed. With a negative offset, entries at or beyond start
	/// minus offset move left and the others from start onward are removed: for start 5 and offset
	/// -2, column 7 becomes 5 while columns 5 and 6 are dropped.
	/// </summary>
	internal void ShiftColumns(int start, int offset)
	{
		int column = 0;
		for (int i = 0; i < InnerList.Count; i++)
		{
			ValueRange range = (ValueRange)InnerList[i];
			if (range.GetColumn() < start)
			{
				continue;
			}
			if (offset >= 0)
			{
				range.SetColumn(range.GetColumn() + offset);
			}
			else if (start - offset <= range.GetColumn())
			{
				column = range.GetColumn() + offset;
				if (column < start)
				{
					column = start;
				}
				range.SetColumn(column);
			}
			else
			{
				// Stepping the index back makes the loop examine the entry that slides into this
				// slot.
				InnerList.RemoveAt(i--);
			}
		}
	}
}
