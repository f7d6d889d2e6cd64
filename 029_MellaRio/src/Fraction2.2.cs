/*
 * Represents a fraction as two doubles and finds a close fraction for a decimal value. Approximate
 * expands the value into continued-fraction terms one at a time through NextTerm. It rebuilds a
 * fraction from all terms so far with FromContinuedFraction and keeps the candidate nearest the
 * value. FromContinuedFraction folds the terms from last to first using Invert and Add, and Add
 * reduces each sum through GreatestCommonDivisor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class Fraction2
{
	private const int MaxDigits = 9;
	private const double Epsilon = 1E-09;
	private double numerator;
	private double denominator;

	public Fraction2(double numerator, double denominator)
	{
		int num = 9;
		if (denominator == 0.0)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", num));
		}
		this.numerator = numerator;
		this.denominator = denominator;
	}

	public Fraction2(double numerator)
		: this(numerator, 1.0)
	{
	}

	public double Numerator
	{
		get
		{
			return numerator;
		}
		set
		{
			numerator = value;
		}
	}

	public double Denominator
	{
		get
		{
			return denominator;
		}
		set
		{
			denominator = value;
		}
	}

	public int DigitCount
	{
		get
		{
			// Counts the decimal digits of the denominator's integer part: 1 gives 1, 10 gives 2
			// and 99 gives 2.
			return (int)Math.Log10(Denominator) + 1;
		}
	}

	public static Fraction2 Add(Fraction2 left, Fraction2 right)
	{
		// Cross-multiplies, then reduces by the common divisor: 1/2 + 1/3 gives 5/6, with divisor
		// 1.
		double num = left.Numerator * right.Denominator + left.Denominator * right.Numerator;
		double num2 = right.Denominator * left.Denominator;
		double num3 = GreatestCommonDivisor(num, num2);
		num /= num3;
		num2 /= num3;
		return new Fraction2(num, num2);
	}

	public static double ToDouble(Fraction2 fraction)
	{
		return fraction.Numerator / fraction.Denominator;
	}

	public static Fraction2 FromContinuedFraction(List<double> terms)
	{
		if (terms == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
		}
		int count = terms.Count;
		Fraction2 result = null;
		if (count <= 0)
		{
			return result;
		}
		double term = terms[count - 1];
		result = new Fraction2(term, 1.0);
		for (int index = count - 2; index >= 0; index--)
		{
			term = terms[index];
			// Each step computes 1/result + term, so terms [0, 2] start at 2/1 and become 1/2 +
			// 0/1 = 1/2.
			result = Add(result.Invert(), FromDouble(term));
		}
		return result;
	}

	public static Fraction2 FromDouble(double value)
	{
		return new Fraction2(value);
	}

	public Fraction2 Invert()
	{
		// Swaps in place and returns the same instance, so every holder of the instance sees the
		// change.
		double num = numerator;
		numerator = denominator;
		denominator = num;
		return this;
	}

	public static Fraction2 Approximate(double value, int maxDigits)
	{
		if (maxDigits < 1)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4));
		}
		// Caps the digit limit at 9. For example, 0.5 yields terms [0, 2] with remainder 0, which
		// gives 1/2 with error 0.
		maxDigits = Math.Min(maxDigits, MaxDigits);
		List<double> terms = new List<double>();
		double remainder = value;
		remainder = NextTerm(terms, remainder);
		Fraction2 best = FromContinuedFraction(terms);
		double bestError = GetError(best, value);
		Fraction2 candidate = best;
		while (Math.Abs(remainder) > Epsilon)
		{
			remainder = NextTerm(terms, remainder);
			candidate = FromContinuedFraction(terms);
			// Stops once a denominator needs more digits than allowed, and that oversize candidate
			// is never kept.
			if (candidate.DigitCount > maxDigits)
			{
				break;
			}
			double error = GetError(candidate, value);
			if (error < bestError)
			{
				best = candidate;
				bestError = error;
			}
		}
		return best;
	}

	private static double GreatestCommonDivisor(double first, double second)
	{
		// Rounds the operands so the modulo loop works on whole values; 6 and 4 give remainders 2
		// and then 0, returning 2.
		double larger = Math.Round(Math.Max(first, second));
		double smaller = Math.Round(Math.Min(first, second));
		double remainder = larger % smaller;
		if (smaller == 0.0)
		{
			return 1.0;
		}
		while (remainder != 0.0)
		{
			larger = smaller;
			smaller = remainder;
			remainder = Math.Round(larger % smaller);
		}
		return smaller;
	}

	private static double GetError(Fraction2 fraction, double value)
	{
		return Math.Abs(ToDouble(fraction) - value);
	}

	private static double NextTerm(List<double> terms, double value)
	{
		if (Math.Abs(value) < Epsilon)
		{
			return 0.0;
		}
		if (terms.Count != 0)
		{
			// Only the first term skips the reciprocal, since it is the integer part; later terms
			// come from inverting the previous fractional remainder.
			value = 1.0 / value;
		}
		double whole = Math.Floor(value);
		terms.Add(whole);
		return value - whole;
	}

	public override string ToString()
	{
		return numerator.ToString() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16) + denominator.ToString();
	}
}
