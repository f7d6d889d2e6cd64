/*
 * Implements several spreadsheet-style functions and the helpers behind them on a partial formula
 * evaluator. Each public function takes the raw argument text, splits it with SplitArguments,
 * resolves each argument through EvaluateToken and returns its result as a string formatted in the
 * current culture. An argument count outside the accepted range returns
 * ErrorMessages[CurrentIndex2]. The private helpers perform a binomial critical-value search and a
 * Simpson integration of an F-density kernel, and scan expression text for separators and balanced
 * groups. Dispose detaches the evaluator from formulaEngine's value-changed event and empties the
 * name definitions.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator : IDisposable
{
    #region Excel Signature Functions

    public string Weekday(string expression)
    {
        double targetValue = 0;
        double value = 0;
        double power = 0;

        String[] parameters = SplitArguments(expression);
        int parameterCount = parameters.GetLength(0);

        switch (parameterCount)
        {
            case 1:
            case 2:
                // The second argument defaults to 1. A parse failure returns power, which is still
                // 0, so the result is "0" rather than an error message.
                value = 1;
                power = 0;
                if (!double.TryParse(EvaluateToken(parameters[0]), NumberStyles.Any, null, out targetValue))
                    return power.ToString();
                if (parameterCount != 1 && !double.TryParse(EvaluateToken(parameters[1]), NumberStyles.Any, null, out value))
                    return power.ToString();

                DateTime dateValue = ToDateFromSerial((int)targetValue);
                // DayOfWeek numbers Sunday as 0 and Saturday as 6. With mode 1, Sunday becomes 1
                // and Saturday 7. With any other mode, Sunday is moved to 7 so Monday is 1. Mode 3
                // then subtracts one more, so Monday is 0 and Sunday is 6.
                power = (int)dateValue.DayOfWeek;

                if (value == 1)
                {
                    power++;
                }
                else
                {
                    if (power == 0)
                    {
                        power = 7;
                    }
                    if (value == 3)
                    {
                        power--;
                    }
                }
                return power.ToString();
            default:
                return ErrorMessages[CurrentIndex2];
        }
    }

    public string WeibullDistribution(string expression)
    {
        double alpha = 0;
        double beta = 0;
        double number = 0;
        double cumulative = 0;
        double result = 0;
        String[] parameters = SplitArguments(expression);
        int parameterCount = parameters.GetLength(0);

        switch (parameterCount)
        {
            case 3:
            case 4:
                for (int index = 0; index < parameterCount; index++)
                    parameters[index] = EvaluateToken(parameters[index]);

                if (!double.TryParse(parameters[0], NumberStyles.Any, null, out number))
                    return result.ToString();
                if (!double.TryParse(parameters[1], NumberStyles.Any, null, out alpha))
                    return result.ToString();
                if (!double.TryParse(parameters[2], NumberStyles.Any, null, out beta))
                    return result.ToString();

                // Without a fourth argument, cumulative stays 0 and the density is returned. Only
                // text exactly equal to trueText selects the distribution function.
                if (parameterCount == 4)
                    cumulative = parameters[3] == trueText ? 1 : 0;

                if (cumulative == 0)
                {
                    result = alpha / Math.Pow(beta, alpha) * Math.Pow(number, alpha - 1) *
                        Math.Exp(-Math.Pow((number / beta), alpha));
                }
                else
                {
                    // Worked example: number 1, alpha 1, beta 1 gives 1 - e^-1, about 0.632.
                    result = 1 - Math.Exp(-Math.Pow((number / beta), alpha));
                }
                break;
            default:
                return ErrorMessages[CurrentIndex2];
        }

        return result.ToString();
    }

    public string ExtendedInternalRate(string expression)
    {
        int messageIndex = 6;
        String[] parameters = SplitArguments(expression);
        int parameterCount = parameters.GetLength(0);

        switch (parameterCount)
        {
            case 2:
            case 3:
                {
                    double guess = 0.1;
                    string valuesRange = parameters[0];
                    if (parameterCount == 3)
                        double.TryParse(EvaluateToken(parameters[2]), NumberStyles.Any, null, out guess);

                    String[] valueItems = ExpandRangeReferences(valuesRange);
                    int count = valueItems.GetLength(0);
                    double[] values = new double[count];
                    int index = 0;
                    int positiveCount = 0;
                    int negativeCount = 0;
                    double value;

                    foreach (string item in valueItems)
                    {
                        // On a failed parse, TryParse leaves value at 0. That slot stays 0 and
                        // counts as neither positive nor negative.
                        if (double.TryParse(EvaluateToken(item), NumberStyles.Any, null, out value))
                            values[index] = value;
                        if (value < 0)
                            negativeCount++;
                        else if (value > 0)
                            positiveCount++;
                        index++;
                    }

                    // Without at least one positive and one negative cash flow, no rate can zero
                    // the sum, so the search is not attempted.
                    if (positiveCount == 0 || negativeCount == 0)
                        return CellsColor.b("", messageIndex);

                    String[] dateItems = ExpandRangeReferences(parameters[1]);
                    if (dateItems.GetLength(0) != count)
                        return CellsColor.b("", messageIndex);

                    int[] dates = new int[count];
                    index = 0;
                    foreach (string item in dateItems)
                    {
                        string text = EvaluateToken(item);
                        int serial;
                        // Integer text is taken directly as a date serial. Other text must parse
                        // as a date and is converted with ToSerialNumber.
                        bool isNumber = int.TryParse(text, out serial);
                        if (isNumber)
                        {
                            dates[index] = serial;
                        }
                        else
                        {
                            DateTime date;
                            if (!DateTime.TryParse(text, out date))
                                return CellsColor.b("", messageIndex);
                            dates[index] = (int)ToSerialNumber(date);
                        }

                        // No date may precede the first date. Every exponent below is therefore
                        // zero or negative.
                        if (dates[index] < dates[0])
                            return CellsColor.b("", messageIndex);
                        index++;
                    }

                    int iteration;
                    // Newton's method on rate = 1 + guess. Each flow is discounted by rate^((d0 -
                    // di)/365). The derivative term uses exponent * factor / rate, which equals
                    // exponent * rate^(exponent - 1). The search stops when a step is smaller than
                    // 1e-6, or after 100 iterations.
                    for (iteration = 0; iteration < 100; iteration++)
                    {
                        double total = 0;
                        double derivative = 0;
                        double rate = guess + 1;
                        for (index = 0; index < count; index++)
                        {
                            double exponent = (dates[0] - dates[index]) / 365d;
                            double factor = Math.Pow(rate, exponent);
                            total += values[index] * factor;
                            derivative += values[index] * exponent * factor / rate;
                        }
                        double delta = total / derivative;
                        guess -= delta;
                        if (Math.Abs(delta) < 0.000001)
                            break;
                    }

                    // Reaching 100 iterations means there was no convergence, so the failure value
                    // is returned.
                    if (iteration < 100)
                        return guess.ToString();
                    return CellsColor.b("", messageIndex);
                }
            default:
                return ErrorMessages[CurrentIndex2];
        }
    }

    public string ExtractYear(string expression)
    {
        double serial;
        DateTime date;
        string text = EvaluateToken(expression);
        double year = 1;

        // Date text is tried first, with Delimiter characters removed. Only when that fails is the
        // token read as a serial number, and EvaluateToken runs a second time.
        if (DateTime.TryParse(text.Replace(Delimiter, ""), out date))
        {
            year = date.Year;
            return year.ToString();
        }

        if (!double.TryParse(EvaluateToken(expression), NumberStyles.Any, null, out serial))
            return ErrorMessages[ValueErrorIndex];

        // Serials below 1, including 0 and negative values, report 1900 instead of converting.
        if (serial < 1)
        {
            year = 1900;
        }
        else
        {
            date = ToDateFromSerial((int)serial);
            year = date.Year;
        }
        return year.ToString();
    }

    public string OneSampleTTest(string cellExpression)
    {
        String[] parameters;
        double result;
        double testValue = 0d;
        double sigma;
        double mean;

        parameters = SplitArguments(cellExpression);
        int parameterCount = parameters.GetLength(0);

        switch (parameterCount)
        {
            case 2:
            case 3:
                {
                    string testText = EvaluateToken(parameters[1]);
                    if (!double.TryParse(testText, NumberStyles.Any, null, out testValue))
                        return ErrorMessages[ValueErrorIndex];

                    double[] values = ParseNumericValues(parameters[0]);
                    // CalculateStdDev returns the standard deviation and supplies the mean through
                    // its out parameter. A third argument replaces sigma, and a failed parse of it
                    // sets sigma to 0.
                    sigma = CalculateStdDev(values, out mean);
                    if (parameterCount == 3)
                        double.TryParse(EvaluateToken(parameters[2]), NumberStyles.Any, null, out sigma);

                    // The statistic is (mean - test value) divided by sigma / sqrt(n), where n is
                    // the count of parsed values. It is passed to RombergIntegrate with bounds 0
                    // and 1, and the result is subtracted from 1.
                    result = 1 - RombergIntegrate((mean - testValue) / (sigma / Math.Sqrt((double)values.GetLength(0))), 0, 1);
                    return result.ToString();
                }
            default:
                return ErrorMessages[CurrentIndex2];
        }
    }
    #endregion

    #region Methods
    public static int NextSequenceNumber()
    {
        // Wraps before overflow. A call made at int.MaxValue returns int.MinValue and leaves
        // int.MinValue + 1 for the next call.
        if (ContextState == int.MaxValue)
        {
            ContextState = int.MinValue;
        }
        return ContextState++;
    }

    /// <summary>
    /// Searches for the smallest count whose cumulative binomial probability reaches alpha. It
    /// starts at trials with current = 1, which is treated as already at or above alpha. The step
    /// shrinks as step/2 + 1, so for 10 trials it runs 6, 4, 3, 2, 2 and never drops below 2. A NaN
    /// cumulative value returns int.MaxValue.
    /// </summary>
    private int CriticalBinomialValue(int trials, double probability, double alpha)
    {
        int result = trials;
        int step = trials;
        double current = 1;
        double next = 1;

        while (true)
        {
            step = step / 2 + 1;
            if (current >= alpha)
            {
                next = CumulativeBinomial(trials, result - 1, probability);
                if (double.IsNaN(next))
                    return int.MaxValue;
                if (next < alpha && next > 0)
                    return result;
                result -= step;
            }
            else
            {
                next = CumulativeBinomial(trials, result + 1, probability);
                if (next >= alpha)
                {
                    result++;
                    return result;
                }
                result += step;
            }

            current = CumulativeBinomial(trials, result, probability);
            // Hitting either bound ends the search with the bound-crossing value as it stands.
            if (result >= trials || result <= 0)
                return result;
        }
    }

    public void Dispose()
    {
        formulaEngine.CaculateValueChanged -= new ValueChangedEventHandler(this.OnValueChanged);
        // The definitions are cleared through GetNameDefinitions before the field is set to null.
        GetNameDefinitions().Clear();
        NameDefinitions = null;
    }

    private double FDensity(double x, int degrees1, int degrees2)
    {
        // Unnormalised F-density kernel: x^((d1-2)/2) / (1 + d1*x/d2)^((d1+d2)/2). The 2d divisors
        // force floating-point division of the integer degrees.
        return Math.Pow(x, (degrees1 - 2) / 2d) / Math.Pow(1d + degrees1 * x / degrees2, (degrees1 + degrees2) / 2d);
    }

    /// <summary>
    /// Composite Simpson's rule over [0, x]. It starts with 32 intervals and doubles up to 10
    /// times, to at most 32768 intervals, stopping once the relative change falls below 1e-7.
    /// </summary>
    private double IntegrateDensity(double x, int degrees1, int degrees2)
    {
        int intervals = 32;
        double lower = 0d;
        double upper = x;
        double step = (upper - lower) / intervals;
        double factor = step / 3d;
        double ends = FDensity(lower, degrees1, degrees2) + FDensity(upper, degrees1, degrees2);
        double odd = 0d;
        for (int i = 1; i < intervals; i += 2)
            odd += 4d * FDensity(lower + i * step, degrees1, degrees2);

        double even = 0d;
        for (int i = 2; i < intervals; i += 2)
            even += 2d * FDensity(lower + i * step, degrees1, degrees2);

        double result = factor * (ends + even + odd);
        double previous = result;
        double tolerance = 1e-07;

        for (int iteration = 0; iteration < 10; iteration++)
        {
            intervals *= 2;
            // When the intervals double, all previous interior points become even points with
            // weight 2. The old odd sum already carried weight 4, so half of it is added to even.
            // Only the new odd points, such as the 32 midpoints when going from 32 to 64
            // intervals, are evaluated afresh.
            even += odd / 2d;
            odd = 0d;
            step = (upper - lower) / intervals;
            for (int i = 0; i < intervals; i++)
            {
                if (i % 2 == 1)
                    odd += FDensity(lower + step * i, degrees1, degrees2);
            }
            odd = 4d * odd;
            factor = step / 3d;
            result = factor * (ends + even + odd);
            if (Math.Abs((result - previous) / previous) < tolerance)
                break;
            previous = result;
        }

        return result;
    }

    private int FindUnquotedIndex(ref string currentExpression, string value, int startIndex)
    {
        int index = currentExpression.IndexOf(value, startIndex);
        // A miss (-1) or a match at position 0 is returned directly, because there is no preceding
        // character to check.
        if (index <= 0)
            return index;

        while (index > -1)
        {
            // A match is accepted only when the character just before it appears in
            // GetFormulaText(). Otherwise the search continues one position later, returning -1 if
            // no match qualifies.
            if (GetFormulaText().IndexOf(currentExpression[index - 1]) != -1)
                return index;
            index = currentExpression.IndexOf(value, index + 1);
        }
        return index;
    }

    private int FindLastSeparatorIndex(string currentExpression)
    {
        int result = -1;
        // Skips the scan when the marker character is absent.
        if (currentExpression.IndexOf('\u0092') > -1)
        {
            int depth = 0;
            for (int i = currentExpression.Length - 1; i >= 0; i--)
            {
                // Scanning backwards, SeparatorChar lowers the depth and OpenParenReplacement
                // raises it. Only a marker found at depth 0 is returned, and it is the rightmost
                // such marker.
                if (currentExpression[i] == SeparatorChar)
                {
                    depth--;
                }
                else if (currentExpression[i] == OpenParenReplacement)
                {
                    depth++;
                }
                else if (currentExpression[i] == '\u0092' && depth == 0)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    private int FindLastRowSeparator(string currentExpression)
    {
        int result = -1;
        bool isInside = false;
        for (int i = currentExpression.Length - 1; i > -1; i--)
        {
            // A 'q' qualifies when, looking rightwards from it, the nearest of
            // OpenParenReplacement and SeparatorChar is OpenParenReplacement. The rightmost
            // qualifying 'q' is returned, or -1 if none qualifies.
            if (currentExpression[i] == 'q' && isInside)
            {
                result = i;
                break;
            }
            if (currentExpression[i] == OpenParenReplacement)
                isInside = true;
            else if (currentExpression[i] == SeparatorChar)
                isInside = false;
        }
        return result;
    }

    private bool ScanBalancedGroup(string currentExpression, ref int i)
    {
        int depth = 0;
        bool isFound = false;

        // Scans forward from i: 'q' raises the depth and SeparatorChar lowers it. At depth 0, the
        // list separator ends the scan.
        while (!isFound && i < currentExpression.Length)
        {
            if (currentExpression[i] == 'q')
            {
                depth++;
            }
            else if (currentExpression[i] == SeparatorChar)
            {
                depth--;
            }
            else if (depth == 0 && currentExpression[i] == GetListSeparator())
            {
                isFound = true;
                // The decrement cancels the increment below, leaving i on the list separator
                // itself. For "x,y" starting at 0, i ends at 1 and the method returns true. If no
                // separator is found, i ends at the text length and false is returned.
                i = i - 1;
            }
            i = i + 1;
        }

        return isFound;
    }
    #endregion
}
