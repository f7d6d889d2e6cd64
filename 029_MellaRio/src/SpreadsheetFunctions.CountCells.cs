/*
 * Spreadsheet worksheet functions that take the raw argument text of a formula, split it with
 * SplitDelimitedText, resolve cells through ParseCellToken and ParseCellRange, and return the
 * result as a string. Most of them report a wrong argument count or unparsable input by returning
 * an entry of afpl picked by ResultIndex, ErrorIndex or NumErrorIndex instead of throwing.
 * CountCells and CountMatches share one error path for cells inside a range: a failing lookup ends
 * the call with the exception message, or rethrows LastError() when rethrowErrors is set and
 * LastError() is not null. The date functions rely on DateToSerial, ConvertSerialToDate and the
 * afox DateTime.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions
{
    #region methods
    /// <summary>
    /// Counts the arguments and range cells that are not empty.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string CountCells(string formulaStr)
    {
        // Returned as text at the end, so a call that counts nothing yields "0".
        int counter = 0;

        // UnquoteText rewrites formulaStr in place by reference and must run before the split so
        // the split sees the adjusted text.
        UnquoteText(ref formulaStr);
        string[] values = SplitDelimitedText(formulaStr);

        foreach (string value in values)
        {
            // A colon marks a range token, which is expanded into its cell references; each cell
            // counts only when its resolved value is non-empty.
            if (value.IndexOf(':') > -1)
            {
                string[] cells = ParseCellRange(value);
                foreach (string cell in cells)
                {
                    string result;
                    try
                    {
                        result = ParseCellToken(cell);
                    }
                    catch (Exception ex)
                    {
                        // One failing cell aborts the whole count: the caller gets the exception
                        // message instead of a number, unless rethrowErrors is set and LastError()
                        // holds an error, which is then thrown.
                        if (rethrowErrors && LastError() != null)
                            throw LastError();
                        return ex.Message;
                    }
                    if (result.Length > 0)
                        counter++;
                }
            }
            else if (value.Equals(string.Empty) && SkipEmptyCells)
            {
                // With SkipEmptyCells set, an empty argument still adds one to the count.
                counter++;
            }
            else if (char.IsLetter(value, 0) && SkipEmptyCells)
            {
                // A letter-led token is resolved as a cell only when SkipEmptyCells is set, and
                // counts if it resolves to non-empty text; exceptions here are not caught as they
                // are for range cells.
                string result = ParseCellToken(value);
                if (result.Length > 0)
                    counter++;
            }
            else if (value.Length > 0)
            {
                // Any other non-empty token counts without being resolved, including letter-led
                // tokens when SkipEmptyCells is off, so A1,5 counts two in that mode.
                counter++;
            }
        }
        return counter.ToString();
    }

    /// <summary>
    /// Counts the arguments and range cells that are blank or hold empty text.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string CountMatches(string formulaStr)
    {
        int counter = 0;
        // A cell whose resolved text equals afsh written twice is counted alongside cells that
        // resolve to an empty string.
        string comma = afsh + afsh;

        UnquoteText(ref formulaStr);
        string[] values = SplitDelimitedText(formulaStr);

        foreach (string value in values)
        {
            if (value.IndexOf(':') > -1)
            {
                string[] cells = ParseCellRange(value);
                foreach (string cell in cells)
                {
                    string result;
                    try
                    {
                        result = ParseCellToken(cell);
                    }
                    catch (Exception ex)
                    {
                        if (rethrowErrors && LastError() != null)
                            throw LastError();
                        return ex.Message;
                    }
                    if (result.Length == 0 || result == comma)
                        counter++;
                }
            }
            else
            {
                // Single tokens are always resolved, with the same abort-or-rethrow handling as
                // range cells, so a token counts only if it resolves to empty text or to the
                // doubled afsh.
                string result;
                try
                {
                    result = ParseCellToken(value);
                }
                catch (Exception ex)
                {
                    if (rethrowErrors && LastError() != null)
                        throw LastError();
                    return ex.Message;
                }
                if (result.Length == 0 || result == comma)
                    counter++;
            }
        }
        return counter.ToString();
    }

    /// <summary>
    /// Counts the range cells that meet the criteria.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string CountTokens(string formulaStr)
    {
        // The text is split without UnquoteText, so the criteria keeps any afsh characters for the
        // checks below; anything other than exactly a range and a criteria returns
        // afpl[ResultIndex].
        string[] arrArgs = SplitDelimitedText(formulaStr);
        int length = arrArgs.GetLength(0);

        if (length != 2)
            return afpl[ResultIndex];

        string range = arrArgs[0];
        string criteria = arrArgs[1];

        // When the criteria starts with afsh[0] and its second character is not in the string from
        // RecordTableEnumerator.b("", 17), that string is put in front of the criteria; otherwise
        // every afsh is removed. Either way the result is appended directly after each cell
        // reference below.
        if (criteria.Length > 1 && criteria[0] == afsh[0] &&
            RecordTableEnumerator.b("", 17).IndexOf(criteria[1]) == -1)
        {
            criteria = RecordTableEnumerator.b("", 17) + criteria;
        }
        else
        {
            criteria = criteria.Replace(afsh, "");
        }

        string[] cells = ParseCellRange(range);
        int counter = 0;
        int cellCount = cells.GetLength(0);

        for (int i = 0; i < cellCount; i++)
        {
            // Each cell is tested by evaluating the text of its reference followed by the criteria
            // through ParseFormula then ExpandFormulas, and counts when the outcome equals
            // TrueText.
            string value = cells[i] + criteria;
            value = ParseFormula(value);
            value = ExpandFormulas(value);
            if (value == TrueText)
                counter++;
        }
        return counter.ToString();
    }

    /// <summary>
    /// Calculates arguments using COVAR method.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string Covariance(string formulaStr)
    {
        string[] arrArgs = SplitDelimitedText(formulaStr);
        int length = arrArgs.GetLength(0);

        if (length != 2)
            return afpl[ResultIndex];

        // Each argument becomes a list of numbers; the lists must be non-empty and of equal
        // length, otherwise afpl[ResultIndex] is returned.
        double[] first = ParseNumericValues(arrArgs[0]);
        double[] second = ParseNumericValues(arrArgs[1]);
        int count = second.GetLength(0);

        if (count <= 0 || count != first.GetLength(0))
            return afpl[ResultIndex];

        double secondMean = 0;
        double firstMean = 0;
        for (int i = 0; i < count; i++)
        {
            secondMean += second[i];
            firstMean += first[i];
        }
        secondMean /= count;
        firstMean /= count;

        double sum = 0;
        for (int i = 0; i < count; i++)
        {
            sum += (second[i] - secondMean) * (first[i] - firstMean);
        }

        // The sum of deviation products is divided by count, not count minus one. Example: first
        // {1,2,3} and second {2,4,6} have means 2 and 4, products 2, 0 and 2, sum 4, result 4/3 ≈
        // 1.333.
        double result = sum / count;
        return result.ToString();
    }

    /// <summary>
    /// Calculates the number of periods for the given arguments.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string PeriodCount(string formulaStr)
    {
        string[] arrArgs = SplitDelimitedText(formulaStr);
        int length = arrArgs.GetLength(0);

        if (length != 3)
            return afpl[ResultIndex];

        double first, second, third = 0;
        int result = 0;

        for (int i = 0; i < length; i++)
        {
            // Each argument is resolved through ParseCellToken first, and the resolved text is
            // what gets parsed as a number.
            arrArgs[i] = ParseCellToken(arrArgs[i]);
        }

        // If any of the three values fails to parse, the method returns "0" rather than an error
        // entry.
        if (!double.TryParse(arrArgs[0], System.Globalization.NumberStyles.Any, null, out first) ||
            !double.TryParse(arrArgs[1], System.Globalization.NumberStyles.Any, null, out second) ||
            !double.TryParse(arrArgs[2], System.Globalization.NumberStyles.Any, null, out third))
            return result.ToString();

        // The second and third values must lie strictly between 0 and 1; the negated comparisons
        // also reject NaN.
        if (!(second > 0) || !(second < 1) || !(third > 0) || !(third < 1))
            return afpl[ErrorIndex];

        // The first value is truncated to int before the search; SearchPeriodCount signals failure
        // with int.MaxValue, which maps to afpl[NumErrorIndex].
        result = SearchPeriodCount((int)first, second, third);
        if (result == int.MaxValue)
            return afpl[NumErrorIndex];

        return result.ToString();
    }

    /// <summary>
    /// Calculates arguments using DATE method.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string MakeDate(string formulaStr)
    {
        // year is assigned by the first TryParse, which always runs; month and day start at 0
        // because short-circuiting can skip their TryParse calls.
        double year, month = 0, day = 0;
        int result = 0;
        DateTime dt;
        string[] dateArr;

        string[] arrArgs = SplitDelimitedText(formulaStr);
        int length = arrArgs.GetLength(0);

        if (length != 3)
            return afpl[ResultIndex];

        for (int counter = 0; counter < length; counter++)
        {
            arrArgs[counter] = ParseCellToken(arrArgs[counter]);
        }

        if (double.TryParse(arrArgs[0], System.Globalization.NumberStyles.Any, null, out year) &&
            double.TryParse(arrArgs[1], System.Globalization.NumberStyles.Any, null, out month) &&
            double.TryParse(arrArgs[2], System.Globalization.NumberStyles.Any, null, out day))
        {
            // Months above 12 roll into later years, so year 2020 month 14 becomes year 2021 month
            // 2; months of 12 or below, including zero or negative ones, pass unchanged, and
            // fractions are truncated by the casts.
            while (month > 12)
            {
                month -= 12;
                year++;
            }

            result = DateToSerial((int)year, (int)month, (int)day);
        }

        // With SkipEmptyCells set, year, month and day are joined with the string from
        // RecordTableEnumerator.b("", 15) between them and parsed as a DateTime; on success the
        // short date text is returned instead of the DateToSerial number, which stays 0 if any
        // argument failed to parse.
        if (SkipEmptyCells)
        {
            dateArr = new string[5];
            dateArr[0] = year.ToString();
            dateArr[1] = RecordTableEnumerator.b("", 15);
            dateArr[2] = month.ToString();
            dateArr[3] = RecordTableEnumerator.b("", 15);
            dateArr[4] = day.ToString();

            if (DateTime.TryParse(string.Concat(dateArr), out dt))
            {
                return dt.ToShortDateString();
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Calculates arguments using DATEVALUE method.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string DateSerialNumber(string formulaStr)
    {
        // Every afsh is removed first; any failure of DateTime.Parse returns afpl[ErrorIndex].
        formulaStr = formulaStr.Replace(afsh, "");

        DateTime date;
        int counter;
        try
        {
            date = DateTime.Parse(formulaStr);
        }
        catch
        {
            return afpl[ErrorIndex];
        }
        // The serial is whole days since afox plus one, so afox itself maps to 1 and a date three
        // days later maps to 4; ts.Days drops any time-of-day part.
        counter = 1;
        TimeSpan ts = date - afox;
        counter += ts.Days;

        // When IsDate1904 is set, serials above 59 are raised by one more.
        if (IsDate1904 && counter > 59)
            counter++;

        return counter.ToString();
    }

    /// <summary>
    /// Calculates arguments using DAY method.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string DayOfMonth(string formulaStr)
    {
        double day = 1;

        DateTime date;
        // The value is first tried as date text with afsh removed; only when that fails is it read
        // as a serial number.
        string value = ParseCellToken(formulaStr);
        if (DateTime.TryParse(value.Replace(afsh, ""), out date))
        {
            day = date.Day;
            return day.ToString();
        }

        double serial;
        if (!double.TryParse(ParseCellToken(formulaStr), System.Globalization.NumberStyles.Any, null, out serial))
            return afpl[ErrorIndex];

        // Serials below 1 give day 0; others are truncated to int and converted with
        // ConvertSerialToDate.
        if (serial < 1)
        {
            day = 0;
        }
        else
        {
            date = ConvertSerialToDate((int)serial);
            day = date.Day;
        }

        return day.ToString();
    }

    /// <summary>
    /// Calculates arguments using DAYS360 method.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string Days360(string formulaStr)
    {
        string[] arrArgs = SplitDelimitedText(formulaStr);
        int length = arrArgs.GetLength(0);

        // Two dates are required; a third argument is accepted only when it equals TrueText, and
        // any other third value returns afpl[ErrorIndex].
        if (length != 2 && length != 3)
            return afpl[ResultIndex];

        DateTime DateTimeDate1, DateTimeDate2;
        double startDate, endDate;
        bool booleanType = false;
        bool isNegative;
        int number = 0;

        if (!double.TryParse(ParseCellToken(arrArgs[0]), System.Globalization.NumberStyles.Any, null, out startDate) ||
            !double.TryParse(ParseCellToken(arrArgs[1]), System.Globalization.NumberStyles.Any, null, out endDate))
            return afpl[ErrorIndex];

        if (length != 2)
        {
            booleanType = arrArgs[2] == TrueText;
            if (!booleanType)
                return afpl[ErrorIndex];
        }

        // Both serials are truncated to int and converted to dates before the 30-day month rules
        // are applied.
        DateTimeDate1 = ConvertSerialToDate((int)startDate);
        DateTimeDate2 = ConvertSerialToDate((int)endDate);
        isNegative = false;

        if (DateTimeDate1.Day == 31)
        {
            DateTimeDate1 = DateTimeDate1.AddDays(-1);
        }

        // Without the third argument, an end on day 31 moves to the next month's first day when
        // the start day is before 30; otherwise the next check pulls it back to day 30. Example:
        // Jan 15 to Mar 31 becomes Jan 15 to Apr 1, giving 1 − 15 + 30 × 3 = 76; Jan 31 to Mar 31
        // becomes Jan 30 to Mar 30, giving 60.
        if ((DateTimeDate2.Day == 31) && !booleanType && (DateTimeDate1.Day < 30))
        {
            DateTimeDate2 = DateTimeDate2.AddDays(1);
        }

        if (DateTimeDate2.Day == 31)
        {
            DateTimeDate2 = DateTimeDate2.AddDays(-1);
        }

        // The adjusted dates are swapped when the end precedes the start so the difference is
        // computed forward, and the sign is restored after the count.
        if (DateTimeDate2 < DateTimeDate1)
        {
            isNegative = true;
            DateTime temp = DateTimeDate1;
            DateTimeDate1 = DateTimeDate2;
            DateTimeDate2 = temp;
        }

        // Each month counts as 30 days and each year as 360.
        number = DateTimeDate2.Day - DateTimeDate1.Day;
        number += 30 * (DateTimeDate2.Month - DateTimeDate1.Month);
        number += 360 * (DateTimeDate2.Year - DateTimeDate1.Year);

        if (isNegative)
        {
            number = -number;
        }

        return number.ToString();
    }

    /// <summary>
    /// Calculates arguments using DB method.
    /// </summary>
    /// <param name="formulaStr">Formula to be calculated.</param>
    /// <returns></returns>
    public string FixedDecliningBalance(string formulaStr)
    {
        double cost;
        double salvage;
        double life;
        double periodArg;
        // month stays 12 when only four arguments are given.
        double month = 12;
        double endResult = 0;

        string[] arrArgs = SplitDelimitedText(formulaStr);
        int length = arrArgs.GetLength(0);

        if (length != 5 && length != 4)
            return afpl[ResultIndex];

        for (int i = 0; i < length; i++)
        {
            arrArgs[i] = ParseCellToken(arrArgs[i]);
        }

        if (!double.TryParse(arrArgs[0], System.Globalization.NumberStyles.Any, null, out cost) ||
            !double.TryParse(arrArgs[1], System.Globalization.NumberStyles.Any, null, out salvage) ||
            !double.TryParse(arrArgs[2], System.Globalization.NumberStyles.Any, null, out life) ||
            !double.TryParse(arrArgs[3], System.Globalization.NumberStyles.Any, null, out periodArg))
            return afpl[ErrorIndex];

        if (length != 4 && !double.TryParse(arrArgs[4], System.Globalization.NumberStyles.Any, null, out month))
            return afpl[ErrorIndex];

        // The rate is rounded to three decimals before use. Example: cost 1000, salvage 100 and
        // life 10 give 1 − 0.1^0.1 ≈ 0.20567, rounded to 0.206.
        double rate = Math.Round(1d - Math.Pow(salvage / cost, 1d / life), 3);
        double total = 0;

        // Depreciation accumulates period by period up to periodArg and only the last period's
        // amount is returned; a periodArg below 1 returns 0 and a fractional one stops at its
        // whole part. Period 1 is scaled by month/12, periods after life take the (12 − month)/12
        // share, and the rest apply the rate to cost not yet depreciated; in the example, period 1
        // gives 206 and period 2 gives 794 × 0.206 = 163.564.
        for (int period = 1; period <= periodArg; period++)
        {
            if (period == 1)
                endResult = cost * rate * month / 12d;
            else if (period > life)
                endResult = (cost - total) * rate * (12d - month) / 12d;
            else
                endResult = (cost - total) * rate;

            total += endResult;
        }

        return endResult.ToString();
    }
    #endregion
}
