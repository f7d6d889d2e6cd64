/*
 * Sorts a jagged array of rows by one column using a recursive merge sort, with one variant for
 * each pairing of int, double, string or DateTime and a direction. SortRowsByColumn picks the
 * variant from per-column tables held by the base class. Each variant splits the rows in half with
 * CopyRange, sorts both halves recursively and then merges them. When two rows tie and the next
 * column is within the bound mjh, the pair is re-sorted by that next column through
 * SortRowsByColumn, so ties cascade column by column. The public Sort methods replace the base row
 * store mjg with the result, and rows move by reference, never copied cell by cell.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Keeps no state of its own and relies on base members: mjg (the row array being sorted), mji (a
/// Type per column), mjj (a per-column value tested against zero) and mjh (an upper bound on the
/// column used for tie-breaking).
/// </summary>
internal class RowMergeSorter : ColorSorterBase
{
	/// <summary>
	/// Hands every argument straight to the base class, which stores them in the fields the sort
	/// methods read.
	/// </summary>
	public RowMergeSorter(object[][] rows, Type[] columnTypes, OrderBy[] orders, System.Drawing.Color[] colors)
		: base(rows, columnTypes, orders, colors)
	{
	}

	/// <summary>
	/// The column number is used two ways: as column - 1 into mji and mjj, and as column into each
	/// row. For example, column 3 reads mji[2] and mjj[2] but compares row[3].
	/// </summary>
	public object[][] SortRowsByColumn(object[][] rows, int column)
	{
		// In each branch a nonzero mjj entry selects the first method of the conditional and zero
		// selects the second.
		if (mji[column - 1] == typeof(int))
		{
			return (mjj[column - 1] != 0) ? MergeRowsIntDescending(rows, column) : MergeRowsIntAscending(rows, column);
		}
		if (mji[column - 1] == typeof(double))
		{
			return (mjj[column - 1] != 0) ? MergeRowsDoubleDescending(rows, column) : MergeRowsDoubleAscending(rows, column);
		}
		if (mji[column - 1] == typeof(string))
		{
			return (mjj[column - 1] != 0) ? MergeRowsStringAscending(rows, column) : MergeRowsStringDescending(rows, column);
		}
		if (mji[column - 1] == typeof(DateTime))
		{
			return (mjj[column - 1] != 0) ? MergeRowsDateTimeDescending(rows, column) : MergeRowsDateTimeAscending(rows, column);
		}
		// A column whose type is none of the four yields an empty array rather than the input
		// rows.
		return new object[0][];
	}

	/// <summary>
	/// Returns the rows in the half-open range [start, end), so start == end gives an empty array;
	/// the result holds the same row references as the input.
	/// </summary>
	public object[][] CopyRange(object[][] rows, int start, int end)
	{
		object[][] array = new object[end - start][];
		int count = 0;
		for (int i = start; i < end; i++)
		{
			array[count] = new object[rows[0].Length];
			array[count++] = rows[i];
		}
		return array;
	}

	/// <summary>
	/// Writes source into target starting at index, so target must have source.Length free slots
	/// from there on; row references are shared, not cloned.
	/// </summary>
	public void CopyRows(object[][] target, object[][] source, int index)
	{
		for (int i = 0; i < source.Length; i++, index++)
		{
			target[index] = source[i];
		}
	}

	/// <summary>
	/// Rows of length 0 or 1 come back as the same array instance, which ends the recursion.
	/// </summary>
	public object[][] MergeRowsIntAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		// Integer division gives the right half the extra row on odd lengths; 5 rows split as 2 on
		// the left and 3 on the right.
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsIntAscending(left, column);
		right = MergeRowsIntAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		// processed counts rows already placed in result; the tie branch bumps it once more so
		// both rows it places are counted.
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					// Unboxing throws InvalidCastException if the cell does not hold an int.
					int leftValue = (int)left[leftIndex][column];
					int rightValue = (int)right[rightIndex][column];
					// Strictly less only; equal values fall to the tie check, and when no
					// tie-break applies the right row goes first. Tracing left [1,3] and right
					// [2]: 1<2 places 1, 3<2 fails so 2 is placed, then right is empty and 3
					// follows, giving [1,2,3].
					if (leftValue < rightValue)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && leftValue == rightValue)
					{
						// Reached only for equal values when column + 1 is at most mjh; both rows
						// go into a two-row array that is sorted by the next column, so its type
						// and direction come from mji[column] and mjj[column].
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						// Both rows are written in the order the next-column sort returned,
						// filling result[count] and result[count + 1].
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					// The right half is used up, so the remaining left rows are copied one per
					// pass.
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				// The left half is used up, so the remaining right rows are copied one per pass.
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	public object[][] MergeRowsStringDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsStringDescending(left, column);
		right = MergeRowsStringDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					// Unboxing throws InvalidCastException if the cell is not a string.
					string text = (string)left[leftIndex][column];
					string text2 = (string)right[rightIndex][column];
					// The left row goes first when its text compares lower; equal text goes on to
					// the tie check.
					if (text.CompareTo(text2) < 0)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && text == text2)
					{
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					// Once the right half is exhausted, the left rows are already in order among
					// themselves and are appended as they are.
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	/// <summary>
	/// Has the same merge structure as MergeRowsIntAscending, but reads double cells.
	/// </summary>
	public object[][] MergeRowsDoubleAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsDoubleAscending(left, column);
		right = MergeRowsDoubleAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					// Unboxing throws InvalidCastException if the cell is not a boxed double.
					double leftValue = (double)left[leftIndex][column];
					double rightValue = (double)right[rightIndex][column];
					// A NaN makes both < and == false, so a NaN on either side sends the right row
					// first.
					if (leftValue < rightValue)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && leftValue == rightValue)
					{
						// Equal doubles with a further column allowed are resolved by sorting just
						// this pair by column + 1.
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	/// <summary>
	/// Has the same merge structure as the int variant, but reads DateTime cells and compares them
	/// with the DateTime operators.
	/// </summary>
	public object[][] MergeRowsDateTimeAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsDateTimeAscending(left, column);
		right = MergeRowsDateTimeAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					if (left[leftIndex] == null)
					{
						processed++;
						continue;
					}
					if (right[rightIndex] == null)
					{
						processed++;
						continue;
					}
					// Unboxing throws InvalidCastException if the cell is not a DateTime.
					DateTime dateTime = (DateTime)left[leftIndex][column];
					DateTime dateTime2 = (DateTime)right[rightIndex][column];
					// The left row goes first when its date is earlier; equal dates move on to the
					// tie check.
					if (dateTime < dateTime2)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && dateTime == dateTime2)
					{
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	/// <summary>
	/// This variant mirrors MergeRowsIntAscending, with the comparison reversed.
	/// </summary>
	public object[][] MergeRowsIntDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsIntDescending(left, column);
		right = MergeRowsIntDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					int leftValue = (int)left[leftIndex][column];
					int rightValue = (int)right[rightIndex][column];
					// The left row goes first only when its value is strictly greater; equal
					// values go to the tie check.
					if (leftValue > rightValue)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && leftValue == rightValue)
					{
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	/// <summary>
	/// Has the same merge structure as MergeRowsStringDescending, but with the comparison reversed.
	/// </summary>
	public object[][] MergeRowsStringAscending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsStringAscending(left, column);
		right = MergeRowsStringAscending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					string text = (string)left[leftIndex][column];
					string text2 = (string)right[rightIndex][column];
					// The left row goes first when its text compares greater; equal text falls to
					// the tie check.
					if (text.CompareTo(text2) > 0)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && text == text2)
					{
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	/// <summary>
	/// Uses the int merge structure with double cells and the comparison reversed.
	/// </summary>
	public object[][] MergeRowsDoubleDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int count = 0;
		int middle = rows.Length / 2;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsDoubleDescending(left, column);
		right = MergeRowsDoubleDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					double leftValue = (double)left[leftIndex][column];
					double rightValue = (double)right[rightIndex][column];
					// The left row goes first when its value is strictly greater; as in the
					// ascending variant, NaN makes both tests false and the right row is taken.
					if (leftValue > rightValue)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && leftValue == rightValue)
					{
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	/// <summary>
	/// Uses the DateTime merge structure with the comparison reversed.
	/// </summary>
	public object[][] MergeRowsDateTimeDescending(object[][] rows, int column)
	{
		if (rows.Length <= 1)
		{
			return rows;
		}
		object[][] result = new object[rows.Length][];
		int middle = rows.Length / 2;
		int count = 0;
		object[][] left = CopyRange(rows, 0, middle);
		object[][] right = CopyRange(rows, middle, rows.Length);
		left = MergeRowsDateTimeDescending(left, column);
		right = MergeRowsDateTimeDescending(right, column);
		int leftIndex = 0;
		int rightIndex = 0;
		int processed = 0;
		while (processed < left.Length + right.Length)
		{
			if (leftIndex != left.Length)
			{
				if (rightIndex != right.Length)
				{
					if (left[leftIndex] == null)
					{
						processed++;
						continue;
					}
					if (right[rightIndex] == null)
					{
						processed++;
						continue;
					}
					DateTime dateTime = (DateTime)left[leftIndex][column];
					DateTime dateTime2 = (DateTime)right[rightIndex][column];
					// The left row goes first when its date is later; equal dates move on to the
					// tie check.
					if (dateTime > dateTime2)
					{
						result[count++] = left[leftIndex];
						leftIndex++;
					}
					else if (column + 1 <= mjh && dateTime == dateTime2)
					{
						object[][] tied = new object[2][];
						tied[0] = left[leftIndex];
						tied[1] = right[rightIndex];
						tied = SortRowsByColumn(tied, column + 1);
						CopyRows(result, tied, count);
						count += 2;
						leftIndex++;
						rightIndex++;
						processed++;
					}
					else
					{
						result[count++] = right[rightIndex];
						rightIndex++;
					}
				}
				else
				{
					result[count++] = left[leftIndex];
					leftIndex++;
				}
			}
			else
			{
				result[count++] = right[rightIndex];
				rightIndex++;
			}
			processed++;
		}
		return result;
	}

	/// <summary>
	/// firstRow and lastRow are ignored: the whole of mjg is sorted, and the order is chosen from
	/// the column's type and mjj entry.
	/// </summary>
	public override void ApplyColumnSort(int firstRow, int lastRow, int column)
	{
		mjg = SortRowsByColumn(mjg, column);
	}

	/// <summary>
	/// Ignores the range arguments and the column's recorded type, and always applies the int
	/// merge, so a non-int cell in that column throws on unboxing.
	/// </summary>
	public void SortByObjectColumn(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsIntAscending(mjg, column);
	}

	/// <summary>
	/// Ignores the range arguments and always applies the double merge to all of mjg.
	/// </summary>
	public void SortByDoubleColumn(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsDoubleAscending(mjg, column);
	}

	/// <summary>
	/// Ignores the range arguments and always applies the DateTime merge to all of mjg.
	/// </summary>
	public void SortByDateTimeColumn(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsDateTimeAscending(mjg, column);
	}

	/// <summary>
	/// Ignores the range arguments and applies MergeRowsStringDescending to all of mjg.
	/// </summary>
	public void SortByStringDescending(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsStringDescending(mjg, column);
	}

	/// <summary>
	/// Behaves the same as ApplyColumnSort: it dispatches through SortRowsByColumn over the whole
	/// row store.
	/// </summary>
	public void SortByColumn(int firstRow, int lastRow, int column)
	{
		mjg = SortRowsByColumn(mjg, column);
	}

	/// <summary>
	/// Ignores the range arguments and applies the int descending merge to all of mjg.
	/// </summary>
	public void SortByIntDescending(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsIntDescending(mjg, column);
	}

	public void SortByDateTimeDescending(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsDoubleDescending(mjg, column);
	}

	public void SortByDoubleDescending(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsDateTimeDescending(mjg, column);
	}

	/// <summary>
	/// Ignores the range arguments and applies MergeRowsStringAscending to all of mjg.
	/// </summary>
	public void SortByStringAscending(int firstRow, int lastRow, int column)
	{
		mjg = MergeRowsStringAscending(mjg, column);
	}

	/// <summary>
	/// Both accessors always throw NotSupportedException, so no range can be read or assigned
	/// through this sorter.
	/// </summary>
	public IXLSRange Range
	{
		get
		{
			// The exception message is produced by CellsColor.b at the moment of the throw.
			throw new NotSupportedException(CellsColor.b("ۗۡܙ\u0885܁݉ݏܝݓޑޕ߉߇ߛߝߏ߅ߓ࡭ࠧ࠯ࠫࠥ࠱ࠦࠪࠨࠤࠦࠢࠪࠬࠪࠦࢠࡰࡶ\u085eࡊ࠲࡙ࡉࡡࡗࡦࡓࡌࡘࡏࡃࡈࡏࡎࡀ\u0886ࡈࡄࡎ\u0889ࡋࡉࡁࡍࡅࡎࡌࡀ\u087f࡬࡯࡭࡯࡛࠭ࡇࡆࡆࡖࡆࡂ࡫ע۲۷ۿhj萜", 16));
		}
		set
		{
			throw new NotSupportedException(CellsColor.b("\u085dࡋࠩ࡟࡝࡙ࡓࡉࡈ\u087fࡉࡅࡏࡊࡌࡊࡂࡎࡆࡏࡍࡁࡵ࠴࡫࠹࡯࠴࠹࠶࠳࠽࠯࠻࠯࠴ղۯ۶ŰǴդՍœܘܜܞƘœŤŭט۱۰۴Ư®©ֳێ۲\u077f᎙ÝϠǹᆷƷۭׄҗڝИ҉к֯۴֧", 9));
		}
	}
}
