/*
 * Numeric helpers: power and square sums over arrays, greedy numeral text, factorial-based counts,
 * rounding to even or odd integers, and divisor and multiple arithmetic. MultinomialCoefficient
 * and BinomialCoefficient build on Factorial. LeastCommonMultiple, ProductOverGcd and
 * ArrayGreatestCommonDivisor build on GreatestCommonDivisor. The paired-array sums loop over x's
 * length, so y must be at least as long.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpecialFunctions2
{
	internal static double WeightedPowerSum(double x, double n, double m, double[] coefficients)
	{
		// Adds coefficients[i] times x raised to n + i*m; e.g. x=2, n=1, m=2 with coefficients
		// {1,1} gives 2 + 8 = 10.
		double sum = 0d;
		double power = 1d;
		for (int i = 0; i < coefficients.Length; i++)
		{
			power = Math.Pow(x, n + i * m);
			sum += coefficients[i] * power;
		}
		return sum;
	}

	internal static double DifferenceOfSquaresSum(double[] x, double[] y)
	{
		double sum = 0d;
		for (int i = 0; i < x.Length; i++)
		{
			sum += x[i] * x[i] - y[i] * y[i];
		}
		return sum;
	}

	internal static double SumOfSquaredPairs(double[] x, double[] y)
	{
		double sum = 0d;
		for (int i = 0; i < x.Length; i++)
		{
			sum += x[i] * x[i] + y[i] * y[i];
		}
		return sum;
	}

	internal static double SquaredEuclideanDistance(double[] x, double[] y)
	{
		double sum = 0d;
		for (int i = 0; i < x.Length; i++)
		{
			sum += (x[i] - y[i]) * (x[i] - y[i]);
		}
		return sum;
	}

	internal static double SumOfSquares(double[] values)
	{
		double sum = 0d;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i] * values[i];
		}
		return sum;
	}

	internal static string ToRomanNumeral(int number, int form)
	{
		int[] values = new int[13]
		{
			1000, 900, 500, 400, 100, 90, 50, 40, 10, 9,
			5, 4, 1
		};
		string[] symbols = new string[13]
		{
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9),
			RecordTableEnumerator.b("", 9)
		};
		int index = 0;
		string text = "";
		// Greedy conversion: index only moves forward, to the largest value not above the
		// remaining number, and that value's symbol is appended; e.g. 14 takes 10, then 4. Zero or
		// negative input yields an empty string.
		while (number > 0)
		{
			for (; number < values[index]; index++)
			{
			}
			number -= values[index];
			text += symbols[index];
		}
		return text;
	}

	internal static double MultinomialCoefficient(int[] values)
	{
		int total = 0;
		double denominator = 1d;
		for (int i = 0; i < values.Length; i++)
		{
			total += values[i];
			denominator *= Factorial(values[i]);
		}
		// For {2,1} this is 3!/(2!·1!) = 3.
		return Factorial(total) / denominator;
	}

	internal static double GammaFloor(double value)
	{
		double sign = 0d;
		// Even integers, within 1e-14 and including zero, are returned unchanged.
		if (Math.Abs(value % 2.0) < 1E-14)
		{
			return value;
		}
		sign = ((value >= 0d) ? 1 : (-1));
		value = Math.Abs(value);
		// Otherwise the magnitude moves away from zero to the next even integer: 2.5 becomes 3,
		// then 4, and -1.2 becomes -2.
		value++;
		value = Math.Floor(value);
		if (value % 2.0 < 1E-14)
		{
			return sign * value;
		}
		return sign * (value + 1.0);
	}

	internal static double GammaCeiling(double value)
	{
		double sign = 0d;
		// Rounds up first, then pushes even results one step away from zero so the result is odd:
		// 3.5 gives 5, 2.3 gives 3, -2.5 gives -3 and 0 gives 1.
		value = Math.Ceiling(value);
		sign = ((value >= 0d) ? 1 : (-1));
		value = Math.Abs(value);
		if (value % 2.0 <= 1E-14)
		{
			return sign * (value + 1.0);
		}
		return sign * value;
	}

	internal static double LeastCommonMultiple(int a, int b)
	{
		return a * b / GreatestCommonDivisor(a, b);
	}

	internal static double ProductOverGcd(double[] values)
	{
		int gcd = (int)ArrayGreatestCommonDivisor(values);
		double result = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			// The gcd of all the values divides the running product once for each extra value; for
			// {4,6} this is 4*6/2 = 12.
			result = result * values[i] / gcd;
		}
		return result;
	}

	internal static double ArrayGreatestCommonDivisor(double[] values)
	{
		int gcd = (int)values[0];
		for (int i = 1; i < values.Length; i++)
		{
			gcd = (int)GreatestCommonDivisor(gcd, (int)values[i]);
		}
		return gcd;
	}

	internal static double GreatestCommonDivisor(int a, int b)
	{
		// Putting the larger value in a lets the loop start with a % b; for 12 and 18 it runs 18 %
		// 12 = 6, then 12 % 6 = 0, giving 6.
		if (a < b)
		{
			int temp = a;
			a = b;
			b = temp;
		}
		if (a == 0)
		{
			return b;
		}
		if (b == 0)
		{
			return a;
		}
		while (b != 0)
		{
			int temp = a % b;
			a = b;
			b = temp;
		}
		return a;
	}

	internal static double DoubleFactorial(int n)
	{
		double result = 1d;
		// Multiplies every second integer down from n; 7 gives 7*5*3 = 105, and any n of 1 or less
		// gives 1.
		while (n > 1)
		{
			result *= n;
			n -= 2;
		}
		return result;
	}

	internal static double Factorial(int n)
	{
		double result = 1d;
		int i = 2;
		while (i <= n)
		{
			result *= i;
			i++;
		}
		return result;
	}

	internal static object BinomialCoefficient(double n, double k)
	{
		// Returns NotAvailable when k exceeds n or either is negative. Otherwise both are
		// truncated to integers, so n=5, k=2 gives 120/(2*6) = 10.
		if (n < k)
		{
			return ErrorValue2.NotAvailable;
		}
		if (n < 0.0 || k < 0.0)
		{
			return ErrorValue2.NotAvailable;
		}
		int total = (int)n;
		int chosen = (int)k;
		return Factorial(total) / (Factorial(chosen) * Factorial(total - chosen));
	}
}
