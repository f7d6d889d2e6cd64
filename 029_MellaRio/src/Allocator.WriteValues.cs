/*
 * Writes arrays, lists and two-dimensional grids of values into consecutive cells of a sheet,
 * starting at a given zero-based row and column. Every method calls
 * Context().Owner().CheckEditable() before touching any cell, then fetches each target cell
 * through GetCellFlagged and hands it one element through a cell setter. One-dimensional writers
 * run down a column when isVertical is true and along a row otherwise. Input that would pass row
 * index 1048575 or column index 16383 is cut short instead of failing. Several methods also reject
 * a start coordinate outside those limits with ArgumentException before writing.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Allocator : IEnumerable
{
	/// <summary>
	/// Copies values one per cell from (row, column), down or across, and checks the start against
	/// both limits before clipping the count.
	/// </summary>
	public void WriteValues(object[] values, int row, int column, bool isVertical)
	{
		Context().Owner().CheckEditable();
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("", 17));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("", 17));
		}
		int num = values.Length;
		if (isVertical)
		{
			// Clipping keeps the last written index at the limit: with row 1048570 and 10 values,
			// num becomes 1048575 - 1048570 + 1 = 6, so rows 1048570 through 1048575 are written
			// and the other four values are dropped.
			if (row + num > 1048575)
			{
				num = 1048575 - row + 1;
			}
			for (int num2 = 0; num2 < num; num2++)
			{
				GetCellFlagged(row + num2, column, false).SetValue(values[num2]);
			}
			return;
		}
		if (column + num > 16383)
		{
			num = 16383 - column + 1;
		}
		for (int num3 = 0; num3 < num; num3++)
		{
			GetCellFlagged(row, column + num3, false).SetValue(values[num3]);
		}
	}

	/// <summary>
	/// Follows the same clipping and direction rules as WriteValues, but over an ArrayList.
	/// Coordinate checking goes to SpreadsheetUtilities.ValidateCellCoordinates, which runs before
	/// the editability check here.
	/// </summary>
	public void WriteList(ArrayList values, int row, int column, bool isVertical)
	{
		SpreadsheetUtilities.ValidateCellCoordinates(row, column);
		Context().Owner().CheckEditable();
		int num = values.Count;
		if (isVertical)
		{
			if (row + num > 1048575)
			{
				num = 1048575 - row + 1;
			}
			for (int num2 = 0; num2 < num; num2++)
			{
				GetCellFlagged(row + num2, column, false).SetValue(values[num2]);
			}
			return;
		}
		if (column + num > 16383)
		{
			num = 16383 - column + 1;
		}
		for (int num3 = 0; num3 < num; num3++)
		{
			GetCellFlagged(row, column + num3, false).SetValue(values[num3]);
		}
	}

	public void WriteValuesWithStep(object[] values, int row, int column, bool isVertical, int step)
	{
		Context().Owner().CheckEditable();
		if (row < 0)
		{
			throw new ArgumentException();
		}
		if (step < 0)
		{
			throw new ArgumentException();
		}
		int num = values.Length;
		if (isVertical)
		{
			for (int num2 = 0; num2 < num; num2++)
			{
				// Written cells are step cells apart: index i lands at row + i * (step + 1), so
				// step 0 writes contiguous cells and step 2 with row 10 writes rows 10, 13 and 16.
				int num3 = row + num2 * (step + 1);
				// The first position past the last row ends the whole call, so any later values
				// are skipped rather than written.
				if (num3 > 1048575)
				{
					return;
				}
				GetCellFlagged(num3, column, false).SetValue(values[num2]);
			}
			return;
		}
		for (int num4 = 0; num4 < num; num4++)
		{
			int num5 = column + num4 * (step + 1);
			if (num5 > 16383)
			{
				return;
			}
			GetCellFlagged(row, num5, false).SetValue(values[num4]);
		}
	}

	public void WriteGrid(string[,] values, int row, int column)
	{
		Context().Owner().CheckEditable();
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("闀珷䞹䌻ሽ࠿◁㌃ޅፇ⠉䘋", 4));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("闀珷䞹䌻ሽ࠿◁㌃ޅፇ⠉䘋", 4));
		}
		// GetUpperBound returns the last index, not the length, so these are inclusive limits for
		// the <= loops below; an empty dimension gives -1 and nothing is written.
		int num = values.GetUpperBound(0);
		int num2 = values.GetUpperBound(1);
		// For example, row 1048574 with five grid rows (upper bound 4) gives num = 1048575 -
		// 1048574 = 1, so only rows 1048574 and 1048575 are written.
		if (num + row > 1048575)
		{
			num = 1048575 - row;
		}
		if (num2 + column > 16383)
		{
			num2 = 16383 - column;
		}
		for (int i = 0; i <= num; i++)
		{
			for (int j = 0; j <= num2; j++)
			{
				GetCellFlagged(row + i, column + j, false).AssignValue(values[i, j]);
			}
		}
	}

	/// <summary>
	/// Elements go through AssignText rather than AssignValue; clipping of the count works as in
	/// WriteValues.
	/// </summary>
	public void WriteStringColumn(string[] values, int row, int column, bool isVertical)
	{
		Context().Owner().CheckEditable();
		int num = values.Length;
		if (isVertical)
		{
			if (row + num > 1048575)
			{
				num = 1048575 - row + 1;
			}
			for (int num2 = 0; num2 < num; num2++)
			{
				GetCellFlagged(row + num2, column, false).AssignText(values[num2]);
			}
			return;
		}
		if (column + num > 16383)
		{
			num = 16383 - column + 1;
		}
		for (int num3 = 0; num3 < num; num3++)
		{
			GetCellFlagged(row, column + num3, false).AssignText(values[num3]);
		}
	}

	/// <summary>
	/// Has the same shape as WriteStringColumn, but each string goes through AssignValue and the
	/// start coordinates are validated first.
	/// </summary>
	public void WriteStrings(string[] values, int row, int column, bool isVertical)
	{
		Context().Owner().CheckEditable();
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("⪲ὴ⨶Ᏺ⌸傺ᐼ≾", 11));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("⪲ὴ⨶Ᏺ⌸傺ᐼ≾", 11));
		}
		int num = values.Length;
		if (isVertical)
		{
			if (row + num > 1048575)
			{
				num = 1048575 - row + 1;
			}
			for (int num2 = 0; num2 < num; num2++)
			{
				GetCellFlagged(row + num2, column, false).AssignValue(values[num2]);
			}
			return;
		}
		if (column + num > 16383)
		{
			num = 16383 - column + 1;
		}
		for (int num3 = 0; num3 < num; num3++)
		{
			GetCellFlagged(row, column + num3, false).AssignValue(values[num3]);
		}
	}

	public void WriteIntGrid(int[,] values, int row, int column)
	{
		Context().Owner().CheckEditable();
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("壚䲨䱪⸬İ⴮䀰Ⱒඔၖဘᐚږぜ", 2));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("壚䲨䱪⸬İ⴮䀰Ⱒඔၖဘᐚږぜ", 2));
		}
		// Uses the same inclusive-bound clipping as WriteGrid, applied to an int grid.
		int num = values.GetUpperBound(0);
		int num2 = values.GetUpperBound(1);
		if (num + row > 1048575)
		{
			num = 1048575 - row;
		}
		if (num2 + column > 16383)
		{
			num2 = 16383 - column;
		}
		for (int i = 0; i <= num; i++)
		{
			for (int j = 0; j <= num2; j++)
			{
				GetCellFlagged(row + i, column + j, false).AssignValue(values[i, j]);
			}
		}
	}

	/// <summary>
	/// Int counterpart of WriteValues, storing each element through AssignValue.
	/// </summary>
	public void WriteInts(int[] values, int row, int column, bool isVertical)
	{
		Context().Owner().CheckEditable();
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("", 9));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("", 9));
		}
		int num = values.Length;
		if (isVertical)
		{
			if (row + num > 1048575)
			{
				num = 1048575 - row + 1;
			}
			for (int num2 = 0; num2 < num; num2++)
			{
				GetCellFlagged(row + num2, column, false).AssignValue(values[num2]);
			}
			return;
		}
		if (column + num > 16383)
		{
			num = 16383 - column + 1;
		}
		for (int num3 = 0; num3 < num; num3++)
		{
			GetCellFlagged(row, column + num3, false).AssignValue(values[num3]);
		}
	}

	public void WriteDoubleGrid(double[,] values, int row, int column)
	{
		Context().Owner().CheckEditable();
		if (row < 0 || row > 1048575)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("鼀蔂ꀄ襆肈䜊स", 1));
		}
		if (column < 0 || column > 16383)
		{
			throw new ArgumentException(RecordTableEnumerator.DecodeString("鼀蔂ꀄ襆肈䜊स", 1));
		}
		int num = values.GetUpperBound(0);
		int num2 = values.GetUpperBound(1);
		if (num + row > 1048575)
		{
			num = 1048575 - row;
		}
		if (num2 + column > 16383)
		{
			num2 = 16383 - column;
		}
		for (int i = 0; i <= num; i++)
		{
			for (int j = 0; j <= num2; j++)
			{
				// Each double is stored through SetNumber, while the other grid writers use
				// AssignValue.
				GetCellFlagged(row + i, column + j, false).SetNumber(values[i, j]);
			}
		}
	}
}
