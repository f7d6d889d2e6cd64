/*
 * Holds a fraction with a double numerator and denominator, and builds rational approximations of
 * a double through continued fractions. Approximate peels off integer parts with AddTerm and
 * rebuilds a fraction from the growing term list after each step. It keeps the candidate with the
 * smallest error until the remainder falls below 1e-9 or the denominator grows too long. Add
 * reduces each sum with Gcd, which rounds its operands to whole numbers.
 */
using System;
using System.Collections.Generic;

internal class Fraction2
{
  #region Constants
  private const int MaxDigits = 9;
  private const double Epsilon = 1e-9;
  #endregion

  private double m_numerator;
  private double m_denominator;

  public Fraction2 (double numerator, double denominator)
  {
    if (denominator == 0)
      throw new ArgumentOutOfRangeException (spr3814.spr5815 (0));

    m_numerator = numerator;
    m_denominator = denominator;
  }

  public Fraction2 (double numerator)
    : this (numerator, 1)
  {
  }

  public double Numerator
  {
    get
    {
      return m_numerator;
    }
    set
    {
      m_numerator = value;
    }
  }

  public double Denominator
  {
    get
    {
      return m_denominator;
    }
    set
    {
      m_denominator = value;
    }
  }

  /// <summary>
  /// The truncated base-10 logarithm plus one: 999 gives 3 and 1000 gives 4.
  /// </summary>
  public int DenominatorDigits
  {
    get
    {
      return (int)Math.Log10 (Denominator) + 1;
    }
  }

  #region Static functions
  /// <summary>
  /// Cross-multiplies and then divides both parts by their Gcd. For example, 1/2 + 1/4 gives 6/8,
  /// and Gcd(6, 8) = 2 reduces it to 3/4.
  /// </summary>
  public static Fraction2 Add (Fraction2 first, Fraction2 second)
  {
    double numerator = first.Numerator * second.Denominator + first.Denominator * second.Numerator;
    double denominator = second.Denominator * first.Denominator;

    double divisor = Gcd (numerator, denominator);

    return new Fraction2 (numerator / divisor, denominator / divisor);
  }

  public static double ToDouble (Fraction2 fraction)
  {
    return fraction.Numerator / fraction.Denominator;
  }

  /// <summary>
  /// Folds the terms from last to first, turning each step into term + 1/previous. Terms [0, 1, 3]
  /// give 3, then 1 + 1/3 = 4/3, then 0 + 3/4 = 3/4. An empty list returns null.
  /// </summary>
  public static Fraction2 FromContinuedFraction (List<double> terms)
  {
    if (terms == null) throw new ArgumentNullException (spr3814.spr5815 (0));

    int count = terms.Count;
    Fraction2 ret = null;

    if (count > 0)
    {
      double x = terms[count - 1];
      ret = new Fraction2 (x);

      for (int i = count - 2; i >= 0; i--)
      {
        x = terms[i];
        // Invert swaps the parts of ret in place. Add then builds a new instance, so the old ret
        // is no longer used.
        ret = Add (ret.Invert (), FromWhole (x));
      }
    }

    return ret;
  }

  public static Fraction2 FromWhole (double value)
  {
    return new Fraction2 (value);
  }
  #endregion
  #region Local Function

  public Fraction2 Invert ()
  {
    double temp = m_numerator;
    m_numerator = m_denominator;
    m_denominator = temp;

    return this;
  }

  #region Private Static local Function
  // converts a double to a ratio representation
  public static Fraction2 Approximate (double value, int maxDigits)
  {
    const int messageKey = 11;
    if (maxDigits < 1) throw new ArgumentOutOfRangeException (spr3814.spr5814 (messageKey));
    // don't start off working with insanely small numbers because anything smaller
    // than 1E-9 will cause us to pop out of the loop a lot sooner than we should
    maxDigits = Math.Min (maxDigits, MaxDigits);

    List<double> terms = new List<double> ();

    double currentValue = value;
    currentValue = AddTerm (terms, currentValue);
    Fraction2 best = FromContinuedFraction (terms);
    double bestError = GetError (best, value);

    Fraction2 candidate = best;
    // For 0.75 the terms grow as [0], [0, 1] and [0, 1, 3], giving 0/1, 1/1 and 3/4. The remainder
    // after 3 is below Epsilon, so the loop stops with the exact 3/4.
    while (Math.Abs (currentValue) > Epsilon)
    {
      currentValue = AddTerm (terms, currentValue);
      candidate = FromContinuedFraction (terms);

      // Stops at the first candidate whose denominator is too long. Later terms would only make
      // the denominator larger.
      if (candidate.DenominatorDigits > maxDigits)
        break;

      double error = GetError (candidate, value);
      if (error < bestError)
      {
        best = candidate;
        bestError = error;
      }
    }

    return best;
  }

  /// <summary>
  /// Euclid's algorithm on rounded values, for example 6, 4 → 4, 2 → remainder 0, which returns 2.
  /// A zero operand returns 1.
  /// </summary>
  private static double Gcd (double first, double second)
  {
    double max = Math.Round (Math.Max (first, second));
    double min = Math.Round (Math.Min (first, second));

    double mod = max % min;

    if (min == 0)
      return 1;

    while (mod != 0)
    {
      max = min;
      min = mod;
      mod = Math.Round (max % min);
    }
    return min;
  }

  private static double GetError (Fraction2 fraction, double value)
  {
    return Math.Abs (ToDouble (fraction) - value);
  }

  /// <summary>
  /// The first call keeps the value as it is. Later calls take the reciprocal of the previous
  /// remainder. In both cases the floor is stored and the fractional part returned. A value within
  /// Epsilon of zero adds no term.
  /// </summary>
  private static double AddTerm (List<double> terms, double value)
  {
    if (Math.Abs (value) < Epsilon)
      return 0;

    int count = terms.Count;

    if (count != 0)
      value = 1 / value;

    double integer_part = Math.Floor (value);
    terms.Add (integer_part);

    return value - integer_part;
  }
  #endregion

  #endregion

  /// <summary>
  /// Joins the numerator and denominator with a separator string from spr3814.spr5815(7).
  /// </summary>
  public override string ToString ()
  {
    return (m_numerator.ToString () + spr3814.spr5815 (7)) +
        m_denominator.ToString ();
  }
}
