/*
 * Spreadsheet-style worksheet functions that take the raw argument text of a call and return the
 * result as a string. Most split the text with SplitArguments, resolve each argument through
 * EvaluateFormula or expand "a:b" ranges into cells with ExpandRange, then parse numbers under the
 * current culture. Most failures come back as entries of ErrorMessages rather than as exceptions.
 * IsLenient, propagateErrors, Delimiter, TrueText and the date settings are shared state read by
 * several methods. Date work goes through SerialFromDate and DateFromSerial.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator2 : IDisposable
{
    public string CountArguments(string expression)
    {
        // Counts non-empty arguments; range arguments contribute one per cell whose evaluated
        // value is non-empty.
        int num = 0;
        UnquoteName(ref expression);
        string[] strArray = SplitArguments(expression);
        foreach (string str in strArray)
        {
            if (str.IndexOf(':') > -1)
            {
                string[] cells = ExpandRange(str);
                foreach (string cell in cells)
                {
                    string value;
                    try
                    {
                        value = EvaluateFormula(cell);
                    }
                    catch (Exception exception)
                    {
                        // A failing cell ends the whole count: the stored error is rethrown when
                        // propagateErrors is set and one exists, otherwise the exception text
                        // becomes the function's result.
                        if (propagateErrors && (GetLastError() != null))
                        {
                            throw GetLastError();
                        }
                        return exception.Message;
                    }
                    if (value.Length > 0)
                    {
                        num++;
                    }
                }
            }
            else if (str.Equals(string.Empty) && IsLenient)
            {
                num++;
            }
            else if ((str.Length > 0) && char.IsLetter(str, 0) && IsLenient)
            {
                if (EvaluateFormula(str).Length > 0)
                {
                    num++;
                }
            }
            else if (str.Length > 0)
            {
                num++;
            }
        }
        return num.ToString();
    }

    public string CountEqualValues(string expression)
    {
        // Counts cells and single arguments whose evaluated value is empty or equals two
        // Delimiters in a row, the text of an empty literal.
        int num = 0;
        string emptyText = Delimiter + Delimiter;
        UnquoteName(ref expression);
        string[] strArray = SplitArguments(expression);
        foreach (string str in strArray)
        {
            string[] strArray2;
            if (str.IndexOf(':') > -1)
            {
                strArray2 = ExpandRange(str);
            }
            else
            {
                // A plain argument is wrapped as a one-element array so ranges and single values
                // share the evaluation loop below.
                strArray2 = new string[] { str };
            }
            foreach (string cell in strArray2)
            {
                string value;
                try
                {
                    value = EvaluateFormula(cell);
                }
                catch (Exception exception)
                {
                    if (propagateErrors && (GetLastError() != null))
                    {
                        throw GetLastError();
                    }
                    return exception.Message;
                }
                if ((value.Length == 0) || (value == emptyText))
                {
                    num++;
                }
            }
        }
        return num.ToString();
    }

    /// <summary>
    /// Counts the cells of the first argument's range that meet the criteria in the second; exactly
    /// two arguments are required.
    /// </summary>
    public string LookupPosition(string expression)
    {
        string[] strArray = SplitArguments(expression);
        int length = strArray.GetLength(0);
        if (length != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        string str = strArray[0];
        string criteria = strArray[1];
        if ((criteria.Length > 1) && (criteria[0] == Delimiter[0]) && ("".IndexOf(criteria[1]) == -1))
        {
            criteria = "" + criteria;
        }
        else
        {
            // Outside the first branch, Delimiter characters are stripped so the criteria text can
            // be appended directly to a cell reference.
            criteria = criteria.Replace(Delimiter, "");
        }
        int num = 0;
        string[] strArray2 = ExpandRange(str);
        int count = strArray2.GetLength(0);
        for (int i = 0; i < count; i++)
        {
            // Each cell reference is joined with the criteria into a comparison, for example "A1"
            // and ">5" become "A1>5", which is then parsed and evaluated; only results equal to
            // TrueText count.
            string str4 = strArray2[i] + criteria;
            str4 = ParseFormula(str4);
            str4 = EvaluateExpression(str4);
            if (str4 == TrueText)
            {
                num++;
            }
        }
        return num.ToString();
    }

    /// <summary>
    /// Population covariance of two equal-length numeric lists, dividing by the count rather than
    /// the count minus one. Example: x = 1,2,3 and y = 2,4,6 have means 2 and 4, products of
    /// deviations 2, 0 and 2, giving 4/3.
    /// </summary>
    public string CalculateCovariance(string expression)
    {
        string[] strArray = SplitArguments(expression);
        int length = strArray.GetLength(0);
        if (length != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        double[] numArray = ParseNumericValues(strArray[0]);
        double[] numArray2 = ParseNumericValues(strArray[1]);
        int count = numArray2.GetLength(0);
        // An empty second list or lists of different lengths return the default error instead of
        // dividing by zero or reading past an array.
        if (count <= 0)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        if (count != numArray.GetLength(0))
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        double num3 = 0.0;
        double num4 = 0.0;
        for (int j = 0; j < count; j++)
        {
            num3 += numArray2[j];
            num4 += numArray[j];
        }
        num3 /= count;
        num4 /= count;
        double number = 0.0;
        for (int k = 0; k < count; k++)
        {
            number += (numArray2[k] - num3) * (numArray[k] - num4);
        }
        double num7 = number / count;
        return num7.ToString();
    }

    /// <summary>
    /// Takes three evaluated arguments and hands them to SearchPeriods, with the first truncated to
    /// an int.
    /// </summary>
    public string CalculateAnnuityPayment(string expression)
    {
        string[] strArray = SplitArguments(expression);
        int length = strArray.GetLength(0);
        if (length != 3)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        double n;
        double p;
        double r = 0.0;
        int num = 0;
        for (int i = 0; i < length; i++)
        {
            strArray[i] = EvaluateFormula(strArray[i]);
        }
        // An argument that does not parse yields "0" rather than an error message, because num is
        // still 0 here.
        if (!double.TryParse(strArray[0], NumberStyles.Any, null, out n))
        {
            return num.ToString();
        }
        if (!double.TryParse(strArray[1], NumberStyles.Any, null, out p))
        {
            return num.ToString();
        }
        if (!double.TryParse(strArray[2], NumberStyles.Any, null, out r))
        {
            return num.ToString();
        }
        // The second and third values must lie strictly between 0 and 1; NaN also fails these
        // tests, since every comparison with it is false.
        if (!(p > 0.0) || !(p < 1.0) || !(r > 0.0) || !(r < 1.0))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        num = SearchPeriods((int) n, p, r);
        // SearchPeriods signals failure with int.MaxValue, which is turned into the aflt error
        // text.
        if (num == int.MaxValue)
        {
            return ErrorMessages[aflt];
        }
        return num.ToString();
    }

    /// <summary>
    /// Builds a date serial from year, month and day arguments; if any fails to parse the result
    /// stays "0" unless the lenient text parse below succeeds.
    /// </summary>
    public string CalculateEdate(string expression)
    {
        string[] strArray = SplitArguments(expression);
        int length = strArray.GetLength(0);
        if (length != 3)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        double year;
        double month = 0.0;
        double day = 0.0;
        int num = 0;
        for (int i = 0; i < length; i++)
        {
            strArray[i] = EvaluateFormula(strArray[i]);
        }
        if (double.TryParse(strArray[0], NumberStyles.Any, null, out year)
            && double.TryParse(strArray[1], NumberStyles.Any, null, out month)
            && double.TryParse(strArray[2], NumberStyles.Any, null, out day))
        {
            // Months above 12 roll into following years, so year 2020 with month 14 becomes year
            // 2021, month 2; months of 12 or less are passed through unchanged.
            while (month > 12.0)
            {
                month -= 12.0;
                year++;
            }
            num = SerialFromDate((int) year, (int) month, (int) day);
        }
        // In lenient mode a date parsed from the year, month and day text takes precedence,
        // returned as a short date in the current culture instead of a serial.
        if (IsLenient)
        {
            DateTime time;
            string[] parts = new string[] { year.ToString(), "", month.ToString(), "", day.ToString() };
            if (DateTime.TryParse(string.Concat(parts), out time))
            {
                return time.ToShortDateString();
            }
        }
        return num.ToString();
    }

    public string CalculateDaysBetween(string expression)
    {
        DateTime time3;
        // Delimiters are removed so a quoted date string can be handed to DateTime.Parse, which
        // uses the current culture.
        expression = expression.Replace(Delimiter, "");
        try
        {
            time3 = DateTime.Parse(expression);
        }
        catch
        {
            return ErrorMessages[InvalidValueIndex];
        }
        // The serial counts BaseDate itself as day 1, so a date equal to BaseDate gives 1 and the
        // day after gives 2.
        int num = 1 + (time3 - BaseDate).Days;
        if (Use1904Dates && (num > 59))
        {
            num++;
        }
        return num.ToString();
    }

    /// <summary>
    /// Returns the day of the month of its argument, accepting either date text or a numeric
    /// serial.
    /// </summary>
    public string CalculateYearFraction(string expression)
    {
        double day = 1.0;
        DateTime time;
        string str = EvaluateFormula(expression);
        if (DateTime.TryParse(str.Replace(Delimiter, ""), out time))
        {
            day = time.Day;
            return day.ToString();
        }
        double number;
        // The expression is evaluated a second time here and read as a serial; serials below 1
        // give day 0 instead of being converted.
        if (!double.TryParse(EvaluateFormula(expression), NumberStyles.Any, null, out number))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (number < 1.0)
        {
            day = 0.0;
        }
        else
        {
            time = DateFromSerial((int) number);
            day = time.Day;
        }
        return day.ToString();
    }

    /// <summary>
    /// Day count between two serials on a 30-day-month, 360-day-year basis; with a third argument
    /// of TrueText the end-date rule below changes.
    /// </summary>
    public string CalculateDays360(string expression)
    {
        int num = 0;
        double number;
        double num3;
        bool flag = false;
        bool swapped = false;
        string[] strArray = SplitArguments(expression);
        int length = strArray.GetLength(0);
        if ((length != 2) && (length != 3))
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        if (!double.TryParse(EvaluateFormula(strArray[0]), NumberStyles.Any, null, out number))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (!double.TryParse(EvaluateFormula(strArray[1]), NumberStyles.Any, null, out num3))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (length == 3)
        {
            flag = strArray[2] == TrueText;
            if (!flag)
            {
                return ErrorMessages[InvalidValueIndex];
            }
        }
        DateTime time2 = DateFromSerial((int) number);
        DateTime time = DateFromSerial((int) num3);
        // A start on the 31st is treated as the 30th.
        if (time2.Day == 31)
        {
            time2 = time2.AddDays(-1.0);
        }
        if (time.Day == 31)
        {
            // An end on the 31st becomes the 30th when the flag is set or the start is already on
            // day 30 or later; otherwise it moves to the first of the next month. Example: 15
            // January to 31 March becomes 15 January to 1 April, giving (1 - 15) + 30 * 3 = 76.
            if (flag || (time2.Day >= 30))
            {
                time = time.AddDays(-1.0);
            }
            else
            {
                time = time.AddDays(1.0);
            }
        }
        // Dates are ordered before subtracting so the month and year terms are computed forward,
        // and the sign is restored afterwards, making a reversed pair negative.
        if (time < time2)
        {
            swapped = true;
            DateTime temp = time2;
            time2 = time;
            time = temp;
        }
        num = time.Day - time2.Day;
        num += 30 * (time.Month - time2.Month);
        num += 360 * (time.Year - time2.Year);
        if (swapped)
        {
            num = -num;
        }
        return num.ToString();
    }

    /// <summary>
    /// Fixed-declining-balance depreciation for one period, taking cost, salvage, life, period and
    /// an optional month count that defaults to 12.
    /// </summary>
    public string CalculateDecliningBalance(string expression)
    {
        string[] strArray2 = SplitArguments(expression);
        int length = strArray2.GetLength(0);
        if ((length != 5) && (length != 4))
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        double num3 = 12.0;
        double n = 0.0;
        double cost;
        double salvage;
        double life;
        double period;
        for (int index = 0; index < length; index++)
        {
            strArray2[index] = EvaluateFormula(strArray2[index]);
        }
        if (!double.TryParse(strArray2[0], NumberStyles.Any, null, out cost))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (!double.TryParse(strArray2[1], NumberStyles.Any, null, out salvage))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (!double.TryParse(strArray2[2], NumberStyles.Any, null, out life))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (!double.TryParse(strArray2[3], NumberStyles.Any, null, out period))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if ((length != 4) && !double.TryParse(strArray2[4], NumberStyles.Any, null, out num3))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        // The per-period rate is rounded to three places. Example: cost 1000, salvage 100, life 5
        // gives 1 - 0.1^0.2 = 0.369.
        double rate = Math.Round((double) (1.0 - Math.Pow(salvage / cost, 1.0 / life)), 3);
        double num6 = 0.0;
        // Depreciation is accumulated period by period and only the last period's amount is
        // returned. Continuing the example with 12 months, period 1 is 369 and period 2 is (1000 -
        // 369) * 0.369 = 232.839. A period below 1 skips the loop and returns 0.
        for (int num7 = 1; num7 <= period; num7++)
        {
            if (num7 == 1)
            {
                n = ((cost * rate) * num3) / 12.0;
            }
            else if (num7 > life)
            {
                // Periods past the life use only the months left over from the first year, so with
                // the default 12 months they contribute 0.
                n = (((cost - num6) * rate) * (12.0 - num3)) / 12.0;
            }
            else
            {
                n = (cost - num6) * rate;
            }
            num6 += n;
        }
        return n.ToString();
    }
}
