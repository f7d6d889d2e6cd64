/*
 * Writes a day count as a total in one unit (hours, minutes, seconds or whole days), zero-padded
 * to a minimum width. The constructor turns the units code into a units-per-day factor, and the
 * write method scales the number by that factor and rounds or truncates it to an integer. The
 * format reports itself as an elapsed span, not a serial date.
 */
using System;
using System.Text;

internal partial class ElapsedTimeFormat : AffixedFormulaPart
{
    internal ElapsedTimeFormat(ColorTagParser pattern, string symbol, string elapsedText, int units, int digits)
        : base(pattern, symbol, elapsedText)
    {
        minWidth = digits;
        // Units code 0 gives 24 per day, 1 gives 1440, 2 gives 86400, and any other code counts
        // whole days.
        switch (units)
        {
            case 1:
                unitsPerDay = 1440d;
                break;
            case 0:
                unitsPerDay = 24d;
                break;
            case 2:
                unitsPerDay = 86400d;
                break;
            default:
                unitsPerDay = 1d;
                break;
        }
    }

    public override bool IsElapsedSpan
    {
        get { return true; }
    }

    public override bool UsesSerialDates
    {
        get { return false; }
    }

    protected override void __n5feceb66ffc86f38d952786c
        (ParseSettings context, DateTime date, double number, StringBuilder sb)
    {
        int iValue;
        // Only the seconds factor passes this test. It rounds half away from zero, so 0.5 days
        // gives 43200.
        if (unitsPerDay > 72000d)
        {
            if (number < 0)
            {
                iValue = (int)(number * unitsPerDay - 0.5);
            }
            else
            {
                iValue = (int)(number * unitsPerDay + 0.5);
            }
        }
        else
        {
            // The value is snapped to whole milliseconds first, so a result a hair below a unit
            // still reaches it. Then it truncates toward zero: 0.0625 days in hours is 1.5, which
            // gives 1.
            iValue = (int)(Math.Round(number * 86400000d, 0) / 86400000d * unitsPerDay);
        }

        // The sign goes before the padding, so -5 with width 3 gives "-005".
        string sDefault = Math.Abs(iValue).ToString();
        if (iValue < 0)
        {
            sb.Append('-');
        }
        for (int iDefaultLength = sDefault.Length; iDefaultLength < minWidth; iDefaultLength++)
        {
            sb.Append('0');
        }
        sb.Append(sDefault);
    }
}
