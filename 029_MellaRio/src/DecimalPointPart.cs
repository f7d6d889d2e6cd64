/*
 * Format token for the '.' symbol: numeric formatting emits a decimal separator, and string
 * formatting emits nothing.
 */
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class DecimalPointPart : FormatPart
{
    private const char SymbolChar = '.';

    public override string ApplyFormat(ref double value, bool showReservedSymbols, CultureInfo culture, FormatOptions2 options)
    {
        // The separator comes from CultureInfo.CurrentCulture, not the culture argument, so a
        // current culture that uses a comma yields "," for this '.' token.
        return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    }

    public override string ApplyFormat(string value, bool showReservedSymbols)
    {
        return string.Empty;
    }

    public override char Symbol
    {
        get
        {
            return '.';
        }
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.DecimalPoint;
        }
    }
}
