/*
 * Finds the largest or smallest value in a list of boxed doubles or in a double array, and can
 * report the position of that value. The list overloads check for null or empty input first.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class ListStatistics
{
	internal static double FindMax(ArrayList list, out int index)
	{
		ListStatistics.EnsureNotEmpty(list);
		index = -1;
		double result = double.NegativeInfinity;
		for (int i = 0; i < list.Count; i++)
		{
			// The strict comparison keeps the first of equal maxima: {2.0, 5.0, 5.0} returns 5.0
			// with index 1. If every element is NaN, the result stays negative infinity and the
			// index stays -1.
			if ((double)list[i] > result)
			{
				result = (double)list[i];
				index = i;
			}
		}
		return result;
	}

	/// <summary>
	/// Both null and empty lists are rejected. Elements that are not boxed doubles fail later, when
	/// they are unboxed.
	/// </summary>
	internal static void EnsureNotEmpty(ArrayList list)
	{
		if (list != null && list.Count != 0)
		{
			return;
		}
		throw new ArgumentException(PdfNamedAction.b("", 4));
	}

	internal static double FindMax(ArrayList list)
	{
		int index;
		return ListStatistics.FindMax(list, out index);
	}

	internal static double FindMin(ArrayList list)
	{
		int index;
		return ListStatistics.FindMin(list, out index);
	}

	internal static double FindMin(ArrayList list, out int index)
	{
		ListStatistics.EnsureNotEmpty(list);
		index = -1;
		double result = double.PositiveInfinity;
		for (int i = 0; i < list.Count; i++)
		{
			if ((double)list[i] < result)
			{
				result = (double)list[i];
				index = i;
			}
		}
		return result;
	}

	/// <summary>
	/// The array overload skips the emptiness check, so an empty array returns positive infinity
	/// with index -1.
	/// </summary>
	internal static double FindMin(double[] values, out int index)
	{
		index = -1;
		double result = double.PositiveInfinity;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] < result)
			{
				result = values[i];
				index = i;
			}
		}
		return result;
	}
}
