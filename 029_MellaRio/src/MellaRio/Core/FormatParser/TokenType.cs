// Code list held by no folder: the kinds of token a number format string is split into (sections, literal
// text, digit placeholders, date and time parts, ...), under the names the format token classes use.
namespace MellaRio.Core.FormatParser.FormatTokens
{
    internal enum TokenType
    {
        Unknown,
        Section,
        General,
        Text,
        Condition,
        Color,
        Culture,
        String,
        Character,
        Asterix,
        ReservedPlace,
        SignificantDigit,
        InsignificantDigit,
        PlaceReservedDigit,
        DecimalPoint,
        ThousandsSeparator,
        Percent,
        Scientific,
        Fraction,
        Year,
        Month,
        Day,
        Hour,
        Hour24,
        Minute,
        MinuteTotal,
        Second,
        SecondTotal,
        MilliSecond,
        AmPm
    }
}
