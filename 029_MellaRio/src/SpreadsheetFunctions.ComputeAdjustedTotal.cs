/*
 * Implements spreadsheet-style functions that take one argument string and return a result string.
 * Multi-argument functions split the text with SplitDelimitedText, resolve each token through
 * ParseCellToken, then parse it as a double. A wrong argument count returns the afpl entry at
 * ResultIndex, and an unparsable number returns the one at ErrorIndex.
 */
using System;
using System.Globalization;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string ComputeAdjustedTotal(string text)
    {
        var cost = 0.0;
        var salvage = 0.0;
        var life = 0.0;
        var period = 0.0;
        var factor = 0.0;
        var parts = SplitDelimitedText(text);
        var count = parts.GetLength(0);
        // Only four or five arguments are accepted; with four, factor keeps the default of 2.0 set
        // below.
        if (count != 5 && count != 4)
            return afpl[ResultIndex];
        factor = 2.0;
        var amount = 0.0;
        for (var index = 0; index < count; index++)
        {
            parts[index] = ParseCellToken(parts[index]);
        }
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out cost))
            return afpl[ErrorIndex];
        if (!double.TryParse(parts[1], NumberStyles.Any, null, out salvage))
            return afpl[ErrorIndex];
        if (!double.TryParse(parts[2], NumberStyles.Any, null, out life))
            return afpl[ErrorIndex];
        if (!double.TryParse(parts[3], NumberStyles.Any, null, out period))
            return afpl[ErrorIndex];
        if (count != 4 && !double.TryParse(parts[4], NumberStyles.Any, null, out factor))
            return afpl[ErrorIndex];
        // Each period removes rate times the remaining value, e.g. cost 1000, life 5, factor 2
        // gives rate 0.4: period 1 is 400, period 2 is (1000-400)*0.4 = 240.
        var rate = factor / life;
        var accumulated = 0.0;
        var current = 1;
        while (current <= period)
        {
            // When the period equals life, the remainder down to salvage is taken instead of the
            // rate-based amount.
            if (current != life)
                amount = (cost - accumulated) * rate;
            else
                amount = cost - salvage - accumulated;
            accumulated += amount;
            current++;
        }
        // Returns the amount for the last period only; a period below 1 skips the loop and returns
        // 0.
        return amount.ToString();
    }

    public string ConvertRadiansToDegrees(string text)
    {
        var degrees = 0.0;
        var radians = 0.0;
        if (!double.TryParse(ParseCellToken(text), NumberStyles.Any, null, out radians))
            return afpl[ErrorIndex];
        degrees = 180.0 * radians / Math.PI;
        return degrees.ToString();
    }

    public string ComputeStandardDeviation(string text)
    {
        var mean = 0.0;
        var values = ParseNumericValues(text);
        var count = values.GetLength(0);
        // An empty value list returns the ResultIndex entry, which also avoids dividing by zero
        // below.
        if (count <= 0)
            return afpl[ResultIndex];
        for (var index = 0; index < count; index++)
        {
            mean += values[index];
        }
        mean /= count;
        var sum = 0.0;
        for (var index = 0; index < count; index++)
        {
            var deviation = values[index] - mean;
            sum += deviation * deviation;
        }
        return sum.ToString();
    }

    public string FormatCurrencyValue(string text)
    {
        var amount = 0.0;
        var digits = 0.0;
        var parts = SplitDelimitedText(text);
        var number = parts[0];
        var precision = "";
        if (parts.GetLength(0) == 2)
            precision = parts[1];
        number = ParseCellToken(number);
        precision = ParseCellToken(precision);
        // An unparsable number is not rejected; amount stays 0.
        double.TryParse(number, NumberStyles.Any, null, out amount);
        // Missing or unparsable precision falls back to 2 digits.
        if (!double.TryParse(precision, NumberStyles.Any, null, out digits))
            digits = 2;
        // The current culture's format may be read-only, so a writable copy is changed.
        var format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        // The cast truncates a fractional precision.
        format.CurrencyDecimalDigits = (int)digits;
        return string.Format(format, "", amount);
    }
}
