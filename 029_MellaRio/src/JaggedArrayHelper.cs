/*
 * Reshapes two operands into row-of-rows arrays of the same shape so they can be paired element by
 * element. NormalizeJaggedArrays first copies any jagged input into new row arrays. It then turns
 * a non-array operand into a grid filled with that value and shaped like the other operand, and
 * calls MatchDimensions. MatchDimensions picks a common row and column count, and Resize builds
 * the resized grid, stretching a single row or a single value across it.
 */
using System;

internal class JaggedArrayHelper
{
	/// <summary>
	/// Shallow copy: each non-null row gets a new array holding the same element references, and
	/// null rows stay null.
	/// </summary>
	internal static object[][] CloneJagged(object[][] source)
	{
		object[][] result = new object[source.Length][];
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i] == null)
			{
				continue;
			}
			result[i] = new object[source[i].Length];
			for (int j = 0; j < source[i].Length; j++)
			{
				result[i][j] = source[i][j];
			}
		}
		return result;
	}

	/// <summary>
	/// For each dimension, equal lengths are kept. Different lengths take the smaller one, unless
	/// the smaller is 1, in which case the larger is used so that one entry can be repeated.
	/// Example: 3 rows against 1 gives 3, and 3 against 2 gives 2. Columns are read only from row 0
	/// of each array, and both arrays must be non-empty.
	/// </summary>
	private static void MatchDimensions(ref Array first, ref Array second)
	{
		int rowCount;
		if (first.Length > second.Length)
		{
			if (second.Length != 1)
			{
				rowCount = second.Length;
			}
			else
			{
				rowCount = first.Length;
			}
		}
		else if (first.Length < second.Length)
		{
			if (first.Length != 1)
			{
				rowCount = first.Length;
			}
			else
			{
				rowCount = second.Length;
			}
		}
		else
		{
			rowCount = first.Length;
		}
		Array firstRow = (Array)first.GetValue(0);
		Array secondRow = (Array)second.GetValue(0);
		int columnCount;
		if (firstRow.Length > secondRow.Length)
		{
			if (secondRow.Length != 1)
			{
				columnCount = secondRow.Length;
			}
			else
			{
				columnCount = firstRow.Length;
			}
		}
		else if (firstRow.Length < secondRow.Length)
		{
			if (firstRow.Length != 1)
			{
				columnCount = firstRow.Length;
			}
			else
			{
				columnCount = secondRow.Length;
			}
		}
		else
		{
			columnCount = firstRow.Length;
		}
		first = Resize(first, rowCount, columnCount);
		second = Resize(second, rowCount, columnCount);
	}

	/// <summary>
	/// Returns the input itself when it already has the target shape; otherwise it always builds a
	/// new object[] of rows.
	/// </summary>
	private static Array Resize(Array rows, int rowCount, int columnCount)
	{
		if (rows.Length == rowCount && ((Array)rows.GetValue(0)).Length == columnCount)
		{
			return rows;
		}
		object[] result = new object[rowCount];
		bool repeatFirstValue = false;
		Array row = (Array)rows.GetValue(0);
		// A row 0 of length 1 switches every row to repeating its own first element instead of
		// copying.
		if (row.Length == 1)
		{
			repeatFirstValue = true;
		}
		object[] newRow;
		if (rows.Length == 1)
		{
			newRow = new object[columnCount];
			if (!repeatFirstValue)
			{
				row = (Array)rows.GetValue(0);
				Array.Copy(row, newRow, columnCount);
			}
			else
			{
				for (int j = 0; j < columnCount; j++)
				{
					newRow[j] = row.GetValue(0);
				}
			}
			// Every result row references the same newRow instance, so a write into one row shows
			// in all of them.
			for (int i = 0; i < rowCount; i++)
			{
				result[i] = newRow;
			}
			return result;
		}
		// rowCount exceeds rows.Length only when rows.Length is 1, which returned above. A source
		// row shorter than columnCount makes Array.Copy throw.
		for (int i = 0; i < rowCount; i++)
		{
			newRow = new object[columnCount];
			row = (Array)rows.GetValue(i);
			if (!repeatFirstValue)
			{
				Array.Copy(row, newRow, columnCount);
			}
			else
			{
				for (int j = 0; j < columnCount; j++)
				{
					newRow[j] = row.GetValue(0);
				}
			}
			result[i] = newRow;
		}
		return result;
	}

	internal static void NormalizeJaggedArrays(ref object first, ref object second)
	{
		if (first is object[][])
		{
			first = CloneJagged((object[][])first);
		}
		if (second is object[][])
		{
			second = CloneJagged((object[][])second);
		}
		Array array = null;
		Array array2 = null;
		if (first is Array)
		{
			array = (Array)first;
			if (second is Array)
			{
				array2 = (Array)second;
				MatchDimensions(ref array, ref array2);
			}
			else
			{
				// A scalar second becomes one row of row-0 length, filled with that value, and the
				// same row object is stored at every index.
				array2 = new object[array.Length];
				Array firstRow = (Array)array.GetValue(0);
				Array filledRow = new object[firstRow.Length];
				for (int i = 0; i < filledRow.Length; i++)
				{
					filledRow.SetValue(second, i);
				}
				for (int i = 0; i < array2.Length; i++)
				{
					array2.SetValue(filledRow, i);
				}
				MatchDimensions(ref array, ref array2);
			}
		}
		else
		{
			// Reaching here means first is not an Array, so second must be one or this cast
			// throws. Each filled row here is a separate array.
			array2 = (Array)second;
			array = new object[array2.Length];
			Array secondRow = (Array)array2.GetValue(0);
			for (int i = 0; i < array.Length; i++)
			{
				Array filledRow = new object[secondRow.Length];
				for (int j = 0; j < filledRow.Length; j++)
				{
					filledRow.SetValue(first, j);
				}
				array.SetValue(filledRow, i);
			}
			MatchDimensions(ref array, ref array2);
		}
		first = array;
		second = array2;
	}
}
