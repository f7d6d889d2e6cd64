using System;
using System.Globalization;

/// <summary>
/// Provides helper methods for <see cref="Double"/> values.
/// </summary>
internal class DoubleUtil
{
    /// <summary>
    /// Prevents a default instance of <see cref="DoubleUtil"/> from being created.
    /// </summary>
    private DoubleUtil() { }

    /// <summary>
    /// Gets a 32-bit integer hash value for the specified <see cref="Double"/> value.
    /// </summary>
    /// <param name="num">The value to calculate hash value for.</param>
    /// <returns>A 32-bit integer hash value for the specified <see cref="Double"/> value.</returns>
    public static int HashOf(double num)
    {
        // Equal values give equal hashes, so this is fit for dictionary keys.
        return num.GetHashCode();
    }

    /// <summary>
    /// Returns a number nearest in value to the specified number rounded to a specified number of fractional digits.
    /// Midpoint values are rounded away from zero.
    /// </summary>
    /// <param name="num">The number to be rounded.</param>
    /// <param name="digits">The number of fractional digits.</param>
    /// <returns>The number nearest in value to the specified number.</returns>
    public static double RoundAway(double num, int digits)
    {
        // AwayFromZero rounds 2.5 to 3 and -2.5 to -3, where the default banker's rounding gives 2
        // and -2. Digits must be between 0 and 15.
        return Math.Round(num, digits, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Converts the specified <see cref="String"/> representation of a number to a <see cref="Double"/> equivalent.
    /// </summary>
    /// <param name="str">A string that contains the number to convert.</param>
    /// <returns>A double precision floating-point number that is equivalent to the numeric value or symbol specified in str.</returns>
    public static double ParseDouble(string str)
    {
        // Parsing with the invariant culture means a period is always the decimal separator,
        // whatever the current thread culture. A string that is not a number throws
        // FormatException, null throws ArgumentNullException, and out-of-range values become
        // infinity on this framework.
        return double.Parse(str, CultureInfo.InvariantCulture);
    }
}
