/*
 * Evaluates function-call nodes: each method reads argument nodes from `A_0.Children()`, evaluates
 * them through `ahxo` with the context `A_1`, and returns a boxed double, an array, null or an
 * `ErrorValue3`. An `ErrorValue3` produced by an argument is usually returned as the result,
 * without evaluating later arguments. Where an argument count is out of range, `RankOfValue` and
 * `ComputeDistribution` throw `FormulaException3` with a message built from the worksheet name and
 * cell name. Date and value conversions all take a setting from `Context2.ahgo().abzi()`.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Multiplies every usable numeric argument together. Example: arguments 2, null and 3 skip the
    /// null and give 2 × 3 = 6, while arguments that are all null or skipped give 0d.
    /// </summary>
    private object ProductOfArguments(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        double product = 1d;
        // Stays true until some number has been folded in, so that an empty input returns 0d
        // rather than the starting 1.
        bool noValue = true;
        int index = 0;
        for (; index < A_0.Children().Count; index++)
        {
            SpreadsheetNode argument = (SpreadsheetNode)A_0.Children()[index];
            object value = ahxo(argument, A_1);
            if (value == null)
            {
                continue;
            }

            double number;
            // The first error met is returned at once, and later arguments are never evaluated.
            if (value is ErrorValue3)
            {
                return value;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            switch (typeCode)
            {
            case TypeCode.Double:
                number = (double)value;
                break;
            case TypeCode.Decimal:
                // Decimal values are skipped and contribute nothing.
                continue;
            case TypeCode.DateTime:
                number = DateConverter.anfe((DateTime)value, Context2.ahgo().abzi());
                break;
            case TypeCode.String:
                // A string counts only when the argument node's first payload entry equals 23; any
                // other string is ignored.
                if (argument.Payload()[0] != 23)
                {
                    continue;
                }

                // A string rejected by `NameValidator.adjy` makes the whole result error value 8.
                if (!NameValidator.adjy((string)value))
                {
                    return (ErrorValue3)8;
                }

                // A parse failure is swallowed, so an unparsable string simply contributes
                // nothing. This path multiplies directly, which matches the replace-first logic
                // below because the product starts at 1.
                try
                {
                    product *= double.Parse((string)value);
                    noValue = false;
                }
                catch
                {
                }

                continue;
            default:
                // Array values are read as an array of row arrays; within them, only double and
                // DateTime cells count, and null or other cells are skipped. Non-array values of
                // other types are ignored.
                if (value is Array)
                {
                    Array rows = (Array)value;
                    int rowIndex = 0;
                    for (; rowIndex < rows.Length; rowIndex++)
                    {
                        Array row = (Array)rows.GetValue(rowIndex);
                        int columnIndex = 0;
                        for (; columnIndex < row.Length; columnIndex++)
                        {
                            object item = row.GetValue(columnIndex);
                            if (item == null)
                            {
                                continue;
                            }

                            if (item is ErrorValue3)
                            {
                                return item;
                            }

                            double itemNumber;
                            TypeCode itemTypeCode = Type.GetTypeCode(item.GetType());
                            switch (itemTypeCode)
                            {
                            case TypeCode.Double:
                                itemNumber = (double)item;
                                break;
                            case TypeCode.DateTime:
                                itemNumber = DateConverter.anfe((DateTime)item, Context2.ahgo().abzi());
                                break;
                            default:
                                continue;
                            }

                            // A zero cell ends evaluation with the boxed int 0, leaving the
                            // remaining cells and arguments unread.
                            if (itemNumber == 0d)
                            {
                                return 0;
                            }

                            product *= itemNumber;
                            noValue = false;
                        }
                    }
                }

                continue;
            }

            // A zero argument likewise returns the boxed int 0 at once.
            if (number == 0d)
            {
                return 0;
            }

            // The first number replaces the product; later numbers multiply into it.
            if (noValue)
            {
                product = number;
                noValue = false;
            }
            else
            {
                product *= number;
            }
        }

        if (noValue)
        {
            return 0d;
        }

        return product;
    }

    private object SumSquaredDifferences(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        SpreadsheetNode firstNode = (SpreadsheetNode)A_0.Children()[0];
        double[] first = ToDoubleArray(firstNode, A_1);
        if (first == null)
        {
            return null;
        }

        SpreadsheetNode secondNode = (SpreadsheetNode)A_0.Children()[1];
        double[] second = ToDoubleArray(secondNode, A_1);
        if (second == null)
        {
            return null;
        }

        if (first.Length != second.Length)
        {
            return (ErrorValue3)2;
        }

        object result = ArrayHelper2.wuj(first, second);
        if (result is ErrorValue3)
        {
            return result;
        }

        return (double)result * (double)result;

    }

    /// <summary>
    /// Evaluates the first two children and leaves all type handling and the result to
    /// `DistributionFunctions.amyq`.
    /// </summary>
    private object BinaryComparison(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        object first = ahxo((SpreadsheetNode)A_0.Children()[0], A_1);
        object second = ahxo((SpreadsheetNode)A_0.Children()[1], A_1);
        return DistributionFunctions.amyq(first, second, Context2.ahgo());
    }

    /// <summary>
    /// Returns the 1-based rank of the first argument among the numbers in the second. Example:
    /// values {5, 3, 5, 1} with target 5 sort to 1, 3, 5, 5. With a nonzero third argument the
    /// result is 3; otherwise it is 1.
    /// </summary>
    private object RankOfValue(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        if (A_0.Children() == null)
        {
            throw new FormulaException3((ErrorCode)5, "#" + A_1.GetCell().GetWorksheet().GetName() + "#" + A_1.GetCellName());
        }

        int argumentCount = A_0.Children().Count;
        if (argumentCount != 2 && argumentCount != 3)
        {
            throw new FormulaException3((ErrorCode)5, "#" + A_1.GetCell().GetWorksheet().GetName() + "#" + A_1.GetCellName());
        }

        SpreadsheetNode valueNode = (SpreadsheetNode)A_0.Children()[0];
        object value = ahxo(valueNode, A_1);
        SpreadsheetNode rangeNode = (SpreadsheetNode)A_0.Children()[1];
        object range = ahxo(rangeNode, A_1);

        object[][] rows;
        // The range is type-checked before the value, so a bad range reports error value 5 even if
        // the value is also invalid.
        if (!(range is object[][]))
        {
            return (ErrorValue3)5;
        }
        else
        {
            rows = (object[][])range;
        }

        if (!(value is double))
        {
            return (ErrorValue3)8;
        }

        object[] firstRow = rows[0];
        ArrayList numbers = new ArrayList();
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            // Each row is scanned up to the length of the first row.
            for (int columnIndex = 0; columnIndex < firstRow.Length; columnIndex++)
            {
                object item = rows[rowIndex][columnIndex];
                // Only double cells are ranked; text, nulls and other cells are ignored.
                if (item is double)
                {
                    numbers.Add(item);
                }
            }
        }

        numbers.Sort();
        double target = (double)value;
        int position = 0;
        // Finds the first occurrence exactly equal to the target in ascending order; no match
        // gives error value 2.
        while (position < numbers.Count && (double)numbers[position] != target)
        {
            position++;
        }

        if (position >= numbers.Count)
        {
            return (ErrorValue3)2;
        }

        if (argumentCount == 3)
        {
            SpreadsheetNode orderNode = (SpreadsheetNode)A_0.Children()[2];
            object order = ahxo(orderNode, A_1);
            if (!(order is double))
            {
                return (ErrorValue3)8;
            }

            // The order argument is converted by `NumberConverter.aown` and cast to int. Any
            // nonzero result gives the ascending rank, where ties share the lowest position.
            int ascending = (int)NumberConverter.aown(order);
            if (ascending != 0)
            {
                return (double)(position + 1);
            }
        }

        // Skips every copy of the target. The count minus the index of the first larger value,
        // plus 1, gives the descending rank, where ties share the best rank. Example: 4 − 4 + 1 =
        // 1.
        position++;
        while (position < numbers.Count && (double)numbers[position] == target)
        {
            position++;
        }

        return (double)(numbers.Count - position + 1);
    }

    /// <summary>
    /// Takes 3 to 6 arguments, each converted by `ValueConverter.lhl`; any non-double result is
    /// returned unchanged. Missing fourth and fifth arguments default to 0, and a missing sixth
    /// defaults to 0.1. All are then passed to `DayCountCalculator.atrx`.
    /// </summary>
    private object ComputeDistribution(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        if (A_0.Children() == null)
        {
            throw new FormulaException3((ErrorCode)5, "#" + A_1.GetCell().GetWorksheet().GetName() + "#" + A_1.GetCellName());
        }

        int argumentCount = A_0.Children().Count;
        if (argumentCount < 3 || argumentCount > 6)
        {
            throw new FormulaException3((ErrorCode)5, "#" + A_1.GetCell().GetWorksheet().GetName() + "#" + A_1.GetCellName());
        }

        double periods = 0d;
        object periodsValue = ValueConverter.lhl(ahxo((SpreadsheetNode)A_0.Children()[0], A_1), Context2.ahgo().abzi());
        if (periodsValue is double)
        {
            periods = (double)periodsValue;
        }
        else
        {
            return periodsValue;
        }

        double payment = 0d, futureValue = 0d;
        bool futureValueRead = false;
        object paymentValue = ValueConverter.lhl(ahxo((SpreadsheetNode)A_0.Children()[1], A_1), Context2.ahgo().abzi());
        if (paymentValue is double)
        {
            payment = (double)paymentValue;
        }
        else
        {
            return paymentValue;
        }

        // When the second argument is nonnegative, the fourth argument is evaluated before the
        // third, so an error in it wins over one in the third. The `futureValueRead` flag stops it
        // being evaluated again below.
        if (payment >= 0d && argumentCount > 3)
        {
            object earlyFutureValue = ValueConverter.lhl(ahxo((SpreadsheetNode)A_0.Children()[3], A_1), Context2.ahgo().abzi());
            if (earlyFutureValue is double)
            {
                futureValue = (double)earlyFutureValue;
            }
            else
            {
                return earlyFutureValue;
            }

            futureValueRead = true;
        }

        double presentValue = 0d;
        object presentValueObject = ValueConverter.lhl(ahxo((SpreadsheetNode)A_0.Children()[2], A_1), Context2.ahgo().abzi());
        if (presentValueObject is double)
        {
            presentValue = (double)presentValueObject;
        }
        else
        {
            return presentValueObject;
        }

        if (argumentCount > 3 && !futureValueRead)
        {
            object futureValueObject = ValueConverter.lhl(ahxo((SpreadsheetNode)A_0.Children()[3], A_1), Context2.ahgo().abzi());
            if (futureValueObject is double)
            {
                futureValue = (double)futureValueObject;
            }
            else
            {
                return futureValueObject;
            }
        }

        double paymentType = 0d;
        if (argumentCount > 4)
        {
            object paymentTypeValue = ValueConverter.lhl(ahxo((SpreadsheetNode)A_0.Children()[4], A_1), Context2.ahgo().abzi());
            if (paymentTypeValue is double)
            {
                paymentType = (double)paymentTypeValue;
            }
            else
            {
                return paymentTypeValue;
            }

            // Any nonzero type is normalised to 1; for example, 2 becomes 1.
            if (paymentType != 0d)
            {
                paymentType = 1d;
            }
        }

        double guess = 0.1;
        if (argumentCount > 5)
        {
            object guessValue = ValueConverter.lhl(ahxo((SpreadsheetNode)A_0.Children()[5], A_1), Context2.ahgo().abzi());
            if (guessValue is double)
            {
                guess = (double)guessValue;
            }
            else
            {
                return guessValue;
            }

            // A guess of zero falls back to the 0.1 default.
            if (guess == 0d)
            {
                guess = 0.1;
            }
        }

        // These range checks run only after every argument has been read, so an argument error
        // takes precedence over them.
        if (periods == 0d)
        {
            return (ErrorValue3)5;
        }

        if (guess <= -1d)
        {
            return (ErrorValue3)8;
        }

        return DayCountCalculator.atrx(periods, payment, presentValue, futureValue, paymentType, guess);
    }

    private object ExpandArrayTable(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        SpreadsheetNode secondNode = (SpreadsheetNode)A_0.Children()[1];
        object secondValue = ahxo(secondNode, A_1);
        // A null or non-array second argument makes the result null.
        if (secondValue == null)
        {
            return null;
        }

        double[][] table;
        if (secondValue is Array)
        {
            table = ValueConverter.lho(secondValue, Context2.ahgo().abzi());
        }
        else
        {
            return null;
        }

        // The column count comes from the first row of the converted table.
        double[] row = table[0];
        int rowCount = table.Length;
        int columnCount = row.Length;
        double[] values = new double[rowCount * columnCount];
        // Flattens the table row by row into index `rowIndex * columnCount + columnIndex`; for
        // example, cell (1, 2) of a 2×3 table lands at index 5.
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = table[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                values[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        SpreadsheetNode firstNode = (SpreadsheetNode)A_0.Children()[0];
        double[][] knownValues = ValueConverter.lho(ahxo(firstNode, A_1), Context2.ahgo().abzi());
        // Both the flattened values and the first argument's table feed `ArrayHelper2.wui`, whose
        // result provides the numbers shown below.
        object[][] statistics = ArrayHelper2.wui(values, knownValues);
        // Builds a 7-row result, with each row as wide as the first row of the first argument.
        // Cells not set here stay null.
        object[][] output = new object[7][];
        int width = knownValues[0].Length;
        for (int line = 0; line < 7; line++)
        {
            output[line] = new object[width];
            switch (line)
            {
            case 0:
                // Width 2 gives the label "d1-d2??".
                output[line][0] = "d1-d" + width.ToString() + "??";
                break;
            case 1:
                for (int column = 0; column < width; column++)
                {
                    // Width 2 gives the labels "d1?" and "d2?".
                    output[1][column] = "d" + (column + 1) + "?";
                }

                break;
            case 2:
                for (int column = 0; column < width; column++)
                {
                    // Copies the first statistics row in reverse order: column 0 takes entry
                    // `width - 1`, and the last column takes entry 0.
                    output[2][column] = statistics[0][width - column - 1];
                }

                break;
            case 3:
                output[3][0] = "rsq";
                break;
            case 4:
                // Takes the entry just past the ones reversed above.
                output[4][0] = statistics[0][width];
                break;
            case 5:
                output[5][0] = "se";
                break;
            case 6:
                output[6][0] = statistics[2][1];
                break;
            }
        }

        return output;
    }
}
