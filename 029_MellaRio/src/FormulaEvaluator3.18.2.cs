/*
 * Evaluates a set of spreadsheet functions for one formula node in the context of the cell being
 * computed. Each method reads its arguments from node.pdj(), evaluates them through Evaluate, and
 * usually converts them with CellValueHelpers.FormatCellText using the workbook setting from
 * Context2.BookModel().xga(). Any argument that does not come back as the expected type, including
 * an ErrorValue2, is returned as the result instead of throwing. The numeric work is then passed
 * to helper classes. EvaluateMatrix and EvaluateVector are shared converters: the matrix and
 * paired-array methods use them and turn their null results into a null cell value.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3 {

    /// <summary>
    /// Takes a start serial, an end serial and a unit string, and returns a whole-number difference
    /// in the chosen unit. The unit is upper-cased before it is compared, so its letter case does
    /// not matter. A non-string unit, or a unit that matches none of the comparison strings, gives
    /// Num.
    /// </summary>
    private object EvaluateDateDif(FormulaNode2 node, Cell3 cell) {
        object startValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context2.BookModel().xga());
        if (!(startValue is double))
        {
            return startValue;
        }
        double startSerial = (double)startValue;
        object endValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context2.BookModel().xga());
        if (!(endValue is double))
        {
            return endValue;
        }
        double endSerial = (double)endValue;
        object unitValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
        if (unitValue == null || !(unitValue is string))
        {
            return ErrorValue2.Num;
        }
        string unit = ((string)unitValue).ToUpper();
        if (unit == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            // The serial difference is rounded up, so serials 10.2 and 12.5 give 2.3, which
            // becomes 3. If the end comes before the start, the result is negative and Num is
            // returned.
            double days = Math.Ceiling(endSerial - startSerial);
            if (days < 0d)
            {
                return ErrorValue2.Num;
            }
            return days;
        }
        if (unit == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            try
            {
                DateTime startDate = DateConverter.asia(startSerial, Context2.BookModel().xga());
                DateTime endDate = DateConverter.asia(endSerial, Context2.BookModel().xga());
                // Counts calendar months and drops one when the end day falls before the start
                // day. For example, start on day 31 of month 1 and end on day 15 of month 3 gives
                // 0*12+3-1 = 2, and 15 < 31 lowers it to 1.
                int adjustment = endDate.Day < startDate.Day ? -1 : 0;
                return (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month) + (double)adjustment;
            }
            catch
            {
                // A failure to convert either serial into a DateTime is reported as Value rather
                // than propagated as an exception.
                return ErrorValue2.Value;
            }
        }
        if (unit == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            try
            {
                DateTime startDate = DateConverter.asia(startSerial, Context2.BookModel().xga());
                DateTime endDate = DateConverter.asia(endSerial, Context2.BookModel().xga());
                // The year count is lowered by one when the end month/day is still before the
                // start month/day. For example, start in month 6 on day 15 and end three years
                // later in month 6 on day 10 gives 3, and 15 > 10 lowers it to 2.
                int adjustment = 0;
                if (startDate.Month > endDate.Month)
                {
                    adjustment = -1;
                }
                else if (startDate.Month == endDate.Month && startDate.Day > endDate.Day)
                {
                    adjustment = -1;
                }
                return (double)(endDate.Year - startDate.Year) + (double)adjustment;
            }
            catch
            {
                return ErrorValue2.Value;
            }
        }
        return ErrorValue2.Num;
    }

    /// <summary>
    /// Evaluates exactly three arguments and returns the first error found without evaluating the
    /// rest. Empty arguments become 0.
    /// </summary>
    private object CollectArguments(FormulaNode2 node, Cell3 cell) {
        object[] values = new object[3];
        for (int index = 0; index < 3; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            values[index] = Evaluate(argument, cell);
            if (values[index] == null)
            {
                values[index] = 0d;
            }
            else if (values[index] is ErrorValue2)
            {
                return values[index];
            }
        }
        // Uses the array-building path only when the cell holds a formula and all three arguments
        // evaluated to jagged arrays. Any other mix goes to the scalar path.
        if (cell.IsFormula() && values[0] is object[][] && values[1] is object[][] && values[2] is object[][])
        {
            return ResultFactory.aofg(values, Context2);
        }
        return ResultFactory.aoff(values, Context2);
    }

    private object EvaluateRate(FormulaNode2 node, Cell3 cell) {
        object firstValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context2.BookModel().xga());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;
        object secondValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context2.BookModel().xga());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        double second = (double)secondValue;
        // An optional third argument turns the flag on when it is any nonzero number. When it is
        // missing or 0, the flag stays off.
        bool flag = false;
        if (node.pdj().Count > 2)
        {
            object thirdValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context2.BookModel().xga());
            if (!(thirdValue is double))
            {
                return thirdValue;
            }
            if ((double)thirdValue != 0d)
            {
                flag = true;
            }
        }
        return DateBuilder.fmz(first, second, flag, Context2.BookModel().xga());
    }

    private object EvaluateFormatText(FormulaNode2 node, Cell3 cell) {
        // When there is no second argument, 2 decimals are used by default. A second argument is
        // truncated toward zero by the int cast, so 3.9 becomes 3.
        int decimals = 2;
        object value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context2.BookModel().xga());
        if (value is ErrorValue2)
        {
            return value;
        }
        double number = (double)value;
        if (node.pdj().Count == 2)
        {
            value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context2.BookModel().xga());
            if (value is ErrorValue2)
            {
                return value;
            }
            decimals = (int)ValueConverter2.ToDouble(value);
        }
        if (decimals > 127)
        {
            return ErrorValue2.Value;
        }
        bool negative = false;
        // The sign is removed here so that rounding and formatting work on the magnitude. The
        // negative case is rebuilt below by wrapping the text in extra strings.
        if (number < 0d)
        {
            negative = true;
            number = Math.Abs(number);
        }
        if (decimals < 0)
        {
            // A negative decimals value rounds to a multiple of 10^-decimals by adding 0.5 and
            // truncating. For example, 1234 with decimals -2 gives 1234/100 + 0.5 = 12.84, which
            // truncates to 12, and 12*100 = 1200.
            number = (int)(number / Math.Pow(10d, (double)(-decimals)) + 0.5) * Math.Pow(10d, (double)(-decimals));
            if (!negative)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + number.ToString();
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + number.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }
        string format;
        if (decimals != 0)
        {
            // The format string gets one '0' per requested decimal place after its fixed prefix,
            // so decimals 3 appends "000".
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + new string('0', decimals);
        }
        else
        {
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }
        if (!negative)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + number.ToString(format);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + number.ToString(format) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
    }

    /// <summary>
    /// Returns null when the node evaluates to null or to a non-array value. Otherwise it converts
    /// the value to rows of doubles.
    /// </summary>
    private double[][] EvaluateMatrix(FormulaNode2 node, Cell3 cell) {
        object value = Evaluate(node, cell);
        if (value == null)
        {
            return null;
        }
        if (!(value is Array))
        {
            return null;
        }
        return CellValueHelpers.ToJaggedDoubleArray(value, Context2.BookModel().xga());
    }

    private double[] EvaluateVector(FormulaNode2 node, Cell3 cell) {
        object value = Evaluate(node, cell);
        if (value == null)
        {
            return null;
        }
        // Passes true to the numeric conversion. Any result other than a double[] is treated as
        // unusable and reported as null.
        value = CellValueHelpers.ToNumericArray(value, cell, Context2.BookModel().xga(), true);
        if (!(value is double[]))
        {
            return null;
        }
        return (double[])value;
    }

    private object EvaluateMatrixResult(FormulaNode2 node, Cell3 cell) {
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        double[][] matrix = EvaluateMatrix(argument, cell);
        if (matrix == null)
        {
            // A null matrix makes the whole function result null instead of an error value.
            return null;
        }
        return CellValueHelpers.CopyJaggedToObjects(MatrixStatistics.BuildSimilarityMatrix(matrix));
    }

    private object EvaluateMedian(FormulaNode2 node, Cell3 cell) {
        // Gathers every argument's values into one list. Empty arguments are skipped, and the
        // first error returned by the collector ends evaluation.
        ArrayList values = new ArrayList();
        for (int index = 0; index < node.pdj().Count; index++)
        {
            FormulaNode2 argument = (FormulaNode2)node.pdj()[index];
            object result = Evaluate(argument, cell);
            if (result == null)
            {
                continue;
            }
            result = CellValueHelpers.CollectArrayValues(values, result, cell, Context2.BookModel().xga());
            if (result is ErrorValue2)
            {
                return result;
            }
        }
        // The values are copied into a double array before the function name is checked, so the
        // first two branches receive plain doubles.
        double[] numbers = new double[values.Count];
        for (int index = 0; index < numbers.Length; index++)
        {
            numbers[index] = (double)values[index];
        }
        // One method serves three functions, chosen by the node's name. A null name or an
        // unrecognized name gives Name.
        string functionName = node.pdg();
        if (functionName == null)
        {
            return ErrorValue2.Name;
        }
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
        {
            return SpecialFunctions2.ArrayGreatestCommonDivisor(numbers);
        }
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
        {
            return SpecialFunctions2.ProductOverGcd(numbers);
        }
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
        {
            // Returns the middle value of the sorted list, or the mean of the two middle values.
            // For example, 4,1,3,2 sorts to 1,2,3,4, so count 4 averages indices 1 and 2 to give
            // 2.5. An empty list gives Num.
            int count = values.Count;
            if (count == 0)
            {
                return ErrorValue2.Num;
            }
            values.Sort();
            if (count % 2 != 0)
            {
                return values[count / 2];
            }
            double lower = (double)values[count / 2 - 1];
            double upper = (double)values[count / 2];
            return (lower + upper) / 2d;
        }
        return ErrorValue2.Name;
    }

    private object EvaluateLookup(FormulaNode2 node, Cell3 cell) {
        FormulaNode2 firstArgument = (FormulaNode2)node.pdj()[0];
        object first = Evaluate(firstArgument, cell);
        // Both arguments must be present, because a null first or second argument gives Value.
        if (first == null)
        {
            return ErrorValue2.Value;
        }
        FormulaNode2 secondArgument = (FormulaNode2)node.pdj()[1];
        object second = Evaluate(secondArgument, cell);
        if (second == null)
        {
            return ErrorValue2.Value;
        }
        // When the first argument is a single value, the first conversion error is returned. If
        // there is no error, an array second argument gives NA and a scalar pair gives Div0, so
        // two scalars never produce a statistic.
        if (!(first is Array))
        {
            first = CellValueHelpers.FormatCellText(first, Context2.BookModel().xga());
            if (first is ErrorValue2)
            {
                return first;
            }
            if (second is Array)
            {
                return ErrorValue2.NA;
            }
            second = CellValueHelpers.FormatCellText(second, Context2.BookModel().xga());
            if (second is ErrorValue2)
            {
                return second;
            }
            return ErrorValue2.Div0;
        }
        if (!(second is Array))
        {
            return ErrorValue2.NA;
        }
        Array firstArray = (Array)first;
        Array secondArray = (Array)second;
        // The two arrays must have the same shape, or the result is NA. The paired collector then
        // returns the first error it meets, or null when the values were collected successfully.
        if (!JaggedArrayZalnenor.HaveSameShape(firstArray, secondArray))
        {
            return ErrorValue2.NA;
        }
        ArrayList firstValues = new ArrayList();
        ArrayList secondValues = new ArrayList();
        object error = JaggedArrayZalnenor.CollectPairedValues(Context2, firstArray, secondArray, firstValues, secondValues);
        if (error != null)
        {
            return error;
        }
        // At least two paired values are required before the correlation helper is called. With
        // fewer, the result is Div0.
        if (firstValues.Count < 2)
        {
            return ErrorValue2.Div0;
        }
        return MatrixStatistics.ArrayListCorrelation(firstValues, secondValues);
    }

    private object EvaluateSumProduct(FormulaNode2 node, Cell3 cell) {
        FormulaNode2 firstArgument = (FormulaNode2)node.pdj()[0];
        double[] first = EvaluateVector(firstArgument, cell);
        if (first == null)
        {
            return null;
        }
        FormulaNode2 secondArgument = (FormulaNode2)node.pdj()[1];
        double[] second = EvaluateVector(secondArgument, cell);
        if (second == null)
        {
            return null;
        }
        // Both arguments must reduce to numeric vectors of equal length. A mismatch gives NA,
        // while a null from either conversion makes the result null.
        if (first.Length != second.Length)
        {
            return ErrorValue2.NA;
        }
        return MatrixStatistics.PairedStatistic(first, second);
    }

    /// <summary>
    /// Evaluates both operands without coercion and leaves the comparison rules to
    /// ValueComparer2.pdq, which also receives the book model.
    /// </summary>
    private object EvaluateComparison2(FormulaNode2 node, Cell3 cell) {
        object first = Evaluate((FormulaNode2)node.pdj()[0], cell);
        object second = Evaluate((FormulaNode2)node.pdj()[1], cell);
        return ValueComparer2.pdq(first, second, Context2.BookModel());
    }

    /// <summary>
    /// Needs four numeric arguments and accepts up to two optional ones. The first non-numeric
    /// argument is returned in place of a result.
    /// </summary>
    private object EvaluateDepreciation(FormulaNode2 node, Cell3 cell) {
        int argumentCount = node.pdj().Count;
        object value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context2.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        double first = (double)value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context2.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        double second = (double)value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context2.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        double third = (double)value;
        // The second value must lie between 1 and the third value inclusive, or the result is Num.
        // For example, second 0.5 or second 11 with third 10 fails. This check runs before the
        // fourth argument is evaluated, so an error in the fourth argument is not reported when
        // the range check fails.
        if (second < 1d || second > third)
        {
            return ErrorValue2.Num;
        }
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context2.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        double fourth = (double)value;
        // The fifth value defaults to 0 when it is omitted.
        double fifth = 0d;
        double switchFlag = 0d;
        if (argumentCount > 4)
        {
            value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[4], cell), Context2.BookModel().xga());
            if (!(value is double))
            {
                return value;
            }
            fifth = (double)value;
            if (argumentCount > 5)
            {
                value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[5], cell), Context2.BookModel().xga());
                if (!(value is double))
                {
                    return value;
                }
                switchFlag = (double)value;
                // Any nonzero sixth argument is normalized to 1, so the helper only ever receives
                // 0 or 1 for this flag.
                if (switchFlag != 0d)
                {
                    switchFlag = 1d;
                }
            }
        }
        return FinancialFunctions.iic(first, second, third, fourth, fifth, switchFlag);
    }

}
