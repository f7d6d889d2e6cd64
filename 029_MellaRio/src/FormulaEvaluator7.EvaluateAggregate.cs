/*
 * Evaluates six spreadsheet functions, each from a formula node's child arguments and the cell
 * being computed. Every method resolves its arguments through ResolveValue, in the order shown.
 * The financial methods also pass each argument through FormulaHelper.ParseNumericText with the
 * workbook's 1904 date setting, and return the first result that is not a double unchanged. Math
 * or financial helpers then produce the final value. Missing arguments take defaults,
 * argument-count errors throw CriteriaException, and other invalid input is returned as an
 * ErrorValue2 rather than thrown.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Reads rate, period, period count and present value, then an optional future value and
    /// payment-timing flag, and passes all six to FinancialFunctions.PrincipalPayment; children 0
    /// to 3 are indexed without a count check, so at least four arguments are assumed.
    /// </summary>
    private object EvaluateAggregate(DocumentNode node, Cell cell)
    {
        double rate = 0d;
        double period = 0d;
        double periods = 0d;
        double presentValue = 0d;
        double futureValue = 0d;
        double dueType = 0d;
        int count = node.Children().Count;

        object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        rate = (double)value;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        period = (double)value;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        periods = (double)value;

        // The period range is checked before the present value is resolved, so an out-of-range
        // period such as 0, or 5 of 4, yields #NUM even if the fourth argument holds an error.
        if (period < 1d)
        {
            return ErrorValue2.Num;
        }
        if (period > periods)
        {
            return ErrorValue2.Num;
        }

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        presentValue = (double)value;

        // Without a fifth argument the future value stays 0 and the timing flag stays 0.
        futureValue = 0d;
        dueType = 0d;
        if (count > 4)
        {
            value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            futureValue = (double)value;

            if (count > 5)
            {
                value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[5], cell), Context.Document().IsDate1904());
                if (!(value is double))
                {
                    return value;
                }
                dueType = (double)value;
                // Any non-zero timing value, for example 2 or -0.5, becomes 1, so the helper only
                // ever sees 0 or 1.
                if (dueType != 0d)
                {
                    dueType = 1d;
                }
            }
        }

        return FinancialFunctions.PrincipalPayment(rate, period, periods, presentValue, futureValue, dueType);
    }

    /// <summary>
    /// Multiplies every numeric value among the arguments and inside array arguments; for example
    /// 2, an empty cell and 3 give 6.
    /// </summary>
    private object EvaluateProduct(DocumentNode node, Cell cell)
    {
        double product = 1d;
        // Stays true until a number is actually multiplied in, which lets the method tell apart no
        // numbers and a real product of 1.
        bool isEmpty = true;

        for (int index = 0; index < node.Children().Count; index++)
        {
            DocumentNode child = (DocumentNode)node.Children()[index];
            object value = ResolveValue(child, cell);
            // Empty arguments are skipped rather than treated as 0, so they do not force a zero
            // product.
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue2)
            {
                return value;
            }

            double number;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Object:
                    // Array values are walked as arrays of row arrays; each element of the outer
                    // array is cast to Array, and booleans or strings inside a row fall to the
                    // default branch and are ignored.
                    Array rows = value as Array;
                    if (rows != null)
                    {
                        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                        {
                            Array row = (Array)rows.GetValue(rowIndex);
                            for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                            {
                                object item = row.GetValue(columnIndex);
                                if (item == null)
                                {
                                    continue;
                                }
                                if (item is ErrorValue2)
                                {
                                    return item;
                                }

                                double itemNumber;
                                switch (Type.GetTypeCode(item.GetType()))
                                {
                                    case TypeCode.Double:
                                        itemNumber = (double)item;
                                        break;
                                    case TypeCode.DateTime:
                                        itemNumber = FormatDetector.ToSerialDate((DateTime)item, Context.Document().IsDate1904());
                                        break;
                                    default:
                                        continue;
                                }

                                // A zero returns at once, so later arguments are never resolved; a
                                // 0 followed by an error argument yields 0, not the error.
                                if (itemNumber == 0d)
                                {
                                    return 0;
                                }
                                product *= itemNumber;
                                isEmpty = false;
                            }
                        }
                    }
                    continue;

                case TypeCode.Double:
                    number = (double)value;
                    break;

                case TypeCode.DateTime:
                    number = FormatDetector.ToSerialDate((DateTime)value, Context.Document().IsDate1904());
                    break;

                case TypeCode.String:
                    // Only strings written directly into the formula are counted.
                    if (child.Payload()[0] != 23)
                    {
                        continue;
                    }
                    // A string that passes the candidate check but still fails double.Parse is
                    // reported as #VALUE through the catch; a literal "0" is multiplied in and
                    // does not take the early zero return.
                    if (!SpreadsheetUtilities.IsNumericCandidate((string)value))
                    {
                        return ErrorValue2.Value;
                    }
                    try
                    {
                        product *= double.Parse((string)value);
                        isEmpty = false;
                    }
                    catch
                    {
                        return ErrorValue2.Value;
                    }
                    continue;

                default:
                    continue;
            }

            if (number == 0d)
            {
                return 0;
            }
            product *= number;
            isEmpty = false;
        }

        // When nothing numeric was found, 0 is returned instead of the initial 1.
        if (isEmpty)
        {
            return 0d;
        }
        return product;
    }

    /// <summary>
    /// Converts both arguments to number vectors, requires equal lengths, and returns the square of
    /// the value RegressionMath.ComputeLinearFit gives for them.
    /// </summary>
    private object EvaluateSumOfSquares(DocumentNode node, Cell cell)
    {
        DocumentNode firstNode = (DocumentNode)node.Children()[0];
        double[] first = EvaluateVector(firstNode, cell);
        // A null vector is passed on as a null result, not as an error value.
        if (first == null)
        {
            return null;
        }

        DocumentNode secondNode = (DocumentNode)node.Children()[1];
        double[] second = EvaluateVector(secondNode, cell);
        if (second == null)
        {
            return null;
        }

        // Vectors of different lengths, such as 3 and 4 items, give #N/A before the helper is
        // called.
        if (first.Length != second.Length)
        {
            return ErrorValue2.NotAvailable;
        }

        object result = RegressionMath.ComputeLinearFit(first, second);
        if (result is ErrorValue2)
        {
            return result;
        }
        return (double)result * (double)result;
    }

    /// <summary>
    /// Both operands are resolved before either is inspected, and the pair goes to
    /// MathFunctions.ReduceArguments together with the document.
    /// </summary>
    private object EvaluateBinaryOperation2(DocumentNode node, Cell cell)
    {
        object first = ResolveValue((DocumentNode)node.Children()[0], cell);
        object second = ResolveValue((DocumentNode)node.Children()[1], cell);
        return MathFunctions.ReduceArguments(first, second, Context.Document());
    }

    /// <summary>
    /// Returns the 1-based position of a number among the numeric values of a range, counting from
    /// the largest by default or from the smallest when a non-zero order argument is given.
    /// </summary>
    private object EvaluateRank(DocumentNode node, Cell cell)
    {
        if (node.Children() == null || (node.Children().Count != 2 && node.Children().Count != 3))
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Context().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Address());
        }

        DocumentNode numberNode = (DocumentNode)node.Children()[0];
        object number = ResolveValue(numberNode, cell);
        DocumentNode referenceNode = (DocumentNode)node.Children()[1];
        object reference = ResolveValue(referenceNode, cell);

        // The reference is checked before the number, so a non-array reference gives #NUM even
        // when the number is also invalid.
        if (!(reference is object[][]))
        {
            return ErrorValue2.Num;
        }
        object[][] rows = (object[][])reference;
        if (!(number is double))
        {
            return ErrorValue2.Value;
        }

        // The first row's length sets the column count for every row, so the range is treated as
        // rectangular; non-numeric cells are left out of the ranking.
        object[] firstRow = rows[0];
        ArrayList values = new ArrayList();
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            for (int columnIndex = 0; columnIndex < firstRow.Length; columnIndex++)
            {
                object item = rows[rowIndex][columnIndex];
                if (item is double)
                {
                    values.Add(item);
                }
            }
        }

        // After the ascending sort, this scan stops at the first occurrence of the target, so tied
        // values share the best rank; a value not in the range gives #N/A.
        values.Sort();
        double target = (double)number;
        int index = 0;
        while (index < values.Count && (double)values[index] != target)
        {
            index++;
        }
        if (index >= values.Count)
        {
            return ErrorValue2.NotAvailable;
        }

        // The order argument is resolved only after a match is found, so an error in it is masked
        // by #N/A when the number is absent.
        if (node.Children().Count == 3)
        {
            DocumentNode orderNode = (DocumentNode)node.Children()[2];
            object order = ResolveValue(orderNode, cell);
            if (!(order is double))
            {
                return ErrorValue2.Value;
            }
            // The order is truncated toward zero, so 0.5 counts as 0 and selects largest-first
            // ranking.
            if ((int)ValueConverter.ToDouble(order) != 0)
            {
                return (double)(index + 1);
            }
        }

        // For largest-first ranking the index moves past the last tie. With values 1, 3, 3, 5 and
        // target 3, the first index 1 becomes 3 and the rank is 4 - 3 + 1 = 2.
        index++;
        while (index < values.Count && (double)values[index] == target)
        {
            index++;
        }
        return (double)(values.Count - index + 1);
    }

    /// <summary>
    /// Accepts three to six arguments: period count, payment, present value, optional future value,
    /// timing flag and guess. It hands them to FinancialFunctions.Rate.
    /// </summary>
    private object EvaluateDistribution(DocumentNode node, Cell cell)
    {
        if (node.Children() == null)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Context().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Address());
        }
        int count = node.Children().Count;
        if (count < 3 || count > 6)
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Context().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.Address());
        }

        object value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[0], cell), Context.Document().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        double periods = (double)value;

        double payment = 0d;
        double futureValue = 0d;
        bool futureValueRead = false;

        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[1], cell), Context.Document().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        payment = (double)value;

        // When the payment is non-negative and a fourth argument exists, the future value is read
        // before the present value, so its error takes precedence. In the other case the present
        // value is read first.
        if (payment >= 0d && count > 3)
        {
            value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            futureValue = (double)value;
            // Records that child 3 was already read, so the later branch does not resolve it a
            // second time.
            futureValueRead = true;
        }

        double presentValue = 0d;
        value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[2], cell), Context.Document().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        presentValue = (double)value;

        if (count > 3 && !futureValueRead)
        {
            value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[3], cell), Context.Document().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            futureValue = (double)value;
        }

        double dueType = 0d;
        if (count > 4)
        {
            value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[4], cell), Context.Document().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            dueType = (double)value;
            if (dueType != 0d)
            {
                dueType = 1d;
            }
        }

        double guess = 0.1;
        if (count > 5)
        {
            value = FormulaHelper.ParseNumericText(ResolveValue((DocumentNode)node.Children()[5], cell), Context.Document().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            guess = (double)value;
            // A zero guess is replaced by the 0.1 default, the same value used when no sixth
            // argument is given.
            if (guess == 0d)
            {
                guess = 0.1;
            }
        }

        // These range checks run only after every argument has been parsed, so an argument error
        // takes precedence over #NUM for zero periods or #VALUE for a guess of -1 or less.
        if (periods == 0d)
        {
            return ErrorValue2.Num;
        }
        if (guess <= -1d)
        {
            return ErrorValue2.Value;
        }
        return FinancialFunctions.Rate(periods, payment, presentValue, futureValue, dueType, guess);
    }
}
