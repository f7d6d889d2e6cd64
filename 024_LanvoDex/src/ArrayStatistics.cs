/*
 * Finds the largest or smallest value in an ArrayList of boxed doubles, or the smallest in a
 * double array, and can report its position. The ArrayList versions reject a null or empty list
 * through ValidateNotEmpty first. The overloads without an index forward to the out-index versions
 * and discard the position.
 */
using System;
using System.Resources;
using System.Collections;

class ArrayStatistics
{
	static internal double FindMax(ArrayList values, out int index)
	{
		ValidateNotEmpty(values);
		index = -1;
		double max = double.NegativeInfinity;
		for (int i = 0; i < values.Count; i++)
		{
			// Strict comparison keeps the first of equal maxima: for 3, 7, 7 the result is 7 at
			// index 1. Each item must be a boxed double, or the unbox throws.
			if ((double)values[i] > max)
			{
				max = (double)values[i];
				index = i;
			}
		}
		return max;
	}

	static internal void ValidateNotEmpty(ArrayList values)
	{
		if (values == null || values.Count == 0)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
	}

	static internal double FindMax(ArrayList values)
	{
		int index;
		return FindMax(values, out index);
	}

	static internal double FindMin(ArrayList values)
	{
		int index;
		return FindMin(values, out index);
	}

	static internal double FindMin(ArrayList values, out int index)
	{
		ValidateNotEmpty(values);
		index = -1;
		double min = double.PositiveInfinity;
		for (int i = 0; i < values.Count; i++)
		{
			if ((double)values[i] < min)
			{
				min = (double)values[i];
				index = i;
			}
		}
		return min;
	}

	static internal double FindMin(double[] values, out int index)
	{
		// An empty array skips the loop and returns PositiveInfinity with index -1.
		index = -1;
		double min = double.PositiveInfinity;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] < min)
			{
				min = values[i];
				index = i;
			}
		}
		return min;
	}
}
