internal partial class FormulaEvaluator : System.IDisposable
{
    // Inverse of the lognormal distribution: (probability, mean, standard deviation).
    public string EvaluateExponential(string formula)
    {
        // The formula is split into its argument strings, and the number of pieces picks the
        // branch below; only exactly three arguments are evaluated.
        var args = SplitArguments(formula);
        var count = args.GetLength(0);

        double result;
        switch (count)
        {
            // Each argument is evaluated before it is parsed, so a cell reference or nested
            // expression becomes text first. If any of the three does not parse as a double, the
            // nested checks are skipped and result stays 0, so the call returns "0" rather than an
            // error.
            case 3:
                result = 0;
                for (int i = 0; i < count; i++)
                    args[i] = EvaluateToken(args[i]);
                double probability;
                if (double.TryParse(args[0], System.Globalization.NumberStyles.Any, null, out probability) == true)
                {
                    double mean;
                    if (double.TryParse(args[1], System.Globalization.NumberStyles.Any, null, out mean) == true)
                    {
                        double deviation;
                        if (double.TryParse(args[2], System.Globalization.NumberStyles.Any, null, out deviation) == true)
                        {
                            // SolveForQuantile works with the three parsed values, and Math.Exp is
                            // applied to its return value. For example, if it returned 1, the
                            // result would be e, about 2.718.
                            result = System.Math.Exp(SolveForQuantile(probability, mean, deviation));
                        }
                    }
                }
                // The number is formatted with the current culture's default ToString.
                return result.ToString();
            default:
                // Any argument count other than three returns the error text selected by
                // CurrentIndex2 instead of a number.
                return ErrorMessages[this.CurrentIndex2];
        }
    }

    // Cumulative lognormal distribution: (x, mean, standard deviation).
    public string EvaluateLogarithm(string formula)
    {
        // Follows the same three-argument pattern as EvaluateExponential: split, evaluate every
        // token, then parse the numbers in order.
        var args = SplitArguments(formula);
        var count = args.GetLength(0);
        switch (count)
        {
            case 3:
                double result = 0;
                for (int i = 0; i < count; i++)
                    args[i] = EvaluateToken(args[i]);
                double value;
                if (double.TryParse(args[0], System.Globalization.NumberStyles.Any, null, out value) == true)
                {
                    double mean;
                    if (double.TryParse(args[1], System.Globalization.NumberStyles.Any, null, out mean) == true)
                    {
                        double deviation;
                        if (double.TryParse(args[2], System.Globalization.NumberStyles.Any, null, out deviation) == true)
                        {
                            // The first argument is passed to RombergIntegrate as its natural
                            // logarithm, not as given. Math.Log yields negative infinity for 0 and
                            // NaN for negative input, and those values are passed on unchanged.
                            result = RombergIntegrate(System.Math.Log(value), mean, deviation);
                        }
                    }
                }
                // A failed parse of any argument leaves result at 0, so "0" is returned.
                return result.ToString();
            default:
                return ErrorMessages[this.CurrentIndex2];
        }
    }

    /// <summary>
    /// Evaluates the token and lowercases the result using the current culture's rules.
    /// </summary>
    public string NormalizeCase(string formula)
    {
        return EvaluateToken(formula).ToLower();
    }

    // Function (x, range, matchType)
    // x            : Value to search.
    // range        : Search range.
    // matchType    : 1 (default) largest value not above x in ascending data,
    //                0 exact match, -1 smallest value not below x in descending data.
    // Returns the 1-based position of the found value.
    public string EvaluateLookup(string formula)
    {
        // Two or three arguments are accepted; with two, matchType keeps its default of 1.
        var args = SplitArguments(formula);
        var count = args.GetLength(0);
        if (count == 3 || count == 2) //Matches function parameters
        {
            string range = args[1];
            // The range text must contain the separator string returned by this helper call.
            // Without it the value-error message is returned before any cell is read.
            int separatorIndex = range.IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12));
            if (separatorIndex == -1)
                return ErrorMessages[this.ValueErrorIndex];

            int matchType = 1;
            if (count == 3)
            {
                double parsedType;
                // Parsing uses NumberStyles.Integer, so a fractional or non-numeric match type
                // such as "1.5" fails to parse and falls back to 1.
                if (double.TryParse(EvaluateToken(args[2]), System.Globalization.NumberStyles.Integer, null, out parsedType) == true)
                {
                    matchType = (int)parsedType;
                }
                else
                {
                    matchType = 1;
                }
            }

            // The search value and each cell value are stripped of Delimiter characters and
            // uppercased, so comparisons ignore case and delimiters.
            string searchValue = EvaluateToken(args[0]).Replace(Delimiter, "").ToUpper();
            string[] cells = ExpandRangeReferences(range);
            // position is 1-based and counts the cells passed so far; it is incremented at the end
            // of each iteration that does not break.
            int position = 1;
            string previous = "";

            for (int i = 0; i < cells.Length; i++)
            {
                string cell = cells[i];
                string current = EvaluateToken(cell).Replace(Delimiter, "").ToUpper();

                // From the second cell on, match types 1 and -1 check the sort order. A cell out
                // of order for that mode sets position to -1, which makes the call return the
                // not-found string.
                if (previous != "")
                {
                    if (matchType == 1)
                    {
                        if (CompareValues(current, previous) < 0)
                        {
                            position = -1;
                            break;
                        }
                    }
                    else if (matchType == -1)
                    {
                        if (CompareValues(current, previous) > 0)
                        {
                            position = -1;
                            break;
                        }
                    }
                }

                // For an exact match the loop stops with position pointing at the current cell.
                if (matchType == 0 && current == searchValue)
                    break;
                // For match type 1 the loop stops at the first cell greater than the search value
                // and steps back one. For example, with 10, 20, 30 and a search of 25, position
                // reaches 3 at 30 and then becomes 2.
                if (matchType == 1 && CompareValues(searchValue, current) < 0)
                {
                    position--;
                    break;
                }
                // Mirrors the ascending case for descending data. It stops at the first cell
                // smaller than the search value and returns the position before it.
                if (matchType == -1 && CompareValues(searchValue, current) > 0)
                {
                    position--;
                    break;
                }

                position++;
                previous = current;
            }
            // When the loop runs past every cell, position is cells.Length + 1. For match types
            // other than 0 this means every value qualified, so the last cell is used. An exact
            // search that found nothing stays out of range.
            if (matchType != 0 && position == cells.Length + 1)
                position = cells.Length;
            // A search value below the first cell, an order violation, or a failed exact match all
            // return the same not-found string.
            if (position <= 0 || position > cells.Length)
                return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12);
            return position.ToString();
        }
        else
        {
            return ErrorMessages[this.CurrentIndex2];
        }
    }

    /// <summary>
    /// Applies the given DoubleFunction to one numeric operand. The operand is treated, in order,
    /// as a literal number, then as a nested formula, then as a cell or range whose first cell is
    /// used.
    /// </summary>
    private string EvaluateOperand(string operand, DoubleFunction function)
    {
        double number;
        string text;
        double result = 0;

        // Only the first argument of a multi-argument operand is used.
        if (operand.Length > 0)
            operand = SplitArguments(operand)[0];

        if (operand.Length > 0)
        {
            bool isMarked = char.IsLetter(operand[0]) || operand[0] == '!' || operand[0] == '\u0092';
            if (!isMarked || (operand[0] == 'u' && char.IsDigit(operand[1])))
            {
                // Literal handling applies only when there is no list separator or ':', so ranges
                // and lists fall through to the later branches.
                if (operand.IndexOfAny(new char[] { GetListSeparator(), ':' }) == -1)
                {
                    // A 'u' is rewritten to '-', so "u5" parses as -5. The string returned by the
                    // helper call is also removed before parsing.
                    operand = operand.Replace('u', '-').Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18), "");

                    // A literal that still does not parse returns the BadRangeIndex error message
                    // instead of falling through.
                    if (double.TryParse(operand, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number) == true)
                    {
                        result = function(number);
                        return result.ToString();
                    }
                    else
                    {
                        return ErrorMessages[BadRangeIndex];
                    }
                }
            }
        }

        if (operand.Length > 0 && (operand[0] == '\u0092' || operand[0] == 'u' || operand[0] == 'n' || operand.IndexOfAny(Delimiters) > -1))
        {
            // Curly braces are turned into parentheses before the formula is parsed.
            operand = operand.Replace('{', '(');
            operand = operand.Replace('}', ')');
            try
            {
                text = ParseFormula(operand);
            }
            catch (System.Exception ex)
            {
                // With ThrowOnError set, the stored last error is rethrown if there is one.
                // Otherwise the exception message becomes the returned value, so the caller
                // receives error text as a string.
                if (ThrowOnError)
                {
                    if (GetLastError() != null)
                        throw GetLastError();
                }

                return ex.Message;
            }
            if (double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number) == true)
            {
                result = function(number);
                return result.ToString();
            }
            else
            {
                return ErrorMessages[BadRangeIndex];
            }
        }

        // Reached only for references. Any remaining 'u' becomes '-' before the range is expanded.
        operand = operand.Replace('u', '-');

        // Only the first cell of the expanded reference is evaluated. An empty expansion, empty
        // text or non-numeric text leaves result at 0, so "0" is returned.
        var cells = ExpandRangeReferences(operand);
        if (cells.Length > 0)
        {
            try
            {
                text = EvaluateToken(cells[0]);
            }
            catch (System.Exception ex)
            {
                if (ThrowOnError)
                {
                    if (GetLastError() != null)
                        throw GetLastError();
                }

                return ex.Message;
            }
            if (text.Length > 0)
            {
                if (double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number) == true)
                {
                    result = function(number);
                }
            }
        }
        return result.ToString();
    }

    // Function Max(p1, p2, ...)
    // The function returns the biggest number of arguments.
    // Text arguments are ignored
    public string EvaluateMaximum(string formula)
    {
        double number;
        string text;
        // double.MinValue marks that no number has been seen yet; it is checked at the end.
        double result = double.MinValue;
        // The formula is passed by reference, so the unquoted form replaces it before splitting.
        this.UnquoteText(ref formula);
        var args = SplitArguments(formula);

        for (int i = 0; i < args.Length; i++)
        {
            var arg = args[i];
            // An argument containing ':' is expanded into its cells. Cells that are empty or not
            // numeric are skipped silently, as the header says.
            if (arg.IndexOf(':') > -1) // Its a range
            {
                var cells = ExpandRangeReferences(arg);
                for (int j = 0; j < cells.Length; j++)
                {
                    try
                    {
                        text = EvaluateToken(cells[j]);
                    }
                    catch (System.Exception ex)
                    {
                        if (ThrowOnError && GetLastError() != null)
                            throw GetLastError();

                        return ex.Message;
                    }
                    if (text.Length > 0)
                    {
                        if (double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number) == true)
                        {
                            result = System.Math.Max(result, number);
                        }
                    }
                }
                // Skips the single-value handling below, which applies only to arguments without
                // ':'.
                continue;
            }

            try
            {
                // An empty argument is replaced by the text this helper call returns, and that
                // text is then parsed like any other value.
                if (arg == "")
                    text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16);
                else
                    text = EvaluateToken(arg);
            }
            catch (System.Exception ex)
            {
                if (ThrowOnError)
                {
                    if (GetLastError() != null)
                        throw GetLastError();
                }

                return ex.Message;
            }
            if (text.Length > 0)
            {
                if (double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number) == true)
                {
                    result = System.Math.Max(result, number);
                }
            }
        }
        // If nothing parsed as a number, an empty string is returned instead of MinValue. A
        // genuine value equal to double.MinValue is treated the same way.
        if (result == double.MinValue)
            return "";
        return result.ToString();
    }

    // The function returns the biggest value of the arguments.
    // The logical value TRUE counts as 1, other text as 0.
    public string EvaluateMaximumOfRange(string formula)
    {
        double number;
        string text;
        // Uses the same MinValue sentinel as EvaluateMaximum, but text values also count here.
        double result = double.MinValue;
        this.UnquoteText(ref formula);
        var args = SplitArguments(formula);

        for (int i = 0; i < args.Length; i++)
        {
            var arg = args[i];
            // Arguments without ':' are single values; arguments with ':' are expanded below as
            // ranges.
            if (arg.IndexOf(':') <= -1)
            {
                try
                {
                    text = EvaluateToken(arg);
                }
                catch (System.Exception ex)
                {
                    if (ThrowOnError && GetLastError() != null)
                        throw GetLastError();

                    return ex.Message;
                }
                if (text.Length > 0)
                {
                    // Non-empty text that equals trueText when uppercased counts as 1. Other text
                    // that fails to parse counts as 0, because double.TryParse sets its out value
                    // to 0 on failure. For example, "TRUE", "abc" and "-3" give a maximum of 1.
                    number = 0;
                    if (text.ToUpper() == trueText)
                    {
                        number = 1;
                    }
                    else
                    {
                        double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number);
                    }
                    result = System.Math.Max(result, number);
                }
                // Empty single values are skipped entirely, so they do not count as 0.
                continue;
            }

            // Range cells follow the same TRUE, text and number rules. A cell whose evaluation
            // throws stops the whole call with the exception message unless it is rethrown.
            var cells = ExpandRangeReferences(arg);
            for (int j = 0; j < cells.Length; j++)
            {
                try
                {
                    text = EvaluateToken(cells[j]);
                }
                catch (System.Exception ex)
                {
                    if (ThrowOnError)
                        if (GetLastError() != null)
                            throw GetLastError();

                    return ex.Message;
                }

                if (text.Length > 0)
                {
                    number = 0;
                    if (text.ToUpper() == trueText)
                    {
                        number = 1;
                    }
                    else
                    {
                        double.TryParse(text, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number);
                    }
                    result = System.Math.Max(result, number);
                }
            }
        }
        if (result == double.MinValue)
            return "";
        return result.ToString();
    }

    // Function Median(p1, p2, ...)
    // The function returns the median of numeric arguments.
    public string EvaluateMedian(string formula)
    {
        // The values come from ParseNumericValues and are sorted in place, ascending, before the
        // middle is found.
        var values = ParseNumericValues(formula);
        System.Array.Sort(values);
        // Integer division gives the upper-middle index: 1 for three values, 2 for four.
        int middle = values.GetLength(0) / 2;
        var result = "";

        // With an odd count the middle element is the median. For example, 1, 3, 7 gives
        // values[1], which is 3.
        if (values.GetLength(0) % 2 == 1)
        {
            result = values[middle].ToString();
        }
        else
        {
            // With an even count the two central values are averaged. For example, 1, 3, 7, 9
            // gives (7 + 3) / 2, which is 5.
            double average = (values[middle] + values[middle - 1]) / 2d;
            result = average.ToString();
        }
        return result;
    }
}
