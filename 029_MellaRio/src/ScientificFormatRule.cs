/*
 * Recognises the exponent marker E or e in a number format code and writes it out. Match checks
 * its arguments, records in exponentIndex which spelling matched and returns the offset just past
 * it, or the offset unchanged when neither matched. Convert reads that state, so Match must run
 * first.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

using MellaRio.Core.FormatParser.FormatTokens;

internal class ScientificFormatRule : FormatToken2
{
    #region Constants and Fields

    private const string DefaultNumberSeparator = "E";

    private static readonly string[] exponents = new string[] {
		DefaultNumberSeparator,
		DefaultNumberSeparator.ToLower()};
    private int exponentIndex = -1;
    #endregion

    #region Methods

    public override int Match(string text, int offset)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (text.Length == 0)
            throw new ArgumentException("Text cannot be empty.", "text");
        // offset must point at an existing character, so an offset equal to the length is
        // rejected.
        if (offset < 0 || offset > text.Length - 1)
            throw new ArgumentOutOfRangeException("offset");

        exponentIndex = Match(exponents, text, offset, false);

        if (exponentIndex < 0)
            return offset;

        return offset + exponents[exponentIndex].Length;
    }

    public override string Convert(ref double rValue, bool hasColorToken, CultureInfo ci, NumberFormatter3 hideCalculator)
    {
        // exponents[0] equals DefaultNumberSeparator, so both branches return E, and a lower-case
        // e in the code is also written as E.
        if (exponentIndex == 0 && rValue >= 0.0)
            return exponents[0];

        return DefaultNumberSeparator;
    }

    public override string Convert(string value, bool bTruncate)
    {
        return string.Empty;
    }

    internal override TokenType TypeOf
    {
        get { return TokenType.Scientific; }
    }
    #endregion
}
