/*
 * Orders the rows of a jagged object table by one column, using top-down merge sorts for int,
 * double, string and DateTime columns in ascending or descending order. SortRows reads the
 * column's type and order from the inherited dataTypes and orders arrays at fieldNumber - 1 and
 * sends the rows to the matching sort. Each sort splits its input with CopyRange, sorts both
 * halves recursively and merges them into a new array. When two rows tie on the column and rowSize
 * allows another column, the pair goes back through SortRows with fieldNumber + 1, and MergeRows
 * writes the ordered pair out. The Apply methods replace the inherited ValueArray with the sorted
 * result.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Sorts table rows by a column, breaking ties on the following columns.
/// </summary>
internal class RowSorter : RecordTableBase
{
	/// <summary>
	/// Passes the rows, per-column types, sort orders and colors unchanged to the base class; the
	/// dataTypes, orders, rowSize and ValueArray members used below come from that base class.
	/// </summary>
	public RowSorter(object[][] values, Type[] dataTypes,
				   OrderBy [] orders, Color[] colors):base(values, dataTypes,
										   orders,colors)
	{
	}

	// chooses the merge sort for the data type and order of the column
	public object[][] SortRows(object[][] array, int fieldNumber)
	{
		// Example: fieldNumber 2 reads dataTypes[1] and orders[1]; if that type is double and the
		// order is not Ascending, SortDoubleRowsDescending runs. Any order value other than
		// Ascending counts as descending.
		if (dataTypes[fieldNumber - 1] == typeof(int))
		{
			if (orders[fieldNumber - 1] != OrderBy.Ascending)
				return SortIntRowsDescending(array, fieldNumber);
			return SortIntRowsAscending(array, fieldNumber);
		}
		if (dataTypes[fieldNumber - 1] == typeof(double))
		{
			if (orders[fieldNumber - 1] != OrderBy.Ascending)
				return SortDoubleRowsDescending(array, fieldNumber);
			return SortDoubleRowsAscending(array, fieldNumber);
		}
		if (dataTypes[fieldNumber - 1] == typeof(string))
		{
			if (orders[fieldNumber - 1] != OrderBy.Ascending)
				return SortStringRowsDescending(array, fieldNumber);
			return SortStringRowsAscending(array, fieldNumber);
		}
		if (dataTypes[fieldNumber - 1] == typeof(DateTime))
		{
			if (orders[fieldNumber - 1] != OrderBy.Ascending)
				return SortDateTimeRowsDescending(array, fieldNumber);
			return SortDateTimeRowsAscending(array, fieldNumber);
		}
		// A column type other than these four yields an empty array, so a caller that stores the
		// result is left with a table of no rows.
		return new object[0][];
	}

	// copies the rows from index "from" up to index "to"
	public object[][] CopyRange(object[][] array, int from, int to)
	{
		// The range excludes index to: from 2 and to 5 give rows 2, 3 and 4. Each slot receives
		// the same row reference as the source, so the copy and the input share their rows. When
		// from equals to, the loop never runs and array[0] is not read.
		object[][] result = new object[to - from][];
		int index = 0;
		for (int i = from; i < to; i++)
		{
			result[index] = new object[array[0].Length];
			result[index++] = array[i];
		}
		return result;
	}

	// merges the rows of a sub array into the target array
	public void MergeRows(object [][] aTarget, object[][] array, int mP)
	{
		// mP is a copy of the caller's index, so the caller must advance its own write position,
		// as the sorts do with a += 2. aTarget needs room for array.Length entries starting at mP.
		for (int i = 0; i < array.Length; i++)
		{
			aTarget[mP++] = array[i];
		}
	}

	/// <summary>
	/// Sorts by the int at row index fieldNumber and returns a new array, while input of length 0
	/// or 1 comes back as the same instance. The unboxing cast needs a boxed int in that slot of
	/// every row.
	/// </summary>
	public object[][] SortIntRowsAscending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		// split into halves
		int mid = array.Length / 2;
		int a = 0;
		// Integer division puts the smaller half on the left: 5 rows give mid 2, so left holds
		// rows 0 and 1 and right holds rows 2 to 4.
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortIntRowsAscending(left, fieldNumber);
		right = SortIntRowsAscending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		// processed counts the rows written to array2, and the loop ends once every row of both
		// halves has been placed.
		while (processed < left.Length + right.Length)
		{
			// Once one half is used up, the rest of the other half is copied across in its sorted
			// order.
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else
			{
				int leftValue = (int)left[il][fieldNumber];
				int rightValue = (int)right[ir][fieldNumber];
				if (leftValue < rightValue)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftValue == rightValue)
				{
					// create new array with two elements
					object[][] compareArray = new object[2][];
					// The tied rows are sorted as a two-row table on the next column, and SortRows
					// looks up that column's own type and order, so the tie-break can run in the
					// other direction. Example: a tie at fieldNumber 1 calls SortRows(pair, 2),
					// which reads dataTypes[1] and orders[1] and compares element 2 of each row.
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					// compare two records
					compareArray = SortRows(compareArray, fieldNumber + 1);
					// merge two records
					MergeRows(array2, compareArray, a);
					// Both rows have been placed, so the write index and both read indices move
					// past them.
					a += 2;
					il++;
					ir++;
					// This extra step, added to the one at the end of the loop, keeps processed
					// equal to the two rows just written.
					processed++;
				}
				else
				{
					// Reached when the right value is smaller, or when the values are equal and no
					// further column exists; in that case the right row is placed ahead of the
					// left.
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// Same merge as the int version, ordered by String.CompareTo on the string at row index
	/// fieldNumber; the left value must be non-null, since CompareTo is called on it.
	/// </summary>
	public object[][] SortStringRowsAscending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		int a = 0;
		// split into halves
		int mid = array.Length / 2;
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortStringRowsAscending(left, fieldNumber);
		right = SortStringRowsAscending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		while (processed < left.Length + right.Length)
		{
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else
			{
				string leftValue = (string)left[il][fieldNumber];
				string rightValue = (string)right[ir][fieldNumber];
				// CompareTo uses culture-sensitive comparison while the tie test below uses
				// ordinal ==, so strings that compare as 0 but differ ordinally go through the
				// right-first branch.
				if (leftValue.CompareTo(rightValue) < 0)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftValue == rightValue)
				{
					object[][] compareArray = new object[2][];
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					compareArray = SortRows(compareArray, fieldNumber + 1);
					MergeRows(array2, compareArray, a);
					a += 2;
					il++;
					ir++;
					processed++;
				}
				else
				{
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// Same merge as the int version on the double at row index fieldNumber; the cast needs a boxed
	/// double, and a boxed int there throws InvalidCastException.
	/// </summary>
	public object[][] SortDoubleRowsAscending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		int a = 0;
		// split into halves
		int mid = array.Length / 2;
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortDoubleRowsAscending(left, fieldNumber);
		right = SortDoubleRowsAscending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		while (processed < left.Length + right.Length)
		{
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else
			{
				double leftValue = (double)left[il][fieldNumber];
				double rightValue = (double)right[ir][fieldNumber];
				// Every comparison with NaN is false, so a NaN on either side sends that pair
				// through the right-first branch.
				if (leftValue < rightValue)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftValue == rightValue)
				{
					object[][] compareArray = new object[2][];
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					compareArray = SortRows(compareArray, fieldNumber + 1);
					MergeRows(array2, compareArray, a);
					a += 2;
					il++;
					ir++;
					processed++;
				}
				else
				{
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// Same merge on the DateTime at row index fieldNumber; here the comparison branch also
	/// requires both current row references to be non-null.
	/// </summary>
	public object[][] SortDateTimeRowsAscending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		// split into halves
		int mid = array.Length / 2;
		int a = 0;
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortDateTimeRowsAscending(left, fieldNumber);
		right = SortDateTimeRowsAscending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		while (processed < left.Length + right.Length)
		{
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else if (left[il] != null && right[ir] != null)
			{
				DateTime leftDate = (DateTime)left[il][fieldNumber];
				DateTime rightDate = (DateTime)right[ir][fieldNumber];
				if (leftDate < rightDate)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftDate == rightDate)
				{
					// Equal dates with a further column are broken on the next column, exactly as
					// in the int version.
					object[][] compareArray = new object[2][];
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					compareArray = SortRows(compareArray, fieldNumber + 1);
					MergeRows(array2, compareArray, a);
					a += 2;
					il++;
					ir++;
					processed++;
				}
				else
				{
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// Mirror of the ascending int sort that places the larger value first; ties still pass to
	/// SortRows, whose direction comes from the next column's entry in orders.
	/// </summary>
	public object[][] SortIntRowsDescending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		// split into halves
		int mid = array.Length / 2;
		int a = 0;
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortIntRowsDescending(left, fieldNumber);
		right = SortIntRowsDescending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		while (processed < left.Length + right.Length)
		{
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else
			{
				int leftValue = (int)left[il][fieldNumber];
				int rightValue = (int)right[ir][fieldNumber];
				if (leftValue > rightValue)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftValue == rightValue)
				{
					object[][] compareArray = new object[2][];
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					compareArray = SortRows(compareArray, fieldNumber + 1);
					MergeRows(array2, compareArray, a);
					a += 2;
					il++;
					ir++;
					processed++;
				}
				else
				{
					// Taken when the right value is larger, or when the values are equal with no
					// further column, which puts the right row first.
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// Descending string sort: a row goes first when its value sorts after the other under
	/// CompareTo, and ties use == as in the ascending version.
	/// </summary>
	public object[][] SortStringRowsDescending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		// split into halves
		int mid = array.Length / 2;
		int a = 0;
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortStringRowsDescending(left, fieldNumber);
		right = SortStringRowsDescending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		while (processed < left.Length + right.Length)
		{
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else
			{
				string leftValue = (string)left[il][fieldNumber];
				string rightValue = (string)right[ir][fieldNumber];
				if (leftValue.CompareTo(rightValue) > 0)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftValue == rightValue)
				{
					object[][] compareArray = new object[2][];
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					compareArray = SortRows(compareArray, fieldNumber + 1);
					MergeRows(array2, compareArray, a);
					a += 2;
					il++;
					ir++;
					processed++;
				}
				else
				{
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// Descending double sort: the larger value goes first, and any NaN falls through to the
	/// right-first branch.
	/// </summary>
	public object[][] SortDoubleRowsDescending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		// split into halves
		int mid = array.Length / 2;
		int a = 0;
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortDoubleRowsDescending(left, fieldNumber);
		right = SortDoubleRowsDescending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		while (processed < left.Length + right.Length)
		{
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else
			{
				double leftValue = (double)left[il][fieldNumber];
				double rightValue = (double)right[ir][fieldNumber];
				if (leftValue > rightValue)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftValue == rightValue)
				{
					object[][] compareArray = new object[2][];
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					compareArray = SortRows(compareArray, fieldNumber + 1);
					MergeRows(array2, compareArray, a);
					a += 2;
					il++;
					ir++;
					processed++;
				}
				else
				{
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// Descending DateTime sort: the later date goes first, and only non-null current rows reach
	/// the comparison.
	/// </summary>
	public object[][] SortDateTimeRowsDescending(object[][] array, int fieldNumber)
	{
		// base case: sorting sub-array of size 1
		if (array.Length <= 1)
			return array;

		object[][] array2 = new object[array.Length][];
		// split into halves
		int mid = array.Length / 2;
		int a = 0;
		object[][] left = CopyRange(array, 0, mid);
		object[][] right = CopyRange(array, mid, array.Length);
		left = SortDateTimeRowsDescending(left, fieldNumber);
		right = SortDateTimeRowsDescending(right, fieldNumber);

		// pointers to the top elements of the left and right arrays
		int il = 0, ir = 0, processed = 0;

		while (processed < left.Length + right.Length)
		{
			if (il == left.Length)
			{
				array2[a++] = right[ir];
				ir++;
			}
			else if (ir == right.Length)
			{
				array2[a++] = left[il];
				il++;
			}
			else if (left[il] != null && right[ir] != null)
			{
				DateTime leftDate = (DateTime)left[il][fieldNumber];
				DateTime rightDate = (DateTime)right[ir][fieldNumber];
				if (leftDate > rightDate)
				{
					array2[a++] = left[il];
					il++;
				}
				// check if there is another column
				else if (fieldNumber + 1 <= rowSize && leftDate == rightDate)
				{
					object[][] compareArray = new object[2][];
					compareArray[0] = left[il];
					compareArray[1] = right[ir];
					compareArray = SortRows(compareArray, fieldNumber + 1);
					MergeRows(array2, compareArray, a);
					a += 2;
					il++;
					ir++;
					processed++;
				}
				else
				{
					array2[a++] = right[ir];
					ir++;
				}
			}
			processed++;
		}

		return array2;
	}

	/// <summary>
	/// column becomes fieldNumber, so dataTypes[column - 1] and orders[column - 1] pick the sort
	/// while element column of each row is compared; the sorted array then replaces ValueArray.
	/// </summary>
	public override void ApplySort(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortRows(ValueArray, column);
	}

	/// <summary>
	/// Calls the ascending int sort directly, without the dataTypes and orders lookup, so the
	/// caller must know the column holds ints.
	/// </summary>
	public void ApplyIntSort(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortIntRowsAscending(ValueArray, column);
	}

	/// <summary>
	/// Forces an ascending double sort whatever orders holds for this column.
	/// </summary>
	public void ApplyDoubleSort(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortDoubleRowsAscending(ValueArray, column);
	}

	/// <summary>
	/// Forces an ascending DateTime sort whatever orders holds for this column.
	/// </summary>
	public void ApplyDateTimeSort(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortDateTimeRowsAscending(ValueArray, column);
	}

	/// <summary>
	/// Forces an ascending string sort whatever orders holds for this column.
	/// </summary>
	public void ApplyStringSort(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortStringRowsAscending(ValueArray, column);
	}

	/// <summary>
	/// Behaves like ApplySort, choosing the sort through SortRows.
	/// </summary>
	public void ApplyRowSort(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortRows(ValueArray, column);
	}

	/// <summary>
	/// Forces descending int order whatever orders holds for this column.
	/// </summary>
	public void ApplyIntSortDescending(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortIntRowsDescending(ValueArray, column);
	}

	/// <summary>
	/// Forces descending double order whatever orders holds for this column.
	/// </summary>
	public void ApplyDoubleSortDescending(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortDoubleRowsDescending(ValueArray, column);
	}

	/// <summary>
	/// Forces descending DateTime order whatever orders holds for this column.
	/// </summary>
	public void ApplyDateTimeSortDescending(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortDateTimeRowsDescending(ValueArray, column);
	}

	/// <summary>
	/// Forces descending string order whatever orders holds for this column.
	/// </summary>
	public void ApplyStringSortDescending(int rowFrom, int rowTo, int column)
	{
		ValueArray = SortStringRowsDescending(ValueArray, column);
	}

	/// <summary>
	/// Both accessors throw NotSupportedException, so every read or assignment of Range fails at
	/// run time.
	/// </summary>
	public IXLSRange Range
	{
		get { throw new NotSupportedException(); }
		set { throw new NotSupportedException(); }
	}
}
