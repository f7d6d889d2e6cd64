/*
 * Implements spreadsheet worksheet functions that each take one raw argument string and return
 * their result as text. Several methods split the arguments with SplitDelimitedText and resolve
 * each token through ParseCellToken before parsing numbers. They report a bad number with
 * afpl[ErrorIndex] and a wrong argument count with afpl[ResultIndex]. Text results are wrapped in
 * afsh. EvaluateReference temporarily replaces the shared afps engine when a range names a sheet,
 * and puts the saved engine back before returning.
 */
using System;
using System.Linq;
using MellaRio.Calculation;
using System.Globalization;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string CalculateRatio(string args)
    {
        string[] tokens = SplitDelimitedText(args);
        int count = tokens.GetLength(0);
        if (count == 4)
        {
            double result = 0.0;
            for (int i = 0; i < count; i++)
            {
                tokens[i] = ParseCellToken(tokens[i]);
            }
            double cost;
            double salvage;
            double life;
            double period;
            if (!double.TryParse(tokens[0], NumberStyles.Any, null, out cost))
            {
                return afpl[ErrorIndex];
            }
            if (!double.TryParse(tokens[1], NumberStyles.Any, null, out salvage))
            {
                return afpl[ErrorIndex];
            }
            if (!double.TryParse(tokens[2], NumberStyles.Any, null, out life))
            {
                return afpl[ErrorIndex];
            }
            if (!double.TryParse(tokens[3], NumberStyles.Any, null, out period))
            {
                return afpl[ErrorIndex];
            }
            // With cost 1000, salvage 100, life 5 and period 1 this gives 900 * 5 * 2 / 30 = 300.
            // A life of 0 makes the denominator zero, which yields Infinity or NaN text rather
            // than an exception.
            result = ((cost - salvage) * ((life - period) + 1.0)) * 2.0 / (life * (life + 1.0));
            return result.ToString();
        }
        // Any argument count other than four ends up here.
        return afpl[ResultIndex];
    }

    public string TangentOfValues(string args)
    {
        // ApplyDoubleFunction receives Math.Tan as a delegate, and its double result is turned
        // into text.
        return ApplyDoubleFunction(args, new DoubleFunction(Math.Tan)).ToString();
    }

    public string HyperbolicTangentOfValues(string args)
    {
        return ApplyDoubleFunction(args, new DoubleFunction(Math.Tanh)).ToString();
    }

    public string FormatOleDate(string args)
    {
        string[] tokens = SplitDelimitedText(args);
        double number = default(double);
        string text = tokens[0];
        // This expects at least two tokens, the value and a format, with afsh characters removed
        // from the format.
        string format = tokens[1].Replace(afsh, "");
        text = ParseCellToken(text);
        if (double.TryParse(text, NumberStyles.Any, null, out number))
        {
            // A format containing any of M, D, Y, S or T in either case is treated as a date
            // pattern; any other format is treated as a numeric pattern.
            if (format.Length > 0 && format.ToUpper().IndexOfAny(new char[]
            {
                'M',
                'D',
                'Y',
                'S',
                'T'
            }) > -1)
            {
                // .NET reads lowercase m as minutes and uppercase M as month, so m is forced to M.
                // Y and D are lowered because .NET only recognises y and d.
                format = format.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
                DateTime dateTime = DateTime.FromOADate(number);
                text = dateTime.ToString(format);
                return afsh + text + afsh;
            }
            // For example, format "0.00" builds "{0:0.00}", which renders 3.14159 as 3.14.
            string pattern = "{0:" + format + "}";
            text = string.Format(pattern, number);
        }
        // A value that does not parse as a number is returned as resolved, only wrapped in afsh.
        return afsh + text + afsh;
    }

    public string ConvertHmsToFraction(string args)
    {
        string[] tokens = SplitDelimitedText(args);
        int count = tokens.GetLength(0);
        if (count == 3)
        {
            double result = 0.0;
            for (int i = 0; i < count; i++)
            {
                tokens[i] = ParseCellToken(tokens[i]);
            }
            double hours;
            double minutes;
            double seconds;
            if (!double.TryParse(tokens[0], NumberStyles.Any, null, out hours))
            {
                return result.ToString("S");
            }
            if (!double.TryParse(tokens[1], NumberStyles.Any, null, out minutes))
            {
                return result.ToString("S");
            }
            if (!double.TryParse(tokens[2], NumberStyles.Any, null, out seconds))
            {
                return result.ToString("S");
            }
            // For 6, 30 and 0 this gives (6 + 30/60) / 24 = 0.2708333, the fraction of a day.
            result = (hours + (minutes + (seconds / 60.0)) / 60.0) / 24.0;
            return result.ToString("S");
        }
        return afpl[ResultIndex];
    }

    public string ParseTimeOfDay(string args)
    {
        double result = 0.0;
        args = ParseCellToken(args);
        try
        {
            // Quote characters are stripped before DateTime.Parse; both branches compute the same
            // fraction of a day, for example 18:00 gives 0.75.
            if (args.IndexOf(afsh) <= -1)
            {
                DateTime dateTime = DateTime.Parse(args);
                result = ((double)dateTime.Hour + ((double)dateTime.Minute + (double)dateTime.Second / 60.0) / 60.0) / 24.0;
            }
            else
            {
                args = args.Replace(afsh, "");
                DateTime dateTime2 = DateTime.Parse(args);
                result = ((double)dateTime2.Hour + ((double)dateTime2.Minute + (double)dateTime2.Second / 60.0) / 60.0) / 24.0;
            }
        }
        catch
        {
            // Any parse exception is caught here and becomes the error entry.
            return afpl[ErrorIndex];
        }
        return result.ToString("S");
    }

    public string CurrentDateSerial(string args)
    {
        // Uses the local clock and ignores args.
        DateTime dateTime = DateTime.Now;
        return DateToSerial(dateTime.Year, dateTime.Month, dateTime.Day).ToString();
    }

    public string NormalizeQuotes(string args)
    {
        string text = ParseCellToken(args);
        // Strips any mix of double quotes and spaces from both ends, so " abc " wrapped in quotes
        // becomes abc; inner quotes stay.
        return text.Trim(new char[]
        {
            '"',
            ' '
        });
    }

    public string NormalizeText(string args)
    {
        return ParseCellToken(args);
    }

    public string TrimmedMean(string args)
    {
        string[] tokens = SplitDelimitedText(args);
        int count = tokens.GetLength(0);
        if (count != 2)
        {
            return afpl[ResultIndex];
        }
        double percent = default(double);
        string percentText = ParseCellToken(tokens[1]);
        if (!double.TryParse(percentText, NumberStyles.Any, null, out percent))
        {
            return afpl[ErrorIndex];
        }
        double[] values = ParseNumericValues(tokens[0]);
        int length = values.GetLength(0);
        // The count of removed values is split evenly between the two ends. With 10 values and
        // 0.2, 10 * 0.2 = 2 gives 1 per end; with 0.1 it gives 0, which is rejected just below.
        int trimmed = (int)(length * percent);
        trimmed /= 2;
        if (trimmed < 1)
        {
            return afpl[ErrorIndex];
        }
        // Trimming must leave at least one value in the middle.
        if (2 * trimmed >= length)
        {
            return afpl[ErrorIndex];
        }
        // Sorts the parsed array in place so that the lowest and highest values sit at the ends.
        Array.Sort(values);
        double sum = 0.0;
        // After this step the loop covers indexes trimmed through length - trimmed - 1. With 10
        // values and 1 trimmed per end, that is 8 values, and the divisor is 9 - 1 = 8.
        length -= trimmed;
        for (int i = trimmed; i < length; i++)
        {
            sum += values[i];
        }
        double mean = sum / (length - trimmed);
        return mean.ToString();
    }

    public string GetTrueText(string args)
    {
        return TrueText;
    }

    public string TruncateToDigits(string args)
    {
        string[] tokens = SplitDelimitedText(args);
        int count = tokens.GetLength(0);
        double digits = 0.0;
        if (count == 2)
        {
            // The digit count is optional. A failed parse leaves it at 0, and the Integer style
            // accepts a sign, so negative counts are possible.
            double.TryParse(ParseCellToken(tokens[1]), NumberStyles.Integer, null, out digits);
        }
        args = ParseCellToken(tokens[0]);
        double number = 0.0;
        if (!double.TryParse(args, NumberStyles.Any, null, out number))
        {
            // A non-numeric value yields "0" rather than an error.
            return "0";
        }
        string format = "0";
        if (digits > 0.0)
        {
            format = "0." + new string('0', (int)digits);
        }
        double scale = Math.Pow(10.0, digits);
        int sign = 1;
        if (number < 0.0)
        {
            sign = -1;
        }
        // Truncates toward zero: -3.789 with 2 digits gives floor(378.9) = 378, then -3.78. With
        // -2 digits, 1234 becomes floor(12.34) / 0.01 = 1200.
        double result = sign * (Math.Floor(scale * Math.Abs(number)) / scale);
        return result.ToString(format);
    }

    public string ToUpperText(string args)
    {
        // ToUpper here uses the current culture.
        return ParseCellToken(args).ToUpper();
    }

    public string SumValues(string args)
    {
        double[] values = ParseNumericValues(args);
        return ComputeVariance(values).ToString();
    }

    /// <summary>
    /// Gives the same ComputeVariance result as SumValues; the only difference is that the values
    /// are parsed with ParseNumericArgs.
    /// </summary>
    public string SumValuesAlternate(string args)
    {
        double[] values = ParseNumericArgs(args);
        return ComputeVariance(values).ToString();
    }

    public string ScaledAverageValues(string args)
    {
        double[] values = ParseNumericValues(args);
        int count = values.GetLength(0);
        // Rescales the ComputeVariance result by (n - 1) / n: with 4 values and a result of 2,
        // this gives 3 * 2 / 4 = 1.5.
        return ((double)(count - 1) * ComputeVariance(values) / (double)count).ToString();
    }

    public string ScaledAverageAlternate(string args)
    {
        double[] values = ParseNumericArgs(args);
        int count = values.GetLength(0);
        return ((double)(count - 1) * ComputeVariance(values) / (double)count).ToString();
    }

    public string ComputeCumulativeTotal(string args)
    {
        string[] tokens = SplitDelimitedText(args);
        int count = tokens.GetLength(0);
        if (count != 5 && count != 6 && count != 7)
        {
            return afpl[ResultIndex];
        }
        double cost;
        double salvage;
        double life;
        double startPeriod;
        double endPeriod;
        // The factor defaults to 2 and the switch defaults to off when the sixth and seventh
        // arguments are absent.
        double factor = 2.0;
        double switchValue = 0.0;
        double total = 0.0;
        for (int i = 0; i < count; i++)
        {
            tokens[i] = ParseCellToken(tokens[i]);
        }
        if (!double.TryParse(tokens[0], NumberStyles.Any, null, out cost))
        {
            return afpl[ErrorIndex];
        }
        if (!double.TryParse(tokens[1], NumberStyles.Any, null, out salvage))
        {
            return afpl[ErrorIndex];
        }
        if (!double.TryParse(tokens[2], NumberStyles.Any, null, out life))
        {
            return afpl[ErrorIndex];
        }
        if (!double.TryParse(tokens[3], NumberStyles.Any, null, out startPeriod))
        {
            return afpl[ErrorIndex];
        }
        if (!double.TryParse(tokens[4], NumberStyles.Any, null, out endPeriod))
        {
            return afpl[ErrorIndex];
        }
        if (count > 5 && !double.TryParse(tokens[5], NumberStyles.Any, null, out factor))
        {
            return afpl[ErrorIndex];
        }
        if (count > 6 && !double.TryParse(tokens[6], NumberStyles.Any, null, out switchValue))
        {
            return afpl[ErrorIndex];
        }
        double rate = factor / life;
        double accumulated = 0.0;
        double straightLine = (cost - salvage) / life;
        // Any switch value whose magnitude is above 0.5 turns the switch on, so 1 enables it and 0
        // does not.
        bool allowSwitch = Math.Abs(switchValue) > 0.5;
        int period = 0;
        // The loop runs whole periods up to the first integer at or above endPeriod. With cost
        // 1000, salvage 100, life 5, factor 2 and periods 0 to 2, the rate is 0.4, giving 400 and
        // then 240, for a total of 640.
        while (period < endPeriod)
        {
            period++;
            double amount;
            // When the switch is on, the declining amount never drops below the straight-line
            // amount, which is computed once from the original cost.
            if (period != life)
            {
                amount = (cost - accumulated) * rate;
                if (allowSwitch && amount < straightLine)
                {
                    amount = straightLine;
                }
            }
            else
            {
                // Only in the period equal to life does the remaining depreciable amount get
                // charged; a non-integer life never reaches this branch.
                amount = cost - salvage - accumulated;
            }
            accumulated += amount;
            if (period > startPeriod && period <= endPeriod)
            {
                total += amount;
            }
            else if (period - endPeriod < 0.99 && period - endPeriod > 0.0)
            {
                // A fractional end period counts part of the last period: with an end of 2.5,
                // period 3 adds half its amount.
                total += amount * (endPeriod - period + 1.0);
            }
        }
        return total.ToString();
    }

    public string EvaluateReference(string args)
    {
        string[] tokens = SplitDelimitedText(args);
        string lookupText = ParseCellToken(tokens[0]);
        // Matching ignores case because both the lookup text and every cell are uppercased.
        lookupText = lookupText.Replace(afsh, "").ToUpper();
        string range = tokens[1].Replace(afsh, "");
        string columnText = ParseCellToken(tokens[2]).Replace(afsh, "");
        double columnNumber = 0.0;
        if (!double.TryParse(columnText, NumberStyles.Any, null, out columnNumber))
        {
            return afpl[ErrorIndex];
        }
        int columnOffset = (int)columnNumber;
        bool approximate = true;
        if (tokens.GetLength(0) == 4)
        {
            // Without a fourth argument the lookup is approximate. With one, it is approximate
            // only when that argument equals TrueText.
            approximate = ParseCellToken(tokens[3]) == TrueText;
        }
        double lookupNumber = 0.0;
        bool numericLookup = approximate && double.TryParse(lookupText, NumberStyles.Any, null, out lookupNumber);
        int separator = range.IndexOf(":");
        if (separator == -1)
        {
            // A single cell such as A1 becomes the range A1:A1.
            range = range + ":" + range;
            separator = range.IndexOf(":");
        }
        int sheetEnd = range.Substring(0, separator).LastIndexOf('!');
        IFormulaEngine savedEngine = afps;
        CalculationContext context = GetCacheForEngine(afps);
        if (sheetEnd > -1)
        {
            // The key includes the trailing '!'; the engine saved above is put back at the end.
            afps = (IFormulaEngine)context.enginesByName[range.Substring(0, sheetEnd + 1)];
        }
        int firstRow = ParseIndexSuffix(range.Substring(0, separator));
        int column = ParseColumnIndex(range.Substring(0, separator));
        int lastRow = ParseIndexSuffix(range.Substring(separator + 1));
        // Only the first cell's column is used; the column of the range's end is parsed but
        // ignored.
        ParseColumnIndex(range.Substring(separator + 1));
        string result = "";
        int matchRow = firstRow;
        string cellText = "";
        double cellNumber = 0.0;
        int row = firstRow;
        // Rows are scanned in order. In approximate mode the scan stops at an exact match or at
        // the first cell greater than the lookup. With cells 10, 20 and 30 and lookup 25, it stops
        // at 30 and keeps the row holding 20.
        while (row <= lastRow)
        {
            cellText = EvaluateCell(afps, row, column).ToString().ToUpper().Replace(afsh, "");
            bool passed;
            if (cellText == lookupText)
            {
                passed = true;
            }
            else if (!approximate)
            {
                passed = false;
            }
            else if (numericLookup)
            {
                // A non-numeric cell never passes in a numeric lookup, so the scan moves past it.
                passed = double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(lookupNumber) > 0;
            }
            else
            {
                // String CompareTo here is culture-sensitive.
                passed = cellText.CompareTo(lookupText) > 0;
            }
            if (passed)
            {
                if (cellText.ToUpper() == lookupText)
                {
                    matchRow = row;
                }
                break;
            }
            // If no row passes, matchRow ends at lastRow. If the first row already passes without
            // matching, it stays at firstRow.
            matchRow = row;
            row++;
        }
        // An exact lookup fails unless the last cell compared equals the lookup text.
        if (!approximate && cellText != lookupText)
        {
            result = afpl[ErrorIndex];
        }
        else
        {
            // A column number of 1 returns the range's own first column.
            result = EvaluateCell(afps, matchRow, columnOffset + column - 1).ToString();
            if (result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter)
            {
                result = PrepareFormulaText(result);
            }
            double number = 0.0;
            // Non-numeric text that is not already quoted is wrapped in afsh.
            if (result.Length > 0 && result[0] != afsh[0] && !double.TryParse(result, NumberStyles.Any, null, out number))
            {
                result = afsh + result + afsh;
            }
        }
        afps = savedEngine;
        return result;
    }
}
