/*
 * Format token for the percent sign. Numeric formatting outputs a literal "%" and text formatting
 * outputs nothing. EscapeChar reports '%' to the EscapedLiteral base.
 */
using System;
using System.Globalization;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.FormatParser;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.FormatParser.ValueParser;

internal class PercentFormatToken : EscapedLiteral
{
    private const Char PercentChar = '%';

    public PercentFormatToken()
        : base()
    {
    }

    public override String ApplyFormat( ref Double value, Boolean showHidden, CultureInfo culture, NumberFormat2 section )
    {
        // Leaves value untouched; only the symbol is emitted here.
        return "%";
    }

    public override String ApplyFormat( String value, Boolean showHidden )
    {
        return String.Empty;
    }

    internal override TokenType TokenType { get { return TokenType.Percent; } }

    public override Char EscapeChar { get { return '%'; } }
}
