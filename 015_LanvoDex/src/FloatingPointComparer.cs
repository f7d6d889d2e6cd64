/*
 * Provides tolerance-based comparisons for doubles and for WPF Point, Rect, Size and Vector
 * values, plus NaN detection, near-zero and near-one tests and rounding. AreClose is the core
 * test: it scales its tolerance with the magnitudes of both inputs, and every geometry and
 * ordering helper builds on it. AreCloseWithinTolerance instead uses a fixed absolute bound taken
 * from a table that the static constructor fills before any member runs.
 */
using System;
using System.Runtime.InteropServices;

internal static class FloatingPointComparer
{
	internal const double MachineEpsilonDouble = 2.220446049250313e-16;

	internal const float MinNormalFloat = 1.175494e-38f;

	/// <summary>
	/// Absolute bounds indexed by decimal place, from 1.0 at index 0 down to 1E-16 at index 16.
	/// </summary>
	private static double[] Tolerances;

	public static bool AreClose(double value1, double value2)
	{
		if (value1 == value2)
		{
			return true;
		}
		// The tolerance grows with the operands' size, and the added 10 keeps it from collapsing
		// near zero. Comparing 1 with 1+1e-15 gives epsilon (1+1+10)×2.22e-16 ≈ 2.66e-15, delta ≈
		// -1e-15, so the result is true.
		double epsilon = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * MachineEpsilonDouble;
		double delta = value1 - value2;
		return -epsilon < delta && epsilon > delta;
	}

	public static bool AreCloseWithinTolerance(double value1, double value2, int toleranceIndex)
	{
		if (value1 == value2)
		{
			return true;
		}
		// An index outside 0..16 throws IndexOutOfRangeException, and index 3 means "differ by
		// less than 0.001".
		return Math.Abs(value1 - value2) < Tolerances[toleranceIndex];
	}

	public static bool ArePointsClose(System.Windows.Point point1, System.Windows.Point point2)
	{
		return AreClose(point1.X, point2.X) && AreClose(point1.Y, point2.Y);
	}

	public static bool AreRectsClose(System.Windows.Rect rect1, System.Windows.Rect rect2)
	{
		// Two empty rects count as close, and an empty rect is never close to a non-empty one.
		if (rect1.IsEmpty)
		{
			return rect2.IsEmpty;
		}
		return !rect2.IsEmpty
			&& AreClose(rect1.X, rect2.X)
			&& AreClose(rect1.Y, rect2.Y)
			&& AreClose(rect1.Height, rect2.Height)
			&& AreClose(rect1.Width, rect2.Width);
	}

	public static bool AreSizesClose(System.Windows.Size size1, System.Windows.Size size2)
	{
		return AreClose(size1.Width, size2.Width) && AreClose(size1.Height, size2.Height);
	}

	public static bool AreVectorsClose(System.Windows.Vector vector1, System.Windows.Vector vector2)
	{
		return AreClose(vector1.X, vector2.X) && AreClose(vector1.Y, vector2.Y);
	}

	public static bool IsGreaterThan(double value1, double value2)
	{
		// This requires a strict greater-than that also falls outside the AreClose band, so values
		// within rounding noise are not ordered.
		return value1 > value2 && !AreClose(value1, value2);
	}

	public static bool IsGreaterThanOrClose(double value1, double value2)
	{
		return value1 > value2 || AreClose(value1, value2);
	}

	public static bool IsLessThan(double value1, double value2)
	{
		return value1 < value2 && !AreClose(value1, value2);
	}

	public static bool IsLessThanOrClose(double value1, double value2)
	{
		return value1 < value2 || AreClose(value1, value2);
	}

	public static bool IsInUnitRange(double value)
	{
		// Values slightly below 0 or above 1, within the AreClose band, still count as in range.
		return IsGreaterThanOrClose(value, 0.0) && IsLessThanOrClose(value, 1.0);
	}

	public static bool IsNaNDouble(double value)
	{
		// The overlapping struct fields expose the double's raw bits without any numeric
		// conversion.
		DoubleBits doubleBits = default(DoubleBits);
		doubleBits.Value = value;
		ulong exponent = doubleBits.Bits & 18442240474082181120uL;
		ulong mantissa = doubleBits.Bits & 4503599627370495uL;
		if (exponent == 9218868437227405312uL || exponent == 18442240474082181120uL)
		{
			return mantissa != 0;
		}
		return false;
	}

	public static bool RectHasNaN(System.Windows.Rect rect)
	{
		return IsNaNDouble(rect.X)
			|| IsNaNDouble(rect.Y)
			|| IsNaNDouble(rect.Height)
			|| IsNaNDouble(rect.Width);
	}

	public static bool IsOne(double value)
	{
		// The fixed absolute threshold is ten times MachineEpsilonDouble and does not scale with
		// magnitude.
		return Math.Abs(value - 1.0) < 2.220446049250313e-15;
	}

	public static bool IsZero(double value)
	{
		return Math.Abs(value) < 2.220446049250313e-15;
	}

	public static int RoundToInt(double value)
	{
		// Rounds half away from zero: 2.5 becomes 3, -2.5 becomes (int)(-3.0) = -3, and 0 becomes
		// (int)(-0.5) = 0.
		if (0.0 < value)
		{
			return (int)(value + 0.5);
		}
		return (int)(value - 0.5);
	}

	static FloatingPointComparer()
	{
		Tolerances = new double[]
		{
			1.0,
			0.1,
			0.01,
			0.001,
			0.0001,
			1E-05,
			1E-06,
			1E-07,
			1E-08,
			1E-09,
			1E-10,
			1E-11,
			1E-12,
			1E-13,
			1E-14,
			1E-15,
			1E-16
		};
	}

	/// <summary>
	/// Value and Bits share offset 0, so writing one and reading the other reinterprets the same
	/// eight bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	private struct DoubleBits
	{
		[FieldOffset(0)]
		internal double Value;

		[FieldOffset(0)]
		internal ulong Bits;
	}
}
