/*
 * Computes the successive differences of an array of doubles, throwing ArgumentException on null
 * or empty input and returning null when only one value is given.
 */
using System;
using LanvoDex.Actions;

internal class ArrayDifferences
{
	internal static double[] Differences(double[] values)
	{
		ValidateInput(values);
		double[] array = null;
		if (values.Length > 1)
		{
			array = new double[values.Length - 1];
			for (int i = 1; i < values.Length; i++)
			{
				// For example, {1, 4, 9} yields {3, 5}.
				array[i - 1] = values[i] - values[i - 1];
			}
		}
		return array;
	}

	private static void ValidateInput(double[] values)
	{
		if (values == null || values.Length == 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", 14));
		}
	}
}
