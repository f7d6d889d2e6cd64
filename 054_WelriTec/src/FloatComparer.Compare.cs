// Tolerant comparison of two measures, under the names the layouters and writers call it by (Compare with a tolerance, taldaren, cnf, aayf, ᜀ).
using System;

internal partial class FloatComparer
{
	// Values closer than the tolerance count as equal (0); otherwise 1 when the first is larger, else -1.
	// Without a tolerance the comparer's own 0.0001 is used.
	internal static int Compare(double x, double y, double tolerance)
	{
		if (Math.Abs(x - y) < tolerance)
		{
			return 0;
		}
		if (x > y)
		{
			return 1;
		}
		return -1;
	}

	internal static int taldaren(double x, double y)
	{
		return Compare(x, y, 0.0001);
	}

	internal static int taldaren(double x, double y, double tolerance)
	{
		return Compare(x, y, tolerance);
	}

	internal static int cnf(double x, double y)
	{
		return Compare(x, y, 0.0001);
	}

	internal static int cnf(double x, double y, double tolerance)
	{
		return Compare(x, y, tolerance);
	}

	internal static int aayf(double x, double y)
	{
		return Compare(x, y, 0.0001);
	}

	internal static int aayf(double x, double y, double tolerance)
	{
		return Compare(x, y, tolerance);
	}

	internal static int ᜀ(double x, double y, double tolerance)
	{
		return Compare(x, y, tolerance);
	}
}
