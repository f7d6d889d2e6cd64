/*
 * Evaluates fixed-arity numeric spreadsheet functions for one cell. Each method checks how many
 * arguments the formula node holds, evaluates the child nodes left to right against the same cell,
 * and passes each result through CellValueHelpers.FormatCellText using the book model setting from
 * the shared Context. The first argument whose normalized result is not a double becomes the
 * function's result unchanged, and later arguments are then never evaluated. Once the needed
 * values are doubles, omitted optional ones receive defaults and flag arguments are reduced to 0/1
 * or a bool. The numbers then go to a FinancialFunctions or ValueComparer2 routine, whose return
 * value is passed back as is.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Accepts two to five arguments. A missing fourth value becomes 0 and a missing fifth flag
    /// becomes 0 before the five doubles go to FinancialFunctions.iia.
    /// </summary>
    private object EvaluateFiveValueFunction(FormulaNode2 node, Cell3 cell)
    {
        int count = node.pdj().Count;
        if (node.pdj() == null || count < 2 || count > 5)
        {
            // The message joins two RecordTableEnumerator.b pieces keyed by 16, the workbook's
            // aead().jsx() value and the cell address, so the error points at the cell holding the
            // bad call. Each method below builds its message the same way with its own key.
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 16) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 16) + cell.Address());
        }

        // Normalizing comes before the type test, so the test sees FormatCellText's output rather
        // than the raw evaluation. Any non-double object it yields is returned directly as the
        // formula's value.
        object first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(first is double))
        {
            return first;
        }
        double value1 = (double)first;

        object second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(second is double))
        {
            return second;
        }
        double value2 = (double)second;

        double value3 = 0d;
        object third = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(third is double))
        {
            return third;
        }
        value3 = (double)third;

        double value4 = 0d;
        if (count > 3)
        {
            object fourth = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context.BookModel().xga());
            if (!(fourth is double))
            {
                return fourth;
            }
            value4 = (double)fourth;
        }

        // Any nonzero fifth argument, for example 2.5 or -1, is stored as exactly 1, and 0 stays
        // 0. NaN compares unequal to 0, so it also becomes 1.
        double flag = 0d;
        if (count > 4)
        {
            object fifth = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[4], cell), Context.BookModel().xga());
            if (!(fifth is double))
            {
                return fifth;
            }
            flag = (double)fifth;
            if (flag != 0d)
            {
                flag = 1d;
            }
        }

        return FinancialFunctions.iia(value1, value2, value3, value4, flag);
    }

    /// <summary>
    /// Accepts three or four arguments. The optional fourth is a flag that is false when omitted.
    /// </summary>
    private object EvaluateFourValueFunction(FormulaNode2 node, Cell3 cell)
    {
        int count = node.pdj().Count;
        if (node.pdj() == null || count < 3 || count > 4)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 17) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 17) + cell.Address());
        }

        object first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(first is double))
        {
            return first;
        }
        double value1 = (double)first;

        object second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(second is double))
        {
            return second;
        }
        double value2 = (double)second;

        double value3 = 0d;
        object third = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(third is double))
        {
            return third;
        }
        value3 = (double)third;

        bool flag = false;
        if (count > 3)
        {
            object fourth = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context.BookModel().xga());
            if (!(fourth is double))
            {
                return fourth;
            }
            // Any nonzero number, for example 0.01, sets the flag to true. Only an exact 0 leaves
            // it false.
            flag = !((double)fourth == 0d);
        }

        // Three doubles and a bool select the (double, double, double, bool) overload of pdp.
        return ValueComparer2.pdp(value1, value2, value3, flag);
    }

    /// <summary>
    /// Requires exactly three arguments, all of which must normalize to doubles, and passes them to
    /// the three-double overload of pdr.
    /// </summary>
    private object EvaluateThreeValueFunction(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null || node.pdj().Count != 3)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 18) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 18) + cell.Address());
        }

        object first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(first is double))
        {
            return first;
        }
        double value1 = (double)first;

        object second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(second is double))
        {
            return second;
        }
        double value2 = (double)second;

        double value3 = 0d;
        object third = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(third is double))
        {
            return third;
        }
        value3 = (double)third;

        return ValueComparer2.pdr(value1, value2, value3);
    }

    /// <summary>
    /// Requires exactly four arguments and collects them in a loop into an array. The loop returns
    /// the first non-double result, so slots after it are never filled or evaluated.
    /// </summary>
    private object EvaluateArrayFourValueFunction(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null)
        {
            // A missing argument list and a wrong count both throw the same error using key 6.
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 6) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 6) + cell.Address());
        }

        int count = node.pdj().Count;
        if (count != 4)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 6) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 6) + cell.Address());
        }

        double[] values = new double[count];
        for (int index = 0; index < count; index++)
        {
            object value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[index], cell), Context.BookModel().xga());
            if (!(value is double))
            {
                return value;
            }
            values[index] = (double)value;
        }

        // The int casts truncate toward zero, so 3.9 becomes 3 and -3.9 becomes -3. That selects
        // the (int, int, double, bool) overload of pdp, and any fourth value other than 0 passes
        // true.
        return ValueComparer2.pdp((int)values[0], (int)values[1], values[2], !(values[3] == 0d));
    }

    /// <summary>
    /// Requires exactly three arguments, gathered into an array like the four-argument array
    /// variant. The third is read as a flag.
    /// </summary>
    private object EvaluateArrayThreeValueFunction(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 12) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 12) + cell.Address());
        }

        int count = node.pdj().Count;
        if (count != 3)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 12) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 12) + cell.Address());
        }

        double[] values = new double[count];
        for (int index = 0; index < count; index++)
        {
            object value = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[index], cell), Context.BookModel().xga());
            if (!(value is double))
            {
                return value;
            }
            values[index] = (double)value;
        }

        // Two doubles and a bool select the (double, double, bool) overload of pdp, with true for
        // any nonzero third value.
        return ValueComparer2.pdp(values[0], values[1], !(values[2] == 0d));
    }

    /// <summary>
    /// Accepts three to five arguments. An omitted fourth becomes 0 and an omitted fifth becomes 1,
    /// unlike the 0 default in EvaluateFiveValueFunction. The fifth value is passed through without
    /// being reduced to 0/1.
    /// </summary>
    private object EvaluateFiveValueRangeFunction(FormulaNode2 node, Cell3 cell)
    {
        int count = node.pdj().Count;
        if (node.pdj() == null || count < 3 || count > 5)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 15) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 15) + cell.Address());
        }

        object first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(first is double))
        {
            return first;
        }
        double value1 = (double)first;

        object second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(second is double))
        {
            return second;
        }
        double value2 = (double)second;

        double value3 = 0d;
        object third = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(third is double))
        {
            return third;
        }
        value3 = (double)third;

        double value4 = 0d;
        if (count > 3)
        {
            object fourth = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context.BookModel().xga());
            if (!(fourth is double))
            {
                return fourth;
            }
            value4 = (double)fourth;
        }

        // A default of 1 means a three- or four-argument call behaves as if 1 had been written as
        // the fifth argument.
        double value5 = 1d;
        if (count > 4)
        {
            object fifth = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[4], cell), Context.BookModel().xga());
            if (!(fifth is double))
            {
                return fifth;
            }
            value5 = (double)fifth;
        }

        return ValueComparer2.pdq(value1, value2, value3, value4, value5);
    }

    /// <summary>
    /// Argument handling matches EvaluateFiveValueRangeFunction, including the 0 and 1 defaults.
    /// The values go to the five-double overload of pdp instead of pdq, and the error uses key 1.
    /// </summary>
    private object EvaluateFiveValueLookupFunction(FormulaNode2 node, Cell3 cell)
    {
        int count = node.pdj().Count;
        if (node.pdj() == null || count < 3 || count > 5)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 1) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 1) + cell.Address());
        }

        object first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(first is double))
        {
            return first;
        }
        double value1 = (double)first;

        object second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(second is double))
        {
            return second;
        }
        double value2 = (double)second;

        double value3 = 0d;
        object third = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(third is double))
        {
            return third;
        }
        value3 = (double)third;

        double value4 = 0d;
        if (count > 3)
        {
            object fourth = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[3], cell), Context.BookModel().xga());
            if (!(fourth is double))
            {
                return fourth;
            }
            value4 = (double)fourth;
        }

        double value5 = 1d;
        if (count > 4)
        {
            object fifth = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[4], cell), Context.BookModel().xga());
            if (!(fifth is double))
            {
                return fifth;
            }
            value5 = (double)fifth;
        }

        return ValueComparer2.pdp(value1, value2, value3, value4, value5);
    }

    /// <summary>
    /// Requires exactly three arguments. The error key 1 is shared with
    /// EvaluateFiveValueLookupFunction, so both produce the same message text apart from workbook
    /// and address.
    /// </summary>
    private object EvaluateThreeValueCountFunction(FormulaNode2 node, Cell3 cell)
    {
        int count = node.pdj().Count;
        if (node.pdj() == null || count != 3)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 1) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 1) + cell.Address());
        }

        object first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(first is double))
        {
            return first;
        }
        double value1 = (double)first;

        double value2 = 0d;
        object second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(second is double))
        {
            return second;
        }
        value2 = (double)second;

        double value3 = 0d;
        object third = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
        if (!(third is double))
        {
            return third;
        }
        value3 = (double)third;

        // The third value is truncated toward zero, for example 2.7 to 2, selecting the (double,
        // double, int) overload of pdp.
        return ValueComparer2.pdp(value1, value2, (int)value3);
    }

    /// <summary>
    /// Requires exactly two arguments, both normalized to doubles, and passes them to the
    /// two-double overload of pdr. Any non-double result is returned in their place.
    /// </summary>
    private object EvaluateTwoValueFunction(FormulaNode2 node, Cell3 cell)
    {
        int count = node.pdj().Count;
        if (node.pdj() == null || count != 2)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 11) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 11) + cell.Address());
        }

        object first = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(first is double))
        {
            return first;
        }
        double value1 = (double)first;

        double value2 = 0d;
        object second = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(second is double))
        {
            return second;
        }
        value2 = (double)second;

        return ValueComparer2.pdr(value1, value2);
    }
}
