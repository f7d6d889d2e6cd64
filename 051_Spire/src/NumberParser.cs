/*
 * Parses numbers with one shared NumberFormatInfo whose decimal separator is set from a shared
 * string in the static constructor. The parsers never throw: TryParse leaves 0 on bad or null
 * input, so unparsable text yields 0.
 */
using System;
using System.Globalization;
using Spire.DataExport.CollectionEditors;

class NumberParser
{
    private static NumberFormatInfo numformat;

    public static NumberFormatInfo NumberFormat
    {
        get { return NumberParser.numformat; }
    }
    static NumberParser()
    {
        numformat = new NumberFormatInfo();

        numformat.NumberDecimalSeparator = HyperlinksCollectionEditor._z;
    }

    static public bool IsWholeNumber(double v)
    {
        // Only values below 65535 can be whole. For example, 3.0 and -2.0 return true, while 3.5
        // and 70000 return false.
        if (v < 65535)
        {
            return Math.Ceiling(v) == v;
        }

        return false;

    }

    static public float ParseFloat(string value)
    {
        double result = 0;

        double.TryParse(value, NumberStyles.Float, NumberParser.numformat, out result);

        // Narrowing to float keeps only about seven significant digits.
        return (float)result;

    }
    static public int ParseInt(string value)
    {
        double result = 0;

        // NumberStyles.Integer rejects a decimal point, so "2.5" fails and returns 0.
        double.TryParse(value, NumberStyles.Integer, numformat, out result);

        return (int)result;
    }
    static public double ParseDouble(string value)
    {
        double result = 0;

        double.TryParse(value, NumberStyles.Float, numformat, out result);

        return result;
    }
}
