/*
 * Holds static helpers that work cell by cell on jagged tables, where a table is an array of row
 * arrays of cell values. CombineBlocks stretches a set of tables and scalars to one common size,
 * padding missing cells with ErrorValue2.NotAvailable. The arithmetic helpers first run both
 * operands through JaggedArrayHelper.NormalizeJaggedArrays, then pair rows by index and pass each
 * cell pair to NumericZalnenor. Other helpers concatenate strings, count cells, flag cell types or
 * round by mode. No state is shared, but ApplyOperationToRows and the one-table case of
 * ApplyOperationNested write results into operand arrays instead of building new ones.
 */
using System;
using System.Collections;

internal class JaggedArrayZalnenor
{
	internal static bool BytesEqual(byte[] first, byte[] second)
	{
		// A length mismatch returns false at once, so an equal-length prefix is never enough to
		// match.
		if (first.Length == second.Length)
		{
			int index = 0;
			while (true)
			{
				if (index >= first.Length)
				{
					return true;
				}
				// The first differing byte breaks out to the shared false return. Reaching index
				// == Length without a break means every byte matched.
				if (first[index] != second[index])
				{
					break;
				}
				index++;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the input untouched when it already agrees in shape; otherwise returns a new array
	/// in which each non-null entry is a rows-by-columns table.
	/// </summary>
	internal static object[] CombineBlocks(object[] blocks)
	{
		// Starting at 1×1 means a list of scalars alone yields 1×1 tables. Width is taken only
		// from each table's first row.
		int rows = 1;
		int columns = 1;
		bool sameShape = true;
		for (int i = 0; i < blocks.Length; i++)
		{
			if (blocks[i] == null)
			{
				continue;
			}
			// Any non-null scalar forces the rebuild path, since it must be spread into a full
			// table.
			if (!(blocks[i] is object[][]))
			{
				sameShape = false;
				continue;
			}
			object[][] block = (object[][])blocks[i];
			// A table after index 0 that is smaller than the size seen so far breaks the shape.
			// When entry 0 is null or a scalar, the first table is also at i != 0, so any growth
			// it causes clears sameShape too.
			if (i != 0 && (block.Length < rows || block[0].Length < columns))
			{
				sameShape = false;
			}
			if (block.Length > rows)
			{
				rows = block.Length;
				// The first table sets the reference size, so a later table that is larger or
				// smaller makes the shapes differ.
				if (i != 0)
				{
					sameShape = false;
				}
			}
			if (block[0].Length > columns)
			{
				columns = block[0].Length;
				if (i != 0)
				{
					sameShape = false;
				}
			}
		}
		if (sameShape)
		{
			return blocks;
		}
		// Example: {5, 2×3 table} gives rows = 2 and columns = 3. The scalar becomes a 2×3 table
		// of 5s, and the table is reused as it is.
		object[] result = new object[blocks.Length];
		for (int i = 0; i < blocks.Length; i++)
		{
			if (blocks[i] == null)
			{
				continue;
			}
			object[][] target = new object[rows][];
			if (!(blocks[i] is object[][]))
			{
				for (int row = 0; row < rows; row++)
				{
					target[row] = new object[columns];
					for (int column = 0; column < columns; column++)
					{
						// Each cell holds the same scalar reference.
						target[row][column] = blocks[i];
					}
				}
				result[i] = target;
				continue;
			}
			object[][] source = (object[][])blocks[i];
			int sourceRows = source.Length;
			int sourceColumns = source[0].Length;
			// The 1×1 case is tested before the single-row and single-column cases, so a single
			// cell is spread over the whole table instead of being padded.
			if (sourceRows == 1 && sourceColumns == 1)
			{
				for (int row = 0; row < rows; row++)
				{
					target[row] = new object[columns];
					for (int column = 0; column < columns; column++)
					{
						target[row][column] = source[0][0];
					}
				}
			}
			else if (sourceRows == 1)
			{
				for (int row = 0; row < rows; row++)
				{
					target[row] = new object[columns];
					for (int column = 0; column < sourceColumns; column++)
					{
						target[row][column] = source[0][column];
					}
					for (int column = sourceColumns; column < columns; column++)
					{
						target[row][column] = ErrorValue2.NotAvailable;
					}
				}
			}
			else if (sourceColumns == 1)
			{
				for (int row = 0; row < rows; row++)
				{
					target[row] = new object[columns];
					if (row >= sourceRows)
					{
						for (int column = 0; column < columns; column++)
						{
							target[row][column] = ErrorValue2.NotAvailable;
						}
					}
					else if (source[row] != null)
					{
						for (int column = 0; column < columns; column++)
						{
							target[row][column] = source[row][0];
						}
					}
				}
			}
			else if (sourceRows == rows && sourceColumns == columns)
			{
				// An exact-size table is shared with the input, not copied.
				target = source;
			}
			else
			{
				// Rows past the source become NotAvailable. Columns from the first row's width
				// onward are also padded with NotAvailable, even when a row's own width is
				// different.
				for (int row = 0; row < rows; row++)
				{
					target[row] = new object[columns];
					if (row >= sourceRows)
					{
						for (int column = 0; column < columns; column++)
						{
							target[row][column] = ErrorValue2.NotAvailable;
						}
						continue;
					}
					if (source[row] != null)
					{
						for (int column = 0; column < source[row].Length; column++)
						{
							target[row][column] = source[row][column];
						}
					}
					for (int column = sourceColumns; column < columns; column++)
					{
						target[row][column] = ErrorValue2.NotAvailable;
					}
				}
			}
			result[i] = target;
		}
		return result;
	}

	/// <summary>
	/// Adds cell by cell after both operands are normalised to matching row arrays. A null row adds
	/// as 0.0. Every row uses the first row's width, taken from the first right row when the first
	/// left row is null.
	/// </summary>
	internal static object ApplyOperationToJagged(Workbook3 workbook, object left, object right, bool flag)
	{
		JaggedArrayHelper.NormalizeJaggedArrays(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		object[][] result = new object[leftRows.Length][];
		int columns = 0;
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			if (i == 0)
			{
				// Width comes from the left first row, then the right one. When both are null it
				// is 0, and every result row is empty.
				columns = (leftRow != null) ? leftRow.Length : ((rightRow != null) ? rightRow.Length : 0);
			}
			result[i] = new object[columns];
			for (int j = 0; j < columns; j++)
			{
				// A null row on either side adds 0.0 to each cell of the other side.
				result[i][j] = NumericZalnenor.Add(workbook, (leftRow == null) ? 0.0 : leftRow.GetValue(j), (rightRow == null) ? 0.0 : rightRow.GetValue(j), flag);
			}
		}
		return result;
	}

	/// <summary>
	/// Multiplies cell by cell. Each result row takes its left row's width, so left rows must be
	/// non-null.
	/// </summary>
	internal static object ApplyOperationPairwise(Workbook3 workbook, object left, object right)
	{
		JaggedArrayHelper.NormalizeJaggedArrays(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		object[][] result = new object[leftRows.Length][];
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			result[i] = new object[leftRow.Length];
			for (int j = 0; j < leftRow.Length; j++)
			{
				// A null or shorter right row gives 0.0 for the missing cells instead of calling
				// Multiply.
				if (rightRow != null && rightRow.Length > j)
				{
					result[i][j] = NumericZalnenor.Multiply(workbook, leftRow.GetValue(j), rightRow.GetValue(j));
				}
				else
				{
					result[i][j] = 0.0;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Divides cell by cell, storing each quotient back into the left row and returning the left
	/// outer array, not a new table.
	/// </summary>
	internal static object ApplyOperationToRows(Workbook3 workbook, object left, object right)
	{
		JaggedArrayHelper.NormalizeJaggedArrays(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			// Both rows must be non-null, and the right row must be at least as long as the left.
			for (int j = 0; j < leftRow.Length; j++)
			{
				leftRow.SetValue(NumericZalnenor.Divide(workbook, leftRow.GetValue(j), rightRow.GetValue(j)), j);
			}
			leftRows[i] = leftRow;
		}
		return leftRows;
	}

	/// <summary>
	/// Raises left cells to the power of the matching right cells into a new table sized by each
	/// left row.
	/// </summary>
	internal static object ApplyOperationToColumns(Workbook3 workbook, object left, object right)
	{
		JaggedArrayHelper.NormalizeJaggedArrays(ref left, ref right);
		object[] leftRows = (object[])left;
		object[] rightRows = (object[])right;
		object[][] result = new object[leftRows.Length][];
		for (int i = 0; i < leftRows.Length; i++)
		{
			Array leftRow = (Array)leftRows[i];
			Array rightRow = (Array)rightRows[i];
			result[i] = new object[leftRow.Length];
			for (int j = 0; j < leftRow.Length; j++)
			{
				result[i][j] = NumericZalnenor.PowerOf(workbook, leftRow.GetValue(j), rightRow.GetValue(j));
			}
		}
		return result;
	}

	/// <summary>
	/// Pairs left entry i with right entry i, one row of output per entry.
	/// </summary>
	internal static object ConcatenateAsStrings(Array left, Array right)
	{
		object[][] result = new object[left.Length][];
		for (int i = 0; i < left.Length; i++)
		{
			object value = left.GetValue(i);
			// A null left entry gives a one-cell row holding only the right entry's text, so that
			// right entry must be non-null.
			if (value == null)
			{
				result[i] = new object[1]
				{
					right.GetValue(i).ToString()
				};
			}
			else if (value is Array)
			{
				Array leftRow = (Array)value;
				Array rightRow = (Array)right.GetValue(i);
				// The row is sized by the right row but filled only as far as both rows
				// reach. Extra right cells stay null.
				result[i] = new object[rightRow.Length];
				for (int j = 0; j < leftRow.Length && j < rightRow.Length; j++)
				{
					object leftValue = leftRow.GetValue(j);
					if (leftValue == null)
					{
						// Null cells count as empty text, so a null next to "x" yields "x".
						leftValue = "";
					}
					object rightValue = rightRow.GetValue(j);
					if (rightValue == null)
					{
						rightValue = "";
					}
					result[i][j] = leftValue.ToString() + rightValue.ToString();
				}
			}
			else
			{
				// A scalar left entry is joined to the right entry's text, or stands alone when
				// the right entry is null.
				object other = right.GetValue(i);
				if (other != null)
				{
					result[i] = new object[1]
					{
						value.ToString() + other.ToString()
					};
				}
				else
				{
					result[i] = new object[1]
					{
						value.ToString()
					};
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Appends the text of suffix to every cell. A null suffix appends nothing.
	/// </summary>
	internal static object StringifyWithValue(Array values, object suffix)
	{
		object[][] result = new object[values.Length][];
		for (int i = 0; i < values.Length; i++)
		{
			object value = values.GetValue(i);
			// A null entry becomes a one-cell row holding just the suffix text. A non-null entry
			// that is not an array leaves its result row null.
			if (value == null)
			{
				result[i] = new object[1]
				{
					(suffix == null) ? "" : suffix.ToString()
				};
			}
			else if (value is Array)
			{
				Array row = (Array)value;
				result[i] = new object[row.Length];
				for (int j = 0; j < row.Length; j++)
				{
					object item = row.GetValue(j);
					if (item == null)
					{
						item = "";
					}
					object tail = suffix;
					if (tail == null)
					{
						tail = "";
					}
					result[i][j] = item.ToString() + tail.ToString();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Compares with NumericZalnenor.AreEqual. Two scalars give one result, two tables give a
	/// compared clone of the left table, and a scalar with a table gives the table itself.
	/// </summary>
	internal static object ApplyOperationNested(Workbook3 workbook, object left, object right)
	{
		if (!(left is object[][]) && !(right is object[][]))
		{
			return NumericZalnenor.AreEqual(workbook, left, right);
		}
		if (left is object[][] && right is object[][])
		{
			object[][] rightRows = (object[][])right;
			// The left table is cloned before cells are overwritten. Right rows are matched by
			// index, and each must be at least as long as its left row.
			object[][] result = JaggedArrayHelper.CloneJagged((object[][])left);
			for (int i = 0; i < result.Length; i++)
			{
				object[] row = result[i];
				if (row == null)
				{
					continue;
				}
				object[] otherRow = rightRows[i];
				for (int j = 0; j < row.Length; j++)
				{
					row[j] = NumericZalnenor.AreEqual(workbook, row[j], otherRow[j]);
				}
			}
			return result;
		}
		// The swap puts the table on the right, so AreEqual always gets the scalar first,
		// whichever side it came from.
		if (left is object[][])
		{
			object swap = left;
			left = right;
			right = swap;
		}
		object[][] rows = (object[][])right;
		for (int k = 0; k < rows.Length; k++)
		{
			object[] row = rows[k];
			if (row == null)
			{
				continue;
			}
			for (int l = 0; l < row.Length; l++)
			{
				object item = row[l];
				// This branch overwrites the table it was given, so the caller's table now holds
				// comparison results. Null cells stay null.
				if (item != null)
				{
					row[l] = NumericZalnenor.AreEqual(workbook, left, item);
				}
			}
		}
		return rows;
	}

	/// <summary>
	/// Maps NumericZalnenor.IsFalsy over every cell and returns a new table.
	/// </summary>
	internal static object MapUnaryOperation(Workbook3 workbook, object values)
	{
		Array array = (Array)values;
		object[][] result = new object[array.Length][];
		object value = array.GetValue(0);
		if (value is Array)
		{
			// All rows use the first row's width. Rows that are null map to true in every cell.
			int columns = ((Array)value).Length;
			for (int i = 0; i < array.Length; i++)
			{
				result[i] = new object[columns];
				value = array.GetValue(i);
				if (value != null)
				{
					Array row = (Array)value;
					for (int j = 0; j < columns; j++)
					{
						result[i][j] = NumericZalnenor.IsFalsy(workbook, row.GetValue(j));
					}
				}
				else
				{
					for (int j = 0; j < columns; j++)
					{
						result[i][j] = true;
					}
				}
			}
			return result;
		}
		// When the first entry is not an array, each entry is treated as a scalar and becomes a
		// one-cell row.
		for (int k = 0; k < array.Length; k++)
		{
			result[k] = new object[1];
			result[k][0] = NumericZalnenor.IsFalsy(workbook, array.GetValue(k));
		}
		return result;
	}

	/// <summary>
	/// Marks each cell true when it holds a double or DateTime, and false when it holds anything
	/// else or is null.
	/// </summary>
	internal static object FlagTypedElements(object values)
	{
		Array array = (Array)values;
		object[][] result = new object[array.Length][];
		int columns = 0;
		for (int i = 0; i < array.Length; i++)
		{
			if (array.GetValue(i) == null)
			{
				continue;
			}
			Array row = (Array)array.GetValue(i);
			if (i == 0)
			{
				// Width is fixed by row 0 only when row 0 is non-null. If row 0 is null, columns
				// stays 0 and every later row comes out empty.
				columns = row.Length;
			}
			result[i] = new object[columns];
			// Rows shorter than the width leave their trailing result cells null. Longer rows are
			// cut to the width.
			for (int j = 0; j < Math.Min(columns, row.Length); j++)
			{
				if (row.GetValue(j) != null)
				{
					switch (Type.GetTypeCode(row.GetValue(j).GetType()))
					{
					case TypeCode.Double:
					case TypeCode.DateTime:
						result[i][j] = true;
						break;
					default:
						result[i][j] = false;
						break;
					}
				}
				else
				{
					result[i][j] = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A double[][] is handled directly with Math.Abs. Any other array of rows goes cell by cell
	/// through NumericZalnenor.AbsoluteValue.
	/// </summary>
	internal static object AbsoluteMatrix(Workbook3 workbook, object values)
	{
		object[][] result;
		if (values is double[][])
		{
			double[][] numbers = (double[][])values;
			int columns = numbers[0].Length;
			result = new object[numbers.Length][];
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] == null)
				{
					continue;
				}
				// Rows are sized by the first row's width. A shorter row leaves trailing nulls,
				// and null rows stay null.
				result[i] = new object[columns];
				for (int j = 0; j < numbers[i].Length; j++)
				{
					result[i][j] = Math.Abs(numbers[i][j]);
				}
			}
			return result;
		}
		Array array = (Array)values;
		result = new object[array.Length][];
		for (int i = 0; i < array.Length; i++)
		{
			object value = array.GetValue(i);
			if (value == null)
			{
				continue;
			}
			Array row = (Array)value;
			result[i] = new object[row.Length];
			for (int j = 0; j < row.Length; j++)
			{
				object item = NumericZalnenor.AbsoluteValue(row.GetValue(j), workbook.BookModel().xga());
				// The first error cell ends the whole call, returning that error instead of a
				// table.
				if (item is ErrorValue2)
				{
					return item;
				}
				result[i][j] = item;
			}
		}
		return result;
	}

	/// <summary>
	/// Checks only the row count and the first row's width. Other rows are not compared.
	/// </summary>
	internal static bool HaveSameShape(Array first, Array second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		Array firstRow = (Array)first.GetValue(0);
		Array secondRow = (Array)second.GetValue(0);
		if (firstRow.Length == secondRow.Length)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Appends aligned numeric pairs to firstValues and secondValues, and returns null when all
	/// cells are done. The lists are added to, not cleared.
	/// </summary>
	internal static object CollectPairedValues(Workbook3 workbook, Array first, Array second, ArrayList firstValues, ArrayList secondValues)
	{
		int columns = ((Array)first.GetValue(0)).Length;
		for (int i = 0; i < first.Length; i++)
		{
			Array firstRow = (Array)first.GetValue(i);
			Array secondRow = (Array)second.GetValue(i);
			for (int j = 0; j < columns; j++)
			{
				object value = firstRow.GetValue(j);
				object value2 = secondRow.GetValue(j);
				// A pair with a null on either side is skipped, so both lists keep the same
				// length.
				if (value == null || value2 == null)
				{
					continue;
				}
				// An error in the first table is returned before one in the second at the same
				// cell. Cells already appended stay in the lists.
				if (value is ErrorValue2)
				{
					return value;
				}
				if (value2 is ErrorValue2)
				{
					return value2;
				}
				// Only double and DateTime pairs are kept. DateTime values are converted with
				// DateConverter.asia, so both lists hold the converted form. Pairs with any other
				// type, such as strings, are skipped.
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Double:
					switch (Type.GetTypeCode(value2.GetType()))
					{
					case TypeCode.Double:
						firstValues.Add(value);
						secondValues.Add(value2);
						break;
					case TypeCode.DateTime:
						firstValues.Add(value);
						secondValues.Add(DateConverter.asia((DateTime)value2, workbook.BookModel().xga()));
						break;
					}
					break;
				case TypeCode.DateTime:
					switch (Type.GetTypeCode(value2.GetType()))
					{
					case TypeCode.Double:
						firstValues.Add(DateConverter.asia((DateTime)value, workbook.BookModel().xga()));
						secondValues.Add(value2);
						break;
					case TypeCode.DateTime:
						firstValues.Add(DateConverter.asia((DateTime)value, workbook.BookModel().xga()));
						secondValues.Add(DateConverter.asia((DateTime)value2, workbook.BookModel().xga()));
						break;
					}
					break;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Counts empty cells, meaning nulls and zero-length strings. A null row adds the first row's
	/// width. Example: width 3 with rows [null] and [1, "", null] gives 3 + 2 = 5.
	/// </summary>
	internal static int CountElements(object values)
	{
		int count = 0;
		Array array = (Array)values;
		Array row = (Array)array.GetValue(0);
		int length = row.Length;
		for (int i = 0; i < array.Length; i++)
		{
			row = (Array)array.GetValue(i);
			if (row == null)
			{
				count += length;
				continue;
			}
			for (int j = 0; j < row.Length; j++)
			{
				object value = row.GetValue(j);
				if (value == null)
				{
					count++;
				}
				else if (value is string && ((string)value).Length == 0)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Counts boxed doubles, both inside row arrays and as top-level entries. DateTime values and
	/// numeric text are not counted.
	/// </summary>
	internal static int CountNumericElements(object values)
	{
		int count = 0;
		Array array = (Array)values;
		for (int i = 0; i < array.Length; i++)
		{
			object value = array.GetValue(i);
			if (value is Array)
			{
				Array row = (Array)value;
				for (int j = 0; j < row.Length; j++)
				{
					value = row.GetValue(j);
					if (value is double)
					{
						count++;
					}
				}
			}
			else if (value is double)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Converts every cell with ToNumericValue. Input that is not a double or object table gives
	/// ErrorValue2.Value.
	/// </summary>
	internal static object MapWithFlag(object values, bool flag)
	{
		object[][] result;
		if (values is double[][])
		{
			double[][] numbers = (double[][])values;
			result = new object[numbers.Length][];
			for (int i = 0; i < numbers.Length; i++)
			{
				// Null rows stay null, and each row keeps its own width.
				if (numbers[i] == null)
				{
					continue;
				}
				result[i] = new object[numbers[i].Length];
				for (int j = 0; j < numbers[i].Length; j++)
				{
					result[i][j] = CellValueHelpers.ToNumericValue(numbers[i][j], flag);
				}
			}
			return result;
		}
		if (values is object[][])
		{
			object[][] rows = (object[][])values;
			result = new object[rows.Length][];
			for (int k = 0; k < rows.Length; k++)
			{
				if (rows[k] == null)
				{
					continue;
				}
				result[k] = new object[rows[k].Length];
				for (int l = 0; l < rows[k].Length; l++)
				{
					result[k][l] = CellValueHelpers.ToNumericValue(rows[k][l], flag);
				}
			}
			return result;
		}
		return ErrorValue2.Value;
	}

	/// <summary>
	/// Input that is not an array counts as 0. Row cells count whenever they are non-null, whatever
	/// their type, but a top-level entry counts only when it is a double.
	/// </summary>
	internal static int CountLeafElements(object values)
	{
		int count = 0;
		if (!(values is Array))
		{
			return count;
		}
		Array array = (Array)values;
		for (int i = 0; i < array.Length; i++)
		{
			object value = array.GetValue(i);
			if (value is Array)
			{
				Array row = (Array)value;
				for (int j = 0; j < row.Length; j++)
				{
					value = row.GetValue(j);
					if (value != null)
					{
						count++;
					}
				}
			}
			else if (value is double)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Applies a rounding function chosen by mode: 0, 1 or -1. Any other mode leaves every result
	/// cell null. Every row uses the first row's width, and argument is passed unchanged to each
	/// call.
	/// </summary>
	internal static object ApplyOperationByMode(object[][] values, object argument, Workbook3 workbook, int mode)
	{
		int columns = values[0].Length;
		object[][] result = new object[values.Length][];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = new object[columns];
			for (int j = 0; j < columns; j++)
			{
				int selected = mode;
				if (selected == 0)
				{
					result[i][j] = NumericZalnenor.RoundToDigits(values[i][j], argument, workbook);
				}
				else if (selected == 1)
				{
					result[i][j] = NumericZalnenor.RoundWithContext(values[i][j], argument, workbook);
				}
				else if (selected == -1)
				{
					result[i][j] = NumericZalnenor.RoundSignificant(values[i][j], argument, workbook);
				}
			}
		}
		return result;
	}
}
