/*
 * Writes a single letter for the month of a date. The constructor creates a helper formatter with
 * the full-month-name pattern, and each call formats the date through it and appends the first
 * character of the result. Only when that result is null or empty does the code fall back to a
 * fixed letter chosen by month number.
 */
using System;
using System.Text;

internal partial class MonthInitialToken : AffixedFormulaPart
{
    internal MonthInitialToken(ColorTagParser A_0, string A_1, string A_2)
        : base(A_0, A_1, A_2)
    {
        // The formatter is created once per token, and every call to the formatting method uses
        // it.
        eww = new DateTimeFormatter2(A_0, "MMMM", false);
    }

    protected override void __n5feceb66ffc86f38d952786c(ParseSettings A_0, DateTime A_1, double A_2, StringBuilder A_3)
    {
        var sfNext = eww.FormatDateTime(A_0, A_1, A_2, false);
        var sTemp = sfNext.Chars();

        // Fallback example: for a March date with empty formatted text, case 3 appends 'M'.
        if (sTemp == null || sTemp.Length == 0)
            switch (A_1.Month)
            {
                case 1:
                    A_3.Append('J');
                    break;
                case 2:
                    A_3.Append('F');
                    break;
                case 3:
                    A_3.Append('M');
                    break;
                case 4:
                    A_3.Append('A');
                    break;
                case 5:
                    A_3.Append('M');
                    break;
                case 6:
                    A_3.Append('J');
                    break;
                case 7:
                    A_3.Append('J');
                    break;
                case 8:
                    A_3.Append('A');
                    break;
                case 9:
                    A_3.Append('S');
                    break;
                case 10:
                    A_3.Append('O');
                    break;
                case 11:
                    A_3.Append('N');
                    break;
                case 12:
                    A_3.Append('D');
                    break;
            }
        else
            A_3.Append(sTemp[0]);
    }
}
