/*
 * Static wrappers for hashing a double, rounding midpoints away from zero, and culture-invariant
 * parsing.
 */
using System;

internal class NumberHelper
{
    private NumberHelper() { }
    public static int HashOf(double value) { return value.GetHashCode(); }
    /// <summary>
    /// For example, 2.5 at 0 digits gives 3 and -2.5 gives -3.
    /// </summary>
    public static double RoundHalfAwayFromZero(double value, int digits) { return Math.Round(value, digits, MidpointRounding.AwayFromZero); }
    public static double ParseInvariant(string value) { return double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
}
