/*
 * Static numeric helpers for angle conversion, clamping, rounding, tolerance comparison and a flat
 * matrix-vector product.
 */
using System;

internal partial class MathUtil
{
	private MathUtil()
	{
	}

	public static double DegreesToRadians(double degrees)
	{
		return (Math.PI / 180.0) * degrees;
	}

	public static double RadiansToDegrees(double radians)
	{
		return (180.0 / Math.PI) * radians;
	}

	public static double Clamp(double value, double min, double max)
	{
		return Math.Min(Math.Max(value, min), max);
	}

	public static float Clamp(float value, float min, float max)
	{
		return Math.Min(Math.Max(value, min), max);
	}

	public static double[] MultiplyVector(double[] matrix, double[] vector)
	{
		int size = vector.Length;
		double[] result = new double[size];
		for (int i = 0; i < matrix.Length; i++)
		{
			// The matrix is row-major, with rows as long as the vector, and must hold at most
			// size*size entries: [a, b, c, d] times [x, y] gives [ax + by, cx + dy].
			result[i / size] += matrix[i] * vector[i % size];
		}
		return result;
	}

	public static int RoundToInt(double value)
	{
		// Math.Round uses banker's rounding by default, so 2.5 gives 2.
		return (int)Math.Round(value);
	}

	public static int TruncateToInt(double value)
	{
		return (int)value;
	}

	public static bool IsZero(double value)
	{
		// double.Epsilon is the smallest positive double, so only zero passes this test.
		return Math.Abs(value) < double.Epsilon;
	}

	public static bool AreEqual(double first, double second)
	{
		return AreEqual(first, second, 1E-10);
	}

	public static bool AreEqual(double first, double second, double tolerance)
	{
		return Math.Abs(first - second) < Math.Abs(tolerance);
	}
}
