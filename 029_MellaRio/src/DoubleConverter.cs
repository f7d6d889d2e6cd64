/*
 * Turns a boxed double, int or DateTime into a boxed double, passing dates with the 1904 flag to
 * FormatDetector.ToSerialDate; any other input, null included, yields null.
 */
using System;

internal class DoubleConverter
{
    internal static object ToDouble(object obj, bool is1904)
    {
        if (obj is double)
        {
            return (double)obj;
        }
        if (obj is int)
        {
            return (double)((int)obj);
        }
        if (obj is DateTime)
        {
            return FormatDetector.ToSerialDate((DateTime)obj, is1904);
        }
        return null;
    }
}
