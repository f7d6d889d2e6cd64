/*
 * Evaluates several spreadsheet formula functions on parsed formula nodes: PRODUCT, RANK, RATE, a
 * squared statistic of two series, a binary operator and a labelled table of fitted-model results.
 * Each method evaluates its child nodes through Evaluate with the same cell, and error values
 * usually pass straight back as the result. Dates become serial numbers using the workbook's 1904
 * setting from Context.BookModel(). RANK and RATE throw a RecordException when the argument count
 * is out of range, while the other methods index their children without checking the count.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// PRODUCT(value1, value2, ...)
    /// </summary>
    private object EvaluateProduct(FormulaNode2 node, Cell3 cell)
    {
        // Running product; it starts at 1 so that the first factor is taken as it is.
        double product = 1d;
        // Stays true until some factor is multiplied in, so that a call where every argument is
        // skipped returns 0 rather than the starting 1.
        bool noValues = true;

        for (int index = 0; index < node.GetChildren().Count; index++)
        {
            FormulaNode2 child = (FormulaNode2)node.GetChildren()[index];
            object value = Evaluate(child, cell);

            // Empty arguments are skipped, and the first error value found ends the whole call.
            if (value == null)
                continue;
            if (value is ErrorValue)
                return value;

            TypeCode typeCode = Type.GetTypeCode(value.GetType());

            // Values with type code Object are only used when they are arrays, which are read as
            // an array of row arrays.
            if (typeCode == TypeCode.Object)
            {
                if (!(value is Array))
                    continue;

                Array rows = (Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    Array row = (Array)rows.GetValue(rowIndex);
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);

                        if (item == null)
                            continue;
                        if (item is ErrorValue)
                            return item;

                        double itemNumber;
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Double:
                                itemNumber = (double)item;
                                break;
                            case TypeCode.DateTime:
                                itemNumber = DateConverter.ToSerialNumber((DateTime)item, Context.BookModel().Is1904());
                                break;
                            default:
                                // Array items that are neither numbers nor dates are ignored,
                                // which includes text and booleans inside ranges.
                                continue;
                        }

                        // A zero factor returns at once, so later arguments are never evaluated
                        // and an error in them is not reported.
                        if (itemNumber == 0d)
                            return 0;

                        product *= itemNumber;
                        noValues = false;
                    }
                }
                continue;
            }

            double number;
            switch (typeCode)
            {
                case TypeCode.Double:
                    number = (double)value;
                    break;
                case TypeCode.DateTime:
                    number = DateConverter.ToSerialNumber((DateTime)value, Context.BookModel().Is1904());
                    break;
                case TypeCode.String:
                    //only text typed directly into the formula counts
                    if (child.GetTokenData()[0] != 23)
                        continue;
                    // A direct string that does not parse as a number makes the whole PRODUCT a
                    // #VALUE! error instead of being skipped.
                    if (!TextHelper.IsNumber((string)value))
                        return ErrorValue.ValueError;
                    try
                    {
                        product *= double.Parse((string)value);
                    }
                    catch
                    {
                        return ErrorValue.ValueError;
                    }
                    noValues = false;
                    continue;
                default:
                    continue;
            }

            if (number == 0d)
                return 0;

            product *= number;
            noValues = false;
        }

        // For example, PRODUCT over a range of only text cells multiplies nothing and gives 0, not
        // 1.
        if (noValues)
            return 0d;

        return product;
    }

    /// <summary>
    /// Squared statistic of two equally long series
    /// </summary>
    private object EvaluateArrayPair(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 firstNode = (FormulaNode2)node.GetChildren()[0];
        double[] first = ToDoubleArray(firstNode, cell);
        // A null from either conversion is passed on as the result, and the second series is not
        // converted when the first one fails.
        if (first == null)
            return null;

        FormulaNode2 secondNode = (FormulaNode2)node.GetChildren()[1];
        double[] second = ToDoubleArray(secondNode, cell);
        if (second == null)
            return null;

        // Both series must pair up item by item, so lengths 3 and 4 give #N/A.
        if (first.Length != second.Length)
            return ErrorValue.NotApplicableError;

        object statistic = MatrixStatistics.PairedStatistic(first, second);
        if (statistic is ErrorValue)
            return statistic;

        // An error from the statistic is returned as it is, and otherwise the statistic is
        // squared: 0.5 becomes 0.25.
        return (double)statistic * (double)statistic;
    }

    /// <summary>
    /// Applies the operator to the two operands
    /// </summary>
    private object EvaluateBinaryOperator(FormulaNode2 node, Cell3 cell)
    {
        // Both operands are always evaluated, and errors and nulls are left to
        // ValueComparer2.Compare to handle.
        object left = Evaluate((FormulaNode2)node.GetChildren()[0], cell);
        object right = Evaluate((FormulaNode2)node.GetChildren()[1], cell);
        return ValueComparer2.Compare(left, right, Context.BookModel());
    }

    /// <summary>
    /// RANK(number, ref, [order])
    /// </summary>
    private object EvaluateRank(FormulaNode2 node, Cell3 cell)
    {
        if (node.GetChildren() == null || (node.GetChildren().Count != 2 && node.GetChildren().Count != 3))
            throw new RecordException(ErrorCode.ArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());

        object value = Evaluate((FormulaNode2)node.GetChildren()[0], cell);
        object reference = Evaluate((FormulaNode2)node.GetChildren()[1], cell);

        // The reference is checked before the number, so a non-array reference gives #NUM! even
        // when the number is also wrong.
        if (!(reference is object[][]))
            return ErrorValue.NumberError;

        object[][] rows = (object[][])reference;

        if (!(value is double))
            return ErrorValue.ValueError;

        object[] firstRow = rows[0];
        ArrayList numbers = new ArrayList();

        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            // Every row is read up to the width of the first row, and only double items take part
            // in the ranking.
            for (int columnIndex = 0; columnIndex < firstRow.Length; columnIndex++)
            {
                object item = rows[rowIndex][columnIndex];
                if (item is double)
                    numbers.Add(item);
            }
        }

        numbers.Sort();
        double target = (double)value;
        int position = 0;

        // After the ascending sort, this finds the first index holding the target, which is the
        // count of smaller values. If the target is absent the result is #N/A, and the order
        // argument is then never evaluated.
        while (position < numbers.Count && (double)numbers[position] != target)
            position++;

        if (position >= numbers.Count)
            return ErrorValue.NotApplicableError;

        if (node.GetChildren().Count == 3)
        {
            object order = Evaluate((FormulaNode2)node.GetChildren()[2], cell);
            if (!(order is double))
                return ErrorValue.ValueError;

            //ascending order
            if ((int)ValueConverter2.ToDouble(order) != 0)
                return (double)(position + 1);
        }

        //descending order: skip the equal values
        position++;
        // For numbers 1, 3, 3, 5 and target 3, the position starts at 1; ascending order returns
        // 2, while descending moves the position past both 3s to 3 and returns 4 - 3 + 1 = 2, the
        // same rank as 5, 3, 3, 1 gives.
        while (position < numbers.Count && (double)numbers[position] == target)
            position++;

        return (double)(numbers.Count - position + 1);
    }

    /// <summary>
    /// RATE(nper, pmt, pv, [fv], [type], [guess])
    /// </summary>
    private object EvaluateStatistic(FormulaNode2 node, Cell3 cell)
    {
        int count = node.GetChildren().Count;

        if (count < 3 || count > 6)
            throw new RecordException(ErrorCode.ArgumentCount, "" + cell.Workbook2().Worksheet().Name() + "" + cell.Address());

        // Each argument goes through FormatCellText and must come out as a double, otherwise that
        // converted value, such as an error, becomes the result.
        object periodsValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.GetChildren()[0], cell), Context.BookModel().Is1904());
        if (!(periodsValue is double))
            return periodsValue;
        double periods = (double)periodsValue;

        double payment = 0d;
        double futureValue = 0d;
        bool futureValueRead = false;

        object paymentValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.GetChildren()[1], cell), Context.BookModel().Is1904());
        if (!(paymentValue is double))
            return paymentValue;
        payment = (double)paymentValue;

        // When the payment is not negative, the future value is read before the present value.
        // Reading order decides which bad argument is reported first when several are invalid.
        if (payment >= 0d && count > 3)
        {
            object fvValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.GetChildren()[3], cell), Context.BookModel().Is1904());
            if (!(fvValue is double))
                return fvValue;
            futureValue = (double)fvValue;
            futureValueRead = true;
        }

        double presentValue = 0d;
        object pvValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.GetChildren()[2], cell), Context.BookModel().Is1904());
        if (!(pvValue is double))
            return pvValue;
        presentValue = (double)pvValue;

        // The future value is read here only when the early read above did not take place, so it
        // is never evaluated twice.
        if (count > 3 && !futureValueRead)
        {
            object fvValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.GetChildren()[3], cell), Context.BookModel().Is1904());
            if (!(fvValue is double))
                return fvValue;
            futureValue = (double)fvValue;
        }

        double type = 0d;
        if (count > 4)
        {
            object typeValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.GetChildren()[4], cell), Context.BookModel().Is1904());
            if (!(typeValue is double))
                return typeValue;
            type = (double)typeValue;
            // Any nonzero type counts as 1, so 2 or -1 are both taken as payments at the start of
            // the period.
            if (type != 0d)
                type = 1d;
        }

        double guess = 0.1;
        if (count > 5)
        {
            object guessValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.GetChildren()[5], cell), Context.BookModel().Is1904());
            if (!(guessValue is double))
                return guessValue;
            guess = (double)guessValue;
            // A zero guess falls back to the same 0.1 used when no guess is given.
            if (guess == 0d)
                guess = 0.1;
        }

        // These range checks run only after all arguments have been read, so an argument error
        // takes precedence over them.
        if (periods == 0d)
            return ErrorValue.NumberError;

        if (guess <= -1d)
            return ErrorValue.ValueError;

        return FinancialFunctions.Rate(periods, payment, presentValue, futureValue, type, guess);
    }

    /// <summary>
    /// Builds the labelled result table of the fitted model
    /// </summary>
    private object BuildLabeledMatrix(FormulaNode2 node, Cell3 cell)
    {
        object knownX = Evaluate((FormulaNode2)node.GetChildren()[1], cell);
        if (knownX == null)
            return null;
        // A missing or non-array known-x argument makes the whole table null, and then the y
        // values are never evaluated.
        if (!(knownX is Array))
            return null;

        double[][] xRows = CellValueHelpers.ToJaggedDoubleArray(knownX, Context.BookModel().Is1904());
        double[] row = xRows[0];
        int rowCount = xRows.Length;
        int columnCount = row.Length;
        // The x rows are flattened row by row into one array, all rows using the first row's
        // width: for 2 rows of 3, row 1 column 2 lands at 1 * 3 + 2 = 5.
        double[] xValues = new double[rowCount * columnCount];

        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = xRows[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                xValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
        }

        double[][] yRows = CellValueHelpers.ToJaggedDoubleArray(Evaluate((FormulaNode2)node.GetChildren()[0], cell), Context.BookModel().Is1904());
        object[][] fit = MatrixStatistics.FitModel(xValues, yRows);
        object[][] result = new object[7][];
        // The table has 7 lines that are each as wide as the first y row, and cells that are not
        // set stay null.
        int width = yRows[0].Length;

        for (int line = 0; line < 7; line++)
        {
            result[line] = new object[width];
            switch (line)
            {
                case 0:
                    result[0][0] = "" + width.ToString() + "";
                    break;
                case 1:
                    for (int index = 0; index < width; index++)
                    {
                        int label = index + 1;
                        result[1][index] = "" + label.ToString() + "";
                    }
                    break;
                case 2:
                    for (int index = 0; index < width; index++)
                        result[2][index] = fit[0][width - index - 1];
                    break;
                case 3:
                    result[3][0] = "";
                    break;
                case 4:
                    // The value just past the reversed ones, fit[0][width], sits alone in the
                    // first column.
                    result[4][0] = fit[0][width];
                    break;
                case 5:
                    result[5][0] = "";
                    break;
                case 6:
                    result[6][0] = fit[2][1];
                    break;
            }
        }

        return result;
    }
}
