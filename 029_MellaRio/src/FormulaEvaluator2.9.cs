/*
 * Implements several spreadsheet functions on the shared evaluator: a hypergeometric probability,
 * a conditional branch choice, indexing into a range, reference resolution, a rounding helper, a
 * regression intercept and the replacement of bracketed subexpressions. Each function takes its
 * raw argument text, splits it with SplitArguments or ExpandRange, and evaluates each piece
 * through EvaluateFormula before using it. Results and errors both come back as strings, and
 * errors are usually entries of ErrorMessages. NormalizeReference instead throws on a wrong
 * argument count. Where exceptions are caught, the recorded last error is rethrown only when
 * propagateErrors is set.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : IDisposable
{
    #region Funções (se houverem)

    /// <summary>
    /// Takes exactly four arguments in this order: sample hits, sample size, population hits and
    /// population size. It multiplies Combinations(hits, successes) by Combinations(draws - hits,
    /// population - successes) and divides by Combinations(draws, population), which is the
    /// hypergeometric form.
    /// </summary>
    public string ComputeProbability(string expression)
    {
        string[] arguments = SplitArguments(expression);
        int count = arguments.GetLength(0);
        if (count != 4)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double sampleHits = 0d;
        double sampleSize = 0d;
        double populationHits = 0d;
        double populationSize = 0d;
        double result = 0d;
        for (int index = 0; index < count; index++)
        {
            // Each argument is replaced by its evaluated text, so cell references and nested
            // formulas become plain numbers before parsing.
            arguments[index] = EvaluateFormula(arguments[index]);
        }

        // NumberStyles.Integer rejects text such as "2.5". Any non-integer or non-numeric argument
        // therefore yields "0" from the untouched result, not an error message.
        if (!double.TryParse(arguments[0], NumberStyles.Integer, null, out sampleHits)
            || !double.TryParse(arguments[1], NumberStyles.Integer, null, out sampleSize)
            || !double.TryParse(arguments[2], NumberStyles.Integer, null, out populationHits)
            || !double.TryParse(arguments[3], NumberStyles.Integer, null, out populationSize))
        {
            return result.ToString();
        }

        // These casts lose nothing, because only integer text got past the parse.
        int hits = (int)sampleHits;
        int draws = (int)sampleSize;
        int successes = (int)populationHits;
        int population = (int)populationSize;
        // Requires 0 <= hits <= draws <= population, 0 <= successes <= population and hits <=
        // successes. For example, hits 3 with draws 2 returns the ParseErrorIndex message.
        if (hits < 0 || draws < hits || successes < 0 || population < successes || hits > successes || draws > population)
        {
            return ErrorMessages[ParseErrorIndex];
        }

        result = this.Combinations(hits, successes) * this.Combinations(draws - hits, population - successes) / this.Combinations(draws, population);
        return result.ToString();
    }

    /// <summary>
    /// Acts as a conditional. The first argument is the condition, the second is the true branch
    /// and an optional third is the false branch. Only the branch that is chosen gets evaluated.
    /// </summary>
    public string ResolveSheetReference(string expression)
    {
        if (expression.Length > 0)
        {
            char[] separators = new char[2] { GetListSeparator(), ':' };
            if (expression.IndexOfAny(separators) == -1)
            {
                return ErrorMessages[ArgumentErrorIndex2];
            }
        }

        // A condition with no branch expands to fewer than two pieces and is rejected.
        string[] arguments = ExpandRange(expression);
        if (arguments.GetLength(0) < 2)
        {
            return ErrorMessages[ArgumentErrorIndex2];
        }

        string value = "";
        try
        {
            value = EvaluateFormula(arguments[0]);
            double number = 0d;
            // The condition is true when it evaluates to TrueText or to any nonzero number. For
            // example, "2" selects the second argument.
            if (value == TrueText
                || (double.TryParse(value, NumberStyles.Any, null, out number) && number != 0d))
            {
                value = EvaluateFormula(arguments[1]);
            }
            else if (value == ErrorPrefix
                || value.Length == 0
                || (double.TryParse(value, NumberStyles.Any, null, out number) && number == 0d))
            {
                // The condition is false for ErrorPrefix, empty text or numeric zero. Without a
                // third argument, the result is ErrorPrefix itself.
                if (arguments.GetLength(0) == 3)
                {
                    value = EvaluateFormula(arguments[2]);
                }
                else
                {
                    value = ErrorPrefix;
                }
            }
            else
            {
                // For any other condition text that contains Delimiter, the text between the first
                // and last Delimiter is compared with each ErrorMessages entry. A match is
                // returned as is, so a quoted error message passes straight through.
                if (arguments[0].Contains(Delimiter))
                {
                    int start = arguments[0].IndexOf(Delimiter) + 1;
                    int end = arguments[0].LastIndexOf(Delimiter) - 1;
                    string text = arguments[0].Substring(start, end - start + 1);
                    foreach (string message in ErrorMessages)
                    {
                        if (text.Equals(message))
                        {
                            return message;
                        }
                    }
                }

                value = RecordTableEnumerator.b("", 12);
            }
        }
        catch (Exception er)
        {
            // A caught exception is rethrown only when propagateErrors is on and a last error
            // exists. Otherwise its message becomes the result.
            if (propagateErrors && GetLastError() != null)
            {
                throw GetLastError();
            }

            return er.Message;
        }

        return value;
    }

    /// <summary>
    /// Takes a range, an optional row offset and an optional column offset, both 1-based. An
    /// omitted offset defaults to 1, and an offset that fails to parse becomes -1, which ends in
    /// the fixed b("", 17) text.
    /// </summary>
    public string FormatRangeReference(string expression)
    {
        string[] arguments = SplitArguments(expression);
        int count = arguments.GetLength(0);
        if (count > 3 || count == 0)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        string range = arguments[0];
        // Delimiter characters are stripped before the range separator is searched for.
        range = range.Replace(Delimiter, "");
        int separator = range.IndexOf(RecordTableEnumerator.b("", 17));
        if (separator == -1)
        {
            return ErrorMessages[InvalidValueIndex];
        }

        if (expression.IndexOf(RecordTableEnumerator.b("", 17)) > -1)
        {
            return RecordTableEnumerator.b("", 17);
        }

        if (expression.IndexOf(RecordTableEnumerator.b("", 17)) > -1)
        {
            return RecordTableEnumerator.b("", 17);
        }

        string sheet = NormalizeSheetName(range);
        double number = 0d;
        int row;
        if (count == 1)
        {
            row = 1;
        }
        else if (double.TryParse(EvaluateFormula(arguments[1]), NumberStyles.Integer, null, out number))
        {
            row = (int)number;
        }
        else
        {
            row = -1;
        }

        int column;
        if (count <= 2)
        {
            column = 1;
        }
        else if (double.TryParse(EvaluateFormula(arguments[2]), NumberStyles.Integer, null, out number))
        {
            column = (int)number;
        }
        else
        {
            column = -1;
        }

        if (row == -1 || column == -1)
        {
            return RecordTableEnumerator.b("", 17);
        }

        // The range's start and end corners are read with ParseIndex and ParseColumnIndex. The
        // offsets must fit the span: a range whose ParseIndex values run from 3 to 7 spans 5, so a
        // row of 6 is rejected.
        int firstRow = ParseIndex(range.Substring(0, separator));
        int lastRow = ParseIndex(range.Substring(separator + 1));
        int firstColumn = ParseColumnIndex(range.Substring(0, separator));
        int lastColumn = ParseColumnIndex(range.Substring(separator + 1));
        if (row > lastRow - firstRow + 1 || column > lastColumn - firstColumn + 1)
        {
            return RecordTableEnumerator.b("", 17);
        }

        // Turns the offsets into absolute positions. For example, row offset 2 in a range whose
        // first ParseIndex is 3 gives 3 + 2 - 1 = 4.
        row = ParseIndex(range.Substring(0, separator)) + row - 1;
        column = ParseColumnIndex(range.Substring(0, separator)) + column - 1;
        // The column number is turned into a name with Bounds.ToColumnName and combined with the
        // row and sheet through the b("", 17) format. The resulting text is then evaluated.
        return EvaluateFormula(string.Format(RecordTableEnumerator.b("", 17), Bounds.ToColumnName(column), row, sheet));
    }

    /// <summary>
    /// Accepts one or two arguments. The first is uppercased and normalized, and any sheet key
    /// found by ExtractKey is split off and re-prefixed later.
    /// </summary>
    public string NormalizeReference(string expression)
    {
        if (expression[expression.Length - 1] == '\u0092')
        {
            expression = EvaluateFormula(expression);
        }

        string[] arguments = SplitArguments(expression);
        // A wrong argument count throws here, unlike the string errors returned by the
        // neighbouring functions.
        if (arguments.Length == 0 || arguments.Length > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14));
        }

        arguments[0] = arguments[0].ToUpper();
        NormalizeCellReference(ref arguments[0]);
        string sheetName = this.ExtractKey(arguments[0].Replace(Delimiter, ""));
        if (!string.IsNullOrEmpty(sheetName))
        {
            arguments[0] = arguments[0].Replace(sheetName, "");
        }

        // A second argument equal to ErrorPrefix marks the first as R/C notation. Splitting "R5C3"
        // on 'R' and 'C' gives ["5", "3"], so column 3 is converted with ToColumnName and row 5 is
        // appended after it.
        if (arguments.Length == 2 && arguments[1] == ErrorPrefix)
        {
            // Whether the reference was wrapped in Delimiter is saved here, so the wrapping can be
            // restored after conversion.
            bool quoted = arguments[0].StartsWith(Delimiter) && arguments[0].EndsWith(Delimiter);
            string[] parts = arguments[0].ToUpper().Replace(Delimiter, "").Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            string[] cell = parts[0].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 2)
            {
                return RecordTableEnumerator.b("", 14);
            }

            arguments[0] = Bounds.ToColumnName(Convert.ToInt32(cell[1])) + cell[0];
            // For a two-corner range, the second corner is converted the same way after its sheet
            // key is removed. It is then joined to the first with the b("", 14) text.
            if (parts.Length == 2)
            {
                string endSheet = this.ExtractKey(parts[1]);
                if (!string.IsNullOrEmpty(endSheet))
                {
                    parts[1] = parts[1].Replace(endSheet, "");
                }

                cell = parts[1].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
                arguments[0] = arguments[0] + RecordTableEnumerator.b("", 14) + Bounds.ToColumnName(Convert.ToInt32(cell[1])) + cell[0];
            }

            if (quoted)
            {
                arguments[0] = Delimiter + arguments[0] + Delimiter;
            }
        }

        // Delimited text becomes sheetName plus the unwrapped text. Text that is not a range is
        // kept as is. A range is evaluated and then looked up in GetCells, then through
        // TryResolveReference; if neither resolves it, it is returned or evaluated directly.
        string reference = string.Empty;
        if (arguments[0].StartsWith(Delimiter))
        {
            reference = sheetName + arguments[0].Replace(Delimiter, "");
        }
        else if (!IsCellRange(arguments[0]))
        {
            reference = arguments[0];
        }
        else
        {
            string resolved = "";
            reference = EvaluateFormula(sheetName + arguments[0]);
            if (GetCells().Contains(reference.ToUpper()))
            {
                reference = Convert.ToString(GetCells()[reference.ToUpper()]);
            }
            else if (this.TryResolveReference(reference.ToUpper(), out resolved))
            {
                reference = Convert.ToString(resolved);
            }
            else
            {
                if (!IsCellRange(reference))
                {
                    return reference;
                }

                return EvaluateFormula(reference);
            }

            reference = reference.ToUpper();
            reference = reference.Replace(RecordTableEnumerator.b("", 14), "");
            NormalizeCellReference(ref reference);
            // References already starting with "!" keep their own sheet part. All others get
            // sheetName prefixed.
            if (!reference.StartsWith("!"))
            {
                reference = sheetName + reference;
            }
        }

        // A result that is still not a range is looked up once more. If that fails, the fixed
        // b("", 14) text is returned.
        if (!IsCellRange(reference))
        {
            string target = "";
            if (GetCells().Contains(reference.ToUpper()))
            {
                reference = Convert.ToString(GetCells()[reference.ToUpper()]);
            }
            else if (this.TryResolveReference(reference.ToUpper(), out target))
            {
                reference = Convert.ToString(target);
            }
            else
            {
                return RecordTableEnumerator.b("", 14);
            }

            if (!reference.StartsWith("!"))
            {
                reference = sheetName + reference;
            }
        }

        // A reference lacking the b("", 14) text is evaluated into its value. One containing it is
        // returned as reference text.
        if (!reference.Contains(RecordTableEnumerator.b("", 14)))
        {
            return EvaluateFormula(reference);
        }

        return reference;
    }

    /// <summary>
    /// For non-negative values this is Math.Floor. Negative values compute -Floor(1 + |v|), so 2.7
    /// gives 2 and -2.3 gives -Floor(3.3) = -3.
    /// </summary>
    public string ComputeFloorValue(string expression)
    {
        double value = 0d;
        expression = EvaluateFormula(expression);
        if (!double.TryParse(expression, NumberStyles.Any, null, out value))
        {
            return RecordTableEnumerator.b("", 14);
        }

        double sign = value < 0d ? -1 : 1;
        double offset = value < 0d ? 1 : 0;
        double result = sign * Math.Floor(offset + Math.Abs(value));
        return result.ToString(RecordTableEnumerator.b("", 14));
    }

    /// <summary>
    /// Least-squares intercept, with known Y first and known X second, computed as meanY -
    /// (covariance / variance) * meanX. For x {1,2,3} and y {2,4,6}, the means are 2 and 4,
    /// covariance is 4, variance is 2, the slope is 2 and the intercept is 0.
    /// </summary>
    public string ComputeIntercept(string expression)
    {
        string[] arguments = SplitArguments(expression);
        int count = arguments.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double[] knownY = ParseNumericValues(arguments[0]);
        double[] knownX = ParseNumericValues(arguments[1]);
        int length = knownX.GetLength(0);
        // Both series must be non-empty and of equal length.
        if (length <= 0 || length != knownY.GetLength(0))
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double meanX = 0d;
        double meanY = 0d;
        for (int index = 0; index < length; index++)
        {
            meanX += knownX[index];
            meanY += knownY[index];
        }

        meanX /= length;
        meanY /= length;
        double covariance = 0d;
        double variance = 0d;
        for (int index = 0; index < length; index++)
        {
            double deviation = knownX[index] - meanX;
            covariance += deviation * (knownY[index] - meanY);
            variance += deviation * deviation;
        }

        double intercept = meanY - covariance / variance * meanX;
        return intercept.ToString();
    }

    /// <summary>
    /// Repeatedly takes the segment from the position given by LastIndexOfClosingQuote through the
    /// next CloseBracket. It evaluates that segment, normalizes it with NormalizeOperand and
    /// splices it back in, stopping once that position is 0 or negative.
    /// </summary>
    internal string ResolveNestedParentheses(string expression)
    {
        int start = 0;
        int length = 0;
        try
        {
            // nestingDepth rises before any early return. The finally block lowers it on every
            // exit, including exceptions.
            nestingDepth++;
            if (IsEmptyText(expression))
            {
                return expression;
            }

            start = LastIndexOfClosingQuote(expression);
            while (start > 0)
            {
                // length is the CloseBracket offset from start, so length + 1 includes the bracket
                // in the evaluated segment.
                length = expression.Substring(start).IndexOf(CloseBracket);
                if (length == -1)
                {
                    return ErrorMessages[afll];
                }

                string inner = expression.Substring(start, length + 1);
                inner = EvaluateExpression(inner);
                this.NormalizeOperand(ref inner);
                expression = expression.Substring(0, start) + inner + expression.Substring(start + length + 1);
                start = LastIndexOfClosingQuote(expression);
            }
        }
        catch (Exception er)
        {
            if (propagateErrors && GetLastError() != null)
            {
                throw GetLastError();
            }

            return er.Message;
        }
        finally
        {
            nestingDepth--;
        }

        return expression;
    }

    #endregion
}
