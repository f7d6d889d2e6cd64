/*
 * Digit placeholder for '0', reporting the significant-digit token type while inheriting digit
 * extraction and parsing from its bases.
 */
using System;
using MellaRio.Core.FormatParser.FormatTokens;

internal class ZeroDigit : DigitBase
{
    private const Char zero = '0';

    #region Properties

    public override Char EscapeChar
    {
        get
        {
            return zero;
        }
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.SignificantDigit;
        }
    }
    #endregion
}
