/*
 * Handles the '.' token in a number format: parsing it comes from EscapedLiteral, and formatting a
 * number emits a decimal separator, while formatting text emits nothing.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class DecimalPoint2 : EscapedLiteral
{
    private const Char pointToken = '.';

    #region Properties

    public override String ApplyFormat(ref Double value, Boolean ignoreTrailingZeroes, CultureInfo ci, NumberFormat2 numberFormat)
    {
        // The separator comes from the current thread culture, not from the ci argument, so
        // whatever culture the caller passes has no effect here.
        return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    }

    public override String ApplyFormat(String format, Boolean ignoreTrailingZeroes)
    {
        return String.Empty;
    }

    public override Char EscapeChar
    {
        get
        {
            return pointToken;
        }
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.DecimalPoint;
        }
    }
    #endregion
}
