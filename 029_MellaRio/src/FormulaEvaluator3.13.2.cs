/*
 * Evaluates several numeric spreadsheet functions for a formula node. Each method reads its
 * argument nodes through pdj(), evaluates them against the current cell, and passes each result
 * through CellValueHelpers.FormatCellText with the workbook's xga() setting. Arguments are handled
 * left to right. The first one that is not a double is returned unchanged, so an error value from
 * an inner expression propagates and later arguments are never evaluated. The numeric values,
 * sometimes truncated to int or reduced to a bool, go to FinancialFunctions or ValueComparer2, and
 * a wrong argument count raises a RecordException tagged WrongArgumentCount whose message includes
 * the cell's address.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3 {

    /// <summary>
    /// Rounds the first argument toward zero to a whole multiple of the second: the int cast
    /// truncates the quotient and the product scales it back, so 7 and 2 give (int)3.5 = 3, then 3
    /// * 2 = 6, and -7 and -2 give 3 * -2 = -6.
    /// </summary>
    private object EvaluateQuotient(FormulaNode2 node, Cell3 cell) {
        object result = null, val1 = null;
        double dblOp1 = 0, dblOp2 = 0;
        FormulaNode2 arg1, arg2;
        // Only exactly two arguments are accepted; any other count falls through to the exception
        // at the end of the method.
        if (node.pdj().Count == 2) {
            arg1 = node.pdj()[0] as FormulaNode2;
            result = Evaluate(arg1, cell);
            // An empty first argument yields 0 without the second argument being evaluated at all.
            if (result == null) return 0d;
            // The formatted value, not the raw evaluation, is what the error check and the double
            // cast below test.
            result = CellValueHelpers.FormatCellText(result, Context2.BookModel().xga());
            if (result is ErrorValue2) return result;
            // A zero first argument returns that zero early, so a zero or empty divisor is not
            // reported as Div0 in this case.
            if ((double)result == 0) return result;
            arg2 = node.pdj()[1] as FormulaNode2;
            val1 = Evaluate(arg2, cell);
            // An empty second argument is treated the same as a zero divisor.
            if (val1 == null) return ErrorValue2.Div0;
            val1 = CellValueHelpers.FormatCellText(val1, Context2.BookModel().xga());
            if (val1 is ErrorValue2) return val1;
            dblOp1 = (double)result;
            dblOp2 = (double)val1;
            if (dblOp2 == 0) return ErrorValue2.Div0;
            // Operands of opposite sign give a Num error; a zero product cannot reach this test
            // because both zero cases have already returned.
            if (dblOp1 * dblOp2 < 0) return ErrorValue2.Num;
            return (int)(dblOp1 / dblOp2) * dblOp2;
        }
        // Reached only when the argument count is not two.
        throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 7) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 7) + cell.Address());
    }

    /// <summary>
    /// Takes two to five numeric arguments and forwards them to FinancialFunctions.iia; a fourth or
    /// fifth argument that is left out is passed as 0.
    /// </summary>
    private object EvaluateIiaFunction(FormulaNode2 node, Cell3 cell) {
        double dblOp1 = 0, dblOp2 = 0, dblOp3 = 0, dblOp4 = 0, dblOp5 = 0;
        object val1 = null, val2 = null, val3 = null, val4 = null, val5 = null;
        int size = node.pdj().Count;
        if (node.pdj() == null || size < 2 || size > 5)
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 9) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 9) + cell.Address());
        val1 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[0] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val1 is double)) return val1;
        dblOp1 = (double)val1;
        val2 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[1] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val2 is double)) return val2;
        dblOp2 = (double)val2;
        val3 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[2] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val3 is double)) return val3;
        dblOp3 = (double)val3;
        if (size > 3)
        {
            val4 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[3] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val4 is double)) return val4;
            dblOp4 = (double)val4;
        }
        if (size > 4)
        {
            val5 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[4] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val5 is double)) return val5;
            dblOp5 = (double)val5;
            // Any nonzero fifth argument is normalized to exactly 1, so 0.5 and -3 both reach iia
            // as 1, while 0 stays 0.
            if (dblOp5 != 0) dblOp5 = 1;
        }
        return FinancialFunctions.iia(dblOp1, dblOp2, dblOp3, dblOp4, dblOp5);
    }

    /// <summary>
    /// Accepts three or four numeric arguments and calls the four-parameter ValueComparer2.pdp
    /// overload; without a fourth argument the flag stays false.
    /// </summary>
    private object EvaluateBooleanFunction(FormulaNode2 node, Cell3 cell) {
        double dblOp1 = 0, dblOp2 = 0, dblOp3 = 0; bool blPosition = false;
        object val1 = null, val2 = null, val3 = null, val4 = null;
        int size = node.pdj().Count;
        if (node.pdj() == null || size < 3 || size > 4)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 14) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 14) + cell.Address());
        }
        val1 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[0] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val1 is double)) return val1;
        dblOp1 = (double)val1;
        val2 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[1] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val2 is double)) return val2;
        dblOp2 = (double)val2;
        val3 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[2] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val3 is double)) return val3;
        dblOp3 = (double)val3;
        if (size > 3)
        {
            val4 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[3] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val4 is double)) return val4;
            // The fourth argument becomes a flag: 0 gives false, and any other number such as 2 or
            // -1 gives true.
            blPosition = !((double)val4 == 0);
        }
        return ValueComparer2.pdp(dblOp1, dblOp2, dblOp3, blPosition);
    }

    /// <summary>
    /// Requires exactly three numeric arguments, passed unchanged and in order to
    /// ValueComparer2.pdr.
    /// </summary>
    private object EvaluateThreeOperandRatio(FormulaNode2 node, Cell3 cell) {
        double dblOp1 = 0, dblOp2 = 0, dblOp3 = 0;
        object val1 = null, val2 = null, val3 = null;
        if (node.pdj() == null || node.pdj().Count != 3)
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 14) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 14) + cell.Address());
        val1 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[0] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val1 is double)) return val1;
        dblOp1 = (double)val1;
        val2 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[1] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val2 is double)) return val2;
        dblOp2 = (double)val2;
        val3 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[2] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val3 is double)) return val3;
        dblOp3 = (double)val3;
        return ValueComparer2.pdr(dblOp1, dblOp2, dblOp3);
    }

    /// <summary>
    /// Requires exactly four arguments; a null list and a wrong count raise the same exception.
    /// </summary>
    private object EvaluateArrayBoolean(FormulaNode2 node, Cell3 cell) {
        int cellCount = 0, i = 0;
        double[] paras = null;
        object val = null;
        if (node.pdj() == null)
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 19) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 19) + cell.Address());
        cellCount = node.pdj().Count;
        if (cellCount != 4)
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 19) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 19) + cell.Address());
        paras = new double[cellCount];
        for (i = 0; i < cellCount; i++)
        {
            // The loop index picks both the argument node and its slot in paras, so values keep
            // the order the callee receives them in.
            val = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[i] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val is double)) return val;
            paras[i] = (double)val;
        }
        // The first two values are truncated toward zero by the int casts, so 3.9 becomes 3 and
        // -2.7 becomes -2. The fourth is reduced to a flag that is true for any nonzero value.
        return ValueComparer2.pdp((int)paras[0], (int)paras[1], paras[2], paras[3] != 0);
    }

    /// <summary>
    /// Requires exactly three numeric arguments; the first two are passed as doubles and the third
    /// only as a nonzero test.
    /// </summary>
    private object EvaluateThreeOperandWithFlag(FormulaNode2 node, Cell3 cell) {
        int cellCount = 0, i = 0;
        double[] paras = null;
        object val = null;
        if (node.pdj() == null)
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 11) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 11) + cell.Address());
        cellCount = node.pdj().Count;
        if (cellCount != 3)
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 11) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 11) + cell.Address());
        paras = new double[cellCount];
        for (i = 0; i < cellCount; i++)
        {
            val = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[i] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val is double)) return val;
            paras[i] = (double)val;
        }
        // A third argument of 0 passes false, while 0.1 or -5 pass true.
        return ValueComparer2.pdp(paras[0], paras[1], paras[2] != 0);
    }

    /// <summary>
    /// Accepts three to five numeric arguments and hands them to ValueComparer2.pdq.
    /// </summary>
    private object EvaluateFiveOperandPdq(FormulaNode2 node, Cell3 cell) {
        // These initial values are the defaults for omitted arguments: a missing fourth is passed
        // as 0 and a missing fifth as 1, unlike the iia path, where the fifth defaults to 0.
        double dblOp1 = 0, dblOp2 = 0, dblOp3 = 0, dblOp4 = 0, dblOp5 = 1;
        object val1 = null, val2 = null, val3 = null, val4 = null, val5 = null;
        int size = node.pdj().Count;
        if (node.pdj() == null || size < 3 || size > 5)
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 8) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 8) + cell.Address());
        val1 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[0] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val1 is double)) return val1;
        dblOp1 = ((double)val1);
        val2 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[1] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val2 is double)) return val2;
        dblOp2 = ((double)val2);
        val3 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[2] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val3 is double)) return val3;
        dblOp3 = ((double)val3);
        if (size > 3)
        {
            val4 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[3] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val4 is double)) return val4;
            dblOp4 = ((double)val4);
        }
        if (size > 4)
        {
            val5 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[4] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val5 is double)) return val5;
            // The fifth value is passed exactly as given, without the 0-or-1 normalization applied
            // in EvaluateIiaFunction.
            dblOp5 = (double)val5;
        }
        return ValueComparer2.pdq(dblOp1, dblOp2, dblOp3, dblOp4, dblOp5);
    }

    /// <summary>
    /// Matches EvaluateFiveOperandPdq in argument count, order and defaults, but hands the five
    /// doubles to the five-parameter ValueComparer2.pdp overload, so the two methods differ only in
    /// the callee.
    /// </summary>
    private object EvaluateFiveOperandPdp(FormulaNode2 node, Cell3 cell)
    {
        double dblOp1 = 0, dblOp2 = 0, dblOp3 = 0, dblOp4 = 0, dblOp5 = 1;
        object val1 = null, val2 = null, val3 = null, val4 = null, val5 = null;
        int size = node.pdj().Count;
        if (node.pdj() == null || size < 3 || size > 5)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 6) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 6) + cell.Address());
        }
        val1 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[0] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val1 is double)) return val1;
        dblOp1 = (double)val1;
        val2 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[1] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val2 is double)) return val2;
        dblOp2 = (double)val2;
        val3 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[2] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val3 is double)) return val3;
        dblOp3 = (double)val3;
        if (size > 3)
        {
            val4 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[3] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val4 is double)) return val4;
            dblOp4 = ((double)val4);
        }
        if (size > 4)
        {
            val5 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[4] as FormulaNode2), cell), Context2.BookModel().xga());
            if (!(val5 is double)) return val5;
            dblOp5 = ((double)val5);
        }
        return (ValueComparer2.pdp(dblOp1, dblOp2, dblOp3, dblOp4, dblOp5));
    }

    /// <summary>
    /// Requires exactly three numeric arguments, with the same left-to-right evaluation and early
    /// return of non-numeric values.
    /// </summary>
    private object EvaluateThreeOperandWithInt(FormulaNode2 node, Cell3 cell) {
        double dblOp1 = 0, dblOp2 = 0, dblOp3 = 0;
        object val1 = null, val2 = null, val3 = null;
        int size = node.pdj().Count;
        if (node.pdj() == null || size != 3)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 0) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 0) + cell.Address());
        }
        val1 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[0] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val1 is double)) return val1;
        dblOp1 = (double)val1;
        val2 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[1] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val2 is double)) return val2;
        dblOp2 = ((double)val2);
        val3 = CellValueHelpers.FormatCellText(Evaluate((node.pdj()[2] as FormulaNode2), cell), Context2.BookModel().xga());
        if (!(val3 is double)) return val3;
        dblOp3 = (double)val3;
        // Only the third value is truncated to int, toward zero, so 4.8 becomes 4 and -1.2 becomes
        // -1; the first two stay doubles.
        return ValueComparer2.pdp(dblOp1, dblOp2, (int)dblOp3);
    }
}
