/*
 * Static helpers for hashing, rounding and parsing doubles; the private constructor blocks
 * instances.
 */
using System;


using System.Globalization;


internal partial class NumericHelper
{
	private NumericHelper()
	{
	}

	public static int DoubleHashCode(double value)
	{
		return value.GetHashCode();
	}

	public static double RoundAwayFromZero(double value, int digits)
	{
		// Midpoints go away from zero: 2.5 to 0 digits gives 3, where the default gives 2.
		return Math.Round(value, digits, MidpointRounding.AwayFromZero);
	}

	public static double ParseInvariant(string text)
	{
		return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
	}
}
