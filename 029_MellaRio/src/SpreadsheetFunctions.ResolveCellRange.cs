using System;
using System.Collections;
using System.Globalization;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string ResolveCellRange(string A_0)
    {
        // The argument list must split into exactly three parts; any other count returns the afpl
        // entry at ResultIndex instead of a value.
        string[] local = this.SplitDelimitedText(A_0);
        int num = local.GetLength(0);
        if (num != 3)
        {
            return this.afpl[this.ResultIndex];
        }
        string text = local[0];
        text = this.ParseCellToken(text);
        // When the first argument begins and ends with afsh, flag is set so those markers can be
        // put back around the extracted text.
        bool flag = text.StartsWith(this.afsh) && text.EndsWith(this.afsh);
        string s2 = this.ParseCellToken(local[2]);
        // The third part is read with int.Parse, so a non-integer length throws here rather than
        // producing an error value.
        int num3 = int.Parse(s2);
        if (local[1].IndexOf("") > -1)
        {
            return "";
        }
        string s = this.ParseCellToken(local[1]);
        int num2 = int.Parse(s);
        int num4 = num2 + (flag ? 0 : -1);
        if (num4 + num3 > text.Length)
        {
            return this.afpl[this.ErrorIndex];
        }
        text = text.Substring(num4, num3);
        if (flag)
        {
            if (!text.StartsWith(this.afsh))
            {
                text = this.afsh + text;
            }
            if (!text.EndsWith(this.afsh))
            {
                text += this.afsh;
            }
        }
        return text;
    }

    /// <summary>
    /// Returns the smallest numeric value among the arguments, expanding any argument that contains
    /// ':' into its cells. Blank and non-numeric entries are skipped. If nothing numeric is found,
    /// the result is "" rather than a number.
    /// </summary>
    public string Minimum(string A_0)
    {
        // double.MaxValue serves as the "nothing seen yet" marker that the final check compares
        // against.
        double num2 = double.MaxValue;
        this.UnquoteText(ref A_0);
        string[] local = this.SplitDelimitedText(A_0);
        string[] array = local;
        for (int j = 0; j < array.Length; j++)
        {
            string text = array[j];
            string text2;
            double num5;
            if (text.IndexOf(':') > -1)
            {
                string[] array2 = this.ParseCellRange(text);
                for (int j2 = 0; j2 < array2.Length; j2++)
                {
                    try
                    {
                        text2 = this.ParseCellToken(array2[j2]);
                    }
                    catch (Exception ex2)
                    {
                        // A failure while resolving a cell either rethrows the stored LastError,
                        // when rethrowErrors is on and one exists, or ends the whole call with the
                        // exception message as its result.
                        if (this.rethrowErrors && this.LastError() != null)
                        {
                            throw this.LastError();
                        }
                        return ex2.Message;
                    }
                    // AllowTrailingSign lets a cell such as "5-" count as -5, and AllowThousands
                    // accepts "1,200" as 1200.
                    if (text2.Length > 0 && double.TryParse(text2, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out num5))
                    {
                        num2 = Math.Min(num2, num5);
                    }
                }
            }
            else
            {
                try
                {
                    // An empty argument is not passed to ParseCellToken, so an empty slot in the
                    // list is simply ignored.
                    if (text == "")
                    {
                        text2 = "";
                    }
                    else
                    {
                        text2 = this.ParseCellToken(text);
                    }
                }
                catch (Exception ex)
                {
                    if (this.rethrowErrors && this.LastError() != null)
                    {
                        throw this.LastError();
                    }
                    return ex.Message;
                }
                if (text2.Length > 0 && double.TryParse(text2, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out num5))
                {
                    num2 = Math.Min(num2, num5);
                }
            }
        }
        if (num2 == double.MaxValue)
        {
            return "";
        }
        return num2.ToString();
    }

    /// <summary>
    /// Works like Minimum, but every non-blank cell takes part. Text equal to TrueText after
    /// upper-casing counts as 1, and any other text that fails to parse counts as 0.
    /// </summary>
    public string MinimumIf(string A_0)
    {
        double num2 = double.MaxValue;
        this.UnquoteText(ref A_0);
        string[] local = this.SplitDelimitedText(A_0);
        string[] array = local;
        for (int j = 0; j < array.Length; j++)
        {
            string text = array[j];
            string text2;
            double num5;
            if (text.IndexOf(':') > -1)
            {
                string[] array2 = this.ParseCellRange(text);
                for (int j2 = 0; j2 < array2.Length; j2++)
                {
                    try
                    {
                        text2 = this.ParseCellToken(array2[j2]);
                    }
                    catch (Exception ex2)
                    {
                        if (this.rethrowErrors && this.LastError() != null)
                        {
                            throw this.LastError();
                        }
                        return ex2.Message;
                    }
                    if (text2.Length > 0)
                    {
                        num5 = 0.0;
                        if (text2.ToUpper() == this.TrueText)
                        {
                            num5 = 1.0;
                        }
                        else
                        {
                            // The parse result is ignored on purpose: on failure TryParse leaves
                            // num5 at 0, so for example "abc" lowers the minimum to 0.
                            double.TryParse(text2, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out num5);
                        }
                        num2 = Math.Min(num2, num5);
                    }
                }
            }
            else
            {
                try
                {
                    // Unlike Minimum, an empty argument is still sent through ParseCellToken.
                    text2 = this.ParseCellToken(text);
                }
                catch (Exception ex)
                {
                    if (this.rethrowErrors && this.LastError() != null)
                    {
                        throw this.LastError();
                    }
                    return ex.Message;
                }
                if (text2.Length > 0)
                {
                    num5 = 0.0;
                    if (text2.ToUpper() == this.TrueText)
                    {
                        num5 = 1.0;
                    }
                    else
                    {
                        double.TryParse(text2, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, null, out num5);
                    }
                    num2 = Math.Min(num2, num5);
                }
            }
        }
        if (num2 == double.MaxValue)
        {
            return "";
        }
        return num2.ToString();
    }

    public string Minute(string A_0)
    {
        // If neither parse below succeeds, the minute of the current time is returned instead of
        // an error.
        DateTime now = DateTime.Now;
        A_0 = this.ParseCellToken(A_0);
        if (A_0.IndexOf(this.afsh) > -1)
        {
            // When afsh is present, its occurrences are removed and DateTime.Parse is called with
            // no fallback, so unparseable text throws.
            A_0 = A_0.Replace(this.afsh, "");
            now = DateTime.Parse(A_0);
        }
        else
        {
            try
            {
                now = DateTime.Parse(A_0);
            }
            catch
            {
                double num;
                if (double.TryParse(A_0, NumberStyles.Any, null, out num))
                {
                    // A plain number is treated as an OLE Automation date serial; its fractional
                    // part carries the time of day.
                    now = DateTime.FromOADate(num);
                }
            }
        }
        int minute = now.Minute;
        return minute.ToString();
    }

    /// <summary>
    /// Expects a cell range followed by two rates. The second rate compounds the positive cash
    /// flows forward to the last period. The first rate discounts the non-positive flows back to
    /// the start. The result is the rate that links those two totals across n-1 periods.
    /// </summary>
    public string CompoundGrowthRate(string A_0)
    {
        // These defaults do not survive a failed parse, because TryParse sets its out value to 0
        // when parsing fails.
        double num2 = 0.1;
        double num3 = 0.1;
        string[] local = this.SplitDelimitedText(A_0);
        int num4 = local.GetLength(0);
        if (num4 != 3)
        {
            return this.afpl[this.ResultIndex];
        }
        double.TryParse(this.ParseCellToken(local[1]), NumberStyles.Any, null, out num2);
        double.TryParse(this.ParseCellToken(local[2]), NumberStyles.Any, null, out num3);
        local = this.ParseCellRange(local[0]);
        num4 = local.GetLength(0);
        double[] array = new double[num4];
        int num5 = 0;
        string[] array2 = local;
        for (int i = 0; i < array2.Length; i++)
        {
            string text = array2[i];
            double num;
            if (double.TryParse(this.ParseCellToken(text), NumberStyles.Any, null, out num))
            {
                // Cells that do not parse stay at 0, but num5 still advances, so every value keeps
                // its period position.
                array[num5] = num;
            }
            num5++;
        }
        double num6 = 0.0;
        double num7 = 0.0;
        double num8 = 1.0;
        double num9 = 1.0 + num2;
        for (int i = 0; i < num4; i++)
        {
            // num8 grows before it is used, so the first flow is divided by (1+r2) and, after the
            // loop, num8 equals (1+r2)^n.
            num8 *= 1.0 + num3;
            if (array[i] > 0.0)
            {
                num6 += array[i] / num8;
            }
            else
            {
                num7 += array[i] / num9;
            }
            num9 *= 1.0 + num2;
        }
        // Multiplying by (1+r2)^n turns each positive flow's discounted value into its value at
        // the final period, and negating it gives the same sign as num7 so their ratio is
        // positive.
        num6 = -num6 * num8;
        num7 *= 1.0 + num2;
        // Example: flows -100 and 150 with both rates at 0.1 give num7 = -100 and num6 = -150. The
        // ratio is 1.5, the root uses 1/(2-1), and the result is 0.5.
        double num10 = Math.Pow(num6 / num7, 1.0 / (num4 - 1.0)) - 1.0;
        return num10.ToString();
    }

    public string Modulo(string A_0)
    {
        string[] local = this.SplitDelimitedText(A_0);
        string text = local[0];
        string text2 = local[1];
        text = this.ParseCellToken(text);
        text2 = this.ParseCellToken(text2);
        // Both operands go through int.Parse, so decimals throw. A zero divisor throws
        // DivideByZeroException. The sign follows the dividend, so -7 and 3 give -1.
        return (int.Parse(text) % int.Parse(text2)).ToString();
    }

    public string Mode(string A_0)
    {
        double[] local = this.ParseNumericValues(A_0);
        // An unsorted copy is kept so that ties can be settled by which value appears first in the
        // original order.
        double[] array = local.Clone() as double[];
        int num = local.GetLength(0);
        // With zero or one value there can be no repeat, so the result is "".
        if (num <= 1)
        {
            return "";
        }
        Array.Sort<double>(local);
        ArrayList arrayList = new ArrayList();
        double num2 = double.NaN;
        int num3 = 0;
        int num4 = 0;
        // num3 counts repeats beyond the first in the current run of equal sorted values. When a
        // run ends, a longer run replaces the candidate list and an equal-length run is appended
        // to it.
        for (int i = 1; i < num; i++)
        {
            if (local[i] == local[i - 1])
            {
                num3++;
            }
            else
            {
                if (num3 > num4)
                {
                    num4 = num3;
                    num2 = local[i - 1];
                    arrayList.Clear();
                    arrayList.Add(num2);
                }
                else if (num3 == num4)
                {
                    arrayList.Add(local[i - 1]);
                }
                num3 = 0;
            }
        }
        // The final run is never closed inside the loop, so it is checked here against the best
        // run found so far.
        if (num3 > num4)
        {
            num4 = num3;
            num2 = local[num - 1];
            arrayList.Clear();
            arrayList.Add(num2);
        }
        // If no value repeats, num4 stays 0 and the result is "".
        if (num4 <= 0)
        {
            return "";
        }
        if (num3 == num4)
        {
            arrayList.Add(local[num - 1]);
        }
        // Example: 3,1,3,1,2 sorts to 1,1,2,3,3, and both 1 and 3 repeat once. The original order
        // is scanned, 3 appears first, so the result is "3".
        if (arrayList.Count > 1)
        {
            for (int j = 0; j < array.Length; j++)
            {
                double num5 = array[j];
                if (arrayList.IndexOf(num5) > -1)
                {
                    num2 = num5;
                    break;
                }
            }
        }
        return num2.ToString();
    }

    public string Month(string A_0)
    {
        string text = this.ParseCellToken(A_0);
        int num = 1;
        DateTime dateTime;
        // Any afsh markers are removed before the text is tried as a date.
        if (DateTime.TryParse(text.Replace(this.afsh, ""), out dateTime))
        {
            num = dateTime.Month;
        }
        else
        {
            double num2;
            // If the text is not a date, it is parsed again as a number. A non-numeric value
            // returns the afpl entry at ErrorIndex.
            if (!double.TryParse(this.ParseCellToken(A_0), NumberStyles.Any, null, out num2))
            {
                return this.afpl[this.ErrorIndex];
            }
            if (num2 >= 1.0)
            {
                // The serial number is truncated to an int before conversion, and any value below
                // 1 gives month 1.
                dateTime = this.ConvertSerialToDate((int)num2);
                num = dateTime.Month;
            }
            else
            {
                num = 1;
            }
        }
        return num.ToString();
    }

    public string ComputeWithThreeArguments(string A_0)
    {
        string[] local = this.SplitDelimitedText(A_0);
        int num = local.GetLength(0);
        // Exactly three arguments are required. A non-numeric argument makes the result "0"
        // instead of an error value.
        if (num != 3)
        {
            return this.afpl[this.ResultIndex];
        }
        double num3 = 0.0;
        for (int i = 0; i < num; i++)
        {
            local[i] = this.ParseCellToken(local[i]);
        }
        double num5;
        double num6;
        double num7;
        if (!double.TryParse(local[0], NumberStyles.Any, null, out num5))
        {
            return num3.ToString();
        }
        if (!double.TryParse(local[1], NumberStyles.Any, null, out num6))
        {
            return num3.ToString();
        }
        if (!double.TryParse(local[2], NumberStyles.Any, null, out num7))
        {
            return num3.ToString();
        }
        // The first two arguments are truncated toward zero by the int casts, so 4.9 is passed as
        // 4.
        num3 = this.BinomialProbability((int)num5, (int)num6, num7);
        return num3.ToString();
    }

    public string ComputeWithFlag(string A_0)
    {
        string[] local = this.SplitDelimitedText(A_0);
        int num = local.GetLength(0);
        // Accepts three or four arguments. When the fourth is present, it selects between the two
        // calculations.
        if (num != 3 && num != 4)
        {
            return this.afpl[this.ResultIndex];
        }
        double num2 = 0.0;
        double num6 = 0.0;
        double num3;
        double num4;
        double num5;
        for (int i = 0; i < num; i++)
        {
            local[i] = this.ParseCellToken(local[i]);
        }
        if (!double.TryParse(local[0], NumberStyles.Any, null, out num3))
        {
            return num6.ToString();
        }
        if (!double.TryParse(local[1], NumberStyles.Any, null, out num4))
        {
            return num6.ToString();
        }
        if (!double.TryParse(local[2], NumberStyles.Any, null, out num5))
        {
            return num6.ToString();
        }
        if (num != 3)
        {
            // The fourth argument must equal TrueText exactly, with no upper-casing as MinimumIf
            // uses. Any other text, or no fourth argument, selects NormalDensity.
            if (local[3] == this.TrueText)
            {
                num2 = 1.0;
            }
            else
            {
                num2 = 0.0;
            }
        }
        if (num2 != 0.0)
        {
            num6 = this.AdaptiveSimpson(num3, num4, num5);
        }
        else
        {
            num6 = this.NormalDensity(num3, num4, num5);
        }
        return num6.ToString();
    }
}
