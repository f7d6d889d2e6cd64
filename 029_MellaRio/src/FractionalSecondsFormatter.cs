/*
 * Appends a date's milliseconds as a fractional-seconds part: the culture's decimal separator,
 * then the milliseconds cut to m_digitCount digits and left-padded with zeros.
 */
using System;
using System.Text;

internal partial class FractionalSecondsFormatter : PrefixSuffixFormatter
{
    internal FractionalSecondsFormatter(ColorParser colorParser, string prefix, string suffix, int digitCount)
        : base(colorParser, prefix, suffix)
    {
        m_digitCount = digitCount;
    }

    protected override void AppendFormatted(FormatContext context, DateTime date, double value, StringBuilder builder)
    {
        int milliseconds = date.Millisecond;
        // One or two digits truncate rather than round, so 456 ms gives 4 or 45; other counts keep
        // the full value, and 7 ms with three digits is padded to 007.
        switch (m_digitCount)
        {
            case 1:
                milliseconds = (int)(milliseconds / 100f);
                break;
            case 2:
                milliseconds = (int)(milliseconds / 10f);
                break;
        }

        builder.Append(Context.Palette.Culture.NumberFormat.NumberDecimalSeparator);
        string text = milliseconds.ToString();
        for (int length = text.Length; length < m_digitCount; length++)
        {
            builder.Append('0');
        }

        builder.Append(text);
    }
}
