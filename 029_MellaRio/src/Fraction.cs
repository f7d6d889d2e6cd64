/*
 * Finds a rational approximation of a double through its continued fraction expansion, holding
 * each fraction as two doubles. Approximate grows a term list with AppendTerm, rebuilds a
 * candidate from the whole list with FromContinuedFraction after each term, and keeps the
 * candidate with the smallest absolute error. FromContinuedFraction folds the terms using Invert
 * and Add, and Add reduces each sum by a rounded Euclidean divisor.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

class Fraction
{
    /// <summary>
    /// Upper bound on the denominator digits that Approximate accepts; larger requests are clamped
    /// to it.
    /// </summary>
    const int MaxDigits = 9;
    /// <summary>
    /// Remainders below this make AppendTerm add no term and return zero, which ends the loop in
    /// Approximate.
    /// </summary>
    const double Epsilon = 1e-009;
    private double numerator;
    private double denominator;

    public Fraction(double numerator, double denominator)
    {
        if (denominator == 0.0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));
        }
        this.numerator = numerator;
        this.denominator = denominator;
    }

    public Fraction(double numerator) : this(numerator, 1.0)
    {
    }

    public double Numerator
    {
        get
        {
            return this.numerator;
        }
        set
        {
            this.numerator = value;
        }
    }

    public double Denominator
    {
        get
        {
            return this.denominator;
        }
        set
        {
            this.denominator = value;
        }
    }

    public int DigitCount
    {
        get
        {
            // Counts the decimal digits of the denominator by truncating its base-10 logarithm,
            // e.g. 100 gives 2 + 1 = 3 and 4 gives 0 + 1 = 1.
            return ((((int) Math.Log10(this.Denominator)) + 1));
        }
    }

    public static Fraction Add(Fraction first, Fraction second)
    {
        // Cross-multiplies to a common denominator, e.g. 1/3 + 1/1 gives 4 over 3 before
        // reduction.
        double d = (first.Numerator * second.Denominator) + (first.Denominator * second.Numerator);
        double d2 = second.Denominator * first.Denominator;
        double d3 = GreatestCommonDivisor(d, d2);
        d = d / d3;
        d2 = d2 / d3;
        return new Fraction(d, d2);
    }

    public static double Value(Fraction fraction)
    {
        return (fraction.Numerator / fraction.Denominator);
    }

    public static Fraction FromContinuedFraction(List<double> terms)
    {
        if (terms == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        int listLength = terms.Count;
        Fraction result = null;
        if (listLength > 0)
        {
            // Starts from the last term and folds backwards, each step taking term + 1/result, so
            // [0, 1, 3] becomes 3, then 1 + 1/3 = 4/3, then 0 + 3/4 = 3/4.
            double num2 = terms[listLength - 1];
            result = new Fraction(num2, 1.0);
            for (int i = listLength - 2; i >= 0; i--)
            {
                num2 = terms[i];
                result = Add(result.Invert(), FromDouble(num2));
            }
        }
        return result;
    }

    public static Fraction FromDouble(double value)
    {
        return new Fraction(value);
    }

    public Fraction Invert()
    {
        double numerator = this.numerator;
        // Swaps in place and returns the same instance, so the caller's fraction is changed rather
        // than copied.
        this.numerator = this.denominator;
        this.denominator = numerator;
        return this;
    }

    public static Fraction Approximate(double value, int maxDigits)
    {
        if (maxDigits < 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
        }
        maxDigits = Math.Min(maxDigits, MaxDigits);
        List<double> terms = new List<double>();
        double num = value;
        num = AppendTerm(terms, num);
        Fraction fraction = FromContinuedFraction(terms);
        double num2 = AbsoluteError(fraction, value);
        Fraction fraction2 = fraction;
        while (Math.Abs(num) > Epsilon)
        {
            num = AppendTerm(terms, num);
            fraction2 = FromContinuedFraction(terms);
            // Once a candidate's denominator has too many digits the expansion stops, and the best
            // earlier candidate is returned.
            if (fraction2.DigitCount > maxDigits)
            {
                break;
            }
            double num3 = AbsoluteError(fraction2, value);
            if (num3 < num2)
            {
                fraction = fraction2;
                num2 = num3;
            }
        }
        return fraction;
    }

    private static double GreatestCommonDivisor(double first, double second)
    {
        // Both operands are rounded to integers and ordered larger first before the remainder
        // loop.
        double num = Math.Round(Math.Max(first, second));
        double num2 = Math.Round(Math.Min(first, second));
        double num3 = num % num2;
        // A zero divisor yields 1 so that Add can still divide.
        if (num2 == 0.0)
        {
            return 1.0;
        }
        while (num3 != 0.0)
        {
            num = num2;
            num2 = num3;
            num3 = Math.Round((double) (num % num2));
        }
        return num2;
    }

    private static double AbsoluteError(Fraction fraction, double value)
    {
        return Math.Abs((double) (Value(fraction) - value));
    }

    private static double AppendTerm(List<double> terms, double value)
    {
        if (Math.Abs(value) < Epsilon)
        {
            return 0.0;
        }
        // The first term is the floor of the value itself; later terms floor the reciprocal of the
        // previous remainder, e.g. 0.75 yields the terms 0, 1 and 3.
        if (terms.Count != 0)
        {
            value = 1.0 / value;
        }
        double term = Math.Floor(value);
        terms.Add(term);
        return value - term;
    }

    public override string ToString()
    {
        return (this.numerator.ToString() + RecordTableEnumerator.b("", 0x12) + this.denominator.ToString());
    }
}
