/*
 * Turns a positive count into list or page labels: plain digits, Roman numerals or letter
 * sequences, in upper or lower case. FormatNumber picks the scheme from the style, and each
 * lower-case form is the upper-case result lowered with the invariant culture. Roman numerals come
 * from a greedy pass that subtracts fixed values from largest to smallest and appends a symbol
 * each time. Letter labels come from splitting the number into base-26 digits that run from 1 to
 * 26. The digits are pushed least significant first onto a stack, then popped so the letters come
 * out most significant first. The class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LanvoDex;

/// <summary>
/// Helper class to generate numbering, etc.
/// </summary>
internal class NumberFormatter
{
    /// <summary>
    /// Alphabet size: the base of the letter sequence and the largest digit value. It is a float,
    /// so the division and remainder in GenerateFinalLetterSequenceStack are done in floating
    /// point.
    /// </summary>
    private const float fairlyGoodWidth = 26f;

    /// <summary>
    /// Added to a digit from 1 to 26 to give the character codes 65 to 90, which are 'A' to 'Z'.
    /// </summary>
    private const int letterOffset = 64;

    #region Methods

    /// <summary>
    /// Generates a numbering string base on specified number and number style.
    /// </summary>
    /// <param name="number">Number.</param>
    /// <param name="numberStyle">Number style.</param>
    /// <returns>Numbering string.</returns>
    public static string FormatNumber(int number, PdfNumberStyle numberStyle)
    {
        switch (numberStyle)
        {
            // None, and any style not listed here, fall through to the empty string.
            case PdfNumberStyle.None:
                break;
            case PdfNumberStyle.Numeric:
                return number.ToString();
            case PdfNumberStyle.LowerLatin:
                return GenerateCapitalLetterSequence(number).ToLower(CultureInfo.InvariantCulture);
            case PdfNumberStyle.LowerRoman:
                return GenerateRomanNumeric(number).ToLower(CultureInfo.InvariantCulture);
            case PdfNumberStyle.UpperLatin:
                return GenerateCapitalLetterSequence(number);
            case PdfNumberStyle.UpperRoman:
                return GenerateRomanNumeric(number);
            default:
                break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Generates roman numeric.
    /// </summary>
    /// <param name="number">Number.</param>
    /// <returns>Roman numeric string.</returns>
    private static string GenerateRomanNumeric(int number)
    {
        StringBuilder sb = new StringBuilder();

        const string Tag_One = "I";
        const string Tag_Four = "IV";
        const string Tag_Five = "V";
        const string Tag_Nine = "IX";
        const string Tag_Ten = "X";
        const string Tag_Fourty = "XL";
        const string Tag_Fifty = "L";
        const string Tag_Ninety = "XC";
        const string Tag_Hundred = "C";
        const string Tag_FourHundred = "CD";
        const string Tag_FiveHundred = "D";
        const string Tag_NineHundered = "CM";
        const string Tag_Thousand = "M";

        // Order matters. Each call strips as many of its value as fit and updates number through
        // ref, so each subtractive pair (900, 400, 90 and so on) must sit between its neighbours.
        // Example 1994: M leaves 994, CM leaves 94, XC leaves 4 and IV leaves 0, giving MCMXCIV.
        // Zero or negative input gives an empty string, and values of 4000 or more repeat M.
        sb.Append(GenerateNumberingHelper(ref number, 1000, Tag_Thousand));
        sb.Append(GenerateNumberingHelper(ref number, 900, Tag_NineHundered));
        sb.Append(GenerateNumberingHelper(ref number, 500, Tag_FiveHundred));
        sb.Append(GenerateNumberingHelper(ref number, 400, Tag_FourHundred));
        sb.Append(GenerateNumberingHelper(ref number, 100, Tag_Hundred));
        sb.Append(GenerateNumberingHelper(ref number, 90, Tag_Ninety));
        sb.Append(GenerateNumberingHelper(ref number, 50, Tag_Fifty));
        sb.Append(GenerateNumberingHelper(ref number, 40, Tag_Fourty));
        sb.Append(GenerateNumberingHelper(ref number, 10, Tag_Ten));
        sb.Append(GenerateNumberingHelper(ref number, 9, Tag_Nine));
        sb.Append(GenerateNumberingHelper(ref number, 5, Tag_Five));
        sb.Append(GenerateNumberingHelper(ref number, 4, Tag_Four));
        sb.Append(GenerateNumberingHelper(ref number, 1, Tag_One));

        return sb.ToString();
    }

    /// <summary>
    /// Generates capital letter sequence.
    /// </summary>
    /// <param name="number">Number.</param>
    /// <returns>Numbering string.</returns>
    private static string GenerateCapitalLetterSequence(int number)
    {
        // The stack holds digits from 1 to 26 with the most significant on top; building it throws
        // for a number of zero or less.
        var stack = GenerateFinalLetterSequenceStack(number);
        StringBuilder sb = new StringBuilder();
        while (stack.Count > 0)
        {
            int numberToConvert = stack.Pop();
            LetterSequenceHelper(sb, numberToConvert);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Generates numbering helper.
    /// </summary>
    /// <param name="number">Number.</param>
    /// <param name="divisor">Divisor.</param>
    /// <param name="letter">Letter.</param>
    /// <returns>Roman numeric string.</returns>
    private static string GenerateNumberingHelper(ref int number, int divisor, string letter)
    {
        StringBuilder sb = new StringBuilder();

        // Uses repeated subtraction rather than division, and leaves number holding the remainder
        // for the next, smaller divisor.
        while (number >= divisor)
        {
            number -= (divisor);
            sb.Append(letter);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Generates final letter sequence stack.
    /// </summary>
    /// <param name="number">Number.</param>
    /// <returns>A stack of letter sequence.</returns>
    private static Stack<int> GenerateFinalLetterSequenceStack(float number)
    {
        Stack<int> numberToConvertStack = null;
        float remainder = 0;

        #region Check Value(To ensure valid value)

        // Letter labels have no form for zero or negative numbers, so those inputs throw here.
        if (number <= 0)
        {
            throw new ArgumentOutOfRangeException("Argument_AlphabeticNumberingCannotBeLessThanZero", "");
        }

        numberToConvertStack = new Stack<int>();

        #endregion

        #region Convert Value

        // Bijective base 26 with no zero digit: a remainder of 0 becomes the digit 26 and borrows
        // one from the quotient. Example 52: the remainder is 0, so 26 is pushed and number
        // becomes 1; then 1 is pushed, giving AZ. Example 27: remainder 1 is pushed and number
        // becomes 27/26; that truncates to 1, giving AA. The quotient keeps its fraction inside
        // the loop, and the (int) casts drop it when comparing and pushing.
        while ((int)number > fairlyGoodWidth)
        {
            remainder = number % fairlyGoodWidth;
            if (remainder != 0)
            {
                number /= fairlyGoodWidth;
            }
            else
            {
                number = number / fairlyGoodWidth - 1;
                remainder = fairlyGoodWidth;
            }
            numberToConvertStack.Push((int)remainder);
        }

        // Pushes the leading digit left after the loop, which is at most 26.
        if (number > 0)
        {
            numberToConvertStack.Push((int)number);
        }

        #endregion

        return numberToConvertStack;
    }

    /// <summary>
    /// Helper method to convert a number into a number of letters.
    /// </summary>
    /// <param name="builder">Specifies the string builder.</param>
    /// <param name="value">Specifies the value for output.</param>
    private static void LetterSequenceHelper(StringBuilder builder, int value)
    {
        if (builder == null)
        { throw new ArgumentNullException(""); }
        if (value <= 0)
        { throw new ArgumentOutOfRangeException("", ""); }
        // Only digits 1 to 26 map to a letter; anything else throws.
        if (value > fairlyGoodWidth)
        { throw new ArgumentOutOfRangeException("", ""); }

        builder.Append((char)(letterOffset + value));
    }

    #endregion
}
