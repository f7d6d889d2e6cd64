/*
 * Fallback token that takes any single character as literal text and outputs that character
 * unchanged for both numeric and text values.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class LiteralFormatPart : FormatPart
{
    public LiteralFormatPart()
    {
    }

    public override int Parse(string format, int startIndex)
    {
        int key = 17;
        if (format == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("味㼤崦幨\0嬬B坮加帴崶常喺帼㈾", key));
        }
        int length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("味㼤崦幨\0嬬B坮加帴崶常喺帼㈾", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("味㼤崦幨帪嬬路坮加", key));
        }
        // There is no check against length, so startIndex must lie inside the string or the
        // indexing throws.
        char c = format[startIndex];
        this.Text = c.ToString();
        // It always advances exactly one position, so a parser loop using it as a last resort
        // cannot stall.
        return startIndex + 1;
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormat2 section)
    {
        return this.Text;
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        return this.Text;
    }

    internal override TokenType TokenType
    {
        // Reporting Unknown means section-padding logic never treats a literal character as a
        // section separator.
        get { return TokenType.Unknown; }
    }
}
