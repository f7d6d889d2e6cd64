/*
 * Format token for the '@' text placeholder: numbers are turned into text with the given culture,
 * and strings pass through unchanged.
 */
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class TextPart : FormatPart
{
    private const char SymbolChar = '@';

    public override string ApplyFormat(ref double value, bool showReservedSymbols, CultureInfo culture, FormatOptions2 options)
    {
        // FormatNumber passes a null culture, and double.ToString(null) then uses the current
        // culture.
        return value.ToString(culture);
    }

    public override string ApplyFormat(string value, bool showReservedSymbols)
    {
        // Strings come back as null until the token text has been set.
        if (FormatText == null)
        {
            return null;
        }

        return value;
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Text;
        }
    }

    public override char Symbol
    {
        get
        {
            return '@';
        }
    }
}
