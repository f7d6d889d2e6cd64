/*
 * Formats the fractional seconds of a date as the culture's decimal separator followed by ajqe
 * digits taken from the milliseconds; the prefix and suffix are passed to the base class.
 */
using System;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

internal partial class FractionalSecondsToken : AffixedFormulaPart
{
    internal FractionalSecondsToken(ColorTagParser parser, string prefix, string suffix, int digits) : base(parser, prefix, suffix)
    {
        this.ajqe = digits;
    }

    protected override void __n5feceb66ffc86f38d952786c(ParseSettings settings, DateTime date, double value, StringBuilder builder)
    {
        int millisecond = date.Millisecond;
        // One digit keeps tenths and two digits keep hundredths, truncating, so 987 ms gives 9 or
        // 98. Any other count keeps all the milliseconds.
        switch (this.ajqe)
        {
            case 1:
                millisecond = (int)(millisecond / 100f);
                break;
            case 2:
                millisecond = (int)(millisecond / 10f);
                break;
        }
        builder.Append(this.context.Source.Culture().NumberFormat.NumberDecimalSeparator);
        string text = millisecond.ToString();
        // Left-pads with zeros up to ajqe digits, so 45 ms with two digits becomes 4 and then 04.
        for (int num = text.Length; num < this.ajqe; num++)
        {
            builder.Append('0');
        }
        builder.Append(text);
    }
}
