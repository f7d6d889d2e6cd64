/*
 * Renders numbers in a General style that fits a character budget, optionally between a prefix
 * section and a suffix section. Format lets the base class handle the value first and goes on only
 * for unformatted Int32, Double or DateTime values, which FormatNumber treats as doubles.
 * FormatNumber formats each section with the absolute value and gets the budget from the context's
 * measurer or the palette. It then asks FormatDigits for the digit text and joins sign, prefix,
 * digits and suffix, shifting the sections' flag positions. FormatDigits builds fixed or exponent
 * text with StripZeros, PadZeros and AppendExponent, using the separator read from the palette's
 * locale.
 */
using System;
using System.Text;

/// <summary> Represents the General number format, optionally split into a
/// positive and a negative section.
/// </summary>
internal class GeneralNumericalModel : FormatParserBase
{
    #region Attributes
    /// <summary> Values at which rounding to the given number of digits
    /// overflows into the next magnitude.</summary>
    private static double[] roundingThresholds;
    /// <summary> The first section given to us from the format.</summary>
    private FormatParserBase positivePart;
    /// <summary> The second section given to us from the format.</summary>
    private FormatParserBase negativePart;
    /// <summary>
    /// Read from the locale in the constructor and again in Accept; FormatDigits, PadZeros and
    /// AppendExponent insert it, so a new palette takes effect only after Accept runs.
    /// </summary>
    private char decimalSeparator;
    /// <summary>
    /// Flag positions of the positive section followed by those of the negative section, or null
    /// when neither section reports any; FormatNumber hands it to the result buffer.
    /// </summary>
    private int[] codes;
    /// <summary>
    /// Set only when the positive section is a Literal whose IsEmpty holds; then every negative
    /// value is rendered as the fill character alone.
    /// </summary>
    private bool hasZeroPart;
    /// <summary>
    /// Same test as hasZeroPart, applied to the negative section, with the same effect on negative
    /// values.
    /// </summary>
    private bool hasTextPart;
    /// <summary>
    /// True when either section was supplied; only then are sections formatted and joined around
    /// the digits.
    /// </summary>
    private bool hasSections;
    #endregion // Attributes

    #region Constructors
    static GeneralNumericalModel()
    {
        // Entry i is ten to the i minus one half, except entry 0 (0.95) and entry 16 (1e16);
        // indexed by the character budget, a value at or above entry d needs more than d integer
        // digits once rounded, e.g. 999.6 rounds to 1000 against entry 3. The budget must stay
        // within 0 to 16 for these lookups.
        roundingThresholds = new double[] { 0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5, 9.9999995e+06, 9.99999995e+07, 9.999999995e+08, 9.9999999995e+09, 9.99999999995e+10, 9.999999999995e+11, 9.9999999999995e+12, 9.99999999999995e+13, 9.999999999999995e+14, 1e+16 };
    }

    /// <summary>
    /// </summary>
    /// <param name="parser">the parser that owns the palette.</param>
    /// <param name="positive">the first element of a positive/negative
    /// two part format, or null.</param>
    /// <param name="negative">the second element of a positive/negative
    /// two part format, or null.</param>
    internal GeneralNumericalModel(ColorParser parser, FormatParserBase positive, FormatParserBase negative)
        : base(parser, "")
    {
        // The separator comes from Context.Palette(); parser is only forwarded to the base
        // constructor.
        SetDecimalSeparator(Context.Palette());
        positivePart = positive;
        negativePart = negative;
        hasSections = false;
        hasZeroPart = false;
        hasTextPart = false;
        if (positive != null)
        {
            hasSections = true;
            // An empty Literal section marks that negative values get the fill character only.
            if (positive.GetKind() == ValueKind6.Literal && ((FormatterBase2)(object)positive).IsEmpty())
            {
                hasZeroPart = true;
            }
            if (positive.Positions() != null)
            {
                // The positive section's array is stored as is, so codes and that section share
                // one array.
                codes = positive.Positions();
            }
        }
        if (negative != null)
        {
            hasSections = true;
            if (negative.GetKind() == ValueKind6.Literal && ((FormatterBase2)(object)negative).IsEmpty())
            {
                hasTextPart = true;
            }
            if (negative.Positions() != null)
            {
                if (codes == null)
                {
                    // With no positive positions, a copy of the negative section's positions
                    // becomes codes.
                    codes = new int[negative.Positions().Length];
                    Array.Copy(negative.Positions(), codes, codes.Length);
                }
                else
                {
                    // Positive positions come first, matching FormatNumber, which places the
                    // positive section before the digits and the negative one after them.
                    int[] joined = new int[codes.Length + negative.Positions().Length];
                    Array.Copy(codes, joined, codes.Length);
                    Array.Copy(negative.Positions(), 0, joined, codes.Length,
                               negative.Positions().Length);
                    codes = joined;
                }
            }
        }
    }
    #endregion // Constructors

    #region Protected Methods
    /// <summary>
    /// Does nothing: the base receives an empty format string, and the text comes from the sections
    /// and the value.
    /// </summary>
    protected override void Parse(char[] chars, int start, int end) { }
    #endregion // Protected Methods

    #region Methods
    internal override int[] Positions()
    {
        return codes;
    }

    public override ValueKind6 GetKind()
    {
        return ValueKind6.General;
    }

    public override void Accept(ColorPalette palette)
    {
        // Refreshes the decimal separator from the new palette's locale.
        SetDecimalSeparator(palette);
    }

    /// <summary> Formats the value, rendering numbers and dates as General.</summary>
    /// <param name="context">the format context</param>
    /// <param name="typeCode">type of the value</param>
    /// <param name="value">the value to render</param>
    /// <returns></returns>
    public override MarkedTextBuffer Format(FormatContext context, TypeCode typeCode, object value)
    {
        MarkedTextBuffer result = base.Format(context, typeCode, value);
        // Any result the base already classified is returned untouched; only Unformatted results
        // are rendered here.
        if (result.Kind() != ValueKind6.Unformatted)
        {
            return result;
        }
        switch (typeCode)
        {
            case TypeCode.Int32:
                // The int is widened to double, so integers follow the same digit rules as
                // doubles.
                FormatNumber(context, (int)value, result);
                break;

            case TypeCode.Double:
                FormatNumber(context, (double)value, result);
                break;

            case TypeCode.DateTime:
                // Dates are turned into a serial number and then formatted like any number.
                FormatNumber(context, ToSerialNumber((DateTime)value), result);
                break;

            default:
                base.FormatFallback(value, typeCode, result);
                break;
        }
        return result;
    }

    private void SetDecimalSeparator(ColorPalette palette)
    {
        decimalSeparator = palette.Locale().DecimalSeparator();
    }

    /// <summary> Renders val as appropriate for numbers. </summary>
    /// <param name="context">the format context</param>
    /// <param name="value">the value to render</param>
    /// <param name="result">receives the text</param>
    private void FormatNumber(FormatContext context, double value, MarkedTextBuffer result)
    {
        bool isNegative;
        // The sign is removed so the sections and FormatDigits see the absolute value; it returns
        // later as a leading '-'.
        if (value < 0d)
        {
            isNegative = true;
            value = -value;
        }
        else
        {
            isNegative = false;
        }
        MarkedTextBuffer positiveResult = null;
        MarkedTextBuffer negativeResult = null;
        if (hasSections)
        {
            // A negative value with an empty literal section produces only the fill character.
            if (isNegative && (hasZeroPart || hasTextPart))
            {
                result.StartWithChar(context.FillChar());
                return;
            }
            if (positivePart != null)
            {
                // Each section is formatted with the absolute value as a Double; if its result
                // IsStarted, the whole output falls back to the fill character.
                positiveResult = positivePart.Format(context, TypeCode.Double, value);
                if (positiveResult.IsStarted())
                {
                    result.StartWithChar(context.FillChar());
                    return;
                }
            }
            if (negativePart != null)
            {
                negativeResult = negativePart.Format(context, TypeCode.Double, value);
                if (negativeResult.IsStarted())
                {
                    result.StartWithChar(context.FillChar());
                    return;
                }
            }
        }

        int digits;
        if (context.Measurer() != null)
        {
            StringBuilder sectionText = null;
            if (hasSections)
            {
                sectionText = new StringBuilder();
                if (positiveResult != null)
                {
                    sectionText.Append(positiveResult.FormatText(0, false));
                }
                if (negativeResult != null)
                {
                    sectionText.Append(negativeResult.FormatText(0, false));
                }
            }
            // The measurer receives the prefix text followed by the suffix text (null without
            // sections) and the sign flag, and returns the character budget passed to
            // FormatDigits.
            digits = context.Measurer().MeasureDigits(sectionText == null ? null : sectionText.ToString(), isNegative);
        }
        else
        {
            digits = Context.Palette().GeneralDigits();
        }
        // A budget below one leaves no room for any digit, so only the fill character is written.
        if (digits < 1)
        {
            result.StartWithChar(context.FillChar());
            return;
        }

        string digitsText;
        // Zero skips FormatDigits, whose logarithms are undefined at zero.
        if (value == 0d)
        {
            digitsText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        else
        {
            digitsText = FormatDigits(context, value, digits);
            // A null result means the value cannot be written within the budget.
            if (digitsText == null)
            {
                result.StartWithChar(context.FillChar());
                return;
            }
        }

        char[] characters = digitsText.ToCharArray();
        if (hasSections)
        {
            // Room for an optional '-', the positive section's characters, the digits and the
            // negative section's characters, in that order.
            char[] text = new char[(isNegative ? 1 : 0)
                                   + (positiveResult == null || positiveResult.Buffer() == null ? 0 : positiveResult.Buffer().Length)
                                   + characters.Length
                                   + (negativeResult == null || negativeResult.Buffer() == null ? 0 : negativeResult.Buffer().Length)];
            if (codes != null)
            {
                result.SetFlags(codes);
            }
            int charIndex = 0;
            if (isNegative)
            {
                text[0] = '-';
                charIndex = 1;
            }
            int flagCount = 0;
            if (positiveResult != null)
            {
                if (positiveResult.Flags() != null)
                {
                    flagCount = positiveResult.Flags().Length;
                    // With a leading '-', each positive-section entry from GetHighBits is shifted
                    // by charIndex, which is 1 here.
                    if (charIndex > 0)
                    {
                        for (int z = 0; z < flagCount; ++z)
                        {
                            result.SetHighBits(z, positiveResult.GetHighBits(z) + charIndex);
                        }
                    }
                    else if (flagCount != codes.Length)
                    {
                        Array.Copy(positiveResult.Flags(), codes, flagCount);
                    }
                }
                char[] prefixCharacters = positiveResult.Buffer();
                if (prefixCharacters != null)
                {
                    Array.Copy(prefixCharacters, 0, text, charIndex, prefixCharacters.Length);
                    charIndex += prefixCharacters.Length;
                }
            }
            // The digits follow the sign and the positive section.
            Array.Copy(characters, 0, text, charIndex, characters.Length);
            charIndex += characters.Length;
            if (negativeResult != null)
            {
                // Negative-section entries are written after the positive ones and offset by
                // charIndex, where that section starts; e.g. '-', a two-character prefix and
                // "12.5" put its entry 0 at 7.
                int length = negativeResult.Length();
                for (int z = 0; z < length; ++z)
                {
                    result.SetHighBits(flagCount, negativeResult.GetHighBits(z) + charIndex);
                    flagCount++;
                }
                char[] suffixCharacters = negativeResult.Buffer();
                if (suffixCharacters != null)
                {
                    Array.Copy(suffixCharacters, 0, text, charIndex, suffixCharacters.Length);
                    charIndex += suffixCharacters.Length;
                }
            }
            characters = text;
        }
        else if (isNegative)
        {
            // Without sections, the only addition is the leading '-'.
            char[] negativeChar = new char[characters.Length + 1];
            negativeChar[0] = '-';
            Array.Copy(characters, 0, negativeChar, 1, characters.Length);
            characters = negativeChar;
        }
        // The assembled characters become the result text, replacing its Unformatted kind.
        result.SetKindAndChars(ValueKind6.Text, characters);
    }

    /// <summary>
    /// Renders a positive value with at most the given number of characters,
    /// rounding to significant digits and switching to exponent notation when needed.
    /// </summary>
    /// <param name="context">the format context</param>
    /// <param name="value">the positive value</param>
    /// <param name="digits">the number of characters available</param>
    /// <returns>the text, or null when the value does not fit</returns>
    private string FormatDigits(FormatContext context, double value, int digits)
    {
        // Returns the same string as the small-budget case of tiny values.
        if (value == 0d)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }
        if (value >= 9999.5)
        {
            // Values from 9999.5 upward get no text at all when fewer than five characters are
            // available.
            if (digits < 5)
            {
                return null;
            }
            StringBuilder buffer = new StringBuilder(digits);
            // Number of integer digits minus one, e.g. 4 for 12345.678.
            int magnitude = (int)Math.Log10(value);
            if (value >= roundingThresholds[digits])
            {
                // After this, digits counts the mantissa digits after the first; seven are taken
                // when magnitude exceeds 99, matching the third exponent digit AppendExponent
                // writes from 100 up.
                digits -= magnitude > 99 ? 7 : 6;
                if (digits > 0)
                {
                    value /= Math.Pow(10d, magnitude - digits);
                }
                else
                {
                    value /= Math.Pow(10d, magnitude);
                }
                // E.g. 123456789 with budget 8: digits becomes 2, value becomes 123.456789, buffer
                // "123", exponent 8.
                buffer.Append((long)(value + 0.5));
                // Rounding can add a digit, e.g. 999.7 to "1000"; the exponent then rises by one
                // and StripZeros reduces the mantissa to "1".
                if (buffer.Length > (digits > 0 ? digits + 1 : 1))
                {
                    magnitude++;
                }
                StripZeros(buffer, 0);
                AppendExponent(buffer, magnitude);
                return buffer.ToString();
            }
            // Fixed form, where magnitude + 2 counts integer digits plus separator; e.g. 12345.678
            // with budget 7 is scaled by ten, rounds to 123457 and becomes "12345.7".
            if (digits > magnitude + 2)
            {
                value *= Math.Pow(10d, digits - (magnitude + 2));
            }
            buffer.Append((long)(value + 0.5));
            // One character too many means rounding carried into a new integer digit, so the
            // separator moves right by one.
            if (buffer.Length > (digits >= magnitude + 2 ? digits - 1 : digits))
            {
                magnitude++;
            }
            // Only zeros after the integer digits are removed, so integer zeros survive.
            StripZeros(buffer, magnitude);
            if (buffer.Length > magnitude + 1)
            {
                buffer.Insert(magnitude + 1, decimalSeparator);
            }
            return buffer.ToString();
        }

        if (value < 1d)
        {
            // a tiny number
            int zeros = -(int)Math.Floor(Math.Log10(value));
            // zeros is the position of the first significant digit after the separator, e.g.
            // 0.00123 gives a logarithm near -2.91 and zeros 3. When the leading zeros leave no
            // room for digits, exponent form is used, or the zero string when fewer than five
            // characters remain.
            if (zeros >= digits - 1)
            {
                if (digits < 5)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
                }
                StringBuilder scientific = new StringBuilder(digits);
                digits -= zeros > 99 ? 7 : 6;
                if (digits > 0)
                {
                    // E.g. 1.23e-9 with budget 8: zeros 9, digits 2, scaled to 123, giving "1.23"
                    // and exponent -9; 9.9996e-10 rounds to 1000, so zeros drops to 9 and the
                    // mantissa to "1".
                    value *= Math.Pow(10d, digits + zeros);
                }
                else
                {
                    value *= Math.Pow(10d, zeros);
                }
                scientific.Append((long)(value + 0.5));
                if (scientific.Length > (digits > 0 ? digits + 1 : 1))
                {
                    zeros--;
                }
                StripZeros(scientific, 0);
                AppendExponent(scientific, -zeros);
                return scientific.ToString();
            }

            StringBuilder buffer = new StringBuilder(digits);
            if (digits >= 5 && zeros >= 4 && digits != 6)
            {
                // E.g. 0.000999 with budget 7 scales to 99.9 and rounds to "100", longer than two
                // digits, so the output is "0.001".
                if (zeros == 4)
                {
                    string roundedText = ((long)(value * Math.Pow(10d, digits - 2) + 0.5)).ToString();
                    if (roundedText.Length > digits - 5)
                    {
                        PadZeros(buffer, 3);
                        buffer.Append(roundedText[0]);
                        return buffer.ToString();
                    }
                }
                // E.g. 0.000123 with budget 7 scales by ten to the fifth and rounds to 12, which
                // fits in the 3 characters left after the zeros, giving "0.00012".
                if (digits > 6)
                {
                    value *= Math.Pow(10d, digits + zeros - 6);
                }
                else
                {
                    value *= Math.Pow(10d, zeros);
                }
                buffer.Append((long)(value + 0.5));
                bool roundedUp = false;
                // A longer mantissa means rounding carried into the next power of ten, and that
                // case always takes exponent form.
                if (buffer.Length > digits - 5)
                {
                    zeros--;
                    roundedUp = true;
                }
                StripZeros(buffer, 0);
                if (!roundedUp && buffer.Length < digits - zeros)
                {
                    string mantissa = buffer.ToString();
                    buffer.Length = 0;
                    PadZeros(buffer, zeros);
                    buffer.Append(mantissa);
                    return buffer.ToString();
                }
                AppendExponent(buffer, -zeros);
                return buffer.ToString();
            }

            // E.g. 0.00123 with budget 8: "0.00" plus the rounded 1230 gives "0.001230", trimmed
            // to "0.00123".
            PadZeros(buffer, zeros);
            int start = buffer.Length;
            buffer.Append((long)(value * Math.Pow(10d, digits - 2) + 0.5));
            // A carry adds a digit: 0.0999999 with budget 5 gives "0.0100", one zero is dropped
            // and trimming leaves "0.1"; with zeros 1, 0.99999 gives "0.1000", the "0." is removed
            // and "1" remains.
            if (buffer.Length - start > digits - 1 - zeros)
            {
                if (zeros > 1)
                {
                    buffer.Remove(start - 1, 1);
                    start -= 2;
                }
                else
                {
                    buffer.Remove(0, 2);
                    start = 0;
                }
            }
            StripZeros(buffer, start);
            return buffer.ToString();
        }

        // Values from 1 to 9999.5 that would round past the budget cannot be written, e.g. 999.6
        // with budget 3.
        if (value >= roundingThresholds[digits])
        {
            return null;
        }
        // Holds the integer digit count minus one, which is also the index after which the
        // separator goes.
        int integerDigits;
        if (value >= 1000d)
        {
            integerDigits = 3;
        }
        else if (value >= 100d)
        {
            integerDigits = 2;
        }
        else if (value >= 10d)
        {
            integerDigits = 1;
        }
        else
        {
            integerDigits = 0;
        }
        // E.g. 123.456 with budget 5 is scaled by ten, rounds to 1235 and becomes "123.5"; 99.996
        // rounds to 10000, integerDigits rises to 2 and trimming leaves "100".
        if (digits > integerDigits + 2)
        {
            value *= Math.Pow(10d, digits - integerDigits - 2);
        }
        StringBuilder text = new StringBuilder(digits);
        text.Append((long)(value + 0.5));
        if (text.Length > (digits >= integerDigits + 2 ? digits - 1 : digits))
        {
            integerDigits++;
        }
        StripZeros(text, integerDigits);
        if (text.Length > integerDigits + 1)
        {
            text.Insert(integerDigits + 1, decimalSeparator);
        }
        return text.ToString();
    }

    /// <summary> Removes trailing zeros that stand after the given index.</summary>
    private void StripZeros(StringBuilder input, int index)
    {
        // The character at index is always kept, so an index of 0 leaves at least one character.
        int x = input.Length - 1;
        while (x > index && input[x] == '0')
        {
            x--;
        }
        input.Length = x + 1;
    }

    /// <summary> Appends a leading zero, the decimal separator and the given
    /// number of zeros after it, counting the first.</summary>
    private void PadZeros(StringBuilder input, int count)
    {
        // The count includes the zero before the separator, e.g. 3 gives "0.00".
        input.Append('0');
        input.Append(decimalSeparator);
        for (int z = 1; z < count; ++z)
        {
            input.Append('0');
        }
    }

    /// <summary> Turns the digits into a mantissa and appends the exponent.</summary>
    private void AppendExponent(StringBuilder input, int exponent)
    {
        // A single-digit mantissa gets no separator, e.g. "1" stays "1".
        if (input.Length > 1)
        {
            input.Insert(1, decimalSeparator);
        }
        input.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        if (exponent < 0)
        {
            input.Append('-');
            exponent = -exponent;
        }
        else
        {
            input.Append('+');
        }
        // The exponent has at least two digits, e.g. 9 is written as "09" and 123 as "123".
        if (exponent < 10)
        {
            input.Append('0');
        }
        input.Append(exponent);
    }
    #endregion // Methods
}
