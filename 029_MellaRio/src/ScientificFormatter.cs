/*
 * Renders numbers with a format pattern that may hold an exponent marker, choosing per value
 * between a scientific pattern and the plain expanded one. ParseFormat expands the format into
 * mantissaText while AppendToken records in exponentPosition where the decimal point and the E
 * sit, and from that derives scientificFormat. Format then picks a pattern, formats with the
 * culture set by InitializeSymbols and may insert the decimal separator.
 */
using System;
using System.Text;

/// <summary>
/// Formats numbers in scientific notation.
/// </summary>
internal class ScientificFormatter : ScaledNumberWriter
{
    private IFormatProvider formatProvider;
    private string mantissaText;
    private int exponentPosition;
    private string exponentSeparator;
    private string scientificFormat;

    internal ScientificFormatter(ColorTagParser parser, string format)
        : base(parser, format)
    {
        InitializeSymbols(context.Source);
    }

    protected override void ParseFormat(char[] chars, int start, int end)
    {
        // AppendToken encodes a decimal point as a negative value and an E as a non-negative
        // builder index.
        exponentPosition = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        ExpandFormatText(chars, start, end, builder);
        mantissaText = builder.ToString();

        // Without an E past index 1, no scientificFormat is built and Format always uses
        // mantissaText.
        if (exponentPosition <= 1)
            return;

        // With a priority set, the scientific pattern starts at the decimal point, otherwise at
        // the E.
        if (state.GetPriority() > -1)
        {
            scientificFormat = "" + mantissaText.Substring(mantissaText.IndexOf('.'));
            return;
        }

        scientificFormat = "" + mantissaText.Substring(mantissaText.IndexOf('E'));
    }

    protected override int AppendToken(char[] chars, int index, int end, StringBuilder builder)
    {
        char current = chars[index];

        if (current == '.')
        {
            // The first point's builder position p is stored as -p - 2, so a point at position 3
            // gives -5, keeping it apart from -1 and from E positions.
            if (exponentPosition == -1)
                exponentPosition = -builder.Length - 2;
            return base.AppendToken(chars, index, end, builder);
        }

        if (current == 'E' || current == 'e')
        {
            // Only the first E counts as an exponent; later ones go to the base class.
            if (exponentPosition >= 0)
                return base.AppendToken(chars, index, end, builder);

            // After a point, -(-5) - 2 recovers position 3, so exponentPosition ends up as the
            // point's position; both 'E' and 'e' are written as 'E' and consume one character.
            if (exponentPosition == -1)
                exponentPosition = builder.Length;
            else
                exponentPosition = -exponentPosition - 2;

            builder.Append('E');
            index++;
            return index;
        }

        return base.AppendToken(chars, index, end, builder);
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        // Zero is returned as is; other values go with state.GetLevel() to
        // NumericHelper.RoundAwayFromZero.
        if (value == 0d)
            return 0d;
        return NumericHelper.RoundAwayFromZero(value, state.GetLevel());
    }

    internal override void Format(ParseSettings settings, double value, StyledText output)
    {
        string text = null;

        if (exponentPosition > 1 && value != 0d)
        {
            // The exponent is the truncated base-10 logarithm, so 12345 gives 4, and
            // scientificFormat is used only while its magnitude does not exceed exponentPosition.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= exponentPosition)
                text = value.ToString(scientificFormat, formatProvider);
        }

        if (text == null)
            text = value.ToString(mantissaText, formatProvider);

        // When a priority is set and the decimal separator held in exponentSeparator is missing,
        // it is appended if no E was recorded, or inserted just before the E.
        if (state.GetPriority() > -1 && text.IndexOf(exponentSeparator) < 0)
        {
            if (exponentPosition <= -1)
            {
                text = text + exponentSeparator;
            }
            else
            {
                int position = text.IndexOf('E');
                text = text.Substring(0, position) + exponentSeparator + text.Substring(position);
            }
        }

        output.SetText(ProtectionLevel.Number, text);
    }

    private void InitializeSymbols(FormatContext formatContext)
    {
        formatProvider = formatContext.Culture();
        exponentSeparator = formatContext.Symbols().DecimalSeparator().ToString();
    }

    /// <summary>
    /// Replaces the culture and separator so later Format calls use the given context.
    /// </summary>
    public override void Register(FormatContext formatContext)
    {
        InitializeSymbols(formatContext);
    }
}
