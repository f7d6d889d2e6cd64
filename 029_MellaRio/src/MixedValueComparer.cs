/*
 * Orders boxed values of mixed types for sorting. In ascending order, non-null values of
 * unrecognized types come first, then ints and doubles compared by value, then strings, then
 * DateTime values, with null last. Descending reverses every one of these results. Values of the
 * same known type use their own CompareTo, and an int compared with a double is first converted to
 * a double.
 */
using System;
using System.Collections;

internal class MixedValueComparer : IComparer
{
	/// <summary>
	/// When false, each branch swaps its operands or flips the sign of its fixed answer.
	/// </summary>
	private bool ascending;

	internal MixedValueComparer(bool ascending)
	{
		this.ascending = ascending;
	}

	public int Compare(object x, object y)
	{
		if (x is string)
		{
			if (y is string)
			{
				if (ascending)
				{
					// String.CompareTo is culture-sensitive, so the order of strings depends on
					// the current culture.
					return ((string)x).CompareTo((string)y);
				}
				return ((string)y).CompareTo((string)x);
			}
			if (y is int)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (y is double)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (y is DateTime)
			{
				if (!ascending)
				{
					return 1;
				}
				return -1;
			}
			// Any other non-null type sorts before a string when ascending.
			if (y != null)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (!ascending)
			{
				return 1;
			}
			return -1;
		}
		if (x is double)
		{
			if (y is double)
			{
				if (ascending)
				{
					return ((double)x).CompareTo((double)y);
				}
				return ((double)y).CompareTo((double)x);
			}
			if (y is int)
			{
				// The int passes through EnumTextConverter2's string conversion and parse to
				// become a double, which is then compared numerically with x.
				double converted = EnumTextConverter2.ParseDouble(EnumTextConverter2.ToInvariantString((int)y));
				if (!ascending)
				{
					return converted.CompareTo((double)x);
				}
				return ((double)x).CompareTo(converted);
			}
			if (y is string)
			{
				if (!ascending)
				{
					return 1;
				}
				return -1;
			}
			if (y is DateTime)
			{
				if (!ascending)
				{
					return 1;
				}
				return -1;
			}
			if (y != null)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (!ascending)
			{
				return 1;
			}
			return -1;
		}
		if (x is int)
		{
			if (y is int)
			{
				if (ascending)
				{
					return ((int)x).CompareTo((int)y);
				}
				return ((int)y).CompareTo((int)x);
			}
			if (y is double)
			{
				// Mirror of the double-versus-int case, with the int now on the left.
				double converted = EnumTextConverter2.ParseDouble(EnumTextConverter2.ToInvariantString((int)x));
				if (!ascending)
				{
					return ((double)y).CompareTo(converted);
				}
				return converted.CompareTo((double)y);
			}
			if (y is string)
			{
				if (!ascending)
				{
					return 1;
				}
				return -1;
			}
			if (y is DateTime)
			{
				if (!ascending)
				{
					return 1;
				}
				return -1;
			}
			if (y != null)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (!ascending)
			{
				return 1;
			}
			return -1;
		}
		// In ascending order, DateTime sorts after numbers and strings but before null.
		if (x is DateTime)
		{
			if (y is DateTime)
			{
				if (ascending)
				{
					DateTime first = (DateTime)x;
					return first.CompareTo((DateTime)y);
				}
				DateTime second = (DateTime)y;
				return second.CompareTo((DateTime)x);
			}
			if (y is int)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (y is double)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (y is string)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (y != null)
			{
				if (!ascending)
				{
					return -1;
				}
				return 1;
			}
			if (!ascending)
			{
				return 1;
			}
			return -1;
		}
		// x is not a known type: a non-null x sorts before any known type or null ascending, and
		// equal to another value of an unknown type.
		if (x != null)
		{
			if (y != null && !(y is string) && !(y is int) && !(y is double) && !(y is DateTime))
			{
				return 0;
			}
			if (!ascending)
			{
				return 1;
			}
			return -1;
		}
		// Both null gives 0; x null with y of another type returns 1 ascending and
		// descending -1.
		if (y == null)
		{
			return 0;
		}
		if (!ascending)
		{
			return -1;
		}
		return 1;
	}
}
