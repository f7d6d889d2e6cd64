using System;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
    /// <summary>
    /// Maps a date serial to a weekday number. An optional second argument picks the numbering
    /// scheme. A wrong argument count returns afpl[ResultIndex], and an unparsable argument returns
    /// "0". The serial is truncated to an int before conversion.
    /// </summary>
    public string Weekday(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int num = args.GetLength(0);
        double num2 = 0.0;
        double num3 = 0.0;
        double num4 = 0.0;
        if (num != 1 && num != 2)
        {
            return afpl[ResultIndex];
        }
        // The numbering scheme defaults to 1 when only the serial is given.
        num3 = 1;
        num4 = 0;
        if (!double.TryParse(ParseCellToken(args[0]), System.Globalization.NumberStyles.Any, null, out num2))
        {
            return num4.ToString();
        }
        if (num != 1)
        {
            if (!double.TryParse(ParseCellToken(args[1]), System.Globalization.NumberStyles.Any, null, out num3))
            {
                return num4.ToString();
            }
        }
        DateTime time = ConvertSerialToDate((int)num2);
        // DayOfWeek runs from Sunday=0 to Saturday=6. For a Wednesday (3), type 1 gives 4, type 2
        // gives 3 and type 3 gives 2.
        num4 = (int)time.DayOfWeek;
        if (num3 == 1)
        {
            num4++;
        }
        else
        {
            // Any type other than 1 starts from Monday=1..Sunday=7, so values such as 2 or 5
            // behave alike. Type 3 then shifts this to Monday=0..Sunday=6.
            if (num4 == 0)
            {
                num4 = 7;
            }
            if (num3 == 3)
            {
                num4--;
            }
        }
        return num4.ToString();
    }

    /// <summary>
    /// Arguments are x, shape (num3), scale (num4) and an optional cumulative flag. Any unparsable
    /// number returns "0".
    /// </summary>
    public string Weibull(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int num = args.GetLength(0);
        double num2 = 0;
        double num3 = 0;
        double num4 = 0;
        double num6 = 0;
        double num7 = 0;
        if (num != 4 && num != 3)
        {
            return afpl[ResultIndex];
        }
        for (int i = 0; i < num; i++)
        {
            args[i] = ParseCellToken(args[i]);
        }
        if (!double.TryParse(args[0], System.Globalization.NumberStyles.Any, null, out num2))
        {
            return num6.ToString();
        }
        if (!double.TryParse(args[1], System.Globalization.NumberStyles.Any, null, out num3))
        {
            return num6.ToString();
        }
        if (!double.TryParse(args[2], System.Globalization.NumberStyles.Any, null, out num4))
        {
            return num6.ToString();
        }
        if (num != 3)
        {
            // Only an exact match with TrueText selects the cumulative form. With three arguments
            // num7 stays 0, so the density is returned.
            if (args[3] == TrueText)
            {
                num7 = 1;
            }
            else
            {
                num7 = 0;
            }
        }

        if (num7 != 0)
        {
            // CDF 1-exp(-(x/scale)^shape). With x=1, shape=1 and scale=1 this gives 1-e^-1, about
            // 0.632.
            num6 = 1 - Math.Exp(-Math.Pow(num2 / num4, num3));
        }
        else
        {
            // Density (shape/scale^shape)·x^(shape-1)·exp(-(x/scale)^shape). The same x=1,
            // shape=1, scale=1 case gives e^-1, about 0.368.
            num6 = num3 / Math.Pow(num4, num3) * Math.Pow(num2, num3 - 1) * Math.Exp(-Math.Pow(num2 / num4, num3));
        }
        return num6.ToString();
    }

    /// <summary>
    /// Solves for the annualised rate at which the dated cash flows sum to zero, using Newton's
    /// method. The arguments are the value range, the date range and an optional starting guess.
    /// </summary>
    public string Xirr(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int num = args.GetLength(0);
        double rate = 0;
        double[] values;
        int[] dates;
        int num4 = 0;
        int num5 = 0;
        double num6 = 0.0;
        string text = "";
        if (num != 2 && num != 3)
        {
            return afpl[ResultIndex];
        }
        rate = 0.1;
        text = args[0];
        if (num == 3)
        {
            // The guess defaults to 0.1. A guess that does not parse leaves rate at 0, because
            // TryParse writes 0 to its out value on failure.
            double.TryParse(ParseCellToken(args[2]), System.Globalization.NumberStyles.Any, null, out rate);
        }
        string[] array = ParseCellRange(text);
        num = array.Length;
        values = new double[num];
        for (int i = 0; i < array.Length; i++)
        {
            // An unparsable cell leaves its slot at 0. TryParse also sets num6 to 0 in that case,
            // so the cell counts as neither positive nor negative.
            if (double.TryParse(ParseCellToken(array[i]), System.Globalization.NumberStyles.Any, null, out num6))
            {
                values[i] = num6;
            }
            if (num6 < 0)
            {
                num5++;
            }
            else
            {
                if (num6 > 0)
                {
                    num4++;
                }
            }
        }
        // A rate exists only if there is at least one positive and one negative flow.
        if (num4 == 0 || num5 == 0)
        {
            return RecordTableEnumerator.b("", 12);
        }

        text = args[1];
        string[] array3 = ParseCellRange(text);
        if (array3.Length != num)
        {
            return RecordTableEnumerator.b("", 12);
        }
        dates = new int[num];
        for (int i = 0; i < array3.Length; i++)
        {
            string text2 = ParseCellToken(array3[i]);
            int num7;
            DateTime dateTime;
            // Each date is taken either as an integer serial or as date text converted to a
            // serial. A date earlier than the first date ends the calculation.
            if (int.TryParse(text2, out num7))
            {
                dates[i] = num7;
            }
            else
            {
                if (!DateTime.TryParse(text2, out dateTime))
                {
                    return RecordTableEnumerator.b("", 12);
                }
                dates[i] = (int)DateTimeToSerial(dateTime);
            }
            if (dates[i] < dates[0])
            {
                return RecordTableEnumerator.b("", 12);
            }
        }
        for (int k = 0; k < 100; k++)
        {
            double num11 = 0.0;
            double num12 = 0.0;
            double num13 = rate + 1;
            for (int l = 0; l < num; l++)
            {
                // t=(d0-dl)/365 is zero or negative, so (1+r)^t discounts each flow back to the
                // first date. num11 is f(r), and num12 is its derivative Σv·t·(1+r)^(t-1).
                double num15 = (dates[0] - dates[l]) / 365.0;
                double num16 = Math.Pow(num13, num15);
                num11 += values[l] * num16;
                num12 += values[l] * num15 * num16 / num13;
            }
            double num14 = num11 / num12;
            rate -= num14;
            // The loop stops when the Newton step falls below 1e-6, and gives up after 100
            // iterations.
            if (Math.Abs(num14) < 1E-06)
            {
                return rate.ToString();
            }
        }
        return RecordTableEnumerator.b("", 12);
    }

    public string Year(string A_0)
    {
        string s = ParseCellToken(A_0);
        double num;
        double num2 = 1;
        // Text is stripped of afsh before it is tried as a date. Failing that, it is read as a
        // serial, where values below 1 map to year 1900. Anything else returns afpl[ErrorIndex].
        if (DateTime.TryParse(s.Replace(afsh, ""), out DateTime dateTime))
        {
            num2 = dateTime.Year;
        }
        else
        {
            if (double.TryParse(s, System.Globalization.NumberStyles.Any, null, out num))
            {
                if (num < 1)
                {
                    num2 = 1900;
                }
                else
                {
                    num2 = ConvertSerialToDate((int)num).Year;
                }
            }
            else
            {
                return afpl[ErrorIndex];
            }
        }

        return num2.ToString();
    }

    /// <summary>
    /// The second argument is the tested value x. A wrong argument count returns afpl[ResultIndex],
    /// and an unparsable x returns afpl[ErrorIndex].
    /// </summary>
    public string ZTest(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int num = args.GetLength(0);
        double num2;
        if (num == 2 || num == 3)
        {
            string text = ParseCellToken(args[1]);
            if (!double.TryParse(text, System.Globalization.NumberStyles.Any, null, out num2))
            {
                return afpl[ErrorIndex];
            }
        }
        else
        {
            return afpl[ResultIndex];
        }
        double[] values = ParseNumericValues(args[0]);
        // ComputeStdDev returns the spread used as sigma and outputs num5, the sample centre. A
        // third argument replaces that sigma.
        double num4 = ComputeStdDev(values, out double num5);
        if (num == 3)
        {
            double.TryParse(ParseCellToken(args[2]), System.Globalization.NumberStyles.Any, null, out num4);
        }
        // z = (num5 - x)/(sigma/√n), where n is the number of parsed values. The result is 1 minus
        // AdaptiveSimpson at z.
        double num6 = 1 - AdaptiveSimpson((num5 - num2) / (num4 / Math.Sqrt(values.GetLength(0))), 0, 1);
        return num6.ToString();
    }

    public static int NextId()
    {
        // The counter is reset before the read, so after int.MaxValue the next id is int.MinValue
        // rather than an overflow.
        if (ThreadCounter == 2147483647)
        {
            ThreadCounter = -2147483648;
        }
        return ThreadCounter++;
    }

    /// <summary>
    /// Searches between 0 and A_0 for the count i where SumPowerSeries(A_0, i, A_1) first reaches
    /// A_2. A NaN sum returns int.MaxValue.
    /// </summary>
    private int SearchPeriodCount(int A_0, double A_1, double A_2)
    {
        int i = A_0;
        int num = A_0;
        double num2 = 1.0;
        double num3 = 1.0;
        do
        {
            // The step shrinks as num/2+1 but never drops below 2; from 100 it goes 51, 26, 14, 8,
            // 5, 3, 2. The neighbours i-1 and i+1 are therefore tested directly.
            num = num / 2 + 1;
            if (num2 >= A_2)
            {
                num3 = SumPowerSeries(A_0, i - 1, A_1);
                if (double.IsNaN(num3))
                {
                    return int.MaxValue;
                }
                // When the sum at i is at or above the target and the sum at i-1 lies in (0, A_2),
                // i is the crossing point.
                if (num3 < A_2 && num3 > 0)
                {
                    return i;
                }
                i -= num;
            }
            else
            {
                num3 = SumPowerSeries(A_0, i + 1, A_1);
                if (num3 >= A_2)
                {
                    i++;
                    return i;
                }
                i += num;
            }
            num2 = SumPowerSeries(A_0, i, A_1);
        }
        while (i < A_0 && i > 0);
        return i;
    }

    public void Dispose()
    {
        // A new delegate over the same target and method compares equal, so this removal detaches
        // the handler added for OnValueChanged.
        this.afps.CaculateValueChanged -= new ValueChangedEventHandler(this.OnValueChanged);
        NameTable().Clear();
        this.functionTable2 = null;
    }

    private double FDensity(double A_0, int A_1, int A_2)
    {
        // The F-distribution density kernel x^((d1-2)/2)/(1+d1·x/d2)^((d1+d2)/2), without the
        // beta-function normalising constant.
        return Math.Pow(A_0, (A_1 - 2) / 2.0) / Math.Pow(1.0 + A_1 * A_0 / A_2, (A_1 + A_2) / 2.0);
    }

    /// <summary>
    /// Integrates FDensity from 0 to A_0 with composite Simpson's rule. It starts at 32 intervals
    /// and doubles them up to 10 times, ending at 32768 at most. It returns once the relative
    /// change drops below 1e-7.
    /// </summary>
    private double FCumulative(double A_0, int A_1, int A_2)
    {
        int num = 32;
        double num2 = 0.0;
        double num3 = A_0;
        double num4 = (num3 - num2) / num;
        double num5 = num4 / 3.0;
        double num6 = this.FDensity(num2, A_1, A_2) + this.FDensity(num3, A_1, A_2);
        double num7 = 0.0;
        for (int i = 1; i < num; i += 2)
        {
            num7 += 4.0 * this.FDensity(i * num4 + num2, A_1, A_2);
        }
        double num8 = 0.0;
        for (int i = 2; i < num; i += 2)
        {
            num8 += 2.0 * this.FDensity(i * num4 + num2, A_1, A_2);
        }
        double num9 = num5 * (num6 + num8 + num7);
        double num10 = num9;
        double num11 = 1E-07;
        for (int i = 0; i < 10; i++)
        {
            num *= 2;
            // On doubling, the old odd points become even points. num7 held 4·Σ, so half of it is
            // the 2·Σ that the even weight needs. Only the new odd points are evaluated.
            num8 += num7 / 2.0;
            num7 = 0.0;
            num4 = (num3 - num2) / num;
            for (int k = 1; k < num; k += 2)
            {
                double num13 = this.FDensity(k * num4 + num2, A_1, A_2);
                num7 += num13;
            }
            num7 = 4.0 * num7;
            num5 = num4 / 3.0;
            num9 = num5 * (num6 + num8 + num7);
            double num12 = Math.Abs((num9 - num10) / num10);
            if (num12 < num11)
            {
                return num9;
            }
            num10 = num9;
        }
        return num9;
    }

    /// <summary>
    /// Returns the first match of A_1 at or after A_2 whose preceding character appears in
    /// CachedSignature(). A match at index 0, or no match at all, is returned as is; -1 means none
    /// qualified. A_0 is not modified.
    /// </summary>
    private int FindUnquotedIndex(ref string A_0, string A_1, int A_2)
    {
        int num2 = A_0.IndexOf(A_1, A_2);
        if (num2 <= 0)
        {
            return num2;
        }
        while (num2 > -1)
        {
            if (this.CachedSignature().IndexOf(A_0[num2 - 1]) != -1)
            {
                break;
            }
            num2 = A_0.IndexOf(A_1, num2 + 1);
        }
        return num2;
    }

    private int FindLastDelimiter(string A_0)
    {
        if (A_0.IndexOf('\u0092') <= -1)
        {
            return -1;
        }
        int num = 0;
        int i = A_0.Length - 1;
        while (i > -1)
        {
            if (A_0[i] == this.CloseBracketReplacement)
            {
                num--;
            }
            else
            {
                if (A_0[i] == this.afrr)
                {
                    num++;
                }
                else
                {
                    if (A_0[i] == '\u0092' && num == 0)
                    {
                        return i;
                    }
                }
            }
            i--;
        }
        return -1;
    }

    private int LastUnquotedIndex(string A_0)
    {
        bool flag = false;
        int i = A_0.Length - 1;
        while (i > -1)
        {
            // Scanning backward, flag records which of afrr or CloseBracketReplacement lies
            // nearest to the right. The rightmost 'q' whose nearest such character is afrr is
            // returned.
            if (A_0[i] == 'q' && flag)
            {
                return i;
            }
            if (A_0[i] == this.afrr)
            {
                flag = true;
            }
            else
            {
                if (A_0[i] == this.CloseBracketReplacement)
                {
                    flag = false;
                }
            }
            i--;
        }
        return -1;
    }

    /// <summary>
    /// Advances A_1 while tracking depth, where 'q' opens and CloseBracketReplacement closes. It
    /// returns true with A_1 on the first ArgumentSeparator() at depth 0. If none is found, A_1
    /// ends at A_0.Length and the result is false.
    /// </summary>
    private bool ScanQuotedText(string A_0, ref int A_1)
    {
        bool result = false;
        int num = 0;
        while (!result && A_1 < A_0.Length)
        {
            if (A_0[A_1] == 'q')
            {
                num++;
            }
            else if (A_0[A_1] == this.CloseBracketReplacement)
            {
                num--;
            }
            else if (num == 0 && A_0[A_1] == ArgumentSeparator())
            {
                result = true;
                // This decrement cancels the increment below, so A_1 is left on the separator
                // itself.
                A_1--;
            }
            A_1++;
        }
        return result;
    }
}
