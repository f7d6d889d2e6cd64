/*
 * Implements spreadsheet-style functions on the evaluator, each taking the raw argument text and
 * returning its result as a string. Most split the text with SplitArguments, resolve each piece
 * through EvaluateToken, parse doubles, and return an ErrorMessages entry when the count or a
 * value is wrong: CurrentIndex2 for a bad argument count and usually ValueErrorIndex for a bad
 * value. Several build on other evaluator methods: the quartile function calls ComputePercentile2,
 * the rounding functions call RoundToPrecision, and the squaring function calls
 * ComputeArrayMetric. The only shared state is the random field, created on first use.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    public string ComputePayment(string args)
    {
        // Accepts three to five arguments in the order rate, periods, payment, then optional
        // future value and type; both optional ones default to zero.
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 5 && count != 4 && count != 3)
        {
            return ErrorMessages[CurrentIndex2];
        }

        double rate;
        double periods;
        double payment = 0d;
        double future = 0d;
        double type = 0d;
        // All arguments are resolved before any parsing, so a reference or nested expression
        // reaches TryParse as plain text.
        for (int n = 0; n < count; n++)
        {
            parts[n] = EvaluateToken(parts[n]);
        }

        if (!double.TryParse(parts[0], NumberStyles.Any, null, out rate))
        {
            return ErrorMessages[ValueErrorIndex];
        }
        if (!double.TryParse(parts[1], NumberStyles.Any, null, out periods))
        {
            return ErrorMessages[ValueErrorIndex];
        }
        if (!double.TryParse(parts[2], NumberStyles.Any, null, out payment))
        {
            return ErrorMessages[ValueErrorIndex];
        }
        if (count != 3)
        {
            if (!double.TryParse(parts[3], NumberStyles.Any, null, out future))
            {
                return ErrorMessages[ValueErrorIndex];
            }
        }
        if (count > 4)
        {
            if (!double.TryParse(parts[4], NumberStyles.Any, null, out type))
            {
                return ErrorMessages[ValueErrorIndex];
            }
        }

        // Type is reduced to a 0/1 flag: any value whose magnitude exceeds 0.5 means payments fall
        // at the start of each period.
        type = Math.Abs(type) > 0.5 ? 1d : 0d;

        double growth = Math.Pow(1d + rate, periods);
        // Discounts the payment stream and the future value back to the present. Example: rate
        // 0.1, periods 2, payment -100, future 0, type 0 gives growth 1.21 and (-100 * -0.21) /
        // 0.121 ≈ 173.55.
        double result = (payment * (1d + rate * type) * (1d - growth) - rate * future) / (rate * growth);
        return result.ToString();
    }

    public string FormatQuarterValue(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[CurrentIndex2];
        }

        double quarter;
        // Only the quarter number is resolved here; parts[0] is forwarded unchanged so
        // ComputePercentile2 can read the range itself.
        string text = EvaluateToken(parts[1]);
        if (!double.TryParse(text, NumberStyles.Integer, null, out quarter))
        {
            return ErrorMessages[ValueErrorIndex];
        }
        // Quarters 0 to 4 map to the percentiles 0, 0.25, 0.5, 0.75 and 1; anything outside that
        // range is rejected.
        if (!(quarter >= 0d) || !(quarter <= 4d))
        {
            return ErrorMessages[ValueErrorIndex];
        }

        double percentile = quarter * 0.25;
        // Rebuilds an argument string joined by the current list separator, e.g. quarter 3 becomes
        // "range" + separator + "0.75".
        return ComputePercentile2(parts[0] + GetListSeparator() + percentile.ToString());
    }

    public string ConvertDegreesToRadians(string args)
    {
        double degrees;
        if (!double.TryParse(EvaluateToken(args), NumberStyles.Any, null, out degrees))
        {
            return ErrorMessages[ValueErrorIndex];
        }

        // For example, 180 degrees gives π and 90 gives about 1.5708.
        double radians = 3.141592653589793 * degrees / 180d;
        return radians.ToString();
    }

    /// <summary>
    /// The argument text is ignored; each call returns the next value in [0, 1) from one generator
    /// that lives as long as this evaluator.
    /// </summary>
    public string NextRandomNumber(string args)
    {
        if (random == null)
        {
            random = new Random();
        }

        double value = random.NextDouble();
        return value.ToString("");
    }

    /// <summary>
    /// Ranks a number among the numeric cells of a range. With no third argument, or one other than
    /// 1, larger values count ahead of it; with 1, smaller values do.
    /// </summary>
    public string CountMatchingValues(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2 && count != 3)
        {
            return ErrorMessages[CurrentIndex2];
        }

        int rank = 0;
        double number;
        string text = EvaluateToken(parts[0]);
        // An unparseable number yields rank "0" rather than an error.
        if (!double.TryParse(text, NumberStyles.Any, null, out number))
        {
            return rank.ToString();
        }

        double order = 0d;
        if (count == 3)
        {
            text = EvaluateToken(parts[2]);
            // A failed parse leaves order at 0, so the descending rule applies.
            double.TryParse(text, NumberStyles.Integer, null, out order);
        }

        string range = parts[1];
        bool found = false;
        // Only a range containing ':' is scanned; a single reference gives "0".
        if (range.IndexOf(':') <= -1)
        {
            return rank.ToString();
        }

        string[] cells = ExpandRangeReferences(range);
        for (int x = 0; x < cells.Length; x++)
        {
            try
            {
                text = EvaluateToken(cells[x]);
            }
            catch (Exception ex)
            {
                // When ThrowOnError is set and a last error exists, that error is rethrown instead
                // of being returned as text.
                if (ThrowOnError && GetLastError() != null)
                {
                    throw GetLastError();
                }
                return ex.Message;
            }

            double value;
            // Blank or text cells are skipped and do not affect the rank.
            if (!double.TryParse(text, NumberStyles.Any, null, out value))
            {
                continue;
            }

            // Example: number 5, cells 7, 5, 3, order 0. Only 7 is greater, so rank is 1, and the
            // equal cell then adds 1 for a final rank of 2.
            bool counts = order != 1d ? value > number : value < number;
            if (counts)
            {
                rank++;
            }
            else if (value == number)
            {
                found = true;
            }
        }

        // The number's own position is added only when an equal value was actually found, so a
        // number absent from the range gets the count of values ahead of it.
        if (found)
        {
            rank++;
        }
        return rank.ToString();
    }

    public string SolveInterestRate(string args)
    {
        // Arguments are periods, payment and present value, then optional future value, type and
        // starting guess; the guess defaults to 0.1.
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 6 && count != 5 && count != 4 && count != 3)
        {
            return ErrorMessages[CurrentIndex2];
        }

        double periods;
        double payment;
        double present;
        double future = 0d;
        double type = 0d;
        double rate = 0.1;
        for (int n = 0; n < count; n++)
        {
            parts[n] = EvaluateToken(parts[n]);
        }

        if (!double.TryParse(parts[0], NumberStyles.Any, null, out periods))
        {
            return ErrorMessages[ValueErrorIndex];
        }
        if (!double.TryParse(parts[1], NumberStyles.Any, null, out payment))
        {
            return ErrorMessages[ValueErrorIndex];
        }
        if (!double.TryParse(parts[2], NumberStyles.Any, null, out present))
        {
            return ErrorMessages[ValueErrorIndex];
        }
        if (count != 3)
        {
            if (!double.TryParse(parts[3], NumberStyles.Any, null, out future))
            {
                return ErrorMessages[ValueErrorIndex];
            }
        }
        if (count > 4)
        {
            if (!double.TryParse(parts[4], NumberStyles.Any, null, out type))
            {
                return ErrorMessages[ValueErrorIndex];
            }
        }
        if (count > 5)
        {
            if (!double.TryParse(parts[5], NumberStyles.Any, null, out rate))
            {
                return ErrorMessages[ValueErrorIndex];
            }
        }

        type = Math.Abs(type) > 0.5 ? 1d : 0d;

        // Newton's method on the difference between the given payment and the payment implied by
        // the current rate, for at most 20 steps.
        int iteration = 0;
        while (iteration < 20)
        {
            // Raising |rate + 1| keeps Math.Pow from returning NaN for fractional periods when the
            // guess drops below -1.
            double baseValue = Math.Abs(rate + 1d);
            double growth = Math.Pow(baseValue, periods);
            double growthPrev = Math.Pow(baseValue, periods - 1d);
            double numerator = rate * (future + present * growth);
            double denominator = (1d + rate * type) * (1d - growth);
            double numeratorDerivative = future + present * (growth + rate * periods * growthPrev);
            double denominatorDerivative = (1d + rate * type) * -periods * growthPrev + (1d - growth) * type;
            // Quotient-rule derivative of numerator/denominator with respect to rate, using the
            // two partial derivatives computed just above.
            double derivative = (numeratorDerivative * denominator - numerator * denominatorDerivative) / (denominator * denominator);
            double residual = payment - numerator / denominator;
            double delta = residual / derivative;

            rate += delta;
            // The break comes before iteration++, so convergence always leaves iteration below 20.
            if (Math.Abs(delta) < 1e-07)
            {
                break;
            }
            iteration++;
        }

        // Reaching 20 steps without a step smaller than 1e-7 is reported as a value error.
        if (iteration >= 20)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        return rate.ToString();
    }

    public string NormalizeWithPrefix(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 1 && count != 2)
        {
            return ErrorMessages[CurrentIndex2];
        }

        string text = EvaluateToken(parts[0]);
        bool quoted = text.StartsWith(Delimiter) && text.EndsWith(Delimiter);

        string lengthText = count == 2 ? parts[1] : "";
        if (lengthText.IndexOf("") > -1)
        {
            return "";
        }

        lengthText = ParseFormula(lengthText);
        int length = int.Parse(lengthText) + (quoted ? 1 : 0);
        int start = text.Length >= length ? text.Length - length : 0;
        text = text.Substring(start);

        if (quoted && !text.StartsWith(Delimiter))
        {
            text = Delimiter + text;
        }
        return text;
    }

    public string RoundToPrecision(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        // A single argument is handed to EvaluateOperand together with Math.Round as the delegate.
        if (count == 1)
        {
            return EvaluateOperand(args, new DoubleFunction(Math.Round)).ToString();
        }
        if (count != 2)
        {
            return ErrorMessages[ValueErrorIndex];
        }

        double value = 0d;
        double digits = 0d;
        double result;
        string valueText = EvaluateToken(parts[0]);
        string digitsText = EvaluateToken(parts[1]);
        // An empty value or digit count is treated as 0 instead of failing.
        if (valueText.Length != 0)
        {
            if (!double.TryParse(valueText, NumberStyles.Any, null, out value))
            {
                return ErrorMessages[ValueErrorIndex];
            }
        }
        if (digitsText.Length != 0)
        {
            if (!double.TryParse(digitsText, NumberStyles.Any, null, out digits))
            {
                return ErrorMessages[ValueErrorIndex];
            }
        }

        if (digits > 0d)
        {
            // The cast truncates the digit count, so 2.7 rounds to 2 places; midpoints go away
            // from zero, so 2.345 to 2 places gives 2.35 when the stored double is not just below
            // the midpoint.
            result = Math.Round(value, (int)digits, MidpointRounding.AwayFromZero);
        }
        else
        {
            // Zero or negative digits round to a power of ten: value 1234 with digits -2 gives
            // step 100, then 12.34 rounds to 12, giving 1200.
            double step = Math.Pow(10d, -digits);
            result = Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
        }
        return result.ToString();
    }

    public string RoundHalfUp(string args)
    {
        double value = 0d;
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count == 1)
        {
            // A failed parse leaves value at 0, since TryParse sets its out argument to zero.
            double.TryParse(EvaluateToken(args), NumberStyles.Any, null, out value);
            // Moves the value toward zero by just under half a unit, e.g. 2.7 becomes 2.2000000001
            // and -2.7 becomes -2.2000000001.
            value -= 0.4999999999 * Math.Sign(value);
            return RoundToPrecision(string.Format("", value));
        }
        if (count != 2)
        {
            return ErrorMessages[ValueErrorIndex];
        }

        double digits = 0d;
        double.TryParse(EvaluateToken(parts[0]), NumberStyles.Any, null, out value);
        double.TryParse(EvaluateToken(parts[1]), NumberStyles.Any, null, out digits);
        // Same shift scaled to the digit position: digits 1 moves the value by just under 0.05.
        value -= 0.4999999999 * Math.Pow(10d, -digits) * Math.Sign(value);
        return RoundToPrecision(string.Format("", value, GetListSeparator(), digits));
    }

    public string RoundByMode(string args)
    {
        double value = 0d;
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count == 1)
        {
            double.TryParse(EvaluateToken(args), NumberStyles.Any, null, out value);
            // Pushing the value away from zero by just under half a unit before rounding away from
            // zero sends any fractional part up: 2.1 becomes 2.5999999999 and rounds to 3, while
            // 2.0 stays 2.
            if (value > 0d)
            {
                value += 0.4999999999;
            }
            else if (value < 0d)
            {
                value -= 0.4999999999;
            }
            value = Math.Round(value, 0, MidpointRounding.AwayFromZero);
            return string.Format("", value);
        }
        if (count != 2)
        {
            return ErrorMessages[ValueErrorIndex];
        }

        double digits = 0d;
        double.TryParse(EvaluateToken(parts[0]), NumberStyles.Any, null, out value);
        double.TryParse(EvaluateToken(parts[1]), NumberStyles.Any, null, out digits);
        // Fractional digit counts are rounded up, so 1.2 digits act as 2.
        digits = Math.Ceiling(digits);

        if (digits >= 0d)
        {
            if (value > 0d)
            {
                // Example: 1.231 with 2 digits becomes 1.2359999999, which rounds to 1.24.
                value += 0.4999999999 / Math.Pow(10d, digits);
            }
            else if (value < 0d)
            {
                value -= 0.4999999999 / Math.Pow(10d, digits);
            }
            value = Math.Round(value, (int)digits, MidpointRounding.AwayFromZero);
        }
        else
        {
            if (value > 0d)
            {
                // Negative digits work in units of 10^-digits: 1234 with -2 becomes 12.34 +
                // 0.49999 = 12.83999, which rounds to 13 and scales back to 1300.
                value = value / Math.Pow(10d, -digits) + 0.49999;
            }
            else if (value < 0d)
            {
                value = value / Math.Pow(10d, -digits) - 0.49999;
            }
            value = Math.Round(value, 0, MidpointRounding.AwayFromZero) * Math.Pow(10d, -digits);
        }
        return string.Format("", value);
    }

    public string ParseAndSquare(string args)
    {
        // A result from ComputeArrayMetric that does not parse as a number yields "0".
        string text = ComputeArrayMetric(args);
        double value = 0d;
        if (double.TryParse(text, NumberStyles.Any, null, out value))
        {
            value *= value;
        }
        return value.ToString();
    }
}
