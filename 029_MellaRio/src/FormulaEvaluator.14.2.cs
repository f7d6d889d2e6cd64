/*
 * Implements a set of formula functions on the partial FormulaEvaluator: date seconds, sign, sine
 * and hyperbolic sine, square root, descriptive statistics, linear regression, text substitution
 * and summing. Each method takes its raw argument text and resolves it through EvaluateToken,
 * SplitArguments, ExpandRangeReferences or the numeric parsers, then returns the result as a
 * string. Problems usually come back as an ErrorMessages entry or an exception message instead of
 * a throw. The exception is when ThrowOnError is set and GetLastError holds an error, which is
 * then rethrown. The statistics methods share CalculateStdDev, which also returns the mean through
 * its out parameter.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    public string ParseSecond(string args)
    {
        // Starts as the current time, so text that is neither a date nor a number yields the
        // current second instead of an error.
        DateTime date = DateTime.Now;
        args = EvaluateToken(args);
        // Text wrapped in Delimiter is treated as a date string; with the Delimiter characters
        // removed, a bad date throws from DateTime.Parse instead of falling back.
        if (args.IndexOf(Delimiter) > -1)
        {
            args = args.Replace(Delimiter, "");
            date = DateTime.Parse(args);
        }
        else
        {
            try
            {
                date = DateTime.Parse(args);
            }
            catch
            {
                double oaDate;
                // A plain number is read as an OLE Automation date, whose fraction is the time of
                // day; for example, 0.5 is noon and gives second 0.
                if (double.TryParse(args, NumberStyles.Any, null, out oaDate))
                {
                    date = DateTime.FromOADate(oaDate);
                }
            }
        }
        return date.Second.ToString();
    }

    public string ReadSign(string args)
    {
        // Accepts signs, decimals, thousands separators and exponents, but not currency symbols,
        // parentheses or hex; the null provider means the current culture's separators apply.
        NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
        double value;
        string text;
        int sign = 0;

        // Fast path: text that does not start with a letter and holds no list separator or colon
        // is tried as a literal number first.
        if (args.Length > 0 && !char.IsLetter(args[0]))
        {
            char[] separators = new char[] { this.GetListSeparator(), ':' };
            if (args.IndexOfAny(separators) == -1)
            {
                if (double.TryParse(args, styles, null, out value))
                {
                    sign = Math.Sign(value);
                    return sign.ToString();
                }
                // A non-number with no delimiters cannot be a formula or a range here, so it is
                // rejected rather than passed on.
                if (args.IndexOfAny(this.Delimiters) == -1)
                {
                    return this.ErrorMessages[this.BadRangeIndex];
                }
            }
        }

        // Text led by one of three specific characters, or containing any delimiter, is evaluated
        // as a whole formula; braces become parentheses before ParseFormula sees them.
        if (args.Length > 0 && (args[0] == '\u0092' || args[0] == 'u' || args[0] == 'n' || args.IndexOfAny(this.Delimiters) > -1))
        {
            args = args.Replace('{', '(');
            args = args.Replace('}', ')');
            try
            {
                text = ParseFormula(args);
            }
            catch (Exception ex)
            {
                // Rethrows only when both the flag is set and an error was recorded; otherwise the
                // exception message itself becomes the function result.
                if (this.ThrowOnError && GetLastError() != null)
                {
                    throw GetLastError();
                }
                return ex.Message;
            }
            if (!double.TryParse(text, styles, null, out value))
            {
                return this.ErrorMessages[this.BadRangeIndex];
            }
            sign = Math.Sign(value);
            return sign.ToString();
        }

        // Range fallback: the sign comes from the first cell that evaluates to a number, so empty
        // or text cells are skipped, and "0" is returned if none is numeric.
        string[] cells = ExpandRangeReferences(args);
        for (int i = 0; i < cells.Length; i++)
        {
            try
            {
                text = EvaluateToken(cells[i]);
            }
            catch (Exception ex)
            {
                if (this.ThrowOnError && GetLastError() != null)
                {
                    throw GetLastError();
                }
                return ex.Message;
            }
            if (text.Length > 0 && double.TryParse(text, styles, null, out value))
            {
                sign = Math.Sign(value);
                break;
            }
        }
        return sign.ToString();
    }

    public string ApplySine(string args)
    {
        // Math.Sin works in radians, so an operand of 0 gives 0 and one of π/2 gives 1.
        return EvaluateOperand(args, new DoubleFunction(Math.Sin)).ToString();
    }

    public string ApplySinh(string args)
    {
        return EvaluateOperand(args, new DoubleFunction(Math.Sinh)).ToString();
    }

    public string ComputeSkewness(string args)
    {
        double[] values = this.ParseNumericValues(args);
        int length = values.GetLength(0);
        // The n-1 and n-2 factors below need at least three values.
        if (length < 3)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double mean = 0.0;
        double stdDev = this.CalculateStdDev(values, out mean);
        double sum = 0.0;
        for (int i = 0; i < length; i++)
        {
            sum += Math.Pow((values[i] - mean) / stdDev, 3.0);
        }
        // Applies n/((n-1)(n-2)) times the sum of cubed standardized deviations. If
        // CalculateStdDev returns 0 because all values are equal, double division yields NaN
        // instead of throwing.
        double skewness = length * sum / (length - 1) / (length - 2);
        return skewness.ToString();
    }

    public string ComputeDifferenceRatio(string args)
    {
        string[] arguments = this.SplitArguments(args);
        int length = arguments.GetLength(0);
        // Expects exactly three arguments: x, mean and standard deviation.
        if (length != 3)
        {
            return this.ErrorMessages[this.DefaultIndex2];
        }
        for (int i = 0; i < length; i++)
        {
            arguments[i] = EvaluateToken(arguments[i]);
        }
        double x;
        double mean;
        double stdDev;
        // Any unparsable argument gives the value error. ComputeRelativeGap instead returns 0 for
        // the same input.
        if (!double.TryParse(arguments[0], NumberStyles.Any, null, out x)
            || !double.TryParse(arguments[1], NumberStyles.Any, null, out mean)
            || !double.TryParse(arguments[2], NumberStyles.Any, null, out stdDev))
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        // For example, x=10, mean=4 and stdDev=2 give (10-4)/2 = 3.
        double result = (x - mean) / stdDev;
        return result.ToString();
    }

    public string ComputeSlope(string args)
    {
        string[] arguments = this.SplitArguments(args);
        int length = arguments.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        // The first argument holds the y values and the second holds the x values.
        double[] yValues = this.ParseNumericValues(arguments[0]);
        double[] xValues = this.ParseNumericValues(arguments[1]);
        int count = xValues.GetLength(0);
        // Needs more than two points and matching y and x counts.
        if (count <= 2 || count != yValues.GetLength(0))
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        double xMean = 0.0;
        double yMean = 0.0;
        for (int i = 0; i < count; i++)
        {
            xMean += xValues[i];
            yMean += yValues[i];
        }
        xMean /= count;
        yMean /= count;
        double numerator = 0.0;
        double denominator = 0.0;
        for (int i = 0; i < count; i++)
        {
            double dx = xValues[i] - xMean;
            numerator += dx * (yValues[i] - yMean);
            denominator += dx * dx;
        }
        // Least-squares slope Sxy/Sxx. For x=1,2,3 and y=2,4,6, the means are 2 and 4, the dx
        // values are -1,0,1, the numerator is 4 and the denominator is 2, giving slope 2.
        // Identical x values make the denominator 0, giving NaN or infinity.
        double slope = numerator / denominator;
        return slope.ToString();
    }

    public string ComputePercentile(string args)
    {
        string[] arguments = this.SplitArguments(args);
        int length = arguments.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        string text = EvaluateToken(arguments[1]);
        double number;
        // NumberStyles.Integer rejects fractions, so a position like "2.5" gives the value error
        // instead of being truncated.
        if (!double.TryParse(text, NumberStyles.Integer, null, out number))
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        int index = (int)number;
        double[] values = this.ParseNumericValues(arguments[0]);
        // The position is 1-based and must fall within the value count.
        if (index < 1 || index > values.GetLength(0))
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        // Sorts ascending in place and returns the k-th smallest value. For values 5,1,3 and
        // position 2, the sorted order is 1,3,5 and the result is 3.
        Array.Sort<double>(values);
        return values[index - 1].ToString();
    }

    public string ApplySquareRoot(string args)
    {
        return EvaluateOperand(args, new DoubleFunction(Math.Sqrt)).ToString();
    }

    public string ComputeRelativeGap(string args)
    {
        string[] arguments = this.SplitArguments(args);
        int length = arguments.GetLength(0);
        if (length != 3)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        // Stays 0 when any argument fails to parse, so bad input returns "0" instead of an error
        // message.
        double result = 0.0;
        for (int i = 0; i < length; i++)
        {
            arguments[i] = EvaluateToken(arguments[i]);
        }
        double x;
        double mean;
        double divisor;
        if (double.TryParse(arguments[0], NumberStyles.Any, null, out x)
            && double.TryParse(arguments[1], NumberStyles.Any, null, out mean)
            && double.TryParse(arguments[2], NumberStyles.Any, null, out divisor))
        {
            result = (x - mean) / divisor;
        }
        return result.ToString();
    }

    public string ComputeStdDev(string args)
    {
        double[] values = this.ParseNumericValues(args);
        int length = values.GetLength(0);
        if (length < 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double mean = 0.0;
        // The mean is computed by CalculateStdDev but not used here.
        return this.CalculateStdDev(values, out mean).ToString();
    }

    public string ComputeStdDevOfValues(string args)
    {
        // Same as ComputeStdDev, except the values come from ParseNumericArguments instead of
        // ParseNumericValues.
        double[] values = this.ParseNumericArguments(args);
        int length = values.GetLength(0);
        if (length < 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double mean = 0.0;
        return this.CalculateStdDev(values, out mean).ToString();
    }

    public string ComputeStandardError(string args)
    {
        double[] values = this.ParseNumericValues(args);
        int length = values.GetLength(0);
        if (length < 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double mean = 0.0;
        double stdDev = this.CalculateStdDev(values, out mean);
        // Scales the CalculateStdDev result by sqrt((n-1)/n); for n=4 the factor is sqrt(0.75),
        // about 0.866.
        return (stdDev * Math.Sqrt((double)(length - 1)) / Math.Sqrt((double)length)).ToString();
    }

    public string ComputeStandardErrorOfValues(string args)
    {
        double[] values = this.ParseNumericArguments(args);
        int length = values.GetLength(0);
        if (length < 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double mean = 0.0;
        double stdDev = this.CalculateStdDev(values, out mean);
        // Same scaling as ComputeStandardError, applied to values read by ParseNumericArguments.
        return (stdDev * Math.Sqrt((double)(length - 1)) / Math.Sqrt((double)length)).ToString();
    }

    public string ComputeRegressionStdError(string args)
    {
        string[] arguments = this.SplitArguments(args);
        int length = arguments.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        double[] yValues = this.ParseNumericValues(arguments[0]);
        double[] xValues = this.ParseNumericValues(arguments[1]);
        int count = xValues.GetLength(0);
        // The n-2 divisor below requires more than two points, plus matching y and x counts.
        if (count <= 2 || count != yValues.GetLength(0))
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        double xMean = 0.0;
        double yMean = 0.0;
        for (int i = 0; i < count; i++)
        {
            xMean += xValues[i];
            yMean += yValues[i];
        }
        xMean /= count;
        yMean /= count;
        double sumXY = 0.0;
        double sumXX = 0.0;
        double sumYY = 0.0;
        for (int i = 0; i < count; i++)
        {
            double dx = xValues[i] - xMean;
            double dy = yValues[i] - yMean;
            sumXY += dx * dy;
            sumXX += dx * dx;
            sumYY += dy * dy;
        }
        // Computes sqrt((Syy - Sxy²/Sxx)/(n-2)). For the points x=1,2,3 and y=2,4,6, Syy=8, Sxy=4
        // and Sxx=2, so 8-16/2 = 0 and the result is 0 for a perfect line.
        double result = Math.Sqrt((sumYY - sumXY * sumXY / sumXX) / (count - 2));
        return result.ToString();
    }

    public string SubstituteText(string args)
    {
        string[] arguments = this.SplitArguments(args);
        if (arguments.Length != 3 && arguments.Length != 4)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        // Evaluates the text, the old text and the new text, and strips their delimiters so
        // Replace and IndexOf work on the bare strings.
        string text = TrimDelimiters(EvaluateToken(arguments[0]));
        string oldText = TrimDelimiters(EvaluateToken(arguments[1]));
        string newText = TrimDelimiters(EvaluateToken(arguments[2]));
        // With three arguments, every occurrence is replaced; a fourth argument selects one
        // occurrence by its 1-based number.
        if (arguments.Length == 3)
        {
            text = text.Replace(oldText, newText);
        }
        else
        {
            string instance = EvaluateToken(arguments[3]);
            double number = 0.0;
            // A non-integer instance leaves the text unchanged and does not report an error.
            if (double.TryParse(instance, NumberStyles.Integer, null, out number))
            {
                int occurrence = (int)number;
                int position = -1;
                while (occurrence > 0)
                {
                    // Each search starts one past the previous match, so overlapping matches
                    // count. For "aaa" with old text "aa" and instance 2, the matches are at 0 and
                    // 1, and the replacement happens at index 1.
                    if ((position = text.IndexOf(oldText, position + 1)) > -1)
                    {
                        occurrence--;
                    }
                    else
                    {
                        break;
                    }
                }
                // An instance of 0 or less never enters the loop and leaves the position at -1, so
                // nothing is replaced. Too few matches break out of the loop with occurrence still
                // above 0.
                if (occurrence == 0 && position > -1)
                {
                    text = text.Substring(0, position) + newText + text.Substring(position + oldText.Length);
                }
            }
        }
        // Re-wraps the result in Delimiter so it keeps being treated as text by later evaluation.
        return this.Delimiter + text + this.Delimiter;
    }

    public string ComputeSum(string args)
    {
        NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
        double sum = 0.0;
        double value;
        string text;
        // Unquotes the argument text in place before splitting it.
        this.UnquoteText(ref args);
        string[] arguments = this.SplitArguments(args);
        for (int i = 0; i < arguments.Length; i++)
        {
            string argument = arguments[i];
            // An argument containing a colon is treated as a range and summed cell by cell; any
            // other argument is evaluated as a single token.
            if (argument.IndexOf(':') > -1)
            {
                string[] cells = ExpandRangeReferences(argument);
                for (int j = 0; j < cells.Length; j++)
                {
                    try
                    {
                        text = EvaluateToken(cells[j]);
                    }
                    catch (Exception ex)
                    {
                        if (this.ThrowOnError && GetLastError() != null)
                        {
                            throw GetLastError();
                        }
                        // The first evaluation failure stops the whole sum and returns its
                        // message, discarding any partial total.
                        return ex.Message;
                    }
                    if (text.Length > 0 && double.TryParse(text, styles, null, out value))
                    {
                        sum += value;
                    }
                }
            }
            else
            {
                try
                {
                    text = EvaluateToken(argument);
                }
                catch (Exception ex)
                {
                    if (this.ThrowOnError && GetLastError() != null)
                    {
                        throw GetLastError();
                    }
                    return ex.Message;
                }
                // Empty or non-numeric results are skipped silently, so text contributes nothing
                // to the total.
                if (text.Length > 0 && double.TryParse(text, styles, null, out value))
                {
                    sum += value;
                }
            }
        }
        return sum.ToString();
    }
}
