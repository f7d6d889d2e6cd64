/*
 * Looks up a value in a one-row or one-column block of a table and returns its 1-based position,
 * or an ErrorValue2 code. Match picks the direction from the row and column bounds and sends the
 * value by type to MatchNumber or MatchText, or does so for each element of a nested array. Both
 * read cells through ReadEntry, which resolves Cell3 entries with the evaluator and stores the
 * result back into the table. The workbook supplies the setting used when DateTime values are
 * turned into numbers. FindFirstEntry and FindLastEntry are static helpers that scan an object
 * array for occupied slots.
 */
using System;

internal class ObjectGraphCopier
{
	private FormulaEvaluator evaluator;

	private Workbook3 workbook;

	internal ObjectGraphCopier(FormulaEvaluator evaluator, Workbook3 workbook)
	{
		this.evaluator = evaluator;
		this.workbook = workbook;
	}

	/// <summary>
	/// Scans from high down to low for the first slot that is neither null nor an array whose first
	/// element is null. It then halves high toward low and returns the high it holds once the
	/// midpoint is at or below that slot. With low 0 and high 9, an entry at 3 returns 3, but an
	/// entry at 5 returns 9. Returns -1 if no slot qualifies.
	/// </summary>
	internal static int FindLastEntry(object[] items, int low, int high)
	{
		for (int index = high; index >= low; index--)
		{
			object item = items[index];
			if (item == null)
			{
				continue;
			}
			if (item is Array && ((object[])item)[0] == null)
			{
				continue;
			}
			while (low <= high)
			{
				int middle = (low + high) / 2;
				if (middle <= index)
				{
					return high;
				}
				high = middle - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the lowest index in low..high whose item is non-null and is not an array with a null
	/// first element, or -1 if none.
	/// </summary>
	internal static int FindFirstEntry(object[] items, int low, int high)
	{
		for (int index = low; index <= high; index++)
		{
			object item = items[index];
			if (item == null)
			{
				continue;
			}
			if (!(item is Array) || ((object[])item)[0] != null)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// A vertical read takes table[index][fixedIndex] and a horizontal read takes
	/// table[fixedIndex][index]. A missing row counts as an empty entry.
	/// </summary>
	private object ReadEntry(object[][] table, int fixedIndex, int index, bool vertical)
	{
		object[] line = vertical ? table[index] : table[fixedIndex];
		if (line == null)
		{
			return null;
		}
		int position = vertical ? fixedIndex : index;
		object entry = line[position];
		if (entry is Cell3)
		{
			entry = evaluator.ResolveValue((Cell3)entry);
			// Writing the resolved value back means each Cell3 is evaluated at most once per
			// table, however often the searches revisit it.
			line[position] = entry;
		}
		return entry;
	}

	/// <summary>
	/// The returned position is the 0-based offset plus 1, so a hit at offset 2 yields 3.
	/// </summary>
	private object Match(object value, object[][] table, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType)
	{
		if (value == null)
		{
			// A null lookup value is searched for as the number zero.
			value = 0d;
		}
		if (value is ErrorValue2)
		{
			return value;
		}
		bool vertical = true;
		int fixedIndex = 0;
		int low = 0;
		int high = lastRow - firstRow;
		// Only a block of exactly one row and several columns is searched horizontally. Anything
		// else searches down the rows, always at column offset 0.
		if (firstRow == lastRow)
		{
			vertical = lastColumn == firstColumn;
			if (!vertical)
			{
				high = lastColumn - firstColumn;
			}
		}
		object result = (ErrorValue2)8;
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Double:
			result = MatchNumber((double)value, table, low, high, fixedIndex, vertical, matchType);
			break;
		case TypeCode.DateTime:
			result = MatchNumber(DateConverter.asia((DateTime)value, workbook.BookModel().xga()), table, low, high, fixedIndex, vertical, matchType);
			break;
		case TypeCode.String:
			result = MatchText((string)value, table, low, high, fixedIndex, vertical, matchType);
			break;
		default:
		{
			Array values = value as Array;
			if (values == null)
			{
				result = MatchText(value.ToString(), table, low, high, fixedIndex, vertical, matchType);
				break;
			}
			// For an array lookup value, each inner element is matched on its own into a matching
			// jagged result. The first element that does not produce a position ends the call with
			// that result, and null elements leave null slots.
			object[][] results = new object[values.Length][];
			for (int i = 0; i < values.Length; i++)
			{
				Array line = (Array)values.GetValue(i);
				if (line == null)
				{
					continue;
				}
				results[i] = new object[line.Length];
				for (int j = 0; j < line.Length; j++)
				{
					object item = line.GetValue(j);
					if (item == null)
					{
						continue;
					}
					result = (ErrorValue2)8;
					switch (Type.GetTypeCode(item.GetType()))
					{
					case TypeCode.Double:
						result = MatchNumber((double)item, table, low, high, fixedIndex, vertical, matchType);
						break;
					case TypeCode.DateTime:
						result = MatchNumber(DateConverter.asia((DateTime)item, workbook.BookModel().xga()), table, low, high, fixedIndex, vertical, matchType);
						break;
					case TypeCode.String:
						result = MatchText((string)item, table, low, high, fixedIndex, vertical, matchType);
						break;
					}
					if (!(result is double))
					{
						return result;
					}
					results[i][j] = (double)result + 1d;
				}
			}
			return results;
		}
		}
		if (!(result is double))
		{
			return result;
		}
		return (double)result + 1d;
	}

	/// <summary>
	/// Returns a 0-based offset as a double, or (ErrorValue2)2 when nothing fits or matchType is
	/// not 0, 1 or -1.
	/// </summary>
	private object MatchText(string text, object[][] table, int low, int high, int fixedIndex, bool vertical, int matchType)
	{
		int found = -1;
		// The binary searches compare this upper-cased key with upper-cased entries, so case does
		// not affect their order.
		string key = text.ToUpper();
		switch (matchType)
		{
		// Type 0 scans every entry in order and returns the first one that passes the wildcard
		// comparison.
		case 0:
			for (int index = low; index <= high; index++)
			{
				object entry = ReadEntry(table, fixedIndex, index, vertical);
				if (entry == null)
				{
					continue;
				}
				if (TextHelpers.CompareWildcard(text, entry.ToString(), true) == 0)
				{
					return (double)index;
				}
			}
			return (ErrorValue2)2;
		// Type 1 expects ascending entries and keeps the last entry that is not greater than the
		// key. With A, C, E and key D, it settles on C at offset 1.
		case 1:
			while (low <= high)
			{
				int middle = (low + high) / 2;
				object entry = ReadEntry(table, fixedIndex, middle, vertical);
				// An empty midpoint gives no ordering, so the right half is searched first, then
				// the left half. If both fail, the best offset found so far is used.
				if (entry == null)
				{
					object result = MatchText(key, table, middle + 1, high, fixedIndex, vertical, matchType);
					if (result is ErrorValue2)
					{
						result = MatchText(key, table, low, middle - 1, fixedIndex, vertical, matchType);
					}
					if (!(result is ErrorValue2) || found == -1)
					{
						return result;
					}
					return (double)found;
				}
				int comparison = key.CompareTo(entry.ToString().ToUpper());
				if (comparison == 0)
				{
					found = middle;
					// On an exact hit, the search moves forward over equal entries, skipping empty
					// ones, so the last of a run of equal entries is returned.
					for (int next = middle + 1; next <= high; next++)
					{
						object following = ReadEntry(table, fixedIndex, next, vertical);
						if (following == null)
						{
							continue;
						}
						if (following.ToString().ToUpper() != key)
						{
							return (double)found;
						}
						found = next;
					}
					return (double)found;
				}
				if (comparison > 0)
				{
					found = middle;
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
			if (found == -1)
			{
				return (ErrorValue2)2;
			}
			return (double)found;
		// Type -1 mirrors type 1 for descending entries. It keeps the last entry that is not
		// smaller than the key.
		case -1:
			while (low <= high)
			{
				int middle = (low + high) / 2;
				object entry = ReadEntry(table, fixedIndex, middle, vertical);
				if (entry == null)
				{
					object result = MatchText(key, table, middle + 1, high, fixedIndex, vertical, matchType);
					if (!(result is ErrorValue2))
					{
						return result;
					}
					result = MatchText(key, table, low, middle - 1, fixedIndex, vertical, matchType);
					if (!(result is ErrorValue2) || found == -1)
					{
						return result;
					}
					return (double)found;
				}
				int comparison = key.CompareTo(entry.ToString().ToUpper());
				if (comparison == 0)
				{
					found = middle;
					for (int next = middle + 1; next <= high; next++)
					{
						object following = ReadEntry(table, fixedIndex, next, vertical);
						if (following == null)
						{
							continue;
						}
						if (following.ToString().ToUpper() != key)
						{
							return (double)found;
						}
						found = next;
					}
					return (double)found;
				}
				if (comparison < 0)
				{
					found = middle;
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
			if (found == -1)
			{
				return (ErrorValue2)2;
			}
			return (double)found;
		default:
			return (ErrorValue2)2;
		}
	}

	/// <summary>
	/// Scans linearly and stops at the first entry that breaks the expected order. DateTime entries
	/// are converted to numbers, and other non-number entries are skipped.
	/// </summary>
	private object MatchNumber(double number, object[][] table, int low, int high, int fixedIndex, bool vertical, int matchType)
	{
		int found = -1;
		for (int index = low; index <= high; index++)
		{
			object entry = ReadEntry(table, fixedIndex, index, vertical);
			if (entry == null)
			{
				continue;
			}
			if (entry is DateTime)
			{
				entry = DateConverter.asia((DateTime)entry, workbook.BookModel().xga());
			}
			if (!(entry is double))
			{
				continue;
			}
			double current = (double)entry;
			// The double.Epsilon tolerance makes this an exact equality test in practice.
			if (Math.Abs(number - current) < double.Epsilon)
			{
				if (matchType != 1)
				{
					return (double)index;
				}
				found = index;
				// For type 1, the result moves forward over equal numbers so that the last one is
				// returned. Only double entries are compared here, and other entries are passed
				// over.
				for (int next = index + 1; next <= high; next++)
				{
					object following = ReadEntry(table, fixedIndex, next, vertical);
					if (!(following is double))
					{
						continue;
					}
					if (!(Math.Abs(number - (double)following) < double.Epsilon))
					{
						return (double)found;
					}
					found = next;
				}
				return (double)found;
			}
			// With ascending 1, 3, 5 and number 4 under type 1, offsets 0 and 1 are kept, and 5
			// stops the scan with offset 1.
			switch (matchType)
			{
			case -1:
				if (number > current)
				{
					if (found != -1)
					{
						return (double)found;
					}
					return (ErrorValue2)2;
				}
				found = index;
				break;
			case 1:
				if (number < current)
				{
					if (found != -1)
					{
						return (double)found;
					}
					return (ErrorValue2)2;
				}
				found = index;
				break;
			}
		}
		// Type 0 only succeeds through the exact-match return above.
		if (matchType == 0 || found == -1)
		{
			return (ErrorValue2)2;
		}
		return (double)found;
	}
}
