/*
 * Parses strings into float, int and double using one shared NumberFormatInfo whose decimal
 * separator is set once in the static constructor. Each parse ignores the TryParse result, so
 * unreadable text yields 0.
 */
using System;
using System.Globalization;
using Spire.DataExport.Common;

/// <summary>
/// Parses numbers with a fixed decimal separator.
/// </summary>
internal class NumberParser
{
    private static NumberFormatInfo m_format;

    public static NumberFormatInfo InvariantFormat
    {
        get { return m_format; }
    }

    static NumberParser()
    {
        m_format = new NumberFormatInfo();
        m_format.NumberDecimalSeparator = FormatsExport.b("", 12);
    }

    public static bool IsWholeNumber(double value)
    {
        // A value of 65535 or more fails, and so does NaN, because the comparison is false. For
        // example, 3.0 counts as whole and 3.5 does not.
        if (!(value < 65535d))
        {
            return false;
        }
        return Math.Ceiling(value) == value;
    }

    public static float ParseFloat(string value)
    {
        double result = 0d;
        double.TryParse(value, NumberStyles.Float, m_format, out result);
        return (float)result;
    }

    public static int ParseInt(string value)
    {
        double result = 0d;
        double.TryParse(value, NumberStyles.Integer, m_format, out result);
        // Integer style rejects a decimal separator, so text such as a fraction yields 0.
        return (int)result;
    }

    public static double ParseDouble(string value)
    {
        double result = 0d;
        double.TryParse(value, NumberStyles.Float, m_format, out result);
        return result;
    }

    public NumberParser()
    {
    }
}
