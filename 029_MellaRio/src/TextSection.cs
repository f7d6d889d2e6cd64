/*
 * Handles the '@' token: a number is written in full using the given culture, and a text value
 * passes through only once the token has been parsed into Text, otherwise it yields null.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class TextSection : EscapedLiteral
{
    private const Char textToken = '@';

    #region Properties

    public override String ApplyFormat(ref Double value, Boolean ignoreTrailingZeroes, CultureInfo ci, NumberFormat2 numberFormat)
    {
        return value.ToString(ci);
    }

    public override String ApplyFormat(String format, Boolean ignoreTrailingZeroes)
    {
        if (Text != null)
            return format;
        return null;
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Text;
        }
    }

    public override Char EscapeChar
    {
        get
        {
            return textToken;
        }
    }
    #endregion
}
