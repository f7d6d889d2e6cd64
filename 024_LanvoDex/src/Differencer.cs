/*
 * Computes first differences of a double array, rejecting null or empty input before doing any
 * work.
 */
using System;

internal class Differencer
{
	internal static double[] Differences(double[] values)
	{
		Validate(values);
		double[] array = null;
		// A single value yields null rather than an empty array, because Validate has already
		// rejected null and zero-length input.
		if (values.Length <= 1)
		{
			return array;
		}
		array = new double[values.Length - 1];
		for (int i = 1; i < values.Length; i++)
		{
			// Each entry is the step from the previous value, so [3, 5, 9] gives [2, 4].
			array[i - 1] = values[i] - values[i - 1];
		}
		return array;
	}

	/// <summary>
	/// Throws ArgumentException for both a null and a zero-length array.
	/// </summary>
	private static void Validate(double[] values)
	{
		if (values == null)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Decode("R؜U\u0019F]W", 9));
		}
		if (values.Length == 0)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Decode("R؜U\u0019F]W", 9));
		}
	}
}
