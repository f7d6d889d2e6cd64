/*
 * Finds the largest or smallest double and its position in an ArrayList or a double array; the
 * ArrayList versions reject null or empty input first.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class StatisticsHelper
{
	internal static double MaxWithIndex(ArrayList values, out int index)
	{
		ValidateNotEmpty(values);
		index = -1;
		double result = double.NegativeInfinity;
		for (int i = 0; i < values.Count; i++)
		{
			// Strict > keeps the first of equal maxima, so [2.0, 5.0, 5.0] gives 5.0 at index 1;
			// elements must be boxed doubles or the cast throws.
			if ((double)values[i] > result)
			{
				result = (double)values[i];
				index = i;
			}
		}
		return result;
	}

	internal static void ValidateNotEmpty(ArrayList values)
	{
		if (values == null || values.Count == 0)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 17));
		}
	}

	internal static double Max(ArrayList values)
	{
		int index;
		return MaxWithIndex(values, out index);
	}

	internal static double Min(ArrayList values)
	{
		int index;
		return MinWithIndex(values, out index);
	}

	internal static double MinWithIndex(ArrayList values, out int index)
	{
		ValidateNotEmpty(values);
		index = -1;
		double result = double.PositiveInfinity;
		for (int i = 0; i < values.Count; i++)
		{
			if ((double)values[i] < result)
			{
				result = (double)values[i];
				index = i;
			}
		}
		return result;
	}

	internal static double MinWithIndex(double[] values, out int index)
	{
		// This overload has no empty check, so an empty array returns PositiveInfinity with index
		// -1.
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
