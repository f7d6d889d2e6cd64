/*
 * Implements a set of formula functions on the evaluator: sample and population standard
 * deviation, summation, several criteria-based evaluations, a single-argument logical test and a
 * bounded three-argument computation. Every method evaluates its node's children with Evaluate
 * against the same cell. Most methods return an ErrorValue2 they get from a child at once, though
 * which children are checked differs from method to method. The criteria methods share one
 * pattern. They group arguments into range and criterion pairs, and ValueComparer.ParseCriteria
 * splits each string criterion into an operator and an operand. The collected arrays then go to
 * ArrayEvaluator.EvaluateOperand with a mode number and a flag chosen per method.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Computes the sample standard deviation in one pass of running totals. Direct numbers and
    /// numbers inside nested arrays all feed sum, sumOfSquares and count; other values are skipped,
    /// including errors found inside arrays.
    /// </summary>
    private object SampleStandardDeviation(FormulaNode2 node, Cell3 cell)
    {
        double sum = 0d;
        double sumOfSquares = 0d;
        int count = 0;
        for (int index = 0; index < node.Children().Count; index++)
        {
            FormulaNode2 child = (FormulaNode2)node.Children()[index];
            // A child that evaluates straight to an error ends the call with that error.
            object value = Evaluate(child, cell);
            if (value is ErrorValue2)
                return value;
            if (value is double)
            {
                double number = (double)value;
                sum += number;
                sumOfSquares += number * number;
                count++;
            }
            else if (value is Array)
            {
                // The array is walked as rows of arrays, and a row that is not itself an Array is
                // skipped, so only two-level arrays contribute.
                foreach (object row in (Array)value)
                {
                    if (!(row is Array))
                        continue;
                    foreach (object item in (Array)row)
                    {
                        if (item is double)
                        {
                            double number = (double)item;
                            sum += number;
                            sumOfSquares += number * number;
                            count++;
                        }
                    }
                }
            }
        }
        // Fewer than two numbers would leave the n-1 divisor at zero, so DivideByZero is returned
        // instead. Example: 2 and 4 give sum 6, sumOfSquares 20 and count 2, so (2*20-36)/(2*1)=2
        // and the result is about 1.414.
        if (count >= 2)
        {
            // n*Σx² - (Σx)² over n(n-1) is the variance with an n-1 divisor, rearranged so that
            // only the running totals are needed.
            double result = Math.Sqrt((count * sumOfSquares - sum * sum) / (count * (count - 1)));
            return result;
        }
        return ErrorValue2.DivideByZero;
    }

    /// <summary>
    /// Uses the same accumulation as SampleStandardDeviation but divides by count squared instead
    /// of count*(count-1), so a single number is enough.
    /// </summary>
    private object PopulationStandardDeviation(FormulaNode2 node, Cell3 cell)
    {
        double sum = 0d;
        double sumOfSquares = 0d;
        int count = 0;
        for (int index = 0; index < node.Children().Count; index++)
        {
            FormulaNode2 child = (FormulaNode2)node.Children()[index];
            object value = Evaluate(child, cell);
            if (value is ErrorValue2)
                return value;
            if (value is double)
            {
                double number = (double)value;
                sum += number;
                sumOfSquares += number * number;
                count++;
            }
            else if (value is Array)
            {
                foreach (object row in (Array)value)
                {
                    if (!(row is Array))
                        continue;
                    foreach (object item in (Array)row)
                    {
                        if (item is double)
                        {
                            double number = (double)item;
                            sum += number;
                            sumOfSquares += number * number;
                            count++;
                        }
                    }
                }
            }
        }
        // Example: 2 and 4 give (2*20-36)/(2*2)=1, so the result is 1. With no numbers at all,
        // count is 0 and DivideByZero is returned.
        if (count >= 1)
        {
            double result = Math.Sqrt((count * sumOfSquares - sum * sum) / (count * count));
            return result;
        }
        return ErrorValue2.DivideByZero;
    }

    /// <summary>
    /// Adds up the arguments, converting each value through CellValueHelpers.ConvertCellValue. Null
    /// arguments and null array entries are skipped, and the first error met, whether in the raw
    /// value or after conversion, becomes the result.
    /// </summary>
    private object SumValues(FormulaNode2 node, Cell3 cell)
    {
        double sum = 0d;
        for (int index = 0; index < node.Children().Count; index++)
        {
            FormulaNode2 child = (FormulaNode2)node.Children()[index];
            object value = Evaluate(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue2)
                return value;
            // fromReference is passed to ConvertCellValue for every value of this child. It stays
            // true for resolved ranges and for children whose token list is null.
            bool fromReference = true;
            if (value is CellRange5)
            {
                value = ResolveRange(node, (CellRange5)value, cell);
            }
            else if (child.Tokens() != null)
            {
                // Only the first token of the child decides. For non-operator nodes, tokens 11,
                // 23, 29, 33 and 34 clear the flag; for operator nodes, every token except 16 and
                // 17 clears it.
                byte token = child.Tokens()[0];
                if (child.Kind() != NodeKind.Operator)
                {
                    if (token == 11 || token == 23 || token == 29 || token == 33 || token == 34)
                        fromReference = false;
                }
                else if (token != 16 && token != 17)
                {
                    fromReference = false;
                }
            }
            // A jagged array, whether from a resolved range or an array result, is summed entry by
            // entry with the same flag for every entry.
            if (value is object[][])
            {
                object[][] rows = (object[][])value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    object[] row = rows[rowIndex];
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        if (row[columnIndex] == null)
                            continue;
                        if (row[columnIndex] is ErrorValue2)
                            return row[columnIndex];
                        object item = CellValueHelpers.ConvertCellValue(Context, row[columnIndex], fromReference);
                        if (item is ErrorValue2)
                            return item;
                        // This cast and the one below assume ConvertCellValue returns either a
                        // double or an ErrorValue2, since errors have already been returned.
                        sum += (double)item;
                    }
                }
            }
            else
            {
                value = CellValueHelpers.ConvertCellValue(Context, value, fromReference);
                if (value is ErrorValue2)
                    return value;
                sum += (double)value;
            }
        }
        return sum;
    }

    /// <summary>
    /// Evaluates a leading argument followed by range/criterion pairs and passes them to
    /// EvaluateOperand in mode 0 with the last flag true. pairCount is (children-1)/2 rounded down,
    /// so with four children only children 1 and 2 form a pair and child 3 is never evaluated.
    /// </summary>
    private object ParseKeyValueArguments(FormulaNode2 node, Cell3 cell)
    {
        int key = 2;
        object first = Evaluate((FormulaNode2)node.Children()[0], cell);
        if (first is ErrorValue2)
            return first;
        int offset = 1;
        int pairCount = (node.Children().Count - 1) / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int index = 0; index < pairCount; index++)
        {
            // Range results are stored exactly as evaluated, with no error check.
            ranges[index] = Evaluate((FormulaNode2)node.Children()[index * 2 + offset], cell);
            object criterion = Evaluate((FormulaNode2)node.Children()[index * 2 + offset + 1], cell);
            // Null and array criteria are first turned into text, so they go through criteria
            // parsing like a typed string.
            if (criterion == null || criterion is Array)
                criterion = CellValueHelpers.ToStringFromArray(criterion);
            if (criterion is ErrorValue2)
                return criterion;
            if (criterion is string)
            {
                // ParseCriteria's result is read as the operator string at index 0 and the
                // comparison operand at index 1.
                object[] parsed = ValueComparer.ParseCriteria((string)criterion);
                operators[index] = (string)parsed[0];
                criteria[index] = parsed[1];
            }
            else
            {
                // A non-string criterion, such as a number, keeps its value and is paired with the
                // operator that Decode returns for this method's key.
                operators[index] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key);
                criteria[index] = criterion;
            }
        }
        return ArrayEvaluator.EvaluateOperand(this, Context.Workbook2(), cell, first, ranges, operators, criteria, 0, true);
    }

    /// <summary>
    /// Takes exactly one range and one criterion. Any other child count throws a RecordException
    /// whose message holds the worksheet name and the cell address.
    /// </summary>
    private object EvaluateBinaryArguments(FormulaNode2 node, Cell3 cell)
    {
        int key = 7;
        if (node.Children() == null || node.Children().Count != 2)
        {
            throw new RecordException(ErrorCode.ArgumentCountMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key) + cell.Workbook2().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key) + cell.Address());
        }
        object range = Evaluate((FormulaNode2)node.Children()[0], cell);
        object criterion = Evaluate((FormulaNode2)node.Children()[1], cell);
        // An empty criterion is replaced by the integer 0, so it is compared as a number rather
        // than parsed as text.
        if (criterion == null)
            criterion = 0;
        string[] operators = new string[1];
        object[] criteria = new object[1];
        if (criterion is string)
        {
            object[] parsed = ValueComparer.ParseCriteria((string)criterion);
            operators[0] = (string)parsed[0];
            criteria[0] = parsed[1];
        }
        else
        {
            operators[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key);
            criteria[0] = criterion;
        }
        object[] ranges = new object[1];
        ranges[0] = range;
        // The range serves both as the primary operand and as the only criteria range, with mode 2
        // and the flag false. Neither child is checked for an error here.
        return ArrayEvaluator.EvaluateOperand(this, Context.Workbook2(), cell, range, ranges, operators, criteria, 2, false);
    }

    /// <summary>
    /// Treats all children as range/criterion pairs with no leading argument. pairCount is
    /// children/2, so an odd last child is ignored, and ranges[0] is the primary operand, so at
    /// least one pair is expected.
    /// </summary>
    private object ParseKeyValueList(FormulaNode2 node, Cell3 cell)
    {
        int offset = 0;
        int pairCount = node.Children().Count / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int index = 0; index < pairCount; index++)
        {
            ranges[index] = Evaluate((FormulaNode2)node.Children()[index * 2 + offset], cell);
            object criterion = Evaluate((FormulaNode2)node.Children()[index * 2 + offset + 1], cell);
            // Every criterion, whatever its type, is converted to text. The string cast below
            // relies on ToStringFromArray returning a string whenever it does not return an error.
            criterion = CellValueHelpers.ToStringFromArray(criterion);
            if (criterion is ErrorValue2)
                return criterion;
            object[] parsed = ValueComparer.ParseCriteria((string)criterion);
            operators[index] = (string)parsed[0];
            criteria[index] = parsed[1];
        }
        return ArrayEvaluator.EvaluateOperand(this, Context.Workbook2(), cell, ranges[0], ranges, operators, criteria, 2, true);
    }

    /// <summary>
    /// Uses the same leading-argument and pair layout as ParseKeyValueArguments, but forces every
    /// criterion to text as ParseKeyValueList does, and runs EvaluateOperand in mode 1.
    /// </summary>
    private object ParseNamedPairs(FormulaNode2 node, Cell3 cell)
    {
        object first = Evaluate((FormulaNode2)node.Children()[0], cell);
        if (first is ErrorValue2)
            return first;
        int offset = 1;
        int pairCount = (node.Children().Count - 1) / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int index = 0; index < pairCount; index++)
        {
            ranges[index] = Evaluate((FormulaNode2)node.Children()[index * 2 + offset], cell);
            object criterion = Evaluate((FormulaNode2)node.Children()[index * 2 + offset + 1], cell);
            criterion = CellValueHelpers.ToStringFromArray(criterion);
            if (criterion is ErrorValue2)
                return criterion;
            object[] parsed = ValueComparer.ParseCriteria((string)criterion);
            operators[index] = (string)parsed[0];
            criteria[index] = parsed[1];
        }
        return ArrayEvaluator.EvaluateOperand(this, Context.Workbook2(), cell, first, ranges, operators, criteria, 1, true);
    }

    /// <summary>
    /// Requires exactly one child and otherwise throws a RecordException naming the sheet and the
    /// address. An empty value gives true and an error is returned as is. An array is handed whole
    /// to JaggedArrayZalnenor.MapUnaryOperation, and any other value gets the result of
    /// NumericZalnenor.IsFalsy.
    /// </summary>
    private object EvaluateSingleArgument(FormulaNode2 node, Cell3 cell)
    {
        int key = 17;
        if (node.Children() == null || node.Children().Count != 1)
        {
            throw new RecordException(ErrorCode.ArgumentCountMismatch, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key) + cell.Workbook2().Worksheet().Name() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", key) + cell.Address());
        }
        object value = Evaluate((FormulaNode2)node.Children()[0], cell);
        if (value == null)
            return true;
        if (value is ErrorValue2)
            return value;
        if (value is Array)
            return JaggedArrayZalnenor.MapUnaryOperation(Context, value);
        return NumericZalnenor.IsFalsy(Context, value);
    }

    /// <summary>
    /// Reads three arguments in order: probability, mean and deviation. Each passes through
    /// FormatCellText with the workbook's 1904 date setting, and they reach ArrayFunction.Calculate
    /// only if all are doubles within range.
    /// </summary>
    private object EvaluateWithBounds(FormulaNode2 node, Cell3 cell)
    {
        double probability = 0d;
        double mean = 0d;
        double deviation = 0d;
        object value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.Children()[0], cell), Context.BookModel().UseDate1904());
        // Any non-double, such as an error or text, is returned unchanged as the result, so later
        // arguments are not evaluated.
        if (!(value is double))
            return value;
        probability = (double)value;
        // The probability must lie in the closed range 0 to 1 with both ends accepted; for
        // example, 1.2 gives the Number error.
        if (probability < 0d)
            return ErrorValue2.Number;
        if (probability > 1d)
            return ErrorValue2.Number;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.Children()[1], cell), Context.BookModel().UseDate1904());
        if (!(value is double))
            return value;
        mean = (double)value;
        value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.Children()[2], cell), Context.BookModel().UseDate1904());
        if (!(value is double))
            return value;
        deviation = (double)value;
        // The deviation may be zero but not negative, while the mean has no bound.
        if (deviation < 0d)
            return ErrorValue2.Number;
        return ArrayFunction.Calculate(probability, mean, deviation);
    }
}
