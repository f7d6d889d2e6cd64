/*
 * Static helpers for angle conversion, clamping, rounding, tolerance comparison and multiplying a
 * row-major matrix by a vector.
 */
using System;

internal class MathHelper
{
	private MathHelper()
	{
	}

	public static double ToRadians(double degrees)
	{
		return 0.017453292519943295 * degrees;
	}

	public static double ToDegrees(double radians)
	{
		return 57.29577951308232 * radians;
	}

	public static double Clamp(double value, double min, double max)
	{
		// If min exceeds max, max wins: Clamp(5, 10, 3) gives Max = 10, then Min = 3.
		return Math.Min(Math.Max(value, min), max);
	}

	public static float Clamp(float value, float min, float max)
	{
		return Math.Min(Math.Max(value, min), max);
	}

	public static double[] Kronecker(double[] matrix, double[] vector)
	{
		int size = vector.Length;
		double[] array = new double[size];
		for (int i = 0; i < matrix.Length; i++)
		{
			// The entry at i is in row i / size and column i % size, so [1,2,3,4] times [5,6]
			// gives [17, 39]; a matrix.Length above size squared runs past the result array.
			array[i / size] += matrix[i] * vector[i % size];
		}
		return array;
	}

	public static int RoundToInt(double value)
	{
		// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
		return (int)Math.Round(value);
	}

	public static int TruncateToInt(double value)
	{
		return (int)value;
	}

	public static bool IsZero(double value)
	{
		// No nonzero double is smaller in magnitude than double.Epsilon, so this holds only for
		// zero.
		return Math.Abs(value) < double.Epsilon;
	}

	public static bool AlmostEqual(double first, double second)
	{
		return AlmostEqual(first, second, 1E-10);
	}

	public static bool AlmostEqual(double first, double second, double tolerance)
	{
		// The sign of the tolerance is ignored, and a zero tolerance is never met.
		return Math.Abs(first - second) < Math.Abs(tolerance);
	}
}
