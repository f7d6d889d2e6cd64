/*
 * Implements engineering worksheet functions, each returning either a computed value or an
 * ErrorValue2 code, which is why the public entry points return object. The complex-number
 * functions parse their string arguments into ComplexNumber, delegate the arithmetic to it and
 * usually return its text form. Unit conversion looks units up in dictionaries that are built on
 * first use and kept in shared LookupTables fields, and it converts temperatures through Celsius.
 * Base conversion checks the argument range first, then calls one of two shared helpers that read
 * and write 10-digit two's-complement text. The error function and Bessel functions use piecewise
 * polynomial or rational approximations, and Bessel orders above 1 are reached by recurrence from
 * the order-0 and order-1 values.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Provides the engineering worksheet functions.
/// </summary>
internal class EngineeringFunctions
{
    #region Complex numbers

    internal static object MakeComplex(double real, double imaginary, string suffix)
    {
        if (suffix.Equals("") || suffix.Equals(""))
        {
            return new ComplexNumber(real, imaginary, suffix).ToString();
        }
        return ErrorValue2.VALUE;
    }

    /// <summary>
    /// Builds a ComplexNumber from the two parts and returns its text, so the output follows
    /// whatever formatting ComplexNumber.ToString applies.
    /// </summary>
    internal static object FormatComplex(double real, double imaginary)
    {
        return new ComplexNumber(real, imaginary).ToString();
    }

    /// <summary>
    /// Starts from the parameterless ComplexNumber and folds each parsed string into it with Add,
    /// in array order; an empty array returns the text of that starting value unchanged.
    /// </summary>
    internal static object SumComplexNumbers(string[] numbers)
    {
        ComplexNumber sum = new ComplexNumber();
        for (int i = 0; i < numbers.Length; i++)
        {
            // Each element is parsed on its own; how malformed text is handled is left to the
            // ComplexNumber string constructor.
            ComplexNumber number = new ComplexNumber(numbers[i]);
            sum = sum.Add(number);
        }
        return sum.ToString();
    }

    /// <summary>
    /// Parses both operands and returns the text of first minus second; swapping the arguments
    /// changes the sign of the result.
    /// </summary>
    internal static object ComplexDifference(string first, string second)
    {
        ComplexNumber c = new ComplexNumber(first);
        ComplexNumber d = new ComplexNumber(second);

        return c.Subtract(d).ToString();
    }

    internal static object ComplexReciprocal(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Real;
    }

    internal static object ComplexArgument(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Imaginary;
    }

    /// <summary>
    /// Seeds the product with the first element rather than a neutral value, so an empty array
    /// throws IndexOutOfRangeException and a one-element array returns that element's own text.
    /// </summary>
    internal static object ProductComplexNumbers(string[] numbers)
    {
        ComplexNumber product = new ComplexNumber(numbers[0]);
        // The loop starts at 1 because element 0 already seeded the product.
        for (int i = 1; i < numbers.Length; i++)
        {
            ComplexNumber number = new ComplexNumber(numbers[i]);
            product = product.Multiply(number);
        }
        return product.ToString();
    }

    /// <summary>
    /// Returns the text of first divided by second; dividing by a zero value is handled entirely by
    /// ComplexNumber.Divide.
    /// </summary>
    internal static object ComplexQuotient(string first, string second)
    {
        ComplexNumber c = new ComplexNumber(first);
        ComplexNumber d = new ComplexNumber(second);

        return c.Divide(d).ToString();
    }

    internal static object ComplexImaginary(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Magnitude();
    }

    internal static object ComplexExponential(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Log().ToString();
    }

    internal static object ComplexNaturalLog(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        ComplexNumber d = new ComplexNumber(Math.Log(2.718281828459045, 2d), 0d);
        ComplexNumber e = c.Log().Multiply(d);
        return e.ToString();
    }

    /// <summary>
    /// Rescales c.Log() by a real constant instead of computing a base-10 logarithm directly; if
    /// Log is the natural logarithm, this gives log10 z = ln z · log10 e.
    /// </summary>
    internal static object ComplexLog10(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        // The factor has a zero imaginary part, so the multiplication scales the real and
        // imaginary parts of the logarithm by the same amount.
        ComplexNumber d = new ComplexNumber(Math.Log10(2.718281828459045), 0d);

        ComplexNumber e = c.Log().Multiply(d);

        return e.ToString();
    }

    internal static object ComplexSquare(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Sqrt().ToString();
    }

    internal static object ComplexTangent(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Sin().ToString();
    }

    internal static object ComplexNegate(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Cos().ToString();
    }

    /// <summary>
    /// Raises the parsed value to a real exponent through ComplexNumber.Power and returns the text
    /// of the result.
    /// </summary>
    internal static object ComplexPower(string value, double power)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Power(power).ToString();
    }

    internal static object ComplexSine(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Exp().ToString();
    }

    internal static object ComplexSquareRoot(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Argument();
    }

    internal static object ComplexCosine(string value)
    {
        ComplexNumber c = new ComplexNumber(value);

        return c.Conjugate().ToString();
    }

    #endregion

    #region Unit conversion

    /// <summary>
    /// Returns a scale factor for a length unit, and ConvertUnits uses only the ratio of two such
    /// factors. A null unit, an unknown unit and the "kp" unit all give 1, so converting between
    /// two units that both give 1 leaves the value unchanged.
    /// </summary>
    internal static double GetLengthUnitFactor(string unit)
    {
        int unitIndex;
        // The null check must come before TryGetValue, because Dictionary lookups throw
        // ArgumentNullException on a null key.
        if (unit == null)
        {
            return 1d;
        }
        // The unit-to-index map is built on the first call and then reused from LookupTables by
        // every later call.
        if (null == LookupTables.LookupTable131)
        {
            Dictionary<string, int> units = new Dictionary<string, int>(8)
            {
                {"in", 0},
                {"hp", 1},
                {"ft", 2},
                {"kp", 3},
                {"mm", 4},
                {"cp", 5},
                {"mp", 6},
                {"cm", 7}
            };
            LookupTables.LookupTable131 = units;
        }
        // An unrecognised unit is not an error here; it falls back to a factor of 1, and
        // ConvertUnits is the method that rejects unknown target units.
        if (!LookupTables.LookupTable131.TryGetValue(unit, out unitIndex))
        {
            return 1d;
        }
        // The index chosen by the dictionary picks one literal factor. Only the ratio between two
        // factors reaches a result, so changing one factor changes every conversion to and from
        // that unit.
        switch (unitIndex)
        {
            case 0:
                return 39.37007874015748d;
            case 1:
                return 63360d;
            case 2:
                return 72913.38583d;
            case 3:
                return 1d;
            case 4:
                return 12d;
            case 5:
                return 36d;
            case 6:
                return 3.93701e-09d;
            case 7:
                return 0.013888889d;
            default:
                return 1d;
        }
    }

    /// <summary>
    /// Converts between two units of the same kind. Length units are scaled by a ratio of factors,
    /// and temperatures go through Celsius. Mixing kinds or naming an unknown target unit gives
    /// #N/A, but a null or unknown source unit returns the value unchanged.
    /// </summary>
    internal static object ConvertUnits(double value, string fromUnit, string toUnit)
    {
        int fromIndex;
        int toIndex;
        if (fromUnit == null)
        {
            return value;
        }
        // This map has the eight length keys at indices 0–7 and the three temperature keys at
        // 8–10, and the range checks below rely on that layout.
        if (null == LookupTables.LookupTable132)
        {
            Dictionary<string, int> units = new Dictionary<string, int>(11)
            {
                {"in", 0},
                {"hp", 1},
                {"ft", 2},
                {"kp", 3},
                {"mm", 4},
                {"cp", 5},
                {"mp", 6},
                {"cm", 7},
                {"C", 8},
                {"F", 9},
                {"K", 10}
            };
            LookupTables.LookupTable132 = units;
        }
        // An unknown source unit returns the input untouched rather than an error value.
        if (!LookupTables.LookupTable132.TryGetValue(fromUnit, out fromIndex))
        {
            return value;
        }
        // Indices 0–7 are the length units, so the target must also be a length unit.
        if (fromIndex >= 0 && fromIndex <= 7)
        {
            if (toUnit == null)
            {
                return ErrorValue2.NA;
            }
            // A separate length-only map is used for the target, so a temperature target fails the
            // lookup and gives #N/A.
            if (null == LookupTables.LookupTable133)
            {
                Dictionary<string, int> units = new Dictionary<string, int>(8)
                {
                    {"in", 0},
                    {"hp", 1},
                    {"ft", 2},
                    {"kp", 3},
                    {"mm", 4},
                    {"cp", 5},
                    {"mp", 6},
                    {"cm", 7}
                };
                LookupTables.LookupTable133 = units;
            }
            if (LookupTables.LookupTable133.TryGetValue(toUnit, out toIndex) && toIndex >= 0 && toIndex <= 7)
            {
                // Example: when both units are the same, the factors cancel and the value comes
                // back unchanged, since value × (f / f) = value.
                return value * (GetLengthUnitFactor(fromUnit) / GetLengthUnitFactor(toUnit));
            }
            return ErrorValue2.NA;
        }
        // Indices 8–10 are the temperature scales; a null or non-temperature target fails the
        // equality tests below and gives #N/A.
        if (fromIndex >= 8 && fromIndex <= 10)
        {
            if (toUnit == "C" || toUnit == "F" || toUnit == "K")
            {
                // Two steps through Celsius cover all nine scale pairs with two small methods.
                // Example: 98.6 F to K gives (98.6 − 32) × 5 / 9 = 37, then 37 + 273.15 = 310.15.
                return FromCelsius(ToCelsius(value, fromUnit), toUnit);
            }
            return ErrorValue2.NA;
        }
        // Not reachable with the current map, because every index falls into one of the two ranges
        // above.
        return value;
    }

    /// <summary>
    /// Converts a reading to Celsius. A null or unrecognised scale name passes the value through
    /// unchanged, and the names are matched case-sensitively. Example: 212 F gives (212 − 32) × 5 /
    /// 9 = 100.
    /// </summary>
    internal static double ToCelsius(double temp, string fromTempFormat)
    {
        if (fromTempFormat == null)
        {
            return temp;
        }
        if (fromTempFormat == "F")
        {
            return (temp - 32d) * 5d / 9d;
        }
        if (fromTempFormat == "C")
        {
            return temp;
        }
        if (fromTempFormat == "K")
        {
            return temp - 273.15;
        }
        return temp;
    }

    /// <summary>
    /// The inverse of ToCelsius, with the same pass-through for null or unknown names. Example: 100
    /// C to F gives 100 × 9 / 5 + 32 = 212.
    /// </summary>
    internal static double FromCelsius(double temp, string toTempFormat)
    {
        if (toTempFormat == null)
        {
            return temp;
        }
        if (toTempFormat == "F")
        {
            return temp * 9d / 5d + 32d;
        }
        if (toTempFormat == "C")
        {
            return temp;
        }
        if (toTempFormat == "K")
        {
            return temp + 273.15;
        }
        return temp;
    }

    #endregion

    #region Comparison

    /// <summary>
    /// Returns 1 or 0 rather than a bool, so the result can be used directly as a worksheet number.
    /// The comparison is exact, so 0.1 + 0.2 against 0.3 gives 0.
    /// </summary>
    internal static object TestEqual(double a, double b)
    {
        if (a == b)
        {
            return 1;
        }

        return 0;
    }

    internal static object IsNonZero(double a)
    {
        return TestEqual(a, 0d);
    }

    /// <summary>
    /// Returns 1 when a is at least b and 0 otherwise; a NaN operand makes the comparison false and
    /// gives 0.
    /// </summary>
    internal static object TestGreaterOrEqual(double a, double b)
    {
        if (a >= b)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 for zero and positive values and 0 for negative ones, by comparing against zero.
    /// </summary>
    internal static object IsNonNegative(double a)
    {
        return TestGreaterOrEqual(a, 0d);
    }

    #endregion

    #region Base conversion

    /// <summary>
    /// The decimal text of the long is read as binary digits. Example: 1010 gives the text "1010",
    /// which is read in base 2 as ten and returned as "10". A digit other than 0 or 1 makes
    /// Convert.ToInt64 throw instead of returning an error value.
    /// </summary>
    internal static object BinaryToDecimal(long value)
    {
        // Ten digits is the largest binary width the helpers accept; a ten-digit input that starts
        // with 1 is read as negative two's complement.
        if (value.ToString().Length > 10)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 2, 10);
    }

    /// <summary>
    /// The same as BinaryToOctal, except the result is left-padded with zeros to at least places
    /// digits; a negative places gives #NUM!.
    /// </summary>
    internal static object BinaryToOctalWithPlaces(long value, int places)
    {
        if (value.ToString().Length > 10 || places < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value.ToString(), 2, 8, places);
    }

    internal static object BinaryToOctal(long value)
    {
        if (value.ToString().Length > 10)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 2, 8);
    }

    internal static object BinaryToHexWithPlaces(long value, int places)
    {
        if (value.ToString().Length > 10 || places < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value.ToString(), 2, 16, places);
    }

    internal static object BinaryToHex(long value)
    {
        if (value.ToString().Length > 10)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 2, 16);
    }

    /// <summary>
    /// The range −512 to 511 is exactly what fits in 10-bit two's complement. Example: −1 comes
    /// back as "1111111111", and 511 as "111111111".
    /// </summary>
    internal static object DecimalToBinary(long value)
    {
        if (value < -512 || value > 511)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 10, 2);
    }

    internal static object DecimalToBinaryWithPlaces(long value, int places)
    {
        if (value < -512 || value > 511 || places < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value.ToString(), 10, 2, places);
    }

    /// <summary>
    /// The limits are ±2^29, the range of 30 bits, which is the width of ten octal digits.
    /// </summary>
    internal static object DecimalToOctal(long value)
    {
        if (value < -536870912L || value > 536870911L)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 10, 8);
    }

    internal static object DecimalToOctalWithPlaces(long value, int places)
    {
        if (value < -536870912L || value > 536870911L || places < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value.ToString(), 10, 8, places);
    }

    /// <summary>
    /// The limits are ±2^39, the range of 40 bits, which is the width of ten hex digits.
    /// </summary>
    internal static object DecimalToHex(long value)
    {
        if (value < -549755813888L || value > 549755813887L)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 10, 16);
    }

    internal static object DecimalToHexWithPlaces(long value, int places)
    {
        if (value < -549755813888L || value > 549755813887L || places < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value.ToString(), 10, 16, places);
    }

    /// <summary>
    /// Limits the hex input so the binary result fits in ten digits. One or two hex digits always
    /// fit. Three digits are accepted up to "1FF", and ten-digit values beginning with F are
    /// accepted from "FFFFFFFE00" upward. All the comparisons are string comparisons on the
    /// upper-cased text.
    /// </summary>
    internal static object HexToBinary(string value)
    {
        if (value.Length > 10)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 3 && value.ToUpper().CompareTo("1FF") > 0)
        {
            return ErrorValue2.NUM;
        }
        // Widths from four to nine hex digits are rejected outright, because any value written
        // with that many digits is taken to be too large.
        if (value.Length > 3 && value.Length < 10)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 10 && value.ToUpper()[0] == 'F' && value.ToUpper().CompareTo("FFFFFFFE00") < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value, 16, 2);
    }

    internal static object HexToBinaryWithPlaces(string value, int places)
    {
        if (value.Length > 10 || places < 0)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 3 && value.ToUpper().CompareTo("1FF") > 0)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length > 3 && value.Length < 10)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 10 && value.ToUpper()[0] == 'F' && value.ToUpper().CompareTo("FFFFFFFE00") < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value, 16, 2, places);
    }

    /// <summary>
    /// A ten-digit input beginning with F is read as negative. Example: "FFFFFFFFFF" becomes −1 and
    /// is returned as "-1".
    /// </summary>
    internal static object HexToDecimal(string value)
    {
        if (value.Length > 10)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value, 16, 10);
    }

    internal static object HexToDecimalWithPlaces(string value, int places)
    {
        if (value.Length > 10 || places < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value, 16, 10, places);
    }

    /// <summary>
    /// Limits the hex input so the octal result fits in ten digits: nine-digit inputs are always
    /// rejected, eight-digit inputs are rejected above "7777" in string order, and ten-digit inputs
    /// beginning with F are rejected below "FFFF800001".
    /// </summary>
    internal static object HexToOctal(string value)
    {
        if (value.Length > 10)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 8 && value.ToUpper().CompareTo("7777") > 0)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 9)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 10 && value.ToUpper()[0] == 'F' && value.ToUpper().CompareTo("FFFF800001") < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value, 16, 8);
    }

    internal static object HexToOctalWithPlaces(string value, int places)
    {
        if (value.Length > 10 || places < 0)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 8 && value.ToUpper().CompareTo("7777") > 0)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 9)
        {
            return ErrorValue2.NUM;
        }
        if (value.Length == 10 && value.ToUpper()[0] == 'F' && value.ToUpper().CompareTo("FFFF800001") < 0)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value, 16, 8, places);
    }

    /// <summary>
    /// The long's decimal text is read as octal digits, so digits 8 or 9 make Convert.ToInt64
    /// throw. Inputs shorter than ten digits are accepted up to 777, which is octal for 511, the
    /// largest positive 10-bit binary value.
    /// </summary>
    internal static object OctalToBinary(long value)
    {
        string text = value.ToString();
        if (text.Length > 10)
        {
            return ErrorValue2.NUM;
        }
        // Because the value is a long, comparing it to 777 compares the digit string numerically.
        // Example: 1000 has four digits, is greater than 777 and gives #NUM!.
        if (text.Length < 10 && value > 777L)
        {
            return ErrorValue2.NUM;
        }
        if (text.Length == 10 && value > 7777777000L)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(text, 8, 2);
    }

    internal static object OctalToBinaryWithPlaces(long value, int places)
    {
        string text = value.ToString();
        if (text.Length > 10 || places < 0)
        {
            return ErrorValue2.NUM;
        }
        if (text.Length < 10 && value > 777L)
        {
            return ErrorValue2.NUM;
        }
        if (text.Length == 10 && value > 7777777000L)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(text, 8, 2, places);
    }

    /// <summary>
    /// Reads the long's decimal text as octal; ten-digit text that starts with 7 is taken as
    /// negative by the shared helper.
    /// </summary>
    internal static object OctalToDecimal(long value)
    {
        if (value.ToString().Length > 10)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 8, 10);
    }

    internal static object OctalToHex(long value)
    {
        if (value.ToString().Length > 10)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseText(value.ToString(), 8, 16);
    }

    internal static object OctalToHexWithPlaces(long value, int places)
    {
        if (value.ToString().Length > 10)
        {
            return ErrorValue2.NUM;
        }
        return ConvertBaseWithPadding(value.ToString(), 8, 16, places);
    }

    /// <summary>
    /// Does the same as ConvertBaseText but zero-pads the output to places before the 10-character
    /// cut. Example: "5" from base 10 to base 2 with places 8 gives "00000101". A places value
    /// above 10 still returns only the last ten characters.
    /// </summary>
    internal static string ConvertBaseWithPadding(string value, int fromBase, int toBase, int places)
    {
        long number = 0L;
        string result;
        // A ten-digit binary input with a leading 1 is negative. The other nine bits are inverted
        // with a mask of 2^9 − 1, one is added, and the result is negated. Example: "1111111111"
        // gives 511 ^ 511 = 0, then 0 + 1 = 1, so the number is −1.
        if (fromBase == 2 && value.Length == 10 && value[0] == '1')
        {
            number -= (Convert.ToInt64(value.Substring(1, 9), fromBase) ^ 511L) + 1L;
        }
        else if (fromBase == 8 && value.Length == 10 && value[0] == '7')
        {
            // For octal, the leading 7 marks a negative value, and the other nine digits hold 27
            // bits, inverted with the mask 2^27 − 1. Example: "7777777777" gives −1.
            number -= (Convert.ToInt64(value.Substring(1, 9), fromBase) ^ 134217727L) + 1L;
        }
        else if (fromBase == 16 && value.Length == 10 && value.ToUpper()[0] == 'F')
        {
            // For hex, the leading F marks a negative value, and the other nine digits hold 36
            // bits, inverted with the mask 2^36 − 1 = 68719476735. The upper-casing lets a
            // lowercase f match too.
            number -= (Convert.ToInt64(value.Substring(1, 9), fromBase) ^ 68719476735L) + 1L;
        }
        else
        {
            // Every other input is parsed as an ordinary non-negative number in its base.
            number = Convert.ToInt64(value, fromBase);
        }
        // For bases 2, 8 and 16, Convert.ToString writes negative numbers as 64-bit two's
        // complement, so −1 in binary becomes sixty-four 1s before the trimming below.
        result = Convert.ToString(number, toBase).PadLeft(places, '0');
        if (result.Length <= 10)
        {
            return result.ToUpper();
        }
        // Keeping only the last ten characters turns a 64-bit two's-complement string back into
        // the 10-digit form. Example: sixty-four 1s become "1111111111".
        return result.Substring(result.Length - 10, 10).ToUpper();
    }

    /// <summary>
    /// Turns digit text in one base into upper-case text in another, using the same 10-digit
    /// two's-complement rules as ConvertBaseWithPadding but without padding. The callers check the
    /// input length and range first, because this method does not check them itself.
    /// </summary>
    internal static string ConvertBaseText(string value, int fromBase, int toBase)
    {
        long number = 0L;
        string result;
        if (fromBase == 2 && value.Length == 10 && value[0] == '1')
        {
            number -= (Convert.ToInt64(value.Substring(1, 9), fromBase) ^ 511L) + 1L;
        }
        else if (fromBase == 8 && value.Length == 10 && value[0] == '7')
        {
            number -= (Convert.ToInt64(value.Substring(1, 9), fromBase) ^ 134217727L) + 1L;
        }
        else if (fromBase == 16 && value.Length == 10 && value.ToUpper()[0] == 'F')
        {
            number -= (Convert.ToInt64(value.Substring(1, 9), fromBase) ^ 68719476735L) + 1L;
        }
        else
        {
            number = Convert.ToInt64(value, fromBase);
        }
        // Hex letters come out of Convert.ToString in lower case, which is why both return paths
        // upper-case the text.
        result = Convert.ToString(number, toBase);
        if (result.Length <= 10)
        {
            return result.ToUpper();
        }
        return result.Substring(result.Length - 10, 10).ToUpper();
    }

    #endregion

    #region Error function

    /// <summary>
    /// Returns erf(upper) − erf(lower). The result is negative when upper is below lower, and a
    /// negative limit gives #NUM! because the approximation only uses the absolute value of its
    /// argument.
    /// </summary>
    internal static object ErfInterval(double lowerLimit, double upperLimit)
    {
        if (lowerLimit < 0d || upperLimit < 0d)
        {
            return ErrorValue2.NUM;
        }
        double result = ErfApproximation(upperLimit) - ErfApproximation(lowerLimit);
        return result;
    }

    /// <summary>
    /// Negative inputs are rejected here before ErfApproximation runs, since it would return
    /// erf(|x|) for them.
    /// </summary>
    internal static object Erf(double value)
    {
        if (value < 0d)
        {
            return ErrorValue2.NUM;
        }
        double result = ErfApproximation(value);
        return result;
    }

    /// <summary>
    /// Computed as 1 − erf(x), so for large x the result loses relative precision and is exactly 0
    /// once ErfApproximation returns 1.
    /// </summary>
    internal static object Erfc(double value)
    {
        if (value < 0d)
        {
            return ErrorValue2.NUM;
        }
        double result = 1d - ErfApproximation(value);
        return result;
    }

    /// <summary>
    /// Approximates erf(|x|) piecewise: a degree-12 polynomial times |x| below 2.2, 1 − p^16 up to
    /// 6.9, and exactly 1 beyond that. Example: x = 1 gives x² = 1, block 1 and fraction 0, so the
    /// polynomial reduces to the block's last coefficient, 0.8427…, which is erf(1).
    /// </summary>
    internal static double ErfApproximation(double value)
    {
        // Holds five blocks of 13 coefficients each, highest power first, selected by the integer
        // part of x²; x² stays below 4.84 here, so the block index is 0 to 4.
        double[] smallCoefficients = new double[]
        {
            5.958930743e-11, -1.13739022964e-09, 1.466005199839e-08, -1.635035446196e-07, 1.6461004480962e-06, -1.492559551950604e-05, 0.00012055331122299264, -0.0008548326981129666, 0.005223977624823223, -0.026866170645077334, 0.11283791670954882, -0.3761263890318375, 1.1283791670955126,
            2.372510631e-11, -4.5493253732e-10, 5.90362766598e-09, -6.642090827576e-08, 6.7595634268133e-07, -6.21188515924e-06, 5.10388300970969e-05, -0.00037015410692956176, 0.00233307631218881, -0.012549884771821921, 0.05657061146827042, -0.21379664776456006, 0.8427007929497149,
            9.49905026e-12, -1.8310229805e-10, 2.39463074e-09, -2.721444369609e-08, 2.8045522331686e-07, -2.61830022482897e-06, 2.195455056768781e-05, -0.00016358986921372656, 0.0010705215356411031, -0.006082847181135901, 0.029869784652462584, -0.13055593046562267, 0.674933236039655,
            3.82722073e-12, -7.421598602e-11, 9.793057408e-10, -1.126008898854e-08, 1.1775134830784e-07, -1.1199275838265e-06, 9.62023443095201e-06, -7.404402135070773e-05, 0.0005068999365414488, -0.003075530514392729, 0.016689778925531657, -0.08548534594781312, 0.5690907664239364,
            1.55296588e-12, -3.032205868e-11, 4.0424830707e-10, -4.71135111493e-09, 5.011915876293e-08, -4.8722516178974e-07, 4.30683284629395e-06, -3.445026145385764e-05, 0.00024879276133931664, -0.0016294094174807928, 0.009887863739323505, -0.05962426839442304, 0.49766113250947636
        };
        // Holds five blocks of 13 coefficients, selected by the integer part of |x| from 2 to 6,
        // for the 1 − p^16 form.
        double[] largeCoefficients = new double[]
        {
            -2.9734388465e-10, 2.69776334046e-09, -6.40788827665e-09, -1.6678201321e-08, -2.1854388148686e-07, 2.66246030457984e-06, 1.612722157047886e-05, -0.00025616361025506627, 0.00015380842432375364, 0.00815533022524928, -0.014022836638963193, -0.19746892495383023, 0.7151172032884284,
            -1.951073787e-11, -3.2302692214e-10, 5.22461866919e-09, 3.42940918551e-09, -3.5772874310272e-07, 1.9999935792654e-07, 2.687044575042908e-05, -0.00011843240273775776, -0.0008099172895603227, 0.006610629705022412, 0.009095309223548273, -0.20160072778491014, 0.5116969671872764,
            3.147682272e-11, -4.8465972408e-10, 6.3675740242e-10, 3.377623323271e-08, -1.5451139637086e-07, -2.03340624738438e-06, 1.947204525295057e-05, 2.854147231653228e-05, -0.0010156506315220028, 0.0027118700352009566, 0.023280950354228107, -0.16725021123116876, 0.32490054966649434,
            2.31936337e-11, -6.303206648e-11, -2.64888267434e-09, 2.050708040581e-08, 1.1371857327578e-07, -2.11211337219663e-06, 3.68797328322935e-06, 9.823686253424796e-05, -0.0006586024399045536, -0.0007528581489523087, 0.025854344242029606, -0.11637092784486193, 0.1826733677529661,
            -3.67789363e-12, 2.0876046746e-10, -1.93319027226e-09, -4.35953392472e-09, 1.8006992266137e-07, -7.8441223763969e-07, -6.75407647949153e-06, 8.428418334440096e-05, -0.00017604388937031816, -0.002397296114350716, 0.02064129023876023, -0.06905562880005864, 0.09084526782065479
        };
        double absValue = Math.Abs(value);
        double fraction;
        double result;
        int offset;
        if (absValue < 2.2)
        {
            fraction = absValue * absValue;
            // Splitting x² into integer and fractional parts picks the block and keeps the
            // polynomial argument in [0, 1). Example: x = 1.5 gives x² = 2.25, block 2 and
            // fraction 0.25.
            offset = (int)fraction;
            fraction -= offset;
            // Each block has 13 coefficients, so the block number times 13 is the start index.
            offset *= 13;
            result = EvaluatePolynomial(smallCoefficients, offset, fraction) * absValue;
        }
        else if (absValue < 6.9)
        {
            offset = (int)absValue;
            fraction = absValue - offset;
            // Subtracting 2 maps |x| in [2.2, 6.9) to blocks 0–4. Example: |x| = 3.4 gives block
            // 1, start index 13 and fraction 0.4.
            offset = 13 * (offset - 2);
            result = EvaluatePolynomial(largeCoefficients, offset, fraction);
            // The three squarings here and the square in the next step raise p to the 16th power,
            // so erf = 1 − p^16.
            result *= result;
            result *= result;
            result *= result;
            result = 1d - result * result;
        }
        else
        {
            // At this size erf differs from 1 by less than double precision can show.
            result = 1d;
        }
        return result;
    }

    /// <summary>
    /// Horner evaluation of a degree-12 polynomial taken from 13 consecutive coefficients that
    /// start at offset, highest power first; with x = 0 it returns coefficients[offset + 12].
    /// </summary>
    private static double EvaluatePolynomial(double[] coefficients, int offset, double x)
    {
        double result = coefficients[offset];
        for (int index = 1; index < 13; index++)
        {
            result = result * x + coefficients[offset + index];
        }
        return result;
    }

    #endregion

    #region Bessel functions

    /// <summary>
    /// Rejects negative orders with #NUM! and otherwise returns a boxed double; BesselYValue relies
    /// on that when it unboxes the result.
    /// </summary>
    internal static object BesselJ(double value, int order)
    {
        if (order < 0)
        {
            return ErrorValue2.NUM;
        }
        return BesselJValue(value, order);
    }

    /// <summary>
    /// Computes J0 and J1 from rational approximations below |x| = 8 and from asymptotic forms with
    /// phases x − π/4 and x − 3π/4 at or above it. Higher orders come from recurrence on those two
    /// values. The sign is restored at the end, because J of odd order is an odd function.
    /// </summary>
    internal static double BesselJValue(double value, int order)
    {
        // Numerator and denominator coefficients in x², lowest power first, for the small-argument
        // J0 and J1 ratios.
        double[] j0Numerator = new double[] { 5.7568490574e+10, -1.3362590354e+10, 6.516196407e+08, -1.121442418e+07, 77392.33017, -184.9052456 };
        double[] j0Denominator = new double[] { 5.7568490411e+10, 1.029532985e+09, 9.494680718e+06, 59272.64853, 267.8532712, 1d };
        double[] j1Numerator = new double[] { 7.2362614232e+10, -7.895059235e+09, 2.423968531e+08, -2.972611439e+06, 15704.4826, -30.16036606 };
        double[] j1Denominator = new double[] { 1.44725228443e+11, 2.300535178e+09, 1.858330474e+07, 99447.43394, 376.9991397, 1d };
        // The p and q coefficient sets for the asymptotic amplitude and phase corrections, as
        // polynomials in (8 / |x|)².
        double[] p0 = new double[] { 1d, -0.001098628627, 2.734510407e-05, -2.073370639e-06, 2.093887211e-07 };
        double[] q0 = new double[] { -0.01562499995, 0.0001430488765, -6.911147651e-06, 7.621095161e-07, -9.34935152e-08 };
        double[] p1 = new double[] { 1d, 0.00183105, -3.516396496e-05, 2.457520174e-06, -2.40337019e-07 };
        double[] q1 = new double[] { 0.04687499995, -0.0002002690873, 8.449199096e-06, -8.8228987e-07, 1.05787412e-07 };
        double absValue = Math.Abs(value);
        double result = 0d;
        double denominator;
        double square;
        double factor;
        double angle;
        double step;
        double previous = 0d;
        double current;
        int index;

        if (order < 0)
        {
            order = -order;
        }
        // J0 is needed both for order 0 and as the starting term of the recurrence for orders 2
        // and above; only order 1 skips it.
        if (order != 1)
        {
            if (absValue < 8d)
            {
                square = absValue * absValue;
                result = j0Numerator[5];
                denominator = j0Denominator[5];
                for (index = 4; index >= 0; index--)
                {
                    result = result * square + j0Numerator[index];
                    denominator = denominator * square + j0Denominator[index];
                }
                result /= denominator;
            }
            else
            {
                factor = 8d / absValue;
                square = factor * factor;
                result = p0[4];
                denominator = q0[4];
                for (index = 3; index >= 0; index--)
                {
                    result = result * square + p0[index];
                    denominator = denominator * square + q0[index];
                }
                angle = absValue - 0.785398164;
                result = result * Math.Cos(angle) - factor * denominator * Math.Sin(angle);
                // The constant 0.636619772 is 2/π, so this multiplies by the asymptotic amplitude
                // √(2 / (π|x|)).
                result *= Math.Sqrt(0.636619772 / absValue);
            }
        }
        if (order == 0)
        {
            return result;
        }
        // J0 is kept as previous so that the recurrence or the normalisation below can start from
        // it.
        previous = result;
        if (absValue < 8d)
        {
            square = absValue * absValue;
            result = j1Numerator[5];
            denominator = j1Denominator[5];
            for (index = 4; index >= 0; index--)
            {
                result = result * square + j1Numerator[index];
                denominator = denominator * square + j1Denominator[index];
            }
            // Multiplying by the signed value makes J1 odd, so J1(−x) = −J1(x) without any
            // separate sign handling.
            result = value * result / denominator;
        }
        else
        {
            factor = 8d / absValue;
            square = factor * factor;
            result = p1[4];
            denominator = q1[4];
            for (index = 3; index >= 0; index--)
            {
                result = result * square + p1[index];
                denominator = denominator * square + q1[index];
            }
            angle = absValue - 2.356194491;
            result = result * Math.Cos(angle) - factor * denominator * Math.Sin(angle);
            // Here too the signed value carries J1's odd symmetry, so dividing by absValue leaves
            // a factor of value / |x| = ±1.
            result = result * value * Math.Sqrt(0.636619772 / absValue) / absValue;
        }
        if (order == 1)
        {
            return result;
        }
        current = result;
        // Returns before the step is computed, because 2 / 0 would be infinite; J of order n is 0
        // at x = 0 for every n ≥ 1.
        if (value == 0d)
        {
            return 0d;
        }
        step = 2d / absValue;
        // When |x| exceeds the order, the upward recurrence J(n+1) = (2n / x)·J(n) − J(n−1) is
        // stable, so the method builds up from J0 and J1.
        if (absValue > 1d * order)
        {
            // The recurrence uses 2 / |x|, so J1 is brought to its value at |x|; the final
            // odd-order flip puts the sign back.
            if (value < 0d)
            {
                current = -current;
            }
            for (index = 1; index <= order - 1; index++)
            {
                result = step * index * current - previous;
                previous = current;
                current = result;
            }
        }
        else
        {
            // When |x| is at most the order, Miller's downward recurrence starts from an even
            // index well above the order. Example: order 2 gives √80 ≈ 8, then (2 + 8) / 2 = 5, so
            // the start is 10; order 5 gives the start 18.
            int start = 2 * ((order + (int)Math.Sqrt(40d * order)) / 2);
            double sum = 0d;
            double next;
            result = 0d;
            current = 1d;
            previous = 0d;
            for (index = start - 1; index >= 0; index--)
            {
                // After each step, current holds the unnormalised J at index and previous holds it
                // at index + 1, starting from the arbitrary seeds 1 and 0.
                next = step * (index + 1) * current - previous;
                previous = current;
                current = next;
                // Rescaling every running quantity by the same factor stops overflow and keeps the
                // final ratio unchanged.
                if (Math.Abs(current) > 1e+10)
                {
                    current *= 1e-10;
                    previous *= 1e-10;
                    result *= 1e-10;
                    sum *= 1e-10;
                }
                // Adds up the even-index terms for the identity J0 + 2(J2 + J4 + …) = 1, which is
                // used to normalise.
                if ((index + 2) % 2 == 0)
                {
                    sum += current;
                }
                // Captures the unnormalised J of the requested order as the recurrence passes it.
                if (index + 1 == order)
                {
                    result = previous;
                }
            }
            // The loop ends with current holding J0, which sum counted once; 2·sum − J0 gives J0 +
            // 2ΣJ2k, the normaliser.
            sum = 2d * sum - current;
            result /= sum;
        }
        if (value < 0d && order % 2 == 1)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Rejects negative orders with #NUM! and otherwise returns a boxed double.
    /// </summary>
    internal static object BesselY(double value, int order)
    {
        if (order < 0)
        {
            return ErrorValue2.NUM;
        }
        return BesselYValue(value, order);
    }

    /// <summary>
    /// Computes Y0 and Y1 for |x|, using rational terms plus (2/π)·J·ln x below 8 and asymptotic
    /// forms at or above 8. Higher orders come from the upward recurrence, which is stable for Y. A
    /// negative argument is treated as its absolute value, and zero gives −1e70.
    /// </summary>
    internal static double BesselYValue(double value, int order)
    {
        double[] y0Numerator = new double[] { -2.957821389e+09, 7.062834065e+09, -5.123598036e+08, 1.087988129e+07, -86327.92757, 228.4622733 };
        double[] y0Denominator = new double[] { 4.0076544269e+10, 7.452499648e+08, 7.189466438e+06, 47447.2647, 226.1030244, 1d };
        double[] y1Numerator = new double[] { -4.900604943e+12, 1.27527439e+12, -5.153438139e+10, 7.349264551e+08, -4.237922726e+06, 8511.937935 };
        double[] y1Denominator = new double[] { 2.49958057e+13, 4.244419664e+11, 3.733650367e+09, 2.245904002e+07, 102042.605, 354.9632885, 1d };
        double[] p0 = new double[] { 1d, -0.001098628627, 2.734510407e-05, -2.073370639e-06, 2.093887211e-07 };
        double[] q0 = new double[] { -0.01562499995, 0.0001430488765, -6.911147651e-06, 7.621095161e-07, -9.34935152e-08 };
        double[] p1 = new double[] { 1d, 0.00183105, -3.516396496e-05, 2.457520174e-06, -2.40337019e-07 };
        double[] q1 = new double[] { 0.04687499995, -0.0002002690873, 8.449199096e-06, -8.8228987e-07, 1.05787412e-07 };
        double result = 0d;
        double denominator;
        double square;
        double factor;
        double angle;
        double step;
        double previous = 0d;
        double current;
        int index;

        if (order < 0)
        {
            order = -order;
        }
        if (value < 0d)
        {
            value = -value;
        }
        // Y diverges to −∞ at zero, so the method returns a large negative literal instead, before
        // Math.Log(0) is ever reached.
        if (value == 0d)
        {
            return -1e+70;
        }
        if (order != 1)
        {
            if (value < 8d)
            {
                square = value * value;
                result = y0Numerator[5];
                denominator = y0Denominator[5];
                for (index = 4; index >= 0; index--)
                {
                    result = result * square + y0Numerator[index];
                    denominator = denominator * square + y0Denominator[index];
                }
                // The unboxing cast works only because order 0 is non-negative, so BesselJ returns
                // a boxed double and not an error value.
                result = result / denominator + 0.636619772 * (double)BesselJ(value, 0) * Math.Log(value);
            }
            else
            {
                factor = 8d / value;
                square = factor * factor;
                result = p0[4];
                denominator = q0[4];
                for (index = 3; index >= 0; index--)
                {
                    result = result * square + p0[index];
                    denominator = denominator * square + q0[index];
                }
                angle = value - 0.785398164;
                result = result * Math.Sin(angle) + factor * denominator * Math.Cos(angle);
                result *= Math.Sqrt(0.636619772 / value);
            }
        }
        if (order == 0)
        {
            return result;
        }
        previous = result;
        if (value < 8d)
        {
            square = value * value;
            result = y1Numerator[5];
            // The Y1 denominator has seven coefficients against the numerator's six, so the loop
            // reads indices 6 down to 1, and the line after it adds index 0 to finish a degree-6
            // polynomial.
            denominator = y1Denominator[6];
            for (index = 4; index >= 0; index--)
            {
                result = result * square + y1Numerator[index];
                denominator = denominator * square + y1Denominator[index + 1];
            }
            denominator = denominator * square + y1Denominator[0];
            // Adds the (2/π)(J1·ln x − 1/x) term that carries the logarithmic and 1/x behaviour
            // near zero.
            result = value * result / denominator + 0.636619772 * ((double)BesselJ(value, 1) * Math.Log(value) - 1d / value);
        }
        else
        {
            factor = 8d / value;
            square = factor * factor;
            result = p1[4];
            denominator = q1[4];
            for (index = 3; index >= 0; index--)
            {
                result = result * square + p1[index];
                denominator = denominator * square + q1[index];
            }
            angle = value - 2.356194491;
            result = result * Math.Sin(angle) + factor * denominator * Math.Cos(angle);
            result *= Math.Sqrt(0.636619772 / value);
        }
        if (order == 1)
        {
            return result;
        }
        current = result;
        // The upward recurrence Y(n+1) = (2n / x)·Y(n) − Y(n−1) is used for every order, with no
        // downward branch like the one in BesselJValue.
        step = 2d / value;
        for (index = 1; index <= order - 1; index++)
        {
            result = step * index * current - previous;
            previous = current;
            current = result;
        }
        return result;
    }

    /// <summary>
    /// Rejects negative orders with #NUM! and otherwise returns a boxed double, which BesselKValue
    /// unboxes.
    /// </summary>
    internal static object BesselI(double value, int order)
    {
        if (order < 0)
        {
            return ErrorValue2.NUM;
        }
        return BesselIValue(value, order);
    }

    /// <summary>
    /// Computes I0 and I1 from polynomials in (x / 3.75)² below |x| = 3.75 and from polynomials in
    /// 3.75 / |x| scaled by e^|x| / √|x| above it. Orders 2 and above use downward recurrence,
    /// normalised against the I0 computed here.
    /// </summary>
    internal static double BesselIValue(double value, int order)
    {
        double[] i0Small = new double[] { 1d, 3.5156229, 3.0899424, 1.2067492, 0.2659732, 0.0360768, 0.0045813 };
        double[] i1Small = new double[] { 0.5, 0.87890594, 0.51498869, 0.15084934, 0.02658773, 0.00301532, 0.00032411 };
        double[] i0Large = new double[] { 0.39894228, 0.01328592, 0.00225319, -0.00157565, 0.00916281, -0.02057706, 0.02635537, -0.01647633, 0.00392377 };
        double[] i1Large = new double[] { 0.39894228, -0.03988024, -0.00362018, 0.00163801, -0.01031555, 0.02282967, -0.02895312, 0.01787654, -0.00420059 };
        double absValue;
        double result = 0d;
        double square;
        double zeroOrder = 0d;
        int index;

        if (order < 0)
        {
            order = -order;
        }
        absValue = Math.Abs(value);
        if (order != 1)
        {
            if (absValue < 3.75)
            {
                // The square of value / 3.75 does not depend on sign, which matches I0 being even.
                square = value / 3.75 * (value / 3.75);
                result = i0Small[6];
                for (index = 5; index >= 0; index--)
                {
                    result = result * square + i0Small[index];
                }
            }
            else
            {
                square = 3.75 / absValue;
                result = i0Large[8];
                for (index = 7; index >= 0; index--)
                {
                    result = result * square + i0Large[index];
                }
                // The e^|x| factor overflows to infinity for large |x| long before the polynomial
                // matters.
                result = result * Math.Exp(absValue) / Math.Sqrt(absValue);
            }
        }
        if (order == 0)
        {
            return result;
        }
        zeroOrder = result;
        if (absValue < 3.75)
        {
            square = value / 3.75 * (value / 3.75);
            result = i1Small[6];
            for (index = 5; index >= 0; index--)
            {
                result = result * square + i1Small[index];
            }
            // Scaling by |x| here, followed by the sign flip below, makes I1 odd.
            result *= absValue;
        }
        else
        {
            square = 3.75 / absValue;
            result = i1Large[8];
            for (index = 7; index >= 0; index--)
            {
                result = result * square + i1Large[index];
            }
            result = result * Math.Exp(absValue) / Math.Sqrt(absValue);
        }
        if (value < 0d)
        {
            result = -result;
        }
        if (order == 1)
        {
            return result;
        }
        if (value == 0d)
        {
            return 0d;
        }
        double step = 2d / absValue;
        double sum = 0d;
        double current = 1d;
        double previous = 0d;
        // This start index is not halved the way the BesselJ one is. Example: order 2 gives 2 × (2
        // + 8) = 20.
        int start = 2 * (order + (int)Math.Sqrt(40d * order));
        for (index = start; index > 0; index--)
        {
            result = previous + index * step * current;
            previous = current;
            current = result;
            // Rescales the running values to avoid overflow; the captured order value in sum is
            // scaled with them, so the final ratio is kept.
            if (Math.Abs(current) > 1e+10)
            {
                sum *= 1e-10;
                previous *= 1e-10;
                current *= 1e-10;
            }
            if (index == order)
            {
                sum = previous;
            }
        }
        // At the end, current holds the unnormalised I0, so multiplying by the computed I0 and
        // dividing by current normalises the captured value.
        result = sum * zeroOrder / current;
        if (value < 0d && order % 2 == 1)
        {
            result = -result;
        }
        return result;
    }

    /// <summary>
    /// Rejects negative orders with #NUM! and otherwise returns a boxed double.
    /// </summary>
    internal static object BesselK(double value, int order)
    {
        if (order < 0)
        {
            return ErrorValue2.NUM;
        }
        return BesselKValue(value, order);
    }

    /// <summary>
    /// Computes K0 and K1 for |x| from polynomials in x² / 4 combined with I·ln(x/2) terms up to x
    /// = 2, and from polynomials in 2 / x scaled by e^−x / √x above it. Higher orders use the
    /// upward recurrence, and zero returns the large literal 1e70.
    /// </summary>
    internal static double BesselKValue(double value, int order)
    {
        double[] k0Small = new double[] { -0.57721566, 0.4227842, 0.23069756, 0.0348859, 0.00262698, 0.0001075, 7.4e-06 };
        double[] k1Small = new double[] { 1d, 0.15443144, -0.67278579, -0.18156897, -0.01919402, -0.00110404, -4.686e-05 };
        double[] k0Large = new double[] { 1.25331414, -0.07832358, 0.02189568, -0.01062446, 0.00587872, -0.0025154, 0.00053208 };
        double[] k1Large = new double[] { 1.25331414, 0.23498619, -0.0365562, 0.01504268, -0.00780353, 0.00325614, -0.00068245 };
        double result = 0d;
        double square;
        double step;
        double previous = 0d;
        double current;
        int index;

        if (order < 0)
        {
            order = -order;
        }
        if (value < 0d)
        {
            value = -value;
        }
        if (value == 0d)
        {
            return 1e+70;
        }
        if (order != 1)
        {
            if (value <= 2d)
            {
                square = value * value / 4d;
                result = k0Small[6];
                for (index = 5; index >= 0; index--)
                {
                    result = result * square + k0Small[index];
                }
                // The unboxing cast relies on order 0 being accepted by BesselI, so it returns a
                // boxed double.
                result -= (double)BesselI(value, 0) * Math.Log(value / 2d);
            }
            else
            {
                square = 2d / value;
                result = k0Large[6];
                for (index = 5; index >= 0; index--)
                {
                    result = result * square + k0Large[index];
                }
                result = result * Math.Exp(-value) / Math.Sqrt(value);
            }
        }
        if (order == 0)
        {
            return result;
        }
        previous = result;
        if (value <= 2d)
        {
            square = value * value / 4d;
            result = k1Small[6];
            for (index = 5; index >= 0; index--)
            {
                result = result * square + k1Small[index];
            }
            // The polynomial divided by x carries K1's 1/x growth near zero, and the I1·ln(x/2)
            // term adds the logarithmic part.
            result = result / value + (double)BesselI(value, 1) * Math.Log(value / 2d);
        }
        else
        {
            square = 2d / value;
            result = k1Large[6];
            for (index = 5; index >= 0; index--)
            {
                result = result * square + k1Large[index];
            }
            result = result * Math.Exp(-value) / Math.Sqrt(value);
        }
        if (order == 1)
        {
            return result;
        }
        current = result;
        step = 2d / value;
        for (index = 1; index < order; index++)
        {
            // Upward recurrence K(n+1) = K(n−1) + (2n / x)·K(n). Example: K2 = K0 + (2 / x)·K1.
            result = previous + index * step * current;
            previous = current;
            current = result;
        }
        return result;
    }

    #endregion
}
