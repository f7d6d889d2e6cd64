/*
 * Evaluates spreadsheet functions for a formula evaluator: inverse sine, hyperbolic sine and
 * cosine, k-th smallest or largest, text substitution, a group of statistics selected by function
 * name, and several numeric and engineering functions handed to library helpers. Each method takes
 * the function-call node and the cell being computed, evaluates the argument nodes in order
 * through Evaluate, and coerces each result with CellValueHelpers using the workbook setting from
 * Context2.BookModel().xga(). An ErrorValue2 produced by an argument is returned unchanged as the
 * function's result, and later arguments are then not evaluated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Takes exactly one argument; any other count throws a RecordException whose message includes
    /// the cell's address. The argument is coerced to a value, and only a double is passed on to
    /// Math.Asin.
    /// </summary>
    private object EvaluateArcSine(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 14) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 14) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        // Whatever the coercion produced when it is not a double, such as an error value, becomes
        // the result unchanged.
        if (!(value is double))
        {
            return value;
        }
        double number = (double)value;
        // Math.Asin returns NaN outside [-1, 1], so those inputs give Num instead. For example,
        // 1.5 gives Num, while 0.5 gives about 0.5236 radians.
        if (number > 1d || number < -1d)
        {
            return ErrorValue2.Num;
        }
        return Math.Asin((double)value);
    }

    /// <summary>
    /// Same argument-count check and coercion as the inverse sine, but with no range check: any
    /// double goes straight to Math.Sinh.
    /// </summary>
    private object EvaluateSinh(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 8) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 8) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        return Math.Sinh((double)value);
    }

    /// <summary>
    /// Mirrors the hyperbolic sine method and passes any double to Math.Cosh.
    /// </summary>
    private object EvaluateCosh(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj().Count != 1)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 15) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 15) + cell.Address());
        }
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = CellValueHelpers.FormatCellText(Evaluate(argument, cell), Context2.BookModel().xga());
        if (!(value is double))
        {
            return value;
        }
        return Math.Cosh((double)value);
    }

    /// <summary>
    /// Returns the k-th smallest number when smallest is true and the k-th largest otherwise, from
    /// an array argument and a position argument. The array is checked for an error before the
    /// position is evaluated.
    /// </summary>
    private object EvaluateAggregate(FormulaNode2 node, Cell3 cell, bool smallest)
    {
        if (node.pdj() == null || node.pdj().Count != 2)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 14) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 14) + cell.Address());
        }
        FormulaNode2 arrayNode = (FormulaNode2)node.pdj()[0];
        object array = Evaluate(arrayNode, cell);
        if (array != null && array is ErrorValue2)
        {
            return array;
        }
        FormulaNode2 positionNode = (FormulaNode2)node.pdj()[1];
        object position = Evaluate(positionNode, cell);
        if (position != null && position is ErrorValue2)
        {
            return position;
        }

        // A single number instead of an array behaves as a one-element list, so the only valid
        // position is 1, and the number itself is returned.
        if (!(array is object[][]))
        {
            if (!(array is double) || !(position is double))
            {
                return ErrorValue2.Num;
            }
            // Position rounding depends on the direction. The smallest case truncates and the
            // largest case rounds up, so 2.5 becomes k = 2 for smallest and k = 3 for largest.
            int singlePosition = smallest
                ? (int)ValueConverter2.ToDouble(position)
                : (int)Math.Ceiling(ValueConverter2.ToDouble(position));
            if (singlePosition != 1)
            {
                return ErrorValue2.Num;
            }
            return array;
        }

        object[][] rows = (object[][])array;
        // In the array case a non-numeric position gives Value, while in the scalar case above it
        // gives Num.
        if (!(position is double))
        {
            return ErrorValue2.Value;
        }
        int k = smallest
            ? (int)ValueConverter2.ToDouble(position)
            : (int)Math.Ceiling(ValueConverter2.ToDouble(position));
        if (k <= 0)
        {
            return ErrorValue2.Num;
        }

        // The column count comes from the first row and is used for every row. Null rows are
        // skipped, and only double cells are collected, so text, booleans and blanks never count.
        object[] firstRow = rows[0];
        ArrayList numbers = new ArrayList();
        for (int row = 0; row < rows.Length; row++)
        {
            if (rows[row] == null)
            {
                continue;
            }
            for (int column = 0; column < firstRow.Length; column++)
            {
                object item = rows[row][column];
                if (item is double)
                {
                    numbers.Add(item);
                }
            }
        }
        // ArrayList.Sort orders the boxed doubles ascending.
        numbers.Sort();
        // Example: for values {3, 1, 2} the sorted list is 1, 2, 3. With k = 1, smallest returns 1
        // and largest returns numbers[3 - 1] = 3. A k of 4 exceeds the count and gives Num.
        if (k > numbers.Count)
        {
            return ErrorValue2.Num;
        }
        if (smallest)
        {
            return numbers[k - 1];
        }
        return numbers[numbers.Count - k];
    }

    /// <summary>
    /// Replaces occurrences of old text with new text inside a string. The first three arguments
    /// are each converted to text through ToStringFromArray before use.
    /// </summary>
    private object EvaluateSubstitute(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 argument = (FormulaNode2)node.pdj()[0];
        object value = Evaluate(argument, cell);
        value = CellValueHelpers.ToStringFromArray(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string text = value.ToString();

        argument = (FormulaNode2)node.pdj()[1];
        value = Evaluate(argument, cell);
        value = CellValueHelpers.ToStringFromArray(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string oldText = value.ToString();

        argument = (FormulaNode2)node.pdj()[2];
        value = Evaluate(argument, cell);
        value = CellValueHelpers.ToStringFromArray(value);
        if (value is ErrorValue2)
        {
            return value;
        }
        string newText = value.ToString();

        // With no fourth argument, every occurrence is replaced.
        if (node.pdj().Count == 3)
        {
            return text.Replace(oldText, newText);
        }

        argument = (FormulaNode2)node.pdj()[3];
        value = Evaluate(argument, cell);
        // A boolean instance number is rejected before numeric coercion turns it into a number.
        if (value is bool)
        {
            return ErrorValue2.Value;
        }
        value = CellValueHelpers.FormatCellText(value, Context2.BookModel().xga());
        if (value is ErrorValue2)
        {
            return value;
        }
        // The instance number is truncated toward zero, so 2.9 selects the second occurrence. Zero
        // or a negative number gives Value.
        int instance = (int)ValueConverter2.ToDouble(value);
        if (instance <= 0)
        {
            return ErrorValue2.Value;
        }

        // Each pass finds the next occurrence and moves start just past it. If there are fewer
        // occurrences than requested, the text comes back unchanged. Example: for text "a-b-c",
        // old "-", new "+" and instance 2, start ends at 4, and the result is "a-b" + "+" + "c" =
        // "a-b+c".
        int start = 0;
        for (int found = 0; found < instance; found++)
        {
            int index = text.IndexOf(oldText, start);
            if (index == -1)
            {
                return text;
            }
            start = index + oldText.Length;
        }
        return text.Substring(0, start - oldText.Length) + newText + text.Substring(start);
    }

    /// <summary>
    /// Flattens all arguments into one list of numbers and then dispatches on the node's function
    /// name. The four flags are passed untouched to CollectArrayValuesExtended, which decides what
    /// each argument contributes to values.
    /// </summary>
    private object EvaluateStatistic(FormulaNode2 node, Cell3 cell, bool option1, bool option2, bool option3, bool option4)
    {
        ArrayList values = new ArrayList();
        for (int index = 0; index < node.pdj().Count; index++)
        {
            object result = Evaluate((FormulaNode2)node.pdj()[index], cell);
            result = CellValueHelpers.CollectArrayValuesExtended(values, result, cell, option1, option2, option3, option4, Context2.BookModel().xga(), false);
            if (result != null && result is ErrorValue2)
            {
                return result;
            }
        }

        // Every collected item is unboxed with a direct double cast.
        double[] numbers = new double[values.Count];
        for (int index = 0; index < values.Count; index++)
        {
            numbers[index] = (double)values[index];
        }

        // A missing function name, or a name not in the table, yields null rather than an error
        // value.
        string functionName = node.pdg();
        if (functionName == null)
        {
            return null;
        }
        // The name-to-index table is built on first use and kept in FunctionTable.azia, so later
        // calls reuse it. Indices 0 through 12 select the switch cases below.
        if (FunctionTable.azia == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(13);
            table.Add(RecordTableEnumerator.b("", 8), 0);
            table.Add(RecordTableEnumerator.b("", 8), 1);
            table.Add(RecordTableEnumerator.b("", 8), 2);
            table.Add(RecordTableEnumerator.b("", 8), 3);
            table.Add(RecordTableEnumerator.b("", 8), 4);
            table.Add(RecordTableEnumerator.b("", 8), 5);
            table.Add(RecordTableEnumerator.b("", 8), 6);
            table.Add(RecordTableEnumerator.b("", 8), 7);
            table.Add(RecordTableEnumerator.b("", 8), 8);
            table.Add(RecordTableEnumerator.b("", 8), 9);
            table.Add(RecordTableEnumerator.b("", 8), 10);
            table.Add(RecordTableEnumerator.b("", 8), 11);
            table.Add(RecordTableEnumerator.b("", 8), 12);
            FunctionTable.azia = table;
        }

        int functionIndex;
        if (!FunctionTable.azia.TryGetValue(functionName, out functionIndex))
        {
            return null;
        }
        switch (functionIndex)
        {
            case 0:
                return DistributionFunctions.MeanAbsoluteDeviation(numbers);
            case 1:
                return DistributionFunctions.SumOfSquaredDeviations(numbers);
            case 2:
                return DistributionFunctions.HarmonicMean(numbers);
            case 3:
                return DistributionFunctions.Kurtosis(numbers);
            case 4:
                // The multinomial case truncates each value to an int first, so 2.7 counts as 2.
                int[] integers = new int[numbers.Length];
                for (int index = 0; index < integers.Length; index++)
                {
                    integers[index] = (int)numbers[index];
                }
                return (object)SpecialFunctions2.MultinomialCoefficient(integers);
            case 5:
                return DistributionFunctions.Skewness(numbers);
            case 6:
                return DistributionFunctions.SampleStandardDeviation(numbers);
            case 7:
                return DistributionFunctions.PopulationStandardDeviation(numbers);
            case 8:
                return (object)SpecialFunctions2.SumOfSquares(numbers);
            // Two names map to each variance calculation: indices 9 and 10 share sample variance,
            // and 11 and 12 share population variance.
            case 9:
            case 10:
                return DistributionFunctions.SampleVariance(numbers);
            case 11:
            case 12:
                return DistributionFunctions.PopulationVariance(numbers);
        }
        return null;
    }

    /// <summary>
    /// Requires five numeric arguments. An empty (null) argument counts as 0, and an error from
    /// evaluation or conversion is returned at once.
    /// </summary>
    private object EvaluateSeriesFunction(FormulaNode2 node, Cell3 cell)
    {
        double[] arguments = new double[5];
        for (int index = 0; index < 5; index++)
        {
            object value = Evaluate((FormulaNode2)node.pdj()[index], cell);
            if (value == null)
            {
                arguments[index] = 0d;
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            object converted = CellValueHelpers.ConvertCellValue(Context2, value, false);
            if (converted is ErrorValue2)
            {
                return converted;
            }
            arguments[index] = (double)converted;
        }

        // The sixth argument defaults to 2 and the seventh, a boolean, defaults to false. Each is
        // read only when the argument count reaches it.
        double factor = 2d;
        if (node.pdj().Count > 5)
        {
            object optional = EvaluateOptionalNumber((FormulaNode2)node.pdj()[5], cell);
            if (optional is ErrorValue2)
            {
                return optional;
            }
            factor = (double)optional;
        }

        bool flag = false;
        if (node.pdj().Count > 6)
        {
            object switchValue = Evaluate((FormulaNode2)node.pdj()[6], cell);
            switchValue = CellValueHelpers.ToBooleanValue(switchValue, Context2.BookModel().xga());
            if (switchValue is ErrorValue2)
            {
                return switchValue;
            }
            flag = (bool)switchValue;
        }

        return FinancialFunctions.iib(arguments[0], arguments[1], arguments[2], arguments[3], arguments[4], factor, flag);
    }

    /// <summary>
    /// Converts every argument to a double, with a null argument counting as 0. At least four
    /// arguments are read afterwards.
    /// </summary>
    private object EvaluateSeriesWithDefault(FormulaNode2 node, Cell3 cell)
    {
        double[] arguments = new double[node.pdj().Count];
        for (int index = 0; index < node.pdj().Count; index++)
        {
            object value = Evaluate((FormulaNode2)node.pdj()[index], cell);
            if (value == null)
            {
                arguments[index] = 0d;
                if (index == 4)
                {
                    arguments[4] = 12d;
                }
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            object converted = CellValueHelpers.ConvertCellValue(Context2, value, false);
            if (converted is ErrorValue2)
            {
                return converted;
            }
            arguments[index] = (double)converted;
        }

        double first = arguments[0];
        double second = arguments[1];
        double third = arguments[2];
        double fourth = arguments[3];
        double fifth = arguments.Length > 4 ? arguments[4] : 12d;
        return FinancialFunctions.iid(first, second, third, fourth, fifth);
    }

    /// <summary>
    /// Converts the first two arguments to numbers, with null counting as 0. The optional third
    /// argument replaces the default suffix string with its own text unless it evaluates to null.
    /// </summary>
    private object EvaluateTextFunction(FormulaNode2 node, Cell3 cell)
    {
        double[] parts = new double[2];
        for (int index = 0; index < 2; index++)
        {
            object value = Evaluate((FormulaNode2)node.pdj()[index], cell);
            if (value == null)
            {
                parts[index] = 0d;
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }
            object converted = CellValueHelpers.ConvertCellValue(Context2, value, false);
            if (converted is ErrorValue2)
            {
                return converted;
            }
            parts[index] = (double)converted;
        }

        string suffix = RecordTableEnumerator.b("", 7);
        if (node.pdj().Count > 2)
        {
            object suffixValue = Evaluate((FormulaNode2)node.pdj()[2], cell);
            if (suffixValue != null)
            {
                if (suffixValue is ErrorValue2)
                {
                    return suffixValue;
                }
                suffix = suffixValue.ToString();
            }
        }
        return EngineeringFunctions.ComplexFromPartsWithSuffix(parts[0], parts[1], suffix);
    }

    /// <summary>
    /// The first argument is converted to a number. The second and third are used as their plain
    /// ToString text without coercion, and only their error values are checked before all three go
    /// to ConvertUnits.
    /// </summary>
    private object EvaluateCombinedText(FormulaNode2 node, Cell3 cell)
    {
        object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
        value = CellValueHelpers.ConvertCellValue(Context2, value, false);
        if (value is ErrorValue2)
        {
            return value;
        }
        double number = (double)value;

        value = Evaluate((FormulaNode2)node.pdj()[1], cell);
        if (value is ErrorValue2)
        {
            return value;
        }
        string fromUnit = value.ToString();

        value = Evaluate((FormulaNode2)node.pdj()[2], cell);
        if (value is ErrorValue2)
        {
            return value;
        }
        string toUnit = value.ToString();
        return EngineeringFunctions.ConvertUnits(number, fromUnit, toUnit);
    }
}
