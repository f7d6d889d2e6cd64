/*
 * Implements spreadsheet formula functions: each method takes a parsed function node and the cell
 * being evaluated, resolves its child argument nodes through ResolveValue, checks and coerces the
 * values, and returns a number, string, matrix or ErrorValue2. An ErrorValue2 found in an argument
 * is usually returned unchanged, so errors pass through nested formulas. Date work converts
 * between text, DateTime and serial numbers through FormatDetector, using the document's xip()
 * setting each time. EvaluateMatrix and EvaluateVector are shared helpers that turn a resolved
 * argument into numeric arrays for the correlation and fit functions further down.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator7 {
    /// <summary>
    /// Returns the whole-day serial number of a date given as text. A null argument gives 0.0. A
    /// non-string argument, text DateTime.Parse rejects, or a serial that is not positive all give
    /// the Value error.
    /// </summary>
    private object EvaluateDateSerial(DocumentNode node, Cell cell) {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = ResolveValue(argument, cell);
        if (value != null)
        {
            if (value is ErrorValue2)
                return value;
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.String)
            {
                string text = (string)value;
                try
                {
                    DateTime date = DateTime.Parse(text);
                    // Math.Floor drops the time of day, so a serial of 45000.75 becomes 45000.
                    double serial = Math.Floor(FormatDetector.ToSerialDate(date, Context.Document().xip()));
                    if (serial > 0)
                        return serial;
                    return ErrorValue2.Value;
                }
                catch
                {
                    return ErrorValue2.Value;
                }
            }
            return ErrorValue2.Value;
        }
        return 0.0;
    }
    /// <summary>
    /// Mirrors EvaluateDateSerial but keeps only the time-of-day fraction of the parsed date, with
    /// the same null and error rules.
    /// </summary>
    private object EvaluateDateFraction(DocumentNode node, Cell cell) {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = ResolveValue(argument, cell);
        if (value != null)
        {
            if (value is ErrorValue2)
                return value;
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.String)
            {
                string text = (string)value;
                try
                {
                    DateTime date = DateTime.Parse(text);
                    double serial = FormatDetector.ToSerialDate(date, Context.Document().xip());
                    // The int cast truncates the whole days, so 45000.75 - 45000 gives 0.75; the
                    // serial is known to be positive here.
                    if (serial > 0)
                        return serial - (int)serial;
                    return ErrorValue2.Value;
                }
                catch
                {
                    return ErrorValue2.Value;
                }
            }
            return ErrorValue2.Value;
        }
        return 0.0;
    }
    /// <summary>
    /// Measures the span between two serial dates in the unit named by the third argument. A start
    /// or end that ParseNumericText cannot turn into a double is returned as is, and that may be an
    /// error.
    /// </summary>
    private object EvaluateDateDifference(DocumentNode node, Cell cell) {
        object startValue = FormulaHelper.ParseNumericText(ResolveValue(((DocumentNode)node.Children()[0]), cell), this.Context.Document().xip());
        if (!(startValue is double))
            return startValue;
        double start = (double)startValue, end;
        object endValue = FormulaHelper.ParseNumericText(ResolveValue(((DocumentNode)node.Children()[1]), cell), this.Context.Document().xip());
        if (!(endValue is double))
            return endValue;
        end = (double)endValue;
        object unitValue = ResolveValue(((DocumentNode)node.Children()[2]), cell);
        if (unitValue == null)
            return ErrorValue2.Number;
        if (!(unitValue is string))
            return ErrorValue2.Number;
        // Upper-casing makes the unit case-insensitive. Any unit other than D, M or Y falls
        // through to the Number error at the end.
        string unit = ((string)unitValue).ToUpper();
        if (unit == "D")
        {
            // Ceiling counts a partial day as a whole one: start 10.5 and end 12.2 give
            // ceiling(1.7) = 2. An end before the start gives the Number error.
            double days = Math.Ceiling(end - start);
            if (days < 0)
                return ErrorValue2.Number;
            return days;
        }
        else if (unit == "M")
        {
            // A serial that FormatDetector cannot convert to a DateTime ends in the Value error.
            try
            {
                DateTime startDate = FormatDetector.ToDateTimeValue(start, Context.Document().xip());
                DateTime endDate = FormatDetector.ToDateTimeValue(end, Context.Document().xip());
                int adjustment;
                // A month counts only once the end's day of the month reaches the start's day. Jan
                // 31 to Feb 28 gives 1 + (-1) = 0 months.
                if (endDate.Day < startDate.Day)
                    adjustment = -1;
                else
                    adjustment = 0;
                return (double)(((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month) + adjustment);
            }
            catch
            {
                return ErrorValue2.Value;
            }
        }
        else if (unit == "Y")
        {
            try
            {
                DateTime startDate = FormatDetector.ToDateTimeValue(start, Context.Document().xip());
                DateTime endDate = FormatDetector.ToDateTimeValue(end, Context.Document().xip());
                int adjustment;
                // A year counts only once the end reaches the start's month and day. 2020-06-15 to
                // 2023-06-14 gives 3 - 1 = 2, while 2023-06-15 would give 3.
                if (startDate.Month > endDate.Month)
                    adjustment = -1;
                else if (startDate.Month == endDate.Month)
                {
                    if (startDate.Day > endDate.Day)
                        adjustment = -1;
                    else
                        adjustment = 0;
                }
                else
                    adjustment = 0;
                return (double)((endDate.Year - startDate.Year) + adjustment);
            }
            catch
            {
                return ErrorValue2.Value;
            }
        }
        return ErrorValue2.Number;
    }
    /// <summary>
    /// Reads exactly three arguments, so the node needs at least three children. Null arguments
    /// become 0.0 and the first error argument is returned at once.
    /// </summary>
    private object EvaluateArrayArguments(DocumentNode node, Cell cell) {
        object[] arguments = new object[3];
        int index = 0;
        for (; index < 3; index++)
        {
            DocumentNode argument = (DocumentNode)node.Children()[index];
            arguments[index] = ResolveValue(argument, cell);
            if (arguments[index] != null)
            {
                if (arguments[index] is ErrorValue2)
                    return arguments[index];
            }
            else
                arguments[index] = 0.0;
        }
        // The table form is chosen only for an array-formula cell whose three arguments are all
        // jagged arrays. Every other case builds a single date.
        if (cell.IsArray())
        {
            if (arguments[0] is object[][] && arguments[1] is object[][] && arguments[2] is object[][])
                return SpreadsheetDateFunctions.BuildDateTable(arguments, Context);
        }
        return SpreadsheetDateFunctions.BuildDate(arguments, Context);
    }
    /// <summary>
    /// Passes a start and end serial to YearFraction30360. An optional third argument sets the
    /// european flag when it is nonzero; when that argument is missing the flag stays false.
    /// </summary>
    private object EvaluateFinancialArguments(DocumentNode node, Cell cell) {
        object startValue = FormulaHelper.ParseNumericText(ResolveValue(((DocumentNode)node.Children()[0]), cell), this.Context.Document().xip());
        if (!(startValue is double))
            return startValue;
        double start = (double)startValue, end;
        object endValue = FormulaHelper.ParseNumericText(ResolveValue(((DocumentNode)node.Children()[1]), cell), this.Context.Document().xip());
        if (!(endValue is double))
            return endValue;
        end = (double)endValue;
        object methodValue = null;
        bool european = false;
        if (node.Children().Count > 2)
        {
            methodValue = FormulaHelper.ParseNumericText(ResolveValue(((DocumentNode)node.Children()[2]), cell), this.Context.Document().xip());
            if (!(methodValue is double))
                return methodValue;
            if ((double)methodValue != 0)
                european = true;
            else
                european = false;
        }
        return DateArithmetic.YearFraction30360(start, end, european, this.Context.Document().xip());
    }
    /// <summary>
    /// Formats a number as text with a count of decimals, 2 by default. A count above 127 gives the
    /// Value error.
    /// </summary>
    private object EvaluateTextFormat2(DocumentNode node, Cell cell) {
        int decimals = 2;
        object argument = FormulaHelper.ParseNumericText(ResolveValue(((DocumentNode)node.Children()[0]), cell), this.Context.Document().xip());
        if (argument is ErrorValue2)
            return argument;
        double number = (double)argument;
        if (node.Children().Count == 2)
        {
            argument = FormulaHelper.ParseNumericText(ResolveValue(((DocumentNode)node.Children()[1]), cell), this.Context.Document().xip());
            if (argument is ErrorValue2)
                return argument;
            // The decimals argument is truncated, so 2.9 becomes 2.
            decimals = (int)ValueConverter.ToDouble(argument);
        }
        if (decimals > 127)
            return ErrorValue2.Value;
        bool negative = false;
        // The sign is removed here. Negative numbers get a trailing space in place of a minus
        // sign.
        if (number < 0)
        {
            negative = true;
            number = Math.Abs(number);
        }
        if (decimals < 0)
        {
            // A negative count rounds half up to a power of ten: 1234.5 with -2 gives (int)(12.345
            // + 0.5) = 12, times 100 = 1200.
            number = (int)(number / Math.Pow(10.0, -decimals) + 0.5) * Math.Pow(10.0, -decimals);
            if (negative)
                return " " + Convert.ToString(number) + " ";
            return " " + Convert.ToString(number);
        }
        string format;
        // The format string is a space followed by one '0' per decimal, or only the space when the
        // count is zero.
        if (decimals != 0)
            format = " " + new string('0', decimals);
        else
            format = " ";
        if (negative)
            return " " + number.ToString(format) + " ";
        return " " + number.ToString(format);
    }
    /// <summary>
    /// Returns null unless the resolved value is an Array, which is then converted to rows of
    /// doubles.
    /// </summary>
    private double[][] EvaluateMatrix(DocumentNode node, Cell cell) {
        object value = this.ResolveValue(node, cell);
        if (value != null)
        {
            if (value is System.Array)
            {
                double[][] matrix = FormulaHelper.ToDoubleMatrix(value, this.Context.Document().xip());

                return matrix;
            }
            else
                return null;
        }
        return null;
    }
    /// <summary>
    /// Flattens the resolved value through ApplyElementwise and returns null when the result is not
    /// a double array.
    /// </summary>
    private double[] EvaluateVector(DocumentNode node, Cell cell) {
        object value = this.ResolveValue(node, cell);
        if (value != null)
        {
            value = FormulaHelper.ApplyElementwise(value, cell, this.Context.Document().xip(), true);
            if (!(value is double[]))
                return null;
            return (double[])value;
        }
        return null;
    }
    /// <summary>
    /// Builds a correlation matrix from the argument's numbers and returns it as an object matrix.
    /// It returns null when the argument is not an array.
    /// </summary>
    private object EvaluateMatrixResult(DocumentNode node, Cell cell) {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        double[][] matrix = this.EvaluateMatrix(argument, cell);
        if (matrix != null)
            return FormulaHelper.ToObjectMatrix(RegressionMath.BuildCorrelationMatrix(matrix));
        return null;
    }
    /// <summary>
    /// Gathers the numbers from all arguments into one list through CollectValues and stops at the
    /// first error. The node's name then picks the computation, and an unknown or null name gives
    /// the Name error.
    /// </summary>
    private object EvaluateMedian(DocumentNode node, Cell cell) {
        ArrayList values = new ArrayList();
        int index = 0;
        for (; index < node.Children().Count; index++)
        {
            DocumentNode argument = (DocumentNode)node.Children()[index];
            object value = this.ResolveValue(argument, cell);
            if (value != null)
            {
                value = FormulaHelper.CollectValues(values, value, cell, this.Context.Document().xip());
                if (value is ErrorValue2)
                    return value;
            }
        }
        double[] numbers = new double[values.Count];
        int position = 0;
        for (; position < numbers.Length; position++)
            numbers[position] = (double)values[position];
        string name;
        if ((name = node.Name()) != null)
        {
            if (name == "AVERAGE")
                return MathFunctions2.ArrayGcd(numbers);
            else if (name == "COUNT")
                return MathFunctions2.ScaledProduct(numbers);
            else if (name == "MEDIAN")
            {
                // An empty list gives the Number error. The median of {3,1,2} sorts to {1,2,3} and
                // returns 2; for {1,2,3,4} it returns (2 + 3) / 2 = 2.5.
                int count = values.Count;
                if (count == 0)
                    return ErrorValue2.Number;
                values.Sort();
                if (count % 2 != 0)
                    return values[count / 2];
                else
                {
                    double lower = (double)values[count / 2 - 1];
                    double upper = (double)values[count / 2];
                    return (lower + upper) / 2;
                }
            }
        }
        return ErrorValue2.Name;
    }
    /// <summary>
    /// Pairs two arguments for RegressionMath.ComputeCorrelationSums. A null argument gives the
    /// Value error. Two scalars are parsed and their errors returned; if both parse, the result is
    /// the DivisionByZero error, since a single pair is too few.
    /// </summary>
    private object EvaluateCovariance(DocumentNode node, Cell cell) {
        DocumentNode firstArgument = (DocumentNode)node.Children()[0];
        object first = ResolveValue(firstArgument, cell);
        if (first != null)
        {
            DocumentNode secondArgument = (DocumentNode)node.Children()[1];
            object second = ResolveValue(secondArgument, cell);
            if (second != null)
            {
                if (!(first is Array))
                {
                    first = FormulaHelper.ParseNumericText(first, Context.Document().xip());
                    if (first is ErrorValue2)
                        return first;
                    // A scalar paired with an array, or an array paired with a scalar, gives
                    // NotAvailable.
                    if (second is Array)
                        return ErrorValue2.NotAvailable;
                    second = FormulaHelper.ParseNumericText(second, Context.Document().xip());
                    if (second is ErrorValue2)
                        return second;
                    return ErrorValue2.DivisionByZero;
                }
                if (!(second is Array))
                    return ErrorValue2.NotAvailable;
                Array firstArray = (Array)first;
                Array secondArray = (Array)second;
                // Arrays of different shape give NotAvailable. CollectPairs then fills the two
                // lists with matched values and may return an error.
                if (!JaggedArrayMath.SameShape(firstArray, secondArray))
                    return ErrorValue2.NotAvailable;
                ArrayList firstValues = new ArrayList();
                ArrayList secondValues = new ArrayList();
                object error = JaggedArrayMath.CollectPairs(Context, firstArray, secondArray, firstValues, secondValues);
                if (error != null)
                    return error;
                // At least two pairs are needed; fewer gives DivisionByZero.
                if (firstValues.Count < 2)
                    return ErrorValue2.DivisionByZero;
                return RegressionMath.ComputeCorrelationSums(firstValues, secondValues);
            }
        }
        return ErrorValue2.Value;
    }
    /// <summary>
    /// Fits the two vector arguments with ComputeLinearFit. It returns null when either argument is
    /// not a vector, and NotAvailable when their lengths differ.
    /// </summary>
    private object EvaluateDotProduct(DocumentNode node, Cell cell) {
        DocumentNode firstArgument = (DocumentNode)node.Children()[0];
        double[] first = EvaluateVector(firstArgument, cell);
        if (first != null)
        {
            DocumentNode secondArgument = (DocumentNode)node.Children()[1];
            double[] second = EvaluateVector(secondArgument, cell);
            if (second != null)
            {
                if (first.Length != second.Length)
                    return ErrorValue2.NotAvailable;
                return RegressionMath.ComputeLinearFit(first, second);
            }
            return null;
        }
        return null;
    }
    /// <summary>
    /// Resolves both operands and hands them, with the document, to CoerceOperand, returning its
    /// result unchanged.
    /// </summary>
    private object EvaluateEquality(DocumentNode node, Cell cell) {
        object first = ResolveValue(((DocumentNode)node.Children()[0]), cell);
        object second = ResolveValue(((DocumentNode)node.Children()[1]), cell);
        return MathFunctions.CoerceOperand(first, second, this.Context.Document());
    }
}
