/*
 * Compares floating-point numbers within a tolerance, rounds floats to a set number of decimals,
 * and copies a stream into memory. Compare picks a loose or strict tolerance and hands off to
 * CompareWithTolerance, while CompareApprox applies its own tolerance to the absolute difference.
 */
using System;
using System.IO;
internal static class NumericHelper
{
	public const double LooseTolerance = 0.75;
	public const double StrictTolerance = 0.5;
	internal static Stream CopyStream(Stream input)
	{
		Stream stream = new MemoryStream();
		input.CopyTo(stream);
		// Both streams are rewound, so the input must allow setting Position.
		input.Position = 0L;
		stream.Position = 0L;
		return stream;
	}
	public static int Compare(double first, double second, bool loose)
	{
		if (loose)
		{
			return CompareWithTolerance(first, second, LooseTolerance);
		}
		return CompareWithTolerance(first, second, StrictTolerance);
	}
	public static int Compare(double first, double second)
	{
		return Compare(first, second, true);
	}
	public static int CompareWithTolerance(double first, double second, double tolerance)
	{
		if (first > second)
		{
			// With 3.6 and 3.0, the strict gap 0.6 is not under 0.5, so the result is 1; the loose
			// tolerance gives 0.
			if (!(first - second < tolerance))
			{
				return 1;
			}
			return 0;
		}
		// Equal values and NaN operands reach here and count as equal.
		if (!(first < second))
		{
			return 0;
		}
		if (!(second - first < tolerance))
		{
			return -1;
		}
		return 0;
	}
	public static sbyte CompareApprox(float first, float second, float tolerance)
	{
		if (Math.Abs(first - second) < tolerance)
		{
			return 0;
		}
		if (first > second)
		{
			return 1;
		}
		return -1;
	}
	public static sbyte CompareApprox(double first, double second, double tolerance)
	{
		if (Math.Abs(first - second) < tolerance)
		{
			return 0;
		}
		if (first > second)
		{
			return 1;
		}
		return -1;
	}
	public static float Round(float value, byte digits)
	{
		double factor = 1.0;
		// Digits of 0 or above 6 keep a factor of 1, which rounds to a whole number.
		switch (digits)
		{
		case 1:
			factor = 10.0;
			break;
		case 2:
			factor = 100.0;
			break;
		case 3:
			factor = 1000.0;
			break;
		case 4:
			factor = 10000.0;
			break;
		case 5:
			factor = 100000.0;
			break;
		case 6:
			factor = 1000000.0;
			break;
		}
		// Math.Round rounds halves to even, so 0.125 with two digits becomes 12.5, then 12, then
		// 0.12.
		int rounded = (int)Math.Round(value * factor);
		return (float)(rounded / factor);
	}
	public static float Round(float value)
	{
		return Round(value, 2);
	}
	public static int RoundToInt(float value, int digits)
	{
		// The cast drops any fraction left when digits is above zero.
		return (int)Math.Round((double)value, digits);
	}
}
