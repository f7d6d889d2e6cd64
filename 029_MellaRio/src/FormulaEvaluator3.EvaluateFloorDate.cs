/*
 * Implements date, number-formatting and statistical formula functions for FormulaEvaluator3. Each
 * method evaluates its argument nodes with EvaluateToken against the current cell and converts
 * them to strings or numbers, mostly through FormulaHelper.ParseNumericText given the document's
 * xip() value. It returns the first ErrorValue2 it meets as the result, then passes the clean
 * values to helpers such as FormatDetector, SpreadsheetDateFunctions, DateArithmetic and
 * RegressionMath. EvaluateNumericArray and EvaluateNumericVector turn evaluated ranges into double
 * arrays for EvaluateArrayResult and EvaluatePairwiseArrays. Failures come back as ErrorValue2
 * results rather than exceptions, and parse exceptions are caught.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Parses a date text and returns its whole serial number
    /// </summary>
    private object EvaluateFloorDate(DocumentNode node, Cell cell)
    {
        string text = null;
        double num = 0.0;
        object result = null;
        // Only the first child is read; any further arguments are ignored.
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = this.EvaluateToken(argument, cell);
        // An empty argument gives 0.0 directly, without the positive-serial check below.
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        // Only a string is accepted, so a number or date serial passed straight in gives
        // InvalidValue rather than being floored.
        if (Type.GetTypeCode(value.GetType()) == TypeCode.String)
        {
            text = (string)value;
        }
        else
        {
            return ErrorValue2.InvalidValue;
        }
        try
        {
            // DateTime.Parse follows the current culture, and any exception it throws is turned
            // into InvalidValue by the catch below.
            DateTime dateTime = DateTime.Parse(text);
            // The floor drops the time of day, so for example a serial of 45000.75 becomes 45000.
            num = Math.Floor(FormatDetector.ToSerialDate(dateTime, this.Context.Document().xip()));
            // A serial of zero or below is rejected, so only dates that map to a positive serial
            // succeed.
            if (num <= 0.0)
            {
                return ErrorValue2.InvalidValue;
            }
            result = num;
        }
        catch
        {
            result = ErrorValue2.InvalidValue;
        }
        return result;
    }
    /// <summary>
    /// Parses a date text and returns the fractional part of its serial number
    /// </summary>
    private object EvaluateFractionalPart(DocumentNode node, Cell cell)
    {
        string text = null;
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = this.EvaluateToken(argument, cell);
        if (value == null)
        {
            // As in EvaluateFloorDate, an empty argument yields 0.0, and an error value passes
            // through unchanged.
            return 0.0;
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        if (Type.GetTypeCode(value.GetType()) == TypeCode.String)
        {
            text = (string)value;
        }
        else
        {
            return ErrorValue2.InvalidValue;
        }
        try
        {
            DateTime dateTime = DateTime.Parse(text);
            double num = FormatDetector.ToSerialDate(dateTime, this.Context.Document().xip());
            if (num <= 0.0)
            {
                return ErrorValue2.InvalidValue;
            }
            // Because the serial is known to be positive here, truncating with the int cast equals
            // flooring, so 45000.75 gives 0.75.
            return num - (int)num;
        }
        catch
        {
            return ErrorValue2.InvalidValue;
        }
    }
    /// <summary>
    /// Calculates the difference between two dates in the requested unit
    /// </summary>
    private object EvaluateDateDif(DocumentNode node, Cell cell)
    {
        double num = 0.0;
        double num2 = 0.0;
        object obj = null;
        object obj2 = null;
        // Both dates go through ParseNumericText, and any non-double result, an error for
        // instance, becomes the function's result unchanged.
        object obj3 = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().xip());
        if (!(obj3 is double))
        {
            return obj3;
        }
        num = (double)obj3;
        obj3 = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[1], cell), this.Context.Document().xip());
        if (!(obj3 is double))
        {
            return obj3;
        }
        num2 = (double)obj3;
        obj2 = this.EvaluateToken((DocumentNode)node.Children()[2], cell);
        // A missing or non-string unit argument gives InvalidNumber, not InvalidValue.
        if (obj2 == null)
        {
            return ErrorValue2.InvalidNumber;
        }
        if (!(obj2 is string))
        {
            return ErrorValue2.InvalidNumber;
        }
        // Upper-casing makes the unit comparison case-insensitive.
        string text = ((string)obj2).ToUpper();
        if (text == "")
        {
            // Whole days are counted by rounding the serial difference up, so 45001.2 minus 45000
            // gives 2, and an end date before the start date gives InvalidNumber.
            double num3 = Math.Ceiling(num2 - num);
            if (num3 < 0.0)
            {
                return ErrorValue2.InvalidNumber;
            }
            return num3;
        }
        if (text == "")
        {
            try
            {
                DateTime dateTime = FormatDetector.ToDateTimeValue(num, this.Context.Document().xip());
                DateTime dateTime2 = FormatDetector.ToDateTimeValue(num2, this.Context.Document().xip());
                // Month count: the year difference times 12 plus the month difference, less one
                // when the end day is earlier than the start day; 2024-01-31 to 2024-03-15 gives 2
                // minus 1, which is 1.
                int num4 = (dateTime2.Day < dateTime.Day) ? -1 : 0;
                obj = (double)((dateTime2.Year - dateTime.Year) * 12 + dateTime2.Month - dateTime.Month) + (double)num4;
            }
            catch
            {
                obj = ErrorValue2.InvalidValue;
            }
            return obj;
        }
        if (text == "")
        {
            try
            {
                DateTime dateTime = FormatDetector.ToDateTimeValue(num, this.Context.Document().xip());
                DateTime dateTime2 = FormatDetector.ToDateTimeValue(num2, this.Context.Document().xip());
                // Year count: subtract one when the start month, or the start day within the same
                // month, falls after the end; 2020-06-15 to 2023-06-10 gives 3 minus 1, which is
                // 2.
                int num5 = 0;
                if (dateTime.Month > dateTime2.Month)
                {
                    num5 = -1;
                }
                else if (dateTime.Month == dateTime2.Month && dateTime.Day > dateTime2.Day)
                {
                    num5 = -1;
                }
                obj = (double)(dateTime2.Year - dateTime.Year) + (double)num5;
            }
            catch
            {
                obj = ErrorValue2.InvalidValue;
            }
            return obj;
        }
        // A unit that matches no branch gives InvalidNumber.
        return ErrorValue2.InvalidNumber;
    }
    /// <summary>
    /// Builds a date from three arguments, element by element for array formulas
    /// </summary>
    private object EvaluateArguments2(DocumentNode node, Cell cell)
    {
        object[] array = new object[3];
        // Exactly three children are read, and an error in any of them stops evaluation and
        // becomes the result.
        for (int i = 0; i < 3; i++)
        {
            DocumentNode exp = (DocumentNode)node.Children()[i];
            array[i] = this.EvaluateToken(exp, cell);
            if (array[i] == null)
            {
                // Empty arguments count as zero.
                array[i] = 0.0;
            }
            else if (array[i] is ErrorValue2)
            {
                return array[i];
            }
        }
        if (cell.IsArray())
        {
            // The table builder is used only when the cell holds an array formula and all three
            // arguments are jagged arrays; mixed scalar and array arguments fall through to
            // BuildDate.
            if (array[0] is object[][] && array[1] is object[][] && array[2] is object[][])
            {
                return SpreadsheetDateFunctions.BuildDateTable(array, this.Context);
            }
        }
        return SpreadsheetDateFunctions.BuildDate(array, this.Context);
    }
    /// <summary>
    /// Calculates the difference between two dates based on different day-count basis
    /// </summary>
    private object EvaluateRounding2(DocumentNode node, Cell cell)
    {
        object obj = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().xip());
        if (!(obj is double))
        {
            return obj;
        }
        double start_date = (double)obj;
        object obj2 = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[1], cell), this.Context.Document().xip());
        if (!(obj2 is double))
        {
            return obj2;
        }
        double end_date = (double)obj2;
        bool european = false;
        // The third argument is optional; when it is missing the calculation uses european set to
        // false.
        if (node.Children().Count > 2)
        {
            object method = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[2], cell), this.Context.Document().xip());
            if (!(method is double))
            {
                return method;
            }
            // Any non-zero numeric value selects the european variant, for example 1 or -2.
            if ((double)method != 0.0)
            {
                european = true;
            }
        }
        return DateArithmetic.YearFraction30360(start_date, end_date, european, this.Context.Document().xip());
    }
    /// <summary>
    /// Formats a number to fixed decimal place
    /// </summary>
    private object EvaluateRoundedText(DocumentNode node, Cell cell)
    {
        double number = 0.0;
        bool flag = false;
        string str = "";
        object obj = null;
        int num = 2;
        obj = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[0], cell), this.Context.Document().xip());
        // Only ErrorValue2 is checked, so the cast below expects ParseNumericText to return a
        // double for every other input.
        if (obj is ErrorValue2)
        {
            return obj;
        }
        number = (double)obj;
        if (node.Children().Count == 2)
        {
            obj = FormulaHelper.ParseNumericText(this.EvaluateToken((DocumentNode)node.Children()[1], cell), this.Context.Document().xip());
            if (obj is ErrorValue2)
            {
                return obj;
            }
            // The decimals argument is truncated toward zero, so 2.9 gives 2; the default when it
            // is missing is 2.
            num = (int)ValueConverter.ToDouble(obj);
        }
        // Decimals above 127 give InvalidValue; there is no lower limit.
        if (num > 127)
        {
            return ErrorValue2.InvalidValue;
        }
        // The sign is removed here and shown later as surrounding parentheses, so -5 with 2
        // decimals gives "(5.00)".
        if (number < 0.0)
        {
            flag = true;
            number = Math.Abs(number);
        }
        if (num < 0)
        {
            // Negative decimals round to a power of ten, half up on the absolute value: 1234.5
            // with -2 gives int(12.345 + 0.5) times 100, which is 1200.
            number = (int)(number / Math.Pow(10.0, -num) + 0.5) * Math.Pow(10.0, -num);
            if (flag)
            {
                return "(" + number.ToString() + ")";
            }
            return number.ToString();
        }
        if (num == 0)
        {
            str = "";
        }
        else
        {
            // The format holds one zero after the point per decimal place, so 3 decimals build
            // "0.000" and 3.14159 formats as "3.142".
            str = "0." + new string('0', num);
        }
        if (flag)
        {
            return "(" + number.ToString(str) + ")";
        }
        return number.ToString(str);
    }
    /// <summary>
    /// Transforms a reference to an array of arrays
    /// </summary>
    private double[][] EvaluateNumericArray(DocumentNode node, Cell cell)
    {
        double[][] array = null;
        object obj = this.EvaluateToken(node, cell);
        // The result is null both for an empty argument and for any non-array value, so callers
        // cannot tell these cases apart.
        if (obj == null)
        {
            return null;
        }
        if (obj is Array)
        {
            array = FormulaHelper.ToDoubleMatrix(obj, this.Context.Document().xip());
            return array;
        }
        return null;
    }
    /// <summary>
    /// Transforms a reference to an array
    /// </summary>
    private double[] EvaluateNumericVector(DocumentNode node, Cell cell)
    {
        object obj = this.EvaluateToken(node, cell);
        if (obj == null)
        {
            return null;
        }
        // The evaluated value goes through ApplyElementwise with the cell and the true flag, and
        // only a double[] result is returned; anything else, errors included, becomes null.
        obj = FormulaHelper.ApplyElementwise(obj, cell, this.Context.Document().xip(), true);
        if (obj is double[])
        {
            return (double[])obj;
        }
        return null;
    }
    /// <summary>
    /// Returns the correlation matrix of the given range
    /// </summary>
    private object EvaluateArrayResult(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        double[][] array = this.EvaluateNumericArray(argument, cell);
        // A null from EvaluateNumericArray is passed on as null, not as an error value; otherwise
        // the correlation matrix is converted back to an object matrix for the cell.
        if (array != null)
        {
            return FormulaHelper.ToObjectMatrix(RegressionMath.BuildCorrelationMatrix(array));
        }
        return null;
    }
    /// <summary>
    /// Collects the numbers of all arguments and evaluates the named aggregate over them
    /// </summary>
    private object EvaluateMedian(DocumentNode node, Cell cell)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < node.Children().Count; i++)
        {
            DocumentNode exp = (DocumentNode)node.Children()[i];
            object obj2 = this.EvaluateToken(exp, cell);
            // Empty arguments are skipped, so they add no values and do not count toward the
            // total.
            if (obj2 == null)
            {
                continue;
            }
            // CollectValues appends the argument's numbers to arrayList and returns an ErrorValue2
            // when it finds one, which ends evaluation.
            obj2 = FormulaHelper.CollectValues(arrayList, obj2, cell, this.Context.Document().xip());
            if (obj2 is ErrorValue2)
            {
                return obj2;
            }
        }
        // Copying into array3 happens before the sort below, so array3 keeps argument order; each
        // element is unboxed as double, so arrayList must hold only doubles.
        double[] array3 = new double[arrayList.Count];
        for (int j = 0; j < array3.Length; j++)
        {
            array3[j] = (double)arrayList[j];
        }
        string text = node.Name();
        if (text != null)
        {
            if (text == "MEDIAN")
            {
                // Median of the sorted values: an odd count returns the middle element, so 5
                // values give index 2, and an even count averages the two middle ones, so 4 values
                // average indices 1 and 2.
                int count = arrayList.Count;
                if (count == 0)
                {
                    return ErrorValue2.InvalidNumber;
                }
                arrayList.Sort();
                if (count % 2 != 0)
                {
                    return arrayList[count / 2];
                }
                double num2 = (double)arrayList[count / 2 - 1];
                double num3 = (double)arrayList[count / 2];
                return (num2 + num3) / 2.0;
            }
            if (text == "LARGE")
            {
                return MathFunctions2.ScaledProduct(array3);
            }
            if (text == "SMALL")
            {
                return MathFunctions2.ArrayGcd(array3);
            }
        }
        // A node with no name, or a name matching no branch, gives InvalidName.
        return ErrorValue2.InvalidName;
    }
    /// <summary>
    /// Evaluates a statistic over the value pairs of two equally shaped arrays
    /// </summary>
    private object EvaluateLookupPair(DocumentNode node, Cell cell)
    {
        DocumentNode first = (DocumentNode)node.Children()[0];
        object obj = this.EvaluateToken(first, cell);
        // Either operand being empty gives InvalidValue before any type checks.
        if (obj == null)
        {
            return ErrorValue2.InvalidValue;
        }
        DocumentNode second = (DocumentNode)node.Children()[1];
        object obj2 = this.EvaluateToken(second, cell);
        if (obj2 == null)
        {
            return ErrorValue2.InvalidValue;
        }
        // With a scalar first operand, the second must also be a scalar, or the result is
        // NotAvailable. Parse errors pass through, and two valid scalars form only one pair, so
        // the result is DivisionByZero.
        if (!(obj is Array))
        {
            obj = FormulaHelper.ParseNumericText(obj, this.Context.Document().xip());
            if (obj is ErrorValue2)
            {
                return obj;
            }
            if (obj2 is Array)
            {
                return ErrorValue2.NotAvailable;
            }
            obj2 = FormulaHelper.ParseNumericText(obj2, this.Context.Document().xip());
            if (obj2 is ErrorValue2)
            {
                return obj2;
            }
            return ErrorValue2.DivisionByZero;
        }
        // Both operands must be arrays of the same shape, or the result is NotAvailable.
        if (!(obj2 is Array) || !JaggedArrayMath.SameShape((Array)obj, (Array)obj2))
        {
            return ErrorValue2.NotAvailable;
        }
        ArrayList arrayList = new ArrayList();
        ArrayList arrayList2 = new ArrayList();
        // CollectPairs fills the two lists with matching values and returns a non-null value,
        // which becomes the result, when it cannot.
        object obj3 = JaggedArrayMath.CollectPairs(this.Context, (Array)obj, (Array)obj2, arrayList, arrayList2);
        if (obj3 != null)
        {
            return obj3;
        }
        // At least two pairs are needed, so fewer than two give DivisionByZero.
        if (arrayList.Count < 2)
        {
            return ErrorValue2.DivisionByZero;
        }
        return RegressionMath.ComputeCorrelationSums(arrayList, arrayList2);
    }
    /// <summary>
    /// Computes a linear fit of two vectors of equal length
    /// </summary>
    private object EvaluatePairwiseArrays(DocumentNode node, Cell cell)
    {
        double[] array = null;
        double[] first = this.EvaluateNumericVector((DocumentNode)node.Children()[0], cell);
        // A null vector from either argument is returned as null rather than as an error value.
        if (first == null)
        {
            return null;
        }
        array = this.EvaluateNumericVector((DocumentNode)node.Children()[1], cell);
        if (array == null)
        {
            return null;
        }
        // The vectors must have equal length after conversion, or the result is NotAvailable.
        if (first.Length != array.Length)
        {
            return ErrorValue2.NotAvailable;
        }
        return RegressionMath.ComputeLinearFit(first, array);
    }
    /// <summary>
    /// Combines the values of two operands
    /// </summary>
    private object EvaluateBinaryOperator(DocumentNode node, Cell cell)
    {
        object prob_range = this.EvaluateToken((DocumentNode)node.Children()[0], cell);
        object prob_range2 = this.EvaluateToken((DocumentNode)node.Children()[1], cell);
        // Both operands are evaluated first, in order, and then passed with the document to
        // CoerceOperand, which produces the combined result.
        return MathFunctions.CoerceOperand(prob_range, prob_range2, this.Context.Document());
    }
}
