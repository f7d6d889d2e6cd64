internal partial class FractionalSecondsFormatter : ISegment
{
    internal FractionalSecondsFormatter(ColorTagParser parser, string format, string token, int digits) : base(parser, format, token)
    {
        fractionDigits = digits;
    }

    /// <summary>
    /// Appends the culture's decimal separator, then the milliseconds scaled to fractionDigits and
    /// left-padded with zeros. Example: 456 ms gives 4 with one digit and 45 with two, and 7 ms
    /// with three digits becomes 007.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 s, System.DateTime d, double num, System.Text.StringBuilder results)
    {
        var text = d.Millisecond;
        int digits = fractionDigits;

        // The float division is cast to int, so it truncates rather than rounds: 999 ms with one
        // digit shows 9.
        if (digits == 1)
        {
            text = (int)(text / 100f);
        }
        else if (digits == 2)
        {
            text = (int)(text / 10f);
        }

        results.Append(CultureSource.wop().ahqv().NumberFormat.NumberDecimalSeparator);
        var milliString = text.ToString();
        int pos = milliString.Length;
        while (pos < fractionDigits)
        {
            results.Append('0');
            pos++;
        }
        results.Append(milliString);
    }
}
