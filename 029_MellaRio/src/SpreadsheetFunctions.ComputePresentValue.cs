/*
 * Implements spreadsheet functions that each take one delimited argument string and return their
 * result as a string. Each method splits its arguments with SplitDelimitedText, resolves tokens
 * through ParseCellToken and parses doubles, returning afpl[ResultIndex] for a wrong argument
 * count and usually afpl[ErrorIndex] for values that won't parse. Several methods hand off to
 * others: the quarter function builds a call to ComputePercentile2, the half-toward-zero rounding
 * rebuilds argument text for RoundToDigits, and the squaring function starts from
 * ComputeCorrelation2. The random generator keeps a shared random field between calls.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions
{
    /// <summary>
    /// Takes rate, periods and payment, plus an optional future value and payment-timing flag, and
    /// evaluates the closed-form present value.
    /// </summary>
    public string ComputePresentValue(string args)
    {
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        double rate = 0;
        double periods = 0;
        double payment = 0;
        double futureValue = 0;
        double type = 0;
        double growth = 0;
        int index = 0;
        if (count != 3 && count != 4 && count != 5)
        {
            return afpl[ResultIndex];
        }

        while (index < count)
        {
            values[index] = ParseCellToken(values[index]);
            index++;
        }

        if (!Double.TryParse(values[0], NumberStyles.Any, null, out rate)
            || !Double.TryParse(values[1], NumberStyles.Any, null, out periods)
            || !Double.TryParse(values[2], NumberStyles.Any, null, out payment))
        {
            return afpl[ErrorIndex];
        }

        if (count > 3 && !Double.TryParse(values[3], NumberStyles.Any, null, out futureValue))
        {
            return afpl[ErrorIndex];
        }

        if (count > 4 && !Double.TryParse(values[4], NumberStyles.Any, null, out type))
        {
            return afpl[ErrorIndex];
        }

        // Collapses the timing flag to 0 or 1, so -1 and 0.8 both mean 1, while 0.3 means 0.
        if (Math.Abs(type) > 0.5)
        {
            type = 1;
        }
        else
        {
            type = 0;
        }

        growth = Math.Pow(1 + rate, periods);
        // With rate 0.1, periods 2, payment -100 and no future value, growth is 1.21, the
        // numerator is -100 * 1 * (1 - 1.21) = 21, the denominator is 0.121, and the result is
        // about 173.55.
        double result = (payment * (1 + rate * type) * (1 - growth) - rate * futureValue) / (rate * growth);
        return result.ToString();
    }

    /// <summary>
    /// Maps a quarter number from 0 to 4 to a fraction, so 3 becomes 0.75. That fraction and the
    /// first argument, still unresolved, are joined with ArgumentSeparator and passed to
    /// ComputePercentile2.
    /// </summary>
    public string ComputeQuarterlyValue(string args)
    {
        string text = "";
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        double quarter = 0;
        if (count != 2)
        {
            return afpl[ResultIndex];
        }

        text = ParseCellToken(values[1]);
        // NumberStyles.Integer rejects text such as "2.5", so fractional quarters fall through to
        // the error result.
        if (Double.TryParse(text, NumberStyles.Integer, null, out quarter))
        {
            if (quarter > 4)
            {
                return afpl[ErrorIndex];
            }

            if (quarter < 0)
            {
                return afpl[ErrorIndex];
            }

            double percentile = quarter * 0.25;
            return ComputePercentile2(string.Concat(values[0], ArgumentSeparator(), percentile.ToString()));
        }
        else
        {
            return afpl[ErrorIndex];
        }
    }

    public string DegreesToRadians(string args)
    {
        double degrees = 0;
        if (Double.TryParse(ParseCellToken(args), NumberStyles.Any, null, out degrees))
        {
            // For example, 180 becomes Math.PI.
            return (degrees * Math.PI / 180).ToString();
        }
        else
        {
            return afpl[ErrorIndex];
        }
    }

    /// <summary>
    /// The argument is ignored. The random field is created only on the first call, so later calls
    /// continue one shared sequence.
    /// </summary>
    public string GenerateRandomNumber(string args)
    {
        if (random == null)
        {
            random = new Random();
        }

        double value = random.NextDouble();
        return value.ToString(RecordTableEnumerator.b("", 16));
    }

    /// <summary>
    /// Ranks a number within a cell range. Order 1 counts the cells below it, and any other order
    /// counts the cells above it. One more is added if an equal cell exists, so ties share a rank.
    /// </summary>
    public string CountMatchingValues(string args)
    {
        int rank = 0;
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        if (count != 2 && count != 3)
        {
            return afpl[ResultIndex];
        }

        string text = ParseCellToken(values[0]);
        double number = 0;
        if (!Double.TryParse(text, NumberStyles.Any, null, out number))
        {
            // A number that won't parse gives rank "0", not an error.
            return rank.ToString();
        }

        double order = 0;
        if (count == 3)
        {
            text = ParseCellToken(values[2]);
            // A failed parse leaves order at 0, which selects the descending comparison.
            Double.TryParse(text, NumberStyles.Integer, null, out order);
        }

        string range = values[1];
        double cellValue = 0;
        bool found = false;
        // Only a range containing ':' is scanned. Anything else gives "0".
        if (range.IndexOf(':') <= -1)
        {
            return rank.ToString();
        }

        foreach (string cell in ParseCellRange(range))
        {
            try
            {
                text = ParseCellToken(cell);
            }
            catch (Exception ex)
            {
                // With rethrowErrors set, the stored LastError is thrown. Otherwise the exception
                // message becomes the function's result.
                if (rethrowErrors && LastError() != null)
                {
                    throw LastError();
                }

                return ex.Message;
            }

            // Non-numeric cells are skipped and don't affect the rank.
            if (!Double.TryParse(text, NumberStyles.Any, null, out cellValue))
            {
                continue;
            }

            if (order != 1)
            {
                if (cellValue > number)
                {
                    rank++;
                }
                else if (cellValue == number)
                {
                    found = true;
                }
            }
            else
            {
                if (cellValue < number)
                {
                    rank++;
                }
                else if (cellValue == number)
                {
                    found = true;
                }
            }
        }

        // For number 5 over cells 3, 5, 8 and 9 in descending order, the cells 8 and 9 give rank
        // 2, and the equal cell makes it 3.
        if (found)
        {
            rank++;
        }

        return rank.ToString();
    }

    /// <summary>
    /// Solves for the periodic rate by Newton iteration. It takes periods, payment and present
    /// value, with optional future value, timing flag and starting guess (default 0.1). After 20
    /// iterations without convergence it returns the error marker.
    /// </summary>
    public string ComputeInterestRate(string args)
    {
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        double periods = 0;
        double payment = 0;
        double presentValue = 0;
        double futureValue = 0;
        double type = 0;
        double rate = 0.1;
        double derivative = 0;
        double step = 0;
        double baseValue = 0;
        double power = 0;
        double powerLess = 0;
        double numerator = 0;
        double denominator = 0;
        double numeratorSlope = 0;
        double denominatorSlope = 0;
        double residual = 0;
        int index = 0;
        int iteration = 0;
        if (count < 3 || count > 6)
        {
            return afpl[ResultIndex];
        }

        while (index < count)
        {
            values[index] = ParseCellToken(values[index]);
            index++;
        }

        if (!Double.TryParse(values[0], NumberStyles.Any, null, out periods)
            || !Double.TryParse(values[1], NumberStyles.Any, null, out payment)
            || !Double.TryParse(values[2], NumberStyles.Any, null, out presentValue))
        {
            return afpl[ErrorIndex];
        }

        if (count > 3 && !Double.TryParse(values[3], NumberStyles.Any, null, out futureValue))
        {
            return afpl[ErrorIndex];
        }

        if (count > 4 && !Double.TryParse(values[4], NumberStyles.Any, null, out type))
        {
            return afpl[ErrorIndex];
        }

        if (count > 5 && !Double.TryParse(values[5], NumberStyles.Any, null, out rate))
        {
            return afpl[ErrorIndex];
        }

        if (Math.Abs(type) > 0.5)
        {
            type = 1;
        }
        else
        {
            type = 0;
        }

        while (iteration < 20)
        {
            // Taking the absolute value keeps the base non-negative, because Math.Pow of a
            // negative base with a fractional exponent gives NaN.
            baseValue = Math.Abs(rate + 1);
            power = Math.Pow(baseValue, periods);
            powerLess = Math.Pow(baseValue, periods - 1);
            numerator = rate * (futureValue + presentValue * power);
            denominator = (1 + rate * type) * (1 - power);
            numeratorSlope = futureValue + presentValue * (power + rate * periods * powerLess);
            denominatorSlope = (1 + rate * type) * -periods * powerLess + (1 - power) * type;
            // Applies the quotient rule to numerator/denominator, which is the payment implied by
            // the current rate, giving that payment's slope with respect to the rate.
            derivative = (numeratorSlope * denominator - numerator * denominatorSlope) / (denominator * denominator);
            residual = payment - numerator / denominator;
            // The residual is the target payment minus the implied payment, so dividing it by the
            // slope and adding the result moves the rate toward the root.
            step = residual / derivative;
            rate += step;
            // Convergence is judged by the size of the last step, below 1e-7, not by the residual.
            if (Math.Abs(step) < 0.0000001)
            {
                return rate.ToString();
            }

            iteration++;
        }

        return afpl[ErrorIndex];
    }

    /// <summary>
    /// Returns the trailing characters of the resolved text, with the count taken from the second
    /// argument. When the text starts and ends with afsh, the count grows by one to cover the
    /// closing afsh, and a lost opening afsh is put back.
    /// </summary>
    public string ApplyPrefix(string args)
    {
        string text = "";
        string lengthText = "";
        bool quoted = false;
        int start = 0;
        int length = 0;
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        if (count != 1 && count != 2)
        {
            return afpl[ResultIndex];
        }

        text = values[0];
        text = ParseCellToken(text);
        quoted = text.StartsWith(afsh) && text.EndsWith(afsh);
        if (count == 2)
        {
            lengthText = values[1];
        }
        else
        {
            // The single-argument case assigns the same string the next check searches for, so it
            // returns that string at once.
            lengthText = RecordTableEnumerator.b("", 1);
        }

        if (lengthText.IndexOf(RecordTableEnumerator.b("", 1)) > -1)
        {
            return RecordTableEnumerator.b("", 1);
        }

        lengthText = ExpandFormulas(lengthText);
        length = int.Parse(lengthText) + (quoted ? 1 : 0);
        // A count longer than the text keeps the whole text.
        if (text.Length >= length)
        {
            start = text.Length - length;
        }
        else
        {
            start = 0;
        }

        text = text.Substring(start);
        if (quoted && !text.StartsWith(afsh))
        {
            text = afsh + text;
        }

        return text;
    }

    /// <summary>
    /// With one argument, this rounds through Math.Round's default midpoint rule. With two, a
    /// positive digit count rounds away from zero after casting, which truncates 1.9 to 1 digit.
    /// </summary>
    public string RoundToDigits(string args)
    {
        double number = 0;
        double digits = 0;
        double result = 0;
        string numberText = "";
        string digitsText = "";
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        if (count == 1)
        {
            return this.ApplyDoubleFunction(args, new DoubleFunction(Math.Round)).ToString();
        }
        else if (count != 2)
        {
            return afpl[ErrorIndex];
        }

        numberText = ParseCellToken(values[0]);
        digitsText = ParseCellToken(values[1]);
        // Empty text skips parsing and leaves 0, so an empty digit count behaves as 0.
        if (numberText.Length != 0 && !Double.TryParse(numberText, NumberStyles.Any, null, out number))
        {
            return afpl[ErrorIndex];
        }

        if (digitsText.Length != 0 && !Double.TryParse(digitsText, NumberStyles.Any, null, out digits))
        {
            return afpl[ErrorIndex];
        }

        if (digits > 0)
        {
            result = Math.Round(number, (int)digits, MidpointRounding.AwayFromZero);
            return result.ToString();
        }

        // Zero or negative digits round to a power of ten using Math.Round's default to-even
        // midpoint rule. For 1234.5 with -2, the scale is 100, 12.345 rounds to 12, and the result
        // is 1200.
        double scale = Math.Pow(10, -digits);
        result = Math.Round(number / scale) * scale;
        return result.ToString();
    }

    /// <summary>
    /// Subtracts just under half a unit toward zero, then rounds with RoundToDigits. For 2.5 the
    /// value becomes 2.0000000001 and rounds to 2, and -2.7 becomes -2.2000000001 and rounds to -2.
    /// </summary>
    public string RoundHalfTowardZero(string args)
    {
        double number = 0;
        double digits = 0;
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        if (count == 1)
        {
            Double.TryParse(ParseCellToken(args), NumberStyles.Any, null, out number);
            number -= 0.4999999999 * Math.Sign(number);
            return RoundToDigits(string.Format(RecordTableEnumerator.b("", 18), number));
        }
        else if (count == 2)
        {
            Double.TryParse(ParseCellToken(values[0]), NumberStyles.Any, null, out number);
            Double.TryParse(ParseCellToken(values[1]), NumberStyles.Any, null, out digits);
            // The unit is 10^-digits. For 1.25 with 1 digit, the value becomes 1.20000000001 and
            // rounds to 1.2.
            number -= 0.4999999999 * Math.Pow(10, -digits) * Math.Sign(number);
            return RoundToDigits(string.Format(RecordTableEnumerator.b("", 18), number, ArgumentSeparator(), digits));
        }
        else
        {
            return afpl[ErrorIndex];
        }
    }

    /// <summary>
    /// Adds just under half a unit away from zero and then rounds away from zero, which pushes any
    /// fractional part outward. For example, 2.1 becomes 3 and -2.1 becomes -3, while an exact 2
    /// stays 2.
    /// </summary>
    public string RoundByDirection(string args)
    {
        double digits = 0;
        double number = 0;
        string[] values = SplitDelimitedText(args);
        int count = values.GetLength(0);
        if (count == 1)
        {
            Double.TryParse(ParseCellToken(args), NumberStyles.Any, null, out number);
            if (number > 0)
            {
                number += 0.4999999999;
            }
            else if (number < 0)
            {
                number -= 0.4999999999;
            }

            number = Math.Round(number, 0, MidpointRounding.AwayFromZero);
            return string.Format(RecordTableEnumerator.b("", 2), number);
        }
        else if (count == 2)
        {
            Double.TryParse(ParseCellToken(values[0]), NumberStyles.Any, null, out number);
            Double.TryParse(ParseCellToken(values[1]), NumberStyles.Any, null, out digits);
            // A fractional digit count is raised first, so 1.2 digits means 2.
            digits = Math.Ceiling(digits);
            if (digits >= 0)
            {
                if (number > 0)
                {
                    number += 0.4999999999 / Math.Pow(10, digits);
                }
                else if (number < 0)
                {
                    number -= 0.4999999999 / Math.Pow(10, digits);
                }

                number = Math.Round(number, (int)digits, MidpointRounding.AwayFromZero);
            }
            else
            {
                if (number > 0)
                {
                    // Negative digits scale the number down, add a smaller 0.49999 margin, round,
                    // and scale back. For 1234 with -2, this gives 12.34 + 0.49999 = 12.83999,
                    // which rounds to 13, giving 1300.
                    number = number / Math.Pow(10, -digits) + 0.49999;
                }
                else if (number < 0)
                {
                    number = number / Math.Pow(10, -digits) - 0.49999;
                }

                number = Math.Round(number, 0, MidpointRounding.AwayFromZero) * Math.Pow(10, -digits);
            }

            return string.Format(RecordTableEnumerator.b("", 2), number);
        }
        else
        {
            return afpl[ErrorIndex];
        }
    }

    /// <summary>
    /// Squares the result of ComputeCorrelation2, so 0.8 becomes 0.64. A result that won't parse
    /// yields "0" rather than the returned text.
    /// </summary>
    public string SquareValue(string args)
    {
        double value = 0;
        string correlation = ComputeCorrelation2(args);
        if (Double.TryParse(correlation, NumberStyles.Any, null, out value))
        {
            value = value * value;
        }

        return value.ToString();
    }
}
